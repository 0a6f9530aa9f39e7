/*
 * The role's rewarded ads: how many it has played (the ad manager gives a reward without an ad only
 * below the cap, max_play_ads_num). The ad manager counts each reward it gives (PlaySuccess); no
 * packet of this fragment carries the count, so it starts at 0 each time the role enters the game.
 */
public partial class GamePlayer
{
    public int PlayAdsNum;
}

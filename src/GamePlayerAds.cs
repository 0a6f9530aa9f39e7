/*
 * The role's rewarded ads: how many it has played (the ad manager gives a reward without an ad only
 * below the cap, max_play_ads_num). No packet of this fragment carries it, so it stays 0.
 */
public partial class GamePlayer
{
    public int PlayAdsNum;
}

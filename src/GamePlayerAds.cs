/*
 * The role's rewarded ads: how many it has played (the ad manager gives a reward without an ad only
 * below the day's cap, max_play_ads_num).
 */
public partial class GamePlayer
{
    public int PlayAdsNum;
}

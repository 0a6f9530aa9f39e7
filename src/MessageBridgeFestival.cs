/*
 * MessageBridge's requests and replies of the festival: the Festivity and FestivityWorldBoss pulls
 * are applied to FestivityAccessor and the ShopBuyInfo pull (the limits of the festival exchange)
 * to ShopAccessor (ApplyFestivalPullInfo, run from ApplyPullInfo; the world boss's also runs the
 * SnapShotChildWorldBossInfo handlers, as the server pushes it after each fight), and the
 * sign-in's and the world boss's rewards put their counts and goods into the player's data before
 * the windows read them.
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    private void ApplyFestivalPullInfo(PullInfoType type, BinaryReader ios)
    {
        FestivityAccessor festivity = PlayerPrefsBridge.Instance.FestivityAccessor;
        switch (type)
        {
            case PullInfoType.Festivity:
                PullFestivity info = Read<PullFestivity>(ios);
                festivity.FestivityId = info.FestivityId;
                festivity.DailyLoginRewardNum = info.DailyLoginRewardNum;
                festivity.IsDailyLoginGetReward = info.IsDailyLoginGetReward;
                festivity.SearchMapNum = info.SearchMapNum;
                festivity.NextRefreshTime = info.NextRefreshTime;
                festivity.IsInit = true;
                break;
            case PullInfoType.FestivityWorldBoss:
                PullFestivityWorldBoss boss = Read<PullFestivityWorldBoss>(ios);
                festivity.CurBossSufferDamage = boss.CurBossSufferDamage;
                festivity.FirstDamgeTotal = boss.FirstDamgeTotal;
                festivity.FirstDamgeOnce = boss.FirstDamgeOnce;
                festivity.ChildWorldBossDamageAll = boss.ChildWorldBossDamageAll;
                festivity.ChildWorldBossDamageOnce = boss.ChildWorldBossDamageOnce;
                festivity.BossRewardNum = boss.BossRewardNum;
                festivity.DeadChildList = boss.DeadChildList;
                festivity.NextWorldBossFreshTime = boss.NextFreshTime;
                festivity.IsWorldBossInit = true;
                PlayerPrefsBridge.Instance.OnSnapShot(PrefsSnapShotEventType.SnapShotChildWorldBossInfo);
                break;
            case PullInfoType.ShopBuyInfo:
                PullShopBuyInfo shop = Read<PullShopBuyInfo>(ios);
                ShopAccessor shopData = PlayerPrefsBridge.Instance.ShopAccessor;
                shopData.BuyInfoDic.Clear();
                foreach (ShopBuyItem item in shop.Items)
                {
                    shopData.BuyInfoDic[item.Idx] = item;
                }
                shopData.NextRefreshTime = shop.NextRefreshTime;
                shopData.IsShopInit = true;
                break;
        }
    }

    public IPacket C2S_GetDailyLoginReward()
    {
        return new C2S_GetDailyLoginReward();
    }

    public S2C_GetDailyLoginReward S2C_GetDailyLoginReward(BinaryReader ios)
    {
        S2C_GetDailyLoginReward packet = Read<S2C_GetDailyLoginReward>(ios);
        FestivityAccessor festivity = PlayerPrefsBridge.Instance.FestivityAccessor;
        festivity.DailyLoginRewardNum = packet.DailyLoginRewardNum;
        festivity.IsDailyLoginGetReward = true;
        PlayerPrefsBridge.Instance.AddGoods(packet.GoodsList);
        return packet;
    }

    public IPacket C2S_GetChildWorldBossReward()
    {
        return new C2S_GetChildWorldBossReward();
    }

    public S2C_GetChildWorldBossReward S2C_GetChildWorldBossReward(BinaryReader ios)
    {
        S2C_GetChildWorldBossReward packet = Read<S2C_GetChildWorldBossReward>(ios);
        PlayerPrefsBridge.Instance.FestivityAccessor.BossRewardNum = packet.BossRewardNum;
        PlayerPrefsBridge.Instance.AddGoods(packet.GoodsList);
        return packet;
    }
}

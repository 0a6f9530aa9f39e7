/*
 * PlayerPrefsBridge's part of the festival (节日活动): the festival that runs and the role's state
 * in its sub-events: the daily sign-in and the mining map's entries (pulled with Festivity, again
 * after NextRefreshTime), and the allies' world boss (pulled with FestivityWorldBoss, again after
 * NextWorldBossFreshTime, and pushed after each fight).
 */
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    public FestivityAccessor FestivityAccessor = new FestivityAccessor();
}

/// <summary>
/// The running festival (a Festivity row) and the role's state in it.
/// </summary>
public class FestivityAccessor
{
    public bool IsInit;
    public int FestivityId;
    /// <summary>When the day's sign-in and mining entries start again.</summary>
    public long NextRefreshTime;
    /// <summary>Days signed in so far; the next day's reward is Reward[DailyLoginRewardNum].</summary>
    public int DailyLoginRewardNum;
    public bool IsDailyLoginGetReward;
    /// <summary>Entries into the mining map today.</summary>
    public int SearchMapNum;

    public bool IsWorldBossInit;
    public long NextWorldBossFreshTime;
    /// <summary>The damage every role has dealt the boss: its stage is SubFestivity.GetWorldBossStage of it.</summary>
    public long CurBossSufferDamage;
    /// <summary>The top total damage and the top single fight; null while nobody has fought.</summary>
    public NetPacket.WorldBossDamage FirstDamgeTotal;
    public NetPacket.WorldBossDamage FirstDamgeOnce;
    public long ChildWorldBossDamageAll;
    public int ChildWorldBossDamageOnce;
    /// <summary>Stage rewards taken: the stages below it are claimed.</summary>
    public int BossRewardNum;
    /// <summary>The allies that fought the boss today.</summary>
    public List<int> DeadChildList = new List<int>();
}

public partial class PlayerPrefsBridge
{
    public ShopAccessor ShopAccessor = new ShopAccessor();

    /// <summary>How many more of a limited good may be bought (int.MaxValue for a good without a limit).</summary>
    public int GetShopInfoLimiteNum(int commodityIdx)
    {
        NetPacket.ShopBuyItem item;
        if (!ShopAccessor.BuyInfoDic.TryGetValue(commodityIdx, out item))
        {
            return int.MaxValue;
        }
        return System.Math.Max(0, item.LimitNum - item.BuyNum);
    }

    /// <summary>The limit of a good as its row shows it, "限购：left/limit"; null for a good without a limit.</summary>
    public string GetShopInfoLimiteNumString(int commodityIdx)
    {
        NetPacket.ShopBuyItem item;
        if (!ShopAccessor.BuyInfoDic.TryGetValue(commodityIdx, out item))
        {
            return null;
        }
        return string.Format("限购：{0}/{1}", System.Math.Max(0, item.LimitNum - item.BuyNum), item.LimitNum);
    }
}

/// <summary>
/// The goods bought under a limit (pulled with ShopBuyInfo, again after NextRefreshTime, and pushed
/// after a limited good is bought): by the good's Commodity idx.
/// </summary>
public class ShopAccessor
{
    public bool IsShopInit;
    public long NextRefreshTime;
    public Dictionary<int, NetPacket.ShopBuyItem> BuyInfoDic = new Dictionary<int, NetPacket.ShopBuyItem>();
}

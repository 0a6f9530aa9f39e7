// Stand-in for the game server: the festival (see Server.cs). One festival runs, the first
// Festivity row (FestivalId), its sub-events at the times of their SubFestivity rows. Each role has
// its day's state, started again when the game's day (UTC) turns: the daily sign-in (one a day,
// the days' rewards in turn, Reward[n] on the n-th), the mining map's entries (Condition[0] a day;
// the map itself is walked in ServerResMap.cs, SubCondition[0] free moves and no paid ones) and
// the allies that fought the world boss. The festival exchange's goods (the mining sub-event's
// shop) may each be bought FestivalExchangeLimit times in the festival; the count is pushed as a
// ShopBuyInfo pull before the purchase's reply. The world boss's life is shared by all roles:
// an ally fights it once a day (the ally's hero against the stage's hero), its damage is the life
// the boss lost in that battle, added to the total; a stage falls once the total reaches its
// Condition, and each role takes the fallen stages' rewards (Reward[stage]) once. After a fight the
// boss's data is pushed as a FestivityWorldBoss pull before the battle's reply.
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int DailyLoginTaken = 930230001;
    public const int DailyLoginAllTaken = 930230002;
    public const int FestivalClosed = 930230003;
    public const int WorldBossFought = 930230004;
    public const int WorldBossNoReward = 930230005;
    public const int FestivalExchangeUsedUp = 930230006;
    public const int FestivalId = 23;
    public const int FestivalExchangeLimit = 3;

    /// <summary>A role's state in the festival; the day's counts belong to Day.</summary>
    private class FestivalState
    {
        public long Day;
        public int DailyLoginRewardNum;
        public bool IsDailyLoginGetReward;
        public int SearchMapNum;
        public List<int> DeadChildList = new List<int>();
        public long DamageAll;
        public int DamageOnce;
        public int BossRewardNum;
        public Dictionary<int, int> Bought = new Dictionary<int, int>();
    }

    private readonly Dictionary<Role, FestivalState> mFestivals = new Dictionary<Role, FestivalState>();
    private long mBossSufferDamage;
    private WorldBossDamage mFirstDamageTotal;
    private WorldBossDamage mFirstDamageOnce;

    private bool HandleFestival(Session s, NetCode_S code, BinaryReader ios)
    {
        int status;
        switch (code)
        {
            case NetCode_S.GetDailyLoginReward:
                status = s.Role == null ? NoAccount : GetDailyLoginReward(s);
                break;
            case NetCode_S.GetChildWorldBossReward:
                status = s.Role == null ? NoAccount : GetChildWorldBossReward(s);
                break;
            default:
                return false;
        }
        if (status != 0)
        {
            s.Refuse(code, status);
        }
        return true;
    }

    private FestivalState Festival(Role role)
    {
        FestivalState state;
        if (!mFestivals.TryGetValue(role, out state))
        {
            state = new FestivalState();
            mFestivals[role] = state;
        }
        long day = Now / DayMs;
        if (state.Day != day)
        {
            state.Day = day;
            state.IsDailyLoginGetReward = false;
            state.SearchMapNum = 0;
            state.DeadChildList = new List<int>();
        }
        return state;
    }

    private static SubFestivity FestivalSub(SubFestivity.SubFestivityType type)
    {
        return Config.GetSubFestivityCopyByType(type, FestivalId);
    }

    private bool FestivalOpen(SubFestivity sub)
    {
        return sub != null && Now >= sub.StartTime && Now <= sub.EndTime;
    }

    /// <summary>The festival's pulls: its state, the world boss's, and the exchange's limits; false for another kind.</summary>
    private bool PullFestivalInfo(Session s, C2S_PullInfo req)
    {
        IPacket info;
        switch (req.Type)
        {
            case PullInfoType.Festivity:
                FestivalState state = Festival(s.Role);
                info = new PullFestivity
                {
                    FestivityId = FestivalId,
                    DailyLoginRewardNum = state.DailyLoginRewardNum,
                    IsDailyLoginGetReward = state.IsDailyLoginGetReward,
                    SearchMapNum = state.SearchMapNum,
                    NextRefreshTime = (state.Day + 1) * DayMs,
                };
                break;
            case PullInfoType.FestivityWorldBoss:
                info = WorldBossInfo(s.Role);
                break;
            case PullInfoType.ShopBuyInfo:
                info = ShopBuyInfo(s.Role);
                break;
            default:
                return false;
        }
        s.Send(new S2C_PullInfo { Type = req.Type, Info = info });
        return true;
    }

    private PullFestivityWorldBoss WorldBossInfo(Role role)
    {
        FestivalState state = Festival(role);
        return new PullFestivityWorldBoss
        {
            CurBossSufferDamage = mBossSufferDamage,
            FirstDamgeTotal = mFirstDamageTotal,
            FirstDamgeOnce = mFirstDamageOnce,
            ChildWorldBossDamageAll = state.DamageAll,
            ChildWorldBossDamageOnce = state.DamageOnce,
            BossRewardNum = state.BossRewardNum,
            DeadChildList = new List<int>(state.DeadChildList),
            NextFreshTime = (state.Day + 1) * DayMs,
        };
    }

    private PullShopBuyInfo ShopBuyInfo(Role role)
    {
        FestivalState state = Festival(role);
        PullShopBuyInfo info = new PullShopBuyInfo { NextRefreshTime = (state.Day + 1) * DayMs };
        SubFestivity sub = FestivalSub(SubFestivity.SubFestivityType.SearchMap);
        Shop shop = sub == null ? null : Config.GetShopByCopy(sub.CommodityId);
        if (shop != null)
        {
            foreach (int idx in shop.Commodity)
            {
                int bought;
                state.Bought.TryGetValue(idx, out bought);
                info.Items.Add(new ShopBuyItem { Idx = idx, BuyNum = bought, LimitNum = FestivalExchangeLimit });
            }
        }
        return info;
    }

    private int GetDailyLoginReward(Session s)
    {
        SubFestivity sub = FestivalSub(SubFestivity.SubFestivityType.DailyLogin);
        if (!FestivalOpen(sub))
        {
            return FestivalClosed;
        }
        FestivalState state = Festival(s.Role);
        if (state.IsDailyLoginGetReward)
        {
            return DailyLoginTaken;
        }
        if (state.DailyLoginRewardNum >= sub.Reward.Length)
        {
            return DailyLoginAllTaken;
        }
        List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { sub.Reward[state.DailyLoginRewardNum] });
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        state.DailyLoginRewardNum++;
        state.IsDailyLoginGetReward = true;
        s.Send(new S2C_GetDailyLoginReward { DailyLoginRewardNum = state.DailyLoginRewardNum, GoodsList = drops });
        return 0;
    }

    private int GetChildWorldBossReward(Session s)
    {
        SubFestivity sub = FestivalSub(SubFestivity.SubFestivityType.ChildWorldBoss);
        if (sub == null)
        {
            return FestivalClosed;
        }
        FestivalState state = Festival(s.Role);
        int stage = Math.Min(sub.GetWorldBossStage(mBossSufferDamage), sub.Reward.Length);
        if (stage <= state.BossRewardNum)
        {
            return WorldBossNoReward;
        }
        List<int> loots = new List<int>();
        for (int i = state.BossRewardNum; i < stage; i++)
        {
            loots.Add(sub.Reward[i]);
        }
        List<GoodsDrop> drops = Loot.GetGoodsDropList(loots);
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        state.BossRewardNum = stage;
        s.Send(new S2C_GetChildWorldBossReward { BossRewardNum = stage, GoodsList = drops });
        return 0;
    }

    /// <summary>The ally's hero against the boss's current stage's hero: 0, or the refusal.</summary>
    private int WorldBossFighter(Role role, int childIdx, out Hero fighter, out Hero enemy)
    {
        fighter = null;
        enemy = null;
        SubFestivity sub = FestivalSub(SubFestivity.SubFestivityType.ChildWorldBoss);
        if (!FestivalOpen(sub))
        {
            return FestivalClosed;
        }
        int stage = sub.GetWorldBossStage(mBossSufferDamage);
        ChildData data;
        if (stage >= sub.HeroId.Length || !role.Player.Child.ChildDic.TryGetValue(childIdx, out data))
        {
            return NoEnemy;
        }
        if (Festival(role).DeadChildList.Contains(childIdx))
        {
            return WorldBossFought;
        }
        fighter = Config.GetHeroByCopy(data.ChildLevelUp.HeroID);
        fighter.PropertiesChild(data.PromDic);
        fighter.Name = data.Name;
        enemy = Config.GetHeroByCopy(sub.HeroId[stage]);
        enemy.Name = sub.HeroName[Math.Min(stage, sub.HeroName.Length - 1)];
        return 0;
    }

    /// <summary>After an ally's fight: its damage counted, the ally done for the day, the boss's data pushed.</summary>
    private void WorldBossBattleEnd(Session s, int childIdx, BattleRecordStr record)
    {
        FestivalState state = Festival(s.Role);
        int left = record.RoundList.Count > 0 ? record.RoundList[record.RoundList.Count - 1].EnemyRoundOverHp : record.DefierMaxHp;
        int damage = Math.Max(0, record.DefierMaxHp - left);
        mBossSufferDamage += damage;
        state.DamageAll += damage;
        state.DamageOnce = Math.Max(state.DamageOnce, damage);
        state.DeadChildList.Add(childIdx);
        string name = s.Role.Player.Name;
        if (mFirstDamageTotal == null || state.DamageAll > mFirstDamageTotal.Damge)
        {
            mFirstDamageTotal = new WorldBossDamage { PlayerName = name, Damge = state.DamageAll };
        }
        if (mFirstDamageOnce == null || damage > mFirstDamageOnce.Damge)
        {
            mFirstDamageOnce = new WorldBossDamage { PlayerName = name, Damge = damage };
        }
        s.Send(new S2C_PullInfo { Type = PullInfoType.FestivityWorldBoss, Info = WorldBossInfo(s.Role) });
    }

    /// <summary>Whether a purchase of the exchange's goods is within its limit: 0, or the refusal (other shops' goods pass).</summary>
    private int FestivalExchangeCheck(Role role, int storeId, int goodsId, int num)
    {
        SubFestivity sub = FestivalSub(SubFestivity.SubFestivityType.SearchMap);
        if (sub == null || sub.CommodityId != storeId)
        {
            return 0;
        }
        int bought;
        Festival(role).Bought.TryGetValue(goodsId, out bought);
        return bought + num > FestivalExchangeLimit ? FestivalExchangeUsedUp : 0;
    }

    /// <summary>After a purchase of the exchange's goods: counted, and the limits pushed.</summary>
    private void FestivalExchangeBought(Session s, int storeId, int goodsId, int num)
    {
        SubFestivity sub = FestivalSub(SubFestivity.SubFestivityType.SearchMap);
        if (sub == null || sub.CommodityId != storeId)
        {
            return;
        }
        FestivalState state = Festival(s.Role);
        int bought;
        state.Bought.TryGetValue(goodsId, out bought);
        state.Bought[goodsId] = bought + num;
        s.Send(new S2C_PullInfo { Type = PullInfoType.ShopBuyInfo, Info = ShopBuyInfo(s.Role) });
    }

    /// <summary>An entry into the festival's mining map: 0 and counted, or the refusal.</summary>
    private int FestivalSearchMapEnter(Role role)
    {
        SubFestivity sub = FestivalSub(SubFestivity.SubFestivityType.SearchMap);
        if (!FestivalOpen(sub))
        {
            return FestivalClosed;
        }
        FestivalState state = Festival(role);
        if (state.SearchMapNum >= sub.TryGetCondition(0))
        {
            return ResMapNoEntry;
        }
        state.SearchMapNum++;
        return 0;
    }

    /// <summary>The free moves of a walk on the festival's mining map.</summary>
    private int FestivalSearchMapActions()
    {
        SubFestivity sub = FestivalSub(SubFestivity.SubFestivityType.SearchMap);
        return sub == null ? 0 : sub.TryGetSubCondition(0);
    }
}

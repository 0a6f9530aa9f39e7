// Stand-in for the game server: the cave and what it opens (see Server.cs). Meditation and retreat
// run on the game clock from the start the server records: a meditation lasts max_zazen_time at
// most and gives, for each whole minute sat, the level's and the cave's exp and potential with the
// bonus of the cave, the pill, luck and VIP (GameUtils); one that runs its time out is paid then (a
// timer looks for it on the game clock) and its end (ZazenFinish) is pushed to the session that
// started it. Exp raises the level while the level needs no retreat (at most twice a level's exp
// is kept). A retreat ends when the level's retreat time is over, or at once for jade; its chance
// (the level's, the cave's and a pill's for the realm) is dealt, not rolled: each try adds its
// chance to the role's store and succeeds once the store reaches 100%, which it then pays. The
// server holds every role below the first level cap (LevelLimit 1) until its unsealing ends: it
// starts when a role reaches the cap's open level and takes UnsealTime, less the cap's DescTime for
// each role there, and no less than its MinTime. The day's counts (jade exchanges, godhood
// challenges, the champion's income and insight, the shared jade) start again at midnight of the
// game clock. The worm nest's worms are the heroes from WormHeroBase on, one a stage. Godhood: a
// normal god is won from its NPC; a special god's seats are held by their NPCs until roles win
// them, and a seat held by a role is won in a duel of three rounds (the challenger strikes first in
// the first and third, the holder in the second), whose first round is the battle shown. A
// recipe makes one of the good of its name in ProduceTime. The champion is the role holding the
// elite race's title, or else the NPC champion; the jade paid for its insight gathers through the
// day and is shared out the next day among the roles near the champion's level (the first day's,
// FirstSharedDiamond).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NetPacket;

public partial class GameServerStandIn
{
    public const int CaveMaxLevel = 930070001;
    public const int ZazenRunning = 930070002;
    public const int ZazenNone = 930070003;
    public const int RetreatNotNeeded = 930070004;
    public const int LevelCapped = 930070005;
    public const int RetreatRunning = 930070006;
    public const int RetreatNone = 930070007;
    public const int RetreatNotOver = 930070008;
    public const int PillNotUsable = 930070009;
    public const int NimbusShort = 930070010;
    public const int MaxLevelReached = 930070011;
    public const int WormLocked = 930070012;
    public const int GodhoodNoPrepare = 930070013;
    public const int GodhoodUnable = 930070014;
    public const int ProduceBusy = 930070015;
    public const int ProduceNotOver = 930070016;
    public const int ProficiencyShort = 930070017;
    public const int NotChampion = 930070018;
    public const int CompensateUnable = 930070019;
    public const int DistributeNone = 930070020;
    public const int ProduceNone = 930070021;
    public const int GoldFull = 930010013;

    public const long UnsealTime = 3L * 24 * 3600 * 1000;
    public const int WormHeroBase = 30001;
    public const int ProduceTime = 5 * 60 * 1000;
    public const int ProduceProficiency = 10;
    public const int ChampionDailyDiamond = 100;
    public const int FirstSharedDiamond = 1000;
    public const int GodhoodNumsFreshTime = 60000;
    /// <summary>Real milliseconds between two looks for meditations whose time is over.</summary>
    public const int ZazenCheckTime = 20;

    /// <summary>The elite race's champion while no role holds its title.</summary>
    public static readonly NetRankBotting.OtherRoleInfo NpcChampion = new NetRankBotting.OtherRoleInfo
    {
        Name = "玄天真人", Sect = Sect.SectType.TianGong, IconHead = 2, Sex = Hero.Sex.Man, Age = 312, Level = 20,
    };

    /// <summary>A role's counts of the day, its godhood preset and its retreat store.</summary>
    private class CaveState
    {
        public long DayEnd;
        public bool IsBuyExp;
        public bool IsGetDistributeDiamond;
        public int GodChallengeNum;
        public int[] PrepareSpells = new int[0];
        public int RetreatStore;
    }

    private readonly Dictionary<Role, CaveState> mCaves = new Dictionary<Role, CaveState>();
    private readonly Dictionary<int, int[]> mGodSeats = new Dictionary<int, int[]>();
    private long mUnsealStart;
    private string mChampionMsg = string.Empty;
    private int mAccumulateDiamond;
    private long mSharedDiamond;
    private long mSharedDayEnd;
    private readonly Dictionary<Role, Session> mSitters = new Dictionary<Role, Session>();
    private Timer mZazenTimer;

    private bool HandleCave(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.CaveLevelUp:
            case NetCode_S.ZazenStart:
            case NetCode_S.ZazenFinish:
            case NetCode_S.RetreatStart:
            case NetCode_S.RetreatFinish:
            case NetCode_S.ExchangeGold:
            case NetCode_S.NimbusLevelUp:
            case NetCode_S.PullGodhoodInfo:
            case NetCode_S.ChallengeGodhood:
            case NetCode_S.SavePlayerCopyData:
            case NetCode_S.StartProduce:
            case NetCode_S.FinishProduce:
            case NetCode_S.AuxSkillLevelUp:
            case NetCode_S.AuxSkillToolLevelUp:
            case NetCode_S.SetRaceChampionMsg:
            case NetCode_S.BuyExp:
            case NetCode_S.GetDailyCompensateIncome:
            case NetCode_S.GetDistributeDiamond:
                break;
            default:
                return false;
        }
        if (s.Role == null)
        {
            s.Refuse(code, NoAccount);
            return true;
        }
        int status = CaveRequest(s, code, ios);
        if (status != 0)
        {
            s.Refuse(code, status);
        }
        return true;
    }

    /// <summary>Answers a cave request of the session's role; returns the status of a refusal, or 0.</summary>
    private int CaveRequest(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.CaveLevelUp:
                return CaveLevelUp(s, Read<C2S_CaveLevelUp>(ios).UseDiamond);
            case NetCode_S.ZazenStart:
                return ZazenStart(s, Read<C2S_ZazenStart>(ios).ItemIdx);
            case NetCode_S.ZazenFinish:
                return ZazenFinish(s);
            case NetCode_S.RetreatStart:
                return RetreatStart(s, Read<C2S_RetreatStart>(ios).DrugIdx);
            case NetCode_S.RetreatFinish:
                return RetreatFinish(s, Read<C2S_RetreatFinish>(ios).UseDiamond);
            case NetCode_S.ExchangeGold:
                return ExchangeGold(s);
            case NetCode_S.NimbusLevelUp:
                return NimbusLevelUp(s, Read<C2S_NimbusLevelUp>(ios).Type);
            case NetCode_S.PullGodhoodInfo:
                return PullGodhoodInfo(s);
            case NetCode_S.ChallengeGodhood:
                return ChallengeGodhood(s, Read<C2S_ChallengeGodhood>(ios));
            case NetCode_S.SavePlayerCopyData:
                return SavePlayerCopyData(s, Read<C2S_SavePlayerCopyData>(ios).Spells);
            case NetCode_S.StartProduce:
                return StartProduce(s, Read<C2S_StartProduce>(ios).RecipeId);
            case NetCode_S.FinishProduce:
                return FinishProduce(s, Read<C2S_FinishProduce>(ios));
            case NetCode_S.AuxSkillLevelUp:
                return AuxSkillLevelUp(s, Read<C2S_AuxSkillLevelUp>(ios).Type);
            case NetCode_S.AuxSkillToolLevelUp:
                return AuxSkillToolLevelUp(s, Read<C2S_AuxSkillToolLevelUp>(ios).Pos);
            case NetCode_S.SetRaceChampionMsg:
                return SetRaceChampionMsg(s, Read<C2S_SetRaceChampionMsg>(ios).Msg);
            case NetCode_S.BuyExp:
                return BuyExp(s);
            case NetCode_S.GetDailyCompensateIncome:
                return GetDailyCompensateIncome(s, Read<C2S_GetDailyCompensateIncome>(ios).GetDiamond);
            default:
                return GetDistributeDiamond(s);
        }
    }

    /// <summary>The cave's pulls: the level cap, the day's counts, godhood's seats and the champion's compensation.</summary>
    private bool PullCaveInfo(Session s, C2S_PullInfo req)
    {
        IPacket info;
        switch (req.Type)
        {
            case PullInfoType.LevelLimitInfo:
                info = LevelLimitInfo();
                break;
            case PullInfoType.DailyRefreshNum:
                CaveState day = GetCave(s.Role);
                info = new PullDailyRefresh { ExchangeGoldNum = s.Role.Player.ExchangeGoldNum, NextRefreshTime = day.DayEnd };
                break;
            case PullInfoType.GodhoodNums:
                info = GodhoodNums();
                break;
            case PullInfoType.GodhoodPlayerList:
                info = GodhoodPlayers(req.Param);
                break;
            case PullInfoType.RaceChampionMsg:
                info = new PullRaceChampionMsg
                {
                    ChampionPlayer = ChampionInfo(), RaceChampionMsg = mChampionMsg,
                    IsBuyExp = GetCave(s.Role).IsBuyExp, NextRefreshTime = GetCave(s.Role).DayEnd,
                    TitleList = s.Role.Player.TitleList,
                };
                break;
            case PullInfoType.DistributeDiamond:
                info = DistributeInfo(s.Role);
                break;
            default:
                return false;
        }
        s.Send(new S2C_PullInfo { Type = req.Type, Info = info });
        return true;
    }

    /// <summary>A new role's cave: level 1, and its crafting skills and tools at their first level.</summary>
    private static void NewCaveRole(GamePlayer p)
    {
        ConfigMgr config = Config;
        p.CaveLevel = 1;
        for (int i = 0; i < (int)AuxSkillLevel.SkillType.Max; i++)
        {
            p.AuxSkillList[i] = config.GetAuxSkilleByCopy(1, (AuxSkillLevel.SkillType)i);
            p.PropLevelList[i] = config.GetPropLevelUpByCopy(1, (PropLevelUp.PropLevelType)i);
        }
    }

    private static long MidnightAfter(long now)
    {
        DateTimeOffset local = DateTimeOffset.FromUnixTimeMilliseconds(now).ToLocalTime();
        return new DateTimeOffset(local.Date.AddDays(1), local.Offset).ToUnixTimeMilliseconds();
    }

    /// <summary>The role's cave state, its day's counts started again when the day turned.</summary>
    private CaveState GetCave(Role role)
    {
        CaveState cave;
        if (!mCaves.TryGetValue(role, out cave))
        {
            cave = new CaveState();
            mCaves[role] = cave;
        }
        if (Now >= cave.DayEnd)
        {
            cave.DayEnd = MidnightAfter(Now);
            cave.IsBuyExp = false;
            cave.IsGetDistributeDiamond = false;
            cave.GodChallengeNum = 0;
            role.Player.ExchangeGoldNum = 0;
            role.Player.IsGetCompensateIncome = false;
        }
        return cave;
    }

    private static int ItemNum(Role role, int idx)
    {
        NetSnapshotItem item = role.Items.Find(i => i.Idx == idx);
        return item == null ? 0 : item.Num;
    }

    private static void TakeItem(Role role, int idx, int num)
    {
        NetSnapshotItem item = role.Items.Find(i => i.Idx == idx);
        item.Num -= num;
        if (item.Num <= 0)
        {
            role.Items.Remove(item);
        }
    }

    /// <summary>Adds exp: the role goes up the levels that need no retreat; at most twice its level's exp is kept. Returns the exp added.</summary>
    private static long AddExp(GamePlayer p, long exp)
    {
        ConfigMgr config = Config;
        p.Exp += exp;
        HeroLevelUp levelUp = config.GetLevelUpByCopy(p.Level);
        while (levelUp != null && !levelUp.Retreat && p.Exp >= levelUp.Exp && p.Level < GameConstUtils.max_level
            && config.GetLevelUpByCopy(p.Level + 1) != null)
        {
            p.Exp -= levelUp.Exp;
            p.Level = p.Level + 1;
            levelUp = config.GetLevelUpByCopy(p.Level);
        }
        if (levelUp != null && p.Exp > levelUp.Exp * 2L)
        {
            exp = Math.Max(0, exp - (p.Exp - levelUp.Exp * 2L));
            p.Exp = levelUp.Exp * 2L;
        }
        return exp;
    }

    private int CaveLevelUp(Session s, bool useDiamond)
    {
        GamePlayer p = s.Role.Player;
        Cave cave = Config.GetCaveByCopy(Math.Max(1, p.CaveLevel));
        if (p.CaveLevel >= Cave.MaxCaveLevel)
        {
            return CaveMaxLevel;
        }
        if (p.Level < cave.Limit)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU;
        }
        if (useDiamond)
        {
            if (p.Diamond < cave.CostDiamond)
            {
                return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
            }
            p.Diamond -= cave.CostDiamond;
        }
        else
        {
            if (p.Gold < cave.CostGold)
            {
                return ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU;
            }
            p.Gold -= cave.CostGold;
        }
        p.CaveLevel = Math.Max(1, p.CaveLevel) + 1;
        s.Send(new S2C_CaveLevelUp { Level = p.CaveLevel, Gold = p.Gold, Diamond = p.Diamond });
        return 0;
    }

    /// <summary>A pill of the kind, in the bag and usable at the role's level: 0, or the refusal.</summary>
    private static int CheckPill(Role role, int itemIdx, Item.ItemEffectType type)
    {
        Item item = Config.GetItemByCopy(itemIdx);
        if (ItemNum(role, itemIdx) <= 0)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_DAO_JU_BU_ZU;
        }
        GamePlayer p = role.Player;
        if (item == null || item.EffectType != type || p.Level < item.MinUseLevel || p.Level > item.MaxUseLevel)
        {
            return PillNotUsable;
        }
        return 0;
    }

    /// <summary>Pays a meditation that sat until end (at most its longest): exp and potential for each whole minute.</summary>
    private void PayZazen(GamePlayer p, long end)
    {
        ConfigMgr config = Config;
        Exercise ex = p.Exercise;
        long minutes = Math.Min(end - ex.ZazenStartTime, GameConstUtils.max_zazen_time) / 60000;
        HeroLevelUp levelUp = config.GetLevelUpByCopy(p.Level);
        Cave cave = config.GetCaveByCopy(Math.Max(1, p.CaveLevel));
        Item pill = ex.ZazenUseItemIdx > 0 ? config.GetItemByCopy(ex.ZazenUseItemIdx) : null;
        int add = pill != null && pill.EffectType == Item.ItemEffectType.Zazen ? pill.EffectMisc[0] : 0;
        int luk = p.GetPromTypeNum(PromType.Luk);
        bool vip = p.VipTime > Now;
        long exp = minutes * (levelUp.AutoExp + cave.BaseExp) * (10000 + GameUtils.GetPercentZazenAddition(cave.PercentExp, luk, add, vip)) / 10000;
        long potential = minutes * (levelUp.AutoPotential + cave.BasePotential) * (10000 + GameUtils.GetPercentZazenAddition(cave.PercentPotential, luk, add, vip)) / 10000;
        Log(string.Format("{0} sat {1} minutes: exp {2}, potential {3}", p.Name, minutes, exp, potential));
        AddExp(p, exp);
        p.Potential += potential;
        ex.ZazenStartTime = 0;
        ex.ZazenUseItemIdx = 0;
    }

    private int ZazenStart(Session s, int itemIdx)
    {
        GamePlayer p = s.Role.Player;
        Exercise ex = p.Exercise;
        if (ex.ZazenStartTime > 0)
        {
            if (Now < ex.ZazenStartTime + GameConstUtils.max_zazen_time)
            {
                return ZazenRunning;
            }
            PayZazen(p, Now);
        }
        if (itemIdx > 0)
        {
            int status = CheckPill(s.Role, itemIdx, Item.ItemEffectType.Zazen);
            if (status != 0)
            {
                return status;
            }
            TakeItem(s.Role, itemIdx, 1);
        }
        ex.ZazenStartTime = Now;
        ex.ZazenUseItemIdx = itemIdx;
        mSitters[s.Role] = s;
        if (mZazenTimer == null)
        {
            mZazenTimer = new Timer(ZazenCheck, null, ZazenCheckTime, ZazenCheckTime);
        }
        s.Send(new S2C_ZazenStart
        {
            StartTime = ex.ZazenStartTime, ItemIdx = itemIdx, Items = s.Role.Items,
            Level = p.Level, Exp = p.Exp, Potential = p.Potential,
        });
        return 0;
    }

    private int ZazenFinish(Session s)
    {
        GamePlayer p = s.Role.Player;
        if (p.Exercise.ZazenStartTime <= 0)
        {
            return ZazenNone;
        }
        PayZazen(p, Now);
        s.Send(new S2C_ZazenFinish { Level = p.Level, Exp = p.Exp, Potential = p.Potential });
        return 0;
    }

    /// <summary>Pays each meditation whose time is over on the game clock and pushes its end to the session that started it; stops with the server.</summary>
    private void ZazenCheck(object state)
    {
        lock (mLock)
        {
            if (mStopped)
            {
                mSitters.Clear();
            }
            foreach (KeyValuePair<Role, Session> sitter in new List<KeyValuePair<Role, Session>>(mSitters))
            {
                GamePlayer p = sitter.Key.Player;
                long end = p.Exercise.ZazenStartTime + GameConstUtils.max_zazen_time;
                if (p.Exercise.ZazenStartTime > 0 && Now < end)
                {
                    continue;
                }
                mSitters.Remove(sitter.Key);
                if (p.Exercise.ZazenStartTime <= 0)
                {
                    continue;
                }
                PayZazen(p, end);
                try
                {
                    sitter.Value.Send(new S2C_ZazenFinish { Level = p.Level, Exp = p.Exp, Potential = p.Potential });
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
            if (mZazenTimer != null && mSitters.Count == 0)
            {
                mZazenTimer.Dispose();
                mZazenTimer = null;
            }
        }
    }

    /// <summary>The server's level cap: its unsealing, which starts when a role first reaches the cap's open level.</summary>
    private PullLevelLimit LevelLimitInfo()
    {
        LevelLimit cap = Config.GetLevelLimitByCopy(1);
        int num = 0;
        foreach (Account a in Accounts.Values)
        {
            num += a.Roles.FindAll(r => r.Player.Level >= cap.OpenLevel).Count;
        }
        if (num > 0 && mUnsealStart == 0)
        {
            mUnsealStart = Now;
        }
        PullLevelLimit info = new PullLevelLimit { LimitIdx = cap.Idx, LimitRoleNum = num, CancelLimitTime = -1, IsLimitStart = true };
        if (mUnsealStart > 0)
        {
            info.CancelLimitTime = Math.Max(mUnsealStart + UnsealTime - (long)cap.DescTime * num, mUnsealStart + cap.MinTime);
            info.IsLimitStart = Now < info.CancelLimitTime;
        }
        return info;
    }

    private int RetreatStart(Session s, int drugIdx)
    {
        ConfigMgr config = Config;
        GamePlayer p = s.Role.Player;
        HeroLevelUp levelUp = config.GetLevelUpByCopy(p.Level);
        if (p.Exercise.RetreatStartTime > 0)
        {
            return RetreatRunning;
        }
        if (!p.CanRetreat())
        {
            return RetreatNotNeeded;
        }
        if (LevelLimitInfo().IsLimitStart && p.Level >= config.GetLevelLimitByCopy(1).Level)
        {
            return LevelCapped;
        }
        int needIdx = levelUp.ItemNeed.Length > 0 ? levelUp.ItemNeed[0] : 0;
        int needNum = levelUp.ItemNeed.Length > 1 ? levelUp.ItemNeed[1] : 0;
        if (needNum > 0 && ItemNum(s.Role, needIdx) < needNum + (drugIdx == needIdx ? 1 : 0))
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_DAO_JU_BU_ZU;
        }
        if (drugIdx > 0)
        {
            int status = CheckPill(s.Role, drugIdx, Item.ItemEffectType.Retreat);
            if (status != 0)
            {
                return status;
            }
            TakeItem(s.Role, drugIdx, 1);
        }
        if (needNum > 0)
        {
            TakeItem(s.Role, needIdx, needNum);
        }
        p.Exercise.RetreatStartTime = Now;
        p.Exercise.RetreatUseItemIdx = drugIdx;
        s.Send(new S2C_RetreatStart { StartTime = Now, ItemIdx = drugIdx, Items = s.Role.Items });
        return 0;
    }

    private int RetreatFinish(Session s, bool useDiamond)
    {
        ConfigMgr config = Config;
        GamePlayer p = s.Role.Player;
        Exercise ex = p.Exercise;
        if (ex.RetreatStartTime <= 0)
        {
            return RetreatNone;
        }
        HeroLevelUp levelUp = config.GetLevelUpByCopy(p.Level);
        long remain = ex.RetreatStartTime + levelUp.RetreatTime - Now;
        if (remain > 0 && !useDiamond)
        {
            return RetreatNotOver;
        }
        int cost = useDiamond ? GameUtils.GetAccelerateCost(remain) : 0;
        if (p.Diamond < cost)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
        }
        p.Diamond -= cost;
        Item pill = ex.RetreatUseItemIdx > 0 ? config.GetItemByCopy(ex.RetreatUseItemIdx) : null;
        int chance = levelUp.CurStateRetreatProp + config.GetCaveByCopy(Math.Max(1, p.CaveLevel)).RetreatProp
            + (pill != null && pill.EffectMisc[0] == levelUp.State ? pill.EffectMisc[1] : 0);
        CaveState cave = GetCave(s.Role);
        cave.RetreatStore += chance;
        bool success = cave.RetreatStore >= 10000;
        p.Career.RetreatCount++;
        if (success)
        {
            cave.RetreatStore -= 10000;
            p.Exp -= levelUp.Exp;
            p.Level = p.Level + 1;
            AddExp(p, 0);
        }
        else
        {
            p.Career.RetreatLose++;
        }
        ex.RetreatStartTime = 0;
        ex.RetreatUseItemIdx = 0;
        Log(string.Format("{0} retreat {1} at a chance of {2}", p.Name, success ? "succeeded" : "failed", chance));
        s.Send(new S2C_RetreatFinish
        {
            PctSuccess = success, MinSufferSuccess = true, MaxSufferSuccess = true,
            Level = p.Level, Exp = p.Exp, Diamond = p.Diamond, Career = p.Career,
        });
        return 0;
    }

    private int ExchangeGold(Session s)
    {
        GamePlayer p = s.Role.Player;
        GetCave(s.Role);
        int[] costs = GameConstUtils.array_exchange_gold;
        if (p.Gold >= GameConstUtils.max_gold)
        {
            return GoldFull;
        }
        if (p.ExchangeGoldNum >= costs.Length)
        {
            return ServerStatusCode.LOBBY_WARN_JIN_RI_CI_SHU_YONG_WAN;
        }
        int cost = costs[p.ExchangeGoldNum];
        if (p.Diamond < cost)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
        }
        int gold = Config.GetLevelUpByCopy(p.Level).GoldExchange * cost;
        p.Diamond -= cost;
        p.Gold += gold;
        p.ExchangeGoldNum++;
        s.Send(new S2C_ExchangeGold { GetGold = gold, Gold = p.Gold, Diamond = p.Diamond, ExchangeGoldNum = p.ExchangeGoldNum });
        return 0;
    }

    private int NimbusLevelUp(Session s, NimbusType type)
    {
        GamePlayer p = s.Role.Player;
        int level;
        if (!p.Format.NimbusDict.TryGetValue(type, out level) || level >= GameConstUtils.max_nimbus_level)
        {
            return MaxLevelReached;
        }
        NimbusLevelUp levelUp = Config.GetNimbusLevelUpFetcherByCopy(level);
        if (p.Level < levelUp.LevelLimit)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU;
        }
        if (p.Nimbus < levelUp.Nimbus)
        {
            return NimbusShort;
        }
        if (p.Potential < levelUp.Potential)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_QIAN_NENG_BU_ZU;
        }
        p.Nimbus -= levelUp.Nimbus;
        p.Potential -= levelUp.Potential;
        p.Format.NimbusDict[type] = level + 1;
        s.Send(new S2C_NimbusLevelUp { Type = type, Level = level + 1, Nimbus = p.Nimbus, Potential = p.Potential });
        return 0;
    }

    /// <summary>The role's next worm, when the four beasts are strong enough and it has the nimbus a challenge costs.</summary>
    private int WormEnemy(Role role, out Hero enemy)
    {
        ConfigMgr config = Config;
        GamePlayer p = role.Player;
        NimbusWorm worm = config.GetNimbusWormByCopy(GameConstUtils.id_nimbus_worm_san_shi);
        int idx = p.Format.NimbusWormIndex;
        enemy = null;
        if (worm == null || idx >= worm.Desc.Length)
        {
            return NoEnemy;
        }
        foreach (int level in p.Format.NimbusDict.Values)
        {
            if (level < worm.NimbusLimit[idx])
            {
                return WormLocked;
            }
        }
        if (p.Nimbus < GameConstUtils.num_nimbus_challenge_cost)
        {
            return NimbusShort;
        }
        enemy = config.GetHeroByCopy(WormHeroBase + idx);
        return enemy == null ? NoEnemy : 0;
    }

    /// <summary>A worm was fought: the nimbus is paid, a win cuts the worm down, and the client gets the nimbus data again.</summary>
    private void WormBattleEnd(Session s, bool isWin)
    {
        GamePlayer p = s.Role.Player;
        p.Nimbus -= GameConstUtils.num_nimbus_challenge_cost;
        if (isWin)
        {
            p.Format.NimbusWormIndex++;
        }
        s.Send(new S2C_SnapshotFormat { Format = p.Format, Nimbus = p.Nimbus });
    }

    /// <summary>A special god's seats: each its holder's uid, 0 while its NPC holds it.</summary>
    private int[] GodSeats(God god)
    {
        int[] seats;
        if (!mGodSeats.TryGetValue(god.Idx, out seats))
        {
            seats = new int[god.TotalNum];
            mGodSeats[god.Idx] = seats;
        }
        return seats;
    }

    private PullGodhoodNums GodhoodNums()
    {
        PullGodhoodNums nums = new PullGodhoodNums { NextGetNumsTime = Now + GodhoodNumsFreshTime };
        foreach (KeyValuePair<int, int[]> pair in mGodSeats)
        {
            nums.GodhoodNums[pair.Key] = Array.FindAll(pair.Value, uid => uid > 0).Length;
        }
        return nums;
    }

    private PullGodhoodPlayers GodhoodPlayers(int godIdx)
    {
        PullGodhoodPlayers info = new PullGodhoodPlayers { GodIdx = godIdx };
        God god = Config.GetGodByCopy(godIdx);
        if (god == null || god.Type != God.GodType.Special)
        {
            return info;
        }
        foreach (int uid in GodSeats(god))
        {
            Role holder = uid > 0 ? FindRole(uid) : null;
            info.Seats.Add(holder == null
                ? new PullGodhoodPlayers.Seat { Uid = -1 }
                : new PullGodhoodPlayers.Seat { Level = holder.Player.Level, Uid = uid, Name = holder.Player.Name });
        }
        return info;
    }

    private int PullGodhoodInfo(Session s)
    {
        CaveState cave = GetCave(s.Role);
        s.Send(new S2C_PullGodhoodInfo
        {
            Godhood = s.Role.Player.Godhood, PrepareSpells = cave.PrepareSpells,
            GodChallengeNum = cave.GodChallengeNum, Nums = GodhoodNums(),
        });
        return 0;
    }

    private int SavePlayerCopyData(Session s, int[] spells)
    {
        if (spells.Length != GamePlayer.SpellBarNum)
        {
            return GodhoodNoPrepare;
        }
        GetCave(s.Role).PrepareSpells = spells;
        s.Send(new S2C_SavePlayerCopyData { Spells = spells });
        return 0;
    }

    private int ChallengeGodhood(Session s, C2S_ChallengeGodhood req)
    {
        ConfigMgr config = Config;
        GamePlayer p = s.Role.Player;
        CaveState cave = GetCave(s.Role);
        God god = config.GetGodByCopy(req.GodIdx);
        bool special = god != null && god.Type == God.GodType.Special;
        if (p.Level < GameConstUtils.module_godhood)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU;
        }
        if (cave.PrepareSpells.Length == 0)
        {
            return GodhoodNoPrepare;
        }
        if (cave.GodChallengeNum >= GameConstUtils.max_challenge_god_num)
        {
            return ServerStatusCode.LOBBY_WARN_JIN_RI_CI_SHU_YONG_WAN;
        }
        if (god == null || god.Idx == p.Godhood || (special && req.Pos >= god.TotalNum))
        {
            return GodhoodUnable;
        }
        if (special && p.Diamond < GameConstUtils.num_diamond_challenge_god)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
        }
        Role rival = special ? FindRole(GodSeats(god)[req.Pos]) : null;
        if (rival == s.Role)
        {
            return GodhoodUnable;
        }
        Hero fighter = config.GetHeroByCopy(p.HeroIdx);
        Hero enemy = config.GetHeroByCopy(rival != null ? rival.Player.HeroIdx : god.NpcId[special ? req.Pos : 0]);
        cave.GodChallengeNum++;
        if (special)
        {
            p.Diamond -= GameConstUtils.num_diamond_challenge_god;
        }
        BattleRecordStr record = Battle(s.Role, BattleType.My_Auto_Battle, PVESceneType.None, fighter, enemy, rival);
        S2C_ChallengeGodhood reply = new S2C_ChallengeGodhood();
        bool won = record.Winner == 0;
        if (rival != null)
        {
            reply.HasPVPInfo = true;
            reply.WinLayer = won ? 5 : 0;
            if (WinsRound(p, fighter, rival, enemy))
            {
                reply.WinLayer |= 2;
            }
            won = reply.WinLayer == 5 || reply.WinLayer == 7;
            GamePlayer r = rival.Player;
            reply.Player = new BattleAnimationPlayer { Sect = r.MySect, HeroIdx = r.HeroIdx, HeadIcon = r.HeadIconIdx, Name = r.Name };
        }
        if (won)
        {
            p.Godhood = god.Idx;
            foreach (int[] seats in mGodSeats.Values)
            {
                int held = Array.IndexOf(seats, (int)p.PlayerUid);
                if (held >= 0)
                {
                    seats[held] = 0;
                }
            }
            if (special)
            {
                GodSeats(god)[req.Pos] = p.PlayerUid;
            }
        }
        reply.Godhood = p.Godhood;
        reply.GodChallengeNum = cave.GodChallengeNum;
        reply.Diamond = p.Diamond;
        s.Send(reply);
        S2C_EnterPVE battle = new S2C_EnterPVE { Career = p.Career };
        battle.Records.Add(record);
        s.Send(battle);
        return 0;
    }

    /// <summary>Whether the role wins the duel's second round, in which the seat's holder strikes first.</summary>
    private bool WinsRound(GamePlayer p, Hero fighter, Role rival, Hero enemy)
    {
        HeroDataMgr self = new HeroDataMgr(fighter, p.Level);
        HeroDataMgr holder = new HeroDataMgr(enemy, rival.Player.Level);
        BattleRecordStr round = new BattleRecordStr();
        round.ChallengerMaxHp = round.ChallengerHp = holder.GetHp();
        round.DefierMaxHp = round.DefierHp = self.GetHp();
        Fight(round, holder, self, BattleSpells(rival, PVESceneType.None), BattleSpells(FindRole(p.PlayerUid), PVESceneType.None));
        return round.Winner == 1;
    }

    private int StartProduce(Session s, int recipeId)
    {
        GamePlayer p = s.Role.Player;
        Recipe recipe = Config.GetRecipeByCopy(recipeId);
        if (recipe == null || p.AuxSkillList[(int)recipe.SkillType].Level < recipe.Level
            || (recipe.MySect != Sect.SectType.None && recipe.MySect != p.MySect))
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU;
        }
        if (p.Produce.ProduceList.Exists(i => Config.GetRecipeByCopy(i.RecipeID).SkillType == recipe.SkillType))
        {
            return ProduceBusy;
        }
        p.Produce.ProduceList.Add(new ProduceItem { RecipeID = recipeId, Num = 1, FinishTime = Now + ProduceTime, MyRecipeType = recipe.Type });
        s.Send(new S2C_SnapShotProduceBotting { ProduceItemList = p.Produce.ProduceList });
        s.Send(new S2C_StartProduce { RecipeId = recipeId });
        return 0;
    }

    private int FinishProduce(Session s, C2S_FinishProduce req)
    {
        ConfigMgr config = Config;
        GamePlayer p = s.Role.Player;
        ProduceItem produce = p.Produce.ProduceList.Find(i => i.RecipeID == req.RecipeId);
        if (produce == null)
        {
            return ProduceNone;
        }
        long remain = produce.FinishTime - Now;
        if (req.UseDiamond)
        {
            int cost = GameUtils.GetAccelerateCost(remain);
            if (p.Diamond < cost)
            {
                return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
            }
            p.Diamond -= cost;
            produce.FinishTime = Math.Min(produce.FinishTime, Now);
            s.Send(new S2C_SnapShotProduceBotting { ProduceItemList = p.Produce.ProduceList });
            s.Send(new S2C_ProduceAccelerate { Diamond = p.Diamond });
            return 0;
        }
        if (remain > 0)
        {
            return ProduceNotOver;
        }
        Recipe recipe = config.GetRecipeByCopy(produce.RecipeID);
        S2C_FinishProduce reply = new S2C_FinishProduce { Prociency = ProduceProficiency, SkillType = recipe.SkillType };
        Item good = config.GetItemsAll().Find(i => i.Name == recipe.Name);
        if (good != null)
        {
            GoodsDrop drop = new GoodsDrop(good.Idx, produce.Num, Loot.LootType.Item);
            AddGoods(s.Role, drop);
            reply.TranslateList.Add(drop);
        }
        AuxSkillLevel skill = p.AuxSkillList[(int)recipe.SkillType];
        skill.CurProficiency = Math.Min(skill.Proficiency, skill.CurProficiency + ProduceProficiency);
        reply.SkillLevel = skill.Level;
        reply.CurProficiency = skill.CurProficiency;
        p.Produce.ProduceList.Remove(produce);
        s.Send(new S2C_SnapShotProduceBotting { ProduceItemList = p.Produce.ProduceList });
        s.Send(reply);
        return 0;
    }

    private int AuxSkillLevelUp(Session s, AuxSkillLevel.SkillType type)
    {
        GamePlayer p = s.Role.Player;
        AuxSkillLevel skill = p.AuxSkillList[(int)type];
        AuxSkillLevel next = Config.GetAuxSkilleByCopy(skill.Level + 1, type);
        if (skill.Level >= GameConstUtils.max_auxskill_level || next == null)
        {
            return MaxLevelReached;
        }
        if (skill.CurProficiency < skill.Proficiency)
        {
            return ProficiencyShort;
        }
        if (p.Level < skill.State)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU;
        }
        next.CurProficiency = skill.CurProficiency - skill.Proficiency;
        p.AuxSkillList[(int)type] = next;
        s.Send(new S2C_AuxSkillLevelUp { Type = type, Level = next.Level, CurProficiency = next.CurProficiency });
        return 0;
    }

    private int AuxSkillToolLevelUp(Session s, int pos)
    {
        GamePlayer p = s.Role.Player;
        PropLevelUp prop = p.PropLevelList[pos];
        PropLevelUp next = Config.GetPropLevelUpByCopy(prop.Level + 1, (PropLevelUp.PropLevelType)pos);
        if (prop.Level >= GameConstUtils.max_prop_level || next == null)
        {
            return MaxLevelReached;
        }
        if (p.Level < prop.State)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU;
        }
        if (p.Diamond < prop.Gold)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
        }
        p.Diamond -= prop.Gold;
        p.PropLevelList[pos] = next;
        s.Send(new S2C_AuxSkillToolLevelUp { Pos = pos, Level = next.Level, Diamond = p.Diamond });
        return 0;
    }

    private Role ChampionRole()
    {
        foreach (Account a in Accounts.Values)
        {
            Role role = a.Roles.Find(r => r.Player.GetTilteExist(GameConstUtils.id_race_champion_title));
            if (role != null)
            {
                return role;
            }
        }
        return null;
    }

    /// <summary>The champion as the compensation shows it: the title's role (its age counted from 16 at its birth, a year a day), or the NPC champion.</summary>
    private NetRankBotting.OtherRoleInfo ChampionInfo()
    {
        Role role = ChampionRole();
        if (role == null)
        {
            return NpcChampion;
        }
        GamePlayer p = role.Player;
        return new NetRankBotting.OtherRoleInfo
        {
            Name = p.Name, Sect = p.MySect, IconHead = p.HeadIconIdx, Sex = p.Sex, Godhood = p.Godhood, Level = p.Level,
            Age = 16 + (int)((Now - p.BirthTime) / (24L * 3600 * 1000)),
        };
    }

    private int SetRaceChampionMsg(Session s, string msg)
    {
        if (ChampionRole() != s.Role)
        {
            return NotChampion;
        }
        mChampionMsg = msg;
        s.Send(new S2C_SetRaceChampionMsg { Msg = msg });
        return 0;
    }

    /// <summary>The exp the champion's insight gives: half the role's level's.</summary>
    private static int InsightExp(GamePlayer p)
    {
        return Config.GetLevelUpByCopy(p.Level).Exp / 2;
    }

    private int BuyExp(Session s)
    {
        GamePlayer p = s.Role.Player;
        CaveState cave = GetCave(s.Role);
        int offset = ChampionInfo().Level - p.Level;
        if (offset <= GameConstUtils.arry_level_distribute[1] || offset > GameConstUtils.num_offset_compensate
            || p.Level < GameConstUtils.module_buyexp)
        {
            return CompensateUnable;
        }
        if (cave.IsBuyExp || p.IsGetCompensateIncome)
        {
            return ArenaRewardTaken;
        }
        int cost = GameUtils.getBuyExpCostDiamond(-offset);
        if (p.Diamond < cost)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
        }
        p.Diamond -= cost;
        SettleSharedDiamond();
        mAccumulateDiamond += cost;
        int exp = (int)AddExp(p, InsightExp(p));
        cave.IsBuyExp = true;
        s.Send(new S2C_BuyExp { Exp = exp, Level = p.Level, RoleExp = p.Exp, Diamond = p.Diamond });
        return 0;
    }

    private int GetDailyCompensateIncome(Session s, bool getDiamond)
    {
        GamePlayer p = s.Role.Player;
        CaveState cave = GetCave(s.Role);
        bool champion = ChampionRole() == s.Role;
        if (cave.IsBuyExp || p.IsGetCompensateIncome)
        {
            return ArenaRewardTaken;
        }
        GoodsDrop drop;
        if (getDiamond && champion)
        {
            drop = GoodsDrop.CreateWealth(GamePlayer.WealthType.Diamond, ChampionDailyDiamond);
            p.Diamond += ChampionDailyDiamond;
        }
        else if (!getDiamond && !champion && ChampionInfo().Level - p.Level > GameConstUtils.num_offset_compensate)
        {
            drop = GoodsDrop.CreateWealth(GamePlayer.WealthType.Exp, (int)AddExp(p, InsightExp(p)));
        }
        else
        {
            return CompensateUnable;
        }
        p.IsGetCompensateIncome = true;
        s.Send(new S2C_GetDailyCompensateIncome { Drop = drop, Level = p.Level, Exp = p.Exp, Diamond = p.Diamond });
        return 0;
    }

    /// <summary>The roles that may share the jade: those near the champion's level, the champion not among them.</summary>
    private List<Role> ShareRoles()
    {
        Role champion = ChampionRole();
        int level = ChampionInfo().Level;
        List<Role> roles = new List<Role>();
        foreach (Account a in Accounts.Values)
        {
            roles.AddRange(a.Roles.FindAll(r => r != champion && level - r.Player.Level <= GameConstUtils.arry_level_distribute[1]));
        }
        return roles;
    }

    /// <summary>The jade to share today: yesterday's gathered jade, settled at midnight (the first day's is FirstSharedDiamond).</summary>
    private void SettleSharedDiamond()
    {
        if (Now < mSharedDayEnd)
        {
            return;
        }
        mSharedDiamond = mSharedDayEnd == 0 ? FirstSharedDiamond : mAccumulateDiamond;
        mAccumulateDiamond = 0;
        mSharedDayEnd = MidnightAfter(Now);
    }

    private PullDistributeDiamond DistributeInfo(Role role)
    {
        SettleSharedDiamond();
        CaveState cave = GetCave(role);
        return new PullDistributeDiamond
        {
            AccumulateDiamond = mAccumulateDiamond, DistributeDiamond = mSharedDiamond, IsGetDistributeDiamond = cave.IsGetDistributeDiamond,
            StartGetRewardTime = mSharedDayEnd - 24L * 3600 * 1000, EndGetRewardTime = mSharedDayEnd,
            CanGetDiamond = mSharedDiamond > 0 && !cave.IsGetDistributeDiamond && ShareRoles().Contains(role),
            NextFreshTime = mSharedDayEnd,
        };
    }

    private int GetDistributeDiamond(Session s)
    {
        GamePlayer p = s.Role.Player;
        SettleSharedDiamond();
        CaveState cave = GetCave(s.Role);
        if (cave.IsGetDistributeDiamond)
        {
            return ArenaRewardTaken;
        }
        List<Role> roles = ShareRoles();
        if (!roles.Contains(s.Role) || mSharedDiamond <= 0)
        {
            return DistributeNone;
        }
        int share = (int)(mSharedDiamond / roles.Count);
        p.Diamond += share;
        cave.IsGetDistributeDiamond = true;
        s.Send(new S2C_GetDistributeDiamond { Diamond = share, RoleDiamond = p.Diamond });
        return 0;
    }
}

// Stand-in for the game server: the allies (盟友) (see Server.cs). An ally of the Child table is
// unlocked when each partner of its Condition has full friendship (max_partner_score) with the
// role, and the partners' data a pull asks for is the role's partners (ServerWorld.cs). A
// development costs jade or potential by the day's
// count (array_diamond/potential_child_develop_cost); it meets the table's events in turn, one a
// round (ChildEvent 1, 2, ... from the first row, again from the first when they run out). Every
// option of an event goes well but its last, which is the risky one: choosing it ends the
// development in death. An option that goes well raises one attribute (by the option's Idx, over
// the eleven an ally has) by OptionGain; the first round's option is the ally's birth, the last
// round's its fate, the others its disposition. A finished first development makes the ally at
// level 1 with the first nature; a later one waits for the player to keep or discard it. An ally
// comprehends the spells of SpellPool in turn (the day's first num_free_child_obtain_spell free,
// then for jade); one it knows already, or of a kind it has no room for, is not learnt.
// Forgetting one spell costs jade, forgetting all is free. A level-up takes its level's time and
// cost (ChildLevelUp) and needs the role ten levels above the ally; one ally levels up at a time,
// and jade ends it early (GameUtils.GetAccelerateCost). An expedition (one at a time) locks in the
// income per minute of its site (the jade site's doubled) and pays it for the minutes gone, up to
// num_time_child_travel_cost; it can end once time_child_travel_can_finish has passed. The tower
// takes a team of three; once it sets out, each battle is fought by the team's first ally standing
// (its level's hero with its attributes, shown as the ally, with the life it kept) against the
// wave's enemy (the hero TowerHero, every wave): a win pays the wave's money (ChildTower's loot,
// the role's new amounts pushed as wealth snapshots) and leaves the ally the life it kept, a loss
// leaves it fallen. After the last wave (max_child_tower_index) the expedition is over. The
// season's ranking takes the roles in the order they first set a team. A role challenges one
// ranked higher (num_child_tower_pvp_num challenges a day free, then the jade of
// array_child_tower_pvp_num_diamond each): its team fights the rival's, the allies in their
// places at full life, each match's loser making way for its next ally; when the rival's allies
// have all fallen the two roles swap ranks. The reply is the tower. The season reward waits for a
// role that has none of this season yet (the season being SeasonOfTower).
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int ChildLocked = 930160001;
    public const int ChildDeveloping = 930160002;
    public const int ChildNotDeveloping = 930160003;
    public const int ChildOptionInvalid = 930160004;
    public const int ChildNone = 930160005;
    public const int ChildSpellNone = 930160006;
    public const int PotentialShort = 930010006;
    public const int DiamondShort = 930010009;
    public const int ChildLevelUpRunning = 930160007;
    public const int ChildLevelUpNone = 930160008;
    public const int ChildLevelUpNotOver = 930160009;
    public const int ChildLevelTooHigh = 930160010;
    public const int ChildLevelMax = 930160011;
    public const int ChildTravelRunning = 930160012;
    public const int ChildTravelNone = 930160013;
    public const int ChildTravelNotOver = 930160014;
    public const int ChildCostShort = 930160015;
    public const int TowerTeamNotFull = 930160016;
    public const int TowerStarted = 930160017;
    public const int TowerNotStarted = 930160018;
    public const int TowerRewardTaken = 930160019;
    public const int TowerRivalNone = 930160020;
    public const int TowerChallengeUsedUp = 930160021;
    public const int TowerHero = 20003;
    public const int SeasonOfTower = 1;
    public const int TowerSeasonReward = 1604;

    public const int OptionGain = 25;
    public static readonly int[] SpellPool = { 1010, 1020, 1030, 1040 };
    public static readonly PromType[] ChildProms = { PromType.Str, PromType.Mana, PromType.Con, PromType.Vit, PromType.Mind,
        PromType.Hit, PromType.Dodge, PromType.Crit, PromType.Resilience, PromType.Broken, PromType.Block };

    /// <summary>A role's development and the day's counts of its allies.</summary>
    public class ChildState
    {
        public ChildDevelopAccessor Develop = new ChildDevelopAccessor();
        public long DayEnd;
        /// <summary>The spells each ally drew so far, by ally.</summary>
        public Dictionary<int, int> Draws = new Dictionary<int, int>();
        public PullChildTravel Travel = new PullChildTravel();
        public ChildTowerAccessor Tower = new ChildTowerAccessor { CurRewardSession = SeasonOfTower };
    }

    private readonly List<Role> mTowerRanks = new List<Role>();

    private readonly Dictionary<Role, ChildState> mChildren = new Dictionary<Role, ChildState>();

    public ChildState GetChildState(Role role)
    {
        ChildState state;
        if (!mChildren.TryGetValue(role, out state))
        {
            state = new ChildState();
            mChildren[role] = state;
        }
        if (Now >= state.DayEnd)
        {
            state.DayEnd = MidnightAfter(Now);
            state.Develop.DevelopNum = 0;
            state.Develop.ObtainSpellNum = 0;
            state.Tower.ChallengNum = 0;
        }
        return state;
    }

    private bool HandleChild(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.ChildDevelopStart:
            case NetCode_S.ChildDevelop:
            case NetCode_S.ChildEndChoose:
            case NetCode_S.ObtainChildSpell:
            case NetCode_S.DiscardChildSpell:
            case NetCode_S.StartChildTravel:
            case NetCode_S.FinishChildTravel:
            case NetCode_S.StartChildLevelUp:
            case NetCode_S.FinishChildLevelUp:
            case NetCode_S.ChildTowerSetTeam:
            case NetCode_S.ChildTowerStartChallenge:
            case NetCode_S.ChildTowerPVPReward:
            case NetCode_S.ChildTowerEnterPVP:
                break;
            default:
                return false;
        }
        if (s.Role == null)
        {
            s.Refuse(code, NoAccount);
            return true;
        }
        int status = ChildRequest(s, code, ios);
        if (status != 0)
        {
            s.Refuse(code, status);
        }
        return true;
    }

    private int ChildRequest(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.ChildDevelopStart:
                C2S_ChildDevelopStart start = Read<C2S_ChildDevelopStart>(ios);
                return ChildDevelopStart(s, start.ChildIdx, start.UseDiamond);
            case NetCode_S.ChildDevelop:
                return ChildDevelop(s, Read<C2S_ChildDevelop>(ios).ResultIdx);
            case NetCode_S.ChildEndChoose:
                return ChildEndChoose(s, Read<C2S_ChildEndChoose>(ios).IsReplace);
            case NetCode_S.ObtainChildSpell:
                return ObtainChildSpell(s, Read<C2S_ObtainChildSpell>(ios).ChildIdx);
            case NetCode_S.DiscardChildSpell:
                C2S_DiscardChildSpell discard = Read<C2S_DiscardChildSpell>(ios);
                return DiscardChildSpell(s, discard.ChildIdx, discard.All, discard.SpellIdx);
            case NetCode_S.StartChildTravel:
                return StartChildTravel(s, Read<C2S_StartChildTravel>(ios).UseDiamond);
            case NetCode_S.FinishChildTravel:
                return FinishChildTravel(s);
            case NetCode_S.StartChildLevelUp:
                return StartChildLevelUp(s, Read<C2S_StartChildLevelUp>(ios).ChildIdx);
            case NetCode_S.FinishChildLevelUp:
                return FinishChildLevelUp(s, Read<C2S_FinishChildLevelUp>(ios).UseDiamond);
            case NetCode_S.ChildTowerSetTeam:
                C2S_ChildTowerSetTeam team = Read<C2S_ChildTowerSetTeam>(ios);
                return ChildTowerSetTeam(s, team.Index, team.ChildIdx);
            case NetCode_S.ChildTowerStartChallenge:
                return ChildTowerStartChallenge(s);
            case NetCode_S.ChildTowerPVPReward:
                return ChildTowerPVPReward(s);
            case NetCode_S.ChildTowerEnterPVP:
                C2S_ChildTowerEnterPVP pvp = Read<C2S_ChildTowerEnterPVP>(ios);
                return ChildTowerEnterPVP(s, pvp.UseDiamond, pvp.RankPos);
        }
        return 0;
    }

    /// <summary>The PullInfo kinds of the allies; false for another kind.</summary>
    private bool PullChildInfo(Session s, C2S_PullInfo req)
    {
        ChildState state = GetChildState(s.Role);
        switch (req.Type)
        {
            case PullInfoType.ChildDevelopInfo:
                PullChildDevelop develop = new PullChildDevelop { Develop = state.Develop };
                if (req.Param == 1)
                {
                    PullPartnerInfo partners = PartnerInfos(s.Role);
                    develop.Partner = new PartnerAccessor
                    {
                        VisitNum = partners.VisitNum, CurVisitNpc = partners.CurVisitNpc, CurVisitEvent = partners.CurVisitEvent,
                        VisitLastFreshTime = partners.VisitLastFreshTime, isBattleEventFinished = partners.IsBattleEventFinished,
                    };
                    partners.Infos.ForEach(info => develop.Partner.PartnerInfos[info.NpcIdx] = info);
                }
                s.Send(new S2C_PullInfo { Type = req.Type, Info = develop });
                return true;
            case PullInfoType.ChildTravelInfo:
                s.Send(new S2C_PullInfo { Type = req.Type, Info = state.Travel });
                return true;
            case PullInfoType.ChildTowerInfo:
                s.Send(new S2C_PullInfo { Type = req.Type, Info = new PullChildTower { Tower = TowerOf(s.Role) } });
                return true;
        }
        return false;
    }

    private static int Cost(int[] costs, int num)
    {
        return costs.Length == 0 ? 0 : costs[Math.Min(num, costs.Length - 1)];
    }

    private static ChildEvent EventOfStep(int step)
    {
        List<ChildEvent> events = new List<ChildEvent>();
        for (int idx = 1; ChildEvent.ChildEventFetcher.GetChildEventByCopy(idx) != null; idx++)
        {
            events.Add(ChildEvent.ChildEventFetcher.GetChildEventByCopy(idx));
        }
        return events.Count == 0 ? null : events[step % events.Count];
    }

    private int ChildDevelopStart(Session s, int childIdx, bool useDiamond)
    {
        GamePlayer player = s.Role.Player;
        ChildState state = GetChildState(s.Role);
        Child child = Child.ChildFetcher.GetChildByCopy(childIdx);
        if (child == null || child.StepCount <= 1 || !Array.TrueForAll(child.Condition, npc => PartnerScore(s.Role, npc) >= GameConstUtils.max_partner_score))
        {
            return ChildLocked;
        }
        ChildDevelopAccessor develop = state.Develop;
        if (develop.ChildIdx > 0 && (develop.OverType == DevelopOverType.Not || develop.OverType == DevelopOverType.WaitFinish))
        {
            return ChildDeveloping;
        }
        ChildEvent first = EventOfStep(0);
        if (first == null)
        {
            return ChildLocked;
        }
        if (useDiamond)
        {
            int cost = Cost(GameConstUtils.array_diamond_child_develop_cost, develop.DevelopNum);
            if (player.Diamond < cost)
            {
                return DiamondShort;
            }
            player.Diamond -= cost;
        }
        else
        {
            int cost = Cost(GameConstUtils.array_potential_child_develop_cost, develop.DevelopNum);
            if (player.Potential < cost)
            {
                return PotentialShort;
            }
            player.Potential -= cost;
        }
        ChildDevelopAccessor next = new ChildDevelopAccessor
        {
            ChildIdx = childIdx,
            CurEventIdx = first.Idx,
            OverType = DevelopOverType.Not,
            DevelopNum = develop.DevelopNum + 1,
            ObtainSpellNum = develop.ObtainSpellNum,
        };
        foreach (PromType prom in ChildProms)
        {
            next.PromDic[prom] = GameConstUtils.num_child_prom_start;
        }
        state.Develop = next;
        s.Send(new S2C_ChildDevelopStart { Diamond = player.Diamond, Potential = player.Potential, Develop = next });
        return 0;
    }

    private int ChildDevelop(Session s, int resultIdx)
    {
        ChildState state = GetChildState(s.Role);
        ChildDevelopAccessor develop = state.Develop;
        if (develop.ChildIdx <= 0 || develop.OverType != DevelopOverType.Not)
        {
            return ChildNotDeveloping;
        }
        ChildEvent evt = ChildEvent.ChildEventFetcher.GetChildEventByCopy(develop.CurEventIdx);
        int option = evt == null ? -1 : Array.IndexOf(evt.Result, resultIdx);
        if (option < 0)
        {
            return ChildOptionInvalid;
        }
        Child child = Child.ChildFetcher.GetChildByCopy(develop.ChildIdx);
        bool success = option < evt.Result.Length - 1;
        S2C_ChildDevelop reply = new S2C_ChildDevelop();
        develop.EventList.Add(evt.Idx);
        develop.ResultList.Add(resultIdx);
        develop.SuccessList.Add(success);
        if (!success)
        {
            develop.OverType = DevelopOverType.Dead;
            reply.Develop = develop;
            s.Send(reply);
            return 0;
        }
        PromType prom = ChildProms[resultIdx % ChildProms.Length];
        develop.PromDic[prom] += OptionGain;
        reply.ChangePromType[prom] = develop.PromDic[prom] - GameConstUtils.num_child_prom_start;
        if (develop.Step == 0)
        {
            develop.BirthIdx = resultIdx;
        }
        else if (develop.Step == child.StepCount - 1)
        {
            develop.FateIdx = resultIdx;
        }
        else
        {
            develop.DispostionIdx = resultIdx;
        }
        develop.Step++;
        if (develop.Step >= child.StepCount)
        {
            ChildAccessor children = s.Role.Player.Child;
            if (children.ChildDic.ContainsKey(develop.ChildIdx))
            {
                develop.OverType = DevelopOverType.WaitFinish;
            }
            else
            {
                develop.OverType = DevelopOverType.Finish;
                ChildData data = new ChildData(develop.ChildIdx, Child.DevelopState.Develop) { NatureIdx = 1 };
                SetDeveloped(data, develop);
                children.SetChild(data);
                reply.Child = data;
            }
        }
        else
        {
            develop.CurEventIdx = EventOfStep(develop.Step).Idx;
        }
        reply.Develop = develop;
        s.Send(reply);
        return 0;
    }

    private static void SetDeveloped(ChildData data, ChildDevelopAccessor develop)
    {
        data.BirthIdx = develop.BirthIdx;
        data.DispositionIdx = develop.DispostionIdx;
        data.FateIdx = develop.FateIdx;
        data.PromDic = new Dictionary<PromType, int>(develop.PromDic);
    }

    private int ChildEndChoose(Session s, bool isReplace)
    {
        ChildDevelopAccessor develop = GetChildState(s.Role).Develop;
        ChildData data;
        if (develop.OverType != DevelopOverType.WaitFinish || !s.Role.Player.Child.ChildDic.TryGetValue(develop.ChildIdx, out data))
        {
            return ChildNotDeveloping;
        }
        if (isReplace)
        {
            SetDeveloped(data, develop);
        }
        develop.OverType = DevelopOverType.Finish;
        s.Send(new S2C_ChildEndChoose { Child = data, Develop = develop });
        return 0;
    }

    private int ObtainChildSpell(Session s, int childIdx)
    {
        GamePlayer player = s.Role.Player;
        ChildState state = GetChildState(s.Role);
        ChildData data;
        if (!player.Child.ChildDic.TryGetValue(childIdx, out data))
        {
            return ChildNone;
        }
        if (state.Develop.ObtainSpellNum >= GameConstUtils.num_free_child_obtain_spell)
        {
            if (player.Diamond < GameConstUtils.num_diamond_child_obtain_spell_cost)
            {
                return DiamondShort;
            }
            player.Diamond -= GameConstUtils.num_diamond_child_obtain_spell_cost;
        }
        state.Develop.ObtainSpellNum++;
        int draws;
        state.Draws.TryGetValue(childIdx, out draws);
        state.Draws[childIdx] = draws + 1;
        int spellIdx = SpellPool[draws % SpellPool.Length];
        Spell spell = Spell.SpellFetcher.GetSpellByCopy(spellIdx);
        bool learnt = !data.SpellList.Contains(spellIdx) && CountOfKind(data, spell.Type) < KindRoom(spell.Type);
        if (learnt)
        {
            data.SpellList.Add(spellIdx);
        }
        s.Send(new S2C_ObtainChildSpell { IsSucess = learnt, SpellIdx = spellIdx, Diamond = player.Diamond, ObtainSpellNum = state.Develop.ObtainSpellNum, Child = data });
        return 0;
    }

    private static int CountOfKind(ChildData data, Spell.SpellTypeEnum type)
    {
        return data.SpellList.FindAll(idx => Spell.SpellFetcher.GetSpellByCopy(idx).Type == type).Count;
    }

    private static int KindRoom(Spell.SpellTypeEnum type)
    {
        return type == Spell.SpellTypeEnum.Atk ? 3 : type == Spell.SpellTypeEnum.Def ? 2 : 1;
    }

    private int DiscardChildSpell(Session s, int childIdx, bool all, int spellIdx)
    {
        GamePlayer player = s.Role.Player;
        ChildData data;
        if (!player.Child.ChildDic.TryGetValue(childIdx, out data))
        {
            return ChildNone;
        }
        if (all)
        {
            data.SpellList.Clear();
        }
        else
        {
            if (!data.SpellList.Contains(spellIdx))
            {
                return ChildSpellNone;
            }
            if (player.Diamond < GameConstUtils.num_diamond_discard_child_spell_cost)
            {
                return DiamondShort;
            }
            player.Diamond -= GameConstUtils.num_diamond_discard_child_spell_cost;
            data.SpellList.Remove(spellIdx);
        }
        s.Send(new S2C_DiscardChildSpell { Diamond = player.Diamond, Child = data });
        return 0;
    }

    private int StartChildTravel(Session s, bool useDiamond)
    {
        GamePlayer player = s.Role.Player;
        PullChildTravel travel = GetChildState(s.Role).Travel;
        if (travel.TravelStartTime > 0)
        {
            return ChildTravelRunning;
        }
        int luk = player.Hero.MyHero.Luk;
        bool vip = player.VipTime > Now;
        int exp = GameUtils.GetChildTravelIncome(player.Child.GetTravelIncom(0), luk, useDiamond, vip);
        int potential = GameUtils.GetChildTravelIncome(player.Child.GetTravelIncom(1), luk, useDiamond, vip);
        if (exp == 0 || potential == 0)
        {
            return ChildNone;
        }
        if (useDiamond)
        {
            if (player.Diamond < GameConstUtils.num_diamond_child_travel_cost)
            {
                return DiamondShort;
            }
            player.Diamond -= GameConstUtils.num_diamond_child_travel_cost;
        }
        travel.TravelStartTime = Now;
        travel.TravelCostDiamond = useDiamond;
        travel.TravelIncomeExp = exp;
        travel.TravelIncomPotential = potential;
        s.Send(new S2C_StartChildTravel { Diamond = player.Diamond, Travel = travel });
        return 0;
    }

    private int FinishChildTravel(Session s)
    {
        GamePlayer player = s.Role.Player;
        PullChildTravel travel = GetChildState(s.Role).Travel;
        if (travel.TravelStartTime <= 0)
        {
            return ChildTravelNone;
        }
        long gone = Now - travel.TravelStartTime;
        if (gone < GameConstUtils.time_child_travel_can_finish)
        {
            return ChildTravelNotOver;
        }
        long minutes = Math.Min(gone, GameConstUtils.num_time_child_travel_cost) / 60000;
        int exp = (int)(minutes * travel.TravelIncomeExp);
        int potential = (int)(minutes * travel.TravelIncomPotential);
        AddExp(player, exp);
        player.Potential = Math.Min(player.Potential + potential, Math.Max(player.Potential, GameConstUtils.max_potential));
        travel.TravelStartTime = 0;
        travel.TravelCostDiamond = false;
        travel.TravelIncomeExp = 0;
        travel.TravelIncomPotential = 0;
        s.Send(new S2C_FinishChildTravel { Exp = exp, Potential = potential, Level = player.Level, RoleExp = player.Exp, RolePotential = player.Potential });
        return 0;
    }

    private int StartChildLevelUp(Session s, int childIdx)
    {
        GamePlayer player = s.Role.Player;
        PullChildTravel travel = GetChildState(s.Role).Travel;
        ChildData data;
        if (!player.Child.ChildDic.TryGetValue(childIdx, out data))
        {
            return ChildNone;
        }
        if (travel.CurLevelUpChild != 0)
        {
            return ChildLevelUpRunning;
        }
        ChildLevelUp levelUp = data.ChildLevelUp;
        if (levelUp == null || ChildLevelUp.ChildLevelUpFetcher.GetChildLevelUpByCopy(data.Level + 1) == null)
        {
            return ChildLevelMax;
        }
        if (player.Level < levelUp.Level + 10)
        {
            return ChildLevelTooHigh;
        }
        for (int i = 0; i < levelUp.CostType.Length; i++)
        {
            if (!PayMoney(player, levelUp.CostType[i], levelUp.CostID[i], levelUp.CostNum[i], true))
            {
                return ChildCostShort;
            }
        }
        for (int i = 0; i < levelUp.CostType.Length; i++)
        {
            PayMoney(player, levelUp.CostType[i], levelUp.CostID[i], levelUp.CostNum[i], false);
        }
        travel.CurLevelUpChild = childIdx;
        travel.LevelUpFinishTime = Now + levelUp.Time;
        s.Send(new S2C_StartChildLevelUp { ChildIdx = childIdx, FinishTime = travel.LevelUpFinishTime, Gold = player.Gold, Diamond = player.Diamond, Potential = player.Potential });
        return 0;
    }

    /// <summary>Whether the role has the money (check), or takes it.</summary>
    private static bool PayMoney(GamePlayer player, Loot.LootType type, int id, int num, bool check)
    {
        if (type != Loot.LootType.Money)
        {
            return false;
        }
        switch ((GamePlayer.WealthType)id)
        {
            case GamePlayer.WealthType.Gold:
                if (!check) player.Gold -= num;
                return player.Gold >= num || !check;
            case GamePlayer.WealthType.Diamond:
                if (!check) player.Diamond -= num;
                return player.Diamond >= num || !check;
            case GamePlayer.WealthType.Potentail:
                if (!check) player.Potential -= num;
                return player.Potential >= num || !check;
        }
        return false;
    }

    private int FinishChildLevelUp(Session s, bool useDiamond)
    {
        GamePlayer player = s.Role.Player;
        PullChildTravel travel = GetChildState(s.Role).Travel;
        ChildData data;
        if (travel.CurLevelUpChild == 0 || !player.Child.ChildDic.TryGetValue(travel.CurLevelUpChild, out data))
        {
            return ChildLevelUpNone;
        }
        long remain = travel.LevelUpFinishTime - Now;
        if (remain > 0)
        {
            if (!useDiamond)
            {
                return ChildLevelUpNotOver;
            }
            int cost = GameUtils.GetAccelerateCost(remain);
            if (player.Diamond < cost)
            {
                return DiamondShort;
            }
            player.Diamond -= cost;
        }
        data.Level++;
        travel.CurLevelUpChild = 0;
        travel.LevelUpFinishTime = 0;
        s.Send(new S2C_FinishChildLevelUp { ChilIdx = data.Idx, Level = data.Level, Diamond = player.Diamond });
        return 0;
    }

    /// <summary>The role's tower with the season's ranking as it stands.</summary>
    private ChildTowerAccessor TowerOf(Role role)
    {
        ChildTowerAccessor tower = GetChildState(role).Tower;
        tower.CurRank = mTowerRanks.Contains(role) ? mTowerRanks.IndexOf(role) : mTowerRanks.Count;
        tower.RankList = new List<NetRankBotting.RankItem>();
        for (int i = 0; i < mTowerRanks.Count && i < 10; i++)
        {
            GamePlayer p = mTowerRanks[i].Player;
            tower.RankList.Add(new NetRankBotting.RankItem { playerUid = (int)p.PlayerUid, playerName = p.Name, level = p.Level, heroIdx = p.HeroIdx, sectType = p.MySect, playerIcon = (int)p.HeadIconIdx, isVIP = p.VipTime > Now, num = i });
        }
        tower.ChampionRankItem = tower.RankList.Count > 0 ? tower.RankList[0] : new NetRankBotting.RankItem();
        tower.OldRank = tower.CurRank;
        return tower;
    }

    private int ChildTowerSetTeam(Session s, int index, int childIdx)
    {
        ChildTowerAccessor tower = GetChildState(s.Role).Tower;
        if (!s.Role.Player.Child.ChildDic.ContainsKey(childIdx) || index < 0 || index > 2)
        {
            return ChildNone;
        }
        if (tower.IsStartChallenge)
        {
            return TowerStarted;
        }
        foreach (KeyValuePair<int, ChildTowerData> item in new Dictionary<int, ChildTowerData>(tower.ChildTeamDic))
        {
            if (item.Value.Id == childIdx)
            {
                tower.ChildTeamDic.Remove(item.Key);
            }
        }
        tower.ChildTeamDic[index] = new ChildTowerData { Id = childIdx };
        if (!mTowerRanks.Contains(s.Role))
        {
            mTowerRanks.Add(s.Role);
        }
        s.Send(new S2C_ChildTowerSetTeam { Tower = TowerOf(s.Role) });
        return 0;
    }

    private int ChildTowerStartChallenge(Session s)
    {
        ChildTowerAccessor tower = GetChildState(s.Role).Tower;
        if (tower.IsStartChallenge)
        {
            return TowerStarted;
        }
        if (tower.ChildTeamDic.Count < 3)
        {
            return TowerTeamNotFull;
        }
        tower.IsStartChallenge = true;
        tower.CurTowerIndex = 0;
        foreach (ChildTowerData data in tower.ChildTeamDic.Values)
        {
            data.Hp = 10000;
            data.Mp = 10000;
        }
        s.Send(new S2C_ChildTowerStartChallenge { Tower = TowerOf(s.Role) });
        return 0;
    }

    /// <summary>A tower battle's fighter: the team's first ally standing, as its level's hero with its attributes; or a refusal.</summary>
    private int TowerFighter(Role role, out Hero fighter, out Hero enemy)
    {
        fighter = null;
        enemy = null;
        ChildTowerAccessor tower = GetChildState(role).Tower;
        if (!tower.IsStartChallenge || tower.CurTowerIndex > GameConstUtils.max_child_tower_index)
        {
            return TowerNotStarted;
        }
        ChildTowerData member = FirstStanding(tower);
        ChildData data;
        if (member == null || !role.Player.Child.ChildDic.TryGetValue(member.Id, out data))
        {
            return TowerNotStarted;
        }
        fighter = AllyHero(data);
        enemy = Config.GetHeroByCopy(TowerHero);
        return 0;
    }

    /// <summary>An ally as it fights: its level's hero with its attributes, under its name.</summary>
    private static Hero AllyHero(ChildData data)
    {
        Hero hero = Config.GetHeroByCopy(data.ChildLevelUp.HeroID);
        hero.PropertiesChild(data.PromDic);
        hero.Name = data.Name;
        return hero;
    }

    /// <summary>Whether the scene's battles are fought by an ally, who shows in them in the role's stead.</summary>
    private static bool AllyScene(PVESceneType scene)
    {
        return scene == PVESceneType.ChildTowerPVE || scene == PVESceneType.ChildTowerPVP || scene == PVESceneType.ChildWorldBoss;
    }

    /// <summary>The life a tower fighter enters its battle with: its share kept of the most.</summary>
    private int TowerLife(Role role, int maxHp)
    {
        ChildTowerData member = FirstStanding(GetChildState(role).Tower);
        return member == null ? maxHp : (int)Math.Max(1, (long)maxHp * member.Hp / 10000);
    }

    /// <summary>The team's first ally standing, by place; null when all have fallen.</summary>
    private static ChildTowerData FirstStanding(ChildTowerAccessor tower)
    {
        for (int i = 0; i < 3; i++)
        {
            ChildTowerData member;
            if (tower.ChildTeamDic.TryGetValue(i, out member) && member.Hp > 0)
            {
                return member;
            }
        }
        return null;
    }

    /// <summary>After a tower battle: the wave passed and paid, or the fighter fallen; the tower is pushed before the battle's reply.</summary>
    private void TowerBattleEnd(Session s, BattleRecordStr record)
    {
        GamePlayer player = s.Role.Player;
        ChildTowerAccessor tower = GetChildState(s.Role).Tower;
        ChildTowerData fighter = FirstStanding(tower);
        if (fighter != null)
        {
            int left = record.RoundList.Count > 0 ? record.RoundList[record.RoundList.Count - 1].MyRoundOverHp : record.ChallengerHp;
            fighter.Hp = record.Winner == 0 ? (int)Math.Max(1, 10000L * left / Math.Max(1, record.ChallengerMaxHp)) : 0;
            fighter.Mp = (int)(10000L * Math.Max(0, record.ChallengerMp) / Math.Max(1, record.ChallengerMaxMp));
        }
        if (record.Winner == 0)
        {
            ChildTower wave = Config.GetChildTowerByCopy(tower.CurTowerIndex);
            if (wave != null)
            {
                foreach (GoodsDrop drop in Loot.GetGoodsDropList(new List<int> { wave.Reward }))
                {
                    if (drop.MyType == Loot.LootType.Money)
                    {
                        PayMoney(player, drop.MyType, drop.GoodsIdx, -drop.Amount, false);
                        SendWealth(s, (GamePlayer.WealthType)drop.GoodsIdx);
                    }
                }
            }
            tower.CurTowerIndex++;
        }
        s.Send(new S2C_PullInfo { Type = PullInfoType.ChildTowerInfo, Info = new PullChildTower { Tower = TowerOf(s.Role) } });
    }

    /// <summary>Pushes the role's amount of a wealth as it is now (its exp with its level).</summary>
    private static void SendWealth(Session s, GamePlayer.WealthType type)
    {
        GamePlayer p = s.Role.Player;
        long amount = type == GamePlayer.WealthType.Gold ? p.Gold : type == GamePlayer.WealthType.Diamond ? p.Diamond : type == GamePlayer.WealthType.Exp ? p.Exp : p.Potential;
        s.Send(new S2C_SnapshotPlayerAttributeLong { AttributeType = (int)type, Attributes = new long[] { amount, p.Level } });
    }

    /// <summary>The tower team's allies as they fight, by place.</summary>
    private static List<Hero> TowerTeam(Role role, ChildTowerAccessor tower)
    {
        List<Hero> team = new List<Hero>();
        for (int i = 0; i < 3; i++)
        {
            ChildTowerData member;
            ChildData data;
            if (tower.ChildTeamDic.TryGetValue(i, out member) && role.Player.Child.ChildDic.TryGetValue(member.Id, out data))
            {
                team.Add(AllyHero(data));
            }
        }
        return team;
    }

    /// <summary>A challenge of the role ranked at rankPos: the two teams fight, and a win swaps the ranks.</summary>
    private int ChildTowerEnterPVP(Session s, bool useDiamond, int rankPos)
    {
        GamePlayer player = s.Role.Player;
        ChildTowerAccessor tower = TowerOf(s.Role);
        List<Hero> mine = TowerTeam(s.Role, tower);
        if (rankPos < 0 || rankPos >= tower.CurRank || rankPos >= mTowerRanks.Count || mine.Count == 0)
        {
            return TowerRivalNone;
        }
        int paid = tower.ChallengNum - GameConstUtils.num_child_tower_pvp_num;
        int cost = paid < 0 ? 0 : paid < GameConstUtils.array_child_tower_pvp_num_diamond.Length ? GameConstUtils.array_child_tower_pvp_num_diamond[paid] : -1;
        if (cost < 0 || (cost > 0 && !useDiamond))
        {
            return TowerChallengeUsedUp;
        }
        if (player.Diamond < cost)
        {
            return DiamondShort;
        }
        player.Diamond -= cost;
        tower.ChallengNum++;
        Role rival = mTowerRanks[rankPos];
        List<Hero> theirs = TowerTeam(rival, GetChildState(rival).Tower);
        int mineAt = 0, theirsAt = 0;
        while (mineAt < mine.Count && theirsAt < theirs.Count)
        {
            if (Battle(s.Role, BattleType.My_Auto_Fight, PVESceneType.ChildTowerPVP, mine[mineAt], theirs[theirsAt], null).Winner == 0)
            {
                theirsAt++;
            }
            else
            {
                mineAt++;
            }
        }
        if (theirsAt >= theirs.Count)
        {
            if (tower.CurRank < mTowerRanks.Count)
            {
                mTowerRanks[tower.CurRank] = rival;
            }
            else
            {
                mTowerRanks.Add(rival);
            }
            mTowerRanks[rankPos] = s.Role;
        }
        if (cost > 0)
        {
            SendWealth(s, GamePlayer.WealthType.Diamond);
        }
        s.Send(new S2C_ChildTowerEnterPVP { Tower = TowerOf(s.Role) });
        return 0;
    }

    private int ChildTowerPVPReward(Session s)
    {
        GamePlayer player = s.Role.Player;
        ChildTowerAccessor tower = TowerOf(s.Role);
        if (tower.MyRewardSession >= tower.CurRewardSession || tower.OldRank < 0)
        {
            return TowerRewardTaken;
        }
        S2C_ChildTowerPVPReward reply = new S2C_ChildTowerPVPReward();
        foreach (GoodsDrop drop in Loot.GetGoodsDropList(new List<int> { TowerSeasonReward }))
        {
            PayMoney(player, drop.MyType, drop.GoodsIdx, -drop.Amount, false);
            reply.Drops.Add(drop);
        }
        tower.MyRewardSession = tower.CurRewardSession;
        reply.Tower = tower;
        reply.Gold = player.Gold;
        reply.Diamond = player.Diamond;
        s.Send(reply);
        return 0;
    }
}

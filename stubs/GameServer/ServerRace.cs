// Stand-in for the game server: the races (大赛, see Server.cs). One race runs on the server, in
// the stage RaceStageNow (the sect race unless a test sets another); the breakout and the
// eight-player races have had a session once the stage has reached them.
// The sect race (精英选拔赛): five arena spots, held at first by guardian disciples (uid < 0, the
// default race hero) whose strength is 5 less the spot's place; a role's strength is its level. A
// challenge is three rounds; the challenger wins round r when its strength plus r reaches the
// defender's, and the spot is its with two rounds won. A win gives 2 points, a loss 1. A role may
// challenge max_sect_race_challenge_num times a day free, then up to max_sect_race_challenge_cost_buy
// for jade (array_sect_race_challenge_cost: the first paid one, then one step more each), and not
// while it holds a spot. The daily reward is its level's PVPDailyReward loot, once a day.
// The role that takes the first spot becomes the sect race's first (首席弟子): it takes the title
// id_race_sect_first_title from its former holder.
// The breakout race runs its first day (groups 0 and 1 of eight, six players each), no round fought
// yet, its next battle within the hour.
// After the sect race the spots are the chosen disciples, the breakout groups' winners and the
// eight players (the spots, then guardians to fill eight). The breakout stage reward (the level's
// PVPDailyReward loot) is given once after the breakout battles. When the stage reaches
// EightRaceEnd the eight-player race is fought out at once, pair by pair (a role with its race
// presets, a guardian as the default race hero), and its winner takes the champion's title
// id_race_champion_title (a guardian's win leaves the title to no role). Guesses cost jade; the
// battle histories and the champions' list are empty and no guess wins: no breakout battle is
// fought here, and the eight-player battles are not kept.
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int RaceNotRunning = 930190001;
    public const int RaceHoldsSpot = 930190002;
    public const int RaceRewardTaken = 930190003;
    public const int RaceNoSuchSpot = 930190004;
    public const int RaceNoGuessReward = 930190005;

    public const int RaceSpotNum = 5;

    private RaceStage mRaceStage = RaceStage.RaceSect;

    /// <summary>The race's stage; a test may set another. Reaching EightRaceEnd ends the eight-player race.</summary>
    public RaceStage RaceStageNow
    {
        get { return mRaceStage; }
        set
        {
            lock (mLock)
            {
                bool ends = mRaceStage < RaceStage.EightRaceEnd && value >= RaceStage.EightRaceEnd;
                mRaceStage = value;
                if (ends)
                {
                    int winner = EightRaceWinner();
                    GiveTitle(GameConstUtils.id_race_champion_title, winner > 0 ? FindRole(winner) : null);
                }
            }
        }
    }

    private class RaceRole
    {
        public int ChallengeNum;
        public int Point;
        public bool DailyRewarded;
        public bool BreakoutRewarded;
        public long NextFreshTime;
        public Dictionary<PrepareSpellType, int[]> Presets = new Dictionary<PrepareSpellType, int[]>();
    }

    /// <summary>A spot of the sect race: a role's uid, or a guardian's (below 0), and its points.</summary>
    private class RaceSpot
    {
        public int Uid;
        public int Point;
    }

    private readonly Dictionary<Role, RaceRole> mRaceRoles = new Dictionary<Role, RaceRole>();
    private List<RaceSpot> mRaceSpots;

    private bool HandleRace(Session s, NetCode_S code, BinaryReader ios)
    {
        if (!IsRaceCode(code))
        {
            return false;
        }
        if (s.Role == null)
        {
            s.Refuse(code, NoAccount);
            return true;
        }
        switch (code)
        {
            case NetCode_S.PullRaceInfo:
                PullRaceInfo(s, Read<C2S_PullRaceInfo>(ios));
                break;
            case NetCode_S.RaceEnterPVE:
                RaceEnterPVE(s, Read<C2S_RaceEnterPVE>(ios));
                break;
            case NetCode_S.RaceSectDailyReward:
                RaceSectDailyReward(s);
                break;
            case NetCode_S.PrepareSpell:
                C2S_PrepareSpell preset = Read<C2S_PrepareSpell>(ios);
                GetRaceRole(s.Role).Presets[preset.Type] = preset.Spells;
                s.Send(new S2C_PrepareSpell { Type = preset.Type, Spells = preset.Spells });
                break;
            case NetCode_S.PullBreakoutSingleGroup:
                s.Send(BreakoutGroups(Read<C2S_PullBreakoutSingleGroup>(ios).Groups));
                break;
            case NetCode_S.PullBreakoutHistory:
                C2S_PullBreakoutHistory breakout = Read<C2S_PullBreakoutHistory>(ios);
                s.Send(new S2C_PullBreakoutHistory { Group = breakout.Group, Round = breakout.Round });
                break;
            case NetCode_S.PullEightHistory:
                s.Send(new S2C_PullEightHistory { Day = Read<C2S_PullEightHistory>(ios).Day });
                break;
            case NetCode_S.GuessBreakoutWinner:
            case NetCode_S.GuessEightRaceWinner:
                GuessRaceWinner(s, code, Read<C2S_GuessRaceWinner>(ios));
                break;
            case NetCode_S.GetBreakoutReward:
                GetBreakoutReward(s);
                break;
            default:
                s.Refuse(code, RaceNoGuessReward);
                break;
        }
        return true;
    }

    /// <summary>The breakout stage's reward, once its battles are over: the level's PVPDailyReward loot.</summary>
    private void GetBreakoutReward(Session s)
    {
        RaceRole race = GetRaceRole(s.Role);
        if (RaceStageNow < RaceStage.RaceBreakoutEnd || race.BreakoutRewarded)
        {
            s.Refuse(NetCode_S.GetBreakoutReward, RaceNoGuessReward);
            return;
        }
        HeroLevelUp levelUp = Config.GetLevelUpByCopy((int)s.Role.Player.Level);
        List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { levelUp == null ? 0 : levelUp.PVPDailyReward });
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        race.BreakoutRewarded = true;
        s.Send(new S2C_GetBreakoutReward { GoodsList = drops, Diamond = s.Role.Player.Diamond });
    }

    public const int BreakoutGroupNum = 8;
    public const int BreakoutGroupSize = 6;

    /// <summary>
    /// Breakout groups: the first holds the sect race's spots and a guardian, the others
    /// guardians (each its own uid below 0).
    /// </summary>
    private S2C_PullBreakoutSingleGroup BreakoutGroups(List<int> groups)
    {
        S2C_PullBreakoutSingleGroup reply = new S2C_PullBreakoutSingleGroup();
        List<NetRankBotting.RankItem> spots = RaceSpotList();
        foreach (int g in groups)
        {
            if (g < 0 || g >= BreakoutGroupNum)
            {
                continue;
            }
            RaceBreakoutGroup group = new RaceBreakoutGroup { GroupNum = g };
            for (int i = 0; i < BreakoutGroupSize; i++)
            {
                NetRankBotting.RankItem item = g == 0 && i < spots.Count ? spots[i] : RaceRankItem(-(100 + g * 10 + i), 0);
                group.PlayerList.Add(new BreakoutPlayer { PlayerUid = item.playerUid, Name = item.playerName, Sect = item.sectType });
            }
            reply.Groups.Add(group);
        }
        return reply;
    }

    private static bool IsRaceCode(NetCode_S code)
    {
        switch (code)
        {
            case NetCode_S.PullRaceInfo:
            case NetCode_S.RaceEnterPVE:
            case NetCode_S.RaceSectDailyReward:
            case NetCode_S.PrepareSpell:
            case NetCode_S.PullBreakoutSingleGroup:
            case NetCode_S.PullBreakoutHistory:
            case NetCode_S.PullEightHistory:
            case NetCode_S.GuessBreakoutWinner:
            case NetCode_S.GuessEightRaceWinner:
            case NetCode_S.GetBreakoutGuessReward:
            case NetCode_S.GetEightRaceGuessReward:
            case NetCode_S.GetBreakoutReward:
                return true;
        }
        return false;
    }

    /// <summary>The race kinds of PullInfo: the saved spell presets and the champions (none yet).</summary>
    private bool PullRaceKind(Session s, C2S_PullInfo req)
    {
        switch (req.Type)
        {
            case PullInfoType.PrepareSpell:
                PullPrepareSpell presets = new PullPrepareSpell();
                foreach (KeyValuePair<PrepareSpellType, int[]> pair in GetRaceRole(s.Role).Presets)
                {
                    presets.Presets.Add(new C2S_PrepareSpell { Type = pair.Key, Spells = pair.Value });
                }
                s.Send(new S2C_PullInfo { Type = req.Type, Info = presets });
                return true;
            case PullInfoType.GetEightChampionList:
                s.Send(new S2C_PullInfo { Type = req.Type, Info = new PullEightChampions { NextTime = Now + 60000 } });
                return true;
        }
        return false;
    }

    private RaceRole GetRaceRole(Role role)
    {
        RaceRole race;
        if (!mRaceRoles.TryGetValue(role, out race))
        {
            race = new RaceRole();
            mRaceRoles[role] = race;
        }
        if (Now >= race.NextFreshTime)
        {
            race.ChallengeNum = 0;
            race.DailyRewarded = false;
            race.NextFreshTime = NextMidnight;
        }
        return race;
    }

    private List<RaceSpot> RaceSpots
    {
        get
        {
            if (mRaceSpots == null)
            {
                mRaceSpots = new List<RaceSpot>();
                for (int i = 0; i < RaceSpotNum; i++)
                {
                    mRaceSpots.Add(new RaceSpot { Uid = -(i + 1), Point = 2 * (RaceSpotNum - i) });
                }
            }
            return mRaceSpots;
        }
    }

    private RaceState RaceStateOf(Role role)
    {
        RaceRole race = GetRaceRole(role);
        List<NetRankBotting.RankItem> points = RacePointList();
        int rank = points.FindIndex(item => item.playerUid == role.Player.PlayerUid);
        return new RaceState
        {
            CurStage = RaceStageNow,
            SectSessionNum = 1,
            BreakoutSessionNum = RaceStageNow >= RaceStage.RaceBreakout ? 1 : 0,
            EightRaceSession = RaceStageNow >= RaceStage.EightRace ? 1 : 0,
            SectChallengeNum = race.ChallengeNum,
            SectDailyRewarded = race.DailyRewarded,
            BreakoutRewarded = race.BreakoutRewarded,
            RankNum = rank < 0 ? 1001 : rank,
            Point = race.Point,
            SectRaceBattleEndTime = RaceStageNow == RaceStage.RaceSect ? NextMidnight : 0,
            SectRaceEndTime = NextMidnight,
            BreakoutRaceBattleEndTime = RaceStageNow == RaceStage.RaceBreakout ? NextMidnight : 0,
            BreakoutRaceEndTime = NextMidnight,
            BreakoutRaceNextTime = Math.Min(Now + 3600000, NextMidnight - 120000),
            EightRaceBattleEndTime = RaceStageNow == RaceStage.EightRace ? NextMidnight : 0,
            EightRaceEndTime = NextMidnight,
            EightRaceDay = RaceStageNow >= RaceStage.EightRace ? 1 : 0,
            EightRaceNextTime = NextMidnight,
            Diamond = role.Player.Diamond,
        };
    }

    /// <summary>A spot's holder as a rank row: a role as it is, a guardian as the default race hero.</summary>
    private NetRankBotting.RankItem RaceRankItem(int uid, int num)
    {
        NetRankBotting.RankItem item = new NetRankBotting.RankItem { playerUid = uid, num = num };
        Role role = uid > 0 ? FindRole(uid) : null;
        if (role != null)
        {
            GamePlayer p = role.Player;
            item.playerName = p.Name;
            item.level = (int)p.Level;
            item.heroIdx = p.HeroIdx;
            item.sectType = p.MySect;
            item.playerIcon = (int)p.HeadIconIdx;
        }
        else
        {
            Hero hero = Config.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
            item.playerName = hero.Name;
            item.level = hero.Level;
            item.heroIdx = hero.Idx;
        }
        return item;
    }

    private List<NetRankBotting.RankItem> RaceSpotList()
    {
        return RaceSpots.ConvertAll(spot => RaceRankItem(spot.Uid, spot.Point));
    }

    /// <summary>Every role that has fought in the sect race and every guardian still on a spot, by points.</summary>
    private List<NetRankBotting.RankItem> RacePointList()
    {
        List<NetRankBotting.RankItem> list = new List<NetRankBotting.RankItem>();
        foreach (KeyValuePair<Role, RaceRole> pair in mRaceRoles)
        {
            if (pair.Value.Point > 0)
            {
                list.Add(RaceRankItem((int)pair.Key.Player.PlayerUid, pair.Value.Point));
            }
        }
        foreach (RaceSpot spot in RaceSpots)
        {
            if (spot.Uid < 0)
            {
                list.Add(RaceRankItem(spot.Uid, spot.Point));
            }
        }
        list.Sort((a, b) => b.num.CompareTo(a.num));
        return list;
    }

    private void PullRaceInfo(Session s, C2S_PullRaceInfo req)
    {
        S2C_PullRaceInfo reply = new S2C_PullRaceInfo { Type = req.Type, State = RaceStateOf(s.Role), HasList = true };
        List<NetRankBotting.RankItem> spots = RaceSpotList();
        switch (req.Type)
        {
            case RaceInfoType.RaceSectPos:
            case RaceInfoType.RaceSectEndRank:
                reply.List = spots;
                break;
            case RaceInfoType.RaceSectPointRank:
                reply.List = RacePointList();
                break;
            case RaceInfoType.RaceBreakoutEndWinner:
                reply.List = spots;
                for (int i = 0; i < spots.Count; i++)
                {
                    reply.Keys.Add(i);
                }
                break;
            case RaceInfoType.RaceBreakout:
                reply.HasList = false;
                reply.Groups = BreakoutGroups(new List<int> { 0, 1 });
                break;
            case RaceInfoType.EightRace:
            case RaceInfoType.EightRaceEndWinner:
                reply.List = EightPlayers();
                reply.List.ForEach(item => reply.Keys.Add(0));
                break;
            default:
                reply.HasList = false;
                break;
        }
        s.Send(reply);
    }

    private void RaceEnterPVE(Session s, C2S_RaceEnterPVE req)
    {
        RaceRole race = GetRaceRole(s.Role);
        GamePlayer p = s.Role.Player;
        List<RaceSpot> spots = RaceSpots;
        if (RaceStageNow != RaceStage.RaceSect)
        {
            s.Refuse(NetCode_S.RaceEnterPVE, RaceNotRunning);
            return;
        }
        if (req.Index >= spots.Count)
        {
            s.Refuse(NetCode_S.RaceEnterPVE, RaceNoSuchSpot);
            return;
        }
        if (spots.Exists(spot => spot.Uid == p.PlayerUid))
        {
            s.Refuse(NetCode_S.RaceEnterPVE, RaceHoldsSpot);
            return;
        }
        if (race.ChallengeNum >= GameConstUtils.max_sect_race_challenge_cost_buy)
        {
            s.Refuse(NetCode_S.RaceEnterPVE, ServerStatusCode.LOBBY_WARN_JIN_RI_CI_SHU_YONG_WAN);
            return;
        }
        if (race.ChallengeNum >= GameConstUtils.max_sect_race_challenge_num)
        {
            int cost = GameConstUtils.array_sect_race_challenge_cost[0] + (race.ChallengeNum - GameConstUtils.max_sect_race_challenge_num) * GameConstUtils.array_sect_race_challenge_cost[1];
            if (!req.UseDiamond || p.Diamond < cost)
            {
                s.Refuse(NetCode_S.RaceEnterPVE, ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU);
                return;
            }
            p.Diamond -= cost;
        }
        RaceSpot target = spots[req.Index];
        Role rival = target.Uid > 0 ? FindRole(target.Uid) : null;
        int strength = rival != null ? (int)rival.Player.Level : RaceSpotNum - req.Index;
        int winLayer = 0;
        int wins = 0;
        for (int round = 0; round < 3; round++)
        {
            if ((int)p.Level + round >= strength)
            {
                winLayer |= 1 << round;
                wins++;
            }
        }
        race.ChallengeNum++;
        race.Point += wins >= 2 ? 2 : 1;
        S2C_RaceEnterPVE reply = new S2C_RaceEnterPVE { WinLayer = winLayer };
        NetRankBotting.RankItem enemy = RaceRankItem(target.Uid, target.Point);
        reply.HeroIdx = enemy.heroIdx;
        reply.HeadIcon = rival != null ? enemy.playerIcon : 0;
        reply.Sect = enemy.sectType;
        reply.Enemy = enemy.playerName;
        if (wins >= 2)
        {
            target.Uid = (int)p.PlayerUid;
            target.Point = race.Point;
            if (req.Index == 0)
            {
                GiveTitle(GameConstUtils.id_race_sect_first_title, s.Role);
            }
        }
        reply.State = RaceStateOf(s.Role);
        reply.PosList = RaceSpotList();
        s.Send(reply);
    }

    /// <summary>The eight players: the spots' holders, then guardians to fill eight.</summary>
    private List<NetRankBotting.RankItem> EightPlayers()
    {
        List<NetRankBotting.RankItem> spots = RaceSpotList();
        List<NetRankBotting.RankItem> players = new List<NetRankBotting.RankItem>();
        for (int i = 0; i < 8; i++)
        {
            players.Add(i < spots.Count ? spots[i] : RaceRankItem(-(i + 1), 0));
            players[i].num = 0;
        }
        return players;
    }

    /// <summary>The eight-player race fought out: in each round the players meet in pairs, in order, and the winners go on; the last one's uid.</summary>
    private int EightRaceWinner()
    {
        List<int> uids = EightPlayers().ConvertAll(item => item.playerUid);
        while (uids.Count > 1)
        {
            List<int> next = new List<int>();
            for (int i = 0; i + 1 < uids.Count; i += 2)
            {
                next.Add(RaceBattleWinner(uids[i], uids[i + 1]));
            }
            uids = next;
        }
        return uids[0];
    }

    /// <summary>A battle of the eight-player race between two players (a role, or a guardian as the default race hero); the winner's uid.</summary>
    private int RaceBattleWinner(int first, int second)
    {
        int[] uids = { first, second };
        HeroDataMgr[] fighters = new HeroDataMgr[2];
        int[][] spells = new int[2][];
        for (int i = 0; i < 2; i++)
        {
            Role role = uids[i] > 0 ? FindRole(uids[i]) : null;
            fighters[i] = role == null ? new HeroDataMgr(Config.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero))
                : new HeroDataMgr(Config.GetHeroByCopy(role.Player.HeroIdx), role.Player.Level);
            spells[i] = role == null ? null : BattleSpells(role, PVESceneType.RaceEight);
        }
        BattleRecordStr record = new BattleRecordStr();
        record.ChallengerMaxHp = record.ChallengerHp = fighters[0].GetHp();
        record.DefierMaxHp = record.DefierHp = fighters[1].GetHp();
        Fight(record, fighters[0], fighters[1], spells[0], spells[1]);
        return uids[record.Winner];
    }

    /// <summary>Gives the title to the role (none for null), taking it from every other role that holds it.</summary>
    private void GiveTitle(int title, Role to)
    {
        foreach (Account a in Accounts.Values)
        {
            foreach (Role r in a.Roles)
            {
                r.Player.TitleList.Remove(title);
            }
        }
        if (to != null)
        {
            to.Player.TitleList.Add(title);
        }
    }

    private void RaceSectDailyReward(Session s)
    {
        RaceRole race = GetRaceRole(s.Role);
        if (RaceStageNow != RaceStage.RaceSect && RaceStageNow != RaceStage.RaceSectEnd)
        {
            s.Refuse(NetCode_S.RaceSectDailyReward, RaceNotRunning);
            return;
        }
        if (race.DailyRewarded)
        {
            s.Refuse(NetCode_S.RaceSectDailyReward, RaceRewardTaken);
            return;
        }
        HeroLevelUp levelUp = Config.GetLevelUpByCopy((int)s.Role.Player.Level);
        List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { levelUp == null ? 0 : levelUp.PVPDailyReward });
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        race.DailyRewarded = true;
        s.Send(new S2C_RaceSectDailyReward { GoodsList = drops, State = RaceStateOf(s.Role) });
    }

    private void GuessRaceWinner(Session s, NetCode_S code, C2S_GuessRaceWinner req)
    {
        bool isEight = code == NetCode_S.GuessEightRaceWinner;
        int cost = isEight ? GameConstUtils.num_eight_guess_cost : GameConstUtils.num_breakout_guess_cost;
        GamePlayer p = s.Role.Player;
        if (p.Diamond < cost)
        {
            s.Refuse(code, ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU);
            return;
        }
        p.Diamond -= cost;
        NetRankBotting.RankItem guessed = RaceRankItem(req.PlayerUid, 0);
        S2C_GuessRaceWinner reply = isEight ? (S2C_GuessRaceWinner)new S2C_GuessEightRaceWinner() : new S2C_GuessBreakoutWinner();
        reply.Key = req.Key;
        reply.GuessUid = req.PlayerUid;
        reply.GuessName = guessed.playerName;
        reply.Diamond = p.Diamond;
        s.Send(reply);
    }
}

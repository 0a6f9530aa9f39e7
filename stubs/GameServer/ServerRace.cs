// Stand-in for the game server: the races (大赛, see Server.cs), on a weekly schedule of the game's
// clock (local time, the week from Monday 0:00; B is the day's first battle, time_breakout_race_battle_start
// in Beijing time, and a day's battle rounds follow each other RaceRoundMs apart). Each week is a
// session (the week the server first looked at the races is the first): its sect race (RaceSect)
// runs on Monday until B, then its chosen disciples are out (RaceSectEnd); its breakout race
// (RaceBreakout) runs Tuesday to Friday, two groups a day, num_breakout_race_daily_battle rounds
// from B; after Friday's last round the breakout is over (RaceBreakoutEnd) until the next Monday.
// The session's eight-player race runs the next week, beside the next session's breakout, which the
// client shows by its own day, not by the stage: the bracket from Monday (day 0), the two first
// matches on Tuesday, the other two on Wednesday, the semifinals on Thursday and the final on
// Friday (days 1 to 4), num_eight_race_daily_battle battles a match from B; after the final the
// champion shows (day 5) until the next Monday. The race's events are run, in order, when a
// request comes after their time (AdvanceRace).
// The sect race (精英选拔赛): five arena spots, held at first by guardian disciples (uid < 0, the
// default race hero) whose strength is 5 less the spot's place; a role's strength is its level. A
// challenge is three rounds; the challenger wins round r when its strength plus r reaches the
// defender's, and the spot is its with two rounds won. A win gives 2 points, a loss 1. A role may
// challenge max_sect_race_challenge_num times a day free, then up to max_sect_race_challenge_cost_buy
// for jade (array_sect_race_challenge_cost: the first paid one, then one step more each), and not
// while it holds a spot. The daily reward is its level's PVPDailyReward loot, once a day, in the sect
// race and after it (the blessing). The role that takes the first spot becomes the sect race's first
// (首席弟子): it takes the title id_race_sect_first_title from its former holder.
// The spots' holders when the sect race closes are the chosen disciples; with guardians to fill 48
// they are the breakout's players, the k-th in group k % 8. In each round of a group its players
// meet in the pairs of RaceBreakoutGroup.BreakoutMatchList, one battle a pair; the group's winner
// has the most wins (the first seat on a tie). The breakout stage reward (the level's PVPDailyReward
// loot) is given once after the breakout's battles. The eight players are the groups' winners, in
// group order; each match is fought in full, its winner has won more of its battles. A role fights
// with its spell bar, in the eight-player race with its race presets; a guardian as the default
// race hero. The final's winner takes the champion's title id_race_champion_title (a guardian's win
// leaves it to no role) and joins the champions' list. Every battle is kept for the histories and
// their replays. A guess costs jade and is taken only before its group's or match's first battle;
// a right guess is paid num_breakout_guess_reward or num_eight_guess_reward jade once, after the
// result.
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
    public const int RaceGuessClosed = 930190006;

    public const int RaceSpotNum = 5;
    public const int BreakoutGroupNum = 8;
    public const int BreakoutGroupSize = 6;
    public const long RaceRoundMs = 10 * 60 * 1000;

    /// <summary>The local time of day (ms from midnight) of a race day's first battle: time_breakout_race_battle_start, a Beijing time.</summary>
    public static long RaceBattleStart
    {
        get
        {
            ConfigMgr config = Config;
            return ((GameConstUtils.time_breakout_race_battle_start + TimeUtils.LocalWithBeiJingOffset) % DayMs + DayMs) % DayMs;
        }
    }

    private class RaceRole
    {
        public int ChallengeNum;
        public bool DailyRewarded;
        public long NextFreshTime;
        public Dictionary<PrepareSpellType, int[]> Presets = new Dictionary<PrepareSpellType, int[]>();
    }

    /// <summary>A role in a session: its sect race points, its breakout reward, its guesses (by group, or by the eight race's result key) and the guesses it was paid.</summary>
    private class RaceEntry
    {
        public int Point;
        public bool BreakoutRewarded;
        public Dictionary<int, int> Guesses = new Dictionary<int, int>();
        public HashSet<int> GuessesPaid = new HashSet<int>();
    }

    /// <summary>A spot of the sect race: a role's uid, or a guardian's (below 0), and its points.</summary>
    private class RaceSpot
    {
        public int Uid;
        public int Point;
    }

    /// <summary>
    /// A week's race: the sect race's spots, the breakout's groups (players by seat, from the sect
    /// race's close), the wins and battles of each group's rounds (by group * 10 + round), the eight
    /// race's matches won by seat and its battles by day (a history a match), its champion (0 before
    /// the final), and the roles' entries.
    /// </summary>
    private class RaceSession
    {
        public int Num;
        public long Week;
        public List<RaceSpot> Spots = new List<RaceSpot>();
        public List<int>[] Groups;
        public Dictionary<int, int> Wins = new Dictionary<int, int>();
        public Dictionary<int, List<RaceBreakoutGroup.BreakoutHistory>> Breakout = new Dictionary<int, List<RaceBreakoutGroup.BreakoutHistory>>();
        public int[] Points = new int[8];
        public Dictionary<int, List<RaceBreakoutGroup.BreakoutHistory>> Eight = new Dictionary<int, List<RaceBreakoutGroup.BreakoutHistory>>();
        public int Champion;
        public Dictionary<Role, RaceEntry> Entries = new Dictionary<Role, RaceEntry>();
    }

    private readonly Dictionary<Role, RaceRole> mRaceRoles = new Dictionary<Role, RaceRole>();
    private readonly List<RaceSession> mRaceSessions = new List<RaceSession>();
    private readonly Dictionary<int, BattleRecordStr> mRaceBattles = new Dictionary<int, BattleRecordStr>();
    private long mRaceDone;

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
                S2C_PullBreakoutHistory history = new S2C_PullBreakoutHistory { Group = breakout.Group, Round = breakout.Round };
                history.HistoryList = Histories(BreakoutSession(), true, breakout.Group * 10 + breakout.Round);
                history.Reports = RaceReports(history.HistoryList);
                s.Send(history);
                break;
            case NetCode_S.PullEightHistory:
                S2C_PullEightHistory eight = new S2C_PullEightHistory { Day = Read<C2S_PullEightHistory>(ios).Day };
                eight.HistoryList = Histories(EightSession(), false, eight.Day);
                eight.Reports = RaceReports(eight.HistoryList);
                s.Send(eight);
                break;
            case NetCode_S.GuessBreakoutWinner:
            case NetCode_S.GuessEightRaceWinner:
                GuessRaceWinner(s, code, Read<C2S_GuessRaceWinner>(ios));
                break;
            case NetCode_S.GetBreakoutGuessReward:
            case NetCode_S.GetEightRaceGuessReward:
                GetGuessReward(s, code, Read<C2S_GetRaceReward>(ios).Key);
                break;
            case NetCode_S.GetBreakoutReward:
                GetBreakoutReward(s);
                break;
        }
        return true;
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

    // The schedule.

    /// <summary>The time of a breakout round of the week: day 0 is Tuesday.</summary>
    private static long BreakoutRoundTime(long week, int day, int round)
    {
        return week + (day + 1) * DayMs + RaceBattleStart + round * RaceRoundMs;
    }

    /// <summary>The time of the breakout's last battle (Friday's last round), after which the breakout is over.</summary>
    private static long BreakoutEnd(long week)
    {
        return BreakoutRoundTime(week, 3, GameConstUtils.num_breakout_race_daily_battle - 1);
    }

    /// <summary>The time of the eight race's last battle (the final's), in the week it runs.</summary>
    private static long EightEnd(long week)
    {
        return BreakoutRoundTime(week, 3, GameConstUtils.num_eight_race_daily_battle - 1);
    }

    /// <summary>The race's stage at the time: the sect race, its close, the breakout, its close.</summary>
    private static RaceStage RaceStageAt(long now)
    {
        long week = TUtility.GetCurrWeekOfDay(now, 1);
        if (now < week + RaceBattleStart)
        {
            return RaceStage.RaceSect;
        }
        if (now < week + DayMs)
        {
            return RaceStage.RaceSectEnd;
        }
        return now < BreakoutEnd(week) ? RaceStage.RaceBreakout : RaceStage.RaceBreakoutEnd;
    }

    /// <summary>The first time of the race's events after the time: a week's start, the sect race's close, the battle rounds.</summary>
    private static long NextRaceEvent(long after)
    {
        long week = TUtility.GetCurrWeekOfDay(after + 1, 1);
        if (week > after)
        {
            return week;
        }
        if (week + RaceBattleStart > after)
        {
            return week + RaceBattleStart;
        }
        for (int day = 0; day < 4; day++)
        {
            for (int round = 0; round < GameConstUtils.num_breakout_race_daily_battle; round++)
            {
                if (BreakoutRoundTime(week, day, round) > after)
                {
                    return BreakoutRoundTime(week, day, round);
                }
            }
        }
        return week + WeekMs;
    }

    /// <summary>Runs the race's events whose time has come, in order, from the week the server first looked at the races.</summary>
    private void AdvanceRace()
    {
        long now = Now;
        if (mRaceDone == 0)
        {
            mRaceDone = TUtility.GetCurrWeekOfDay(now, 1) - 1;
        }
        for (long t = NextRaceEvent(mRaceDone); t <= now; t = NextRaceEvent(t))
        {
            RaceEvent(t);
            mRaceDone = t;
        }
    }

    /// <summary>
    /// An event of the race: a week's start begins its session, Monday's B closes the sect race
    /// (its spots' holders and guardians make the breakout's groups), a battle round's time fights
    /// the round of the day's two groups and the battle of the eight race run this week.
    /// </summary>
    private void RaceEvent(long t)
    {
        long week = TUtility.GetCurrWeekOfDay(t, 1);
        if (t == week)
        {
            RaceSession session = new RaceSession { Num = mRaceSessions.Count + 1, Week = week };
            for (int i = 0; i < RaceSpotNum; i++)
            {
                session.Spots.Add(new RaceSpot { Uid = -(i + 1), Point = 2 * (RaceSpotNum - i) });
            }
            mRaceSessions.Add(session);
        }
        RaceSession cur = CurrentRaceSession;
        if (t == week + RaceBattleStart)
        {
            cur.Groups = new List<int>[BreakoutGroupNum];
            for (int k = 0; k < BreakoutGroupNum * BreakoutGroupSize; k++)
            {
                if (k < BreakoutGroupNum)
                {
                    cur.Groups[k] = new List<int>();
                }
                cur.Groups[k % BreakoutGroupNum].Add(k < RaceSpotNum ? cur.Spots[k].Uid : -(k + 1));
            }
            return;
        }
        if (t < week + DayMs)
        {
            return;
        }
        long since = t - week - DayMs - RaceBattleStart;
        int day = (int)(since / DayMs);
        int round = (int)(since % DayMs / RaceRoundMs);
        for (int g = day * 2; g < day * 2 + 2; g++)
        {
            List<RaceBreakoutGroup.BreakoutHistory> battles = new List<RaceBreakoutGroup.BreakoutHistory>();
            for (int m = 0; m < BreakoutGroupSize / 2; m++)
            {
                int[] pair = RaceBreakoutGroup.BreakoutMatchList[round];
                RaceBreakoutGroup.BreakoutHistory history = RaceMatchBattle(cur.Groups[g][pair[m * 2]], cur.Groups[g][pair[m * 2 + 1]], PVESceneType.RaceBreakout, t, null);
                int winner = history.ResultList[0].WinUid;
                cur.Wins[winner] = GroupWins(cur, winner) + 1;
                battles.Add(history);
            }
            cur.Breakout[g * 10 + round] = battles;
        }
        RaceSession last = EightSession();
        if (last != null && round < GameConstUtils.num_eight_race_daily_battle)
        {
            EightRaceBattle(last, day + 1, round, t);
        }
    }

    /// <summary>A battle of two players, added to the history of their match (a new one for null).</summary>
    private RaceBreakoutGroup.BreakoutHistory RaceMatchBattle(int first, int second, PVESceneType scene, long at, RaceBreakoutGroup.BreakoutHistory history)
    {
        BattleRecordStr record = RaceBattle(first, second, scene, at);
        history = history ?? new RaceBreakoutGroup.BreakoutHistory { PlayerUid0 = first, PlayerUid1 = second };
        history.AddElement(record.BattleIdx, record.Winner == 0 ? first : second);
        return history;
    }

    /// <summary>A battle of the eight race's matches of the day (1 to 4); the last one decides each match.</summary>
    private void EightRaceBattle(RaceSession session, int day, int round, long at)
    {
        List<RaceBreakoutGroup.BreakoutHistory> matches;
        if (!session.Eight.TryGetValue(day, out matches))
        {
            matches = new List<RaceBreakoutGroup.BreakoutHistory>();
            session.Eight[day] = matches;
        }
        List<int> players = EightUids(session);
        for (int m = 0; m < (day < 4 ? 2 : 1); m++)
        {
            int[] seats = EightPair(session, day, m);
            RaceBreakoutGroup.BreakoutHistory history = RaceMatchBattle(players[seats[0]], players[seats[1]], PVESceneType.RaceEight, at, m < matches.Count ? matches[m] : null);
            if (m >= matches.Count)
            {
                matches.Add(history);
            }
            int winner = MatchWinner(history);
            if (winner != 0)
            {
                session.Points[players.IndexOf(winner)]++;
                if (day == 4)
                {
                    session.Champion = winner;
                    GiveTitle(GameConstUtils.id_race_champion_title, winner > 0 ? FindRole(winner) : null);
                }
            }
        }
    }

    /// <summary>The seats meeting in a match of the eight race's day: neighbours on days 1 and 2, then the winners of the seats' halves.</summary>
    private static int[] EightPair(RaceSession session, int day, int match)
    {
        if (day <= 2)
        {
            int first = ((day - 1) * 2 + match) * 2;
            return new[] { first, first + 1 };
        }
        int span = day == 3 ? 2 : 4;
        int from = day == 3 ? match * 4 : 0;
        return new[] { BestSeat(session, from, span), BestSeat(session, from + span, span) };
    }

    private static int BestSeat(RaceSession session, int from, int count)
    {
        int best = from;
        for (int i = from + 1; i < from + count; i++)
        {
            best = session.Points[i] > session.Points[best] ? i : best;
        }
        return best;
    }

    /// <summary>The day (1 to 4) and the match of that day of an eight race's result key (RaceAccessor.GetRusultKey), or day 0.</summary>
    private static int EightMatch(int key, out int match)
    {
        int day = key / 10 == (int)EightRaceState.Eight ? key % 10 / 2 + 1 : key / 10 + 1;
        match = day <= 2 ? key % 2 : key % 10;
        bool known = day >= 1 && day <= 4 && key == (day <= 2 ? RaceAccessor.GetRusultKey(EightRaceState.Eight, (day - 1) * 2 + match)
            : RaceAccessor.GetRusultKey(day == 3 ? EightRaceState.Four : EightRaceState.Final, match));
        return known ? day : 0;
    }

    /// <summary>The winner of a match fought in full (the more battles won), or 0.</summary>
    private static int MatchWinner(RaceBreakoutGroup.BreakoutHistory history)
    {
        if (history == null || history.ResultList.Count < GameConstUtils.num_eight_race_daily_battle)
        {
            return 0;
        }
        int wins = history.ResultList.FindAll(r => r.WinUid == history.PlayerUid0).Count;
        return wins * 2 > history.ResultList.Count ? history.PlayerUid0 : history.PlayerUid1;
    }

    /// <summary>A race battle of two players (a role at its level, a guardian as the default race hero), kept for its replay.</summary>
    private BattleRecordStr RaceBattle(int first, int second, PVESceneType scene, long at)
    {
        mNextBattleIdx = Math.Max(mNextBattleIdx + 1, (int)(at / 1000));
        BattleRecordStr record = new BattleRecordStr { BattleIdx = mNextBattleIdx, MyBattleType = BattleType.My_Auto_Battle, SceneType = scene };
        HeroDataMgr[] fighters = new HeroDataMgr[2];
        int[][] spells = new int[2][];
        int[] uids = { first, second };
        for (int i = 0; i < 2; i++)
        {
            Role role = uids[i] > 0 ? FindRole(uids[i]) : null;
            Hero hero = Config.GetHeroByCopy(role == null ? GameConstUtils.id_sect_race_default_hero : role.Player.HeroIdx);
            fighters[i] = role == null ? new HeroDataMgr(hero) : new HeroDataMgr(hero, role.Player.Level);
            spells[i] = role == null ? null : BattleSpells(role, scene);
            SetSide(record, i, fighters[i], role == null ? hero.Name : role.Player.Name, role == null ? PVEHeroType.Monster : PVEHeroType.Player,
                role == null ? 0 : (int)role.Player.HeadIconIdx, role == null ? Sect.SectType.None : role.Player.MySect);
        }
        Fight(record, fighters[0], fighters[1], spells[0], spells[1]);
        mRaceBattles[record.BattleIdx] = record;
        return record;
    }

    // The sessions.

    /// <summary>The session of the week now (the races' events run first).</summary>
    private RaceSession CurrentRaceSession
    {
        get { return mRaceSessions[mRaceSessions.Count - 1]; }
    }

    private RaceSession RaceSessionOf(int num)
    {
        return num >= 1 && num <= mRaceSessions.Count ? mRaceSessions[num - 1] : null;
    }

    /// <summary>The session whose breakout the race shows: this week's from Tuesday, else last week's.</summary>
    private RaceSession BreakoutSession()
    {
        RaceSession cur = CurrentRaceSession;
        return RaceStageAt(Now) >= RaceStage.RaceBreakout ? cur : RaceSessionOf(cur.Num - 1);
    }

    /// <summary>The session whose eight-player race runs this week: last week's.</summary>
    private RaceSession EightSession()
    {
        return RaceSessionOf(CurrentRaceSession.Num - 1);
    }

    private RaceEntry GetRaceEntry(RaceSession session, Role role)
    {
        RaceEntry entry;
        if (!session.Entries.TryGetValue(role, out entry))
        {
            entry = new RaceEntry();
            session.Entries[role] = entry;
        }
        return entry;
    }

    /// <summary>A breakout group's winner once its rounds are fought (the most wins, the first seat on a tie), or 0.</summary>
    private static int GroupWinner(RaceSession session, int group)
    {
        if (session == null || !session.Breakout.ContainsKey(group * 10 + GameConstUtils.num_breakout_race_daily_battle - 1))
        {
            return 0;
        }
        int best = 0;
        foreach (int uid in session.Groups[group])
        {
            best = best == 0 || GroupWins(session, uid) > GroupWins(session, best) ? uid : best;
        }
        return best;
    }

    private static int GroupWins(RaceSession session, int uid)
    {
        int wins;
        return session.Wins.TryGetValue(uid, out wins) ? wins : 0;
    }

    /// <summary>The eight race's players by seat: the breakout groups' winners.</summary>
    private static List<int> EightUids(RaceSession session)
    {
        List<int> uids = new List<int>();
        for (int g = 0; g < BreakoutGroupNum; g++)
        {
            uids.Add(GroupWinner(session, g));
        }
        return uids;
    }

    private List<RaceBreakoutGroup.BreakoutHistory> Histories(RaceSession session, bool breakout, int key)
    {
        List<RaceBreakoutGroup.BreakoutHistory> list;
        if (session == null || !(breakout ? session.Breakout : session.Eight).TryGetValue(key, out list))
        {
            return new List<RaceBreakoutGroup.BreakoutHistory>();
        }
        return list;
    }

    /// <summary>The kept records of the histories' battles, for their replays.</summary>
    private List<BattleRecordStr> RaceReports(List<RaceBreakoutGroup.BreakoutHistory> histories)
    {
        List<BattleRecordStr> records = new List<BattleRecordStr>();
        foreach (RaceBreakoutGroup.BreakoutHistory history in histories)
        {
            foreach (RaceBreakoutGroup.BreakoutResultElement result in history.ResultList)
            {
                records.Add(mRaceBattles[result.BattleIdx]);
            }
        }
        return records;
    }

    // The replies.

    /// <summary>The breakout's groups asked for: each its players with their wins.</summary>
    private S2C_PullBreakoutSingleGroup BreakoutGroups(List<int> groups)
    {
        S2C_PullBreakoutSingleGroup reply = new S2C_PullBreakoutSingleGroup();
        RaceSession session = BreakoutSession();
        foreach (int g in groups)
        {
            if (session == null || session.Groups == null || g < 0 || g >= BreakoutGroupNum)
            {
                continue;
            }
            RaceBreakoutGroup group = new RaceBreakoutGroup { GroupNum = g };
            foreach (int uid in session.Groups[g])
            {
                NetRankBotting.RankItem item = RaceRankItem(uid, 0);
                group.PlayerList.Add(new BreakoutPlayer { PlayerUid = uid, Name = item.playerName, Sect = item.sectType, Point = GroupWins(session, uid) });
            }
            reply.Groups.Add(group);
        }
        return reply;
    }

    /// <summary>The race kinds of PullInfo: the saved spell presets and the champions, oldest first (num is the session).</summary>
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
                PullEightChampions champions = new PullEightChampions { NextTime = Now + 60000 };
                foreach (RaceSession session in mRaceSessions)
                {
                    if (session.Champion != 0)
                    {
                        champions.Champions.Add(RaceRankItem(session.Champion, session.Num));
                    }
                }
                s.Send(new S2C_PullInfo { Type = req.Type, Info = champions });
                return true;
        }
        return false;
    }

    /// <summary>The role's race state of the day, its counts started again when the day turned.</summary>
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

    /// <summary>The number of a day's battle rounds (of count, from B) fought by now.</summary>
    private int RoundsFought(long dayStart, int count)
    {
        int done = 0;
        while (done < count && dayStart + RaceBattleStart + done * RaceRoundMs <= Now)
        {
            done++;
        }
        return done;
    }

    private RaceState RaceStateOf(Role role)
    {
        long now = Now;
        long week = TUtility.GetCurrWeekOfDay(now, 1);
        RaceStage stage = RaceStageAt(now);
        RaceSession cur = CurrentRaceSession;
        RaceSession breakout = BreakoutSession();
        RaceSession eight = EightSession();
        RaceRole race = GetRaceRole(role);
        List<NetRankBotting.RankItem> points = RacePointList(cur);
        int rank = points.FindIndex(item => item.playerUid == role.Player.PlayerUid);
        long breakoutWeek = stage >= RaceStage.RaceBreakout ? week : week - WeekMs;
        int today = (int)((now - week) / DayMs);
        int breakoutDay = stage == RaceStage.RaceBreakout ? today - 1 : 4;
        int breakoutRounds = GameConstUtils.num_breakout_race_daily_battle;
        int breakoutRound = stage == RaceStage.RaceBreakout ? RoundsFought(week + today * DayMs, breakoutRounds) : breakoutRounds;
        int eightRounds = GameConstUtils.num_eight_race_daily_battle;
        int eightDay = now >= EightEnd(week) ? 5 : today;
        int eightRound = eightDay >= 5 ? eightRounds : eightDay >= 1 ? RoundsFought(week + today * DayMs, eightRounds) : 0;
        return new RaceState
        {
            CurStage = stage,
            SectSessionNum = cur.Num,
            BreakoutSessionNum = breakout == null ? 0 : breakout.Num,
            EightRaceSession = eight == null ? 0 : eight.Num,
            SectChallengeNum = race.ChallengeNum,
            SectDailyRewarded = race.DailyRewarded,
            BreakoutRewarded = breakout != null && GetRaceEntry(breakout, role).BreakoutRewarded,
            RankNum = rank < 0 ? 1001 : rank,
            Point = GetRaceEntry(cur, role).Point,
            SectRaceBattleEndTime = week + RaceBattleStart,
            SectRaceEndTime = week + DayMs,
            BreakoutRaceBattleEndTime = BreakoutEnd(breakoutWeek),
            BreakoutRaceEndTime = breakoutWeek + WeekMs,
            BreakoutBattleDay = breakoutDay,
            BreakoutTodayBattleRound = breakoutRound,
            BreakoutRaceNextTime = breakoutDay > 3 ? 0 : breakoutRound < breakoutRounds ? BreakoutRoundTime(week, breakoutDay, breakoutRound)
                : breakoutDay < 3 ? BreakoutRoundTime(week, breakoutDay + 1, 0) : 0,
            EightRaceBattleEndTime = EightEnd(week),
            EightRaceEndTime = week + WeekMs,
            EightRaceDay = eightDay,
            EightTodayBattleRound = eightRound,
            EightRaceNextTime = eightDay > 4 ? 0 : eightDay >= 1 && eightRound < eightRounds ? BreakoutRoundTime(week, eightDay - 1, eightRound)
                : BreakoutRoundTime(week, eightDay, 0),
            Diamond = role.Player.Diamond,
            GuessInfoDic = RaceGuesses(breakout, role),
            EightGuessInfoDic = RaceGuesses(eight, role),
        };
    }

    /// <summary>The role's guesses of the session (none for null): whom, and whether the guess was paid.</summary>
    private Dictionary<int, RaceGuessInfo> RaceGuesses(RaceSession session, Role role)
    {
        Dictionary<int, RaceGuessInfo> guesses = new Dictionary<int, RaceGuessInfo>();
        RaceEntry entry = session == null ? new RaceEntry() : GetRaceEntry(session, role);
        foreach (KeyValuePair<int, int> guess in entry.Guesses)
        {
            guesses[guess.Key] = new RaceGuessInfo(guess.Value, RaceRankItem(guess.Value, 0).playerName) { IsRewarded = entry.GuessesPaid.Contains(guess.Key) };
        }
        return guesses;
    }

    /// <summary>A player as a rank row: a role as it is, a guardian as the default race hero.</summary>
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

    private List<NetRankBotting.RankItem> RaceSpotList(RaceSession session)
    {
        return session.Spots.ConvertAll(spot => RaceRankItem(spot.Uid, spot.Point));
    }

    /// <summary>Every role that has fought in the session's sect race and every guardian still on a spot, by points.</summary>
    private List<NetRankBotting.RankItem> RacePointList(RaceSession session)
    {
        List<NetRankBotting.RankItem> list = new List<NetRankBotting.RankItem>();
        foreach (KeyValuePair<Role, RaceEntry> pair in session.Entries)
        {
            if (pair.Value.Point > 0)
            {
                list.Add(RaceRankItem((int)pair.Key.Player.PlayerUid, pair.Value.Point));
            }
        }
        foreach (RaceSpot spot in session.Spots)
        {
            if (spot.Uid < 0)
            {
                list.Add(RaceRankItem(spot.Uid, spot.Point));
            }
        }
        list.Sort((a, b) => b.num.CompareTo(a.num));
        return list;
    }

    /// <summary>
    /// A race pull: the state, then the kind's rows: the sect race's spots, points or chosen
    /// disciples; the breakout's winners (Key the group), which the breakout's day groups bring
    /// too; the eight players (num the matches won, Key the battles won on their latest match day)
    /// with the champion once there is one.
    /// </summary>
    private void PullRaceInfo(Session s, C2S_PullRaceInfo req)
    {
        S2C_PullRaceInfo reply = new S2C_PullRaceInfo { Type = req.Type, State = RaceStateOf(s.Role), HasList = true };
        RaceSession cur = CurrentRaceSession;
        switch (req.Type)
        {
            case RaceInfoType.RaceSectPos:
            case RaceInfoType.RaceSectEndRank:
                reply.List = RaceSpotList(cur);
                break;
            case RaceInfoType.RaceSectPointRank:
                reply.List = RacePointList(cur);
                break;
            case RaceInfoType.RaceBreakout:
            case RaceInfoType.RaceBreakoutEndWinner:
                RaceSession breakout = BreakoutSession();
                for (int g = 0; g < BreakoutGroupNum; g++)
                {
                    int winner = GroupWinner(breakout, g);
                    if (winner != 0)
                    {
                        reply.List.Add(RaceRankItem(winner, GroupWins(breakout, winner)));
                        reply.Keys.Add(g);
                    }
                }
                if (req.Type == RaceInfoType.RaceBreakout && reply.State.BreakoutBattleDay < 4)
                {
                    reply.Groups = BreakoutGroups(new List<int> { reply.State.BreakoutBattleDay * 2, reply.State.BreakoutBattleDay * 2 + 1 });
                }
                break;
            case RaceInfoType.EightRace:
            case RaceInfoType.EightRaceEndWinner:
                RaceSession eight = EightSession();
                reply.HasList = eight != null;
                if (eight == null)
                {
                    break;
                }
                List<int> uids = EightUids(eight);
                int day = Math.Min(4, reply.State.EightRaceDay);
                List<RaceBreakoutGroup.BreakoutHistory> matches = Histories(eight, false, day);
                for (int i = 0; i < uids.Count; i++)
                {
                    RaceBreakoutGroup.BreakoutHistory match = matches.Find(h => h.PlayerUid0 == uids[i] || h.PlayerUid1 == uids[i]);
                    reply.List.Add(RaceRankItem(uids[i], eight.Points[i]));
                    reply.Keys.Add(match == null ? 0 : match.ResultList.FindAll(r => r.WinUid == uids[i]).Count);
                }
                reply.Champion = eight.Champion == 0 ? null : RaceChampionInfo(eight.Champion);
                break;
            default:
                reply.HasList = false;
                break;
        }
        s.Send(reply);
    }

    /// <summary>The eight race's champion as its window shows it: a role as it is, a guardian as the default race hero.</summary>
    private NetRankBotting.OtherRoleInfo RaceChampionInfo(int uid)
    {
        Role role = uid > 0 ? FindRole(uid) : null;
        if (role == null)
        {
            Hero hero = Config.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
            return new NetRankBotting.OtherRoleInfo { Name = hero.Name, IconHead = 1, Sex = hero.MySex, Level = hero.Level, Age = 120 };
        }
        GamePlayer p = role.Player;
        return new NetRankBotting.OtherRoleInfo { Name = p.Name, Sect = p.MySect, IconHead = p.HeadIconIdx, Sex = p.Sex, Godhood = p.Godhood, Level = p.Level, Age = RoleAge(p, Now) };
    }

    private void RaceEnterPVE(Session s, C2S_RaceEnterPVE req)
    {
        RaceRole race = GetRaceRole(s.Role);
        RaceSession session = CurrentRaceSession;
        RaceEntry entry = GetRaceEntry(session, s.Role);
        GamePlayer p = s.Role.Player;
        List<RaceSpot> spots = session.Spots;
        if (RaceStageAt(Now) != RaceStage.RaceSect)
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
        entry.Point += wins >= 2 ? 2 : 1;
        S2C_RaceEnterPVE reply = new S2C_RaceEnterPVE { WinLayer = winLayer };
        NetRankBotting.RankItem enemy = RaceRankItem(target.Uid, target.Point);
        reply.HeroIdx = enemy.heroIdx;
        reply.HeadIcon = rival != null ? enemy.playerIcon : 0;
        reply.Sect = enemy.sectType;
        reply.Enemy = enemy.playerName;
        if (wins >= 2)
        {
            target.Uid = (int)p.PlayerUid;
            target.Point = entry.Point;
            if (req.Index == 0)
            {
                GiveTitle(GameConstUtils.id_race_sect_first_title, s.Role);
            }
        }
        reply.State = RaceStateOf(s.Role);
        reply.PosList = RaceSpotList(session);
        reply.TitleList = p.TitleList;
        s.Send(reply);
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

    /// <summary>The role's level's PVPDailyReward loot, given.</summary>
    private List<GoodsDrop> RaceLevelReward(Role role)
    {
        HeroLevelUp levelUp = Config.GetLevelUpByCopy((int)role.Player.Level);
        List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { levelUp == null ? 0 : levelUp.PVPDailyReward });
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(role, drop);
        }
        return drops;
    }

    private void RaceSectDailyReward(Session s)
    {
        RaceRole race = GetRaceRole(s.Role);
        RaceStage stage = RaceStageAt(Now);
        if (stage != RaceStage.RaceSect && stage != RaceStage.RaceSectEnd)
        {
            s.Refuse(NetCode_S.RaceSectDailyReward, RaceNotRunning);
            return;
        }
        if (race.DailyRewarded)
        {
            s.Refuse(NetCode_S.RaceSectDailyReward, RaceRewardTaken);
            return;
        }
        List<GoodsDrop> drops = RaceLevelReward(s.Role);
        race.DailyRewarded = true;
        s.Send(new S2C_RaceSectDailyReward { GoodsList = drops, State = RaceStateOf(s.Role) });
    }

    /// <summary>The breakout stage's reward, once its battles are over.</summary>
    private void GetBreakoutReward(Session s)
    {
        RaceSession session = BreakoutSession();
        if (session == null || Now < BreakoutEnd(session.Week) || GetRaceEntry(session, s.Role).BreakoutRewarded)
        {
            s.Refuse(NetCode_S.GetBreakoutReward, RaceNoGuessReward);
            return;
        }
        List<GoodsDrop> drops = RaceLevelReward(s.Role);
        GetRaceEntry(session, s.Role).BreakoutRewarded = true;
        s.Send(new S2C_GetBreakoutReward { GoodsList = drops, Diamond = s.Role.Player.Diamond });
    }

    /// <summary>
    /// A guess of a breakout group's winner (one of its players, before the group's first round) or
    /// of an eight race match's (one of its players, known once the matches before are fought, before
    /// the match's first battle), once each, for jade.
    /// </summary>
    private void GuessRaceWinner(Session s, NetCode_S code, C2S_GuessRaceWinner req)
    {
        bool isEight = code == NetCode_S.GuessEightRaceWinner;
        RaceSession session = isEight ? EightSession() : BreakoutSession();
        long week = TUtility.GetCurrWeekOfDay(Now, 1);
        bool open = false;
        if (isEight && session != null)
        {
            int match;
            int day = EightMatch(req.Key, out match);
            int[] seats = day > 0 ? EightPair(session, day, match) : null;
            List<int> uids = EightUids(session);
            open = seats != null && Now < BreakoutRoundTime(week, day - 1, 0)
                && Array.Exists(seats, seat => uids[seat] == req.PlayerUid && session.Points[seat] >= day - 2);
        }
        else if (!isEight && session != null && req.Key >= 0 && req.Key < BreakoutGroupNum && session.Groups[req.Key].Contains(req.PlayerUid))
        {
            open = Now < BreakoutRoundTime(session.Week, req.Key / 2, 0);
        }
        RaceEntry entry = session == null ? null : GetRaceEntry(session, s.Role);
        if (!open || entry.Guesses.ContainsKey(req.Key))
        {
            s.Refuse(code, RaceGuessClosed);
            return;
        }
        int cost = isEight ? GameConstUtils.num_eight_guess_cost : GameConstUtils.num_breakout_guess_cost;
        GamePlayer p = s.Role.Player;
        if (p.Diamond < cost)
        {
            s.Refuse(code, ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU);
            return;
        }
        p.Diamond -= cost;
        entry.Guesses[req.Key] = req.PlayerUid;
        S2C_GuessRaceWinner reply = isEight ? (S2C_GuessRaceWinner)new S2C_GuessEightRaceWinner() : new S2C_GuessBreakoutWinner();
        reply.Key = req.Key;
        reply.GuessUid = req.PlayerUid;
        reply.GuessName = RaceRankItem(req.PlayerUid, 0).playerName;
        reply.Diamond = p.Diamond;
        s.Send(reply);
    }

    /// <summary>The reward of a right guess, once its group's or match's winner is known: jade.</summary>
    private void GetGuessReward(Session s, NetCode_S code, int key)
    {
        bool isEight = code == NetCode_S.GetEightRaceGuessReward;
        RaceSession session = isEight ? EightSession() : BreakoutSession();
        RaceEntry entry = session == null ? null : GetRaceEntry(session, s.Role);
        int guess;
        if (entry == null || !entry.Guesses.TryGetValue(key, out guess) || entry.GuessesPaid.Contains(key))
        {
            s.Refuse(code, RaceNoGuessReward);
            return;
        }
        int winner;
        if (isEight)
        {
            int match;
            List<RaceBreakoutGroup.BreakoutHistory> matches = Histories(session, false, EightMatch(key, out match));
            winner = match < matches.Count ? MatchWinner(matches[match]) : 0;
        }
        else
        {
            winner = GroupWinner(session, key);
        }
        if (winner == 0 || winner != guess)
        {
            s.Refuse(code, RaceNoGuessReward);
            return;
        }
        GoodsDrop drop = new GoodsDrop((int)GamePlayer.WealthType.Diamond, isEight ? GameConstUtils.num_eight_guess_reward : GameConstUtils.num_breakout_guess_reward, Loot.LootType.Money);
        AddGoods(s.Role, drop);
        entry.GuessesPaid.Add(key);
        S2C_GetRaceReward reply = isEight ? (S2C_GetRaceReward)new S2C_GetEightRaceGuessReward() : new S2C_GetBreakoutGuessReward();
        reply.Key = key;
        reply.GoodsList.Add(drop);
        reply.Diamond = s.Role.Player.Diamond;
        s.Send(reply);
    }
}

// Stand-in for the game server: the avatar training and the avatar race (see Server.cs). The race
// runs once a week of the game's clock (from Monday 0:00, a season each week), in the stages of
// AvatarTimes: training (Develop) Monday 0:00 to Wednesday 22:00, DevelopEnd to Thursday 0:00, the
// points race (RacePoint) to Friday 22:00, RacePointEnd to Saturday 0:00, the knockout (RaceMatch)
// to Saturday 20:00, and the rewards (RaceMatchEnd) to Monday 0:00. Training: a role starts a run a
// few times a day (num_max_avatar_develop), fights the nine steps of AvatarResult in order (its
// Monster), and after each win picks one of the step's spells or companions it does not have yet and
// one of three attributes; after the ninth it keeps its avatar or takes the new one (a role without
// an avatar takes it at once); the avatar stays from season to season. Points race: each role with
// an avatar meets the NPCs below in turn, num_point_challenge_win points a win,
// num_challenge_max_avatar_race_point challenges a day; the NPCs hold fixed points. Knockout: drawn
// at its start from the standings (by points, an NPC before a role at equal points), the NPCs and
// every role with an avatar, in a bracket of the next power of two (at least 8, the final eight; 16
// starts at the 16强): seed i meets seed size-1-i, one without an opponent goes through. The grades
// before the final eight each fight all their matches at once, an hour apart, until Saturday 12:00;
// the final eight's seven matches follow one an hour from 13:00 (quarter-finals, semi-finals, the
// final at 19:00). A match is one battle of both avatars, each at its role's level with its spells in
// turn (an NPC with normal attacks); the battles are kept for the history and its replays. The
// final's winner is the season's champion, the newest of the champion wall. In the rewards stage a
// role claims what it earned: training (a run finished this season), qualifying (in the knockout),
// final eight, champion. Everything is worked out when a request looks at it, for every season since
// the server first looked. The avatar's state the client reads after a battle is pushed as a
// PullInfo reply before the battle's reply.
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int AvatarNotInTime = 930210001;
    public const int AvatarDevelopUsedUp = 930210002;
    public const int AvatarNoDevelop = 930210003;
    public const int AvatarBadChoice = 930210004;
    public const int AvatarRewardRefused = 930210005;
    public const int AvatarSteps = 9;
    public const long DayMs = 86400000;
    public const long HourMs = 3600000;

    /// <summary>The points race's and the knockout's NPCs: hero, head icon, sect and points.</summary>
    public static readonly int[][] AvatarNpcs =
    {
        new[] { 20101, 2, 1, 30 }, new[] { 20102, 3, 2, 20 }, new[] { 20103, 4, 3, 10 }, new[] { 20001, 1, 1, 5 },
        new[] { 20002, 2, 2, 5 }, new[] { 20003, 3, 3, 0 }, new[] { 30001, 4, 1, 0 }, new[] { 30002, 1, 2, 0 },
    };
    /// <summary>The race's times, from the week's start (PullAvatarData's Times): training, its battles' end, its end, the points race, its battles' end, its end, the knockout's battles' end, its end.</summary>
    public static readonly long[] AvatarTimes = { 0, 70 * HourMs, 72 * HourMs, 72 * HourMs, 118 * HourMs, 120 * HourMs, 140 * HourMs, 168 * HourMs };
    /// <summary>The final eight's first match (Saturday 13:00), each grade before it an hour earlier.</summary>
    public const long AvatarEightStart = 133 * HourMs;

    public class AvatarRoleState
    {
        public AvatarDevelopAccessor Develop = new AvatarDevelopAccessor { DevelopAvatarData = new AvatarData() };
        public AvatarData Avatar = new AvatarData();
        public long Season;
        public bool Trained;
        public int Points;
        public int ChallengeNum;
        public int EnemyIndex;
        public int GotRewardCode;
        public long DayEnd;
    }

    /// <summary>One of a knockout's entrants: a role with its avatar as drawn, or an NPC of AvatarNpcs.</summary>
    private class AvatarEntrant
    {
        public Role Role;
        public int[] Npc;
        public AvatarData Avatar;
        public int Points;
        public int Uid;
        public string Name;
        public Sect.SectType Sect;
    }

    /// <summary>A season's knockout: Slots[g] the entrants at grade g (from FirstGrade to 7, the champion), null where not decided yet or, at the first grade, for no opponent; the battles fought by grade and pair.</summary>
    private class AvatarKnockout
    {
        public int FirstGrade;
        public AvatarEntrant[][] Slots = new AvatarEntrant[8][];
        public Dictionary<int, BattleRecordStr> Battles = new Dictionary<int, BattleRecordStr>();
    }

    /// <summary>A past season's champion: its rank item and its avatar's spells and companions (none for an NPC).</summary>
    private class AvatarChampion
    {
        public NetRankBotting.RankItem Item;
        public List<int> Spells = new List<int>();
        public List<int> Pets = new List<int>();
    }

    private readonly Dictionary<Role, AvatarRoleState> mAvatars = new Dictionary<Role, AvatarRoleState>();
    private long mAvatarSeason;
    private AvatarKnockout mAvatarKnockout;
    private readonly List<AvatarChampion> mAvatarChampions = new List<AvatarChampion>();

    /// <summary>The week's start (Monday 0:00) of the game's clock: the season.</summary>
    private long AvatarSeasonNow
    {
        get { return TUtility.GetCurrWeekOfDay(Now, 1); }
    }

    /// <summary>The race's stage on the game's clock.</summary>
    private AvatarRaceStage AvatarStageNow
    {
        get
        {
            long t = Now - AvatarSeasonNow;
            return t < AvatarTimes[1] ? AvatarRaceStage.Develop : t < AvatarTimes[2] ? AvatarRaceStage.DevelopEnd
                : t < AvatarTimes[4] ? AvatarRaceStage.RacePoint : t < AvatarTimes[5] ? AvatarRaceStage.RacePointEnd
                : t < AvatarTimes[6] ? AvatarRaceStage.RaceMatch : AvatarRaceStage.RaceMatchEnd;
        }
    }

    /// <summary>The role's avatar state, its season's points and rewards started again when the week turned, its day's counts when the day turned.</summary>
    public AvatarRoleState GetAvatar(Role role)
    {
        UpdateAvatarRace();
        AvatarRoleState state;
        if (!mAvatars.TryGetValue(role, out state))
        {
            state = new AvatarRoleState();
            mAvatars[role] = state;
        }
        if (state.Season != mAvatarSeason)
        {
            state.Season = mAvatarSeason;
            state.Trained = false;
            state.Points = 0;
            state.EnemyIndex = 0;
            state.GotRewardCode = 0;
        }
        if (Now >= state.DayEnd)
        {
            state.DayEnd = MidnightAfter(Now);
            state.Develop.DevelopNum = 0;
            state.Develop.NextRefreshTime = state.DayEnd;
            state.ChallengeNum = 0;
        }
        return state;
    }

    private bool HandleAvatar(Session s, NetCode_S code, BinaryReader ios)
    {
        int status;
        switch (code)
        {
            case NetCode_S.StartAvatarDeveLop:
                status = s.Role == null ? NoAccount : StartAvatarDevelop(s);
                break;
            case NetCode_S.AvatarDevelopChoose:
                C2S_AvatarDevelopChoose choose = Read<C2S_AvatarDevelopChoose>(ios);
                status = s.Role == null ? NoAccount : AvatarDevelopChoose(s, choose.Choose1, choose.Choose2);
                break;
            case NetCode_S.AvatarDeveLopEndChoose:
                bool replace = Read<C2S_AvatarDeveLopEndChoose>(ios).IsReplace;
                status = s.Role == null ? NoAccount : AvatarDevelopEnd(s, replace);
                break;
            case NetCode_S.ResetAvatarDevelop:
                status = s.Role == null ? NoAccount : ResetAvatarDevelop(s);
                break;
            case NetCode_S.GetAvatarRaceReward:
                int index = Read<C2S_GetAvatarRaceReward>(ios).Index;
                status = s.Role == null ? NoAccount : GetAvatarRaceReward(s, index);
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

    /// <summary>The avatar's kinds of PullInfo; false for another kind.</summary>
    private bool PullAvatarInfo(Session s, C2S_PullInfo req)
    {
        IPacket info;
        switch (req.Type)
        {
            case PullInfoType.AvatarData:
                info = AvatarDataInfo(s.Role);
                break;
            case PullInfoType.AvatarRacePointRank:
                info = AvatarPointInfo(s.Role);
                break;
            case PullInfoType.AvatarRaceMatch:
                info = AvatarMatchInfo(s.Role);
                break;
            case PullInfoType.AvatarChampionHistory:
                info = AvatarChampions();
                break;
            case PullInfoType.AvatarBattleHistory:
                info = AvatarBattleHistory(req.Param);
                break;
            default:
                return false;
        }
        s.Send(new S2C_PullInfo { Type = req.Type, Info = info });
        return true;
    }

    private PullAvatarData AvatarDataInfo(Role role)
    {
        AvatarRoleState state = GetAvatar(role);
        PullAvatarData data = new PullAvatarData { RaceStage = AvatarStageNow, Develop = state.Develop, Avatar = state.Avatar };
        data.Times = Array.ConvertAll(AvatarTimes, t => mAvatarSeason + t);
        return data;
    }

    private int StartAvatarDevelop(Session s)
    {
        AvatarRoleState state = GetAvatar(s.Role);
        AvatarDevelopAccessor develop = state.Develop;
        if (AvatarStageNow != AvatarRaceStage.Develop)
        {
            return AvatarNotInTime;
        }
        if (develop.DevelopNum >= VipAddition.MAX_TRAIN_AVATAR_NUM.getValueByVip(s.Role.Player.VipTime > Now))
        {
            return AvatarDevelopUsedUp;
        }
        if (develop.CurStep != 0)
        {
            return AvatarBadChoice;
        }
        develop.DevelopNum++;
        develop.CurStep = 1;
        develop.FirstRandomList.Clear();
        develop.SecondRandomList.Clear();
        develop.DevelopAvatarData = new AvatarData();
        s.Send(new S2C_StartAvatarDeveLop { Develop = develop });
        return 0;
    }

    /// <summary>The enemy of the role's training step (no choice pending), or a refusal.</summary>
    private int AvatarDevelopEnemy(Role role, out Hero enemy)
    {
        enemy = null;
        AvatarDevelopAccessor develop = GetAvatar(role).Develop;
        if (develop.CurStep < 1 || develop.CurStep > AvatarSteps || develop.FirstRandomList.Count > 0)
        {
            return AvatarNoDevelop;
        }
        enemy = Config.GetHeroByCopy(Config.GetAvatarResultByCopy(develop.CurStep).Monster);
        return 0;
    }

    /// <summary>A won step offers the step's spells or companions the new avatar lacks (three at most) and three attributes.</summary>
    private void AvatarDevelopBattleEnd(Session s, bool won)
    {
        AvatarDevelopAccessor develop = GetAvatar(s.Role).Develop;
        if (won)
        {
            AvatarResult result = Config.GetAvatarResultByCopy(develop.CurStep);
            List<int> owned = result.Type == AvatarResult.AvatarResultType.Pet ? develop.DevelopAvatarData.PetList : develop.DevelopAvatarData.SpellList;
            for (int i = 0; i < result.Round.Length && develop.FirstRandomList.Count < 3; i++)
            {
                if (!owned.Contains(result.Round[i]))
                {
                    develop.FirstRandomList.Add(i);
                }
            }
            for (int i = 0; i < result.Attribute.Length && i < 3; i++)
            {
                develop.SecondRandomList.Add(i);
            }
        }
        s.Send(new S2C_PullInfo { Type = PullInfoType.AvatarData, Info = AvatarDataInfo(s.Role) });
    }

    private int AvatarDevelopChoose(Session s, int choose1, int choose2)
    {
        AvatarRoleState state = GetAvatar(s.Role);
        AvatarDevelopAccessor develop = state.Develop;
        if (develop.FirstRandomList.Count == 0)
        {
            return AvatarNoDevelop;
        }
        if (choose1 >= develop.FirstRandomList.Count || choose2 >= develop.SecondRandomList.Count)
        {
            return AvatarBadChoice;
        }
        AvatarResult result = Config.GetAvatarResultByCopy(develop.CurStep);
        AvatarData data = develop.DevelopAvatarData;
        int id = result.Round[develop.FirstRandomList[choose1]];
        (result.Type == AvatarResult.AvatarResultType.Pet ? data.PetList : data.SpellList).Add(id);
        int attr = develop.SecondRandomList[choose2];
        PromType type = (PromType)result.Attribute[attr];
        int value;
        data.PromDic.TryGetValue(type, out value);
        data.PromDic[type] = value + result.Value[attr];
        develop.FirstRandomList.Clear();
        develop.SecondRandomList.Clear();
        develop.CurStep++;
        state.Trained |= develop.CurStep > AvatarSteps;
        bool isReplace = develop.CurStep > AvatarSteps && state.Avatar.SpellList.Count == 0;
        if (isReplace)
        {
            EndAvatarDevelop(state, true);
        }
        s.Send(new S2C_AvatarDevelopChoose { isReplace = isReplace, Develop = develop, Avatar = state.Avatar });
        return 0;
    }

    private static void EndAvatarDevelop(AvatarRoleState state, bool replace)
    {
        if (replace)
        {
            state.Avatar = state.Develop.DevelopAvatarData;
        }
        state.Develop.CurStep = 0;
        state.Develop.FirstRandomList.Clear();
        state.Develop.SecondRandomList.Clear();
        state.Develop.DevelopAvatarData = new AvatarData();
    }

    private int AvatarDevelopEnd(Session s, bool replace)
    {
        AvatarRoleState state = GetAvatar(s.Role);
        if (state.Develop.CurStep <= AvatarSteps)
        {
            return AvatarNoDevelop;
        }
        EndAvatarDevelop(state, replace);
        s.Send(new S2C_AvatarDeveLopEndChoose { Develop = state.Develop, Avatar = state.Avatar });
        return 0;
    }

    private int ResetAvatarDevelop(Session s)
    {
        AvatarRoleState state = GetAvatar(s.Role);
        if (state.Develop.CurStep == 0)
        {
            return AvatarNoDevelop;
        }
        EndAvatarDevelop(state, false);
        s.Send(new S2C_ResetAvatarDevelop { Develop = state.Develop });
        return 0;
    }

    private static NetRankBotting.RankItem AvatarNpcItem(int[] npc)
    {
        Hero hero = Config.GetHeroByCopy(npc[0]);
        return new NetRankBotting.RankItem
        {
            playerUid = npc[0], playerName = hero.Name, level = hero.Level, heroIdx = npc[0],
            sectType = (Sect.SectType)npc[2], playerIcon = npc[1], num = npc[3],
        };
    }

    private PullAvatarRacePoint AvatarPointInfo(Role role)
    {
        AvatarRoleState state = GetAvatar(role);
        int rank = 0;
        foreach (int[] npc in AvatarNpcs)
        {
            rank += npc[3] > state.Points ? 1 : 0;
        }
        foreach (AvatarRoleState other in mAvatars.Values)
        {
            rank += other.Season == mAvatarSeason && other.Points > state.Points ? 1 : 0;
        }
        return new PullAvatarRacePoint
        {
            PointRank = state.Points > 0 ? rank : -1, Points = state.Points, ChallengeNum = state.ChallengeNum,
            NextReFreshTime = state.DayEnd, CurEnemy = AvatarNpcItem(AvatarNpcs[state.EnemyIndex % AvatarNpcs.Length]),
        };
    }

    /// <summary>The points race's opponent of the role, or a refusal.</summary>
    private int AvatarPointEnemy(Role role, out Hero enemy)
    {
        enemy = null;
        AvatarRoleState state = GetAvatar(role);
        if (AvatarStageNow != AvatarRaceStage.RacePoint)
        {
            return AvatarNotInTime;
        }
        if (state.Avatar.SpellList.Count == 0)
        {
            return AvatarBadChoice;
        }
        if (state.ChallengeNum >= GameConstUtils.num_challenge_max_avatar_race_point)
        {
            return AvatarDevelopUsedUp;
        }
        enemy = Config.GetHeroByCopy(AvatarNpcs[state.EnemyIndex % AvatarNpcs.Length][0]);
        return 0;
    }

    private void AvatarPointBattleEnd(Session s, bool won)
    {
        AvatarRoleState state = GetAvatar(s.Role);
        state.ChallengeNum++;
        if (won)
        {
            state.Points += GameConstUtils.num_point_challenge_win;
            state.EnemyIndex++;
        }
        s.Send(new S2C_PullInfo { Type = PullInfoType.AvatarRacePointRank, Info = AvatarPointInfo(s.Role) });
    }

    /// <summary>
    /// Works the race out up to now: for each season since the server first looked, its knockout is
    /// drawn once the knockout stage began and its matches are fought once their time came.
    /// </summary>
    private void UpdateAvatarRace()
    {
        long season = AvatarSeasonNow;
        if (mAvatarSeason == 0)
        {
            mAvatarSeason = season;
        }
        while (true)
        {
            if (mAvatarKnockout == null && Now >= mAvatarSeason + AvatarTimes[5])
            {
                mAvatarKnockout = DrawAvatarKnockout();
            }
            if (mAvatarKnockout != null)
            {
                FightAvatarKnockout(mAvatarKnockout);
            }
            if (mAvatarSeason >= season)
            {
                return;
            }
            mAvatarSeason = TUtility.GetCurrWeekOfDay(mAvatarSeason + WeekMs + DayMs, 1);
            mAvatarKnockout = null;
        }
    }

    /// <summary>The season's standings: the NPCs and the roles with an avatar (by uid), by points, the earlier first at equal points.</summary>
    private List<AvatarEntrant> AvatarStandings()
    {
        List<AvatarEntrant> all = new List<AvatarEntrant>();
        foreach (int[] npc in AvatarNpcs)
        {
            all.Add(new AvatarEntrant { Npc = npc, Points = npc[3], Uid = npc[0], Name = Config.GetHeroByCopy(npc[0]).Name, Sect = (Sect.SectType)npc[2] });
        }
        List<Role> roles = new List<Role>(mAvatars.Keys);
        roles.Sort((x, y) => ((int)x.Player.PlayerUid).CompareTo((int)y.Player.PlayerUid));
        foreach (Role r in roles)
        {
            AvatarRoleState state = mAvatars[r];
            if (state.Avatar.SpellList.Count > 0)
            {
                all.Add(new AvatarEntrant
                {
                    Role = r, Avatar = state.Avatar, Points = state.Season == mAvatarSeason ? state.Points : 0,
                    Uid = (int)r.Player.PlayerUid, Name = r.Player.Name, Sect = r.Player.MySect,
                });
            }
        }
        List<AvatarEntrant> standings = new List<AvatarEntrant>();
        foreach (AvatarEntrant e in all)
        {
            standings.Insert(standings.FindLastIndex(o => o.Points >= e.Points) + 1, e);
        }
        return standings;
    }

    /// <summary>The knockout of the season's standings (128 at most): seed i meets seed size-1-i, one without an opponent goes through.</summary>
    private AvatarKnockout DrawAvatarKnockout()
    {
        List<AvatarEntrant> seeds = AvatarStandings();
        AvatarKnockout k = new AvatarKnockout { FirstGrade = 4 };
        int size = 8;
        for (; size < seeds.Count && size < 128; size *= 2)
        {
            k.FirstGrade--;
        }
        for (int g = k.FirstGrade; g < 8; g++)
        {
            k.Slots[g] = new AvatarEntrant[size >> (g - k.FirstGrade)];
        }
        for (int i = 0; i < size / 2; i++)
        {
            AvatarEntrant enemy = size - 1 - i < seeds.Count ? seeds[size - 1 - i] : null;
            k.Slots[k.FirstGrade][2 * i] = seeds[i];
            k.Slots[k.FirstGrade][2 * i + 1] = enemy;
            k.Slots[k.FirstGrade + 1][i] = enemy == null ? seeds[i] : null;
        }
        return k;
    }

    /// <summary>When the match of pair i of grade g is fought, from the season's start.</summary>
    private static long AvatarMatchTime(int g, int i)
    {
        return g < 4 ? AvatarEightStart - (4 - g) * HourMs : AvatarEightStart + AvatarEightRound(g, i) * HourMs;
    }

    /// <summary>The final eight's round (0 to 6) of pair i of grade g (4 to 6).</summary>
    private static int AvatarEightRound(int g, int i)
    {
        return (g == 4 ? 0 : g == 5 ? 4 : 6) + i;
    }

    /// <summary>Fights the knockout's matches whose time came; the final's winner joins the champions.</summary>
    private void FightAvatarKnockout(AvatarKnockout k)
    {
        for (int g = k.FirstGrade; g < 7; g++)
        {
            for (int i = 0; i < k.Slots[g + 1].Length; i++)
            {
                if (k.Slots[g + 1][i] != null || mAvatarSeason + AvatarMatchTime(g, i) > Now)
                {
                    continue;
                }
                AvatarEntrant a = k.Slots[g][2 * i];
                AvatarEntrant b = k.Slots[g][2 * i + 1];
                BattleRecordStr record = AvatarBattle(a, b);
                k.Battles[g * 128 + i] = record;
                k.Slots[g + 1][i] = record.Winner == 0 ? a : b;
                if (g == 6)
                {
                    AvatarChampion champion = new AvatarChampion { Item = AvatarEntrantItem(k.Slots[7][0]) };
                    if (k.Slots[7][0].Avatar != null)
                    {
                        champion.Spells.AddRange(k.Slots[7][0].Avatar.SpellList);
                        champion.Pets.AddRange(k.Slots[7][0].Avatar.PetList);
                    }
                    mAvatarChampions.Add(champion);
                }
            }
        }
    }

    /// <summary>
    /// A knockout match's battle, the first side challenging: a role's avatar fights as the avatar
    /// hero at its role's level with its spells in turn, an NPC as its hero with normal attacks.
    /// </summary>
    private BattleRecordStr AvatarBattle(AvatarEntrant a, AvatarEntrant b)
    {
        mNextBattleIdx = Math.Max(mNextBattleIdx + 1, (int)(Now / 1000));
        BattleRecordStr record = new BattleRecordStr { BattleIdx = mNextBattleIdx, MyBattleType = BattleType.My_Auto_Fight, SceneType = PVESceneType.AvatarRaceMatch };
        AvatarEntrant[] entrants = { a, b };
        HeroDataMgr[] sides = new HeroDataMgr[2];
        for (int side = 0; side < 2; side++)
        {
            AvatarEntrant e = entrants[side];
            Hero hero = Config.GetHeroByCopy(e.Role == null ? e.Npc[0] : GameConstUtils.id_avatar_develop_origin);
            sides[side] = e.Role == null ? new HeroDataMgr(hero) : new HeroDataMgr(hero, (int)e.Role.Player.Level);
            SetSide(record, side, sides[side], e.Name, e.Role == null ? PVEHeroType.Monster : PVEHeroType.Player,
                e.Role == null ? e.Npc[1] : (int)e.Role.Player.HeadIconIdx, e.Sect);
        }
        Fight(record, sides[0], sides[1], a.Avatar == null ? null : a.Avatar.SpellList.ToArray(), b.Avatar == null ? null : b.Avatar.SpellList.ToArray());
        Log(string.Format("avatar battle {0}: {1} against {2}, {3} won", record.BattleIdx, a.Name, b.Name, record.Winner == 0 ? a.Name : b.Name));
        return record;
    }

    private NetRankBotting.RankItem AvatarEntrantItem(AvatarEntrant e)
    {
        if (e.Role == null)
        {
            return AvatarNpcItem(e.Npc);
        }
        GamePlayer p = e.Role.Player;
        return new NetRankBotting.RankItem
        {
            playerUid = e.Uid, playerName = p.Name, level = (int)p.Level, heroIdx = p.HeroIdx, sectType = p.MySect,
            playerIcon = (int)p.HeadIconIdx, isVIP = p.VipTime > Now, num = e.Points,
        };
    }

    /// <summary>The highest grade the entrant of the uid reached in the knockout and its place there; -1 when not in it.</summary>
    private static int AvatarTopGrade(AvatarKnockout k, int uid, out int index)
    {
        for (int g = 7; g >= k.FirstGrade; g--)
        {
            index = Array.FindIndex(k.Slots[g], e => e != null && e.Uid == uid);
            if (index >= 0)
            {
                return g;
            }
        }
        index = -1;
        return -1;
    }

    private PullAvatarRaceMatch AvatarMatchInfo(Role role)
    {
        AvatarRoleState state = GetAvatar(role);
        PullAvatarRaceMatch match = new PullAvatarRaceMatch { GotRewardCode = state.GotRewardCode, MyRaceGroupState = (int)RaceMatchGroupState.LOST };
        AvatarKnockout k = mAvatarKnockout;
        if (k == null)
        {
            return match;
        }
        // The next match to fight: its grade, its round in the grade and its time (grade 7 after the final).
        match.RaceMatchGradeIndex = 7;
        match.RaceMatchNextBattleTime = mAvatarSeason + AvatarMatchTime(6, 0);
        for (int g = 6; g >= k.FirstGrade; g--)
        {
            int i = Array.IndexOf(k.Slots[g + 1], null);
            if (i >= 0)
            {
                match.RaceMatchGradeIndex = g;
                match.RaceMatchTodayBattleRound = g < 4 ? 0 : i;
                match.RaceMatchNextBattleTime = mAvatarSeason + AvatarMatchTime(g, i);
            }
        }
        int me;
        int top = AvatarTopGrade(k, (int)role.Player.PlayerUid, out me);
        if (top == 7)
        {
            match.MyRaceGrade = 7;
            match.MyRaceGroupState = (int)RaceMatchGroupState.WAITING;
            match.IsSelfChampion = true;
        }
        else if (top >= 0)
        {
            AvatarEntrant enemy = k.Slots[top][me ^ 1];
            if (k.Slots[top + 1][me / 2] != null)
            {
                match.MyRaceGrade = top;
            }
            else if (enemy != null)
            {
                match.MyRaceGrade = top;
                match.MyRaceGroupState = (int)RaceMatchGroupState.MATCH;
                match.MyRaceEnemyName = enemy.Name;
                match.MyRaceEnemySect = enemy.Sect;
                match.MyRaceMatchBattleTime = mAvatarSeason + AvatarMatchTime(top, me / 2);
            }
            else
            {
                // Won through (or had no opponent) and waits for the next grade's pairing.
                match.MyRaceGrade = top - 1;
                match.MyRaceGroupState = (int)RaceMatchGroupState.WAITING;
            }
        }
        if (k.Slots[7][0] != null)
        {
            match.ChampionName = k.Slots[7][0].Name;
            match.ChampionSect = k.Slots[7][0].Sect;
        }
        if (Array.IndexOf(k.Slots[4], null) < 0)
        {
            // The final eight, a Point of -1 for one knocked out, else its wins among the eight.
            foreach (AvatarEntrant e in k.Slots[4])
            {
                int index;
                int grade = AvatarTopGrade(k, e.Uid, out index);
                bool lost = grade < 7 && k.Slots[grade + 1][index / 2] != null;
                match.EightPlayerList.Add(new BreakoutPlayer { PlayerUid = e.Uid, Name = e.Name, Sect = e.Sect, Point = lost ? -1 : grade - 4 });
            }
        }
        // Bits from the highest: training, qualifying, final eight, champion (IsGotReward's order).
        match.CanGetRewardCode = (state.Trained ? 8 : 0) | (top >= 0 ? 4 : 0) | (top >= 4 ? 2 : 0) | (top == 7 ? 1 : 0);
        return match;
    }

    /// <summary>A round (0 to 6) of the final eight: its match's players and battle, with the battle's report for a replay; empty before it is fought.</summary>
    private PullAvatarBattleHistory AvatarBattleHistory(int round)
    {
        UpdateAvatarRace();
        PullAvatarBattleHistory history = new PullAvatarBattleHistory { Round = round };
        int g = round < 4 ? 4 : round < 6 ? 5 : 6;
        int i = round - AvatarEightRound(g, 0);
        BattleRecordStr record;
        if (mAvatarKnockout != null && round >= 0 && round < 7 && mAvatarKnockout.Battles.TryGetValue(g * 128 + i, out record))
        {
            history.History.PlayerUid0 = mAvatarKnockout.Slots[g][2 * i].Uid;
            history.History.PlayerUid1 = mAvatarKnockout.Slots[g][2 * i + 1].Uid;
            history.History.AddElement(record.BattleIdx, mAvatarKnockout.Slots[g + 1][i].Uid);
            MemoryStream report = new MemoryStream();
            BattleRecordStr.WriteReport(new BinaryWriter(report), new List<BattleRecordStr> { record });
            history.Reports.Add(report.ToArray());
        }
        return history;
    }

    private int GetAvatarRaceReward(Session s, int index)
    {
        AvatarRoleState state = GetAvatar(s.Role);
        int bit = index >= 0 && index < 4 ? 1 << (3 - index) : 0;
        if (AvatarStageNow != AvatarRaceStage.RaceMatchEnd || (AvatarMatchInfo(s.Role).CanGetRewardCode & bit) == 0 || (state.GotRewardCode & bit) != 0)
        {
            return AvatarRewardRefused;
        }
        state.GotRewardCode |= bit;
        GoodsDrop drop = GoodsDrop.CreateWealth(GamePlayer.WealthType.Diamond, GameConstUtils.arry_avatar_race_reward[index]);
        AddGoods(s.Role, drop);
        s.Send(new S2C_GetAvatarRaceReward { GotRewardCode = state.GotRewardCode, GoodsList = new List<GoodsDrop> { drop } });
        return 0;
    }

    /// <summary>The champions of the seasons fought, the newest last, with the newest one's avatar.</summary>
    private PullAvatarChampions AvatarChampions()
    {
        UpdateAvatarRace();
        PullAvatarChampions champions = new PullAvatarChampions();
        foreach (AvatarChampion c in mAvatarChampions)
        {
            champions.ChampionItem.Add(c.Item);
        }
        if (mAvatarChampions.Count > 0)
        {
            champions.ChampionSpell.AddRange(mAvatarChampions[mAvatarChampions.Count - 1].Spells);
            champions.ChampionPet.AddRange(mAvatarChampions[mAvatarChampions.Count - 1].Pets);
        }
        return champions;
    }
}

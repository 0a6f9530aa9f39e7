// Stand-in for the game server: the avatar training and the avatar race (see Server.cs). The race
// runs in stages (AvatarStage, the training at first; a test may set it): the current stage began
// an hour ago (an End stage a day less half an hour ago: its battles are over) and each stage lasts
// a day, its battles ending an hour before its end. Training: a role starts a run a few times a day
// (num_max_avatar_develop), fights the nine steps of AvatarResult in order (its Monster), and after
// each win picks one of the step's spells or companions it does not have yet and one of three
// attributes; after the ninth it keeps its avatar or takes the new one (a role without an avatar
// takes it at once). Points race: each role meets the NPCs below in turn, num_point_challenge_win
// points a win, num_challenge_max_avatar_race_point challenges a day. Knockout: the roles with an
// avatar and then the NPCs make the final eight, paired in order, at the quarter-finals' first
// round; once the race ends the first of the eight is the champion and the rewards (training,
// qualifying, final eight, champion) are claimed.
// The champions of past seasons are NPCs. The avatar's state the client reads after a battle is
// pushed as a PullInfo reply before the battle's reply.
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
    /// <summary>The avatar of the last season's champion.</summary>
    public static readonly int[] ChampionAvatarSpells = { 1010, 1040, 1050, 1020, 1060, 1030 };
    public static readonly int[] ChampionAvatarPets = { 3001, 3002, 3003 };

    public AvatarRaceStage AvatarStage = AvatarRaceStage.Develop;
    /// <summary>The knockout's grade: 4 the final eight (the quarter-finals), below it the rounds before (a test may set it).</summary>
    public int AvatarGradeIndex = 4;

    public class AvatarRoleState
    {
        public AvatarDevelopAccessor Develop = new AvatarDevelopAccessor { DevelopAvatarData = new AvatarData() };
        public AvatarData Avatar = new AvatarData();
        public int Points;
        public int ChallengeNum;
        public int EnemyIndex;
        public int GotRewardCode;
        public long DayEnd;
    }

    private readonly Dictionary<Role, AvatarRoleState> mAvatars = new Dictionary<Role, AvatarRoleState>();

    /// <summary>The role's avatar state, its day's counts started again when the day turned.</summary>
    public AvatarRoleState GetAvatar(Role role)
    {
        AvatarRoleState state;
        if (!mAvatars.TryGetValue(role, out state))
        {
            state = new AvatarRoleState();
            mAvatars[role] = state;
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
                info = new PullAvatarBattleHistory { Round = req.Param };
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
        // A stage began an hour ago; an End stage's battles ended half an hour ago.
        int stageIndex = Math.Max(0, ((int)AvatarStage - 1) / 2);
        long stageStart = (int)AvatarStage % 2 == 0 && AvatarStage != AvatarRaceStage.None ? Now - DayMs + HourMs / 2 : Now - HourMs;
        long developStart = stageStart - stageIndex * DayMs;
        long pointStart = developStart + DayMs;
        long matchStart = pointStart + DayMs;
        PullAvatarData data = new PullAvatarData { RaceStage = AvatarStage, Develop = state.Develop, Avatar = state.Avatar };
        data.Times = new long[]
        {
            developStart, developStart + DayMs - HourMs, pointStart,
            pointStart, pointStart + DayMs - HourMs, matchStart,
            matchStart + DayMs - HourMs, matchStart + DayMs,
        };
        return data;
    }

    private int StartAvatarDevelop(Session s)
    {
        AvatarRoleState state = GetAvatar(s.Role);
        AvatarDevelopAccessor develop = state.Develop;
        if (AvatarStage != AvatarRaceStage.Develop)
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
            rank += other.Points > state.Points ? 1 : 0;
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
        if (AvatarStage != AvatarRaceStage.RacePoint)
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

    /// <summary>The final eight: the roles with an avatar (in uid order), then the NPCs.</summary>
    private List<BreakoutPlayer> AvatarEightPlayers()
    {
        List<BreakoutPlayer> players = new List<BreakoutPlayer>();
        foreach (Account a in Accounts.Values)
        {
            foreach (Role r in a.Roles)
            {
                if (players.Count < 8 && GetAvatar(r).Avatar.SpellList.Count > 0)
                {
                    players.Add(new BreakoutPlayer { PlayerUid = r.Player.PlayerUid, Name = r.Player.Name, Sect = r.Player.MySect });
                }
            }
        }
        for (int i = 0; players.Count < 8; i++)
        {
            NetRankBotting.RankItem npc = AvatarNpcItem(AvatarNpcs[i]);
            players.Add(new BreakoutPlayer { PlayerUid = npc.playerUid, Name = npc.playerName, Sect = npc.sectType });
        }
        return players;
    }

    private PullAvatarRaceMatch AvatarMatchInfo(Role role)
    {
        AvatarRoleState state = GetAvatar(role);
        List<BreakoutPlayer> eight = AvatarEightPlayers();
        int me = eight.FindIndex(p => p.PlayerUid == role.Player.PlayerUid);
        PullAvatarRaceMatch match = new PullAvatarRaceMatch
        {
            RaceMatchNextBattleTime = Now + HourMs, RaceMatchTodayBattleRound = 0, RaceMatchGradeIndex = AvatarGradeIndex,
            MyRaceGrade = me >= 0 ? AvatarGradeIndex : -1, MyRaceGroupState = (int)(me >= 0 ? RaceMatchGroupState.MATCH : RaceMatchGroupState.LOST),
            MyRaceMatchBattleTime = Now + HourMs, GotRewardCode = state.GotRewardCode, EightPlayerList = eight,
        };
        if (me >= 0)
        {
            BreakoutPlayer enemy = eight[me ^ 1];
            match.MyRaceEnemyName = enemy.Name;
            match.MyRaceEnemySect = enemy.Sect;
        }
        if (AvatarStage == AvatarRaceStage.RaceMatchEnd)
        {
            // The race is over: the first of the eight won it.
            match.RaceMatchGradeIndex = 7;
            match.ChampionName = eight[0].Name;
            match.ChampionSect = eight[0].Sect;
            match.IsSelfChampion = me == 0;
            match.MyRaceGrade = me == 0 ? 7 : match.MyRaceGrade;
        }
        // Bits from the highest: training, qualifying, final eight, champion (IsGotReward's order).
        match.CanGetRewardCode = (state.Avatar.SpellList.Count > 0 ? 8 : 0) | (me >= 0 ? 4 | 2 : 0) | (match.IsSelfChampion ? 1 : 0);
        return match;
    }

    private int GetAvatarRaceReward(Session s, int index)
    {
        AvatarRoleState state = GetAvatar(s.Role);
        int bit = index >= 0 && index < 4 ? 1 << (3 - index) : 0;
        if (AvatarStage != AvatarRaceStage.RaceMatchEnd || (AvatarMatchInfo(s.Role).CanGetRewardCode & bit) == 0 || (state.GotRewardCode & bit) != 0)
        {
            return AvatarRewardRefused;
        }
        state.GotRewardCode |= bit;
        GoodsDrop drop = GoodsDrop.CreateWealth(GamePlayer.WealthType.Diamond, GameConstUtils.arry_avatar_race_reward[index]);
        AddGoods(s.Role, drop);
        s.Send(new S2C_GetAvatarRaceReward { GotRewardCode = state.GotRewardCode, GoodsList = new List<GoodsDrop> { drop } });
        return 0;
    }

    private static PullAvatarChampions AvatarChampions()
    {
        PullAvatarChampions champions = new PullAvatarChampions();
        champions.ChampionItem.Add(AvatarNpcItem(AvatarNpcs[1]));
        champions.ChampionItem.Add(AvatarNpcItem(AvatarNpcs[0]));
        champions.ChampionSpell.AddRange(ChampionAvatarSpells);
        champions.ChampionPet.AddRange(ChampionAvatarPets);
        return champions;
    }
}

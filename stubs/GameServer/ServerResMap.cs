// Stand-in for the game server: the sacred lands (see Server.cs). A sacred land of the role's own
// sect (a ResMap row whose TypeValue is the sect) is walked by dice: num_res_map_enter entries, each
// with num_res_map_action free moves and then one paid move a price of array_res_map_action_cost;
// a move throws 1 to 4 (one more with the UpMove state) and each step walked gives the loot of its
// Reward entry (twice with the UpIncome state); the state for the next move is drawn after each
// move; the entries come back at midnight of the game clock. Any other ResMap row is a map of the
// sacred-land contest, which runs while the game's week is inside time_pvp_res_map_start..
// time_pvp_res_map_end (its session counts the contests begun since the server first looked at it,
// 0 before the first, and stays when it closes): num_pvp_res_map_enter entries a week (from Monday
// 0:00), each walk held by the role at its entry and by a role of another
// sect or the contest's guard hero (array_pvp_res_map_monster by TypeValue) at every further node;
// a raid fights the next node's holder (its EnterPVE report comes after the reply), a win takes the
// node and its Reward points, a loss leaves the role defeated, to be revived free once and then for
// num_pvp_res_map_fail_cost jade. Leaving a contest map adds the points taken to the role's sect
// (the walk ends TimeOver when the contest closed meanwhile, else Success). The festival's mining
// map (a FestivitySearchMap row) is walked as a sacred land, its entries and free moves counted by
// the festival (ServerFestival.cs), without paid moves.
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int PVPResMapClosed = 930180001;
    public const int PVPResMapNoEntry = 930180002;
    public const int ResMapNoEntry = 930180003;
    public const int ResMapNotIn = 930180004;
    public const int ResMapNoAction = 930180005;
    public const long WeekMs = 604800000L;

    /// <summary>A role's walks on the sacred lands: the map walked (0 for none) and its state, the entries used (of the day and of the week), and the contest session whose sect reward it took.</summary>
    private class ResMapState
    {
        public int MapId;
        public bool IsPVP;
        public int MoveIndex;
        public int ResMapNum;
        public int ActionNum;
        public int Event;
        public int PVPResMapNum;
        public int Point;
        public bool IsDead;
        public int ReviveNum;
        public List<NetRankBotting.RankItem> Players = new List<NetRankBotting.RankItem>();
        public long DayEnd;
        public long Week;
        public int RewardSession;
    }

    private readonly Dictionary<Role, ResMapState> mResMaps = new Dictionary<Role, ResMapState>();
    private readonly Dictionary<Sect.SectType, int> mPVPResSectPoints = new Dictionary<Sect.SectType, int>();
    private long mPVPResFirstStart;

    private bool HandleResMap(Session s, NetCode_S code, BinaryReader ios)
    {
        int status;
        switch (code)
        {
            case NetCode_S.EnterResMap:
                status = s.Role == null ? NoAccount : EnterResMap(s, Read<C2S_EnterResMap>(ios));
                break;
            case NetCode_S.ResMapDice:
                status = s.Role == null ? NoAccount : ResMapDice(s, Read<C2S_ResMapDice>(ios).UseDiamond);
                break;
            case NetCode_S.ResMapEnd:
                status = s.Role == null ? NoAccount : ResMapEnd(s);
                break;
            case NetCode_S.PVPResMapEnd:
                status = s.Role == null ? NoAccount : PVPResMapEnd(s);
                break;
            case NetCode_S.PVPResMapEnterPVE:
                status = s.Role == null ? NoAccount : PVPResMapEnterPVE(s, Read<C2S_PVPResMapEnterPVE>(ios).UseDiamond);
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

    private ResMapState ResMap(Role role)
    {
        ResMapState state;
        if (!mResMaps.TryGetValue(role, out state))
        {
            state = new ResMapState();
            mResMaps[role] = state;
        }
        if (Now >= state.DayEnd)
        {
            state.DayEnd = MidnightAfter(Now);
            state.ResMapNum = 0;
        }
        long week = TUtility.GetCurrWeekOfDay(Now, 1);
        if (state.Week != week)
        {
            state.Week = week;
            state.PVPResMapNum = 0;
        }
        return state;
    }

    /// <summary>Whether the sacred-land contest runs now: the time of the week (from Monday 0:00) inside its window.</summary>
    private bool PVPResMapOpen()
    {
        if (GameConstUtils.time_pvp_res_map_start == -1)
        {
            return false;
        }
        long msCurrWeek = Now - TUtility.GetCurrWeekOfDay(Now, 1);
        return msCurrWeek > GameConstUtils.time_pvp_res_map_start && msCurrWeek < GameConstUtils.time_pvp_res_map_end;
    }

    /// <summary>The contest's session: the weekly contests begun since the server first looked at the contest (0 before the first).</summary>
    private int PVPResMapSession()
    {
        if (GameConstUtils.time_pvp_res_map_start == -1)
        {
            return 0;
        }
        long weekStart = TUtility.GetCurrWeekOfDay(Now, 1);
        long msCurrWeek = Now - weekStart;
        if (mPVPResFirstStart == 0)
        {
            mPVPResFirstStart = weekStart + GameConstUtils.time_pvp_res_map_start + (msCurrWeek < GameConstUtils.time_pvp_res_map_end ? 0 : WeekMs);
        }
        long lastStart = weekStart + GameConstUtils.time_pvp_res_map_start - (msCurrWeek > GameConstUtils.time_pvp_res_map_start ? 0 : WeekMs);
        return lastStart < mPVPResFirstStart ? 0 : (int)Math.Round((double)(lastStart - mPVPResFirstStart) / WeekMs) + 1;
    }

    /// <summary>The contest's data of a PVPResMapSectPoint pull: each sect's points, the session, the session whose sect reward the role took and its entries.</summary>
    private PullPVPResSectPoint PVPResSectPoints(Role role)
    {
        PullPVPResSectPoint points = new PullPVPResSectPoint();
        for (int i = 1; i < (int)Sect.SectType.HunDun; i++)
        {
            int point;
            mPVPResSectPoints.TryGetValue((Sect.SectType)i, out point);
            points.SectPoints.Add(GameConstUtils.num_pvp_res_map_start_point + point);
        }
        points.Session = PVPResMapSession();
        points.RewardSession = ResMap(role).RewardSession;
        points.EnterNum = ResMap(role).PVPResMapNum;
        return points;
    }

    private int EnterResMap(Session s, C2S_EnterResMap req)
    {
        GamePlayer p = s.Role.Player;
        MapData map = Config.GetMapDataByCopy(req.MapId);
        bool isFestival = map != null && map.Type == MapData.MapType.FestivitySearchMap;
        if (map == null || (map.Type != MapData.MapType.ResMap && !isFestival))
        {
            return ResMapNotIn;
        }
        ResMapState state = ResMap(s.Role);
        bool isPVP = !isFestival && map.TypeValue != (int)p.MySect;
        if (state.MapId != req.MapId)
        {
            if (p.Level < map.OpenLevel)
            {
                return ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU;
            }
            if (isPVP && !PVPResMapOpen())
            {
                return PVPResMapClosed;
            }
            if (isPVP && state.PVPResMapNum >= GameConstUtils.num_pvp_res_map_enter)
            {
                return PVPResMapNoEntry;
            }
            if (!isPVP && !isFestival && state.ResMapNum >= GameConstUtils.num_res_map_enter)
            {
                return ResMapNoEntry;
            }
            int festivalStatus = isFestival ? FestivalSearchMapEnter(s.Role) : 0;
            if (festivalStatus != 0)
            {
                return festivalStatus;
            }
            state.MapId = req.MapId;
            state.IsPVP = isPVP;
            state.MoveIndex = 0;
            if (isPVP)
            {
                state.PVPResMapNum++;
                state.Point = 0;
                state.IsDead = false;
                state.ReviveNum = 0;
                state.Players = PVPResMapHolders(s.Role, map);
            }
            else
            {
                state.ResMapNum += isFestival ? 0 : 1;
                state.ActionNum = 0;
                state.Event = 0;
            }
        }
        s.Send(new S2C_EnterResMap
        {
            MapId = state.MapId,
            IsPVP = isPVP,
            MoveIndex = state.MoveIndex,
            EnterNum = isPVP ? state.PVPResMapNum : isFestival ? Festival(s.Role).SearchMapNum : state.ResMapNum,
            ActionNum = state.ActionNum,
            Event = state.Event,
            Point = state.Point,
            IsDead = state.IsDead,
            ReviveNum = state.ReviveNum,
            Players = isPVP ? state.Players : new List<NetRankBotting.RankItem>(),
        });
        return 0;
    }

    /// <summary>The holders of a contest map's nodes, one a step: the role at the entry, then roles of other sects, then the guard (uid -1).</summary>
    private List<NetRankBotting.RankItem> PVPResMapHolders(Role role, MapData map)
    {
        List<NetRankBotting.RankItem> players = new List<NetRankBotting.RankItem> { RankItem(role.Player) };
        List<Role> rivals = new List<Role>();
        foreach (Account a in Accounts.Values)
        {
            foreach (Role r in a.Roles)
            {
                if (r != role && r.Player.MySect != Sect.SectType.None && r.Player.MySect != role.Player.MySect)
                {
                    rivals.Add(r);
                }
            }
        }
        for (int i = 1; i < map.WalkList.Length; i++)
        {
            players.Add(i - 1 < rivals.Count ? RankItem(rivals[i - 1].Player) : new NetRankBotting.RankItem { playerUid = -1 });
        }
        return players;
    }

    private static NetRankBotting.RankItem RankItem(GamePlayer p)
    {
        return new NetRankBotting.RankItem
        {
            playerUid = (int)p.PlayerUid,
            playerName = p.Name,
            level = p.Level,
            heroIdx = p.HeroIdx,
            sectType = p.MySect,
            playerIcon = p.HeadIconIdx,
        };
    }

    private int ResMapDice(Session s, bool useDiamond)
    {
        GamePlayer p = s.Role.Player;
        ResMapState state = ResMap(s.Role);
        MapData map = state.MapId == 0 || state.IsPVP ? null : Config.GetMapDataByCopy(state.MapId);
        if (map == null)
        {
            return ResMapNotIn;
        }
        bool isFestival = map.Type == MapData.MapType.FestivitySearchMap;
        int[] costs = isFestival ? new int[0] : GameConstUtils.array_res_map_action_cost;
        int paid = state.ActionNum - (isFestival ? FestivalSearchMapActions() : GameConstUtils.num_res_map_action);
        if (paid >= 0)
        {
            if (!useDiamond || paid >= costs.Length)
            {
                return ResMapNoAction;
            }
            if (p.Diamond < costs[paid])
            {
                return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
            }
            p.Diamond -= costs[paid];
        }
        int dice = mRandom.Next(1, 5);
        int steps = dice + (state.Event == (int)ResourceMapEvent.EventType.UpMove ? 1 : 0);
        int times = state.Event == (int)ResourceMapEvent.EventType.UpIncome ? 2 : 1;
        List<int> loots = new List<int>();
        int end = Math.Min(state.MoveIndex + steps, map.Reward.Length - 1);
        for (int i = state.MoveIndex + 1; i <= end; i++)
        {
            for (int t = 0; t < times; t++)
            {
                loots.Add(map.Reward[i]);
            }
        }
        List<GoodsDrop> drops = Loot.GetGoodsDropList(loots);
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        state.MoveIndex = Math.Max(state.MoveIndex, end);
        state.ActionNum++;
        state.Event = mRandom.Next(0, (int)ResourceMapEvent.EventType.Max);
        s.Send(new S2C_ResMapDice
        {
            DiceNum = dice,
            MoveIndex = state.MoveIndex,
            ActionNum = state.ActionNum,
            Event = state.Event,
            Diamond = p.Diamond,
            GoodsList = drops,
        });
        return 0;
    }

    private int ResMapEnd(Session s)
    {
        ResMapState state = ResMap(s.Role);
        MapData map = state.MapId == 0 || state.IsPVP ? null : Config.GetMapDataByCopy(state.MapId);
        if (map == null)
        {
            return ResMapNotIn;
        }
        state.MapId = 0;
        s.Send(new S2C_ResMapEnd { IsSuccess = state.MoveIndex + 1 >= map.Reward.Length });
        return 0;
    }

    private int PVPResMapEnterPVE(Session s, bool useDiamond)
    {
        GamePlayer p = s.Role.Player;
        ResMapState state = ResMap(s.Role);
        MapData map = state.MapId == 0 || !state.IsPVP ? null : Config.GetMapDataByCopy(state.MapId);
        if (map == null || state.MoveIndex + 1 >= state.Players.Count)
        {
            return ResMapNotIn;
        }
        if (state.IsDead)
        {
            if (state.ReviveNum >= 1)
            {
                if (!useDiamond || p.Diamond < GameConstUtils.num_pvp_res_map_fail_cost)
                {
                    return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
                }
                p.Diamond -= GameConstUtils.num_pvp_res_map_fail_cost;
            }
            state.ReviveNum++;
            state.IsDead = false;
        }
        NetRankBotting.RankItem holder = state.Players[state.MoveIndex + 1];
        Role rival = null;
        if (holder.playerUid > 0)
        {
            foreach (Account a in Accounts.Values)
            {
                rival = a.Roles.Find(r => r.Player.PlayerUid == holder.playerUid) ?? rival;
            }
        }
        int[] guards = GameConstUtils.array_pvp_res_map_monster;
        Hero enemy = rival != null ? Config.GetHeroByCopy(rival.Player.HeroIdx)
            : Config.GetHeroByCopy(guards.Length > map.TypeValue ? guards[map.TypeValue] : GameConstUtils.id_sect_race_default_hero);
        Hero fighter = Config.GetHeroByCopy(p.HeroIdx);
        if (enemy == null || fighter == null)
        {
            return NoEnemy;
        }
        BattleRecordStr record = Battle(s.Role, BattleType.My_Auto_Battle, PVESceneType.PVPResMap, fighter, enemy, rival);
        bool won = record.Winner == 0;
        if (won)
        {
            state.MoveIndex++;
            state.Point += state.MoveIndex < map.Reward.Length ? map.Reward[state.MoveIndex] : 0;
        }
        else
        {
            state.IsDead = true;
        }
        s.Send(new S2C_PVPResMapEnterPVE
        {
            Result = won,
            MoveIndex = state.MoveIndex,
            Point = state.Point,
            IsDead = state.IsDead,
            ReviveNum = state.ReviveNum,
            Diamond = p.Diamond,
        });
        S2C_EnterPVE battle = new S2C_EnterPVE { Career = p.Career };
        battle.Records.Add(record);
        s.Send(battle);
        return 0;
    }

    private int PVPResMapEnd(Session s)
    {
        ResMapState state = ResMap(s.Role);
        if (state.MapId == 0 || !state.IsPVP)
        {
            return ResMapNotIn;
        }
        Sect.SectType sect = s.Role.Player.MySect;
        int point;
        mPVPResSectPoints.TryGetValue(sect, out point);
        mPVPResSectPoints[sect] = point + state.Point;
        state.MapId = 0;
        s.Send(new S2C_PVPResMapEnd
        {
            EndType = PVPResMapOpen() ? Window_PVPResourceMap.PVPResEndType.Success : Window_PVPResourceMap.PVPResEndType.TimeOver,
            SectPoint = state.Point,
            GetPoint = state.Point,
        });
        return 0;
    }
}

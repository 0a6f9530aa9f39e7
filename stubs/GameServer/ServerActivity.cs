// Stand-in for the game server: the activities (see Server.cs). PullInfo answers a pull of the
// player's data with its kind and that kind's data; a kind without a case here is logged, not
// answered. The arena (论剑): each role meets one opponent at a time, another role of the server
// (in uid order) or, when there is none, one of the NPC heroes below; it may challenge
// max_pvp_challenge_num times a day, change the opponent (the first change of the day is free, each
// other costs max_pvp_fresh_cost spirit stones) and, after max_pvp_reward_win_num wins, claim the
// loot of its level's BattleReward once. The counts start again at midnight of the game's clock.
// Every change of the arena is pushed to the client as its snapshot. The prestige tasks: each
// faction below offers two tasks a day, none taken yet.
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int ArenaWinsShort = 930050020;
    public const int ArenaRewardTaken = 930050021;

    /// <summary>The arena's NPC opponents: each one's hero and head icon.</summary>
    public static readonly int[][] ArenaNpcs = { new[] { 20101, 2 }, new[] { 20102, 3 }, new[] { 20103, 4 } };

    /// <summary>The factions that offer prestige tasks, and how many each offers a day.</summary>
    public static readonly PrestigeLevel.PrestigeType[] PrestigeFactions = { PrestigeLevel.PrestigeType.TianGong, PrestigeLevel.PrestigeType.BaiCao };
    public const int PrestigeTasksPerFaction = 2;

    private class ArenaState
    {
        public int ChallengeNum;
        public int WinNum;
        public int FreshNum;
        public bool IsGotAward;
        public long NextFreshTime;
        /// <summary>The opponent: a role's uid, or an NPC's hero.</summary>
        public int OpponentId;
    }

    private readonly Dictionary<Role, ArenaState> mArenas = new Dictionary<Role, ArenaState>();

    private bool HandleActivity(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.PullInfo:
                PullInfo(s, Read<C2S_PullInfo>(ios));
                return true;
            case NetCode_S.FreshPVPPlayer:
                FreshPVPPlayer(s);
                return true;
            case NetCode_S.GetPVPActivityReward:
                GetPVPActivityReward(s);
                return true;
        }
        return false;
    }

    private void PullInfo(Session s, C2S_PullInfo req)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.PullInfo, NoAccount);
            return;
        }
        switch (req.Type)
        {
            case PullInfoType.PVPActivity:
                s.Send(new S2C_PullInfo { Type = req.Type, Info = ArenaSnapshot(s.Role) });
                break;
            case PullInfoType.PrestigeTaskDailyFresh:
                s.Send(new S2C_PullInfo { Type = req.Type, Info = PrestigeTasks() });
                break;
            case PullInfoType.ChildDevelopInfo:
            case PullInfoType.ChildTravelInfo:
            case PullInfoType.ChildTowerInfo:
                PullChildInfo(s, req);
                break;
            default:
                if (!PullCaveInfo(s, req) && !PullSectInfo(s, req) && !PullWorldInfo(s, req) && !PullAvatarInfo(s, req) && !PullRaceKind(s, req) && !PullSoulInfo(s, req) && !PullFormationInfo(s, req) && !PullFestivalInfo(s, req))
                {
                    Log("no answer for PullInfo " + req.Type);
                }
                break;
        }
    }

    /// <summary>The next midnight of the game's clock, when the day's counts start again.</summary>
    private long NextMidnight
    {
        get { return MidnightAfter(Now); }
    }

    /// <summary>The role's arena, its counts started again when the day turned.</summary>
    private ArenaState GetArena(Role role)
    {
        ArenaState arena;
        if (!mArenas.TryGetValue(role, out arena))
        {
            arena = new ArenaState();
            mArenas[role] = arena;
        }
        if (Now >= arena.NextFreshTime)
        {
            arena.ChallengeNum = 0;
            arena.WinNum = 0;
            arena.FreshNum = 0;
            arena.IsGotAward = false;
            arena.NextFreshTime = NextMidnight;
        }
        if (arena.OpponentId == 0)
        {
            arena.OpponentId = NextOpponent(role, 0);
        }
        return arena;
    }

    /// <summary>The ids the role may meet: the other named roles, or else the NPCs.</summary>
    private List<int> ArenaCandidates(Role self)
    {
        List<int> ids = new List<int>();
        foreach (Account a in Accounts.Values)
        {
            foreach (Role r in a.Roles)
            {
                if (r != self && !string.IsNullOrEmpty(r.Player.Name))
                {
                    ids.Add((int)r.Player.PlayerUid);
                }
            }
        }
        ids.Sort();
        if (ids.Count == 0)
        {
            foreach (int[] npc in ArenaNpcs)
            {
                ids.Add(npc[0]);
            }
        }
        return ids;
    }

    /// <summary>The opponent after the current one among the candidates (the first when current is none of them).</summary>
    private int NextOpponent(Role self, int current)
    {
        List<int> ids = ArenaCandidates(self);
        return ids[(ids.IndexOf(current) + 1) % ids.Count];
    }

    private Role FindRole(int uid)
    {
        foreach (Account a in Accounts.Values)
        {
            Role role = a.Roles.Find(r => r.Player.PlayerUid == uid);
            if (role != null)
            {
                return role;
            }
        }
        return null;
    }

    private S2C_SnaphotPVPActivity ArenaSnapshot(Role role)
    {
        ConfigMgr config = Config;
        ArenaState arena = GetArena(role);
        S2C_SnaphotPVPActivity snap = new S2C_SnaphotPVPActivity
        {
            ChallangeNum = arena.ChallengeNum,
            WinNum = arena.WinNum,
            FreshNum = arena.FreshNum,
            IsGotAward = arena.IsGotAward,
            NextFreshTime = arena.NextFreshTime,
            PlayerId = arena.OpponentId,
        };
        Role rival = FindRole(arena.OpponentId);
        if (rival != null)
        {
            GamePlayer p = rival.Player;
            snap.PlayerSex = (int)p.Sex;
            snap.PlayerSect = (int)p.MySect;
            snap.PlayerLevel = (int)p.Level;
            snap.IconIdx = (int)p.HeadIconIdx;
            snap.PlayerName = p.Name;
        }
        else
        {
            Hero hero = config.GetHeroByCopy(arena.OpponentId);
            snap.PlayerSex = (int)hero.MySex;
            snap.PlayerLevel = hero.Level;
            snap.IconIdx = Array.Find(ArenaNpcs, npc => npc[0] == arena.OpponentId)[1];
            snap.PlayerName = hero.Name;
        }
        return snap;
    }

    /// <summary>
    /// The arena's opponent as a battle's defier: its hero, and the role when it is one. Refused
    /// (a status) when no challenge is left today or the enemy asked for is not the opponent.
    /// </summary>
    private int ArenaEnemy(Role role, int enemyId, out Hero enemy, out Role rival)
    {
        ConfigMgr config = Config;
        ArenaState arena = GetArena(role);
        enemy = null;
        rival = null;
        if (arena.ChallengeNum >= GameConstUtils.max_pvp_challenge_num)
        {
            return ServerStatusCode.LOBBY_WARN_JIN_RI_CI_SHU_YONG_WAN;
        }
        if (enemyId != arena.OpponentId)
        {
            return NoEnemy;
        }
        rival = FindRole(enemyId);
        enemy = config.GetHeroByCopy(rival != null ? rival.Player.HeroIdx : enemyId);
        return enemy == null ? NoEnemy : 0;
    }

    /// <summary>A challenge was fought: it counts, a win counts too, and the client gets the arena again.</summary>
    private void ArenaBattleEnd(Session s, bool isWin)
    {
        ArenaState arena = GetArena(s.Role);
        arena.ChallengeNum++;
        if (isWin)
        {
            arena.WinNum++;
        }
        s.Send(ArenaSnapshot(s.Role));
    }

    private void FreshPVPPlayer(Session s)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.FreshPVPPlayer, NoAccount);
            return;
        }
        ConfigMgr config = Config;
        ArenaState arena = GetArena(s.Role);
        GamePlayer p = s.Role.Player;
        int cost = arena.FreshNum > 0 ? GameConstUtils.max_pvp_fresh_cost : 0;
        if (arena.ChallengeNum >= GameConstUtils.max_pvp_challenge_num)
        {
            s.Refuse(NetCode_S.FreshPVPPlayer, ServerStatusCode.LOBBY_WARN_JIN_RI_CI_SHU_YONG_WAN);
            return;
        }
        if (p.Gold < cost)
        {
            s.Refuse(NetCode_S.FreshPVPPlayer, ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU);
            return;
        }
        p.Gold -= cost;
        arena.FreshNum++;
        arena.OpponentId = NextOpponent(s.Role, arena.OpponentId);
        s.Send(ArenaSnapshot(s.Role));
        s.Send(new S2C_FreshPVPPlayer { Gold = p.Gold });
    }

    private void GetPVPActivityReward(Session s)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.GetPVPActivityReward, NoAccount);
            return;
        }
        ConfigMgr config = Config;
        ArenaState arena = GetArena(s.Role);
        GamePlayer p = s.Role.Player;
        if (arena.WinNum < GameConstUtils.max_pvp_reward_win_num)
        {
            s.Refuse(NetCode_S.GetPVPActivityReward, ArenaWinsShort);
            return;
        }
        if (arena.IsGotAward)
        {
            s.Refuse(NetCode_S.GetPVPActivityReward, ArenaRewardTaken);
            return;
        }
        HeroLevelUp levelUp = config.GetLevelUpByCopy((int)p.Level);
        List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { levelUp == null ? 0 : levelUp.BattleReward });
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        arena.IsGotAward = true;
        s.Send(ArenaSnapshot(s.Role));
        s.Send(new S2C_GetPVPActivityReward { TranslateList = drops });
    }

    /// <summary>Gives the role a good: wealth, or goods in its bag.</summary>
    private static void AddGoods(Role role, GoodsDrop drop)
    {
        GamePlayer p = role.Player;
        if (drop.MyType == Loot.LootType.Item)
        {
            NetSnapshotItem item = role.Items.Find(i => i.Idx == drop.GoodsIdx);
            if (item == null)
            {
                item = new NetSnapshotItem { Pos = role.Items.Count, Idx = drop.GoodsIdx };
                role.Items.Add(item);
            }
            item.Num += drop.Amount;
            return;
        }
        if (drop.MyType != Loot.LootType.Money)
        {
            return;
        }
        switch ((GamePlayer.WealthType)drop.GoodsIdx)
        {
            case GamePlayer.WealthType.Gold:
                p.Gold += drop.Amount;
                break;
            case GamePlayer.WealthType.Diamond:
                p.Diamond += drop.Amount;
                break;
            case GamePlayer.WealthType.Potentail:
                p.Potential += drop.Amount;
                break;
            case GamePlayer.WealthType.Exp:
                AddExp(p, drop.Amount);
                break;
            case GamePlayer.WealthType.Nimbus:
                p.Nimbus += drop.Amount;
                break;
        }
    }

    /// <summary>The day's prestige tasks: each faction's, the PrestigeTask rows from 1 in turn, none taken.</summary>
    private PullPrestigeTask PrestigeTasks()
    {
        PullPrestigeTask info = new PullPrestigeTask { TaskNextRefreshTime = NextMidnight };
        int idx = 1;
        foreach (PrestigeLevel.PrestigeType type in PrestigeFactions)
        {
            PrestigeItem item = new PrestigeItem { prestigeType = type, TaskList = new PrestigeTaskItem[PrestigeTasksPerFaction] };
            for (int i = 0; i < PrestigeTasksPerFaction; i++)
            {
                item.TaskList[i] = new PrestigeTaskItem { Idx = idx++, State = PrestigeTaskItem.TaskState.None };
            }
            info.Prestiges.Add(item);
        }
        return info;
    }
}

// Stand-in for the game server: the world hub (see Server.cs). The fairy map's players are the
// named roles that reached the fairy realm (module_fairy_map), with one NPC (uid 0, the default
// hero) among them; a profile is a role's, or for uid 0 the default hero's. A fairy map
// challenge fights the role's hero (the NPC's for uid 0). Idle travel: a role travels at one site
// at a time; starting it meets the site's first event not yet done, at once. Doing a travel event
// does its next small event: a Level condition holds from that level on, the others always hold;
// one that holds gives its loot, and a site whose events are all done counts as finished.
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int TravelLocked = 930150001;
    public const int TravelEventNone = 930150002;

    /// <summary>A role's travel: its site and start, the events met with the small events done, and the events done.</summary>
    private class TravelState
    {
        public int TravelIdx;
        public long StartTime;
        public List<TravelEventProgress> Events = new List<TravelEventProgress>();
        public List<int> DoneEvents = new List<int>();
    }

    private readonly Dictionary<Role, TravelState> mTravels = new Dictionary<Role, TravelState>();

    private bool HandleWorld(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.PullOtherRoleInfo:
            case NetCode_S.TravelStart:
            case NetCode_S.FinishTravelEvent:
                break;
            default:
                return false;
        }
        if (s.Role == null)
        {
            s.Refuse(code, NoAccount);
            return true;
        }
        int status = 0;
        switch (code)
        {
            case NetCode_S.PullOtherRoleInfo:
                status = PullOtherRoleInfo(s, Read<C2S_PullOtherRoleInfo>(ios).PlayerUid);
                break;
            case NetCode_S.TravelStart:
                status = StartTravel(s, Read<C2S_StartTravel>(ios).TravelId);
                break;
            case NetCode_S.FinishTravelEvent:
                status = FinishTravelEvent(s, Read<C2S_FinishTravelEvent>(ios).EventId);
                break;
        }
        if (status != 0)
        {
            s.Refuse(code, status);
        }
        return true;
    }

    private bool PullWorldInfo(Session s, C2S_PullInfo req)
    {
        IPacket info;
        switch (req.Type)
        {
            case PullInfoType.FairyMapPlayer:
                info = new PullFairyMapPlayer { Players = FairyMapPlayers() };
                break;
            case PullInfoType.FinishedTravelMap:
                info = new PullFinishedTravel { TravelList = FinishedTravels(s.Role) };
                break;
            case PullInfoType.PartnerInfo:
                info = new PullPartnerInfo { VisitNum = GameConstUtils.max_recover_visit_num, VisitLastFreshTime = Now };
                break;
            default:
                return false;
        }
        s.Send(new S2C_PullInfo { Type = req.Type, Info = info });
        return true;
    }

    private static int RoleAge(GamePlayer p, long now)
    {
        return 16 + (int)((now - p.BirthTime) / (24L * 3600 * 1000));
    }

    private List<NetRankBotting.RankItem> FairyMapPlayers()
    {
        List<NetRankBotting.RankItem> list = new List<NetRankBotting.RankItem>();
        foreach (Account a in Accounts.Values)
        {
            foreach (Role role in a.Roles)
            {
                GamePlayer p = role.Player;
                if (!string.IsNullOrEmpty(p.Name) && p.Level >= GameConstUtils.module_fairy_map)
                {
                    list.Add(new NetRankBotting.RankItem
                    {
                        playerUid = p.PlayerUid, playerName = p.Name, level = p.Level, heroIdx = p.HeroIdx,
                        sectType = p.MySect, playerIcon = p.HeadIconIdx, isVIP = p.VipTime > Now, num = RoleAge(p, Now),
                    });
                }
            }
        }
        Hero npc = Config.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
        list.Add(new NetRankBotting.RankItem { playerUid = 0, level = npc.Level, heroIdx = npc.Idx, num = 120 });
        return list;
    }

    private int PullOtherRoleInfo(Session s, int uid)
    {
        NetRankBotting.OtherRoleInfo info;
        if (uid <= 0)
        {
            Hero npc = Config.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
            info = new NetRankBotting.OtherRoleInfo { Name = npc.Name, Sex = npc.MySex, Level = npc.Level, Age = 120 };
        }
        else
        {
            Role role = FindRole(uid);
            if (role == null)
            {
                return NoEnemy;
            }
            GamePlayer p = role.Player;
            info = new NetRankBotting.OtherRoleInfo
            {
                Name = p.Name, Sect = p.MySect, IconHead = p.HeadIconIdx, Sex = p.Sex, Godhood = p.Godhood, Level = p.Level,
                Age = RoleAge(p, Now),
            };
        }
        s.Send(new S2C_PullOtherRoleInfo { OtherRole = info });
        return 0;
    }

    /// <summary>The enemy of a fairy map challenge: the role's hero, or the NPC's for uid 0 or less.</summary>
    private int FairyMapEnemy(int uid, out Hero enemy, out Role rival)
    {
        rival = uid > 0 ? FindRole(uid) : null;
        if (uid > 0 && rival == null)
        {
            enemy = null;
            return NoEnemy;
        }
        enemy = Config.GetHeroByCopy(rival != null ? rival.Player.HeroIdx : GameConstUtils.id_sect_race_default_hero);
        return enemy == null ? NoEnemy : 0;
    }

    private TravelState GetTravel(Role role)
    {
        TravelState travel;
        if (!mTravels.TryGetValue(role, out travel))
        {
            travel = new TravelState();
            mTravels[role] = travel;
        }
        return travel;
    }

    private List<int> FinishedTravels(Role role)
    {
        TravelState state = GetTravel(role);
        List<int> list = new List<int>();
        foreach (Travel travel in Config.GetTravelList())
        {
            if (travel.EventList.Count > 0 && travel.EventList.TrueForAll(e => state.DoneEvents.Contains(e)))
            {
                list.Add(travel.Idx);
            }
        }
        return list;
    }

    private int StartTravel(Session s, int travelId)
    {
        Travel travel = Config.GetTravelByCopy(travelId);
        if (travel == null || travel.Level > s.Role.Player.Level)
        {
            return TravelLocked;
        }
        TravelState state = GetTravel(s.Role);
        state.TravelIdx = travelId;
        state.StartTime = Now;
        state.Events.Clear();
        int next = travel.EventList.Find(e => !state.DoneEvents.Contains(e));
        if (next > 0)
        {
            state.Events.Add(new TravelEventProgress { TravelEventID = next });
        }
        s.Send(new S2C_StartTravel { TravelId = travelId, StartTime = Now, NextEvent = 0, NextEventTime = 0, Events = state.Events });
        return 0;
    }

    private int FinishTravelEvent(Session s, int eventId)
    {
        TravelState state = GetTravel(s.Role);
        TravelEventProgress progress = state.Events.Find(e => e.TravelEventID == eventId);
        TravelEvent travelEvent = Config.GetTravelEventByCopy(eventId);
        if (progress == null || travelEvent == null || progress.FinishSmallEventNum >= travelEvent.EventList.Length)
        {
            return TravelEventNone;
        }
        TravelSmallEvent small = Config.GetTravelSmallEventByCopy(travelEvent.EventList[progress.FinishSmallEventNum]);
        bool success = small.eventType != TravelSmallEvent.EventType.Level || s.Role.Player.Level >= small.EventTypeMisc[0];
        S2C_FinishTravelEvent reply = new S2C_FinishTravelEvent { EventId = eventId, IsSucessed = success };
        if (success)
        {
            progress.FinishSmallEventNum++;
            List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { small.LootId });
            foreach (GoodsDrop drop in drops)
            {
                AddGoods(s.Role, drop);
            }
            reply.GoodsDrops = drops.ToArray();
            if (progress.FinishSmallEventNum >= travelEvent.EventList.Length)
            {
                state.DoneEvents.Add(eventId);
            }
        }
        reply.EventIndex = progress.FinishSmallEventNum;
        s.Send(reply);
        return 0;
    }
}

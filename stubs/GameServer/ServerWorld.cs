// Stand-in for the game server: the world hub (see Server.cs). The fairy map's players are the
// named roles that reached the fairy realm (module_fairy_map), with one NPC (uid 0, the default
// hero) among them; a profile is a role's, with the spells of its spell bar, the equipment it
// wears and the companions it carries, or for uid 0 the default hero's, with the first head icon
// (a new role's) and no spells, equipment or companions. A fairy map challenge fights the role's
// hero (the NPC's for uid 0). Idle travel: a role travels at one site at a time; starting it
// meets the site's first event not yet done, at once. The travel pays, at each request of the
// role, the site's income (GameUtils.GetTravelIncome) of exp, spirit stones and potential for
// each whole minute gone since it was last paid, and pushes the travel snapshot
// (S2C_SnapShotTravelBotting) with what it paid. Doing a travel event
// does its next small event: a Level condition holds from that level on, the others always hold;
// one that holds gives its loot, and a site whose events are all done counts as finished.
// Partners: a visit (one of max_recover_visit_num, one coming back each num_visit_recover_time)
// meets the group's partner of least friendship below max_partner_score (the first of the group
// on a tie) and adds num_min_score_visit to it; a partner met can be befriended from then on; the client gets
// the partners again (a PartnerInfo pull) before the visit's reply. A partner with events meets
// the player with its first event instead, and no other visit is made until the event is
// finished: in the default way for num_default_score_visit, or in the event's way, paying its
// wealth, for its friendship. A partner of full friendship gives its loot once.
// Map events: as a role enters the game it is sent (a MapEvent pull) the map events whose reward
// waits, those on the maps opened at its level; no request takes a map event's reward.
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int TravelLocked = 930150001;
    public const int TravelEventNone = 930150002;
    public const int VisitNone = 930150003;
    public const int PartnerAwardUnable = 930150004;

    /// <summary>A role's partners: its visits left (as of VisitFreshTime) and each partner's friendship.</summary>
    private class PartnerState
    {
        public int VisitNum = GameConstUtils.max_recover_visit_num;
        public long VisitFreshTime;
        public int CurVisitNpc;
        public int CurVisitEvent;
        public Dictionary<int, PartnerInfo> Infos = new Dictionary<int, PartnerInfo>();
    }

    private readonly Dictionary<Role, PartnerState> mPartners = new Dictionary<Role, PartnerState>();

    /// <summary>A role's travel: its site, its start and the time up to which it paid, the events met with the small events done, and the events done.</summary>
    private class TravelState
    {
        public int TravelIdx;
        public long StartTime;
        public long PaidTime;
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
            case NetCode_S.VisitPartner:
            case NetCode_S.GetPartnerAward:
            case NetCode_S.FinishVisitTask:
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
            case NetCode_S.VisitPartner:
                status = VisitPartner(s, Read<C2S_VisitPartner>(ios).Level);
                break;
            case NetCode_S.GetPartnerAward:
                status = GetPartnerAward(s, Read<C2S_GetPartnerAward>(ios).PartnerIdx);
                break;
            case NetCode_S.FinishVisitTask:
                status = FinishVisitTask(s, Read<C2S_FinishVisitTask>(ios).FinishType);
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
            case PullInfoType.TravelEventHistory:
                info = new PullTravelEventHistory { Events = TravelEventHistory(s.Role) };
                break;
            case PullInfoType.PartnerInfo:
                info = PartnerInfos(s.Role);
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
            info = new NetRankBotting.OtherRoleInfo { Name = npc.Name, IconHead = 1, Sex = npc.MySex, Level = npc.Level, Age = 120 };
        }
        else
        {
            Role role = FindRole(uid);
            if (role == null)
            {
                return NoEnemy;
            }
            GamePlayer p = role.Player;
            List<Spell> spells = p.Hero.SpellList;
            List<Equip> equips = p.Hero.EquipList;
            info = new NetRankBotting.OtherRoleInfo
            {
                Name = p.Name, Sect = p.MySect, IconHead = p.HeadIconIdx, Sex = p.Sex, Godhood = p.Godhood, Level = p.Level,
                Age = RoleAge(p, Now),
                SpellList = Array.ConvertAll(p.SpellList, pos => pos > 0 && pos <= spells.Count ? spells[pos - 1].Idx : 0),
                EquipList = Array.ConvertAll(p.EquipList, pos => pos >= 0 && pos < equips.Count ? equips[pos].Idx : 0),
                PetList = Array.ConvertAll(p.PetList, pos => pos >= 0 && pos < p.PetInventory.Count ? p.PetInventory[pos].Idx : 0),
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

    /// <summary>Sends the role the map events whose reward waits: those on the maps opened at its level.</summary>
    private void SendMapEvents(Session s)
    {
        List<int> events = new List<int>();
        foreach (MapEvent mapEvent in Config.GetMapEventList())
        {
            MapData map = Config.GetMapDataByCopy(mapEvent.Map);
            if (map != null && map.OpenLevel <= s.Role.Player.Level)
            {
                events.Add(mapEvent.Idx);
            }
        }
        s.Send(new S2C_PullInfo { Type = PullInfoType.MapEvent, Info = new PullMapEvent { EventList = events } });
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

    /// <summary>The travel events the role met: those done, with all their small events, then those of the travel now.</summary>
    private List<TravelEventProgress> TravelEventHistory(Role role)
    {
        TravelState state = GetTravel(role);
        List<TravelEventProgress> list = new List<TravelEventProgress>();
        foreach (int done in state.DoneEvents)
        {
            list.Add(new TravelEventProgress { TravelEventID = done, FinishSmallEventNum = Config.GetTravelEventByCopy(done).EventList.Length });
        }
        list.AddRange(state.Events.FindAll(e => !state.DoneEvents.Contains(e.TravelEventID)));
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
        state.PaidTime = Now;
        state.Events.Clear();
        int next = travel.EventList.Find(e => !state.DoneEvents.Contains(e));
        if (next > 0)
        {
            state.Events.Add(new TravelEventProgress { TravelEventID = next });
        }
        s.Send(new S2C_StartTravel { TravelId = travelId, StartTime = Now, NextEvent = 0, NextEventTime = 0, Events = state.Events });
        return 0;
    }

    /// <summary>Pays the role's travel its income for the whole minutes gone since it last paid, and pushes the travel snapshot.</summary>
    private void PayTravel(Session s)
    {
        TravelState state;
        Travel travel = mTravels.TryGetValue(s.Role, out state) ? Config.GetTravelByCopy(state.TravelIdx) : null;
        long minutes = travel == null ? 0 : (Now - state.PaidTime) / 60000;
        if (minutes <= 0)
        {
            return;
        }
        state.PaidTime += minutes * 60000;
        GamePlayer p = s.Role.Player;
        int luk = p.GetPromTypeNum(PromType.Luk);
        bool vip = p.VipTime > Now;
        List<GoodsDrop> drops = new List<GoodsDrop>
        {
            GoodsDrop.CreateWealth(GamePlayer.WealthType.Exp, (int)Math.Min(int.MaxValue, minutes * GameUtils.GetTravelIncome(travel.Exp, luk, vip))),
            GoodsDrop.CreateWealth(GamePlayer.WealthType.Gold, (int)Math.Min(int.MaxValue, minutes * GameUtils.GetTravelIncome(travel.Gold, luk, vip))),
            GoodsDrop.CreateWealth(GamePlayer.WealthType.Potentail, (int)Math.Min(int.MaxValue, minutes * GameUtils.GetTravelIncome(travel.Potential, luk, vip))),
        };
        drops.RemoveAll(drop => drop.Amount <= 0);
        drops.ForEach(drop => AddGoods(s.Role, drop));
        s.Send(new S2C_SnapShotTravelBotting { TravelId = state.TravelIdx, StartTime = state.StartTime, Drops = drops });
        SendWealth(s, GamePlayer.WealthType.Exp);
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

    /// <summary>The role's friendship with a partner, 0 before they met.</summary>
    private int PartnerScore(Role role, int npc)
    {
        PartnerInfo info;
        return GetPartners(role).Infos.TryGetValue(npc, out info) ? info.Score : 0;
    }

    private PartnerState GetPartners(Role role)
    {
        PartnerState state;
        if (!mPartners.TryGetValue(role, out state))
        {
            state = new PartnerState { VisitFreshTime = Now };
            mPartners[role] = state;
        }
        return state;
    }

    /// <summary>The visits left now: those kept and one a recovery time since, up to the most.</summary>
    private int VisitNum(PartnerState state)
    {
        if (state.VisitNum >= GameConstUtils.max_recover_visit_num)
        {
            return state.VisitNum;
        }
        int back = (int)Math.Max(0, (Now - state.VisitFreshTime) / GameConstUtils.num_visit_recover_time);
        return Math.Min(state.VisitNum + back, GameConstUtils.max_recover_visit_num);
    }

    private PullPartnerInfo PartnerInfos(Role role)
    {
        PartnerState state = GetPartners(role);
        return new PullPartnerInfo
        {
            VisitNum = state.VisitNum, VisitLastFreshTime = state.VisitFreshTime, CurVisitNpc = state.CurVisitNpc,
            CurVisitEvent = state.CurVisitEvent, Infos = new List<PartnerInfo>(state.Infos.Values),
        };
    }

    private int VisitPartner(Session s, int level)
    {
        PartnerState state = GetPartners(s.Role);
        PartnerGroup group = Config.GetPartnerGroupByCopy(level);
        int visitNum = VisitNum(state);
        if (group == null || group.OpenLevel > s.Role.Player.Level || visitNum <= 0 || state.CurVisitEvent > 0)
        {
            return VisitNone;
        }
        PartnerInfo met = null;
        foreach (int npc in group.NpcList)
        {
            PartnerInfo info;
            if (!state.Infos.TryGetValue(npc, out info))
            {
                info = new PartnerInfo { NpcIdx = npc, MPartnerState = PartnerInfo.PartnerState.UnGot };
            }
            if (info.Score < GameConstUtils.max_partner_score && (met == null || info.Score < met.Score))
            {
                met = info;
            }
        }
        if (met == null)
        {
            return VisitNone;
        }
        state.Infos[met.NpcIdx] = met;
        Partner partner = Config.GetPartnerByCopy(met.NpcIdx);
        if (partner.Events.Length > 0)
        {
            state.CurVisitNpc = met.NpcIdx;
            state.CurVisitEvent = partner.Events[0];
        }
        else
        {
            met.Score = Math.Min(met.Score + GameConstUtils.num_min_score_visit, GameConstUtils.max_partner_score);
        }
        state.VisitNum = visitNum - 1;
        state.VisitFreshTime = Now;
        s.Send(new S2C_PullInfo { Type = PullInfoType.PartnerInfo, Info = PartnerInfos(s.Role) });
        s.Send(new S2C_VisitPartner { NpcIdx = met.NpcIdx });
        return 0;
    }

    private int GetPartnerAward(Session s, int partnerIdx)
    {
        PartnerState state = GetPartners(s.Role);
        PartnerInfo info;
        Partner partner = Config.GetPartnerByCopy(partnerIdx);
        if (partner == null || !state.Infos.TryGetValue(partnerIdx, out info) || info.Score < GameConstUtils.max_partner_score
            || info.MPartnerState != PartnerInfo.PartnerState.UnGot)
        {
            return PartnerAwardUnable;
        }
        info.MPartnerState = PartnerInfo.PartnerState.Got;
        List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { partner.Loot });
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        s.Send(new S2C_GetPartnerAward { PartnerIdx = partnerIdx, GoodsList = drops });
        return 0;
    }

    /// <summary>Finishes the visit's event: 1 the default way, 2 the event's way, paying its wealth.</summary>
    private int FinishVisitTask(Session s, int finishType)
    {
        PartnerState state = GetPartners(s.Role);
        PartnerEvent partnerEvent = Config.GetPartnerEventByCopy(state.CurVisitEvent);
        if (partnerEvent == null)
        {
            return VisitNone;
        }
        GamePlayer p = s.Role.Player;
        int score = GameConstUtils.num_default_score_visit;
        if (finishType == 2)
        {
            if (partnerEvent.Type == PartnerEvent.PartnerEventType.ToMoney)
            {
                GamePlayer.WealthType wealth = (GamePlayer.WealthType)partnerEvent.Misc;
                long have = wealth == GamePlayer.WealthType.Gold ? p.Gold : wealth == GamePlayer.WealthType.Diamond ? (long)p.Diamond : p.Potential;
                if (have < partnerEvent.Num)
                {
                    return wealth == GamePlayer.WealthType.Gold ? ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU
                        : wealth == GamePlayer.WealthType.Diamond ? ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU : ServerStatusCode.GLOBAL_WARN_CODE_QIAN_NENG_BU_ZU;
                }
                if (wealth == GamePlayer.WealthType.Gold)
                {
                    p.Gold -= partnerEvent.Num;
                }
                else if (wealth == GamePlayer.WealthType.Diamond)
                {
                    p.Diamond -= partnerEvent.Num;
                }
                else
                {
                    p.Potential -= partnerEvent.Num;
                }
            }
            score = partnerEvent.Score;
        }
        PartnerInfo info = state.Infos[state.CurVisitNpc];
        info.Score = Math.Min(info.Score + score, GameConstUtils.max_partner_score);
        state.CurVisitNpc = 0;
        state.CurVisitEvent = 0;
        s.Send(new S2C_FinishVisitTask { Score = score, Gold = p.Gold, Diamond = p.Diamond, Potential = p.Potential });
        return 0;
    }
}

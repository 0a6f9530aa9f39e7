/*
 * MessageBridge's requests and replies of the world hub: another player's profile, the idle travel
 * and its events, and the partners. The pulls of the fairy map's players, the finished travel
 * sites, the travel events met, the map events whose reward waits and the partners, the travel
 * started, its snapshot (with the income it paid) and the visit's state are applied to
 * PlayerPrefsBridge (ApplyWorld, ApplyWorldPullInfo, run from ApplyToPrefs).
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    /// <summary>
    /// Applies the world replies to PlayerPrefsBridge by net code. Codes not listed here leave
    /// prefs untouched. The public S2C_ handlers below only read their packet.
    /// </summary>
    private void ApplyWorld(NetCode_S code, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (code)
        {
            case NetCode_S.TravelStart:
                S2C_StartTravel travel = Read<S2C_StartTravel>(ios);
                prefs.TravelAccessor.TravelIdx = travel.TravelId;
                prefs.TravelAccessor.StartTime = travel.StartTime;
                prefs.TravelAccessor.NextEvent = travel.NextEvent;
                prefs.TravelAccessor.NextEventTime = travel.NextEventTime;
                // The event list is replaced by the one the new travel brings.
                prefs.TravelEventList = travel.Events;
                break;
            case NetCode_S.SnapShotTravelBotting:
                S2C_SnapShotTravelBotting botting = Read<S2C_SnapShotTravelBotting>(ios);
                prefs.TravelAccessor.TravelIdx = botting.TravelId;
                prefs.TravelAccessor.StartTime = botting.StartTime;
                // The drops are added before the snapshot event so listeners see the updated
                // goods.
                prefs.AddGoods(botting.Drops);
                prefs.OnSnapShot(PrefsSnapShotEventType.SnapShotTravelBotting);
                break;
            case NetCode_S.FinishTravelEvent:
                S2C_FinishTravelEvent finish = Read<S2C_FinishTravelEvent>(ios);
                // The progress is found by event id. When none matches, no counts change, but the
                // goods are still added and the event still fires.
                TravelEventProgress progress = prefs.TravelEventList.Find(p => p.TravelEventID == finish.EventId);
                TravelEvent travelEvent = TravelEvent.TravelEventFetcher.GetTravelEventByCopy(finish.EventId);
                if (progress != null)
                {
                    // EventIndex counts the small events finished. With an EventList of length 3,
                    // index 3 removes the progress while index 2 keeps it with FinishSmallEventNum
                    // set to 2. When the event is not found, the progress is never removed.
                    progress.FinishSmallEventNum = finish.EventIndex;
                    if (travelEvent != null && finish.EventIndex >= travelEvent.EventList.Length)
                    {
                        // The event is done: it leaves the site, and the finished sites are pulled again.
                        prefs.TravelEventList.Remove(progress);
                        prefs.TravelAccessor.IsInitFinishTravel = false;
                    }
                }
                prefs.AddGoods(finish.GoodsDrops);
                prefs.OnSnapShot(PrefsSnapShotEventType.SnapShotTravelEvent);
                break;
            case NetCode_S.SnapshotVisitInfo:
                prefs.PartnerAccessor.SnapshotVisitInfo(Read<S2C_SnapshotVisitInfo>(ios));
                break;
            case NetCode_S.FinishVisitTask:
                S2C_FinishVisitTask visit = Read<S2C_FinishVisitTask>(ios);
                PartnerAccessor partner = prefs.PartnerAccessor;
                // The NPC being visited is read before CurVisitNpc is cleared below. The score is
                // added and then capped: with a cap of 100, a score of 90 plus 20 gives 100.
                int npc = partner.CurVisitNpc;
                partner.SetNpcScore(npc, System.Math.Min(partner.GetNpcScore(npc) + visit.Score, GameConstUtils.max_partner_score));
                partner.CurVisitNpc = 0;
                partner.CurVisitEvent = 0;
                // The wealth values are taken as absolute totals from the reply and are not added
                // to the old ones.
                prefs.PlayerData.Gold = visit.Gold;
                prefs.PlayerData.Diamond = visit.Diamond;
                prefs.PlayerData.Potential = visit.Potential;
                break;
            case NetCode_S.GetPartnerAward:
                S2C_GetPartnerAward award = Read<S2C_GetPartnerAward>(ios);
                // PartnerInfos is indexed directly by PartnerIdx, so the index must lie within the
                // list.
                prefs.PartnerAccessor.PartnerInfos[award.PartnerIdx].MPartnerState = PartnerInfo.PartnerState.Got;
                prefs.AddGoods(award.GoodsList);
                break;
        }
    }

    private void ApplyWorldPullInfo(PullInfoType type, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (type)
        {
            case PullInfoType.FairyMapPlayer:
                // Each pull below replaces its list whole with the reply's list.
                prefs.FairyMapPlayerList = Read<PullFairyMapPlayer>(ios).Players;
                break;
            case PullInfoType.FinishedTravelMap:
                prefs.TravelAccessor.FinishedTravelList = Read<PullFinishedTravel>(ios).TravelList;
                // Setting the flag to true here closes the round that S2C_FinishTravelEvent opens
                // by setting it to false when an event is done.
                prefs.TravelAccessor.IsInitFinishTravel = true;
                break;
            case PullInfoType.TravelEventHistory:
                prefs.TravelEventHistory = Read<PullTravelEventHistory>(ios).Events;
                break;
            case PullInfoType.MapEvent:
                prefs.CanRewardList = Read<PullMapEvent>(ios).EventList;
                break;
            case PullInfoType.PartnerInfo:
                // PartnerAccessor reads the rest of the body itself, so the stream must be
                // positioned right after the pulled kind. IsInit is set after the read.
                prefs.PartnerAccessor.Read(ios);
                prefs.PartnerAccessor.IsInit = true;
                break;
        }
    }

    public IPacket C2S_PullOtherRoleInfo(int playerUid)
    {
        return new C2S_PullOtherRoleInfo { PlayerUid = playerUid };
    }

    public S2C_PullOtherRoleInfo S2C_PullOtherRoleInfo(BinaryReader ios)
    {
        // Only the profile is returned, and prefs are not changed.
        return Read<S2C_PullOtherRoleInfo>(ios);
    }

    public IPacket C2S_StartTravel(int travelId)
    {
        return new C2S_StartTravel { TravelId = travelId };
    }

    /// <summary>The travel started; it was applied to TravelAccessor before the handler ran.</summary>
    public S2C_StartTravel S2C_StartTravel(BinaryReader ios)
    {
        return Read<S2C_StartTravel>(ios);
    }

    public IPacket C2S_FinishTravelEvent(int eventId)
    {
        return new C2S_FinishTravelEvent { EventId = eventId };
    }

    public S2C_FinishTravelEvent S2C_FinishTravelEvent(BinaryReader ios)
    {
        // The effects on prefs are made in ApplyWorld under FinishTravelEvent. This handler only
        // reads the packet.
        return Read<S2C_FinishTravelEvent>(ios);
    }

    public IPacket C2S_VisitPartner(int level)
    {
        return new C2S_VisitPartner { Level = level };
    }

    public S2C_VisitPartner S2C_VisitPartner(BinaryReader ios)
    {
        return Read<S2C_VisitPartner>(ios);
    }

    public IPacket C2S_FinishVisitTask(byte finishType)
    {
        return new C2S_FinishVisitTask { FinishType = finishType };
    }

    public S2C_FinishVisitTask S2C_FinishVisitTask(BinaryReader ios)
    {
        // The score, wealth and visit state are set in ApplyWorld under FinishVisitTask. This
        // handler only reads the packet.
        return Read<S2C_FinishVisitTask>(ios);
    }

    public S2C_GetVisitTask S2C_GetVisitTask(BinaryReader ios)
    {
        return Read<S2C_GetVisitTask>(ios);
    }

    public IPacket C2S_GetPartnerAward(int partnerIdx)
    {
        return new C2S_GetPartnerAward { PartnerIdx = partnerIdx };
    }

    public S2C_GetPartnerAward S2C_GetPartnerAward(BinaryReader ios)
    {
        // The partner state and goods are set in ApplyWorld under GetPartnerAward.
        return Read<S2C_GetPartnerAward>(ios);
    }
}

/*
 * The player's data of the world hub: the idle travel (its site, start and next event, the sites
 * finished, and the progress of the travel events met), the partners, the players met on the
 * fairy map (pulled as FairyMapPlayer), and the map events whose reward waits to be taken.
 */
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    public TravelAccessor TravelAccessor = new TravelAccessor();
    public PartnerAccessor PartnerAccessor = new PartnerAccessor();
    public List<NetRankBotting.RankItem> FairyMapPlayerList = new List<NetRankBotting.RankItem>();
    /// <summary>The map events whose reward waits to be taken.</summary>
    public List<int> CanRewardList = new List<int>();
    /// <summary>The travel events met and not yet done, with the small events done of each.</summary>
    public List<TravelEventProgress> TravelEventList = new List<TravelEventProgress>();
    /// <summary>The travel events met, done or not (pulled as TravelEventHistory).</summary>
    public List<TravelEventProgress> TravelEventHistory = new List<TravelEventProgress>();

    private void ClearWorld()
    {
        TravelAccessor = new TravelAccessor();
        PartnerAccessor = new PartnerAccessor();
        FairyMapPlayerList = new List<NetRankBotting.RankItem>();
        CanRewardList = new List<int>();
        TravelEventList = new List<TravelEventProgress>();
        TravelEventHistory = new List<TravelEventProgress>();
    }

    public List<int> GetCanRewardList()
    {
        return new List<int>(CanRewardList);
    }

    /// <summary>The site travelled now, 0 when none.</summary>
    public int GetCurTravelSite()
    {
        return TravelAccessor.TravelIdx;
    }

    public long GetTravelTime()
    {
        return TravelAccessor.StartTime;
    }

    /// <summary>The site whose travel has an event waiting to be done, 0 when none.</summary>
    public int GetNewEventTravelId()
    {
        return TravelEventList.Count > 0 ? TravelAccessor.TravelIdx : 0;
    }

    /// <summary>The ids of the travel events met.</summary>
    public List<int> GetTravelEventsCopy()
    {
        List<int> list = new List<int>();
        foreach (TravelEventProgress progress in TravelEventList)
        {
            list.Add(progress.TravelEventID);
        }
        return list;
    }

    /// <summary>The progress of the events met of travel site travelId, done or not.</summary>
    public List<TravelEventProgress> GetTravelEventProgressCopy(int travelId)
    {
        Travel travel = Travel.TravelFetcher.GetTravelByCopy(travelId);
        List<TravelEventProgress> list = new List<TravelEventProgress>();
        foreach (TravelEventProgress progress in TravelEventHistory)
        {
            if (travel != null && travel.EventList.Contains(progress.TravelEventID))
            {
                list.Add(new TravelEventProgress(progress));
            }
        }
        return list;
    }

    /// <summary>How many small events of the travel event are done.</summary>
    public int GetTravelEventProgress(int eventId)
    {
        TravelEventProgress progress = TravelEventList.Find(p => p.TravelEventID == eventId);
        return progress == null ? 0 : progress.FinishSmallEventNum;
    }

    /// <summary>The travel event's next small event to do (its last once all are done).</summary>
    public TravelSmallEvent GetTravelSmallEvent(int eventId)
    {
        TravelEvent travelEvent = TravelEvent.TravelEventFetcher.GetTravelEventByCopy(eventId);
        if (travelEvent == null || travelEvent.EventList.Length == 0)
        {
            return null;
        }
        int index = System.Math.Min(GetTravelEventProgress(eventId), travelEvent.EventList.Length - 1);
        return TravelSmallEvent.TravelSmallEventFetcher.GetTravelSmallEventByCopy(travelEvent.EventList[index]);
    }
}

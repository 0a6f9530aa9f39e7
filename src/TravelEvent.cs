/*
 * One event that can happen at a travel site: its title, story and the small events
 * (TravelSmallEvent ids) done one after another. GetTravelEvents lists a site's current events for
 * the player, each with its State.
 */
using System.Collections.Generic;
using System.IO;

public class TravelEvent : DescObject
{
    public enum EventState
    {
        Untrigger,      // 未触发
        WaitTrigger,    // 等待触发(倒计时中)
        Doing,          // 已触发, 可进行
    }

    private static ITravelEventFetcher mFetcher;
    private string mTitle = string.Empty;
    private string mDesc = string.Empty;
    private int[] mEventList = new int[0];
    private EventState mState;

    public TravelEvent()
    {
    }

    public TravelEvent(TravelEvent origin)
        : base(origin)
    {
        mTitle = origin.mTitle;
        mDesc = origin.mDesc;
        mEventList = origin.mEventList;
        mState = origin.mState;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ITravelEventFetcher TravelEventFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: title, story, then the small events (one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mTitle = NetUtils.ReadUTF(ios);
        mDesc = NetUtils.ReadUTF(ios);
        int size = ios.ReadByte();
        mEventList = new int[size];
        for (int i = 0; i < size; i++)
        {
            mEventList[i] = ios.ReadInt32();
        }
    }

    /// <summary>
    /// The events of travel site travelIdx the player has now: those in doingEvents (the player's
    /// triggered events) as Doing, then nextEvent, the one whose countdown runs, as WaitTrigger
    /// unless it is already among them. Events of other sites are left out; null when the site has
    /// no row.
    /// </summary>
    public static List<TravelEvent> GetTravelEvents(int travelIdx, List<int> doingEvents, int nextEvent)
    {
        Travel travel = Travel.TravelFetcher == null ? null : Travel.TravelFetcher.GetTravelByCopy(travelIdx);
        if (travel == null || mFetcher == null)
        {
            return null;
        }
        List<TravelEvent> result = new List<TravelEvent>();
        for (int i = 0; doingEvents != null && i < doingEvents.Count; i++)
        {
            if (!travel.EventList.Contains(doingEvents[i]))
            {
                continue;
            }
            TravelEvent travelEvent = mFetcher.GetTravelEventByCopy(doingEvents[i]);
            if (travelEvent != null)
            {
                travelEvent.mState = EventState.Doing;
                result.Add(travelEvent);
            }
        }
        if (nextEvent > 0 && travel.EventList.Contains(nextEvent) && (doingEvents == null || !doingEvents.Contains(nextEvent)))
        {
            TravelEvent travelEvent = mFetcher.GetTravelEventByCopy(nextEvent);
            if (travelEvent != null)
            {
                travelEvent.mState = EventState.WaitTrigger;
                result.Add(travelEvent);
            }
        }
        return result;
    }

    public string Title { get { return mTitle; } }
    public string Desc { get { return mDesc; } }
    public int[] EventList { get { return mEventList; } }
    public EventState State { get { return mState; } }
}

/*
 * Describes one resource map event, read from binary data as its base fields, a one-byte event
 * type and a description string. A static fetcher, accepted only once, serves GetName and GetDesc,
 * which return an empty string for a non-positive id or a missing event.
 */
using System;
using System.IO;

public class ResourceMapEvent:DescObject {
    public enum EventType : byte {
        None    = 0,
        UpIncome= 1,
        UpMove  = 2,
        Max
    }

    /// <summary>
    /// Shared by all events; assignments after the first non-null value are dropped.
    /// </summary>
    private static IResourceMapEventFetcher mFetcher = null;
    private EventType mType = EventType.None;
    private string mDesc = string.Empty;

    public ResourceMapEvent()
    {
    }

    public ResourceMapEvent(ResourceMapEvent origin)
        : base(origin)
    {
        this.mType = origin.mType;
        this.mDesc = origin.mDesc;
    }

    public static IResourceMapEventFetcher ResourceMapEventFetcher {
        get {
            return mFetcher;
        }
        set {
            if (mFetcher == null) {
                mFetcher = value;
            }
        }
    }

    public ResourceMapEvent Clone() {
        return MemberwiseClone() as ResourceMapEvent;
    }

    public override void Serialize(BinaryReader ios) {
        base.Serialize(ios);
        // The byte is cast unchecked, so any value from 0 to 255 is stored, including Max and
        // unnamed values.
        mType = (EventType)ios.ReadByte();
        mDesc = NetUtils.ReadUTF(ios);
    }

    public static string GetName(int eventId)
    {
        // Ids of zero or below return empty without calling the fetcher, so they work even when
        // none is set.
        if (eventId > 0)
        {
            var obj = ResourceMapEventFetcher.GetResourceMapEventByCopy(eventId);
            if (obj != null)
            {
                return obj.Name;
            }
        }
        return string.Empty;
    }

    public static string GetDesc(int eventId)
    {
        if (eventId > 0)
        {
            var obj = ResourceMapEventFetcher.GetResourceMapEventByCopy(eventId);
            if (obj != null)
            {
                return obj.Desc;
            }
        }
        return string.Empty;
    }	

    public EventType Type {
        get {
            return mType;
        }
    }

    public string Desc
    {
        get
        {
            return mDesc;
        }
    }
}

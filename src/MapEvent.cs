/*
 * One event placed on a map (a story or battle point); the row names the map it is on. The static
 * helper finds the maps that hold a list of events.
 */
using System.Collections.Generic;
using System.IO;

public class MapEvent : DescObject
{
    private static IMapEventFetcher mFetcher;
    private int mMap;   // 所在地图

    public MapEvent()
    {
    }

    public MapEvent(MapEvent origin)
        : base(origin)
    {
        mMap = origin.mMap;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IMapEventFetcher MapEventFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the map int32.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mMap = ios.ReadInt32();
    }

    /// <summary>The map the event is on.</summary>
    public int Map { get { return mMap; } }

    /// <summary>
    /// The maps (id to kind) that hold the events in eventIds, kept only when the map is of kind
    /// type0 or type1; events or maps with no row are skipped.
    /// </summary>
    public static Dictionary<int, MapData.MapType> GetMapsByEvents(List<int> eventIds, MapData.MapType type0, MapData.MapType type1)
    {
        Dictionary<int, MapData.MapType> dic = new Dictionary<int, MapData.MapType>();
        if (eventIds == null || mFetcher == null || MapData.MapDataFetcher == null)
        {
            return dic;
        }
        for (int i = 0; i < eventIds.Count; i++)
        {
            MapEvent mapEvent = mFetcher.GetMapEventByNoCopy(eventIds[i]);
            if (mapEvent == null)
            {
                continue;
            }
            MapData map = MapData.MapDataFetcher.GetMapDataByCopy(mapEvent.mMap);
            if (map != null && (map.Type == type0 || map.Type == type1))
            {
                dic[map.Idx] = map.Type;
            }
        }
        return dic;
    }
}

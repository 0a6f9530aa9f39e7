/*
 * One map: its kind, the hero level it opens at, a kind-specific value (the sect of a sect's
 * resource map, the monster group of a contest map), its sort order, the map or story tree it runs
 * (MapId), the path of nodes walked on it with the reward of each step, and the name and picture of
 * each terrain (node or building).
 */
using System.IO;

public class MapData : DescObject
{
    public enum MapType
    {
        None,
        SingleMap,          // 剧情副本
        FairyMainMap,       // 仙界秘境
        FairySingleMap,     // 仙界秘境副本
        NewerMap,           // 新手地图
        ResMap,             // 圣地
        FestivitySearchMap, // 节日寻宝
        SectMap,            // 宗门地图
    }

    private static IMapDataFetcher mFetcher;
    private MapType mType;
    private int mOpenLevel;
    private int mTypeValue;
    private int mOrder;
    private int mMapId;
    private string mDesc = string.Empty;
    private int[] mWalkList = new int[0];
    private int[] mReward = new int[0];
    private string[] mTerrainName = new string[0];
    private string[] mTerrainType = new string[0];

    public MapData()
    {
    }

    public MapData(MapData origin)
        : base(origin)
    {
        mType = origin.mType;
        mOpenLevel = origin.mOpenLevel;
        mTypeValue = origin.mTypeValue;
        mOrder = origin.mOrder;
        mMapId = origin.mMapId;
        mDesc = origin.mDesc;
        mWalkList = origin.mWalkList;
        mReward = origin.mReward;
        mTerrainName = origin.mTerrainName;
        mTerrainType = origin.mTerrainType;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IMapDataFetcher MapDataFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: kind byte, open level 16-bit, type value, order and map id int32,
    /// description, then the walk list and rewards (each one-byte count, int32) and the terrain
    /// names and pictures (each one-byte count, strings).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (MapType)ios.ReadByte();
        mOpenLevel = ios.ReadInt16();
        mTypeValue = ios.ReadInt32();
        mOrder = ios.ReadInt32();
        mMapId = ios.ReadInt32();
        mDesc = NetUtils.ReadUTF(ios);
        mWalkList = ReadInts(ios);
        mReward = ReadInts(ios);
        mTerrainName = ReadStrings(ios);
        mTerrainType = ReadStrings(ios);
    }

    private static int[] ReadInts(BinaryReader ios)
    {
        int size = ios.ReadByte();
        int[] result = new int[size];
        for (int i = 0; i < size; i++)
        {
            result[i] = ios.ReadInt32();
        }
        return result;
    }

    private static string[] ReadStrings(BinaryReader ios)
    {
        int size = ios.ReadByte();
        string[] result = new string[size];
        for (int i = 0; i < size; i++)
        {
            result[i] = NetUtils.ReadUTF(ios);
        }
        return result;
    }

    /// <summary>
    /// The name of terrain index; empty when there is none.
    /// </summary>
    public string GetTerrainName(int index)
    {
        return index >= 0 && index < mTerrainName.Length ? mTerrainName[index] : string.Empty;
    }

    public MapType Type { get { return mType; } }
    public int OpenLevel { get { return mOpenLevel; } }
    public int TypeValue { get { return mTypeValue; } }
    public int Order { get { return mOrder; } }
    public int MapId { get { return mMapId; } }
    public string Desc { get { return mDesc; } }
    public int[] WalkList { get { return mWalkList; } }
    public int[] Reward { get { return mReward; } }
    public string[] TerrainName { get { return mTerrainName; } }
    public string[] TerrainType { get { return mTerrainType; } }
}

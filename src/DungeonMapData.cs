/*
 * The map a map window walks (a sacred land, a contest map): its MapData row's kind and name, the
 * node it is entered at (the first node of its walk list) and where each node lies on the grid.
 * The nodes are the map's terrains, laid out in their order in rows of NodesPerRow.
 */
public class DungeonMapData
{
    public const int NodesPerRow = 4;

    private MapData mMap;

    public DungeonMapData(int mapIdx)
    {
        mMap = MapData.MapDataFetcher.GetMapDataByCopy(mapIdx) ?? new MapData();
    }

    public MapData.MapType Type { get { return mMap.Type; } }

    public string Name { get { return mMap.Name; } }

    /// <summary>The node the map is entered at: the first of its walk list, or the first node.</summary>
    public int Entry { get { return mMap.WalkList.Length > 0 ? mMap.WalkList[0] : 0; } }

    /// <summary>How many nodes the map has (one a terrain).</summary>
    public int NodeCount { get { return mMap.TerrainName.Length; } }

    public string GetNodeName(int index)
    {
        return mMap.GetTerrainName(index);
    }

    public XyCoordRef GetNodeXyByIndex(int index)
    {
        if (index < 0)
        {
            index = 0;
        }
        return new XyCoordRef(index % NodesPerRow, index / NodesPerRow);
    }
}

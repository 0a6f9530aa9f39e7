/*
 * PlayerPrefsBridge's part of the sacred lands: whether a sacred land or a contest map is open, and
 * the data of the map walked (made anew on each entry).
 */
public partial class PlayerPrefsBridge
{
    public bool IsInResourcesMap;
    public bool IsInPVPResourcesMap;
    public DungeonMapAccessor DungeonMapData = new DungeonMapAccessor();

    public DungeonMapAccessor GetDungeonMapCopy()
    {
        return DungeonMapData;
    }
}

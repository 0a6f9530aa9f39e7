/*
 * The player's data of the dungeon map walked: the kinds of what a map saves (NetMapSaveItem, the
 * map save entries the server sends). No map sends its saves yet, so no kind is named.
 */
public class DungeonMapAccessor
{
    public enum MapSaveType
    {
    }
}

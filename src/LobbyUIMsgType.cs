/// <summary>
/// Kinds of lobby message: none, system, loot or dungeon map, stored as int values.
/// </summary>
public enum LobbyUIMsgType : int
{
    None = 0,

    System = 1,

    Loot = 2,

    DungenonMap = 3
}

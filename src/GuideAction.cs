/// <summary>
/// Actions a guide step can trigger: close the guide, or set a dungeon map message.
/// </summary>
public enum GuideAction
{
    GuideClose = 0,

    DungeonMapSetMsg = 1,  
}

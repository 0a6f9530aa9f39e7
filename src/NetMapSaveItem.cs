/// <summary>
/// Plain holder for one map save entry, with its save type, id and value set together by the
/// three-argument constructor.
/// </summary>
public class NetMapSaveItem : DescObject
{
    public DungeonMapAccessor.MapSaveType SaveType;

    public int SaveId;

    public int SaveValue;

    public NetMapSaveItem()
    {
    }

    public NetMapSaveItem(DungeonMapAccessor.MapSaveType saveType, int saveId, int saveValue)
    {
        this.SaveType = saveType;
        this.SaveId = saveId;
        this.SaveValue = saveValue;
    }

    public NetMapSaveItem(NetMapSaveItem origin)
    {
        this.SaveType = origin.SaveType;
        this.SaveId = origin.SaveId;
        this.SaveValue = origin.SaveValue;
    }
}

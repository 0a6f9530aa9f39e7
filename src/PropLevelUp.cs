/*
 * One level of a crafting tool (器具: forge furnace, pill furnace, mining hoe, herb hoe, talisman
 * brush), keyed by level and tool together: the name shown for the level, the jade (Gold, as its
 * callers name it) the upgrade to it costs and the hero level it needs. The player's current tools
 * are copies of these rows.
 */
using System.IO;

public class PropLevelUp : DescObject
{
    /// <summary>
    /// In the order of AuxSkillLevel.SkillType, so one casts to the other.
    /// </summary>
    public enum PropLevelType
    {
        Forge,  // 器炉
        Drug,   // 丹炉
        Mine,   // 矿锄
        Herb,   // 药锄
        Rune,   // 符笔
    }

    private static IPropLevelUpFetcher mFetcher;
    private PropLevelType mType;
    private int mLevel;
    private int mGold;      // 升级花费的仙玉
    private int mState;     // 所需人物等级

    public PropLevelUp()
    {
    }

    public PropLevelUp(PropLevelUp origin)
        : base(origin)
    {
        mType = origin.mType;
        mLevel = origin.mLevel;
        mGold = origin.mGold;
        mState = origin.mState;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored. Spelled in lower case as its callers do.
    /// </summary>
    public static IPropLevelUpFetcher propLevelUpFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: tool byte, level 16-bit, cost int32, hero level 16-bit.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (PropLevelType)ios.ReadByte();
        mLevel = ios.ReadInt16();
        mGold = ios.ReadInt32();
        mState = ios.ReadInt16();
    }

    public PropLevelType Type { get { return mType; } }
    public int Level { get { return mLevel; } }
    public int Gold { get { return mGold; } }
    public int State { get { return mState; } }
}

/*
 * One level an ally can grow to (keyed by Level): the hero template whose attributes the ally has at
 * that level, how long the level-up takes (ms) and what it costs, as a list of goods paired by
 * position (kind, id, amount).
 */
using System.IO;

public class ChildLevelUp : DescObject
{
    private static IChildLevelUpFetcher mFetcher;
    private int mLevel;
    private int mHeroID;
    private int mTime;      // 升级耗时(毫秒)
    private Loot.LootType[] mCostType = new Loot.LootType[0];
    private int[] mCostID = new int[0];
    private int[] mCostNum = new int[0];

    public ChildLevelUp()
    {
    }

    public ChildLevelUp(ChildLevelUp origin)
        : base(origin)
    {
        mLevel = origin.mLevel;
        mHeroID = origin.mHeroID;
        mTime = origin.mTime;
        mCostType = origin.mCostType;
        mCostID = origin.mCostID;
        mCostNum = origin.mCostNum;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IChildLevelUpFetcher ChildLevelUpFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: level 16-bit, hero and time int32, then the cost kinds (one-byte
    /// count, bytes), ids and amounts (each one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mLevel = ios.ReadInt16();
        mHeroID = ios.ReadInt32();
        mTime = ios.ReadInt32();
        int size = ios.ReadByte();
        mCostType = new Loot.LootType[size];
        for (int i = 0; i < size; i++)
        {
            mCostType[i] = (Loot.LootType)ios.ReadByte();
        }
        size = ios.ReadByte();
        mCostID = new int[size];
        for (int i = 0; i < size; i++)
        {
            mCostID[i] = ios.ReadInt32();
        }
        size = ios.ReadByte();
        mCostNum = new int[size];
        for (int i = 0; i < size; i++)
        {
            mCostNum[i] = ios.ReadInt32();
        }
    }

    public int Level { get { return mLevel; } }
    public int HeroID { get { return mHeroID; } }
    public int Time { get { return mTime; } }
    public Loot.LootType[] CostType { get { return mCostType; } }
    public int[] CostID { get { return mCostID; } }
    public int[] CostNum { get { return mCostNum; } }
}

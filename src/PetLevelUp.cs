/*
 * What it costs to raise a companion from one level to the next; Idx is the level (stage level
 * plus current level). Scinece (so spelled by its callers) is the material item, Number how many.
 */
using System.IO;

public class PetLevelUp : DescObject
{
    private static IPetLevelUpFetcher mFetcher;
    private int mScinece;   // 材料道具
    private int mNumber;
    private int mCostGold;

    public PetLevelUp()
    {
    }

    public PetLevelUp(PetLevelUp origin)
        : base(origin)
    {
        mScinece = origin.mScinece;
        mNumber = origin.mNumber;
        mCostGold = origin.mCostGold;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored. Spelled in lower case as its callers do.
    /// </summary>
    public static IPetLevelUpFetcher petLevelUpFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: material item, count and gold, each int32.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mScinece = ios.ReadInt32();
        mNumber = ios.ReadInt32();
        mCostGold = ios.ReadInt32();
    }

    public int Scinece { get { return mScinece; } }
    public int Number { get { return mNumber; } }
    public int CostGold { get { return mCostGold; } }
}

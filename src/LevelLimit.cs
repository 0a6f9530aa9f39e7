/*
 * One level cap (境界封印) of the server: the hero level it holds everyone at, the level a player
 * must reach to join the unsealing, how much each joining player cuts from the remaining time and
 * the shortest the remaining time can get (both ms).
 */
using System.IO;

public class LevelLimit : DescObject
{
    private static ILevelLimitFetcher mFetcher;
    private int mLevel;     // 上限等级
    private int mOpenLevel; // 参与解禁的等级
    private int mDescTime;  // 每人减少的时间(毫秒)
    private int mMinTime;   // 最少剩余时间(毫秒)

    public LevelLimit()
    {
    }

    public LevelLimit(LevelLimit origin)
        : base(origin)
    {
        mLevel = origin.mLevel;
        mOpenLevel = origin.mOpenLevel;
        mDescTime = origin.mDescTime;
        mMinTime = origin.mMinTime;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ILevelLimitFetcher LevelLimitFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the two levels 16-bit, the two times int32.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mLevel = ios.ReadInt16();
        mOpenLevel = ios.ReadInt16();
        mDescTime = ios.ReadInt32();
        mMinTime = ios.ReadInt32();
    }

    public int Level { get { return mLevel; } }
    public int OpenLevel { get { return mOpenLevel; } }
    public int DescTime { get { return mDescTime; } }
    public int MinTime { get { return mMinTime; } }
}

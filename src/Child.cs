/*
 * One ally (盟友) the player can raise: how many development rounds it takes, and the companions
 * (Partner ids) whose friendship must all be full before it can be taken in.
 */
using System.IO;

public class Child : DescObject
{
    public enum DevelopState
    {
        UnDevelop,  // 未培养
        Develop,    // 培养中
        Lock,       // 未解锁
    }

    private static IChildFetcher mFetcher;
    private int mStepCount;                 // 培养轮数
    private int[] mCondition = new int[0];  // 需结交的仙友

    public Child()
    {
    }

    public Child(Child origin)
        : base(origin)
    {
        mStepCount = origin.mStepCount;
        mCondition = origin.mCondition;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IChildFetcher ChildFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the round count byte, then the companions (one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mStepCount = ios.ReadByte();
        int size = ios.ReadByte();
        mCondition = new int[size];
        for (int i = 0; i < size; i++)
        {
            mCondition[i] = ios.ReadInt32();
        }
    }

    public int StepCount { get { return mStepCount; } }
    public int[] Condition { get { return mCondition; } }
}

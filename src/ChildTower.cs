/*
 * One wave of the allies' tower expedition (keyed by the wave index in Idx): the loot its clearing
 * gives.
 */
using System.IO;

public class ChildTower : DescObject
{
    private static IChildTowerFetcher mFetcher;
    private int mReward;

    public ChildTower()
    {
    }

    public ChildTower(ChildTower origin)
        : base(origin)
    {
        mReward = origin.mReward;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IChildTowerFetcher ChildTowerFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the reward loot int32.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mReward = ios.ReadInt32();
    }

    public int Reward { get { return mReward; } }
}

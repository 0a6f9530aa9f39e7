/*
 * One floor of the tower (通天塔): the special reward loot it gives on first clearing, 0 for a floor
 * without one.
 */
using System.IO;

public class Tower : DescObject
{
    private static ITowerFetcher mFetcher;
    private int mSpeReward;

    public Tower()
    {
    }

    public Tower(Tower origin)
        : base(origin)
    {
        mSpeReward = origin.mSpeReward;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ITowerFetcher TowerFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the special reward loot int32.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mSpeReward = ios.ReadInt32();
    }

    public int SpeReward { get { return mSpeReward; } }
}

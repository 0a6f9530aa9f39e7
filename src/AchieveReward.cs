/*
 * One achievement reward; the row is its id and name.
 */
using System.IO;

public class AchieveReward : DescObject
{
    private static IAchieveRewardFetcher mFetcher;

    public AchieveReward()
    {
    }

    public AchieveReward(AchieveReward origin)
        : base(origin)
    {
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IAchieveRewardFetcher AchieveRewardFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
    }
}

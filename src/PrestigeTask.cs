/*
 * One prestige task (历练任务) a faction can offer; the row is its id and name.
 */
using System.IO;

public class PrestigeTask : DescObject
{
    private static IPrestigeTaskFetcher mFetcher;

    public PrestigeTask()
    {
    }

    public PrestigeTask(PrestigeTask origin)
        : base(origin)
    {
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IPrestigeTaskFetcher PrestigeTaskFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
    }
}

/*
 * One nature (性格) an ally can have; the row is only its name.
 */
using System.IO;

public class ChildNature : DescObject
{
    private static IChildNatureFetcher mFetcher;

    public ChildNature()
    {
    }

    public ChildNature(ChildNature origin)
        : base(origin)
    {
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IChildNatureFetcher ChildNatureFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
    }
}

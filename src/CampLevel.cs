/*
 * One camp level; the row is its id and name.
 */
using System.IO;

public class CampLevel : DescObject
{
    private static ICampLevelFetcher mFetcher;

    public CampLevel()
    {
    }

    public CampLevel(CampLevel origin)
        : base(origin)
    {
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ICampLevelFetcher CampLevelFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
    }
}

/*
 * One camp (阵营), keyed by its CampType; the row is its type and name.
 */
using System.IO;

public class Camp : DescObject
{
    public enum CampType
    {
        None,
    }

    private static ICampFetcher mFetcher;
    private CampType mType;

    public Camp()
    {
    }

    public Camp(Camp origin)
        : base(origin)
    {
        mType = origin.mType;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ICampFetcher CampFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the type byte.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (CampType)ios.ReadByte();
    }

    public CampType Type { get { return mType; } }
}

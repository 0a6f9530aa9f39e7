/*
 * One game constant: Name is its key (the GameConstUtils member it fills, such as "max_level") and
 * Value its text, a number ("30"), a list ("3,5,8") or a flag ("1"/"0"). GameConstUtils.Init reads
 * every key it knows through the fetcher and parses the text into the member's type.
 */
using System.IO;

public class GameConst : DescObject
{
    private static IGameConstFetcher mFetcher;
    private string mValue = string.Empty;

    public GameConst()
    {
    }

    public GameConst(GameConst origin)
        : base(origin)
    {
        mValue = origin.mValue;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IGameConstFetcher GameConstFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mValue = NetUtils.ReadUTF(ios);
    }

    public string Value
    {
        get { return mValue; }
    }
}

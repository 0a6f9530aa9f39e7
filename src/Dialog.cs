/*
 * One piece of story or scenery text shown by the map windows (for example the description of a
 * sect building).
 */
using System.IO;

public class Dialog : DescObject
{
    private static IDialogFetcher mFetcher;
    private string mDesc = string.Empty;

    public Dialog()
    {
    }

    public Dialog(Dialog origin)
        : base(origin)
    {
        mDesc = origin.mDesc;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IDialogFetcher DialogFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the text.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mDesc = NetUtils.ReadUTF(ios);
    }

    public string Desc { get { return mDesc; } }
}

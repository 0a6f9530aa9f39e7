/*
 * The text shown for a server or client status code. Idx is the code (see ServerStatusCode:
 * 9, kind, module, case) and Name is the message; the row holds nothing else.
 */
using System.IO;

public class ErrorStatus : DescObject
{
    private static IErrorStatusFetcher mFetcher;

    public ErrorStatus()
    {
    }

    public ErrorStatus(ErrorStatus origin)
        : base(origin)
    {
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IErrorStatusFetcher ErrorStatusFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
    }
}

/*
 * One line of battle narration: the kind of log line it narrates, a sub-kind (DescType, set by the
 * battle code, such as the outcome of the action) and the text, which may hold {0}-style slots for
 * the battle code to fill.
 */
using System.IO;

public class PVEDialogue : DescObject
{
    private static IPVEDialogueFetcher mFetcher;
    private PVELoggerType mType;
    private int mDescType;
    private string mDesc = string.Empty;

    public PVEDialogue()
    {
    }

    public PVEDialogue(PVEDialogue origin)
        : base(origin)
    {
        mType = origin.mType;
        mDescType = origin.mDescType;
        mDesc = origin.mDesc;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IPVEDialogueFetcher PVEDialogueFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: kind byte, sub-kind int32, text.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (PVELoggerType)ios.ReadByte();
        mDescType = ios.ReadInt32();
        mDesc = NetUtils.ReadUTF(ios);
    }

    public PVELoggerType Type { get { return mType; } }
    public int DescType { get { return mDescType; } }
    public string Desc { get { return mDesc; } }
}

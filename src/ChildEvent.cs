/*
 * One event of an ally's development: its story text and the results (ChildResult ids) offered as
 * the player's choices.
 */
using System.IO;

public class ChildEvent : DescObject
{
    private static IChildEventFetcher mFetcher;
    private string mDesc = string.Empty;
    private int[] mResult = new int[0];

    public ChildEvent()
    {
    }

    public ChildEvent(ChildEvent origin)
        : base(origin)
    {
        mDesc = origin.mDesc;
        mResult = origin.mResult;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IChildEventFetcher ChildEventFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the story text, then the results (one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mDesc = NetUtils.ReadUTF(ios);
        int size = ios.ReadByte();
        mResult = new int[size];
        for (int i = 0; i < size; i++)
        {
            mResult[i] = ios.ReadInt32();
        }
    }

    public string Desc { get { return mDesc; } }
    public int[] Result { get { return mResult; } }
}

/*
 * The bonus one state of a spell book gives when cultivated (修行效果), keyed by the id of that
 * state's spell: attribute types and values paired by position.
 */
using System.IO;

public class BookSpell : DescObject
{
    private static IBookSpellFetcher mFetcher;
    private PromType[] mBaseAttType = new PromType[0];
    private int[] mBaseAttVal = new int[0];

    public BookSpell()
    {
    }

    public BookSpell(BookSpell origin)
        : base(origin)
    {
        mBaseAttType = origin.mBaseAttType;
        mBaseAttVal = origin.mBaseAttVal;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IBookSpellFetcher BookSpellFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the attribute types (one-byte count, bytes) and values (one-byte
    /// count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        int size = ios.ReadByte();
        mBaseAttType = new PromType[size];
        for (int i = 0; i < size; i++)
        {
            mBaseAttType[i] = (PromType)ios.ReadByte();
        }
        size = ios.ReadByte();
        mBaseAttVal = new int[size];
        for (int i = 0; i < size; i++)
        {
            mBaseAttVal[i] = ios.ReadInt32();
        }
    }

    public PromType[] BaseAttType { get { return mBaseAttType; } }
    public int[] BaseAttVal { get { return mBaseAttVal; } }
}

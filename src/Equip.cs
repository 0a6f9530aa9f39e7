/*
 * One piece of equipment (法宝): its quality, its main attribute with a value for each quality
 * (index = quality), and the extra attributes it unlocks, one more per quality step (types and
 * values paired by position).
 */
using System.IO;

public class Equip : DescObject
{
    /// <summary>
    /// The wear slots, in slot order; None is the treasure slot.
    /// </summary>
    public enum PosType
    {
        Atk,
        Def1,
        Def2,
        Passive1,
        Passive2,
        Passive3,
        None,
    }

    private static IEquipFetcher mFetcher;
    private int mQuality;       // 品质 0..
    private PromType mMainPromType;
    private int[] mPromValue = new int[0];  // 主属性, 按品质
    private PromType[] mSubType = new PromType[0];
    private int[] mSubValue = new int[0];

    public Equip()
    {
    }

    public Equip(Equip origin)
        : base(origin)
    {
        mQuality = origin.mQuality;
        mMainPromType = origin.mMainPromType;
        mPromValue = origin.mPromValue;
        mSubType = origin.mSubType;
        mSubValue = origin.mSubValue;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IEquipFetcher EquipFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: quality byte, main attribute byte, its values (one-byte count,
    /// int32), the extra attribute types (one-byte count, bytes) and values (one-byte count,
    /// int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mQuality = ios.ReadByte();
        mMainPromType = (PromType)ios.ReadByte();
        int size = ios.ReadByte();
        mPromValue = new int[size];
        for (int i = 0; i < size; i++)
        {
            mPromValue[i] = ios.ReadInt32();
        }
        size = ios.ReadByte();
        mSubType = new PromType[size];
        for (int i = 0; i < size; i++)
        {
            mSubType[i] = (PromType)ios.ReadByte();
        }
        size = ios.ReadByte();
        mSubValue = new int[size];
        for (int i = 0; i < size; i++)
        {
            mSubValue[i] = ios.ReadInt32();
        }
    }

    public int Quality { get { return mQuality; } }
    public PromType MainPromType { get { return mMainPromType; } }
    public int[] PromValue { get { return mPromValue; } }
    public PromType[] SubType { get { return mSubType; } }
    public int[] SubValue { get { return mSubValue; } }
}

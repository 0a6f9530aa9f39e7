/*
 * Spirit-body equipment record. Serialize reads the class type, skill id, two descriptions and the
 * attribute type and value lists from a binary reader. The first fetcher given to SoulBodyFetcher
 * is kept for lookups. A copy shares the attribute arrays with its source.
 */
using System.IO;

//官府鬼族身体装备
public class SoulBody : DescObject
{
    private static ISoulBodyFetcher mFetcher;
    public enum ClassType
    {
        None,
        [EnumDesc("五行灵体")]
        WuXin,  //五行灵体,加法术
        [EnumDesc("元素灵体")]
        YuanSu, //元素灵体,物法强度
        [EnumDesc("五维灵体")]
        WuWei,  //五维灵体,物攻/防
        [EnumDesc("特殊灵体")]
        Other
    }
    private ClassType mClassType;
    /// <summary>
    /// Paired by index with mPromValue.
    /// </summary>
    private PromType[] mPromType;
    private int[] mPromValue;
    private string mMaxDesc;
    private string mDesc; //描述
    public int mSkill; //灵体法术

    public SoulBody() { }
    public SoulBody(SoulBody origin)
        : base(origin)
    {
        this.mClassType = origin.mClassType;
        mMaxDesc =origin.mMaxDesc;
        this.mPromType = origin.mPromType;
        this.mPromValue = origin.mPromValue;
        this.mDesc = origin.mDesc;
        this.mSkill = origin.mSkill;

    }
    /// <summary>
    /// Only the first non-null fetcher is stored, and later sets are ignored.
    /// </summary>
    public static ISoulBodyFetcher SoulBodyFetcher
    {
        set 
        {
            if (mFetcher == null)
            {
                mFetcher = value;        
            }
        }
        get
        {
            return mFetcher;
        }
    }

    public SoulBody Clone()
    {
        return (SoulBody)MemberwiseClone();
    }

    /// <summary>
    /// The field order must match the stream: a class byte, a 32-bit skill id, the description, the
    /// max description, then each list with its own one-byte count.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mClassType = (ClassType)ios.ReadByte();
        mSkill = ios.ReadInt32();
        mDesc = NetUtils.ReadUTF(ios);
        mMaxDesc = NetUtils.ReadUTF(ios);

        int size = ios.ReadByte();
        mPromType = new PromType[size];
        for (int i = 0; i < size; i++)
        {
            mPromType[i] = (PromType)ios.ReadByte();
        }
        
        size = ios.ReadByte();
        mPromValue = new int[size];
        for (int i = 0; i < size; i++)
        {
            mPromValue[i] = ios.ReadInt32();
        }
    }

    public ClassType MClassType { get { return mClassType; } }

    public PromType[] PromType { get { return mPromType; } }
    public int[] PromValue { get { return mPromValue; } }

    public string Desc { get { return mDesc; } }
    public string MaxDesc{get { return mMaxDesc; }}
}

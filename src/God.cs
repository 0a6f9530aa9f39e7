/*
 * Holds one deity rank record, filled from a binary stream by Serialize. Copies can be made with
 * the copy constructor, and rank names are looked up through a shared static fetcher.
 */
using UnityEngine;

public class God:DescObject
{
    public enum GodType:int
    {
        None = 0,
        Normal = 1,
        Special = 2,
        Max = 3,
    };
    /// <summary>
    /// Shared by all instances and meant to be assigned once; the setter ignores any later value.
    /// </summary>
    private static IGodFetcher mFetcher;
    private GodType mType; // 神职类型
    private int mLevel; //神职等级
    private int mTotalNum; // 该神职总数量
    private int[] mNpcID;
    private string mLevelName = string.Empty; // 等级名
    private string mDesc = string.Empty; // 描述
    private PromType[] mPromType = new PromType[0];// 属性类型
    private int[] mPromValue = new int[0]; // 属性
    private int mNormalGod;

    public God()
        : base() { }
    /// <summary>
    /// Arrays are copied by reference, so the copy and the origin share the same id and stat
    /// arrays.
    /// </summary>
    public God(God origin)
        : base(origin)
    {
        mType = origin.mType;
        mLevel = origin.mLevel;
        mLevelName = origin.mLevelName;
        mDesc = origin.mDesc;
        mPromType = origin.mPromType;
        mPromValue = origin.mPromValue;
        mTotalNum = origin.mTotalNum;
        mNpcID = origin.mNpcID;
        mNormalGod = origin.mNormalGod;
    }


    public static IGodFetcher GodFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null)mFetcher = value; }
    }

    /// <summary>
    /// Indexes of zero or below return the fallback text without touching the fetcher; positive
    /// indexes need GodFetcher to have been set first.
    /// </summary>
    public static string GetGodhoodName(int idx)
    {
        God god = null;
        if (idx > 0)
        {
            god = GodFetcher.GetGodByCopy(idx);
        }
        return (god != null) ? god.Name : "暂无";
    }

    /// <summary>
    /// The read order must match the stream layout exactly: type byte, count byte, 16-bit level,
    /// two UTF strings, then three byte-counted arrays.
    /// </summary>
    public override void Serialize(System.IO.BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (GodType)(ios.ReadByte());
        mTotalNum = ios.ReadByte();
        mLevel = (int)ios.ReadInt16();
        mLevelName = NetUtils.ReadUTF(ios);
        mDesc = NetUtils.ReadUTF(ios);
        // Each array count is one byte (0–255); for example, a count of 2 consumes two 4-byte ids.
        int num = ios.ReadByte();
        mNpcID = new int[num];
        for (int i = 0; i < num; i++)
        {
            mNpcID[i] = ios.ReadInt32();
        }

        num = ios.ReadByte();
        mPromType = new PromType[num];
        for (int i = 0; i < num; i++)
        {
            mPromType[i] = (PromType)(ios.ReadByte());
        }
        // Values carry their own count, so their length is not forced to equal mPromType's.
        num = ios.ReadByte();
        mPromValue = new int[num];
        for (int i = 0; i < num; i++)
        {
            mPromValue[i] = ios.ReadInt32();
        }

    }
    public GodType Type
    {
        get { return mType; }
    }
    public int TotalNum
    {
        get { return mTotalNum; }
    }
    public int Level
    {
        get { return mLevel; }
    }
    public int[] NpcId
    {
        get { return mNpcID; }
    }
    public string LevelName
    {
        get { return mLevelName; }
    }
    public string Desc
    {
        get { return mDesc; }
    }
    public PromType[] PromType
    {
        get { return mPromType; }
    }
    public int[] PromValue
    {
        get { return mPromValue; }
    }

}

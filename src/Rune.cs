/*
 * Talisman configuration record. Serialize fills every field from a binary reader in one fixed
 * order, and the first fetcher handed to RuneFetcher serves all later lookups. The two static
 * GetRunePromAdd overloads resolve talisman ids through that fetcher and sum each talisman's
 * paired attribute types and values into a dictionary keyed by PromType. A copy from the copy
 * constructor or from Clone shares the attribute arrays with its source, because arrays are copied
 * by reference.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//符咒配置类
public class Rune : DescObject
{
    public enum RuneType
    {
		None,
		Rune,       // 符
		RuneWater,  // 水符
	}
    public enum RuneSubType
    {
        None,
        Red,
        Yellow,
        Blue,
        Big,
        //五行符
        JIN,//金符,
        MU, //木符,
        SHUI,//水符,
        HUO,//火符,
        TU,//土符,
        WUXIN,//五行符,
        Max
    }
    private static IRuneFetcher mFetcher;
    private RuneType mType;
    private string mDesc;
    private RuneSubType mSubType;
    private int mTypeValue;
    private int mLevel;
    /// <summary>
    /// Paired by index with mAttValue: type mAttType[j] gets bonus mAttValue[j].
    /// </summary>
    private PromType[] mAttType;
    private int[] mAttValue;
    private int mSoulProp;//包含的五行属性；
    public int CurNum;
    private int mSellPrice;
    private int mQuality;  // 品质（1：无色、2：绿色、3：蓝色、4：紫色、5：橙色、6：红色)
    public Rune(){}
    public Rune(Rune origin):base(origin)
    {
        this.mType = origin.mType;
        mDesc = origin.mDesc;
        this.mLevel = origin.mLevel;
        this.mAttType = origin.mAttType;
        mSoulProp = origin.mSoulProp;
        mSubType = origin.mSubType;
        this.CurNum = origin.CurNum;
        this.mAttValue = origin.mAttValue;
        this.mTypeValue = origin.mTypeValue;
        mSellPrice = origin.mSellPrice;
        this.mQuality = origin.mQuality;
    }
    /// <summary>
    /// Only the first non-null value is stored, and later assignments are ignored. The static
    /// helpers need it set before they run.
    /// </summary>
    public static IRuneFetcher RuneFetcher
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

    public Rune Clone()
    {
        return (Rune)MemberwiseClone();
    }

    /// <summary>
    /// The read order must match the stream: type, subtype, type value and quality as single bytes,
    /// then a 16-bit level and a 32-bit price. Each attribute list follows with its own one-byte
    /// count, so it holds at most 255 entries, and the description comes last.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (RuneType)ios.ReadByte();
        mSubType = (RuneSubType)ios.ReadByte();

        mTypeValue = ios.ReadByte();

        mQuality = ios.ReadByte();
        mLevel = ios.ReadInt16();

        mSellPrice = ios.ReadInt32();

        int size = ios.ReadByte();
        mAttType = new PromType[size];
        for (int i = 0; i < size; i++)
        {
            mAttType[i] = (PromType)ios.ReadByte();
        }

        size = ios.ReadByte();
        mAttValue = new int[size];
        for (int i = 0; i < size; i++)
        {
            mAttValue[i] = ios.ReadInt32();
        }
        mDesc = NetUtils.ReadUTF(ios);
    }

    public RuneType Type { get { return mType; } }

    public string Desc { get { return mDesc; } }
    public RuneSubType SubType { get { return mSubType; } }

    public int TypeValue { get { return mTypeValue; } }

    public int Level { get { return mLevel; } }

    public PromType[] AttrType { get { return mAttType; } }

    public int[] AttValue { get { return mAttValue; } }
    public int SellPrice { get { return mSellPrice; } }
    public int Quality { get { return mQuality; } }
    /// <summary>
    /// Adds into the caller's dictionary and returns what AddPutPromDict hands back, and a null
    /// list returns promDict untouched. An id listed twice is counted twice, and an id the fetcher
    /// returns null for is skipped. Each talisman needs at least as many values as types, or the
    /// indexing fails.
    /// </summary>
    public static Dictionary<PromType, int> GetRunePromAdd(Dictionary<PromType, int> promDict, List<int> runeList)
    {
        if (null == runeList)
            return promDict;

        for (int i = 0; i < runeList.Count; i++)
        {
            Rune rune = RuneFetcher.GetRuneByNoCopy(runeList[i]);
            if (rune == null)
                continue;
            for (int j = 0; j < rune.AttrType.Length; j++)
            {
                promDict = TUtility.AddPutPromDict(promDict, rune.AttrType[j], rune.AttValue[j]);
            }
        }
        return promDict;
    }

    /// <summary>
    /// Does the same sum as the overload above, but starts from a new empty dictionary and fetches
    /// through GetRuneByCopy. A null list yields an empty dictionary.
    /// </summary>
    public static Dictionary<PromType, int> GetRunePromAdd(List<int> runeList)
    {
        Dictionary<PromType, int> promDict = new Dictionary<PromType, int>();
        if (null == runeList)
            return promDict;

        for (int i = 0; i < runeList.Count; i++)
        {
            Rune rune = RuneFetcher.GetRuneByCopy(runeList[i]);
            if (rune == null)
                continue;
            for (int j = 0; j < rune.AttrType.Length; j++)
            {
                promDict = TUtility.AddPutPromDict(promDict, rune.AttrType[j], rune.AttValue[j]);
            }
        }
        return promDict;
    }
}

/*
 * Elemental spirit record that holds count thresholds (MinNum), plus a value and a name for each
 * threshold band. GetValueIndex maps a count to a band index. The static helpers fetch a record
 * through SoulFetcher, which must be set before they are called, and read the value or name for
 * that band. GetCurLevelMaxProfciency works from two game constant tables instead.
 */
using System.IO;

//鬼魂配置类，（五行灵体用来替换成官府给的魂）
public class Soul : DescObject
{
    private static ISoulFetcher mFetcher;
    public enum SoulType
    {
        None,
        [EnumDesc("金系")]
        JIN=1,
        [EnumDesc("木系")]
        MU = 2,
        [EnumDesc("水系")]
        SHUI = 3,
        [EnumDesc("火系")]
        HUO = 4,
        [EnumDesc("土系")]
        TU = 5,
        Max
    }
    private SoulType mType;
    private int[] mMinNum;
    private int[] mValue;
    private string[] mNameList;
    
    public Soul() { }
    public Soul(Soul origin)
        : base(origin)
    {
        mType = origin.mType;
        mMinNum = origin.mMinNum;
        mValue = origin.mValue;
        mNameList = origin.mNameList;
    }
    /// <summary>
    /// Keeps only the first non-null fetcher, and later sets are ignored.
    /// </summary>
    public static ISoulFetcher SoulFetcher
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

    public Soul Clone()
    {
        return (Soul)MemberwiseClone();
    }

    /// <summary>
    /// Walks the thresholds from the last one down and returns the first index whose threshold the
    /// value reaches. With MinNum {0, 10, 50}, 30 gives 1 and 60 gives 2. A value below every
    /// threshold, or an empty list, gives 0.
    /// </summary>
    public int GetValueIndex(int soulValue) 
    {
        for (int i = mMinNum.Length - 1; i >= 0; --i) 
        {
            if (soulValue >= mMinNum[i])
                return i;
        }
        return 0;
    }

    //根据战魂等阶 显示对应颜色名字
    public string GetSoulColorName(int soulValue)
    {
        int i = GetValueIndex(soulValue);
        // The quality passed is one below the band index, so band 2 uses quality 1. An index past
        // the end of NameList yields an empty name.
        return TUtility.GetTextByQuality(i < NameList.Length ? NameList[i] : string.Empty, i - 1);
    }

    //根据战魂人数
    public static string GetSoulName(int soulValue) {
        // Always reads thresholds and names from the HUO record, whatever the count refers to.
        Soul soul = SoulFetcher.GetSoulByNoCopy(SoulType.HUO);
        int i = soul.GetValueIndex(soulValue);
        return i < soul.NameList.Length ? soul.NameList[i] : string.Empty;
    }

    //根据战魂类型和 阵亡人员数
    public static int GetSoulValue(SoulType soulType, int soulNum)
    {
        Soul soul = SoulFetcher.GetSoulByNoCopy(soulType);
        // Value is indexed by the MinNum band, so it needs an entry for every band that can be
        // returned.
        int i = soul.Value[soul.GetValueIndex(soulNum)];
        return i;
    }

    //根据人物等级返回当前人物等级下能装备的最大战魂等级
    public static int GetCurLevelMaxProfciency(int level)
    {
        int[] maxlv = GameConstUtils.arry_level_soul_proficiency;
        int[] value = GameConstUtils.arry_max_soul_proficiency;
        // Scans the level thresholds from the highest down. A threshold the level reaches that has
        // no matching cap entry falls back to lower thresholds. With levels {1, 30, 60} and caps
        // {2, 4, 6}, level 45 returns 4, and a level below every threshold returns 1.
        for (int i = maxlv.Length-1; i >= 0; i--)
        {
            if (level >= maxlv[i])
            {
                if (i<value.Length)
                {
                    return value[i];
                }
                continue;
            }
        }
        return 1;
    }
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (SoulType)ios.ReadByte();
        int size = ios.ReadByte();
        mMinNum = new int[size];
        for (int i = 0; i < size; i++)
        {
             mMinNum[i] = ios.ReadInt16();
        }
        size = ios.ReadByte();
        mValue = new int[size];
        for (int i = 0; i < size; i++)
        {
            mValue[i] = ios.ReadInt16();
        }
        size = ios.ReadByte();
        mNameList = new string[size];
        for (int i = 0; i < size; i++)
        {
            mNameList[i] = NetUtils.ReadUTF(ios);
        }
    }

    public SoulType Type { get { return mType; } }

    public int[] MinNum { get { return mMinNum; } }

    public int[] Value { get { return mValue; } }

    public string[] NameList { get { return mNameList; } }

}

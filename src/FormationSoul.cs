/*
 * One formation soul bonus (阵魂): it becomes active when the formation's allies together hold at
 * least the listed points of each spirit root (root types and points paired by position), and then
 * adds its attributes (types and values paired by position). IsActive is set on a copy.
 */
using System.Collections.Generic;
using System.IO;

public class FormationSoul : DescObject
{
    private static IFormationSoulFetcher mFetcher;
    private string mDesc = string.Empty;
    private Soul.SoulType[] mSoulType = new Soul.SoulType[0];
    private int[] mSoulNum = new int[0];
    private PromType[] mPromType = new PromType[0];
    private int[] mPromValue = new int[0];

    public bool IsActive;

    public FormationSoul()
    {
    }

    public FormationSoul(FormationSoul origin)
        : base(origin)
    {
        mDesc = origin.mDesc;
        mSoulType = origin.mSoulType;
        mSoulNum = origin.mSoulNum;
        mPromType = origin.mPromType;
        mPromValue = origin.mPromValue;
        IsActive = origin.IsActive;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IFormationSoulFetcher FormationSoulFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the description, the needed root types (one-byte count, bytes) and
    /// points (one-byte count, int32), then attribute types (one-byte count, bytes) and values
    /// (one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mDesc = NetUtils.ReadUTF(ios);
        int size = ios.ReadByte();
        mSoulType = new Soul.SoulType[size];
        for (int i = 0; i < size; i++)
        {
            mSoulType[i] = (Soul.SoulType)ios.ReadByte();
        }
        size = ios.ReadByte();
        mSoulNum = new int[size];
        for (int i = 0; i < size; i++)
        {
            mSoulNum[i] = ios.ReadInt32();
        }
        size = ios.ReadByte();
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

    /// <summary>
    /// True when soulDic holds at least the needed points of every listed root; a root missing from
    /// soulDic counts as 0.
    /// </summary>
    public static bool CanActive(FormationSoul formationSoul, Dictionary<Soul.SoulType, int> soulDic)
    {
        if (formationSoul == null)
        {
            return false;
        }
        for (int i = 0; i < formationSoul.mSoulType.Length && i < formationSoul.mSoulNum.Length; i++)
        {
            int have = 0;
            if (soulDic != null)
            {
                soulDic.TryGetValue(formationSoul.mSoulType[i], out have);
            }
            if (have < formationSoul.mSoulNum[i])
            {
                return false;
            }
        }
        return true;
    }

    public string Desc { get { return mDesc; } }
    public PromType[] PromType { get { return mPromType; } }
    public int[] PromValue { get { return mPromValue; } }
}

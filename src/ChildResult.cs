/*
 * One outcome in an ally's life (a birth, a fate, a nature or the result of a development choice):
 * the texts for success and failure, and the spirit roots (Soul types) it gives. How strong each
 * root is follows the ally's battle value through the Soul table.
 */
using System.Collections.Generic;
using System.IO;

public class ChildResult : DescObject
{
    private static IChildResultFetcher mFetcher;
    private string mWinDesc = string.Empty;
    private string mLoseDesc = string.Empty;
    private Soul.SoulType[] mSoulType = new Soul.SoulType[0];

    public ChildResult()
    {
    }

    public ChildResult(ChildResult origin)
        : base(origin)
    {
        mWinDesc = origin.mWinDesc;
        mLoseDesc = origin.mLoseDesc;
        mSoulType = origin.mSoulType;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IChildResultFetcher ChildResultFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the success and failure texts, then the root types (one-byte count,
    /// bytes).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mWinDesc = NetUtils.ReadUTF(ios);
        mLoseDesc = NetUtils.ReadUTF(ios);
        int size = ios.ReadByte();
        mSoulType = new Soul.SoulType[size];
        for (int i = 0; i < size; i++)
        {
            mSoulType[i] = (Soul.SoulType)ios.ReadByte();
        }
    }

    /// <summary>
    /// Each root this outcome gives, with its value for an ally of battleValue
    /// (Soul.GetSoulValue); a root with no Soul row is left out.
    /// </summary>
    public Dictionary<Soul.SoulType, int> GetSoulValueDic(int battleValue)
    {
        Dictionary<Soul.SoulType, int> dic = new Dictionary<Soul.SoulType, int>();
        for (int i = 0; i < mSoulType.Length; i++)
        {
            if (Soul.SoulFetcher == null || Soul.SoulFetcher.GetSoulByNoCopy(mSoulType[i]) == null)
            {
                continue;
            }
            dic[mSoulType[i]] = Soul.GetSoulValue(mSoulType[i], battleValue);
        }
        return dic;
    }

    public string WinDesc { get { return mWinDesc; } }
    public string LoseDesc { get { return mLoseDesc; } }
}

/*
 * Describes one talent position read from binary data: page, position type, position number, level
 * and a byte list of select values. GetRulePosKey combines page and position into one int key, and
 * the static GetName resolves an id through a fetcher that keeps only its first assignment.
 */
using System.IO;
using UnityEngine;

public class RulePos : DescObject {
    
    private static IRulePosFetcher mFetcher = null;

    private int mType = 0;

    private int mPosition = 0;

    private int mPage = 0;

    private int mLevel = 0;

    private int[] mSelect;

    public RulePos() {
    }

    public static IRulePosFetcher RulePosFetcher {
        get {
            return mFetcher;
        }
        set {
            if (mFetcher == null) {
                mFetcher = value;
            }
        }
    }

    /// <summary>
    /// 获取遗物的Key
    /// 用于Key遗物候补对象的Key
    /// </summary>
    /// <returns></returns>
    public static int GetRulePosKey(int page,int position)
    {
        // Page 3 and position 7 give 307; keys stay distinct only while position is below 100.
        return page * 100 + position;
    }

    public RulePos Clone() {
        return MemberwiseClone() as RulePos;
    }

    public override void Serialize(BinaryReader ios) {
        base.Serialize(ios);
        // Reads page, type and position as single bytes, then a 16-bit level, then a count byte
        // and that many select bytes; the order must match the record layout.
        mPage = ios.ReadByte();
        mType = ios.ReadByte();
        mPosition = ios.ReadByte();
        mLevel = ios.ReadInt16();
        mSelect = new int[(int)ios.ReadByte()];
        for (var i = 0; i < mSelect.Length; ++i)
        {
            mSelect[i] = ios.ReadByte();
        }
    }

    public static string GetName(int page)
    {
        // The argument goes to the fetcher unchanged, and a missing entry gives an empty string.
        var rulePos = RulePosFetcher.GetRulePosByCopy(page);
        if (rulePos == null)
        {
            return string.Empty;
        }

        return rulePos.Name;
    }

    /// <summary>
    /// 位置id
    /// </summary>
    public int Position {
        get {
            return mPosition;
        }
    }

    /// <summary>
    /// 归属天赋页
    /// </summary>
    public int Page {
        get {
            return mPage;
        }
    }

    public int Level
    {
        get
        {
            return mLevel;
        }
    }

    public int PosType
    {
        get
        {
            return mType;
        }
    }

    public int[] Select
    {
        get
        {
            return mSelect;
        }
    }
}

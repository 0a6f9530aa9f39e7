/*
 * One level of the player's formation (阵法): its level, the next level's id (0 at the top), the
 * hero level needed to upgrade and the spirit stones it costs, the rune and ally slots it opens,
 * and the attributes it adds (types and values paired by position).
 */
using System.IO;

public class Formation : DescObject
{
    private static IFormationFetcher mFetcher;
    private int mForLevel;      // 阵法等级
    private int mNext;          // 下一级, 0 为满级
    private int mLevel;         // 升级所需人物等级
    private int mGoldCost;
    private int mRuneLarge;     // 大符文位
    private int mRuneSmall;     // 小符文位
    private int mPartnerSlot;   // 盟友位
    private PromType[] mPromType = new PromType[0];
    private int[] mPromVal = new int[0];

    public Formation()
    {
    }

    public Formation(Formation origin)
        : base(origin)
    {
        mForLevel = origin.mForLevel;
        mNext = origin.mNext;
        mLevel = origin.mLevel;
        mGoldCost = origin.mGoldCost;
        mRuneLarge = origin.mRuneLarge;
        mRuneSmall = origin.mRuneSmall;
        mPartnerSlot = origin.mPartnerSlot;
        mPromType = origin.mPromType;
        mPromVal = origin.mPromVal;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IFormationFetcher FormationFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: formation level 16-bit, next int32, hero level 16-bit, gold int32,
    /// the three slot counts as bytes, then attribute types (one-byte count, bytes) and values
    /// (one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mForLevel = ios.ReadInt16();
        mNext = ios.ReadInt32();
        mLevel = ios.ReadInt16();
        mGoldCost = ios.ReadInt32();
        mRuneLarge = ios.ReadByte();
        mRuneSmall = ios.ReadByte();
        mPartnerSlot = ios.ReadByte();
        int size = ios.ReadByte();
        mPromType = new PromType[size];
        for (int i = 0; i < size; i++)
        {
            mPromType[i] = (PromType)ios.ReadByte();
        }
        size = ios.ReadByte();
        mPromVal = new int[size];
        for (int i = 0; i < size; i++)
        {
            mPromVal[i] = ios.ReadInt32();
        }
    }

    public int ForLevel { get { return mForLevel; } }
    public int Next { get { return mNext; } }
    public int Level { get { return mLevel; } }
    public int GoldCost { get { return mGoldCost; } }
    public int RuneLarge { get { return mRuneLarge; } }
    public int RuneSmall { get { return mRuneSmall; } }
    public int PartnerSlot { get { return mPartnerSlot; } }
    public PromType[] PromType { get { return mPromType; } }
    public int[] PromVal { get { return mPromVal; } }
}

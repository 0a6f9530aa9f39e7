/*
 * One cultivation level of the hero (修为等级): the name of the realm it belongs to, the experience
 * it takes, what retreat (闭关) to the next realm needs and gives, the attributes the level adds, the
 * meditation income, and the reward loots tied to it. Every ten levels make a realm; a row that
 * ends a realm has Retreat set. The table is keyed by Level.
 */
using System.IO;

public class HeroLevelUp : DescObject
{
    private static ILevelUpFetcher mFetcher;
    private int mLevel;
    private int mState;                 // 境界
    private int mExp;                   // 本级所需经验
    private bool mRetreat;              // 是否需要闭关突破
    private int[] mItemNeed = new int[0];   // 突破道具 {道具id, 数量}
    private int[] mSoulNeed = new int[0];   // 突破灵根 {种数, 灵根类型}
    private int mCurStateRetreatProp;   // 突破成功率(万分比)
    private int mRetreatTime;           // 闭关时长(毫秒)
    private int mMinSuffering;          // 心魔战最少次数
    private int mMaxSffering;           // 心魔战最多次数
    private int mAttack;
    private int mHp;
    private int mMp;
    private int mDefMagic;
    private int mDefPhysical;
    private string mOpenFunc = string.Empty;    // 开放功能, '|' 分隔
    private int mAutoExp;               // 打坐经验/分钟
    private int mAutoPotential;         // 打坐潜能/分钟
    private int mBattleReward;          // 论剑奖励掉落
    private int mPVPDailyReward;        // 宗门比试每日奖励掉落
    private int mGoldExchange;          // 每次仙玉兑换的灵石

    public HeroLevelUp()
    {
    }

    public HeroLevelUp(HeroLevelUp origin)
        : base(origin)
    {
        mLevel = origin.mLevel;
        mState = origin.mState;
        mExp = origin.mExp;
        mRetreat = origin.mRetreat;
        mItemNeed = origin.mItemNeed;
        mSoulNeed = origin.mSoulNeed;
        mCurStateRetreatProp = origin.mCurStateRetreatProp;
        mRetreatTime = origin.mRetreatTime;
        mMinSuffering = origin.mMinSuffering;
        mMaxSffering = origin.mMaxSffering;
        mAttack = origin.mAttack;
        mHp = origin.mHp;
        mMp = origin.mMp;
        mDefMagic = origin.mDefMagic;
        mDefPhysical = origin.mDefPhysical;
        mOpenFunc = origin.mOpenFunc;
        mAutoExp = origin.mAutoExp;
        mAutoPotential = origin.mAutoPotential;
        mBattleReward = origin.mBattleReward;
        mPVPDailyReward = origin.mPVPDailyReward;
        mGoldExchange = origin.mGoldExchange;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ILevelUpFetcher LevelUpFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: level and realm as 16-bit, exp int32, retreat bool, the item and
    /// soul needs (each a one-byte count and int32 items), retreat chance, retreat time and the
    /// two suffering counts as int32, five attributes as int32, the opened functions text, then
    /// auto exp, auto potential, the two reward loots and the gold exchange as int32.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mLevel = ios.ReadInt16();
        mState = ios.ReadInt16();
        mExp = ios.ReadInt32();
        mRetreat = ios.ReadBoolean();
        int size = ios.ReadByte();
        mItemNeed = new int[size];
        for (int i = 0; i < size; i++)
        {
            mItemNeed[i] = ios.ReadInt32();
        }
        size = ios.ReadByte();
        mSoulNeed = new int[size];
        for (int i = 0; i < size; i++)
        {
            mSoulNeed[i] = ios.ReadInt32();
        }
        mCurStateRetreatProp = ios.ReadInt32();
        mRetreatTime = ios.ReadInt32();
        mMinSuffering = ios.ReadInt32();
        mMaxSffering = ios.ReadInt32();
        mAttack = ios.ReadInt32();
        mHp = ios.ReadInt32();
        mMp = ios.ReadInt32();
        mDefMagic = ios.ReadInt32();
        mDefPhysical = ios.ReadInt32();
        mOpenFunc = NetUtils.ReadUTF(ios);
        mAutoExp = ios.ReadInt32();
        mAutoPotential = ios.ReadInt32();
        mBattleReward = ios.ReadInt32();
        mPVPDailyReward = ios.ReadInt32();
        mGoldExchange = ios.ReadInt32();
    }

    /// <summary>
    /// The realm name shown for a level, such as 炼气三层; empty when the level has no row.
    /// </summary>
    public static string GetStateName(int level)
    {
        HeroLevelUp levelUp = mFetcher == null ? null : mFetcher.GetLevelUpByNoCopy(level);
        return levelUp != null ? levelUp.Name : string.Empty;
    }

    /// <summary>
    /// The experience the level takes; 0 when the level has no row.
    /// </summary>
    public static int GetCurLevelExp(int level)
    {
        HeroLevelUp levelUp = mFetcher == null ? null : mFetcher.GetLevelUpByNoCopy(level);
        return levelUp != null ? levelUp.Exp : 0;
    }

    public int Level { get { return mLevel; } }
    public int State { get { return mState; } }
    public int Exp { get { return mExp; } }
    public bool Retreat { get { return mRetreat; } }
    public int[] ItemNeed { get { return mItemNeed; } }
    public int[] SoulNeed { get { return mSoulNeed; } }
    public int CurStateRetreatProp { get { return mCurStateRetreatProp; } }
    public int RetreatTime { get { return mRetreatTime; } }
    public int MinSuffering { get { return mMinSuffering; } }
    public int MaxSffering { get { return mMaxSffering; } }
    public int Attack { get { return mAttack; } }
    public int Hp { get { return mHp; } }
    public int Mp { get { return mMp; } }
    public int DefMagic { get { return mDefMagic; } }
    public int DefPhysical { get { return mDefPhysical; } }
    public string OpenFunc { get { return mOpenFunc; } }
    public int AutoExp { get { return mAutoExp; } }
    public int AutoPotential { get { return mAutoPotential; } }
    public int BattleReward { get { return mBattleReward; } }
    public int PVPDailyReward { get { return mPVPDailyReward; } }
    public int GoldExchange { get { return mGoldExchange; } }
}

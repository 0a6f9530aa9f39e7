/*
 * One companion (伙伴) at one evolution stage: a spirit beast, a puppet or a heroic ghost. A row
 * gives its kind, the stage's first level and how many levels it gains in the stage, the hero
 * level needed to carry it, the realm needed to evolve it further (0 at the last stage), the
 * material and gold its evolution costs, its attributes (base values at the stage's first level
 * and their growth for each level gained in it) and its skills. CurLevel (the levels gained in
 * the stage) and IsEquiped are the player's state, set on a copy.
 */
using System.IO;

public class Pet : DescObject
{
    public enum PetTypeEnum
    {
        Animal,     // 灵兽
        Puppet,     // 傀儡
        Ghost,      // 英魂
    }

    private static IPetFetcher mFetcher;
    private PetTypeEnum mType;
    private int mLevel;         // 阶段起始等级
    private int mLevelMax;      // 本阶段可升级数
    private int mTakeLevel;     // 携带等级
    private int mNextState;     // 进化所需境界, 0 为不可进化
    private int mScience;       // 进化材料道具
    private int mScienceNum;
    private int mCostGold;      // 进化灵石
    private PromType[] mBaseType = new PromType[0];
    private int[] mBaseVal = new int[0];
    private int[] mChangeVal = new int[0];  // 每级成长
    private int[] mSkill = new int[0];
    private string mDesc = string.Empty;

    public int CurLevel;
    public bool IsEquiped;

    public Pet()
    {
    }

    public Pet(Pet origin)
        : base(origin)
    {
        mType = origin.mType;
        mLevel = origin.mLevel;
        mLevelMax = origin.mLevelMax;
        mTakeLevel = origin.mTakeLevel;
        mNextState = origin.mNextState;
        mScience = origin.mScience;
        mScienceNum = origin.mScienceNum;
        mCostGold = origin.mCostGold;
        mBaseType = origin.mBaseType;
        mBaseVal = origin.mBaseVal;
        mChangeVal = origin.mChangeVal;
        mSkill = origin.mSkill;
        mDesc = origin.mDesc;
        CurLevel = origin.CurLevel;
        IsEquiped = origin.IsEquiped;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IPetFetcher PetFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: kind byte; level, level max, carry level and next realm 16-bit;
    /// material, material count and gold int32; then attribute types (one-byte count, bytes), base
    /// values, levelled values and skills (each one-byte count, int32), and the description.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (PetTypeEnum)ios.ReadByte();
        mLevel = ios.ReadInt16();
        mLevelMax = ios.ReadInt16();
        mTakeLevel = ios.ReadInt16();
        mNextState = ios.ReadInt16();
        mScience = ios.ReadInt32();
        mScienceNum = ios.ReadInt32();
        mCostGold = ios.ReadInt32();
        int size = ios.ReadByte();
        mBaseType = new PromType[size];
        for (int i = 0; i < size; i++)
        {
            mBaseType[i] = (PromType)ios.ReadByte();
        }
        mBaseVal = ReadInts(ios);
        mChangeVal = ReadInts(ios);
        mSkill = ReadInts(ios);
        mDesc = NetUtils.ReadUTF(ios);
    }

    private static int[] ReadInts(BinaryReader ios)
    {
        int size = ios.ReadByte();
        int[] result = new int[size];
        for (int i = 0; i < size; i++)
        {
            result[i] = ios.ReadInt32();
        }
        return result;
    }

    /// <summary>
    /// The word for a companion kind given as its number (a carry slot index); empty for others.
    /// </summary>
    public static string GetPetTypeStr(int type)
    {
        switch ((PetTypeEnum)type)
        {
            case PetTypeEnum.Animal:
                return "灵兽";
            case PetTypeEnum.Puppet:
                return "傀儡";
            case PetTypeEnum.Ghost:
                return "英魂";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The name in the colour of its kind (the LobbyDialogue colour row named by
    /// PetTypeEnum.GetDesc).
    /// </summary>
    public string ColorName
    {
        get { return string.Format("<color=#{0}>{1}</color>", LobbyDialogue.GetDescStr(mType.GetDesc()), Name); }
    }

    public PetTypeEnum Type { get { return mType; } }
    public int Level { get { return mLevel; } }
    public int LevelMax { get { return mLevelMax; } }
    public int TakeLevel { get { return mTakeLevel; } }
    public int NextState { get { return mNextState; } }
    public int Science { get { return mScience; } }
    public int ScienceNum { get { return mScienceNum; } }
    public int CostGold { get { return mCostGold; } }
    public PromType[] BaseType { get { return mBaseType; } }
    public int[] BaseVal { get { return mBaseVal; } }

    /// <summary>The attribute values at the companion's level: each base value with its growth for each level gained in the stage.</summary>
    public int[] ChangeVal
    {
        get
        {
            int[] val = new int[mChangeVal.Length];
            for (int i = 0; i < val.Length; i++)
            {
                val[i] = mBaseVal[i] + mChangeVal[i] * CurLevel;
            }
            return val;
        }
    }

    public int[] Skill { get { return mSkill; } }
    public string Desc { get { return mDesc; } }
}

/*
 * One level of a crafting skill (副技: forging, pill making, mining, herb gathering, talisman
 * making), keyed by level and skill together: the name shown for the level, the proficiency it
 * takes to reach the next level and the hero level that next level needs. CurProficiency is the
 * player's progress, set on a copy.
 */
using System.IO;

public class AuxSkillLevel : DescObject
{
    public enum SkillType
    {
        Forge = 0,      // 炼器
        MakeDrug = 1,   // 炼丹
        Mine = 2,       // 采矿
        GatherHerb = 3, // 采药
        Rune = 4,       // 制符
        Max
    }

    private static IAuxSkillFetcher mFetcher;
    private SkillType mType;
    private int mLevel;
    private int mProficiency;   // 升级所需熟练度
    private int mState;         // 升级所需人物等级

    public int CurProficiency;

    public AuxSkillLevel()
    {
    }

    public AuxSkillLevel(AuxSkillLevel origin)
        : base(origin)
    {
        mType = origin.mType;
        mLevel = origin.mLevel;
        mProficiency = origin.mProficiency;
        mState = origin.mState;
        CurProficiency = origin.CurProficiency;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IAuxSkillFetcher AuxSkillFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: skill byte, level 16-bit, proficiency int32, hero level 16-bit.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (SkillType)ios.ReadByte();
        mLevel = ios.ReadInt16();
        mProficiency = ios.ReadInt32();
        mState = ios.ReadInt16();
    }

    public SkillType Type { get { return mType; } }
    public int Level { get { return mLevel; } }
    public int Proficiency { get { return mProficiency; } }
    public int State { get { return mState; } }
}

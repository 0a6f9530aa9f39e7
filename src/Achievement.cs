/*
 * One achievement (成就) with its tiers: a group and sub-group to list it under, a sort order, the
 * condition it counts (ConType, with ConProm narrowing it: a prestige faction, a skill, a pet grade
 * and so on) and, for each tier paired by position, its name, description, target value and points.
 */
using System.IO;

public class Achievement : DescObject
{
    public enum AchieveType
    {
        None,
        Growth,     // 成长
        Sect,       // 宗门
        Spell,      // 技能
        Pet,        // 伙伴
        AuxSkill,   // 阅历
        Activity,   // 活动
    }

    public enum AchieveSubType
    {
        None,
        Level,
        Prom,
        Soul,
        SelfSect,
        TianGongZong,
        BaiCaoMen,
        TianJiGe,
        Spell,
        Forge,
        MakeDrug,
        Animal,
        Puppet,
        Ghost,
        Develop,
        Travel,
        Plot,
        Tower,
        Prestige,
        Partner,
        MakeRune,
        Formation,
        Other,
        Child,
        ResMap,
        QingQiu,
        WenQu,
        HunDun,
        ZheXian,
    }

    public enum ConType
    {
        None,
        Level,
        CaveLevel,
        ZazenTime,
        ObtainGold,
        UseGold,
        UseDiamond,
        AdvertNum,
        MarketPurchase,
        JoinSect,
        PrestigeLevel,
        SpellNum,
        AuxSkillLevel,
        AuxSkillToolLevel,
        RecipeNum,
        ProduceEquipNum,
        PartnerScore,
        ProduceDrugNum,
        ProduceMine,
        VisitPartnerNum,
        GatherHerb,
        ObtainPet,
        ObtainPuppet,
        ObtainGhost,
        UpLevelPet,
        EvolvePet,
        FinishTravelEvent,
        FinishPlotEvent,
        TowerFloor,
        PrestigeTaskNum,
        ProduceRune,
        UseRuneWater,
        Soul,
        FormationLevel,
        ChildDevelopNum,
        PVEResMapMove,
        PVPResMapWin,
    }

    private static IAchievementFetcher mFetcher;
    private AchieveType mType;
    private AchieveSubType mSubType;
    private int mOrder;
    private ConType mConType;
    private int mConProm;
    private string[] mNames = new string[0];
    private string[] mDesc = new string[0];
    private int[] mConValue = new int[0];
    private int[] mPoint = new int[0];

    public Achievement()
    {
    }

    public Achievement(Achievement origin)
        : base(origin)
    {
        mType = origin.mType;
        mSubType = origin.mSubType;
        mOrder = origin.mOrder;
        mConType = origin.mConType;
        mConProm = origin.mConProm;
        mNames = origin.mNames;
        mDesc = origin.mDesc;
        mConValue = origin.mConValue;
        mPoint = origin.mPoint;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IAchievementFetcher AchievementFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: group, sub-group bytes, order 16-bit, condition byte, its narrowing
    /// int32, then the tiers' names and descriptions (each one-byte count, strings), targets and
    /// points (each one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (AchieveType)ios.ReadByte();
        mSubType = (AchieveSubType)ios.ReadByte();
        mOrder = ios.ReadInt16();
        mConType = (ConType)ios.ReadByte();
        mConProm = ios.ReadInt32();
        mNames = ReadStrings(ios);
        mDesc = ReadStrings(ios);
        mConValue = ReadInts(ios);
        mPoint = ReadInts(ios);
    }

    private static string[] ReadStrings(BinaryReader ios)
    {
        int size = ios.ReadByte();
        string[] result = new string[size];
        for (int i = 0; i < size; i++)
        {
            result[i] = NetUtils.ReadUTF(ios);
        }
        return result;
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

    public AchieveType Type { get { return mType; } }
    public AchieveSubType SubType { get { return mSubType; } }
    public int Order { get { return mOrder; } }
    public ConType MyConType { get { return mConType; } }
    public int ConProm { get { return mConProm; } }
    public string[] Names { get { return mNames; } }
    public string[] Desc { get { return mDesc; } }
    public int[] ConValue { get { return mConValue; } }
    public int[] Point { get { return mPoint; } }
}

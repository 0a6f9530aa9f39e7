/*
 * One spell (功法) in one of its states. A spell book's states have consecutive ids that share all
 * but the last digit, which is the state (0 for the first); GetSpellMaxState counts them and
 * GetBookSpell gathers the bonus each state gives. A row also says what kind of spell it is, the
 * damage element that colours its name, its buff effect and how many rounds it lasts, the attribute
 * it adds when carried, the hero level it belongs to and its texts. CurDuration is battle state kept
 * on a copy.
 */
using System.Collections.Generic;
using System.IO;

public class Spell : DescObject
{
    public enum SpellTypeEnum
    {
        Atk,        // 攻击功法
        Attribute,  // 属性功法
        Def,        // 防御功法
        Mental,     // 基础心法
    }

    /// <summary>
    /// The carry slots, in slot order.
    /// </summary>
    public enum PosType
    {
        Atk1,
        Atk2,
        Atk3,
        Def1,
        Def2,
        Mental,
    }

    /// <summary>
    /// Which side an effect lands on, seen from the caster.
    /// </summary>
    public enum ObjectiveTeam
    {
        Self,
        Enemy,
    }

    public enum EffectTypeEnum
    {
        None,
        Signet,     // 印记, 每回合叠加
        SignetBuff, // 印记触发的状态
    }

    public enum EffectMiscType
    {
        None,
        Poison,
        HighlyPoison,
        IceFrost,
        Bleed,
        Firing,
        Rebirth,
        Recover,
        ThunderSignet,
        FireSignet,
        HitSignet,
        DodgeSignet,
        CritSignet,
        HurtSignet,
        BlockSignet,
    }

    public enum DmgTypeEnum
    {
        None,
        Yin,
        Yang,
        Ice,
        Fire,
        Thunder,
        Poison,
    }

    private static ISpellFetcher mFetcher;
    private SpellTypeEnum mType;
    private DmgTypeEnum mDmgType;
    private EffectTypeEnum mEffectType;
    private EffectMiscType mEffectMisc;
    private int mDuration;          // 状态回合数
    private PromType mPromType;     // 携带加成属性
    private int mPromMisc;          // 1: 加数值, 2: 加万分比
    private int mPromValue;
    private int mLevel;             // 对应人物等级
    private int mLevelMax;          // 每个境界的级数
    private PromType[] mBaseAttType = new PromType[0];
    private int[] mBaseAttVal = new int[0];
    private string mIcon = string.Empty;
    private string mDesc = string.Empty;
    private string mSpellDesc1 = string.Empty;  // 功法介绍

    public int CurDuration;

    public Spell()
    {
    }

    public Spell(Spell origin)
        : base(origin)
    {
        mType = origin.mType;
        mDmgType = origin.mDmgType;
        mEffectType = origin.mEffectType;
        mEffectMisc = origin.mEffectMisc;
        mDuration = origin.mDuration;
        mPromType = origin.mPromType;
        mPromMisc = origin.mPromMisc;
        mPromValue = origin.mPromValue;
        mLevel = origin.mLevel;
        mLevelMax = origin.mLevelMax;
        mBaseAttType = origin.mBaseAttType;
        mBaseAttVal = origin.mBaseAttVal;
        mIcon = origin.mIcon;
        mDesc = origin.mDesc;
        mSpellDesc1 = origin.mSpellDesc1;
        CurDuration = origin.CurDuration;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ISpellFetcher SpellFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: type, element, effect type and effect as bytes, duration 16-bit,
    /// carried attribute byte, its mode byte and value int32, level and level max 16-bit, the base
    /// attribute types (one-byte count, bytes) and values (one-byte count, int32), then icon,
    /// effect text and introduction.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (SpellTypeEnum)ios.ReadByte();
        mDmgType = (DmgTypeEnum)ios.ReadByte();
        mEffectType = (EffectTypeEnum)ios.ReadByte();
        mEffectMisc = (EffectMiscType)ios.ReadByte();
        mDuration = ios.ReadInt16();
        mPromType = (PromType)ios.ReadByte();
        mPromMisc = ios.ReadByte();
        mPromValue = ios.ReadInt32();
        mLevel = ios.ReadInt16();
        mLevelMax = ios.ReadInt16();
        int size = ios.ReadByte();
        mBaseAttType = new PromType[size];
        for (int i = 0; i < size; i++)
        {
            mBaseAttType[i] = (PromType)ios.ReadByte();
        }
        size = ios.ReadByte();
        mBaseAttVal = new int[size];
        for (int i = 0; i < size; i++)
        {
            mBaseAttVal[i] = ios.ReadInt32();
        }
        mIcon = NetUtils.ReadUTF(ios);
        mDesc = NetUtils.ReadUTF(ios);
        mSpellDesc1 = NetUtils.ReadUTF(ios);
    }

    /// <summary>
    /// How many states the book of spell idx has: the rows idx's first state onwards, up to the
    /// first missing one. 0 when the first state has no row.
    /// </summary>
    public static int GetSpellMaxState(int idx)
    {
        int first = idx - idx % 10;
        int count = 0;
        while (count < 10 && mFetcher != null && mFetcher.GetSpellByNoCopy(first + count) != null)
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// The bonus of each state of spell's book, keyed by that state's spell id; a state with no
    /// BookSpell row is left out.
    /// </summary>
    public static Dictionary<int, BookSpell> GetBookSpell(Spell spell)
    {
        Dictionary<int, BookSpell> dic = new Dictionary<int, BookSpell>();
        if (spell == null || BookSpell.BookSpellFetcher == null)
        {
            return dic;
        }
        int first = spell.Idx - spell.Idx % 10;
        int maxState = GetSpellMaxState(spell.Idx);
        for (int i = 0; i < maxState; i++)
        {
            BookSpell book = BookSpell.BookSpellFetcher.GetBookSpellByNoCopy(first + i);
            if (book != null)
            {
                dic.Add(first + i, book);
            }
        }
        return dic;
    }

    /// <summary>
    /// The state number shown for a state's spell id: the first state is 1.
    /// </summary>
    public static int GetSpellLevelOffset(int spellLevel)
    {
        return spellLevel % 10 + 1;
    }

    /// <summary>
    /// The name in the colour of its damage element (the LobbyDialogue colour row named by
    /// DmgTypeEnum.GetDesc).
    /// </summary>
    public string ColorName
    {
        get { return string.Format("<color=#{0}>{1}</color>", LobbyDialogue.GetDescStr(mDmgType.GetDesc()), Name); }
    }

    public SpellTypeEnum Type { get { return mType; } }
    public EffectTypeEnum EffectType { get { return mEffectType; } }
    public EffectMiscType EffectMisc { get { return mEffectMisc; } }
    public int Duration { get { return mDuration; } }
    public PromType PromType { get { return mPromType; } }
    public int PromMisc { get { return mPromMisc; } }
    public int PromValue { get { return mPromValue; } }
    public int Level { get { return mLevel; } }
    public int LevelMax { get { return mLevelMax; } }
    public PromType[] BaseAttType { get { return mBaseAttType; } }
    public int[] BaseAttVal { get { return mBaseAttVal; } }
    public string Icon { get { return mIcon; } }
    public string Desc { get { return mDesc; } }
    public string SpellDesc1 { get { return mSpellDesc1; } }
}

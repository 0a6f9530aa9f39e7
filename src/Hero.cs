/*
 * One character template: the player's starting bodies, NPCs, monsters and allies all read their
 * base attributes from here. A row holds the sex, the level it is shown at, its portrait and a list
 * of (attribute, value) pairs; any attribute not listed is 0. CurHp and CurMp are battle state kept
 * on a copy, and PropertiesChild adds an ally's grown attributes onto a copy.
 */
using System.Collections.Generic;
using System.IO;

public class Hero : DescObject
{
    public enum Sex
    {
        Man,
        Woman,
    }

    private static IHeroFetcher mFetcher;
    private Sex mSex;
    private int mLevel;
    private string mIcon = string.Empty; // 半身像
    /// <summary>
    /// Every attribute value, indexed by PromType; filled from the row's pairs.
    /// </summary>
    private int[] mProm = new int[(int)PromType.PoisonDmgDec + 1];

    public int CurHp;
    public int CurMp;

    public Hero()
    {
    }

    /// <summary>
    /// The attribute array is cloned, so PropertiesChild on a copy leaves the table row unchanged.
    /// </summary>
    public Hero(Hero origin)
        : base(origin)
    {
        mSex = origin.mSex;
        mLevel = origin.mLevel;
        mIcon = origin.mIcon;
        mProm = (int[])origin.mProm.Clone();
        CurHp = origin.CurHp;
        CurMp = origin.CurMp;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IHeroFetcher HeroFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: a sex byte, a 16-bit level, the portrait name, then the attribute
    /// types (a one-byte count and that many type bytes) and their values (a one-byte count and
    /// that many int32). Types and values pair by position.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mSex = (Sex)ios.ReadByte();
        mLevel = ios.ReadInt16();
        mIcon = NetUtils.ReadUTF(ios);

        int size = ios.ReadByte();
        PromType[] types = new PromType[size];
        for (int i = 0; i < size; i++)
        {
            types[i] = (PromType)ios.ReadByte();
        }
        size = ios.ReadByte();
        int[] values = new int[size];
        for (int i = 0; i < size; i++)
        {
            values[i] = ios.ReadInt32();
        }
        for (int i = 0; i < types.Length && i < values.Length; i++)
        {
            AddProm(types[i], values[i]);
        }
    }

    private void AddProm(PromType type, int value)
    {
        if ((int)type < mProm.Length)
        {
            mProm[(int)type] += value;
        }
    }

    /// <summary>
    /// Adds each attribute of an ally's grown values onto this hero; a null dictionary adds nothing.
    /// </summary>
    public void PropertiesChild(Dictionary<PromType, int> promDic)
    {
        if (promDic == null)
        {
            return;
        }
        foreach (KeyValuePair<PromType, int> pair in promDic)
        {
            AddProm(pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// The sex of the hero row heroIdx; Man when there is no such row.
    /// </summary>
    public static Sex GetSexByHeroId(int heroIdx)
    {
        Hero hero = mFetcher == null ? null : mFetcher.GetHeroByCopy(heroIdx);
        return hero != null ? hero.MySex : Sex.Man;
    }

    public Sex MySex { get { return mSex; } }
    public int Level { get { return mLevel; } }
    public string Icon { get { return mIcon; } }

    public int GetProm(PromType type) { return mProm[(int)type]; }
    public int Str { get { return mProm[(int)PromType.Str]; } }
    public int Mana { get { return mProm[(int)PromType.Mana]; } }
    public int Mind { get { return mProm[(int)PromType.Mind]; } }
    public int Con { get { return mProm[(int)PromType.Con]; } }
    public int Vit { get { return mProm[(int)PromType.Vit]; } }
    public int Luk { get { return mProm[(int)PromType.Luk]; } }
    public int Hp { get { return mProm[(int)PromType.Hp]; } }
    public int Mp { get { return mProm[(int)PromType.Mp]; } }
    public int Attack { get { return mProm[(int)PromType.Attack]; } }
    public int DefPhysical { get { return mProm[(int)PromType.DefPhysical]; } }
    public int DefMagic { get { return mProm[(int)PromType.DefMagic]; } }
    public int Hit { get { return mProm[(int)PromType.Hit]; } }
    public int Dodge { get { return mProm[(int)PromType.Dodge]; } }
    public int Crit { get { return mProm[(int)PromType.Crit]; } }
    public int Resilience { get { return mProm[(int)PromType.Resilience]; } }
    public int CritRate { get { return mProm[(int)PromType.CritRate]; } }
    public int Tough { get { return mProm[(int)PromType.Tough]; } }
    public int Block { get { return mProm[(int)PromType.Block]; } }
    public int Broken { get { return mProm[(int)PromType.Broken]; } }
    public int DmgInc { get { return mProm[(int)PromType.DmgInc]; } }
    public int DmgDec { get { return mProm[(int)PromType.DmgDec]; } }
    public int YinDmgInc { get { return mProm[(int)PromType.YinDmgInc]; } }
    public int YinDmgDec { get { return mProm[(int)PromType.YinDmgDec]; } }
    public int YangDmgInc { get { return mProm[(int)PromType.YangDmgInc]; } }
    public int YangDmgDec { get { return mProm[(int)PromType.YangDmgDec]; } }
    public int IceDmgInc { get { return mProm[(int)PromType.IceDmgInc]; } }
    public int IceDmgDec { get { return mProm[(int)PromType.IceDmgDec]; } }
    public int FireDmgInc { get { return mProm[(int)PromType.FireDmgInc]; } }
    public int FireDmgDec { get { return mProm[(int)PromType.FireDmgDec]; } }
    public int ThunderDmgInc { get { return mProm[(int)PromType.ThunderDmgInc]; } }
    public int ThunderDmgDec { get { return mProm[(int)PromType.ThunderDmgDec]; } }
    public int PoisonDmgInc { get { return mProm[(int)PromType.PoisonDmgInc]; } }
    public int PoisonDmgDec { get { return mProm[(int)PromType.PoisonDmgDec]; } }
}

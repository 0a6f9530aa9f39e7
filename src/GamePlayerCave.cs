/*
 * The role's data of the cave and of what the cave opens: its meditation and retreat (Exercise),
 * its nimbus beasts and worm (Format), its crafting skills and tools and what they are making, its
 * spell bar, its godhood, its titles and whether it took the champion's daily income today. The
 * server sends it after the role's other data (ReadCaveFrom). Exp is that of the current level.
 */
using System.Collections.Generic;
using System.IO;

public partial class GamePlayer
{
    public const int SpellBarNum = 6;

    public Exercise Exercise = new Exercise();
    public FormatAccessor Format = new FormatAccessor();
    public ProduceAccessor Produce = new ProduceAccessor();
    /// <summary>Each crafting skill at its level, with the proficiency gathered; by AuxSkillLevel.SkillType.</summary>
    public AuxSkillLevel[] AuxSkillList = new AuxSkillLevel[(int)AuxSkillLevel.SkillType.Max];
    /// <summary>Each crafting tool at its level; by AuxSkillLevel.SkillType, as PropLevelUp.PropLevelType runs.</summary>
    public PropLevelUp[] PropLevelList = new PropLevelUp[(int)AuxSkillLevel.SkillType.Max];
    /// <summary>The spell bar: the spells' places in the spell bag, 0 for an empty slot.</summary>
    public int[] SpellList = new int[SpellBarNum];
    public int Godhood;
    public List<int> TitleList = new List<int>();
    public bool IsGetCompensateIncome;

    public long CurLevelExp
    {
        get { return Exp; }
    }

    /// <summary>The role's level ends a realm and has the exp it takes: it may retreat to break through.</summary>
    public bool CanRetreat()
    {
        HeroLevelUp levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByNoCopy(Level);
        return levelUp != null && levelUp.Retreat && Exp >= levelUp.Exp && Level < GameConstUtils.max_level;
    }

    /// <summary>The role's value of an attribute: its hero's, with what its level, equipment and spells add.</summary>
    public int GetPromTypeNum(PromType type)
    {
        HeroDataMgr hero = Hero;
        return hero.GetAttValue(type, hero.MyHero.GetProm(type));
    }

    public bool GetTilteExist(int title)
    {
        return TitleList.Contains(title);
    }

    private void ReadCaveFrom(BinaryReader ios)
    {
        Exercise.ReadFrom(ios);
        Format.ReadFrom(ios);
        NetPacket.S2C_SnapShotProduceBotting produce = new NetPacket.S2C_SnapShotProduceBotting();
        produce.ReadFrom(ios);
        Produce = new ProduceAccessor(produce);
        for (int i = 0; i < AuxSkillList.Length; i++)
        {
            int level = ios.ReadInt16();
            int proficiency = ios.ReadInt32();
            AuxSkillList[i] = AuxSkillLevel.AuxSkillFetcher.GetAuxSkilleByCopy(level, (AuxSkillLevel.SkillType)i);
            if (AuxSkillList[i] != null)
            {
                AuxSkillList[i].CurProficiency = proficiency;
            }
        }
        for (int i = 0; i < PropLevelList.Length; i++)
        {
            PropLevelList[i] = PropLevelUp.propLevelUpFetcher.GetPropLevelUpByCopy(ios.ReadInt16(), (PropLevelUp.PropLevelType)i);
        }
        for (int i = 0; i < SpellBarNum; i++)
        {
            SpellList[i] = ios.ReadInt32();
        }
        Godhood = ios.ReadInt32();
        int num = ios.ReadByte();
        TitleList = new List<int>();
        for (int i = 0; i < num; i++)
        {
            TitleList.Add(ios.ReadInt32());
        }
        IsGetCompensateIncome = ios.ReadBoolean();
    }

    private void WriteCaveTo(BinaryWriter ios)
    {
        Exercise.WriteTo(ios);
        Format.WriteTo(ios);
        new NetPacket.S2C_SnapShotProduceBotting { ProduceItemList = Produce.ProduceList }.WriteTo(ios);
        foreach (AuxSkillLevel skill in AuxSkillList)
        {
            ios.Write((short)(skill == null ? 0 : skill.Level));
            ios.Write(skill == null ? 0 : skill.CurProficiency);
        }
        foreach (PropLevelUp prop in PropLevelList)
        {
            ios.Write((short)(prop == null ? 0 : prop.Level));
        }
        foreach (int pos in SpellList)
        {
            ios.Write(pos);
        }
        ios.Write(Godhood);
        ios.Write((byte)TitleList.Count);
        foreach (int title in TitleList)
        {
            ios.Write(title);
        }
        ios.Write(IsGetCompensateIncome);
    }
}

/// <summary>
/// The role's meditation and retreat: when each started (0 when none runs) and the pill taken
/// for it (0 for none). A meditation that ran its time out keeps its start until the next one.
/// </summary>
public class Exercise
{
    public long ZazenStartTime;
    public int ZazenUseItemIdx;
    public long RetreatStartTime;
    public int RetreatUseItemIdx;

    public void ReadFrom(BinaryReader ios)
    {
        ZazenStartTime = ios.ReadInt64();
        ZazenUseItemIdx = ios.ReadInt32();
        RetreatStartTime = ios.ReadInt64();
        RetreatUseItemIdx = ios.ReadInt32();
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write(ZazenStartTime);
        ios.Write(ZazenUseItemIdx);
        ios.Write(RetreatStartTime);
        ios.Write(RetreatUseItemIdx);
    }
}

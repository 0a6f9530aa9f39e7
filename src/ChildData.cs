/*
 * One ally (盟友) of the player, as the server sends it: which Child row it is, how far it was
 * raised (its state, level and the results of its development: birth, disposition, fate, nature),
 * the attributes development gave it, the spells it comprehended and the companions (pets) it
 * carries. Its score (GetBattleValue) is the sum of its attributes.
 */
using System.Collections.Generic;
using System.IO;

public class ChildData
{
    public int Idx;
    public Child.DevelopState State = Child.DevelopState.Lock;
    public int Level = 1;
    public int BirthIdx;
    public int DispositionIdx;
    public int FateIdx;
    public int NatureIdx;
    public Dictionary<PromType, int> PromDic = new Dictionary<PromType, int>();
    /// <summary>The spells comprehended, in the order they were learnt (at most one a carry slot).</summary>
    public List<int> SpellList = new List<int>();
    /// <summary>The companions carried, by Pet.PetTypeEnum; 0 for none.</summary>
    public int[] PetList = new int[3];
    /// <summary>The ally stands in the formation.</summary>
    public bool isEquip;

    public ChildData()
    {
    }

    public ChildData(int idx, Child.DevelopState state)
    {
        Idx = idx;
        State = state;
    }

    public string Name
    {
        get
        {
            Child child = Child.ChildFetcher.GetChildByCopy(Idx);
            return child != null ? child.Name : string.Empty;
        }
    }

    /// <summary>The head icon's sprite in the head icon atlas.</summary>
    public string Head
    {
        get { return "Icon_Child_" + Idx; }
    }

    /// <summary>The row of its level, or null when the table lacks it.</summary>
    public ChildLevelUp ChildLevelUp
    {
        get { return ChildLevelUp.ChildLevelUpFetcher.GetChildLevelUpByCopy(Level); }
    }

    public int GetPromValue(PromType type)
    {
        int value;
        return PromDic.TryGetValue(type, out value) ? value : 0;
    }

    public int GetBattleValue()
    {
        return GetBattleValue(PromDic);
    }

    public static int GetBattleValue(Dictionary<PromType, int> promDic)
    {
        int value = 0;
        foreach (int v in promDic.Values)
        {
            value += v;
        }
        return value;
    }

    /// <summary>The spells by carry slot (Spell.PosType): attack spells fill Atk1..Atk3, defence spells Def1..Def2, a mental spell Mental.</summary>
    public Spell[] GetAssemSpell()
    {
        Spell[] slots = new Spell[6];
        foreach (int idx in SpellList)
        {
            Spell spell = Spell.SpellFetcher.GetSpellByCopy(idx);
            if (spell == null)
            {
                continue;
            }
            int first = spell.Type == Spell.SpellTypeEnum.Atk ? (int)Spell.PosType.Atk1
                : spell.Type == Spell.SpellTypeEnum.Def ? (int)Spell.PosType.Def1 : (int)Spell.PosType.Mental;
            int last = spell.Type == Spell.SpellTypeEnum.Atk ? (int)Spell.PosType.Atk3
                : spell.Type == Spell.SpellTypeEnum.Def ? (int)Spell.PosType.Def2 : (int)Spell.PosType.Mental;
            for (int i = first; i <= last; i++)
            {
                if (slots[i] == null)
                {
                    slots[i] = spell;
                    break;
                }
            }
        }
        return slots;
    }

    /// <summary>The companions by Pet.PetTypeEnum, null for an empty place.</summary>
    public Pet[] GetAssemPet()
    {
        Pet[] pets = new Pet[PetList.Length];
        for (int i = 0; i < PetList.Length; i++)
        {
            pets[i] = PetList[i] > 0 ? Pet.PetFetcher.GetPetByCopy(PetList[i]) : null;
        }
        return pets;
    }

    /// <summary>Idx, state, level, the four results, the attributes (count, type and value), spells and companions.</summary>
    public void ReadFrom(BinaryReader ios)
    {
        Idx = ios.ReadInt32();
        State = (Child.DevelopState)ios.ReadByte();
        Level = ios.ReadInt16();
        BirthIdx = ios.ReadInt32();
        DispositionIdx = ios.ReadInt32();
        FateIdx = ios.ReadInt32();
        NatureIdx = ios.ReadInt32();
        PromDic = ReadPromDic(ios);
        SpellList = new List<int>();
        int count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            SpellList.Add(ios.ReadInt32());
        }
        for (int i = 0; i < PetList.Length; i++)
        {
            PetList[i] = ios.ReadInt32();
        }
        isEquip = ios.ReadBoolean();
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write(Idx);
        ios.Write((byte)State);
        ios.Write((short)Level);
        ios.Write(BirthIdx);
        ios.Write(DispositionIdx);
        ios.Write(FateIdx);
        ios.Write(NatureIdx);
        WritePromDic(ios, PromDic);
        ios.Write((byte)SpellList.Count);
        foreach (int spell in SpellList)
        {
            ios.Write(spell);
        }
        for (int i = 0; i < PetList.Length; i++)
        {
            ios.Write(PetList[i]);
        }
        ios.Write(isEquip);
    }

    public static Dictionary<PromType, int> ReadPromDic(BinaryReader ios)
    {
        Dictionary<PromType, int> dic = new Dictionary<PromType, int>();
        int count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            PromType type = (PromType)ios.ReadByte();
            dic[type] = ios.ReadInt32();
        }
        return dic;
    }

    public static void WritePromDic(BinaryWriter ios, Dictionary<PromType, int> dic)
    {
        ios.Write((byte)dic.Count);
        foreach (KeyValuePair<PromType, int> item in dic)
        {
            ios.Write((byte)item.Key);
            ios.Write(item.Value);
        }
    }
}

/*
 * The role's formation (阵法): the Formation row it has reached, the runes put into each of its
 * rune places (red, yellow, blue and the big place) and the allies placed in it. These come with
 * the rest of FormatAccessor in the role's data and in its snapshot.
 */
using System.Collections.Generic;
using System.IO;

public partial class FormatAccessor
{
    public static readonly Rune.RuneSubType[] RunePlaces = { Rune.RuneSubType.Red, Rune.RuneSubType.Yellow, Rune.RuneSubType.Blue, Rune.RuneSubType.Big };

    /// <summary>The Formation row reached; a new role stands at the first.</summary>
    public int FormatId = 1;
    public Dictionary<Rune.RuneSubType, List<int>> RuneDic = NewRuneDic();
    public List<int> ChildList = new List<int>();

    private static Dictionary<Rune.RuneSubType, List<int>> NewRuneDic()
    {
        Dictionary<Rune.RuneSubType, List<int>> dic = new Dictionary<Rune.RuneSubType, List<int>>();
        foreach (Rune.RuneSubType place in RunePlaces)
        {
            dic[place] = new List<int>();
        }
        return dic;
    }

    /// <summary>The attributes the reached formation adds, by kind.</summary>
    public Dictionary<PromType, int> GetFormatPromAddtion()
    {
        Dictionary<PromType, int> dic = new Dictionary<PromType, int>();
        Formation format = Formation.FormationFetcher.GetFormationByCopy(FormatId);
        if (format == null)
        {
            return dic;
        }
        for (int i = 0; i < format.PromType.Length && i < format.PromVal.Length; i++)
        {
            int value;
            dic.TryGetValue(format.PromType[i], out value);
            dic[format.PromType[i]] = value + format.PromVal[i];
        }
        return dic;
    }

    /// <summary>
    /// The spirit-root points of each kind that the formation's allies (those of childDic placed in
    /// ChildList) hold together: each ally's roots are those of its fate, valued by its battle value
    /// (ChildResult.GetSoulValueDic).
    /// </summary>
    public Dictionary<Soul.SoulType, int> GetAllSoulPoint(Dictionary<int, ChildData> childDic)
    {
        Dictionary<Soul.SoulType, int> dic = new Dictionary<Soul.SoulType, int>();
        foreach (int idx in ChildList)
        {
            ChildData data;
            ChildResult fate = childDic.TryGetValue(idx, out data) ? ChildResult.ChildResultFetcher.GetChildResultByCopy(data.FateIdx) : null;
            if (fate == null)
            {
                continue;
            }
            foreach (KeyValuePair<Soul.SoulType, int> soul in fate.GetSoulValueDic(data.GetBattleValue()))
            {
                int value;
                dic.TryGetValue(soul.Key, out value);
                dic[soul.Key] = value + soul.Value;
            }
        }
        return dic;
    }

    private void ReadFormation(BinaryReader ios)
    {
        FormatId = ios.ReadInt32();
        RuneDic = NewRuneDic();
        foreach (Rune.RuneSubType place in RunePlaces)
        {
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                RuneDic[place].Add(ios.ReadInt32());
            }
        }
        ChildList = new List<int>();
        int count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            ChildList.Add(ios.ReadInt32());
        }
    }

    private void WriteFormation(BinaryWriter ios)
    {
        ios.Write(FormatId);
        foreach (Rune.RuneSubType place in RunePlaces)
        {
            ios.Write((byte)RuneDic[place].Count);
            foreach (int rune in RuneDic[place])
            {
                ios.Write(rune);
            }
        }
        ios.Write((byte)ChildList.Count);
        foreach (int child in ChildList)
        {
            ios.Write(child);
        }
    }
}

/*
 * The role's soul bodies (灵体) and rules (法则), with the rest of FormatAccessor in the role's data
 * and its snapshot: the soul-body pages (each a list of SoulBody ids) and the page in use; for each
 * rule page (RulePage.Page from 0) the positions comprehended (a bitmask, bit n for position n) and
 * the rule made of them; and when the comprehension of a position started (0: none runs).
 */
using System.Collections.Generic;
using System.IO;

public partial class FormatAccessor
{
    public const int SoulBodyPageNum = 3;

    public int CurSoulBodyPage;
    public List<List<int>> SoulBodyList = NewSoulBodyList();
    public List<PageInfo> RulePageList = new List<PageInfo>();
    public long RuleUnlockTime;

    private static List<List<int>> NewSoulBodyList()
    {
        List<List<int>> list = new List<List<int>>();
        for (int i = 0; i < SoulBodyPageNum; i++)
        {
            list.Add(new List<int>());
        }
        return list;
    }

    /// <summary>The soul bodies of the page in use.</summary>
    public List<int> GetCurEquipSoulBodys()
    {
        return CurSoulBodyPage < SoulBodyList.Count ? SoulBodyList[CurSoulBodyPage] : new List<int>();
    }

    /// <summary>A position's comprehension runs and its time is over: it waits to be finished.</summary>
    public bool IsRuleUnlockFinish()
    {
        return RuleUnlockTime > 0 && RuleUnlockTime + GameConstUtils.time_rule_pos_unlock <= AppTimer.CurTimeStampMsSecond;
    }

    private void ReadSoul(BinaryReader ios)
    {
        CurSoulBodyPage = ios.ReadByte();
        SoulBodyList = new List<List<int>>();
        int pages = ios.ReadByte();
        for (int i = 0; i < pages; i++)
        {
            SoulBodyList.Add(NetUtils.ReadInts(ios));
        }
        RulePageList = new List<PageInfo>();
        int num = ios.ReadByte();
        for (int i = 0; i < num; i++)
        {
            RulePageList.Add(new PageInfo { RuleUnlock = ios.ReadInt32(), Rule = ios.ReadInt32() });
        }
        RuleUnlockTime = ios.ReadInt64();
    }

    private void WriteSoul(BinaryWriter ios)
    {
        ios.Write((byte)CurSoulBodyPage);
        ios.Write((byte)SoulBodyList.Count);
        foreach (List<int> page in SoulBodyList)
        {
            NetUtils.WriteInts(ios, page);
        }
        ios.Write((byte)RulePageList.Count);
        foreach (PageInfo info in RulePageList)
        {
            ios.Write(info.RuleUnlock);
            ios.Write(info.Rule);
        }
        ios.Write(RuleUnlockTime);
    }
}

/// <summary>One rule page of the role: the positions comprehended (bit n for position n) and the rule made of them (0: none).</summary>
public class PageInfo
{
    public int RuleUnlock;
    public int Rule;
}

public static class LayerExtension
{
    /// <summary>The bit of the layer is set in the mask.</summary>
    public static bool IsTrueInLayer(this int mask, int layer)
    {
        return (mask & (1 << layer)) != 0;
    }

    /// <summary>The mask with the bit of the layer set.</summary>
    public static int SetTrueInLayer(this int mask, int layer)
    {
        return mask | (1 << layer);
    }
}

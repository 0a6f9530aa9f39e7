/*
 * MessageBridge's requests and replies of spell comprehension, the rules and the spirit roots, and
 * the rune-water bag that comes in a PullInfo reply (ApplySoulPullInfo, run from ApplyToPrefs). A
 * reader sets what the reply carries on the player's data.
 */
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    /// <summary>
    /// Handles the PullInfo kinds of the rune-water bag by switching on the pulled kind. Only
    /// RuneWaterInventory is handled, and any other kind falls through without touching prefs.
    /// </summary>
    private void ApplySoulPullInfo(PullInfoType type, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (type)
        {
            case PullInfoType.RuneWaterInventory:
                // The list is cleared first so the bag matches the reply exactly. Without this, a
                // rune water the reply leaves out would keep its old count.
                prefs.RuneWaterList.Clear();
                // Each pair is passed to SetRuneWaterNum as (key, value), the same way
                // S2C_DevelopSoul passes RuneIdx and RuneNum.
                foreach (KeyValuePair<int, int> pair in Read<PullRuneWater>(ios).RuneWaters)
                {
                    prefs.SetRuneWaterNum(pair.Key, pair.Value);
                }
                // The flag is set only after every count is stored, so anything checking it sees
                // the full bag.
                prefs.IsRuneWaterInventoryInit = true;
                break;
        }
    }

    public IPacket C2S_SpellLearn()
    {
        return new C2S_SpellLearn();
    }

    public S2C_SpellLearn S2C_SpellLearn(BinaryReader ios)
    {
        S2C_SpellLearn packet = Read<S2C_SpellLearn>(ios);
        // The reply's SpellLearnTime is stored on the player. S2C_SpellLearnFinish sets it back to
        // 0, so a nonzero value goes with a comprehension still running.
        PlayerPrefsBridge.Instance.PlayerData.SpellLearnTime = packet.SpellLearnTime;
        return packet;
    }

    public IPacket C2S_SpellLearnFinish()
    {
        return new C2S_SpellLearnFinish();
    }

    /// <summary>The comprehension ends; its goods go to the role.</summary>
    public S2C_SpellLearnFinish S2C_SpellLearnFinish(BinaryReader ios)
    {
        S2C_SpellLearnFinish packet = Read<S2C_SpellLearnFinish>(ios);
        // The time is reset before the goods are added, so the comprehension counts as ended
        // whatever the goods do.
        PlayerPrefsBridge.Instance.PlayerData.SpellLearnTime = 0;
        PlayerPrefsBridge.Instance.AddGoods(packet.GoodsList);
        return packet;
    }

    public IPacket C2S_RuleChange(int page, List<int> positions)
    {
        // The positions are copied into a new list, so later changes to the caller's list leave
        // the packet unchanged.
        return new C2S_RuleChange { Page = page, Positions = new List<int>(positions) };
    }

    public S2C_RuleChange S2C_RuleChange(BinaryReader ios)
    {
        S2C_RuleChange packet = Read<S2C_RuleChange>(ios);
        // GetRulePage grows the page list when the reply names a page not yet held, so a new page
        // gets its rule instead of being dropped.
        GetRulePage(packet.Page).Rule = packet.Rule;
        return packet;
    }

    public IPacket C2S_RulePosUnlock(int page)
    {
        return new C2S_RulePosUnlock { Page = page };
    }

    public S2C_RulePosUnlock S2C_RulePosUnlock(BinaryReader ios)
    {
        S2C_RulePosUnlock packet = Read<S2C_RulePosUnlock>(ios);
        // The start of the unlock is kept here. S2C_RuleUnlockFinish resets it to 0.
        PlayerPrefsBridge.Instance.FormatAccessor.RuleUnlockTime = packet.RuleUnlockTime;
        return packet;
    }

    public IPacket C2S_RuleUnlockFinish(bool useDiamond)
    {
        return new C2S_RuleUnlockFinish { UseDiamond = useDiamond };
    }

    /// <summary>No comprehension runs any more; the page has its positions and the jade left is set.</summary>
    public S2C_RuleUnlockFinish S2C_RuleUnlockFinish(BinaryReader ios)
    {
        S2C_RuleUnlockFinish packet = Read<S2C_RuleUnlockFinish>(ios);
        PlayerPrefsBridge.Instance.FormatAccessor.RuleUnlockTime = 0;
        GetRulePage(packet.Page).RuleUnlock = packet.RuleUnlock;
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        return packet;
    }

    /// <summary>The role's rule page (the list grows to it).</summary>
    private static PageInfo GetRulePage(int page)
    {
        // Pages are added until the index exists, then the page is returned. For example, with 1
        // page held and page 2 asked for, pages 1 and 2 are added as new PageInfo objects and
        // pages[2] is returned. The page must be 0 or more.
        List<PageInfo> pages = PlayerPrefsBridge.Instance.FormatAccessor.RulePageList;
        while (pages.Count <= page)
        {
            pages.Add(new PageInfo());
        }
        return pages[page];
    }

    public IPacket C2S_EvaluateSoul()
    {
        return new C2S_EvaluateSoul();
    }

    public S2C_EvaluateSoul S2C_EvaluateSoul(BinaryReader ios)
    {
        S2C_EvaluateSoul packet = Read<S2C_EvaluateSoul>(ios);
        // The whole root dictionary is replaced by the reply's, not merged into the old one.
        PlayerPrefsBridge.Instance.FormatAccessor.SoulDic = packet.SoulDic;
        return packet;
    }

    public IPacket C2S_DiscardSoulBody(int idx, bool all)
    {
        return new C2S_DiscardSoulBody { Idx = idx, All = all };
    }

    public S2C_DiscardSoulBody S2C_DiscardSoulBody(BinaryReader ios)
    {
        S2C_DiscardSoulBody packet = Read<S2C_DiscardSoulBody>(ios);
        FormatAccessor format = PlayerPrefsBridge.Instance.FormatAccessor;
        // Unlike rule pages, the soul-body list is not grown. A page at or past its Count leaves
        // the soul bodies as they are, but the jade is still set from the reply.
        if (packet.Page < format.SoulBodyList.Count)
        {
            format.SoulBodyList[packet.Page] = packet.SoulBodys;
        }
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        return packet;
    }

    public IPacket C2S_SwitchSoulBodyPage(int page)
    {
        return new C2S_SwitchSoulBodyPage { Page = page };
    }

    public S2C_SwitchSoulBodyPage S2C_SwitchSoulBodyPage(BinaryReader ios)
    {
        S2C_SwitchSoulBodyPage packet = Read<S2C_SwitchSoulBodyPage>(ios);
        // Only the current page index changes here. The soul bodies stored for each page are
        // untouched.
        PlayerPrefsBridge.Instance.FormatAccessor.CurSoulBodyPage = packet.Page;
        return packet;
    }

    public IPacket C2S_DevelopSoul(int runeIdx)
    {
        return new C2S_DevelopSoul { RuneIdx = runeIdx };
    }

    /// <summary>The roots' values and the rune water left; the soul bodies gained join the current page (SnapShotAddSoulBody).</summary>
    public S2C_DevelopSoul S2C_DevelopSoul(BinaryReader ios)
    {
        S2C_DevelopSoul packet = Read<S2C_DevelopSoul>(ios);
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        prefs.FormatAccessor.SoulDic = packet.SoulDic;
        // The count of the rune water used is set to what the reply says is left, not reduced
        // locally.
        prefs.SetRuneWaterNum(packet.RuneIdx, packet.RuneNum);
        // The snapshot event fires only when bodies were gained, and only after AddRange, so
        // listeners already see the new bodies.
        if (packet.GetSoulBodys.Length > 0)
        {
            prefs.FormatAccessor.GetCurEquipSoulBodys().AddRange(packet.GetSoulBodys);
            prefs.OnSnapShot(PrefsSnapShotEventType.SnapShotAddSoulBody);
        }
        return packet;
    }
}

// Stand-in for the game server: spell comprehension, the rules and the spirit roots (see
// Server.cs). A comprehension takes time_spell_learn (time_spell_learn_vip with a month card) and
// gives the loot its 仙法领悟 names (the modSpellLearn node's parameter in the mind tree of the
// role's sect map, where the comprehension is reached). A rule position is comprehended in time_rule_pos_unlock (or at once for the
// jade GameUtils.GetAccelerateCost asks for the time left), always the lowest position of its page
// not yet comprehended, and it always succeeds; a rule is made of comprehended positions that
// match a Rule row. The spirit roots are found once, each kind's value from the role's uid; a new
// role's rune-water bag holds StartRuneWaterNum of each rune water (RuneWaterIdx); feeding one adds
// its TypeValue to its kind (to every kind for a five-element rune water), and each root that
// reaches a new Soul band brings the first soul body of the catalogue not yet on the current page,
// while the page has room (max_soulbody_num). Forgetting one soul body costs
// num_soul_body_discard_cost jade; forgetting the whole page is free.
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int SpellLearnRunning = 930220001;
    public const int SpellLearnNotOver = 930220002;
    public const int RuleAllUnlocked = 930220003;
    public const int RuleUnlockRunning = 930220004;
    public const int RuleUnlockNone = 930220005;
    public const int RuleUnlockNotOver = 930220006;
    public const int RuleWrong = 930220007;
    public const int SoulEvaluated = 930220008;
    public const int SoulNotEvaluated = 930220009;
    public const int RuneWaterShort = 930220010;
    public const int SoulBodyMissing = 930220011;
    public const int SoulBodyPageWrong = 930220012;

    public const int StartRuneWaterNum = 5;
    public static readonly int[] RuneWaterIdx = { 201, 202, 203, 204, 205, 206 };
    private static readonly Soul.SoulType[] SoulTypes = { Soul.SoulType.JIN, Soul.SoulType.MU, Soul.SoulType.SHUI, Soul.SoulType.HUO, Soul.SoulType.TU };

    /// <summary>A role's rune-water bag and the rule page whose position it comprehends.</summary>
    public class SoulState
    {
        public Dictionary<int, int> RuneWaters = new Dictionary<int, int>();
        public int UnlockPage;
    }

    private readonly Dictionary<Role, SoulState> mSouls = new Dictionary<Role, SoulState>();

    public SoulState GetSoul(Role role)
    {
        SoulState state;
        if (!mSouls.TryGetValue(role, out state))
        {
            state = new SoulState();
            foreach (int idx in RuneWaterIdx)
            {
                state.RuneWaters[idx] = StartRuneWaterNum;
            }
            mSouls[role] = state;
        }
        return state;
    }

    private bool HandleSoul(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.SpellLearn:
            case NetCode_S.SpellLearnFinish:
            case NetCode_S.RuleChange:
            case NetCode_S.RulePosUnlock:
            case NetCode_S.RuleUnlockFinish:
            case NetCode_S.EvaluateSoul:
            case NetCode_S.DiscardSoulBody:
            case NetCode_S.SwitchSoulBodyPage:
            case NetCode_S.DevelopSoul:
                break;
            default:
                return false;
        }
        if (s.Role == null)
        {
            s.Refuse(code, NoAccount);
            return true;
        }
        int status = AnswerSoul(s, code, ios);
        if (status != 0)
        {
            s.Refuse(code, status);
        }
        return true;
    }

    /// <summary>Answers the request, or gives the status of its refusal.</summary>
    private int AnswerSoul(Session s, NetCode_S code, BinaryReader ios)
    {
        GamePlayer p = s.Role.Player;
        FormatAccessor format = p.Format;
        switch (code)
        {
            case NetCode_S.SpellLearn:
                if (p.SpellLearnTime > 0)
                {
                    return SpellLearnRunning;
                }
                p.SpellLearnTime = Now;
                s.Send(new S2C_SpellLearn { SpellLearnTime = p.SpellLearnTime });
                return 0;
            case NetCode_S.SpellLearnFinish:
                if (p.SpellLearnTime <= 0 || p.SpellLearnTime + (p.IsVip() ? GameConstUtils.time_spell_learn_vip : GameConstUtils.time_spell_learn) > Now)
                {
                    return SpellLearnNotOver;
                }
                p.SpellLearnTime = 0;
                List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { SpellLearnLoot(p) });
                foreach (GoodsDrop drop in drops)
                {
                    AddGoods(s.Role, drop);
                }
                s.Send(new S2C_SpellLearnFinish { GoodsList = drops });
                return 0;
            case NetCode_S.RuleChange:
                return RuleChange(s, Read<C2S_RuleChange>(ios));
            case NetCode_S.RulePosUnlock:
                return RulePosUnlock(s, Read<C2S_RulePosUnlock>(ios).Page);
            case NetCode_S.RuleUnlockFinish:
                return RuleUnlockFinish(s, Read<C2S_RuleUnlockFinish>(ios).UseDiamond);
            case NetCode_S.EvaluateSoul:
                if (format.SoulDic.Count > 0)
                {
                    return SoulEvaluated;
                }
                foreach (Soul.SoulType type in SoulTypes)
                {
                    format.SoulDic[type] = 1 + (p.PlayerUid + (int)type * 3) % 5;
                }
                s.Send(new S2C_EvaluateSoul { SoulDic = new Dictionary<Soul.SoulType, int>(format.SoulDic) });
                return 0;
            case NetCode_S.DiscardSoulBody:
                return DiscardSoulBody(s, Read<C2S_DiscardSoulBody>(ios));
            case NetCode_S.SwitchSoulBodyPage:
                int page = Read<C2S_SwitchSoulBodyPage>(ios).Page;
                if (page < 0 || page >= format.SoulBodyList.Count)
                {
                    return SoulBodyPageWrong;
                }
                format.CurSoulBodyPage = page;
                s.Send(new S2C_SwitchSoulBodyPage { Page = page });
                return 0;
            case NetCode_S.DevelopSoul:
                return DevelopSoul(s, Read<C2S_DevelopSoul>(ios).RuneIdx);
        }
        return 0;
    }

    /// <summary>Answers the spirit roots' pull: the rune-water bag.</summary>
    private bool PullSoulInfo(Session s, C2S_PullInfo req)
    {
        if (req.Type != PullInfoType.RuneWaterInventory)
        {
            return false;
        }
        PullRuneWater bag = new PullRuneWater { RuneWaters = new Dictionary<int, int>(GetSoul(s.Role).RuneWaters) };
        s.Send(new S2C_PullInfo { Type = req.Type, Info = bag });
        return true;
    }

    private static PageInfo RulePageOf(FormatAccessor format, int page)
    {
        while (format.RulePageList.Count <= page)
        {
            format.RulePageList.Add(new PageInfo());
        }
        return format.RulePageList[page];
    }

    /// <summary>The lowest position of the page not yet comprehended, or 0 when all are.</summary>
    private int NextRulePos(FormatAccessor format, int page)
    {
        RulePage rulePage = Config.GetRulePageByCopy(page);
        if (rulePage == null)
        {
            return 0;
        }
        int total = 0;
        foreach (int num in rulePage.Group)
        {
            total += num;
        }
        int unlock = RulePageOf(format, page).RuleUnlock;
        for (int pos = 1; pos <= total; pos++)
        {
            if (!unlock.IsTrueInLayer(pos))
            {
                return pos;
            }
        }
        return 0;
    }

    private int RulePosUnlock(Session s, int page)
    {
        FormatAccessor format = s.Role.Player.Format;
        if (format.RuleUnlockTime > 0)
        {
            return RuleUnlockRunning;
        }
        if (NextRulePos(format, page) == 0)
        {
            return RuleAllUnlocked;
        }
        GetSoul(s.Role).UnlockPage = page;
        format.RuleUnlockTime = Now;
        s.Send(new S2C_RulePosUnlock { RuleUnlockTime = format.RuleUnlockTime });
        return 0;
    }

    private int RuleUnlockFinish(Session s, bool useDiamond)
    {
        GamePlayer p = s.Role.Player;
        FormatAccessor format = p.Format;
        if (format.RuleUnlockTime <= 0)
        {
            return RuleUnlockNone;
        }
        long remain = format.RuleUnlockTime + GameConstUtils.time_rule_pos_unlock - Now;
        if (remain > 0)
        {
            if (!useDiamond)
            {
                return RuleUnlockNotOver;
            }
            int cost = GameUtils.GetAccelerateCost(remain);
            if (p.Diamond < cost)
            {
                return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
            }
            p.Diamond -= cost;
        }
        int page = GetSoul(s.Role).UnlockPage;
        int pos = NextRulePos(format, page);
        PageInfo info = RulePageOf(format, page);
        info.RuleUnlock = info.RuleUnlock.SetTrueInLayer(pos);
        format.RuleUnlockTime = 0;
        s.Send(new S2C_RuleUnlockFinish { Page = page, RulePosition = pos, IsSuccess = true, RuleUnlock = info.RuleUnlock, Diamond = p.Diamond });
        return 0;
    }

    /// <summary>The loot a comprehension gives: the one the 仙法领悟 of the role's sect map names, or none.</summary>
    private static int SpellLearnLoot(GamePlayer p)
    {
        Sect sect = p.MySect == Sect.SectType.None ? null : Config.GetSectByCopy(p.MySect);
        MindTreeMap tree = sect == null ? null : Config.GetMindTreeMapByCopy(sect.LimitMap);
        for (int i = 0; tree != null && i < tree.NodeType.Length; i++)
        {
            if (tree.NodeType[i] == MindTreeNodeType.modSpellLearn)
            {
                return new MindTreeNode(tree.NodeType[i], i < tree.NodeParam.Length ? tree.NodeParam[i] : string.Empty).TryGetInt(0);
            }
        }
        return 0;
    }

    private int RuleChange(Session s, C2S_RuleChange req)
    {
        FormatAccessor format = s.Role.Player.Format;
        Rule rule = Config.GetRuleCopyByPosKey(Rule.GetRulePosKey(req.Positions.ToArray()));
        if (rule == null || rule.Page != req.Page)
        {
            return RuleWrong;
        }
        PageInfo info = RulePageOf(format, req.Page);
        foreach (int pos in req.Positions)
        {
            if (!info.RuleUnlock.IsTrueInLayer(pos))
            {
                return RuleWrong;
            }
        }
        info.Rule = rule.Idx;
        s.Send(new S2C_RuleChange { Page = req.Page, Rule = rule.Idx });
        return 0;
    }

    private int DiscardSoulBody(Session s, C2S_DiscardSoulBody req)
    {
        GamePlayer p = s.Role.Player;
        List<int> bodies = p.Format.GetCurEquipSoulBodys();
        if (req.All)
        {
            bodies.Clear();
        }
        else
        {
            if (!bodies.Contains(req.Idx))
            {
                return SoulBodyMissing;
            }
            if (p.Diamond < GameConstUtils.num_soul_body_discard_cost)
            {
                return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
            }
            p.Diamond -= GameConstUtils.num_soul_body_discard_cost;
            bodies.Remove(req.Idx);
        }
        s.Send(new S2C_DiscardSoulBody { Page = p.Format.CurSoulBodyPage, SoulBodys = new List<int>(bodies), Diamond = p.Diamond });
        return 0;
    }

    private int DevelopSoul(Session s, int runeIdx)
    {
        FormatAccessor format = s.Role.Player.Format;
        if (format.SoulDic.Count == 0)
        {
            return SoulNotEvaluated;
        }
        SoulState state = GetSoul(s.Role);
        int num;
        Rune rune = Config.GetRuneByCopy(runeIdx);
        if (rune == null || rune.Type != Rune.RuneType.RuneWater || !state.RuneWaters.TryGetValue(runeIdx, out num) || num <= 0)
        {
            return RuneWaterShort;
        }
        state.RuneWaters[runeIdx] = num - 1;
        List<int> gained = new List<int>();
        List<int> page = format.GetCurEquipSoulBodys();
        foreach (Soul.SoulType type in SoulTypes)
        {
            if (rune.SubType != Rune.RuneSubType.WUXIN && rune.SubType != Rune.RuneSubType.JIN + (type - Soul.SoulType.JIN))
            {
                continue;
            }
            Soul soul = Config.GetSoulByCopy(type);
            int before = format.SoulDic[type];
            format.SoulDic[type] = before + rune.TypeValue;
            if (soul != null && soul.GetValueIndex(format.SoulDic[type]) > soul.GetValueIndex(before) && page.Count < GameConstUtils.max_soulbody_num)
            {
                for (int idx = 1; Config.GetSoulBodyByCopy(idx) != null; idx++)
                {
                    if (!page.Contains(idx))
                    {
                        page.Add(idx);
                        gained.Add(idx);
                        break;
                    }
                }
            }
        }
        s.Send(new S2C_DevelopSoul { SoulDic = new Dictionary<Soul.SoulType, int>(format.SoulDic), RuneIdx = runeIdx, RuneNum = num - 1, GetSoulBodys = gained.ToArray() });
        return 0;
    }
}

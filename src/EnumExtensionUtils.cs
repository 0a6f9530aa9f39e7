/*
 * Maps the game's enum categories to display strings through static extension methods. They are
 * all named GetDesc and overloaded by parameter type, so a caller writes value.GetDesc() and the
 * compiler picks the version from the value's static enum type. Each method is a stateless switch,
 * so there is no shared state and no required call order. A value with no case, including an
 * integer cast to the enum that matches no member, falls to that method's default branch.
 * IsDungeonMap is the one method that returns a bool instead of a label.
 */
using System;

/// <summary>
/// Being static and top-level, the class makes these extensions available on the enum values
/// wherever its namespace is in scope.
/// </summary>
public static class EnumExtensionUtils
{
    /// <summary>
    /// Returns an identifier-style string of the form color_pet_&lt;kind&gt;, not finished display
    /// text.
    /// </summary>
    public static string GetDesc(this Pet.PetTypeEnum enu)
    {
        switch (enu)
        {
            case Pet.PetTypeEnum.Animal:
                return "color_pet_animal";
            case Pet.PetTypeEnum.Puppet:
                return "color_pet_puppet";
            case Pet.PetTypeEnum.Ghost:
                return "color_pet_ghost";
            // There is no fallback label here, unlike the other methods: any unlisted pet type
            // gives string.Empty, so callers get no visible text for it.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Also returns an identifier-style string. Both the explicit None case and the default branch
    /// give color_spell_none, so an unlisted damage type is treated like None.
    /// </summary>
    public static string GetDesc(this Spell.DmgTypeEnum enu)
    {
        switch (enu)
        {
            case Spell.DmgTypeEnum.None:
                return "color_spell_none";
            case Spell.DmgTypeEnum.Yin:
                return "color_spell_yin";
            case Spell.DmgTypeEnum.Yang:
                return "color_spell_yang";
            case Spell.DmgTypeEnum.Ice:
                return "color_spell_ice";
            case Spell.DmgTypeEnum.Fire:
                return "color_spell_fire";
            case Spell.DmgTypeEnum.Thunder:
                return "color_spell_thunder";
            case Spell.DmgTypeEnum.Poison:
                return "color_spell_poison";
            default:
                return "color_spell_none";
        }
    }

    /// <summary>
    /// Builds Unity rich-text markup: one Chinese character wrapped in a &lt;color=#RRGGBBAA&gt;
    /// tag. The final FF is full opacity. For example, Poison yields
    /// &lt;color=#009900FF&gt;毒&lt;/color&gt;, which renders that single character in green when
    /// the text component has rich text enabled.
    /// </summary>
    public static string GetDesc(this Spell.EffectMiscType enu)
    {
        switch (enu)
        {
            // None and the default branch return the identical grey string, so an unlisted effect
            // looks exactly like no effect.
            case Spell.EffectMiscType.None:
                return "<color=#444444FF>无</color>";
            case Spell.EffectMiscType.Poison:
                return "<color=#009900FF>毒</color>";
            case Spell.EffectMiscType.HighlyPoison:
                return "<color=#740D6DFF>毒</color>";
            case Spell.EffectMiscType.IceFrost:
                return "<color=#3333FFFF>寒</color>";
            case Spell.EffectMiscType.Bleed:
                return "<color=#FF0000FF>伤</color>";
            case Spell.EffectMiscType.Firing:
                return "<color=#FFFF00FF>灼</color>";
            case Spell.EffectMiscType.Rebirth:
                return "<color=#0099FFFF>愈</color>";
            case Spell.EffectMiscType.Recover:
                return "<color=#33CC00FF>恢</color>";
            case Spell.EffectMiscType.ThunderSignet:
                return "<color=#9900CCFF>雷</color>";
            case Spell.EffectMiscType.FireSignet:
                return "<color=#FF3300FF>火</color>";
            // The five stat signets share the same dark grey, #333333FF, so on screen they differ
            // only by their character, while the damaging and healing effects above each get their
            // own colour.
            case Spell.EffectMiscType.HitSignet:
                return "<color=#333333FF>精</color>";
            case Spell.EffectMiscType.DodgeSignet:
                return "<color=#333333FF>灵</color>";
            case Spell.EffectMiscType.CritSignet:
                return "<color=#333333FF>暴</color>";
            case Spell.EffectMiscType.HurtSignet:
                return "<color=#333333FF>忍</color>";
            case Spell.EffectMiscType.BlockSignet:
                return "<color=#333333FF>反</color>";
            default:
                return "<color=#444444FF>无</color>";
        }
    }

    /// <summary>
    /// Gives the five elemental root types as labels ending in 系. Any other value, including one
    /// with no matching member, shows as 未知.
    /// </summary>
    public static string GetDesc(this Soul.SoulType enu)
    {
        switch (enu)
        {
            case Soul.SoulType.JIN:
                return "金系";
            case Soul.SoulType.MU:
                return "木系";
            case Soul.SoulType.SHUI:
                return "水系";
            case Soul.SoulType.HUO:
                return "火系";
            case Soul.SoulType.TU:
                return "土系";
            default:
                return "未知";
        }
    }

    /// <summary>
    /// Labels the three knockout rounds of the eight-entrant bracket: quarter-final, semi-final and
    /// final. Any other state falls to 未知.
    /// </summary>
    public static string GetDesc(this EightRaceState enu)
    {
        switch (enu)
        {
            case EightRaceState.Eight:
                return "八进四";
            case EightRaceState.Four:
                return "半决赛";
            case EightRaceState.Final:
                return "总决赛";
            default:
                return "未知";
        }
    }

    /// <summary>
    /// The default 综合 is the general group, so every achievement type without its own case shares
    /// that label rather than showing as unknown.
    /// </summary>
    public static string GetDesc(this Achievement.AchieveType enu)
    {
        switch (enu)
        {
            case Achievement.AchieveType.Growth:
                return "成长";
            case Achievement.AchieveType.Sect:
                return "宗门";
            case Achievement.AchieveType.Spell:
                return "技能";
            case Achievement.AchieveType.Pet:
                return "伙伴";
            case Achievement.AchieveType.AuxSkill:
                return "阅历";
            case Achievement.AchieveType.Activity:

                return "活动";
            default:
                return "综合";
        }
    }

    /// <summary>
    /// The subtypes cover level, attributes, factions, crafts, companion kinds and special areas.
    /// As with AchieveType, any subtype without a case falls back to the general label 综合, never to
    /// 未知.
    /// </summary>
    public static string GetDesc(this Achievement.AchieveSubType enu)
    {
        switch (enu)
        {
            case Achievement.AchieveSubType.Level:
                return "修为";
            case Achievement.AchieveSubType.Prom:
                return "属性";
            case Achievement.AchieveSubType.Soul:
                return "灵根";
            case Achievement.AchieveSubType.SelfSect:
                return "本宗门";
            case Achievement.AchieveSubType.TianGongZong:
                return "天工宗";
            case Achievement.AchieveSubType.BaiCaoMen:
                return "百草门";
            case Achievement.AchieveSubType.TianJiGe:
                return "天机阁";
            case Achievement.AchieveSubType.Spell:
                return "功法";
            case Achievement.AchieveSubType.Forge:
                return "炼器";
            case Achievement.AchieveSubType.MakeDrug:
                return "炼丹";
            case Achievement.AchieveSubType.Animal:
                return "灵兽";
            case Achievement.AchieveSubType.Puppet:
                return "傀儡";
            case Achievement.AchieveSubType.Ghost:
                return "英魂";
            case Achievement.AchieveSubType.Develop:
                return "养成";
            case Achievement.AchieveSubType.Travel:
                return "游历";
            case Achievement.AchieveSubType.Plot:
                return "剧情";
            case Achievement.AchieveSubType.Tower:
                return "仙魔录";
            case Achievement.AchieveSubType.Prestige:
                return "声望";
            case Achievement.AchieveSubType.Partner:
                return "仙友";
            case Achievement.AchieveSubType.MakeRune:
                return "制符";
            case Achievement.AchieveSubType.Formation:
                return "阵法";
            case Achievement.AchieveSubType.Other:
                return "其他";
            case Achievement.AchieveSubType.Child:
                return "盟友";
            case Achievement.AchieveSubType.ResMap:
                return "圣地";
            case Achievement.AchieveSubType.QingQiu:
                return "青丘山";
            case Achievement.AchieveSubType.WenQu:
                return "文曲殿";
            case Achievement.AchieveSubType.HunDun:
                return "混沌海";
            case Achievement.AchieveSubType.ZheXian:
                return "谪仙楼";
            default:
                return "综合";
        }
    }

    /// <summary>
    /// Maps each equipment slot to the item kind worn there. The None member has its own case with
    /// a label of its own, so only values outside the listed members reach 未知.
    /// </summary>
    public static string GetDesc(this Equip.PosType enu)
    {
        switch (enu)
        {
            case Equip.PosType.Atk:
                return "武器";
            case Equip.PosType.Def1:
                return "上衣";
            case Equip.PosType.Def2:
                return "披风";
            case Equip.PosType.Passive1:
                return "饰品";
            case Equip.PosType.Passive2:
                return "戒指";
            case Equip.PosType.Passive3:
                return "项链";
            case Equip.PosType.None:
                return "法宝";

            default:
                return "未知";
        }
    }

    /// <summary>
    /// Several numbered slots share one label. Atk1, Atk2 and Atk3 all read as attack technique,
    /// and Def1 and Def2 both read as defence technique, so the text alone cannot tell which slot
    /// of a kind is meant.
    /// </summary>
    public static string GetDesc(this Spell.PosType enu)
    {
        switch (enu)
        {
            case Spell.PosType.Atk1:
                return "攻击功法";
            case Spell.PosType.Atk2:
                return "攻击功法";
            case Spell.PosType.Atk3:
                return "攻击功法";
            case Spell.PosType.Def1:
                return "防御功法";
            case Spell.PosType.Def2:
                return "防御功法";
            case Spell.PosType.Mental:
                return "基础心法";

            default:
                return "未知";
        }
    }

    /// <summary>
    /// Classifies a technique by type, not by slot. Its Atk, Def and Mental labels match those
    /// given by Spell.PosType above, and Attribute has no slot counterpart there.
    /// </summary>
    public static string GetDesc(this Spell.SpellTypeEnum enu)
    {
        switch (enu)
        {
            case Spell.SpellTypeEnum.Atk:
                return "攻击功法";
            case Spell.SpellTypeEnum.Attribute:
                return "属性功法";
            case Spell.SpellTypeEnum.Def:
                return "防御功法";
            case Spell.SpellTypeEnum.Mental:
                return "基础心法";

            default:
                return "未知";
        }
    }
    /// <summary>
    /// Labels the three tabs of the companion window with the same words used for the Animal,
    /// Puppet and Ghost achievement subtypes, so tab titles and achievement groups read alike.
    /// </summary>
    public static string GetDesc(this Window_AssemPet.ChildTab enu)
    {
        switch (enu)
        {
            case Window_AssemPet.ChildTab.Animal:
                return "灵兽";
            case Window_AssemPet.ChildTab.Puppet:
                return "傀儡";
            case Window_AssemPet.ChildTab.Ghost:
                return "英魂";

            default:
                return "未知";
        }
    }

    /// <summary>
    /// Gives a single-character label for each of the four facing directions. Any value outside
    /// these four is shown as 未知.
    /// </summary>
    public static string GetDesc(this ActionFourDir enu)
    {
        switch (enu)
        {
            case ActionFourDir.Down:
                return "下";
            case ActionFourDir.Left:
                return "左";
            case ActionFourDir.Right:
                return "右";
            case ActionFourDir.Up:
                return "上";

            default:
                return "未知";
        }
    }

    /// <summary>
    /// Gives the verb shown for each interaction node kind. modResMap and modPVPResMap both lead
    /// into a resource map but get different verbs, roughly enter versus sneak in.
    /// </summary>
    public static string GetDesc(this MindTreeNodeType enu)
    {
        switch (enu)
        {
            case MindTreeNodeType.modTalk:
                return "交谈";
            case MindTreeNodeType.modFight:
                return "切磋";
            case MindTreeNodeType.modBattle:
                return "决斗";
            case MindTreeNodeType.modSearch:
                return "查看";
            case MindTreeNodeType.modShop:
                return "商店";
            case MindTreeNodeType.modEnter:
                return "进入事件";
            case MindTreeNodeType.modLeave:
                return "离开事件";
            case MindTreeNodeType.modObtain:
                return "学习";
            case MindTreeNodeType.modTeach:
                return "拜师";
            case MindTreeNodeType.modResMap:
                return "进入";
            case MindTreeNodeType.modPVPResMap:
                return "潜入";
            case MindTreeNodeType.modSpellLearn:
                return "仙法领悟";
            default:
                return "未知";
        }
    }

    /// <summary>
    /// Covers the player's own sect plus seven outside factions, each shown by its name. Any other
    /// prestige type falls to 未知.
    /// </summary>
    public static string GetDesc(this PrestigeLevel.PrestigeType enu)
    {
        switch (enu)
        {
            case PrestigeLevel.PrestigeType.Self:
                return "本宗门";
            case PrestigeLevel.PrestigeType.TianGong:
                return "天工宗";
            case PrestigeLevel.PrestigeType.BaiCao:
                return "百草宗";
            case PrestigeLevel.PrestigeType.TianJi:
                return "天机阁";
            case PrestigeLevel.PrestigeType.QingQiu:
                return "青丘山";
            case PrestigeLevel.PrestigeType.WenQu:
                return "文曲殿";
            case PrestigeLevel.PrestigeType.ZheXian:
                return "谪仙楼";
            case PrestigeLevel.PrestigeType.HunDun:
                return "混沌海";
            default:
                return "未知";
        }
    }

    /// <summary>
    /// Names the crafting tool that each upgradeable prop type refers to: forge furnace, pill
    /// furnace, mining hoe, herb hoe and talisman brush.
    /// </summary>
    public static string GetDesc(this PropLevelUp.PropLevelType enu)
    {
        switch (enu)
        {
            case PropLevelUp.PropLevelType.Forge:
                return "器炉";
            case PropLevelUp.PropLevelType.Drug:
                return "丹炉";
            case PropLevelUp.PropLevelType.Mine:
                return "矿锄";
            case PropLevelUp.PropLevelType.Herb:
                return "药锄";
            case PropLevelUp.PropLevelType.Rune:
                return "符笔";
            default:
                return "未知";
        }
    }

    /// <summary>
    /// Covers the currencies and resources the player holds, with Potentail labelled as potential
    /// points. Any other wealth type shows as 未知.
    /// </summary>
    public static string GetDesc(this GamePlayer.WealthType enu)
    {
        switch (enu)
        {
            case GamePlayer.WealthType.Gold:
                return "灵石";
            case GamePlayer.WealthType.Diamond:
                return "仙玉";
            case GamePlayer.WealthType.Potentail:
                return "潜能";
            case GamePlayer.WealthType.Exp:
                return "经验";
            case GamePlayer.WealthType.GoodsChat:
                return "传音符";
            case GamePlayer.WealthType.Nimbus:
                return "灵气";
            default:
                return "未知";
        }
    }

    /// <summary>
    /// Returns true for exactly four map kinds and false for everything else. A newly added map
    /// kind therefore counts as a non-dungeon until it is named in the condition.
    /// </summary>
    public static bool IsDungeonMap(this MapData.MapType enu)
    {
        // The four comparisons are joined with ||, so the first match returns true without
        // checking the rest.
        if (enu == MapData.MapType.FairyMainMap || enu == MapData.MapType.FairySingleMap || enu == MapData.MapType.SingleMap || enu == MapData.MapType.NewerMap)
        {
            return true;
        }
        return false;
    }
}

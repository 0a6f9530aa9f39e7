/*
 * Small shared helpers: colours (by quality, from "#rrggbb"), time conversions (server ms to local
 * date, seconds to text), the names shown for ranks, realms, attributes and crafting skills,
 * large amounts, attribute sums, parenting, and the value conversions used as extension methods
 * (ms to seconds, per-ten-thousand to fraction or percentage, text and enums to int).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class TUtility
{
    public static readonly Color Color_Btn_Disable = new Color(0.5f, 0.5f, 0.5f);
    public static readonly Color Color_Tab_Select = new Color(254f / 255f, 199f / 255f, 69f / 255f);

    /// <summary>White, green, blue, purple, orange, red: quality 0 and up.</summary>
    private static readonly string[] QualityColors = { "#ffffff", "#3dd13d", "#3d9bff", "#c04dff", "#ff9a1f", "#ff3d3d" };

    public static Color Switch16ToColor(this string hex)
    {
        string h = (hex ?? string.Empty).TrimStart('#');
        if (h.Length < 6)
        {
            return Color.white;
        }
        int r = int.Parse(h.Substring(0, 2), NumberStyles.HexNumber);
        int g = int.Parse(h.Substring(2, 2), NumberStyles.HexNumber);
        int b = int.Parse(h.Substring(4, 2), NumberStyles.HexNumber);
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    private static string QualityColor(int quality)
    {
        return QualityColors[Mathf.Clamp(quality, 0, QualityColors.Length - 1)];
    }

    public static Color GetColorByQuality(int quality)
    {
        return QualityColor(quality).Switch16ToColor();
    }

    /// <summary>The text in the rich-text colour of its quality.</summary>
    public static string GetTextByQuality(string text, int quality)
    {
        return string.Format("<color={0}>{1}</color>", QualityColor(quality), text);
    }

    /// <summary>The icon sprite of a spell slot's kind.</summary>
    public static string TryGetSpellTypeString(Spell.PosType pos)
    {
        return "Icon_Spell_" + pos;
    }

    /// <summary>The icon sprite of an equipment slot.</summary>
    public static string TryGetEquipIcon(Equip.PosType pos)
    {
        return "Icon_Equip_" + pos;
    }

    /// <summary>The icon sprite of a companion of a kind, as the avatar and loadout lists show it.</summary>
    public static string TryGetPetIcon(Pet.PetTypeEnum type)
    {
        return "Icon_Pet_" + type;
    }

    /// <summary>The icon sprite of a kind of companion.</summary>
    public static string TryGetPetTypeString(Pet.PetTypeEnum type)
    {
        return "Icon_Pet_" + type;
    }

    /// <summary>A time on the game clock (ms since 1970, UTC) as a local date.</summary>
    public static DateTime ConvertToDateTime(long ms)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
    }

    /// <summary>A time stamp in ms as the device's local time.</summary>
    public static DateTime ConvertToLocalDateTime(long ms)
    {
        return ConvertToDateTime(ms);
    }

    /// <summary>Seconds as days and hours, e.g. "2天5小时".</summary>
    public static string GetDayHourTime(int seconds)
    {
        seconds = Math.Max(0, seconds);
        return string.Format("{0}天{1}小时", seconds / 86400, seconds % 86400 / 3600);
    }

    public static Dictionary<PromType, int> AddPutPromDict(Dictionary<PromType, int> promDict, PromType type, int value)
    {
        int cur;
        promDict.TryGetValue(type, out cur);
        promDict[type] = cur + value;
        return promDict;
    }

    public static void SetParent(Transform child, Transform parent, bool worldPositionStays, bool resetTransform = true)
    {
        child.SetParent(parent, worldPositionStays);
        if (resetTransform)
        {
            child.localPosition = Vector3.zero;
            child.localScale = Vector3.one;
        }
    }

    private static readonly string[] LowerNums = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

    /// <summary>A rank or count below 100 in Chinese numerals, e.g. 1 "一", 12 "十二", 25 "二十五".</summary>
    public static string GetRankNumStrLower(this int num)
    {
        if (num < 0 || num >= 100)
        {
            return num.ToString();
        }
        if (num < 10)
        {
            return LowerNums[num];
        }
        string tens = num / 10 == 1 ? "十" : LowerNums[num / 10] + "十";
        return num % 10 == 0 ? tens : tens + LowerNums[num % 10];
    }

    private static readonly string[] UpperNums = { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖", "拾" };

    /// <summary>A rank up to 10 in capital Chinese numerals, e.g. 1 "壹", 10 "拾".</summary>
    public static string GetRankNumStr(int num)
    {
        return num >= 0 && num < UpperNums.Length ? UpperNums[num] : num.ToString();
    }

    /// <summary>A large amount in ten-thousands (万) from 100000 on, e.g. 25000 "25000", 1230000 "123万".</summary>
    public static string GetLargerNumStr(int num)
    {
        return num >= 100000 ? string.Format("{0}万", num / 10000) : num.ToString();
    }

    /// <summary>GetLargerNumStr of a long amount, e.g. a world boss's life: 1230000 "123万".</summary>
    public static string GetLargerNumStrLong(long num)
    {
        return num >= 100000 ? string.Format("{0}万", num / 10000) : num.ToString();
    }

    /// <summary>Seconds as a clock, e.g. 3725 "01:02:05", with the days before it past a day: "1天 01:02:05".</summary>
    public static string TimeSecondsToDayStr_LCD(int seconds)
    {
        seconds = Math.Max(0, seconds);
        string clock = string.Format("{0:D2}:{1:D2}:{2:D2}", seconds % 86400 / 3600, seconds % 3600 / 60, seconds % 60);
        return seconds >= 86400 ? string.Format("{0}天 {1}", seconds / 86400, clock) : clock;
    }

    private static readonly string[] StateNames = { "", "炼气", "筑基", "结丹", "元婴", "化神", "炼虚", "合体", "大乘", "渡劫" };

    /// <summary>The name of a realm (境界), e.g. 1 "炼气", 2 "筑基".</summary>
    /// <summary>The name of a good of the loot type, 未知物品 when it has no row.</summary>
    public static string TryGetLootGoodsName(Loot.LootType type, int idx)
    {
        return new GoodsDrop(idx, 0, type).GetGoodsName();
    }

    /// <summary>The text without its rich-text tags.</summary>
    public static string GetTagStr(string str)
    {
        return string.IsNullOrEmpty(str) ? string.Empty : System.Text.RegularExpressions.Regex.Replace(str, "<[^>]*>", string.Empty);
    }

    public static string TryGetStateName(int state)
    {
        return state > 0 && state < StateNames.Length ? StateNames[state] : string.Empty;
    }

    /// <summary>The name of an attribute, as the attribute panels show it.</summary>
    public static string TryGetAttrTypeStr(PromType type)
    {
        switch (type)
        {
            case PromType.Str: return "力量";
            case PromType.Mana: return "法力";
            case PromType.Mind: return "神识";
            case PromType.Con: return "体魄";
            case PromType.Vit: return "魂力";
            case PromType.Luk: return "机缘";
            case PromType.Hp: return "生命";
            case PromType.Mp: return "灵力";
            case PromType.Attack: return "攻击";
            case PromType.DefPhysical: return "物防";
            case PromType.DefMagic: return "法防";
            case PromType.Hit: return "命中";
            case PromType.Dodge: return "闪避";
            case PromType.Crit: return "暴击";
            case PromType.Resilience: return "坚韧";
            case PromType.CritRate: return "暴击伤害";
            case PromType.Tough: return "韧性";
            case PromType.Block: return "格挡";
            case PromType.Broken: return "破击";
            case PromType.DmgInc: return "伤害提升";
            case PromType.DmgDec: return "伤害降低";
            case PromType.YinDmgInc: return "阴属性伤害提升";
            case PromType.YinDmgDec: return "阴属性伤害降低";
            case PromType.YangDmgInc: return "阳属性伤害提升";
            case PromType.YangDmgDec: return "阳属性伤害降低";
            case PromType.IceDmgInc: return "冰属性伤害提升";
            case PromType.IceDmgDec: return "冰属性伤害降低";
            case PromType.FireDmgInc: return "火属性伤害提升";
            case PromType.FireDmgDec: return "火属性伤害降低";
            case PromType.ThunderDmgInc: return "雷属性伤害提升";
            case PromType.ThunderDmgDec: return "雷属性伤害降低";
            case PromType.PoisonDmgInc: return "毒属性伤害提升";
            case PromType.PoisonDmgDec: return "毒属性伤害降低";
        }
        return string.Empty;
    }

    /// <summary>An attribute's value as shown: the rates (暴击伤害 and the damage changes, per ten thousand) as a percentage.</summary>
    public static string TryGetValOfAttr(PromType type, int value)
    {
        return type == PromType.CritRate || type >= PromType.DmgInc ? string.Format("{0}%", value / 100f) : value.ToString();
    }

    /// <summary>The value of a spell's base attribute at index, as shown.</summary>
    public static string TryGetAttrVal(Spell spell, int index)
    {
        return index < spell.BaseAttType.Length && index < spell.BaseAttVal.Length ? TryGetValOfAttr(spell.BaseAttType[index], spell.BaseAttVal[index]) : string.Empty;
    }

    /// <summary>The name of a crafting skill.</summary>
    public static string TryGetAuxSkillTypeStr(AuxSkillLevel.SkillType type)
    {
        switch (type)
        {
            case AuxSkillLevel.SkillType.Forge: return "炼器";
            case AuxSkillLevel.SkillType.MakeDrug: return "炼丹";
            case AuxSkillLevel.SkillType.Mine: return "采矿";
            case AuxSkillLevel.SkillType.GatherHerb: return "采药";
            case AuxSkillLevel.SkillType.Rune: return "制符";
        }
        return string.Empty;
    }

    /// <summary>Milliseconds as whole seconds.</summary>
    public static int ToInt_1000(this long ms)
    {
        return (int)(ms / 1000);
    }

    public static int ToInt_1000(this int ms)
    {
        return ms / 1000;
    }

    /// <summary>A per-ten-thousand value as a percentage.</summary>
    public static float ToFloat_100(this int value)
    {
        return value / 100f;
    }

    /// <summary>A per-ten-thousand value as a fraction.</summary>
    public static float ToFloat_10000(this int value)
    {
        return value / 10000f;
    }

    /// <summary>Milliseconds as seconds.</summary>
    public static float ToFloat_1000(this int ms)
    {
        return ms / 1000f;
    }

    /// <summary>The number a text holds, 0 for none.</summary>
    public static int ToInt(this string str)
    {
        int value;
        return int.TryParse(str, out value) ? value : 0;
    }

    public static int ToInt(this Enum value)
    {
        return Convert.ToInt32(value);
    }

    /// <summary>The start (0:00, local) of the given day of this week (1 Monday … 7 Sunday) on the game clock, in ms.</summary>
    public static long GetCurrWeekOfDay(long ms, int dayOfWeek)
    {
        DateTime now = ConvertToDateTime(ms);
        int today = now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek;
        DateTime day = now.Date.AddDays(dayOfWeek - today);
        return new DateTimeOffset(day).ToUnixTimeMilliseconds();
    }

    /// <summary>Seconds as a countdown text: "1天02:03:04", or "02:03:04" under a day.</summary>
    public static string GetStringTime(this long seconds)
    {
        seconds = Math.Max(0, seconds);
        string time = string.Format("{0:D2}:{1:D2}:{2:D2}", seconds % 86400 / 3600, seconds % 3600 / 60, seconds % 60);
        return seconds >= 86400 ? string.Format("{0}天{1}", seconds / 86400, time) : time;
    }

    /// <summary>An ally's attribute as its grade (every 25 points one grade up, from 极差 to 卓绝); level is the grade's rank.</summary>
    public static string GetAttrDesc(int value, out int level)
    {
        string[] names = { "极差", "较差", "普通", "良好", "优秀", "卓绝" };
        level = Math.Max(0, Math.Min(names.Length - 1, value / 25));
        return names[level];
    }
}

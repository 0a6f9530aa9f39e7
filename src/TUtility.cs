/*
 * Small shared helpers: colours (by quality, from "#rrggbb"), time conversions (server ms to local
 * date, seconds to text), attribute sums, parenting, and the value conversions used as extension
 * methods (ms to seconds, per-ten-thousand to fraction, text and enums to int).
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

    public static void SetParent(Transform child, Transform parent, bool worldPositionStays, bool resetTransform)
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

    /// <summary>Milliseconds as whole seconds.</summary>
    public static int ToInt_1000(this long ms)
    {
        return (int)(ms / 1000);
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
}

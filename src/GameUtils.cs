/*
 * Game rules shared by several windows (and by the server, which keeps to the same): what an
 * account name and a password may be, a retreat's chance, the bonus of meditation, the jade that
 * finishes a wait at once and the jade the champion's insight costs.
 */
using System;
using System.Text.RegularExpressions;

public static class GameUtils
{
    /// <summary>6 to 16 lower-case letters, digits or underscores.</summary>
    public static bool validateUserName(string userName)
    {
        return userName != null && Regex.IsMatch(userName, "^[a-z0-9_]{6,16}$");
    }

    /// <summary>6 to 16 visible ASCII characters, no spaces.</summary>
    public static bool validatePassword(Estring password)
    {
        string str = password;
        return str != null && Regex.IsMatch(str, "^[\\x21-\\x7E]{6,16}$");
    }

    /// <summary>A breakthrough's chance in percent: the level's and the cave's (per ten thousand), at most 100.</summary>
    public static float GetRetreatProp(int levelProp, int caveProp)
    {
        return Math.Min(100f, (levelProp + caveProp) / 100f);
    }

    /// <summary>
    /// Meditation's bonus per ten thousand: the cave's, the pill's, 1% a point of 机缘 (luck), and
    /// 20% more for a VIP.
    /// </summary>
    public static int GetPercentZazenAddition(int percent, int luk, int add, bool isVip)
    {
        return percent + add + luk * 100 + (isVip ? 2000 : 0);
    }

    /// <summary>A travel site's income a minute: its base with 1% a point of 机缘 (luck), and 20% more for a VIP.</summary>
    public static int GetTravelIncome(int perMinute, int luk, bool isVip)
    {
        return (int)((long)perMinute * (10000 + luk * 100 + (isVip ? 2000 : 0)) / 10000);
    }

    /// <summary>The jade that ends a wait at once: one for each minute left, begun minutes counting.</summary>
    public static int GetAccelerateCost(long ms)
    {
        return ms <= 0 ? 0 : (int)((ms + 59999) / 60000);
    }

    /// <summary>The jade the champion's insight costs: ten for each level between the role and the champion (offset is negative).</summary>
    public static int getBuyExpCostDiamond(int offset)
    {
        return Math.Abs(offset) * 10;
    }

    /// <summary>An expedition's income per minute: the base, with a tenth more for each 10 luck, doubled in the jade site, and a fifth more for VIP.</summary>
    public static int GetChildTravelIncome(int baseIncome, int luk, bool useDiamond, bool isVip)
    {
        float income = baseIncome * (1 + luk / 10 * 0.1f);
        if (useDiamond)
        {
            income *= 2;
        }
        if (isVip)
        {
            income *= 1.2f;
        }
        return (int)income;
    }
}

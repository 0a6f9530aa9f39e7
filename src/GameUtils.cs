/*
 * Game rules shared by several windows: what an account name and a password may be.
 */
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
}

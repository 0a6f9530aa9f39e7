/*
 * One line of interface text, keyed by its Name (for example "desc_login_wait"). The text may
 * hold {0}-style slots, "\n" line breaks and, for colour rows ("color_quality_green"), a bare hex
 * colour. GetDescStr looks a key up through the shared fetcher and fills the slots; a key with no
 * row comes back as the key itself, so a missing text shows up on screen instead of failing.
 */
using System;
using System.IO;

public class LobbyDialogue : DescObject
{
    private static ILobbyDialogueFetcher mFetcher;
    private string mDesc = string.Empty;

    public LobbyDialogue()
    {
    }

    public LobbyDialogue(LobbyDialogue origin)
        : base(origin)
    {
        mDesc = origin.mDesc;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ILobbyDialogueFetcher LobbyDialogueFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields the row holds only its text.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mDesc = NetUtils.ReadUTF(ios);
    }

    public string Desc
    {
        get { return mDesc; }
    }

    /// <summary>
    /// The text for key with args put into its {0}, {1}... slots. A missing key, or no fetcher yet,
    /// returns the key; a text whose slots do not match the args is returned unfilled and logged.
    /// </summary>
    public static string GetDescStr(string key, params string[] args)
    {
        string str = mFetcher == null ? null : mFetcher.GetLobbyDialogStrNoCopy(key);
        if (str == null)
        {
            return key;
        }
        str = RemoveN(str);
        if (args != null && args.Length > 0)
        {
            try
            {
                str = string.Format(str, args);
            }
            catch (FormatException)
            {
                TDebug.LogErrorFormat("LobbyDialogue文本格式错误:{0}", key);
            }
        }
        return str;
    }

    /// <summary>
    /// Turns each written "\n" (a backslash and an n) into a real line break; null gives empty.
    /// </summary>
    public static string RemoveN(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        return str.Replace("\\n", "\n");
    }
}

/*
 * One head portrait the player can wear. Each row names its small head sprite, its big head
 * sprite and its half-body figure (a part prefab), one of each per Hero.Sex, listed in the order
 * of that enum (Man, Woman). The static helpers turn an icon id and a sex, or a hero id, into the
 * asset name.
 */
using System.IO;

public class HeadIcon : DescObject
{
    private static IHeadIconFetcher mFetcher;
    private string[] mIcon = new string[0];      // 小头像, 按性别
    private string[] mBigIcon = new string[0];   // 大头像, 按性别
    private string[] mTexIcon = new string[0];   // 半身剪影, 按性别

    public HeadIcon()
    {
    }

    public HeadIcon(HeadIcon origin)
        : base(origin)
    {
        mIcon = origin.mIcon;
        mBigIcon = origin.mBigIcon;
        mTexIcon = origin.mTexIcon;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IHeadIconFetcher HeadIconFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields come three string lists, each a one-byte count and that many names:
    /// small heads, big heads, half-body figures.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mIcon = ReadStrings(ios);
        mBigIcon = ReadStrings(ios);
        mTexIcon = ReadStrings(ios);
    }

    private static string[] ReadStrings(BinaryReader ios)
    {
        int size = ios.ReadByte();
        string[] result = new string[size];
        for (int i = 0; i < size; i++)
        {
            result[i] = NetUtils.ReadUTF(ios);
        }
        return result;
    }

    private static string GetBySex(string[] names, Hero.Sex sex)
    {
        int index = (int)sex;
        return index >= 0 && index < names.Length ? names[index] : string.Empty;
    }

    /// <summary>
    /// The head sprite of icon for sex, the big one when big is set; empty when icon has no row.
    /// </summary>
    public static string GetHeadIcon(int icon, Hero.Sex sex, bool big = false)
    {
        HeadIcon headIcon = mFetcher == null ? null : mFetcher.GetHeadIconByCopy(icon);
        if (headIcon == null)
        {
            return string.Empty;
        }
        return GetBySex(big ? headIcon.mBigIcon : headIcon.mIcon, sex);
    }

    /// <summary>
    /// As above, with the sex taken from the hero row heroIdx.
    /// </summary>
    public static string GetHeadIcon(int icon, int heroIdx, bool big = false)
    {
        return GetHeadIcon(icon, Hero.GetSexByHeroId(heroIdx), big);
    }

    /// <summary>
    /// The half-body figure prefab of icon for sex; empty when icon has no row.
    /// </summary>
    public static string GetTexIcon(int icon, Hero.Sex sex)
    {
        HeadIcon headIcon = mFetcher == null ? null : mFetcher.GetHeadIconByCopy(icon);
        if (headIcon == null)
        {
            return string.Empty;
        }
        return GetBySex(headIcon.mTexIcon, sex);
    }
}

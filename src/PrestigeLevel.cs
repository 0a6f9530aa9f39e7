/*
 * One prestige (声望) level with one faction: the player's own sect or one of the seven outside
 * factions. Rows are keyed by level and faction together.
 */
using System.IO;

public class PrestigeLevel : DescObject
{
    public enum PrestigeType
    {
        Self,       // 本宗门
        TianGong,   // 天工宗
        BaiCao,     // 百草宗
        TianJi,     // 天机阁
        QingQiu,    // 青丘山
        WenQu,      // 文曲殿
        ZheXian,    // 谪仙楼
        HunDun,     // 混沌海
        Max
    }

    private static IPrestigeLevelFetcher mFetcher;
    private PrestigeType mType;
    private int mLevel;

    public PrestigeLevel()
    {
    }

    public PrestigeLevel(PrestigeLevel origin)
        : base(origin)
    {
        mType = origin.mType;
        mLevel = origin.mLevel;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IPrestigeLevelFetcher PrestigeLevelFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: faction byte, level 16-bit.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (PrestigeType)ios.ReadByte();
        mLevel = ios.ReadInt16();
    }

    public PrestigeType Type { get { return mType; } }
    public int Level { get { return mLevel; } }
}

/*
 * One sect (宗门) the player can join: its type, description, badge icon, colour (an RRGGBBAA hex
 * text, also the colour of a member's robe), the sect map it opens (its own and the one open to
 * visitors), the gift loot for joining and the two NPCs of its demonstration battle. Rows are keyed
 * by SectType; None is "no sect" and has no row.
 */
using System.IO;

public class Sect : DescObject
{
    public enum SectType
    {
        None = 0,
        TianGong = 1,   // 天工宗
        BaiCao = 2,     // 百草门
        TianJi = 3,     // 天机阁
        QingQiu = 4,    // 青丘山
        WenQu = 5,      // 文曲殿
        ZheXian = 6,    // 谪仙楼
        HunDun = 7,     // 混沌海
    }

    private static ISectFetcher mFetcher;
    private SectType mType;
    private string mDesc = string.Empty;
    private string mIcon = string.Empty;
    private string mColor = "FFFFFFFF";
    private int mLimitMap;      // 本门地图
    private int mFreeMap;       // 访客可入的地图
    private int mJoinGift;      // 入门礼掉落
    private int[] mBattleNPC = new int[0];  // 演武双方 {npc0, npc1}

    public Sect()
    {
    }

    public Sect(Sect origin)
        : base(origin)
    {
        mType = origin.mType;
        mDesc = origin.mDesc;
        mIcon = origin.mIcon;
        mColor = origin.mColor;
        mLimitMap = origin.mLimitMap;
        mFreeMap = origin.mFreeMap;
        mJoinGift = origin.mJoinGift;
        mBattleNPC = origin.mBattleNPC;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ISectFetcher SectFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: type byte, description, icon, colour, then limit map, free map and
    /// join gift as int32, and the battle NPCs as a one-byte count and int32 ids.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (SectType)ios.ReadByte();
        mDesc = NetUtils.ReadUTF(ios);
        mIcon = NetUtils.ReadUTF(ios);
        mColor = NetUtils.ReadUTF(ios);
        mLimitMap = ios.ReadInt32();
        mFreeMap = ios.ReadInt32();
        mJoinGift = ios.ReadInt32();
        int size = ios.ReadByte();
        mBattleNPC = new int[size];
        for (int i = 0; i < size; i++)
        {
            mBattleNPC[i] = ios.ReadInt32();
        }
    }

    /// <summary>
    /// The sect's name; empty for None or a sect with no row.
    /// </summary>
    public static string GetSectName(SectType sectType)
    {
        Sect sect = (mFetcher == null || sectType == SectType.None) ? null : mFetcher.GetSectByCopy(sectType);
        return sect != null ? sect.Name : string.Empty;
    }

    /// <summary>
    /// The robe colour of the sect's members as hex; white for None or a sect with no row.
    /// </summary>
    public static string GetSectHeroColor(SectType sectType)
    {
        Sect sect = (mFetcher == null || sectType == SectType.None) ? null : mFetcher.GetSectByCopy(sectType);
        return sect != null ? sect.Color : "FFFFFFFF";
    }

    public SectType Type { get { return mType; } }
    public string Desc { get { return mDesc; } }
    public string Icon { get { return mIcon; } }
    public string Color { get { return mColor; } }
    public int LimitMap { get { return mLimitMap; } }
    public int FreeMap { get { return mFreeMap; } }
    public int JoinGift { get { return mJoinGift; } }
    public int[] BattleNPC { get { return mBattleNPC; } }
}

/// <summary>
/// The extension form of Sect.GetSectName, for a SectType value.
/// </summary>
public static class SectTypeExtension
{
    public static string GetSectName(this Sect.SectType sectType)
    {
        return Sect.GetSectName(sectType);
    }
}

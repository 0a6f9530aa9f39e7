/*
 * The player's role: who it is (uid, name, sex, hero, sect, head icon), its level and wealth, and
 * its account state (VIP, bound phone, rebirth). Read from the role data the server sends when
 * the player enters the game, with its career and its cave's data (GamePlayerCave.cs); level, uid
 * and head icon are kept encoded.
 */
using System.Collections.Generic;
using System.IO;

public partial class GamePlayer
{
    public enum WealthType
    {
        Gold = 0,       //灵石
        Diamond = 1,    //仙玉
        Potentail = 2,  //潜能
        GoodsChat = 3,  //分享次数
        Exp = 4,        //经验
        Nimbus = 5,     //灵气
    }

    public Eint PlayerUid;
    public string Name = string.Empty;
    public Hero.Sex Sex;
    public int HeroIdx;
    public Sect.SectType MySect;
    public Eint Level;
    public long Exp;
    public Eint HeadIconIdx;
    public List<int> IconList = new List<int>();
    public long Gold;
    public long Diamond;
    public long Potential;
    public long Nimbus;
    public int CaveLevel;
    public int ExchangeGoldNum;
    public long BirthTime;
    public long VipTime;
    public int MobileMonth;
    public long RebirthFromUid;
    public int[] PrestigeLevels = new int[(int)PrestigeLevel.PrestigeType.Max];

    public bool IsVip()
    {
        return VipTime > AppTimer.CurTimeStampMsSecond;
    }

    /// <summary>The role's prestige level with the faction.</summary>
    public int GetPrestigeLevel(PrestigeLevel.PrestigeType type)
    {
        return PrestigeLevels[(int)type];
    }

    public void ReadFrom(BinaryReader ios)
    {
        PlayerUid = ios.ReadInt32();
        Name = NetUtils.ReadUTF(ios);
        Sex = (Hero.Sex)ios.ReadByte();
        HeroIdx = ios.ReadInt32();
        MySect = (Sect.SectType)ios.ReadByte();
        Level = ios.ReadInt16();
        Exp = ios.ReadInt64();
        HeadIconIdx = ios.ReadInt32();
        int num = ios.ReadByte();
        IconList = new List<int>();
        for (int i = 0; i < num; i++)
        {
            IconList.Add(ios.ReadInt32());
        }
        Gold = ios.ReadInt64();
        Diamond = ios.ReadInt64();
        Potential = ios.ReadInt64();
        Nimbus = ios.ReadInt64();
        CaveLevel = ios.ReadByte();
        ExchangeGoldNum = ios.ReadByte();
        BirthTime = ios.ReadInt64();
        VipTime = ios.ReadInt64();
        MobileMonth = ios.ReadByte();
        RebirthFromUid = ios.ReadInt64();
        Career.ReadFrom(ios);
        ReadCaveFrom(ios);
        ReadStoreFrom(ios);
        ReadSoulFrom(ios);
        ReadChildFrom(ios);
        ReadFormationFrom(ios);
        ReadPetsFrom(ios);
        ReadEquipFrom(ios);
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write((int)PlayerUid);
        NetUtils.WriteUTF(ios, Name);
        ios.Write((byte)Sex);
        ios.Write(HeroIdx);
        ios.Write((byte)MySect);
        ios.Write((short)(int)Level);
        ios.Write(Exp);
        ios.Write((int)HeadIconIdx);
        ios.Write((byte)IconList.Count);
        foreach (int icon in IconList)
        {
            ios.Write(icon);
        }
        ios.Write(Gold);
        ios.Write(Diamond);
        ios.Write(Potential);
        ios.Write(Nimbus);
        ios.Write((byte)CaveLevel);
        ios.Write((byte)ExchangeGoldNum);
        ios.Write(BirthTime);
        ios.Write(VipTime);
        ios.Write((byte)MobileMonth);
        ios.Write(RebirthFromUid);
        Career.WriteTo(ios);
        WriteCaveTo(ios);
        WriteStoreTo(ios);
        WriteSoulTo(ios);
        WriteChildTo(ios);
        WriteFormationTo(ios);
        WritePetsTo(ios);
        WriteEquipTo(ios);
    }
}

/*
 * The packets of the sect: joining a sect (with the goods of its joining gift), the sect notice
 * (published, and pulled with PullInfo GetSectNotice), the formation's level-up, and the sacred-land
 * contest's sect points (pulled with PullInfo PVPResMapSectPoint) and its sect reward.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    public class C2S_SetSect : PacketBase
    {
        public Sect.SectType Sect;
        public override short NetCode { get { return (short)NetCode_S.SetSect; } }
        public override void ReadFrom(BinaryReader ios) { Sect = (Sect.SectType)ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Sect); }
    }

    /// <summary>The sect joined and the goods its joining gift gave.</summary>
    public class S2C_SetSect : PacketBase
    {
        public Sect.SectType Sect;
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.SetSect; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Sect = (Sect.SectType)ios.ReadByte();
            GoodsList = SectPacketUtils.ReadGoods(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Sect);
            SectPacketUtils.WriteGoods(ios, GoodsList);
        }
    }

    public class C2S_SetSectNotice : PacketBase
    {
        public string Content = string.Empty;
        public override short NetCode { get { return (short)NetCode_S.SetSectNotice; } }
        public override void ReadFrom(BinaryReader ios) { Content = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Content); }
    }

    /// <summary>The sect's notice: who published it, when, and its text (also the data of a GetSectNotice pull).</summary>
    public class S2C_SetSectNotice : PacketBase
    {
        public string PlayerName = string.Empty;
        public long SetTime;
        public string Content = string.Empty;
        public override short NetCode { get { return (short)NetCode_S.SetSectNotice; } }

        public override void ReadFrom(BinaryReader ios)
        {
            PlayerName = NetUtils.ReadUTF(ios);
            SetTime = ios.ReadInt64();
            Content = NetUtils.ReadUTF(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            NetUtils.WriteUTF(ios, PlayerName);
            ios.Write(SetTime);
            NetUtils.WriteUTF(ios, Content);
        }
    }

    public class C2S_FormatLevelUp : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.FormatLevelUp; } }
    }

    /// <summary>The formation's new row and the spirit stones left.</summary>
    public class S2C_FormatLevelUp : PacketBase
    {
        public int FormatId;
        public long Gold;
        public override short NetCode { get { return (short)NetCode_S.FormatLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            FormatId = ios.ReadInt32();
            Gold = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(FormatId);
            ios.Write(Gold);
        }
    }

    /// <summary>The data of a PVPResMapSectPoint pull: each sect's points (by sect from 1), the contest's session, the session whose reward the role took, and its entries this session.</summary>
    public class PullPVPResSectPoint : PacketBase
    {
        public List<int> SectPoints = new List<int>();
        public int Session;
        public int RewardSession;
        public int EnterNum;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            SectPoints = new List<int>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                SectPoints.Add(ios.ReadInt32());
            }
            Session = ios.ReadInt32();
            RewardSession = ios.ReadInt32();
            EnterNum = ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)SectPoints.Count);
            foreach (int point in SectPoints)
            {
                ios.Write(point);
            }
            ios.Write(Session);
            ios.Write(RewardSession);
            ios.Write((byte)EnterNum);
        }
    }

    public class C2S_PVPResMapSectReward : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.PVPResMapSectReward; } }
    }

    /// <summary>The goods of the sect reward and the session it was taken for.</summary>
    public class S2C_PVPResMapSectReward : PacketBase
    {
        public int RewardSession;
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.PVPResMapSectReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            RewardSession = ios.ReadInt32();
            GoodsList = SectPacketUtils.ReadGoods(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(RewardSession);
            SectPacketUtils.WriteGoods(ios, GoodsList);
        }
    }

    /// <summary>A list of goods: a one-byte count, then each good's kind, id and amount.</summary>
    public static class SectPacketUtils
    {
        public static List<GoodsDrop> ReadGoods(BinaryReader ios)
        {
            List<GoodsDrop> list = new List<GoodsDrop>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                Loot.LootType type = (Loot.LootType)ios.ReadByte();
                int idx = ios.ReadInt32();
                list.Add(new GoodsDrop(idx, ios.ReadInt32(), type));
            }
            return list;
        }

        public static void WriteGoods(BinaryWriter ios, List<GoodsDrop> list)
        {
            ios.Write((byte)list.Count);
            foreach (GoodsDrop drop in list)
            {
                ios.Write((byte)drop.MyType);
                ios.Write(drop.GoodsIdx);
                ios.Write(drop.Amount);
            }
        }
    }
}

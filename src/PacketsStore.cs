/*
 * The packets of the store and of payment: buying goods of a shop (the goods, the shop and the
 * count; the reply is what the buyer got and the wealth left), the pay order the server makes for
 * a recharge (its number and the order text the payment channel is handed), the app store's
 * receipt sent for verification, and claiming the first-charge reward.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    public class C2S_BuyProduct : PacketBase
    {
        public int GoodsId;
        public int StoreId;
        public int Num;
        public override short NetCode { get { return (short)NetCode_S.BuyProduct; } }

        public override void ReadFrom(BinaryReader ios)
        {
            GoodsId = ios.ReadInt32();
            StoreId = ios.ReadInt32();
            Num = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(GoodsId);
            ios.Write(StoreId);
            ios.Write(Num);
        }
    }

    /// <summary>The goods bought, and the buyer's spirit stones and jade after paying.</summary>
    public class S2C_BuyProduct : PacketBase
    {
        public List<GoodsDrop> TranslateList = new List<GoodsDrop>();
        public long Gold;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.BuyProduct; } }

        public override void ReadFrom(BinaryReader ios)
        {
            TranslateList = StorePackets.ReadDrops(ios);
            Gold = ios.ReadInt64();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            StorePackets.WriteDrops(ios, TranslateList);
            ios.Write(Gold);
            ios.Write(Diamond);
        }
    }

    /// <summary>The order made for a recharge: its number, and the text the payment channel is handed.</summary>
    public class S2C_CreatePayOrder : PacketBase
    {
        public PurchaserChannel Channel;
        public int RechargeId;
        public string OrderIdx = string.Empty;
        public string OrderInfo = string.Empty;
        public override short NetCode { get { return (short)NetCode_S.CreatePayOrder; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Channel = (PurchaserChannel)ios.ReadByte();
            RechargeId = ios.ReadInt32();
            OrderIdx = NetUtils.ReadUTF(ios);
            OrderInfo = NetUtils.ReadUTF(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Channel);
            ios.Write(RechargeId);
            NetUtils.WriteUTF(ios, OrderIdx);
            NetUtils.WriteUTF(ios, OrderInfo);
        }
    }

    public class C2S_VerifyPayOrder : PacketBase
    {
        public string ProductId = string.Empty;
        public string TransactionId = string.Empty;
        public string Store = string.Empty;
        public string Payload = string.Empty;
        public override short NetCode { get { return (short)NetCode_S.VerifyPayOrder; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ProductId = NetUtils.ReadUTF(ios);
            TransactionId = NetUtils.ReadUTF(ios);
            Store = NetUtils.ReadUTF(ios);
            Payload = NetUtils.ReadUTF(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            NetUtils.WriteUTF(ios, ProductId);
            NetUtils.WriteUTF(ios, TransactionId);
            NetUtils.WriteUTF(ios, Store);
            NetUtils.WriteUTF(ios, Payload);
        }
    }

    public class C2S_GetFirstChargeReward : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.GetFirstChargeReward; } }
    }

    /// <summary>The goods the first-charge reward gave.</summary>
    public class S2C_GetFirstChargeReward : PacketBase
    {
        public List<GoodsDrop> Drops = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.GetFirstChargeReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Drops = StorePackets.ReadDrops(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            StorePackets.WriteDrops(ios, Drops);
        }
    }

    /// <summary>A list of goods: a one-byte count, then each one's kind, id and amount.</summary>
    public static class StorePackets
    {
        public static List<GoodsDrop> ReadDrops(BinaryReader ios)
        {
            List<GoodsDrop> drops = new List<GoodsDrop>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                Loot.LootType type = (Loot.LootType)ios.ReadByte();
                int idx = ios.ReadInt32();
                drops.Add(new GoodsDrop(idx, ios.ReadInt32(), type));
            }
            return drops;
        }

        public static void WriteDrops(BinaryWriter ios, List<GoodsDrop> drops)
        {
            ios.Write((byte)drops.Count);
            foreach (GoodsDrop drop in drops)
            {
                ios.Write((byte)drop.MyType);
                ios.Write(drop.GoodsIdx);
                ios.Write(drop.Amount);
            }
        }
    }
}

/*
 * The packets of the festival (节日活动): the festival's state (a Festivity pull: the festival that
 * runs, the daily sign-in and the mining map's entries), the daily sign-in's reward, and the allies'
 * world boss (a FestivityWorldBoss pull: the damage dealt, the leaders, the role's own damage, the
 * stage rewards taken and the allies that fought today) with its stage rewards. The "Pull" classes
 * are the data of a PullInfo reply of their kind.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    /// <summary>A leader of the world boss's damage: the role's name and its damage.</summary>
    public class WorldBossDamage : PacketBase
    {
        public string PlayerName = string.Empty;
        public long Damge;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            PlayerName = NetUtils.ReadUTF(ios);
            Damge = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            NetUtils.WriteUTF(ios, PlayerName);
            ios.Write(Damge);
        }
    }

    /// <summary>The data of a Festivity pull: the festival that runs, the days signed in, whether today's is taken, the mining map's entries today, and when the day turns.</summary>
    public class PullFestivity : PacketBase
    {
        public int FestivityId;
        public int DailyLoginRewardNum;
        public bool IsDailyLoginGetReward;
        public int SearchMapNum;
        public long NextRefreshTime;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            FestivityId = ios.ReadInt32();
            DailyLoginRewardNum = ios.ReadByte();
            IsDailyLoginGetReward = ios.ReadBoolean();
            SearchMapNum = ios.ReadByte();
            NextRefreshTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(FestivityId);
            ios.Write((byte)DailyLoginRewardNum);
            ios.Write(IsDailyLoginGetReward);
            ios.Write((byte)SearchMapNum);
            ios.Write(NextRefreshTime);
        }
    }

    /// <summary>
    /// The data of a FestivityWorldBoss pull (also pushed after a fight): the damage the boss has
    /// suffered, the top total and single damages (a flag before each), the role's own, the stage
    /// rewards taken, the allies that fought today, and when to ask again.
    /// </summary>
    public class PullFestivityWorldBoss : PacketBase
    {
        public long CurBossSufferDamage;
        public WorldBossDamage FirstDamgeTotal;
        public WorldBossDamage FirstDamgeOnce;
        public long ChildWorldBossDamageAll;
        public int ChildWorldBossDamageOnce;
        public int BossRewardNum;
        public List<int> DeadChildList = new List<int>();
        public long NextFreshTime;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            CurBossSufferDamage = ios.ReadInt64();
            FirstDamgeTotal = ReadDamage(ios);
            FirstDamgeOnce = ReadDamage(ios);
            ChildWorldBossDamageAll = ios.ReadInt64();
            ChildWorldBossDamageOnce = ios.ReadInt32();
            BossRewardNum = ios.ReadByte();
            DeadChildList = new List<int>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                DeadChildList.Add(ios.ReadInt32());
            }
            NextFreshTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(CurBossSufferDamage);
            WriteDamage(ios, FirstDamgeTotal);
            WriteDamage(ios, FirstDamgeOnce);
            ios.Write(ChildWorldBossDamageAll);
            ios.Write(ChildWorldBossDamageOnce);
            ios.Write((byte)BossRewardNum);
            ios.Write((byte)DeadChildList.Count);
            foreach (int idx in DeadChildList)
            {
                ios.Write(idx);
            }
            ios.Write(NextFreshTime);
        }

        private static WorldBossDamage ReadDamage(BinaryReader ios)
        {
            if (!ios.ReadBoolean())
            {
                return null;
            }
            WorldBossDamage damage = new WorldBossDamage();
            damage.ReadFrom(ios);
            return damage;
        }

        private static void WriteDamage(BinaryWriter ios, WorldBossDamage damage)
        {
            ios.Write(damage != null);
            if (damage != null)
            {
                damage.WriteTo(ios);
            }
        }
    }

    public class C2S_GetDailyLoginReward : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.GetDailyLoginReward; } }
    }

    /// <summary>Today's sign-in taken: the days signed in after it and the goods given.</summary>
    public class S2C_GetDailyLoginReward : PacketBase
    {
        public int DailyLoginRewardNum;
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.GetDailyLoginReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            DailyLoginRewardNum = ios.ReadByte();
            GoodsList = SectPacketUtils.ReadGoods(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)DailyLoginRewardNum);
            SectPacketUtils.WriteGoods(ios, GoodsList);
        }
    }

    public class C2S_GetChildWorldBossReward : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.GetChildWorldBossReward; } }
    }

    /// <summary>The world boss's stage rewards taken: the stages claimed after it and the goods given.</summary>
    public class S2C_GetChildWorldBossReward : PacketBase
    {
        public int BossRewardNum;
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.GetChildWorldBossReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            BossRewardNum = ios.ReadByte();
            GoodsList = SectPacketUtils.ReadGoods(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)BossRewardNum);
            SectPacketUtils.WriteGoods(ios, GoodsList);
        }
    }
}

namespace NetPacket
{
    /// <summary>A good bought under a limit: its Commodity idx, how many were bought and the limit.</summary>
    public class ShopBuyItem : PacketBase
    {
        public int Idx;
        public int BuyNum;
        public int LimitNum;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Idx = ios.ReadInt32();
            BuyNum = ios.ReadInt16();
            LimitNum = ios.ReadInt16();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Idx);
            ios.Write((short)BuyNum);
            ios.Write((short)LimitNum);
        }
    }

    /// <summary>The data of a ShopBuyInfo pull: the limited goods and what was bought of them, and when the counts start again.</summary>
    public class PullShopBuyInfo : PacketBase
    {
        public List<ShopBuyItem> Items = new List<ShopBuyItem>();
        public long NextRefreshTime;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Items = new List<ShopBuyItem>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                ShopBuyItem item = new ShopBuyItem();
                item.ReadFrom(ios);
                Items.Add(item);
            }
            NextRefreshTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Items.Count);
            foreach (ShopBuyItem item in Items)
            {
                item.WriteTo(ios);
            }
            ios.Write(NextRefreshTime);
        }
    }
}

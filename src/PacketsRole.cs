/*
 * The packets of the role: create, enter the game, rebirth, name and head icon, and the pay order
 * a channel payment asks the server for.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    /// <summary>
    /// Most classes pair a NetCode_S value with a ReadFrom and a WriteTo that take the same fields
    /// in the same order, and a request and its reply share one code. Small values are narrowed on
    /// the wire: a sex and a pay channel go as one byte, and strings go through NetUtils' UTF
    /// helpers. The enter-game reply is the only nested one: the GamePlayer record first, then a
    /// bag list with a 16-bit count, then the server's clock.
    /// </summary>
    public class C2S_CreateRole : PacketBase
    {
        public Hero.Sex Sex;
        public override short NetCode { get { return (short)NetCode_S.CreateRole; } }
        public override void ReadFrom(BinaryReader ios) { Sex = (Hero.Sex)ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Sex); }
    }

    public class S2C_CreateRole : PacketBase
    {
        /// <summary>
        /// The same 32-bit uid that C2S_EnterGame carries.
        /// </summary>
        public int RoleUid;
        public override short NetCode { get { return (short)NetCode_S.CreateRole; } }
        public override void ReadFrom(BinaryReader ios) { RoleUid = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(RoleUid); }
    }

    public class C2S_EnterGame : PacketBase
    {
        public int RoleUid;
        public override short NetCode { get { return (short)NetCode_S.EnterGame; } }
        public override void ReadFrom(BinaryReader ios) { RoleUid = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(RoleUid); }
    }

    /// <summary>The role's data, the goods in its bag and the server's clock.</summary>
    public class S2C_EnterGame : PacketBase
    {
        public GamePlayer Player = new GamePlayer();
        public List<NetSnapshotItem> Items = new List<NetSnapshotItem>();
        public long ServerTime;
        public override short NetCode { get { return (short)NetCode_S.EnterGame; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // Each read starts from a fresh GamePlayer and a fresh list, so a packet read a second
            // time keeps nothing from the first read.
            Player = new GamePlayer();
            Player.ReadFrom(ios);
            Items = new List<NetSnapshotItem>();
            // The count is a signed 16-bit value, so the bag holds at most 32767 entries. A count
            // of 3 reads three snapshots, and a count of zero or less reads none.
            int num = ios.ReadInt16();
            for (int i = 0; i < num; i++)
            {
                NetSnapshotItem item = new NetSnapshotItem();
                item.ReadFrom(ios);
                Items.Add(item);
            }
            // The clock comes after the whole bag, so the bag has to be read in full before
            // ServerTime can be reached.
            ServerTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            Player.WriteTo(ios);
            // The count is cast to short here, matching the ReadInt16 on the reading side.
            ios.Write((short)Items.Count);
            foreach (NetSnapshotItem item in Items)
            {
                // Each snapshot is written field by field: Pos narrowed to a short, then Idx and
                // Num. This must stay in step with what NetSnapshotItem.ReadFrom reads.
                ios.Write((short)item.Pos);
                ios.Write(item.Idx);
                ios.Write(item.Num);
            }
            ios.Write(ServerTime);
        }
    }

    public class C2S_HeroRebirth : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.HeroRebirth; } }
    }

    /// <summary>The jade paid into the role so far, which rebirth keeps.</summary>
    public class S2C_HeroRebirth : PacketBase
    {
        public int PayDiamond;
        public override short NetCode { get { return (short)NetCode_S.HeroRebirth; } }
        public override void ReadFrom(BinaryReader ios) { PayDiamond = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(PayDiamond); }
    }

    public class C2S_HeroRebirthVerity : PacketBase
    {
        public Hero.Sex Sex;
        public override short NetCode { get { return (short)NetCode_S.HeroRebirthVerity; } }
        /// <summary>
        /// The sex for the reborn role goes as one byte, as in C2S_CreateRole, so Hero.Sex values
        /// must stay below 256.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Sex = (Hero.Sex)ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Sex); }
    }

    public class S2C_HeroRebirthVerity : PacketBase
    {
        /// <summary>
        /// Defines no fields, only its code.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.HeroRebirthVerity; } }
    }

    public class C2S_SetPlayerName : PacketBase
    {
        public string Name;
        public bool IsChange;
        public override short NetCode { get { return (short)NetCode_S.SetPlayerName; } }
        /// <summary>
        /// The name is read first and IsChange after it. Changing the order on only one side would
        /// misread both fields.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Name = NetUtils.ReadUTF(ios); IsChange = ios.ReadBoolean(); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Name); ios.Write(IsChange); }
    }

    public class S2C_SetPlayerName : PacketBase
    {
        public string Name;
        public override short NetCode { get { return (short)NetCode_S.SetPlayerName; } }
        public override void ReadFrom(BinaryReader ios) { Name = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Name); }
    }

    public class C2S_SetIcon : PacketBase
    {
        public int Icon;
        public override short NetCode { get { return (short)NetCode_S.SetIcon; } }
        public override void ReadFrom(BinaryReader ios) { Icon = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(Icon); }
    }

    public class S2C_SetIcon : PacketBase
    {
        public int Icon;
        public override short NetCode { get { return (short)NetCode_S.SetIcon; } }
        public override void ReadFrom(BinaryReader ios) { Icon = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(Icon); }
    }

    public class C2S_CreatePayOrder : PacketBase
    {
        public PurchaserChannel Channel;
        public int RechargeId;
        public string ServerIdx;
        public override short NetCode { get { return (short)NetCode_S.CreatePayOrder; } }
        /// <summary>
        /// The channel goes as one byte, so PurchaserChannel values must fit in 0 to 255. ServerIdx
        /// is sent as a string rather than a number.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Channel = (PurchaserChannel)ios.ReadByte(); RechargeId = ios.ReadInt32(); ServerIdx = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Channel); ios.Write(RechargeId); NetUtils.WriteUTF(ios, ServerIdx); }
    }
}

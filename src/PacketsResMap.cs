/*
 * The packets of the sacred lands: entering one (a sect's own sacred land, walked by dice, or the
 * contest's map of another sect, raided node by node), a dice move with what the steps gave, a raid
 * on the next node's holder (its battle comes after as an EnterPVE report), and leaving. The
 * replies carry the walk's state, which MessageBridge puts into ActivityData. The reply to leaving a
 * contest map (S2C_PVPResMapEnd) carries Window_PVPResourceMap's enum of how the walk ended.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    public class C2S_EnterResMap : PacketBase
    {
        public bool UseDiamond;
        public int MapId;
        public override short NetCode { get { return (short)NetCode_S.EnterResMap; } }

        public override void ReadFrom(BinaryReader ios)
        {
            UseDiamond = ios.ReadBoolean();
            MapId = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(UseDiamond);
            ios.Write(MapId);
        }
    }

    /// <summary>
    /// The map entered and the walk's state: the step reached on the walk list and the entries
    /// used; for a sect's sacred land the moves made and the state for the next move, for a
    /// contest map (IsPVP) the points taken, whether the role lies defeated, its revivals and the
    /// holders of the walk's nodes (one a step).
    /// </summary>
    public class S2C_EnterResMap : PacketBase
    {
        public int MapId;
        public bool IsPVP;
        public int MoveIndex;
        public int EnterNum;
        public int ActionNum;
        public int Event;
        public int Point;
        public bool IsDead;
        public int ReviveNum;
        public List<NetRankBotting.RankItem> Players = new List<NetRankBotting.RankItem>();
        public override short NetCode { get { return (short)NetCode_S.EnterResMap; } }

        public override void ReadFrom(BinaryReader ios)
        {
            MapId = ios.ReadInt32();
            IsPVP = ios.ReadBoolean();
            MoveIndex = ios.ReadInt16();
            EnterNum = ios.ReadByte();
            ActionNum = ios.ReadByte();
            Event = ios.ReadInt32();
            Point = ios.ReadInt32();
            IsDead = ios.ReadBoolean();
            ReviveNum = ios.ReadByte();
            Players = new List<NetRankBotting.RankItem>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                NetRankBotting.RankItem item = new NetRankBotting.RankItem();
                item.ReadFrom(ios);
                Players.Add(item);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(MapId);
            ios.Write(IsPVP);
            ios.Write((short)MoveIndex);
            ios.Write((byte)EnterNum);
            ios.Write((byte)ActionNum);
            ios.Write(Event);
            ios.Write(Point);
            ios.Write(IsDead);
            ios.Write((byte)ReviveNum);
            ios.Write((byte)Players.Count);
            foreach (NetRankBotting.RankItem item in Players)
            {
                item.WriteTo(ios);
            }
        }
    }

    public class C2S_ResMapDice : PacketBase
    {
        public bool UseDiamond;
        public override short NetCode { get { return (short)NetCode_S.ResMapDice; } }
        public override void ReadFrom(BinaryReader ios) { UseDiamond = ios.ReadBoolean(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(UseDiamond); }
    }

    /// <summary>The dice thrown, the step reached, the moves made, the state for the next move, the jade left and the goods of the steps walked.</summary>
    public class S2C_ResMapDice : PacketBase
    {
        public int DiceNum;
        public int MoveIndex;
        public int ActionNum;
        public int Event;
        public long Diamond;
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.ResMapDice; } }

        public override void ReadFrom(BinaryReader ios)
        {
            DiceNum = ios.ReadByte();
            MoveIndex = ios.ReadInt16();
            ActionNum = ios.ReadByte();
            Event = ios.ReadInt32();
            Diamond = ios.ReadInt64();
            GoodsList = SectPacketUtils.ReadGoods(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)DiceNum);
            ios.Write((short)MoveIndex);
            ios.Write((byte)ActionNum);
            ios.Write(Event);
            ios.Write(Diamond);
            SectPacketUtils.WriteGoods(ios, GoodsList);
        }
    }

    public class C2S_ResMapEnd : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.ResMapEnd; } }
    }

    /// <summary>Whether the sacred land was walked to its end.</summary>
    public class S2C_ResMapEnd : PacketBase
    {
        public bool IsSuccess;
        public override short NetCode { get { return (short)NetCode_S.ResMapEnd; } }
        public override void ReadFrom(BinaryReader ios) { IsSuccess = ios.ReadBoolean(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(IsSuccess); }
    }

    public class C2S_PVPResMapEnterPVE : PacketBase
    {
        public bool UseDiamond;
        public override short NetCode { get { return (short)NetCode_S.PVPResMapEnterPVE; } }
        public override void ReadFrom(BinaryReader ios) { UseDiamond = ios.ReadBoolean(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(UseDiamond); }
    }

    /// <summary>A raid's outcome: won or not, the goods won, and the walk's state after it (the jade left after a paid revival).</summary>
    public class S2C_PVPResMapEnterPVE : PacketBase
    {
        public bool Result;
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public int MoveIndex;
        public int Point;
        public bool IsDead;
        public int ReviveNum;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.PVPResMapEnterPVE; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Result = ios.ReadBoolean();
            GoodsList = SectPacketUtils.ReadGoods(ios);
            MoveIndex = ios.ReadInt16();
            Point = ios.ReadInt32();
            IsDead = ios.ReadBoolean();
            ReviveNum = ios.ReadByte();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Result);
            SectPacketUtils.WriteGoods(ios, GoodsList);
            ios.Write((short)MoveIndex);
            ios.Write(Point);
            ios.Write(IsDead);
            ios.Write((byte)ReviveNum);
            ios.Write(Diamond);
        }
    }

    public class C2S_PVPResMapEnd : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.PVPResMapEnd; } }
    }

    /// <summary>How a contest walk ended, the sect's points gained and the points the role took.</summary>
    public class S2C_PVPResMapEnd : PacketBase
    {
        public Window_PVPResourceMap.PVPResEndType EndType;
        public int SectPoint;
        public int GetPoint;
        public override short NetCode { get { return (short)NetCode_S.PVPResMapEnd; } }

        public override void ReadFrom(BinaryReader ios)
        {
            EndType = (Window_PVPResourceMap.PVPResEndType)ios.ReadByte();
            SectPoint = ios.ReadInt32();
            GetPoint = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)EndType);
            ios.Write(SectPoint);
            ios.Write(GetPoint);
        }
    }
}

/*
 * The packets of the world hub: another player's profile, the players met on the fairy map (a
 * FairyMapPlayer pull), the finished travel sites (a FinishedTravelMap pull), the map events whose
 * reward waits (a MapEvent pull, which the server sends as the role enters the game), starting an
 * idle travel, its snapshot and doing a travel event, and the partners (their pull, a visit, its
 * event and the friendship reward).
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    public class C2S_PullOtherRoleInfo : PacketBase
    {
        public int PlayerUid;
        public override short NetCode { get { return (short)NetCode_S.PullOtherRoleInfo; } }
        public override void ReadFrom(BinaryReader ios) { PlayerUid = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(PlayerUid); }
    }

    public class S2C_PullOtherRoleInfo : PacketBase
    {
        public NetRankBotting.OtherRoleInfo OtherRole = new NetRankBotting.OtherRoleInfo();
        public override short NetCode { get { return (short)NetCode_S.PullOtherRoleInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            OtherRole = new NetRankBotting.OtherRoleInfo();
            OtherRole.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios) { OtherRole.WriteTo(ios); }
    }

    /// <summary>The data of a FairyMapPlayer pull: the players met on the fairy map, NPCs with uid 0.</summary>
    public class PullFairyMapPlayer : PacketBase
    {
        public List<NetRankBotting.RankItem> Players = new List<NetRankBotting.RankItem>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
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
            ios.Write((byte)Players.Count);
            foreach (NetRankBotting.RankItem item in Players)
            {
                item.WriteTo(ios);
            }
        }
    }

    /// <summary>The data of a FinishedTravelMap pull: the travel sites whose travel was finished.</summary>
    public class PullFinishedTravel : PacketBase
    {
        public List<int> TravelList = new List<int>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }
        public override void ReadFrom(BinaryReader ios) { TravelList = NetUtils.ReadInts(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteInts(ios, TravelList); }
    }

    /// <summary>The data of a MapEvent pull: the map events whose reward waits to be taken.</summary>
    public class PullMapEvent : PacketBase
    {
        public List<int> EventList = new List<int>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }
        public override void ReadFrom(BinaryReader ios) { EventList = NetUtils.ReadInts(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteInts(ios, EventList); }
    }

    /// <summary>The travel events met, each with the small events done (all of them for an event done).</summary>
    public class PullTravelEventHistory : PacketBase
    {
        public List<TravelEventProgress> Events = new List<TravelEventProgress>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }
        public override void ReadFrom(BinaryReader ios) { Events = WorldPackets.ReadProgress(ios); }
        public override void WriteTo(BinaryWriter ios) { WorldPackets.WriteProgress(ios, Events); }
    }

    public class C2S_StartTravel : PacketBase
    {
        public int TravelId;
        public override short NetCode { get { return (short)NetCode_S.TravelStart; } }
        public override void ReadFrom(BinaryReader ios) { TravelId = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(TravelId); }
    }

    /// <summary>The travel started: its site and start, the next event it meets and when, and the events met (with the small events done of each).</summary>
    public class S2C_StartTravel : PacketBase
    {
        public int TravelId;
        public long StartTime;
        public int NextEvent;
        public long NextEventTime;
        public List<TravelEventProgress> Events = new List<TravelEventProgress>();
        public override short NetCode { get { return (short)NetCode_S.TravelStart; } }

        public override void ReadFrom(BinaryReader ios)
        {
            TravelId = ios.ReadInt32();
            StartTime = ios.ReadInt64();
            NextEvent = ios.ReadInt32();
            NextEventTime = ios.ReadInt64();
            Events = WorldPackets.ReadProgress(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(TravelId);
            ios.Write(StartTime);
            ios.Write(NextEvent);
            ios.Write(NextEventTime);
            WorldPackets.WriteProgress(ios, Events);
        }
    }

    /// <summary>The idle travel's push: its site and start, and the income it paid for the minutes gone since it last paid.</summary>
    public class S2C_SnapShotTravelBotting : PacketBase
    {
        public int TravelId;
        public long StartTime;
        public List<GoodsDrop> Drops = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.SnapShotTravelBotting; } }

        public override void ReadFrom(BinaryReader ios)
        {
            TravelId = ios.ReadInt32();
            StartTime = ios.ReadInt64();
            Drops = StorePackets.ReadDrops(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(TravelId);
            ios.Write(StartTime);
            StorePackets.WriteDrops(ios, Drops);
        }
    }

    public class C2S_FinishTravelEvent : PacketBase
    {
        public int EventId;
        public override short NetCode { get { return (short)NetCode_S.FinishTravelEvent; } }
        public override void ReadFrom(BinaryReader ios) { EventId = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(EventId); }
    }

    /// <summary>A small event done: whether it succeeded, the small events of the event done after it (EventIndex), and the goods it gave.</summary>
    public class S2C_FinishTravelEvent : PacketBase
    {
        public int EventId;
        public bool IsSucessed;
        public int EventIndex;
        public GoodsDrop[] GoodsDrops;
        public override short NetCode { get { return (short)NetCode_S.FinishTravelEvent; } }

        public override void ReadFrom(BinaryReader ios)
        {
            EventId = ios.ReadInt32();
            IsSucessed = ios.ReadBoolean();
            EventIndex = ios.ReadByte();
            GoodsDrops = WorldPackets.ReadGoods(ios).ToArray();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(EventId);
            ios.Write(IsSucessed);
            ios.Write((byte)EventIndex);
            WorldPackets.WriteGoods(ios, GoodsDrops ?? new GoodsDrop[0]);
        }
    }

    /// <summary>The data of a PartnerInfo pull, as PartnerAccessor.Read reads it.</summary>
    public class PullPartnerInfo : PacketBase
    {
        public int VisitNum;
        public bool IsBattleEventFinished;
        public int CurVisitNpc;
        public int CurVisitEvent;
        public long VisitLastFreshTime;
        public List<PartnerInfo> Infos = new List<PartnerInfo>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)VisitNum);
            ios.Write(IsBattleEventFinished);
            ios.Write(CurVisitNpc);
            ios.Write(CurVisitEvent);
            ios.Write(VisitLastFreshTime);
            ios.Write((byte)Infos.Count);
            foreach (PartnerInfo info in Infos)
            {
                ios.Write((byte)info.Score);
                ios.Write((byte)info.MPartnerState);
                ios.Write(info.NpcIdx);
            }
        }
    }

    public class C2S_VisitPartner : PacketBase
    {
        public int Level;
        public override short NetCode { get { return (short)NetCode_S.VisitPartner; } }
        public override void ReadFrom(BinaryReader ios) { Level = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(Level); }
    }

    /// <summary>The partner met; the visits left and the visit's event come in the SnapshotVisitInfo before it.</summary>
    public class S2C_VisitPartner : PacketBase
    {
        public int NpcIdx;
        public override short NetCode { get { return (short)NetCode_S.VisitPartner; } }
        public override void ReadFrom(BinaryReader ios) { NpcIdx = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(NpcIdx); }
    }

    public class C2S_FinishVisitTask : PacketBase
    {
        public int FinishType;
        public override short NetCode { get { return (short)NetCode_S.FinishVisitTask; } }
        public override void ReadFrom(BinaryReader ios) { FinishType = ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)FinishType); }
    }

    /// <summary>The friendship the visit's event gave, and the role's wealth after what it paid.</summary>
    public class S2C_FinishVisitTask : PacketBase
    {
        public int Score;
        public long Gold;
        public long Diamond;
        public long Potential;
        public override short NetCode { get { return (short)NetCode_S.FinishVisitTask; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Score = ios.ReadInt32();
            Gold = ios.ReadInt64();
            Diamond = ios.ReadInt64();
            Potential = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Score);
            ios.Write(Gold);
            ios.Write(Diamond);
            ios.Write(Potential);
        }
    }

    public class S2C_GetVisitTask : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.GetVisitTask; } }
    }

    public class C2S_GetPartnerAward : PacketBase
    {
        public int PartnerIdx;
        public override short NetCode { get { return (short)NetCode_S.GetPartnerAward; } }
        public override void ReadFrom(BinaryReader ios) { PartnerIdx = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(PartnerIdx); }
    }

    /// <summary>The partner whose friendship reward was taken, and the goods it gave.</summary>
    public class S2C_GetPartnerAward : PacketBase
    {
        public int PartnerIdx;
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.GetPartnerAward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            PartnerIdx = ios.ReadInt32();
            GoodsList = WorldPackets.ReadGoods(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(PartnerIdx);
            WorldPackets.WriteGoods(ios, GoodsList);
        }
    }

    /// <summary>The lists the world's packets share.</summary>
    public static class WorldPackets
    {
        public static List<TravelEventProgress> ReadProgress(BinaryReader ios)
        {
            List<TravelEventProgress> list = new List<TravelEventProgress>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                list.Add(new TravelEventProgress { TravelEventID = ios.ReadInt32(), FinishSmallEventNum = ios.ReadByte() });
            }
            return list;
        }

        public static void WriteProgress(BinaryWriter ios, List<TravelEventProgress> list)
        {
            ios.Write((byte)list.Count);
            foreach (TravelEventProgress progress in list)
            {
                ios.Write(progress.TravelEventID);
                ios.Write((byte)progress.FinishSmallEventNum);
            }
        }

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

        public static void WriteGoods(BinaryWriter ios, IList<GoodsDrop> list)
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

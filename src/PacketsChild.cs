/*
 * The packets of the allies (盟友): the development (start, each choice, keeping or discarding the
 * result), comprehending and forgetting spells, the level-ups and the expedition, and the tower. A reply that changes the role carries the role's
 * values after the change (jade, potential, the ally, the development). The "Pull" classes are the
 * data of a PullInfo reply of their kind.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    /// <summary>PullInfo ChildDevelopInfo: the development, then (when asked) the partners' data the allies unlock from.</summary>
    public class PullChildDevelop : PacketBase
    {
        /// <summary>
        /// Develop is created along with the packet, so ReadFrom fills it in place and it is never
        /// null. Partner, by contrast, stays null unless the reply carries the partners' data.
        /// </summary>
        public ChildDevelopAccessor Develop = new ChildDevelopAccessor();
        /// <summary>
        /// Partner is null when the reply carries no partners' data. A boolean on the wire, written
        /// just after the development, tells the reader which case it is.
        /// </summary>
        public PartnerAccessor Partner;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        /// <summary>
        /// Reads the development first, then one boolean. Only when that boolean is true is a
        /// PartnerAccessor built and filled by its own Read, so the order here must match WriteTo:
        /// development, flag, then the partners' data.
        /// </summary>
        public override void ReadFrom(BinaryReader ios)
        {
            Develop.ReadFrom(ios);
            if (ios.ReadBoolean())
            {
                Partner = new PartnerAccessor();
                Partner.Read(ios);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            Develop.WriteTo(ios);
            // The flag written here is the boolean that ReadFrom tests. With a null Partner the
            // reply ends one byte after the development, and nothing of the partners follows.
            ios.Write(Partner != null);
            if (Partner != null)
            {
                // The partner fields are written one by one in this order: visit count,
                // battle-event flag, current visit NPC, current visit event, last fresh time, then
                // the partner records. The byte casts keep only the low eight bits, so a VisitNum
                // of 300 goes out as 44.
                ios.Write((byte)Partner.VisitNum);
                ios.Write(Partner.isBattleEventFinished);
                ios.Write(Partner.CurVisitNpc);
                ios.Write(Partner.CurVisitEvent);
                ios.Write(Partner.VisitLastFreshTime);
                // The record count goes as one byte, followed by one record per dictionary value
                // in enumeration order. The dictionary keys themselves are not written, so a
                // reader gets the records in sequence with no key attached.
                ios.Write((byte)Partner.PartnerInfos.Count);
                foreach (PartnerInfo info in Partner.PartnerInfos.Values)
                {
                    // Each record is Score and MPartnerState as one byte each, followed by NpcIdx
                    // at its own width. A Score of 256 would go out as 0.
                    ios.Write((byte)info.Score);
                    ios.Write((byte)info.MPartnerState);
                    ios.Write(info.NpcIdx);
                }
            }
        }
    }

    public class C2S_ChildDevelopStart : PacketBase
    {
        /// <summary>
        /// The request is ChildIdx as four bytes followed by UseDiamond as one byte, five bytes in
        /// all, read back in the same order.
        /// </summary>
        public int ChildIdx;
        public bool UseDiamond;
        public override short NetCode { get { return (short)NetCode_S.ChildDevelopStart; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ChildIdx = ios.ReadInt32();
            UseDiamond = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(ChildIdx);
            ios.Write(UseDiamond);
        }
    }

    /// <summary>The jade and potential left, and the development begun.</summary>
    public class S2C_ChildDevelopStart : PacketBase
    {
        /// <summary>
        /// Diamond and Potential are the role's totals after the start has been paid for. They come
        /// before the development, so ReadFrom must take both Int64 values before handing the
        /// stream to Develop.
        /// </summary>
        public long Diamond;
        public long Potential;
        public ChildDevelopAccessor Develop = new ChildDevelopAccessor();
        public override short NetCode { get { return (short)NetCode_S.ChildDevelopStart; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Diamond = ios.ReadInt64();
            Potential = ios.ReadInt64();
            Develop.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Diamond);
            ios.Write(Potential);
            Develop.WriteTo(ios);
        }
    }

    public class C2S_ChildDevelop : PacketBase
    {
        /// <summary>
        /// ResultIdx is the whole body of the request, one Int32 naming the result picked.
        /// </summary>
        public int ResultIdx;
        public override short NetCode { get { return (short)NetCode_S.ChildDevelop; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ResultIdx = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(ResultIdx);
        }
    }

    /// <summary>The attributes the choice changed (their values less num_child_prom_start), the development after it, and the ally a first development made (or none).</summary>
    public class S2C_ChildDevelop : PacketBase
    {
        /// <summary>
        /// The dictionary is read and written only through ChildData's helpers, so its layout and
        /// entry order are whatever ReadPromDic and WritePromDic define. ReadFrom replaces the
        /// instance created here.
        /// </summary>
        public Dictionary<PromType, int> ChangePromType = new Dictionary<PromType, int>();
        public ChildDevelopAccessor Develop = new ChildDevelopAccessor();
        /// <summary>
        /// Child stays null unless this choice produced an ally. It is read only when the boolean
        /// after the development is true.
        /// </summary>
        public ChildData Child;
        public override short NetCode { get { return (short)NetCode_S.ChildDevelop; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ChangePromType = ChildData.ReadPromDic(ios);
            Develop.ReadFrom(ios);
            // The boolean after the development decides whether a ChildData follows. When it is
            // false the reply ends here and Child keeps its previous value, which is null on a
            // fresh packet.
            if (ios.ReadBoolean())
            {
                Child = new ChildData();
                Child.ReadFrom(ios);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ChildData.WritePromDic(ios, ChangePromType);
            Develop.WriteTo(ios);
            ios.Write(Child != null);
            if (Child != null)
            {
                Child.WriteTo(ios);
            }
        }
    }

    public class C2S_ChildEndChoose : PacketBase
    {
        /// <summary>
        /// IsReplace is the request's single byte, carrying the keep-or-discard answer for the
        /// development's result.
        /// </summary>
        public bool IsReplace;
        public override short NetCode { get { return (short)NetCode_S.ChildEndChoose; } }

        public override void ReadFrom(BinaryReader ios)
        {
            IsReplace = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(IsReplace);
        }
    }

    /// <summary>The ally as it is after the choice, and the development (ended).</summary>
    public class S2C_ChildEndChoose : PacketBase
    {
        /// <summary>
        /// Both fields are created with the packet and always present on the wire: the ally first,
        /// then the development. There is no flag between them, unlike S2C_ChildDevelop.
        /// </summary>
        public ChildData Child = new ChildData();
        public ChildDevelopAccessor Develop = new ChildDevelopAccessor();
        public override short NetCode { get { return (short)NetCode_S.ChildEndChoose; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Child.ReadFrom(ios);
            Develop.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            Child.WriteTo(ios);
            Develop.WriteTo(ios);
        }
    }

    public class C2S_ObtainChildSpell : PacketBase
    {
        public int ChildIdx;
        public override short NetCode { get { return (short)NetCode_S.ObtainChildSpell; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ChildIdx = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(ChildIdx);
        }
    }

    /// <summary>Whether a new spell was learnt, the spell drawn, the jade left, the day's count, and the ally after it.</summary>
    public class S2C_ObtainChildSpell : PacketBase
    {
        /// <summary>
        /// IsSucess leads the reply as one byte. The remaining fields are present whatever its
        /// value.
        /// </summary>
        public bool IsSucess;
        public int SpellIdx;
        public long Diamond;
        public int ObtainSpellNum;
        public ChildData Child = new ChildData();
        public override short NetCode { get { return (short)NetCode_S.ObtainChildSpell; } }

        public override void ReadFrom(BinaryReader ios)
        {
            IsSucess = ios.ReadBoolean();
            // The layout is Boolean, Int32, Int64, Byte, then the ally: fourteen bytes before
            // ChildData begins.
            SpellIdx = ios.ReadInt32();
            Diamond = ios.ReadInt64();
            // ObtainSpellNum travels as one unsigned byte, so it reads back as 0 to 255. WriteTo
            // casts to byte, which means a count of 257 would arrive as 1.
            ObtainSpellNum = ios.ReadByte();
            Child.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(IsSucess);
            ios.Write(SpellIdx);
            ios.Write(Diamond);
            ios.Write((byte)ObtainSpellNum);
            Child.WriteTo(ios);
        }
    }

    public class C2S_DiscardChildSpell : PacketBase
    {
        public int ChildIdx;
        /// <summary>
        /// All and SpellIdx are both always written, whatever All holds, so the request is always
        /// nine bytes: Int32, Boolean, Int32.
        /// </summary>
        public bool All;
        public int SpellIdx;
        public override short NetCode { get { return (short)NetCode_S.DiscardChildSpell; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ChildIdx = ios.ReadInt32();
            All = ios.ReadBoolean();
            SpellIdx = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(ChildIdx);
            ios.Write(All);
            ios.Write(SpellIdx);
        }
    }

    /// <summary>The jade left and the ally after it.</summary>
    public class S2C_DiscardChildSpell : PacketBase
    {
        public long Diamond;
        public ChildData Child = new ChildData();
        public override short NetCode { get { return (short)NetCode_S.DiscardChildSpell; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Diamond = ios.ReadInt64();
            Child.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Diamond);
            Child.WriteTo(ios);
        }
    }

    /// <summary>PullInfo ChildTravelInfo: the ally levelling up and when it is done, and the expedition.</summary>
    public class PullChildTravel : PacketBase
    {
        /// <summary>
        /// Every field here has a fixed width: 4 + 8 + 8 + 1 + 4 + 4, which is 29 bytes. There are
        /// no flags or counts, so reader and writer only need to agree on this order.
        /// </summary>
        public int CurLevelUpChild;
        public long LevelUpFinishTime;
        public long TravelStartTime;
        public bool TravelCostDiamond;
        public int TravelIncomeExp;
        public int TravelIncomPotential;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            CurLevelUpChild = ios.ReadInt32();
            LevelUpFinishTime = ios.ReadInt64();
            TravelStartTime = ios.ReadInt64();
            TravelCostDiamond = ios.ReadBoolean();
            TravelIncomeExp = ios.ReadInt32();
            TravelIncomPotential = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(CurLevelUpChild);
            ios.Write(LevelUpFinishTime);
            ios.Write(TravelStartTime);
            ios.Write(TravelCostDiamond);
            ios.Write(TravelIncomeExp);
            ios.Write(TravelIncomPotential);
        }
    }

    public class C2S_StartChildTravel : PacketBase
    {
        public bool UseDiamond;
        public override short NetCode { get { return (short)NetCode_S.StartChildTravel; } }

        public override void ReadFrom(BinaryReader ios)
        {
            UseDiamond = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(UseDiamond);
        }
    }

    /// <summary>The jade left and the expedition begun.</summary>
    public class S2C_StartChildTravel : PacketBase
    {
        public long Diamond;
        /// <summary>
        /// Travel is embedded and not sent as a packet of its own. Its ReadFrom consumes its 29
        /// bytes right after Diamond, and its own NetCode plays no part here.
        /// </summary>
        public PullChildTravel Travel = new PullChildTravel();
        public override short NetCode { get { return (short)NetCode_S.StartChildTravel; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Diamond = ios.ReadInt64();
            Travel.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Diamond);
            Travel.WriteTo(ios);
        }
    }

    public class C2S_FinishChildTravel : PacketBase
    {
        /// <summary>
        /// The request has an empty body, so the NetCode alone carries it.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.FinishChildTravel; } }

        public override void ReadFrom(BinaryReader ios)
        {
        }

        public override void WriteTo(BinaryWriter ios)
        {
        }
    }

    /// <summary>The exp and potential the expedition gave, the role's level, exp and potential after it.</summary>
    public class S2C_FinishChildTravel : PacketBase
    {
        /// <summary>
        /// Exp and Potential, the expedition's gain, are Int32 on the wire. The role's totals,
        /// RoleExp and RolePotential, are Int64.
        /// </summary>
        public int Exp;
        public int Potential;
        public int Level;
        public long RoleExp;
        public long RolePotential;
        public override short NetCode { get { return (short)NetCode_S.FinishChildTravel; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Exp = ios.ReadInt32();
            Potential = ios.ReadInt32();
            // Level is an Int16 on the wire but an int in memory. WriteTo casts to short, so
            // levels above 32767 would wrap to negative values.
            Level = ios.ReadInt16();
            RoleExp = ios.ReadInt64();
            RolePotential = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Exp);
            ios.Write(Potential);
            ios.Write((short)Level);
            ios.Write(RoleExp);
            ios.Write(RolePotential);
        }
    }

    public class C2S_StartChildLevelUp : PacketBase
    {
        public int ChildIdx;
        public override short NetCode { get { return (short)NetCode_S.StartChildLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ChildIdx = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(ChildIdx);
        }
    }

    /// <summary>The ally levelling up and when it is done, and the role's goods after the cost.</summary>
    public class S2C_StartChildLevelUp : PacketBase
    {
        /// <summary>
        /// The reply is fixed-width: ChildIdx as Int32, then four Int64 values, 36 bytes in all.
        /// FinishTime uses the same Int64 form as LevelUpFinishTime in PullChildTravel.
        /// </summary>
        public int ChildIdx;
        public long FinishTime;
        public long Gold;
        public long Diamond;
        public long Potential;
        public override short NetCode { get { return (short)NetCode_S.StartChildLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ChildIdx = ios.ReadInt32();
            FinishTime = ios.ReadInt64();
            Gold = ios.ReadInt64();
            Diamond = ios.ReadInt64();
            Potential = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(ChildIdx);
            ios.Write(FinishTime);
            ios.Write(Gold);
            ios.Write(Diamond);
            ios.Write(Potential);
        }
    }

    public class C2S_FinishChildLevelUp : PacketBase
    {
        /// <summary>
        /// UseDiamond is the request's single byte.
        /// </summary>
        public bool UseDiamond;
        public override short NetCode { get { return (short)NetCode_S.FinishChildLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            UseDiamond = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(UseDiamond);
        }
    }

    /// <summary>The ally that levelled up (ChilIdx) at its new level, and the jade left.</summary>
    public class S2C_FinishChildLevelUp : PacketBase
    {
        /// <summary>
        /// ChilIdx is read as an Int32, then the level as an Int16, then the jade as an Int64, 14
        /// bytes in all.
        /// </summary>
        public int ChilIdx;
        public int Level;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.FinishChildLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ChilIdx = ios.ReadInt32();
            // The level is read as a signed Int16 and widened to int. WriteTo narrows it back to
            // short, so reader and writer must both keep the two-byte width.
            Level = ios.ReadInt16();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(ChilIdx);
            ios.Write((short)Level);
            ios.Write(Diamond);
        }
    }

    /// <summary>PullInfo ChildTowerInfo: the tower.</summary>
    public class PullChildTower : PacketBase
    {
        /// <summary>
        /// Tower is created with the packet and filled in place. This class's ReadFrom and WriteTo
        /// are just the accessor's, so the reply is exactly the tower.
        /// </summary>
        public ChildTowerAccessor Tower = new ChildTowerAccessor();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Tower.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            Tower.WriteTo(ios);
        }
    }

    public class C2S_ChildTowerSetTeam : PacketBase
    {
        /// <summary>
        /// Index travels as one byte, so only 0 to 255 survive the trip, and 256 would be written
        /// as 0. ChildIdx follows as an Int32.
        /// </summary>
        public int Index;
        public int ChildIdx;
        public override short NetCode { get { return (short)NetCode_S.ChildTowerSetTeam; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Index = ios.ReadByte();
            ChildIdx = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Index);
            ios.Write(ChildIdx);
        }
    }

    /// <summary>The tower with its new team.</summary>
    public class S2C_ChildTowerSetTeam : PullChildTower
    {
        /// <summary>
        /// Only NetCode is overridden. Reading and writing come from PullChildTower, so this
        /// reply's body is exactly the tower's data and is parsed the same way.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.ChildTowerSetTeam; } }
    }

    public class C2S_ChildTowerStartChallenge : PacketBase
    {
        /// <summary>
        /// The request has an empty body, so the NetCode alone carries it.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.ChildTowerStartChallenge; } }

        public override void ReadFrom(BinaryReader ios)
        {
        }

        public override void WriteTo(BinaryWriter ios)
        {
        }
    }

    /// <summary>The tower with its expedition begun.</summary>
    public class S2C_ChildTowerStartChallenge : PullChildTower
    {
        /// <summary>
        /// As with the other tower replies, only the code differs. The body is PullChildTower's and
        /// is read by its ReadFrom.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.ChildTowerStartChallenge; } }
    }

    public class C2S_ChildTowerEnterPVP : PacketBase
    {
        public bool UseDiamond;
        /// <summary>
        /// The request is UseDiamond as one byte followed by RankPos as an Int32, five bytes in
        /// all.
        /// </summary>
        public int RankPos;
        public override short NetCode { get { return (short)NetCode_S.ChildTowerEnterPVP; } }

        public override void ReadFrom(BinaryReader ios)
        {
            UseDiamond = ios.ReadBoolean();
            RankPos = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(UseDiamond);
            ios.Write(RankPos);
        }
    }

    /// <summary>The tower after the challenge, with the ranks and the day's challenges.</summary>
    public class S2C_ChildTowerEnterPVP : PullChildTower
    {
        /// <summary>
        /// Only NetCode is overridden. The body is the full tower, read and written by
        /// PullChildTower.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.ChildTowerEnterPVP; } }
    }

    public class C2S_ChildTowerPVPReward : PacketBase
    {
        /// <summary>
        /// The request has an empty body, so the NetCode alone carries it.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.ChildTowerPVPReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
        }

        public override void WriteTo(BinaryWriter ios)
        {
        }
    }

    /// <summary>The season reward's goods, the role's money after it, and the tower.</summary>
    public class S2C_ChildTowerPVPReward : PullChildTower
    {
        /// <summary>
        /// Drops starts as an empty list, but ReadFrom replaces it with the list
        /// StorePackets.ReadDrops returns. The drop layout is the one StorePackets defines.
        /// </summary>
        public List<GoodsDrop> Drops = new List<GoodsDrop>();
        public long Gold;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.ChildTowerPVPReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // The tower is read first through the base class, then the drops, then gold and jade
            // as Int64. WriteTo calls the base first too, and if either side dropped or moved that
            // call, the fields after it would be read from the wrong bytes.
            base.ReadFrom(ios);
            Drops = StorePackets.ReadDrops(ios);
            Gold = ios.ReadInt64();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            base.WriteTo(ios);
            // Drops are written through StorePackets so that ReadDrops on the other side reads the
            // same layout. Gold and jade follow as two Int64 values.
            StorePackets.WriteDrops(ios, Drops);
            ios.Write(Gold);
            ios.Write(Diamond);
        }
    }
}

/*
 * The packets of the formation's pages (阵法): putting a rune into its place or taking it out
 * (AssemRune; the reply is the place's runes after it), placing an ally or taking it out
 * (AssemChild; the reply is the formation's allies after it), the rune bag pulled with PullInfo
 * RuneInventory, and learning a technique a master offers (SpellObtain: the SpellObtain row and the
 * technique's column in it; the reply is the spell learned).
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    public class C2S_AssemRune : PacketBase
    {
        public int RuneIdx;
        public bool IsEquip;
        public override short NetCode { get { return (short)NetCode_S.AssemRune; } }

        public override void ReadFrom(BinaryReader ios)
        {
            RuneIdx = ios.ReadInt32();
            IsEquip = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(RuneIdx);
            ios.Write(IsEquip);
        }
    }

    /// <summary>The rune place changed and the runes in it, in slot order.</summary>
    public class S2C_AssemRune : PacketBase
    {
        public Rune.RuneSubType Place;
        public List<int> Runes = new List<int>();
        public override short NetCode { get { return (short)NetCode_S.AssemRune; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Place = (Rune.RuneSubType)ios.ReadByte();
            Runes = NetUtils.ReadInts(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Place);
            NetUtils.WriteInts(ios, Runes);
        }
    }

    public class C2S_AssemChild : PacketBase
    {
        public int ChildIdx;
        public bool IsEquip;
        public override short NetCode { get { return (short)NetCode_S.AssemChild; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ChildIdx = ios.ReadInt32();
            IsEquip = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(ChildIdx);
            ios.Write(IsEquip);
        }
    }

    /// <summary>The formation's allies, in slot order.</summary>
    public class S2C_AssemChild : PacketBase
    {
        public List<int> ChildList = new List<int>();
        public override short NetCode { get { return (short)NetCode_S.AssemChild; } }
        public override void ReadFrom(BinaryReader ios) { ChildList = NetUtils.ReadInts(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteInts(ios, ChildList); }
    }

    /// <summary>The rune bag: each rune's count, by rune Idx.</summary>
    public class PullRuneInventory : PacketBase
    {
        public Dictionary<int, int> Runes = new Dictionary<int, int>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Runes = new Dictionary<int, int>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                int idx = ios.ReadInt32();
                Runes[idx] = ios.ReadInt32();
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Runes.Count);
            foreach (KeyValuePair<int, int> pair in Runes)
            {
                ios.Write(pair.Key);
                ios.Write(pair.Value);
            }
        }
    }

    public class C2S_SpellObtain : PacketBase
    {
        public int SpellObtainId;
        public int Column;
        public override short NetCode { get { return (short)NetCode_S.SpellObtain; } }

        public override void ReadFrom(BinaryReader ios)
        {
            SpellObtainId = ios.ReadInt32();
            Column = ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(SpellObtainId);
            ios.Write((byte)Column);
        }
    }

    /// <summary>The spell learned, now in the spell bag.</summary>
    public class S2C_SpellObtain : PacketBase
    {
        public int SpellIdx;
        public override short NetCode { get { return (short)NetCode_S.SpellObtain; } }
        public override void ReadFrom(BinaryReader ios) { SpellIdx = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(SpellIdx); }
    }
}

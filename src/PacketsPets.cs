/*
 * The packets of the loadout's companions (伙伴): sending a companion of the bag to battle in the
 * role's slot of its kind or letting it rest, the same for an ally's slot, feeding or evolving a
 * companion (the reply carries the gold and the bag left), and switching the whole loadout to a
 * saved preset (spell bar, equipment and companions at once; each part may be refused alone).
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    public static class PetPacketUtils
    {
        public static int[] ReadInts(BinaryReader ios)
        {
            int[] list = new int[ios.ReadByte()];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = ios.ReadInt32();
            }
            return list;
        }

        public static void WriteInts(BinaryWriter ios, int[] list)
        {
            list = list ?? new int[0];
            ios.Write((byte)list.Length);
            foreach (int v in list)
            {
                ios.Write(v);
            }
        }
    }

    /// <summary>The companion at a bag place (-1: none, the slot rests) for the role's slot of a kind.</summary>
    public class C2S_EquipPet : PacketBase
    {
        public int InventoryPos;
        public int EquipPos;
        public override short NetCode { get { return (short)NetCode_S.EquipPet; } }

        public override void ReadFrom(BinaryReader ios)
        {
            InventoryPos = ios.ReadInt32();
            EquipPos = ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(InventoryPos);
            ios.Write((byte)EquipPos);
        }
    }

    /// <summary>The slot changed and the bag place now in it (-1 for none).</summary>
    public class S2C_EquipPet : PacketBase
    {
        public int EquipPos;
        public int InventoryPos;
        public override short NetCode { get { return (short)NetCode_S.EquipPet; } }

        public override void ReadFrom(BinaryReader ios)
        {
            EquipPos = ios.ReadByte();
            InventoryPos = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)EquipPos);
            ios.Write(InventoryPos);
        }
    }

    /// <summary>The companion at a bag place (-1: none) for an ally's slot of a kind.</summary>
    public class C2S_ChildEquipPet : PacketBase
    {
        public int EquipPos;
        public int ChildIdx;
        public int InventoryPos;
        public override short NetCode { get { return (short)NetCode_S.ChildEquipPet; } }

        public override void ReadFrom(BinaryReader ios)
        {
            EquipPos = ios.ReadByte();
            ChildIdx = ios.ReadInt32();
            InventoryPos = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)EquipPos);
            ios.Write(ChildIdx);
            ios.Write(InventoryPos);
        }
    }

    /// <summary>The ally's slot changed and the companion now in it (its row, -1 for none).</summary>
    public class S2C_ChildEquipPet : PacketBase
    {
        public int EquipPos;
        public int ChildIdx;
        public int PetIdx;
        public override short NetCode { get { return (short)NetCode_S.ChildEquipPet; } }

        public override void ReadFrom(BinaryReader ios)
        {
            EquipPos = ios.ReadByte();
            ChildIdx = ios.ReadInt32();
            PetIdx = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)EquipPos);
            ios.Write(ChildIdx);
            ios.Write(PetIdx);
        }
    }

    public class C2S_PetLevelUp : PacketBase
    {
        public int InventoryPos;
        public override short NetCode { get { return (short)NetCode_S.PetLevelUp; } }
        public override void ReadFrom(BinaryReader ios) { InventoryPos = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(InventoryPos); }
    }

    /// <summary>
    /// A companion fed (OldPetIdx == NewPetIdx) or evolved: its rows before and after, the level
    /// whose cost was paid, its bag place and level in its stage now, the gold and the bag left.
    /// </summary>
    public class S2C_PetLevelUp : PacketBase
    {
        public int OldPetIdx;
        public int NewPetIdx;
        public int Level;
        public int InventoryPos;
        public int CurLevel;
        public long Gold;
        public List<NetSnapshotItem> Items = new List<NetSnapshotItem>();
        public override short NetCode { get { return (short)NetCode_S.PetLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            OldPetIdx = ios.ReadInt32();
            NewPetIdx = ios.ReadInt32();
            Level = ios.ReadInt16();
            InventoryPos = ios.ReadInt32();
            CurLevel = ios.ReadInt16();
            Gold = ios.ReadInt64();
            Items = PacketItems.Read(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(OldPetIdx);
            ios.Write(NewPetIdx);
            ios.Write((short)Level);
            ios.Write(InventoryPos);
            ios.Write((short)CurLevel);
            ios.Write(Gold);
            PacketItems.Write(ios, Items);
        }
    }

    /// <summary>A saved preset: the spell bar, the equipment and the companions, by bag place (-1 empty).</summary>
    public class C2S_BatchAssem : PacketBase
    {
        public int[] SpellList = new int[0];
        public int[] EquipList = new int[0];
        public int[] PetList = new int[0];
        public override short NetCode { get { return (short)NetCode_S.BatchAssem; } }

        public override void ReadFrom(BinaryReader ios)
        {
            SpellList = PetPacketUtils.ReadInts(ios);
            EquipList = PetPacketUtils.ReadInts(ios);
            PetList = PetPacketUtils.ReadInts(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            PetPacketUtils.WriteInts(ios, SpellList);
            PetPacketUtils.WriteInts(ios, EquipList);
            PetPacketUtils.WriteInts(ios, PetList);
        }
    }

    /// <summary>Which parts of the preset were taken, and the role's loadout after the switch.</summary>
    public class S2C_BatchAssem : PacketBase
    {
        public bool EquipSpellResult;
        public bool EquipEquipResult;
        public bool EquipPetResult;
        public int[] SpellList = new int[0];
        public int[] EquipList = new int[0];
        public int[] PetList = new int[0];
        public override short NetCode { get { return (short)NetCode_S.BatchAssem; } }

        public override void ReadFrom(BinaryReader ios)
        {
            EquipSpellResult = ios.ReadBoolean();
            EquipEquipResult = ios.ReadBoolean();
            EquipPetResult = ios.ReadBoolean();
            SpellList = PetPacketUtils.ReadInts(ios);
            EquipList = PetPacketUtils.ReadInts(ios);
            PetList = PetPacketUtils.ReadInts(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(EquipSpellResult);
            ios.Write(EquipEquipResult);
            ios.Write(EquipPetResult);
            PetPacketUtils.WriteInts(ios, SpellList);
            PetPacketUtils.WriteInts(ios, EquipList);
            PetPacketUtils.WriteInts(ios, PetList);
        }
    }
}

/*
 * Player data that rank lists and profiles carry: a rank list's row (RankItem) and another
 * player's profile (OtherRoleInfo), each read from and written to a packet body.
 */
using System.IO;

public class NetRankBotting
{
    /// <summary>
    /// One row of a rank list. ReadFrom and WriteTo must keep the same field order and widths, or
    /// every later field is misread.
    /// </summary>
    public class RankItem
    {
        public int playerUid;
        public string playerName = string.Empty;
        public int level;
        public int heroIdx;
        public Sect.SectType sectType;
        public int playerIcon;
        public bool isVIP;
        public int num;
        public int weaponQuality;

        public RankItem()
        {
        }

        /// <summary>
        /// The row's layout is: int32 uid, the UTF-8 name, int16 level, int32 hero, a sect byte,
        /// int32 icon, a bool for VIP, int32 num, and a byte for weapon quality.
        /// </summary>
        public void ReadFrom(BinaryReader ios)
        {
            playerUid = ios.ReadInt32();
            playerName = NetUtils.ReadUTF(ios);
            level = ios.ReadInt16();
            heroIdx = ios.ReadInt32();
            sectType = (Sect.SectType)ios.ReadByte();
            playerIcon = ios.ReadInt32();
            isVIP = ios.ReadBoolean();
            num = ios.ReadInt32();
            weaponQuality = ios.ReadByte();
        }

        public void WriteTo(BinaryWriter ios)
        {
            ios.Write(playerUid);
            NetUtils.WriteUTF(ios, playerName);
            // The casts narrow the values. For example, a level of 70000 is written as the short
            // 4464, and a weaponQuality above 255 keeps only its low byte.
            ios.Write((short)level);
            ios.Write(heroIdx);
            ios.Write((byte)sectType);
            ios.Write(playerIcon);
            ios.Write(isVIP);
            ios.Write(num);
            ios.Write((byte)weaponQuality);
        }
    }

    /// <summary>Another player's profile; the lists hold one id a slot, 0 for an empty slot.</summary>
    public class OtherRoleInfo
    {
        public string Name = string.Empty;
        public Sect.SectType Sect;
        public int IconHead;
        public Hero.Sex Sex;
        public int Age;
        public int Godhood;
        public int Level;
        public int[] SpellList = new int[0];
        public int[] EquipList = new int[0];
        public int[] PetList = new int[0];

        public void ReadFrom(BinaryReader ios)
        {
            Name = NetUtils.ReadUTF(ios);
            // The sect and sex are each sent as one byte, and the level as 16 bits, as in
            // RankItem.
            Sect = (Sect.SectType)ios.ReadByte();
            IconHead = ios.ReadInt32();
            Sex = (Hero.Sex)ios.ReadByte();
            Age = ios.ReadInt32();
            Godhood = ios.ReadInt32();
            Level = ios.ReadInt16();
            // The three lists follow in a fixed order (spells, equipment, pets), each read with
            // ReadList.
            SpellList = ReadList(ios);
            EquipList = ReadList(ios);
            PetList = ReadList(ios);
        }

        public void WriteTo(BinaryWriter ios)
        {
            NetUtils.WriteUTF(ios, Name);
            ios.Write((byte)Sect);
            ios.Write(IconHead);
            ios.Write((byte)Sex);
            ios.Write(Age);
            ios.Write(Godhood);
            ios.Write((short)Level);
            WriteList(ios, SpellList);
            WriteList(ios, EquipList);
            WriteList(ios, PetList);
        }

        private static int[] ReadList(BinaryReader ios)
        {
            // The list is a count byte followed by that many int32 ids, so a count of 0 gives an
            // empty array.
            int[] list = new int[ios.ReadByte()];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = ios.ReadInt32();
            }
            return list;
        }

        private static void WriteList(BinaryWriter ios, int[] list)
        {
            // The count is a single byte, so a list should hold at most 255 ids to match what
            // ReadList expects.
            ios.Write((byte)list.Length);
            foreach (int id in list)
            {
                ios.Write(id);
            }
        }
    }
}

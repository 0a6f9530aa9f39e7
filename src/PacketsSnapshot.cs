/*
 * The server's pushes of player data that changed: attributes of a kind (as ints or longs; the
 * role's wealth as a long, its kind the GamePlayer.WealthType) and the partner-visit state.
 */
using System.IO;

namespace NetPacket
{
    /// <summary>
    /// Pushes from the server when player data changes. Both attribute packets use one layout: a
    /// one-byte kind, a one-byte count, then that many values, 32-bit in one packet and 64-bit in
    /// the other. The visit packet is a fixed record: a one-byte count, two ints and a long.
    /// </summary>
    public class S2C_SnapshotPlayerAttribute : PacketBase
    {
        /// <summary>
        /// Held as an int but sent as one byte, so kinds range from 0 to 255.
        /// </summary>
        public int AttributeType;
        public int[] Attributes = new int[0];
        public override short NetCode { get { return (short)NetCode_S.SnapshotPlayerAttribute; } }

        public override void ReadFrom(BinaryReader ios)
        {
            AttributeType = ios.ReadByte();
            // The array is sized from the count byte, so it holds 0 to 255 values. A count of 3
            // reads 12 bytes of values after the two header bytes.
            Attributes = new int[ios.ReadByte()];
            for (int i = 0; i < Attributes.Length; i++)
            {
                Attributes[i] = ios.ReadInt32();
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)AttributeType);
            // The array must hold at most 255 values, since the cast keeps only the low byte; 256
            // would go out as 0.
            ios.Write((byte)Attributes.Length);
            foreach (int a in Attributes)
            {
                ios.Write(a);
            }
        }
    }

    public class S2C_SnapshotPlayerAttributeLong : PacketBase
    {
        public int AttributeType;
        public long[] Attributes = new long[0];
        public override short NetCode { get { return (short)NetCode_S.SnapshotPlayerAttributeLong; } }

        public override void ReadFrom(BinaryReader ios)
        {
            AttributeType = ios.ReadByte();
            // Same layout as the int packet with 8-byte values: a count of 2 reads 16 bytes.
            Attributes = new long[ios.ReadByte()];
            for (int i = 0; i < Attributes.Length; i++)
            {
                Attributes[i] = ios.ReadInt64();
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)AttributeType);
            ios.Write((byte)Attributes.Length);
            foreach (long a in Attributes)
            {
                ios.Write(a);
            }
        }
    }

    public class S2C_SnapshotVisitInfo : PacketBase
    {
        public int VisitNum;
        public int CurVisitEvent;
        public int CurVisitNpc;
        public long LastFreshTime;
        public override short NetCode { get { return (short)NetCode_S.SnapshotVisitInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // VisitNum travels as one byte, so it ranges from 0 to 255.
            VisitNum = ios.ReadByte();
            CurVisitEvent = ios.ReadInt32();
            CurVisitNpc = ios.ReadInt32();
            LastFreshTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)VisitNum);
            ios.Write(CurVisitEvent);
            ios.Write(CurVisitNpc);
            ios.Write(LastFreshTime);
        }
    }
}

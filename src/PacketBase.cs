/*
 * The base of every packet: its net code and status, and the body it reads and writes. A packet
 * with no body leaves ReadFrom and WriteTo as they are.
 */
using System.IO;

namespace NetPacket
{
    public abstract class PacketBase : IPacket
    {
        public int StatusCode { get; set; }

        public abstract short NetCode { get; }

        public virtual void ReadFrom(BinaryReader ios)
        {
        }

        public virtual void WriteTo(BinaryWriter ios)
        {
        }
    }
}

/*
 * Network message contract: a net code, a settable status code, and reading and writing the body
 * through binary streams.
 */
using System.IO;

public interface IPacket
{
    int StatusCode { get; set; }
    short NetCode { get; }
    void ReadFrom(BinaryReader ios);
    void WriteTo(BinaryWriter ios);
}

/*
 * The string form of the wire and the config tables: a 16-bit byte count, then the UTF-8 bytes.
 */
using System.IO;
using System.Text;

public static class NetUtils
{
    public static string ReadUTF(BinaryReader ios)
    {
        int len = ios.ReadUInt16();
        return Encoding.UTF8.GetString(ios.ReadBytes(len));
    }

    public static void WriteUTF(BinaryWriter ios, string str)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(str ?? string.Empty);
        ios.Write((ushort)bytes.Length);
        ios.Write(bytes);
    }
}

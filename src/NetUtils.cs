/*
 * The string form of the wire and the config tables: a 16-bit byte count, then the UTF-8 bytes;
 * and the packets' int list: a byte count, then the 32-bit values.
 */
using System.Collections.Generic;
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

    public static List<int> ReadInts(BinaryReader ios)
    {
        List<int> list = new List<int>();
        int num = ios.ReadByte();
        for (int i = 0; i < num; i++)
        {
            list.Add(ios.ReadInt32());
        }
        return list;
    }

    public static void WriteInts(BinaryWriter ios, List<int> list)
    {
        ios.Write((byte)list.Count);
        foreach (int value in list)
        {
            ios.Write(value);
        }
    }
}

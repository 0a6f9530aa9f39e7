/*
 * Reads an avatar build from a binary message: pet ids, spell ids, then type-value pairs. Each
 * list is prefixed by a one-byte count, so it holds at most 255 entries, and values are read as
 * little-endian Int32 by BinaryReader.
 */
using System.Collections.Generic;
using System.IO;

public class AvatarData : DescObject
{
    public List<int> PetList = new List<int>();
    public List<int> SpellList = new List<int>();
    public Dictionary<PromType, int> PromDic = new Dictionary<PromType, int>();

    public void ReadFrom(BinaryReader ios)
    {
        int count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            PetList.Add(ios.ReadInt32());
        }

        count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            SpellList.Add(ios.ReadInt32());
        }

        count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            PromType type = (PromType)ios.ReadByte();
            int v = ios.ReadInt32();
            // A type repeated in one message makes Add throw.
            PromDic.Add(type, v);
        }
    }
}

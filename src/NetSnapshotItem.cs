/*
 * Reads one snapshot entry: a 16-bit position widened to int, then a 32-bit index and count.
 */
using System.IO;

public class NetSnapshotItem
{
    public int Pos;

    public int Idx;

    public int Num;

    public NetSnapshotItem()
    {
    }

    public void ReadFrom(BinaryReader ios)
    {
        this.Pos = (int)ios.ReadInt16();
        this.Idx = ios.ReadInt32();
        this.Num = ios.ReadInt32();
    }
}

/*
 * ReadFrom consumes nothing from the stream, so this type reads no fields of its own.
 */
using System.IO;

public class NetEnterBotting : DescObject
{
    public NetEnterBotting()
    {
    }

    public void ReadFrom(BinaryReader ios)
    {
    }
}

/*
 * A player of a breakout race group, as the group reads it: the player's uid, name and sect, and
 * the wins it has in the group (in the avatar race's final eight, -1 for one knocked out).
 */
using System.IO;

public class BreakoutPlayer
{
    public int PlayerUid;
    public string Name = string.Empty;
    public Sect.SectType Sect;
    public int Point;

    public void ReadFrom(BinaryReader ios)
    {
        PlayerUid = ios.ReadInt32();
        Name = NetUtils.ReadUTF(ios);
        Sect = (Sect.SectType)ios.ReadByte();
        Point = ios.ReadSByte();
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write(PlayerUid);
        NetUtils.WriteUTF(ios, Name);
        ios.Write((byte)Sect);
        ios.Write((sbyte)Point);
    }
}

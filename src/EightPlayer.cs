/*
 * A player of the eight-player race: who it is (uid, name, sect), the points it has won there and
 * its wins of the current match. getMaxPointPlayer picks the player with the most points of a
 * group (the first of equals), the one who goes on.
 */
using System.Collections.Generic;
using System.IO;

public class EightPlayer
{
    public int PlayerUid;
    public string Name = string.Empty;
    public Sect.SectType Sect;
    public int Point;
    public int WinNum;

    public static EightPlayer getMaxPointPlayer(List<EightPlayer> list)
    {
        EightPlayer best = null;
        foreach (EightPlayer player in list)
        {
            if (best == null || player.Point > best.Point)
            {
                best = player;
            }
        }
        return best;
    }

    public void ReadFrom(BinaryReader ios)
    {
        PlayerUid = ios.ReadInt32();
        Name = NetUtils.ReadUTF(ios);
        Sect = (Sect.SectType)ios.ReadByte();
        Point = ios.ReadByte();
        WinNum = ios.ReadByte();
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write(PlayerUid);
        NetUtils.WriteUTF(ios, Name);
        ios.Write((byte)Sect);
        ios.Write((byte)Point);
        ios.Write((byte)WinNum);
    }
}

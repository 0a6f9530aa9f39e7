/*
 * A player of a breakout race group, as the group reads it: the player's uid.
 */
using System.IO;

public class BreakoutPlayer
{
    public int PlayerUid;

    public void ReadFrom(BinaryReader ios)
    {
        PlayerUid = ios.ReadInt32();
    }
}

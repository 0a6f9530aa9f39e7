/*
 * A player of the eight-player race and the points it has won there. getMaxPointPlayer picks the
 * player with the most points of a group (the first of equals), the one who goes on.
 */
using System.Collections.Generic;

public class EightPlayer
{
    public int PlayerUid;
    public int Point;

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
}

/*
 * The game clock in milliseconds since 1970 (UTC), kept in step with the server: the offset is
 * set from the server's time when the player enters the game.
 */
using System;

public static class AppTimer
{
    private static long mOffset;

    public static long CurTimeStampMsSecond
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + mOffset; }
    }

    public static void SyncServerTime(long serverMs)
    {
        mOffset = serverMs - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}

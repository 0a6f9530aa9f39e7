/*
 * The game clock in milliseconds since 1970 (UTC), kept in step with the server: from the server's
 * time when the player enters the game, as of the moment its reply was read (before that, the
 * device's clock at start), it moves on with the engine's real-time clock (Time.realtimeSinceStartup),
 * not with the device's clock.
 */
using System;
using UnityEngine;

public static class AppTimer
{
    private static long mBaseMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    private static float mBaseRealtime;

    /// <summary>The start of the cultivation calendar (a year a day, a month two hours): the clock's origin.</summary>
    public static long OriginTime;

    /// <summary>A begun millisecond counts: the server's time comes rounded down, and the clock is not to fall behind it.</summary>
    public static long CurTimeStampMsSecond
    {
        get { return mBaseMs + (long)Math.Ceiling((Time.realtimeSinceStartup - mBaseRealtime) * 1000.0); }
    }

    /// <summary>The server's time serverMs was so at readAt, the engine's real time its reply was read at.</summary>
    public static void SyncServerTime(long serverMs, float readAt)
    {
        mBaseMs = serverMs;
        mBaseRealtime = readAt;
    }
}

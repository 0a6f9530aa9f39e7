/*
 * Time zone helpers. The server's times of day are Beijing time (UTC+8): LocalWithBeiJingOffset is
 * what to add to a Beijing time of day, in ms, to get the device's local time of day.
 */
using System;

public static class TimeUtils
{
    public static long LocalWithBeiJingOffset
    {
        get { return (long)(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMilliseconds - 8 * 3600000L); }
    }
}

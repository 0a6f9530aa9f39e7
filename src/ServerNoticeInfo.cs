/*
 * The static fields hold one notice list and one set of end and close times that the whole app
 * shares. AppNoticeItem holds one notice's title, text, author and time string.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerNoticeInfo
{
    public static List<AppNoticeItem> NoticeList = new List<AppNoticeItem>();
    public static long EndTime = 0;
    public static long CloseStartTime = 0;
    public static long CloseEndTime = 0;

    public ServerNoticeInfo()
    {
    }
}

public class AppNoticeItem
{
    public string Title;
    public string Context;
    public string Author;
    public string Time;

    public AppNoticeItem()
    {
    }
}

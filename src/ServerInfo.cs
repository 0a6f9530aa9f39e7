/*
 * The server areas from the settings. The current area is the one the player chose last
 * (PlayerPrefs "CurSeverAreaId"), else the first area that can be entered. The old-login list puts
 * the areas the player entered before first, most recent first ("OldServerList").
 */
using System.Collections.Generic;
using UnityEngine;

public static class ServerInfo
{
    public static bool IsCachedServer { get; set; }

    public static List<ServerArea> ServerList
    {
        get { return ServerAreaInfo.ServerList; }
    }

    public static bool OnlyAccountLogin
    {
        get { return AppSetting.OnlyAccountLogin; }
    }

    public static PassPortHostArea PassportHost
    {
        get { return AppSetting.PassportHost; }
    }

    /// <summary>
    /// Returns the saved area whenever it is still in the list, whatever its enter status. The
    /// first area that can be entered is only the fallback, and null comes back when nothing
    /// matches and no area can be entered.
    /// </summary>
    public static ServerArea GetCurServer()
    {
        // With no choice saved, the key reads -1.
        int idx = PlayerPrefs.GetInt("CurSeverAreaId", -1);
        ServerArea first = null;
        foreach (ServerArea sa in ServerList)
        {
            if (sa.Idx == idx)
            {
                return sa;
            }
            // The scan goes on after this fallback is found, so a saved area later in the list
            // still wins.
            if (first == null && sa.GetEnterStatus() == ServerAreaInfo.EnterStatus.CanEnter)
            {
                first = sa;
            }
        }
        return first;
    }

    public static void SetCurServer(int idx)
    {
        PlayerPrefs.SetInt("CurSeverAreaId", idx);
        IsCachedServer = true;
        // Moves idx to the front of the comma list without duplicating it: "3,7,5" with idx 7
        // becomes "3,5" and then "7,3,5".
        List<string> old = new List<string>(PlayerPrefs.GetString("OldServerList", string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
        old.Remove(idx.ToString());
        old.Insert(0, idx.ToString());
        PlayerPrefs.SetString("OldServerList", string.Join(",", old.ToArray()));
        // Writes the prefs to disk now rather than waiting for the app to quit.
        PlayerPrefs.Save();
    }

    /// <summary>The notice opens by itself once a day.</summary>
    public static bool NeedOpenNotice()
    {
        // Checking also records today, so a second call on the same day returns false.
        string today = TUtility.ConvertToDateTime(AppTimer.CurTimeStampMsSecond).ToString("yyyyMMdd");
        if (PlayerPrefs.GetString("NoticeOpenDay", string.Empty) == today)
        {
            return false;
        }
        PlayerPrefs.SetString("NoticeOpenDay", today);
        return true;
    }
}

public static class ServerAreaInfo
{
    public enum EnterStatus
    {
        NoOpen = 0,
        CanEnter = 1,
        Full = 2,
        Maintenance = 3,
    }

    public static List<ServerArea> ServerList
    {
        get { return AppSetting.ServerList; }
    }

    public static List<ServerArea> GetOldServerList()
    {
        List<ServerArea> list = new List<ServerArea>();
        // Saved ids that have no area in the current list are skipped.
        foreach (string s in PlayerPrefs.GetString("OldServerList", string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            ServerArea sa = ServerList.Find(a => a.Idx.ToString() == s);
            if (sa != null)
            {
                list.Add(sa);
            }
        }
        // Every other area follows in settings order, so the result holds each area once.
        foreach (ServerArea sa in ServerList)
        {
            if (!list.Contains(sa))
            {
                list.Add(sa);
            }
        }
        return list;
    }
}

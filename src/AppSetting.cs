/*
 * The build's settings, read once from Resources/AppSetting.json: the channel group and login
 * channel, the version, whether only account login is offered, the passport host, the server
 * areas and the server announcements (kept in ServerNoticeInfo).
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public enum ChannelGroupType
{
    Self = 0,
    YingYongBao,
    OPPO,
    YiJie,
}

public static class AppSetting
{
    private class Settings
    {
        public string ChannelGroup = "Self";
        public string Channel = "self";
        public string Version = "1.0.0";
        public bool OnlyAccountLogin;
        public PassPortHostArea PassportHost = new PassPortHostArea();
        public List<ServerArea> ServerList = new List<ServerArea>();
        public List<AppNoticeItem> NoticeList = new List<AppNoticeItem>();
    }

    private static Settings mSettings;

    private static Settings Current
    {
        get
        {
            if (mSettings == null)
            {
                mSettings = JsonMapper.ToObject<Settings>(Resources.Load<TextAsset>("AppSetting").text);
                ServerNoticeInfo.NoticeList = mSettings.NoticeList;
            }
            return mSettings;
        }
    }

    public static ChannelGroupType ChannelGroup
    {
        get { return (ChannelGroupType)System.Enum.Parse(typeof(ChannelGroupType), Current.ChannelGroup); }
    }

    public static string Channel
    {
        get { return Current.Channel; }
    }

    public static string Version
    {
        get { return Current.Version; }
    }

    public static bool OnlyAccountLogin
    {
        get { return Current.OnlyAccountLogin; }
    }

    public static PassPortHostArea PassportHost
    {
        get { return Current.PassportHost; }
    }

    public static List<ServerArea> ServerList
    {
        get { return Current.ServerList; }
    }

    /// <summary>The channel a login is made under: the build's channel, and the SDK platform when it has one.</summary>
    public static string GetLoginChannel(string platform)
    {
        return string.IsNullOrEmpty(platform) ? Current.Channel : Current.Channel + "_" + platform;
    }
}

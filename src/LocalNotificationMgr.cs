using UnityEngine;

public class LocalNotificationMgr
{
    private static LocalNotificationMgr mInstance;

    public static LocalNotificationMgr Instance { get { return mInstance; } }

    private long quitTime;

    private long enterTime;

    private LocalNotificationMgr()
    {
    }
    public static void CreateInstance()
    {
        mInstance = new LocalNotificationMgr();
#if UNITY_IOS || UNITY_ANDROID
        LocalNotification.InitLocalNotification();
#endif
    }
    public static void NotificationMessage(int msgId, string title, string message, long time, AlarmType type = AlarmType.LastTime)
    {
#if UNITY_IOS || UNITY_ANDROID
        LocalNotification.SendNotification(msgId, time, title, message, new Color32(255, 68, 68, 255),
            true, true, true, "", LocalNotification.NotificationExecuteMode.Exact);
#endif
    }
    public static void RegisterNotification(NotifyType type, long timeSecond, int playerId)
    {
        if (timeSecond <= 0)
        {
            return;
        }
        string content = string.Empty;
        string title = string.Empty;
        int msgID = GetMsgID(type, playerId);
        switch (type)
        {
            case NotifyType.None:
                {
                    return;
                }
            case NotifyType.ZazenFinish:
                {
                    title = LobbyDialogue.GetDescStr("desc_notify_zazenfinishtitle");
                    content = LobbyDialogue.GetDescStr("desc_notify_zazenfinish", PlayerPrefsBridge.Instance.PlayerData.Name);
                    break;
                }
          case NotifyType.RetreatFinish:
                {
                    title = LobbyDialogue.GetDescStr("desc_notify_retreatfinishtitle");
                    content = LobbyDialogue.GetDescStr("desc_notify_retreatfinish", PlayerPrefsBridge.Instance.PlayerData.Name);
                    break;
                }
        }
        NotificationMessage(msgID, title, content, timeSecond, AlarmType.LastTime);
    }

    private static int GetMsgID (NotifyType type, int playerId)
    {
        return (int)type * 10000000 + playerId;
    }

    public void ApplicationPause(bool isPause)
    {
        if (!isPause)
        { 
            enterTime = AppTimer.CurTimeStampMsSecond;
        }
        else
        {
            quitTime = AppTimer.CurTimeStampMsSecond;
        }
    }

    public static void CancelNotify(int playerId = 0)
    {
        if (playerId == 0)
        {
            return;
        }
        for (int i = 0; i < 2; i++)
        {
            int msgID = GetMsgID((NotifyType)i, playerId);
            LocalNotification.CancelNotification(msgID);

        }
    }

    public void RegisterMsgNotify()
    {
        if (PlayerPrefsBridge.Instance == null || (int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid <= 0)
        {
            return;
        }
        if (PlayerPrefsBridge.Instance.GetCurSitStartTime() > 0)
        {
            int playerId = (int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid;
            long zazenTime = PlayerPrefsBridge.Instance.GetCurSitStartTime() + GameConstUtils.max_zazen_time - AppTimer.CurTimeStampMsSecond;
            if (zazenTime / 1000 <= 0)
            {
                return;
            }
            RegisterNotification(NotifyType.ZazenFinish, zazenTime / 1000, playerId);
        }

        if (PlayerPrefsBridge.Instance.GetCurRetreatStartTime() > 0)
        {
            HeroLevelUp lvUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
            int playerId = (int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid;
            long retreatStartTime = PlayerPrefsBridge.Instance.GetCurRetreatStartTime();
            long retreatTime = retreatStartTime + lvUp.RetreatTime - AppTimer.CurTimeStampMsSecond;
            if (retreatTime / 1000 <= 0)
            {
                return;
            }
            RegisterNotification(NotifyType.RetreatFinish, retreatTime / 1000, playerId);
        }
    }
}

// Stand-in for the local notification plugin (Android and iOS): a device would show the message at
// the time asked, with its icon colour, sound, vibration and light. There is no device here: a
// notification asked for is written to the log, and a cancel is taken as done.
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle,
    }

    public static void InitLocalNotification()
    {
    }

    /// <summary>Shows the message after delaySeconds.</summary>
    public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        Debug.Log(string.Format("notification {0} in {1}s: {2} {3}", id, delaySeconds, title, message));
    }

    public static void CancelNotification(int id)
    {
    }
}

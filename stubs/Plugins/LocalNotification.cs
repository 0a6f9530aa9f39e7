// Stand-in for the local notification plugin (Android and iOS): a device would show the message at
// the time asked, with its icon colour, sound, vibration and light. There is no device here: a
// notification asked for is kept among the pending ones until cancelled, and written to standard
// error when the host is not quiet (GAME_LOG set), whatever the game's own log setting.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle,
    }

    /// <summary>The notifications asked for and not cancelled, by id: "in N s: title message".</summary>
    public static readonly Dictionary<int, string> Pending = new Dictionary<int, string>();

    public static void InitLocalNotification()
    {
    }

    /// <summary>Shows the message after delaySeconds.</summary>
    public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        string text = string.Format("in {0}s: {1} {2}", delaySeconds, title, message);
        Pending[id] = text;
        if (!Debug.Quiet)
        {
            System.Console.Error.WriteLine("[notification] " + id + " " + text);
        }
    }

    public static void CancelNotification(int id)
    {
        Pending.Remove(id);
    }
}

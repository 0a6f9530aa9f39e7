// Stand-in for the OneWay ad SDK (Android rewarded videos). There is no ad network here: the SDK
// starts, no video is ever ready, and a video asked for anyway raises the error event on the next
// frame; the finish event, which the game counts as a watched ad when it is Completed, is never
// raised.
using System;
using UnityEngine;

/// <summary>How a shown video ended.</summary>
public enum OneWaySDKFinishState { Error, Skipped, Completed }

// The game subscribes to every event; the stand-in raises only the error event.
#pragma warning disable 67
public static class OneWaySDK
{
    public static event Action<string> onOneWaySDKReadyEvent;
    public static event Action<string> onOneWaySDKDidStartEvent;
    public static event Action<string, OneWaySDKFinishState> onOneWaySDKDidFinishEvent;
    public static event Action<string, string> onOneWaySDKDidErrorEvent;
#pragma warning restore 67

    public static void init(string publishId, string token, bool debug)
    {
    }

    public static bool IsReady()
    {
        return false;
    }

    public static void show()
    {
        EngineLoop.Post(() =>
        {
            if (onOneWaySDKDidErrorEvent != null)
            {
                onOneWaySDKDidErrorEvent("NOT_READY", "no video ready");
            }
        });
    }
}

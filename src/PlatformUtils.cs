/*
 * What the game runs on: the platform (Standalone, Android, iOS) and the environment, which also
 * tells the editor and a desktop build ("Bake") apart.
 */
using UnityEngine;

public enum EnviormentType
{
    Editor = 0,
    Bake,
    Android,
    iOS,
}

public static class PlatformUtils
{
    public static PlatformType PlatformTy
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return PlatformType.Android;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return PlatformType.iOS;
            }
            return PlatformType.Standalone;
        }
    }

    public static EnviormentType EnviormentTy
    {
        get
        {
            if (Application.isEditor)
            {
                return EnviormentType.Editor;
            }
            if (PlatformTy == PlatformType.Android)
            {
                return EnviormentType.Android;
            }
            if (PlatformTy == PlatformType.iOS)
            {
                return EnviormentType.iOS;
            }
            return EnviormentType.Bake;
        }
    }

    /// <summary>The channel name that app texts are keyed by, for a channel group.</summary>
    public static string GetAppInfoChannel(int channelGroup)
    {
        return ((ChannelGroupType)channelGroup).ToString();
    }
}

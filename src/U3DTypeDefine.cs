/// <summary>
/// Holds fixed strings for the SDK bridge: a version tag, the notify class name, a config path and
/// the Unity player Java class.
/// </summary>
public class U3DTypeDefine {
    public const string U3D_SDK_VERSION = "VERSION_1.3";
    public const string NOTIFY_CLASS = "U3DTypeSDK";
    public const string Type_SDK_CONFIG_PATH = "/Type_u3d/recourse/TypeSDKConfig.xml";

    //使用U3Dplayer时，不同Android与AndroidU3DHelper沟通使用
    public const string UNIYT_TO_ANDROID_CLASS = "com.unity3d.player.UnityPlayer";
}

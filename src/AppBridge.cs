/*
 * The start: the object the host loads first. Awake sets up the game's parts in order (config
 * tables, audio, the UI root, the network client, the main UI, the local notifications, the
 * rewarded ads); Start
 * readies the SDK bridge and opens the login window. The back key asks to exit. Leaving the game
 * or going to the background asks the device to tell of a meditation or retreat that ends.
 */
using UnityEngine;

public class AppBridge : MonoBehaviour
{
    public static AppBridge Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        Application.runInBackground = true;
        ConfigMgr.Instance.Init();
        gameObject.AddComponent<AudioMgr>();
        Instantiate(Resources.Load<GameObject>("UI/UIRoot")).name = "UIRoot";
        gameObject.AddComponent<GameClient>();
        GameClient.Instance.SetAppMode();
        MainUIMgrContainer.Init();
        LocalNotificationMgr.CreateInstance();
        gameObject.AddComponent<AdsMgr>().Init();
    }

    private void Start()
    {
        GameSDKBridge.Instance.Init();
        GameSDKBridge.Instance.OpenLoginWindow();
    }

    /// <summary>
    /// Going to the background, the device is asked to tell the player when a meditation or a
    /// retreat ends; coming back, those notices are cancelled.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        LocalNotificationMgr.Instance.ApplicationPause(isPause);
        if (isPause)
        {
            LocalNotificationMgr.Instance.RegisterMsgNotify();
        }
        else
        {
            LocalNotificationMgr.CancelNotify(PlayerPrefsBridge.Instance.PlayerData.PlayerUid);
        }
    }

    private void OnApplicationQuit()
    {
        LocalNotificationMgr.Instance.RegisterMsgNotify();
    }

    /// <summary>The device's back key asks to leave the game.</summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameSDKBridge.Instance.SDKExit();
        }
    }
}

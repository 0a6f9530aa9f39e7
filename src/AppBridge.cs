/*
 * The start: the object the host loads first. Awake sets up the game's parts in order (config
 * tables, audio, the UI root, the network client, the main UI); Start readies the SDK bridge and
 * opens the login window. The back key asks to exit.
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
    }

    private void Start()
    {
        GameSDKBridge.Instance.Init();
        GameSDKBridge.Instance.OpenLoginWindow();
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

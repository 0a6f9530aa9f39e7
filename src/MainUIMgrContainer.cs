/*
 * Holds the main UI of each scene: the start scene's (login) and the lobby's. Each is made from
 * its view (UI/<MainUIMgrType>) under the UI root's Main layer.
 */
using UnityEngine;

public static class MainUIMgrContainer
{
    public static StartSceneMainUIMgr StartUI { get; private set; }

    public static LobbySceneMainUIMgr LobbyUI
    {
        get { return LobbySceneMainUIMgr.Instance; }
    }

    public static void Init()
    {
        StartUI = Create<StartSceneMainUIMgr>(MainUIMgrType.StartSceneMainUIMgr);
    }

    public static T Create<T>(MainUIMgrType type) where T : BaseMainUIMgr
    {
        GameObject prefab = Resources.Load<GameObject>("UI/" + type);
        GameObject go = Object.Instantiate(prefab, UIRootMgr.Instance.MainRoot);
        go.name = type.ToString();
        T mgr = go.CheckAddComponent<T>();
        mgr._Init();
        return mgr;
    }
}

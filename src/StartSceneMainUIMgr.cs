/*
 * The start scene's main UI, behind the login windows. StartEnterRole leaves it for the lobby
 * scene; BackToStart comes back to it when the player leaves the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartSceneMainUIMgr : BaseMainUIMgr
{
    public override void _Init()
    {
        init();
    }

    public void StartEnterRole()
    {
        SceneManager.LoadScene(SceneType.LobbyScene.ToString());
        gameObject.SetActive(false);
        if (LobbySceneMainUIMgr.Instance == null)
        {
            MainUIMgrContainer.Create<LobbySceneMainUIMgr>(MainUIMgrType.LobbySceneMainUIMgr);
        }
        LobbySceneMainUIMgr.Instance.ShowMainUI();
    }

    public void BackToStart()
    {
        if (LobbySceneMainUIMgr.Instance != null)
        {
            Destroy(LobbySceneMainUIMgr.Instance.gameObject);
        }
        SceneManager.LoadScene(SceneType.StartScene.ToString());
        gameObject.SetActive(true);
    }
}

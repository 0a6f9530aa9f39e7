/// <summary>
/// Names which scene's main UI manager applies: start, lobby, load or battle, with None as -1.
/// </summary>
public enum MainUIMgrType
{
    None = -1,

    StartSceneMainUIMgr = 0,

    LobbySceneMainUIMgr = 1,

    LoadSceneMainUIMgr = 2,

    BattleSceneMainUIMgr = 3,
}

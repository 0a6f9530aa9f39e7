/*
 * The lobby's entries to the allies' pages, beside the sect hub's ally tabs: as those tabs do, the
 * allies' page (盟友) pulls the development (and the partners' data, when not yet pulled) the first
 * time, the level-up and expedition page (历练) the allies' travel data, and the tower (远征) the
 * tower's data, then opens.
 */
using System.IO;

public static class ChildLobbyEntry
{
    public static void Open()
    {
        if (!PlayerPrefsBridge.Instance.ChildDevelopAccessor.IsInit)
        {
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.ChildDevelopInfo, PlayerPrefsBridge.Instance.PartnerAccessor.IsInit ? 0 : 1));
        }
        else
        {
            UIRootMgr.Instance.OpenWindow<Window_Child>(WinName.Window_Child).OpenWindow();
        }
    }

    private static void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        MessageBridge.Instance.S2C_PullInfo(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        UIRootMgr.Instance.OpenWindow<Window_Child>(WinName.Window_Child).OpenWindow();
    }

    public static void OpenTravel()
    {
        if (!PlayerPrefsBridge.Instance.ChildAccessor.IsTravelInfoInit)
        {
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullChildTravelInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.ChildTravelInfo, 0));
        }
        else
        {
            UIRootMgr.Instance.OpenWindow<Window_ChildTravel>(WinName.Window_ChildTravel).OpenWindow();
        }
    }

    private static void S2C_PullChildTravelInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        MessageBridge.Instance.S2C_PullInfo(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        UIRootMgr.Instance.OpenWindow<Window_ChildTravel>(WinName.Window_ChildTravel).OpenWindow();
    }

    public static void OpenTower()
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullChildTowerInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.ChildTowerInfo, 0));
    }

    private static void S2C_PullChildTowerInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        MessageBridge.Instance.S2C_PullInfo(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        UIRootMgr.Instance.OpenWindow<Window_ChildTower>(WinName.Window_ChildTower).OpenWindow();
    }
}

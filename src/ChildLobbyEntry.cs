/*
 * The lobby's entry to the allies' page (盟友), beside the sect hub's ally tab: as that tab does,
 * it pulls the development (and the partners' data, when not yet pulled) the first time, then
 * opens the page.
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
}

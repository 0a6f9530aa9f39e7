/*
 * The avatar race's entry in the daily activities: it opens the window of the race's stage (the
 * training, the points race, the knockout or the rewards), as the avatar windows' return buttons
 * do. What the stage's window reads is pulled first, afresh at each opening, as the race moves on
 * with the clock: the stage with the training and the avatar, then the points race or the
 * knockout; the champions and the knockout's battles are pulled again when shown.
 */
using System.IO;

public static class AvatarRaceEntry
{
    public static void Open()
    {
        AvatarAccessor accessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        accessor.IsStageInit = accessor.IsPointRaceInit = accessor.isMatchEndInit = accessor.IsChampionInit = false;
        accessor.BattleHistory.Clear();
        Next();
    }

    private static void Next()
    {
        AvatarAccessor accessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        if (!accessor.IsStageInit)
        {
            Pull(PullInfoType.AvatarData);
            return;
        }
        AvatarRaceStage stage = accessor.RaceStage;
        if ((stage == AvatarRaceStage.RacePoint || stage == AvatarRaceStage.RacePointEnd) && !accessor.IsPointRaceInit)
        {
            Pull(PullInfoType.AvatarRacePointRank);
            return;
        }
        if ((stage == AvatarRaceStage.RaceMatch || stage == AvatarRaceStage.RaceMatchEnd) && !accessor.isMatchEndInit)
        {
            Pull(PullInfoType.AvatarRaceMatch);
            return;
        }
        OpenStageWindow(accessor);
    }

    private static void Pull(PullInfoType type)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(type, 0));
    }

    private static void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        Next();
    }

    private static void OpenStageWindow(AvatarAccessor accessor)
    {
        switch (accessor.RaceStage)
        {
            case AvatarRaceStage.RacePoint:
            case AvatarRaceStage.RacePointEnd:
                UIRootMgr.Instance.OpenWindow<Window_AvatarRacePoint>(WinName.Window_AvatarRacePoint, CloseUIEvent.CloseAll).OpenWindow();
                break;
            case AvatarRaceStage.RaceMatch:
                if (accessor.RaceMatchGradeIndex < 4)
                {
                    UIRootMgr.Instance.OpenWindow<Window_AvatarRaceMatch>(WinName.Window_AvatarRaceMatch, CloseUIEvent.CloseAll).OpenWindow();
                }
                else
                {
                    UIRootMgr.Instance.OpenWindow<Window_AvatarRaceEight>(WinName.Window_AvatarRaceEight, CloseUIEvent.CloseAll).OpenWindow();
                }
                break;
            case AvatarRaceStage.RaceMatchEnd:
                UIRootMgr.Instance.OpenWindow<Window_AvatarRaceReward>(WinName.Window_AvatarRaceReward, CloseUIEvent.CloseAll).OpenWindow();
                break;
            default:
                UIRootMgr.Instance.OpenWindow<Window_AvatarStageOne>(WinName.Window_AvatarStageOne, CloseUIEvent.CloseAll).OpenWindow();
                break;
        }
    }
}

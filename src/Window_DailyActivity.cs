/*
 * The daily activities, the first tab of the activity window: an entry for each activity, with its
 * badge. The arena (论剑) opens once its state is known: it is pulled from the server first when it
 * was not yet, or when the day turned since (ArenaNextFreshTime). The arena's entry shows its badge
 * until the arena is first visited, and while its win reward waits to be claimed. The avatar race
 * (化身) opens on its stage's window (AvatarRaceEntry). The races (比武) open on the first race, and
 * the allies' tower (远征) with its data: the race's stage and the tower's data are pulled each
 * time. Their exits lead back here.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_DailyActivity : WindowBase
{
    private ViewObj mViewObj;

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        mViewObj.TextArenaDesc.text = string.Format("每日可挑战{0}次，胜{1}场可领取奖励", GameConstUtils.max_pvp_challenge_num, GameConstUtils.max_pvp_reward_win_num);
        mViewObj.BtnArena.SetOnAduioClick(BtnEvt_Arena);
        mViewObj.BtnAvatar.SetOnAduioClick(AvatarRaceEntry.Open);
        mViewObj.BtnRace.SetOnAduioClick(BtnEvt_Race);
        mViewObj.BtnChildTower.SetOnAduioClick(BtnEvt_ChildTower);
        FreshBadge();
    }

    public override void FreshBadge()
    {
        base.FreshBadge();
        BadgeTips.SetBadgeViewFalse(mViewObj.BtnArena.transform);
        if (GuideMgr.Instance.GetUIStatus(GuidePointUI.Activity_PVP) == BadgeStatus.ShowBadge
            || PlayerPrefsBridge.Instance.CanGetPVPReward())
        {
            BadgeTips.SetBadgeView(mViewObj.BtnArena.transform, -15, -25);
        }
    }

    private void BtnEvt_Arena()
    {
        GuideMgr.Instance.SetUIStatus(GuidePointUI.Activity_PVP, BadgeStatus.Normal);
        ActivityAccessor activity = PlayerPrefsBridge.Instance.ActivityData;
        if (activity.ArenaIsInit && AppTimer.CurTimeStampMsSecond < activity.ArenaNextFreshTime)
        {
            OpenArena();
            return;
        }
        UIRootMgr.Instance.IsLoading = true;
        RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.PVPActivity));
    }

    private void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        MessageBridge.Instance.S2C_PullInfo(ios);
        OpenArena();
    }

    private void OpenArena()
    {
        UIRootMgr.Instance.OpenWindow<Window_Arena>(WinName.Window_Arena, CloseUIEvent.CloseAll).OpenWindow();
    }

    private void BtnEvt_Race()
    {
        UIRootMgr.Instance.IsLoading = true;
        RegisterNetCodeHandler(NetCode_S.PullRaceInfo, ios =>
        {
            UIRootMgr.Instance.IsLoading = false;
            RegisterNetCodeHandler(NetCode_S.PullRaceInfo, null);
            MessageBridge.Instance.S2C_PullRaceInfo(ios);
            UIRootMgr.Instance.OpenWindow<WindowBig_Race>(WinName.WindowBig_Race, CloseUIEvent.CloseAll).OpenWindow(RaceType.Race0);
        });
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullRaceInfo(RaceInfoType.None));
    }

    private void BtnEvt_ChildTower()
    {
        UIRootMgr.Instance.IsLoading = true;
        RegisterNetCodeHandler(NetCode_S.PullInfo, ios =>
        {
            UIRootMgr.Instance.IsLoading = false;
            RegisterNetCodeHandler(NetCode_S.PullInfo, null);
            MessageBridge.Instance.S2C_PullInfo(ios);
            UIRootMgr.Instance.OpenWindow<Window_ChildTower>(WinName.Window_ChildTower, CloseUIEvent.CloseAll).OpenWindow();
        });
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.ChildTowerInfo, 0));
    }

    public class ViewObj
    {
        public Text TextArenaDesc;
        public Button BtnArena;
        public Button BtnAvatar;
        public Button BtnRace;
        public Button BtnChildTower;

        public ViewObj(UIViewBase view)
        {
            TextArenaDesc = view.GetCommon<Text>("TextArenaDesc");
            BtnArena = view.GetCommon<Button>("BtnArena");
            BtnAvatar = view.GetCommon<Button>("BtnAvatar");
            BtnRace = view.GetCommon<Button>("BtnRace");
            BtnChildTower = view.GetCommon<Button>("BtnChildTower");
        }
    }
}

/*
 * Runs a two-tab window: one tab opens the daily activity child window and the other opens the
 * prestige task child window. OpenWindow builds the widget cache once, binds the buttons and hides
 * the task tab below a level threshold. It then opens the requested tab and draws badges.
 * OpenChildWindow switches tabs and records CurTab, which it uses to ignore a click on the tab
 * already shown. FreshBadge reads guide status and reward state to place badges on the two tab
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Common;

public class WindowBig_Activity : WindowBase
{
    /// <summary>
    /// The values also serve as indexes into ViewObj's button and text lists. DailyActivity must
    /// stay 0 and PrestigeTask 1 to match the order the buttons are added. None is -1, so it
    /// matches no index.
    /// </summary>
    public enum ChildTab : sbyte
    {
        None = -1,
        DailyActivity = 0,
        PrestigeTask,
    }
    public class ViewObj
    {
        public Transform Root;
        public Button BtnExit;
        public Button BtnDayActivity;
        public Text TextBtnDayActivity;
        public Button BtnPrestigeTask;
        public Text TextBtnPrestigeTask;

        public List<Text> TextBtnList;
        public List<Button> BtnTab;

        public ViewObj(UIViewBase view)
        {
            if (Root == null)
            {
                Root = view.GetCommon<Transform>("Root");
            }
            if (BtnExit == null)
            {
                BtnExit = view.GetCommon<Button>("BtnExit");
            }
            if (BtnDayActivity == null)
            {
                BtnDayActivity = view.GetCommon<Button>("BtnDayActivity");
            }
            if (TextBtnDayActivity == null)
            {
                TextBtnDayActivity = view.GetCommon<Text>("TextBtnDayActivity");
            }
            if (BtnPrestigeTask == null)
            {
                BtnPrestigeTask = view.GetCommon<Button>("BtnPrestigeTask");
            }
            if (TextBtnPrestigeTask == null)
            {
                TextBtnPrestigeTask = view.GetCommon<Text>("TextBtnPrestigeTask");
            }

            if (TextBtnList == null)
            {
                TextBtnList = new List<Text>();
                TextBtnList.Add(TextBtnDayActivity);
                TextBtnList.Add(TextBtnPrestigeTask);
            }
            if (BtnTab == null)
            {
                BtnTab = new List<Button>();
                BtnTab.Add(BtnDayActivity);
                BtnTab.Add(BtnPrestigeTask);
            }
        }

        /// <summary>
        /// Compares each list index with the tab's numeric value. The matching tab gets the select
        /// color, and its button is disabled so it cannot be clicked again. Every other tab turns
        /// white and clickable. Passing None leaves all tabs white and enabled.
        /// </summary>
        public void SelectTabBtn(ChildTab child)
        {
            if (TextBtnList == null)
            {
                return;
            }
            for (int _i = 0, _iMax = TextBtnList.Count; _i < _iMax; _i++)
            {
                if ((sbyte)child == _i)
                {
                    TextBtnList[_i].color = TUtility.Color_Tab_Select;
                    BtnTab[_i].enabled = false;
                }
                else
                {
                    TextBtnList[_i].color = Color.white;
                    BtnTab[_i].enabled = true;
                }
            }
        }
    }

    private ViewObj mViewObj;
    public ChildTab CurTab;
    private bool mIsInMap = false;

    public void OpenWindow(ChildTab childTab = ChildTab.DailyActivity)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();

        UIExtend.SetOnAduioClick(mViewObj.BtnExit, () => BtnEvt_Exit());
        UIExtend.SetOnAduioClick(mViewObj.BtnDayActivity, () => OpenChildWindow(ChildTab.DailyActivity));
        UIExtend.SetOnAduioClick(mViewObj.BtnPrestigeTask, () => OpenChildWindow(ChildTab.PrestigeTask));
        mViewObj.BtnPrestigeTask.gameObject.SetActive( PlayerPrefsBridge.Instance.PlayerData.Level >= GameConstUtils.module_prestige_task );

        // Reset to None so the same-tab guard in OpenChildWindow does not skip opening when the
        // window is reopened on the tab it last showed.
        CurTab = ChildTab.None;
        OpenChildWindow(childTab);

        FreshBadge();
    }

    private void OpenChildWindow(ChildTab toTab)
    {
        if (CurTab != ChildTab.None && CurTab == toTab)
        {
            return;
        }

        mViewObj.SelectTabBtn(toTab);

        // Setting the guide status to Normal clears the Activity_PrestigeTaskTab state that FreshBadge
        // checks, so the task badge stays hidden once the tab is visited.
        if ( toTab == ChildTab.PrestigeTask )
        {
            GuideMgr.Instance.SetUIStatus(GuidePointUI.Activity_PrestigeTaskTab, BadgeStatus.Normal);
        }

        switch (toTab)
        {
            case ChildTab.DailyActivity:
                OpenChildTabWindow<Window_DailyActivity>(WinName.Window_DailyActivity).OpenWindow();
                break;
            case ChildTab.PrestigeTask:
                // The badges are redrawn only when the one-time badge was actually removed.
                if ( GuideMgr.Instance.RemoveOnceBadge(OnceBadgeType.OpenPrestigeTask, 0) )
                {
                    FreshBadge();
                }
                OpenChildTabWindow<Window_PrestigeTask>(WinName.Window_PrestigeTask).OpenWindow();
                break;
            default:
                break;
        }

        CurTab = toTab;
    }

    public override void FreshBadge()
    {
        base.FreshBadge();
        // The task badge is cleared first so each call redraws it from the current state. It
        // returns only if the guide status still asks for it.
        BadgeTips.SetBadgeViewFalse(mViewObj.BtnPrestigeTask.transform);

        if ( GuideMgr.Instance.GetUIStatus(GuidePointUI.Activity_PrestigeTaskTab) == BadgeStatus.ShowBadge )
        {
            BadgeTips.SetBadgeView(mViewObj.BtnPrestigeTask.transform, -15, -25);
            PlayerPrefsBridge.Instance.ActivityData.IsTaskFinish = false;
        }

        // Registered on every call, so a task that finishes while the window is open puts the
        // badge back on the task tab and resets IsTaskFinish.
        AppEvtMgr.Instance.Register(new EvtItemData(EvtType.PrestigeTaskFinish, string.Empty), EvtListenerType.FreshBadge, (object o) =>
        {
            BadgeTips.SetBadgeView(mViewObj.BtnPrestigeTask.transform, -15, -25);
            PlayerPrefsBridge.Instance.ActivityData.IsTaskFinish = false;
        }, true);

        if (PlayerPrefsBridge.Instance.CanGetPVPReward() )
        {
            BadgeTips.SetBadgeView(mViewObj.BtnDayActivity.transform, -15, -25);
        }
    }

    private void BtnEvt_Exit()
    {
        CloseWindow();
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

}

/*
 * Shows the current festivity's sub-pages as up to four tab buttons and opens the chosen one as a
 * child tab window. OpenWindow builds the view holder once, opens the window and calls Init. Init
 * reads the festivity from local data, labels and wires the buttons, then opens the requested
 * sub-page or the first one. OpenChildWindow uses CurTab to ignore clicks on the tab already
 * shown. For the world boss page it first asks the server for data when none is loaded or the
 * refresh time has passed, and S2C_PullInfo opens the page when the reply arrives.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 活动节日
/// </summary>
public class WindowBig_Festivity : WindowBase
{ 
    private ViewObj mViewObj;
    /// <summary>
    /// Tab currently shown. None means no tab has been opened yet, so the first OpenChildWindow
    /// call passes the repeat guard.
    /// </summary>
    private SubFestivity.SubFestivityType CurTab;
    private List<SubFestivity> mSubFestivitys;
    
    public WindowBig_Festivity()
    {
    }

    /// <param name="subFestivityType">子签到类型</param>
    public void OpenWindow(SubFestivity.SubFestivityType subFestivityType = SubFestivity.SubFestivityType.None)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Init(subFestivityType);
    }

    private void Init(SubFestivity.SubFestivityType subFestivityType)
    {
        // Looks up the festivity by the id kept in local player data. Null means the local tables
        // lack it, so only the message box is shown and no tab is set up.
        Festivity festivity = Festivity.FestivityFetcher.GetFestivityByCopy(PlayerPrefsBridge.Instance.FestivityAccessor.FestivityId);
        if (festivity == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("本地数据丢失，请重新更新客户端", Color.black);
            return;
        }
        // Removes literal backslash-n sequences (two characters), so the name shows on one title
        // line.
        mViewObj.TextTitle.text = festivity.Name.Replace("\\n", string.Empty);
        mSubFestivitys = festivity.GetSubFestivityList();
        // Buttons are filled in list order. With four buttons and two sub-festivities, buttons 0
        // and 1 get names and handlers and buttons 2 and 3 are hidden. Any sub-festivity past the
        // fourth gets no button.
        for (int i = 0; i < mViewObj.TextBtnList.Count; i++)
        {
            if (i < mSubFestivitys.Count)
            {
                // Copied into a local on each pass so every click handler captures its own type
                // rather than the shared loop index.
                SubFestivity.SubFestivityType type = mSubFestivitys[i].Type;
                mViewObj.TextBtnList[i].gameObject.SetActive(true);
                mViewObj.TextBtnList[i].SetOnAduioClick(() => { OpenChildWindow(type); });
                mViewObj.TextBtnList[i].TextBtn.text = mSubFestivitys[i].Name;
            }
            else
            {
                mViewObj.TextBtnList[i].gameObject.SetActive(false);
            }
        }
        mViewObj.BtnExit.SetOnAduioClick(() =>
        {
            CloseWindow();
        });

        // Reset on every open so that reopening on the same tab as last time is not skipped by the
        // guard in OpenChildWindow.
        CurTab = SubFestivity.SubFestivityType.None;

        if (subFestivityType != SubFestivity.SubFestivityType.None)
        {
            OpenChildWindow(subFestivityType);
        }
        else if (mSubFestivitys.Count > 0)
        {
            OpenChildWindow(mSubFestivitys[0].Type);
        }
    }

    private void OpenChildWindow(SubFestivity.SubFestivityType toTab)
    {

        if (CurTab != SubFestivity.SubFestivityType.None && CurTab == toTab)
        {
            return;
        }
        switch (toTab)
        {
            case SubFestivity.SubFestivityType.DailyLogin:
                var windowBig_FestivityLoginIn = OpenChildTabWindow<Window_DailyLogin>(WinName.Window_DailyLogin);
                windowBig_FestivityLoginIn.OpenWindow();
                break;
            case SubFestivity.SubFestivityType.SearchMap:
                var windowBig_FestivityMap = OpenChildTabWindow<Window_SearchMap>(WinName.Window_SearchMap);
                windowBig_FestivityMap.OpenWindow();
                break;
            case SubFestivity.SubFestivityType.ChildWorldBoss:
                FestivityAccessor FestivityAccessor = PlayerPrefsBridge.Instance.FestivityAccessor;
                // If the data is not initialised, it is pulled with argument 1. If it is loaded
                // but past its refresh time (both in milliseconds), it is pulled with argument 0.
                // In both cases S2C_PullInfo opens the page; otherwise it opens at once.
                if (!FestivityAccessor.IsWorldBossInit)
                {
                    UIRootMgr.Instance.IsLoading = true;
                    // Registered before sending so the reply reaches this window.
                    GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, new ServPacketHander(S2C_PullInfo));
                    GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.FestivityWorldBoss, 1));
                }
                else if (FestivityAccessor.NextWorldBossFreshTime < AppTimer.CurTimeStampMsSecond)
                {
                    UIRootMgr.Instance.IsLoading = true;
                    GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, new ServPacketHander(S2C_PullInfo));
                    GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.FestivityWorldBoss, 0));
                }
                else
                {
                    OpenChildTabWindow<Window_ChildWorldBoss>(WinName.Window_ChildWorldBoss).OpenWindow();
                }
                break;
            default:
                break;
        }
        // The highlight and CurTab are set right away, even while world boss data is still
        // loading.
        mViewObj.SelectTabBtn(getFestivityIndex(toTab, mSubFestivitys));
        CurTab = toTab;
    }

    private void S2C_PullInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Resets the handler to null so later PullInfo packets do not reopen the page.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        NetPacket.S2C_PullInfo S2C_PullInfo = MessageBridge.Instance.S2C_PullInfo(ios);

        OpenChildTabWindow<Window_ChildWorldBoss>(WinName.Window_ChildWorldBoss).OpenWindow();
    }

    //得到子Tab显示Index
    private int getFestivityIndex(SubFestivity.SubFestivityType type, List<SubFestivity> subFestivitys)
    {
        // An unknown type falls through to 0, so the first button is highlighted.
        int count = subFestivitys.Count;
        for (int i = 0; i < count; i++)
        {
            if (type == subFestivitys[i].Type)
            {
                return i;
            }
        }
        return 0;
    }

    public class ViewObj
    {
        #region 左边
        public Button BtnExit;
        public Text TextTitle;
        public TextButton BtnFestivity0;
        public TextButton BtnFestivity1;
        public TextButton BtnFestivity2;
        public TextButton BtnFestivity3;
        public List<TextButton> TextBtnList;
        #endregion
        public ViewObj(UIViewBase view)
        {
            if (BtnExit != null)
                return;
            #region 左边
            BtnExit = view.GetCommon<Button>("BtnExit");
            TextTitle = view.GetCommon<Text>("TextTitle");
            BtnFestivity0 = view.GetCommon<TextButton>("BtnFestivity0");
            BtnFestivity1 = view.GetCommon<TextButton>("BtnFestivity1");
            BtnFestivity2 = view.GetCommon<TextButton>("BtnFestivity2");
            BtnFestivity3 = view.GetCommon<TextButton>("BtnFestivity3");
            TextBtnList = new List<TextButton>();
            TextBtnList.Add(BtnFestivity0);
            TextBtnList.Add(BtnFestivity1);
            TextBtnList.Add(BtnFestivity2);
            TextBtnList.Add(BtnFestivity3);
            #endregion
        }

        /// <summary>
        /// The selected button is tinted and disabled so it can't be clicked again, and all others
        /// are white and enabled. An index outside 0..3 leaves every button unselected.
        /// </summary>
        public void SelectTabBtn(int index)
        {
            if (TextBtnList == null) return ;
            for (int i = 0, max = TextBtnList.Count; i < max; i++)
            {
                if (index == i)
                {
                    TextBtnList[i].TextBtn.color =TUtility.Color_Tab_Select;
                    TextBtnList[i].enabled = false;
                }

                else
                {
                    TextBtnList[i].TextBtn.color = Color.white;
                    TextBtnList[i].enabled = true;
                }
            }
            
            
        }
    }
}

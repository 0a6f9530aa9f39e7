/*
 * Shows the tournament's stage tabs Race0, Race1 and Race2, and opens the page for the chosen one
 * as a child tab window. OpenWindow builds the view holder once, opens the window and calls
 * OpenRace. OpenRace wires the buttons, resets m_CurTab, hides the lobby's lower UI root and opens
 * the requested tab. OpenChildWindow picks the page from the current race stage and the data
 * cached in RaceAccessor. When that data is missing, it registers one of the reply handlers for
 * PullRaceInfo and sends a request through GetPullRaceInfo, and that handler opens the page once
 * the reply arrives. BtnEvt_Exit shows the lower UI root again and returns to the activity window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class WindowBig_Race : WindowBase
{
    private ViewObj mViewObj;

    /// <summary>
    /// Tab currently shown. None lets the next OpenChildWindow call pass its repeat guard.
    /// </summary>
    internal RaceType m_CurTab = RaceType.None;

    #region 初始化
    public WindowBig_Race()
    {
    }

    public void OpenWindow(RaceType child)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();

        OpenRace(child);
    }

    public void OpenRace(RaceType child)
    {
        mViewObj.BtnExit.SetOnAduioClick(BtnEvt_Exit);
        // Each tab button always opens its own fixed RaceType.
        mViewObj.BtnRace0.SetOnAduioClick(() => { OpenChildWindow(RaceType.Race0); });
        mViewObj.BtnRace1.SetOnAduioClick(() => { OpenChildWindow(RaceType.Race1); });
        mViewObj.BtnRace2.SetOnAduioClick(() => { OpenChildWindow(RaceType.Race2); });

        // Reset before opening so a request for the tab shown on the previous visit is not
        // skipped.
        m_CurTab = RaceType.None;

        LobbySceneMainUIMgr.Instance.SetDownRoot(false);

        OpenChildWindow(child);
    }

    #endregion

    #region 红点

    public override void FreshBadge()
    {
        base.FreshBadge();
    }

    #endregion


    #region Tab操作

    public void OpenChildWindow(RaceType toTab)
    {
        // Once a tab has been opened, further requests for that same tab are ignored.
        if (m_CurTab != RaceType.None && m_CurTab == toTab)
        {
            return;
        }
        // Set before any data request, so clicking the same tab again while its data loads does
        // nothing.
        m_CurTab = toTab;
        mViewObj.SelectTabBtn(toTab);
        RaceAccessor accessor = PlayerPrefsBridge.Instance.RaceAccessor;
        // Tab visibility is refreshed on every switch. Race1 shows only when BreakoutSessionNum >
        // 0, Race2 only when EightRaceSession > 0, and Race0 always shows.
        mViewObj.BtnRace1.gameObject.SetActive(accessor.BreakoutSessionNum > 0);
        mViewObj.BtnRace2.gameObject.SetActive(accessor.EightRaceSession > 0);
        switch (toTab)
        {
            case RaceType.Race0:
                // During the RaceSect stage the live page needs RaceSectPosList; in any other
                // stage the Race0 result page needs RaceSectEndList. A null list triggers a
                // request, and the break leaves opening the page to the reply handler.
                if (accessor.CurStage == RaceStage.RaceSect)
                {
                    List<NetRankBotting.RankItem> posList = accessor.RaceSectPosList;
                    if (posList == null)
                    {
                        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, new ServPacketHander(S2C_PullRaceSectInfo));
                        GetPullRaceInfo(RaceInfoType.RaceSectPos);
                        break;
                    }
                    Window_RaceSect windowRace = OpenChildTabWindow<Window_RaceSect>(WinName.Window_RaceSect);
                    windowRace.OpenWindow();
                }
                else
                {
                    List<NetRankBotting.RankItem> list = accessor.RaceSectEndList;
                    if (list == null)
                    {
                        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, new ServPacketHander(S2C_PullSectResult));
                        GetPullRaceInfo(RaceInfoType.RaceSectEndRank);
                        break;
                    }
                    Window_RaceResult windowRaceEnd = OpenChildTabWindow<Window_RaceResult>(WinName.Window_RaceResult);
                    windowRaceEnd.OpenWindow(RaceType.Race0);
                }
                break;
            case RaceType.Race1:
                // In the breakout stage the page opens without a data check. Otherwise
                // BreakoutEndList must be present before the Race1 result page opens.
                if (accessor.CurStage == RaceStage.RaceBreakout)
                {
                    Window_RaceBreakout windowRace = OpenChildTabWindow<Window_RaceBreakout>(WinName.Window_RaceBreakout);
                    windowRace.OpenWindow();
                }
                else
                {
                    Dictionary<int, NetRankBotting.RankItem> dict = PlayerPrefsBridge.Instance.RaceAccessor.BreakoutEndList;
                    if (dict == null)
                    {
                        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, new ServPacketHander(S2C_PullBreakOutResult));
                        GetPullRaceInfo(RaceInfoType.RaceBreakoutEndWinner); 
                        break;
                    }
                    Window_RaceResult windowRaceEnd = OpenChildTabWindow<Window_RaceResult>(WinName.Window_RaceResult);
                    windowRaceEnd.OpenWindow(RaceType.Race1);
                }
                break;
            case RaceType.Race2:
                List<EightPlayer> playerList = PlayerPrefsBridge.Instance.RaceAccessor.EightPlayerList;
                // Unlike the other cases, an empty list also triggers a request, not only a null
                // one.
                if (playerList == null || playerList.Count <= 0)
                {
                    GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, new ServPacketHander(S2C_PullEightRaceInfo));
                    GetPullRaceInfo(RaceInfoType.EightRaceEndWinner);
                    break;
                }
                Window_RaceEight windowRaceEight = OpenChildTabWindow<Window_RaceEight>(WinName.Window_RaceEight); windowRaceEight.OpenWindow();
                break;
            
            default:
                break;
        }
    }

    /// <summary>
    /// Only shows the loading state and sends the request, so callers must register their
    /// PullRaceInfo reply handler first. Every call here leaves needSelfInfo false.
    /// </summary>
    public void GetPullRaceInfo(RaceInfoType type, bool needSelfInfo = false)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullRaceInfo(type, needSelfInfo));
    }
    private void S2C_PullEightRaceInfo(BinaryReader ios)
    {
        // All four reply handlers follow the same order. They clear the loading state, reset the
        // PullRaceInfo handler to null so later packets don't reopen a page, read the packet
        // through MessageBridge, and then open the page OpenChildWindow deferred.
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, null);
        NetPacket.S2C_PullRaceInfo S2C_PullRaceInfo = MessageBridge.Instance.S2C_PullRaceInfo(ios);
        Window_RaceEight windowRaceEight = OpenChildTabWindow<Window_RaceEight>(WinName.Window_RaceEight);
        windowRaceEight.OpenWindow();
    }

    private void S2C_PullRaceSectInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, null);
        NetPacket.S2C_PullRaceInfo S2C_PullRaceInfo = MessageBridge.Instance.S2C_PullRaceInfo(ios);
        Window_RaceSect windowRaceSect = OpenChildTabWindow<Window_RaceSect>(WinName.Window_RaceSect);
        windowRaceSect.OpenWindow();
    }

    private void S2C_PullSectResult(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, null);
        NetPacket.S2C_PullRaceInfo S2C_PullRaceInfo = MessageBridge.Instance.S2C_PullRaceInfo(ios);
        Window_RaceResult windowRaceEnd = OpenChildTabWindow<Window_RaceResult>(WinName.Window_RaceResult);
        // Opens the same Race0 result page that OpenChildWindow opens when RaceSectEndList is
        // already present.
        windowRaceEnd.OpenWindow(RaceType.Race0);
    }

    private void S2C_PullBreakOutResult(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, null);
        NetPacket.S2C_PullRaceInfo S2C_PullRaceInfo = MessageBridge.Instance.S2C_PullRaceInfo(ios);
        Window_RaceResult windowRaceEnd = OpenChildTabWindow<Window_RaceResult>(WinName.Window_RaceResult);
        // Opens the Race1 result page, matching the non-breakout branch of OpenChildWindow.
        windowRaceEnd.OpenWindow(RaceType.Race1);
    }


    #endregion


    #region 事件回调

    public void BtnEvt_Exit()
    {
        // Opens the activity window on its DailyActivity tab and shows the lower root again, which
        // OpenRace hid, before closing this window.
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity).OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
        LobbySceneMainUIMgr.Instance.SetDownRoot(true);
        CloseWindow();
    }




    #endregion

    public class ViewObj
    {   //左边
        public Button BtnExit;
        public Button BtnRace1;
        public Button BtnRace2;
        public Button BtnRace0;

        public Text TextBtnRace1;
        public Text TextBtnRace2;
        public Text TextBtnRace0;
       

        /// <summary>
        /// Both lists are kept in Race0, Race1, Race2 order because SelectTabBtn indexes them by
        /// RaceType value.
        /// </summary>
        public List<Text> TextBtnList;
        public List<Button> BtnTab;

        public ViewObj(UIViewBase view)
        {
            //左边
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnRace1 = view.GetCommon<Button>("BtnRace1");
            BtnRace2 = view.GetCommon<Button>("BtnRace2");
            BtnRace0 = view.GetCommon<Button>("BtnRace0");

            TextBtnRace1 = view.GetCommon<Text>("TextBtnRace1");
            TextBtnRace2 = view.GetCommon<Text>("TextBtnRace2");
            TextBtnRace0 = view.GetCommon<Text>("TextBtnRace0");

            if (TextBtnList == null)
            {
                TextBtnList = new List<Text>();
                TextBtnList.Add(TextBtnRace0);
                TextBtnList.Add(TextBtnRace1);
                TextBtnList.Add(TextBtnRace2);
                
            }
            if (BtnTab == null)
            {
                BtnTab  = new List<Button>();
                BtnTab.Add(BtnRace0);
                BtnTab.Add(BtnRace1);
                BtnTab.Add(BtnRace2);
            }
        }

        /// <summary>
        /// Matches tabs by numeric value: entry i is highlighted and its button disabled when
        /// child's underlying value equals i, so the list order must follow the RaceType values. A
        /// value outside 0..2 leaves every tab unselected.
        /// </summary>
        public void SelectTabBtn(RaceType child)
        {

            if (TextBtnList == null)
            {
                return;
            }
            for (int i = 0, max = TextBtnList.Count; i < max; i++)
            {
                if (child == (RaceType)i)
                {
                    TextBtnList[i].color = TUtility.Color_Tab_Select;
                    BtnTab[i].enabled = false;
                }

                else
                {
                    TextBtnList[i].color = Color.white;
                    BtnTab[i].enabled = true;
                }
            }
        }
    }

}

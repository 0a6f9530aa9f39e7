/*
 * Drives the large sect window. On open it builds the view wrapper once, switches the background
 * music, binds the top tabs and shows the sect tab by default, then refreshes the notice badges.
 * The sect tab opens either a sect list or the player's sect map. The ally tab, shown only from a
 * player level threshold, reveals a row of four sub-tabs. Its child and travel pages may first
 * pull data from the server through a PullInfo handler that is registered for one reply and then
 * cleared. Closing restores the main background music.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetPacket;

public class WindowBig_Sect : WindowBase
{
    /// <summary>
    /// Caches controls looked up from the view by name and groups them into lists. Their positions
    /// must follow the ChildTab and AllyTab enum values, because tab selection casts each list
    /// index to the enum.
    /// </summary>
    public class ViewObj
    {
        public Transform Root;

        public Button BtnExit;
        public Button BtnSect;
        public Button BtnAlly;

        public Text TextBtnSect;
        public Text TextBtnAlly;
        public GameObject BtnTabAlly;
        public TextButton BtnSoul;
        public TextButton BtnFormation;
        public TextButton BtnChild;
        public TextButton BtnChildTravel;

        /// <summary>
        /// Index 0 is the sect tab and index 1 the ally tab, matching ChildTab; TextBtnList and
        /// BtnTabList must keep the same length and order.
        /// </summary>
        public List<Text> TextBtnList;
        public List<Button> BtnTabList;
        /// <summary>
        /// Order is Soul, Formation, Child, ChilTravel, matching AllyTab values 0 to 3.
        /// </summary>
        public List<TextButton> BtnAllyTabList;

        public ViewObj(UIViewBase view)
        {
            Root = view.GetCommon<Transform>("Root");
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnSect = view.GetCommon<Button>("BtnSect");
            BtnAlly = view.GetCommon<Button>("BtnAlly");
            TextBtnSect = view.GetCommon<Text>("TextBtnSect");
            TextBtnAlly = view.GetCommon<Text>("TextBtnAlly");
            BtnTabAlly = view.GetCommon<GameObject>("BtnTabAlly");
            BtnSoul = view.GetCommon<TextButton>("BtnSoul");
            BtnFormation = view.GetCommon<TextButton>("BtnFormation");
            BtnChild = view.GetCommon<TextButton>("BtnChild");
            BtnChildTravel = view.GetCommon<TextButton>("BtnChildTravel");

            if (TextBtnList == null)
            {
                TextBtnList = new List<Text>();
                TextBtnList.Add(TextBtnSect);
                TextBtnList.Add(TextBtnAlly);
            }
            if (BtnTabList == null)
            {
                BtnTabList = new List<Button>();
                BtnTabList.Add(BtnSect);
                BtnTabList.Add(BtnAlly);
            }
            if (BtnAllyTabList == null)
            {
                BtnAllyTabList = new List<TextButton>();
                BtnAllyTabList.Add(BtnSoul);
                BtnAllyTabList.Add(BtnFormation);
                BtnAllyTabList.Add(BtnChild);
                BtnAllyTabList.Add(BtnChildTravel);
            }
        }

        /// <summary>
        /// Highlights the chosen tab's label and disables its button so the open tab cannot be
        /// clicked again, while every other tab goes back to white and clickable. For example,
        /// ChildTab.Ally gives index 1 the select colour and leaves index 0 white. Max matches no
        /// index, so it would leave every tab unselected.
        /// </summary>
        public void SelectTabBtn(ChildTab child)
        {
            if (TextBtnList == null) return;
            for (int i = 0, count = TextBtnList.Count; i < count; ++i)
            {
                if (child == (ChildTab)i)
                {
                    TextBtnList[i].color = TUtility.Color_Tab_Select;
                    BtnTabList[i].enabled = false;
                }
                else
                {
                    TextBtnList[i].color = Color.white;
                    BtnTabList[i].enabled = true;
                }

            }
        }

        /// <summary>
        /// Same scheme for the ally sub-tabs, colouring each button's own label through its Graphic
        /// base.
        /// </summary>
        public void SelectAllyTabBtn(AllyTab child)
        {
            if (BtnAllyTabList == null) return;

            for (int i = 0, count = BtnAllyTabList.Count; i < count; ++i)
            {
                if (child == (AllyTab)i)
                {
                    (BtnAllyTabList[i].TextBtn as Graphic).color = TUtility.Color_Tab_Select;
                    BtnAllyTabList[i].enabled = false;
                }
                else
                {
                    (BtnAllyTabList[i].TextBtn as Graphic).color = Color.white;
                    BtnAllyTabList[i].enabled = true;
                }
            }
        }

    }

    /// <summary>
    /// Built on the first open and reused on later opens of this window.
    /// </summary>
    private ViewObj mViewObj;
    private ChildTab mCurTab;

    /// <summary>
    /// Order matters: the view wrapper must exist before Init binds clicks, and Init opens the
    /// default tab before badges are refreshed.
    /// </summary>
    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();

        AudioMgr.Instance.SwitchBgAudio(BgName.AudioBg_Sect);
        Init();

        FreshBadge();
    }

    void Init()
    {
        // Handlers are bound on every open, not only when the wrapper is first built.
        UIExtend.SetOnAduioClick(mViewObj.BtnExit, () => { CloseWindow(); });

        UIExtend.SetOnAduioClick(mViewObj.BtnSect, () => { OpenChildWindow(ChildTab.Sect); });

        // The ally tab is only reachable at or above the module_format level; below it the button
        // is hidden and no click is bound.
        if (PlayerPrefsBridge.Instance.PlayerData.Level >= GameConstUtils.module_format)
        {
            mViewObj.BtnAlly.gameObject.SetActive(true);
            UIExtend.SetOnAduioClick(mViewObj.BtnAlly, () => { OpenChildWindow(ChildTab.Ally); });
        }
        else
        {
            mViewObj.BtnAlly.gameObject.SetActive(false);
        }

        //默认选中 门派
        OpenChildWindow(ChildTab.Sect);
    }

    #region 红点
    /// <summary>
    /// The ally tab and the child-travel sub-tab share one badge state. Both are cleared first, so
    /// a stale badge disappears once no condition holds, and then both get the same badge at offset
    /// (-15, -25).
    /// </summary>
    public override void FreshBadge()
    {
        base.FreshBadge();

        if (mViewObj.BtnAlly != null && mViewObj.BtnChildTravel != null)
        {
            //先都设为false
            BadgeTips.SetBadgeViewFalse(mViewObj.BtnAlly.transform);
            BadgeTips.SetBadgeViewFalse(mViewObj.BtnChildTravel.transform);

            //问寻的红点 - 仙童仙缘任务 || 仙童出游巡礼完成之后
            ChildAccessor childAccessor = PlayerPrefsBridge.Instance.ChildAccessor;
            // Checked first: a pending new-message flag counts only while travel info has not been
            // pulled yet; once it has, only a finished level-up or travel raises the badge.
            if (childAccessor.IsTravelInfoInit == false && childAccessor.IsChildNewMsg) //仙童仙缘可领取
            {
                BadgeTips.SetBadgeView(mViewObj.BtnAlly.transform, -15, -25);
                BadgeTips.SetBadgeView(mViewObj.BtnChildTravel.transform, -15, -25);
            }
            else if (childAccessor.IsChildLevelUpFinish || childAccessor.IsChildTravelFinish)
            {
                BadgeTips.SetBadgeView(mViewObj.BtnAlly.transform, -15, -25);
                BadgeTips.SetBadgeView(mViewObj.BtnChildTravel.transform, -15, -25);
            }
        }
    }
    #endregion

    /// <summary>
    /// Highlights the top tab, hides the ally sub-tab row for any tab other than Ally, opens the
    /// matching page and records the tab.
    /// </summary>
    public void OpenChildWindow(ChildTab child)
    {
        mViewObj.SelectTabBtn(child);
        if(child!= ChildTab.Ally)
            mViewObj.BtnTabAlly.SetActive(false);
        switch (child)
        {
            case ChildTab.Sect:
                // A player with no sect sees the list to pick one; otherwise the map opens with
                // the sect's LimitMap. If no sect data is found for the type, no page opens,
                // though the tab is still highlighted.
                if (PlayerPrefsBridge.Instance.PlayerData.MySect == Sect.SectType.None)   //无门派
                {
                    var win = OpenChildTabWindow<Window_SectList>(WinName.Window_SectList);
                    win.OpenWindow();
                }
                else
                {
                    Sect.SectType sectType = PlayerPrefsBridge.Instance.PlayerData.MySect;
                    Sect sect = Sect.SectFetcher.GetSectByCopy(sectType);

                    if (sect != null)
                    {
                        var win = OpenChildTabWindow<Window_SectMap>(WinName.Window_SectMap);
                        win.OpenWindow(sect.LimitMap, sectType);
                    }
                }
                break;
            case ChildTab.Ally:
                InitAlly();
                break;
            default:
                break;
        }

        mCurTab = child;
    }

    /// <summary>
    /// Entering the ally tab always starts on the Soul sub-tab.
    /// </summary>
    void InitAlly()
    {
        OpenAllTabWindow(AllyTab.Soul);
    }

    private AllyTab mCurAllyTab;

    /// <summary>
    /// The sub-tab highlight and mCurAllyTab change at once, even when the Child page is still
    /// waiting for a server reply.
    /// </summary>
    void OpenAllTabWindow(AllyTab toTab)
    {
        mViewObj.SelectAllyTabBtn(toTab);

        switch (toTab)
        {
            case AllyTab.Child:
                ChildDevelopAccessor childAccessor = PlayerPrefsBridge.Instance.ChildDevelopAccessor;
                // Until child-develop data exists, the page is opened from the reply handler
                // instead, and the loading flag is raised meanwhile. The request's second value is
                // 0 when partner data is already initialized and 1 when it is not.
                if (!childAccessor.IsInit) //拉去infodata
                {
                    UIRootMgr.Instance.IsLoading = true;
                    PartnerAccessor partner = PlayerPrefsBridge.Instance.PartnerAccessor;
                    GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
                    GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.ChildDevelopInfo, partner.IsInit ? 0 : 1));
                }
                else
                {
                    OpenAlly(AllyTab.Child);
                }
                break;

            case AllyTab.Soul:
                OpenAlly(AllyTab.Soul);
                break;
            case AllyTab.Formation:
                OpenAlly(AllyTab.Formation);
                break;
            case AllyTab.ChilTravel:
                OpenAlly(AllyTab.ChilTravel);
                break;
            default:
                break;
        }

        mCurAllyTab = toTab;
    }

    /// <summary>
    /// Reads the reply, then clears the PullInfo handler so later replies with that code do not
    /// reopen the child page, and opens it.
    /// </summary>
    void S2C_PullInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PullInfo protocol = MessageBridge.Instance.S2C_PullInfo(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);

        OpenAlly(AllyTab.Child);
    }

    /// <summary>
    /// Shows the sub-tab row and rebinds its four buttons on each call, then opens the page for
    /// toTab; only the travel page may still wait on a server pull.
    /// </summary>
    void OpenAlly(AllyTab toTab)
    {
        mViewObj.BtnTabAlly.SetActive(true);
       
        UIExtend.SetOnAduioClick(mViewObj.BtnSoul, () => { OpenAllTabWindow(AllyTab.Soul); });
        UIExtend.SetOnAduioClick(mViewObj.BtnFormation, () => { OpenAllTabWindow(AllyTab.Formation); });
        UIExtend.SetOnAduioClick(mViewObj.BtnChild, () => { OpenAllTabWindow(AllyTab.Child); });
        UIExtend.SetOnAduioClick(mViewObj.BtnChildTravel, () => { OpenAllTabWindow(AllyTab.ChilTravel); });

        if (toTab == AllyTab.Child)
        {
            var win = OpenChildTabWindow<Window_Child>(WinName.Window_Child);
            win.OpenWindow();
        }
        else if(toTab == AllyTab.Soul)
        {
            var win = OpenChildTabWindow<Window_Soul>(WinName.Window_Soul);
            win.OpenWindow();
        }
        else if (toTab == AllyTab.Formation)
        {
            var win = OpenChildTabWindow<Window_Format>(WinName.Window_Format);
            win.OpenWindow();
        }
        else if (toTab == AllyTab.ChilTravel)
        {
            // Same pattern as the child page: the request goes out, the loading flag is raised,
            // and S2C_PullChildTravelInfo opens the page when the reply arrives.
            if(!PlayerPrefsBridge.Instance.ChildAccessor.IsTravelInfoInit)
            {
                UIRootMgr.Instance.IsLoading = true;
                GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullChildTravelInfo);
                GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.ChildTravelInfo, 0));
            }
            else
            {
                var win = OpenChildTabWindow<Window_ChildTravel>(WinName.Window_ChildTravel);
                win.OpenWindow();
            }
        }
    }

    /// <summary>
    /// Opens the child page directly, leaving the tab highlights and the ally sub-tab row as they
    /// are.
    /// </summary>
    public void OpenChildWindow()
    {
        var win = OpenChildTabWindow<Window_Child>(WinName.Window_Child);
        win.OpenWindow();
    }

    /// <summary>
    /// Mirrors S2C_PullInfo but ends on the travel page.
    /// </summary>
    private void S2C_PullChildTravelInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PullInfo protocol = MessageBridge.Instance.S2C_PullInfo(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);

        var win = OpenChildTabWindow<Window_ChildTravel>(WinName.Window_ChildTravel);
        win.OpenWindow();
    }

    /// <summary>
    /// childIdx is passed unchanged to the info page.
    /// </summary>
    public void OpenChildInfoWindow(int childIdx)
    {
        var win = OpenChildTabWindow<Window_ChildInfo>(WinName.Window_ChildInfo);
        win.OpenWindow(childIdx);
    }
    /// <summary>
    /// Switches back to the main background music, only while the audio manager still exists,
    /// before the base close runs.
    /// </summary>
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        if (AudioMgr.Instance != null)
        {
            AudioMgr.Instance.SwitchBgAudio(BgName.AudioBg_Main);
        }

        base.CloseWindow(actionType);
    }

    /// <summary>
    /// Values double as indices into the tab lists; Max marks the count and has no button.
    /// </summary>
    public enum ChildTab
    {
        Sect = 0,
        Ally = 1,
        Max,
    }

    public enum AllyTab
    {
        Soul = 0,
        Formation = 1,
        Child = 2,
        ChilTravel = 3,
        Max,
    }
}

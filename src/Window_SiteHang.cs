/*
 * Drives a two-tab window: one tab lists travel sites the player can start, the other lists story
 * entries unlocked by finished travels. Opening the window builds the ViewObj once, registers the
 * start-travel reply handler and shows the Travel tab. Each tab rebuilds the shared mTravelList
 * from Travel.TravelFetcher, sorted by level, then hands the count to a UIScroller whose callback
 * fills pooled row objects on demand. Bound rows are kept in dictionaries keyed by list index so
 * click handlers can read their TravelId. Starting a travel sends a request and waits for
 * S2C_TravelStart, which opens the detail window and closes this one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;
using UnityEngine;
using UnityEngine.UI;
using Common;

public class Window_SiteHang : WindowBase
{
    /// <summary>
    /// Values double as positions in TextBtnList, so Travel must stay 0 and Plot 1 to match the
    /// order the ViewObj constructor adds the buttons.
    /// </summary>
    public enum ChildTab
    {
        Travel = 0,
        Plot,
    }
    /// <summary>
    /// Looks up the window's widgets by name once and keeps them for both tabs.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_ItemRiskSite;
        public GameObject Part_ItemTravelPlot;

        public TextButton BtnTravel;
        public TextButton BtnPlot;

        public Transform PanelTravel;
        public UIScroller TravelScroller;
        public Transform RootSite;

        public Transform PanelPlot;
        public UIScroller PlotScroller;
        public Transform RootPlot;

        public List<TextButton> TextBtnList;
        public ViewObj(UIViewBase view)
        {
            Part_ItemRiskSite = view.GetCommon<GameObject>("Part_ItemRiskSite");
            Part_ItemTravelPlot = view.GetCommon<GameObject>("Part_ItemTravelPlot");

            BtnTravel = view.GetCommon<TextButton>("BtnTravel");
            BtnPlot = view.GetCommon<TextButton>("BtnPlot");

            PanelTravel = view.GetCommon<Transform>("PanelTravel");
            TravelScroller = view.GetCommon<UIScroller>("TravelScroller");
            RootSite = view.GetCommon<Transform>("RootSite");

            PanelPlot = view.GetCommon<Transform>("PanelPlot");
            PlotScroller = view.GetCommon<UIScroller>("PlotScroller");
            RootPlot = view.GetCommon<Transform>("RootPlot");

            TextBtnList = new List<TextButton>();
            TextBtnList.Add(BtnTravel);
            TextBtnList.Add(BtnPlot);

        }
        /// <summary>
        /// Highlights the button whose list position equals the enum value and disables it so the
        /// open tab can't be clicked again; every other button goes back to white and becomes
        /// clickable.
        /// </summary>
        public void SelectTabBtn(ChildTab child)
        {
            if (TextBtnList == null)
            {
                return;
            }
            for (int i = 0, j = TextBtnList.Count; i < j; i++)
            {
                if ((int)child == i)
                {
                    TextBtnList[i].TextBtn.color = TUtility.Color_Tab_Select;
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

    private ViewObj mViewObj;

    /// <summary>
    /// Rows currently bound on the Travel tab, keyed by their index in mTravelList; emptied on each
    /// InitSite and read by the click handlers.
    /// </summary>
    private Dictionary<int, SiteHangItemObj> mHangItemList = new Dictionary<int, SiteHangItemObj>();
    /// <summary>
    /// Rows currently bound on the Plot tab, keyed the same way and emptied on each InitPlot.
    /// </summary>
    private Dictionary<int, PlotObj> mPlotItemList = new Dictionary<int, PlotObj>();
    /// <summary>
    /// Previous site and its start time, saved when the player switches sites; cleared on cancel or
    /// once the server confirms the new start.
    /// </summary>
    private TravelAccessor lastTravel;
    /// <summary>
    /// Shared by both tabs: whichever tab was built last decides its contents, and both scroller
    /// callbacks index into it.
    /// </summary>
    private List<Travel> mTravelList = new List<Travel>();
    private int mCanDoTravel = 0;//当前境界下一个可以开启的挂机地点
    private List<int> mNewOpenTravalList = new List<int>();//体验完成有新挂机地图解锁

    /// <summary>
    /// Position of the player's current site in mTravelList; only updated when that site is found,
    /// otherwise it keeps its earlier value.
    /// </summary>
    private int curTravelIndex;
    /// <summary>
    /// Luck stat read once in Init and passed to every income calculation.
    /// </summary>
    private int curLuck;

    public Window_SiteHang() { }

    /// <summary>
    /// ViewObj is created only on the first open and reused after that; Init runs on every open.
    /// </summary>
    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Init();
    }
    /// <summary>
    /// Registers the reply handler before any start request can be sent, then wires the tab buttons
    /// and always lands on the Travel tab.
    /// </summary>
    private void Init()
    {
        RegisterNetCodeHandler(NetCode_S.TravelStart, S2C_TravelStart);
        curLuck = PlayerPrefsBridge.Instance.PlayerData.GetPromTypeNum(PromType.Luk);
        UIExtend.SetOnAduioClick(mViewObj.BtnTravel, () => { OpenChildTab(ChildTab.Travel); });
        UIExtend.SetOnAduioClick(mViewObj.BtnPlot, () => { OpenChildTab(ChildTab.Plot); });
        OpenChildTab(ChildTab.Travel);
    }
    public void OpenChildTab(ChildTab toTab)
    {
        mViewObj.SelectTabBtn(toTab);
        mViewObj.PanelTravel.gameObject.SetActive(toTab == ChildTab.Travel);
        mViewObj.PanelPlot.gameObject.SetActive(toTab == ChildTab.Plot);
        // The Travel tab is drawn at once from local data; if finished travels have not been
        // loaded yet, a loading state is shown and a pull request is sent, and the reply rebuilds
        // the list a second time so the finish marks appear.
        if (toTab == ChildTab.Travel)
        {
            InitSite();
            if (!PlayerPrefsBridge.Instance.TravelAccessor.IsInitFinishTravel)
            {
                UIRootMgr.Instance.IsLoading = true;
                GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
                GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.FinishedTravelMap, 0));
            }
            return;
        }
        else
        {
            InitPlot();
        }
    }

    /// <summary>
    /// Ends the loading state and unregisters itself so later pull replies don't rebuild this list,
    /// then redraws the sites with the finished data now loaded.
    /// </summary>
    private void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PullInfo s2CPullInfo = MessageBridge.Instance.S2C_PullInfo(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        InitSite();
    }

    #region 挂机行为章节创建
    // 挂机行为
    public void FreshScrollSiteItem(int index)
    {
        // Guards the scroller callback against indices past the list; logs and leaves the slot
        // empty.
        if (index >= mTravelList.Count || mTravelList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }
        SiteHangItemObj item = null;
        // Reuses a row the scroller has released before creating a new one from the prefab, so the
        // number of live rows stays near the number visible.
        if (mViewObj.TravelScroller._unUsedQueue.Count > 0)
        {
            item = (SiteHangItemObj)mViewObj.TravelScroller._unUsedQueue.Dequeue();
        }
        else
        {
            item = new SiteHangItemObj();
            item.Init(mViewObj.TravelScroller.GetNewObj(mViewObj.RootSite, mViewObj.Part_ItemRiskSite));
        }
        item.Scroller = mViewObj.TravelScroller;
        item.Index = index;
        mViewObj.TravelScroller._itemList.Add(item);
        //初始化item值
        Travel travel = mTravelList[index];

        // A site counts as open once the player's level reaches its level; locked rows show the
        // required state name instead of income.
        bool isVIP = PlayerPrefsBridge.Instance.PlayerData.IsVip();
        bool isOpen = (int)PlayerPrefsBridge.Instance.PlayerData.Level >= travel.Level;
        string openDemand = string.Empty;
        if (!isOpen)
        {
            openDemand = string.Format("开放境界：{0}", HeroLevelUp.GetStateName(travel.Level));
        }

        // Each income line is the per-minute value from GetTravelIncome using the cached luck and
        // the VIP status; the last argument marks the row if it is the site currently running.
        FreshItem(item
            , travel.Icon, travel.Name
            , string.Format("经验:{0}/分钟", GameUtils.GetTravelIncome(travel.Exp, curLuck, isVIP)), travel.Idx
            , string.Format("灵石:{0}/分钟", GameUtils.GetTravelIncome(travel.Gold, curLuck, isVIP))
            , string.Format("潜能:{0}/分钟", GameUtils.GetTravelIncome(travel.Potential, curLuck, isVIP))
            , isOpen, openDemand, travel.Idx == PlayerPrefsBridge.Instance.GetCurTravelSite());
        int indexTemp = index;
        // The click is rebound on every refresh so a reused row points at its new list index.
        UIExtend.SetOnClick(item.ButtonStartRisk, () => { BtnEvt_HangItemClick(indexTemp); });
        // Replaces whatever row was bound to this index before, keeping one entry per index.
        if (!mHangItemList.ContainsKey(index))
        {
            mHangItemList.Add(index, item);
        }
        else
        {
            mHangItemList[index] = item;
        }
    }
    private void FreshItem(SiteHangItemObj item, string IconName, string SiteName, string ExpIncome, int TravelId, string StoneIconme, string AblitityIcome, bool IsOpen, string OpenDemand, bool isTraveling)
    {
        // Letter spacing depends on name length: 3 characters get 10, 4 get 2, 5 get -4.85, and
        // any other length gets 0.
        int siteNameLen = SiteName.Length;
        TextSpacing spacing = item.TextSiteName.GetComponent<TextSpacing>();
        if (siteNameLen == 5)
        {
            spacing._textSpacing = -4.85f;
        }
        else if (siteNameLen == 4)
        {
            spacing._textSpacing = 2f;
        }
        else if (siteNameLen == 3)
        {
            spacing._textSpacing = 10f;
        }
        else
        {
            spacing._textSpacing = 0f;
        }
        item.TextSiteName.text = SiteName;
        item.TextIncomExp.text = ExpIncome;
        item.TextIncomAbility.text = AblitityIcome;
        item.TextIncomStone.text = StoneIconme;

        item.IsTraveling = isTraveling;
        item.TravelId = TravelId;

        item.MarkTraveling.SetActive(isTraveling);
        // The finish mark comes straight from the accessor's finished list, so it is only correct
        // after the finished travels have been pulled.
        item.MarkFinish.SetActive(PlayerPrefsBridge.Instance.TravelAccessor.FinishedTravelList.Contains(item.TravelId));
        // A locked row hides its income, greys its name and disables its start button; an open row
        // reverses all three.
        if (!IsOpen)
        {
            item.TextOpenDemand.gameObject.SetActive(true);
            item.TextOpenDemand.text = OpenDemand;

            item.TextSiteName.color = TUtility.Color_Btn_Disable;
            item.Income.SetActive(false);
            item.ButtonStartRisk.enabled = false;
        }
        else
        {
            item.TextOpenDemand.gameObject.SetActive(false);
            item.TextSiteName.color = new Color(1f, 242f / 255f, 62f / 255f);
            item.Income.SetActive(true);
            item.ButtonStartRisk.enabled = true;

        }
        // The new-event site id is checked first; only when that check returns false is the list
        // of newly unlocked sites tried.
        if (!BadgeTips.CheckIdToBadge(item.ButtonStartRisk.transform, item.TravelId, mCanDoTravel))
        {
            BadgeTips.CheckIdToBadge(item.ButtonStartRisk.transform, item.TravelId, mNewOpenTravalList);
        }
    }

    /// <summary>
    /// Clears badges on every row bound so far, then reloads the two badge sources that FreshItem
    /// reads; InitSite calls this before the rows are rebuilt.
    /// </summary>
    public override void FreshBadge()
    {
        base.FreshBadge();
        //清除旧红点
        foreach (KeyValuePair<int, SiteHangItemObj> kvp in mHangItemList)
        {
            BadgeTips.SetBadgeViewFalse(kvp.Value.ButtonStartRisk.transform);
        }
        mCanDoTravel = PlayerPrefsBridge.Instance.GetNewEventTravelId();
        mNewOpenTravalList = GuideMgr.Instance.GetOnceBadge(OnceBadgeType.NewTravel);
    }

    public void ResetSite()
    {
        mHangItemList.Clear();
    }
    /// <summary>
    /// Rebuilds the Travel tab: refreshes badges, deletes the saved new-site listener key, rebuilds
    /// the list, then lets the scroller request rows.
    /// </summary>
    public void InitSite()
    {
        FreshBadge();
        // 挂机地图对比
        SaveUtils.DeleteKeyInPlayer(EvtListenerType.TravelNewSite.ToString());

        // Sorted by level ascending so the loop below can stop at the first site above the
        // player's level.
        List<Travel> list = Travel.TravelFetcher.GetTravelList();
        mTravelList.Clear();
        list.Sort((x, y) => { return x.Level.CompareTo(y.Level); });
        int siteId = PlayerPrefsBridge.Instance.GetCurTravelSite();
        // The site that breaks the loop is still added, so the list holds every reachable site
        // plus one locked site. Example: levels 1, 2, 3 and 5 with player level 2 add 1, 2 and 3,
        // then stop.
        for (int i = 0; i < list.Count; i++)
        {
            mTravelList.Add(list[i]);
            if (list[i].Idx == siteId)
            {
                curTravelIndex = i;
            }
            if (list[i].Level > (int)PlayerPrefsBridge.Instance.PlayerData.Level)
            {
                break;
            }
        }
        // The row dictionary is emptied before the scroller asks for rows again through
        // FreshScrollSiteItem.
        ResetSite();
        mViewObj.TravelScroller.Init(
            (n) => { FreshScrollSiteItem(n); }
            , mTravelList.Count);
        // Scrolls to the row just before the current site.
        mViewObj.TravelScroller.TurnIndexItem(curTravelIndex - 1);
        //新手引导
        if (Window_Guide.IsGuideStepCanDoSequence(GuideStepNum._9.ToInt()) && mHangItemList.Count < 4)
        {
            // For this guide step, the first row's start button is the target and the guide's
            // action clicks index 0; the step only runs while fewer than four rows are bound.
            Window_Guide.CheckGuide(GuideStepNum._9.ToInt(), mHangItemList[0].ButtonStartRisk.transform, mHangItemList[0].ButtonStartRisk, () => { BtnEvt_HangItemClick(0); }, 0f);
        }

    }

    /// <summary>
    /// Reads the row bound at this index, so it only works for rows the scroller has filled. The
    /// click first clears the site's new-unlock badge.
    /// </summary>
    public void BtnEvt_HangItemClick(int index)
    {
        SiteHangItemObj item = mHangItemList[index];
        int travelId = item.TravelId;
        //清除挂机地图新开红点
        GuideMgr.Instance.RemoveOnceBadge(OnceBadgeType.NewTravel, travelId, false);

        // A current site of 0 means nothing is running, and the start request goes out directly.
        // Clicking the running site opens its detail view without a request. Clicking any other
        // site asks for confirmation first.
        if (PlayerPrefsBridge.Instance.GetCurTravelSite() != 0)
        {
            if (PlayerPrefsBridge.Instance.GetCurTravelSite() == travelId)
            {
                UIRootMgr.Instance.CloseWindow_InOpenList(WinName.WindowBig_WorldChoose);
                UIRootMgr.Instance.OpenWindow<Window_HangUpDetial>(WinName.Window_HangUpDetial, CloseUIEvent.CloseCurrent).OpenWindow(travelId, false);
            }
            else
            {
                // The running site and its start time are captured before the prompt; cancelling
                // drops them.
                lastTravel = new TravelAccessor();
                lastTravel.TravelIdx = PlayerPrefsBridge.Instance.GetCurTravelSite();
                lastTravel.StartTime = PlayerPrefsBridge.Instance.GetTravelTime();
                UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("当前有地点正在挂机，点击确定后切换挂机地点"
                    , () => CallBack_Travel(travelId)
                    , () => { lastTravel = null; });
            }
            return;
        }
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_StartTravel(travelId));
    }
    //挂机行为开启回调
    public void CallBack_Travel(int travelId)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_StartTravel(travelId));
    }
    /// <summary>
    /// Reply to a start request: ends loading, opens the detail view for the site the server
    /// returned with the started flag set, drops any saved previous site and closes this window.
    /// </summary>
    public void S2C_TravelStart(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        S2C_StartTravel s2cTravelInfo = MessageBridge.Instance.S2C_StartTravel(ios);
        //挂机界面上的窗口打开
        UIRootMgr.Instance.CloseWindow_InOpenList(WinName.WindowBig_WorldChoose);
        UIRootMgr.Instance.OpenWindow<Window_HangUpDetial>(WinName.Window_HangUpDetial, CloseUIEvent.None).OpenWindow(s2cTravelInfo.TravelId, true);
        if (lastTravel != null && lastTravel.TravelIdx > 0)
        {
            lastTravel = null;
        }
        CloseWindow(CloseActionType.None);
    }
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }
    #endregion

    #region 剧情创建

    /// <summary>
    /// Fills mTravelList with finished travels in level order, stopping at the first site above the
    /// player's level. The first finished travel with no plot text is still added and ends the
    /// list. Example: finished sites at levels 1, 2 and 4, where level 2 has no plot, add levels 1
    /// and 2 only.
    /// </summary>
    private void InitPlot()
    {
        List<Travel> list = Travel.TravelFetcher.GetTravelList();
        mTravelList.Clear();
        list.Sort((x, y) => { return x.Level.CompareTo(y.Level); });
        int plotId = (int)PlayerPrefsBridge.Instance.PlayerData.Level;
        List<int> travelList = PlayerPrefsBridge.Instance.TravelAccessor.FinishedTravelList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Level > plotId)
            {
                break;
            }
            if (travelList.Contains(list[i].Idx))
            {
                mTravelList.Add(list[i]);
                if (list[i].Plot == string.Empty)
                {
                    break;
                }
            }
        }
        // With nothing unlocked the player is told so and sent back to the Travel tab, which
        // rebuilds mTravelList for that tab.
        if (mTravelList.Count == 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("还未解锁剧情", Color.black);
            OpenChildTab(ChildTab.Travel);
            return;
        }
        ResetPlot();
        mViewObj.PlotScroller.Init(
            (n) => { FreshScrollPlotItem(n); }
            , mTravelList.Count);
        // Restores the scroll position last saved for this player's uid; 0 when none is stored.
        int index = GetPlotIndex((int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid);
        mViewObj.PlotScroller.TurnIndexItem(index);
    }
    private void ResetPlot()
    {
        mPlotItemList.Clear();
    }
    // 剧情列表
    public void FreshScrollPlotItem(int index)
    {
        // Same bounds guard as the site list.
        if (index >= mTravelList.Count || mTravelList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }
        PlotObj item = null;
        if (mViewObj.PlotScroller._unUsedQueue.Count > 0)
        {
            item = (PlotObj)mViewObj.PlotScroller._unUsedQueue.Dequeue();
        }
        else
        {
            item = new PlotObj();
            item.Init(mViewObj.PlotScroller.GetNewObj(mViewObj.RootPlot, mViewObj.Part_ItemTravelPlot));
        }
        item.Scroller = mViewObj.PlotScroller;
        item.Index = index;
        mViewObj.PlotScroller._itemList.Add(item);
        //初始化item值
        Travel travel = mTravelList[index];
        string openDemand = string.Empty;
        // A row can be entered only when the player's level reaches the travel's level and the
        // travel has plot text; empty plot text overrides the level check with a fixed not-open
        // message.
        bool isOpen = (int)PlayerPrefsBridge.Instance.PlayerData.Level >= travel.Level;
        if (!isOpen)
        {
            openDemand = string.Format("开放境界：{0}", HeroLevelUp.GetStateName(travel.Level));
        }
        if (isOpen)
        {
            if (travel.Plot == string.Empty)
            {
                isOpen = false;
                openDemand = "暂未开放";
            }
        }

        FreshPlotItem(item, travel.Name, travel.Idx, isOpen, openDemand);
        int indexTemp = index;
        UIExtend.SetOnClick(item.BtnEnter, () => { BtnEvt_PlotItemClick(indexTemp); });
        if (!mPlotItemList.ContainsKey(index))
        {
            mPlotItemList.Add(index, item);
        }
        else
        {
            mPlotItemList[index] = item;
        }
    }
    /// <summary>
    /// Opens the plot window for the row's travel, passes the list index along, and closes all
    /// other windows.
    /// </summary>
    public void BtnEvt_PlotItemClick(int index)
    {
        PlotObj item = mPlotItemList[index];
        int travelId = item.TravelId;
        UIRootMgr.Instance.OpenWindow<Window_HangUpPlot>(WinName.Window_HangUpPlot, CloseUIEvent.CloseAll).OpenWindow(travelId, index);
    }

    /// <summary>
    /// Lets other code scroll this list to a given plot row.
    /// </summary>
    public void TurnToPlot(int index)
    {
        mViewObj.PlotScroller.TurnIndexItem(index);
    }

    /// <summary>
    /// Uses the same length-based spacing as site names. A locked entry hides its enter button
    /// entirely rather than disabling it.
    /// </summary>
    private void FreshPlotItem(PlotObj item, string siteName, int travelId, bool isOpen, string openDemand)
    {
        item.TextName.text = siteName;
        int siteNameLen = siteName.Length;
        TextSpacing spacing = item.TextName.GetComponent<TextSpacing>();
        if (siteNameLen == 5)
        {
            spacing._textSpacing = -4.85f;
        }
        else if (siteNameLen == 4)
        {
            spacing._textSpacing = 2f;
        }
        else if (siteNameLen == 3)
        {
            spacing._textSpacing = 10f;
        }
        else
        {
            spacing._textSpacing = 0f;
        }
        item.TravelId = travelId;
        if (!isOpen)
        {
            item.TextOpen.gameObject.SetActive(true);
            item.TextOpen.text = openDemand;

            item.TextName.color = TUtility.Color_Btn_Disable;
            item.BtnEnter.gameObject.SetActive(false);
        }
        else
        {
            item.TextOpen.gameObject.SetActive(false);
            item.TextName.color = new Color(1f, 242f / 255f, 62f / 255f);
            item.BtnEnter.gameObject.SetActive(true);
        }
    }
    #endregion
    #region 剧情记忆
    /// <summary> 保存剧情界面index </summary>
    public void SavePlotIndex(int uid, int index)
    {
        // Stored per uid under the key uid followed by "Plot", which is the key GetPlotIndex reads
        // back.
        PlayerPrefs.SetString(string.Format("{0}Plot", uid), index.ToString());
    }
    /// <summary> 获取剧情界面index </summary>
    private int GetPlotIndex(int uid)
    {
        string index = PlayerPrefs.GetString(string.Format("{0}Plot", uid), string.Empty);
        int ind = 0;
        // A missing or unparsable value leaves ind at 0, so the list opens at the top.
        int.TryParse(index, out ind);
        return ind;
    }
    #endregion
    #region 挂机行为 物理类
    // 挂机行为Item
    public class SiteHangItemObj : ItemIndexObj
    {
        /// <summary>
        /// Widget references are resolved by name in Init; TravelId and IsTraveling are set again
        /// on every refresh.
        /// </summary>
        public Button ButtonStartRisk;
        public Text TextSiteName;
        public Text TextIncomExp;
        public Text TextIncomAbility;
        public Text TextIncomStone;
        public Text TextOpenDemand;
        public GameObject MarkTraveling;
        public GameObject Income;
        public GameObject MarkFinish;
        public bool IsTraveling;
        public int TravelId;
        public SiteHangItemObj() { }
        /// <summary>
        /// Returns early once a view is bound, so a pooled row looks up its widgets only on first
        /// use; each field is also filled only while it is still null.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }
            base.Init(view);
            if (ButtonStartRisk == null)
            {
                ButtonStartRisk = view.GetCommon<Button>("ButtonStartRisk");
            }
            if (TextSiteName == null)
            {
                TextSiteName = view.GetCommon<Text>("TextSiteName");
            }
            if (TextIncomExp == null)
            {
                TextIncomExp = view.GetCommon<Text>("TextIncomExp");
            }
            if (TextIncomAbility == null)
            {
                TextIncomAbility = view.GetCommon<Text>("TextIncomAbility");
            }
            if (TextIncomStone == null)
            {
                TextIncomStone = view.GetCommon<Text>("TextIncomStone");
            }
            if (TextOpenDemand == null)
            {
                TextOpenDemand = view.GetCommon<Text>("TextOpenDemand");
            }
            if (MarkTraveling == null)
            {
                MarkTraveling = view.GetCommon<GameObject>("MarkTraveling");
            }
            if (Income == null)
            {
                Income = view.GetCommon<GameObject>("Income");
            }

            if (MarkFinish == null)
            {
                MarkFinish = view.GetCommon<GameObject>("MarkFinish");
            }
        }
    }
    #endregion

    #region 剧情记忆 物理类
    // 剧情列表Item
    public class PlotObj : ItemIndexObj
    {
        public Text TextName;
        public Text TextOpen;
        public Button BtnEnter;
        public int TravelId;
        public PlotObj() { }
        /// <summary>
        /// Same one-time binding as SiteHangItemObj, but on that first call every field is assigned
        /// regardless of its current value.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            TextOpen = view.GetCommon<Text>("TextOpen");
            BtnEnter = view.GetCommon<Button>("BtnEnter");
        }
    }
    #endregion
}

/*
 * Runs a full-size world window with four tab buttons that each swap in a different child tab
 * window. OpenWindow builds the widget cache once and opens the base window. It then wires the tab
 * clicks, resets the current tab and opens the requested one before refreshing the red-dot badges.
 * OpenChildWindow is the single switch point; the Partner tab may first request data from the
 * server, and then S2C_PullInfo finishes opening it. FreshBadge rebuilds badges from guide status,
 * rewardable map events and a spell-learning countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using Common;

public class WindowBig_WorldChoose : WindowBase
{
    /// <summary>
    /// Values 0 to 3 double as indexes into ViewObj's TextBtnList and BtnTabList; None and Max fall
    /// outside that range.
    /// </summary>
    public enum ChildTab : int
    {
        None = -1,
        Travel = 0,  //历练
        PlotDungeon = 1, //仙界,仙缘秘境
        Partner = 2, //仙友
        FairyMap = 3,//仙界秘境
        Max = 4,
    }


    /// <summary>
    /// Caches the tab widgets looked up by name on the view, plus two parallel lists used for tab
    /// highlighting.
    /// </summary>
    public class ViewObj
    {
        public Button BtnTravel;      //历练
        public Button BtnPlotDung;    //仙界.
        public Button BtnExit;
        
        public Text TextBtnTravel;
        public Text TextBtnPlotDung;

        public List<Text> TextBtnList;
        public List<Button> BtnTabList;

        public Button BtnPartner;      //仙友
		public Text TextBtnPartner;
        public TextButton TBtnFairyMap;//仙界秘境
        public ViewObj(UIViewBase view)
        {
            BtnTravel = view.GetCommon<Button>("BtnTravel");
            BtnPlotDung = view.GetCommon<Button>("BtnPlotDung");
            BtnExit = view.GetCommon<Button>("BtnExit");

            TextBtnTravel = view.GetCommon<Text>("TextBtnTravel");
            TextBtnPlotDung = view.GetCommon<Text>("TextBtnPlotDung");
			BtnPartner = view.GetCommon<Button>("BtnPartner");
			TextBtnPartner = view.GetCommon<Text>("TextBtnPartner");
            TBtnFairyMap = view.GetCommon<TextButton>("TBtnFairyMap");

            // Both lists are filled in ChildTab order so that list index equals enum value; a new
            // tab needs entries at the same position in both.
            if (null == TextBtnList)
            {
                TextBtnList = new List<Text>();
                TextBtnList.Add(TextBtnTravel);
                TextBtnList.Add(TextBtnPlotDung);
                TextBtnList.Add(TextBtnPartner);
                TextBtnList.Add(TBtnFairyMap.TextBtn);
            }

            if (null == BtnTabList)
            {
                BtnTabList = new List<Button>();
                BtnTabList.Add(BtnTravel);
                BtnTabList.Add(BtnPlotDung);
                BtnTabList.Add(BtnPartner);
                BtnTabList.Add(TBtnFairyMap);
            }
        }
        /// <summary>
        /// The selected tab gets the select color and a disabled button so it can't be clicked
        /// again; every other tab turns white and enabled. For example, PlotDungeon (1) highlights
        /// index 1, while None (-1) matches no index and leaves all tabs unselected.
        /// </summary>
        public void SelectTabBtn(ChildTab child)
        {
            if (null == TextBtnList) { return; }
            for (int i = 0, count = TextBtnList.Count; i < count; i++)
            {
                if ((int)child == i)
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
    }
    private WindowBig_WorldChoose.ViewObj mViewObj;

    /// <summary>
    /// The tab last switched to; OpenChildWindow compares against it to skip reopening the same
    /// tab.
    /// </summary>
    internal ChildTab m_CurTab;


    public WindowBig_WorldChoose()
    { }

    public void OpenWindow(ChildTab child = ChildTab.Travel)
    {
        // The widget cache is built only on the first open and reused afterwards.
        if (null == mViewObj)
        {
            mViewObj = new WindowBig_WorldChoose.ViewObj(mViewBase);
        }
        OpenWin();

        mViewObj.BtnExit.SetOnAduioClick(() => { BtnEvt_Exit(); });
        mViewObj.BtnTravel.SetOnAduioClick(() => { OpenChildWindow(ChildTab.Travel); } );
        mViewObj.BtnPlotDung.SetOnAduioClick(() => { OpenChildWindow(ChildTab.PlotDungeon); });
		mViewObj.BtnPartner.SetOnAduioClick(() => { OpenChildWindow(ChildTab.Partner); });
        mViewObj.TBtnFairyMap.SetOnAduioClick(() => { OpenChildWindow(ChildTab.FairyMap); });

        // Resetting to None lets the guard in OpenChildWindow pass, so the requested tab opens
        // even if it matches the tab from the previous session.
        m_CurTab = ChildTab.None;
        OpenChildWindow(child);

        // Runs after the tab has opened, so the guide status that tab just cleared is reflected in
        // the badges.
        FreshBadge();
    }

    public override void FreshBadge()
    {
        base.FreshBadge();

        if (null == mViewObj.BtnPlotDung)
        {
            return;
        }

        // Both dungeon badges are cleared first and then re-added only where a condition still
        // holds, so stale badges disappear.
        BadgeTips.SetBadgeViewFalse(mViewObj.BtnPlotDung.transform);
        BadgeTips.SetBadgeViewFalse(mViewObj.TBtnFairyMap.transform);

        if (GuideMgr.Instance.GetUIStatus(GuidePointUI.World_DungeonMapTab) == BadgeStatus.ShowBadge)
        {
            BadgeTips.SetBadgeView(mViewObj.BtnPlotDung.transform, -15, -25);
        }
        // Rewardable events are mapped to maps of the two single-map types; fairy entries badge
        // the fairy tab and single entries badge the plot tab.
        Dictionary<int, MapData.MapType> dicMap = MapEvent.GetMapsByEvents(PlayerPrefsBridge.Instance.GetCanRewardList(), MapData.MapType.SingleMap, MapData.MapType.FairySingleMap);

        foreach (var map in dicMap)
        {
            if (map.Value == MapData.MapType.FairySingleMap)
            {
                BadgeTips.SetBadgeView(mViewObj.TBtnFairyMap.transform, -15, -25);
                continue;
            }
            if (map.Value == MapData.MapType.SingleMap)
            {
                BadgeTips.SetBadgeView(mViewObj.BtnPlotDung.transform, -15, -25);
                continue;
            }
        }
        // The fairy tab is also badged when a spell learn has started (time above 0) and its
        // remaining countdown has gone negative.
        if (PlayerPrefsBridge.Instance.PlayerData.SpellLearnTime > 0 && PlayerPrefsBridge.Instance.PlayerData.GetSpellLearnDownTime() < 0)
        {
            BadgeTips.SetBadgeView(mViewObj.TBtnFairyMap.transform, -15, -25);
        }
        //历练
        if (null == mViewObj.BtnTravel)
        {
            return;
        }

        BadgeTips.SetBadgeViewFalse(mViewObj.BtnTravel.transform);

        if (GuideMgr.Instance.GetUIStatus(GuidePointUI.World_TravelTab) == BadgeStatus.ShowBadge)
        {
            BadgeTips.SetBadgeView(mViewObj.BtnTravel.transform, -15, -25);
        }
        else
        {
            // When the guide shows no travel badge, a TravelNewEvent listener is registered
            // instead, and it shows the badge when that event is raised.
            AppEvtMgr.Instance.Register(new EvtItemData(EvtType.TravelNewEvent, string.Empty), EvtListenerType.TravelNewEvent, (o) =>
            {
                BadgeTips.SetBadgeView(mViewObj.BtnTravel.transform, -15, -25);
            }, true);
        }
    }

    public void OpenChildWindow(ChildTab toTab)
    {
        // None never counts as the current tab, so the first switch after OpenWindow always
        // proceeds.
        if (m_CurTab != ChildTab.None && m_CurTab == toTab) { return; }
        switch (toTab)
        {
            case ChildTab.Travel:
                // Marks the guide point as seen and hands FreshBadge over as the callback, so the
                // badge can update.
                GuideMgr.Instance.SetUIStatus(GuidePointUI.World_TravelTab, BadgeStatus.Normal, FreshBadge);
                mViewObj.SelectTabBtn(toTab);
                OpenChildTabWindow<Window_SiteHang>(WinName.Window_SiteHang).OpenWindow();
                break;
            case ChildTab.PlotDungeon:
                GuideMgr.Instance.SetUIStatus(GuidePointUI.World_DungeonMapTab, BadgeStatus.Normal, FreshBadge);
                mViewObj.SelectTabBtn(toTab);
                OpenChildTabWindow<Window_ChoosePlotDungeon>(WinName.Window_ChoosePlotDungeon).OpenWindow();
                break;

            case ChildTab.Partner:
				{
					// A level below the module's unlock shows a message and returns before
					// m_CurTab changes, so the current tab stays selected.
					if (GameConstUtils.module_partner > PlayerPrefsBridge.Instance.PlayerData.Level)
					{
						UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(
							string.Format("仙友{0}开放", HeroLevelUp.GetStateName(GameConstUtils.module_partner)), Color.black);
						return;
					}

					// If partner data is already loaded, the tab opens at once. Otherwise a
					// request is sent and m_CurTab still becomes Partner, so clicking Partner
					// again while waiting is ignored.
					if (PlayerPrefsBridge.Instance.PartnerAccessor.IsInit)
					{
						mViewObj.SelectTabBtn(toTab);
						OpenChildTabWindow<Window_Partner>(WinName.Window_Partner).OpenWindow();
					}
					else
					{
						UIRootMgr.Instance.IsLoading = true;
						GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
						GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.PartnerInfo));
					}
				}
                break;
            case ChildTab.FairyMap:
                {
                    if (GameConstUtils.module_fairy_map > PlayerPrefsBridge.Instance.PlayerData.Level)
                    {
                        UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(
                            string.Format("仙界秘境{0}开放", HeroLevelUp.GetStateName(GameConstUtils.module_fairy_map)), Color.black);
                        return;
                    }
                    // The fairy map tab shares the plot tab's guide point and child window, opened
                    // with true.
                    GuideMgr.Instance.SetUIStatus(GuidePointUI.World_DungeonMapTab, BadgeStatus.Normal, FreshBadge);
                    mViewObj.SelectTabBtn(toTab);
                    OpenChildTabWindow<Window_ChoosePlotDungeon>(WinName.Window_ChoosePlotDungeon).OpenWindow(true);
                }
                break;
        }
        m_CurTab = toTab;

    }

	/// <summary>
	/// Clears the loading state and unregisters itself, so later PullInfo replies don't reopen this
	/// tab, then selects and opens the partner tab.
	/// </summary>
	void S2C_PullInfo(BinaryReader ios)
	{
		UIRootMgr.Instance.IsLoading = false;
		var proto = MessageBridge.Instance.S2C_PullInfo(ios);

		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
		mViewObj.SelectTabBtn(ChildTab.Partner);
		OpenChildTabWindow<Window_Partner>(WinName.Window_Partner).OpenWindow();
	}
    public void BtnEvt_Exit()
    {
        CloseWindow();
    }

    /// <summary>
    /// Only defers to the base close with the given action type.
    /// </summary>
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

}

/*
 * Runs the cave screen: four tab buttons (cave info, zazen, retreat, life skill), each opening a
 * child window, plus buttons that lead to the nimbus, godhood and compensation windows. OpenWindow
 * builds the ViewObj once, sets the cave picture, then Init wires the buttons, refreshes badges
 * and opens the requested tab. Every tab switch, whether from a click, a guide callback or Init,
 * goes through OpenChildWindow, which keeps m_CurTab in step with the highlighted button and picks
 * a child window from the player's zazen and retreat state. The godhood and compensation buttons
 * first check the player's level, then either request fresh data from the server or open their
 * window straight away. The network handlers clear the loading flag and open the window once the
 * reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Common;

/// <summary>
/// 洞府选择
/// </summary>
public class WindowBig_CaveChoose : WindowBase
{
	/// <summary>
	/// Holds the widgets, found by name on the view, that the cave window reads and toggles.
	/// </summary>
	public class ViewObj
	{
		public GameObject CaveBg;
		public GameObject Bg;

		public Button BtnCaveInfo;
		public Button BtnZazen;
		public Button BtnRetreat;
		public Button BtnLifeSkill;

		public Button BtnExit;

		public Text TextBtnCave;
		public Text TextBtnZazen;
		public Text TextBtnRetreat;
		public Text TextBtnLifeSkill;
		public Text TextCaveLv;

		public Texture Cj_dongfu_0;

		public Texture Cj_dongfu_1;

		public RawImage CaveTexture;

        public TextButton BtnEnterNimbus;

        public TextButton BtnGodhood;

        public List<Text> TextBtnList;
		public List<Button> BtnTab;

        public TextButton BtnCompensate;
		
		//constructor
		public ViewObj(UIViewBase view)
		{
			if(CaveBg == null)
			{
				CaveBg = view.GetCommon<GameObject>("CaveBg");
			}
			Bg = view.GetCommon<GameObject>("Bg");
			if(BtnCaveInfo == null)
			{
				BtnCaveInfo = view.GetCommon<Button>("BtnCaveInfo");
			}
			if(BtnZazen == null)
			{
				BtnZazen = view.GetCommon<Button>("BtnZazen");
			}
			if(BtnRetreat == null)
			{
				BtnRetreat = view.GetCommon<Button>("BtnRetreat");
			}
			if(BtnLifeSkill == null)
			{
				BtnLifeSkill = view.GetCommon<Button>("BtnLifeSkill");
			}
			if(BtnExit == null)
			{
				BtnExit = view.GetCommon<Button>("BtnExit");
			}
			if(TextBtnCave == null)
			{
				TextBtnCave = view.GetCommon<Text>("TextBtnCave");
			}
			if(TextBtnZazen == null)
			{
				TextBtnZazen = view.GetCommon<Text>("TextBtnZazen");
			}
			if(TextBtnRetreat == null)
			{
				TextBtnRetreat = view.GetCommon<Text>("TextBtnRetreat");
			}
			if(TextBtnLifeSkill == null)
			{
				TextBtnLifeSkill = view.GetCommon<Text>("TextBtnLifeSkill");
			}
			if(TextCaveLv == null)
			{
				TextCaveLv = view.GetCommon<Text>("TextCaveLv");
			}
            Cj_dongfu_0 = view.GetCommon<Texture>("Cj_dongfu_0");

			Cj_dongfu_1 = view.GetCommon<Texture>("Cj_dongfu_1");

			CaveTexture = view.GetCommon<RawImage>("CaveTexture");

			BtnEnterNimbus = view.GetCommon<TextButton>("BtnEnterNimbus");

			BtnGodhood = view.GetCommon<TextButton>("BtnGodhood");

			BtnCompensate = view.GetCommon<TextButton>("BtnCompensate");

			// Both lists are filled in the order of the ChildTab values 0 to 3, so index i in
			// TextBtnList and BtnTab refers to the tab whose numeric value is i.
			if(TextBtnList == null)
			{
				TextBtnList = new List<Text>();
				TextBtnList.Add(TextBtnCave);
				TextBtnList.Add(TextBtnZazen);
				TextBtnList.Add(TextBtnRetreat);
				TextBtnList.Add(TextBtnLifeSkill);
			}
			if(BtnTab == null)
			{
				BtnTab = new List<Button>();
				BtnTab.Add(BtnCaveInfo);
				BtnTab.Add(BtnZazen);
				BtnTab.Add(BtnRetreat);
				BtnTab.Add(BtnLifeSkill);
			}

		}

		//refresh procedure
        public void SelectTabBtn(ChildTab child)
		{
			if(TextBtnList == null)
				return;

			// Compares the tab's numeric value with each index: the matching tab gets the select
			// colour and its button is disabled, so clicking the open tab again does nothing,
			// while the rest are white and clickable. For example Retreat (2) highlights index 2,
			// and None (-1) matches no index, which leaves all four enabled.
			for (int i = 0,length = TextBtnList.Count;i<length; i++)
			{
				if((sbyte)child == i)
				{
					TextBtnList[i].color =  TUtility.Color_Tab_Select;
					BtnTab[i].enabled = false;
				}
				else
				{
					TextBtnList[i].color =  Color.white;
					BtnTab[i].enabled = true;
				}
            }
		}
	}

	// get member variable
	private ViewObj mViewObj;

	/// <summary>
	/// CaveInfo to LifeSkill are 0 to 3 and double as indices into the ViewObj lists; None marks
	/// that no tab is open yet.
	/// </summary>
	public enum ChildTab : sbyte
	{
		None = -1,
		CaveInfo = 0,
		Zazen,
		Retreat,
		LifeSkill,
		Max
	}

	/// <summary>
	/// Tab opened last; OpenChildWindow uses it to ignore a repeat request for the tab already
	/// shown.
	/// </summary>
	internal ChildTab m_CurTab;

	public WindowBig_CaveChoose()
    {

    }

	/// <summary>
	/// Maps a tab to its child window name, with LifeSkill using the recipe window and None or Max
	/// falling back to the cave info window.
	/// </summary>
	WinName GetWinName(ChildTab t)
	{
		switch (t)
		{
		case ChildTab.CaveInfo:
			return WinName.Window_CaveInfo;
		case ChildTab.Zazen:
			return WinName.Window_Zazen;
		case ChildTab.Retreat:
			return WinName.Window_Retreat;
		case ChildTab.LifeSkill:
			return WinName.Window_Recipe;
		default:
			return WinName.Window_CaveInfo;
        }
	}

	// refresh window content
	public void OpenWindow(ChildTab child = ChildTab.CaveInfo , bool isOrigin =false)
	{
		// The view lookup runs only on the first open and the same ViewObj is reused afterwards.
		if (mViewObj == null)
		{
			mViewObj = new ViewObj(mViewBase);
		}

		OpenWin ();

		// Must come after the ViewObj exists, because CheckEvolute writes to its CaveTexture.
		CheckEvolute();
        Init(child, isOrigin);
    }

	public void CheckEvolute()
	{
		// The evolved picture needs both an existing PlayerPrefsBridge instance and IsEvolute; in
		// every other case the base picture is shown.
		if (PlayerPrefsBridge.Instance != null && PlayerPrefsBridge.Instance.IsEvolute)
			mViewObj.CaveTexture.texture = mViewObj.Cj_dongfu_1;
		else
            mViewObj.CaveTexture.texture = mViewObj.Cj_dongfu_0;
    }

	// 初始化功能
	void Init(ChildTab child,bool isOrigin)
	{
		GamePlayer psbPlayer = PlayerPrefsBridge.Instance.PlayerData;

		// Clamps the level to at least 1 before the lookup, so a stored CaveLevel of 0 still
		// fetches the level-1 cave.
		int caveLevel = (Mathf.Max(1,(int)psbPlayer.CaveLevel));

		Cave cave = Cave.CaveFetcher.GetCaveByCopy(caveLevel);

		mViewObj.TextCaveLv.text = cave.Name;

		// Exit
		UIExtend.SetOnAduioClick (mViewObj.BtnExit, () =>
		{
			BtnEvt_Exit ();
		});

		UIExtend.SetOnAduioClick (mViewObj.BtnCaveInfo, () =>
		{
			OpenChildWindow(ChildTab.CaveInfo);
        });

        // 打坐
        UIExtend.SetOnAduioClick (mViewObj.BtnZazen, () =>
		{
			OpenChildWindow (ChildTab.Zazen);
        });

        // 闭关
        UIExtend.SetOnAduioClick (mViewObj.BtnRetreat, () =>
		{
			OpenChildWindow (ChildTab.Retreat);
        });

		// 生活技能
		UIExtend.SetOnAduioClick (mViewObj.BtnLifeSkill, () =>
		{
			OpenChildWindow (ChildTab.LifeSkill);
        });

		UIExtend.SetOnAduioClick(mViewObj.BtnEnterNimbus, BtnEvt_EnterNimbusWindow);

		UIExtend.SetOnAduioClick(mViewObj.BtnGodhood, BtnEvt_EnterGodhood);

		UIExtend.SetOnAduioClick(mViewObj.BtnCompensate, BtnEvt_EnterCompensate);

		// Clearing the tab before the OpenChildWindow call below keeps it from being skipped when
		// the window is reopened on the tab it last showed, e.g. Zazen again after closing on
		// Zazen.
		m_CurTab = ChildTab.None;
		FreshBadge();
		OpenChildWindow(child,isOrigin);

		if(!Window_Guide.IsStepFinished(GuideStepNum._14.ToInt())
			&& PlayerPrefsBridge.Instance.PlayerData.CanRetreat())
		{
			// Guide step 14 points at the retreat button while that step is unfinished and the
			// player can retreat; following the guide opens the Retreat tab.
			Window_Guide.CheckGuide(GuideStepNum._14.ToInt(), mViewObj.BtnRetreat.transform, mViewObj.BtnRetreat, ()=>
				{
					OpenChildWindow(ChildTab.Retreat);
				});
		}
		else if(!Window_Guide.IsStepFinished(GuideStepNum._20.ToInt())
			&& !Window_Guide.IsStepFinished(GuideStepNum._23.ToInt())
			&& Window_Guide.IsStepFinished(GuideStepNum._19.ToInt())
			&& !UIRootMgr.Instance.IsAnyWindowInOpen(WinName.Window_RetreatResult,WinName.Window_Retreat,WinName.Window_RetreatDetial)
			&& PlayerPrefsBridge.Instance.PlayerData.Level >=11)
		{
			// Reached only when step 14 is not offered and steps 20 and 23 are unfinished, step 19
			// is finished, none of the three retreat windows is open and the player is level 11 or
			// higher; the guide then points at zazen.
			Window_Guide.CheckGuide(GuideStepNum._20.ToInt(), mViewObj.BtnZazen.transform, mViewObj.BtnZazen, ()=>
				{
					OpenChildWindow(ChildTab.Zazen);
				});
		}
	}


	/// <summary>
	/// Each badge is first cleared and then set again only if its condition holds, so calling this
	/// again (as the life skill tab does through SetUIStatus) reflects the current state.
	/// </summary>
	public override void FreshBadge ()
	{
		base.FreshBadge ();

		BadgeTips.SetBadgeViewFalse(mViewObj.BtnLifeSkill.transform);
		// Lights the life skill badge whenever a ProductFinish event fires later, on top of the
		// guide-status check just below.
		AppEvtMgr.Instance.Register(new EvtItemData(EvtType.ProductFinish),
			EvtListenerType.ProductFinish, (object o) =>
			{
				BadgeTips.SetBadgeView(mViewObj.BtnLifeSkill.transform);
			}, true);

		if(GuideMgr.Instance.GetUIStatus(GuidePointUI.Cave_AuxSkillTab) == BadgeStatus.ShowBadge)
			BadgeTips.SetBadgeView(mViewObj.BtnLifeSkill.transform);

		BadgeTips.SetBadgeViewFalse(mViewObj.BtnZazen.transform);
		// A sit start time of 0 shows the zazen badge.
		if(PlayerPrefsBridge.Instance.GetCurSitStartTime() == 0)
			BadgeTips.SetBadgeView(mViewObj.BtnZazen.transform);

		BadgeTips.SetBadgeViewFalse(mViewObj.BtnCaveInfo.transform);
		if(PlayerPrefsBridge.Instance.GetCaveCanLevelUp())
			BadgeTips.SetBadgeView(mViewObj.BtnCaveInfo.transform);

		BadgeTips.SetBadgeViewFalse(mViewObj.BtnRetreat.transform);
		if(PlayerPrefsBridge.Instance.RetreatFinish())
			BadgeTips.SetBadgeView(mViewObj.BtnRetreat.transform);

		Action<object> action = (object o) =>
		{
			if(PlayerPrefsBridge.Instance.PlayerData.CanRetreat() )
			{
				BadgeTips.SetBadgeView(mViewObj.BtnRetreat.transform);
			}
		};
		// The action is run once now and also registered for level-up events. It ignores its
		// argument, so the retreat badge appears both for the current state and whenever a later
		// level-up makes retreat possible.
		action(PlayerPrefsBridge.Instance.PlayerData.Level);
		AppEvtMgr.Instance.Register(new EvtItemData(EvtType.LevelUp),
			EvtListenerType.CanRetreat, action , true);

		BadgeTips.SetBadgeViewFalse(mViewObj.BtnGodhood.transform);
		// A pending god challenge lights the cave info badge as well as the godhood badge, so cave
		// info can show a badge even when the cave cannot level up.
		if (PlayerPrefsBridge.Instance.GodhoodAccessor.IsGodChallenge) 
		{
			BadgeTips.SetBadgeView(mViewObj.BtnCaveInfo.transform);
			BadgeTips.SetBadgeView(mViewObj.BtnGodhood.transform);
		}	
	}

	// 设置Cave背景显示
	public void SetCaveBg(bool active,bool activeBg=true)
	{
		mViewObj.CaveBg.SetActive (active);
        mViewObj.Bg.SetActive (activeBg);
    }

	// open child tab window
	public void OpenChildWindow(ChildTab toTab , bool isOrigin = false)
	{
		// Only a repeat of the tab already open is ignored; while m_CurTab is None any request
		// goes through.
		if (m_CurTab != ChildTab.None && m_CurTab == toTab)
		{
			return;
		}	

		m_CurTab = toTab;
		mViewObj.SelectTabBtn(toTab);


        // Default background for the new tab; every case below sets both flags again, e.g.
        // LifeSkill hides the cave picture but keeps the plain background.
        SetCaveBg(m_CurTab != ChildTab.LifeSkill);

		switch (toTab)
		{
		case ChildTab.CaveInfo:                              // 洞府信息
            SetCaveBg(true, true);
			OpenChildTabWindow<Window_CaveInfo>(WinName.Window_CaveInfo).OpenWindow();
			break;
		case ChildTab.Zazen:                                 // 打坐
			// Start time plus max_zazen_time minus now is the time left in the session; for start
			// 1000, max 500 and now 1200 it is 300, so the detail window opens with isOrigin,
			// otherwise the plain zazen window opens.
			if (PlayerPrefsBridge.Instance.GetCurSitStartTime() + GameConstUtils.max_zazen_time - AppTimer.CurTimeStampMsSecond > 0) 
			{
                SetCaveBg(false,false);
                OpenChildTabWindow<Window_ZazenDetial>(WinName.Window_ZazenDetial).OpenWindow(isOrigin);
			}
			else
			{
                SetCaveBg(true, true);
                OpenChildTabWindow<Window_Zazen>(WinName.Window_Zazen).OpenWindow();
			}
			break;
		case ChildTab.Retreat:                               // 闭关
			// A retreat start time above 0 means a retreat is under way, so its detail window is
			// shown instead of the retreat window.
			if (PlayerPrefsBridge.Instance.GetCurRetreatStartTime() > 0)
			{
                SetCaveBg(false,false);
                OpenChildTabWindow<Window_RetreatDetial>(WinName.Window_RetreatDetial).OpenWindow(isOrigin);
			}
			else
			{
                SetCaveBg(true, true);
                OpenChildTabWindow<Window_Retreat>(WinName.Window_Retreat).OpenWindow();
            }
			break;
		case ChildTab.LifeSkill:                             // 生活技能
            SetCaveBg(false, true);
			// Sets the life skill guide point back to Normal and hands over FreshBadge, so the
			// badges are refreshed from the new status.
			GuideMgr.Instance.SetUIStatus (GuidePointUI.Cave_AuxSkillTab, BadgeStatus.Normal,FreshBadge);
			OpenChildTabWindow<Window_Recipe>(WinName.Window_Recipe).OpenWindow();
			break;
		default:
			break;
		}
	}

	// exit this window
	public void BtnEvt_Exit()
	{
		CloseWindow ();
	}

	public override void CloseWindow (CloseActionType actionType = CloseActionType.None)
	{
		base.CloseWindow (actionType);
	}


    // 进入幻像页面
    private void BtnEvt_EnterNimbusWindow()
    {
        // Opens the nimbus window with CloseUIEvent.CloseAll.
        UIRootMgr.Instance.OpenWindow<Window_Nimbus>(WinName.Window_Nimbus, CloseUIEvent.CloseAll).OpenWindow();
    }

    // 神位挑战
    private void BtnEvt_EnterGodhood()
    {
        // Below module_godhood the player only gets a message naming the state at which the
        // feature opens.
        if (PlayerPrefsBridge.Instance.PlayerData.Level < GameConstUtils.module_godhood)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(string.Format("神位挑战{0}开放",HeroLevelUp.GetStateName(GameConstUtils.module_godhood)), Color.black);
            return;
        }
        GodhoodAccessor psGodhood = PlayerPrefsBridge.Instance.GodhoodAccessor;
        int preGod = PlayerPrefsBridge.Instance.PlayerData.Godhood;

        // Three paths: godhood data not loaded yet sends PullGodhoodInfo; loaded data with a
        // godhood above 0 and NextGetNumsTime passed requests GodhoodNums; otherwise the window
        // opens at once. Both request paths set the loading flag, which their handlers clear.
        if (!PlayerPrefsBridge.Instance.GodhoodAccessor.IsGodhoodInit)
        {
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullGodhoodInfo, S2C_PullGodhoodInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullGodhoodInfo(preGod));
        }
        else if (preGod > 0 && AppTimer.CurTimeStampMsSecond > psGodhood.NextGetNumsTime)
        {
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullGodhoodNums);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.GodhoodNums, preGod));
        }
        else
        {
            UIRootMgr.Instance.OpenWindow<Window_Godhood>(WinName.Window_Godhood, CloseUIEvent.CloseAll).OpenWindow();
        }
    }

    // 补偿状况
    private void BtnEvt_EnterCompensate()
    {
		if (PlayerPrefsBridge.Instance.PlayerData.Level < GameConstUtils.module_compensate)
		{
			UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(string.Format("至尊传道{0}开放",HeroLevelUp.GetStateName(GameConstUtils.module_compensate)), Color.black);
			return;
		}
        CompensateAccessor psComp = PlayerPrefsBridge.Instance.CompensateAccessor;

        // Champion data is requested with argument 1 when never loaded and with 0 once
        // NextRefreshTime has passed; only fresh data opens the window without a request.
        if (!psComp.IsInit)
        {
            RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_GetCompensate);
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.RaceChampionMsg, 1));
        }
        else if (psComp.NextRefreshTime < AppTimer.CurTimeStampMsSecond)
        {
            RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_GetCompensate);
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.RaceChampionMsg, 0));
        }
        else
        {
            // A Sect of 0 on the champion means no champion exists yet, so a message is shown
            // instead of the window.
            if (PlayerPrefsBridge.Instance.CompensateAccessor.ChampionPlayer.Sect == 0)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("当前未产生至尊", Color.black);
                return;
            }

            UIRootMgr.Instance.OpenWindow<WindowBig_Compensate>(WinName.WindowBig_Compensate).OpenWindow();
        }
    }

    /// <summary>
    /// Does not read the packet; it clears the loading flag and checks the champion stored in
    /// CompensateAccessor before opening the window.
    /// </summary>
    private void S2C_GetCompensate(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        if (PlayerPrefsBridge.Instance.CompensateAccessor.ChampionPlayer.Sect == 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("精英争霸赛至尊暂未产生", Color.black);
            return;
        }
        UIRootMgr.Instance.OpenWindow<WindowBig_Compensate>(WinName.WindowBig_Compensate).OpenWindow();
    }

    private void S2C_PullGodhoodNums(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Removes the PullInfo handler before opening, so a later PullInfo reply does not reopen
        // the godhood window.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        UIRootMgr.Instance.OpenWindow<Window_Godhood>(WinName.Window_Godhood, CloseUIEvent.CloseAll).OpenWindow();
    }

    private void S2C_PullGodhoodInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Same pattern as S2C_PullGodhoodNums, for the PullGodhoodInfo code.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullGodhoodInfo, null);
        UIRootMgr.Instance.OpenWindow<Window_Godhood>(WinName.Window_Godhood, CloseUIEvent.CloseAll).OpenWindow();
    }

}

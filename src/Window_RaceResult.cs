/*
 * Shows the final list of a finished race round. InitWindow chooses the sect-race view when the
 * type is RaceType.Race0, which lists the ranked players plus the player's own rank and a daily
 * reward button. Otherwise it lists each breakout group's winner and attaches a
 * Panel_RacePrediction. Both lists come from RaceAccessor and are drawn by one of two InitRankList
 * overloads, using sprites from the HeadIconAtlas prefab. If a list is null, a message box offers
 * only a return to the daily activity window. The reward button starts a chain: a goods drop step,
 * a server request, and a reply handler that redraws the button.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_RaceResult : WindowBase
{
	/// <summary>
	/// Widget lookups for the whole window, done once per instance in OpenWindow.
	/// </summary>
	public class ViewObj
	{
		public GameObject Part_ItemRaceRank;

		public Button BtnQA;

		public Transform RootItem;

		public Text TextTitle;

		public GameObject PanelRankInfo;

		public GameObject PanelPrediction;

		public Text TextTitle1;

		public Text TextTitle2;

		public ViewObj(UIViewBase view)
		{
			Part_ItemRaceRank = view.GetCommon<GameObject>("Part_ItemRaceRank");
			BtnQA = view.GetCommon<Button>("BtnQA");
			RootItem = view.GetCommon<Transform>("RootItem");
			TextTitle = view.GetCommon<Text>("TextTitle");
			PanelRankInfo = view.GetCommon<GameObject>("PanelRankInfo");
			PanelPrediction = view.GetCommon<GameObject>("PanelPrediction");
			TextTitle1 = view.GetCommon<Text>("TextTitle1");
			TextTitle2 = view.GetCommon<Text>("TextTitle2");
		}
	}

	/// <summary>
	/// Widgets of the player's own rank row, read from PanelRankInfo's own view.
	/// </summary>
	public class MyRankView
	{
		public Text TextName;

		public Text TextPoint;

		public Text TextSect;

		public Text TextRank;

		public Button BtnBless;

		public Text TextBtnBless;

		public MyRankView(UIViewBase view)
		{
			TextName = view.GetCommon<Text>("TextName");
			TextPoint = view.GetCommon<Text>("TextPoint");
			TextSect = view.GetCommon<Text>("TextSect");
			TextRank = view.GetCommon<Text>("TextRank");
			BtnBless = view.GetCommon<Button>("BtnBless");
			TextBtnBless = view.GetCommon<Text>("TextBtnBless");
		}
	}

	public class RankItem : SmallViewObj
	{
		public Image IconHead;

		public Text TextName;

		public Text TextSect;

		public Text TextPoint;

		public Button BtnState;

		public Image IconHeadFrame;

		public Image BgHead;

		public Text TextBtnState;

		public Text TextTitle;

		public override void Init(UIViewBase view)
		{
			// Binds child widgets only on the first Init call.
			if (!(View != null))
			{
				base.Init(view);
				IconHead = view.GetCommon<Image>("IconHead");
				TextName = view.GetCommon<Text>("TextName");
				TextSect = view.GetCommon<Text>("TextSect");
				TextPoint = view.GetCommon<Text>("TextPoint");
				BtnState = view.GetCommon<Button>("BtnState");
				IconHeadFrame = view.GetCommon<Image>("IconHeadFrame");
				BgHead = view.GetCommon<Image>("BgHead");
				TextBtnState = view.GetCommon<Text>("TextBtnState");
				TextTitle = view.GetCommon<Text>("TextTitle");
			}
		}

		/// <summary>
		/// Draws one row the same way as the list overload of InitRankList; isFirst chooses between
		/// the two title texts.
		/// </summary>
		public void InitItem(NetRankBotting.RankItem rankItem, SpritePrefab sprite, bool isFirst)
		{
			// A negative heroIdx is replaced by the default race hero, and that hero's name is
			// written over playerName before it is shown.
			if (rankItem.heroIdx < 0)
			{
				rankItem.heroIdx = GameConstUtils.id_sect_race_default_hero;
				Hero heroByCopy = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
				rankItem.playerName = heroByCopy.Name;
			}
			TextName.text = rankItem.playerName;
			TextSect.text = Sect.GetSectName(rankItem.sectType);
			TextPoint.text = rankItem.num.ToString();
			IconHead.sprite = sprite.GetSprite(HeadIcon.GetHeadIcon(rankItem.playerIcon, rankItem.heroIdx, false));
			// VIP entries switch both the head background and the frame to the second sprite set.
			BgHead.sprite = sprite.GetSprite(rankItem.isVIP ? "Bg_txdi_2" : "Bg_txdi_1");
			IconHeadFrame.sprite = sprite.GetSprite(rankItem.isVIP ? "Bg_txkuang_2" : "Bg_txkuang_1");
			BtnState.gameObject.SetActive(false);
			TextTitle.gameObject.SetActive(true);
			TextTitle.text = (isFirst ? "首席弟子" : "精英弟子");
		}
	}

	private List<RankItem> mRankItemList;

	private ViewObj mViewObj;

	private MyRankView mMyRankView;

	/// <summary>
	/// Set from the race type on every InitWindow call, and read later by the help button and by
	/// InitBreakOutRank.
	/// </summary>
	private bool isSectResult;

	public void OpenWindow(RaceType child)
	{
		if (mViewObj == null)
		{
			mViewObj = new ViewObj(mViewBase);
		}
		OpenWin();
		InitWindow(child);
	}

	private void InitWindow(RaceType child)
	{
		// The help lambda reads isSectResult when clicked, so it shows the text for the most
		// recent InitWindow.
		isSectResult = child == RaceType.Race0;
		UIExtend.SetOnAduioClick(mViewObj.BtnQA, delegate
		{
			UIRootMgr.Instance.Introduce.ShowIntroduce(isSectResult ? "desc_race_sect" : "desc_race_breakout");
		});
		RaceAccessor raceAccessor = PlayerPrefsBridge.Instance.RaceAccessor;
		if (isSectResult)
		{
			mViewObj.PanelRankInfo.SetActive(true);
			mViewObj.PanelPrediction.SetActive(false);
			mViewObj.TextTitle.text = $"第{raceAccessor.SectSessionNum}届精英突围入选名单";
			// The two column headers change with the mode, because TextPoint and TextTitle show
			// different data in each.
			mViewObj.TextTitle1.text = "积分";
			mViewObj.TextTitle2.text = "称谓";
			List<NetRankBotting.RankItem> raceSectEndList = raceAccessor.RaceSectEndList;
			if (raceSectEndList != null)
			{
				InitRaceRank(raceSectEndList);
			}
			else
			{
				// A null list leaves any earlier rows in place; the dialog's OK closes this window
				// and opens the daily activity tab.
				UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(BackToDailyActivity, "名单获取失败，请稍后重试", Color.black);
			}
			// Own-rank info is drawn even when the list failed to load.
			InitMyRankInfo();
			return;
		}
		mViewObj.PanelRankInfo.SetActive(false);
		mViewObj.PanelPrediction.SetActive(true);
		mViewObj.TextTitle.text = $"第{PlayerPrefsBridge.Instance.RaceAccessor.BreakoutSessionNum}届精英争霸入选名单";
		mViewObj.TextTitle1.text = "胜场";
		mViewObj.TextTitle2.text = "小组";
		// Keyed by group index and drawn by the dictionary overload of InitRankList.
		Dictionary<int, NetRankBotting.RankItem> breakoutEndList = PlayerPrefsBridge.Instance.RaceAccessor.BreakoutEndList;
		if (breakoutEndList != null)
		{
			InitBreakOutRank(breakoutEndList);
		}
		else
		{
			UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(BackToDailyActivity, "名单获取失败，请稍后重试", Color.black);
		}
	}

	private void InitRaceRank(List<NetRankBotting.RankItem> rankList)
	{
		// Both rank builders load the same atlas and pass its SpritePrefab to the row setup.
		GameObject gameObject = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
		SpritePrefab component = gameObject.GetComponent<SpritePrefab>();
		InitRankList(rankList, component);
	}

	private void InitBreakOutRank(Dictionary<int, NetRankBotting.RankItem> rankList)
	{
		GameObject gameObject = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
		SpritePrefab component = gameObject.GetComponent<SpritePrefab>();
		InitRankList(rankList, component);
		if (!isSectResult)
		{
			// The prediction panel is initialized on its Rank tab each time the breakout list is
			// drawn.
			UIExtend.CheckAddComponent<Panel_RacePrediction>(mViewObj.PanelPrediction).InitPanel(Panel_RacePrediction.ChildTab.Rank);
		}
	}

	private void Btn_Bless()
	{
		UIRootMgr.Instance.IsLoading = true;
		// The reward is looked up in the level-up row for the player's current level.
		HeroLevelUp levelUpByCopy = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(PlayerPrefsBridge.Instance.PlayerData.Level);
		// CallBack_DailyReward runs only when EnsureGetGoodsDrop calls it, so the server request
		// comes after that step.
		Loot.EnsureGetGoodsDrop(CallBack_DailyReward, levelUpByCopy.PVPDailyReward);
	}

	private void CallBack_DailyReward()
	{
		// The loading flag stays set until S2C_RaceSectDailyReward clears it.
		UIRootMgr.Instance.IsLoading = true;
		GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RaceSectDailyReward());
		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.RaceSectDailyReward, S2C_RaceSectDailyReward);
	}

	private void S2C_RaceSectDailyReward(BinaryReader ios)
	{
		UIRootMgr.Instance.IsLoading = false;
		NetPacket.S2C_RaceSectDailyReward s2C_RaceSectDailyReward = MessageBridge.Instance.S2C_RaceSectDailyReward(ios);
		// Shows the goods from the reply, then re-enables the button only if SectDailyRewarded is
		// still false.
		MainUIMgrContainer.LobbyUI.ShowDropInfo(s2C_RaceSectDailyReward.GoodsList, string.Empty);
		if (!PlayerPrefsBridge.Instance.RaceAccessor.SectDailyRewarded)
		{
			mMyRankView.BtnBless.enabled = true;
			mMyRankView.TextBtnBless.color = Color.white;
		}
		else
		{
			mMyRankView.BtnBless.enabled = false;
			mMyRankView.TextBtnBless.color = TUtility.Color_Btn_Disable;
		}
		// Unregistered so later packets with this code do not reach this window.
		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.RaceSectDailyReward, null);
	}

	private void InitRankList(List<NetRankBotting.RankItem> rankItemList, SpritePrefab sprite)
	{
		if (mRankItemList == null)
		{
			mRankItemList = new List<RankItem>();
		}
		// The loop indexes rankItemList by row, so it relies on this returning no more rows than
		// rankItemList.Count.
		mRankItemList = TAppUtility.Instance.AddViewInstantiate(mRankItemList, mViewObj.Part_ItemRaceRank, mViewObj.RootItem, rankItemList.Count, true);
		for (int i = 0; i < mRankItemList.Count; i++)
		{
			RankItem rankItem = mRankItemList[i];
			NetRankBotting.RankItem rankItem2 = rankItemList[i];
			// Same default-hero substitution as RankItem.InitItem.
			if (rankItem2.heroIdx < 0)
			{
				rankItem2.heroIdx = GameConstUtils.id_sect_race_default_hero;
				Hero heroByCopy = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
				rankItem2.playerName = heroByCopy.Name;
			}
			rankItem.TextName.text = rankItem2.playerName;
			rankItem.TextSect.text = Sect.GetSectName(rankItem2.sectType);
			rankItem.IconHead.sprite = sprite.GetSprite(HeadIcon.GetHeadIcon(rankItem2.playerIcon, rankItem2.heroIdx, false));
			rankItem.BgHead.sprite = sprite.GetSprite(rankItem2.isVIP ? "Bg_txdi_2" : "Bg_txdi_1");
			rankItem.IconHeadFrame.sprite = sprite.GetSprite(rankItem2.isVIP ? "Bg_txkuang_2" : "Bg_txkuang_1");
			rankItem.TextPoint.text = rankItem2.num.ToString();
			rankItem.BtnState.gameObject.SetActive(false);
			rankItem.TextTitle.gameObject.SetActive(true);
			// Only the first entry gets the first title; every later entry shows the other title.
			rankItem.TextTitle.text = ((i == 0) ? "首席弟子" : "精英弟子");
		}
	}

	private void InitRankList(Dictionary<int, NetRankBotting.RankItem> rankItemList, SpritePrefab sprite)
	{
		if (mRankItemList == null)
		{
			mRankItemList = new List<RankItem>();
		}
		mRankItemList = TAppUtility.Instance.AddViewInstantiate(mRankItemList, mViewObj.Part_ItemRaceRank, mViewObj.RootItem, rankItemList.Count, true);
		// num tracks the row while the dictionary is walked, so rows follow the dictionary's
		// enumeration order, which is not necessarily key order.
		int num = 0;
		foreach (KeyValuePair<int, NetRankBotting.RankItem> item in rankItemList)
		{
			RankItem rankItem = mRankItemList[num];
			NetRankBotting.RankItem value = item.Value;
			if (value.heroIdx < 0)
			{
				value.heroIdx = GameConstUtils.id_sect_race_default_hero;
				Hero heroByCopy = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
				value.playerName = heroByCopy.Name;
			}
			rankItem.TextName.text = value.playerName;
			rankItem.TextSect.text = Sect.GetSectName(value.sectType);
			rankItem.IconHead.sprite = sprite.GetSprite(HeadIcon.GetHeadIcon(value.playerIcon, value.heroIdx, false));
			rankItem.BgHead.sprite = sprite.GetSprite(value.isVIP ? "Bg_txdi_2" : "Bg_txdi_1");
			rankItem.IconHeadFrame.sprite = sprite.GetSprite(value.isVIP ? "Bg_txkuang_2" : "Bg_txkuang_1");
			rankItem.TextPoint.text = value.num.ToString();
			// Keys start at 0, so key 0 is passed as 1 to TUtility.GetRankNumStrLower and labelled
			// as the first group.
			rankItem.TextTitle.text = $"第{TUtility.GetRankNumStrLower(item.Key + 1)}组";
			rankItem.BtnState.gameObject.SetActive(false);
			rankItem.TextTitle.gameObject.SetActive(true);
			num++;
		}
	}

	private void InitMyRankInfo()
	{
		RaceAccessor raceAccessor = PlayerPrefsBridge.Instance.RaceAccessor;
		if (mMyRankView == null)
		{
			// Created once and reused on later openings.
			mMyRankView = new MyRankView(mViewObj.PanelRankInfo.GetComponent<UIViewBase>());
		}
		mMyRankView.TextName.text = PlayerPrefsBridge.Instance.PlayerData.Name;
		mMyRankView.TextPoint.text = raceAccessor.Point.ToString();
		mMyRankView.TextSect.text = Sect.GetSectName(PlayerPrefsBridge.Instance.PlayerData.MySect);
		// RankNum is zero-based: 0 shows as rank 1 and 1000 as rank 1001, while anything above
		// 1000 shows as 1000+.
		mMyRankView.TextRank.text = $"第{((raceAccessor.RankNum > 1000) ? "1000+" : (raceAccessor.RankNum + 1).ToString())}位";
		// The button works only at stage RaceSectEnd, before today's reward is taken; the click
		// handler is attached only in this branch.
		if (!PlayerPrefsBridge.Instance.RaceAccessor.SectDailyRewarded && raceAccessor.CurStage == RaceStage.RaceSectEnd)
		{
			UIExtend.SetOnAduioClick(mMyRankView.BtnBless, Btn_Bless);
			mMyRankView.BtnBless.enabled = true;
			mMyRankView.TextBtnBless.color = Color.white;
		}
		else
		{
			mMyRankView.BtnBless.enabled = false;
			mMyRankView.TextBtnBless.color = TUtility.Color_Btn_Disable;
		}
	}

	public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
	{
		base.CloseWindow(actionType);
	}

	/// <summary>
	/// Leaves this window for the daily activity tab, opening it with CloseUIEvent.CloseAll, then
	/// calls LobbySceneMainUIMgr.SetDownRoot(true).
	/// </summary>
	public void BackToDailyActivity()
	{
		CloseWindow();
		WindowBig_Activity windowBig_Activity = UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity, CloseUIEvent.CloseAll);
		windowBig_Activity.OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
		LobbySceneMainUIMgr.Instance.SetDownRoot(true);
	}
}

/*
 * Shows a festivity's daily sign-in rewards in a pooled scroll list and lets the player claim the
 * next one. OpenWindow builds the view wrapper once, opens the window and runs Init, which
 * registers the reward reply handler, sets the title, rebuilds the loot list through FreshItem,
 * disables the button through Fresh and wires both buttons. Update runs FreshTime every 30 frames
 * to update the countdown and button state. After the refresh time passes, FreshTime requests
 * fresh festivity info, and the reply runs Init again. A claim goes from BtnEvt_DailySign through
 * a confirmation callback to the server, whose reply rebuilds the list and shows the drops.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using NetPacket;

public class Window_DailyLogin : WindowBase
{
	private ViewObj mViewObj;
	/// <summary>
	/// Permits one info pull per OpenWindow call; FreshTime clears it when it sends the request,
	/// and Init does not set it again.
	/// </summary>
	private bool mNeedPull = false;
	/// <summary>
	/// Maps each scroll index to the item object last filled for it; FreshItem clears it through
	/// Reset before the scroller is rebuilt.
	/// </summary>
	private Dictionary<int, Part_ItemLoginRewardObj> mPart_ItemLoginRewardObj = new Dictionary<int, Part_ItemLoginRewardObj>();
	/// <summary>
	/// Rewards in display order, rotated so the next reward to claim comes first.
	/// </summary>
	private List<Loot> mLoot = new List<Loot>();

	private FestivityAccessor mFestivityAccessor
	{
		get
		{
			return PlayerPrefsBridge.Instance.FestivityAccessor;
		}
	}

	public void OpenWindow()
	{
		if (mViewObj == null)
		{
			mViewObj = new ViewObj(mViewBase);
		}
		OpenWin();
		mNeedPull = true;
		Init();
	}

	private void Init()
	{
		RegisterNetCodeHandler(NetCode_S.GetDailyLoginReward, S2C_GetDailyLoginReward);

		var festivalItem = SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.DailyLogin,
			mFestivityAccessor.FestivityId);
		// On a missing sub-festivity Init stops here, so the list, button state and button
		// handlers are left unset.
		if (festivalItem == null)
		{
			TDebug.LogError("子活动不存在");
			return;
		}

		mViewObj.TextTitle.text = festivalItem.Name;

		FreshItem();
		Fresh();
		mViewObj.ResetScroll();
		mViewObj.BtnQA.SetOnAduioClick(BtnEvt_BtnQA);
		mViewObj.BtnGetReward.SetOnAduioClick(BtnEvt_DailySign);
	}

	public void FreshScrollItem(int index)
	{
		if(index >= mLoot.Count || mLoot[index] == null)
		{
			TDebug.LogError(string.Format("Item不存在；index:{0}", index));
			return;
		}

		// Takes a pooled item from the scroller's unused queue or creates and binds a new one,
		// then adds it to the scroller's live list before filling it.
		Part_ItemLoginRewardObj id;
		if (mViewObj.Scroller._unUsedQueue.Count > 0)
		{
			id = (Part_ItemLoginRewardObj)mViewObj.Scroller._unUsedQueue.Dequeue();
		}
		else
		{
			id = new Part_ItemLoginRewardObj();
			id.Init(mViewObj.Scroller.GetNewObj(mViewObj.ItemRoot, mViewObj.Part_ItemLoginReward));
		}
		id.Scroller = mViewObj.Scroller;
		id.Index = index;
		mViewObj.Scroller._itemList.Add(id);

		id.InitItem(mLoot[index], index, mFestivityAccessor.DailyLoginRewardNum, mLoot.Count);

		if (!mPart_ItemLoginRewardObj.ContainsKey(index))
		{
			mPart_ItemLoginRewardObj.Add(index, id);
		}
		else 
		{
			mPart_ItemLoginRewardObj[index] = id;
		}
	}

	public void Reset()
	{
		mPart_ItemLoginRewardObj.Clear();
	}

	private void FreshItem()
	{
		var itemBox = SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.DailyLogin,
			mFestivityAccessor.FestivityId);
		mLoot.Clear();

		for (int i = 0; i < itemBox.Reward.Length; ++i)
		{
			// Rotation example: 7 rewards with 3 claimed gives i=0 -> reward 3 and i=4 -> reward
			// 0, so claimed rewards wrap to the end. Rewards whose Loot lookup returns null are
			// skipped, which makes mLoot shorter than Reward.
			int index = (i + mFestivityAccessor.DailyLoginRewardNum) % itemBox.Reward.Length;

			Loot item = Loot.LootFetcher.GetLootByCopy(itemBox.Reward[index]);
			if (item != null)
			{
				mLoot.Add(item);
			}
		}

		Reset();
		mViewObj.Scroller.Init((int n) =>
		{
			FreshScrollItem(n);
		}, mLoot.Count);
	}

	void Update()
	{
		if (Time.frameCount % 30 == 0)
		{
			FreshTime();
		}
	}

	private void Fresh()
	{
		// Fresh only disables the button: a claimed count equal to the list length means
		// everything is claimed, otherwise today's sign-in may already be taken. Only FreshTime
		// enables the button again.
		if (mFestivityAccessor.DailyLoginRewardNum == mLoot.Count)
		{
			mViewObj.BtnGetReward.TextBtn.text = "已领完";
			mViewObj.BtnGetReward.TextBtn.color = TUtility.Color_Btn_Disable;
			mViewObj.BtnGetReward.enabled = false;
		}
		else if (mFestivityAccessor.IsDailyLoginGetReward)
		{
			mViewObj.BtnGetReward.TextBtn.text = "已签到";
			mViewObj.BtnGetReward.TextBtn.color = TUtility.Color_Btn_Disable;
			mViewObj.BtnGetReward.enabled = false;
		}
	}

	private void FreshTime()
	{
		var subActItem = SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.DailyLogin,
			mFestivityAccessor.FestivityId);

		if (subActItem == null)
		{
			// 子活动不存在
		}
		else if (AppTimer.CurTimeStampMsSecond < subActItem.StartTime)
		{
			mViewObj.TextFestivalEndTime.text = "活动未开始";
			mViewObj.BtnGetReward.TextBtn.text = "未开启";
			mViewObj.BtnGetReward.TextBtn.color = TUtility.Color_Btn_Disable;
			mViewObj.BtnGetReward.enabled = false;
		}
		else if (AppTimer.CurTimeStampMsSecond > subActItem.EndTime)
		{
			mViewObj.TextFestivalEndTime.text = "活动已结束";
			mViewObj.BtnGetReward.TextBtn.text = "已结束";
			mViewObj.BtnGetReward.TextBtn.color = TUtility.Color_Btn_Disable;
			mViewObj.BtnGetReward.enabled = false;
		}
		else
		{
			// 签到按钮
			if (!mFestivityAccessor.IsDailyLoginGetReward && mFestivityAccessor.DailyLoginRewardNum < subActItem.Reward.Length)
			{
				mViewObj.BtnGetReward.TextBtn.text = "签到";
				mViewObj.BtnGetReward.TextBtn.color = Color.white;
				mViewObj.BtnGetReward.enabled = true;
			}

			// 剩余时间
			long leftTime = (subActItem.EndTime - AppTimer.CurTimeStampMsSecond) / 1000;
			mViewObj.TextFestivalEndTime.text = string.Format("活动剩余时间：{0}", TUtility.GetStringTime(leftTime));
		}

		// The pull handler is registered only when the request is sent, and IsLoading stays set
		// until S2C_PullInfo clears it.
		if (AppTimer.CurTimeStampMsSecond > mFestivityAccessor.NextRefreshTime && mNeedPull)
		{
			mNeedPull = false;
			UIRootMgr.Instance.IsLoading = true;
			RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
			GameClient.Instance.SendMessage(
				MessageBridge.Instance.C2S_PullInfo(PullInfoType.Festivity, 0)
				);
		}
	}

	private void BtnEvt_DailySign()
	{
		var subActItem = SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.DailyLogin, mFestivityAccessor.FestivityId);
		// Reward holds the rewards in claim order, so the claimed count indexes the next one; the
		// rotation in FreshItem applies only to display.
		if (mFestivityAccessor.DailyLoginRewardNum < mLoot.Count)
		{
			Loot itemIndex = Loot.LootFetcher.GetLootByCopy(subActItem.Reward[mFestivityAccessor.DailyLoginRewardNum]);
			// Nothing is sent yet; CallBack_DailySign sends the request once EnsureGetGoodsDrop
			// calls it.
			Loot.EnsureGetGoodsDrop(CallBack_DailySign, new int[] { itemIndex.Idx });
		}
	}

	private void BtnEvt_BtnQA()
	{
		UIRootMgr.Instance.Introduce.ShowIntroduce("desc_festivity_daily_login");
	}

	private void CallBack_DailySign()
	{
		UIRootMgr.Instance.IsLoading = true;
		GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetDailyLoginReward());
	}

	#region 消息

	void S2C_GetDailyLoginReward(System.IO.BinaryReader ios)
	{
		var _value = MessageBridge.Instance.S2C_GetDailyLoginReward(ios);
		UIRootMgr.Instance.IsLoading = false;
		// Fresh runs while mLoot is still the old list; the length it compares against comes from
		// the same sub-festivity.
		Fresh();
		FreshItem();
		LobbySceneMainUIMgr.Instance.ShowDropInfo(_value.GoodsList, "签到成功");
	}

	void S2C_PullInfo(System.IO.BinaryReader ios)
	{
		UIRootMgr.Instance.IsLoading = false;
		// Init re-registers the reward handler and rebuilds the list, title and buttons from the
		// updated accessor.
		Init();
	}

	#endregion

	public class ViewObj
	{
		public Transform ItemRoot;
		public TextButton BtnGetReward;
		public Text TextFestivalEndTime;
		public GameObject Part_ItemLoginReward;
		public Text TextTitle;
		public Button BtnQA;
		public UIScroller Scroller;

		public ViewObj(UIViewBase view)
		{
			ItemRoot = view.GetCommon<Transform>("ItemRoot");
			BtnGetReward = view.GetCommon<TextButton>("BtnGetReward");
			TextFestivalEndTime = view.GetCommon<Text>("TextFestivalEndTime");
			Part_ItemLoginReward = view.GetCommon<GameObject>("Part_ItemLoginReward");
			TextTitle = view.GetCommon<Text>("TextTitle");
			BtnQA = view.GetCommon<Button>("BtnQA");
			Scroller = view.GetCommon<UIScroller>("Scroller");
		}

		public void ResetScroll()
		{
			// Stops scroll inertia and moves the content back to y=0 so the list opens at its
			// first item.
			Scroller.ScrollView.StopMovement();
			Vector3 pos = ItemRoot.localPosition;
			ItemRoot.localPosition = new Vector3(pos.x, 0, pos.z);
		}
	}

	public class Part_ItemLoginRewardObj : ItemIndexObj
	{
		public Text TextDay;
		public Text TextReward;
		public GameObject ImgTip;
		public int LootId;

		public override void Init(UIViewBase view)
		{
			// Pooled items arrive already bound, so their child lookups run only on the first
			// Init.
			if (View != null)
			{
				return;
			}

			base.Init(view);
			TextDay = view.GetCommon<Text>("TextDay");
			TextReward = view.GetCommon<Text>("TextReward");
			ImgTip = view.GetCommon<GameObject>("ImgTip");
		}

		public void InitItem(Loot loot, int index, int dailyLoginNum, int totolNum)
		{
			LootId = loot.Idx;

			List<int> tempRewards = new List<int>();
			tempRewards.Add(loot.Idx);
			List<GoodsDrop> drops = Loot.GetGoodsDropList(tempRewards);
			ShowDropInfo(drops);

			// Undoes the display rotation. With 7 rewards and 3 claimed, index 0 gives (0+3)%7+1 =
			// day 4 and index 4 gives day 1. Days 1 to 3 then show the tip because they are at
			// most the claimed count.
			int day = GetRealDay(index, dailyLoginNum, totolNum);
			TextDay.text = string.Format("第{0}天", TUtility.GetRankNumStrLower(day));
			if (day <= dailyLoginNum)
			{
				ImgTip.SetActive(true);
			}
			else 
			{
				ImgTip.SetActive(false);
			}
		}

		private void ShowDropInfo(List<GoodsDrop> mdrops)
		{
			// Puts each drop's string on its own line; an empty drop list leaves the text empty.
			TextReward.text = string.Empty;
			foreach (var t in mdrops)
			{
				if (TextReward.text != string.Empty)
				{
					TextReward.text += string.Format("\n{0}", t.GetString());
				}
				else
				{
					TextReward.text = string.Format("{0}", t.GetString());
				}
			}
		}

		private int GetRealDay(int index, int dailyLoginNum, int totolNum)
		{
			return ((index + dailyLoginNum) % totolNum) + 1;
		}
	}
}

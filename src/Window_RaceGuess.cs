/*
 * Shows a pick-the-winner window for two race stages: a breakout group, or one match of the
 * eight-player bracket. OpenWindow binds the view once, then InitPanel fills one row per candidate
 * from PlayerPrefsBridge.Instance.RaceAccessor. When a breakout group is not cached, it first
 * fetches the group from the server. Clicking a row stores its position in curChooseIndex, and the
 * guess button asks for confirmation before sending the chosen PlayerUid. Each server reply
 * handler clears the loading flag, unregisters itself, closes this window and refreshes the
 * matching race window if it is open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_RaceGuess : WindowBase
{
	/// <summary>
	/// Holds the window's widgets, looked up by name from the view.
	/// </summary>
	public class ViewObj
	{
		public Button BtnMask;

		public Transform RootItem;

		public Button BtnGuess;

		public GameObject Part_ItemRacePointRank;

		public ViewObj(UIViewBase view)
		{
			if (!(BtnMask != null))
			{
				BtnMask = view.GetCommon<Button>("BtnMask");
				RootItem = view.GetCommon<Transform>("RootItem");
				BtnGuess = view.GetCommon<Button>("BtnGuess");
				Part_ItemRacePointRank = view.GetCommon<GameObject>("Part_ItemRacePointRank");
			}
		}
	}

	/// <summary>
	/// One candidate row; PlayerUid is the id sent when this row is the guess.
	/// </summary>
	public class GuessPlayerItem : SmallViewObj
	{
		public Text TextName;

		public Text TextPoint;

		public Button BtnBg;

		public Image Mark;

		public int PlayerUid;

		public override void Init(UIViewBase view)
		{
			// Binds child widgets only on the first Init, so reused rows are not looked up again.
			if (!(View != null))
			{
				base.Init(view);
				TextName = view.GetCommon<Text>("TextName");
				TextPoint = view.GetCommon<Text>("TextPoint");
				BtnBg = view.GetCommon<Button>("BtnBg");
				Mark = view.GetCommon<Image>("Mark");
			}
		}
	}

	private ViewObj mViewObj;

	private List<GuessPlayerItem> GuessItemList;

	/// <summary>
	/// Position in GuessItemList of the selected row; -1 means nothing is selected, and both guess
	/// handlers refuse to send in that case.
	/// </summary>
	private int curChooseIndex = -1;

	/// <summary>
	/// Breakout group key or bracket slot passed to InitPanel; it is read again after the async
	/// group fetch and sent with a breakout guess.
	/// </summary>
	private int curGroupIndex;

	private RaceStage mCurStage;

	/// <summary>
	/// Match number within the current bracket round, combined with the round to build the
	/// eight-race guess key.
	/// </summary>
	private int mEightGuessIndex;

	public void OpenWindow(RaceStage stage, int index)
	{
		// The view lookup happens once per window instance; later openings reuse it.
		if (mViewObj == null)
		{
			mViewObj = new ViewObj(mViewBase);
		}
		OpenWin();
		InitPanel(stage, index);
	}

	public void InitPanel(RaceStage stage, int index)
	{
		mCurStage = stage;
		UIExtend.SetOnClick(mViewObj.BtnMask, delegate
		{
			CloseWindow();
		});
		// Stages other than RaceBreakout and EightRace leave the panel unfilled.
		if (stage == RaceStage.RaceBreakout)
		{
			curGroupIndex = index;
			Dictionary<int, RaceBreakoutGroup> breakoutGroupDic = PlayerPrefsBridge.Instance.RaceAccessor.BreakoutGroupDic;
			// On a cache miss the panel is built in S2C_PullBreakoutSingleGroup after the reply,
			// using the curGroupIndex stored above.
			if (!breakoutGroupDic.ContainsKey(index))
			{
				UIRootMgr.Instance.IsLoading = true;
				GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullBreakoutSingleGroup, S2C_PullBreakoutSingleGroup);
				GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullBreakoutSingleGroup(new List<int>
				{
					index
				}));
			}
			else
			{
				InitBreakOutGuessPanel(index);
			}
		}
		else if (stage == RaceStage.EightRace)
		{
			curGroupIndex = index;
			InitEightGuessPanel(index);
		}
	}

	private void S2C_PullBreakoutSingleGroup(BinaryReader ios)
	{
		UIRootMgr.Instance.IsLoading = false;
		// The reply must be parsed first, because InitBreakOutGuessPanel reads
		// BreakoutGroupDic[curGroupIndex] and would throw if the group were still absent.
		MessageBridge.Instance.S2C_PullBreakoutSingleGroup(ios);
		// Unregistering stops later packets with this code from rebuilding this panel.
		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullBreakoutSingleGroup, null);
		InitBreakOutGuessPanel(curGroupIndex);
	}

	private void InitBreakOutGuessPanel(int groupIndex)
	{
		// Rebuilding clears any earlier pick, and the loop below resets every row to white with
		// its mark hidden.
		curChooseIndex = -1;
		UIExtend.SetOnAduioClick(mViewObj.BtnGuess, Btn_GuessWinner);
		List<BreakoutPlayer> playerList = PlayerPrefsBridge.Instance.RaceAccessor.BreakoutGroupDic[groupIndex].PlayerList;
		if (GuessItemList == null)
		{
			GuessItemList = new List<GuessPlayerItem>();
		}
		// The loop indexes playerList by row position, so it relies on this returning no more rows
		// than playerList.Count.
		GuessItemList = TAppUtility.Instance.AddViewInstantiate(GuessItemList, mViewObj.Part_ItemRacePointRank, mViewObj.RootItem, playerList.Count, true);
		int i = 0;
		for (int count = GuessItemList.Count; i < count; i++)
		{
			GuessItemList[i].TextName.text = playerList[i].Name;
			GuessItemList[i].TextPoint.text = Sect.GetSectName(playerList[i].Sect);
			GuessItemList[i].PlayerUid = playerList[i].PlayerUid;
			GuessItemList[i].BtnBg.enabled = true;
			GuessItemList[i].BtnBg.image.color = Color.white;
			GuessItemList[i].Mark.gameObject.SetActive(false);
			// i is declared outside the for statement and shared by all the lambdas, so each row's
			// handler captures its own copy; without it, every click would select the final value
			// of i.
			int tempIdx2 = i;
			UIExtend.SetOnClick(GuessItemList[i].BtnBg, delegate
			{
				ChoosePlayer(tempIdx2);
			});
		}
	}

	private void InitEightGuessPanel(int index)
	{
		curChooseIndex = -1;
		RaceAccessor raceAccessor = PlayerPrefsBridge.Instance.RaceAccessor;
		EightRaceState state = EightRaceState.None;
		_ = raceAccessor.EightRaceDay;
		_ = raceAccessor.EightTodayBattleRound;
		List<EightPlayer> eightPlayerList = raceAccessor.EightPlayerList;
		List<EightPlayer> list = new List<EightPlayer>();
		// Slots 0 to 3 are first-round matches between two adjacent players: slot 2 takes
		// eightPlayerList[4] and [5].
		if (index <= 3)
		{
			for (int i = index * 2; i < index * 2 + 2; i++)
			{
				list.Add(eightPlayerList[i]);
			}
			state = EightRaceState.Eight;
			mEightGuessIndex = index;
		}
		else if (index <= 5)
		{
			// Slots 4 and 5 are semifinals over one half of the bracket. 4 / 5 * 4 is 0 and 5 / 5
			// * 4 is 4, so slot 4 scans players 0 to 3 and slot 5 scans players 4 to 7, keeping
			// those with Point of at least 1; mEightGuessIndex becomes 0 or 1.
			for (int j = index / 5 * 4; j < index / 5 * 4 + 4; j++)
			{
				if (eightPlayerList[j].Point >= 1)
				{
					list.Add(eightPlayerList[j]);
				}
			}
			state = EightRaceState.Four;
			mEightGuessIndex = index - 4;
		}
		else
		{
			// Any slot above 5 is the final, which offers every player with Point of at least 2.
			for (int k = 0; k < 8; k++)
			{
				if (eightPlayerList[k].Point >= 2)
				{
					list.Add(eightPlayerList[k]);
				}
			}
			state = EightRaceState.Final;
			mEightGuessIndex = 0;
		}
		// The lambda captures this call's state, so rebuilding for another round rebinds the
		// button.
		UIExtend.SetOnAduioClick(mViewObj.BtnGuess, delegate
		{
			Btn_GuessWinner(state);
		});
		if (GuessItemList == null)
		{
			GuessItemList = new List<GuessPlayerItem>();
		}
		GuessItemList = TAppUtility.Instance.AddViewInstantiate(GuessItemList, mViewObj.Part_ItemRacePointRank, mViewObj.RootItem, list.Count, true);
		int l = 0;
		for (int count = GuessItemList.Count; l < count; l++)
		{
			GuessItemList[l].TextName.text = list[l].Name;
			GuessItemList[l].TextPoint.text = Sect.GetSectName(list[l].Sect);
			GuessItemList[l].PlayerUid = list[l].PlayerUid;
			GuessItemList[l].BtnBg.enabled = true;
			GuessItemList[l].BtnBg.image.color = Color.white;
			GuessItemList[l].Mark.gameObject.SetActive(false);
			int tempIdx2 = l;
			UIExtend.SetOnClick(GuessItemList[l].BtnBg, delegate
			{
				ChoosePlayer(tempIdx2);
			});
		}
	}

	private void ChoosePlayer(int index)
	{
		int i = 0;
		for (int count = GuessItemList.Count; i < count; i++)
		{
			if (i != index)
			{
				GuessItemList[i].BtnBg.enabled = true;
				GuessItemList[i].BtnBg.image.color = Color.white;
				GuessItemList[i].Mark.gameObject.SetActive(false);
				continue;
			}
			// The picked row's button is disabled so it cannot be clicked again, and its mark is
			// shown in green; every other row is reset.
			GuessItemList[i].BtnBg.enabled = false;
			GuessItemList[i].Mark.color = new Color(0.4862745f, 0.9490196f, 0.6431373f);
			GuessItemList[i].Mark.gameObject.SetActive(true);
		}
		curChooseIndex = index;
	}

	public void Btn_GuessWinner()
	{
		if (curChooseIndex == -1)
		{
			UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("你还未选择预测的目标", Color.black);
			return;
		}
		// The request runs only when the confirmation is accepted, and it reads curChooseIndex at
		// that moment.
		Action sureCallBack = delegate
		{
			int playerUid = GuessItemList[curChooseIndex].PlayerUid;
			UIRootMgr.Instance.IsLoading = true;
			GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GuessBreakoutWinner, S2C_GuessBreakoutWinner);
			GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GuessBreakoutWinner(playerUid, curGroupIndex));
		};
		UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel($"是否花费{GameConstUtils.num_breakout_guess_cost}仙玉预测该玩家为本组头名(预测成功可获得{GameConstUtils.num_breakout_guess_reward}仙玉)", sureCallBack);
	}

	public void Btn_GuessWinner(EightRaceState stage)
	{
		if (curChooseIndex == -1)
		{
			UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("你还未选择预测的目标", Color.black);
			return;
		}
		// Same confirm-then-send flow as the breakout overload, but the server gets a key from
		// RaceAccessor.GetRusultKey for the round and match instead of a group index.
		Action sureCallBack = delegate
		{
			int playerUid = GuessItemList[curChooseIndex].PlayerUid;
			UIRootMgr.Instance.IsLoading = true;
			int rusultKey = RaceAccessor.GetRusultKey(stage, mEightGuessIndex);
			TDebug.LogFormat("Btn_GuessWinner==={0}", rusultKey);
			GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GuessEightRaceWinner, S2C_GuessEightRaceWinner);
			GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GuessEightRaceWinner(rusultKey, playerUid));
		};
		UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel($"是否花费{GameConstUtils.num_eight_guess_cost}仙玉预测该玩家胜出(预测成功可获得{GameConstUtils.num_eight_guess_reward}仙玉)", sureCallBack);
	}

	private void S2C_GuessBreakoutWinner(BinaryReader ios)
	{
		UIRootMgr.Instance.IsLoading = false;
		NetPacket.S2C_GuessBreakoutWinner s2C_GuessBreakoutWinner = MessageBridge.Instance.S2C_GuessBreakoutWinner(ios);
		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GuessBreakoutWinner, null);
		// The window closes before the caller's panel refreshes, so the refreshed guess panel is
		// what stays visible.
		CloseWindow();
		Window_RaceBreakout openWindow = UIRootMgr.Instance.GetOpenWindow<Window_RaceBreakout>(WinName.Window_RaceBreakout);
		if (openWindow != null)
		{
			openWindow.FreshGuessPanel();
		}
	}

	private void S2C_GuessEightRaceWinner(BinaryReader ios)
	{
		UIRootMgr.Instance.IsLoading = false;
		NetPacket.S2C_GuessEightRaceWinner s2C_GuessEightRaceWinner = MessageBridge.Instance.S2C_GuessEightRaceWinner(ios);
		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GuessEightRaceWinner, null);
		CloseWindow();
		Window_RaceEight openWindow = UIRootMgr.Instance.GetOpenWindow<Window_RaceEight>(WinName.Window_RaceEight);
		if (openWindow != null)
		{
			openWindow.InitGuessPanel();
		}
	}
}

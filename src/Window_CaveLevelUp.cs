/*
 * Shows what upgrading the player's cave to the next level would add, and sends the upgrade
 * request after the player confirms paying in gold or diamonds. OpenWindow builds the view
 * wrapper, opens the window and calls Init. Init checks the level limit, fills the texts through
 * FreshLvUp, wires the buttons and registers the response handler. A cost button checks the
 * balance and asks for confirmation, and the confirmed callback turns on loading and sends the
 * request. S2C_UpGradeCave clears loading, opens the cave info tab, posts a system message and
 * closes this window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class Window_CaveLevelUp : WindowBase {

	#region Fields
	private ViewObj mViewObj;
	#endregion end Fields

    #region Constructors

    public Window_CaveLevelUp()
        : base()
    {
    }

    #endregion end Constructors

    #region Methods

    public void OpenWindow()
    {
        // The wrapper is built only on the first open and reused after that, so the element
        // lookups run once per window instance.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        // Init runs after the wrapper exists because every step in it reads mViewObj.
        Init();
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    private void Init()
    {
		GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
		// A stored cave level of 0 or below reads the level-1 row. FreshLvUp and BtnEvt_UpCave use
		// the same clamp, so all three look up the same row.
		int caveLevel = Mathf.Max(1, player.CaveLevel);
		Cave caveData = Cave.CaveFetcher.GetCaveByCopy(caveLevel);
		// When ShowStatus returns true, Init stops here, so no texts, button handlers or response
		// handler are set.
		if (player.Level < caveData.Limit)
		{
			if (UIRootMgr.Instance.MessageBox.ShowStatus(string.Format("人物等级不足{0}级", caveData.Limit)))
				return;
		}
		FreshLvUp();

        // The button with index 0 pays in gold and the button with index 1 pays in diamonds. The
        // same flag travels on into the confirmation and the request.
        UIExtend.SetOnAduioClick(mViewObj.BtnUpCave0, () => { this.BtnEvt_UpCave(false); });
        UIExtend.SetOnAduioClick(mViewObj.BtnUpCave1, () => { this.BtnEvt_UpCave(true); });
        UIExtend.SetOnAduioClick(mViewObj.BtnUpCancel, () => { CloseWindow(); });

        // The upgrade response is routed to S2C_UpGradeCave.
        RegisterNetCodeHandler(NetCode_S.CaveLevelUp, S2C_UpGradeCave);
    }

    private void FreshLvUp()
    {
		GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
		int caveLevel = Mathf.Max(1, player.CaveLevel);
		Cave caveData = Cave.CaveFetcher.GetCaveByCopy(caveLevel);

		mViewObj.TextNumCostUpCave0.text = TUtility.GetLargerNumStr(caveData.CostGold);
		mViewObj.TextNumCostUpCave1.text = caveData.CostDiamond.ToString();
		// Each gain is the next level's value minus the current one. For example, a BaseExp of 100
		// now and 150 next shows +50.
		Cave nextCave = Cave.CaveFetcher.GetCaveByCopy(caveLevel + 1);
		mViewObj.TextProfitBaseExp.text = string.Format("打坐基础经验<color=#{0}>+{1}</color>", LobbyDialogue.GetDescStr("color_quality_green"), (nextCave.BaseExp - caveData.BaseExp));
		mViewObj.TextProfitBasePoten.text = string.Format("打坐基础潜能<color=#{0}>+{1}</color>", LobbyDialogue.GetDescStr("color_quality_green"), (nextCave.BasePotential - caveData.BasePotential));
		// Both levels' percent fields go through ToFloat_100 before subtracting, and the
		// difference is shown with a % sign.
		mViewObj.TextProfitExp.text = string.Format("打坐经验加成<color=#{0}>+{1}%</color>", LobbyDialogue.GetDescStr("color_quality_green"), nextCave.PercentExp.ToFloat_100() - caveData.PercentExp.ToFloat_100());
		mViewObj.TextProfitPoten.text = string.Format("打坐潜能加成<color=#{0}>+{1}%</color>", LobbyDialogue.GetDescStr("color_quality_green"), nextCave.PercentPotential.ToFloat_100() - caveData.PercentPotential.ToFloat_100());
		mViewObj.TextProfitSucessPro.text = string.Format("突破成功率<color=#{0}>+{1}%</color>", LobbyDialogue.GetDescStr("color_quality_green"), nextCave.RetreatProp.ToFloat_100() - caveData.RetreatProp.ToFloat_100());
    }

    public void BtnEvt_UpCave(bool useDiamond)
    {
		GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
		int caveLevel = Mathf.Max(1, player.CaveLevel);
		Cave caveData = Cave.CaveFetcher.GetCaveByCopy(caveLevel);
		// Only the chosen currency is checked. If ShowStatus returns true, no confirmation is
		// shown.
		if (useDiamond && player.Diamond < caveData.CostDiamond)
			if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU))
				return;
		if (!useDiamond && player.Gold < caveData.CostGold)
			if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU))
				return;

		string str = useDiamond ? string.Format("是否花费{0}仙玉升级洞府?", caveData.CostDiamond) : string.Format("是否花费{0}灵石升级洞府?", caveData.CostGold);
		// The request goes out only from the confirm callback, and cancelling does nothing
		// further.
		UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(str, () => { CallBack_UpCave(useDiamond); });
	}
    private void CallBack_UpCave(bool useDiamond)
    {
		// Loading stays on until S2C_UpGradeCave clears it.
		UIRootMgr.Instance.IsLoading = true;
		GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_CaveLevelUp(useDiamond));
	}

    public void S2C_UpGradeCave(BinaryReader ios)
    {
		UIRootMgr.Instance.IsLoading = false;
		// The response's Level is looked up below to get the cave name for the message.
		var response = MessageBridge.Instance.S2C_CaveLevelUp(ios);
		// Opening the cave window with CloseAll closes the other UI before the info tab is shown.
		UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose, CloseUIEvent.CloseAll).OpenWindow(WindowBig_CaveChoose.ChildTab.CaveInfo);
		Cave caveData = Cave.CaveFetcher.GetCaveByCopy(response.Level);
		MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("你的洞府升级成为{0}", caveData.Name), LobbyUIMsgType.System, false);
		base.CloseWindow();
	}
	#endregion end methods

	#region Nested Types
	public class ViewObj
	{

		public Text TextProfitSucessPro;
		public Text TextLvUpEffect;

		public Button BtnUpCave0;

		public Button BtnUpCave1;

		public Button BtnUpCancel;

		public Text TextNumCostUpCave0;

		public Text TextNumCostUpCave1;

		public Text TextProfitBaseExp;

		public Text TextProfitBasePoten;

		public Text TextProfitExp;

		public Text TextProfitPoten;

		public ViewObj(UIViewBase view)
		{
			TextProfitSucessPro	=	view.GetCommon<Text>("TextProfitSucessPro");
			TextLvUpEffect			=	view.GetCommon<Text>("TextLvUpEffect");
			BtnUpCave0				=	view.GetCommon<Button>("BtnUpCave0");
			BtnUpCave1				=	view.GetCommon<Button>("BtnUpCave1");
			BtnUpCancel				=	view.GetCommon<Button>("BtnUpCancel");
			TextNumCostUpCave0		=	view.GetCommon<Text>("TextNumCostUpCave0");
			TextNumCostUpCave1		=	view.GetCommon<Text>("TextNumCostUpCave1");
			TextProfitBaseExp		=	view.GetCommon<Text>("TextProfitBaseExp");
			TextProfitBasePoten	=	view.GetCommon<Text>("TextProfitBasePoten");
			TextProfitExp			=	view.GetCommon<Text>("TextProfitExp");
			TextProfitPoten			=	view.GetCommon<Text>("TextProfitPoten");
		}
	}
	#endregion
}

/*
 * Shows the first-purchase reward list and sets the single action button from FirstChargeState.
 * State 0 sends the player to the store's charge tab, state 1 claims the reward, and any other
 * value disables the button. The claim registers the response handler on GameClient just before
 * sending. The response sets that handler to null, shows the drops and closes the window.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class Window_ChargeReward : WindowBase
{
	#region Fields
	private ViewObj mViewObj;
    #endregion end Fields

    #region Constructors
    public Window_ChargeReward()
        : base()
    {
    }

    #endregion end Constructors

    #region Methods

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        
        OpenWin();
        Init();
    }

	

    private void Init()
    {

		// Clicking the mask closes the window.
		UIExtend.SetOnClick(mViewObj.BtnMask, () => { CloseWindow(); });

		mViewObj.TextDesc.text = LobbyDialogue.GetDescStr("desc_first_charge_reward");
		mViewObj.TextReward.text = GetRewardStr(GameConstUtils.id_first_charge_reward);

		int state = PlayerPrefsBridge.Instance.PlayerData.FirstChargeState;
		// FirstChargeState 0 means the purchase has not been made, 1 means the reward can be
		// claimed, and any other value falls to the disabled branch.
		if (state == 0)
		{
			mViewObj.BtnEnter.enabled = true;
			mViewObj.BtnEnter.TextBtn.text = "前往充值";
			mViewObj.BtnEnter.TextBtn.color = TUtility.Color_Tab_Select;
			// The store opens with CloseAll, and a lobby tip is appended after it.
			UIExtend.SetOnAduioClick(mViewObj.BtnEnter, () => { UIRootMgr.Instance.OpenWindow<WindowBig_Store>(WinName.WindowBig_Store, CloseUIEvent.CloseAll).OpenWindow(WindowBig_Store.ChildTab.Charge, true); MainUIMgrContainer.LobbyUI.AppendLobbyTips("首充后可领取奖励"); });
		}else if (state == 1)
		{
			mViewObj.BtnEnter.enabled = true;
			mViewObj.BtnEnter.TextBtn.text = "领取奖励";
			mViewObj.BtnEnter.TextBtn.color = TUtility.Color_Tab_Select;
			UIExtend.SetOnAduioClick(mViewObj.BtnEnter, BtnEvt_GetChargeReward);
		}
		else
		{
			// Here the button is disabled and no click handler is attached.
			mViewObj.BtnEnter.enabled = false;
			mViewObj.BtnEnter.TextBtn.text = "已领取";
			mViewObj.BtnEnter.TextBtn.color = TUtility.Color_Btn_Disable;
		}
	}

	

	/// <summary>
	/// Joins the loot entries with newlines and adds none after the last one. Three entries give
	/// "a\nb\nc", and an empty list gives an empty string.
	/// </summary>
	private string GetRewardStr(int lootId)
	{
		var eqList = Loot.GetGoodsListString(new int[] { lootId });
		StringBuilder sb = new StringBuilder(256);
		for (int i = 0; i < eqList.Count; i++)
		{
			if (i == eqList.Count - 1)
				sb.Append(string.Format("{0}", eqList[i]));
			else
				sb.Append(string.Format("{0}\n", eqList[i]));
		}
		return sb.ToString();
	}

    private void BtnEvt_GetChargeReward()
    {
		UIRootMgr.Instance.IsLoading = true;
		// The handler is registered on GameClient only when the claim is sent, not in Init.
		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetFirstChargeReward, S2C_GetFirstChargeReward);
		GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetFirstChargeReward());
	}

	private void S2C_GetFirstChargeReward(BinaryReader ios)
	{
		UIRootMgr.Instance.IsLoading = false;
		// Sets the handler for this code to null, so the next claim registers it again.
		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetFirstChargeReward, null);
		var drops = MessageBridge.Instance.S2C_GetFirstChargeReward(ios);
		LobbySceneMainUIMgr.Instance.ShowSystemMsg("你领取了首充礼包", LobbyUIMsgType.System, false);
		LobbySceneMainUIMgr.Instance.ShowDropInfo(drops.Drops, string.Empty);
		CloseWindow();
	}

    #endregion end methods



    #region Nested Types

    /// <summary>
    /// A view object.
    /// </summary>
    public class ViewObj
    {
		public Button BtnMask;
		public RectTransform Bg;
		public Text TextDesc;
		public TextButton BtnEnter;
		public Text TextReward;

		public ViewObj(UIViewBase view)
		{
			// On a new instance every field is null, so this check passes and the lookups below
			// always run.
			if (BtnMask != null)
				return;
			BtnMask = view.GetCommon<Button>("BtnMask");
			Bg = view.GetCommon<RectTransform>("Bg");
			TextDesc = view.GetCommon<Text>("TextDesc");
			BtnEnter = view.GetCommon<TextButton>("BtnEnter");
			TextReward = view.GetCommon<Text>("TextReward");
		}
	}

    #endregion end Nested Types
}

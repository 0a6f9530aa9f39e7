/*
 * Shows the player's unsettled and settled diamond totals and the distribution rule, and lets the
 * player claim the distributed diamonds once. Init reads CompensateAccessor and enables the claim
 * button only when the level gap to the champion is small enough and nothing has been claimed yet.
 * A claim is checked locally against the time window and availability. Then a request is sent, and
 * the reply handler unregisters itself, announces the amount and reruns Init to redraw the totals
 * and button from the accessor.
 */
using UnityEngine;
using UnityEngine.UI;
using NetPacket;

public class Window_GetDistributeDiamond : WindowBase
{
    private ViewObj mViewObj;

    public void OpenWindow() 
    {
		if( mViewObj == null )
			mViewObj = new ViewObj(mViewBase);

		OpenWin ();
        Init();
    }

    void Init()
    {
        CompensateAccessor mData = PlayerPrefsBridge.Instance.CompensateAccessor;
        mViewObj.TextTotalDiamond0.text = string.Format("未结算仙玉：{0}仙玉",TUtility.GetLargerNumStr(mData.AccumulateDiamond));
        mViewObj.TextTotalDiamond1.text = string.Format("已结算仙玉：{0}仙玉",TUtility.GetLargerNumStr((int)mData.DistributeDiamond));
        mViewObj.TextRule.text = LobbyDialogue.GetDescStr("desc_distribute_rule");

        NetRankBotting.OtherRoleInfo player = mData.ChampionPlayer;
        // This is the champion's level minus the player's level. For example, a champion at 50 and
        // a player at 45 give 5. If arry_level_distribute[1] were 10, the button would be enabled
        // unless a claim was already made.
        int deltaLevel = player.Level - (int)PlayerPrefsBridge.Instance.PlayerData.Level;

        if( deltaLevel <= GameConstUtils.arry_level_distribute[1] 
            &&  !mData.IsGetDistributeDiamond)
        {
			mViewObj.BtnGetReward.enabled = true;

            mViewObj.BtnGetReward.TextBtn.text = "分宝";
            mViewObj.BtnGetReward.TextBtn.color = Color.white;

            mViewObj.BtnGetReward.SetOnAduioClick(()=>{ BtnEvt_GetDiamond(); });
        }
        else
        {			
			// In the disabled case, the label reads "已领取" only after a claim. A level gap that is
			// too large keeps the "分宝" label but greys it out.
			if (mData.IsGetDistributeDiamond)
				mViewObj.BtnGetReward.TextBtn.text = "已领取";
			else
				mViewObj.BtnGetReward.TextBtn.text = "分宝";

			mViewObj.BtnGetReward.enabled = false;
            mViewObj.BtnGetReward.TextBtn.color = TUtility.Color_Btn_Disable;
        }
    }

    #region 按钮回调
    private void BtnEvt_GetDiamond()
    {
        CompensateAccessor mData = PlayerPrefsBridge.Instance.CompensateAccessor;

        // Both bounds are millisecond timestamps and are inclusive, so a claim exactly at the
        // start or end time passes this check.
        if( AppTimer.CurTimeStampMsSecond < mData.StartGetRewardTime ||
           AppTimer.CurTimeStampMsSecond > mData.EndGetRewardTime )
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("领取时间未到或已结束", Color.black);
            return;
        }

        if( !mData.CanGetDiamond )
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("暂无仙玉可领", Color.black);
            return;
        }

        // The loading flag is cleared in S2C_GetDistributeDiamond, and the handler is registered
        // before the request is sent.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetDistributeDiamond, S2C_GetDistributeDiamond);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetDistributeDiamond());
    }

    void S2C_GetDistributeDiamond(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;

        var _packet = MessageBridge.Instance.S2C_GetDistributeDiamond(ios);
        // Unregistering right after parsing means this handler answers only the request that
        // registered it.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetDistributeDiamond, null);
        
        string diamondStr = string.Format("获得 仙玉×{0}", _packet.Diamond);
        
        LobbySceneMainUIMgr.Instance.ShowSystemMsg(diamondStr);
        LobbySceneMainUIMgr.Instance.AppendLobbyTips(diamondStr);
        
        // Rerunning Init redraws the totals and the button state from the accessor's current
        // values.
        this.Init();
    }

    #endregion

    public class ViewObj
    {
        public Text TextTotalDiamond0;
		public Text TextTotalDiamond1;
        public Text TextRule;
		public TextButton BtnGetReward;

        public ViewObj(UIViewBase view)
        {
            TextTotalDiamond0 = view.GetCommon<Text>("TextTotalDiamond0");
			TextTotalDiamond1 = view.GetCommon<Text>("TextTotalDiamond1");
            TextRule = view.GetCommon<Text>("TextRule");
            BtnGetReward = view.GetCommon<TextButton>("BtnGetReward");
        }
    }
}

/*
 * Lists the players holding one Special seat and lets the player challenge one of them. Init reads
 * that seat's players from GodhoodAccessor, rewinds the scroller and fills rows through pooled row
 * objects. A challenge passes two confirmations (use the preset spells, then pay the diamond
 * cost). It then registers the reply handler, sends the seat and the row index, and sets a
 * battle-end callback. The reply closes the window and stores any PvP data, which the battle-end
 * callback then uses to choose between a battle animation and a plain result message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class Window_GodhoodChallenge : WindowBase
{
	private ViewObj mViewObj;
    private List<GodhoodPlayer> playerList = new List<GodhoodPlayer>();
    private Dictionary<int, GodChallengeObj> mItemDic = new Dictionary<int, GodChallengeObj>();
    /// <summary>
    /// The seat being challenged, sent with every challenge request from this window.
    /// </summary>
    private int mCurGod;
    /// <summary>
    /// mHasPvP, mWinLayer and mAniPlayer are written by S2C_ChallengeGodhood and read later by the
    /// battle-end callback set in CallBack_Challenge.
    /// </summary>
    private bool mHasPvP = false;
    private int mWinLayer;
    private BattleAnimationPlayer mAniPlayer;

    public void OpenWindow(int godIdx)
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);

        OpenWin();

        Init(godIdx);
    }

    private void Init(int godIdx)
    {
        mViewObj.BtnBack.SetOnAduioClick(()=> CloseWindow());

        mCurGod = godIdx;
        playerList = PlayerPrefsBridge.Instance.GodhoodAccessor.GetGodChallengePlayers(godIdx);
        // The scroll position is rewound before the rows are rebuilt, so reopening for another
        // seat starts at the top.
        mViewObj.Scroller.ResetPostion();
        
        Reset();
		mViewObj.Scroller.Init((n) => FreshScrollItem(n), playerList != null ? playerList.Count : 0);
    }

    #region 继承IScrollCallBack接口
    public void Reset()
    {
        mItemDic.Clear();
    }
	public void FreshScrollItem(int index)
    {
		// An index outside the player list is logged and skipped.
		if(index>=playerList.Count || playerList[index]==null)
        {
			TDebug.LogError(string.Format("Item不存在；index:{0}",index));
            return;
        }
		
		ItemIndexObj item;
		// A recycled row is reused when the scroller has one queued, or a new one is instantiated
		// from the template under RootItem.
		if(mViewObj.Scroller._unUsedQueue.Count>0)
        {
			item = (GodChallengeObj)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
			item = new GodChallengeObj();
			item.Init( mViewObj.Scroller.GetNewObj(mViewObj.RootItem, mViewObj.Part_ItemGodChallenge) );
        }

		item.Scroller = mViewObj.Scroller;
		item.Index = index;
		mViewObj.Scroller._itemList.Add(item);

		GodChallengeObj view = item as GodChallengeObj;
		view.InitItem(playerList[index]);

        // The row index is copied so each button's closure keeps its own value. It is sent to the
        // server as the chosen opponent position.
        int pos = index;
        view.BtnBattle.SetOnAduioClick(() =>
            {
                BtnEvt_Challenge(pos);
            });

		//--添加新Item到引用容器        
		if(!mItemDic.ContainsKey(index))
			mItemDic.Add(index ,(GodChallengeObj)item);
		else
			mItemDic[index] = (GodChallengeObj)item;
    }

    #endregion

    #region 神位挑战
    void S2C_ChallengeGodhood(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;

        var _packet = MessageBridge.Instance.S2C_ChallengeGodhood(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChallengeGodhood, null);

        // The window closes as soon as the reply arrives. The PvP fields are stored afterwards,
        // because the battle-end callback still reads them from this instance.
        CloseWindow();

        mHasPvP = _packet.HasPVPInfo;
        if(mHasPvP)
        {
            mWinLayer = _packet.WinLayer;
            mAniPlayer = _packet.Player;
        }
    }

    void BtnEvt_Challenge(int pos)
    {
        // The first dialog asks about using the preset spells. Confirming opens a second dialog
        // about the diamond cost, and only confirming that sends the challenge. "重新配置" goes to the
        // spell prepare window instead.
        System.Action challenge = () =>
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(string.Format("是否花费{0}仙玉挑战神位?",GameConstUtils.num_diamond_challenge_god), 
                    () =>
                    {
                        CallBack_Challenge(pos);
                    });
            };

        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("是否以预设配置挑战神位？", "重新配置", challenge, CallBack_TurnToPrepare);
    }

    private void CallBack_TurnToPrepare()
    {
        base.CloseWindow();
        UIRootMgr.Instance.OpenWindow<Window_GodhoodSpell>(WinName.Window_GodhoodSpell, CloseUIEvent.None).OpenWindow();
    }

    void CallBack_Challenge(int pos)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChallengeGodhood, this.S2C_ChallengeGodhood);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChallengeGodhood(mCurGod, pos));

        BattleMgr.Instance.SetPveEndCallback((result) =>
            {
                // With PvP data, the battle animation window plays our side against the stored
                // opponent from mWinLayer, and its isWin result picks the message. Without PvP
                // data, a result above 0 counts as a win.
                if(mHasPvP)
                {
                    BattleAnimationPlayer aniSelfPlayer = PlayerPrefsBridge.Instance.getSelfBattleAniPlayer();
                    UIRootMgr.Instance.OpenWindow<Window_BattleAnimation>(WinName.Window_BattleAnimation,CloseUIEvent.None).OpenWindow(mWinLayer, aniSelfPlayer, mAniPlayer, (isWin) =>
                        {
                            if(isWin)
						        MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("挑战成功，获得神位：{0}", God.GetGodhoodName(PlayerPrefsBridge.Instance.PlayerData.Godhood)), LobbyUIMsgType.Loot);
					        else
						        MainUIMgrContainer.LobbyUI.ShowSystemMsg("挑战失败", LobbyUIMsgType.System);
                        });
                }
                else
                {
                    if(result <= 0)
                        MainUIMgrContainer.LobbyUI.ShowSystemMsg("挑战失败", LobbyUIMsgType.System);
                    else
                        MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("挑战成功，获得神位：{0}", God.GetGodhoodName(PlayerPrefsBridge.Instance.PlayerData.Godhood)), LobbyUIMsgType.Loot);
                }
            });
    }
    #endregion

    #region 子类
    public class ViewObj
    {
        public GameObject Part_ItemGodChallenge;
        public Button BtnBack;
        public UIScroller Scroller;
        public Transform RootItem;

        public ViewObj(UIViewBase view)
        {
            Part_ItemGodChallenge = view.GetCommon<GameObject>("Part_ItemGodChallenge");
            BtnBack = view.GetCommon<Button>("BtnBack");
            Scroller = view.GetCommon<UIScroller>("Scroller");
            RootItem = view.GetCommon<Transform>("RootItem");
        }
    }

    public class GodChallengeObj : ItemIndexObj
    {
        public Text TextName;
        public Text TextLevel;
        public Button BtnBattle;

        public override void Init(UIViewBase view)
        {
            // Recycled rows already have View set, so their component lookups run only once.
            if (View != null) return;

            base.Init(view);

            TextName = view.GetCommon<Text>("TextName");
            TextLevel = view.GetCommon<Text>("TextLevel");
            BtnBattle = view.GetCommon<Button>("BtnBattle");
        }

        public void InitItem(GodhoodPlayer player)
        {
            TextName.text = player.name;
            TextLevel.text = player.levelName;
        }
    }
    #endregion
}

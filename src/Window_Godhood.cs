/*
 * Godhood (god seat) screen: it shows the player's current seat with its attribute bonuses, the
 * remaining daily challenges, and a scrolling list of seats that can be challenged. OpenWindow
 * registers FreshGodhood and FreshChallengeNum as snapshot handlers so data updates redraw the
 * screen, and CloseWindow removes them. FreshGodhood rebuilds mGodPosInfoList and reinitialises
 * the scroller, which calls FreshScrollItem for each row it needs and reuses pooled row objects.
 * Challenging a Special seat first fetches that seat's occupants and opens Window_GodhoodChallenge
 * when the reply arrives. A Normal seat is confirmed and challenged directly, and a battle-end
 * callback posts the outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class Window_Godhood : WindowBase
{
	private ViewObj mViewObj;
    /// <summary>
    /// Maps a scroller row index to the row object last bound to it. Reset clears it before every
    /// scroller Init.
    /// </summary>
    private Dictionary<int,GodItemObj> mGodItemDic = new Dictionary<int, GodItemObj>();
    /// <summary>
    /// Holds the seat index between sending the player-list request and its reply, which passes it
    /// on to Window_GodhoodChallenge.
    /// </summary>
    private int tempGodIdx;
    /// <summary>
    /// Backs the scroller rows, with one entry per listed seat, in the order GetGodPosInfoList
    /// returns them.
    /// </summary>
    private List<GodPosInfo> mGodPosInfoList = new List<GodPosInfo>();

    public void OpenWindow()
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);

        OpenWin();

        PlayerPrefsBridge.Instance.GodhoodAccessor.IsGodChallenge = false;

        // These registrations happen on every open and must stay paired with the removals in
        // CloseWindow; otherwise repeated opens would add handlers again.
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapshotGodhood, FreshGodhood);
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapshotGodChallengeNum, FreshChallengeNum);

        Init();
    }

    private void Init()
    {
        mViewObj.BtnTab.TextBtn.text = "神位挑战";
        mViewObj.BtnTab.TextBtn.color = TUtility.Color_Tab_Select;
       
        mViewObj.BtnExit.SetOnAduioClick(() =>
            {
                CloseWin();
            });

        mViewObj.BtnPrepare.SetOnAduioClick(BtnEvt_OpenSpellPrepare);

        mViewObj.BtnQA.SetOnAduioClick(()=> {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_godhood_rule");
        });

        mViewObj.BtnGodList.SetOnAduioClick(() =>
            {
                UIRootMgr.Instance.OpenWindow<Window_GodhoodList>(WinName.Window_GodhoodList, CloseUIEvent.None).OpenWindow();
            });

        FreshGodhood();
        FreshChallengeNum();
    }

    private void FreshGodhood()
    {
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;

        // A Godhood of 0 means the player holds no seat. If a non-zero seat cannot be found, an
        // error is shown and the method returns early, leaving the previous list and rows on
        // screen.
        if(player.Godhood != 0)
        {
            God curGod = God.GodFetcher.GetGodByCopy(player.Godhood);

            if(curGod == null)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("当前神位信息错误，请稍后重试", Color.black);
                return;
            }

            mGodPosInfoList = GetGodPosInfoList(curGod);
            FreshMyGodhood(curGod);
        }
        else
        {
            mGodPosInfoList = GetGodPosInfoList(null);
            FreshMyGodhood(null);
        }

        // Reset runs before the scroller Init so that index-to-row entries from the previous list
        // are dropped. A null list gives the scroller 0 rows.
        Reset();
        mViewObj.Scroller.Init((n) => FreshScrollItem(n), mGodPosInfoList != null ? mGodPosInfoList.Count : 0);
    }

    private void FreshChallengeNum()
    {
        // Remaining count is the maximum minus the number used today. For example, a maximum of 5
        // with 2 used shows 3.
        mViewObj.TextChallengeNum.text = string.Format("剩余挑战次数：{0}",GameConstUtils.max_challenge_god_num - PlayerPrefsBridge.Instance.GodhoodAccessor.GodChallengeNum);
    }

    private void FreshMyGodhood(God god)
    {
        mViewObj.TextMyGodhood.text = string.Format("当前神位：{0}", god == null ? "无" : god.Name);
        if(god == null)
        {
            mViewObj.TextCon.text = "体魄：+0";
            mViewObj.TextStr.text = "力量：+0";
            mViewObj.TextVit.text = "魂力：+0";
            mViewObj.TextMana.text = "法力：+0";
            mViewObj.TextLuk.text = "机缘：+0";
            mViewObj.TextMind.text = "神识：+0";
        }
        else
        {
            // Bonuses are written by position into ListPromText (Str, Mana, Con, Vit, Mind, Luk
            // order). Each label text carries its own attribute name, so the field a bonus lands
            // in does not depend on its type. Bonuses beyond the six labels are dropped, and the
            // loop below blanks any labels left unused.
            for(int i = 0; i < god.PromType.Length; i++)
            {
                if(i < mViewObj.ListPromText.Count)
                    mViewObj.ListPromText[i].text = string.Format("{0}：+{1}", TUtility.TryGetAttrTypeStr(god.PromType[i]), TUtility.TryGetValOfAttr(god.PromType[i], god.PromValue[i]));
            }
            for(int i = god.PromType.Length; i < mViewObj.ListPromText.Count; i++)
                mViewObj.ListPromText[i].text = "";
        }

    }

    /// <summary>
    /// With no current seat, the list holds level-1 Normal seats. Otherwise it holds Special seats
    /// at the current level, plus Normal seats of the next level while the level is below both
    /// caps.
    /// </summary>
    private List<GodPosInfo> GetGodPosInfoList(God curGod)
    {
        List<GodPosInfo> infos = new List<GodPosInfo>();
        List<God> gods = new List<God>();

        if(curGod != null)
        {
            // At or above either cap, only Special seats of the current level are offered. For
            // example, with both caps at 5, a level-3 seat lists the level-3 Special seats and the
            // level-4 Normal seats.
            if(curGod.Level >= GameConstUtils.max_godhood_level || curGod.Level >= GameConstUtils.max_godhood_level_open)
                gods = God.GodFetcher.GetLevelGodByCopy(curGod.Idx, curGod.Level, God.GodType.Special);
            else
                gods = God.GodFetcher.GetLevelGodByCopy(curGod.Idx, curGod.Level, God.GodType.Special, curGod.Level + 1, God.GodType.Normal);
        }
        else
            gods = God.GodFetcher.GetLevelGodByCopy(0, 1, God.GodType.Normal);
        
        GodhoodAccessor accessor = PlayerPrefsBridge.Instance.GodhoodAccessor;
        for(int i = 0; i < gods.Count; i++)
        {
            GodPosInfo info = new GodPosInfo(gods[i]);
            // The occupant count for each seat comes from GodhoodAccessor and is shown as
            // (current/total) on Special rows.
            info.CurPlayerNum = accessor.GetGodhoodPlayerNum(gods[i].Idx);
            infos.Add(info);
        }
        
        return infos;
    }

    #region 继承IScrollCallBack接口
    public void Reset()
    {
        mGodItemDic.Clear();
    }
    public void FreshScrollItem(int index)
    {
        // An index outside the current list is logged and skipped, so the scroller gets no row for
        // it.
        if (index >= mGodPosInfoList.Count || mGodPosInfoList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }

        ItemIndexObj item;
        // A recycled row from the scroller's unused queue is reused when one is available.
        // Otherwise a new one is instantiated from the template under RootItem. The cast throws if
        // the queue holds any other row type.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            item = (GodItemObj)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            item = new GodItemObj();
            item.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItem, mViewObj.Part_ItemGodhood));
        }

        item.Scroller = mViewObj.Scroller;
        item.Index = index;
        mViewObj.Scroller._itemList.Add(item);

        GodItemObj view = item as GodItemObj;
        view.InitItem(mGodPosInfoList[index]);

        // The seat index and type are copied into locals so the click closure keeps this row's
        // values even after mGodPosInfoList is replaced by a later refresh.
        int godIdx = mGodPosInfoList[index].Idx;
        God.GodType type = mGodPosInfoList[index].Type;
        view.BtnChallenge.SetOnAduioClick(() => { BtnEvt_Challenge(godIdx, type); });

        if (!mGodItemDic.ContainsKey(index))
            mGodItemDic.Add(index, (GodItemObj)item);
        else
            mGodItemDic[index] = (GodItemObj)item;
    }

    #endregion

    #region 神位挑战
    #region 挑战玩家列表协议处理

    void S2C_PullChallengePlayers(System.IO.BinaryReader ios)
    {
        // The packet body is not read here. The challenge window reads the player list for
        // tempGodIdx from GodhoodAccessor itself.
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        UIRootMgr.Instance.OpenWindow<Window_GodhoodChallenge>(WinName.Window_GodhoodChallenge, CloseUIEvent.None).OpenWindow(tempGodIdx);
    }

    #endregion

	/// <summary>
	/// The checks run in order: a prepared spell set, at least one challenge left, then enough
	/// diamonds for Special seats. If the seat lookup returns null, the diamond check is skipped.
	/// The branch below uses the type captured from the row.
	/// </summary>
	void BtnEvt_Challenge(int godIdx, God.GodType type)
    {
		GamePlayer mPlayer = PlayerPrefsBridge.Instance.PlayerData;

        int[] prepareSpells = PlayerPrefsBridge.Instance.GodhoodAccessor.GodhoodPrepareSpells;
        if (prepareSpells == null || prepareSpells.Length <= 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("请先完成挑战配置后挑战神位", Color.black);
            return;
        }

        if (GameConstUtils.max_challenge_god_num - PlayerPrefsBridge.Instance.GodhoodAccessor.GodChallengeNum <= 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("今日挑战次数不足", Color.black);
            return;
        }
        
        God god = God.GodFetcher.GetGodByCopy(godIdx);
        if(god != null && god.Type == God.GodType.Special && mPlayer.Diamond < GameConstUtils.num_diamond_challenge_god)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("仙玉不足", Color.black);
            return;
        }
        
        if (type == God.GodType.Special)
        {
            // For Special seats, tempGodIdx is stored before the reply handler runs, because the
            // handler opens the challenge window with it.
            UIRootMgr.Instance.IsLoading = true;
            tempGodIdx = godIdx;
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.GodhoodPlayerList, godIdx));
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, this.S2C_PullChallengePlayers);
        }
        else
        {
            // For Normal seats, confirming challenges with the preset spells, while the "重新配置"
            // choice opens the spell prepare window instead.
            System.Action reprepare = () =>
                {
                    CallBack_ChallengeNormal(godIdx);
                };
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("是否以预设配置挑战神位？", "重新配置", reprepare, BtnEvt_OpenSpellPrepare);
        }
	}

    //挑战神位
    void CallBack_ChallengeNormal(int godIdx)
    {
        UIRootMgr.Instance.IsLoading = true;
        // The reply handler only clears the loading flag and unregisters itself. The result is
        // reported by the battle-end callback set below.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChallengeGodhood, this.S2C_ChallengeGodhood);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChallengeGodhood(godIdx, 0));

        BattleMgr.Instance.SetPveEndCallback((result) =>
            {
                // A result above 0 counts as a win, and the seat name is read from the player data
                // at the moment the battle ends.
                if (result > 0)
                {
                    MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("挑战成功，获得神位：{0}", God.GetGodhoodName(PlayerPrefsBridge.Instance.PlayerData.Godhood)), LobbyUIMsgType.Loot);
                }
                else
                {
                    MainUIMgrContainer.LobbyUI.ShowSystemMsg("挑战失败", LobbyUIMsgType.System);
                }
            });
    }

    void S2C_ChallengeGodhood(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChallengeGodhood, null);
    }

    void BtnEvt_OpenSpellPrepare()
    {
        UIRootMgr.Instance.OpenWindow<Window_GodhoodSpell>(WinName.Window_GodhoodSpell, CloseUIEvent.None).OpenWindow();
    }

    #endregion

    public void CloseWin()
    {
        // Leaving this screen returns to the cave window on its CaveInfo tab before this window
        // closes.
        UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose, CloseUIEvent.CloseCurrent).OpenWindow(WindowBig_CaveChoose.ChildTab.CaveInfo, false);
		CloseWindow(CloseActionType.None);
    }

    /// <summary>
    /// Removing the snapshot handlers in the override covers every way the window closes, not only
    /// CloseWin.
    /// </summary>
    public override void CloseWindow(CloseActionType actionType=CloseActionType.None)
    {
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapshotGodhood, FreshGodhood);
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapshotGodChallengeNum, FreshChallengeNum);
        base.CloseWindow(actionType);
    }

    #region 子类
    public class ViewObj
    {
        public Button BtnQA;
        public UIScroller Scroller;
        public Transform RootItem;
        public GameObject Part_ItemGodhood;
        public Text TextMyGodhood;
        public Text TextStr;
        public Text TextMana;
        public Text TextCon;
        public Text TextVit;
        public Text TextMind;
        public Text TextLuk;
        public Button BtnGodList;
        public Button BtnPrepare;
        public Button BtnExit;
        public Text TextChallengeNum;
        public TextButton BtnTab;

        public List<Text> ListPromText;

        public ViewObj(UIViewBase view)
        {
            if (BtnQA != null) return;
            BtnQA = view.GetCommon<Button>("BtnQA");
            Scroller = view.GetCommon<UIScroller>("Scroller");
            RootItem = view.GetCommon<Transform>("RootItem");
            Part_ItemGodhood = view.GetCommon<GameObject>("Part_ItemGodhood");
            TextMyGodhood = view.GetCommon<Text>("TextMyGodhood");
            TextStr = view.GetCommon<Text>("TextStr");
            TextMana = view.GetCommon<Text>("TextMana");
            TextCon = view.GetCommon<Text>("TextCon");
            TextVit = view.GetCommon<Text>("TextVit");
            TextMind = view.GetCommon<Text>("TextMind");
            TextLuk = view.GetCommon<Text>("TextLuk");
            BtnGodList = view.GetCommon<Button>("BtnGodList");
            BtnPrepare = view.GetCommon<Button>("BtnPrepare");
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnTab = view.GetCommon<TextButton>("BtnTab");
            TextChallengeNum = view.GetCommon<Text>("TextChallengeNum");

            // The order of this list sets which label each bonus index is written to in
            // FreshMyGodhood.
            ListPromText = new List<Text>();
            ListPromText.Add(TextStr);
            ListPromText.Add(TextMana);
            ListPromText.Add(TextCon);
            ListPromText.Add(TextVit);
            ListPromText.Add(TextMind);
            ListPromText.Add(TextLuk);
        }
    }

    /// <summary>
    /// A copy of a God row plus its current occupant count, filled in by GetGodPosInfoList.
    /// </summary>
    public class GodPosInfo : God
    {
        public int CurPlayerNum;

        public GodPosInfo() : base()
        {
        }
        public GodPosInfo(God origin) : base(origin) { }
    }

    public class GodItemObj : ItemIndexObj
    {
        public Text TextName;
        public Text TextLevelName;
        public Button BtnChallenge;
        public Text TextNum;

        public override void Init(UIViewBase view)
        {
            // A recycled row already has View set, so the lookups are skipped when it is bound to
            // a new index.
            if (View != null) return;

            base.Init(view);

            TextName = view.GetCommon<Text>("TextName");
            TextLevelName = view.GetCommon<Text>("TextLevelName");
            BtnChallenge = view.GetCommon<Button>("BtnChallenge");
            TextNum = view.GetCommon<Text>("TextNum");
        }

        public void InitItem(GodPosInfo item)
        {
            TextName.text = item.Name;
            TextLevelName.text = item.LevelName;
            // Normal seats show "无限". Special seats show occupants over capacity, for example
            // (3/5).
            if (item.Type == God.GodType.Normal)
                TextNum.text = "无限";
            else
                TextNum.text = string.Format("({0}/{1})", item.CurPlayerNum, item.TotalNum);
        }
    }
    #endregion
}

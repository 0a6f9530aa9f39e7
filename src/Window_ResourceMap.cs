/*
 * Runs a dice-based exploration map. OpenWindow resets the view, registers handlers for the
 * server's enter, dice and end replies, and sends the enter request. The enter reply runs Init,
 * which builds the map nodes and places the role marker at its saved walk position. A move click
 * checks MoveCost and sends a dice request; the dice reply plays the dice animation, whose
 * callback runs MoveCor to step the marker along the map's WalkList from the index saved before
 * the request to the index now held in ActivityData. When the walk reaches the last reward slot,
 * when no more moves can be made, or when the player confirms exit, an end request goes out, and
 * the end reply shows a result panel whose button closes the window.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetPacket;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using LuaTable = System.Collections.Hashtable;
using LuaItem = System.Collections.DictionaryEntry;
using LuaValue = System.Object;
using LuaBindInfo = System.String;

/*
 * Part_DungeonMapItem,NodeRoot,RolePoint,BgBtn,MapRoot,Part_MapNpcItem,NpcRoot,ExitBtn
 */
public class Window_ResourceMap : WindowBase
{
    /// <summary>
    /// Rebuilt for every non-zero map id in OpenWindow. Its Type picks the festival-specific limits
    /// in Init, Fresh, MoveCost and CloseWin, so a map must have been opened before any of these
    /// run.
    /// </summary>
    public DungeonMapData MyMapData;
    [HideInInspector]
    public int LastPveNpc = 0;
    /// <summary>
    /// Grid position of the role marker. Init sets it from the saved walk index, and MoveCor
    /// advances it node by node.
    /// </summary>
    XyCoordRef mRoleXy;
    /// <summary>
    /// Set to the role's starting node in Init and passed unchanged to every redraw during the
    /// walk.
    /// </summary>
    XyCoordRef mMapCenterXy;
    ViewObj mViewObj;
    MindTreeNode mCurNpcNode;
    #region
    /// <summary>
    /// Filled by MapBaseCtrl.Init with the node items it builds under NodeRoot.
    /// </summary>
    internal List<Window_DungeonMap.NodeItemObj> mNodeItemList = new List<Window_DungeonMap.NodeItemObj>();
    List<Window_DungeonMap.NodeItemObj> mNpcItemList = new List<Window_DungeonMap.NodeItemObj>();
    Window_NpcInteract mInteractWindow;
    /// <summary>
    /// Id of the open map, used to look up its walk list and reward list again in Init and MoveCor.
    /// </summary>
    int mMapIdx;
    #endregion
    /// <summary>
    /// Holds the UI references the window drives, each looked up by name in the view. OpenWindow
    /// builds it only once per window.
    /// </summary>
    public class ViewObj
    {
        #region
        public GameObject Part_DungeonMapItem;
        public Transform NodeRoot;
        public GameObject RolePoint;
        public Button BgBtn;
        public Transform MapRoot;
        public GameObject Part_MapNpcItem;
        public Transform NpcRoot;
        public Button ExitBtn;
        public TextButton TBtnMove;
        public Text DayNumText;
        public Text CurStateText;
        public Text MapNameText;
        public Text TextActionNum;
        public Transform MapEndRoot;
        public Text TextEndTitle;
        public Text TextEndDesc;
        public Button BtnEndOk;
        public Panel_ResMapDiceAnimation Panel_ResMapDiceAnimation;
        #endregion
        public ViewObj(UIViewBase view)
        {
            if (Part_DungeonMapItem != null) return;
            Part_DungeonMapItem = view.GetCommon<GameObject>("Part_DungeonMapItem");
            NodeRoot = view.GetCommon<Transform>("NodeRoot");
            RolePoint = view.GetCommon<GameObject>("RolePoint");
            BgBtn = view.GetCommon<Button>("BgBtn");
            MapRoot = view.GetCommon<Transform>("MapRoot");
            Part_MapNpcItem = view.GetCommon<GameObject>("Part_MapNpcItem");
            NpcRoot = view.GetCommon<Transform>("NpcRoot");
            ExitBtn = view.GetCommon<Button>("ExitBtn");
            TBtnMove = view.GetCommon<TextButton>("TBtnMove");
            DayNumText = view.GetCommon<Text>("DayNumText");
            CurStateText = view.GetCommon<Text>("CurStateText");
            MapNameText = view.GetCommon<Text>("MapNameText");
            TextActionNum = view.GetCommon<Text>("TextActionNum");
            MapEndRoot = view.GetCommon<Transform>("MapEndRoot");
            TextEndTitle = view.GetCommon<Text>("TextEndTitle");
            TextEndDesc = view.GetCommon<Text>("TextEndDesc");
            BtnEndOk = view.GetCommon<Button>("BtnEndOk");
            // CheckAddComponent is given the named object so the dice animation can be driven from
            // code through Init.
            this.Panel_ResMapDiceAnimation = UIExtend.CheckAddComponent<Panel_ResMapDiceAnimation>(view.GetCommon<GameObject>("Panel_ResMapDiceAnimation"));
        }
    }
    /// <summary>
    /// A map id of 0 only reopens the window, with no state reset and no request sent. Any other id
    /// resets the view and asks the server to enter that map.
    /// </summary>
    public void OpenWindow(int mapId)
    {
        if (mapId == 0)
        {
            OpenWin();
            return;
        }
        AudioMgr.Instance.SwitchBgAudio(BgName.AudioBg_Map);
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        if (mMapIdx > 0 && mMapIdx != mapId)
        {
        }
        mMapIdx = mapId;

        // Cancels a walk or loading wait left over from an earlier opening before the new loading
        // wait starts.
        StopAllCoroutines();
        StartCoroutine(StartAnimation());
        mViewObj.Panel_ResMapDiceAnimation.gameObject.SetActive(false);
        var mapData = MapData.MapDataFetcher.GetMapDataByCopy(mapId);
        // With no data for the map id, the method stops here, before any handler is registered or
        // the enter request is sent.
        if (mapData == null) return;

        mViewObj.MapNameText.text = mapData.Name;
        MyMapData = new DungeonMapData(mMapIdx);
        var isNewMap = (mapData.Type == MapData.MapType.NewerMap);

        // The loading bar stays up while IsLoading is set. The enter reply clears the flag, and
        // StartAnimation then hides the bar.
        UIRootMgr.Instance.Window_LoadBar.Fresh(0f, 1f, 1.2f, ("正在进入圣地"), null);
        UIRootMgr.Instance.IsLoading = true;
        // Handlers are registered before the enter request is sent, so they are in place when the
        // replies are read.
        RegisterNetCodeHandler(NetCode_S.EnterResMap, S2C_EnterResMap);
        RegisterNetCodeHandler(NetCode_S.ResMapEnd, S2C_ResMapEnd);
        RegisterNetCodeHandler(NetCode_S.ResMapDice, S2C_ResMapDice);
        mViewObj.ExitBtn.gameObject.SetActive(true);
        mViewObj.BtnEndOk.SetOnAduioClick(CloseWin);
        mViewObj.ExitBtn.SetOnAduioClick(BtnEvt_Exit);
        GameClient.Instance.SendMessage( MessageBridge.Instance.C2S_EnterResMap(false, mapId));
        OpenWin();
        GC.Collect();
    }
    /// <summary>
    /// Marks the player as inside the resource map. CloseWindow clears the flag again.
    /// </summary>
    public override void FreshInfo()
    {
        PlayerPrefsBridge.Instance.IsInResourcesMap = true;
        base.FreshInfo();
    }

    // net data----------------------
    public void S2C_EnterResMap(BinaryReader ios)
    {
        var msg = MessageBridge.Instance.S2C_EnterResMap(ios);
        var mapAccessor = PlayerPrefsBridge.Instance.GetDungeonMapCopy();
        UIRootMgr.Instance.IsLoading = false;
        Init();
    }
    /// <summary>
    /// Waits the same 1.2 seconds given to the loading bar in OpenWindow, then polls every frame
    /// until IsLoading is cleared. If the flag is never cleared, the bar stays up.
    /// </summary>
    public IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(1.2f);

        while (UIRootMgr.Instance.IsLoading) yield return null;
        UIRootMgr.Instance.Window_LoadBar.SetFalse();
    }
    /// <summary>
    /// The daily entry count comes from ActivityData with a constant cap. On a festival search map,
    /// both the count and the cap come from the festival data, and the cap keeps the constant when
    /// no festival entry is found.
    /// </summary>
    void Init()
    {
        mViewObj.TBtnMove.SetOnAduioClick(BtnEvt_DiceMove);
        int actionNum = PlayerPrefsBridge.Instance.ActivityData.resMapNum;
        int maxNum = GameConstUtils.num_res_map_enter;
        if(MyMapData.Type == MapData.MapType.FestivitySearchMap)
        {
            actionNum = PlayerPrefsBridge.Instance.FestivityAccessor.SearchMapNum;
            var subFest = SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap, PlayerPrefsBridge.Instance.FestivityAccessor.FestivityId);
            if (subFest != null) maxNum = (int)subFest.TryGetCondition(0);
        }
        mViewObj.DayNumText.text = string.Format("今日探索次数:{0}/{1}", actionNum, maxNum);
        mViewObj.TBtnMove.gameObject.SetActive(true);
        Fresh();
        var isOk = MapBaseCtrl.Init(true, MyMapData, mMapIdx, mNodeItemList, mViewObj.Part_DungeonMapItem, mViewObj.NodeRoot);
        var sMap = MapData.MapDataFetcher.GetMapDataByCopy(mMapIdx);
        var xy = mRoleXy;
        if (sMap != null)
        {
            int index = 0;
            // A saved walk index outside WalkList puts the role on the map entry; otherwise
            // WalkList turns the step number into a node index. With a WalkList of length 10,
            // index 3 uses WalkList[3], while -1 or 10 falls back to Entry.
            if (PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex < 0 || PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex >= sMap.WalkList.Length)
            {
                index = MyMapData.Entry;
            }
            else
            {
                index = sMap.WalkList[PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex];
            }
            xy = MyMapData.GetNodeXyByIndex(index);
            var entryIndex = MyMapData.Entry;
            var entryXy = MyMapData.GetNodeXyByIndex(entryIndex);
            mRoleXy = new XyCoordRef(xy.m_X, xy.m_Y);
            mMapCenterXy = new XyCoordRef(xy.m_X, xy.m_Y);
        }
        mViewObj.MapEndRoot.gameObject.SetActive(false);
        // 显示地图
        MapBaseCtrl.FreshByRoleXy(mMapCenterXy, mRoleXy, MyMapData, mViewObj.MapRoot.transform, mViewObj.RolePoint.transform);
    }
    /// <summary>
    /// Redraws the next-state and action texts, then labels the move button from MoveCost: a free
    /// move, a diamond purchase, or disabled once no more moves can be bought.
    /// </summary>
    void Fresh()
    {
        var curStateStr = ResourceMapEvent.GetDesc(PlayerPrefsBridge.Instance.ActivityData.resMapEvent);
        // An empty event description is shown as "none".
        if (curStateStr.Length == 0) curStateStr = "无";
        mViewObj.CurStateText.text = string.Format("下次状态:{0}", curStateStr);
        var maxActionNum = GameConstUtils.num_res_map_action;
        if(MyMapData.Type == MapData.MapType.FestivitySearchMap)
        {
            var subFest = SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap, PlayerPrefsBridge.Instance.FestivityAccessor.FestivityId);
            // The festival action limit comes from the sub-condition, while the daily entry cap in
            // Init comes from the condition.
            if (subFest != null) maxActionNum = subFest.TryGetSubCondition(0);
        }
        mViewObj.TextActionNum.text = string.Format("行动次数:{0}/{1}", PlayerPrefsBridge.Instance.ActivityData.resMapAction, maxActionNum);
        mViewObj.TBtnMove.interactable = true;
        var cost = MoveCost();
        if (cost == CostType.Free)
        {
            mViewObj.TBtnMove.TextBtn.text = "移动";
        }
        else if (cost == CostType.Diamond)
        {
            mViewObj.TBtnMove.TextBtn.text = "购买移动";
        }
        else
        {
            mViewObj.TBtnMove.interactable = false;
            mViewObj.TBtnMove.TextBtn.text = "无法购买";
        }
    }
    public void BtnEvt_DiceMove()
    {
        // The event and walk index are saved before the request because the dice reply updates
        // ActivityData. The animation shows the old event, and MoveCor walks from the saved index.
        mLastEvent = PlayerPrefsBridge.Instance.ActivityData.resMapEvent;
        mLastMoveIndex = PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex;
        var cost = MoveCost();
        if (cost == CostType.Free)
        {
            SendResMapDice(false);
        }
        else if (cost == CostType.Diamond)
        {
            // The price index is the number of paid moves already used, and num is the number of
            // purchases still left. With a base of 5 actions, 3 prices and resMapAction 6, the
            // index is 1, so the second price applies and num is 3 - 1 = 2.
            int num = GameConstUtils.array_res_map_action_cost.Length - (PlayerPrefsBridge.Instance.ActivityData.resMapAction - GameConstUtils.num_res_map_action);
            int diamond = GameConstUtils.array_res_map_action_cost[PlayerPrefsBridge.Instance.ActivityData.resMapAction - GameConstUtils.num_res_map_action];
            Action okAction = () =>
            {
                SendResMapDice(true);
            };

            // The dice request is sent only if the player confirms the price box.
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(LobbyDialogue.GetDescStr("desc_cost_buy_res_action", "" + diamond, "" + num), okAction);
        }
    }
    /// <summary>
    /// Before a paid move, checks the diamond balance again at the price of the next paid move.
    /// Nothing is sent when ShowStatus reports that the shortage message was shown.
    /// </summary>
    void SendResMapDice(bool useDiamond)
    {
        if (useDiamond)
        {
            int diamond = GameConstUtils.array_res_map_action_cost[PlayerPrefsBridge.Instance.ActivityData.resMapAction - GameConstUtils.num_res_map_action];
            if ((int)PlayerPrefsBridge.Instance.PlayerData.Diamond < diamond)
            {
                if (UIRootMgr.Instance.MessageBox.ShowStatus("仙玉不足")) return;
            }
        }
        // IsLoading stays set until the dice reply clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ResMapDice(useDiamond));
    }

    /// <summary>
    /// Returns Free while used actions are below the limit, Diamond while they are below the limit
    /// plus the number of prices, and Max beyond that. Festival search maps allow no purchases, so
    /// they go straight from Free to Max. With a limit of 5 and 3 prices: 4 gives Free, 5 to 7 give
    /// Diamond, 8 gives Max.
    /// </summary>
    CostType MoveCost()
    {
        var maxActionNum = GameConstUtils.num_res_map_action;
        if (MyMapData.Type == MapData.MapType.FestivitySearchMap)
        {
            var subFest = SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap, PlayerPrefsBridge.Instance.FestivityAccessor.FestivityId);
            if (subFest != null) maxActionNum = subFest.TryGetSubCondition(0);
        }
        if (PlayerPrefsBridge.Instance.ActivityData.resMapAction >= maxActionNum)
        {
            if (PlayerPrefsBridge.Instance.ActivityData.resMapAction >= maxActionNum + GameConstUtils.array_res_map_action_cost.Length || MyMapData.Type == MapData.MapType.FestivitySearchMap)
            {
                return CostType.Max;
            }
            return CostType.Diamond;
        }
        return CostType.Free;
    }

    /// <summary>
    /// Last dice reply, kept so MoveCor can show its goods list once the walk finishes.
    /// </summary>
    NetPacket.S2C_ResMapDice resMapDiceMsg;
    int mLastEvent;
    int mLastMoveIndex;
    /// <summary>
    /// Clears IsLoading and plays the dice roll. The walk starts only from the animation's
    /// completion callback.
    /// </summary>
    public void S2C_ResMapDice(BinaryReader ios)
    {
        resMapDiceMsg = MessageBridge.Instance.S2C_ResMapDice(ios);
        UIRootMgr.Instance.IsLoading = false;
        Action aca = () =>
        {
            StartCoroutine(MoveCor());
        };
        mViewObj.Panel_ResMapDiceAnimation.Init(resMapDiceMsg.DiceNum, mLastEvent, aca);
    }
    /// <summary>
    /// Moves the marker one node every half second. A saved index of 2 and a new index of 5 visit
    /// WalkList[3], [4] and [5]; steps whose next slot lies past WalkList are skipped.
    /// </summary>
    IEnumerator MoveCor()
    {
        bool isEnd = false;
        // TopMasking is set for the length of the walk and cleared once the last step is drawn.
        UIRootMgr.Instance.TopMasking = true;
        int startIndex = mLastMoveIndex;
        int endIndex = PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex;
        var mapData = MapData.MapDataFetcher.GetMapDataByCopy(mMapIdx);
        mViewObj.CurStateText.text = string.Format("下次状态:无");
        for (int i = startIndex; i < endIndex; i++)
        {
            if (i + 1 >= mapData.WalkList.Length) continue;
            int pos = mapData.WalkList[i + 1];
            XyCoordRef nextPos = MyMapData.GetNodeXyByIndex(pos);
            mRoleXy = nextPos;
            MapBaseCtrl.FreshByRoleXy(mMapCenterXy, mRoleXy, MyMapData, mViewObj.MapRoot.transform, mViewObj.RolePoint.transform);
            yield return new WaitForSeconds(0.5f);
        }
        // Reaching the last reward slot ends the run. With 10 rewards, a new index of 9 ends it.
        if (endIndex + 1 >= mapData.Reward.Length)
        {
            isEnd = true;
        }
        UIRootMgr.Instance.TopMasking = false;
        if (PlayerPrefsBridge.Instance.ActivityData.resMapEvent > 0)
        {
            LobbySceneMainUIMgr.Instance.AppendLobbyTips(string.Format("<color=#ff1111>获得状态: {0}</color>", ResourceMapEvent.GetName(PlayerPrefsBridge.Instance.ActivityData.resMapEvent)));
        }
        LobbySceneMainUIMgr.Instance.ShowDropInfo(resMapDiceMsg.GoodsList, "探索收获");
        Fresh();
        // After a short pause, the end request is sent automatically. Its reply shows the result
        // panel.
        if (isEnd || MoveCost() == CostType.Max)
        {
            yield return new WaitForSeconds(0.4f);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ResMapEnd());
        }
    }

    /// <summary>
    /// The end request is sent only after the player confirms leaving.
    /// </summary>
    public void BtnEvt_Exit()
    {
        Action aca = () =>
        {
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ResMapEnd());
        };
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("您确认要离开圣地吗？", aca);
    }
    /// <summary>
    /// Raises the result panel to the top lobby layer and fills it with success or exit text. If
    /// MyMapData is null, a fixed default map name is used.
    /// </summary>
    public void S2C_ResMapEnd(BinaryReader ios)
    {
        var msg = MessageBridge.Instance.S2C_ResMapEnd(ios);
        var isWin = msg.IsSuccess;
        UIRootMgr.Instance.IsLoading = false;
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_ResourceMap, mViewObj.MapEndRoot);
        mViewObj.MapEndRoot.gameObject.SetActive(true);
        var mapName = (MyMapData == null) ? "圣地" : MyMapData.Name;
        if (isWin)
        {
            mViewObj.TextEndTitle.text = "探索完成";
            mViewObj.TextEndDesc.text = LobbyDialogue.GetDescStr("desc_res_map_success", mapName);
        }
        else
        {
            mViewObj.TextEndTitle.text = "探索结束";
            mViewObj.TextEndDesc.text = LobbyDialogue.GetDescStr("desc_res_map_exit", mapName);
        }
   }
    /// <summary>
    /// Returns to the sect window for resource maps. For festival search maps, it opens the
    /// festival window only while the festival's reward period has not ended. Other map types just
    /// close.
    /// </summary>
    public void CloseWin()
    {
        StopAllCoroutines();
        CloseWindow(CloseActionType.None);
        if (MyMapData.Type == MapData.MapType.ResMap)
        {
            UIRootMgr.Instance.OpenWindow<WindowBig_Sect>(WinName.WindowBig_Sect, CloseUIEvent.CloseAll).OpenWindow();
        }
        else if(MyMapData.Type == MapData.MapType.FestivitySearchMap)
        {
            var subFest = SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap, PlayerPrefsBridge.Instance.FestivityAccessor.FestivityId);
            if (subFest != null && AppTimer.CurTimeStampMsSecond < subFest.RewardEnd)
            {
                UIRootMgr.Instance.OpenWindow<WindowBig_Festivity>(WinName.WindowBig_Festivity, CloseUIEvent.CloseAll).OpenWindow(SubFestivity.SubFestivityType.SearchMap);
            }
        }
    }
    /// <summary>
    /// Clears the in-map flag set in FreshInfo before the base close.
    /// </summary>
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        PlayerPrefsBridge.Instance.IsInResourcesMap = false;
        base.CloseWindow(actionType);
    }
}

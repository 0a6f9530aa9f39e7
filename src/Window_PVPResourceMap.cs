/*
 * Runs a resource-raid map window in a Unity UI. OpenWindow resets the view, starts a loading-bar
 * coroutine, registers handlers for three server replies and sends the enter request. The enter
 * reply draws the nodes and places the role marker from resMapMoveIndex. The attack button either
 * attacks or offers a revive, then a coroutine steps the marker one node along WalkList and sends
 * a battle request, after which the battle callback and replies refresh the view. Progress lives
 * in PlayerPrefsBridge.Instance.ActivityData rather than in this class, and
 * UIRootMgr.Instance.IsLoading links the loading bar to the server replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using NetPacket;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;


public class Window_PVPResourceMap : WindowBase
{
    /// <summary>
    /// Rebuilt from the map id on each OpenWindow call. Node coordinates are read from it through
    /// GetNodeXyByIndex.
    /// </summary>
    public DungeonMapData MyMapData;

    [HideInInspector]
    public int LastPveNpc;

    /// <summary>
    /// Coordinates of the role marker. Init sets them, and each step of MoveAndAtkCor replaces them
    /// with the next node's coordinates.
    /// </summary>
    private XyCoordRef mRoleXy;
    /// <summary>
    /// Init sets this to the role's starting node, so the view is centred on the role. It is then
    /// kept fixed while the marker moves. If the map lookup fails in Init, both fields keep their
    /// earlier values.
    /// </summary>
    private XyCoordRef mMapCenterXy;
    private ViewObj mViewObj;
    private MindTreeNode mCurNpcNode;
    private Window_NpcInteract mInteractWindow;
    /// <summary>
    /// 单前地图索引
    /// </summary>
    private int mMapIdx;
    /// <summary>
    /// Filled by MapBaseCtrl.Init and indexed by node index. FreshNodeName addresses it with the
    /// values stored in WalkList.
    /// </summary>
    internal List<Window_DungeonMap.NodeItemObj> mNodeItemList = new List<Window_DungeonMap.NodeItemObj>();
    private List<Window_DungeonMap.NodeItemObj> mNpcItemList = new List<Window_DungeonMap.NodeItemObj>();


    public void OpenWindow(bool useDiamond,int mapId)
    {
        OpenWin();
        AudioMgr.Instance.SwitchBgAudio(BgName.AudioBg_Map);

        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        if (mMapIdx > 0 && mMapIdx != mapId)
        {

        }
        // From here on mMapIdx is the map id passed to every GetMapDataByCopy lookup in this
        // class.
        mMapIdx = mapId;

        mViewObj.MapEndRoot.gameObject.SetActive(false);
        mViewObj.Panel_PVPResEnemyInfo.gameObject.SetActive(false);
        // Stops any loading or move coroutine left over from an earlier opening, so only one
        // StartAnimation runs.
        StopAllCoroutines();
        // StartAnimation waits out the 1.2 s bar fill, then polls IsLoading, which S2C_EnterResMap
        // clears.
        StartCoroutine(StartAnimation());
        UIRootMgr.Instance.Window_LoadBar.Fresh(0f, 1f, 1.2f, "正在进入圣地", null);
        UIRootMgr.Instance.IsLoading = true;

        // Registered before the request below is sent, so the reply finds a handler.
        RegisterNetCodeHandler(NetCode_S.EnterResMap, S2C_EnterResMap);
        RegisterNetCodeHandler(NetCode_S.PVPResMapEnd, S2C_PVPResMapEnd);
        RegisterNetCodeHandler(NetCode_S.PVPResMapEnterPVE, S2C_PVPResMapEnterPVE);
        UIExtend.SetOnAduioClick(mViewObj.BtnEndOk, CloseWin);
        UIExtend.SetOnAduioClick(mViewObj.ExitBtn, BtnEvt_Exit);
        UIExtend.SetOnAduioClick(mViewObj.EnemyInfoBtn, BtnEvt_EnemyInfo);
        UIExtend.SetOnAduioClick(mViewObj.AssemBtn, OpenInventory);

        //参数检查
        MapData map = MapData.MapDataFetcher.GetMapDataByCopy(mapId);
        // An unknown map id returns here, before MyMapData is built and before the enter request
        // is sent.
        if (map == null)
        {
            return;
        }
        mViewObj.MapNameText.text = map.Name;
        MyMapData = new DungeonMapData(mMapIdx);

        // The reply is handled by S2C_EnterResMap, which draws the map.
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_EnterResMap(useDiamond,mapId));

        System.GC.Collect();
    }
    public override void FreshInfo()
    {
        // Marks the player as inside the map. CloseWindow clears it again.
        PlayerPrefsBridge.Instance.IsInPVPResourcesMap = true;
        LobbySceneMainUIMgr.Instance.ShowAddMoneyBtn(true);
        base.FreshInfo();
    }
    #region 进入圣地

    public void S2C_EnterResMap(BinaryReader ios)
    {
        NetPacket.S2C_EnterResMap p = MessageBridge.Instance.S2C_EnterResMap(ios);
        // Init must run first because MapBaseCtrl.Init fills mNodeItemList, and FreshNodeName
        // writes labels into those items.
        Init();
        FreshNodeName();
        // Clearing the flag lets StartAnimation stop waiting and hide the loading bar.
        UIRootMgr.Instance.IsLoading = false;
    }
    /// <summary>
    /// 进入动画
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(1.2f); //加载时间
        // Polls once per frame until a reply clears IsLoading.
        while (UIRootMgr.Instance.IsLoading)
        {
            yield return null;
        }
        UIRootMgr.Instance.Window_LoadBar.SetFalse();
    }
    #endregion

    /// <summary>
    /// 绘制地图
    /// </summary>
    private void Init()
    {
        // Binds the attack button only once the server has confirmed entry.
        UIExtend.SetOnAduioClick(mViewObj.TBtnAtk, BtnEvt_MoveToBattle);
        mViewObj.TBtnAtk.gameObject.SetActive(true);
        mViewObj.ExitBtn.gameObject.SetActive(true);

        //地图剩余次数
        mViewObj.DayNumText.text  = $"可进入次数:{GameConstUtils.num_pvp_res_map_enter - PlayerPrefsBridge.Instance.ActivityData.pvpResMapNum}";

        //data
        Fresh();
        //初始化地图点
        bool initState = MapBaseCtrl.Init(true,MyMapData,mMapIdx, mNodeItemList, mViewObj.Part_DungeonMapItem, mViewObj.NodeRoot);
        // A move index outside 0..WalkList.Length-1 puts the role on MyMapData.Entry. For example,
        // an index of -1 gives the entry node, and an index of 2 with WalkList {5,7,9} gives node
        // 9.
        MapData map = MapData.MapDataFetcher.GetMapDataByCopy(mMapIdx);
        XyCoordRef newRoleXy = mRoleXy;
        if (map != null)
        {
            int nodeIdx = 0;

            if (PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex < 0 || PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex >= map.WalkList.Length)
            {
                nodeIdx = MyMapData.Entry;
            }
            else
            {
                nodeIdx = map.WalkList[PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex];
            }


            newRoleXy = MyMapData.GetNodeXyByIndex(nodeIdx);
            XyCoordRef centerXy = MyMapData.GetNodeXyByIndex(MyMapData.Entry);
            // New instances are made, so later changes to mRoleXy do not touch the coordinate
            // object returned by MyMapData.
            mRoleXy = new XyCoordRef(newRoleXy.m_X, newRoleXy.m_Y);
            mMapCenterXy = new XyCoordRef(newRoleXy.m_X, newRoleXy.m_Y);
        }
        mViewObj.MapEndRoot.gameObject.SetActive(false);
        //绘制地图
        MapBaseCtrl.FreshByRoleXy(mMapCenterXy,mRoleXy, MyMapData, mViewObj.MapRoot.transform, mViewObj.RolePoint.transform);

        //检查地图是否已经结束
        CheckMapEnd();

    }
    /// <summary>
    /// 刷新节点名字
    /// </summary>
    private void FreshNodeName()
    {
        // Walk position i selects the player entry, and its label goes on node WalkList[i].
        // Positions beyond the player array, and nodes beyond the item list, are skipped.
        MapData map = MapData.MapDataFetcher.GetMapDataByCopy(mMapIdx);
        for (int i = 0; i < map.WalkList.Length; i++)
        {
            if (PlayerPrefsBridge.Instance.ActivityData.pvpResMapPlayer.Length <= i)
            {
                continue;
            }
            int nodeIdx = map.WalkList[i];
            XyCoordRef nodeXy = MyMapData.GetNodeXyByIndex(i);
            var p = PlayerPrefsBridge.Instance.ActivityData.pvpResMapPlayer[i];
            // A negative playerUid gets the default hero's name and level for display.
            if (p.playerUid < 0)
            {
                var h = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
                p.playerName = h.Name;
                p.level = h.Level;
            }
            if (mNodeItemList.Count <= nodeIdx)
            {
                continue;
            }
            mNodeItemList[nodeIdx].NameText.text = $"{p.playerName}\n{HeroLevelUp.GetStateName(p.level)}";
            mNodeItemList[nodeIdx].View.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// The button label follows the state: alive gives the attack label, dead with revive count 0
    /// gives a free revive, and dead with any other count gives a paid revive.
    /// </summary>
    private void Fresh()
    {
        TDebug.Log("刷新");

        //分数
        mViewObj.PointText.text = $"本次抢夺分:{PlayerPrefsBridge.Instance.ActivityData.pvpResMapPoint}";
        //按钮
        mViewObj.TBtnAtk.interactable = true;
        if (!PlayerPrefsBridge.Instance.ActivityData.pvpResMapIsDead)
        {
            mViewObj.ImageRolePoint.color = Color.white;
            mViewObj.TBtnAtk.TextBtn.text = "偷 袭";
        }
        else
        {
            mViewObj.ImageRolePoint.color = Color.grey;
            if (PlayerPrefsBridge.Instance.ActivityData.pvpResMapReviveNum < 1)
            {
                mViewObj.TBtnAtk.TextBtn.text = "免费复活";
            }
            else
            {
                mViewObj.TBtnAtk.TextBtn.text = "仙玉复活";
            }
        }
    }

    /// <summary>
    /// 前往战斗
    /// </summary>
    public void BtnEvt_MoveToBattle()
    {
        // If the run has already ended, CheckMapEnd has sent the exit request and nothing else
        // happens.
        if (CheckMapEnd())
        {
            return;
        }
        if (!PlayerPrefsBridge.Instance.ActivityData.pvpResMapIsDead)
        {
            EnterBattle(false);
        }
        else//玩家当前死亡状态
        {
            if (PlayerPrefsBridge.Instance.ActivityData.pvpResMapReviveNum < 1)
            {
                // A free revive still asks for confirmation, then enters battle without spending
                // diamonds.
                Action yesAct = () =>
                {
                    EnterBattle(false);
                };
                UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(LobbyDialogue.GetDescStr("desc_pvp_res_revive_free"), yesAct);
           
            }
            else
            {
                // The displayed price comes from the same constant EnterBattle checks against the
                // player's diamonds.
                int cost = GameConstUtils.num_pvp_res_map_fail_cost;
                Action yesAct = () =>
                {
                    EnterBattle(true);
                };
                UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(LobbyDialogue.GetDescStr("desc_pvp_res_revive_cost", cost.ToString()), yesAct);
     
            }
        }

    }
    /// <summary>
    /// 检查会否结束地图
    /// </summary>
    public bool CheckMapEnd()
    {
        // The run counts as ended when resMapMoveIndex + 1 >= Reward.Length, so with 5 rewards an
        // index of 4 ends it. A missing map never ends. Each true result sends an exit request,
        // and this method is called from Init, the attack button and the battle callback.
        bool isEnd = false;
        MapData map = MapData.MapDataFetcher.GetMapDataByCopy(mMapIdx);
        if (map != null)
        {
            if (PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex + 1 >= map.Reward.Length)
            {
                isEnd = true;
            }
        }
        if (isEnd)
        {
            SendExit();
        }
        return isEnd;
    }
    /// <summary>
    /// 进入战斗
    /// </summary>
    /// <param name="useDiamond"></param>
    private void EnterBattle(bool useDiamond)
    {
        if (useDiamond)
        {
            // Aborts only when diamonds are below the cost and ShowStatus returns true.
            if (PlayerPrefsBridge.Instance.PlayerData.Diamond < GameConstUtils.num_pvp_res_map_fail_cost && UIRootMgr.Instance.MessageBox.ShowStatus("仙玉不足"))
            {
                return;
            }

        }

        // Registered before the move starts, so the battle result refreshes the button and
        // rechecks for the end of the map.
        Action<int> end = (int result) =>
        {
            TDebug.Log("战斗结束，回调");
            Fresh();
            CheckMapEnd();
        };
        BattleMgr.Instance.SetPveEndCallback(end);

        // Stops an unfinished move so only one move-and-attack sequence runs at a time.
        if (moveAndAtkCor != null)
        {
            StopCoroutine(moveAndAtkCor);
        }
        moveAndAtkCor = MoveAndAtkCor(useDiamond);
        StartCoroutine(moveAndAtkCor);
    }
    IEnumerator moveAndAtkCor = null;
    /// <summary>
    /// Moves the marker to node WalkList[resMapMoveIndex + 1], pauses 0.2 s, then sends the battle
    /// request. TopMasking is set during the move and cleared before the request goes out.
    /// </summary>
    IEnumerator MoveAndAtkCor(bool useDiamond)
    {
        //判断是否死亡状态
        mViewObj.ImageRolePoint.color = Color.white;
        UIRootMgr.Instance.TopMasking = true;
        //移动分解
        int startIndex = PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex;
        int endIndex = PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex + 1;
        // When reviving, announces the rematch against the player at the next walk position. The
        // name is empty if that position has no player entry.
        if (PlayerPrefsBridge.Instance.ActivityData.pvpResMapIsDead)
        {
            string heroName = "";
            if (endIndex < PlayerPrefsBridge.Instance.ActivityData.pvpResMapPlayer.Length)
            {
                heroName = PlayerPrefsBridge.Instance.ActivityData.pvpResMapPlayer[endIndex].playerName;
            }
            LobbySceneMainUIMgr.Instance.AppendTextNewLine($"你复活了，再次向{heroName}发起了挑战", LobbyUIMsgType.System);

        }
        MapData mapData = MapData.MapDataFetcher.GetMapDataByCopy(mMapIdx);
        // endIndex is startIndex + 1, so the loop makes exactly one step.
        for (int i = startIndex; i < endIndex; i++)
        {
            //移动到下一个点
            int pos = mapData.WalkList[i + 1];
            XyCoordRef nextPos = MyMapData.GetNodeXyByIndex(pos);
            mRoleXy = nextPos;

            MapBaseCtrl.FreshByRoleXy(mMapCenterXy, mRoleXy, MyMapData, mViewObj.MapRoot.transform, mViewObj.RolePoint.transform);
            yield return new WaitForSeconds(0.2f);
        }
        UIRootMgr.Instance.TopMasking = false;
        // In this class IsLoading is cleared again only by the enter and end replies.
        UIRootMgr.Instance.IsLoading = true;
        //发包
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PVPResMapEnterPVE(useDiamond));

    }
    #region 按钮事件
    public void BtnEvt_EnemyInfo()
    {
        MapData map = MapData.MapDataFetcher.GetMapDataByCopy(mMapIdx);
        // Re-parents the panel into the top lobby layer before filling it with the opponent list
        // and map data.
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_PVPResourceMap, mViewObj.Panel_PVPResEnemyInfo.transform);
        mViewObj.Panel_PVPResEnemyInfo.Init(PlayerPrefsBridge.Instance.ActivityData.pvpResMapPlayer, map);
    }
    /// <summary>
    /// 退出按钮
    /// </summary>
    public void BtnEvt_Exit()
    {
        Action exitResMap = () =>
        {
            SendExit();
        };
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("您确认要离开圣地吗？", exitResMap);
    }
    /// <summary>
    /// Sets IsLoading until S2C_PVPResMapEnd clears it.
    /// </summary>
    private void SendExit()
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PVPResMapEnd());
    }
    /// <summary>
    /// Compared against the EndType read from the end reply.
    /// </summary>
    public enum PVPResEndType
    {
        Success = 0,
        TimeOver = 1,
        Obsolete = 2

    }
    private void S2C_PVPResMapEnd(BinaryReader ios)
    {
        NetPacket.S2C_PVPResMapEnd p = MessageBridge.Instance.S2C_PVPResMapEnd(ios);
        PVPResEndType endType = p.EndType;
        UIRootMgr.Instance.IsLoading = false;
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_PVPResourceMap, mViewObj.MapEndRoot);
        mViewObj.MapEndRoot.gameObject.SetActive(true);
        // Percentage of the starting points, for example SectPoint 30 with a start of 1000 gives
        // 3.00. The same value is shown as the gain and, negated, as the target's loss.
        float pro = (float)(p.SectPoint * 100) / GameConstUtils.num_pvp_res_map_start_point;
        if (endType == PVPResEndType.Success)
        {
            MapData map = MapData.MapDataFetcher.GetMapDataByCopy(mMapIdx);
            // Uses the same test as CheckMapEnd to choose between the finished text and the
            // early-exit text.
            if (map != null && PlayerPrefsBridge.Instance.ActivityData.resMapMoveIndex + 1 >= map.Reward.Length)
            {
                mViewObj.TextEndDesc.text = LobbyDialogue.GetDescStr("desc_pvp_res_map_finish");
            }
            else
            {
                mViewObj.TextEndDesc.text = LobbyDialogue.GetDescStr("desc_pvp_res_map_exit");
            }
            mViewObj.TextEndPoint.text = $"本次抢夺分：{p.GetPoint}\n本门资源增长：{pro.ToString("f2")}%\n目标资源减少：{"-" + pro.ToString("f2")}%";
        }
        else
        {
            if (endType == PVPResEndType.TimeOver)
                mViewObj.TextEndDesc.text = LobbyDialogue.GetDescStr("desc_pvp_res_map_time_over");
            else
                mViewObj.TextEndDesc.text = LobbyDialogue.GetDescStr("desc_pvp_res_map_obsolete");
            // Only the non-success branch activates the description object.
            mViewObj.TextEndDesc.gameObject.SetActive(true);
            mViewObj.TextEndPoint.text = $"本次抢夺分：{p.GetPoint}\n本门资源增长：{pro.ToString("f2")}%\n目标资源减少：{"-" + pro.ToString("f2")}%";
        }
        // Rebinds the confirm button to CloseWin, replacing the earlier binding.
        UIExtend.SetOnClick(mViewObj.BtnEndOk, CloseWin);
    }
    private void S2C_PVPResMapEnterPVE(BinaryReader ios)
    {
        NetPacket.S2C_PVPResMapEnterPVE p = MessageBridge.Instance.S2C_PVPResMapEnterPVE(ios);
        // A win shows the reward drops, and a loss writes a chat line. Either way Fresh redraws
        // the button from ActivityData.
        if (p.Result)
        {
            LobbySceneMainUIMgr.Instance.ShowDropInfo(p.GoodsList, "你战胜了对手");
        }
        else
        {
            LobbySceneMainUIMgr.Instance.AppendTextNewLine("你在对决中失败了", LobbyUIMsgType.System);
        }
        Fresh();
    }
    private void OpenInventory()
    {
        // Hides the add-money button while the role window, opened on its Assem tab, covers this
        // window. FreshInfo shows it again.
        LobbySceneMainUIMgr.Instance.ShowAddMoneyBtn(false);
        UIRootMgr.Instance.OpenWindowWithHide<WindowBig_RoleInfo>(WinName.WindowBig_RoleInfo, WinName.Window_PVPResourceMap).OpenWindow(WindowBig_RoleInfo.ChildTab.Assem, true);
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseWin()
    {
        // CloseWindow clears the in-map flag first, then the sect window opens and closes all
        // others.
        CloseWindow();
        UIRootMgr.Instance.OpenWindow<WindowBig_Sect>(WinName.WindowBig_Sect, CloseUIEvent.CloseAll).OpenWindow();
    }
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        PlayerPrefsBridge.Instance.IsInPVPResourcesMap = false;
        base.CloseWindow(actionType);
    }
    #endregion

    /// <summary>
    /// Holds references to the window's child widgets, looked up by name through GetCommon.
    /// </summary>
    public class ViewObj
    {
        /// <summary>地图点</summary>
        public GameObject Part_DungeonMapItem;
        /// <summary> 地图出生点 </summary>
        public Transform NodeRoot;
        /// <summary> 角色标记点 </summary>
        public GameObject RolePoint;

        public Image ImageRolePoint;
        /// <summary> 背景点击按钮 </summary>
        public Button BgBtn;
        /// <summary> 地图根节点 </summary>
        public Transform MapRoot;
        /// <summary> NPC点 </summary>
        public GameObject Part_MapNpcItem;
        /// <summary> 退出按钮 </summary>
        public Button ExitBtn;
        /// <summary> 前往战斗 </summary>
        public TextButton TBtnAtk;
        /// <summary> 日次数 </summary>
        public Text DayNumText;
        /// <summary> 地图名 </summary>
        public Text MapNameText;
        /// <summary> 抢夺分 </summary>
        public Text PointText;

        //结果根节点
        public Transform MapEndRoot;
        //结束标题
        public Text TextEndTitle;
        //分数
        public Text TextEndPoint;
        //收益
        public Text TextEndIncome;
        //结束描述
        public Text TextEndDesc;
        //结束确认
        public Button BtnEndOk;
        /// <summary>
        /// 弟子按钮
        /// </summary>
        public Button AssemBtn;
        public Button EnemyInfoBtn;
        public Panel_PVPResEnemyInfo Panel_PVPResEnemyInfo;
        public ViewObj(UIViewBase view)
        {
            if (Part_DungeonMapItem != null) return;

            Part_DungeonMapItem = view.GetCommon<GameObject>("Part_DungeonMapItem");
            NodeRoot = view.GetCommon<Transform>("NodeRoot");
            RolePoint = view.GetCommon<GameObject>("RolePoint");
            ImageRolePoint = view.GetCommon<Image>("ImageRolePoint");
            BgBtn = view.GetCommon<Button>("BgBtn");
            MapRoot = view.GetCommon<Transform>("MapRoot");
            Part_MapNpcItem = view.GetCommon<GameObject>("Part_MapNpcItem");
            ExitBtn = view.GetCommon<Button>("ExitBtn");

            DayNumText = view.GetCommon<Text>("DayNumText");
            MapNameText = view.GetCommon<Text>("MapNameText");
            PointText = view.GetCommon<Text>("PointText");

            MapEndRoot = view.GetCommon<Transform>("MapEndRoot");
            TextEndTitle = view.GetCommon<Text>("TextEndTitle");
            TextEndPoint = view.GetCommon<Text>("TextEndPoint");
            TextEndIncome = view.GetCommon<Text>("TextEndIncome");
            TextEndDesc = view.GetCommon<Text>("TextEndDesc");
            BtnEndOk = view.GetCommon<Button>("BtnEndOk");
            AssemBtn = view.GetCommon<Button>("AssemBtn");
            TBtnAtk = view.GetCommon<TextButton>("TBtnAtk");
            EnemyInfoBtn = view.GetCommon<Button>("EnemyInfoBtn");

            // Makes sure the panel object carries a Panel_PVPResEnemyInfo component before it is
            // used.
            this.Panel_PVPResEnemyInfo = UIExtend.CheckAddComponent<Panel_PVPResEnemyInfo>(view.GetCommon<GameObject>("Panel_PVPResEnemyInfo"));
        }
    }
}

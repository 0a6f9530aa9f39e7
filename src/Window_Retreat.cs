/*
 * Shows the player's current realm and whether a retreat is needed, lists the item and spirit-root
 * requirements and the success chance, and enables the retreat button only when every requirement
 * holds. A click first checks the level cap. When the cached cap info is not initialised, has no
 * entry, or the level has reached the cap, fresh cap info is pulled from the server, and that
 * reply opens either the level-cap window or the medicine picker. The picked medicine index is
 * sent as a retreat start request, and its reply switches the cave window to its retreat tab.
 * IsLoading is set while the pull and start requests are pending and cleared in their replies.
 */
using System;
using System.Collections;
using System.IO;
using NetPacket;
using UnityEngine;
using UnityEngine.UI;
using LuaTable = System.Collections.Hashtable;
using LuaItem = System.Collections.DictionaryEntry;
using LuaValue = System.Object;
using LuaBindInfo = System.String;
/*
 * TextCurState,TextRetreatDemand,TextRetreatTar,TextSucessChance,BtnRetreat,TextSoulNeed,TextItemNeed
 */
public class Window_Retreat : WindowBase
{
    /// <summary>
    /// 界面参数集合类
    /// </summary>
    public class ViewObj
    {
        public Button BtnRetreat;
        public Text TextCurState;
        public Text TextRetreatDemand;
        public Text TextRetreatTar;
        public Text TextSucessChance;
        public Text TextBtnRetreat;
        public Text TextSoulNeed;
        public Text TextItemNeed;
        /// <summary>
        /// Looks up each UI reference by name in the view.
        /// </summary>
        public ViewObj(UIViewBase view)
        {
            if (BtnRetreat == null) BtnRetreat = view.GetCommon<Button>("BtnRetreat");
            if (TextCurState == null) TextCurState = view.GetCommon<Text>("TextCurState");
            if (TextRetreatDemand == null) TextRetreatDemand = view.GetCommon<Text>("TextRetreatDemand");
            if (TextRetreatTar == null) TextRetreatTar = view.GetCommon<Text>("TextRetreatTar");
            if (TextSucessChance == null) TextSucessChance = view.GetCommon<Text>("TextSucessChance");
            if (TextBtnRetreat == null) TextBtnRetreat = view.GetCommon<Text>("TextBtnRetreat");
            if (TextSoulNeed == null) TextSoulNeed = view.GetCommon<Text>("TextSoulNeed");
            if (TextItemNeed == null) TextItemNeed = view.GetCommon<Text>("TextItemNeed");
        }
    }
    /// <summary>
    /// 界面参数集合
    /// </summary>
    private ViewObj mViewObj;

    /// <summary>
    /// Builds the view references once, opens the window, wires and refreshes the view, updates the
    /// badge, and then registers the retreat-start handler.
    /// </summary>
    public void OpenWindow()
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);
        OpenWin();
        // 打开界面时通知UI更新
        Init();
        // 刷新当前子界面的红点标识
        FreshBadge();
        // 网络消息注册
        RegisterNetCodeHandler(NetCode_S.RetreatStart, S2C_RetreatStart);
    }

    // 界面刷新
    void Fresh()
    {
        // The cave level selects the cave whose retreat value feeds the success chance.
        var caveId = (int)PlayerPrefsBridge.Instance.PlayerData.CaveLevel;
        var playerData = PlayerPrefsBridge.Instance.PlayerData;
        HeroLevelUp levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)playerData.Level);
        Cave cave = Cave.CaveFetcher.GetCaveByCopy(caveId);
        // A retreat is possible when experience has reached the level's threshold, the level is
        // flagged for retreat, and the player is below the max level.
        var canRetreat = playerData.Exp >= levelUp.Exp && levelUp.Retreat && (int)playerData.Level < GameConstUtils.max_level;
        bool isEnouch = true;
        // A target is shown only while level + 10 stays within the max. With a max of 100, level
        // 90 shows level 100's name and level 91 shows none.
        if ((int)playerData.Level < GameConstUtils.max_level - 9)
        {
            var tarLevelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)playerData.Level + 10);
            mViewObj.TextRetreatTar.text = string.Format("突破目标: {0}", tarLevelUp.Name);
        }
        else
        {
            mViewObj.TextRetreatTar.text = string.Format("突破目标: {0}", "无");
        }
        // 道具需求
        if (levelUp.ItemNeed.Length > 0)
        {
            // ItemNeed holds an item id at [0] and a count at [1]. When the owned count is lower,
            // the line turns red and the requirement fails.
            mViewObj.TextItemNeed.text = string.Format("道具需求: {0}{1}个", Item.GetColorName(levelUp.ItemNeed[0]), levelUp.ItemNeed[1]);
            var itemNum = PlayerPrefsBridge.Instance.GetItemNum(levelUp.ItemNeed[0]);
            if (itemNum < levelUp.ItemNeed[1])
            {
                isEnouch = false;
                mViewObj.TextItemNeed.text = string.Format("<color=#FF0000FF>{0}</color>", mViewObj.TextItemNeed.text);
            }
        }
        else mViewObj.TextItemNeed.text = string.Format("道具需求:无");
        // 灵根需求
        var soulNeedLevel = HeroLevelUp.LevelUpFetcher.GetNextSoulNeedLv(levelUp.Level);
        // When no later level needs spirit roots, an empty array makes the line read "none".
        var soulNeed = (soulNeedLevel != null) ? soulNeedLevel.SoulNeed : new int[] { };
        if (soulNeed.Length > 0)
        {
            // soulNeed[0] is the number of kinds required and soulNeed[1] the spirit-root type.
            // The named target is the requiring level plus 10.
            var tarLevel = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(soulNeedLevel.Level + 10);
            var curNum = PlayerPrefsBridge.Instance.FormatAccessor.GetSoulCount(soulNeed[1]);
            mViewObj.TextSoulNeed.text = string.Format("灵根需求:突破至<color=#B86600FF>{0}</color>需要拥有<color=#B86600FF>{1}</color>种<color=#B86600FF>{2}</color>", tarLevel.Name, soulNeed[0], Soul.GetSoulName(soulNeed[1]));
            // The requirement blocks a retreat only once the current level has reached the
            // requiring level; before that, it is shown as information only.
            if (curNum < soulNeed[0] && levelUp.Level >= soulNeedLevel.Level)
            {
               isEnouch = false;
            }
        }
        else mViewObj.TextSoulNeed.text = string.Format("灵根需求:无");
        mViewObj.TextCurState.text = string.Format("当前境界: {0}", levelUp.Name);
        // The first matching case sets the text: ready, then not needed, then conditions not met.
        if (canRetreat && isEnouch) mViewObj.TextRetreatDemand.text = string.Format("闭关需求: {0}", "<color=#FF0000FF>立即闭关</color> ");
        else if (!canRetreat) mViewObj.TextRetreatDemand.text = string.Format("闭关需求: {0}", "无需闭关");
        else if (!isEnouch) mViewObj.TextRetreatDemand.text = string.Format("闭关需求: {0}", "条件未满足");
        mViewObj.TextSucessChance.text = string.Format("突破成功率: {0}%", GameUtils.GetRetreatProp(levelUp.CurStateRetreatProp, cave.RetreatProp));
        if (canRetreat && isEnouch)
        {
            // Only the Button component is toggled, and the label color shows the state.
            mViewObj.BtnRetreat.enabled = true;
            mViewObj.TextBtnRetreat.color = Color.white;
        }
        else
        {
            mViewObj.BtnRetreat.enabled = false;
            mViewObj.TextBtnRetreat.color = TUtility.Color_Btn_Disable;
        }

    }
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        
        base.CloseWindow(actionType);
    }
    /// <summary>
    /// Clears the button badge, then shows it again at a fixed offset only when the player can
    /// retreat.
    /// </summary>
    public override void FreshBadge()
    {
        base.FreshBadge();
        BadgeTips.SetBadgeViewFalse(mViewObj.BtnRetreat.transform);
        if (PlayerPrefsBridge.Instance.PlayerData.CanRetreat())
        {
            BadgeTips.SetBadgeView(mViewObj.BtnRetreat.transform, -15, -25);
        }
    }

    /// <summary>
    /// 界面数据及回调初始化
    /// </summary>
    void Init()
    {
        mViewObj.BtnRetreat.SetOnAduioClick(()=>
        {
            BtnEvt_RetreatStart();
        });
        // 界面刷新
        Fresh();

        // Starts guide step 15 on the retreat button while that step is unfinished and a retreat
        // is possible. The guide's action runs the same handler as a click.
        if (!Window_Guide.IsStepFinished((int)GuideStepNum._15) && PlayerPrefsBridge.Instance.PlayerData.CanRetreat())
        {
            Window_Guide.CheckGuide(
                (int)GuideStepNum._15,
                mViewObj.BtnRetreat.transform,
                mViewObj.BtnRetreat,
                () =>
                {
                    BtnEvt_RetreatStart();
                }, 0f);
        }
    }

    /// <summary>
    /// Opens the medicine picker directly only when cap info is initialised, a cap entry exists,
    /// and the level is below the cap. Every other case pulls fresh cap info first.
    /// </summary>
    public void BtnEvt_RetreatStart()
    {
        var accessor = PlayerPrefsBridge.Instance.LevelLimitAccessor;
        if (!accessor.IsInit)
        {
            GetLevelLimitInfo();
        }
        else
        {
            var limitLevel = LevelLimit.LevelLimitFetcher.GetLevelLimitByCopy(accessor.LimitIdx);
            if (limitLevel != null && (int)PlayerPrefsBridge.Instance.PlayerData.Level < limitLevel.Level)
            {
                OpenMedicineUse();
            }
            else
            {
                GetLevelLimitInfo();
            }
        }
        
    }
    /// <summary>
    /// The PullInfo handler is registered on GameClient for this one request, and S2C_PullInfo
    /// removes it again by registering null.
    /// </summary>
    void GetLevelLimitInfo()
    {
        UIRootMgr.Instance.IsLoading = true;
        // 拉取最新的等级上限信息
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.LevelLimitInfo));
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
    }

    /// <summary>
    /// Checks again that experience and the retreat flag allow a retreat. If the status message is
    /// shown, nothing opens. The picker's callback sends the chosen medicine index.
    /// </summary>
    void OpenMedicineUse()
    {
        var curLevelData = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
        var canRetreat = PlayerPrefsBridge.Instance.PlayerData.Exp >= curLevelData.Exp && curLevelData.Retreat;
        if (!canRetreat)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("你现在不需要闭关")) return;
        }
        UIRootMgr.Instance.OpenWindow<Window_MedicineUse>(WinName.Window_MedicineUse, CloseUIEvent.None)
            .OpenWindow(Item.ItemEffectType.Retreat, (drugIdx) =>
            {
                SendRetreatStart(drugIdx);
            });
    }
    private void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var pullInfo = MessageBridge.Instance.S2C_PullInfo(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        var limit = PlayerPrefsBridge.Instance.LevelLimitAccessor;
        var limitLevel = LevelLimit.LevelLimitFetcher.GetLevelLimitByCopy(limit.LimitIdx);
        // The level-cap window opens only when a cap entry exists, the cap is active, and the
        // level has reached it.
        if(limitLevel != null && limit.IsLimitStart && (int)PlayerPrefsBridge.Instance.PlayerData.Level >= limitLevel.Level)
        {
            UIRootMgr.Instance.OpenWindow<Window_LevelLimit>(WinName.Window_LevelLimit, CloseUIEvent.None).OpenWindow();
        }
        else
        {
            OpenMedicineUse();
        }
    }
    
    void SendRetreatStart(int drugIdx)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RetreatStart(drugIdx));
    }
    /// <summary>
    /// Clears IsLoading, resets the background of an open cave window, and reopens that window on
    /// its retreat tab, closing the current window.
    /// </summary>
    public void S2C_RetreatStart(BinaryReader ios)
    {
        NetPacket.S2C_RetreatStart msg = MessageBridge.Instance.S2C_RetreatStart(ios);
        UIRootMgr.Instance.IsLoading = false;
        var cave = UIRootMgr.Instance.GetOpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose);
        if (cave != null) cave.SetCaveBg(false);
        UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose, CloseUIEvent.CloseCurrent)
            .OpenWindow(WindowBig_CaveChoose.ChildTab.Retreat, true);
    }
}

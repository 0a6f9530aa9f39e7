/*
 * Shows one travel event in a detail window and walks the player through its chain of small
 * events. Init either shows the event's title page with a Start button or, when saved progress
 * exists, jumps straight to the current small event. BtnEvt_ChoosePlan fills in that small event's
 * condition, loot preview and buttons. Pressing Enter first ensures the loot data, then sends a
 * finish request and raises isLoading. The server reply, S2C_FinishTravelEvent, clears loading,
 * shows the real drops and a success or failure page, and binds OK either to close or to load the
 * next small event. curTravelEventIdx carries the event id from Init to that reply.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using NetPacket;
using System.IO;
using System.Linq;
using Common;

public class Window_HangEventDetial : WindowBase
{
    /// <summary>
    /// Built once on the first OpenWindow and reused on every later open.
    /// </summary>
    private ViewObj mViewObj;
    private int TravelSmallEventId;
    /// <summary>
    /// True from the moment a finish request is sent until the reply arrives or the window closes.
    /// While it is true, CloseWin and the Enter button show a notice instead of acting.
    /// </summary>
    private bool isLoading;
    /// <summary>
    /// Event id remembered by Init. The reply handler needs it because the reply carries only a
    /// position in the event's list. It stays -1 until Init runs.
    /// </summary>
    private int curTravelEventIdx = -1;
    /// <summary>
    /// The view cache is created before OpenWin and Init, so Init can write to the widgets on the
    /// very first open.
    /// </summary>
    public void OpenWindow(int eventId)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        this.Init(eventId);
    }
    /// <summary>
    /// Clears the pending flag so a reopened window does not start out blocked.
    /// </summary>
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        isLoading = false;
        base.CloseWindow(actionType);
    }
    /// <summary>
    /// Bound to the Exit button. While a request is pending it shows an OK-only box, and that box's
    /// callback raises the global loading indicator again through SetLoading instead of closing.
    /// </summary>
    public void CloseWin()
    {
        if (isLoading)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(() =>
            {
                SetLoading();
            }, "当前事件正在结算", Color.black);
            return;
        }
        CloseWindow();
    }

    /// <summary>
    /// A positive saved progress means the player is already partway through the chain, so the
    /// title page is skipped.
    /// </summary>
    public void Init(int eventId)
    {
        curTravelEventIdx = eventId;
        // An unknown event id logs an error and returns, leaving the widgets as they were.
        TravelEvent curTravelEvent = TravelEvent.TravelEventFetcher.GetTravelEventByCopy(eventId);
        if (curTravelEvent == null)
        {
            TDebug.LogError(string.Format("获取{0}==travelEvent失败", eventId));
            return;
        }
        int innerResult=PlayerPrefsBridge.Instance.GetTravelEventProgress(eventId);
        if (innerResult > 0)
        {
            BtnEvt_ChoosePlan(eventId, PlayerPrefsBridge.Instance.GetTravelSmallEvent(eventId).Idx);
        }
        else
        {
            mViewObj.TextEventName.text = curTravelEvent.Title;
            mViewObj.TextEventDescribe.text = curTravelEvent.Desc;
            this.mViewObj.BtnStart.gameObject.SetActive(true);
            this.mViewObj.PlanDetial.SetActive(false);
            this.mViewObj.TextResult.gameObject.SetActive(false);
            this.mViewObj.TextEventName.gameObject.SetActive(true);
            // The small-event index is read now and captured, so Start opens the small event that
            // was current when the window was set up.
            TravelSmallEvent curSEvent = PlayerPrefsBridge.Instance.GetTravelSmallEvent(eventId);
            int tempIndex = curSEvent.Idx;
            UIExtend.SetOnAduioClick(mViewObj.BtnStart, () => { BtnEvt_ChoosePlan(eventId, tempIndex); });
            // The mask closes the window only on the title page. BtnEvt_ChoosePlan clears this
            // handler again.
            UIExtend.SetOnClick(mViewObj.BtnMask, () => { CloseWindow(); });
        }
    }
    /// <summary>
    /// Restores the title-page layout by showing Start and hiding the plan panel. It does not touch
    /// any texts or handlers.
    /// </summary>
    public void BtnEvt_BackToPlaneChoose(int eventId)
    {
        this.mViewObj.BtnStart.gameObject.SetActive(true);
        this.mViewObj.PlanDetial.SetActive(false);
    }
    /// <summary>
    /// Switches to the plan page for one small event. The result widgets and OK are hidden, and
    /// Enter and Exit are shown. It then fills the name, description, condition and loot preview,
    /// and rebinds the buttons. It is used both for a fresh start and for moving on or retrying
    /// after a reply.
    /// </summary>
    public void BtnEvt_ChoosePlan(int eventId, int smallEventId)
    {
        this.mViewObj.BtnStart.gameObject.SetActive(false);
        this.mViewObj.PlanDetial.SetActive(true);
        this.mViewObj.TextResult.gameObject.SetActive(false);
        this.mViewObj.TextEventName.gameObject.SetActive(true);
        mViewObj.ButtonEnter.gameObject.SetActive(true);
        mViewObj.ButtonExit.gameObject.SetActive(true);
        mViewObj.ButtonOK.gameObject.SetActive(false);

       
        TravelSmallEventId = smallEventId;
        TravelSmallEvent curTravelSEvent = TravelSmallEvent.TravelSmallEventFetcher.GetTravelSmallEventByCopy(smallEventId);
        mViewObj.TextEventName.text = curTravelSEvent.Name;
        mViewObj.TextEventDescribe.text = curTravelSEvent.Desc;
        // Writes the requirement text for the small event into TextCondition.
        ShowAchieveCondition(curTravelSEvent);
        // 显示掉落信息
        int iLootId = curTravelSEvent.LootId;
        mViewObj.TextIncomeTitle.text = "完成奖励";
        mViewObj.TextIncomeTitle.gameObject.SetActive(true);
        // GetLootsId yields a map from goods index to loot type. A null result logs an error and
        // returns before any button below is rebound.
        var lootMapData = Loot.GetLootsId(new int[] { iLootId });
        if (lootMapData == null)
        {
            TDebug.LogError(string.Format("无效掉落，ID:{0}", iLootId));
            return;
        }
        // Keys are copied into a list so they can be indexed. Each preview row shows only a name,
        // with no amount. With two loot entries, rows 0 and 1 are filled and rows 2 and 3 are
        // hidden. Entries beyond the four rows are not shown.
        List<int> lootIdxs = new List<int>(lootMapData.Keys);
        for (int i = 0; i < mViewObj.TextIncomeList.Count; ++i)
        {
            if (i < lootMapData.Count)
            {
                int iIdx = lootIdxs[i];
                Loot.LootType iLootType = lootMapData[iIdx];
                string strGoodsName = TUtility.TryGetLootGoodsName(iLootType, iIdx);
                mViewObj.TextIncomeList[i].text = string.Format("{0}", strGoodsName);
                mViewObj.TextIncomeList[i].gameObject.SetActive(true);
            }
            else
            {
                mViewObj.TextIncomeList[i].gameObject.SetActive(false);
            }
        }

        //btn
        UIExtend.SetOnAduioClick(mViewObj.ButtonExit, CloseWin);
        // Enter is re-enabled and its tint reset to white every time a small event is shown.
        mViewObj.ButtonEnter.enabled = true;

        mViewObj.ButtonEnter.image.color = Color.white;
        mViewObj.TextBtnEnter.text = TUtility.GetTagStr(curTravelSEvent.BtnDesc);
        UIExtend.SetOnAduioClick(mViewObj.ButtonEnter, () => { BtnEvt_ButtonEnterClick(eventId, smallEventId); });
        // The finish reply handler is registered each time a small event is shown.
        RegisterNetCodeHandler(NetCode_S.FinishTravelEvent, S2C_FinishTravelEvent);
        BattleMgr.Instance.SetPveEndCallback((result) =>
        {

        });
        // Clearing the mask handler stops a tap outside the panel from closing the window during
        // the plan page.
        UIExtend.SetOnClick(mViewObj.BtnMask, null);
    }
    /// <summary>
    /// Refuses to run while a request is pending. Otherwise it asks Loot.EnsureGetGoodsDrop about
    /// the small event's loot id, and the finish request is sent from its callback. The request
    /// identifies only the travel event, not the small event.
    /// </summary>
    public void BtnEvt_ButtonEnterClick(int eventId, int smallEventId)
    {
        if (isLoading)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(() =>
            {
                SetLoading();
            }, "当前事件正在结算", Color.black);
            return;
        }
        TravelSmallEvent travelSmallEvent = TravelSmallEvent.TravelSmallEventFetcher.GetTravelSmallEventByCopy(smallEventId);
        int[] array = { travelSmallEvent.LootId };
        Loot.EnsureGetGoodsDrop(() =>
        {
            CallBack_FinishTravelEvent(eventId);
        }, array);
        
    }

    private void CallBack_FinishTravelEvent(int eventId)
    {
        var curTravelEvent = TravelEvent.TravelEventFetcher.GetTravelEventByCopy(eventId);
        // Both the global loading indicator and the local flag are raised only after the request
        // is sent. They stay up until S2C_FinishTravelEvent clears them.
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_FinishTravelEvent(eventId));
        UIRootMgr.Instance.IsLoading = true;
        isLoading = true;
    }
    /// <summary>
    /// Raises the global loading indicator again, but only if a request is still pending.
    /// </summary>
    private void SetLoading()
    {
        if (isLoading)
        {
            UIRootMgr.Instance.IsLoading = true;
        }
    }
    /// <summary>
    /// Handles the finish reply. It clears both loading flags first, then rebuilds the page into
    /// its result state.
    /// </summary>
    public void S2C_FinishTravelEvent(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        isLoading = false;
        //获得掉落信息
        NetPacket.S2C_FinishTravelEvent msg = MessageBridge.Instance.S2C_FinishTravelEvent(ios);
        // When drops are present they go to the lobby drop popup and also into the income rows,
        // this time with amounts. When drops are null, the rows keep the earlier preview.
        if (msg.GoodsDrops != null)
        {
            MainUIMgrContainer.LobbyUI.ShowDropInfo(msg.GoodsDrops, string.Empty);
            mViewObj.TextIncomeTitle.text = "获得奖励";
            for (int i = 0; i < mViewObj.TextIncomeList.Count; ++i)
            {
                if (i < msg.GoodsDrops.Length)
                {
                    int iIdx = msg.GoodsDrops[i].GoodsIdx;
                    Loot.LootType iLootType = msg.GoodsDrops[i].MyType;
                    string strGoodsName = TUtility.TryGetLootGoodsName(iLootType, iIdx);
                    // A drop named N with amount 3 is shown as "N×3".
                    mViewObj.TextIncomeList[i].text = string.Format("{0}×{1}", strGoodsName, msg.GoodsDrops[i].Amount);
                    mViewObj.TextIncomeList[i].gameObject.SetActive(true);
                }
                else
                {
                    mViewObj.TextIncomeList[i].gameObject.SetActive(false);
                }
            }
        }
        

        // On success, EventIndex points one past the small event just finished. On failure, it
        // points at the small event just attempted. With EventList [a,b,c], a success with
        // EventIndex 1 means a was finished, and a failure with EventIndex 1 means b failed.
        TravelEvent travel = TravelEvent.TravelEventFetcher.GetTravelEventByCopy(curTravelEventIdx);
        int curSmallEventId=0;
        if (msg.IsSucessed == true)
        {
            curSmallEventId= travel.EventList[msg.EventIndex-1];
        }
        else
        {
            curSmallEventId = travel.EventList[msg.EventIndex];
        }
        TravelSmallEvent tSEvent = TravelSmallEvent.TravelSmallEventFetcher.GetTravelSmallEventByCopy(curSmallEventId);
        if (msg.IsSucessed)
        {
            AppEvtMgr.Instance.SendNotice(new EvtItemData(EvtType.FinishTravelEvent, curSmallEventId.ToString()), curSmallEventId);
            mViewObj.TextResult.text = "成功";
            mViewObj.TextEventDescribe.text = tSEvent.WinDesc;
            // The success branch checks whether EventIndex has reached the list length. With three
            // small events, a success with EventIndex 3 binds OK to close the window. A lower
            // index binds OK to open EventList[EventIndex], the next small event.
            if (msg.EventIndex >= travel.EventList.Length)
            {
                UIExtend.SetOnAduioClick(mViewObj.ButtonOK, () => { CloseWindow(); });
            }
            else
            {
                UIExtend.SetOnAduioClick(mViewObj.ButtonOK, () => {BtnEvt_ChoosePlan(curTravelEventIdx, travel.EventList[msg.EventIndex]); });
            }
            mViewObj.TextIncomeTitle.gameObject.SetActive(true);
        }
        else
        {
            mViewObj.TextResult.text = "失败";
            mViewObj.TextEventDescribe.text = tSEvent.LoseDesc;
            // After a failure, OK reopens the same small event that just failed, so the player can
            // retry.
            UIExtend.SetOnAduioClick(mViewObj.ButtonOK, () => { BtnEvt_ChoosePlan(curTravelEventIdx, travel.EventList[msg.EventIndex]); });
            // The income title is hidden on failure. Any income rows set above stay as they are.
            mViewObj.TextIncomeTitle.gameObject.SetActive(false);
        }
        // Result layout: the plan controls, condition and name are hidden, and only OK and the
        // result text remain.
        mViewObj.ButtonEnter.gameObject.SetActive(false);
        mViewObj.ButtonExit.gameObject.SetActive(false);
        mViewObj.TextCondition.gameObject.SetActive(false);
        mViewObj.TextEventName.gameObject.SetActive(false);
        
        mViewObj.ButtonOK.gameObject.SetActive(true);
        mViewObj.TextResult.gameObject.SetActive(true);
    }
    /// <summary>
    /// Builds the requirement text from eventType and the EventTypeMisc slots. Level uses [0] as
    /// the level. Time uses [0] and [1] as hours. Money, Goods and Attribute use [0] as the kind
    /// and [1] as the amount. AuxSkill uses [0] as the skill type and [1] as the level id. Event
    /// uses [0] as a small-event id. A type not listed leaves the text empty.
    /// </summary>
    private void ShowAchieveCondition(TravelSmallEvent sEvent)
    {
        TravelSmallEvent.EventType eventType = sEvent.eventType;
        string strAchieveCondition = string.Empty;
        switch (eventType)
        {
            case TravelSmallEvent.EventType.Level:
                strAchieveCondition = string.Format("等级达到{0}级", sEvent.EventTypeMisc[0]);
                break;
            case TravelSmallEvent.EventType.Time:
                strAchieveCondition = string.Format("{0}点至{1}点之间", sEvent.EventTypeMisc[0], sEvent.EventTypeMisc[1]);
                break;
            case TravelSmallEvent.EventType.Money:
                // A wealth kind other than the three listed leaves the text empty.
                switch ((GamePlayer.WealthType)sEvent.EventTypeMisc[0])
                {
                    case GamePlayer.WealthType.Diamond:
                        strAchieveCondition = string.Format("拥有仙玉超过{0}", sEvent.EventTypeMisc[1]);
                        break;
                    case GamePlayer.WealthType.Gold:
                        strAchieveCondition = string.Format("拥有灵石超过{0}", sEvent.EventTypeMisc[1]);
                        break;
                    case GamePlayer.WealthType.Potentail:
                        strAchieveCondition = string.Format("拥有潜能超过{0}", sEvent.EventTypeMisc[1]);
                        break;
                }
                break;
            case TravelSmallEvent.EventType.Goods:
                Item curItem = Item.ItemFetcher.GetItemByCopy(sEvent.EventTypeMisc[0]);
                // An unknown item returns before anything is written, so TextCondition keeps its
                // previous text and visibility.
                if (curItem == null)
                {
                    return;
                }
                // Shows the owned count against the needed count. Owning 2 when 5 are needed gives
                // "Name:2/5".
                strAchieveCondition = string.Format("{0}:{1}/{2}", curItem.Name, PlayerPrefsBridge.Instance.GetItemNum(sEvent.EventTypeMisc[0]), sEvent.EventTypeMisc[1]);
                break;
            case TravelSmallEvent.EventType.Attribute:
                // The stored attribute number is narrowed to a byte before it is cast to PromType.
                strAchieveCondition = string.Format("{0}达到{1}",TUtility.TryGetAttrTypeStr((PromType)((byte)sEvent.EventTypeMisc[0])), sEvent.EventTypeMisc[1]);
                break;
            case TravelSmallEvent.EventType.Rand:
                strAchieveCondition = "全靠手气";
                break;
            case TravelSmallEvent.EventType.AuxSkill:
                // The level is shown by the name of the AuxSkillLevel entry found for that level
                // and skill type.
                AuxSkillLevel curAux = AuxSkillLevel.AuxSkillFetcher.GetAuxSkilleByCopy(sEvent.EventTypeMisc[1], 
                    (AuxSkillLevel.SkillType)sEvent.EventTypeMisc[0]);
                strAchieveCondition = string.Format("{0}等级达到{1}",TUtility.TryGetAuxSkillTypeStr((AuxSkillLevel.SkillType)sEvent.EventTypeMisc[0]), curAux.Name);
                break;
            case TravelSmallEvent.EventType.PVE:
                strAchieveCondition = "战斗胜利";
                break;
            case TravelSmallEvent.EventType.Event:
                TravelSmallEvent curEvent = TravelSmallEvent.TravelSmallEventFetcher.GetTravelSmallEventByCopy(sEvent.EventTypeMisc[0]);
                strAchieveCondition = string.Format("完成\"{0}\"事件", curEvent.Name);
                break;

        }
        mViewObj.TextCondition.text = strAchieveCondition;
        mViewObj.TextCondition.gameObject.SetActive(true);
    }
    /// <summary>
    /// Tests the player against the small event's condition. When the condition is unmet, it
    /// returns false only if ShowStatus returns true, and returns true otherwise. Rand, AuxSkill,
    /// PVE, Event and any other type always pass.
    /// </summary>
    private bool BoolCanFinishEvent(int smallEventID)
    {
        TravelSmallEvent sEvent = TravelSmallEvent.TravelSmallEventFetcher.GetTravelSmallEventByCopy(smallEventID);
        int[] iArrData = sEvent.EventTypeMisc;
        TravelSmallEvent.EventType eventType = sEvent.eventType;
        switch (eventType)
        {
            case TravelSmallEvent.EventType.Level:
                if (PlayerPrefsBridge.Instance.PlayerData.Level<iArrData[0])
                {
                    if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU))
                        return false;
                    else
                        return true;
                }
                else
                    return true;
            case TravelSmallEvent.EventType.Time:
                // The current hour is rounded up whenever any time has passed within it. At
                // 14:00:00.000 the hour is 14, and at 14:00:01 it is 15.
                DateTime date = TUtility.ConvertToDateTime(AppTimer.CurTimeStampMsSecond);
                int iCurHour = date.Hour;
                if (date.Minute>0||date.Second>0||date.Millisecond>0)
                {
                    iCurHour++;
                }
                // The rounded hour must lie within [0]..[1], both ends included. With a 9–17
                // window, 16:30 rounds to 17 and passes, while 17:10 rounds to 18 and fails.
                if (iCurHour<iArrData[0]||iCurHour>iArrData[1])
                {
                    if (UIRootMgr.Instance.MessageBox.ShowStatus("不在指定时间内，无法完成事件"))
                        return false;

                }
                return true;
            case TravelSmallEvent.EventType.Money:
                switch ((GamePlayer.WealthType)iArrData[0])
                {
                    case GamePlayer.WealthType.Diamond:
                        if (PlayerPrefsBridge.Instance.PlayerData.Diamond < iArrData[1])
                        {
                            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU))
                            {
                                return false;
                            }else
                                return true;
                        }
                        else
                            return true;
                    case GamePlayer.WealthType.Gold:
                        if (PlayerPrefsBridge.Instance.PlayerData.Gold < iArrData[1])
                        {
                            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU))
                            {
                                return false;
                            }
                            else
                                return true;
                        }
                        else
                            return true;
                    case GamePlayer.WealthType.Potentail:
                        if (PlayerPrefsBridge.Instance.PlayerData.Potential < iArrData[1])
                        {
                            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_QIAN_NENG_BU_ZU))
                            {
                                return false;
                            }
                            else
                                return true;
                        }
                        else
                            return true;
                }
                return true;
            case TravelSmallEvent.EventType.Goods:
                // A missing item counts the same as having too few.
                Item curItem = PlayerPrefsBridge.Instance.GetItemByIdx(iArrData[0]);
                if (curItem==null||curItem.CurNum < iArrData[1])
                {
                    if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_DAO_JU_BU_ZU))
                        return false;
                        
                }
                return true;
            case TravelSmallEvent.EventType.Attribute:
                // The attribute kind is narrowed through byte, the same way ShowAchieveCondition
                // does it.
                PromType promType = (PromType)((byte)iArrData[0]);
                int curAttr = PlayerPrefsBridge.Instance.PlayerData.GetPromTypeNum(promType);
                if (curAttr<iArrData[1])
                {
                    if (UIRootMgr.Instance.MessageBox.ShowStatus("属性值不满足"))
                        return false;
                }
                return true;
            case TravelSmallEvent.EventType.Rand:
                return true;
            case TravelSmallEvent.EventType.AuxSkill:
                return true;
            case TravelSmallEvent.EventType.PVE:
                return true;
            case TravelSmallEvent.EventType.Event:
                return true;

        }
        return true;
    }

    /// <summary>
    /// Widget cache looked up by name in the view once per window. The four income texts are
    /// gathered in order into TextIncomeList, so the loops can treat them as rows 0 to 3.
    /// </summary>
    public class ViewObj
    {
        public GameObject PlanDetial;
        public Text TextEventName;
        public Text TextEventDescribe;
        public Button ButtonEnter;
        public Text TextIncomeTitle;
        public Text TextIncome0;
        public Text TextIncome1;
        public Text TextIncome2;
        public Text TextIncome3;
        public List<Button> BtnPlaneList;
        public List<Text> TextPlaneDes;
        public List<Text> TextIncomeList;
        public Text TextCondition;
        public Text TextBtnEnter;
        public Text TextResult;
        public Button ButtonExit;
        public Button ButtonOK;
        public Button BtnStart;
        public Button BtnMask;

        public ViewObj(UIViewBase view)
        {
            PlanDetial = view.GetCommon<GameObject>("PlanDetial");
            TextEventName = view.GetCommon<Text>("TextEventName");
            TextEventDescribe = view.GetCommon<Text>("TextEventDescribe");
            ButtonEnter = view.GetCommon<Button>("ButtonEnter");
            TextIncomeTitle = view.GetCommon<Text>("TextIncomeTitle");
            TextIncome0 = view.GetCommon<Text>("TextIncome0");
            TextIncome1 = view.GetCommon<Text>("TextIncome1");
            TextIncome2 = view.GetCommon<Text>("TextIncome2");
            TextIncome3 = view.GetCommon<Text>("TextIncome3");
            TextCondition = view.GetCommon<Text>("TextCondition");
            TextBtnEnter = view.GetCommon<Text>("TextBtnEnter");
            TextResult = view.GetCommon<Text>("TextResult");
            ButtonExit = view.GetCommon<Button>("ButtonExit");
            ButtonOK = view.GetCommon<Button>("ButtonOK");
            BtnStart = view.GetCommon<Button>("BtnStart");
            BtnMask = view.GetCommon<Button>("BtnMask");
            // These two lists start empty.
            BtnPlaneList = new List<Button>();
            TextPlaneDes = new List<Text>();
            TextIncomeList = new List<Text>();
            TextIncomeList.Add(TextIncome0);
            TextIncomeList.Add(TextIncome1);
            TextIncomeList.Add(TextIncome2);
            TextIncomeList.Add(TextIncome3);
        }
    }
}

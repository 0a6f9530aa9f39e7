/*
 * Shows one travel site while the player is away: its name and description, a row for each site
 * event with a progress bar, a clock of in-game months, and a looping feed of travel chatter.
 * OpenWindow records the travel, sets the origin flag and calls Init. Init loads the dialogue,
 * binds the buttons and registers InitEvent as the handler for travel-event and botting snapshots;
 * CloseWindow removes the same two handlers. InitEvent reads the event list and the next pending
 * event from PlayerPrefsBridge, InitEvents builds or reuses the rows, and FreshTime fills the
 * countdown of the row whose id matches the pending event. Update drives both the clock refresh
 * and the chatter feed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using NetPacket;

public class Window_HangUpDetial : WindowBase
{
    ViewObj mViewObj;
    //事件列表
    List<EventItemObj> mEventItemList;
    //当前据点
    Travel mCurTravel;
    
    /// <summary>
    /// Dialogue lines of the travel. Index 0 is shown once on an origin entry, and indexes 1 to 3
    /// loop after that.
    /// </summary>
    private string[] mTravelDia;
    private bool isOriginTravel;//是否是初始化进入游历(旅途小话)

    /// <summary>
    /// The event that refreshes next and the time it is due, in the same milliseconds as
    /// AppTimer.CurTimeStampMsSecond. InitNextFreshEvent sets both and FreshTime reads them.
    /// </summary>
    private TravelEvent mNextFreshEvent;
    private long mNextFreshTime;

    //台词继续下一句计时
    private long eventTimeCount = 0;
    //领取经验计时
    private long ExpTimeCount = 0;

    /// <summary>
    /// Next dialogue index for the looping feed. It starts at 1 so that index 0 stays reserved for
    /// the origin line.
    /// </summary>
    private int tempCount = 1;

    public Window_HangUpDetial()
    { }

    public void OpenWindow(int travelId, bool isOrigin = false)
    {
        mCurTravel = Travel.TravelFetcher.GetTravelByCopy(travelId);
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        // Set before Init, because Init reads it to decide whether to reload the dialogue lines.
        isOriginTravel = isOrigin;
        Init(travelId);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapShotTravelEvent, InitEvent);
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapShotTravelBotting, InitEvent);

        base.CloseWindow(actionType);
    }

    public void Init(int travelId)
    {
        Travel travel = Travel.TravelFetcher.GetTravelByCopy(travelId);

        // Dialogue is loaded on the first open or on an origin entry. Any other reopen keeps the
        // lines already held, even for a different travel id.
        if (travel != null && (mTravelDia == null || isOriginTravel))
        {
            mTravelDia = travel.Dialog;
        }

        // Each Init registers these handlers and CloseWindow removes them, so snapshot updates
        // rebuild the event list only while the window is open.
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapShotTravelEvent, InitEvent);
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapShotTravelBotting, InitEvent);

        mViewObj.TextScrollView.AddNewTextLine(String.Empty, true);
        
        if (travel == null)
        {
            TDebug.LogError(String.Format("获取Travel失败==={0}",travelId));
            return;
        }
        mViewObj.TextHangSite.text = travel.Name;
        mViewObj.TextSiteDecs.text = "　　"+travel.Desc;

        UIExtend.SetOnAduioClick(mViewObj.ButtonExit, () =>
        {
            BtnEvt_ButtonExitClick();
        });
        UIExtend.SetOnAduioClick(mViewObj.ButtonSiteEvents, BtnEvt_SiteEventsClick);

        // Points guide step 10 at the event area until that step is done. Step 11 is chained from
        // EventItemObj.Init.
        if (!Window_Guide.IsStepFinished(GuideStepNum._10.ToInt()))
        {
            Window_Guide.CheckGuide(GuideStepNum._10.ToInt(), mViewObj.TravelEvent.transform, null, ()=> { });
        }

        InitEvent();
    }

    public void InitEvent()
    {
        mViewObj.ResetSiteScroll();

        if (mCurTravel == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("游历异常，请重新登录后重试", Color.black);
            return;
        }

        //获取XX游历的XX事件
        List<TravelEvent> eventsList = new List<TravelEvent>();
        // Rows come from the player's stored event copy for this travel, with the id of the
        // pending event passed in.
        eventsList = TravelEvent.GetTravelEvents(mCurTravel.Idx, PlayerPrefsBridge.Instance.GetTravelEventsCopy(),
                PlayerPrefsBridge.Instance.TravelAccessor.NextEvent);

        InitEvents(eventsList);

        InitNextFreshEvent(PlayerPrefsBridge.Instance.TravelAccessor.NextEvent, PlayerPrefsBridge.Instance.TravelAccessor.NextEventTime);
    }

    public void InitEvents(List<TravelEvent> travelEvent)
    {
        // A null list means no events remain, so every pooled row is hidden and the finish mark is
        // shown. An empty but non-null list instead hides all rows and leaves the mark off.
        if (travelEvent == null)
        {
            if (mEventItemList != null)
            {
                for (int i = 0; i < mEventItemList.Count; i++)
                {
                    mEventItemList[i].gameobject.SetActive(false);
                }
            }
            
            mViewObj.MarkFinish.SetActive(true);
            return;
        }
        mViewObj.MarkFinish.SetActive(false);

        if (mEventItemList == null)
        {
            mEventItemList = new List<EventItemObj>();
        }
        //加载prefab
        for (int i = mEventItemList.Count; i < travelEvent.Count; i++)
        {
            GameObject gameobject = GameObject.Instantiate(mViewObj.Part_ItemHangEvent);
            TUtility.SetParent(gameobject.transform, mViewObj.EventItemRoot.transform, false);
            EventItemObj itemObj = new EventItemObj(gameobject.GetComponent<UIViewBase>());
            mEventItemList.Add(itemObj);
        }
        //初始化数据
        for (int i = 0; i < travelEvent.Count; i++)
        {
            mEventItemList[i].gameobject.SetActive(true);
            mEventItemList[i].Init(travelEvent[i]);
            // Copied to a local so each click lambda keeps its own id. The loop variable i is
            // shared by all the lambdas and ends at travelEvent.Count.
            int tempID = travelEvent[i].Idx;
            UIExtend.SetOnAduioClick(mEventItemList[i].ButtonDetial, () =>
            {
                BtnEvt_EventItemClick(tempID);
            });
        }

        // Rows left over from a longer earlier list are hidden, not destroyed.
        for (int i = travelEvent.Count; i < mEventItemList.Count; i++)
        {
            mEventItemList[i].gameobject.SetActive(false);
        }
    }

    public void InitNextFreshEvent(int eventId, long time)
    {
        // An id of 0 or below means there is no pending event, which makes FreshTime return before
        // its row loop.
        if (eventId > 0)
        {
            mNextFreshEvent = TravelEvent.TravelEventFetcher.GetTravelEventByCopy(eventId);
        }
        else
        {
            mNextFreshEvent = null;
        }
        mNextFreshTime = time;
        FreshTime();
    }

    public void FreshTime()
    {
        long curTime = AppTimer.CurTimeStampMsSecond;
        long originTime = AppTimer.OriginTime;

        // Elapsed seconds since AppTimer.OriginTime. A day is 86400 s and each in-game month
        // within it is 7200 s, so a day holds 12 months. At 93600 s, day is 1, the 7200 s
        // remainder gives month 1, and the label shows 2月.
        int timeSpend = (int)((curTime - originTime) / 1000);

        int day = timeSpend / 86400;
        int month = ((timeSpend - 86400 * day) / 7200);
        
        mViewObj.TimeText.text = string.Format("当前修真月: {0}月", month+1);

        if (mNextFreshEvent == null)
        {
            return;
        }

        for (int i = 0; i < mEventItemList.Count; i++)
        {
            if (mEventItemList[i].TravelEventId == mNextFreshEvent.Idx)
            {
                // timeSpend is reused here for the seconds left until the pending event.
                timeSpend = (int)((mNextFreshTime - curTime) / 1000);

                if (timeSpend <= 0)
                {
                    mEventItemList[i].ProScroll.Fresh(1, "00:00:00", String.Empty);
                }
                else
                {
                    // The fill is 1 minus the seconds left divided by the travel's EventTime after
                    // ToFloat_1000. If that value is 600 and 150 s are left, the bar is 0.75 full.
                    mEventItemList[i].ProScroll.Fresh(1 - timeSpend / mCurTravel.EventTime.ToFloat_1000(), TUtility.TimeSecondsToDayStr_LCD(timeSpend), String.Empty);
                }
            }
        }
    }

    private void Update()
    {
        // The clock and the countdown update on every 30th frame only.
        if (Time.frameCount%30 == 0)
        {
            FreshTime();
        }

        //更新旅途小话
        if (eventTimeCount == 0)
        {
            // A zero stamp starts a new 1.5 s wait. When the wait ends the stamp is cleared and
            // one line is shown, so the following frame starts the next wait.
            eventTimeCount = (long)AppTimer.CurTimeStampMsSecond;
        }
        else if (AppTimer.CurTimeStampMsSecond - eventTimeCount >= 1500)
        {
            eventTimeCount = 0;
            TravelDes();
        }
    }

    private void TravelDes()
    {
        // The origin line is shown once, then the flag is cleared so that later calls loop.
        if (isOriginTravel)
        {
            if (mTravelDia!=null && mTravelDia.Length>0 && mTravelDia[0]!=null)
            {
                FreshTravelMsg("　　" + this.mTravelDia[0]);
                isOriginTravel = false;
            }
        }
        else
        {
            // Looping needs at least two lines, because index 0 is skipped.
            if (mTravelDia!=null && mTravelDia.Length > 1)
            {
                if (tempCount >= mTravelDia.Length)
                {
                    tempCount = 1;
                }
                FreshTravelMsg("　　" + this.mTravelDia[tempCount]);
                tempCount++;
                if (tempCount > 3)
                {
                    tempCount = 1;
                }
            }
        }
    }

    private void TravelExp()
    {
        // Random.Range with int arguments excludes the upper bound, so the amount is 4, 5 or 6.
        FreshTravelMsg("<color=#1F4EBDFF>获得" + UnityEngine.Random.Range(4, 7) + "经验</color>");
    }

    public void FreshTravelMsg(string msg)
    {
        mViewObj.TextScrollView.AddNewTextLine(msg);
        mViewObj.TextScrollView.MoveBottom();
    }


    public void     BtnEvt_EventItemClick(int eventID)
    {
        UIRootMgr.Instance.OpenWindow<Window_HangEventDetial>(WinName.Window_HangEventDetial).OpenWindow(eventID);
    }

    public void BtnEvt_ButtonExitClick()
    {
        UIRootMgr.Instance.OpenWindow<WindowBig_WorldChoose>(WinName.WindowBig_WorldChoose,CloseUIEvent.CloseAll).OpenWindow(
            WindowBig_WorldChoose.ChildTab.Travel);
    }

    public void BtnEvt_SiteEventsClick()
    {
        // Loading stays on until the PullInfo reply reaches S2C_PullInfo.
        UIRootMgr.Instance.IsLoading = true;
        RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.TravelEventHistory));
    }

    /// <summary>
    /// Reads the reply, clears loading and opens the site event history for the current travel.
    /// </summary>
    public void S2C_PullInfo(BinaryReader ios)
    {
        S2C_PullInfo msg = MessageBridge.Instance.S2C_PullInfo(ios);
        UIRootMgr.Instance.IsLoading = false;
        UIRootMgr.Instance.OpenWindow<Window_HangSiteEvents>(WinName.Window_HangSiteEvents, CloseUIEvent.None).OpenWindow(mCurTravel.Idx);
    }


    /// <summary>
    /// Widgets looked up once by name from the window's UIViewBase on the first OpenWindow.
    /// </summary>
    public class ViewObj
    {
        //游历事件prefab
        public GameObject Part_ItemHangEvent;
        //当前据点
        public Text TextHangSite;
        //事件text滚动框
        public TextScroller TextScrollView;
        //游历事件
        public GridLayoutGroup EventItemRoot;
        //中间事件根节点
        public Transform TravelEvent;

        public Button ButtonExit;

        public Button ButtonSiteEvents;

        public Text TextSiteDecs;

        public Text TimeText;

        public GameObject MarkFinish; 

        public ScrollRect EventScrollView;

        public ViewObj(UIViewBase view)
        {
            //事件prefab
            Part_ItemHangEvent = view.GetCommon<GameObject>("Part_ItemHangEvent");
            //据点名称
            TextHangSite = view.GetCommon<Text>("TextHangSite");
            //事件text滚动框
            TextScrollView = view.GetCommon<TextScroller>("TextScrollView");
            //游历事件
            EventItemRoot = view.GetCommon<GridLayoutGroup>("EventItemRoot");

            TimeText = view.GetCommon<Text>("TimeText");

            ButtonExit = view.GetCommon<Button>("ButtonExit");

            ButtonSiteEvents = view.GetCommon<Button>("ButtonSiteEvents");

            TextSiteDecs = view.GetCommon<Text>("TextSiteDecs");

            MarkFinish = view.GetCommon<GameObject>("MarkFinish"); 

            TravelEvent = view.GetCommon<Transform>("TravelEvent");

            EventScrollView = view.GetCommon<ScrollRect>("EventScrollView");
        }

        public void ResetSiteScroll()
        {
            // Puts the event grid back at a fixed anchored position, so a rebuilt list starts in
            // the same place.
            EventItemRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(-527f, 0);
        }
    }

    /// <summary>
    /// One pooled event row. Its TravelEventId is what FreshTime matches against the pending event.
    /// </summary>
    public class EventItemObj
    {
        //名字
        public Text TextEventName;
        //具体信息按钮
        public Button ButtonDetial;
        //进度条
        public ProgressScrollFilled ProScroll;

        public GameObject gameobject;

        public int TravelEventId;

        public EventItemObj(UIViewBase view)
        {
            TextEventName = view.GetCommon<Text>("TextEventName");
            ButtonDetial = view.GetCommon<Button>("ButtonDetial");
            ProScroll = view.GetCommon<ProgressScrollFilled>("ProScroll");
            gameobject = view.gameObject;
        }

        /// <summary>
        /// Sets a row from an event. The badge is cleared first because rows are reused and may
        /// still carry one from an earlier event.
        /// </summary>
        public void Init(TravelEvent travelEvent)
        {
            //清空角标
            BadgeTips.SetBadgeViewFalse(ButtonDetial.transform);
            TextEventName.text = travelEvent.Name;
            TravelEventId = travelEvent.Idx;
            // Doing shows the detail button with a badge and a full bar. Untrigger hides the
            // button and shows an empty bar labelled 未触发. WaitTrigger hides the button with a full
            // bar. Any other state changes neither the button nor the bar.
            if (travelEvent.State == TravelEvent.EventState.Doing)
            {
                ButtonDetial.gameObject.SetActive(true);
                //角标可获得
                BadgeTips.SetBadgeView(ButtonDetial.transform, 68, -25);

                // When guide step 11 is unfinished and targets this event, step 10 is closed and
                // step 11 points at this button. Completing step 11 invokes the button's click.
                if (!Window_Guide.IsStepFinished(GuideStepNum._11.ToInt())
                    && TravelEventId == GuideStep.TryGetParam(GuideStepNum._11.ToInt()))
                {
                    Window_Guide.FinishGuideByOut(GuideStepNum._10.ToInt(),()=> {
                        Window_Guide.CheckGuide(GuideStepNum._11.ToInt(), ButtonDetial.transform, ButtonDetial, () => {
                            ButtonDetial.onClick.Invoke();
                        });
                    });
                }

                ProScroll.Fresh(1, "00:00:00", String.Empty);
            }
            else if (travelEvent.State == TravelEvent.EventState.Untrigger)
            {
                ButtonDetial.gameObject.SetActive(false);
                ProScroll.Fresh(0, "未触发", String.Empty);
            }
            else if (travelEvent.State == TravelEvent.EventState.WaitTrigger)
            {
                ButtonDetial.gameObject.SetActive(false);
                ProScroll.Fresh(1, "00:00:00", String.Empty);
            }
        }
    }
}

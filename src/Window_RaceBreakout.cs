/*
 * Drives the elite breakout race window, which has four day tabs, two group panels per day and a
 * battle playback popup. Choosing a day either renders the cached groups for that day or first
 * asks the server for them, and the reply handlers then re-render the tab held in curDayTab. A
 * timer checked in Update watches the next battle timestamp and pulls fresh race info once it
 * passes, as long as today's tab is shown. The playback popup pages through finished rounds of one
 * group, fetching each round's history on demand and building one row per battle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//精英赛
public class Window_RaceBreakout : WindowBase
{
    /// <summary>
    /// Tab values double as indexes into ViewObj.BtnTab and TextBtnList, and tab N shows groups N*2
    /// and N*2+1 from BreakoutGroupDic.
    /// </summary>
    public enum ChildTab
    {
        Day0,
        Day1,
        Day2,
        Day3,
        Max
    }
    public class ViewObj
    {
        public Button BtnQA;
        public Transform PanelPrediction;
        public GameObject Panel_BattlePlayBack;
        public Transform PanelRace;
        public Text TextTitle;
        public Transform PanelBreakoutInfo0;
        public Transform PanelBreakoutInfo1;

        public Button BtnDay0;
        public Button BtnDay1;
        public Button BtnDay2;
        public Button BtnDay3;

        public Text TextBtnDay0;
        public Text TextBtnDay1;
        public Text TextBtnDay2;
        public Text TextBtnDay3;
        public List<Button> BtnTab;
        public List<Text> TextBtnList;

        public ViewObj(UIViewBase view)
        {
            BtnQA = view.GetCommon<Button>("BtnQA");
            PanelPrediction = view.GetCommon<Transform>("PanelPrediction");
            Panel_BattlePlayBack = view.GetCommon<GameObject>("Panel_BattlePlayBack");
            PanelRace = view.GetCommon<Transform>("PanelRace");
            TextTitle = view.GetCommon<Text>("TextTitle");
            PanelBreakoutInfo0 = view.GetCommon<Transform>("PanelBreakoutInfo0");
            PanelBreakoutInfo1 = view.GetCommon<Transform>("PanelBreakoutInfo1");
            BtnDay0 = view.GetCommon<Button>("BtnDay0");
            BtnDay1 = view.GetCommon<Button>("BtnDay1");
            BtnDay2 = view.GetCommon<Button>("BtnDay2");
            BtnDay3 = view.GetCommon<Button>("BtnDay3");
            TextBtnDay0 = view.GetCommon<Text>("TextBtnDay0");
            TextBtnDay1 = view.GetCommon<Text>("TextBtnDay1");
            TextBtnDay2 = view.GetCommon<Text>("TextBtnDay2");
            TextBtnDay3 = view.GetCommon<Text>("TextBtnDay3");

            TextBtnList = new List<Text>();
            TextBtnList.Add(TextBtnDay0);
            TextBtnList.Add(TextBtnDay1);
            TextBtnList.Add(TextBtnDay2);
            TextBtnList.Add(TextBtnDay3);

            BtnTab = new List<Button>();
            BtnTab.Add(BtnDay0);
            BtnTab.Add(BtnDay1);
			BtnTab.Add(BtnDay2);
			BtnTab.Add(BtnDay3);
        }
        /// <summary>
        /// Highlights the chosen tab's label and disables its button so the open tab cannot be
        /// clicked again, and resets every other tab. BtnTab is indexed by the same i, so both
        /// lists must keep the same length and order.
        /// </summary>
        public void SelectTabBtn(ChildTab child)
        {
            if (this.TextBtnList == null)
            {
                return;
            }
            for (int i = 0, max = TextBtnList.Count; i < max; ++i)
            {
                if ((int)child == i)
                {
                    TextBtnList[i].color = TUtility.Color_Tab_Select;
                    BtnTab[i].enabled = false;
                }
                else
                {
                    TextBtnList[i].color = Color.white;
                    BtnTab[i].enabled = true;
                }
            }
        }
    }
    public class PlayBackItem : SmallViewObj
    {
        public Text TextNameL;
        public Text TextNameR;
        public Text TextResultL;
        public Text TextResultR;
        public Text TextRound;
        public Button BtnPlay;

        /// <summary>
        /// Binding is skipped when View is already set, so a pooled item that is reused keeps its
        /// first lookups.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);
            TextNameL = view.GetCommon<Text>("TextNameL");
            TextNameR = view.GetCommon<Text>("TextNameR");
            TextResultL = view.GetCommon<Text>("TextResultL");
            TextResultR = view.GetCommon<Text>("TextResultR");
            TextRound = view.GetCommon<Text>("TextRound");
            BtnPlay = view.GetCommon<Button>("BtnPlay");
        }
    }
    public class RacePlayerItem : SmallViewObj
    {
        public Text TextSect0;
        public Text TextName0;
        public Text TextWinNum0;

        public Text TextSect1;
        public Text TextName1;
        public Text TextWinNum1;

        public GameObject MarkBreakOut;

        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);

            TextSect0 = view.GetCommon<Text>("TextSect0");
            TextName0 = view.GetCommon<Text>("TextName0");
            TextWinNum0 = view.GetCommon<Text>("TextWinNum0");

            TextSect1 = view.GetCommon<Text>("TextSect1");
            TextName1 = view.GetCommon<Text>("TextName1");
            TextWinNum1 = view.GetCommon<Text>("TextWinNum1");

            MarkBreakOut = view.GetCommon<GameObject>("MarkBreakOut");
        }
    }
    public class BreakoutInfoView
    {
        public Text TextGroup;
        public Button BtnInquire;
        public Text TextCurTurn;
        public Text TextCD;
        public Text TextBtnInquire;
        public Transform root;

        public GameObject Part_RaceBreakoutPlayer;
        /// <summary>
        /// Rows for the current pairings of this group, grown or reused through AddViewInstantiate
        /// on each render.
        /// </summary>
        public List<RacePlayerItem> mRacePlayerList;
        public GameObject MarkOver;

        public BreakoutInfoView(UIViewBase view)
        {
            TextGroup = view.GetCommon<Text>("TextGroup");
            BtnInquire = view.GetCommon<Button>("BtnInquire");
            TextBtnInquire = view.GetCommon<Text>("TextBtnInquire");
            TextCurTurn = view.GetCommon<Text>("TextCurTurn");
            TextCD = view.GetCommon<Text>("TextCD");
            root = view.GetCommon<Transform>("root");
            MarkOver = view.GetCommon<GameObject>("MarkOver");

            Part_RaceBreakoutPlayer = view.GetCommon<GameObject>("Part_RaceBreakoutPlayer");
        }
    }
    public class PlayBackView
    {
        public GameObject Part_RacePlayBack;
        public Transform root;
        public Button BtnPre;
        public Button BtnNext;
        public Text TextPageNum;
        public Button BtnMask;

        public PlayBackView(UIViewBase view)
        {
            Part_RacePlayBack = view.GetCommon<GameObject>("Part_RacePlayBack");
            root = view.GetCommon<Transform>("root");
            BtnPre = view.GetCommon<Button>("BtnPre");
            BtnNext = view.GetCommon<Button>("BtnNext");
            TextPageNum = view.GetCommon<Text>("TextPageNum");
            BtnMask = view.GetCommon<Button>("BtnMask");
        }
    }
    private ViewObj mViewObj;
    private Panel_RacePrediction PanelGuess;
    private BreakoutInfoView breakoutInfo0;
    private BreakoutInfoView breakoutInfo1;
    private List<BreakoutInfoView> mBreakInfos = new List<BreakoutInfoView>();
    private ChildTab curDayTab;
    /// <summary>
    /// A millisecond timestamp, compared against AppTimer.CurTimeStampMsSecond in Update; it is
    /// only ever raised to a later value.
    /// </summary>
    private long mNextBattleFreshTime;//下一场战斗的播报时间
    /// <summary>
    /// Once true, Update stops checking until a race info reply supplies a later next battle time.
    /// </summary>
    private bool mNeedFreshBattleGroup;//战斗信息需要刷新
    private bool mStartTimeCount;
    //战播界面相关
    private PlayBackView mPlayBackView;
    private List<PlayBackItem> PlayBackList;
    /// <summary>
    /// One-based page in the playback popup; page N shows round index N-1, and maxPage is the last
    /// finished round.
    /// </summary>
    private int curPage = 1;
    private int maxPage = 1;
    int curGroup = 0;
    int curRound = 0;

    public Window_RaceBreakout()
    {
    }

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            // The view lookups are built once and reused on later opens.
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        //添加预测面板
        PanelGuess = mViewObj.PanelPrediction.gameObject.CheckAddComponent<Panel_RacePrediction>();
        // InitWindow runs on every open, so click handlers are bound again each time.
        InitWindow();//窗口初始化
    }

    //窗口初始化
    void InitWindow()
    {
        for (int i = 0; i < 4; i++)
        {
            // Each lambda captures its own copy of the index; capturing i directly would make
            // every tab call Btn_SwitchDay(4) after the loop ends.
            int tempIdx = i;
            UIExtend.SetOnAduioClick(mViewObj.BtnTab[i],()=>{
                Btn_SwitchDay(tempIdx);
            });
        }
        var raceData = PlayerPrefsBridge.Instance.RaceAccessor;
        // Opens on the tab of the current battle day.
        Btn_SwitchDay(raceData.BreakoutBattleDay);
        // The timer starts only when the server time is later than the one already held and
        // today's rounds are not all played.
        if (raceData.BreakoutRaceNextTime > mNextBattleFreshTime && raceData.BreakoutTodayBattleRound < GameConstUtils.num_breakout_race_daily_battle)
        {
            TDebug.Log("获得下场战斗时间，开始计时");
            mNextBattleFreshTime = raceData.BreakoutRaceNextTime;
            mNeedFreshBattleGroup = false;
            mStartTimeCount = true;
        }

        UIExtend.SetOnAduioClick(mViewObj.BtnQA,()=>{
            
			UIRootMgr.Instance.Introduce.ShowIntroduce("desc_race_breakout");
        });

        mViewObj.TextTitle.text = string.Format("第{0}届精英突围赛", PlayerPrefsBridge.Instance.RaceAccessor.BreakoutSessionNum);
    }

    void Update()
    {
        if (!mStartTimeCount || mNeedFreshBattleGroup)
            return;
        // The check runs on one frame in twenty. After it fires, a refresh is only requested when
        // today's tab is open; otherwise Btn_SwitchDay does it when the user switches back to
        // today.
        if (Time.frameCount % 20 == 0 && AppTimer.CurTimeStampMsSecond >= mNextBattleFreshTime)
        {
            //本次战斗时间已到，广播即将开始
            mNeedFreshBattleGroup = true;
            TDebug.Log("突围赛该轮对战结束");
            if (PlayerPrefsBridge.Instance.RaceAccessor.BreakoutBattleDay == (int)curDayTab)
            {
                GetPullRaceInfo(RaceInfoType.RaceBreakout,false);
                TDebug.Log("处于今日对战页面，刷新对战信息");
            }
        }
    }

    //按钮事件
    void Btn_SwitchDay(int day)
    {
        curDayTab = (ChildTab)day;
        mViewObj.SelectTabBtn(curDayTab);

        // Day d needs groups d*2 and d*2+1, so day 2 needs groups 4 and 5; only missing ones are
        // collected.
        var raceData = PlayerPrefsBridge.Instance.RaceAccessor;
        List<int> groupIndex = new List<int>();
        if (!raceData.BreakoutGroupDic.ContainsKey(day * 2))
        {
            groupIndex.Add(day * 2);
        }
        if (!raceData.BreakoutGroupDic.ContainsKey(day * 2 + 1))
        {
            groupIndex.Add(day * 2 + 1);
        }
        if (groupIndex.Count > 0)
        {
            UIRootMgr.Instance.IsLoading = true;
            // For the live day the full race info is pulled, which also refreshes the timer; other
            // days request just the missing groups.
            if (raceData.BreakoutBattleDay == (int)curDayTab)
            {
                GetPullRaceInfo(RaceInfoType.RaceBreakout,false);
            }
            else
            {
                GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullBreakoutSingleGroup, S2C_PullBreakoutSingleGroup);
                GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullBreakoutSingleGroup(groupIndex));
            }
        }
        else
        {
            // Both groups are cached, but a battle time passed while another tab was open, so the
            // live day's cached data is stale and is pulled again.
            if (mNeedFreshBattleGroup && raceData.BreakoutBattleDay == (int)curDayTab)
            {
                TDebug.Log("切回今日对战页面，检测到对战信息已刷新");
                GetPullRaceInfo(RaceInfoType.RaceBreakout,false);
            }
            else
                InitBreakoutInfo(day);
        }
    }

    //拉取排位赛的简略信息，needSelfInfo为true时包含战播身价信息
    public void GetPullRaceInfo(RaceInfoType type, bool needSelfInfo = false)
    {
        UIRootMgr.Instance.IsLoading = true;
        // The handler is registered for one reply and cleared again in S2C_PullRaceInfo.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, S2C_PullRaceInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullRaceInfo(type, needSelfInfo));
    }

    //拉取排位赛的简略信息，needSelfInfo为true时包含战播身价信息
    public void S2C_PullRaceInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, null);
        NetPacket.S2C_PullRaceInfo packet = MessageBridge.Instance.S2C_PullRaceInfo(ios);
        var raceData = PlayerPrefsBridge.Instance.RaceAccessor;
        // Only a later next battle time restarts the timer and clears the pending refresh, so the
        // same timestamp sent again does not re-arm it.
        if (raceData.BreakoutRaceNextTime > mNextBattleFreshTime)
        {
            TDebug.Log("获得下场战斗时间，重新计时");
            mNextBattleFreshTime = raceData.BreakoutRaceNextTime;
            mNeedFreshBattleGroup = false;
            mStartTimeCount = true;
        }
        // Renders curDayTab rather than the day that sent the request, so switching tabs while
        // loading shows the tab that is open now.
        InitBreakoutInfo((int)curDayTab);
    }

    //拉取突围赛战斗分组的单个组别的信息
    private void S2C_PullBreakoutSingleGroup(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PullBreakoutSingleGroup packet = MessageBridge.Instance.S2C_PullBreakoutSingleGroup(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullBreakoutSingleGroup, null);
        InitBreakoutInfo((int)curDayTab);
    }

    //初始化突围賽信息
    private void InitBreakoutInfo(int day)
    {
        // Panels are built on first use. The round per group is taken from the day: the live day
        // uses today's played rounds, an earlier day counts as all rounds played, and a later day
        // as none played.
        var raceData = PlayerPrefsBridge.Instance.RaceAccessor;

        int round = 0;

        if (raceData.BreakoutGroupDic.ContainsKey(day * 2))
        {
            if (breakoutInfo0 == null)
                breakoutInfo0 = new BreakoutInfoView(mViewObj.PanelBreakoutInfo0.GetComponent<UIViewBase>());
            if (raceData.BreakoutBattleDay == day)
            {
                //已經是今天了，正常顯示
                round = raceData.BreakoutTodayBattleRound;
            }
            else if (raceData.BreakoutBattleDay > day)
            {
                round = GameConstUtils.num_breakout_race_daily_battle;
            }
            else
                round = 0;
            InitBreakoutGroup(breakoutInfo0, raceData.BreakoutGroupDic[day * 2], round);
        }

        if (raceData.BreakoutGroupDic.ContainsKey(day * 2 + 1))
        {
            if (breakoutInfo1 == null)
                breakoutInfo1 = new BreakoutInfoView(mViewObj.PanelBreakoutInfo1.GetComponent<UIViewBase>());
            if (raceData.BreakoutBattleDay == day)
            {
                round = raceData.BreakoutTodayBattleRound;
            }
            else if (raceData.BreakoutBattleDay > day)
            {
                round = GameConstUtils.num_breakout_race_daily_battle;
            }
            else
                round = 0;
            InitBreakoutGroup(breakoutInfo1, raceData.BreakoutGroupDic[day * 2 + 1], round);
        }

        // The prediction panel is refreshed after every render of the group panels.
        PanelGuess.InitPanel(Panel_RacePrediction.ChildTab.Guess);
    }

    //初始化组别信息
    private void InitBreakoutGroup(BreakoutInfoView breakoutPanel, RaceBreakoutGroup group, int round)
    {
        var raceData = PlayerPrefsBridge.Instance.RaceAccessor;
        // GroupNum is zero-based and shown one-based, so group 4 reads as group 5.
        breakoutPanel.TextGroup.text = string.Format("第{0}组", (group.GroupNum + 1).ToString());
        // All daily rounds played marks the group as finished and hides the next round text.
        if (GameConstUtils.num_breakout_race_daily_battle == round)
        {
            breakoutPanel.MarkOver.SetActive(true);
            breakoutPanel.TextCurTurn.gameObject.SetActive(false);
        }
        else
        {
            breakoutPanel.MarkOver.SetActive(false);
            breakoutPanel.TextCurTurn.gameObject.SetActive(true);
            var timeNow = TUtility.ConvertToLocalDateTime(AppTimer.CurTimeStampMsSecond);
            var timeBattle = TUtility.ConvertToLocalDateTime(raceData.BreakoutRaceNextTime);
            // The exact next battle time is shown only on the live day's tab when that timestamp
            // falls on today's month and day; otherwise the group's start day and the fixed start
            // hour are shown.
            if (raceData.BreakoutBattleDay == (int)curDayTab && timeNow.Month == timeBattle.Month && timeNow.Day == timeBattle.Day)
            {
                // Hours and minutes below ten get a leading zero, so 9:05 becomes 09:05.
                breakoutPanel.TextCD.text = string.Format("对决时间：{0}:{1}", timeBattle.Hour >= 10 ? timeBattle.Hour.ToString() : "0" + timeBattle.Hour.ToString(), timeBattle.Minute >= 10 ? timeBattle.Minute.ToString() : "0" + timeBattle.Minute.ToString());
                // round counts finished rounds, so with 2 played the label shows round 3 as the
                // next one.
                breakoutPanel.TextCurTurn.text = string.Format("下一轮次({0}/{1})", round + 1, GameConstUtils.num_breakout_race_daily_battle);
            }
            else
            {
                //现在不是今日的突围赛
                breakoutPanel.TextCurTurn.text = string.Format("星期{0}开启", (group.GroupNum / 2 + 2).GetRankNumStrLower());
                // The start time plus the local offset, in milliseconds, is divided by 3600000 and
                // rounded to a whole hour.
                breakoutPanel.TextCD.text = string.Format("对决时间：{0}:00", Mathf.RoundToInt((GameConstUtils.time_breakout_race_battle_start+ TimeUtils.LocalWithBeiJingOffset) / 3600000f));
            }
        }
        //设置查看按钮
        if (round > 0)
        {
            int roundIndex = round;
            int groupIndex = group.GroupNum;
            breakoutPanel.BtnInquire.enabled = true;
            breakoutPanel.TextBtnInquire.color = Color.white;
            UIExtend.SetOnAduioClick(breakoutPanel.BtnInquire,()=>{
                Btn_Inquire(groupIndex, roundIndex-1);
            });
        }
        else
        {
            breakoutPanel.BtnInquire.enabled = false;
            breakoutPanel.TextBtnInquire.color = TUtility.Color_Btn_Disable;
        }
        //获取玩家ID
        int selfPlayerId = 0;
        var breakoutDic = PlayerPrefsBridge.Instance.RaceAccessor.BreakoutDic;
        if (breakoutDic.ContainsKey(group.GroupNum))
        {
            selfPlayerId = breakoutDic[group.GroupNum].PlayerUid;
        }

        if (breakoutPanel.mRacePlayerList == null)
        {
            breakoutPanel.mRacePlayerList = new List<RacePlayerItem>();
        }
        // One row per pairing: 8 players give 4 rows. Rows for pairings that are skipped below
        // keep whatever text they had before.
        breakoutPanel.mRacePlayerList = TAppUtility.Instance.AddViewInstantiate(breakoutPanel.mRacePlayerList, breakoutPanel.Part_RaceBreakoutPlayer, breakoutPanel.root, group.PlayerList.Count / 2, true);
        for (int i = 0; i < group.PlayerList.Count / 2; ++i)
        {
            // Pairings are read for the round that comes next, so a finished day shows the pairing
            // at index num_breakout_race_daily_battle.
            var pkPlayer = group.GetPkPlayer(round, i);
            if (pkPlayer == null || pkPlayer.Length < 2)
                continue;
            var item = breakoutPanel.mRacePlayerList[i];

            item.TextName0.text = pkPlayer[0].Name;
            item.TextSect0.text = Sect.GetSectName(pkPlayer[0].Sect);
            item.TextWinNum0.text = string.Format("{0}胜", pkPlayer[0].Point.ToString());

            item.TextName1.text = pkPlayer[1].Name;
            item.TextSect1.text = Sect.GetSectName(pkPlayer[1].Sect);
            item.TextWinNum1.text = string.Format("{0}胜", pkPlayer[1].Point.ToString());


            // The mark goes at a fixed offset on the side of whichever of the two players is this
            // player.
            if (selfPlayerId == pkPlayer[0].PlayerUid)
            {
                item.MarkBreakOut.SetActive(true);
                item.MarkBreakOut.transform.localPosition = new Vector3(-96f, 0f, 0f);
            }
            else if (selfPlayerId == pkPlayer[1].PlayerUid)
            {
                item.MarkBreakOut.SetActive(true);
                item.MarkBreakOut.transform.localPosition = new Vector3(765f, 0f, 0f);
            }
            else
            {
                item.MarkBreakOut.SetActive(false);
            }
        }
    }

    //预测信息更新
    public void FreshGuessPanel()
    {
        PanelGuess.InitGuessList();
    }

    //查看战播按鈕
    void Btn_Inquire(int group, int round)
    {
        curGroup = group;
        curRound = round;
        // The popup opens on the latest finished round, which is also the last page.
        curPage = round + 1;
        if (mPlayBackView == null)
        {
            mPlayBackView = new PlayBackView(mViewObj.Panel_BattlePlayBack.GetComponent<UIViewBase>());
        }
        // The playback panel is placed under the top lobby root before it is shown.
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_RaceBreakout, mViewObj.Panel_BattlePlayBack.transform, false);
        mViewObj.Panel_BattlePlayBack.SetActive(true);

        // Tapping the mask only hides the panel; the cached pages and the page state are kept.
        UIExtend.SetOnClick(mPlayBackView.BtnMask,()=>{
            mViewObj.Panel_BattlePlayBack.SetActive(false);
        });
        maxPage = round + 1;
        mPlayBackView.BtnPre.enabled = curPage > 1;
        mPlayBackView.BtnNext.enabled = curPage < maxPage;
        mPlayBackView.TextPageNum.text = string.Format("第{0}轮", curPage);

        UIExtend.SetOnAduioClick(mPlayBackView.BtnPre,()=>{
            BtnEvt_TurnPage(-1);
        });
        UIExtend.SetOnAduioClick(mPlayBackView.BtnNext,()=>{
            BtnEvt_TurnPage(1);
        });

        // With clear set, the list is hidden while an uncached round is loading, so rows from an
        // older group are not shown.
        FreshPlayBack(curPage, true);
        // The reply handler is registered right after the request is sent and is not cleared in
        // the handler, so it also serves later page turns.
        RegisterNetCodeHandler(NetCode_S.PullBreakoutHistory, S2C_PullBreakoutHistory);
    }
    void S2C_PullBreakoutHistory(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PullBreakoutHistory packet = MessageBridge.Instance.S2C_PullBreakoutHistory(ios);
        // Looks up the cache again for the page that is current now, which after a quick page turn
        // may differ from the one that was requested.
        var historyList = PlayerPrefsBridge.Instance.RaceAccessor.GetGroupHistory(curGroup, curPage - 1);
        if (historyList == null)
        {
            // A null lookup after the reply means nothing was cached for this page; the list stays
            // hidden and a retry notice is shown.
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("信息拉取失败，请稍后重试", Color.black);
            return;
        }
        mPlayBackView.root.gameObject.SetActive(true);
        FreshPlayBack(curPage);
    }
    void Btn_PlayBack(int battleIdx)
    {
        BattleMgr.Instance.ReplayBattle(battleIdx);
    }
    void FreshPlayBack(int page, bool clear = false)
    {
        // Rounds are cached per group and round index; a missing round is requested from the
        // server and drawn by S2C_PullBreakoutHistory.
        var historyList = PlayerPrefsBridge.Instance.RaceAccessor.GetGroupHistory(curGroup, page - 1);
        if (historyList == null)
        {
            UIRootMgr.Instance.IsLoading = true;
            if (clear)
                mPlayBackView.root.gameObject.SetActive(false);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullBreakoutHistory(curGroup, page - 1));
        }
        else
        {
            InitHistoryList(historyList, page - 1);
        }
    }

    /// <summary>
    /// Each history entry is one pairing and each of its results is one battle, so every battle
    /// gets its own row.
    /// </summary>
    private void InitHistoryList(List<RaceBreakoutGroup.BreakoutHistory> historyList,int round)
    {
        if (PlayBackList == null)
        {
            PlayBackList = new List<PlayBackItem>();
        }
        int count = 0;
        // The row count is the sum of all results: pairings with 3 and 2 battles give 5 rows.
        for (int i = 0; i < historyList.Count; ++i)
        {
            count += historyList[i].ResultList.Count;
        }
        PlayBackList = TAppUtility.Instance.AddViewInstantiate(PlayBackList, mPlayBackView.Part_RacePlayBack, mPlayBackView.root, count, true);
        int itemIndex = 0;
        PlayBackItem item;
        RaceBreakoutGroup.BreakoutResultElement result;
        var breakOutGroup = PlayerPrefsBridge.Instance.RaceAccessor.BreakoutGroupDic[curGroup];
        for (int i = 0; i < historyList.Count; ++i)
        {
            var history = historyList[i];
            for (int j = 0; j < history.ResultList.Count;++j)
            {
                item = PlayBackList[itemIndex];
                result = history.ResultList[j];
                // Names are looked up by player id in the group that is currently open.
                item.TextNameL.text = breakOutGroup.GetPlayerById(history.PlayerUid0).Name;
                item.TextNameR.text = breakOutGroup.GetPlayerById(history.PlayerUid1).Name;

                // Copied into a local so each row's click replays its own battle rather than the
                // last one bound.
                int battleIdx = result.BattleIdx;
                // Battle numbers restart for each pairing, so 3 and 2 battles read as battles 1 to
                // 3 and then 1 to 2.
                item.TextRound.text = string.Format("第{0}场",j+1);
                UIExtend.SetOnAduioClick(item.BtnPlay,()=>{
                    Btn_PlayBack(battleIdx);
                });
                // Any winner id other than the left player's counts as a win for the right player.
                if (result.WinUid == history.PlayerUid0)
                {
                    item.TextResultL.text = "胜";
                    item.TextResultR.text = "负";
                }
                else
                {
                    item.TextResultL.text = "负";
                    item.TextResultR.text = "胜";
                }
                ++itemIndex;
            }
        }
    }

    void BtnEvt_TurnPage(int num)
    {
        curPage += num;
        // Keeps the page in 1..maxPage, so pressing next on page 3 of 3 stays on 3.
        curPage = Mathf.Clamp(curPage, 1, maxPage);
        mPlayBackView.BtnPre.enabled = curPage > 1;
        mPlayBackView.BtnNext.enabled = curPage < maxPage;
        mPlayBackView.TextPageNum.text = string.Format("第{0}轮", curPage);

        FreshPlayBack(curPage);
    }
}

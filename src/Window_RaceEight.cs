/*
 * Shows the elite eight-player tournament window: the bracket tree, the current matchup rows, a
 * champion card once the final is over, and a paged list of battle replays. OpenWindow builds the
 * view wrappers once, in the order each depends on the last, and then draws everything from
 * PlayerPrefsBridge.Instance.RaceAccessor. When a next battle time is pending, Update polls and
 * sends a race-info request once that time has passed. S2C_PullRaceInfo then redraws the tree, the
 * matchup and the guess panel. The inquire button opens the replay panel, which fetches each day's
 * history from the server when the cached entry is missing or too short. It then fills one pooled
 * row per battle result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_RaceEight : WindowBase
{
    #region 视图与数据
    /// <summary>
    /// Root view wrapper, built from mViewBase on the first OpenWindow. The tree, line and
    /// guess-panel wrappers are all reached through its panels, so it has to exist before any of
    /// them.
    /// </summary>
    ViewObj mViewObj;
    TreeViewObj mTreeViewObj;
    LineViewObj mLineViewObj;
    Panel_GuessEight mPrediction;
    /// <summary>
    /// Millisecond timestamp, compared with AppTimer.CurTimeStampMsSecond, at which new battle
    /// results are expected. S2C_PullRaceInfo only moves it forward to a later server time.
    /// </summary>
    long mNextBattleFreshTime;
    /// <summary>
    /// While true, Update polls the clock. It is cleared before each request, so a single countdown
    /// sends only one request.
    /// </summary>
    bool mNeedFresh = false;//八强战倒计时完成       
    ChampionViewObj mChampionViewObj;
    //新添加战报
    int[] pointArry = new int[] { 1, 2, 3 };
    PlayBackView mPlayBackView;
    /// <summary>
    /// Pooled replay rows. The pool is reused across page turns and resized by AddViewInstantiate
    /// to the number of results on the current page.
    /// </summary>
    List<PlayBackItem> PlayBackList;
    /// <summary>
    /// Replay pages are day numbers from 1 to maxPage. Btn_Inquire sets maxPage to the opening
    /// page, so turning pages can only go back toward day 1.
    /// </summary>
    int curPage = 1;//当前页面
    int maxPage = 1;
    /// <summary>
    /// 拉取历史数据的索引
    /// </summary>
    int curDay;
    /// <summary>
    /// Eight bracket slots in a fixed order. InitVSTree pairs ItemList[i] with EightPlayerList[i],
    /// so slot order and list order must match.
    /// </summary>
    public class TreeViewObj
    {
        public GameObject Part_ItemRaceEnd0;
        public GameObject Part_ItemRaceEnd1;
        public GameObject Part_ItemRaceEnd2;
        public GameObject Part_ItemRaceEnd3;
        public GameObject Part_ItemRaceEnd4;
        public GameObject Part_ItemRaceEnd5;
        public GameObject Part_ItemRaceEnd6;
        public GameObject Part_ItemRaceEnd7;
        /// <summary>
        /// Container of the shared connector images; OpenWindow builds LineViewObj from its
        /// UIViewBase.
        /// </summary>
        public GameObject Line;
        public List<TreeItemObj> ItemList;
        public TreeViewObj(UIViewBase view)
        {
            Part_ItemRaceEnd0 = view.GetCommon<GameObject>("Part_ItemRaceEnd0");
            Part_ItemRaceEnd1 = view.GetCommon<GameObject>("Part_ItemRaceEnd1");
            Part_ItemRaceEnd2 = view.GetCommon<GameObject>("Part_ItemRaceEnd2");
            Part_ItemRaceEnd3 = view.GetCommon<GameObject>("Part_ItemRaceEnd3");
            Part_ItemRaceEnd4 = view.GetCommon<GameObject>("Part_ItemRaceEnd4");
            Part_ItemRaceEnd5 = view.GetCommon<GameObject>("Part_ItemRaceEnd5");
            Part_ItemRaceEnd6 = view.GetCommon<GameObject>("Part_ItemRaceEnd6");
            Part_ItemRaceEnd7 = view.GetCommon<GameObject>("Part_ItemRaceEnd7");
            Line = view.GetCommon<GameObject>("Line");
            ItemList = new List<TreeItemObj>();
            // Each slot object must carry a UIViewBase component. Otherwise GetComponent returns
            // null and the TreeItemObj constructor throws on its first GetCommon call.
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd0.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd1.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd2.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd3.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd4.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd5.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd6.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd7.GetComponent<UIViewBase>()));
        }
    }
    /// <summary>
    /// Connector images that InitVSTree colors red or black. Judging by the i / 2 branches there,
    /// Line00/Line01 go with slots 0–1, Line10/Line11 with slots 2–3, Line20/Line21 with slots 4–5,
    /// and Line30/Line31 with slots 6–7. Line0 and Line1 are always colored together.
    /// </summary>
    public class LineViewObj
    {
        public Image Line00;
        public Image Line01;
        public Image Line10;
        public Image Line11;

        public Image Line0;

        public Image Line20;
        public Image Line21;

        public Image Line30;
        public Image Line31;

        public Image Line1;
        public LineViewObj(UIViewBase view)
        {
            Line00 = view.GetCommon<Image>("Line00");
            Line01 = view.GetCommon<Image>("Line01");
            Line10 = view.GetCommon<Image>("Line10");
            Line11 = view.GetCommon<Image>("Line11");
            Line0 = view.GetCommon<Image>("Line0");
            Line20 = view.GetCommon<Image>("Line20");
            Line21 = view.GetCommon<Image>("Line21");
            Line30 = view.GetCommon<Image>("Line30");
            Line31 = view.GetCommon<Image>("Line31");
            Line1 = view.GetCommon<Image>("Line1");
        }
    }
    public class TreeItemObj
    {
        public Text TextSect0;
        public Text TextName0;
        public GameObject MarkBreakOut;
        public Image Line0;
        public Image Line1;
        public TreeItemObj(UIViewBase view)
        {
            TextSect0 = view.GetCommon<Text>("TextSect0");
            TextName0 = view.GetCommon<Text>("TextName0");
            MarkBreakOut = view.GetCommon<GameObject>("MarkBreakOut");
            Line0 = view.GetCommon<Image>("Line0");
            Line1 = view.GetCommon<Image>("Line1");
        }
        /// <summary>
        /// Fills only the sect and name labels. The line colors and the knockout mark of the slot
        /// are set afterwards by InitVSTree.
        /// </summary>
        public void ItemItem(EightPlayer player)
        {
            TextSect0.text = Sect.GetSectName(player.Sect);
            TextName0.text = player.Name;
        }
    }
    public class BattleItemObj
    {
        public Text TextSect0;
        public Text TextName0;
        public Text TextSect1;
        public Text TextName1;
        public Text TextPoint0;
        public Text TextPoint1;

        public GameObject MarkBreakOut;
        public GameObject gameobject;
        public BattleItemObj(UIViewBase view)
        {
            TextSect0 = view.GetCommon<Text>("TextSect0");
            TextName0 = view.GetCommon<Text>("TextName0");
            TextSect1 = view.GetCommon<Text>("TextSect1");
            TextName1 = view.GetCommon<Text>("TextName1");
            TextPoint0 = view.GetCommon<Text>("TextPoint0");
            TextPoint1 = view.GetCommon<Text>("TextPoint1");
            MarkBreakOut = view.GetCommon<GameObject>("MarkBreakOut");
            gameobject = view.gameObject;
        }
        /// <summary>
        /// Returns without touching any label when the group is null or has fewer than two players,
        /// so the row keeps whatever it showed before. The score label is the win count followed by
        /// the win character; for example, WinNum 2 becomes "2胜".
        /// </summary>
        public void InitItem(EightPlayer[] group)
        {
            if (group == null || group.Length < 2)
            {
                return;
            }
            Sect.SectType sect0 = group[0].Sect;

            Sect.SectType sect1 = group[1].Sect;
            TextName0.text = group[0].Name;
            TextName1.text = group[1].Name;
            TextSect0.text = Sect.GetSectName(sect0);
            TextSect1.text = Sect.GetSectName(sect1);
            TextPoint0.text = string.Format("{0}胜", group[0].WinNum);
            TextPoint1.text = string.Format("{0}胜", group[1].WinNum);
        }
    }
    /// <summary>
    /// Holds the window's top-level widgets, looked up by name once. BattleItem0 and BattleItem1
    /// wrap the two matchup rows that InitVSInfo fills.
    /// </summary>
    public class ViewObj
    {
        public Transform PanelGuessEight;
        public GameObject Panel_BattlePlayBack;
        public Text TextTitle;
        public Transform PanelVSTree;
        public Transform PanelVSInfo;
        public Text TextRound;
        public Text TextTime;
        public GameObject MarkOver;
        public BattleItemObj BattleItem0;
        public BattleItemObj BattleItem1;
        public Button BtnInquire;
        public GameObject Champion;
        public Button BtnSetSkill;
        public Button BtnQA;
        public ViewObj(UIViewBase view)
        {
            PanelGuessEight = view.GetCommon<Transform>("PanelGuessEight");
            Panel_BattlePlayBack = view.GetCommon<GameObject>("Panel_BattlePlayBack");
            TextTitle = view.GetCommon<Text>("TextTitle");
            PanelVSTree = view.GetCommon<Transform>("PanelVSTree");
            PanelVSInfo = view.GetCommon<Transform>("PanelVSInfo");
            TextRound = view.GetCommon<Text>("TextRound");
            TextTime = view.GetCommon<Text>("TextTime");
            BtnInquire = view.GetCommon<Button>("BtnInquire");
            MarkOver = view.GetCommon<GameObject>("MarkOver");
            Champion = view.GetCommon<GameObject>("Champion");
            BtnSetSkill = view.GetCommon<Button>("BtnSetSkill");
            BattleItem0 = new BattleItemObj(view.GetCommon<UIViewBase>("BattleItem0"));
            BattleItem1 = new BattleItemObj(view.GetCommon<UIViewBase>("BattleItem1"));
            BtnQA = view.GetCommon<Button>("BtnQA");
        }
    }



    /// <summary>
    /// 冠军界面
    /// </summary>
    public class ChampionViewObj
    {
        public Text TextTitle;
        public RawImage IconHead;
        public Text TextState;
        public Text TextAge;
        public Text TextSect;
        public Text TextName;
        public Text TextGod;

        /// <summary>
        /// Built lazily by InitChampionInfo from the Champion object, and only when the race has
        /// reached its final-ended state.
        /// </summary>
        public ChampionViewObj(UIViewBase view)
        {
            TextTitle = view.GetCommon<Text>("TextTitle");
            IconHead = view.GetCommon<RawImage>("IconHead");
            TextState = view.GetCommon<Text>("TextState");
            TextAge = view.GetCommon<Text>("TextAge");
            TextSect = view.GetCommon<Text>("TextSect");
            TextName = view.GetCommon<Text>("TextName");
            TextGod = view.GetCommon<Text>("TextGod");
        }
    }

    /// <summary>
    /// One replay row, cloned from Part_RacePlayBack under PlayBackView.root.
    /// </summary>
    public class PlayBackItem : SmallViewObj
    {
        public Text TextNameL;
        public Text TextNameR;
        public Text TextResultL;
        public Text TextResultR, TextRound;
        public Button BtnPlay;

        public override void Init(UIViewBase view)
        {
            // Once View is non-null, later Init calls on the same pooled item return here, so its
            // widgets are looked up only once.
            if (View != null)
            {
                return;
            }
            base.Init(view);
            TextNameL = view.GetCommon<Text>("TextNameL");
            TextNameR = view.GetCommon<Text>("TextNameR");
            TextResultL = view.GetCommon<Text>("TextResultL");
            TextResultR = view.GetCommon<Text>("TextResultR");
            TextRound = view.GetCommon<Text>("TextRound");
            BtnPlay = view.GetCommon<Button>("BtnPlay");
        }
    }

    /// <summary>
    /// Replay panel wrapper. Part_RacePlayBack is the row template, root parents the rows, and
    /// TextNull is shown instead of the rows when a day has no results.
    /// </summary>
    public class PlayBackView
    {
        public GameObject Part_RacePlayBack;
        public Transform root;
        public Button BtnPre;
        public Button BtnNext;
        public Text TextPageNum;
        public Button BtnMask;//蒙版
        public Text TextNull;//显示无战报
        public PlayBackView(UIViewBase view)
        {
            Part_RacePlayBack = view.GetCommon<GameObject>("Part_RacePlayBack");
            root = view.GetCommon<Transform>("root");
            BtnPre = view.GetCommon<Button>("BtnPre");
            BtnNext = view.GetCommon<Button>("BtnNext");
            TextPageNum = view.GetCommon<Text>("TextPageNum");
            BtnMask = view.GetCommon<Button>("BtnMask");
            TextNull = view.GetCommon<Text>("TextNull");
        }
    }

    #endregion
    /// <summary>
    /// Builds the wrappers lazily and in dependency order: ViewObj, then the tree from PanelVSTree,
    /// then the lines from the tree's Line object, then the guess panel on PanelGuessEight. Later
    /// calls reuse them. Click handlers are rebound on every open.
    /// </summary>
    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        if (mTreeViewObj == null)
        {
            mTreeViewObj = new TreeViewObj(mViewObj.PanelVSTree.GetComponent<UIViewBase>());
        }
        if (mLineViewObj == null)
        {
            mLineViewObj = new LineViewObj(this.mTreeViewObj.Line.GetComponent<UIViewBase>());
        }
        if (mPrediction == null)
        {
            // The guess-panel component lives on PanelGuessEight. The reference is cached, so this
            // lookup runs only on the first open.
            mPrediction = mViewObj.PanelGuessEight.gameObject.CheckAddComponent<Panel_GuessEight>();
        }
        this.OpenWin();
        mViewObj.BtnQA.SetOnAduioClick(delegate
        {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_race_eight");
        });
        List<EightPlayer> playerList = PlayerPrefsBridge.Instance.RaceAccessor.EightPlayerList;
        // A null list and an empty list both lead to the error box. In that case Init is skipped,
        // so this call neither draws the bracket nor arms polling.
        if (playerList != null && playerList.Count > 0)
        {
            Init();
            InitGuessPanel();
        }
        else
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("争霸信息获取失败，请稍后重试", Color.black);
        }

    }




    /// <summary>
    /// Does nothing unless a countdown is armed. The time is checked only on every 20th frame; at
    /// 60 fps that is about three checks a second. The flag is cleared before the request is sent,
    /// so later frames do not resend while the reply is pending. The reply handler may arm it
    /// again.
    /// </summary>
    void Update()
    {
        if (!mNeedFresh)
        {
            return;
        }
        if (Time.frameCount % 20 == 0 && AppTimer.CurTimeStampMsSecond >= mNextBattleFreshTime)
        {
            mNeedFresh = false;
            GetPullRaceInfo(RaceInfoType.EightRace, false);
            TDebug.Log("刷新对战信息");
        }
    }

    /// <summary>
    /// Turns on the loading state and registers the reply handler before sending, so the reply
    /// finds S2C_PullRaceInfo registered. needSelfInfo is passed straight into the request.
    /// </summary>
    public void GetPullRaceInfo(RaceInfoType type, bool needSelfInfo = false)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, (ServPacketHander)this.S2C_PullRaceInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullRaceInfo(type, needSelfInfo));
    }

    /// <summary>
    /// One-shot handler: it clears loading and unregisters itself before anything else. The redraw
    /// below reads RaceAccessor rather than the parsed packet, and runs after the parse.
    /// </summary>
    public void S2C_PullRaceInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, null);
        NetPacket.S2C_PullRaceInfo packet = MessageBridge.Instance.S2C_PullRaceInfo(ios);
        RaceAccessor race = PlayerPrefsBridge.Instance.RaceAccessor;
        // Restarts the countdown only when the server's next time is later than the current target
        // and today's battles are not over. For example, with a target of 1000, a reply of 1000
        // leaves polling off, while a reply of 5000 arms it again.
        if (race.EightRaceNextTime > mNextBattleFreshTime && !RaceAccessor.IsEightTodayBattleEnd(race.EightTodayBattleRound))
        {
            TDebug.Log("获得下场战斗时间，重新计时");
            mNextBattleFreshTime = race.EightRaceNextTime;
            mNeedFresh = true;
        }
        // Redraws in this order: tree, matchup, guess panel. The champion card is only set up by
        // Init.
        InitVSTree();
        InitVSInfo();
        InitGuessPanel();
    }
    /// <summary>
    /// Sets the title and the inquire handler, and seeds the countdown from EightRaceNextTime. It
    /// then draws the tree, then either the champion card or the matchup rows, and finally decides
    /// whether the set-skill button is visible.
    /// </summary>
    void Init()
    {
        RaceAccessor race = PlayerPrefsBridge.Instance.RaceAccessor;
        mViewObj.TextTitle.text = string.Format("第{0}届精英争霸赛", race.EightRaceSession);
        mViewObj.BtnInquire.SetOnAduioClick(this.Btn_Inquire);
        mNextBattleFreshTime = race.EightRaceNextTime;
        // Polling is armed only if the target time is still in the future. If it has already
        // passed, the data on hand is drawn as it is and no request is scheduled.
        if (AppTimer.CurTimeStampMsSecond < mNextBattleFreshTime && !RaceAccessor.IsEightTodayBattleEnd(race.EightTodayBattleRound))
        {
            mNeedFresh = true;
        }

        InitVSTree();
        EightRaceState state = RaceAccessor.GetEightState(race.EightRaceDay);
        if (state == EightRaceState.FinalEnd)//冠军
        {
            mViewObj.PanelVSInfo.gameObject.SetActive(false);
            mViewObj.Champion.SetActive(true);
            mViewObj.BtnSetSkill.gameObject.SetActive(false);
            // With no champion data, the card is shown but its labels keep their previous
            // contents.
            if (race.EightRaceChampion != null)
            {
                InitChampionInfo(race.EightRaceChampion);
            }
        }
        else
        {
            mViewObj.PanelVSInfo.gameObject.SetActive(true);
            mViewObj.Champion.SetActive(false);
            InitVSInfo();
        }


        List<EightPlayer> playerList = race.EightPlayerList;
        // The player's uid is narrowed with an explicit int cast before the membership scan below.
        int uid = (int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid;
        bool isJoin = false;
        // The loop bound becomes 0 when the list is null, so a null list simply leaves isJoin
        // false.
        for (int i = 0; i < (playerList == null ? 0 : playerList.Count); i++)
        {
            if (playerList[i].PlayerUid == uid)
            {
                isJoin = true;
                break;
            }
        }

        // Runs after InitVSInfo, so its result is the final say. The button shows only for a
        // player in the eight, before the final ends, and while today's battles are still running.
        mViewObj.BtnSetSkill.gameObject.SetActive(isJoin && state != EightRaceState.FinalEnd && !RaceAccessor.IsEightTodayBattleEnd(race.EightTodayBattleRound));
        mViewObj.BtnSetSkill.SetOnAduioClick(this.BtnEvt_SetSkill);
    }
    public void InitGuessPanel()
    {
        mPrediction.InitPanel();
    }

    void BtnEvt_SetSkill()
    {
        UIRootMgr.Instance.OpenWindow<Window_PrepareSpell>(WinName.Window_PrepareSpell, CloseUIEvent.None).OpenWindow();
    }

    /// <summary>
    /// Returns the minimum Point the player in slot itemIndx needs to avoid the knockout mark. Day
    /// 0 needs 0. Day 1 needs 1 for slots 0–3 once today's battles end, otherwise 0. Day 2 needs 1
    /// for slots 0–3, and 1 for slots 4–7 only after the battles end. Day 3 needs 2 after the
    /// battles end, otherwise 1. Day 4 and later needs 3 after, otherwise 2. A negative day matches
    /// no branch and returns 0.
    /// </summary>
    int GetBreakoutPoint(int curDay, int itemIndx, int curRound)
    {
        int point = 0;
        if (curDay == 0)//32强
        {
            point = 0;
        }
        else if (curDay == 1)//16强
        {
            if (itemIndx <= 3)
            {
                if (RaceAccessor.IsEightTodayBattleEnd(curRound)) { point = 1; }
                else { point = 0; }
            }
            else
            {
                point = 0;
            }
        }
        else if (curDay == 2)//8强
        {
            if (itemIndx <= 3)
            {
                point = 1;
            }
            else if (RaceAccessor.IsEightTodayBattleEnd(curRound))
            {
                point = 1;
            }
            else
            {
                point = 0;
            }
        }
        else if (curDay == 3)//4强
        {
            if (RaceAccessor.IsEightTodayBattleEnd(curRound))
            {
                point = 2;
            }
            else
            {
                point = 1;
            }
        }
        else if (curDay >= 4)
        {
            if (RaceAccessor.IsEightTodayBattleEnd(curRound))
            {
                point = 3;
            }
            else
            {
                point = 2;
            }
        }
        return point;
    }

    void InitVSTree()
    {
        RaceAccessor race = PlayerPrefsBridge.Instance.RaceAccessor;
        int curDay = race.EightRaceDay;
        int curRound = race.EightTodayBattleRound;

        // In the final-ended state, curRound is replaced by the configured daily battle count.
        // Every IsEightTodayBattleEnd check below then uses that count instead of the stored
        // round.
        EightRaceState state = RaceAccessor.GetEightState(race.EightRaceDay);
        if (state == EightRaceState.FinalEnd)//冠军
        {
            curRound = GameConstUtils.num_eight_race_daily_battle;
        }
        List<EightPlayer> playerList = race.EightPlayerList;
        List<TreeItemObj> itemList = mTreeViewObj.ItemList;
        // Line0 and Line1 end up red only on day 3 after today's battles end, or on day 4 and
        // later before they end. In every other case they are black.
        if (curDay <= 0)//32强
        {
            mLineViewObj.Line0.color = Color.black;
            mLineViewObj.Line1.color = Color.black;
        }
        else if (curDay <= 2)//16强和8强
        {
            mLineViewObj.Line0.color = Color.black;
            mLineViewObj.Line1.color = Color.black;
        }
        else if (curDay <= 3)//4强
        {
            if (RaceAccessor.IsEightTodayBattleEnd(curRound))
            {
                mLineViewObj.Line0.color = Color.red;
                mLineViewObj.Line1.color = Color.red;
            }
            else
            {
                mLineViewObj.Line0.color = Color.black;
                mLineViewObj.Line1.color = Color.black;
            }
        }
        else//冠军
        {
            if (RaceAccessor.IsEightTodayBattleEnd(curRound))
            {
                mLineViewObj.Line0.color = Color.black;
                mLineViewObj.Line1.color = Color.black;
            }
            else
            {
                mLineViewObj.Line0.color = Color.red;
                mLineViewObj.Line1.color = Color.red;
            }
        }

        // Stops at whichever is smaller, eight slots or the player count. Slots past the end of
        // the list keep whatever they showed before.
        for (int i = 0; i < itemList.Count; i++)
        {
            if (playerList == null || i > playerList.Count - 1)
            {
                break;
            }
            itemList[i].ItemItem(playerList[i]);
            // Example: on day 3 after the battles end, a player with Point 1 is below the required
            // 2, falls to the else branch, and gets the knockout mark.
            int breakPoint = GetBreakoutPoint(curDay, i, curRound);
            // Several survivors write the same shared Line00–Line31 images, so the last surviving
            // slot in the loop decides their final colors. Eliminated slots never touch the shared
            // lines.
            if (playerList[i].Point >= breakPoint)
            {
                // Survivors start red, except on day 0. Day 1 then repaints slots 4–7 black, and
                // day 4 and later repaints them again depending on whether the battles have ended.
                itemList[i].Line0.color = (curDay == 0 ? Color.black : Color.red);
                itemList[i].Line1.color = (curDay == 0 ? Color.black : Color.red);
                itemList[i].MarkBreakOut.SetActive(false);

                if (curDay == 0)//32强
                {
                    mLineViewObj.Line00.color = Color.black;
                    mLineViewObj.Line01.color = Color.black;
                    mLineViewObj.Line10.color = Color.black;
                    mLineViewObj.Line11.color = Color.black;

                    mLineViewObj.Line20.color = Color.black;
                    mLineViewObj.Line21.color = Color.black;
                    mLineViewObj.Line30.color = Color.black;
                    mLineViewObj.Line31.color = Color.black;
                }
                else if (curDay == 1)//16强
                {
                    if (i <= 3)
                    {
                        itemList[i].Line0.color = Color.red;
                        itemList[i].Line1.color = Color.red;
                    }
                    else
                    {
                        itemList[i].Line0.color = Color.black;
                        itemList[i].Line1.color = Color.black;
                    }

                    mLineViewObj.Line00.color = (RaceAccessor.IsEightTodayBattleEnd(curRound) ? Color.red : Color.black);
                    mLineViewObj.Line01.color = (RaceAccessor.IsEightTodayBattleEnd(curRound) ? Color.red : Color.black);
                    mLineViewObj.Line10.color = (RaceAccessor.IsEightTodayBattleEnd(curRound) ? Color.red : Color.black);
                    mLineViewObj.Line11.color = (RaceAccessor.IsEightTodayBattleEnd(curRound) ? Color.red : Color.black);

                    mLineViewObj.Line20.color = Color.black;
                    mLineViewObj.Line21.color = Color.black;
                    mLineViewObj.Line30.color = Color.black;
                    mLineViewObj.Line31.color = Color.black;
                }
                else if (curDay == 2)//8强
                {
                    mLineViewObj.Line00.color = Color.red;
                    mLineViewObj.Line01.color = Color.red;
                    mLineViewObj.Line10.color = Color.red;
                    mLineViewObj.Line11.color = Color.red;

                    mLineViewObj.Line20.color = (RaceAccessor.IsEightTodayBattleEnd(curRound) ? Color.red : Color.black);
                    mLineViewObj.Line21.color = (RaceAccessor.IsEightTodayBattleEnd(curRound) ? Color.red : Color.black);
                    mLineViewObj.Line30.color = (RaceAccessor.IsEightTodayBattleEnd(curRound) ? Color.red : Color.black);
                    mLineViewObj.Line31.color = (RaceAccessor.IsEightTodayBattleEnd(curRound) ? Color.red : Color.black);
                }
                else if (curDay == 3)//四强
                {
                    if (RaceAccessor.IsEightTodayBattleEnd(curRound))
                    {
                        // Example: if slots 1 and 6 survive, slot 1 sets Line00/Line01 red and
                        // Line10/Line11 black. Slot 6 (6 / 2 = 3) then sets Line20/Line21 black
                        // and Line30/Line31 red.
                        if (i / 2 == 0)
                        {
                            mLineViewObj.Line00.color = Color.red;
                            mLineViewObj.Line01.color = Color.red;

                            mLineViewObj.Line10.color = Color.black;
                            mLineViewObj.Line11.color = Color.black;

                        }
                        else if (i / 2 == 1)
                        {
                            mLineViewObj.Line00.color = Color.black;
                            mLineViewObj.Line01.color = Color.black;

                            mLineViewObj.Line10.color = Color.red;
                            mLineViewObj.Line11.color = Color.red;

                        }
                        else if (i / 2 == 2)
                        {
                            mLineViewObj.Line20.color = Color.red;
                            mLineViewObj.Line21.color = Color.red;

                            mLineViewObj.Line30.color = Color.black;
                            mLineViewObj.Line31.color = Color.black;

                        }
                        else if (i / 2 == 3)
                        {
                            mLineViewObj.Line20.color = Color.black;
                            mLineViewObj.Line21.color = Color.black;

                            mLineViewObj.Line30.color = Color.red;
                            mLineViewObj.Line31.color = Color.red;

                        }
                    }
                    else
                    {
                        mLineViewObj.Line00.color = Color.red;
                        mLineViewObj.Line01.color = Color.red;

                        mLineViewObj.Line10.color = Color.red;
                        mLineViewObj.Line11.color = Color.red;

                        mLineViewObj.Line20.color = Color.red;
                        mLineViewObj.Line21.color = Color.red;

                        mLineViewObj.Line30.color = Color.red;
                        mLineViewObj.Line31.color = Color.red;
                    }
                }
                else if (curDay >= 4)//冠军
                {
                    // After the battles end on day 4 or later, every connector, including the
                    // slot's own lines, is reset to black.
                    if (RaceAccessor.IsEightTodayBattleEnd(curRound))
                    {
                        itemList[i].Line0.color = Color.black;
                        itemList[i].Line1.color = Color.black;

                        mLineViewObj.Line00.color = Color.black;
                        mLineViewObj.Line01.color = Color.black;

                        mLineViewObj.Line10.color = Color.black;
                        mLineViewObj.Line11.color = Color.black;

                        mLineViewObj.Line20.color = Color.black;
                        mLineViewObj.Line21.color = Color.black;

                        mLineViewObj.Line30.color = Color.black;
                        mLineViewObj.Line31.color = Color.black;
                    }
                    else
                    {
                        itemList[i].Line0.color = Color.red;
                        itemList[i].Line1.color = Color.red;
                        if (i / 2 == 0)
                        {
                            mLineViewObj.Line00.color = Color.red;
                            mLineViewObj.Line01.color = Color.red;

                            mLineViewObj.Line10.color = Color.black;
                            mLineViewObj.Line11.color = Color.black;

                        }
                        else if (i / 2 == 1)
                        {
                            mLineViewObj.Line00.color = Color.black;
                            mLineViewObj.Line01.color = Color.black;

                            mLineViewObj.Line10.color = Color.red;
                            mLineViewObj.Line11.color = Color.red;

                        }
                        else if (i / 2 == 2)
                        {
                            mLineViewObj.Line20.color = Color.red;
                            mLineViewObj.Line21.color = Color.red;

                            mLineViewObj.Line30.color = Color.black;
                            mLineViewObj.Line31.color = Color.black;

                        }
                        else if (i / 2 == 3)
                        {
                            mLineViewObj.Line20.color = Color.black;
                            mLineViewObj.Line21.color = Color.black;

                            mLineViewObj.Line30.color = Color.red;
                            mLineViewObj.Line31.color = Color.red;
                        }
                    }

                }
            }
            else
            {
                // Eliminated slot: its own lines go black and the knockout mark is shown.
                itemList[i].Line0.color = Color.black;
                itemList[i].Line1.color = Color.black;
                itemList[i].MarkBreakOut.SetActive(true);
            }
        }
    }

    void InitVSInfo()
    {
        RaceAccessor race = PlayerPrefsBridge.Instance.RaceAccessor;
        int curDay = race.EightRaceDay;
        int curRound = race.EightTodayBattleRound;
        long nextTime = race.EightRaceNextTime;
        // While today's battles are still running, the round label and next-battle time are shown.
        // Once they end, the round label is hidden and the over mark is shown instead.
        if (!RaceAccessor.IsEightTodayBattleEnd(curRound))
        {
            mViewObj.TextRound.gameObject.SetActive(true);
            mViewObj.MarkOver.SetActive(false);
            mViewObj.TextRound.text = RaceAccessor.GetEightStateStr(curDay);
            DateTime targetData = TUtility.ConvertToLocalDateTime(nextTime);
            // The weekday index is curDay + 2 for day 0 or below and curDay + 1 otherwise, so days
            // 0 and 1 both pass 2 and day 3 passes 4. Hours and minutes are zero-padded by hand;
            // for example, 9:05 becomes "09:05".
            mViewObj.TextTime.text = string.Format(
                "星期{0} {1}:{2}",
                TUtility.GetRankNumStrLower(curDay <= 0 ? curDay + 2 : curDay + 1),
                targetData.Hour >= 10 ? targetData.Hour.ToString() : "0" + targetData.Hour.ToString(),
                targetData.Minute >= 10 ? targetData.Minute.ToString() : "0" + targetData.Minute.ToString()
                );
        }
        else
        {
            mViewObj.TextRound.gameObject.SetActive(false);
            mViewObj.MarkOver.SetActive(true);
        }

        EightRaceState state = RaceAccessor.GetEightState(curDay);
        EightPlayer[] group0 = null;
        EightPlayer[] group1 = null;
        // In the Eight state the group index is (curDay - 1) * 2 and the one after it, with day 0
        // treated like day 0 * 2. Day 0 and day 1 both read groups 0 and 1, and day 2 reads 2 and
        // 3. Four reads groups 0 and 1, Final reads only group 0, and any other state leaves both
        // groups null.
        if (state == EightRaceState.Eight)
        {
            group0 = race.GetPKPlayer(RaceAccessor.GetEightState(curDay), (curDay > 0 ? curDay - 1 : curDay) * 2);
            group1 = race.GetPKPlayer(RaceAccessor.GetEightState(curDay), (curDay > 0 ? curDay - 1 : curDay) * 2 + 1);
        }
        else if (state == EightRaceState.Four)
        {
            group0 = race.GetPKPlayer(RaceAccessor.GetEightState(curDay), 0);
            group1 = race.GetPKPlayer(RaceAccessor.GetEightState(curDay), 1);
        }
        else if (state == EightRaceState.Final)
        {
            group0 = race.GetPKPlayer(RaceAccessor.GetEightState(curDay), 0);
        }

        // Final shows a single row. FinalEnd leaves both rows untouched, since Init hides
        // PanelVSInfo in that state. Every other state fills both rows, and InitItem ignores null
        // or short groups.
        if (state == EightRaceState.Final)
        {
            mViewObj.BattleItem0.InitItem(group0);
            mViewObj.BattleItem1.gameobject.SetActive(false);
        }
        else if (state != EightRaceState.FinalEnd)
        {
            mViewObj.BattleItem0.InitItem(group0);
            mViewObj.BattleItem1.InitItem(group1);
            mViewObj.BattleItem1.gameobject.SetActive(true);
        }

        // Before the battles end, both marks are hidden, including the hidden second row's mark in
        // the Final state. After they end, the set-skill button is hidden and each full group's
        // mark is placed at x = -96 when player 0 has more wins. Otherwise, including on a tie, it
        // goes to x = 765.
        if (!RaceAccessor.IsEightTodayBattleEnd(curRound))
        {
            mViewObj.BattleItem0.MarkBreakOut.SetActive(false);
            mViewObj.BattleItem1.MarkBreakOut.SetActive(false);
        }
        else
        {
            mViewObj.BtnSetSkill.gameObject.SetActive(false);

            if (group0 != null && group0.Length == 2)
            {
                mViewObj.BattleItem0.MarkBreakOut.SetActive(true);
                if (group0[0].WinNum > group0[1].WinNum)
                {
                    mViewObj.BattleItem0.MarkBreakOut.transform.localPosition = new Vector3(-96f, 0f, 0f);
                }
                else
                {
                    mViewObj.BattleItem0.MarkBreakOut.transform.localPosition = new Vector3(765f, 0f, 0f);
                }
            }
            if (group1 != null && group1.Length == 2)
            {
                mViewObj.BattleItem1.MarkBreakOut.SetActive(true);
                if (group1[0].WinNum > group1[1].WinNum)
                {
                    mViewObj.BattleItem1.MarkBreakOut.transform.localPosition = new Vector3(-96f, 0f, 0f);
                }
                else
                {
                    mViewObj.BattleItem1.MarkBreakOut.transform.localPosition = new Vector3(765f, 0f, 0f);
                }
            }
        }



    }

    /// <summary>
    /// Fills the champion card, creating its wrapper on first use. The sect label falls back to "无"
    /// when the sect is None or the sect lookup returns null. The head texture comes from the icon
    /// path chosen by icon id and sex, and the state label shows the name of the level entry for
    /// the champion's level.
    /// </summary>
    void InitChampionInfo(NetRankBotting.OtherRoleInfo otherRole)
    {
        if (mChampionViewObj == null)
        {
            mChampionViewObj = new ChampionViewObj(mViewObj.Champion.GetComponent<UIViewBase>());
        }
        mChampionViewObj.TextTitle.text = string.Format("第{0}届至尊强者", PlayerPrefsBridge.Instance.RaceAccessor.EightRaceSession);
        mChampionViewObj.TextName.text = otherRole.Name;
        mChampionViewObj.TextGod.text = God.GetGodhoodName(otherRole.Godhood);
        string sect = "无";
        if (otherRole.Sect != Sect.SectType.None)
        {
            Sect se = Sect.SectFetcher.GetSectByCopy(otherRole.Sect);
            if (se != null)
            {
                sect = se.Name;
            }
        }
        long mSecTime = AppTimer.CurTimeStampMsSecond;
        GameObject itemObjPrefab = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
        SpritePrefab m = itemObjPrefab.GetComponent<SpritePrefab>();
        string imagePath = HeadIcon.GetHeadIcon(otherRole.IconHead, otherRole.Sex, true);
        mChampionViewObj.IconHead.texture = this.GetAsset<Texture>(SharedAsset.Instance.LoadSpritePart<Texture>(imagePath));
        mChampionViewObj.TextSect.text = sect;
        mChampionViewObj.TextAge.text = string.Format("{0}岁", otherRole.Age);
        HeroLevelUp heroLevel = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(otherRole.Level);
        mChampionViewObj.TextState.text = string.Format("{0}", heroLevel.Name);

    }
    /// <summary>
    /// 查看战报
    /// </summary>
    void Btn_Inquire()
    {
        // Opens on the current race day clamped to the range 1–4; for example, day 0 opens page 1
        // and day 6 opens page 4. Because maxPage is set to this page just below, Next starts
        // disabled.
        curPage = Mathf.Clamp(PlayerPrefsBridge.Instance.RaceAccessor.EightRaceDay, 1, 4);
        if (mPlayBackView == null)
        {
            mPlayBackView = new PlayBackView(mViewObj.Panel_BattlePlayBack.GetComponent<UIViewBase>());
        }
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_RaceEight, mViewObj.Panel_BattlePlayBack.transform, false);
        mViewObj.Panel_BattlePlayBack.SetActive(true);
        // Clicking the mask hides the panel. This handler and the paging handlers are rebound on
        // every open.
        mPlayBackView.BtnMask.SetOnClick(delegate
        {
            mViewObj.Panel_BattlePlayBack.SetActive(false);
        });
        maxPage = curPage;//初始化
        mPlayBackView.BtnPre.enabled = (curPage > 1);
        mPlayBackView.BtnNext.enabled = (curPage < maxPage);
        mPlayBackView.TextPageNum.text = string.Format("第{0}天", curPage);
        mPlayBackView.BtnPre.SetOnAduioClick(delegate
        {
            this.BtnEvt_TurnPage(-1);
        });
        mPlayBackView.BtnNext.SetOnAduioClick(delegate
        {
            this.BtnEvt_TurnPage(1);
        });

        // The first refresh either draws from the cache or sends a history request.
        // S2C_PullEightHistory handles that reply and the replies to later page turns.
        FreshPlayBack(curPage);
        RegisterNetCodeHandler(NetCode_S.PullEightHistory, S2C_PullEightHistory);
    }

    /// <summary>
    /// Clears loading and parses the reply. If the cache still has no entry for curDay, it shows
    /// the empty text and leaves the rows hidden. Otherwise it redraws with needPull set to false,
    /// so a reply that is still short does not trigger another request. curDay and curPage are
    /// equal here, because FreshPlayBack is always passed curPage.
    /// </summary>
    void S2C_PullEightHistory(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PullEightHistory packet = MessageBridge.Instance.S2C_PullEightHistory(ios);
        if (!PlayerPrefsBridge.Instance.RaceAccessor.EightHistoryDic.ContainsKey(curDay))
        {
            mPlayBackView.TextNull.gameObject.SetActive(true);
            return;
        }
        FreshPlayBack(curPage, false);
    }
    /// <summary>
    /// 回放战斗
    /// </summary>
    /// <param name="battleIdx"></param>
    void Btn_PlayBack(int battleIdx)
    {
        // Replays the battle whose index was captured when its row was filled.
        BattleMgr.Instance.ReplayBattle(battleIdx);
    }

    /// <summary>
    /// Records the page in curDay first, so the reply handler checks the right key. A missing or
    /// null cache entry leads to a request, with the rows hidden, when needPull is true. Callers
    /// passing false check that the key exists first, as S2C_PullEightHistory does.
    /// </summary>
    void FreshPlayBack(int page, bool needPull = true)
    {
        curDay = page;
        RaceAccessor RaceAccessor = PlayerPrefsBridge.Instance.RaceAccessor;
        if (!RaceAccessor.EightHistoryDic.ContainsKey(page) || RaceAccessor.EightHistoryDic[page] == null)
        {
            if (needPull)//需要拉取
            {
                UIRootMgr.Instance.IsLoading = true;
                mPlayBackView.root.gameObject.SetActive(false);
                GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullEightHistory(page));
                return;
            }
        }

        // Staleness check. Page 4 expects curRound results and every other page expects curRound *
        // 2, with today's round used for all pages. For example, with round 3 on page 2, six
        // results are expected; two histories of two results each give 4, which is below 6, so the
        // page is requested again.
        if (needPull)
        {
            int curRound = RaceAccessor.EightTodayBattleRound;
            int round = (page == 4 ? curRound : curRound * 2);
            int num = 0;
            for (int i = 0; i < RaceAccessor.EightHistoryDic[page].Count; i++)
            {
                num += RaceAccessor.EightHistoryDic[page][i].ResultList.Count;
            }
            if (num < round)
            {
                UIRootMgr.Instance.IsLoading = true;
                mPlayBackView.root.gameObject.SetActive(false);
                GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullEightHistory(page));
            }
            else
            {
                InitHistoryList(RaceAccessor.EightHistoryDic[page]);
            }
        }
        else
        {
            InitHistoryList(RaceAccessor.EightHistoryDic[page]);
        }


    }
    /// <summary>
    /// Counts every result across all histories. With zero results it shows the empty text, hides
    /// the rows and stops. Otherwise it sizes the pool to that count and fills the rows in history
    /// order, then result order, so indx runs from 0 to round - 1.
    /// </summary>
    void InitHistoryList(List<RaceBreakoutGroup.BreakoutHistory> historyList)
    {
        if (PlayBackList == null)
        {
            PlayBackList = new List<PlayBackItem>();
        }
        int round = 0;
        for (int i = 0; i < historyList.Count; i++)
        {
            round += historyList[i].ResultList.Count;
        }
        if (round <= 0)
        {
            mPlayBackView.TextNull.gameObject.SetActive(true);
            mPlayBackView.root.gameObject.SetActive(false);
            return;
        }
        mPlayBackView.TextNull.gameObject.SetActive(false);
        RaceAccessor race = PlayerPrefsBridge.Instance.RaceAccessor;
        PlayBackList = TAppUtility.Instance.AddViewInstantiate<PlayBackItem>(PlayBackList, mPlayBackView.Part_RacePlayBack, mPlayBackView.root, round, true);
        int indx = 0;
        for (int i = 0; i < historyList.Count; i++)
        {
            RaceBreakoutGroup.BreakoutHistory breakoutHistory = historyList[i];
            for (int j = 0; j < breakoutHistory.ResultList.Count; j++)
            {
                PlayBackItem item = PlayBackList[indx];
                RaceBreakoutGroup.BreakoutResultElement resultElement = breakoutHistory.ResultList[j];
                // Both names come from looking up the eight players by uid, and each looked-up
                // player is used without a check.
                item.TextNameL.text = race.GetEightPlayer(breakoutHistory.PlayerUid0).Name;
                item.TextNameR.text = race.GetEightPlayer(breakoutHistory.PlayerUid1).Name;
                // Copied into a local declared inside the loop body, so each row's click delegate
                // captures its own battle index and not a shared loop variable.
                int battleIdx = resultElement.BattleIdx;
                // Match numbers restart at 1 for each pairing, since they come from j and not from
                // indx.
                item.TextRound.text = string.Format("第{0}场", j + 1);
                item.BtnPlay.SetOnAduioClick(delegate
                {
                    Btn_PlayBack(battleIdx);
                });
                // Any WinUid other than PlayerUid0 is shown as a win for the right-hand player.
                if (resultElement.WinUid == breakoutHistory.PlayerUid0)
                {
                    item.TextResultL.text = "胜";
                    item.TextResultR.text = "负";
                }
                else
                {
                    item.TextResultL.text = "负";
                    item.TextResultR.text = "胜";
                }
                indx++;
            }
        }
        mPlayBackView.root.gameObject.SetActive(true);
    }

    /// <summary>
    /// Moves the page by num and clamps it to the range 1 to maxPage. For example, with maxPage 3,
    /// going back from page 1 gives 0, which is clamped to 1, and the page is refreshed anyway. The
    /// buttons and label are updated before FreshPlayBack, which may send a request.
    /// </summary>
    void BtnEvt_TurnPage(int num)
    {
        curPage += num;
        curPage = Mathf.Clamp(curPage, 1, maxPage);
        mPlayBackView.BtnPre.enabled = (curPage > 1);
        mPlayBackView.BtnNext.enabled = (curPage < maxPage);
        mPlayBackView.TextPageNum.text = string.Format("第{0}天", this.curPage);
        FreshPlayBack(curPage);


    }
}

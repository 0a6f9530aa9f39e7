/*
 * Builds a two-tab race panel: a guess tab that lists eight prediction groups with their claim
 * state, and a rank tab that counts breakout entries per sect next to one overall reward button.
 * InitPanel creates the ViewObj once from the attached UIViewBase, and Init then wires the tab and
 * inquiry buttons; OpenTab has to run after that, because every path reads mViewObj. All race data
 * is read from PlayerPrefsBridge.Instance.RaceAccessor. A button click registers a handler for the
 * reply code and sends a request through GameClient; each reply handler clears loading, shows
 * goods or a window, and unregisters itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using NetPacket;
public class Panel_RacePrediction : MonoBehaviour
{

    /// <summary>
    /// Created on the first InitPanel call and reused afterwards; Init and OpenTab dereference it
    /// without a null check, so InitPanel must run first.
    /// </summary>
    private ViewObj mViewObj;
    /// <summary>
    /// Row views for the sect ranking; replaced by the list that AddViewInstantiate returns each
    /// time the rank tab opens.
    /// </summary>
    private List<RaceSectHornor> mRaceSectList;
    private Panel_GuessEight mEightPanel;
    /// <summary>
    /// The integer values are also indexes into ViewObj.TextBtnList and BtnTab in SelectTabBtn, so
    /// Guess must stay 0 and Rank 1 to match the order the buttons are added.
    /// </summary>
    public enum ChildTab
    {
        /// <summary>
        /// 奖励预览
        /// </summary>
        Guess = 0,
        /// <summary>
        /// 门派排行
        /// </summary>
        Rank = 1
    }

    /// <summary>
    /// Can be called repeatedly: the child lookup happens only the first time, while Init rebinds
    /// the buttons and reopens the chosen tab on every call.
    /// </summary>
    public void InitPanel(ChildTab child = ChildTab.Guess)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        }
        Init(child);
    }
    /// <summary>
    /// Binds both tab buttons and the inquiry button, then opens the requested tab; relies on
    /// mViewObj already being set.
    /// </summary>
    public void Init(ChildTab child)
    {
        UIExtend.SetOnAduioClick(mViewObj.BtnTabReward, () =>
        {
            OpenTab(ChildTab.Guess);
        });
        UIExtend.SetOnAduioClick(mViewObj.BtnTabRank, () =>
        {
            OpenTab(ChildTab.Rank);
        });
        UIExtend.SetOnAduioClick(mViewObj.BtnInquire, () =>
        {
            BtnEvt_PullChampionList();
        });
        OpenTab(child);
    }

    /// <summary>
    /// 切换标签
    /// </summary>
    /// <param name="childTab"></param>
    public void OpenTab(ChildTab childTab)
    {
        // Highlights the tab first, then rebuilds that tab's content; each builder toggles
        // PanelDetial and PanelGetReward itself.
        mViewObj.SelectTabBtn(childTab);
        switch (childTab)
        {
            case ChildTab.Guess:
                InitGuessList();
                break;
            case ChildTab.Rank:
                InitSectList();
                break;
        }
    }

    /// <summary>
    /// 门派排行
    /// </summary>
    private void InitSectList()
    {
        // Counts how many BreakoutDic entries belong to each sect; for example, three entries of
        // one sect and one of another give counts 3 and 1, and sects with no entry stay absent
        // from the dictionary.
        Dictionary<Sect.SectType, int> countDic = new Dictionary<Sect.SectType, int>();

        var breakOutDic = PlayerPrefsBridge.Instance.RaceAccessor.BreakoutDic;
        foreach (var temp in breakOutDic)
        {
            if (countDic.ContainsKey(temp.Value.Sect))
            {
                countDic[temp.Value.Sect]++;
            }
            else
            {
                countDic.Add(temp.Value.Sect, 1);
            }
        }

        mViewObj.PanelDetial.SetActive(true);
        mViewObj.PanelGetReward.SetActive(false);

        if (mRaceSectList == null)
            mRaceSectList = new List<RaceSectHornor>();
        // Requests six rows from the Part_RaceSectHonor template under RootSectItem and keeps the
        // returned list.
        mRaceSectList = TAppUtility.Instance.AddViewInstantiate<RaceSectHornor>(mRaceSectList, mViewObj.Part_RaceSectHonor, mViewObj.RootSectItem, 6, isClean: true);
        for (int i = 0; i < mRaceSectList.Count; i++)
        {
            var view = mRaceSectList[i];
            // Row i shows sect type i + 1, so sect values 1 to 6 map to rows 0 to 5; a sect absent
            // from countDic shows the nobody-listed text.
            view.TextSect.text = string.Format("{0}：", Sect.GetSectName((Sect.SectType)(i + 1)));
            if (countDic.ContainsKey((Sect.SectType)(i + 1)))
            {
                view.TextNum.text = string.Format("上榜{0}人", countDic[(Sect.SectType)(i + 1)].ToString());
            }
            else
            {
                view.TextNum.text = "无人上榜";
            }
        }

        // 如果结束 防止调整时间
        if (PlayerPrefsBridge.Instance.RaceAccessor.BreakoutRaceBattleEndTime < AppTimer.CurTimeStampMsSecond &&
                    !PlayerPrefsBridge.Instance.RaceAccessor.BreakoutRewarded)
        {
            // The award button is clickable only after the breakout end time (a millisecond
            // timestamp) has passed and while the reward is still unclaimed; it then calls
            // Btn_GetReward.
            mViewObj.BtnGetAward.enabled = true;
            UIExtend.SetOnAduioClick(mViewObj.BtnGetAward, Btn_GetReward);
            mViewObj.TextBtnGetAward.text = "领取奖励";
            mViewObj.TextBtnGetAward.color = Color.white;
        }
        else
        {
            // In every other case the button is disabled and greyed, and its label depends only on
            // BreakoutRewarded.
            mViewObj.BtnGetAward.enabled = false;
            if (PlayerPrefsBridge.Instance.RaceAccessor.BreakoutRewarded)
                mViewObj.TextBtnGetAward.text = "已领取";
            else
                mViewObj.TextBtnGetAward.text = "领取奖励";

            mViewObj.TextBtnGetAward.color = TUtility.Color_Btn_Disable;
        }
    }

    // ★ 比斗猜测界面

    private List<RaceGuessItem> mRaceGuessItemList;
    /// <summary>
    /// Rebuilds eight group rows from GuessInfoDic and BreakoutDic, both keyed by group index. With
    /// BreakoutBattleDay d, indexes below 2d are earlier rounds, 2d and 2d+1 are the current pair,
    /// and higher indexes are later rounds. For example, with d = 1, rows 0–1 are settled, rows 2–3
    /// are current and rows 4–7 are upcoming.
    /// </summary>
    public void InitGuessList()
    {
        mViewObj.PanelDetial.SetActive(false);
        mViewObj.PanelGetReward.SetActive(true);


        if (mRaceGuessItemList == null)
            mRaceGuessItemList = new List<RaceGuessItem>();
        // Requests eight rows from the Part_RacePredReward template under RootPredReward.
        mRaceGuessItemList = TAppUtility.Instance.AddViewInstantiate<RaceGuessItem>(mRaceGuessItemList, mViewObj.Part_RacePredReward, mViewObj.RootPredReward, 8, isClean: true);


        RaceAccessor mRaceAccessor = PlayerPrefsBridge.Instance.RaceAccessor;

        var guessDic = mRaceAccessor.GuessInfoDic;
        int battleDay = mRaceAccessor.BreakoutBattleDay;
        // 准备名字颜色
        Color yellow = new Color(206f / 255f, 183f / 255f, 52f / 255f);
        for (int i = 0; i < mRaceGuessItemList.Count; i++)
        {
            var view = mRaceGuessItemList[i];
            // Group labels are one-based: row 0 shows group 1.
            view.TextGroup.text = string.Format("第{0}组", i + 1);

            // Rows with a stored guess show the guessed name in yellow; rows without one fall to
            // the white placeholder branch below.
            if (guessDic.ContainsKey(i))
            {
                var temp = guessDic[i];
                view.TextName.text = temp.GuessName;
                view.TextName.color = yellow;

                // A guess that is already rewarded hides the button and shows the claimed text,
                // whatever the round state.
                if (temp.IsRewarded)
                {
                    view.BtnGetAward.gameObject.SetActive(false);
                    view.TextState.gameObject.SetActive(true);
                    view.TextState.text = "已领取";
                }
                else
                {
                    // 前一轮的比斗结果
                    if (i < battleDay * 2)
                    {
                        #region 领取
                        // 这个位置 胜利者是自己
                        if (mRaceAccessor.BreakoutDic.ContainsKey(i) && mRaceAccessor.BreakoutDic[i].PlayerUid == temp.GuessUid)
                        {
                            // The winner recorded at this index matches the guessed uid, so the
                            // button claims the reward for this group.
                            view.BtnGetAward.gameObject.SetActive(true);
                            view.TextState.gameObject.SetActive(false);
                            view.TextBtnGetAward.text = "可领取";
                            // Copies the loop index so each click handler sends its own group
                            // index and not the loop variable's final value.
                            int tempIdx = i;
                            UIExtend.SetOnAduioClick(view.BtnGetAward, () =>
                            {
                                Btn_GetPreReward(tempIdx);
                            });
                        }
                        else
                        {
                            view.BtnGetAward.gameObject.SetActive(false);
                            view.TextState.gameObject.SetActive(true);
                            view.TextState.text = "未猜中";
                        }
                        #endregion
                    }
                    // 第3、4轮或者第5轮
                    else if (i >= battleDay * 2 && i <= battleDay * 2 + 1)
                    {
                        // 比斗结果
                        if (mRaceAccessor.BreakoutDic.ContainsKey(i))
                        {
                            // For the current pair, a result exists only once BreakoutDic holds
                            // the index. Without one, a positive BreakoutTodayBattleRound shows
                            // the fight as in progress; otherwise it shows not started.
                            if (mRaceAccessor.BreakoutDic[i].PlayerUid == temp.GuessUid)
                            {
                                view.BtnGetAward.gameObject.SetActive(true);
                                view.TextState.gameObject.SetActive(false);
                                view.TextBtnGetAward.text = "可领取";
                                int tempIdx = i;
                                UIExtend.SetOnAduioClick(view.BtnGetAward, () =>
                                {
                                    Btn_GetPreReward(tempIdx);
                                });
                            }
                            else
                            {
                                view.BtnGetAward.gameObject.SetActive(false);
                                view.TextState.gameObject.SetActive(true);
                                view.TextState.text = "未猜中";
                            }
                        }
                        else if (mRaceAccessor.BreakoutTodayBattleRound > 0)
                        {
                            view.BtnGetAward.gameObject.SetActive(false);
                            view.TextState.gameObject.SetActive(true);
                            view.TextState.text = "比斗中";
                        }
                        else
                        {
                            view.BtnGetAward.gameObject.SetActive(false);
                            view.TextState.gameObject.SetActive(true);
                            view.TextState.text = "未开始";
                        }
                    }
                    // 当前比斗之前
                    else
                    {
                        // Indexes above 2d + 1 belong to later rounds, so they always read as not
                        // started.
                        view.BtnGetAward.gameObject.SetActive(false);
                        view.TextState.gameObject.SetActive(true);
                        view.TextState.text = "未开始";
                    }
                }
            }
            else
            {
                view.TextName.color = Color.white;
                // Without a guess, earlier rows and rows that already have a result only show the
                // missing prediction. Current rows during a running round show in-battle. All
                // remaining rows get a button that opens the guess window for that index.
                if (i < battleDay * 2)
                {
                    view.BtnGetAward.gameObject.SetActive(false);
                    view.TextState.gameObject.SetActive(true);
                    view.TextName.text = "未预测";
                    view.TextState.text = "未预测";
                }
                else if (mRaceAccessor.BreakoutDic.ContainsKey(i))
                {
                    view.BtnGetAward.gameObject.SetActive(false);
                    view.TextState.gameObject.SetActive(true);
                    view.TextName.text = "未预测";
                    view.TextState.text = "未预测";
                }
                else if (mRaceAccessor.BreakoutTodayBattleRound > 0 && i >= battleDay * 2 && i <= battleDay * 2 + 1)
                {
                    view.BtnGetAward.gameObject.SetActive(false);
                    view.TextState.gameObject.SetActive(true);
                    view.TextName.text = "未预测";
                    view.TextState.text = "比斗中";
                }
                else
                {
                    view.BtnGetAward.gameObject.SetActive(true);
                    view.TextState.gameObject.SetActive(false);
                    view.TextName.text = "未预测";
                    view.TextBtnGetAward.text = "预 测";

                    // Same per-row index copy, so the guess window opens for the clicked group.
                    int tempIdx = i;
                    UIExtend.SetOnAduioClick(view.BtnGetAward, () =>
                    {
                        Btn_OpenGuessPanel(tempIdx);
                    });
                }
            }
        }
    }

    /// <summary>
    /// 领取预测的奖励
    /// </summary>
    /// <param name="index"></param>
    private void Btn_GetPreReward(int index)
    {
        // Turns on loading and registers the reply handler before sending, so the reply for this
        // index reaches S2C_GetBreakoutGuessReward.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetBreakoutGuessReward, S2C_GetBreakoutGuessReward);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetBreakoutGuessReward(index));
    }
    private void S2C_GetBreakoutGuessReward(BinaryReader ios)
    {
        // Clears loading and shows the received goods, unregisters itself by passing null, then
        // redraws the guess rows so their states are read again.
        UIRootMgr.Instance.IsLoading = false;
        var sPacket = MessageBridge.Instance.S2C_GetBreakoutGuessReward(ios);
        MainUIMgrContainer.LobbyUI.ShowDropInfo(sPacket.GoodsList, string.Empty);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetBreakoutGuessReward, null);
        InitGuessList();
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    private void Btn_GetReward()
    {
        // Same request pattern as Btn_GetPreReward, for the overall breakout reward without an
        // index.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetBreakoutReward, S2C_GetBreakoutReward);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetBreakoutReward());
    }
    private void S2C_GetBreakoutReward(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var sPacket = MessageBridge.Instance.S2C_GetBreakoutReward(ios);
        // 奖励
        MainUIMgrContainer.LobbyUI.ShowDropInfo(sPacket.GoodsList, string.Empty);

        // After unregistering, applies the same button rule as InitSectList, so the button follows
        // BreakoutRewarded as it now stands.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetBreakoutReward, null);
        // 如果结束 防止调整时间
        if (PlayerPrefsBridge.Instance.RaceAccessor.BreakoutRaceBattleEndTime < AppTimer.CurTimeStampMsSecond &&
                    !PlayerPrefsBridge.Instance.RaceAccessor.BreakoutRewarded)
        {
            mViewObj.BtnGetAward.enabled = true;
            UIExtend.SetOnAduioClick(mViewObj.BtnGetAward, Btn_GetReward);
            mViewObj.TextBtnGetAward.text = "领取奖励";
            mViewObj.TextBtnGetAward.color = Color.white;
        }
        else
        {
            mViewObj.BtnGetAward.enabled = false;
            if (PlayerPrefsBridge.Instance.RaceAccessor.BreakoutRewarded)
                mViewObj.TextBtnGetAward.text = "已领取";
            else
                mViewObj.TextBtnGetAward.text = "领取奖励";

            mViewObj.TextBtnGetAward.color = TUtility.Color_Btn_Disable;
        }
    }
    /// <summary>
    /// 打开猜测界面
    /// </summary>
    /// <param name="index"></param>
    private void Btn_OpenGuessPanel(int index)
    {
        // Opens the guess window for the breakout stage with the clicked row's group index.
        UIRootMgr.Instance.OpenWindow<Window_RaceGuess>(WinName.Window_RaceGuess, CloseUIEvent.None).OpenWindow(RaceStage.RaceBreakout, index);
    }

    /// <summary>
    ///  冠军走马灯信息
    /// </summary>
    void BtnEvt_PullChampionList()
    {
        // Requests the champion list from the server only after NextGetChampionTime has passed;
        // before that time, the champion window opens directly without a request.
        if (PlayerPrefsBridge.Instance.RaceAccessor.NextGetChampionTime < AppTimer.CurTimeStampMsSecond)
        {
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.GetEightChampionList, 0));
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
        }
        else
        {
            UIRootMgr.Instance.OpenWindow<Window_RaceChampion>(WinName.Window_RaceChampion, CloseUIEvent.None).OpenWindow();
        }
    }
    void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var sPacket = MessageBridge.Instance.S2C_PullInfo(ios);
        UIRootMgr.Instance.OpenWindow<Window_RaceChampion>(WinName.Window_RaceChampion, CloseUIEvent.None).OpenWindow();

        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
    }

    #region RaceGuessItem
    /// <summary>
    /// One row of the guess list. Init does nothing when View is already set, so the child lookups
    /// run only once per row.
    /// </summary>
    public class RaceGuessItem : SmallViewObj
    {
        public Text TextGroup;

        public Text TextName;
        public Button BtnGetAward;
        public Text TextBtnGetAward;
        public Text TextState;

        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }
            base.Init(view);
            TextGroup = view.GetCommon<Text>("TextGroup");

            TextName = view.GetCommon<Text>("TextName");
            BtnGetAward = view.GetCommon<Button>("BtnGetAward");
            TextBtnGetAward = view.GetCommon<Text>("TextBtnGetAward");
            TextState = view.GetCommon<Text>("TextState");
        }
    }
    #endregion

    #region RaceSectHornor
    // 大赛门派荣耀
    public class RaceSectHornor : SmallViewObj
    {
        public Text TextSect;
        public Text TextNum;

        /// <summary>
        /// Same once-only guard as RaceGuessItem; finds the sect-name and count texts.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }
            base.Init(view);
            TextSect = view.GetCommon<Text>("TextSect");
            TextNum = view.GetCommon<Text>("TextNum");
        }
    }
    #endregion


    /// <summary>
    /// Holds the panel's named child references, found once in the constructor through
    /// UIViewBase.GetCommon.
    /// </summary>
    public class ViewObj
    {
        public Button BtnTabReward;
        public Button BtnTabRank;

        public Text TextBtnTabReward;
        public Text TextBtnTabRank;

        public GameObject PanelGetReward;


        #region 大赛详情与排行
        public GameObject PanelDetial;
        // 领取比斗奖励按钮
        public Button BtnGetAward;

        public GameObject Part_RaceSectHonor;
        public Transform RootSectItem;
        public GameObject Part_RacePredReward;
        public Transform RootPredReward;

        #endregion
        public Text TextBtnGetAward;

        #region 冠亚季军展示
        public Button BtnInquire;
        public GameObject Panel_GuessWiner;
        public GameObject Part_ItemRacePointRank;
        public Button BtnMask;
        public Transform RootItem;
        #endregion
        public Button BtnGuess;

        public List<Text> TextBtnList;
        public List<Button> BtnTab;
        public ViewObj(UIViewBase view)
        {
            BtnTabReward = view.GetCommon<Button>("BtnTabReward");
            BtnTabRank = view.GetCommon<Button>("BtnTabRank");
            TextBtnTabReward = view.GetCommon<Text>("TextBtnTabReward");
            TextBtnTabRank = view.GetCommon<Text>("TextBtnTabRank");
            PanelGetReward = view.GetCommon<GameObject>("PanelGetReward");

            PanelDetial = view.GetCommon<GameObject>("PanelDetial");

            BtnGetAward = view.GetCommon<Button>("BtnGetAward");

            Part_RaceSectHonor = view.GetCommon<GameObject>("Part_RaceSectHonor");
            RootSectItem = view.GetCommon<Transform>("RootSectItem");

            Part_RacePredReward = view.GetCommon<GameObject>("Part_RacePredReward");

            RootPredReward = view.GetCommon<Transform>("RootPredReward");

            Part_ItemRacePointRank = view.GetCommon<GameObject>("Part_ItemRacePointRank");

            TextBtnGetAward = view.GetCommon<Text>("TextBtnGetAward");
            BtnInquire = view.GetCommon<Button>("BtnInquire");

            // Both lists are filled in ChildTab order (reward tab, then rank tab), so SelectTabBtn
            // can index them by the enum value.
            TextBtnList = new List<Text>();
            TextBtnList.Add(TextBtnTabReward);
            TextBtnList.Add(TextBtnTabRank);
            BtnTab = new List<Button>();
            BtnTab.Add(BtnTabReward);
            BtnTab.Add(BtnTabRank);
        }

        /// <summary>
        /// Colours the selected tab's text and disables its button so it can't be pressed again,
        /// and resets the other tab to white and enabled. For example, Rank (1) selects index 1 and
        /// resets index 0.
        /// </summary>
        public void SelectTabBtn(ChildTab child)
        {
            if (TextBtnList == null)
                return;
            for (int i = 0, length = TextBtnList.Count; i < length; i++)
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
}

/*
 * Shows the race's knockout-stage status: the overall current round and its countdown, then the
 * player's own grade, state and current pairing. OpenWindow builds the view wrapper and
 * bottom-button panel once, opens the window, then Init fills the labels through Fresh from the
 * shared AvatarAccessor. Fresh stores target timestamps and sets two flags that decide which
 * countdowns stay live. Update calls FreshTime every 30th frame, and FreshTime rewrites only the
 * labels whose flags are set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Window_AvatarRaceMatch : WindowBase
{
    /// <summary>
    /// Built on the first open and reused on later opens, along with mPanelBtn.
    /// </summary>
    private ViewObj mViewObj;
    private Panel_AvatarBtn mPanelBtn;
    /// <summary>
    /// Millisecond timestamp compared against AppTimer.CurTimeStampMsSecond; mMyNextRoundTime works
    /// the same way for the player's own match.
    /// </summary>
    private long mNextRoundTime;
    private long mMyNextRoundTime;
    /// <summary>
    /// While true, FreshTime keeps rewriting the matching countdown label. Fresh leaves it false
    /// when the time has already passed, so the label it set is kept.
    /// </summary>
    private bool mFreshNextRoundTime = false;
    private bool mFreshMyNextRoundTime = false;

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        if (mPanelBtn == null)
        {
            mPanelBtn = mViewObj.Panel_Bottom.CheckAddComponent<Panel_AvatarBtn>();
        }

        OpenWin();
        Init();
    }

    private void Init()
    {
        Fresh();
        mViewObj.BtnTab0.TextBtn.text = AvatarAccessor.GetStageName(PlayerPrefsBridge.Instance.AvatarAccessor.RaceStage);
        mViewObj.BtnExit.SetOnAduioClick(CloseWindow);
        mViewObj.BtnQA.SetOnAduioClick(() => {UIRootMgr.Instance.Introduce.ShowIntroduce("desc_avatar_race_match");});
        mPanelBtn.Init();
    }

    private void Fresh()
    {
        AvatarAccessor mAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        // The grade index is capped at 6 before it indexes the round table and GetRaceMatchGrade,
        // so a stored index of 8 reads entry 6.
        int index = Math.Min(6, mAccessor.RaceMatchGradeIndex);
        mViewObj.TextTitle.text = string.Format("{0}强赛", mAccessor.GetRaceMatchGrade(index));
        int maxRound = GameConstUtils.max_avatar_race_group_together_round[index];
        // The counter of today's rounds is shown plus one: with 2 rounds fought and a maximum of
        // 5, the label reads 3/5.
        mViewObj.TextNextRound.text = string.Format("下一场次：{0}/{1}", mAccessor.RaceMatchTodayBattleRound + 1, maxRound);
        // Hidden on every refresh; only the WAITING branch shows it again.
        mViewObj.MarkBreakOut.SetActive(false);
        mNextRoundTime = mAccessor.RaceMatchNextBattleTime;
        // If the round has already started, the label is set once here and the countdown flag
        // stays false; otherwise FreshTime writes the remaining time.
        if (AppTimer.CurTimeStampMsSecond >= mNextRoundTime)
        {
            mFreshNextRoundTime = false;
            mViewObj.TextNextRoundTime.text = "剩余时间：比斗中";
        }
        else
        {
            mFreshNextRoundTime = true;
        }

        // A negative grade means the player did not qualify.
        if (mAccessor.MyRaceGrade < 0)
        {
            mViewObj.TextMyRank.text = "当前成绩：未入围";
        }
        else
        {
            mViewObj.TextMyRank.text = string.Format("当前成绩：{0}强", mAccessor.GetRaceMatchGrade(mAccessor.MyRaceGrade));
        }

        // LOST hides the pairing block and shows TextNull instead. Any other state shows the
        // pairing. A state other than WAITING or MATCH leaves the round labels and
        // mFreshMyNextRoundTime as the previous call left them.
        if (mAccessor.MyRaceGroupState == (int)RaceMatchGroupState.LOST)
        {
            mViewObj.TextMyState.text = "当前状态：<color=#FF0000FF>已淘汰</color> ";
            mViewObj.TextMyRound.text = "下场比赛：无";
            mViewObj.TextMyRoundTime.text = "剩余时间：无";
            mFreshMyNextRoundTime = false;
            mViewObj.VsInfo.SetActive(false);
            mViewObj.TextNull.gameObject.SetActive(true);
        }
        else
        {
            if (mAccessor.MyRaceGroupState == (int)RaceMatchGroupState.WAITING)
            {
                mViewObj.TextMyState.text = "当前状态：<color=#117622FF>进行中</color> ";
                // While waiting for grouping, the next match is one grade above the current one,
                // capped at 6: grade 3 shows GetRaceMatchGrade(4), and grade 6 stays at 6.
                mViewObj.TextMyRound.text = string.Format("下场比赛：{0}强赛", mAccessor.GetRaceMatchGrade(Mathf.Min(6, mAccessor.MyRaceGrade + 1)));
                mViewObj.TextMyRoundTime.text = "剩余时间：等待分组";
                mViewObj.MarkBreakOut.SetActive(true);
                mFreshMyNextRoundTime = false;
            }
            else if (mAccessor.MyRaceGroupState == (int)RaceMatchGroupState.MATCH)
            {
                mViewObj.TextMyState.text = "当前状态：<color=#117622FF>进行中</color> ";
                // In MATCH, the pending match is at the player's current grade, with its own start
                // time.
                mViewObj.TextMyRound.text = string.Format("下场比赛：{0}强赛", mAccessor.GetRaceMatchGrade(mAccessor.MyRaceGrade));
                mMyNextRoundTime = mAccessor.MyRaceMatchBattleTime;
                if (AppTimer.CurTimeStampMsSecond >= mMyNextRoundTime)
                {
                    mFreshMyNextRoundTime = false;
                    mViewObj.TextMyRoundTime.text = "剩余时间：比斗中";
                }
                else
                {
                    mFreshMyNextRoundTime = true;
                }
            }

            // Side 0 is the player's own name and sect, and side 1 is the opponent's.
            mViewObj.VsInfo.SetActive(true);
            mViewObj.TextNull.gameObject.SetActive(false);
            var playerData = PlayerPrefsBridge.Instance.PlayerData;
            mViewObj.TextPlayer0.text = playerData.Name;
            mViewObj.TextPlayer1.text = mAccessor.MyRaceEnemyName;
            mViewObj.TextSect0.text = Sect.GetSectName(playerData.MySect);
            mViewObj.TextSect1.text = Sect.GetSectName(mAccessor.MyRaceEnemySect);
        }
        // Filling the countdowns right away means they do not stay stale until the next 30th
        // frame.
        FreshTime();
    }

    private void Update()
    {
        // Throttles refreshes; at 60 frames per second this is twice a second.
        if (Time.frameCount % 30 == 0)
        {
            FreshTime();
        }
    }

    private void FreshTime()
    {
        if (mFreshNextRoundTime)
        {
            // The remaining milliseconds are divided by 1000 for whole seconds, so 95,500 ms is
            // passed as 95. Once the time reaches zero, the label switches to the fighting text,
            // but the flag stays set until Fresh runs again.
            long diff = mNextRoundTime - AppTimer.CurTimeStampMsSecond;
            if (diff > 0)
            {
                mViewObj.TextNextRoundTime.text = string.Format("剩余时间：{0}", TUtility.GetStringTime(diff / 1000));
            }
            else
            {
                mViewObj.TextNextRoundTime.text = "剩余时间：比斗中";
            }
        }

        if (mFreshMyNextRoundTime)
        {
            long mydiff = mMyNextRoundTime - AppTimer.CurTimeStampMsSecond;
            if (mydiff > 0)
            {
                mViewObj.TextMyRoundTime.text = string.Format("剩余时间：{0}", TUtility.GetStringTime(mydiff / 1000));
            }
            else
            {
                mViewObj.TextMyRoundTime.text = "剩余时间：比斗中";
            }
        }
    }

    /// <summary>
    /// Hides the base method's name. The exit button is bound to this version, which closes this
    /// window and then opens the activity window on its daily tab.
    /// </summary>
    private void CloseWindow()
    {
        base.CloseWindow();
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity).OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
    }

    /// <summary>
    /// Looks up every widget by name once through GetCommon. All later code reads these fields
    /// rather than querying the view again.
    /// </summary>
    public class ViewObj
    {
        public TextButton BtnTab0;
        public GameObject Panel_Bottom;
        public GameObject VsInfo;
        public Text TextNextRound;
        public Button BtnExit;
        public Button BtnQA;
        public Text TextNextRoundTime;
        public Text TextMyRank;
        public Text TextMyRound;
        public Text TextMyRoundTime;
        public Text TextSect0;
        public Text TextSect1;
        public Text TextPlayer0;
        public Text TextPlayer1;
        public Text TextTitle;
        public Text TextNull;
        public Text TextMyState;
        public GameObject MarkBreakOut;

        public ViewObj(UIViewBase view)
        {
            BtnTab0 = view.GetCommon<TextButton>("BtnTab0");
            Panel_Bottom = view.GetCommon<GameObject>("Panel_Bottom");
            VsInfo = view.GetCommon<GameObject>("VsInfo");
            TextNextRound = view.GetCommon<Text>("TextNextRound");
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnQA = view.GetCommon<Button>("BtnQA");
            TextNextRoundTime = view.GetCommon<Text>("TextNextRoundTime");
            TextMyRank = view.GetCommon<Text>("TextMyRank");
            TextMyRound = view.GetCommon<Text>("TextMyRound");
            TextMyRoundTime = view.GetCommon<Text>("TextMyRoundTime");
            TextSect0 = view.GetCommon<Text>("TextSect0");
            TextSect1 = view.GetCommon<Text>("TextSect1");
            TextPlayer0 = view.GetCommon<Text>("TextPlayer0");
            TextPlayer1 = view.GetCommon<Text>("TextPlayer1");
            TextTitle = view.GetCommon<Text>("TextTitle");
            TextNull = view.GetCommon<Text>("TextNull");
            TextMyState = view.GetCommon<Text>("TextMyState");
            MarkBreakOut = view.GetCommon<GameObject>("MarkBreakOut");
        }
    }
}

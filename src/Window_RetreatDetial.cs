/// <summary>
/// Shows a running retreat: a countdown to its end, a scrolling log fed from a fixed set of texts,
/// and buttons to finish or to pay to finish early. OpenWindow builds the view and calls Init,
/// which fills the log and decides from the stored start time and the level's RetreatTime whether
/// the retreat is already over. Update then drives the countdown and the periodic log lines. Both
/// buttons send the same finish request with a different flag and record whether the level has a
/// suffering battle. S2C_FinishRetreat handles the reply, opening the cave window and choosing the
/// result to show, while mFinishRetreat stops the completion steps from repeating.
/// </summary>
public class Window_RetreatDetial : WindowBase
{
    public class ViewObj
    {
        public UnityEngine.UI.Text TextTitleRetreat;
        public UnityEngine.UI.Text TextRetreatTime;
        public TextScrollView TextScrollView;
        public UnityEngine.UI.Text TextTarget;
        public UnityEngine.UI.Text TextBtnUseMedA;
        public UnityEngine.UI.Text TextBtnUseMedB;
        public UnityEngine.UI.Button ButtonUseMedicineA;
        public UnityEngine.UI.Button ButtonUseMedicineB;
        public UnityEngine.UI.Button FinishRetreatBtn;
        public UnityEngine.UI.Button BtnAccelerate;
        public ViewObj(UIViewBase view)
        {
            if (TextTitleRetreat == null)
            {
                this.TextTitleRetreat = view.GetCommon<UnityEngine.UI.Text>("TextTitleRetreat");
            }
            if (TextRetreatTime == null)
            {
                this.TextRetreatTime = view.GetCommon<UnityEngine.UI.Text>("TextRetreatTime");
            }
            if (TextScrollView == null)
            {
                this.TextScrollView = view.GetCommon<TextScrollView>("TextScrollView");
            }
            if (TextTarget == null)
            {
                this.TextTarget = view.GetCommon<UnityEngine.UI.Text>("TextTarget");
            }
            if (FinishRetreatBtn == null)
            {
                this.FinishRetreatBtn = view.GetCommon<UnityEngine.UI.Button>("FinishRetreatBtn");
            }
            if (BtnAccelerate == null)
            {
                this.BtnAccelerate = view.GetCommon<UnityEngine.UI.Button>("BtnAccelerate");
            }
        }
    }

    /// <summary>
    /// Built on the first open and reused on later opens, so the name lookups in ViewObj happen
    /// once per window instance.
    /// </summary>
    private Window_RetreatDetial.ViewObj mViewObj;

    /// <summary>
    /// Retreat start time in milliseconds, read from PlayerPrefsBridge in Init; adding the level's
    /// RetreatTime, also in milliseconds, gives the end time.
    /// </summary>
    private long mStartTime;

    /// <summary>
    /// Millisecond stamp of when the current wait for the next log line began; zero means no wait
    /// is running, and the next Update starts one.
    /// </summary>
    private long eventTimeCount;

    /// <summary>
    /// Log texts desc_zazen0 to desc_zazen3, loaded once; index 0 is the opening line and indices 1
    /// to 3 are cycled.
    /// </summary>
    private System.Collections.Generic.List<string> mTravelDia;

    /// <summary>
    /// When true, the next log line is the opening text at index 0, after which the flag clears and
    /// the cycle takes over.
    /// </summary>
    private bool isOriginTravel;

    /// <summary>
    /// Set once the countdown reaches zero; it stops the periodic log lines and keeps the
    /// completion steps in FreshTime from running twice.
    /// </summary>
    private bool mFinishRetreat;

    private HeroLevelUp mHeroLevelUp;

    private bool retreatResult;

    /// <summary>
    /// True when the current level's entry has a non-zero MinSuffering or MaxSffering; set by both
    /// finish buttons and read by S2C_FinishRetreat to decide how the reply is shown.
    /// </summary>
    private bool isSufferBattle;

    /// <summary>
    /// Next index into mTravelDia for the cycled lines, kept in 1..3; it is not reset on reopen, so
    /// the cycle resumes where it stopped.
    /// </summary>
    private int tempCount = 1;

    public void OpenWindow(bool isOrigin = false)
    {
        if (this.mViewObj == null)
        {
            this.mViewObj = new Window_RetreatDetial.ViewObj(this.mViewBase);
        }
        // OpenWin runs before Init, and isOriginTravel is set before Init because Init's log
        // branch reads it.
        this.OpenWin();
        this.isOriginTravel = isOrigin;
        this.Init();
        this.FreshBadge();
        // Routes the server's RetreatFinish packet to S2C_FinishRetreat, which is the reply to
        // both finish buttons.
        this.RegisterNetCodeHandler(NetCode_S.RetreatFinish, new ServPacketHander(this.S2C_FinishRetreat));
    }

    /// <summary>
    /// Clears the finish button's badge first and shows it again at offset (-15, -25) only when
    /// PlayerPrefsBridge reports the retreat finished, so an old badge does not remain.
    /// </summary>
    public override void FreshBadge()
    {
        base.FreshBadge();
        BadgeTips.SetBadgeViewFalse(this.mViewObj.FinishRetreatBtn.transform);
        if (PlayerPrefsBridge.Instance.RetreatFinish())
        {
            BadgeTips.SetBadgeView(this.mViewObj.FinishRetreatBtn.transform, -15f, -25f);
        }
    }

    /// <summary>
    /// Calls FreshTime on every call and adds log lines on a two-step cycle: a call with
    /// eventTimeCount at zero stamps the current time, and a later call at least 1500 ms after that
    /// stamp resets it to zero and adds a line. With a stamp at 10,000 ms, a call at 11,600 adds a
    /// line and the following call stamps again. Once mFinishRetreat is set, stamps continue but no
    /// lines are added.
    /// </summary>
    private void Update()
    {
        this.FreshTime();
        if (this.eventTimeCount == 0L)
        {
            this.eventTimeCount = AppTimer.CurTimeStampMsSecond;
        }
        else
        {
            if (!this.mFinishRetreat)
            {
                if (AppTimer.CurTimeStampMsSecond - this.eventTimeCount >= 1500f)
                {
                    this.eventTimeCount = 0L;
                    this.TravelDes();
                }
            }
        }
    }

    /// <summary>
    /// Remaining time is start + RetreatTime - now in milliseconds, clamped at zero; for example,
    /// start 10,000, RetreatTime 60,000 and now 40,000 give 30,000 ms, which shows as 30 seconds
    /// after the division by 1000. Returns early until Init has looked up the level entry.
    /// </summary>
    private void FreshTime()
    {
        if (this.mHeroLevelUp == null)
        {
            return;
        }
        int retreatTime = this.mHeroLevelUp.RetreatTime;
        long num = this.mStartTime + (long)retreatTime - AppTimer.CurTimeStampMsSecond;
        if (num < 0L)
        {
            num = 0L;
            // On the first pass past zero only, this swaps the accelerate button for the finish
            // button, logs the completion text and starts the guide hand-off; mFinishRetreat then
            // blocks a repeat.
            if (!this.mFinishRetreat)
            {
                this.mViewObj.FinishRetreatBtn.gameObject.SetActive(true);
                this.mViewObj.BtnAccelerate.gameObject.SetActive(false);
                string msg = LobbyDialogue.GetDescStr("desc_zazen4", new string[0]);
                this.FreshTravelMsg("　　" + msg);
                this.WhenFinishRetreat();
            }
            this.mFinishRetreat = true;
        }
        this.mViewObj.TextRetreatTime.text = TUtility.TimeSecondsToDayStr_LCD((int)num / 1000);
    }

    /// <summary>
    /// Acts only while guide steps 17 and 18 are both unfinished: it closes step 17 and, in its
    /// callback, starts step 18 on the finish button, whose click there runs BtnEvt_FinishRetreat.
    /// </summary>
    private void WhenFinishRetreat()
    {
        if (!Window_Guide.IsStepFinished(GuideStepNum._17.ToInt()))
        {
            if (!Window_Guide.IsStepFinished(GuideStepNum._18.ToInt()))
            {

                Window_Guide.FinishGuideByOut(GuideStepNum._17.ToInt(), delegate
                {
                    Window_Guide.CheckGuide(GuideStepNum._18.ToInt(), this.mViewObj.FinishRetreatBtn.transform, this.mViewObj.FinishRetreatBtn, delegate
                    {
                        this.BtnEvt_FinishRetreat();
                    }, 0f);
                });
            }
        }
    }

    private void Fresh()
    {
        GamePlayer playerData = PlayerPrefsBridge.Instance.PlayerData;
        int caveLevel = (int)PlayerPrefsBridge.Instance.PlayerData.CaveLevel;
        HeroLevelUp levelUpByCopy = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)playerData.Level);
        HeroLevelUp levelUpByCopy2 = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)playerData.Level + 10);
        Cave caveByCopy = Cave.CaveFetcher.GetCaveByCopy(caveLevel);
        float num = 0f;
        if (PlayerPrefsBridge.Instance.GetExercise().RetreatUseItemIdx > 0)
        {
            Item itemByCopy = Item.ItemFetcher.GetItemByCopy(PlayerPrefsBridge.Instance.GetExercise().RetreatUseItemIdx);
            if (itemByCopy != null)
            {
                if (itemByCopy.EffectType == Item.ItemEffectType.Retreat)
                {
                    if (itemByCopy.EffectMisc[0] == levelUpByCopy.State)
                    {
                        num = itemByCopy.EffectMisc[1].ToFloat_100();
                    }
                }
            }
        }
    }

    private void Init()
    {
        // The texts are loaded only the first time, because the list survives reopening.
        if (this.mTravelDia == null)
        {
            this.mTravelDia = new System.Collections.Generic.List<string>();
            string text = "desc_zazen";
            for (int i = 0; i < 4; i++)
            {
                string str = LobbyDialogue.GetDescStr(text + i.ToString(), new string[0]);
                this.mTravelDia.Add(str);
            }
        }
        if (!this.isOriginTravel)
        {
            // Without the opening line, four cycled lines are added at once; starting from
            // tempCount 1 they are indices 1, 2, 3, 1, which leaves tempCount at 2.
            for (int j = 1; j < 5; j++)
            {
                this.FreshTravelMsg("　　" + this.mTravelDia[this.tempCount]);
                this.tempCount++;
                if (this.tempCount > 3)
                {
                    this.tempCount = 1;
                }
            }
        }
        else
        {
            // With the opening line pending, the log gets only an empty append, and TravelDes adds
            // index 0 after Update's first wait.
            this.mViewObj.TextScrollView.AppendText(string.Empty, true);
        }
        this.mHeroLevelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
        this.mStartTime = PlayerPrefsBridge.Instance.GetCurRetreatStartTime();
        // Same remaining-time formula as FreshTime. At or below zero the retreat is already over,
        // so the finish button replaces the accelerate button and the completion text and guide
        // hand-off run here; setting mFinishRetreat stops FreshTime from repeating them.
        long num = this.mStartTime + (long)this.mHeroLevelUp.RetreatTime - AppTimer.CurTimeStampMsSecond;
        this.mViewObj.BtnAccelerate.gameObject.SetActive(num > 0L);
        this.mViewObj.FinishRetreatBtn.gameObject.SetActive(num <= 0L);
        this.mFinishRetreat = (num <= 0L);
        if (num <= 0L)
        {
            string msg = LobbyDialogue.GetDescStr("desc_zazen4", new string[0]);
            this.FreshTravelMsg("　　" + msg);
            this.WhenFinishRetreat();
        }
        UIExtend.SetOnAduioClick(this.mViewObj.BtnAccelerate, delegate
        {
            this.BtnEvt_AccelerateRetreat();
        });
        UIExtend.SetOnAduioClick(this.mViewObj.FinishRetreatBtn, delegate
        {
            this.BtnEvt_FinishRetreat();
        });
        this.Fresh();
        // Guide step 17 points at the countdown text, but only while that step is unfinished and
        // the player is at level 11 or below.
        if (!Window_Guide.IsStepFinished(GuideStepNum._17.ToInt()))
        {
            if ((int)PlayerPrefsBridge.Instance.PlayerData.Level <= 11)
            {
                Window_Guide.CheckGuide(GuideStepNum._17.ToInt(), this.mViewObj.TextRetreatTime.transform, null, delegate
                {
                }, 0f);
            }
        }
    }

    /// <summary>
    /// Adds one log line per Update wait: the opening text at index 0 once while isOriginTravel is
    /// set, and otherwise the cycled text at tempCount, wrapping from 3 back to 1. The Count checks
    /// skip the line rather than index past the list.
    /// </summary>
    private void TravelDes()
    {
        if (this.isOriginTravel)
        {
            if (this.mTravelDia != null)
            {
                if (this.mTravelDia.Count > 0)
                {
                    if (this.mTravelDia[0] != null)
                    {
                        this.FreshTravelMsg("　　" + this.mTravelDia[0]);
                        this.isOriginTravel = false;
                    }
                }
            }
        }
        else
        {
            if (this.mTravelDia != null)
            {
                if (this.mTravelDia.Count > 1)
                {
                    this.FreshTravelMsg("　　" + this.mTravelDia[this.tempCount]);
                    this.tempCount++;
                    if (this.tempCount > 3)
                    {
                        this.tempCount = 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scrolls to the bottom after each append so the newest line stays visible.
    /// </summary>
    public void FreshTravelMsg(string msg)
    {
        this.mViewObj.TextScrollView.AppendTextNewLine(msg);
        this.mViewObj.TextScrollView.MoveBottom();
    }

    /// <summary>
    /// If the level entry is missing, the remaining time falls back to start - now. When exactly
    /// zero remains, or the player's Diamond is below the cost from GetAccelerateCost, a status
    /// message is shown and the handler stops if ShowStatus returns true. Otherwise a cancelable
    /// confirmation showing the cost leads to CallBackAccelerateRetreat.
    /// </summary>
    public void BtnEvt_AccelerateRetreat()
    {
        int num = 0;
        HeroLevelUp levelUpByCopy = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
        if (levelUpByCopy != null)
        {
            num = levelUpByCopy.RetreatTime;
        }
        long retreatRemainTime = this.mStartTime + (long)num - AppTimer.CurTimeStampMsSecond;
        int accelerateCost = GameUtils.GetAccelerateCost(retreatRemainTime);
        if (retreatRemainTime == 0L && UIRootMgr.Instance.MessageBox.ShowStatus("闭关时间已结束", null))
        {
            return;
        }
        if ((int)PlayerPrefsBridge.Instance.PlayerData.Diamond < accelerateCost && UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU, null))
        {
            return;
        }
        string msg = string.Format("确认花费{0}仙玉立即完成闭关吗?", accelerateCost);
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(msg, delegate
        {
            this.CallBackAccelerateRetreat();
        });
    }

    /// <summary>
    /// Sets the loading flag, which S2C_FinishRetreat clears. It then registers a battle-end
    /// callback that shows the result without audio, records isSufferBattle from the level entry,
    /// and sends the finish request with the accelerate flag true.
    /// </summary>
    public void CallBackAccelerateRetreat()
    {
        UIRootMgr.Instance.IsLoading = true;
        BattleMgr.Instance.SetPveEndCallback(delegate(int result)
        {
            this.ShowResult(result > 0, false);
        });
        HeroLevelUp levelUpByCopy = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
        this.isSufferBattle = (levelUpByCopy.MinSuffering > 0 || levelUpByCopy.MaxSffering > 0);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RetreatFinish(true));
    }

    /// <summary>
    /// While time remains, this shows a status message and stops if ShowStatus returns true.
    /// Otherwise it sets the loading flag, sends the request with the flag false, and then
    /// registers the battle-end callback and records isSufferBattle.
    /// </summary>
    public void BtnEvt_FinishRetreat()
    {
        int num = 0;
        HeroLevelUp levelUpByCopy = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
        if (levelUpByCopy != null)
        {
            num = levelUpByCopy.RetreatTime;
        }
        long num2 = this.mStartTime + (long)num - AppTimer.CurTimeStampMsSecond;
        if (num2 > 0L && UIRootMgr.Instance.MessageBox.ShowStatus("闭关结束时间未到，无法完成闭关", null))
        {
            return;
        }
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RetreatFinish(false));
        BattleMgr.Instance.SetPveEndCallback(delegate(int result)
        {
            this.ShowResult(result > 0, false);
        });
        HeroLevelUp levelUpByCopy2 = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
        this.isSufferBattle = (levelUpByCopy2.MinSuffering > 0 || levelUpByCopy2.MaxSffering > 0);
    }

    /// <summary>
    /// Opens the result window; sucess selects its success or failure panel and playAudio its
    /// sound.
    /// </summary>
    private void ShowResult(bool sucess, bool playAudio = true)
    {
        UIRootMgr.Instance.OpenWindow<Window_RetreatResult>(WinName.Window_RetreatResult, CloseUIEvent.None).OpenWindow(sucess,playAudio);
    }

    /// <summary>
    /// Parses the reply, clears the loading flag and replaces this window with the cave window's
    /// retreat tab. With no suffering battle, success needs PctSuccess, MinSufferSuccess and
    /// MaxSufferSuccess together, and a failure plays audio. With a battle, a failed PctSuccess
    /// shows failure at once; otherwise the combined flags go into retreatResult and no result
    /// window opens here, leaving that to the battle-end callback registered with the request.
    /// Lobby info and the cave window's badges refresh in every case.
    /// </summary>
    public void S2C_FinishRetreat(System.IO.BinaryReader ios)
    {
        NetPacket.S2C_RetreatFinish s2C_RetreatFinish = MessageBridge.Instance.S2C_RetreatFinish(ios);
        UIRootMgr.Instance.IsLoading = false;
        UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose, CloseUIEvent.CloseCurrent).OpenWindow(WindowBig_CaveChoose.ChildTab.Retreat, false);
        if (!this.isSufferBattle)
        {
            if (s2C_RetreatFinish.PctSuccess && s2C_RetreatFinish.MinSufferSuccess && s2C_RetreatFinish.MaxSufferSuccess)
            {
                this.ShowResult(true, false);
            }
            else
            {
                this.ShowResult(false, true);
            }
        }
        else
        {
            if (!s2C_RetreatFinish.PctSuccess)
            {
                this.ShowResult(false, true);
            }
            else
            {
                this.retreatResult = (s2C_RetreatFinish.PctSuccess && s2C_RetreatFinish.MinSufferSuccess && s2C_RetreatFinish.MaxSufferSuccess);
            }
        }
        MainUIMgrContainer.LobbyUI.FreshLobbyInfo(false);
        BadgeTips.FreshWindow(WinName.WindowBig_CaveChoose);
    }
}

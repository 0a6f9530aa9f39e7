/*
 * Plays back the recorded battle between challenger and defier held in
 * BattleMgr.Instance.CurRecord. OpenWindow registers the static Instance, opens the window and
 * calls Init. Init writes the opening log line and builds both roles and the buttons in
 * InitBattle; after a 1.2 second coroutine delay it starts a BattleAction on the two roles.
 * AppendDecs, the role lookups, SkipTimeDown, StartWaitEnd and ShowBattleEnd are public entry
 * points used during playback, and playback speed lives in the static BattleMgr.PLAY_TIME_SCALE.
 * CloseWin removes the current record and then reports the result to BattleMgr.BattleEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Window_Battle : WindowBase
{
    #region 属性

    public static Window_Battle Instance;

    public Part_BattleRole MyRole;
    public Part_BattleRole EnemyRole;
    /// <summary>
    /// Returns false until a window has opened; after that it mirrors IsPlaying, which Init sets
    /// and CloseWindow clears.
    /// </summary>
    public static bool IsBattleShowing
    {
        get
        {
            if (Instance == null)
                return false;
            return Instance.IsPlaying;
        }
    }
    public bool IsPlaying;

    private SpritePrefab mHeadIconAtlas;
    /// <summary>
    /// Read fresh from BattleMgr on every access, so it becomes null once CloseWin removes the
    /// record; EndWaitCor checks for that.
    /// </summary>
    private BattleRecordStr CurRecord { get { return BattleMgr.Instance.CurRecord; } }
    /// <summary>
    /// Loads the atlas prefab on first access and caches its SpritePrefab for later calls.
    /// </summary>
    public SpritePrefab HeadIconAtlas
    {
        get
        {
            if (mHeadIconAtlas == null)
            {
                GameObject headPrefab = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
                mHeadIconAtlas = headPrefab.GetComponent<SpritePrefab>();
            }
            return mHeadIconAtlas;
        }
    }

    public BattleAction mAction;
    public ViewObj mViewObj;
    private BattleResultType mResultType;
    private  Panel_BattleHand mPanel_Hand;

    private byte[] mBattleReport;
    private bool mIsReplay;
    #endregion

    public Window_Battle()
    {

    }

    public void OpenWindow(bool isReplay)
    {
        AudioMgr.Instance.SwitchBgAudio(BgName.AudioBg_Battle); //自己打的时候，播放本地音乐
        // Instance must be set before Init, because Init writes its log lines through
        // Window_Battle.Instance.
        Window_Battle.Instance = this;
        // View references are looked up once and reused when the window is opened again.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        mIsReplay = isReplay;
        this.OpenWin();
        Init(false);
    }

    /// <summary>
    /// isSubMatch marks a later match of a multi-match record: its start line is appended on a new
    /// line without clearing the log, and PLAY_TIME_RATIO is left alone. A first or single match
    /// clears the log and resets the ratio to 1. CurMatchIndex is zero-based, so index 0 prints as
    /// match 1.
    /// </summary>
    public void Init(bool isSubMatch)
    {
        IsPlaying = true;
        this.mViewObj.Panel_BattleHand.gameObject.SetActive(false);
        if (CurRecord.IsMultiMatch)
        {
            if (isSubMatch)
            {
                Window_Battle.Instance.AppendDecs(string.Format("\n第{0}场战斗开始", CurRecord.CurMatchIndex + 1));
            }
            else
            {
                BattleMgr.PLAY_TIME_RATIO = 1;
                Window_Battle.Instance.AppendDecs(string.Format("第{0}场战斗开始", CurRecord.CurMatchIndex + 1), true);
            }
        }
        else
        {
            Window_Battle.Instance.AppendDecs("战斗开始", true);
            BattleMgr.PLAY_TIME_RATIO = 1;
        }
        // Dropping the old action and stopping every coroutine (start delay, skip countdown, end
        // wait) keeps a previous match from driving this one.
        this.mAction = null;
        TDebug.LogFormat("战斗Init    isSubMatch:{0}", isSubMatch);
        InitBattle();
        StopAllCoroutines();
        StartCoroutine(StartActionCor());
    }

    /// <summary>
    /// WaitForSeconds follows Time.timeScale, not BattleMgr.PLAY_TIME_SCALE, so the delay is not
    /// shortened by speeding up.
    /// </summary>
    public IEnumerator StartActionCor()
    {
        //播放动画前等待1.2秒，等角色和界面展示出来以后再进行战斗
        yield return new WaitForSeconds(1.2f);
        StartAction();
    }

    private void StartAction()
    {
        TDebug.Log("战斗StartAction");
        this.mAction = new BattleAction();
        this.mAction.Start(MyRole, EnemyRole) ;
        System.GC.Collect();
    }

    /// <summary>
    /// The challenger gets the local player's hero level and the defier gets level 0. The record's
    /// maximum HP and MP go into BattleHp and BattleMp, and the current values go into CurHp and
    /// CurMp.
    /// </summary>
    private void InitBattle()
    {
        HeroDataMgr myRoleData = new HeroDataMgr(CurRecord.ChallengerIdx, PlayerPrefsBridge.Instance.PlayerData.Hero.GetLevel());
        myRoleData.MyHero.Name = CurRecord.ChallengerName;
        myRoleData.BattleHp = CurRecord.ChallengerMaxHp;
        myRoleData.BattleMp = CurRecord.ChallengerMaxMp;
        myRoleData.CurHp = CurRecord.ChallengerHp;
        myRoleData.CurMp = CurRecord.ChallengerMp;
        myRoleData.isVIP = CurRecord.ChallengerIsVip;

        HeroDataMgr enemyRoleData = new HeroDataMgr(CurRecord.DefierIdx, 0);
        enemyRoleData.MyHero.Name = CurRecord.DefierName;
        enemyRoleData.BattleHp = CurRecord.DefierMaxHp;
        enemyRoleData.BattleMp = CurRecord.DefierMaxMp;
        enemyRoleData.CurHp = CurRecord.DefierHp;
        enemyRoleData.CurMp = CurRecord.DefierMp;
        enemyRoleData.isVIP = CurRecord.DefierIsVip;

        if (CurRecord.IsMultiMatch)
        {
            this.mViewObj.TextMatchStart.text = string.Format("第{0}场", TUtility.GetRankNumStrLower(CurRecord.CurMatchIndex + 1));
            this.mViewObj.TextMatchStart.gameObject.SetActive(true);
            // Both remaining counts are shown plus one here; ShowBattleEnd later keeps the plus
            // one only on the winning side.
            FreshMatchRemain(CurRecord.ChallengerRemain + 1, CurRecord.DefierRemain + 1);
        }
        else
        {
            this.mViewObj.TextMatchStart.gameObject.SetActive(false);
            this.mViewObj.MatchRemainScrollTool.gameObject.SetActive(false);
        }
        InitRole(myRoleData, enemyRoleData);

        this.mViewObj.EndRoot.gameObject.SetActive(false);
        this.mViewObj.RootEndText.gameObject.SetActive(false);
        this.mViewObj.EndTBtn.SetOnAduioClick(() =>
        {
            this.CloseWin();
        });
        this.mViewObj.SkipTBtn.gameObject.SetActive(false);
        this.mViewObj.SaveTBtn.SetOnAduioClick(SaveBattleReport);
        // The save button state comes from BattleSave and is recomputed the same way at the end of
        // SaveBattleReport.
        bool isSaved = BattleSave.IsBattleSaved(CurRecord.BattleIdx);
        this.mViewObj.SaveTBtn.TextBtn.text = isSaved ? "已保存" : "保存战报";
        this.mViewObj.SaveTBtn.interactable = !isSaved;
        this.mViewObj.SaveTBtn.targetGraphic.color = isSaved ? Color.grey : Color.white;

        // The speed button starts visible only for replays; ShowUpSpeed can reveal it later.
        this.mViewObj.UpSpeedBtn.gameObject.SetActive(mIsReplay);
        this.mViewObj.UpSpeedBtn.TextBtn.text = "加速";
        this.mViewObj.UpSpeedBtn.SetOnAduioClick(BtnEvt_UpSpeed);
        this.mViewObj.SkipTBtn.SetOnAduioClick(BtnEvt_Skip);
    }
    /// <summary>
    /// The mask width is the challenger's share of both counts times MatchScrollWidth; for example,
    /// 3 : 1 gives 0.75 × 230 = 172.5.
    /// </summary>
    private void FreshMatchRemain(int challengerLive, int defierLive)
    {
        if (!CurRecord.IsMultiMatch)
            return;
        this.mViewObj.TextMatchRemain.text = string.Format("{0} : {1}", challengerLive, defierLive);
        float setRatio = (float)challengerLive / ((float)challengerLive + (float)defierLive);
        this.mViewObj.MatchRemainMask.sizeDelta = new Vector2(MatchScrollWidth * setRatio, this.mViewObj.MatchRemainMask.sizeDelta.y);
        this.mViewObj.MatchRemainScrollTool.gameObject.SetActive(true);
    }

    /// <summary>
    /// Refuses to save once the saved count reaches max_battle_save_count. The report bytes come
    /// from BattleMgr.BattleReportDic under the record's battle index, and the save time is stored
    /// in seconds (milliseconds divided by 1000). The button is refreshed afterwards whether or not
    /// saving succeeded.
    /// </summary>
    public void SaveBattleReport()
    {
        if (BattleSave.GetSaveCount() >= GameConstUtils.max_battle_save_count)
        {
            UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_battle_save_max", GameConstUtils.max_battle_save_count.ToString()), null);
            return;
        }
        int battleIdx = CurRecord.BattleIdx;
        TDebug.LogFormat("battleIdx:{0}", battleIdx);
        if (BattleMgr.BattleReportDic.ContainsKey(battleIdx))
        {
            TDebug.LogFormat("本地有战报，保存battleIdx:{0}", battleIdx);
            BattleSaveItem battleSaveItem = new BattleSaveItem(battleIdx, CurRecord.ChallengerName, CurRecord.DefierName, CurRecord.Winner, CurRecord.SceneType, CurRecord.MyBattleType, (int)(AppTimer.CurTimeStampMsSecond / 1000));
            BattleSave.SaveBattleSave(battleSaveItem, BattleMgr.BattleReportDic[battleIdx].ToArray());
            UIRootMgr.Instance.Window_UpTips.InitTips(LobbyDialogue.GetDescStr("desc_save_battle_success"), Color.green, true);
        }
        else
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("获取战报失败", Color.black);
        }
        bool isSaved = BattleSave.IsBattleSaved(battleIdx);
        this.mViewObj.SaveTBtn.TextBtn.text = isSaved ? "已保存" : "保存战报";
        this.mViewObj.SaveTBtn.interactable = !isSaved;
        this.mViewObj.SaveTBtn.targetGraphic.color = isSaved ? Color.grey : Color.white;
    }

    /// <summary>
    /// Full width of the remaining-matches bar, scaled by FreshMatchRemain.
    /// </summary>
    private float MatchScrollWidth = 230F;
    /// <summary>
    /// CheckAddComponent reuses an existing Part_BattleRole on each slot. The challenger is passed
    /// 0 and the defier 1, the same numbering that GetBattleRoleByName and GetTargetRole use to
    /// pick a side.
    /// </summary>
    private void InitRole(HeroDataMgr myRole, HeroDataMgr enemyRole)
    {
        MyRole = this.mViewObj.MyPart_BattleRole.gameObject.CheckAddComponent<Part_BattleRole>();
        MyRole.Init(this, myRole, this.CurRecord.ChallengerHeroType, this.CurRecord.ChallengerHeadIconIdx, this.CurRecord.ChallengerPets, 0, CurRecord.ChallengerWeaponQuality, CurRecord.ChallengerSect);
        EnemyRole = this.mViewObj.EnemyPart_BattleRole.gameObject.CheckAddComponent<Part_BattleRole>();
        EnemyRole.Init(this, enemyRole, this.CurRecord.DefierHeroType, this.CurRecord.DefierHeadIconIdx, this.CurRecord.DefierPets, 1, CurRecord.DefierWeaponQuality, CurRecord.DefierSect);
    }

    /// <summary>
    /// Scrolls to the bottom after each append so the newest text stays visible; needClear is
    /// passed through to the scroller.
    /// </summary>
    public void AppendDecs(string str, bool needClear = false)
    {
        this.mViewObj.BattleDescScroll.AddTextCheckCanNewText(str.ToString(), needClear);
        this.mViewObj.BattleDescScroll.MoveBottom();
    }

    public void AppendNewLineDecs(string str, bool needClear = false)
    {
        // Only an exact carriage-return plus line-feed ending counts, so a string ending in a bare
        // line feed still gets a full line ending appended.
        if (!str.ToString().EndsWith("\r\n"))
            str = string.Format("{0}\r\n", str);
        this.AppendDecs(str, needClear);
    }

    //播放1秒后开始显示战报
    public void StartBattleLog()
    {
        // Shows the log again (WaitHand hides it) and lets the hand panel fetch its log. It
        // resumes the action only if the action is waiting for a record.
        this.mViewObj.BattleDescScroll.gameObject.SetActive(true);
        if (mPanel_Hand != null)
            mPanel_Hand.GetBattleLog();
        if (this.mAction != null && this.mAction.IsWaitRecord)
            this.mAction.Doing();
    }
    //玩家手动请求战报
    public void WaitHand()
    {
        // For hand battles only: hides the log and sets up the hand panel with the spell assembly
        // and the current round, so mAction must already exist.
        if (this.CurRecord.MyBattleType.IsHand())
        {
            this.mViewObj.BattleDescScroll.gameObject.SetActive(false);
            this.mPanel_Hand = this.mViewObj.Panel_BattleHand.CheckAddComponent<Panel_BattleHand>();
            mPanel_Hand.Init(PlayerPrefsBridge.Instance.GetSpellAssemInfo(), this.mAction.CurRound,this);
        }
        else {
            TDebug.LogError("不是手动战斗");
        }
    }

    public Part_BattleRole GetBattleRole(int roleId)
    {
        // Any id other than MyRole's uid, including an unknown one, yields EnemyRole.
        return roleId == MyRole.RoleUid ? MyRole : EnemyRole;
    }

    public Part_BattleRole GetBattleRoleByName(int roleName)
    {
        // A value of 0 selects MyRole; any other value selects EnemyRole.
        return roleName == 0 ? MyRole : EnemyRole;
    }

    public bool IsMyRole(int uid)
    {
        if (uid == MyRole.RoleUid)
            return true;
        else
            return false;
    }

    public string GetRoleName(Part_BattleRole role)
    {
        // A role with uid 0 gets the fixed second-person label instead of its hero name.
        return (role.RoleUid == 0 ? "你" : role.MyData.MyHero.Name);
    }

    /// <summary>
    /// Resolves a team relative to the acting uid. Example: an actor that is not MyRole asking for
    /// Enemy gets MyRole, and asking for any other team gets EnemyRole.
    /// </summary>
    public Part_BattleRole GetRoleUid(int myUid, Spell.ObjectiveTeam getTeam)
    {
        if (IsMyRole(myUid))
        {
            if (getTeam == Spell.ObjectiveTeam.Enemy)
            {
                return EnemyRole;
            }
            else
            {
                return MyRole;
            }
        }
        else
        {
            if (getTeam == Spell.ObjectiveTeam.Enemy)
            {
                return MyRole;
            }
            else
            {
                return EnemyRole;
            }
        }
    }

    public Part_BattleRole GetTargetRole(RecordActionStr record, Part_BattleRole self)
    {
        // An aim value of 0 picks MyRole and any other value picks EnemyRole; the self argument is
        // only an initial value and is always overwritten.
        int aimId = record.GetValueTryInt(BattleDescType.aim);
        Part_BattleRole enemyRole = self;
        if (aimId == 0)
            enemyRole = MyRole;
        else
            enemyRole = EnemyRole;
        return enemyRole;
    }

    public void ShowBattleEnd(BattleResultType resultTy)
    {
        // Resets playback speed to 1 and ends the hand panel. The stored result comes from the
        // winner flag, with -1 logged and treated as a loss. The end text and remaining counts
        // follow the resultTy argument instead; for example, 2 : 1 remaining and a win shows 3 :
        // 1.
        BattleMgr.PLAY_TIME_SCALE = 1f;
        if (mPanel_Hand != null)
            mPanel_Hand.BattleEnd();
        mResultType = resultTy;
        
        int winFlag = BattleMgr.Instance.GetWinnerFlag();
        if (winFlag == -1)
        {
            TDebug.LogError("没有收到战斗结果");
        }
        mResultType = winFlag == 1 ? BattleResultType.Win : BattleResultType.Fail;

        AudioMgr.Instance.PlayLongAudio(winFlag == 1 ? AudioName.Audio_BattleWin : AudioName.Audio_BattleLose);
        this.mViewObj.EndRoot.gameObject.SetActive(true);
        this.mViewObj.RootEndText.gameObject.SetActive(true);
        this.mViewObj.UpSpeedBtn.gameObject.SetActive(false);
        this.mViewObj.SkipTBtn.gameObject.SetActive(false);

        if (resultTy == BattleResultType.Win)
        {
            this.mViewObj.TextEnd.text = LobbyDialogue.GetDescStr("desc_ui_battle_win");
            FreshMatchRemain(CurRecord.ChallengerRemain + 1, CurRecord.DefierRemain);
        }
        else
        {
            this.mViewObj.TextEnd.text = LobbyDialogue.GetDescStr("desc_ui_battle_fail");
            FreshMatchRemain(CurRecord.ChallengerRemain, CurRecord.DefierRemain + 1);
        }
        System.GC.Collect();
    }

    public void ShowUpSpeed()
    {
        // Reveals the speed button only while playback is at normal speed or slower.
        if (BattleMgr.PLAY_TIME_SCALE <= 1)
            this.mViewObj.UpSpeedBtn.gameObject.SetActive(true);
    }

    public void BtnEvt_UpSpeed()
    {
        this.UpSpeed(false);
    }

    //跳过战斗
    public void BtnEvt_Skip()
    {
        // Marks the action over before showing the end screen, which is chosen from the winner
        // flag rather than from an argument.
        mAction.IsOver = true;
        int winFlag = BattleMgr.Instance.GetWinnerFlag();
        this.ShowBattleEnd(winFlag == 1 ? BattleResultType.Win : BattleResultType.Fail);
    }
    public void CloseWin()
    {
        // The record is removed and the window closed before BattleMgr.BattleEnd receives the
        // result, so BattleEnd runs with CurRecord already gone. Background music is restored only
        // when a winner is known.
        mResultType = BattleResultType.Fail;
        int winFlag = BattleMgr.Instance.GetWinnerFlag();
        if (winFlag != -1)
        {
            AudioMgr.Instance.RePlayLastBgAudio();
            mResultType = winFlag == 1 ? BattleResultType.Win : BattleResultType.Fail;
        }
        else
        {
            TDebug.LogErrorFormat("没有收到战斗结果:{0}", BattleMgr.Instance.CurRecord == null);
        }
        if (BattleMgr.Instance.CurRecord != null)
        {
            BattleMgr.Instance.RemoveCurRecord(true);
        }
        this.CloseWindow();
        BattleMgr.Instance.BattleEnd(mResultType);  
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        // Clearing IsPlaying makes IsBattleShowing return false.
        IsPlaying = false;
        base.CloseWindow(actionType);
    }

    public void UpSpeed(bool inPC = false)
    {
        // Toggles between normal and fast speed. Only a scale of exactly 1 speeds up, to 15 when
        // inPC and otherwise to num_battle_up_speed; any other scale resets to 1.
        if (BattleMgr.PLAY_TIME_SCALE == 1)
        {
            BattleMgr.PLAY_TIME_SCALE = inPC ? 15 : GameConstUtils.num_battle_up_speed;
            this.mViewObj.UpSpeedBtn.TextBtn.text = "加速中";
        }
        else
        {
            BattleMgr.PLAY_TIME_SCALE = 1;
            this.mViewObj.UpSpeedBtn.TextBtn.text = "加速";
        }
        if (this.gameObject != null)
            TDebug.Log(string.Format("{0}倍加速{1}", BattleMgr.PLAY_TIME_SCALE, this.gameObject.name));
    }

    void Update()
    {
    }

    #region 技能跳过倒计时（VIP免跳过时间）
    IEnumerator skipCor;
    public void SkipTimeDown(bool isSubMatchIndex)
    {
        // Restarts the countdown, stopping a running one first so two countdowns never update the
        // button at once.
        if (skipCor != null)
            StopCoroutine(skipCor);
        skipCor = SkipTimeDownCor(isSubMatchIndex);
        StartCoroutine(skipCor);
    }
    public IEnumerator SkipTimeDownCor(bool isSubMatchIndex)
    {
        // Shows the skip button disabled, waits frame by frame until the winner flag is
        // non-negative, then counts down unless this is a sub-match. Each 0.3 s wait adds 0.3 /
        // PLAY_TIME_SCALE (scale floored at 0.01), so speeding up takes more waits: with a 10 s
        // limit, scale 1 needs 34 ticks and scale 3 about 100. The label shows the limit minus the
        // whole seconds passed, so 0.9 s still shows 10.
        float curTime = 0;
        this.mViewObj.SkipTBtn.gameObject.SetActive(true);
        this.mViewObj.SkipTBtn.TextBtn.text = "跳过";
        this.mViewObj.SkipTBtn.enabled = false;
        this.mViewObj.SkipTBtn.TextBtn.color = TUtility.Color_Btn_Disable;
        int winnerFlag = BattleMgr.Instance.GetWinnerFlag();
        while (winnerFlag < 0)
        {
            yield return null;
            winnerFlag = BattleMgr.Instance.GetWinnerFlag();
        }
        int maxSkipTime = PlayerPrefsBridge.Instance.PlayerData.IsVip() ? GameConstUtils.max_battle_skip_time_vip : GameConstUtils.max_battle_skip_time;
        while (curTime < maxSkipTime && !isSubMatchIndex)
        {
            this.mViewObj.SkipTBtn.TextBtn.text = string.Format("{0}秒", maxSkipTime - (int)curTime);
            float timeScale = Mathf.Max(BattleMgr.PLAY_TIME_SCALE, 0.01f);
            curTime += 0.3f / timeScale;
            yield return new WaitForSeconds(0.3f);
        }
        this.mViewObj.SkipTBtn.TextBtn.color = Color.white;
        this.mViewObj.SkipTBtn.TextBtn.text = "跳过";
        this.mViewObj.SkipTBtn.enabled = true;
    }
    #endregion

    #region 结束等待

    IEnumerator endWaitCor;
    public void StartWaitEnd()
    {
        // Restarts the end wait, stopping a running one first.
        if (endWaitCor != null)
            StopCoroutine(endWaitCor);
        endWaitCor = EndWaitCor();
        StartCoroutine(endWaitCor);
    }
    public IEnumerator EndWaitCor()
    {
        // Polls every frame until the record is gone, has a winner, or BattleMgr reports another
        // match. The action is ended only when a record still exists.
        while (CurRecord != null && !CurRecord.HasWinner && !BattleMgr.Instance.HaveNextMatch())
        {
            yield return null;
        }
        //结束出现的时候不要关窗口。让玩家自己点击关闭
        if (CurRecord != null)
            mAction.End();
    }
    #endregion

    /// <summary>
    /// Named child lookups of the battle view, resolved once when constructed.
    /// </summary>
    public class ViewObj
    {
        public TextScroller BattleDescScroll;

        public Transform MyPart_BattleRole;
        public Transform EnemyPart_BattleRole;
        public GameObject Part_BattleRoleBuff;
        public GameObject Part_DmgText;

        public Transform EndRoot;
        public TextButton EndTBtn;
        public TextButton SaveTBtn;
        public TextButton UpSpeedBtn;
        public GameObject Panel_BattleHand;
        public Transform RootEndText;
        public Text TextEnd;

        public Transform MatchRemainScrollTool;
        public RectTransform MatchRemainMask;
        public Text TextMatchRemain;
        public Text TextMatchStart;

        public TextButton SkipTBtn;

        public ViewObj(UIViewBase view)
        {
            if (this.BattleDescScroll != null)
                return;
            BattleDescScroll = view.GetCommon<TextScroller>("BattleDescScroll");
            this.MyPart_BattleRole = view.GetCommon<Transform>("MyPart_BattleRole");
            this.EnemyPart_BattleRole = view.GetCommon<Transform>("EnemyPart_BattleRole");
            this.Part_BattleRoleBuff = view.GetCommon<GameObject>("Part_BattleRoleBuff");
            this.Part_DmgText = view.GetCommon<GameObject>("Part_DmgText");
            this.EndRoot = view.GetCommon<Transform>("EndRoot");
            this.EndTBtn = view.GetCommon<TextButton>("EndTBtn");
            this.UpSpeedBtn = view.GetCommon<TextButton>("UpSpeedBtn");
            this.SaveTBtn = view.GetCommon<TextButton>("SaveTBtn");
            this.Panel_BattleHand = view.GetCommon<GameObject>("Panel_BattleHand");
            this.RootEndText = view.GetCommon<Transform>("RootEndText");
            this.TextEnd = view.GetCommon<Text>("TextEnd");
            this.TextMatchRemain = view.GetCommon<Text>("TextMatchRemain");
            this.TextMatchStart = view.GetCommon<Text>("TextMatchStart");
            this.MatchRemainScrollTool = view.GetCommon<Transform>("MatchRemainScrollTool");
            this.MatchRemainMask = view.GetCommon<RectTransform>("MatchRemainMask");
            this.SkipTBtn = view.GetCommon<TextButton>("SkipTBtn");
        }
    }
}

/*
 * A Unity window for the player's rule pages. It lists the pages the player's level allows and
 * shows three groups of rule position buttons for the chosen page, each locked or open according
 * to that page's unlock bit mask. Recombining a rule means picking one position per group in
 * strict group order, where earlier picks narrow later ones, then sending the three picks to the
 * server. A second flow starts a timed unlock of the next position, counts it down in Update, and
 * finishes it either free or early for a diamond cost. mCurPage, the selection flag and the pick
 * lists are shared by all handlers; OpenWindow must build the view holder before Init reads it.
 */
using NetPacket;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Window_Rule : WindowBase
{
    /// <summary>
    /// Looks up the window's child widgets by name once and groups the three rule position roots so
    /// that group index i maps to RulePosRootList[i].
    /// </summary>
    public class ViewObj
    {
        //规则页面
        public GameObject Part_RulePageBtn;
        //规则位面
        public GameObject Part_RulePosBtn;
        public Transform PageRoot;
        //根
        public UIViewBase Root1, Root2, Root3;
        //选择法则
        public Button Btn_ChangeRule;
        //解锁规则位面
        public TextButton Btn_UnlockRulePos;
        //当前法则描述
        public Text TextCurRule;
        //解锁倒计时
        public Text TextUnlockTime;
        public Text TextTips;
        public Button BtnQA;

        /// <summary>
        /// Sized for three groups to match Root1 to Root3 and the three RulePosList lists; Fresh
        /// and FreshAllRulePosState index both by group index.
        /// </summary>
        public RulePosRootObj[] RulePosRootList = new RulePosRootObj[3];

        public ViewObj(UIViewBase view)
        {
            if (Part_RulePageBtn != null) { return; }
            Part_RulePageBtn = view.GetCommon<GameObject>("Part_RulePageBtn");
            Part_RulePosBtn = view.GetCommon<GameObject>("Part_RulePosBtn");
            PageRoot = view.GetCommon<Transform>("PageRoot");

            Root1 = view.GetCommon<UIViewBase>("Root1");
            Root2 = view.GetCommon<UIViewBase>("Root2");
            Root3 = view.GetCommon<UIViewBase>("Root3");
            RulePosRootList[0] = new RulePosRootObj(Root1);
            RulePosRootList[1] = new RulePosRootObj(Root2);
            RulePosRootList[2] = new RulePosRootObj(Root3);

            Btn_ChangeRule = view.GetCommon<Button>("Btn_ChangeRule");
            Btn_UnlockRulePos = view.GetCommon<TextButton>("Btn_UnlockRulePos");
            TextCurRule = view.GetCommon<Text>("TextCurRule");
            TextUnlockTime = view.GetCommon<Text>("TextUnlockTime");
            TextTips = view.GetCommon<Text>("TextTips");
            BtnQA = view.GetCommon<Button>("BtnQA");
        }
    }

    /// <summary>
    /// Holds the container that rule position buttons are spawned under and the title text for one
    /// group.
    /// </summary>
    public class RulePosRootObj
    {
        public Transform RulePosRoot;
        public Text TitleText;

        public RulePosRootObj(UIViewBase view)
        {
            if (RulePosRoot != null) { return; }
            RulePosRoot = view.GetCommon<Transform>("RulePosRoot");
            TitleText = view.GetCommon<Text>("TitleText");
        }
    }

    //规则页面Btn
    public class RulePageObj : SmallViewObj
    {
        //规则页面按钮
        public Button BtnPage;
        public Text NameText;
        public Outline OutlineNameText;

        /// <summary>
        /// Returns early once View is set, so calling Init again on a reused button does not fetch
        /// its widgets a second time.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null) { return; }
            base.Init(view);
            BtnPage = view.GetCommon<Button>("BtnPage");
            NameText = view.GetCommon<Text>("NameText");
            // The outline is read from the same NameText object as the label; Fresh turns it on
            // only for the current page's button.
            OutlineNameText = view.GetCommon<Outline>("NameText");
        }
    }

    /// <summary>
    /// Visual state of one rule position button; SwitchRulePosState applies it and skips the work
    /// when the state is unchanged.
    /// </summary>
    public enum RulePosState : byte
    {
        None = 0,
        //锁
        Lock = 1,
        //正常（非制作法则选择）
        Normal = 2,
        //可选择
        CanSelect = 3,
        //已选择
        Selected = 4,
        //未选择（但不能选）
        UnSelect = 5,
    }

    //规则位面Btn
    public class RulePosObj : SmallViewObj
    {
        /// <summary>
        /// Starts as None so the first SwitchRulePosState call always applies its visuals; later
        /// calls compare against this value, so it must always match what is shown.
        /// </summary>
        public RulePosState CurState = RulePosState.None;
        public Button BtnPos;
        public Text TextName;
        public Image ImageLock;
        public Text TextLock;
        public Outline TextNameOutline;

        public override void Init(UIViewBase view)
        {
            if (View != null) { return; }
            base.Init(view);
            BtnPos = view.GetCommon<Button>("BtnPos");
            TextName = view.GetCommon<Text>("TextName");
            ImageLock = view.GetCommon<Image>("ImageLock");
            TextLock = view.GetCommon<Text>("TextLock");
            TextNameOutline = view.GetCommon<Outline>("TextName");
        }
    }

    private ViewObj mViewObj;

    //当前选择页码
    private int mCurPage = 0;
    //解锁时间倒计时
    private long mUnlockDownTime;
    //正在制作法则
    private bool mIsSelecting = false;

    //规则页面列表
    private List<RulePageObj> RulePageList = new List<RulePageObj>();
    //规则位面列表
    private List<RulePosObj>[] RulePosList = new List<RulePosObj>[3] { new List<RulePosObj>(), new List<RulePosObj>(), new List<RulePosObj>() };
    //选中重组规则位面
    private List<int> RulePosSelectList = new List<int>();
    //可重组法则所能组合
    private HashSet<int> mCanSelectRulePos = new HashSet<int>();
    //规则位面标题名称
    private string[] mTitleNames = new string[3] { "触发", "持续", "爆发" };

    //---------------
    //UI
    //---------------
    public void OpenWindow()
    {
        // The view holder is built only on the first open and reused afterwards; Init depends on
        // it.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        Init();
    }

    /// <summary>
    /// Resets selection mode, builds the page buttons, shows page 0 and registers the three server
    /// reply handlers.
    /// </summary>
    private void Init()
    {
        mIsSelecting = false;
        //所有页面（过滤掉等级不足的）
        List<RulePage> rulePageList = RulePage.RulePageFetcher.GetAllRulePageByCopy();
        // Walks backwards so RemoveAt does not shift entries that are still to be checked; pages
        // whose Level is above the player's level are dropped.
        for (int i = rulePageList.Count - 1; i >= 0; i--)
        {
            if (rulePageList[i].Level > (int)PlayerPrefsBridge.Instance.PlayerData.Level)
            {
                rulePageList.RemoveAt(i);
            }
        }
        // The page button list is reassigned from AddViewInstantiate with the filtered count, so
        // the buttons at index i line up with rulePageList[i].
        RulePageList = TAppUtility.Instance.AddViewInstantiate(RulePageList, mViewObj.Part_RulePageBtn, mViewObj.PageRoot, rulePageList.Count);
        for (int i = 0; i < RulePageList.Count; i++)
        {
            RulePageList[i].NameText.text = rulePageList[i].Name;
            // Copied per iteration because the lambda would otherwise capture the shared loop
            // variable and every button would open the last page.
            int tempPage = i;
            UIExtend.SetOnAduioClick(RulePageList[i].BtnPage, () =>
            {
                // Switching page leaves selection mode and drops any partial picks, since picked
                // positions belong to the previous page.
                mIsSelecting = false;
                RulePosSelectList.Clear();
                mCanSelectRulePos.Clear();
                Fresh(tempPage);
                FreshCurRule();
            });
        }
        // The first button in the filtered list is the page shown on open.
        Fresh(0);
        FreshCurRule();
        FreshBadge();

        UIExtend.SetOnAduioClick(mViewObj.Btn_ChangeRule, BtnEvt_ChangeRule);

        // Each reply handler clears IsLoading, which the matching send set to true.
        RegisterNetCodeHandler(NetCode_S.RuleChange, S2C_RuleChange);
        RegisterNetCodeHandler(NetCode_S.RuleUnlockFinish, S2C_RuleUnlockFinish);
        RegisterNetCodeHandler(NetCode_S.RulePosUnlock, S2C_RulePosUnlock);

        UIExtend.SetOnAduioClick(mViewObj.BtnQA, () =>
        {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_rule");
        });
    }

    /// <summary>
    /// Clears the badge first so it disappears once the unlock is no longer finished, then shows it
    /// at offset (-15, -25) while a finished unlock waits to be claimed.
    /// </summary>
    public override void FreshBadge()
    {
        base.FreshBadge();
        BadgeTips.SetBadgeViewFalse(mViewObj.Btn_UnlockRulePos.transform);
        if (PlayerPrefsBridge.Instance.FormatAccessor.IsRuleUnlockFinish())
        {
            BadgeTips.SetBadgeView(mViewObj.Btn_UnlockRulePos.transform, -15, -25);
        }
    }

    /// <summary>
    /// Rebuilds the page highlight and every position button of the given page from config and from
    /// the player's unlock mask.
    /// </summary>
    private void Fresh(int page)
    {
        // Remaining unlock time is start time plus the unlock duration minus now; for example a
        // start of 1,000,000, a duration of 3,600,000 and a now of 2,000,000 leave 2,600,000.
        // FreshUnlockBtn below depends on this value.
        mUnlockDownTime = PlayerPrefsBridge.Instance.FormatAccessor.RuleUnlockTime + GameConstUtils.time_rule_pos_unlock - AppTimer.CurTimeStampMsSecond;
        mCurPage = page;
        // Stays 0 when the player has no entry for this page, so every position on it is shown
        // locked.
        int ruleUnlock = 0;
        //被解锁的规则位面
        if (mCurPage < PlayerPrefsBridge.Instance.FormatAccessor.RulePageList.Count)
        {
            ruleUnlock = PlayerPrefsBridge.Instance.FormatAccessor.RulePageList[mCurPage].RuleUnlock;
        }

        FreshUnlockBtn();
        // Any tip left over from a selection is hidden; FreshAllRulePosState shows it again when
        // selection starts.
        mViewObj.TextTips.gameObject.SetActive(false);

        for (int i = 0; i < RulePageList.Count; i++)
        {
            // The current page's button is made non-clickable and drawn yellow with an outline;
            // all other page buttons are clickable and black.
            if (i == mCurPage)
            {
                RulePageList[i].BtnPage.interactable = false;
                RulePageList[i].NameText.color = Color.yellow;
                RulePageList[i].OutlineNameText.enabled = true;
            }
            else
            {
                RulePageList[i].BtnPage.interactable = true;
                RulePageList[i].NameText.color = Color.black;
                RulePageList[i].OutlineNameText.enabled = false;
            }
        }
        // Config is fetched by mCurPage, the same index that is used for the player's
        // RulePageList.
        RulePage rulePage = RulePage.RulePageFetcher.GetRulePageByCopy(mCurPage);
        for (int i = 0; i < rulePage.Group.Length; i++)
        {
            // Group[i] is the number of positions in group i; the button list for that group is
            // reassigned to match it.
            RulePosList[i] = TAppUtility.Instance.AddViewInstantiate(RulePosList[i], mViewObj.Part_RulePosBtn, mViewObj.RulePosRootList[i].RulePosRoot, rulePage.Group[i]);

            int tempI = i;
            for (int j = 0; j < rulePage.Group[i]; j++)
            {
                int tempJ = j;
                // Maps (group, index in group) to the position number that is used for both the
                // config lookup and the unlock bit.
                int pos = rulePage.GetRulePosPosition(i, j);

                RulePos rulePos = RulePos.RulePosFetcher.GetRulePosCopyByPosKey(mCurPage, pos);
                // A missing config entry logs and leaves the method, so the remaining buttons and
                // groups of this page are not refreshed.
                if (rulePos == null)
                {
                    TDebug.LogErrorFormat("RulePos配置表错误，rulePos为空：{0}", rulePos);
                    return;
                }
                RulePosList[i][j].TextName.text = rulePos.Name;
                // The position counts as unlocked when its bit is set in the page's unlock mask.
                if (ruleUnlock.IsTrueInLayer(pos))
                {
                    //已解锁
                    SwitchRulePosState(RulePosList[i][j], RulePosState.Normal);
                }
                else
                {
                    //未解锁
                    SwitchRulePosState(RulePosList[i][j], RulePosState.Lock);
                }
                // tempI and tempJ are per-iteration copies for the same closure reason as
                // tempPage.
                UIExtend.SetOnAduioClick(RulePosList[i][j].BtnPos, () =>
                {
                    BtnEvt_RulePosSelect(tempI, tempJ);
                });
            }
        }
    }

    /// <summary>
    /// Polls every 30th frame, and only while an unlock is running (RuleUnlockTime greater than 0).
    /// </summary>
    private void Update()
    {
        if (Time.frameCount % 30 == 0)
        {
            if (PlayerPrefsBridge.Instance.FormatAccessor.RuleUnlockTime > 0)
            {
                mUnlockDownTime = PlayerPrefsBridge.Instance.FormatAccessor.RuleUnlockTime + GameConstUtils.time_rule_pos_unlock - AppTimer.CurTimeStampMsSecond;
                if (mUnlockDownTime > 0)
                {
                    // The millisecond countdown is passed through ToInt_1000 before being
                    // formatted for display.
                    mViewObj.TextUnlockTime.text = TUtility.TimeSecondsToDayStr_LCD(mUnlockDownTime.ToInt_1000());
                }
                else
                {
                    // Clamped at zero so the unlock button switches to its finish label and the
                    // accelerate dialog is no longer offered.
                    mUnlockDownTime = 0;
                    mViewObj.TextUnlockTime.text = string.Empty;
                    FreshUnlockBtn();
                }
            }
        }
    }

    //---------------
    //法则制作
    //---------------
    //选择某一类型的法则位面
    private void BtnEvt_RulePosSelect(int group, int indexInGroup)
    {
        // Ignores clicks outside selection mode; only CanSelect buttons are interactable, so in
        // practice this is reached during selection.
        if (!mIsSelecting)
        {
            TDebug.Log("尚未开始重组");
            return;
        }
        // Picks must go group 0, then 1, then 2: the next group's index equals the number of picks
        // already made.
        if (group != RulePosSelectList.Count)
        {
            UIRootMgr.Instance.Window_UpTips.InitTips("选择错误，此类型已经选择", Color.red);
            return;
        }
        RulePage rulePage = RulePage.RulePageFetcher.GetRulePageByCopy(mCurPage);
        int pos = rulePage.GetRulePosPosition(group, indexInGroup);
        // RulePosSelectList holds position numbers in group order, and its count is the index of
        // the next group to pick.
        RulePosSelectList.Add(pos);
        SwitchRulePosState(RulePosList[group][indexInGroup], RulePosState.Selected);
        var rulePos = RulePos.RulePosFetcher.GetRulePosCopyByPosKey(mCurPage, pos);
        // The picked position's Select list is added to the set of positions allowed later; for
        // example a first pick with Select {5, 6} leaves only positions 5 and 6 open in the next
        // group, and only if they are unlocked.
        if (rulePos != null && rulePos.Select.Length > 0)
        {
            for (int i = 0; i < rulePos.Select.Length; i++)
            {
                mCanSelectRulePos.Add(rulePos.Select[i]);
            }
        }
        FreshAllRulePosState(false);
        // The third pick submits the combination at once; there is no separate confirm button.
        if (RulePosSelectList.Count == 3)
        {
            BtnEvt_FinishChangeRule();
        }
    }

    //开始重组法则
    private void BtnEvt_ChangeRule()
    {
        // Starts a fresh selection, clearing earlier picks, and opens group 0 for picking.
        mIsSelecting = true;
        RulePosSelectList.Clear();
        mCanSelectRulePos.Clear();
        FreshAllRulePosState(true);
    }

    /// <summary>
    /// Recomputes every position button of the current page from the selection mode, the picks made
    /// so far and the allowed set.
    /// </summary>
    private void FreshAllRulePosState(bool resetAll)
    {
        RulePage rulePage = RulePage.RulePageFetcher.GetRulePageByCopy(mCurPage);
        int ruleUnlock = 0;
        //被解锁的规则位面
        if (mCurPage < PlayerPrefsBridge.Instance.FormatAccessor.RulePageList.Count)
        {
            ruleUnlock = PlayerPrefsBridge.Instance.FormatAccessor.RulePageList[mCurPage].RuleUnlock;
        }
        bool hasEnable = false;
        for (int i = 0; i < rulePage.Group.Length; i++)
        {
            // True only for the group whose turn it is.
            bool canSelect = (RulePosSelectList.Count == i);

            int headIndex = i;
            for (int j = 0; j < rulePage.Group[i]; j++)
            {
                if (mIsSelecting)
                {
                    if (canSelect)
                    {
                        int pos = rulePage.GetRulePosPosition(i, j);
                        bool rulePosCanSelect = ruleUnlock.IsTrueInLayer(pos);
                        // The first group is limited only by unlock state; every later group also
                        // needs the position to be in the allowed set built from earlier picks.
                        if (RulePosSelectList.Count >= 1 && !mCanSelectRulePos.Contains(pos))
                        {
                            rulePosCanSelect = false;
                        }
                        if (rulePosCanSelect)
                        {
                            // Records that at least one position can be picked, which chooses the
                            // tip text below.
                            hasEnable = true;
                            SwitchRulePosState(RulePosList[i][j], RulePosState.CanSelect);
                        }
                        else if (RulePosList[i][j].CurState != RulePosState.Lock)
                        {
                            SwitchRulePosState(RulePosList[i][j], RulePosState.UnSelect);
                        }
                    }
                    else
                    {
                        // Groups already picked keep their Selected button and dim the others;
                        // locked buttons always stay locked.
                        if (RulePosSelectList.Count > i)
                        {
                            if (RulePosList[i][j].CurState != RulePosState.Lock && RulePosList[i][j].CurState != RulePosState.Selected)
                            {
                                SwitchRulePosState(RulePosList[i][j], RulePosState.UnSelect);
                            }
                        }
                        else
                        {
                            if (RulePosList[i][j].CurState != RulePosState.Lock)
                            {
                                SwitchRulePosState(RulePosList[i][j], RulePosState.UnSelect);
                            }
                        }
                    }
                }
                else
                {
                    // Outside selection mode every unlocked button returns to the plain Normal
                    // state.
                    if (RulePosList[i][j].CurState != RulePosState.Lock)
                    {
                        SwitchRulePosState(RulePosList[i][j], RulePosState.Normal);
                    }
                }
            }
        }
        // While fewer than three picks exist, the tip is shown only in selection mode and names
        // the next group by its title at index RulePosSelectList.Count.
        if (RulePosSelectList.Count < mTitleNames.Length)
        {
            mViewObj.TextTips.gameObject.SetActive(mIsSelecting);
            if (hasEnable)
            {
                mViewObj.TextTips.text = LobbyDialogue.GetDescStr("desc_rule_change_type", mTitleNames[RulePosSelectList.Count]);
            }
            else
            {
                // No position can be picked in the current group; pressing Btn_ChangeRule again or
                // a page button clears the picks.
                mViewObj.TextTips.text = LobbyDialogue.GetDescStr("desc_rule_change_none");
            }
        }
        else
        {
            mViewObj.TextTips.gameObject.SetActive(false);
        }
    }

    //结束重组法则
    private void BtnEvt_FinishChangeRule()
    {
        // Leaves selection mode before validating, so no further picks are taken whatever the
        // outcome.
        mIsSelecting = false;
        if (RulePosSelectList.Count != 3)
        {
            TDebug.Log("未选择全");
            return;
        }
        int[] sortPos = RulePosSelectList.ToArray();
        // The three picked positions are combined into one key and checked against rule config;
        // the combination is abandoned when ShowStatus returns true.
        int posKey = Rule.GetRulePosKey(sortPos);
        Rule rule = Rule.RuleFetcher.GetRuleCopyByPosKey(posKey);
        if (rule == null)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("错误的重置组合"))
            {
                return;
            }
        }
        // IsLoading stays on until S2C_RuleChange clears it.
        UIRootMgr.Instance.IsLoading = true;
        // The server receives the page and the picks in group order.
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RuleChange(mCurPage, RulePosSelectList));
    }

    /// <summary>
    /// Clears the picks and redraws; because selection mode is already off, unlocked buttons return
    /// to Normal and the tip is hidden.
    /// </summary>
    public void S2C_RuleChange(BinaryReader ios)
    {
        S2C_RuleChange proto = MessageBridge.Instance.S2C_RuleChange(ios);
        UIRootMgr.Instance.IsLoading = false;
        //更新当前法则
        RulePosSelectList.Clear();
        mCanSelectRulePos.Clear();
        FreshAllRulePosState(true);
        // Redraws the rule description from the player's page data.
        FreshCurRule();
        LobbySceneMainUIMgr.Instance.AppendTextNewLine("成功重组法则", LobbyUIMsgType.System);
        UIRootMgr.Instance.Window_UpTips.InitTips("成功重组法则", Color.green);
    }

    /// <summary>
    /// Shows the spells of the current page's rule, or a fixed 'no rule yet' text when there is no
    /// page entry or the rule id is 0 or less.
    /// </summary>
    private void FreshCurRule()
    {
        if (mCurPage < PlayerPrefsBridge.Instance.FormatAccessor.RulePageList.Count)
        {
            PageInfo info = PlayerPrefsBridge.Instance.FormatAccessor.RulePageList[mCurPage];
            if (info.Rule > 0)
            {
                Rule rule = Rule.RuleFetcher.GetRuleByCopy(info.Rule);
                if (rule == null)
                {
                    // With no rule config the method leaves the previous text unchanged.
                    return;
                }
                StringBuilder descBuilder = new StringBuilder("获得法则：");
                // Each spell adds a new line of name and description; spells missing from config
                // are skipped.
                for (int j = 0; j < rule.Spell.Length; j++)
                {
                    Spell spell = Spell.SpellFetcher.GetSpellByNoCopy(rule.Spell[j]);
                    if (spell != null)
                    {
                        descBuilder.Append(string.Format("\n{0}：{1}", spell.Name, spell.Desc));
                    }
                }
                mViewObj.TextCurRule.text = descBuilder.ToString();
            }
            else
            {
                mViewObj.TextCurRule.text = "暂未获得法则";
            }
        }
        else
        {
            mViewObj.TextCurRule.text = "暂未获得法则";
        }
    }

    //---------------
    //法则解锁
    //---------------
    //开始解锁下一规则位面
    private void BtnEvt_StartRulePosUnlock()
    {
        // Before asking the server to start an unlock, checks that some position is still locked
        // and that no unlock is already running.
        RulePage rulePage = RulePage.RulePageFetcher.GetRulePageByCopy(mCurPage);
        if (rulePage != null)
        {
            int ruleUnlock = 0;
            //被解锁的规则位面
            if (mCurPage < PlayerPrefsBridge.Instance.FormatAccessor.RulePageList.Count)
            {
                ruleUnlock = PlayerPrefsBridge.Instance.FormatAccessor.RulePageList[mCurPage].RuleUnlock;
            }
            bool isUnlockFinish = true;
            int totalCount = 0;
            for (int i = 0; i < rulePage.Group.Length; i++)
            {
                // The total number of positions is the sum of all group sizes; for example groups
                // {3, 3, 3} give 9.
                totalCount += rulePage.Group[i];
            }
            // Positions are numbered from 1, so bits 1 to totalCount are tested; all set means
            // nothing is left to unlock.
            for (int i = 1; i <= totalCount; i++)
            {
                if (!ruleUnlock.IsTrueInLayer(i))
                {
                    isUnlockFinish = false;
                    break;
                }
            }
            if (isUnlockFinish)
            {
                if (UIRootMgr.Instance.MessageBox.ShowStatus("您已领悟完所有法则了"))
                {
                    return;
                }
            }
        }
        // Only one unlock may run at a time; RuleUnlockTime greater than 0 marks one in progress.
        if (PlayerPrefsBridge.Instance.FormatAccessor.RuleUnlockTime > 0)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("有法则正在领悟中"))
            {
                return;
            }
        }
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RulePosUnlock(mCurPage));
    }

    /// <summary>
    /// Recomputes the countdown from RuleUnlockTime and switches the button to the accelerate
    /// label.
    /// </summary>
    public void S2C_RulePosUnlock(BinaryReader ios)
    {
        S2C_RulePosUnlock proto = MessageBridge.Instance.S2C_RulePosUnlock(ios);
        UIRootMgr.Instance.IsLoading = false;
        mUnlockDownTime = PlayerPrefsBridge.Instance.FormatAccessor.RuleUnlockTime + GameConstUtils.time_rule_pos_unlock - AppTimer.CurTimeStampMsSecond;
        FreshUnlockBtn();
    }

    //完成解锁规则位面
    private void BtnEvt_RuleUnlockFinish()
    {
        // A running countdown asks for confirmation with the diamond cost for the time left; a
        // finished one is claimed for free.
        if (mUnlockDownTime > 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(String.Format("是否花费{0}仙玉进行加速", GameUtils.GetAccelerateCost(mUnlockDownTime)), () =>
            {
                SendRuleUnlockFinish(true);
            });
        }
        else
        {
            SendRuleUnlockFinish(false);
        }
    }

    private void SendRuleUnlockFinish(bool useDiamond)
    {
        // The cost is recomputed here, so the check uses the countdown at confirm time, which
        // Update may have lowered since the dialog opened.
        int cost = GameUtils.GetAccelerateCost(mUnlockDownTime);
        // The diamond balance is checked only when paying to accelerate.
        if (useDiamond && cost > (int)PlayerPrefsBridge.Instance.PlayerData.Diamond)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("仙玉不足"))
            {
                return;
            }
        }
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RuleUnlockFinish(useDiamond));
    }

    /// <summary>
    /// Reports whether unlocking the position named by the reply succeeded, then redraws the page
    /// and the badges.
    /// </summary>
    public void S2C_RuleUnlockFinish(BinaryReader ios)
    {
        S2C_RuleUnlockFinish proto = MessageBridge.Instance.S2C_RuleUnlockFinish(ios);
        UIRootMgr.Instance.IsLoading = false;
        RulePos rulePos = RulePos.RulePosFetcher.GetRulePosCopyByPosKey(proto.Page, proto.RulePosition);
        // An unknown position ends the handler after IsLoading is cleared, without redrawing or
        // refreshing badges.
        if (rulePos == null) { return; }
        if (proto.IsSuccess)
        {
            string desc = LobbyDialogue.GetDescStr("desc_rule_pos_success", RulePage.GetName(proto.Page), rulePos.Name);
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(desc, Color.black);
            LobbySceneMainUIMgr.Instance.AppendTextNewLine(desc, LobbyUIMsgType.System);
        }
        else
        {
            string desc = LobbyDialogue.GetDescStr("desc_rule_pos_fail", RulePage.GetName(proto.Page), rulePos.Name);
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(desc, Color.black);
            LobbySceneMainUIMgr.Instance.AppendTextNewLine(desc, LobbyUIMsgType.System);
        }
        // Redraws with the new unlock mask so the newly unlocked position loses its lock.
        Fresh(mCurPage);
        UIRootMgr.Instance.FreshBadgeInOpenWindow();
    }

    /// <summary>
    /// Sets the unlock button label and click action from unlock progress; callers must compute
    /// mUnlockDownTime first.
    /// </summary>
    private void FreshUnlockBtn()
    {
        // No unlock running: the button starts one and the countdown text is cleared.
        if (PlayerPrefsBridge.Instance.FormatAccessor.RuleUnlockTime <= 0)
        {
            //未开始解锁
            mViewObj.Btn_UnlockRulePos.TextBtn.text = "领悟法则";
            mViewObj.TextUnlockTime.text = string.Empty;

            UIExtend.SetOnAduioClick(mViewObj.Btn_UnlockRulePos, BtnEvt_StartRulePosUnlock);
        }
        else if (mUnlockDownTime > 0)
        {
            //解锁中
            mViewObj.Btn_UnlockRulePos.TextBtn.text = "加速领悟";
            // Unlock running with time left: the button offers acceleration.
            UIExtend.SetOnAduioClick(mViewObj.Btn_UnlockRulePos, BtnEvt_RuleUnlockFinish);
        }
        else if (mUnlockDownTime <= 0)
        {
            //解锁完成
            mViewObj.Btn_UnlockRulePos.TextBtn.text = "完成领悟";
            // Countdown reached zero: the same finish handler now claims the unlock for free.
            mViewObj.TextUnlockTime.text = string.Empty;
            UIExtend.SetOnAduioClick(mViewObj.Btn_UnlockRulePos, BtnEvt_RuleUnlockFinish);
        }
    }

    //切换规则位面状态
    private void SwitchRulePosState(RulePosObj rulePosObj, RulePosState state)
    {
        // Skipping an unchanged state relies on CurState matching the visuals.
        if (rulePosObj.CurState == state) { return; }
        // Every state except Lock resets the name to black without an outline and shows it instead
        // of the lock text.
        if (state != RulePosState.Lock)
        {
            rulePosObj.TextName.color = Color.black;
            rulePosObj.TextLock.gameObject.SetActive(false);
            rulePosObj.TextName.gameObject.SetActive(true);
            if (rulePosObj.TextNameOutline.enabled)
            {
                rulePosObj.TextNameOutline.enabled = false;
            }
        }
        switch (state)
        {
            case RulePosState.Lock:
                rulePosObj.TextLock.gameObject.SetActive(true);
                rulePosObj.TextName.gameObject.SetActive(false);
                rulePosObj.ImageLock.gameObject.SetActive(true);
                // Lock shows both the lock text and the lock image and hides the name.
                rulePosObj.BtnPos.interactable = false;
                break;
            case RulePosState.Normal:
                rulePosObj.ImageLock.gameObject.SetActive(false);
                rulePosObj.BtnPos.interactable = false;
                break;
            case RulePosState.Selected:
                rulePosObj.ImageLock.gameObject.SetActive(false);
                rulePosObj.BtnPos.interactable = false;
                // Selected is the only state that draws the name yellow with an outline.
                rulePosObj.TextName.color = Color.yellow;
                rulePosObj.TextNameOutline.enabled = true;
                break;
            case RulePosState.UnSelect:
                rulePosObj.BtnPos.interactable = false;
                // UnSelect shows the lock image over a visible name to mark a position that cannot
                // be picked now.
                rulePosObj.ImageLock.gameObject.SetActive(true);
                break;
            case RulePosState.CanSelect:
                rulePosObj.ImageLock.gameObject.SetActive(false);
                // CanSelect is the only state that makes the button interactable.
                rulePosObj.BtnPos.interactable = true;
                break;
        }
        rulePosObj.CurState = state;
    }
}

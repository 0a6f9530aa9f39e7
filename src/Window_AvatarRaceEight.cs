/*
 * Drives the race bracket window. OpenWindow attaches four panel components to their child objects
 * once, then refreshes the bottom buttons, the bracket tree and the match info. Every 30 frames,
 * Fresh checks whether the current timer value has passed the next scheduled battle time by more
 * than 30000. If it has and no pull is pending, Fresh asks the server for race match info. mIsPull
 * is the gate shared by Init, Fresh and the reply handler, and the handler decides whether polling
 * may start again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Window_AvatarRaceEight : WindowBase
{
    public class ViewObj
    {
        public Button BtnExit;
        public Button BtnQA;
        public TextButton BtnTab0;

        public GameObject PanelVSTree;
        public GameObject Panel_Bottom;
        public TextButton BtnInquire;
        public GameObject Panel_BattlePlayBack;
        public GameObject PanelVSInfo;

        public ViewObj(UIViewBase view)
        {
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnQA = view.GetCommon<Button>("BtnQA");
            BtnTab0 = view.GetCommon<TextButton>("BtnTab0");
            PanelVSTree = view.GetCommon<GameObject>("PanelVSTree");
            Panel_Bottom = view.GetCommon<GameObject>("Panel_Bottom");
            BtnInquire = view.GetCommon<TextButton>("BtnInquire");
            Panel_BattlePlayBack = view.GetCommon<GameObject>("Panel_BattlePlayBack");
            PanelVSInfo = view.GetCommon<GameObject>("PanelVSInfo");
        }
    }

    private ViewObj mViewObj;
    private Panel_AvatarBtn mPanelBtn;
    private Panel_AvatarVsTree mVsTree;
    private Panel_AvatarPlayBack mPanelPlayBack;
    private Panel_AvatarVsInfo mPanelVsInfo;

    /// <summary>
    /// True while a pull is pending or when no further pull is wanted; Fresh sends a request only
    /// while it is false.
    /// </summary>
    bool mIsPull = false;

    public Window_AvatarRaceEight() { }

    public void OpenWindow()
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);

        if (mPanelBtn == null)
            mPanelBtn = mViewObj.Panel_Bottom.CheckAddComponent<Panel_AvatarBtn>();

        if (mVsTree == null)
            mVsTree = mViewObj.PanelVSTree.CheckAddComponent<Panel_AvatarVsTree>();

        if (mPanelPlayBack == null)
            mPanelPlayBack = mViewObj.Panel_BattlePlayBack.CheckAddComponent<Panel_AvatarPlayBack>();

        if (mPanelVsInfo == null)
            mPanelVsInfo = mViewObj.PanelVSInfo.CheckAddComponent<Panel_AvatarVsInfo>();

        // Enabled again on every open, because CloseWindow disables it.
        mPanelVsInfo.enabled = true;
        OpenWin();
        Init();
        mPanelBtn.Init();
        mVsTree.InitPanel();
        mPanelVsInfo.InitPanel();
    }

    void Init()
    {
        var av = PlayerPrefsBridge.Instance.AvatarAccessor;
        // Reset only while rounds remain, so once EightRaceRound reaches max_round_avatar_eight
        // the flag keeps whatever value it had.
        if(av.EightRaceRound < GameConstUtils.max_round_avatar_eight)
        mIsPull = false;


        mViewObj.BtnTab0.TextBtn.text = AvatarAccessor.GetStageName(av.RaceStage);
        mViewObj.BtnExit.SetOnAduioClick(CloseWin);
        mViewObj.BtnInquire.SetOnAduioClick(BtnEvt_Inquire);
        mViewObj.BtnQA.SetOnAduioClick(() => { UIRootMgr.Instance.Introduce.ShowIntroduce("desc_avatar_race_eight"); });
    }

    void CloseWin()
    {
        CloseWindow();
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity)
            .OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        if (mPanelVsInfo != null)
            mPanelVsInfo.enabled = false;
        base.CloseWindow(actionType);
    }

    void BtnEvt_Inquire()
    {
        mPanelPlayBack.OpenPanel();
    }

    /// <summary>
    /// Runs Fresh only on frames whose Time.frameCount is a multiple of 30.
    /// </summary>
    void Update()
    {
        if (Time.frameCount % 30 != 0)
            return;
        Fresh();
    }

    void Fresh()
    {
        if (!mIsPull && AppTimer.CurTimeStampMsSecond > PlayerPrefsBridge.Instance.AvatarAccessor.RaceMatchNextBattleTime + 30000)
        {
            mIsPull = true;
            // The handler is registered before the request is sent, so the reply reaches
            // S2C_AvatarRaceMatchInfo; IsLoading stays true until it arrives.
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_AvatarRaceMatchInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.AvatarRaceMatch));
        }
    }

    void S2C_AvatarRaceMatchInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Passing null unregisters this handler, so later PullInfo replies no longer reach this
        // window.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        var av = PlayerPrefsBridge.Instance.AvatarAccessor;
        // After the final round mIsPull stays true and no more pulls are sent. If the next battle
        // time is still ahead, polling is re-armed. If neither holds, mIsPull stays true and the
        // panels are not refreshed.
        if (av.EightRaceRound >= GameConstUtils.max_round_avatar_eight)
        {
            mIsPull = true;
            mVsTree.InitPanel();
            mPanelVsInfo.InitPanel();
        }
        else if (av.RaceMatchNextBattleTime > AppTimer.CurTimeStampMsSecond)
        {
            mIsPull = false;
            mVsTree.InitPanel();
            mPanelVsInfo.InitPanel();
        }
    }
}

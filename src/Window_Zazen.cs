/*
 * Previews the per-minute income and bonuses for sitting and starts a sitting session through the
 * server. OpenWindow binds ViewObj once, then wires the start button and an optional guide step.
 * It fills the texts, sets the badge and registers the start-reply handler. Pressing start opens
 * Window_MedicineUse, whose chosen item index goes to SitStart and then to the server.
 * S2C_ZazenStart then switches to WindowBig_CaveChoose on its Zazen tab.
 */
using NetPacket;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_Zazen : WindowBase
{
    #region 界面对象定义
    public class ViewObj
    {
        public Button BtnZazen;
        public Text TextTitleBaseIncome;
        public Text TextTitleSitIncome;
        public Text TextBaseIncomeExp;
        public Text TextSitIncomeExp;
        public Text TextBtnSitB;
        public Text TextBaseIncomePoten;
        public Text TextSitIncomePoten;
        public Text TextTips;
        public ViewObj(UIViewBase view)
        {
            BtnZazen = view.GetCommon<Button>("BtnZazen");
            TextTitleBaseIncome = view.GetCommon<Text>("TextTitleBaseIncome");
            TextTitleSitIncome = view.GetCommon<Text>("TextTitleSitIncome");
            TextBaseIncomeExp = view.GetCommon<Text>("TextBaseIncomeExp");
            TextSitIncomeExp = view.GetCommon<Text>("TextSitIncomeExp");
            TextBtnSitB = view.GetCommon<Text>("TextBtnSitB");
            TextBaseIncomePoten = view.GetCommon<Text>("TextBaseIncomePoten");
            TextSitIncomePoten = view.GetCommon<Text>("TextSitIncomePoten");
            TextTips = view.GetCommon<Text>("TextTips");
        }
    }
    #endregion
    ViewObj mViewObj;

    public Window_Zazen() { }
    public void OpenWindow()
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);
        this.OpenWin();
        Init();
        Fresh();
        FreshBadge();
        RegisterNetCodeHandler(NetCode_S.ZazenStart, new ServPacketHander(S2C_ZazenStart));
    }
    void Fresh()
    {
        int heroLV = (int)PlayerPrefsBridge.Instance.PlayerData.Level;
        HeroLevelUp levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(heroLV);
        int caveLV = (int)PlayerPrefsBridge.Instance.PlayerData.CaveLevel;
        Cave cave = Cave.CaveFetcher.GetCaveByCopy(caveLV);
        int luk = PlayerPrefsBridge.Instance.PlayerData.GetPromTypeNum(PromType.Luk);
        bool isvip = PlayerPrefsBridge.Instance.PlayerData.IsVip();
        // max_zazen_time is in milliseconds; integer division by 3,600,000 gives whole hours,
        // truncated, so 28,800,000 shows 8.
        int time = GameConstUtils.max_zazen_time / (60 * 60 * 1000);
        mViewObj.TextTips.text = string.Format("注:每次打坐最多{0}小时", time);
        // Base income per minute adds the hero-level value and the cave value for the current
        // levels.
        mViewObj.TextBaseIncomeExp.text = string.Format("经验: {0}/分钟", levelUp.AutoExp + cave.BaseExp);
        mViewObj.TextBaseIncomePoten.text = string.Format("潜能: {0}/分钟", levelUp.AutoPotential + cave.BasePotential);
        // The item bonus argument is 0 here, so the preview leaves out any item's percent;
        // Window_ZazenDetial passes the used item's value instead.
        mViewObj.TextSitIncomeExp.text = string.Format("经验加成: {0}%", GameUtils.GetPercentZazenAddition(cave.PercentExp, luk, 0, isvip).ToFloat_100());
        mViewObj.TextSitIncomePoten.text = string.Format("潜能加成: {0}%", GameUtils.GetPercentZazenAddition(cave.PercentPotential, luk, 0, isvip).ToFloat_100());
    }
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }
    void Init()
    {
        UIExtend.SetOnAduioClick(mViewObj.BtnZazen, () =>
        {
            BtnEvt_Sit();
        });
        // Guide step 21 attaches to the start button only from hero level 11 and only until that
        // step is finished; its callback runs the same start action.
        if (!Window_Guide.IsStepFinished(GuideStepNum._21.ToInt()) && (int)PlayerPrefsBridge.Instance.PlayerData.Level >= 11)
        {
            Window_Guide.CheckGuide(GuideStepNum._21.ToInt(), mViewObj.BtnZazen.transform, mViewObj.BtnZazen, () =>
            {
                BtnEvt_Sit();
            });
        }
    }
    public override void FreshBadge()
    {
        base.FreshBadge();
        // The badge is shown only when the sit start time is zero.
        if (PlayerPrefsBridge.Instance.GetCurSitStartTime() == 0)
        {
            BadgeTips.SetBadgeView(mViewObj.BtnZazen.transform, -15, -25);
        }
    }
    public void BtnEvt_Sit()
    {
        UIRootMgr.Instance.OpenWindow<Window_MedicineUse>(WinName.Window_MedicineUse).OpenWindow(Item.ItemEffectType.Zazen, SitStart);
    }
    /// <summary>
    /// IsLoading stays set until S2C_ZazenStart clears it.
    /// </summary>
    void SitStart(int itemIdx)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ZazenStart(itemIdx));
    }
    public void S2C_ZazenStart(BinaryReader ios)
    {
        S2C_ZazenStart packet = MessageBridge.Instance.S2C_ZazenStart(ios);
        UIRootMgr.Instance.IsLoading = false;
        // If WindowBig_CaveChoose is already open, SetCaveBg(false, false) is applied before it is
        // opened again on the Zazen tab, closing this window.
        WindowBig_CaveChoose windChose = UIRootMgr.Instance.GetOpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose);
        if (windChose != null)
        {
            windChose.SetCaveBg(false, false);
        }
        UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose, CloseUIEvent.CloseCurrent).OpenWindow(WindowBig_CaveChoose.ChildTab.Zazen, true);
    }
}

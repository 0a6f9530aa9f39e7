/*
 * Drives the soul screen, which works in two states chosen from the player's SoulDic. When the
 * dictionary is empty, the screen shows only a button that asks the server to evaluate souls.
 * Otherwise it lists one develop row per soul type and the soul bodies equipped on the current
 * page. Each server round trip sets the loading flag and registers a response handler. The handler
 * clears the flag, parses the reply and redraws the affected part of the screen. Init and
 * InitSoulBody are the only redraw paths, so every response handler ends by calling one of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;


public class Window_Soul : WindowBase
{
    /// <summary>
    /// Built on first open and kept for later opens, so the widget lookups run once per window
    /// instance.
    /// </summary>
    private ViewObj mViewObj;
    private List<SoulBodyObj> mSoulBodyList;
    private List<SoulObj> mSoulObjList;
    /// <summary>
    /// Holds the type chosen in BtnEvt_DeveLopSoul, because S2C_PullInfo receives only the reader
    /// and must still know which soul to open.
    /// </summary>
    private Soul.SoulType curSoulType;

    public Window_Soul() { }

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        // Bound on every open, whatever the soul state, so the soul body catalogue is always
        // reachable.
        mViewObj.BtnSoulBodys.SetOnAduioClick(BtnEvt_SoulBodyIntroduce);
        Init();
    }

    private void Init()
    {
        // Maps each Soul.SoulType to its current proficiency; its count decides which of the two
        // layouts is shown.
        var mSoulDic = PlayerPrefsBridge.Instance.FormatAccessor.SoulDic;
        mViewObj.BtnQA.SetOnAduioClick(delegate ()
        {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_soul_soulbody");
        });
        // No souls yet: hides the develop rows and lower panel, so only the evaluate button is
        // shown.
        if (mSoulDic.Count <= 0)
        {
            mViewObj.BtnAlly.gameObject.SetActive(true);
            mViewObj.RootDevelopItem.gameObject.SetActive(false);
            mViewObj.PanelDown.gameObject.SetActive(false);
            mViewObj.BtnAlly.SetOnAduioClick(BtnEvt_GetSoul);
            mViewObj.BtnDiscardAll.gameObject.SetActive(false);
            // The handler stays registered until S2C_EvaluateSoul clears it, after which Init
            // redraws in the populated state.
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.EvaluateSoul, S2C_EvaluateSoul);
        }
        else
        {
            mViewObj.BtnAlly.gameObject.SetActive(false);
            mViewObj.RootDevelopItem.gameObject.SetActive(true);
            mViewObj.PanelDown.gameObject.SetActive(true);
            if (mSoulObjList == null)
            {
                mSoulObjList = new List<SoulObj>();
            }
            // Sizes the pooled row list to exactly one row per entry in mSoulDic and returns the
            // list to use from now on.
            mSoulObjList = TAppUtility.Instance.AddViewInstantiate<SoulObj>(mSoulObjList, mViewObj.Part_ItemSoulDevelop, mViewObj.RootDevelopItem, mSoulDic.Count, true);
            Soul tempData;
            // One shared cap, taken from the player's level, is the denominator for every row's
            // progress.
            int maxProfciency = Soul.GetCurLevelMaxProfciency(PlayerPrefsBridge.Instance.PlayerData.Level);
            for (int idx = 0; idx < mSoulDic.Count; idx++)
            {
                // Row index is turned into an enum value by adding one, so row 0 shows type 1, row
                // 1 shows type 2, and so on.
                var type = (Soul.SoulType)(idx + 1);
                tempData = Soul.SoulFetcher.GetSoulByCopy(type);
                mSoulObjList[idx].TextType.text = type.GetDesc();
                // Fill fraction is proficiency over cap; with 30 and a cap of 100 the bar is at
                // 0.3 and the label reads "30/100".
                mSoulObjList[idx].ProScroll.Fresh((float)mSoulDic[type] / (float)maxProfciency, string.Format("{0}/{1}", mSoulDic[type], maxProfciency), "进度");
                mSoulObjList[idx].TextName.text = tempData.GetSoulColorName(mSoulDic[type]);
                // type is declared inside the loop body, so each button's closure keeps its own
                // soul type.
                mSoulObjList[idx].BtnDevelop.SetOnAduioClick(() => BtnEvt_DeveLopSoul(type));
            }
            InitSoulBody();
            mViewObj.BtnCurPage.SetOnAduioClick(BtnEvt_OpenSoulBodyPage);
            mViewObj.BtnDiscardAll.SetOnAduioClick(BtnEvt_DiscardAll);
            // The mask behind the page drop-down closes it without switching pages.
            mViewObj.BtnMask.SetOnClick(() =>
            {
                mViewObj.PanelBtn.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Rebuilds the equipped soul body rows for the current page and refreshes the page button
    /// label; the switch and discard responses call it as well.
    /// </summary>
    private void InitSoulBody()
    {
        FormatAccessor formatAccessor = PlayerPrefsBridge.Instance.FormatAccessor;
        var curEquipSoulBodys = formatAccessor.GetCurEquipSoulBodys();
        if (mSoulBodyList == null)
        {
            mSoulBodyList = new List<SoulBodyObj>();
        }
        mSoulBodyList = TAppUtility.Instance.AddViewInstantiate<SoulBodyObj>(mSoulBodyList, mViewObj.Part_ItemSoul, mViewObj.RootOwnItem, curEquipSoulBodys.Count, true);
        SoulBody tempData;
        for (int i = 0; i < curEquipSoulBodys.Count; i++)
        {
            tempData = SoulBody.SoulBodyFetcher.GetSoulBodyByCopy(curEquipSoulBodys[i]);
            mSoulBodyList[i].TextName.text = tempData.Name;
            mSoulBodyList[i].TextDesc.text = tempData.Desc;
            // Copied into a local so each discard closure sends its own body's Idx rather than a
            // shared variable.
            int idx = tempData.Idx;
            mSoulBodyList[i].BtnDiscard.SetOnAduioClick(() => BtnEvt_Discard(idx));
        }
        // The empty hint and the discard-all button are mutually exclusive, keyed on whether the
        // page has any bodies.
        mViewObj.TextNull.gameObject.SetActive(curEquipSoulBodys.Count <= 0);
        mViewObj.BtnDiscardAll.gameObject.SetActive(curEquipSoulBodys.Count > 0);
        // The label shows the page index plus one, ranked by GetRankNumStrLower, then count/max;
        // the count turns red (FF0000) once it reaches max_soulbody_num, otherwise white.
        mViewObj.BtnCurPage.TextBtn.text = string.Format("灵体页{0}<color=#{3}>({1}/{2})</color>",
            (formatAccessor.CurSoulBodyPage + 1).GetRankNumStrLower(), curEquipSoulBodys.Count,
            GameConstUtils.max_soulbody_num, curEquipSoulBodys.Count >= GameConstUtils.max_soulbody_num ? "FF0000" : "FFFFFF");
    }

    private void BtnEvt_OpenSoulBodyPage()
    {
        // Moves the drop-down panel into the top lobby layer before showing it, so it draws above
        // the window.
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_Soul, mViewObj.PanelBtn.transform, false);
        mViewObj.PanelBtn.SetActive(true);
        var curPage = PlayerPrefsBridge.Instance.FormatAccessor.CurSoulBodyPage;
        var allBodyList = PlayerPrefsBridge.Instance.FormatAccessor.SoulBodyList;
        // Only as many pages as there are drop-down buttons (three) get labels; any further pages
        // in SoulBodyList are not shown.
        for (int j = 0; j < allBodyList.Count; j++)
        {
            if (j < mViewObj.ListTextBtn.Count)
            {
                var list = allBodyList[j];
                var symbol = (j + 1).GetRankNumStrLower();
                mViewObj.ListTextBtn[j].TextBtn.text = string.Format("灵体页{0}({1}/{2})", symbol, list.Count, GameConstUtils.max_soulbody_num);
                // The current page's button is disabled and tinted yellow, so it cannot be chosen
                // again; every other page stays white and clickable.
                if (curPage != j)
                {
                    mViewObj.ListTextBtn[j].enabled = true;
                    mViewObj.ListTextBtn[j].TextBtn.color = Color.white;
                }
                else
                {
                    mViewObj.ListTextBtn[j].enabled = false;
                    mViewObj.ListTextBtn[j].TextBtn.color = new Color(1, 242f / 255, 0);
                }
                // Copy of j for the closure; capturing j itself would give every button the loop's
                // final value.
                var tempIndex = j;
                mViewObj.ListTextBtn[j].SetOnAduioClick(() => BtnEvt_SwitchPage(tempIndex));
            }
        }
    }


    #region 获取重置灵性

    /// <summary>
    /// Starts the evaluate round trip; the reply is handled by S2C_EvaluateSoul, registered in
    /// Init.
    /// </summary>
    public void BtnEvt_GetSoul()
    {
        UIRootMgr.Instance.IsLoading = true;
        var packet = MessageBridge.Instance.C2S_EvaluateSoul();
        GameClient.Instance.SendMessage(packet);
    }

    public void BtnEvt_Discard(int idx)
    {
        var cost = GameConstUtils.num_soul_body_discard_cost;
        // Stops only when diamonds are short and the status box reports it was shown; otherwise
        // the confirm dialog follows.
        if (PlayerPrefsBridge.Instance.PlayerData.Diamond < cost && UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU))
        {
            return;
        }
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(string.Format("是否花费{0}仙玉遗忘该灵体？", cost),
            delegate ()
            {
                // Runs only after the player confirms, with removeAll false so only the body with
                // this idx is sent.
                CallBack_Discard(idx, false);
            });
    }

    public void BtnEvt_DiscardAll()
    {
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("是否遗忘当前灵体页全部灵体？",
            delegate ()
            {
                // Index 0 goes with removeAll set, so the server request names the whole current
                // page.
                CallBack_Discard(0, true);
            });
    }


    private void CallBack_Discard(int idx, bool removeAll)
    {
        UIRootMgr.Instance.IsLoading = true;
        // Registers the response handler before sending, so the reply cannot arrive unhandled.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.DiscardSoulBody, S2C_DiscardSoulBody);
        var packet = MessageBridge.Instance.C2S_DiscardSoulBody(idx, removeAll);
        GameClient.Instance.SendMessage(packet);
    }


    private void S2C_EvaluateSoul(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var ret = MessageBridge.Instance.S2C_EvaluateSoul(ios);
        // Clears the one-shot handler before Init, which re-registers it only if the dictionary is
        // still empty.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.EvaluateSoul, null);
        Init();
    }


    private void S2C_DiscardSoulBody(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var ret = MessageBridge.Instance.S2C_DiscardSoulBody(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.DiscardSoulBody, null);
        // Only the soul body area is redrawn; the soul develop rows do not depend on this reply.
        InitSoulBody();
    }
    #endregion

    #region 灵性培养
    public void BtnEvt_DeveLopSoul(Soul.SoulType type)
    {
        curSoulType = type;
        // The develop window needs the rune water inventory; once loaded it opens at once,
        // otherwise the inventory is pulled first.
        if (PlayerPrefsBridge.Instance.IsRuneWaterInventoryInit)
        {
            UIRootMgr.Instance.OpenWindowWithHide<Window_SoulDevelop>(WinName.Window_SoulDevelop, WinName.Window_Soul).OpenWindow(type);
            return;
        }
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
        var packet = MessageBridge.Instance.C2S_PullInfo(PullInfoType.RuneWaterInventory, 0);
        GameClient.Instance.SendMessage(packet);
    }
    private void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var packet = MessageBridge.Instance.S2C_PullInfo(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        // Opens the develop window only after the inventory reply is parsed, using the type saved
        // in curSoulType.
        UIRootMgr.Instance.OpenWindowWithHide<Window_SoulDevelop>(WinName.Window_SoulDevelop, WinName.Window_Soul).OpenWindow(curSoulType);
    }
    #endregion

    #region 灵体介绍
    public void BtnEvt_SoulBodyIntroduce()
    {
        UIRootMgr.Instance.OpenWindowWithHide<Window_SoulBodyList>(WinName.Window_SoulBodyList, WinName.Window_Soul).OpenWindow();
    }

    /// <summary>
    /// Sends the chosen page index; the server's reply sets CurSoulBodyPage, which
    /// S2C_SwitchSoulBodyPage reads.
    /// </summary>
    public void BtnEvt_SwitchPage(int page)
    {
        UIRootMgr.Instance.IsLoading = true;
        var packet = MessageBridge.Instance.C2S_SwitchSoulBodyPage(page);
        GameClient.Instance.SendMessage(packet);
        RegisterNetCodeHandler(NetCode_S.SwitchSoulBodyPage, S2C_SwitchSoulBodyPage);
    }
    private void S2C_SwitchSoulBodyPage(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var packet = MessageBridge.Instance.S2C_SwitchSoulBodyPage(ios);
        InitSoulBody();
        var curPage = PlayerPrefsBridge.Instance.FormatAccessor.CurSoulBodyPage;
        // Reapplies the disabled and yellow styling to the new current page, then closes the
        // drop-down.
        for (int i = 0; i < mViewObj.ListTextBtn.Count; i++)
        {
            mViewObj.ListTextBtn[i].enabled = curPage != i;
            mViewObj.ListTextBtn[i].TextBtn.color = curPage != i ? Color.white : new Color(1, 242f / 255, 0);
        }
        mViewObj.PanelBtn.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Resolves named widgets from the window's view once and keeps them for all later redraws.
    /// </summary>
    public class ViewObj
    {
        public Button BtnAlly;

        public Transform RootDevelopItem;
        public GameObject Part_ItemSoulDevelop;

        public Transform PanelDown;
        public Button BtnSoulBodys;

        public Transform RootOwnItem;
        public GameObject Part_ItemSoul;
        public Text TextNull;
        public Button BtnDiscardAll;
        public TextButton BtnCurPage;

        public GameObject PanelBtn;
        //下拉选择页
        public TextButton BtnPage0;
        public TextButton BtnPage1;
        public TextButton BtnPage2;
        /// <summary>
        /// Indexed by page number, so ListTextBtn[j] is the drop-down entry for page j.
        /// </summary>
        public List<TextButton> ListTextBtn;
        public Button BtnMask;
        public Button BtnQA;

        public ViewObj(UIViewBase view)
        {
            BtnAlly = view.GetCommon<Button>("BtnAlly");
            RootDevelopItem = view.GetCommon<Transform>("RootDevelopItem");
            Part_ItemSoulDevelop = view.GetCommon<GameObject>("Part_ItemSoulDevelop");

            PanelDown = view.GetCommon<Transform>("PanelDown");
            BtnSoulBodys = view.GetCommon<Button>("BtnSoulBodys");

            RootOwnItem = view.GetCommon<Transform>("RootOwnItem");
            Part_ItemSoul = view.GetCommon<GameObject>("Part_ItemSoul");
            TextNull = view.GetCommon<Text>("TextNull");
            BtnDiscardAll = view.GetCommon<Button>("BtnDiscardAll");
            BtnCurPage = view.GetCommon<TextButton>("BtnCurPage");
            BtnQA = view.GetCommon<Button>("BtnQA");

            PanelBtn = view.GetCommon<GameObject>("PanelBtn");
            BtnPage0 = view.GetCommon<TextButton>("BtnPage0");
            BtnPage1 = view.GetCommon<TextButton>("BtnPage1");
            BtnPage2 = view.GetCommon<TextButton>("BtnPage2");
            BtnMask = view.GetCommon<Button>("BtnMask");
            ListTextBtn = new List<TextButton>();
            ListTextBtn.Add(BtnPage0);
            ListTextBtn.Add(BtnPage1);
            ListTextBtn.Add(BtnPage2);
        }
    }

    public class SoulObj : SmallViewObj
    {
        public Text TextType;
        public Text TextName;
        public Button BtnDevelop;
        public Text TextBtnDevelop;
        public ProgressScrollFilled ProScroll;

        public override void Init(UIViewBase view)
        {
            // A view that is already bound returns early, so reused pooled rows are not looked up
            // twice.
            if (View != null) return;
            base.Init(view);
            TextType = view.GetCommon<Text>("TextType");
            TextName = view.GetCommon<Text>("TextName");
            BtnDevelop = view.GetCommon<Button>("BtnDevelop");
            TextBtnDevelop = view.GetCommon<Text>("TextBtnDevelop");
            ProScroll = view.GetCommon<ProgressScrollFilled>("ProScroll");
        }
    }

    /// <summary>
    /// One equipped soul body row: name, description and its discard button.
    /// </summary>
    public class SoulBodyObj : SmallViewObj
    {
        public Text TextName;
        public Text TextDesc;
        public Button BtnDiscard;
        public Text TextBtnDiscard;

        public override void Init(UIViewBase view)
        {
            if (View != null) return;
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            TextDesc = view.GetCommon<Text>("TextDesc");
            BtnDiscard = view.GetCommon<Button>("BtnDiscard");
            TextBtnDiscard = view.GetCommon<Text>("TextBtnDiscard");
        }
    }
}

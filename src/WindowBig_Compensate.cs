/*
 * Shows the champion's profile next to two tabs: a compensation view and a diamond distribution
 * view. OpenWindow creates the ViewObj once, then Init resets the current tab, wires the tab and
 * mask buttons, opens the compensation tab and fills the champion panel from
 * CompensateAccessor.ChampionPlayer. The diamond tab asks the server first when its data was never
 * loaded or has expired; its handler opens the child window once the reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WindowBig_Compensate : WindowBase
{
    private ChampionViewObj mChampionViewObj;
    /// <summary>
    /// Widgets of the champion panel, looked up on the UIViewBase of the Champion object rather
    /// than on the window itself.
    /// </summary>
    public class ChampionViewObj
    {
        public RawImage IconHead;
        public Text TextState;
        public Text TextAge;
        public Text TextSect;
        public Text TextName;
        public Text TextGod;
		public RawImage Bg_RoleTx;
        public ChampionViewObj(UIViewBase view)
        {
            IconHead = view.GetCommon<RawImage>("IconHead");
            TextState = view.GetCommon<Text>("TextState");
            TextAge = view.GetCommon<Text>("TextAge");
            TextSect = view.GetCommon<Text>("TextSect");
            TextName = view.GetCommon<Text>("TextName");
            TextGod = view.GetCommon<Text>("TextGod");
			Bg_RoleTx = view.GetCommon<RawImage>("Bg_RoleTx");
        }
    }

    private ViewObj mViewObj;
    public class ViewObj
    {
        public Button BtnMask;

        public TextButton BtnCompensate;        // 补偿状况
        public TextButton BtnDiamond;           // 可领取钻石

        public GameObject Champion;

        public List<TextButton> BtnTab;

        public ViewObj(UIViewBase view)
        {
            if(BtnMask != null) { return; }
            BtnMask = view.GetCommon<Button>("BtnMask");
            BtnCompensate = view.GetCommon<TextButton>("BtnCompensate");
            BtnDiamond = view.GetCommon<TextButton>("BtnDiamond");
            Champion = view.GetCommon<GameObject>("Champion");

            // Order matches ChildTab values 0 and 1, so a tab's numeric value indexes its button.
            BtnTab = new List<TextButton>();
            BtnTab.Add(BtnCompensate);
            BtnTab.Add(BtnDiamond);
        }

        // 选择标签按钮
        public void SelectTabBtn(ChildTab child)
        {
            if (BtnTab == null)
                return;

            // The selected tab's text takes the select colour and its button is disabled; None
            // (-1) matches no index and leaves both enabled.
            for (int i = 0, length = BtnTab.Count; i < length; i++)
            {
                if ((sbyte)child == i)
                {
                    BtnTab[i].TextBtn.color = TUtility.Color_Tab_Select;
                    BtnTab[i].enabled = false;
                }
                else
                {
                    BtnTab[i].TextBtn.color = Color.white;
                    BtnTab[i].enabled = true;
                }
            }
        }
    }

    public enum ChildTab : sbyte
    {
        None = -1,
        Compenstate = 0,            // 补偿状况
        Diamond = 1,                // 钻石分配
    }
    
    // 当前标签位置
    private ChildTab CurTab;

    private Texture BG_SP_1;

    public WindowBig_Compensate() { }

    public void OpenWindow()
    {
        if (mViewObj == null)
        { mViewObj = new ViewObj(mViewBase); }
        OpenWin();
        Init();
    }

    // 窗体初始化
    private void Init()
    {
        // Clearing the tab lets the OpenChildWindow call below run even if the window last closed
        // on the compensation tab.
        CurTab = ChildTab.None;

        UIExtend.SetOnAduioClick(mViewObj.BtnCompensate, () =>
        {
            OpenChildWindow(ChildTab.Compenstate);
        });

        UIExtend.SetOnAduioClick(mViewObj.BtnDiamond, () =>
        {
            OpenChildWindow(ChildTab.Diamond);
        });

        // Clicking the mask closes the window, using SetOnClick rather than the audio variant used
        // for the tabs.
        UIExtend.SetOnClick(mViewObj.BtnMask, () =>     // 关闭
        {
            CloseWindow();
        });

        OpenChildWindow(ChildTab.Compenstate);

        NetRankBotting.OtherRoleInfo psChampion = PlayerPrefsBridge.Instance.CompensateAccessor.ChampionPlayer;
        InitChampionInfo(psChampion);
    }

    // 打开子窗体
    private void OpenChildWindow(ChildTab toTab)
    {
        if (CurTab != ChildTab.None && CurTab == toTab)
        {
            return;
        }

        switch(toTab)
        {
            case ChildTab.Compenstate:              // 补偿状况
                OpenChildTabWindow<Window_Compensate>(WinName.Window_Compensate).OpenWindow();
                break;
            case ChildTab.Diamond:                  // 钻石分配
                CompensateAccessor psComp = PlayerPrefsBridge.Instance.CompensateAccessor;
                // Fetches when distribution data was never loaded or now is past NextFreshTime;
                // otherwise the cached data is shown directly.
                if (!psComp.IsDistributeInit || AppTimer.CurTimeStampMsSecond > psComp.NextFreshTime)
                {
                    UIRootMgr.Instance.IsLoading = true;
                    GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
                    GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.DistributeDiamond, 0));
                }
                else
                {
                    OpenChildTabWindow<Window_GetDistributeDiamond>(WinName.Window_GetDistributeDiamond).OpenWindow();
                }               
                break;
        }

        // The highlight and CurTab change right away, even when the diamond window only opens
        // after the server reply.
        mViewObj.SelectTabBtn(toTab);
        CurTab = toTab;
    }

    private void S2C_PullInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PullInfo data = MessageBridge.Instance.S2C_PullInfo(ios);
        // The PullInfo handler is removed after the packet is parsed, so later PullInfo replies do
        // not reopen the diamond window.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        OpenChildTabWindow<Window_GetDistributeDiamond>(WinName.Window_GetDistributeDiamond).OpenWindow();
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

    // 至尊的个人信息
    private void InitChampionInfo(NetRankBotting.OtherRoleInfo otherRole)
    {
        // Built once, on the first call, and reused afterwards.
        if (mChampionViewObj == null)
        { mChampionViewObj = new ChampionViewObj(mViewObj.Champion.GetComponent<UIViewBase>()); }

        mChampionViewObj.TextName.text = otherRole.Name;
        mChampionViewObj.TextGod.text = God.GetGodhoodName(otherRole.Godhood);

        if (BG_SP_1 == null)
           BG_SP_1 = SharedAsset.Instance.LoadObjNoRelease<Texture>("BG_SP_1");
		mChampionViewObj.Bg_RoleTx.texture = BG_SP_1;

        // "无" is shown when the champion has no sect (0) or the sect lookup returns null.
        string sectName = "无";
        if (otherRole.Sect != 0)
        {
            Sect sect = Sect.SectFetcher.GetSectByCopy(otherRole.Sect);
            if (sect != null)
                sectName = sect.Name;
        }

        // 人物头像图集
        GameObject prefab_headicon = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
        SpritePrefab spritePrefab_headicon = prefab_headicon.GetComponent<SpritePrefab>();
        // The head icon handle is built from the champion's icon id and sex, then loaded as a
        // texture part.
        string headIconHandle = HeadIcon.GetHeadIcon(otherRole.IconHead, otherRole.Sex, true);
        mChampionViewObj.IconHead.texture = GetAsset<Texture>(SharedAsset.Instance.LoadSpritePart<Texture>(headIconHandle));
        mChampionViewObj.TextSect.text = sectName;
        mChampionViewObj.TextAge.text = string.Format("{0}岁", otherRole.Age);
        HeroLevelUp levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(otherRole.Level);
        // Shows the realm name with the numeric level in brackets, e.g. a level 12 champion
        // appears as the name of level 12 followed by "（12级）".
        mChampionViewObj.TextState.text = string.Format("{0}（{1}级）", levelUp.Name, otherRole.Level);
    }
}

/*
 * The lobby: its scene (the mortal world's, or the fairy realm's once the role reached it); the
 * role's name, realm, spirit stones (with the jade exchange) and jade at the top; the entries to
 * the game's hubs and windows in the lower root; the message panel, where system and loot messages are
 * appended (the last few are kept); the tip line; and the banner, where the server's
 * announcements scroll by. It tells the windows when a production finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common;

public class LobbySceneMainUIMgr : BaseMainUIMgr
{
    public static LobbySceneMainUIMgr Instance { get; private set; }

    private const int MaxMsgLines = 6;
    private const float TipSeconds = 2f;

    private ViewObj mViewObj;
    private readonly List<string> mMsgLines = new List<string>();
    private long mProduceCheckTime;

    public override void _Init()
    {
        Instance = this;
        init();
        mViewObj = new ViewObj(GetComponent<UIViewBase>());
        mViewObj.BtnHead.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<Window_HeadSetting>(WinName.Window_HeadSetting).OpenWindow());
        mViewObj.BtnSystem.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<Window_System>(WinName.Window_System).OpenWindow());
        mViewObj.BtnInventory.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<Window_ItemInventory>(WinName.Window_ItemInventory).OpenWindow());
        mViewObj.BtnBattleRecord.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<Window_BattleRecord>(WinName.Window_BattleRecord).OpenWindow());
        mViewObj.BtnActivity.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity).OpenWindow(WindowBig_Activity.ChildTab.DailyActivity));
        mViewObj.BtnCave.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose).OpenWindow());
        mViewObj.BtnRoleInfo.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<WindowBig_RoleInfo>(WinName.WindowBig_RoleInfo).OpenWindow(WindowBig_RoleInfo.ChildTab.Assem));
        mViewObj.BtnSectHub.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<WindowBig_Sect>(WinName.WindowBig_Sect).OpenWindow());
        mViewObj.BtnWorld.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<WindowBig_WorldChoose>(WinName.WindowBig_WorldChoose).OpenWindow());
        mViewObj.BtnAddGold.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<Window_ExchangeGold>(WinName.Window_ExchangeGold).OpenWindow());
        mViewObj.BtnAddDiamond.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<WindowBig_Store>(WinName.WindowBig_Store).OpenWindow(WindowBig_Store.ChildTab.Charge));
        mViewObj.BtnStore.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<WindowBig_Store>(WinName.WindowBig_Store).OpenWindow(WindowBig_Store.ChildTab.Goods));
        mViewObj.BtnFestivity.SetOnAduioClick(OpenFestivity);
    }

    /// <summary>Opens the festival on its first tab; the festival that runs is pulled first, the first time.</summary>
    private void OpenFestivity()
    {
        if (PlayerPrefsBridge.Instance.FestivityAccessor.IsInit)
        {
            UIRootMgr.Instance.OpenWindow<WindowBig_Festivity>(WinName.WindowBig_Festivity).OpenWindow();
            return;
        }
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, ios =>
        {
            UIRootMgr.Instance.IsLoading = false;
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
            UIRootMgr.Instance.OpenWindow<WindowBig_Festivity>(WinName.WindowBig_Festivity).OpenWindow();
        });
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.Festivity, 0));
    }

    /// <summary>The server's announcements scroll by in the banner, one after another.</summary>
    private void ShowBanner()
    {
        foreach (AppNoticeItem notice in ServerNoticeInfo.NoticeList)
        {
            mViewObj.BannerTips.Init(notice.Title + "：" + notice.Context, AppTimer.CurTimeStampMsSecond - 1);
        }
    }

    public override void ShowMainUI()
    {
        gameObject.SetActive(true);
        SetDownRoot(true);
        SetWindowSp();
        FreshLobbyInfo(false);
        ShowBanner();
        if (string.IsNullOrEmpty(PlayerPrefsBridge.Instance.PlayerData.Name))
        {
            UIRootMgr.Instance.OpenWindow<Window_CreatName>(WinName.Window_CreatName).OpenWindow(false);
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        FreshLobbyInfo(false);
        CheckProduceFinish();
    }

    /// <summary>A production that finished since the last frame is told to the windows that show its badge.</summary>
    private void CheckProduceFinish()
    {
        long now = AppTimer.CurTimeStampMsSecond;
        foreach (ProduceItem produce in PlayerPrefsBridge.Instance.GetProduceAccessor().ProduceList)
        {
            if (produce.FinishTime > mProduceCheckTime && produce.FinishTime <= now)
            {
                AppEvtMgr.Instance.SendNotice(new EvtItemData(EvtType.ProductFinish, string.Empty));
                break;
            }
        }
        mProduceCheckTime = now;
    }

    /// <summary>Shows the role's current name, realm and wealth; with isAni the wealth pops.</summary>
    public void FreshLobbyInfo(bool isAni)
    {
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        mViewObj.TextName.text = player.Name;
        mViewObj.TextLevel.text = HeroLevelUp.GetStateName(player.Level);
        mViewObj.TextGold.text = player.Gold.ToString();
        mViewObj.TextDiamond.text = player.Diamond.ToString();
        if (isAni)
        {
            mViewObj.TextGold.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
            mViewObj.TextDiamond.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
        }
    }

    /// <summary>The lobby's scene: the fairy realm's once the role has reached it, the mortal world's before.</summary>
    public void SetWindowSp()
    {
        mViewObj.LobbyBg.texture = SharedAsset.Instance.LoadObjNoRelease<Texture>(PlayerPrefsBridge.Instance.IsEvolute ? "BG_Lobby_1" : "BG_Lobby_0");
    }

    public void SetDownRoot(bool isShow)
    {
        mViewObj.DownRoot.SetActive(isShow);
    }

    public void SetButtonAddDiamond(bool isShow)
    {
        mViewObj.BtnAddDiamond.gameObject.SetActive(isShow);
    }

    public void ShowAddMoneyBtn(bool isShow)
    {
        SetButtonAddDiamond(isShow);
    }

    /// <summary>A line in the message panel, coloured by its kind.</summary>
    public void AppendTextNewLine(string msg, LobbyUIMsgType type = LobbyUIMsgType.System)
    {
        string color = type == LobbyUIMsgType.Loot ? "#3dd13d" : type == LobbyUIMsgType.System ? "#ffe08a" : "#ffffff";
        mMsgLines.Add(string.Format("<color={0}>{1}</color>", color, msg));
        while (mMsgLines.Count > MaxMsgLines)
        {
            mMsgLines.RemoveAt(0);
        }
        mViewObj.TextMsg.text = string.Join("\n", mMsgLines.ToArray());
    }

    /// <summary>The tip line, shown for a moment.</summary>
    public void AppendLobbyTips(string tips, float seconds = TipSeconds)
    {
        mViewObj.TextTips.text = tips;
        mViewObj.TextTips.gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(HideTips(seconds));
    }

    private IEnumerator HideTips(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        mViewObj.TextTips.gameObject.SetActive(false);
    }

    /// <summary>A message in the panel, and with isTips on the tip line too.</summary>
    public void ShowSystemMsg(string msg, LobbyUIMsgType type = LobbyUIMsgType.System, bool isTips = true)
    {
        ShowSystemMsg(msg, TipSeconds, type, isTips);
    }

    /// <summary>A message in the panel, and with isTips on the tip line too, for the seconds given.</summary>
    public void ShowSystemMsg(string msg, float tipSeconds, LobbyUIMsgType type, bool isTips)
    {
        AppendTextNewLine(msg, type);
        if (isTips)
        {
            AppendLobbyTips(msg, tipSeconds);
        }
    }

    /// <summary>The goods a reward gave, a loot line each, after its title.</summary>
    public void ShowDropInfo(IList<GoodsDrop> drops, string title = "")
    {
        if (!string.IsNullOrEmpty(title))
        {
            ShowSystemMsg(title, LobbyUIMsgType.System, false);
        }
        if (drops == null)
        {
            return;
        }
        foreach (GoodsDrop drop in drops)
        {
            AppendTextNewLine("获得 " + drop.GetString(), LobbyUIMsgType.Loot);
        }
        FreshLobbyInfo(true);
    }

    public void ShowAddWealth(GamePlayer.WealthType type, int num, string title)
    {
        ShowDropInfo(new GoodsDrop[] { GoodsDrop.CreateWealth(type, num) }, title);
    }

    private class ViewObj
    {
        public Text TextName;
        public Text TextLevel;
        public Text TextGold;
        public Text TextDiamond;
        public RawImage LobbyBg;
        public Button BtnAddGold;
        public Button BtnAddDiamond;
        public Button BtnHead;
        public GameObject DownRoot;
        public Button BtnSystem;
        public Button BtnInventory;
        public Button BtnActivity;
        public Button BtnCave;
        public Button BtnRoleInfo;
        public Button BtnStore;
        public Button BtnFestivity;
        public Button BtnSectHub;
        public Button BtnWorld;
        public Button BtnBattleRecord;
        public Text TextMsg;
        public Text TextTips;
        public Part_BannerTips BannerTips;

        public ViewObj(UIViewBase view)
        {
            TextName = view.GetCommon<Text>("TextName");
            TextLevel = view.GetCommon<Text>("TextLevel");
            TextGold = view.GetCommon<Text>("TextGold");
            TextDiamond = view.GetCommon<Text>("TextDiamond");
            LobbyBg = view.GetCommon<RawImage>("LobbyBg");
            BtnAddGold = view.GetCommon<Button>("BtnAddGold");
            BtnAddDiamond = view.GetCommon<Button>("BtnAddDiamond");
            BtnHead = view.GetCommon<Button>("BtnHead");
            DownRoot = view.GetCommon<GameObject>("DownRoot");
            BtnSystem = view.GetCommon<Button>("BtnSystem");
            BtnInventory = view.GetCommon<Button>("BtnInventory");
            BtnActivity = view.GetCommon<Button>("BtnActivity");
            BtnCave = view.GetCommon<Button>("BtnCave");
            BtnRoleInfo = view.GetCommon<Button>("BtnRoleInfo");
            BtnStore = view.GetCommon<Button>("BtnStore");
            BtnFestivity = view.GetCommon<Button>("BtnFestivity");
            BtnSectHub = view.GetCommon<Button>("BtnSectHub");
            BtnWorld = view.GetCommon<Button>("BtnWorld");
            BtnBattleRecord = view.GetCommon<Button>("BtnBattleRecord");
            TextMsg = view.GetCommon<Text>("TextMsg");
            TextTips = view.GetCommon<Text>("TextTips");
            BannerTips = view.GetCommon<Part_BannerTips>("Part_BannerTips");
        }
    }
}

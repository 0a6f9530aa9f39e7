/*
 * Runs the login screen, which offers either an account login against a chosen server or a
 * passport login, depending on the platform and on ServerInfo.OnlyAccountLogin. OpenWindow must
 * run first, because it builds the ViewObj cache of scene references that every later method
 * reads. DifferAccount decides which path is shown and starts any connection. SelectTab and the
 * Turn methods switch which sub-panel GameObjects are active, attach panel components when first
 * needed, and hand this window to them through InitPanel. Network callbacks only set flags; Update
 * polls those flags each frame and clears the global loading indicator.
 */
using LitJson;
using NetPacket;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.IO;
using Common;

public class Window_Login : WindowBase
{
    /// <summary>
    /// Looks up the named children of the view once. TextBtnList is filled in ChildTab order, so
    /// SelectTabBtn can match a list index to a tab by casting.
    /// </summary>
    public class ViewObj
    {
        //版本号
        public Text TextVersion;
        //公告
        public Button NoticeBtn;
        //中心窗口
        public Transform RootCentre;
        public GameObject RootTop;
        //验证通行证
        public GameObject VertifyLoading;

        public TextButton BtnLoginOld;
        public TextButton BtnLoginNew;
        //选服
        public GameObject ChooseServerOld;
        public GameObject Part_ItemOldServer;
        //登录游戏更换账号
        public GameObject LoginAccount;
        //登录通行证
        public GameObject LoginPassport;
        //快速注册
        public GameObject BlindAccount;
        public Transform RegisterPanel;
        //切换tab
        public GameObject LoginDiffer;
        //按钮
        public List<TextButton> TextBtnList;
        
        public ViewObj(UIViewBase view)
        {

            if (TextVersion != null)
                return;

            TextVersion = view.GetCommon<Text>("TextVersion");
            NoticeBtn = view.GetCommon<Button>("NoticeBtn");
            RootCentre = view.GetCommon<Transform>("RootCentre");
            BtnLoginOld = view.GetCommon<TextButton>("BtnLoginOld");
            BtnLoginNew = view.GetCommon<TextButton>("BtnLoginNew");

            ChooseServerOld = view.GetCommon<GameObject>("ChooseServerOld");
            Part_ItemOldServer = view.GetCommon<GameObject>("Part_ItemOldServer");

            LoginAccount = view.GetCommon<GameObject>("LoginAccount");
            LoginPassport = view.GetCommon<GameObject>("LoginPassport");

            BlindAccount = view.GetCommon<GameObject>("BlindAccount");
            RegisterPanel = view.GetCommon<Transform>("RegisterPanel");
            LoginDiffer = view.GetCommon<GameObject>("LoginDiffer");

            RootTop = view.GetCommon<GameObject>("RootTop");
            VertifyLoading = view.GetCommon<GameObject>("VertifyLoading");

            TextBtnList = new List<TextButton>();
            // Index 0 must be the old-login button and index 1 the new-login button, matching
            // ChildTab.OldLogin = 0 and NewLogin = 1.
            TextBtnList.Add(BtnLoginOld);
            TextBtnList.Add(BtnLoginNew);
        }
        //选中某个去刷新列表
        public void SelectTabBtn(ChildTab child)
        {
            if (TextBtnList == null)
                return;
            // The selected button turns gold, grows to 291x104 and is disabled so it cannot be
            // clicked again. Every other button turns white, shrinks to 243x91 and is enabled.
            // Passing ChildTab.None (-1) matches no index, so all buttons show as unselected.
            for (int i = 0, count = TextBtnList.Count; i < count; ++i)
            {
                if ((ChildTab)i == child)
                {
                    TextBtnList[i].TextBtn.color = new Color(254f / 255f, 199f / 255f, 69f / 255f, 255.0f / 255.0f);
                    TextBtnList[i].GetComponent<RectTransform>().sizeDelta = new Vector3(291.0f, 104.0f);
                    TextBtnList[i].enabled = false;
                }
                else
                {
                    TextBtnList[i].TextBtn.color = Color.white;
                    TextBtnList[i].GetComponent<RectTransform>().sizeDelta = new Vector3(243.0f, 91.0f);
                    TextBtnList[i].enabled = true;
                }
            }
        }
    }
    public class ServerObj : SmallViewObj
    {
        public Text TextServer;
        public Button BtnChoose;
        public GameObject Mark;

        /// <summary>
        /// Returns early when View is already set, so a reused item is not looked up again.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);
            TextServer = view.GetCommon<Text>("TextServer");
            BtnChoose = view.GetCommon<Button>("BtnChoose");
            Mark = view.GetCommon<GameObject>("Mark");
        }
    }

    public class AccountObj : SmallViewObj
    {
        public RectTransform Line;
        public Text TextAccount;

        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);
            Line = view.GetCommon<RectTransform>("Line");
            TextAccount = view.GetCommon<Text>("TextAccount");
        }

        /// <summary>
        /// Init must have run first, because TextAccount is only assigned there.
        /// </summary>
        public void InitItem(string account)
        {
            TextAccount.text = account;
        }
    }

    public class AccountListView
    {
        public GameObject Part_ItemAccountFind;

        public Transform RootItem;

        public GameObject ScrollView;
        public Button BtnClose;

        public AccountListView(UIViewBase view)
        {
            Part_ItemAccountFind = view.GetCommon<GameObject>("Part_ItemAccountFind");
            RootItem = view.GetCommon<Transform>("RootItem");
            ScrollView = view.GetCommon<GameObject>("ScrollView");
            BtnClose = view.GetCommon<Button>("BtnClose");
        }
    }

    private ViewObj mViewObj;

    /// <summary>
    /// Pool of server item views, reused and resized by each TurnOldServer call.
    /// </summary>
    private List<ServerObj> mOldServerList;

    private Panel_LoginPassport mLoginNew;

    private Panel_Register mRegisterPanel;

    private Panel_BlindAccount mBlindAccount;

    /// <summary>
    /// None means no tab is current, which lets the next SelectTab call through for any tab.
    /// </summary>
    private ChildTab mCurTab;

    //当前选中的服务器
    private ServerArea mCurServer;

    /// <summary>
    /// The values double as indexes into ViewObj.TextBtnList.
    /// </summary>
    public enum ChildTab : sbyte
    {
        None =-1,
        OldLogin = 0,
        NewLogin,
    }

    private AccountListView mAccountListView;
    private List<AccountObj> mAccontList;

    /// <summary>
    /// Holds the pending passport-connect callback; the callback sets this field back to null when
    /// it runs.
    /// </summary>
    private Action onConnectPassport;

    private IEnumerator mVerifyIEnum;


    public void OpenWindow()
    {
        // Builds the view cache only on the first open, so a reopened window keeps the same
        // references.
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);

        OpenWin();

        Init();
    }

    private void Init()
    {
        List<ServerArea> areaList = ServerAreaInfo.ServerList;
        int areaId = PlayerPrefs.GetInt("CurSeverAreaId", -1);
        // The saved area id counts as cached only when it lies between 0 and ServerList.Count
        // inclusive. For example, a missing key returns -1, which fails the lower bound and gives
        // false.
        ServerInfo.IsCachedServer = !(areaId > ServerInfo.ServerList.Count || areaId < 0);
        mCurServer = ServerInfo.GetCurServer();
        UIExtend.SetOnAduioClick(mViewObj.NoticeBtn, BtnEvt_Notice);
        mViewObj.TextVersion.text = string.Format("游戏版本:{0}", AppSetting.Version);
        // Opens the notice window at once when ServerInfo asks for it.
        if (ServerInfo.NeedOpenNotice())
        {
            this.BtnEvt_Notice();
        }
    }

    /// <summary>
    /// Connect callbacks only set a Connected flag. Each SetLoading flag records that this window
    /// raised the loading indicator, so the indicator is cleared once per raise and only after the
    /// matching connection reports success.
    /// </summary>
    private void Update()
    {
        if (mPasspotConnected && mPasspotSetLoading)
        {
            mPasspotSetLoading = false;
            UIRootMgr.Instance.IsLoading = false;
        }
        if (mGameServerConnected && mGameSetLoading)
        {
            mGameSetLoading = false;
            UIRootMgr.Instance.IsLoading = false;
        }
    }

    /// <summary>
    /// Passport token copied from Panel_LoginPassport and sent in the verify packet; an empty value
    /// means there is no token to verify.
    /// </summary>
    private string mToken = string.Empty;

    bool mPasspotConnected = false;
    bool mPasspotSetLoading = false;

    bool mGameServerConnected = false;
    bool mGameSetLoading = false;
    /// <summary>
    /// 有差别的地方根据架构进行区分一下
    /// </summary>
    public void DifferAccount()
    {
        var canvasGroup = mViewObj.LoginDiffer.GetComponent<CanvasGroup>();
        // Resets the tab so the first SelectTab below is not skipped as a repeat.
        // mGameServerConnected is not reset here; ChooseOldServer resets it.
        mCurTab = ChildTab.None;
        mPasspotConnected = false;
        mPasspotSetLoading = false;
        mGameSetLoading = false;                      

        if (PlatformUtils.PlatformTy == PlatformType.iOS)
        {
            if (ServerInfo.OnlyAccountLogin)
            {
                // On iOS the tab strip stays in the hierarchy but is made invisible and ignores
                // input.
                canvasGroup.alpha = 0.0f;
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;

                List<ServerArea> areaList = ServerAreaInfo.GetOldServerList();              
                // Auto-selects the first old server; nothing happens when the list is empty.
                if (areaList.Count != 0)
                {
                    ChooseOldServer(areaList[0].Idx);
                }
            }
            else
            {
                // ios
                canvasGroup.alpha = 0.0f;
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;

                onConnectPassport = null;
                // TurnNewLogin runs before verification starts, so mLoginNew exists by the time
                // S2C_PassportVerity calls OpenServerList.
                TurnNewLogin();
                mToken = Panel_LoginPassport.PassportToken;
                if (mToken != string.Empty)
                {
                    mViewObj.VertifyLoading.SetActive(true);

                    ConnectPassportWithDel();
                }
                else
                {
                    onConnectPassport = () =>
                    {
                        TDebug.Log("ConnectPassportScuess!!");
                        onConnectPassport = null;
                        mPasspotConnected = true;

                    };
                    // Raises the loading indicator. Update clears it once onConnectPassport has
                    // set mPasspotConnected.
                    UIRootMgr.Instance.IsLoading = true;
                    mPasspotSetLoading = true;
                    GameClient.Instance.ConnectPassport(null, onConnectPassport);
                }
            }
        }
        else if (PlatformUtils.PlatformTy == PlatformType.Android || (int)(PlatformUtils.PlatformTy) == 0)
        {
            if (ServerInfo.OnlyAccountLogin)
            {
                canvasGroup.alpha = 0.0f;
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;

                List<ServerArea> areaList = ServerAreaInfo.GetOldServerList();              
                if (areaList.Count != 0)
                {
                    ChooseOldServer(areaList[0].Idx);
                }
            }
            else
            {
                canvasGroup.alpha = 1.0f;
                canvasGroup.blocksRaycasts = true;
                canvasGroup.interactable = true;
                mViewObj.LoginDiffer.SetActive(true);
                // Highlights the old-login button first. The SelectTab calls below may move the
                // highlight.
                mViewObj.SelectTabBtn(ChildTab.OldLogin);

                UIExtend.SetOnAduioClick(mViewObj.BtnLoginOld, () =>
                {
                    SelectTab(ChildTab.OldLogin);
                });

                UIExtend.SetOnAduioClick(mViewObj.BtnLoginNew, () =>
                {
                    SelectTab(ChildTab.NewLogin);
                });

                onConnectPassport = null;
                mToken = Panel_LoginPassport.PassportToken;
                // Picks the starting tab in this order: a stored token is verified and the
                // passport tab opens; a known passport account opens the passport tab; a saved
                // AccountID opens account login; otherwise the passport tab opens.
                if (mToken != string.Empty)
                {
                    mViewObj.VertifyLoading.SetActive(true);
                    ConnectPassportWithDel();
                    // Passes false because ConnectPassportWithDel has already opened the passport
                    // connection. SelectTab still runs TurnNewLogin synchronously, which creates
                    // mLoginNew before the verify reply can arrive.
                    SelectTab(ChildTab.NewLogin, false);
                }
                else if (Panel_LoginPassport.PassportAccount != string.Empty)
                {
                    SelectTab(ChildTab.NewLogin);
                }
                else if (PlayerPrefs.GetString("AccountID",string.Empty)!=string.Empty)
                {
                    SelectTab(ChildTab.OldLogin);
                }
                else
                {
                    SelectTab(ChildTab.NewLogin);
                }
            }
        }
    }


    //私有方法
    void ConnectPassportWithDel()
    {
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportVerity, S2C_PassportVerity);
        IPacket packet = MessageBridge.Instance.C2S_PassportVerity(mToken);
        GameClient.Instance.ConnectPassport(packet, null);
    }
     /// <summary>
    /// 切换子tab
    /// </summary>
    /// <param name="childTab"></param>
    public void SelectTab(ChildTab childTab, bool needConnectPassport = true)
    {
        if (mCurTab != ChildTab.None && mCurTab == childTab)
            return;

        mViewObj.SelectTabBtn(childTab);

        if (childTab == ChildTab.OldLogin)
        {
            mCurTab = ChildTab.OldLogin;
            TurnOldServer();
        }
        else if (childTab == ChildTab.NewLogin)
        {
            mCurTab = ChildTab.NewLogin;
            // Opens a fresh passport connection under the loading indicator. This is skipped when
            // the caller has already connected, as DifferAccount does after sending a token.
            if (needConnectPassport)
            {
                onConnectPassport = () =>
                {
                    TDebug.Log("ConnectPassportScuess!!");
                    onConnectPassport = null;
                    mPasspotConnected = true;
                };
                UIRootMgr.Instance.IsLoading = true;
                mPasspotSetLoading = true;
                GameClient.Instance.ConnectPassport(null, onConnectPassport);
            }

            TurnNewLogin();
        }
    }

    public void BtnEvt_Notice()
    {
        UIRootMgr.Instance.OpenWindow<Window_ServerNotice>(WinName.Window_ServerNotice, CloseUIEvent.None).OpenWindow();
    }
    /// <summary>
    /// 超时时间重新发送封包
    /// </summary>
    private void TimeOutSendPassportVerity()
    {
        TDebug.Log("C2S_PassportVerity");
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportVerity, S2C_PassportVerity);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PassportVerity(mToken));
    }

    /// <summary>
    /// Removes itself as handler first, so only one reply is processed per registration. On failure
    /// it clears the static token, so the next DifferAccount takes the no-token path. On success
    /// mLoginNew must already exist.
    /// </summary>
    void S2C_PassportVerity(BinaryReader ios)
    {
        mViewObj.VertifyLoading.SetActive(false);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportVerity, null);
        NetPacket.S2C_PassportVerity msg = MessageBridge.Instance.S2C_PassportVerity(ios);
        TDebug.LogFormat("验证通行证token:{0}", msg.IsSuccess);
        if (msg.IsSuccess)
        {
            TDebug.Log("通行证验证成功");
            mLoginNew.OpenServerList();
        }
        else
        {
            Panel_LoginPassport.PassportToken = string.Empty;

            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("通行证验证失败，请重新登录", Color.black);
        }
    }



    /// <summary>
    /// 账号登录界面
    /// </summary>
    private void TurnOldServer()
    {
        mViewObj.LoginDiffer.SetActive(true);
        mViewObj.BlindAccount.SetActive(false);
        mViewObj.ChooseServerOld.SetActive(true);
        mViewObj.LoginPassport.SetActive(false);
        mViewObj.LoginAccount.SetActive(false);
        mViewObj.RegisterPanel.gameObject.SetActive(false);
        // The list is created once here and then kept across calls.
        if (mOldServerList == null)
        {
            mOldServerList = new List<ServerObj>();
        }
        List<ServerArea> serverAreaList = ServerAreaInfo.GetOldServerList();
        // Shows at most two servers. For example, 5 old servers give 2 items and 1 server gives 1
        // item.
        int newServerCount = Mathf.Min(serverAreaList.Count, 2);
        mOldServerList = TAppUtility.Instance.AddViewInstantiate(mOldServerList, mViewObj.Part_ItemOldServer, mViewObj.ChooseServerOld.transform, newServerCount, true);
        for (int i = 0; i < newServerCount; i++)
        {
            mOldServerList[i].TextServer.text = string.Format("{0}({1})", serverAreaList[i].Name, serverAreaList[i].Desc);
            // Copied into a per-iteration local so each click handler keeps its own server id
            // instead of sharing the loop counter.
            int tempId = serverAreaList[i].Idx;
            // The mark appears only when the saved area id was valid and this item is the current
            // server.
            mOldServerList[i].Mark.SetActive(ServerInfo.IsCachedServer && tempId == mCurServer.Idx);
            UIExtend.SetOnAduioClick(mOldServerList[i].BtnChoose, () =>
            {
                ChooseOldServer(tempId);
            });
        }
    }
    /// <summary>
    /// 平台登录成功的返回界面
    /// </summary>
    public Panel_LoginPassport TurnPlatformLoginSuccess()
    {
        mViewObj.RootCentre.gameObject.SetActive(false);
        if (null == mLoginNew)
        {
            mLoginNew = UIExtend.CheckAddComponent<Panel_LoginPassport>(mViewObj.LoginPassport);
        }
        mLoginNew.InitPanel(this);
        return mLoginNew;
    }
    /// <summary>
    /// 等待sdk登录结果
    /// </summary>
    public void WaitSDKLoginResult()
    {
        mViewObj.RootCentre.gameObject.SetActive(false);
    }
    /// <summary>
    /// 通行证登录界面
    /// </summary>
    public void TurnNewLogin()
    {
        mViewObj.LoginDiffer.SetActive(true);
        mViewObj.RootCentre.gameObject.SetActive(true);
        mViewObj.LoginAccount.SetActive(false);
        mViewObj.ChooseServerOld.SetActive(false);
        mViewObj.LoginPassport.SetActive(true);
        // The component is attached once and reused; InitPanel runs on every call.
        if (null == mLoginNew)
        {
            mLoginNew = UIExtend.CheckAddComponent<Panel_LoginPassport>(mViewObj.LoginPassport);
        }
        mLoginNew.InitPanel(this);
    }
    /// <summary>
    /// 通行证注册界面
    /// </summary>
    public void TurnToRegister()
    {
        mViewObj.LoginDiffer.SetActive(false);
        mViewObj.LoginPassport.SetActive(false);
        mViewObj.RegisterPanel.gameObject.SetActive(true);
        // Fetched through CheckAddComponent on every call and re-initialised each time the
        // register view opens.
        mRegisterPanel = UIExtend.CheckAddComponent<Panel_Register>(mViewObj.RegisterPanel.gameObject);
        mRegisterPanel.InitPanel(this);
    }
    /// <summary>
    /// 通行证关闭注册界面
    /// </summary>
    public void CloseRegister()
    {
        mViewObj.LoginDiffer.SetActive(true);
        mViewObj.LoginPassport.SetActive(true);
        mViewObj.RegisterPanel.gameObject.SetActive(false);

        // mLoginNew is used without a null check, so TurnNewLogin or TurnPlatformLoginSuccess must
        // have run earlier.
        mLoginNew.InitPanel(this);
    }

    //选择老服务器并转跳登录界面
    void ChooseOldServer(int serverId)
    {
        mViewObj.LoginDiffer.SetActive(true);
        ServerInfo.SetCurServer(serverId);
        // Clears the connected flag so Update waits for this switch's callback before dropping the
        // loading indicator.
        UIRootMgr.Instance.IsLoading = true;
        mGameServerConnected = false;
        mGameSetLoading = true;

        Action onSwitchServer = () =>
        {
            mGameServerConnected = true;

        };
        GameClient.Instance.SwitchServer(null, onSwitchServer);
        // The account panel opens straight away, without waiting for the server switch to finish.
        TurnToLoginOld();
    }
    /// <summary>
    /// 账号登录界面
    /// </summary>
    public void TurnToLoginOld()
    {
        mViewObj.LoginPassport.SetActive(false);
        mViewObj.LoginDiffer.SetActive(true);
        mViewObj.RootCentre.gameObject.SetActive(true);
        mViewObj.BlindAccount.SetActive(false);
        mViewObj.ChooseServerOld.SetActive(false);
        mViewObj.LoginAccount.SetActive(true);
        UIExtend.CheckAddComponent<Panel_LoginAccount>(mViewObj.LoginAccount).InitPanel(this);
    }

    public void TurnToBlind()
    {
        // Hides the tab strip so the user cannot change tabs while binding an account.
        mViewObj.LoginDiffer.SetActive(false);
        mViewObj.LoginAccount.SetActive(false);
        mViewObj.RootCentre.gameObject.SetActive(true);
        mViewObj.LoginPassport.SetActive(false);
        mViewObj.BlindAccount.SetActive(true);
        if (null == mBlindAccount)
        {
            mBlindAccount = UIExtend.CheckAddComponent<Panel_BlindAccount>(mViewObj.BlindAccount);
        }

        mBlindAccount.InitPanel(this);
    }

    public void OpenResetPassword(Window_ResetPassword.WindowTurnType type)
    {
        // Hides the centre area before opening the separate reset-password window with the given
        // turn type.
        mViewObj.RootCentre.gameObject.SetActive(false);
        UIRootMgr.Instance.OpenWindow<Window_ResetPassword>(WinName.Window_ResetPassword, CloseUIEvent.None).OpenWindow(type);
    }
    /// <summary>
    /// 登录手机中心区域适配
    /// </summary>
    /// <param name="intputFields"></param>
    public void CentreRegisterAdapt(params InputField[] intputFields)
    {
        // Attaches the keyboard adapter to RootCentre on first use and registers the given input
        // fields with it.
        UIExtend.CheckAddComponent<WindowAdaptMobileKeyBoard>(mViewObj.RootCentre.gameObject).Register(mViewObj.RootCentre.gameObject, intputFields);
    }
}

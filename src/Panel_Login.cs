/*
 * Three login and battle-result panels, each fetching its widgets once through a ViewObj built
 * from the UIViewBase on the same object. Panel_LoginAccount logs in with an account and password
 * against a server already chosen, and its reply handler opens role creation or role choice.
 * Panel_LoginPassport first logs in to the passport and stores the token it gets back, then opens
 * the server list; choosing a server switches to it while sending that token, and handlers for the
 * queue, passport and login replies are registered just before the switch. Panel_PVPResEnemyInfo
 * lists the enemies of a PVP resource map, one row per rank item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Account-and-password login to the current server. InitPanel must run before the buttons work,
/// because it registers the Login reply handler; ClosePanel clears that handler again.
/// </summary>
public class Panel_LoginAccount : MonoBehaviour, IChooseServer
{
    private ViewObj mViewObj;
    private ServerArea mCurServer;
    private string mAccount;
    private Estring mPassword;
    private Window_Login mFatherWindow;
    /// <summary>
    /// Set by the SwitchServer callback; Update reads it to end the loading overlay after a server
    /// switch.
    /// </summary>
    private bool mGameServerConnected;
    /// <summary>
    /// True only while a switch started by SetCurServer(true) still waits for its connection, so
    /// Update ends the overlay only for that switch.
    /// </summary>
    private bool mGameSetLoading;

    /// <summary>
    /// Can run again whenever the panel is shown: widgets are fetched only the first time, but the
    /// flags, handler, saved inputs and button listeners are set on every call.
    /// </summary>
    public void InitPanel(Window_Login fatherWindow)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(base.GetComponent<UIViewBase>());            
        }
        mGameServerConnected = false;
        mGameSetLoading = false;
        mFatherWindow = fatherWindow;
        mFatherWindow.CentreRegisterAdapt(new InputField[]
        {
            mViewObj.AccountInput,
            mViewObj.PasswordInput
        });
        SetCurServer(false);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.Login, new ServPacketHander(this.S2C_Login));
        string account = PlayerPrefs.GetString("AccountID", string.Empty);
        // The stored password is passed through TClassEx.ToEncString on reading, and S2C_Login
        // passes it through the same call before storing it.
        string password = TClassEx.ToEncString(PlayerPrefs.GetString("Password", string.Empty));
        mViewObj.AccountInput.text = account;
        mViewObj.PasswordInput.text = password;      
        UIExtend.SetOnAduioClick(mViewObj.BtnLoginOld, new UnityEngine.Events.UnityAction(this.BtnEvt_Login));
        UIExtend.SetOnAduioClick(mViewObj.BtnChooseServer, new UnityEngine.Events.UnityAction(OpenServerList));     
        UIExtend.SetOnAduioClick(mViewObj.BtnFindAccount, new UnityEngine.Events.UnityAction(BtnEvt_FindAccount));
    }

    /// <summary>
    /// With isChange false, this only refreshes the shown server name. With true, it also shows the
    /// loading overlay and switches the connection with no packet to send, so the login itself
    /// waits for the button.
    /// </summary>
    void SetCurServer(bool isChange)
    {
        mCurServer = ServerInfo.GetCurServer();
        if (mCurServer != null)
        {
            mViewObj.TextCurServer.text = string.Format("{0}({1})", mCurServer.Name, mCurServer.Desc);            
        }
        if (isChange)
        {
            UIRootMgr.Instance.IsLoading = true;
            mGameServerConnected = false;
            mGameSetLoading = true;
            Action callBack = () =>
            {
                mGameServerConnected = true;
            };
            // Once connected, the callback only sets a flag; Update clears the overlay on a later
            // frame.
            GameClient.Instance.SwitchServer(null,callBack);
        }
    }
    public void OpenServerList()
    {
        List<ServerArea> sas = ServerAreaInfo.GetOldServerList();
        Window_ChooseServer winCs = UIRootMgr.Instance.OpenWindow<Window_ChooseServer>(WinName.Window_ChooseServer);
        winCs.OpenWindow(sas, this,ServerListType.OldLogin);
    }
    /// <summary>
    /// Called back by Window_ChooseServer, because this panel passed itself as the IChooseServer in
    /// OpenServerList.
    /// </summary>
    public void ChooseServer(int serverId)
    {
        ServerInfo.SetCurServer(serverId);
        SetCurServer(true);
    }
    public void BtnEvt_FindAccount()
    {       
        if (mFatherWindow != null)
        {
            mFatherWindow.OpenResetPassword(Window_ResetPassword.WindowTurnType.OldLoginReset);
        }      
    }
    /// <summary>
    /// The status checks return only when ShowStatus returns true. Status 2 gets the server-full
    /// warning, 3 the maintenance warning and 0 the not-open warning; any other status goes on to
    /// check the input.
    /// </summary>
    public void BtnEvt_Login()
    {
        if (mCurServer == null)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("请先选择服务器", null))
            {
                return;
            }
        }
        if (mCurServer.Status == 2)
        {            
            if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_full"), null))
            {
                return;
            }
        }
        if (mCurServer.Status == 3)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_maintenance"), null))
            {
                return;
            }
        }
        if (mCurServer.Status == 0)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_notopen"), null))
            {
                return;
            }
        }

        mAccount = mViewObj.AccountInput.text;
        // mPassword is an Estring; assigning the input text to it and casting it back to string
        // below are conversions that Estring provides.
        mPassword = mViewObj.PasswordInput.text;

        if (!GameUtils.validateUserName(mAccount))
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.LOGIN_WARN_ZHANG_HAO_ZHANG_HAO_FEI_FA))
            {
                return;
            }
        }
        if (!GameUtils.validatePassword(mPassword))
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.LOGIN_WARN_ZHANG_HAO_MI_MA_FEI_FA))
            {
                return;
            }
        }
        // The overlay stays up until S2C_Login clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_Login(mAccount, mPassword));
    }
    /// <summary>
    /// The account and password are saved only once the server answers. An empty PlayerList opens
    /// role creation; otherwise the roles are listed to choose from. Both windows open with
    /// CloseUIEvent.CloseAll.
    /// </summary>
    private void S2C_Login(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_Login packet = MessageBridge.Instance.S2C_Login(ios);
        PlayerPrefs.SetString("AccountID", mAccount);
        PlayerPrefs.SetString("Password", TClassEx.ToEncString(mPassword));
        // Only this one account, with a password starting with the given prefix, puts the client
        // into FullDebug mode before the role windows open.
        if (mAccount == "debug_account_01" && ((string)mPassword).StartsWith("<DEBUG_PASSWORD_PREFIX>"))
        {
            GameClient.AppMode = AppModeType.FullDebug;
            GameClient.Instance.SetAppMode();
        }

        if (packet.PlayerList.Length == 0)
        {            
            Window_CreateRole winCr = UIRootMgr.Instance.OpenWindow<Window_CreateRole>(WinName.Window_CreateRole, CloseUIEvent.CloseAll);
            winCr.OpenWindow(false);
        }
        else
        {
            Window_ChooseRole winCha = UIRootMgr.Instance.OpenWindow<Window_ChooseRole>(WinName.Window_ChooseRole, CloseUIEvent.CloseAll);
            winCha.OpenWindow(packet.PlayerList);
        }
        // A zero PassPortId and an empty passport account mark the session as an account login,
        // not a passport one.
        PlayerPrefsBridge.Instance.PlayerAccount = mAccount;
        PlayerPrefsBridge.Instance.PassPortId = 0;
        PlayerPrefsBridge.Instance.PlayerPassportAccount = string.Empty;

        mCurServer = ServerInfo.GetCurServer();
        if (mCurServer != null)
        {
            PlayerPrefsBridge.Instance.CurServerId = mCurServer.ServerId;
        }
    }


    /// <summary>
    /// Lowercases the account field every frame while it has text, so what the player types is
    /// always sent in lower case.
    /// </summary>
    private void Update()
    {
        if (mViewObj != null && mViewObj.AccountInput.text != string.Empty)
        {
            mViewObj.AccountInput.text = mViewObj.AccountInput.text.ToLower();
        }
        // Runs once per switch: clearing mGameSetLoading stops it from hiding an overlay that
        // something else shows later.
        if (mGameServerConnected && mGameSetLoading)
        {
            mGameSetLoading = false;
            UIRootMgr.Instance.IsLoading = false;
        }
    }
    public void ClosePanel()
    {
        gameObject.SetActive(false);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.Login, null);
    }


	public class ViewObj
	{
		public UnityEngine.UI.Button BtnLoginOld;
		public UnityEngine.UI.Button BtnFindAccount;
		public UnityEngine.UI.InputField AccountInput;
		public UnityEngine.UI.InputField PasswordInput;
		public UnityEngine.UI.Text TextCurServer;
		public UnityEngine.UI.Button BtnChooseServer;

		public ViewObj(UIViewBase view)
		{
			if (BtnLoginOld != null) { return; }

			BtnLoginOld = view.GetCommon<UnityEngine.UI.Button>("BtnLoginOld");
			BtnFindAccount = view.GetCommon<UnityEngine.UI.Button>("BtnFindAccount");
			AccountInput = view.GetCommon<UnityEngine.UI.InputField>("AccountInput");
			PasswordInput = view.GetCommon<UnityEngine.UI.InputField>("PasswordInput");
			TextCurServer = view.GetCommon<UnityEngine.UI.Text>("TextCurServer");
			BtnChooseServer = view.GetCommon<UnityEngine.UI.Button>("BtnChooseServer");
		}
	}
}
/// <summary>
/// Two-step login: the passport server checks the account and returns a token and a PassportId,
/// then the chosen game server is entered with that token. The account, password and token are kept
/// in PlayerPrefs under their own passport keys.
/// </summary>
public class Panel_LoginPassport : MonoBehaviour,IChooseServer
{
    private ViewObj mViewObj;
    private string mAccount;
    private Estring mPassword;
    private ServerArea mCurServer;
    private Window_Login mFatherWindow;
  
    /// <summary>
    /// Widgets are fetched once; listeners and input are set again on each call. FreshInput fills
    /// the fields from the stored passport account.
    /// </summary>
    public void InitPanel(Window_Login fatherWindow)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(base.GetComponent<UIViewBase>());
           
        }
        mFatherWindow = fatherWindow;
        mFatherWindow.CentreRegisterAdapt(new InputField[]
            {
                mViewObj.AccountInput,
                mViewObj.PasswordInput
            });
        UIExtend.SetOnAduioClick(mViewObj.BtnRegister, new UnityEngine.Events.UnityAction(BtnEvt_ToResigter));
        UIExtend.SetOnAduioClick(mViewObj.BtnLogin, new UnityEngine.Events.UnityAction(BtnEvt_PassportLogin));
        UIExtend.SetOnAduioClick(mViewObj.BtnFindAccount, new UnityEngine.Events.UnityAction(BtnEvt_FindAccount));
        
        FreshInput();
    }
    /// <summary>
    /// On iOS, an account saved under the account-login keys is copied to the passport keys and the
    /// old keys are deleted and saved, so this copy happens at most once per stored account.
    /// </summary>
    public void FreshInput()
    {
        if (PlatformUtils.PlatformTy == PlatformType.iOS)
        {
            string oldAccount = PlayerPrefs.GetString("AccountID", string.Empty);
            string oldPassword = TClassEx.ToEncString(PlayerPrefs.GetString("Password", string.Empty));
            if (oldAccount != string.Empty)
            {
                PassportAccount = oldAccount;
                PassportPassword = oldPassword;
                PlayerPrefs.DeleteKey("AccountID");
                PlayerPrefs.DeleteKey("Password");
                PlayerPrefs.Save();
            }
        }
        mAccount = PassportAccount;
        mPassword = PassportPassword;
        mViewObj.AccountInput.text = PassportAccount;
        mViewObj.PasswordInput.text = PassportPassword;
    }
    public void BtnEvt_ToResigter()
    {
        if (mFatherWindow != null)
        {
            mFatherWindow.TurnToRegister();
        }
    }
    public void BtnEvt_FindAccount()
    {
        // When the game constant is off, only an OK box is shown and the reset window is not
        // opened.
        if (!GameConstUtils.passport_find_account)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("暂未开放");
            return;
        }
        if (mFatherWindow != null)
        {
            mFatherWindow.OpenResetPassword(Window_ResetPassword.WindowTurnType.PassportAccountReset);
        }  
    }

    /// <summary>
    /// The PassportLogin handler is registered just before the request is sent, and
    /// S2C_PassportLogin removes it once the reply is handled.
    /// </summary>
    public void BtnEvt_PassportLogin()
    {
        mAccount = mViewObj.AccountInput.text;
        mPassword = mViewObj.PasswordInput.text;
        if (!GameUtils.validateUserName(mAccount))
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.LOGIN_WARN_ZHANG_HAO_ZHANG_HAO_FEI_FA))
            {
                return;
            }
        }

        if (!GameUtils.validatePassword(mPassword))
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.LOGIN_WARN_ZHANG_HAO_MI_MA_FEI_FA))
            {
                return;
            }
        }        
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportLogin, new ServPacketHander(S2C_PassportLogin));
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PassportLogin(mAccount, mPassword));
        TDebug.LogFormat("C2S_PassportLogin=={0}",mAccount);
    }
    /// <summary>
    /// The account and password are saved only after a reply arrives. PassportToken's setter saves
    /// PlayerPrefs at once, and the extra Save also flushes the account and password, whose setters
    /// do not save. Opening the server list leads to ChooseServer and then SwitchServerAndLogin.
    /// </summary>
    private void S2C_PassportLogin(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportLogin, null);
        NetPacket.S2C_PassportLogin packet = MessageBridge.Instance.S2C_PassportLogin(ios);
        SaveAccountAndPassowrd();        
        PassportToken = packet.Token;
        TDebug.Log("登录成功");      
        PlayerPrefs.Save();       
        if (mAccount == "debug_account_01" && ((string)mPassword).StartsWith("<DEBUG_PASSWORD_PREFIX>"))
        {
            GameClient.AppMode = AppModeType.FullDebug;
            GameClient.Instance.SetAppMode();
        }
        PlayerPrefsBridge.Instance.PlayerPassportAccount = mAccount;
        PlayerPrefsBridge.Instance.PassPortId = packet.PassportId;
        OpenServerList();
        TDebug.Log("PassportId" + packet.PassportId);
    }

    void SaveAccountAndPassowrd()
    {
        PassportAccount = mAccount;
        PassportPassword = mPassword;
    }

    /// <summary>
    /// The game server accepted the token. The handler closes any queue box (marked by its
    /// CurShowKey), removes itself and the queue handler so later queue pushes are ignored, calls
    /// TurnToBlind on the father window and closes the server chooser. The Login handler stays
    /// registered, because S2C_Login may still come.
    /// </summary>
    public void S2C_LoginFormPassport(System.IO.BinaryReader ios)
    {       
        if (UIRootMgr.Instance.MessageBox.CurShowKey == "排队中")
        {
            UIRootMgr.Instance.MessageBox.CloseWindow();
        }
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_LoginFormPassport packet = MessageBridge.Instance.S2C_LoginFormPassport(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.LoginFormPassport, null);
        if (mAccount == "debug_account_01" && ((string)mPassword).StartsWith("<DEBUG_PASSWORD_PREFIX>"))
        {
            GameClient.AppMode = AppModeType.FullDebug;
            GameClient.Instance.SetAppMode();
        }
        if (mFatherWindow != null)
        {
            mFatherWindow.TurnToBlind();
        }
        var choose = UIRootMgr.Instance.GetOpenWindow<Window_ChooseServer>(WinName.Window_ChooseServer);
        if (choose != null)
        {
            choose.CloseWindow();
        }
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.SnapshotLoginWait, null); //登录完成移除登录排队消息
    }

    /// <summary>
    /// Sent while the server makes the role wait in a queue; each push shows the box again with the
    /// new WaitNum. The box's only button removes this handler and logs out through the SDK. The
    /// key set afterward lets S2C_LoginFormPassport and S2C_Login recognise and close this box.
    /// </summary>
    public void S2C_SnapshotLoginWait(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_SnapshotLoginWait packet = MessageBridge.Instance.S2C_SnapshotLoginWait(ios);
        Action callBack = () =>
        {
            TDebug.Log("放弃排队");
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.SnapshotLoginWait, null); //放弃排队移除消息
            GameSDKBridge.Instance.SDKLogout(true);
        };
        UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(callBack, LobbyDialogue.GetDescStr("desc_login_wait",packet.WaitNum.ToString()), Color.black, "放弃");
        UIRootMgr.Instance.MessageBox.CurShowKey = "排队中";
    }

    /// <summary>
    /// Last step of the passport flow: it closes the queue box and the server chooser, and removes
    /// the Login and LoginFormPassport handlers. As in the account panel, an empty PlayerList opens
    /// role creation, otherwise role choice.
    /// </summary>
    public void S2C_Login(System.IO.BinaryReader ios)
    {
        TDebug.Log(UIRootMgr.Instance.MessageBox.CurShowKey);
        if (UIRootMgr.Instance.MessageBox.CurShowKey == "排队中")
        {
            UIRootMgr.Instance.MessageBox.CloseWindow();
        }
        var choose = UIRootMgr.Instance.GetOpenWindow<Window_ChooseServer>(WinName.Window_ChooseServer);
        if (choose != null)
        {
            choose.CloseWindow();
        }
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.Login, null);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.LoginFormPassport, null);
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_Login packet = MessageBridge.Instance.S2C_Login(ios);
       
        if (mAccount == "debug_account_01" && ((string)mPassword).StartsWith("<DEBUG_PASSWORD_PREFIX>"))
        {
            GameClient.AppMode = AppModeType.FullDebug;
            GameClient.Instance.SetAppMode();
        }

        if (packet.PlayerList.Length == 0)
        {   
            Window_CreateRole winCr = UIRootMgr.Instance.OpenWindow<Window_CreateRole>(WinName.Window_CreateRole, CloseUIEvent.CloseAll);
            winCr.OpenWindow(false);
        }
        else
        {
            Window_ChooseRole winCha = UIRootMgr.Instance.OpenWindow<Window_ChooseRole>(WinName.Window_ChooseRole, CloseUIEvent.CloseAll);
            winCha.OpenWindow(packet.PlayerList);
        }
        mCurServer = ServerInfo.GetCurServer();
        if (mCurServer != null)
        {
            PlayerPrefsBridge.Instance.CurServerId = mCurServer.ServerId;
        }
        PlayerPrefsBridge.Instance.PlayerPassportAccount = mAccount;
    }
    public void OpenServerList()
    {
        List<ServerArea> sas = ServerAreaInfo.ServerList;
        Window_ChooseServer winCs = UIRootMgr.Instance.OpenWindow<Window_ChooseServer>(WinName.Window_ChooseServer);
        winCs.OpenWindow(sas, this,ServerListType.NewLogin);
    }
    /// <summary>
    /// ServerInfo must hold the chosen id before SetCurServer reads it back.
    /// </summary>
    public void ChooseServer(int serverId)
    {
        ServerInfo.SetCurServer(serverId);
        SetCurServer(true);
    }
    /// <summary>
    /// The status checks work as in Panel_LoginAccount.BtnEvt_Login: when ShowStatus returns true,
    /// the method stops before switching servers.
    /// </summary>
    void SetCurServer(bool isChange)
    {
        mCurServer = ServerInfo.GetCurServer();
        if (mCurServer.Status == 2)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_full")))
            {
                return;
            }
        }
        if (mCurServer.Status == 3)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_maintenance")))
            {
                return;
            }
        }
        if (mCurServer.Status == 0)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_notopen")))
            {
                return;
            }
        }
        SwitchServerAndLogin();
    }

    /// <summary>
    /// All three handlers are registered before SwitchServer, because any of them can be the first
    /// reply to the token packet sent after the switch. The token is read from PlayerPrefs, so it
    /// is the one S2C_PassportLogin last stored.
    /// </summary>
    public void SwitchServerAndLogin()
    {
        string token = PassportToken;        
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.LoginFormPassport, new ServPacketHander(S2C_LoginFormPassport));
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.Login, new ServPacketHander(S2C_Login));
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.SnapshotLoginWait, new ServPacketHander(S2C_SnapshotLoginWait));
        
        IPacket packet = MessageBridge.Instance.C2S_LoginFormPassport(token);
        GameClient.Instance.SwitchServer(packet);       
    }
   
    /// <summary>
    /// Backed by PlayerPrefs; the setter saves at once, so the token is stored even if the app
    /// stops before anything else calls Save.
    /// </summary>
    public static string PassportToken
    {
        get    
        {
          return  PlayerPrefs.GetString("PassportToken", string.Empty);
        }
        set
        {      
            PlayerPrefs.SetString("PassportToken", value);       
            PlayerPrefs.Save();
        }     
    }
    /// <summary>
    /// Backed by PlayerPrefs without saving. S2C_PassportLogin and FreshInput call PlayerPrefs.Save
    /// after setting it.
    /// </summary>
    public static string PassportAccount
    {
        get
        {
            return PlayerPrefs.GetString("PassportAccountID", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("PassportAccountID", value);
        }
    }
    public static string PassportPassword
    {
        get
        {
            return PlayerPrefs.GetString("PassportPassword", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("PassportPassword", value);
        }
    }

    /// <summary>
    /// Lowercases the account field as in Panel_LoginAccount, but there is no server-switch overlay
    /// to end here.
    /// </summary>
    private void Update()
    {
        if (mViewObj != null && mViewObj.AccountInput.text != string.Empty)
        {
            mViewObj.AccountInput.text = mViewObj.AccountInput.text.ToLower();
        }
    }
    public class ViewObj
    {       
        public Button BtnLogin;
        public Button BtnFindAccount;
        public Button BtnRegister;
        public InputField AccountInput;
        public InputField PasswordInput;
        
        public ViewObj(UIViewBase view)
        {
            BtnLogin = view.GetCommon<Button>("BtnLogin");
            BtnFindAccount = view.GetCommon<Button>("BtnFindAccount");
            BtnRegister = view.GetCommon<Button>("BtnRegister");           
            AccountInput = view.GetCommon<InputField>("AccountInput");
            PasswordInput = view.GetCommon<InputField>("PasswordInput");
        }
    }
}
/// <summary>
/// Shows the enemies of a PVP resource map, one row per rank item. Row i also shows
/// mapData.Reward[i] and the terrain of mapData.WalkList[i], so both must have at least
/// rankList.Length entries.
/// </summary>
public class Panel_PVPResEnemyInfo : MonoBehaviour
{
    private ViewObj mViewObj;
    private List<SmallObj> mEnemyObjList = new List<SmallObj>();
    /// <summary>
    /// The panel is shown first, then the rows are made for rankList.Length items through
    /// AddViewInstantiate from the Part_PVPResMapEnemy template under Content. The returned list is
    /// the one indexed below.
    /// </summary>
    public void Init(NetRankBotting.RankItem[] rankList,MapData mapData)
    {
        base.gameObject.SetActive(true);
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());            
        }
        mEnemyObjList = TAppUtility.Instance.AddViewInstantiate<SmallObj>(mEnemyObjList, mViewObj.Part_PVPResMapEnemy, mViewObj.Content, rankList.Length,true);
        for (int i = 0; i < rankList.Length; i++)
        {
            // The shown state is 1 unless a player's level or a found hero's level replaces it.
            int state = 1;
            // Only a uid above 0 counts as a player. For uid 0, the row shows the monster that
            // array_pvp_res_map_monster gives for the map's TypeValue. For example, with three
            // items where only the first has a uid, rows 2 and 3 both show that same hero.
            if (rankList[i].playerUid > 0)
            {
                mEnemyObjList[i].TextName.text = rankList[i].playerName;
                state = rankList[i].level;
            }
            else
            {
                //如果Hero数据中有发现此ID的英雄,直接读取名字和等级,没有数据则采用默认的数据
                Hero hero = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.array_pvp_res_map_monster[mapData.TypeValue]);
                // When no hero is found, the name text is left as the row already had it and the
                // state stays 1.
                if (hero != null)
                {
                    state = hero.Level;
                    mEnemyObjList[i].TextName.text = hero.Name;
                }
            }            
            mEnemyObjList[i].TextState.text = HeroLevelUp.GetStateName(state);
            mEnemyObjList[i].TextPoint.text = mapData.Reward[i].ToString(); //临时使用配置表给的
            mEnemyObjList[i].TextPosName.text = mapData.GetTerrainName(mapData.WalkList[i]);
        }
        // The OK button only hides the panel; the rows stay, and the next Init refills them.
        UIExtend.SetOnAduioClick(mViewObj.BtnEndOk, new UnityEngine.Events.UnityAction(BtnEvt_Ok));
    }   
    public void BtnEvt_Ok()
    {   
            gameObject.SetActive(false);      
    }
    public class ViewObj
    {        
        public Button BtnEndOk;       
        public Transform Content;
        public Text TextListDesc;
        public GameObject Part_PVPResMapEnemy;
        public ViewObj(UIViewBase view)
        {
            if (BtnEndOk != null) { return; }
            BtnEndOk = view.GetCommon<Button>("BtnEndOk");           
            Content = view.GetCommon<Transform>("Content");
            TextListDesc = view.GetCommon<Text>("TextListDesc");
            Part_PVPResMapEnemy = view.GetCommon<GameObject>("Part_PVPResMapEnemy");
        }
    }
    public class SmallObj : SmallViewObj
    {
        public Text TextName;
        public Text TextState;
        public Text TextPoint;
        public Text TextPosName;
        /// <summary>
        /// Rows can be reused on later calls, and the View check makes Init fetch the texts only
        /// the first time.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null) { return; }
            base.Init(view);            
            TextName = view.GetCommon<Text>("TextName");
            TextState = view.GetCommon<Text>("TextState");
            TextPoint = view.GetCommon<Text>("TextPoint");
            TextPosName = view.GetCommon<Text>("TextPosName");
        }
    }
}

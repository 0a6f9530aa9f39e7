/*
 * Drives a Unity window for recovering a game login. One tab sends a phone number for an SMS code
 * and then asks the server for the accounts or passport tied to that phone. The other tab sends an
 * account and phone for a code and then submits a new password. InitPanel picks the old-account or
 * passport message set from the entry type, wires the buttons and registers reply handlers, and
 * SelectTab switches panels. Each reply handler clears the loading flag and then either records
 * the SMS order number and countdown start that Update reads, or reports success and returns to
 * the calling login screen.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Window_ResetPassword : WindowBase
{
    private WindowBase mParentWin = null;
    private Window_Login mFatherWindow;
   
    public Window_ResetPassword()
    {
        
    }
    
    #region OpenWindow

    private ViewObj mViewObj;
    private AccountViewObj mAccountViewObj;
    /// <summary>
    /// The ViewObj is built once and kept across openings, and InitPanel must run after it exists
    /// because it writes labels and binds clicks on it.
    /// </summary>
    public void OpenWindow(WindowTurnType type)
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        OpenWin();
        InitPanel(type);
    }

    #endregion

    #region TurnWindow

    //记录之前主界面  类型
    private ChildTab mCurTab;
    /// <summary>
    /// Remembers which login screen opened this window, so that BtnEvt_Exit can send the player
    /// back to that same screen.
    /// </summary>
    private WindowTurnType mCurType;
    /// <summary>
    /// Derived from mCurType in InitPanel and read by every request method to choose between the
    /// old-account and passport message pairs.
    /// </summary>
    private ResetType mResetType;

    /// <summary>
    /// BlindReset and OldLoginReset map to ResetType.OldReset, and PassportAccountReset maps to
    /// PassportReset. For example, OldLoginReset sets OldReset and labels the first tab "找回账号".
    /// </summary>
    public void InitPanel(WindowTurnType type)
    {
        mCurType = type;
        if (type == WindowTurnType.BlindReset || type == WindowTurnType.OldLoginReset)
        {
            mResetType = ResetType.OldReset;
            mViewObj.BtnResetAccount.TextBtn.text = "找回账号";
            
        }
        else
        {
            mResetType = ResetType.PassportReset;
            mViewObj.BtnResetAccount.TextBtn.text ="找回通行证";
        }
           
        UIExtend.SetOnAduioClick(mViewObj.BtnResetAccount,()=>
        {
            SelectTab(ChildTab.FindAccount);
        } );
        UIExtend.SetOnAduioClick(mViewObj.BtnResetPassword,()=>
        {
            SelectTab(ChildTab.FindPassword);
        } );
        // This must run before the keyboard adapters below, because the FindAccount branch creates
        // mAccountViewObj, whose inputs are registered a few lines later.
        SelectTab(ChildTab.FindAccount);

        // Both SMS reply codes are registered whatever the reset type, because the old-account
        // path replies with GetSmsCode and the passport path replies with SmsVerifyPassport.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetSmsCode, S2C_GetSmsCode);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.SmsVerifyPassport,S2C_SmsVerifyPassport);
        var adapter = UIExtend.CheckAddComponent<WindowAdaptMobileKeyBoard>(mViewObj.RootAccount);
        adapter.Register(
            mViewObj.RootAccount ,
            mAccountViewObj.PhoneInput, 
            mAccountViewObj.CodeInput);
        
        adapter = UIExtend.CheckAddComponent<WindowAdaptMobileKeyBoard>(mViewObj.RootPassword);
        adapter.Register(
            mViewObj.RootPassword,
            mViewObj.ResetPasswordAccountInput,
            mViewObj.ResetPasswordCodeInput,
            mViewObj.ResetPasswordConfirmPasswordInput,
            mViewObj.ResetPasswordPasswordInput,
            mViewObj.ResetPasswordPhoneInput);
    }

    /// <summary>
    /// Each timestamp is the millisecond time of the last SMS code reply for its tab, set by the
    /// S2C handlers. A positive value makes Update run the 60-second resend countdown for that
    /// tab's button.
    /// </summary>
    long mLastGetCodePassword = 0;//0为允许获取
    long mLastGetCodeAccount = 0;//0为允许获取
    /// <summary>
    /// Each value is the order number from the latest SMS reply, sent back with the code on submit.
    /// A negative value blocks submission with a "get the code first" prompt.
    /// </summary>
    int mSmsPasswordOrder = -1;//-1为没获取过
    int mSmsAccountOrder = -1;
    /// <summary>
    /// Runs every frame and redraws both resend buttons from their start timestamps, then forces
    /// the reset-password account text to lower case.
    /// </summary>
    void Update()
    {
        if (mLastGetCodePassword > 0)
        {
            // Worked example: a reply at T, checked at T+12500 ms, gives 12500/1000 = 12 and 60 -
            // 12 = 48, so the button is disabled, grey and shows "48秒". From T+60000 the result is
            // 0 or less, and the else branch restores the button.
            var second = 60 - (int)((AppTimer.CurTimeStampMsSecond - mLastGetCodePassword) / 1000);
            
            if (second > 0)
            {
                mViewObj.GetCodeTBtn.interactable = false;
                mViewObj.GetCodeTBtn.targetGraphic.color = Color.grey;
                mViewObj.GetCodeTBtn.TextBtn.text = second.ToString() + "秒";
            }
            else
            {
                // Setting the timestamp back to zero stops this branch from running again until
                // the next SMS reply starts a new countdown.
                mLastGetCodePassword = 0;
                mViewObj.GetCodeTBtn.interactable = true;
                mViewObj.GetCodeTBtn.targetGraphic.color = Color.white;
                mViewObj.GetCodeTBtn.TextBtn.text = "获取验证码";
            }
        }
        if (mLastGetCodeAccount > 0)
        {
            var second = 60 - (int)((AppTimer.CurTimeStampMsSecond - mLastGetCodeAccount) / 1000);

            if (second > 0)
            {
                mAccountViewObj.BtnGetCode.interactable = false;
                mAccountViewObj.BtnGetCode.targetGraphic.color = Color.grey;
                mAccountViewObj.BtnGetCode.TextBtn.text = second.ToString() + "秒";
            }
            else
            {
                mLastGetCodeAccount= 0;
                mAccountViewObj.BtnGetCode.interactable = true;
                mAccountViewObj.BtnGetCode.targetGraphic.color = Color.white;
                mAccountViewObj.BtnGetCode.TextBtn.text = "获取验证码";
            }
        }

        // Lower-casing on every frame means the account sent with both the code request and the
        // reset request is always lower case, whatever the player typed.
        if(mViewObj!=null && mViewObj.ResetPasswordAccountInput.text != string.Empty)
            mViewObj.ResetPasswordAccountInput.text = mViewObj.ResetPasswordAccountInput.text.ToLower();

    }

    /// <summary>
    /// Only one panel root is active at a time. The two tab buttons are moved under whichever root
    /// is active, because the inactive root would hide them along with its other children.
    /// </summary>
    private void SelectTab(ChildTab child)
    {
        mViewObj.SelectTabBtn(child);
        mViewObj.RootAccount.SetActive(child == ChildTab.FindAccount);
        mViewObj.RootPassword.SetActive(child == ChildTab.FindPassword);
        mCurTab = child;
        if (child == ChildTab.FindAccount)
        {
            InitFindAccountPanel();
            mViewObj.BtnResetAccount.transform.SetParent(mViewObj.RootAccount.transform);
            mViewObj.BtnResetPassword.transform.SetParent(mViewObj.RootAccount.transform);
        }
        if (child == ChildTab.FindPassword)
        {
            InitFindPasswordPanel();
            mViewObj.BtnResetAccount.transform.SetParent(mViewObj.RootPassword.transform);
            mViewObj.BtnResetPassword.transform.SetParent(mViewObj.RootPassword.transform);
        }
    }

    /// <summary>
    /// Runs on every switch to this tab. It rebinds the buttons, empties both password fields and
    /// sets the account label and placeholder to match the reset type.
    /// </summary>
    private void InitFindPasswordPanel()
    {
        UIExtend.SetOnAduioClick(mViewObj.ResetPasswordBtn, BtnEvt_Ok);
        UIExtend.SetOnAduioClick(mViewObj.GetCodeTBtn, BtnEvt_GetResetPasswordCode);
        UIExtend.SetOnAduioClick(mViewObj.ResetPasswordExitBtn, BtnEvt_Exit);
        mViewObj.ResetPasswordPasswordInput.text = string.Empty;
        mViewObj.ResetPasswordConfirmPasswordInput.text = string.Empty;
        if (mResetType == ResetType.OldReset)
        {
            mViewObj.TextAccountTitle.text = "账  号:";
            mViewObj.TextAccountPlaceholder.text = "请输入账号";
        }
        else
        {
            mViewObj.TextAccountTitle.text = "通行证:";
            mViewObj.TextAccountPlaceholder.text = "请输入通行证";
        }
    }

    /// <summary>
    /// The account must have at least 6 characters and the phone at least 10. The early return
    /// happens only when ShowStatus returns true. Both branches send SmsType.ResetPassword, but as
    /// different messages whose replies arrive through different handlers.
    /// </summary>
    void BtnEvt_GetResetPasswordCode()
    {
        if (mViewObj.ResetPasswordAccountInput.text.Length < 6)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(930030005))
                return;
        }
        if (mViewObj.ResetPasswordPhoneInput.text.Length < 10)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(930030010))
                return;
        }
        
        var account = mViewObj.ResetPasswordAccountInput.text;
        var tel = mViewObj.ResetPasswordPhoneInput.text;
        TDebug.LogFormat("BtnEvt_GetCode{0}    {1}",account, tel);
        // The loading flag stays set until one of the SMS reply handlers clears it.
        UIRootMgr.Instance.IsLoading = true;
        if (mResetType == ResetType.OldReset)
        {
            GameClient.Instance.SendMessage(
                MessageBridge.Instance.C2S_GetSmsCode(SmsType.ResetPassword, account, tel));
        }
        else
            GameClient.Instance.SendMessage(
                MessageBridge.Instance.C2S_SmsVerifyPassport(SmsType.ResetPassword, account, tel));
    }

    /// <summary>
    /// Checks run in this order: the confirm field has at least 6 characters, the two passwords
    /// match, an SMS order exists, and the code field is not empty. The password field needs no
    /// separate length check because it must equal the confirm field.
    /// </summary>
    void BtnEvt_Ok()
    {
        if (mViewObj.ResetPasswordConfirmPasswordInput.text.Length < 6)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(930030006))
                return;
        }
        if (mViewObj.ResetPasswordConfirmPasswordInput.text != mViewObj.ResetPasswordPasswordInput.text)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("两次密码不一致"))
                return;
        }
        if (mSmsPasswordOrder < 0)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("请先获取验证码"))
            {
                TDebug.Log("请先获取验证码");
                return;
            }
        }
        if (mViewObj.ResetPasswordCodeInput.text.Length == 0)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("请输入验证码"))
            {
                return;
            }
        }
       
        var code = mViewObj.ResetPasswordCodeInput.text;
        var password = mViewObj.ResetPasswordPasswordInput.text;
        var account = mViewObj.ResetPasswordAccountInput.text;
        UIRootMgr.Instance.IsLoading = true;
        if (mResetType == ResetType.OldReset)
        {
            // The reply handler is registered just before the request is sent, so the matching
            // success handler is in place when the response arrives.
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ResetPasswd, S2C_ResetPasswordCode);
            GameClient.Instance.SendMessage(
                MessageBridge.Instance.C2S_ResetPassword(
                    account, code, mSmsPasswordOrder, password));
        }
        else
        {
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportResetPasswd, S2C_PassportResetPawordCode);
            GameClient.Instance.SendMessage(
                MessageBridge.Instance.C2S_PassportResetPasswd(
                    account, code, mSmsPasswordOrder, password));
        }
            
    }
    
    /// <summary>
    /// The window closes first, then the open login window is looked up. If none is open, or the
    /// entry type matches no branch, only the close takes effect.
    /// </summary>
    void BtnEvt_Exit()
    {
        CloseWindow();
        var login = UIRootMgr.Instance.GetOpenWindow<Window_Login>(WinName.Window_Login);
        if (mCurType == WindowTurnType.OldLoginReset)
        {
            if(login != null)
                login.TurnToLoginOld();
        }
        else if(mCurType ==WindowTurnType.PassportAccountReset )
        {
            if (login != null)
                login.TurnNewLogin();
        }
        else if (mCurType == WindowTurnType.BlindReset)
        {
            if (login != null) login.TurnToBlind();
        }
        
    }

    /// <summary>
    /// The reply is credited to whichever tab is showing when it arrives. It starts that tab's
    /// countdown in Update and stores the order number that the later submit must carry.
    /// </summary>
    void S2C_GetSmsCode(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_GetSmsCode nc = MessageBridge.Instance.S2C_GetSmsCode(ios);
        if (mCurTab == ChildTab.FindPassword)
        {
            mLastGetCodePassword = AppTimer.CurTimeStampMsSecond;
            mSmsPasswordOrder = nc.SmsOrder;
        }
        else if (mCurTab == ChildTab.FindAccount)
        {
            mLastGetCodeAccount = AppTimer.CurTimeStampMsSecond;
            mSmsAccountOrder = nc.SmsOrder;
        }
        
        TDebug.Log("收到");
    }
    /// <summary>
    /// Handles the passport path the same way as S2C_GetSmsCode: it stamps the current tab's
    /// countdown start and stores its SMS order number.
    /// </summary>
    void S2C_SmsVerifyPassport(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_SmsVerifyPassport nc = MessageBridge.Instance.S2C_SmsVerifyPassport(ios);
        if (mCurTab == ChildTab.FindPassword)
        {
            mLastGetCodePassword = AppTimer.CurTimeStampMsSecond;
            mSmsPasswordOrder = nc.SmsOrder;
        }
        else if (mCurTab == ChildTab.FindAccount)
        {
            mLastGetCodeAccount = AppTimer.CurTimeStampMsSecond;
            mSmsAccountOrder = nc.SmsOrder;
        }
        
        TDebug.Log("收到");
    }
    /// <summary>
    /// A success message is shown, and then the window exits to the login screen that opened it.
    /// </summary>
    void S2C_ResetPasswordCode(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_ResetPassword nc = MessageBridge.Instance.S2C_ResetPassword(ios);
        if (UIRootMgr.Instance != null)
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("重置密码成功", Color.green);
        BtnEvt_Exit();
    }
    /// <summary>
    /// The account and new password are copied from the inputs into Panel_LoginPassport's static
    /// fields before exiting, so the passport login screen can use them.
    /// </summary>
    void S2C_PassportResetPawordCode(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PassportResetPasswd nc = MessageBridge.Instance.S2C_PassportResetPasswd(ios);
        if (UIRootMgr.Instance != null)
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("重置密码成功", Color.green);
        Panel_LoginPassport.PassportAccount = mViewObj.ResetPasswordAccountInput.text;
        Panel_LoginPassport.PassportPassword = mViewObj.ResetPasswordPasswordInput.text;
        BtnEvt_Exit();
    }
    #endregion
    #region ForgetAccount

    /// <summary>
    /// The account view wrapper is created on the first visit to this tab and reused afterwards.
    /// The phone and code fields are emptied on every visit.
    /// </summary>
    private void InitFindAccountPanel()
    {
        if (mAccountViewObj == null)
            mAccountViewObj = new AccountViewObj(mViewObj.RootAccount.GetComponent<UIViewBase>());
        UIExtend.SetOnAduioClick(mAccountViewObj.BtnOk, BtnEvt_GetAccount);
        UIExtend.SetOnAduioClick(mAccountViewObj.BtnGetCode, BtnEvt_GetResetAccountCode);
        UIExtend.SetOnAduioClick(mAccountViewObj.BtnBack, BtnEvt_Exit);
        mAccountViewObj.CodeInput.text = string.Empty;
        mAccountViewObj.PhoneInput.text = string.Empty;
    }

    /// <summary>
    /// No account is sent, only the phone (at least 10 characters). The old path asks with
    /// SmsType.ForgetAccount and the passport path with SmsType.ForgetPassport.
    /// </summary>
    void BtnEvt_GetResetAccountCode()
    {
        if (mAccountViewObj.PhoneInput.text.Length < 10)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(930030010))
                return;
        }
        var tel = mAccountViewObj.PhoneInput.text;
        TDebug.LogFormat("BtnEvt_GetCode=={0}", tel);
        UIRootMgr.Instance.IsLoading = true;
        if (mResetType == ResetType.OldReset)
        {
            GameClient.Instance.SendMessage(
                MessageBridge.Instance.C2S_GetSmsCode(SmsType.ForgetAccount, string.Empty, tel));
            TDebug.LogFormat("C2S_GetSmsCode=={0}", tel);
        }
        else
        {
            GameClient.Instance.SendMessage(
            MessageBridge.Instance.C2S_SmsVerifyPassport(SmsType.ForgetPassport, string.Empty, tel));
            TDebug.LogFormat("C2S_SmsVerifyPassport=={0}", tel);
        }
            
    }

    /// <summary>
    /// Requires a phone of at least 10 characters, an SMS order from an earlier code reply, and a
    /// non-empty code. The order number sent is mSmsAccountOrder, kept apart from the password
    /// tab's order.
    /// </summary>
    void BtnEvt_GetAccount()
    {
        if (mAccountViewObj.PhoneInput.text.Length < 10)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(930030010))
                return;
        }
        if (mSmsAccountOrder < 0)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("请先获取验证码"))
            {
                TDebug.Log("请先获取验证码");
                return;
            }
        }
        if (mAccountViewObj.CodeInput.text.Length == 0)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("请输入验证码"))
            {
                return;
            }
        }
        
        var code = mAccountViewObj.CodeInput.text;
        var tel = mAccountViewObj.PhoneInput.text;
        UIRootMgr.Instance.IsLoading = true;
        if (mResetType == ResetType.OldReset)
        {
            // The handler for AccountForget is registered just before the request, so the returned
            // account list is shown in this window.
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.AccountForget, S2C_FindAccount);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AccountForget(tel, code, mSmsAccountOrder));
        }
        else
        {
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportForget, S2C_PassportGetAccount);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PassportForget(tel, code, mSmsAccountOrder));
        }
            
    }

    /// <summary>
    /// Unlike the other success replies, this one stays in the window and opens the account list
    /// overlay instead of exiting.
    /// </summary>
    void S2C_FindAccount(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_AccountForget nc = MessageBridge.Instance.S2C_AccountForget(ios);
        ShowAccountList(nc.AccountList);
    }
    /// <summary>
    /// The passport reply carries no list to show here. It only shows a message that the passport
    /// was sent to the linked phone, then exits.
    /// </summary>
    void S2C_PassportGetAccount(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PassportForget nc = MessageBridge.Instance.S2C_PassportForget(ios);
        if (UIRootMgr.Instance != null)
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("通行证找回成功,已发送至关联手机", Color.green);

        BtnEvt_Exit();
    }
    #endregion

    #region 账号查询

    private AccountListView mAccountListView;
    /// <summary>
    /// Shows the overlay with one row per returned account. The overlay view and its close binding
    /// are created on first use only. An empty list shows TextNull and hides the item root, so
    /// three accounts give three rows and zero accounts give the empty notice.
    /// </summary>
    public void ShowAccountList(List<string> accountList)
    {
        mViewObj.RootAccountList.SetActive(true);
        if (mAccountListView == null)
        {
            mAccountListView = new AccountListView(mViewObj.RootAccountList.GetComponent<UIViewBase>());
            UIExtend.SetOnAduioClick(mAccountListView.BtnClose, () => { mViewObj.RootAccountList.SetActive(false); });
        }
        if (accountList.Count <= 0)
        {
            mAccountListView.TextNull.SetActive(true);
            mAccountListView.RootItem.gameObject.SetActive(false);
            return;
        }
        mAccountListView.TextNull.SetActive(false);
        mAccountListView.RootItem.gameObject.SetActive(true);
        // The list must exist before AddViewInstantiate, which receives the current items and
        // returns the list used to fill the rows.
        if (mAccontList == null)
        {
            mAccontList = new List<AccountObj>();
        }
        mAccontList = TAppUtility.Instance.AddViewInstantiate<AccountObj>(
            mAccontList, mAccountListView.Part_ItemAccountFind, mAccountListView.RootItem, accountList.Count);
        // accountList is indexed by the position in mAccontList, so this loop relies on the
        // returned list holding no more items than accountList.
        for (int i = 0; i < mAccontList.Count; i++)
        {
            mAccontList[i].InitItem(accountList[i]);
        }
    }
    /// <summary>
    /// Looks up the overlay's item template, item root, scroll view, close button and empty notice
    /// by name from the given view.
    /// </summary>
    public class AccountListView
    {
        public GameObject Part_ItemAccountFind;
        public Transform RootItem;
        public GameObject ScrollView;
        public Button BtnClose;
        public GameObject TextNull;
        public AccountListView(UIViewBase view)
        {
            Part_ItemAccountFind = view.GetCommon<GameObject>("Part_ItemAccountFind");
            RootItem = view.GetCommon<Transform>("RootItem");
            ScrollView = view.GetCommon<GameObject>("ScrollView");
            BtnClose = view.GetCommon<Button>("BtnClose");
            TextNull = view.GetCommon<GameObject>("TextNull");
        }
    }

    private List<AccountObj> mAccontList = null;
    /// <summary>
    /// Holds one row of the account list, made from the Part_ItemAccountFind template.
    /// </summary>
    public class AccountObj : SmallViewObj
    {
        public RectTransform Line;
        public Text TextAccount;
        public AccountObj()
        {
        }
        /// <summary>
        /// If View is already set, the method returns at once, so a row that is reused across calls
        /// keeps its first widget lookups.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);
            Line = view.GetCommon<RectTransform>("Line");
            TextAccount = view.GetCommon<Text>("TextAccount");
        }

        public void InitItem(string account)
        {
            TextAccount.text = account;
        }
    }
    #endregion

    /// <summary>
    /// Looks up the widgets of the find-account panel by name. BtnGetCode is a TextButton so that
    /// Update can write the countdown into its label.
    /// </summary>
    public class AccountViewObj
    {
        public InputField PhoneInput;
        public InputField CodeInput;
        public Button BtnOk;
        public TextButton BtnGetCode;
        public Button BtnBack;

        public AccountViewObj(UIViewBase view)
        {
            PhoneInput = view.GetCommon<InputField>("PhoneInput");
            CodeInput = view.GetCommon<InputField>("CodeInput");
            BtnOk = view.GetCommon<Button>("BtnOk");
            BtnGetCode = view.GetCommon<TextButton>("BtnGetCode");
            BtnBack = view.GetCommon<Button>("BtnBack");
        }
    }

    /// <summary>
    /// The numeric values double as indexes into ViewObj.TextBtnList: 0 is the account tab button
    /// and 1 is the password tab button.
    /// </summary>
    public enum ChildTab
    {
        FindAccount,
        FindPassword,
    }

    private enum ResetType
    {
        OldReset,
        PassportReset
    }

    public enum WindowTurnType
    {
        BlindReset,
        OldLoginReset,
        PassportAccountReset,
    };

    /// <summary>
    /// Looks up the password panel, the tab buttons, the two panel roots and the account list
    /// overlay by name from the window's UIViewBase.
    /// </summary>
    public class ViewObj
    {
        public Button ResetPasswordBtn;
        public Button ResetPasswordExitBtn;
        public InputField ResetPasswordAccountInput;
        public InputField ResetPasswordPhoneInput;
        public InputField ResetPasswordCodeInput;
        public TextButton GetCodeTBtn;
        public InputField ResetPasswordPasswordInput;
        public InputField ResetPasswordConfirmPasswordInput;
        public GameObject RootPassword;
        public GameObject RootAccount;
        public TextButton BtnResetAccount;
        public TextButton BtnResetPassword;
        public Text TextAccountTitle;
        public Text TextAccountPlaceholder;
        public GameObject RootAccountList;
        

        public List<TextButton> TextBtnList;
        

        public ViewObj(UIViewBase view)
        {
            ResetPasswordBtn = view.GetCommon<Button>("ResetPasswordBtn");
            ResetPasswordExitBtn = view.GetCommon<Button>("ResetPasswordExitBtn");
            ResetPasswordAccountInput = view.GetCommon<InputField>("ResetPasswordAccountInput");
            ResetPasswordPhoneInput = view.GetCommon<InputField>("ResetPasswordPhoneInput");
            ResetPasswordCodeInput = view.GetCommon<InputField>("ResetPasswordCodeInput");
            GetCodeTBtn = view.GetCommon<TextButton>("GetCodeTBtn");
            ResetPasswordPasswordInput = view.GetCommon<InputField>("ResetPasswordPasswordInput");
            ResetPasswordConfirmPasswordInput = view.GetCommon<InputField>("ResetPasswordConfirmPasswordInput");
            RootPassword = view.GetCommon<GameObject>("RootPassword");
            RootAccount = view.GetCommon<GameObject>("RootAccount");
            BtnResetAccount = view.GetCommon<TextButton>("BtnResetAccount");
            BtnResetPassword = view.GetCommon<TextButton>("BtnResetPassword");
            TextAccountTitle = view.GetCommon<Text>("TextAccountTitle");
            TextAccountPlaceholder = view.GetCommon<Text>("TextAccountPlaceholder");
            RootAccountList = view.GetCommon<GameObject>("RootAccountList");

            // The insertion order must match ChildTab's values, because SelectTabBtn compares each
            // list index to the tab cast to int.
            TextBtnList = new List<TextButton>();
            TextBtnList.Add(BtnResetAccount);
            TextBtnList.Add(BtnResetPassword);
        }




        /// <summary>
        /// For example, FindPassword (1) makes BtnResetPassword take the highlight color, size
        /// 291x104 and a disabled component, while BtnResetAccount turns white, resizes to 243x91
        /// and is enabled again.
        /// </summary>
        public void SelectTabBtn(ChildTab child)
        {
            if (TextBtnList == null)
                return;
            for (int i = 0, max = TextBtnList.Count; i < max; i++)
            {
                if ((int)child == i)
                {

                    TextBtnList[i].TextBtn.color = new Color(0xFE / 255f, 0xC7 / 255f, 0x45 / 255f);
                    TextBtnList[i].GetComponent<RectTransform>().sizeDelta = new Vector3(291, 104);
                    TextBtnList[i].enabled = false;
                }
                else
                {
                    TextBtnList[i].TextBtn.color = Color.white;
                    TextBtnList[i].GetComponent<RectTransform>().sizeDelta = new Vector3(243, 91);
                    TextBtnList[i].enabled = true;
                }
            }

        }
    }
}

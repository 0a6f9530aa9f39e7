/*
 * Runs the account registration form. InitPanel finds the three input fields and two buttons once,
 * clears the fields, registers the PassportRegister reply handler and binds the buttons.
 * BtnEvt_Register checks that the two passwords match, validates the name and password, then sends
 * the request with the platform and channel; S2C_RegisterPassport handles the reply. TurnToLogin
 * unregisters that handler and asks the parent login window to close the form, while Update
 * lower-cases the account text every frame.
 */
using UnityEngine;
using UnityEngine.UI;
public class Panel_Register : MonoBehaviour
{
    private ViewObj mViewObj;

    public class ViewObj
    {
        public Button BtnRegister;
        public Button BtnExit;

        public InputField AccountInput;
        public InputField PasswordInput;
        public InputField ConfirmPasswordInput;

        public ViewObj(UIViewBase view)
        {
            if (BtnRegister != null)
            {
                return;
            }
            BtnRegister = view.GetCommon<Button>("BtnRegister");
            BtnExit = view.GetCommon<Button>("BtnExit");

            AccountInput = view.GetCommon<InputField>("AccountInput");
            PasswordInput = view.GetCommon<InputField>("PasswordInput");
            ConfirmPasswordInput = view.GetCommon<InputField>("ConfirmPasswordInput");
        }
    }

    /// <summary>
    /// 设置的帐号
    /// </summary>
    private string mAccount;
    private Estring mPassword;
    private ServerArea mCurServer;
    Window_Login mFatherWindow;
    public void InitPanel( Window_Login fatherWindow)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(GetComponent<UIViewBase>());
        }
        mFatherWindow = fatherWindow;
        mFatherWindow.CentreRegisterAdapt(new InputField[] { mViewObj.AccountInput, mViewObj.ConfirmPasswordInput, mViewObj.PasswordInput });
        
     
        mViewObj.PasswordInput.text = string.Empty;
        mViewObj.AccountInput.text = string.Empty;
        mViewObj.ConfirmPasswordInput.text = string.Empty;
        // The handler stays registered until TurnToLogin clears it.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportRegister, S2C_RegisterPassport);
        UIExtend.SetOnAduioClick(mViewObj.BtnRegister, BtnEvt_Register);
        UIExtend.SetOnAduioClick(mViewObj.BtnExit, TurnToLogin);

        TDebug.Log(PlatformUtils.PlatformTy);
    }
    #region 模块

    public void BtnEvt_Register()
    {
        mAccount = mViewObj.AccountInput.text;
        mPassword = mViewObj.PasswordInput.text;
        // A password mismatch stops the flow here, before either validation runs.
        if ((string)mPassword != mViewObj.ConfirmPasswordInput.text)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("两次密码输入不一致", Color.black);
            return;
        }

        // 过滤
        if (!GameUtils.validateUserName(mAccount))
        {
            // A failed check stops registration only when ShowStatus returns true; otherwise the
            // flow goes on to the next check and the send.
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.LOGIN_WARN_ZHANG_HAO_ZHANG_HAO_FEI_FA, null))
                return;
        }

        if (!GameUtils.validatePassword(mPassword))
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.LOGIN_WARN_ZHANG_HAO_MI_MA_FEI_FA, null))
                return;
        }
  
        TDebug.Log("开始注册");
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RegisterPassport(mAccount, mPassword, PlatformUtils.PlatformTy, AppSetting.Channel));
        TDebug.LogFormat("C2S_RegisterPassport=={0}=={1}=={2}", mAccount, PlatformUtils.PlatformTy, AppSetting.Channel);
    }

    private void S2C_RegisterPassport(System.IO.BinaryReader pktData)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PassportRegister respond = MessageBridge.Instance.S2C_RegisterPassport(pktData);
        TDebug.Log("注册账号成功,账号:" + mAccount + "密码:" + TClassEx.ToEncString(mPassword, -2));
        UIRootMgr.Instance.Window_UpTips.InitTips(LangMgr.GetText("注册成功"), Color.green, true);
        if (mCurServer != null && mCurServer.Status == (int)ServerStatus.NEW)
        {
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PassportLogin(mAccount, mPassword));
        }
        else
        {
            // Passes the new credentials to Panel_LoginPassport, then closes this form through
            // TurnToLogin.
            Panel_LoginPassport.PassportAccount = mAccount;
            Panel_LoginPassport.PassportPassword = mPassword;
            TurnToLogin();
        }
    }
    #endregion

    private void Update()
    {
        // Lower-cases the account field every frame while it is non-empty, so capital letters
        // typed by the user are converted immediately.
        if (mViewObj != null && mViewObj.AccountInput.text != string.Empty)
        {
            mViewObj.AccountInput.text = mViewObj.AccountInput.text.ToLower();
        }
    }
    /// <summary>
    /// 切换按钮
    /// </summary>
    public void TurnToLogin()
    {
        // Clearing the handler first means a late register reply is no longer handled by this
        // panel.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportRegister, null);
        if (mFatherWindow != null)
        {
            mFatherWindow.CloseRegister();
        }
    }
}

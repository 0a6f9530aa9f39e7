/*
 * Binds the current session to a username and password. InitPanel wires the buttons and prefills
 * the inputs from saved preferences. The bind button validates the input and asks for
 * confirmation, the confirmation sends the bind request with the shared passport token, and the
 * reply handler clears the loading state. InitPanel must run before any button handler, because
 * the handlers read mViewObj and mFatherWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class Panel_BlindAccount : MonoBehaviour
{
    private ViewObj mViewObj;
    private string mAccount = string.Empty;
    private Estring mPassword;
    private Window_Login mFatherWindow;
    public void InitPanel(Window_Login fatherWindow)
    {
        // The view wrapper is built only once, so calling InitPanel again reuses the same control
        // lookups but rebinds the handlers and refills the inputs.
        if (mViewObj == null) { mViewObj = new ViewObj(GetComponent<UIViewBase>()); }
        mFatherWindow = fatherWindow;
        mFatherWindow.CentreRegisterAdapt(mViewObj.AccountInput, mViewObj.PasswordInput);

        //账号绑定回调
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportBind, S2C_BlindAccount);

        mViewObj.TextIntroduce.text = LobbyDialogue.GetDescStr("desc_blind_account");

        UIExtend.SetOnAduioClick(mViewObj.BtnFindAccount, BtnEvt_FindAccount);      //找回账号
        UIExtend.SetOnAduioClick(mViewObj.BtnBack, Btn_ReLogin);              //与重登返回
        UIExtend.SetOnAduioClick(mViewObj.BtnBlind, BtnEvt_BlindAccount);

        string account = PlayerPrefs.GetString("AccountID", string.Empty);
        // The saved password passes through TClassEx.ToEncString before it fills the input.
        string enstr = TClassEx.ToEncString(PlayerPrefs.GetString("Password", string.Empty), -2);
        // Empty saved values leave whatever text the inputs already hold.
        if (account != string.Empty)
        {
            mViewObj.AccountInput.text = account;
        }
        if (enstr != string.Empty)
        {
            mViewObj.PasswordInput.text = enstr;
        }
    }
    void Update()
    {
        if (mViewObj != null)
        {
            // Runs every frame and rewrites non-empty account text in lower case, so mixed-case
            // typing is converted as it appears.
            if (mViewObj.AccountInput.text != string.Empty)
            {
                mViewObj.AccountInput.text = mViewObj.AccountInput.text.ToLower();
            }
        }
    }
    /// <summary>
    /// 账号绑定按钮事件
    /// </summary>
    public void BtnEvt_BlindAccount()
    {
        // Both values are kept in fields so that CallBack_Blind, which runs only after the player
        // confirms, sends the same text that was checked here.
        mAccount = mViewObj.AccountInput.text;
        mPassword = (Estring)mViewObj.PasswordInput.text;

        if (GameUtils.validateUserName(mAccount) == false)
        {
            // A failed check stops the bind only when ShowStatus returns true; otherwise execution
            // falls through to the next check and then to the confirmation.
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.LOGIN_WARN_ZHANG_HAO_ZHANG_HAO_FEI_FA))
            {
                return;
            }
        }
        if (GameUtils.validatePassword(mPassword) == false)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.LOGIN_WARN_ZHANG_HAO_MI_MA_FEI_FA))
            {
                return;
            }
        }

        string str = LobbyDialogue.GetDescStr("desc_bind_confirm");

        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(str, CallBack_Blind);
    }
    private void CallBack_Blind()
    {
        // Loading stays on until S2C_BlindAccount clears it, so the handler is registered here
        // before each request and must still be set when the reply arrives.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportBind, S2C_BlindAccount);

        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PassportBind(mAccount, mPassword, Panel_LoginPassport.PassportToken));
        TDebug.LogFormat("BlindAccount=={0}", mAccount);
    }
    /// <summary>
    /// 账号绑定回调
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_BlindAccount(BinaryReader ios)
    {
        // The reply clears loading and replaces its own registration with null, so a later bind
        // needs CallBack_Blind to register the handler again.
        UIRootMgr.Instance.IsLoading = false;
        //移除掉该协议
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportBind, null);

        NetPacket.S2C_PassportBind recv = MessageBridge.Instance.S2C_PassportBind(ios);
    }
    /// <summary>
    /// 找回按钮事件
    /// </summary>
    public void BtnEvt_FindAccount()
    {
        if (mFatherWindow != null)
        {
            mFatherWindow.OpenResetPassword(Window_ResetPassword.WindowTurnType.BlindReset);
        }
    }
    /// <summary>
    /// 与重登回调返回
    /// </summary>
    private void Btn_ReLogin()
    {
        // CallBack_Blind reads this shared token, so clearing it here means a later bind would
        // send an empty token until a new login sets it.
        Panel_LoginPassport.PassportToken = string.Empty;

        if (mFatherWindow != null)
        {
            mFatherWindow.TurnNewLogin();
            GameClient.Instance.ConnectPassport(null, null);
        }

        // The panel hides even when no parent window was set.
        gameObject.SetActive(false);
    }


    #region 物体脚本
    public class ViewObj
    {
        public UnityEngine.UI.Button BtnBlind;
        public UnityEngine.UI.Button BtnFindAccount;
        public UnityEngine.UI.Button BtnBack;

        public UnityEngine.UI.Text TextIntroduce;
        public UnityEngine.UI.InputField AccountInput;
        public UnityEngine.UI.InputField PasswordInput;


        /// <summary>
        /// Each control is looked up by its child name through GetCommon.
        /// </summary>
        public ViewObj(UIViewBase view)
        {
            BtnBack = view.GetCommon<Button>("BtnBack");

            BtnBlind = view.GetCommon<Button>("BtnBlind");
            BtnFindAccount = view.GetCommon<Button>("BtnFindAccount");
            TextIntroduce = view.GetCommon<Text>("TextIntroduce");
            AccountInput = view.GetCommon<InputField>("AccountInput");
            PasswordInput = view.GetCommon<InputField>("PasswordInput");

        }
    }
    #endregion
}

/*
 * Binds a phone number to the player's passport account in two server round trips: request an SMS
 * code for the entered number, then send that code with the returned SMS order. Each request
 * registers its response handler before sending and sets the loading flag, which the handler
 * clears. The code response starts a 60-second cooldown that Update draws on the get-code button.
 * The bind response grants diamonds, refreshes an open system window and closes this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class Window_BindPhone : WindowBase
{
    public class ViewObj
    {
        public Button BtnMask;
        public InputField PhoneInput;
        public InputField CodeInput;
        public TextButton GetCodeTBtn;
        public Button BindBtn;
        public ViewObj(UIViewBase view)
        {
            if (null == BtnMask)
            {
                BtnMask = view.GetCommon<Button>("BtnMask");
                PhoneInput = view.GetCommon<InputField>("PhoneInput");
                CodeInput = view.GetCommon<InputField>("CodeInput");
                GetCodeTBtn = view.GetCommon<TextButton>("GetCodeTBtn");
                BindBtn = view.GetCommon<Button>("BindBtn");
            }
        }
    }
    private ViewObj mViewObj;
    /// <summary>
    /// Timestamp in milliseconds of the last code response; 0 means no cooldown is running.
    /// </summary>
    private long mLastGetCodeTime = 0;
    /// <summary>
    /// SMS order returned with the code; stays -1 until a code response arrives, and binding is
    /// refused while it is negative.
    /// </summary>
    private int mSmsOrder = -1;
    public void OpenWindow()
    {
        if (null == mViewObj)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        base.OpenWin();
        UIExtend.SetOnAduioClick(mViewObj.GetCodeTBtn, () => BtnEvt_GetCode());
        UIExtend.SetOnAduioClick(mViewObj.BindBtn, () => BtnEvt_Bind());
        UIExtend.SetOnAduioClick(mViewObj.BtnMask, () => BtnEvt_Exit());
    }

    /// <summary>
    /// Counts down from the response time as 60 minus whole elapsed seconds. Example: 12,500 ms
    /// elapsed gives 12, so the greyed button shows 48; once 60,000 ms have passed the count
    /// reaches 0, the button is restored and the timer cleared.
    /// </summary>
    void Update()
    {
        if (mLastGetCodeTime > 0)
        {
            int sec = 60 - (int)((AppTimer.CurTimeStampMsSecond - mLastGetCodeTime) / 1000);
            if (sec > 0)
            {
                mViewObj.GetCodeTBtn.interactable = false;
                mViewObj.GetCodeTBtn.targetGraphic.color = Color.grey;
                mViewObj.GetCodeTBtn.TextBtn.text = sec + "秒";
            }
            else
            {
                mLastGetCodeTime = 0;
                mViewObj.GetCodeTBtn.interactable = true;
                mViewObj.GetCodeTBtn.targetGraphic.color = Color.white;
                mViewObj.GetCodeTBtn.TextBtn.text = "获取验证码";
            }
        }
    }
    //-------------------------------------------------绑定手机号

    public void BtnEvt_GetCode()
    {
        // A number shorter than 10 characters stops the request only when ShowStatus also returns
        // true.
        if (mViewObj.PhoneInput.text.Length < 10 && UIRootMgr.Instance.MessageBox.ShowStatus(930030010))
        {
            return;
        }

        string phone = mViewObj.PhoneInput.text;
        TDebug.LogFormat("BtnEvt_GetCode  {0}    {1}", phone, PlayerPrefsBridge.Instance.PlayerPassportAccount);

        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetSmsCode, S2C_GetSmsCode);
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetSmsCode(SmsType.BindPhone, PlayerPrefsBridge.Instance.PlayerPassportAccount, phone));
    }

    void S2C_GetSmsCode(BinaryReader ios)
    {
        // The cooldown starts when the server answers, not when the button is pressed.
        mLastGetCodeTime = AppTimer.CurTimeStampMsSecond;

        UIRootMgr.Instance.IsLoading = false;
        var response = MessageBridge.Instance.S2C_GetSmsCode(ios);
        mSmsOrder = response.SmsOrder;
        TDebug.Log("收到S2C_GetSmsCode");
    }
    public void BtnEvt_Bind()
    {
        if (mViewObj.CodeInput.text.Length == 0 && UIRootMgr.Instance.MessageBox.ShowStatus("请输入验证码"))
        {
            return;
        }
        // Blocks binding until a code request has been answered with an SMS order.
        if (mSmsOrder < 0 && UIRootMgr.Instance.MessageBox.ShowStatus("请先获取验证码"))
        {
            TDebug.Log("请先获取验证码");
            return;
        }
        TDebug.LogFormat("mSmsOrder:{0}", mSmsOrder);

        string code = mViewObj.CodeInput.text;
        string phone = mViewObj.PhoneInput.text;

        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.AccountBind, S2C_BindPhoneCode);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AccountBind(PlayerPrefsBridge.Instance.PlayerPassportAccount, mSmsOrder, code, phone));
    }

    void S2C_BindPhoneCode(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_AccountBind response = MessageBridge.Instance.S2C_AccountBind(ios);
        // Stores the month of the current millisecond timestamp as the binding month.
        PlayerPrefsBridge.Instance.PlayerData.MobileMonth = TUtility.ConvertToDateTime(AppTimer.CurTimeStampMsSecond).Month;
        LobbySceneMainUIMgr.Instance.ShowAddWealth(GamePlayer.WealthType.Diamond, response.addDiamond, "您绑定手机成功");
        // Clears the AccountBind handler by registering null once the bind has been handled.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.AccountBind, null);
        // Refreshes the system window only if it is currently in the open list.
        Window_System window = UIRootMgr.Instance.GetOpenListWindow<Window_System>(WinName.Window_System);
        if (null != window)
        {
            window.Init();
        }
        BtnEvt_Exit();
    }
    //-------------------------------------------------绑定手机号

    public void BtnEvt_Exit()
    {
        CloseWindow();
    }
}

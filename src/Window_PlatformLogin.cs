/*
 * Runs the channel login screen. Depending on AppSetting.ChannelGroup it shows one generic login
 * button or QQ and WeChat buttons, starts the SDK login and waits for the passport reply. The
 * reply handler stores the token, switches the open Window_Login to its server list and closes
 * this window. The static CanAutoLogin flag lasts across opens and decides whether login starts
 * without a click.
 */
#define NET_TEST
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Window_PlatformLogin : WindowBase
{
    public class ViewObj
    {
        public GameObject VertifyLoading;

        public Button BtnLoginNormal;
        public Button BtnLoginQQ;
        public Button BtnLoginWX;

        public ViewObj(UIViewBase view)
        {
            if (this.VertifyLoading != null)
                return;

            this.VertifyLoading = view.GetCommon<GameObject>("VertifyLoading");

            this.BtnLoginNormal = view.GetCommon<Button>("BtnLoginNormal");
            this.BtnLoginQQ = view.GetCommon<Button>("BtnLoginQQ");
            this.BtnLoginWX = view.GetCommon<Button>("BtnLoginWX");
        }
    }

    private ViewObj mViewObj;

    public static bool CanAutoLogin = true;

    private string mAccount;
    private string mPassword;

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            this.mViewObj = new ViewObj(this.mViewBase);
        }

        OpenWin();

        Init();
    }

    void Init()
    {
        mViewObj.VertifyLoading.SetActive(false);

        // Registered in each Init and unregistered by the reply handler, so each registration
        // handles a single passport reply.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportLogin, S2C_PassportLogin);

        mViewObj.BtnLoginNormal.gameObject.SetActive(AppSetting.ChannelGroup == ChannelGroupType.YiJie || AppSetting.ChannelGroup == ChannelGroupType.OPPO);
        mViewObj.BtnLoginQQ.gameObject.SetActive(AppSetting.ChannelGroup == ChannelGroupType.YingYongBao);
        mViewObj.BtnLoginWX.gameObject.SetActive(AppSetting.ChannelGroup == ChannelGroupType.YingYongBao);

        if (AppSetting.ChannelGroup == ChannelGroupType.YiJie || AppSetting.ChannelGroup == ChannelGroupType.OPPO)
        {
            mViewObj.BtnLoginNormal.SetOnAduioClick(() =>
            {
                BtnEvt_Login(string.Empty);
            });

            // For these channels, login starts immediately on open while CanAutoLogin is set.
            if (CanAutoLogin)
            {
                BtnEvt_Login(string.Empty);
            }
        }
        else if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao)
        {
            string loginType = PlayerPrefs.GetString("YingYongBaoLoginType", string.Empty);
            // A login type stored by an earlier manual login allows one silent session refresh;
            // CanAutoLogin is then cleared, so reopening waits for a click.
            if (CanAutoLogin && loginType.Length > 0)
            {
                GameSDKBridge.Instance.FreshLoginRet();
                CanAutoLogin = false;
            }

            mViewObj.BtnLoginQQ.SetOnAduioClick(() =>
            {
                BtnEvt_Login("qq");
            });
            mViewObj.BtnLoginWX.SetOnAduioClick(() =>
            {
                BtnEvt_Login("wx");
            });
        }
    }

    public void BtnEvt_Login(string loginType)
    {
		if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao)
		{
			if (loginType.Length > 0)
			{
				// The chosen type is saved so that the next open can refresh the session without a
				// click.
				PlayerPrefs.SetString("YingYongBaoLoginType", loginType);
				PlayerPrefs.Save();
			}
		}

		// Any login started here re-arms auto-login for the next time this window opens.
		CanAutoLogin = true;

		UIRootMgr.Instance.IsLoading = true;
        GameSDKBridge.Instance.Login(loginType);
    }

    void S2C_PassportLogin(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;

        // Unhooks itself so that later passport packets are not routed to this window after it
        // closes.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PassportLogin, null);

        NetPacket.S2C_PassportLogin packet = MessageBridge.Instance.S2C_PassportLogin(ios);
        Panel_LoginPassport.PassportToken = packet.Token;

        // 登录成功，呼出服务器列表面板
		Window_Login uiLogin = UIRootMgr.Instance.GetOpenWindow<Window_Login>(WinName.Window_Login);
        Panel_LoginPassport passport = uiLogin.TurnPlatformLoginSuccess();
        passport.OpenServerList();		

		this.CloseWindow();
    }
}

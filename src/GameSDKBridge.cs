/*
 * Routes game-side SDK work to one channel helper, chosen by AppSetting.ChannelGroup. YingYongBao
 * and OPPO use ChannelSDKMyActivity, YiJie uses APaymentHelperDemo, and Self uses only in-game
 * windows. Init must run before any SDK call, because it subscribes LoginResult, PayResult,
 * LogoutResult and ExitResult to the helper's events, and every SDK answer returns through those
 * private handlers. Login, SDKLogout, SDKExit and BuyProduct start requests. The handlers finish
 * them by sending a login packet to the passport server, logging out of the game, opening or
 * closing windows, or sending a pay order. mLastUserId, mSwitchLoginEvent and mPullAppinfoForce
 * carry state from a request to its later callback.
 */
using System;
using UnityEngine;

public class GameSDKBridge : MonoBehaviour {
    /// <summary>
    /// Created on first access by adding the component to AppBridge.Instance's game object, so
    /// every caller shares the one object whose handlers Init registers.
    /// </summary>
    private static GameSDKBridge mInstance = null;
    public static GameSDKBridge Instance {
        get {
            if (mInstance == null) {
                mInstance = AppBridge.Instance.gameObject.AddComponent<GameSDKBridge>();
            }
            return mInstance;
        }
    }


    public const string AppId_YingYongBao = "YOUR_YINGYONGBAO_APP_ID";
    public const string YingYongBaoLoginType = "YingYongBaoLoginType";
    public const string AppId_OPPO = "YOUR_OPPO_APP_ID";
    public const string PayUrl_OPPO = "http://pay.example:6009/verifyOPPOSDKPay";
    /// <summary>
    /// When false, purchase amounts are not scaled to real money: YingYongBao sends a count of "1",
    /// and YiJie and OPPO send the raw Recharge price instead of price times 100.
    /// </summary>
    public static bool IsRealPrice = true;
    /// <summary>
    /// Set before any helper is touched, so a repeated Init returns at once and this method
    /// subscribes each handler at most once.
    /// </summary>
    private bool mIsInited = false;
    /// <summary>
    /// Channel user id of the last YiJie login accepted on the login screen; a later out-of-screen
    /// callback for the same id is ignored on ".baidu" packages.
    /// </summary>
    private string mLastUserId = string.Empty;
    /// <summary>
    /// YiJie login event held while a different user signs in outside the login screen on a
    /// ".baidu" package; OpenLoginWindow later replays it through LoginResult.
    /// </summary>
    private U3DTypeEvent mSwitchLoginEvent = null;
    /// <summary>
    /// Only the YingYongBao, OPPO and YiJie groups have a helper; for any other group Init just
    /// marks itself done and registers nothing.
    /// </summary>
    public void Init() {
        TDebug.Log("*****************Step2=> Init **********************");
        if (mIsInited) {
            return;
        }
        mIsInited = true;
        if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao
            || AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            ChannelSDKMyActivity.Instance.Init();
            ChannelSDKMyActivity.Instance.AddEventDelegate(
                SDKEventType.EVENT_LOGIN_RESULT, LoginResult);
            ChannelSDKMyActivity.Instance.AddEventDelegate(
                SDKEventType.EVENT_PAY_RESULT, PayResult);
            ChannelSDKMyActivity.Instance.AddEventDelegate(
                SDKEventType.EVENT_LOGOUT, LogoutResult);
            ChannelSDKMyActivity.Instance.AddEventDelegate(
                SDKEventType.EVENT_CANCEL_EXIT_GAME, ExitResult);
        } else if (AppSetting.ChannelGroup == ChannelGroupType.YiJie) {
            APaymentHelperDemo.Instance.Init();
            APaymentHelperDemo.Instance.AddEventDelegate(
                SDKEventType.EVENT_LOGIN_RESULT, LoginResult);
            APaymentHelperDemo.Instance.AddEventDelegate(
                SDKEventType.EVENT_PAY_RESULT, PayResult);
            APaymentHelperDemo.Instance.AddEventDelegate(
                SDKEventType.EVENT_LOGOUT, LogoutResult);
            APaymentHelperDemo.Instance.AddEventDelegate(
                SDKEventType.EVENT_CANCEL_EXIT_GAME, ExitResult);
        }
    }

    /// <summary>
    /// Both branches open Window_Login and close every other window. Self only asks it for a
    /// different account; SDK groups set it to wait for the SDK and stack Window_PlatformLogin on
    /// top without closing anything.
    /// </summary>
    public void OpenLoginWindow() {
        if (AppSetting.ChannelGroup == ChannelGroupType.Self) {
            var uiLogin = UIRootMgr.Instance.OpenWindow<Window_Login>(
                WinName.Window_Login, CloseUIEvent.CloseAll);
            uiLogin.OpenWindow();
            uiLogin.DifferAccount();
        } else {
            var uiLogin = UIRootMgr.Instance.OpenWindow<Window_Login>(
                WinName.Window_Login, CloseUIEvent.CloseAll);
            uiLogin.OpenWindow();
            uiLogin.WaitSDKLoginResult();
            var uiPLogin = UIRootMgr.Instance.OpenWindow<Window_PlatformLogin>(
                WinName.Window_PlatformLogin, CloseUIEvent.None);
            // On a ".baidu" package with a stored switch event, auto login is turned off before
            // the platform window opens. The event is then fed to LoginResult, which now finds
            // Window_PlatformLogin open and logs that user in.
            if (JavaHelper.Instance.GetPackageName().EndsWith(".baidu")
                && mSwitchLoginEvent != null) {
                Window_PlatformLogin.CanAutoLogin = false;
            }
            uiPLogin.OpenWindow();
            if (JavaHelper.Instance.GetPackageName().EndsWith(".baidu")
                && mSwitchLoginEvent != null) {
                LoginResult(mSwitchLoginEvent);
            }
        }
    }

    /// <summary>
    /// Outside Android the SDK is skipped and LoginResult is called directly. YingYongBao needs a
    /// login type; with an empty one it only clears the loading flag and waits for a choice. OPPO
    /// and YiJie pass the type through, even when it is empty.
    /// </summary>
    public void Login(string loginType = "") {
        TDebug.Log("*****************Step2=> Login **********************" + loginType);
        if (PlatformUtils.EnviormentTy != EnviormentType.Android) {
            LoginResult(null);
            return;
        }
        if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao) {
            if (loginType.Length > 0) {
                ChannelSDKMyActivity.Instance.Login(loginType);
            } else {
                UIRootMgr.Instance.IsLoading = false;
            }
        } else if (AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            ChannelSDKMyActivity.Instance.Login(loginType);
        } else if (AppSetting.ChannelGroup == ChannelGroupType.YiJie) {
            APaymentHelperDemo.Instance.Login(loginType);
        }
    }

    /// <summary>
    /// Any result other than "success" shows the "detail" text in a red tip and clears loading. On
    /// success, each group reads its own keys from evt.evtData and builds C2S_LoginFromSDK for
    /// ConnectPassport.
    /// </summary>
    private void LoginResult (U3DTypeEvent evt) {
        TDebug.Log("*****************LoginResult **********************" + (evt != null ? evt.evtData.DataToString() : "null"));
        if (AppSetting.ChannelGroup == ChannelGroupType.Self) {
            TDebug.LogError("流程错误,Self渠道不应产生LoginResult回调");
            return;
        }
        if (evt == null) {
            UIRootMgr.Instance.IsLoading = false;
            return;
        }
        //判断resule的值和内部登录是否一致
        string returnValue = evt.evtData.GetData("result");
        if (returnValue != "success") {
            string detail = evt.evtData.GetData("detail");
            UIRootMgr.Instance.IsLoading = false;
            UIRootMgr.Instance.Window_UpTips.InitTips(
                string.Format("登录失败:{0}", detail), Color.red, true);
            return;
        }
        // With no Window_PlatformLogin open, the SDK has switched account during play. On ".baidu"
        // packages a repeat of the same user is ignored; a new user is stored and the game logs
        // out. Other packages call SDKLogout.
        if (AppSetting.ChannelGroup == ChannelGroupType.YiJie) {
            SFJSONObject token = evt.evtData.GetDataObj("userinfo") as SFJSONObject;
            string channelUserId = (string)token.get("channeluserid");
            if (UIRootMgr.Instance.GetOpenListWindow(
                WinName.Window_PlatformLogin) == null) //不是在登录界面回调
            {
                if (JavaHelper.Instance.GetPackageName().EndsWith(".baidu")) {
                    if (mLastUserId == channelUserId)
                        return;
                    mSwitchLoginEvent = evt;
                    GameClient.Instance.LoginOutGame();
                } else {
                    SDKLogout();
                }
            } else {
                // An accepted login drops any pending switch event and records the user id for the
                // comparison above.
                mSwitchLoginEvent = null;
                mLastUserId = channelUserId;
                long id = long.Parse((string)token.get("id"));
                string channelId = (string)token.get("channelid");
                string username = (string)token.get("username");
                string authInfo = (string)token.get("token");
                string productCode = (string)token.get("productcode");
                UIRootMgr.Instance.IsLoading = true;
                // Unlike the other groups, YiJie sends the fixed "ValvaNix" first and the login
                // channel second, along with productCode and channelId.
                IPacket pak = MessageBridge.Instance.C2S_LoginFromSDK("ValvaNix",
                    AppSetting.GetLoginChannel(string.Empty), productCode, channelUserId, channelId, authInfo);
                GameClient.Instance.ConnectPassport(pak, null);
            }
        } else if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao) {
            // These values are copied into ChannelSDKMyActivity's static fields before the window
            // check, so later pay and report calls see them even when no passport login follows.
            string channelUserId = evt.evtData.GetData("openid");
            string authInfo = evt.evtData.GetData("token");
            string platform = evt.evtData.GetData("platform");
            ChannelSDKMyActivity.platform = platform;
            ChannelSDKMyActivity.channelUserId = channelUserId;
            ChannelSDKMyActivity.pfKey = evt.evtData.GetData("pfkey");
            ChannelSDKMyActivity.pf = evt.evtData.GetData("pf");
            // Platform "1" stores payToken as the SDK token; other platforms store the login
            // token. Passport always receives the login token in authInfo.
            if (platform == "1") {
                ChannelSDKMyActivity.token = evt.evtData.GetData("payToken");
            } else {
                ChannelSDKMyActivity.token = authInfo;
            }
            // Outside the login window, only the stored values above are refreshed and no passport
            // login is sent.
            if (UIRootMgr.Instance.GetOpenListWindow(
                WinName.Window_PlatformLogin) == null) //不是在登录界面回调
            {
                TDebug.Log("应用宝下LoginResult不是在登录界面回调，进行了自动验证票据");
                return;
            }
            UIRootMgr.Instance.IsLoading = true;
            // The login channel is derived from the SDK platform value, so different platforms can
            // log in under different channels.
            IPacket pak = MessageBridge.Instance.C2S_LoginFromSDK(AppSetting.GetLoginChannel(platform),
                string.Empty, string.Empty, channelUserId, string.Empty, authInfo);
            GameClient.Instance.ConnectPassport(pak, null);
        } else if (AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            // OPPO connects to passport on every successful callback, with no check for the login
            // window.
            string channelUserId = evt.evtData.GetData("channeluserid");
            string authInfo = evt.evtData.GetData("token");
            UIRootMgr.Instance.IsLoading = true;
            IPacket pak = MessageBridge.Instance.C2S_LoginFromSDK(AppSetting.GetLoginChannel(string.Empty),
                string.Empty, string.Empty, channelUserId, string.Empty, authInfo);
            GameClient.Instance.ConnectPassport(pak, null);
        }
    }

    /// <summary>
    /// Reports role data only on Android. Each SDK group gets its own key set in a U3DTypeBaseData,
    /// which is passed along with the scene.
    /// </summary>
    public void SetPlayerData(GamePlayer player, SetPlayerDataScene scene) {
        TDebug.Log("*****************Step3=> SetPlayerData **********************" + scene);
        if (PlatformUtils.EnviormentTy != EnviormentType.Android) {
            return;
        }
        if (AppSetting.ChannelGroup == ChannelGroupType.YiJie) {
            U3DTypeBaseData token = new U3DTypeBaseData();
            token.SetData("roleId", player.PlayerUid.ToString());
            token.SetData("roleName", player.Name);
            token.SetData("roleLevel", player.Level.ToString());
            token.SetData("zoneId", ServerInfo.GetCurServer().Idx.ToString());
            token.SetData("zoneName", ServerInfo.GetCurServer().Name);
            token.SetData("balance", "0");
            token.SetData("vip", "1");
            token.SetData("partyName", player.MySect == 0 ? "无帮派" : Sect.GetSectName(player.MySect));
            // Millisecond values are turned into whole seconds by integer division, e.g. 123456789
            // becomes "123456".
            token.SetData("roleCTime", (player.BirthTime / 1000).ToString());
            if (scene == SetPlayerDataScene.LevelUp) {
                // The level-change time is the current time only for LevelUp; every other scene
                // sends "-1".
                token.SetData("roleLevelMTime", (AppTimer.CurTimeStampMsSecond / 1000).ToString());
            } else {
                token.SetData("roleLevelMTime", "-1");
            }
            APaymentHelperDemo.Instance.SetPlayerData(token, scene);
        } else if (AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            U3DTypeBaseData token = new U3DTypeBaseData();
            token.SetData("gameId", AppId_OPPO);
            token.SetData("serviceName", ServerInfo.GetCurServer().Name);
            token.SetData("roleName", player.Name);
            token.SetData("level", player.Level.ToString());
            ChannelSDKMyActivity.Instance.SetPlayerData(token, scene);
        } else if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao) {
            U3DTypeBaseData token = new U3DTypeBaseData();
            // event_id and zone_id are set as numbers, not strings. openid comes from the static
            // field set in LoginResult, so a prior successful login is needed for it to carry a
            // user id.
            token.SetData("event_id", 1);
            token.SetData("event_time", (AppTimer.CurTimeStampMsSecond / 1000).ToString());
            token.SetData("appid", AppId_YingYongBao);
            token.SetData("openid", ChannelSDKMyActivity.channelUserId);
            token.SetData("zone_id", ServerInfo.GetCurServer().Idx);
            token.SetData("zone_name", ServerInfo.GetCurServer().Name);
            token.SetData("platform", "1");

            token.SetData("imei", SystemInfo.deviceUniqueIdentifier);
            token.SetData("level ", player.Level.ToString());
            token.SetData("name", player.Name);
            // fight_value reuses the level, and both coin fields carry Diamond.
            token.SetData("fight_value", player.Level.ToString());
            token.SetData("profession", player.MySect == 0 ? "无帮派" : Sect.GetSectName(player.MySect));
            token.SetData("coin_1", player.Diamond.ToString());
            token.SetData("coin_2", player.Diamond.ToString());
            token.SetData("vip_level", player.IsVip() ? "1" : "0");
            ChannelSDKMyActivity.Instance.SetPlayerData(token, scene);
        }
    }

    /// <summary>
    /// Saved by SDKLogout and read in LogoutResult, because an SDK group's logout answer arrives
    /// later as an event.
    /// </summary>
    private bool mPullAppinfoForce = true;
    /// <summary>
    /// SDK groups only ask their helper to log out, and LogoutResult does the rest. Self acts at
    /// once: true logs out of the game, and false resets the passport connection and puts an open
    /// login window into new-login mode.
    /// </summary>
    public void SDKLogout(bool pullAppinfoForce = true) {
        mPullAppinfoForce = pullAppinfoForce;
        TDebug.Log("*****************Step4=> SDKLogout **********************" + pullAppinfoForce);
        if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao
            || AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            ChannelSDKMyActivity.Instance.Logout();
        } else if (AppSetting.ChannelGroup == ChannelGroupType.YiJie) {
            APaymentHelperDemo.Instance.Logout();
        } else if (pullAppinfoForce) {
            GameClient.Instance.LoginOutGame();
        } else {
            GameClient.Instance.ConnectPassport(null, null);
            var login = UIRootMgr.Instance.GetOpenWindow<Window_Login>(WinName.Window_Login);
            if (login != null) {
                login.TurnNewLogin();
            }
        }
    }

    /// <summary>
    /// All three SDK groups clear the saved login type. If the logout was requested with
    /// pullAppinfoForce false while Window_Login is open, the player stays on the login screen and
    /// platform login reopens with auto login off. Every other case ends in LoginOutGame.
    /// </summary>
    private void LogoutResult(U3DTypeEvent evt) {
        TDebug.Log("*****************LogoutResult **********************");
        if (AppSetting.ChannelGroup == ChannelGroupType.YiJie ||
            AppSetting.ChannelGroup == ChannelGroupType.YingYongBao ||
            AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            PlayerPrefs.SetString(YingYongBaoLoginType, string.Empty);

            if (!mPullAppinfoForce
                && UIRootMgr.Instance.GetOpenListWindow(WinName.Window_Login) != null) {
                GameClient.Instance.ConnectPassport(null, null);
                Window_PlatformLogin.CanAutoLogin = false;
                UIRootMgr.Instance.IsLoading = false;
                var pLogin = UIRootMgr.Instance.OpenWindow<Window_PlatformLogin>(
                    WinName.Window_PlatformLogin, CloseUIEvent.None);
                pLogin.OpenWindow();
                return;
            }
        }
        GameClient.Instance.LoginOutGame();
    }

    /// <summary>
    /// Works as a toggle: it opens Window_ExitGame when it is absent and closes it when it is
    /// already open.
    /// </summary>
    public void OpenExitWindow() {
        if (UIRootMgr.Instance.GetOpenListWindow(WinName.Window_ExitGame) == null) {
            var uiexit = UIRootMgr.Instance.OpenWindow<Window_ExitGame>(
                WinName.Window_ExitGame, CloseUIEvent.None);
            uiexit.OpenWindow();
        } else {
            UIRootMgr.Instance.GetOpenListWindow(WinName.Window_ExitGame).CloseWindow(CloseActionType.None);
        }
    }

    /// <summary>
    /// SDK groups let the channel handle exit, and its answer comes back in ExitResult; Self
    /// toggles the in-game exit window.
    /// </summary>
    public void SDKExit() {
        if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao
            || AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            ChannelSDKMyActivity.Instance.Exit();
        } else if (AppSetting.ChannelGroup == ChannelGroupType.YiJie) {
            APaymentHelperDemo.Instance.Exit();
        } else {
            OpenExitWindow();
        }
    }

    /// <summary>
    /// "noProvide" toggles the game's own exit window, and "exit" quits the application. Any other
    /// result, such as a cancel, does nothing.
    /// </summary>
    private void ExitResult (U3DTypeEvent evt) {
        if (AppSetting.ChannelGroup == ChannelGroupType.YiJie ||
            AppSetting.ChannelGroup == ChannelGroupType.YingYongBao ||
            AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            U3DTypeBaseData token = evt.evtData;
            string returnValue = token.GetData("result");
            // 业务端无对应的退出界面
            if (returnValue == "noProvide") {
                OpenExitWindow();
            }
            else if (returnValue == "exit")
            {
                Application.Quit();
            }
        }
    }

    public void InitPay() {
        Action<int> initPurchaserOver = delegate (int result) {
        };
        // PurchaseMgr receives a callback that takes no action on the result code.
        PurchaseMgr.Instance.InitPurchaser(initPurchaserOver);
    }

    /// <summary>
    /// Only for YingYongBao: asks the SDK, through ExtraFunction, to resend login data. If the
    /// answer comes as a login callback outside the login window, LoginResult only refreshes the
    /// stored token fields.
    /// </summary>
    public void FreshLoginRet() {
        if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao) {
            TDebug.Log("应用宝重进游戏或进行支付操作前，重新获取登录信息");
            U3DTypeBaseData token = new U3DTypeBaseData();
            token.SetDataObj("function", "freshLoginRet");
            ChannelSDKMyActivity.Instance.ExtraFunction(token);
        }
    }
    /// <summary>
    /// The price comes from the Recharge entry for rechargeId; productId is only logged. Each group
    /// scales the price differently.
    /// </summary>
    public void BuyProduct(int rechargeId, string productId, int payBalance,
        string orderInfo, string orderIdx, Action successCallback = null) {
        TDebug.Log("*****************Step4=> BuyProduct **********************" + productId);
        if (AppSetting.ChannelGroup == ChannelGroupType.Self) {
            TDebug.LogError("Self渠道，不应走此流程");
        } else if (AppSetting.ChannelGroup == ChannelGroupType.YiJie) {
            Recharge recharge = Recharge.RechargeFetcher.GetRechargeByCopy(rechargeId);
            // YiJie charges the price times 100, e.g. Price 6 gives 600, or 6 when IsRealPrice is
            // false. The quantity is always 1 and orderInfo is passed through.
            int Price = recharge.Price * (GameSDKBridge.IsRealPrice ? 100 : 1);
            APaymentHelperDemo.Instance.BuyProduct(Price, recharge.Name, 1, orderInfo);
        } else if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao) {
            U3DTypeBaseData token = new U3DTypeBaseData();
            Recharge recharge = Recharge.RechargeFetcher.GetRechargeByCopy(rechargeId);
            // The count is Price times 10 minus payBalance, e.g. Price 6 with payBalance 20 gives
            // 40. A payBalance above Price times 10 gives a negative count.
            int price = recharge.Price * 10 - payBalance;
            if (GameSDKBridge.IsRealPrice) {
                token.SetData("count", price.ToString());
            } else {
                token.SetData("count", "1");
            }
            token.SetData("zoneId", ServerInfo.GetCurServer().Idx);
            ChannelSDKMyActivity.Instance.BuyProduct(token);
        } else if (AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            U3DTypeBaseData token = new U3DTypeBaseData();
            Recharge recharge = Recharge.RechargeFetcher.GetRechargeByCopy(rechargeId);
            // OPPO uses the same times-100 scaling. The callback URL is read from the
            // "oppo_pay_url" text entry, and the order data travels in attach and orderIdx.
            token.SetData("price", (recharge.Price * (GameSDKBridge.IsRealPrice ? 100 : 1)).ToString());
            token.SetData("productName", recharge.Name);
            token.SetData("productDesc", recharge.Name);
            token.SetData("attach", orderInfo);
            token.SetData("orderIdx", orderIdx);
            string payUrl = LobbyDialogue.GetDescStr("oppo_pay_url");
            token.SetData("callbackUrl", payUrl);
            ChannelSDKMyActivity.Instance.BuyProduct(token);
        }
    }

    /// <summary>
    /// Only "success" counts; any other value is shown in a message box. For YingYongBao, a success
    /// first refreshes the login data and then asks the server to create the order for
    /// PurchaseMgr.Instance.CurRechargeId. Other SDK groups just show a green tip.
    /// </summary>
    private void PayResult (U3DTypeEvent evt) {
        if (AppSetting.ChannelGroup == ChannelGroupType.YiJie ||
            AppSetting.ChannelGroup == ChannelGroupType.YingYongBao ||
            AppSetting.ChannelGroup == ChannelGroupType.OPPO) {
            U3DTypeBaseData token = evt.evtData;
            string returnValue = token.GetData("result");
            TDebug.LogFormat("支付结果：{0}", returnValue);
            if (returnValue == "success")
            {
                if (AppSetting.ChannelGroup == ChannelGroupType.YingYongBao) {
                    Instance.FreshLoginRet();
                    // Stored platform "1" selects PurchaserChannel.AndroidYingYongBao_QQ; any
                    // other value selects AndroidYingYongBao_WX.
                    if (ChannelSDKMyActivity.platform == "1") {
                        GameClient.Instance.SendMessage(
                            MessageBridge.Instance.C2S_CreatePayOrder(
                            PurchaserChannel.AndroidYingYongBao_QQ,
                            PurchaseMgr.Instance.CurRechargeId,
                            ServerInfo.GetCurServer().Idx.ToString()));
                    } else {
                        GameClient.Instance.SendMessage(
                            MessageBridge.Instance.C2S_CreatePayOrder(
                            PurchaserChannel.AndroidYingYongBao_WX,
                            PurchaseMgr.Instance.CurRechargeId,
                            ServerInfo.GetCurServer().Idx.ToString()));
                    }
                } else {
                    UIRootMgr.Instance.Window_UpTips.InitTips(
                        "充值成功", Color.green, true);
                }
            } else {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(
                    string.Format("支付被取消:{0}", returnValue), Color.black);
            }
        } else {
            TDebug.LogErrorFormat("{0}渠道，不应走此流程", AppSetting.ChannelGroup);
        }
    }
}

// Stand-in for the channel sign-in and payment SDKs on the Android side (YingYongBao, OPPO and
// YiJie, reached through the TypeSDK plugin). There is no channel here: a login succeeds for this
// device's channel user with a new token, a logout and an exit are answered as the SDK would, and
// every payment is answered unpaid ("fail"). Answers arrive on the next frame, as SDK callbacks do.
// The role data the game reports is kept (LastPlayerData) and written to standard error when the
// host is not quiet (GAME_LOG set), whatever the game's own log setting.
using System;
using UnityEngine;

public static class ChannelSdk
{
    private static Action<U3DTypeEvent> mListener;
    private static string mChannel = string.Empty;
    private static string mLoginType = string.Empty;

    public static void Init(string channel, Action<U3DTypeEvent> listener)
    {
        mChannel = channel;
        mListener = listener;
    }

    private static void Answer(SDKEventType type, U3DTypeBaseData data)
    {
        Action<U3DTypeEvent> listener = mListener;
        EngineLoop.Post(() => listener(new U3DTypeEvent(type, data)));
    }

    /// <summary>The channel's user on this device.</summary>
    public static string UserId
    {
        get { return mChannel + "_" + ((uint)SystemInfo.deviceUniqueIdentifier.GetHashCode()).ToString("x8"); }
    }

    public static void Login(string loginType)
    {
        mLoginType = loginType;
        U3DTypeBaseData data = new U3DTypeBaseData();
        string token = Guid.NewGuid().ToString("N");
        data.SetData("result", "success");
        data.SetData("openid", UserId);
        data.SetData("channeluserid", UserId);
        data.SetData("token", token);
        data.SetData("payToken", token);
        data.SetData("platform", loginType == "qq" ? "1" : "2");
        data.SetData("pfkey", "pfkey_" + mChannel);
        data.SetData("pf", mChannel);
        SFJSONObject userInfo = new SFJSONObject();
        userInfo.put("channeluserid", UserId);
        userInfo.put("id", ((uint)UserId.GetHashCode()).ToString());
        userInfo.put("channelid", mChannel);
        userInfo.put("username", UserId);
        userInfo.put("token", token);
        userInfo.put("productcode", Application.identifier);
        data.SetDataObj("userinfo", userInfo);
        Answer(SDKEventType.EVENT_LOGIN_RESULT, data);
    }

    public static void Logout()
    {
        U3DTypeBaseData data = new U3DTypeBaseData();
        data.SetData("result", "success");
        Answer(SDKEventType.EVENT_LOGOUT, data);
    }

    /// <summary>The channel has no exit dialog of its own: the game shows its own.</summary>
    public static void Exit()
    {
        U3DTypeBaseData data = new U3DTypeBaseData();
        data.SetData("result", "noProvide");
        Answer(SDKEventType.EVENT_CANCEL_EXIT_GAME, data);
    }

    public static void Pay(U3DTypeBaseData order)
    {
        U3DTypeBaseData data = new U3DTypeBaseData();
        data.SetData("result", "fail");
        Answer(SDKEventType.EVENT_PAY_RESULT, data);
    }

    /// <summary>The role data the game last reported to the channel.</summary>
    public static U3DTypeBaseData LastPlayerData;

    public static void SetPlayerData(U3DTypeBaseData playerData)
    {
        LastPlayerData = playerData;
        if (!Debug.Quiet)
        {
            Console.Error.WriteLine("[channel] role data: " + playerData.DataToString());
        }
    }

    /// <summary>"freshLoginRet" sends the login result again; nothing else is known.</summary>
    public static void ExtraFunction(U3DTypeBaseData data)
    {
        if ((data.GetDataObj("function") as string) == "freshLoginRet")
        {
            Login(mLoginType);
        }
    }
}

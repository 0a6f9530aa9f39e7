/*
 * The game's side of the YingYongBao and OPPO channel SDKs. Requests go to the SDK; its answers
 * come back as events and go to the listeners GameSDKBridge registered. The statics keep what the
 * last YingYongBao login gave, for later pay and report calls.
 */
using UnityEngine;

public class ChannelSDKMyActivity : ChannelSDKBase
{
    private static ChannelSDKMyActivity mInstance;

    public static ChannelSDKMyActivity Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = AppBridge.Instance.gameObject.AddComponent<ChannelSDKMyActivity>();
            }
            return mInstance;
        }
    }

    public static string platform = string.Empty;
    public static string channelUserId = string.Empty;
    public static string pfKey = string.Empty;
    public static string pf = string.Empty;
    public static string token = string.Empty;

    public override void Init()
    {
        ChannelSdk.Init(AppSetting.Channel, SendToListener);
    }

    public override void Login(string loginType)
    {
        ChannelSdk.Login(loginType);
    }

    public override void Logout()
    {
        ChannelSdk.Logout();
    }

    public override void Exit()
    {
        ChannelSdk.Exit();
    }

    public override void SetPlayerData(U3DTypeBaseData playerData, SetPlayerDataScene scene)
    {
        playerData.SetData("scene", (int)scene);
        ChannelSdk.SetPlayerData(playerData);
    }

    public void BuyProduct(U3DTypeBaseData order)
    {
        ChannelSdk.Pay(order);
    }

    public void ExtraFunction(U3DTypeBaseData data)
    {
        ChannelSdk.ExtraFunction(data);
    }
}

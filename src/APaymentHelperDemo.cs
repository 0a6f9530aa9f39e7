/*
 * The game's side of the YiJie channel SDK: login, logout, exit, role reports and payment go to
 * the SDK, and its answers go to the listeners GameSDKBridge registered.
 */
using UnityEngine;

public class APaymentHelperDemo : ChannelSDKBase
{
    private static APaymentHelperDemo mInstance;

    public static APaymentHelperDemo Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = AppBridge.Instance.gameObject.AddComponent<APaymentHelperDemo>();
            }
            return mInstance;
        }
    }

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

    public override void BuyProduct(int price, string productName, int productCount, string productId)
    {
        U3DTypeBaseData order = new U3DTypeBaseData();
        order.SetData("price", price);
        order.SetData("productName", productName);
        order.SetData("productCount", productCount);
        order.SetData("orderInfo", productId);
        ChannelSdk.Pay(order);
    }
}

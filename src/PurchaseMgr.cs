/*
 * Runs the game's purchases on the platform's store. InitPurchaser readies the Android payment
 * bridge, or elsewhere the app store with the recharges' product ids; CurRechargeId is the
 * recharge being bought, which a channel's pay answer orders. CreatePayOrder asks the server for
 * an order of a recharge on a payment channel and hands the order to that channel's payment: the
 * app store, Alipay or WeChat through the Android bridge, or the channel SDK. YingYongBao pays
 * first and orders after (GameSDKBridge.PayResult), so its purchase goes to the SDK at once.
 */
using System;
using System.IO;
using NetPacket;

public class PurchaseMgr
{
    private static PurchaseMgr mInstance;

    public static PurchaseMgr Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new PurchaseMgr();
            }
            return mInstance;
        }
    }

    public int CurRechargeId { get; set; }

    private PurcharseAndroid mAndroid;
    private PurcharseIOS mIOS;
    private string mProductId;
    private Action mPayCallback;

    public void InitPurchaser(Action<int> initCallback)
    {
        if (PlatformUtils.PlatformTy == PlatformType.Android)
        {
            mAndroid = AppBridge.Instance.gameObject.CheckAddComponent<PurcharseAndroid>();
            mAndroid.InitPurchaser(initCallback);
        }
        else
        {
            if (mIOS == null)
            {
                mIOS = new PurcharseIOS();
            }
            mIOS.Init(Recharge.GetProduceIDList((int)PlatformUtils.PlatformTy), initCallback);
        }
    }

    public void CreatePayOrder(int rechargeId, string productId, PurchaserChannel channel, Action callback)
    {
        CurRechargeId = rechargeId;
        mProductId = productId;
        mPayCallback = callback;
        if (channel == PurchaserChannel.AndroidYingYongBao_QQ || channel == PurchaserChannel.AndroidYingYongBao_WX)
        {
            GameSDKBridge.Instance.BuyProduct(rechargeId, productId, 0, string.Empty, string.Empty, callback);
            return;
        }
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.CreatePayOrder, S2C_CreatePayOrder);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_CreatePayOrder(channel, rechargeId, ServerInfo.GetCurServer().Idx.ToString()));
    }

    private void S2C_CreatePayOrder(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.CreatePayOrder, null);
        S2C_CreatePayOrder order = MessageBridge.Instance.S2C_CreatePayOrder(ios);
        switch (order.Channel)
        {
            case PurchaserChannel.AppStore:
                mIOS.BuyProduct(order.RechargeId, mProductId, order.OrderIdx);
                break;
            case PurchaserChannel.AndroidAliPay:
                PurcharseAndroid.AliPay(order.OrderInfo);
                break;
            case PurchaserChannel.AndroidWeChatPay:
                PurcharseAndroid.WeChatPay(order.OrderInfo);
                break;
            default:
                GameSDKBridge.Instance.BuyProduct(order.RechargeId, mProductId, 0, order.OrderInfo, order.OrderIdx, mPayCallback);
                break;
        }
    }
}

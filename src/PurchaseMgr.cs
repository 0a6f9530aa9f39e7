/*
 * Runs the game's purchases on the platform's store. InitPurchaser readies the Android payment
 * bridge; CurRechargeId is the recharge being bought, which a channel's pay answer orders.
 */
using System;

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

    public void InitPurchaser(Action<int> initCallback)
    {
        if (PlatformUtils.PlatformTy == PlatformType.Android)
        {
            mAndroid = AppBridge.Instance.gameObject.CheckAddComponent<PurcharseAndroid>();
            mAndroid.InitPurchaser(initCallback);
        }
    }
}

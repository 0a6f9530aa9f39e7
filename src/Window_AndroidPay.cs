/*
 * Shows a pay-channel picker for a single recharge. OpenWindow stores the recharge id and product
 * id, and Init binds the mask to closing and the two channel buttons to BtnEvt_Buy. BtnEvt_Buy
 * creates a pay order with the stored ids and the chosen channel, then closes. Every close path
 * turns the lobby's add-diamond button back on before the base close runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Window_AndroidPay : WindowBase
{
    private ViewObj mViewObj;
    private int mRechargeId;
    private string mProduceID;

    public void OpenWindow(int rechargeId, string productID)
    {
        // The view lookups are done once per window instance and kept for later opens; only the
        // ids are replaced on each open.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        mRechargeId = rechargeId;
        mProduceID = productID;

        this.OpenWin();

        this.Init();
    }
    
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        LobbySceneMainUIMgr.Instance.SetButtonAddDiamond(true);
        base.CloseWindow(actionType);
    }

    public void Init()
    {
        UIExtend.SetOnAduioClick(mViewObj.BtnAndroidPayMask, CloseWin);
        UIExtend.SetOnAduioClick(mViewObj.BtnAndroidAliPay, () => { this.BtnEvt_Buy(PurchaserChannel.AndroidAliPay); });
        UIExtend.SetOnAduioClick(mViewObj.BtnAndroidWeChatPay, () => { this.BtnEvt_Buy(PurchaserChannel.AndroidWeChatPay); });
    }

    public void BtnEvt_Buy(PurchaserChannel channel)
    {
        // The ids are those of the latest OpenWindow call, and the window closes right after
        // CreatePayOrder is called, without a callback.
        PurchaseMgr.Instance.CreatePayOrder(this.mRechargeId, this.mProduceID, channel, null);
        this.CloseWin();
    }

    public void CloseWin()
    {
        CloseWindow(CloseActionType.None);
    }

    public class ViewObj
    {
        public Transform Root;
        public Button BtnAndroidPayMask;
        public Button BtnAndroidAliPay;
        public Button BtnAndroidWeChatPay;

        public ViewObj(UIViewBase view)
        {
            Root = view.GetCommon<Transform>("Root");
            BtnAndroidPayMask = view.GetCommon<Button>("BtnAndroidPayMask");
            BtnAndroidAliPay = view.GetCommon<Button>("BtnAndroidAliPay");
            BtnAndroidWeChatPay = view.GetCommon<Button>("BtnAndroidWeChatPay");
        }
    }
}

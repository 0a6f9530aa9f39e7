/*
 * Runs app-store purchases on top of Purchaser. Init builds it once with ProcessPurchase and
 * OnPurchaseFailed as callbacks, and BuyProduct records the ids and starts the purchase through
 * the static Purchaser.m_StoreController. The store later reports back through one of those
 * callbacks. A successful receipt is parsed with LitJson and sent to the server for verification,
 * and ComfirmPendingProductID then lets the store finish a pending purchase. UIRootMgr's loading
 * flag is raised when a purchase starts and cleared on failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurcharseIOS
{
    public Purchaser mPurchaser;
    private string mCurProductId;
    private string mPayOrderIdx;
    /// <summary>
    /// The null check turns later calls into no-ops, so the product list and callbacks from the
    /// first call stay in force.
    /// </summary>
    public void Init(List<string> productList, Action<int> initCallback)
    {
        if (mPurchaser == null)
        {
            mPurchaser = new Purchaser();
            mPurchaser.Init(productList, initCallback, ProcessPurchase, OnPurchaseFailed);
        }
    }



    /// <summary>
    /// Accepts only consumable ids that have a non-null receipt, compared ordinally so case must
    /// match exactly; the cast throws if argsObj is not PurchaseEventArgs.
    /// </summary>
    public  void ProcessPurchase(object argsObj)
    {
        PurchaseEventArgs args = (PurchaseEventArgs)argsObj;
        for (int i = 0; i < mPurchaser.ProductConsumeableIDList.Count; ++i)
        {
            if (String.Equals(args.purchasedProduct.definition.id, mPurchaser.ProductConsumeableIDList[i], StringComparison.Ordinal) &&
                (args.purchasedProduct.receipt != null))
            {
                PurcharseReceipt receipt = LitJson.JsonMapper.ToObject<PurcharseReceipt>(args.purchasedProduct.receipt);
                Debug.Log(string.Format("购买返回，向服务器请求. Product: '{0}' | {1}", args.purchasedProduct.definition.id, args.purchasedProduct.receipt.Length));
                Debug.Log(string.Format("购买返回，向服务器请求.{0}|{1}|{2}", receipt.Store, receipt.TransactionID, receipt.Payload.Length));

                // Sends the product id with the receipt's transaction id, store and payload to the
                // server as the verify request.
                GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_VerifyPayOrder(args.purchasedProduct.definition.id, receipt.TransactionID, receipt.Store, receipt.Payload));
                // Returning here skips the unrecognized-product message below.
                return;
            }
        }
        if (UIRootMgr.Instance != null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("购买失败，商品错误", Color.red);
        }
        Debug.LogError(String.Format("ProcessPurchase: 失败. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

    }

    public void OnPurchaseFailed(string failureReason)
    {
        if (UIRootMgr.Instance != null)
        {
            UIRootMgr.Instance.IsLoading = false;
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(String.Format("购买失败({0})", failureReason.ToString()), Color.red);
        }
    }
    /// <summary>
    /// Raises the loading flag before the lookup. WithID returns null for an id the store catalog
    /// lacks, and that case, like an unavailable product, is only logged.
    /// </summary>
    public void BuyProductID(string productId)
    {


        if (mPurchaser.IsInitialized()){
            if (UIRootMgr.Instance != null)
            {
                UIRootMgr.Instance.IsLoading = true;
            }
            Product product = Purchaser.m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("正在购买 product : '{0}'", product.definition.id));
                Purchaser.m_StoreController.InitiatePurchase(product);

            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.LogError("BuyProductID FAIL. Not initialized.");
            if (UIRootMgr.Instance != null)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("购买失败，商品初始化失败", Color.red);
            }
            if (UIRootMgr.Instance != null)
            {
                UIRootMgr.Instance.IsLoading = false;
            }
        }
    }
    public void BuyProduct(int rechargeId, string productId, string orderIdx)
    {
        // When the store is not ready, this message shows and BuyProductID then shows its own
        // failure box as well.
        if (!mPurchaser.IsInitialized())
        {
            if (UIRootMgr.Instance != null)
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("商店初始失败", Color.red);
        }
        mCurProductId = productId;
        mPayOrderIdx = orderIdx;
        BuyProductID(mCurProductId);
    }

    /// <summary>
    /// ConfirmPendingPurchase tells the store that a purchase it held as pending is complete; the
    /// product must still be found and available.
    /// </summary>
    public void ComfirmPendingProductID(string productId)
    {
        if (mPurchaser.IsInitialized())
        {
            Product product = Purchaser.m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("正在确认购买 product : '{0}'", product.definition.id));
                Purchaser.m_StoreController.ConfirmPendingPurchase(product);
            }
            else
            {
                Debug.Log(string.Format("BuyProductID: FAIL. Not purchasing product: {0}   availableToPurchase:{1}", productId, product != null && product.availableToPurchase));
            }
        }
        else
        {
            Debug.LogError("BuyProductID FAIL. Not initialized.");
            if (UIRootMgr.Instance != null)
            {
                UIRootMgr.Instance.IsLoading = false;
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("购买失败，商品初始化失败", Color.red);
            }
        }
    }
}

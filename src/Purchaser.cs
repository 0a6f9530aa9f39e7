/*
 * The game's listener of the app store (Unity IAP). Init registers the recharge products as
 * consumables and starts the store; when the store is ready its controller is kept in the static
 * m_StoreController and the init callback gets 0 (1 when the store could not start). A bought
 * product is handed to the process callback, which sends the receipt to the server; the purchase
 * stays pending until the game confirms it. A failed purchase hands the reason to the failure
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class Purchaser : IStoreListener
{
    public static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>The product ids registered with the store, all consumable.</summary>
    public List<string> ProductConsumeableIDList = new List<string>();

    private Action<int> mInitCallback;
    private Action<object> mProcessPurchase;
    private Action<string> mPurchaseFailed;

    public void Init(List<string> productList, Action<int> initCallback, Action<object> processPurchase, Action<string> purchaseFailed)
    {
        ProductConsumeableIDList = productList;
        mInitCallback = initCallback;
        mProcessPurchase = processPurchase;
        mPurchaseFailed = purchaseFailed;
        if (IsInitialized())
        {
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < productList.Count; ++i)
        {
            builder.AddProduct(productList[i], ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        TDebug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        if (mInitCallback != null)
        {
            mInitCallback(0);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        TDebug.LogFormat("OnInitializeFailed InitializationFailureReason:{0}", error);
        if (mInitCallback != null)
        {
            mInitCallback(1);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (mProcessPurchase != null)
        {
            mProcessPurchase(args);
        }
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        TDebug.LogFormat("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product == null ? string.Empty : product.definition.storeSpecificId, failureReason);
        if (mPurchaseFailed != null)
        {
            mPurchaseFailed(failureReason.ToString());
        }
    }
}

using System;
using Telretor.Application;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    [Header("Entity references")]
    public Controller gameController;

    /// <summary>
    /// Set in Awake. GetInstance returns null before that, and the last instance to wake replaces
    /// any earlier one.
    /// </summary>
    static PurchaseManager _instance;

    /// <summary>
    /// Static, so it outlives this component. Once set, IsInitialized stays true and later
    /// InitializePurchasing calls return early.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private bool    blnRestore = false;
    private bool    blnPressRestore = false;

    //区别金币和充值的依据
    private int dataLen = 3;

    //人民币 对应的 游戏币
    private int[] shopData = {300, 199, 0, 1000, 299, 0, 1500, 399, 12, 0, 299, 0 };

    // General product identifiers for the consumable and non-consumable products.
    // Use these handles in the code to reference which product to purchase.
    private string[] kProducts = {"buyCoin1", "buyCoin2", "buyCoin3", "removeAd"};

    private void Awake() {
        _instance = this;
    }

    public static PurchaseManager GetInstance() {
        return _instance;
    }

    // Use this for initialization
    void Start() {
        // If we haven't set up the Unity Purchasing reference
        InitializePurchasing();
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    private void InitializePurchasing()
    {
        Debug.Log("初始化内购项目");
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            Debug.Log("初始化失败");
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance(module);
        ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();

        // Catalog items with store-specific IDs are registered under them. Items without any use
        // their catalog id on every store.
        foreach (ProductCatalogItem item in catalog.allProducts){
            if (item.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var storeID in item.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                    Debug.Log("stordId:" + storeID.id + ", " + storeID.store);
                }
                builder.AddProduct(item.id, item.type, ids);
            } else {
                builder.AddProduct(item.id, item.type);
            }
        }

        // Initialization is asynchronous. Until OnInitialized sets both references, BuyProductID
        // and RestorePurchases only log and return.
        UnityPurchasing.Initialize(this, builder);
        Debug.Log("---初始化内购项目---");
    }

    public void OnRestore()
    {
        // In the editor no store is contacted; the success log is all that happens.
        if (Application.platform == RuntimePlatform.WindowsEditor || 
            Application.platform == RuntimePlatform.OSXEditor)
        {
            Debug.Log("Restore success!");
            return;
        }
        else
        {
            blnRestore = true;
            RestorePurchases();
            // Set once the restore request is issued, so ProcessPurchase skips the remove-ad log
            // for restored items.
            blnPressRestore = true;
        }
    }

    public void OnBuyCoins( int coinType)
    {
        BuyCoinsWithIdx(coinType);
    }

    void BuyCoinsWithIdx(int idx)
    {
        // idx indexes kProducts, so values outside 0..3 throw IndexOutOfRangeException.
        if (idx == 3) { //remove ad
            if (Application.platform == RuntimePlatform.WindowsEditor ||
               Application.platform == RuntimePlatform.OSXEditor)
            {
                Debug.Log("购买去广告!");
                return;
            }
            else
            {
                // Cleared so a direct remove-ad purchase is logged in ProcessPurchase even after
                // an earlier restore.
                blnPressRestore = false;
                BuyProductID(kProducts[idx]);
            }
        }
        else
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            if (Application.platform == RuntimePlatform.WindowsEditor ||
               Application.platform == RuntimePlatform.OSXEditor)
            {
                Debug.Log("editor buy coins");
                return;
            }

            BuyProductID(kProducts[idx]);
        }
    }

	//charge money
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
			Debug.Log ("Buy ProductID: " + productId);

            // WithID yields null for an id not added in InitializePurchasing.
            Product product = m_StoreController.products.WithID(productId);


            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initialiation.
            Debug.Log("没出初始化");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    //restore remove ad
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("没出初始化");
            return;
        }
		if (Application.platform == RuntimePlatform.OSXPlayer ||
		   Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                HandleRestored(result);
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    private void HandleRestored(bool result)
    {
        blnRestore = false;
        if (result)
        {
            // This does not mean anything was restored,
            // merely that the restoration process succeeded.
            Debug.Log("Restore success!");
            return;
        }
        else
        {
            // Restoration failed.
            Debug.Log("Restore Failed!");
            return;
        }
    }

    //  
    // --- IStoreListener
    //
    // (1)
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");
        
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    // (2)
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        // No case acts. The references stay null, so IsInitialized remains false and purchase and
        // restore only log.
        switch (error)
        {
            case InitializationFailureReason.NoProductsAvailable:
                // Show a message to the player that InIA are not available. 
                break;

            case InitializationFailureReason.PurchasingUnavailable:
                // Notify player that purchasing is disabled.
                break;

            case InitializationFailureReason.AppNotKnown:
                // Notify player that purchasing is disabled.
                break;
        }
    }

    // (3)
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product has been purchased by this user.
        int idx = -1;
        for(int i = 0; i < kProducts.Length; ++i)
        {
            if (String.Equals(args.purchasedProduct.definition.id, kProducts[i], StringComparison.Ordinal))
            {
                idx = i;
                break;
            }
        }
        // Unknown ids get no reward and are reported with code "2". Complete is still returned
        // below, so the store treats them as finished too.
        if (idx == -1)
        {
             Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            AdsManager.Instance.ReportEvent("purchase", "2", args.ToString());
        }
        else
        {
            // shopData is read in triples of dataLen entries, one per kProducts index. Entry 0 is
            // the coin grant and entry 1 the value reported with the purchase. For idx 2
            // ("buyCoin3") that is shopData[6] = 1500 coins and shopData[7] = 399.
            AdsManager.Instance.ReportEvent("purchase", "1", shopData[idx * dataLen + 1].ToString());
            // Index 3 is the remove-ad product. This literal, the one in BuyCoinsWithIdx, the
            // kProducts order and the shopData triples must stay aligned.
            if (idx == 3)
            {
                //remove ad
                AdsManager.Instance.BuyRemoveAd();

                // BuyRemoveAd runs for restored and fresh purchases alike. blnPressRestore only
                // decides whether the log line is written.
                if (!blnPressRestore)
                {
                    Debug.Log("Ads have been removed!");
                }
            }
            else
            {
                //reward coins
                Debug.Log("购买了" + shopData[idx * dataLen].ToString() + "个金币");

                // Coins are credited and saved before Complete is returned, since Complete ends
                // the transaction with the store.
                gameController.counter.OnCoin(shopData[idx * dataLen]);
                gameController.counter.Save();
                gameController.ShowMsg(I18NManager.Instance.GetValue("Purchase successful!"));
            }
        }

        // Return a flag indicating wither this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }
    // (4)
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id, not the general id used in kProducts.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        switch (failureReason)
        {
            // Every reason, cancellation included, ends without further action; the log above is
            // the only effect.
            case PurchaseFailureReason.UserCancelled:
                break;

            case PurchaseFailureReason.ExistingPurchasePending:
            case PurchaseFailureReason.PaymentDeclined:
            case PurchaseFailureReason.ProductUnavailable:
            case PurchaseFailureReason.PurchasingUnavailable:
                break;
        }
    }
}

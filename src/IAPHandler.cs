/*
 * Drives in-app purchases of magic stones through GoogleIAB. Initialize builds a hidden host
 * object and Init starts billing. Once billing is reported as supported, the handler subscribes to
 * purchase, consume and inventory events and queries inventory for every product ID from SKUData.
 * Purchases already owned at startup are consumed silently as cleanup. A purchase made later is
 * checked against its token and consumed, and the consume callback grants the stone quantity,
 * uploads it through NetworkManager and sends analytics events. A static flag blocks a new
 * purchase while the cleanup consumption runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

public class IAPHandler : MonoBehaviour
{

    /// <summary>
    /// Set once by Initialize and exposed through hasInit. It makes a second Initialize call a
    /// no-op apart from a warning.
    /// </summary>
    private static bool __init = false;
    /// <summary>
    /// Static, so every instance shares it. It is set while startup cleanup consumption runs and
    /// cleared by the consume, purchase and cleanup callbacks. PurchaseProduct returns early while
    /// it is true.
    /// </summary>
    private static bool __isTransactionActive = false;
    private static GameObject __container;

    /// <summary>
    /// True from Init until every purchase found at startup has been consumed. While it is true,
    /// consume callbacks only tick items off that list and grant nothing.
    /// </summary>
    private bool __isCleanUpPhase = false;

    // Temporary holder for unneeded/excess purchases stored on Google Play
    private List<string> __tempExcess;
    /// <summary>
    /// SKU details from the inventory query. It stays null until the query succeeds, which
    /// PriceTagManager checks before reading prices.
    /// </summary>
    private List<GoogleSkuInfo> __productList;

    private static string __key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    public static IAPHandler Instance { get; private set; }
    /// <summary>
    /// __init is set before Instance.Init runs, so hasInit is already true while billing setup is
    /// still pending.
    /// </summary>
    public static void Initialize()
    {
        if (__init)
        {
            Debug.LogWarning("[IAPHandler] Re-initialization attempt! Access using Instance instead!");
            return;
        }
        __container = new GameObject("IAPHandler");
        // HideAndDontSave keeps the host out of the hierarchy and the saved scene, and it is not
        // destroyed when a new scene loads.
        __container.hideFlags = HideFlags.HideAndDontSave;
        Instance = __container.AddComponent<IAPHandler>();
        __init = true;

		Instance.Init ();
    }

    public static bool hasInit { get{ return __init; } }

    /// <summary>
    /// Success callback of the upload: it stores the player data returned by the server, then shows
    /// the purchase-succeeded confirmation.
    /// </summary>
    private void UpdateMagicStoneSuccess(string data) {
        DBManager.Instance.UpdatePlayerData(data);

        displayPurchaseSucceeded();
    }

    private void displayPurchaseSucceeded() {
        if(LoseHelper.Instance != null) {
            LoseHelper.Instance.SucceedPurchaseOkButton();
        }
    }

    /// <summary>
    /// Retry button callback for the error window. The GameObject argument is ignored and the whole
    /// upload is repeated.
    /// </summary>
    private void RetryUpload(GameObject go) {
        UpdateMagicStone();
    }
    
    private void UpdateMagicStoneFailed(string error) {
        LoadingTransitionHandler.Instance.ShowRetryErrorWindow(RetryUpload);
    }

    /// <summary>
    /// Runs as a coroutine on this host component, so it stops if the host is destroyed.
    /// </summary>
    public void UpdateMagicStone() {
        StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForBoughtMagicStone(UpdateMagicStoneSuccess, UpdateMagicStoneFailed));
    }

    public string GetLocalCurrency(string productID)
    {
        return CustomBusinessEvent.GetCurrency();
    }

    /// <summary>
    /// Turns the store's formatted price text for a product into hundredths for analytics. It
    /// returns 0 when the product is not listed or the text does not parse.
    /// </summary>
    public int GetPriceInLowestMonetary(string productID){
        GoogleSkuInfo target = __productList.FirstOrDefault (p => p.productId == productID);
        if (target != null) {
            string price = target.price;
            int index = 0;
            //attempt to move index to a definitive split point
            while (!Char.IsDigit (price, index))
                index++;
            price = price.Substring (index);

            // Drops every character other than digits and '.', stepping i back after each removal
            // so the shifted character is checked, e.g. "1,200.00" becomes "1200.00".
            for (int i = 0; i < price.Length; i++) {
                if (!Char.IsDigit (price, i) && !Equals ('.', price [i])) {
                    price = price.Remove (i, 1);
                    i--;
                }
            }

            double convert = 0;

            if (Double.TryParse (price, System.Globalization.NumberStyles.Currency, null, out convert)) {
                // Convert.ToInt32 rounds to nearest rather than truncating, so a product such as
                // 498.9999 from floating error still gives 499.
                return Convert.ToInt32 (convert * 100d);
            }
        }
        return 0;
    }

    /// <summary>
    /// Marks the cleanup phase before any callback can arrive, then listens only for the
    /// billing-support result. The purchase listeners are added later in startCore.
    /// </summary>
    public void Init()
    {
        __isCleanUpPhase = true;
        addInitListeners();
        GoogleIAB.enableLogging(true);
        GoogleIAB.init(__key);                                                                                
    }

    /// <summary>
    /// Sends a fresh transaction token as developer payload, and purchaseSucceeded checks the
    /// returned payload against it. Each call overwrites the token, so only the latest purchase
    /// attempt can verify.
    /// </summary>
    public void PurchaseProduct(PurchaseType type)
    {
        if (__isTransactionActive)
        {
            Debug.Log("[IAPHandler] Another transaction in progress! Doing nothing");
            return;
        }

        GoogleIAB.purchaseProduct(SKUData.getProductID(type), SKUData.createTransactionToken());
    }

    public List<GoogleSkuInfo> GetProductList() {
        return __productList;
    }

    private void startCore()
    {
        addCoreListeners();
        GoogleIAB.queryInventory(SKUData.fetchProductIDs());
    }

    //wake up all the excess purchases and consume them first
    private void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("Query inventory successful");
        // Rebuilt on each successful query. Every owned purchase is treated as left over and
        // queued for consumption.
        __tempExcess = new List<string>();
        foreach(GooglePurchase purchase in purchases)
        {
            __tempExcess.Add(purchase.productId);
        }

        __productList = skus;

        // E.g. with two owned items, both IDs are queued. Each consume success removes one, and
        // after the second both flags clear.
        if(__tempExcess.Count > 0)
        {
            __isTransactionActive = true;
            GoogleIAB.consumeProducts(__tempExcess.ToArray());
        } else
        {
            __isCleanUpPhase = false;
        }
    }

    private void queryInventoryFailed(string error)
    {
        Debug.Log("[IAPHandler] " + error);
    }

    /// <summary>
    /// During cleanup, a consumed item is only removed from the pending list. Afterwards, a consume
    /// is the last step of a purchase and grants its reward.
    /// </summary>
    private void consumeProductSucceeded(GooglePurchase product)
    {
        if(__isCleanUpPhase)
        {
            __tempExcess.Remove(product.productId);
            if (__tempExcess.Count <= 0)
            {
                __isCleanUpPhase = false;
                __isTransactionActive = false;
            }
            return;
        }

        __isTransactionActive = false;

        //reward player here for buying
        if (product.productId.Contains("magicstone")){
            // Maps the SKU ID to its stone count, e.g. MagicStone_4's ID gives 30. The map is
            // rebuilt on every call.
            int quantity = SKUData.getBoundData_ID2Quantity()[product.productId];

            // The stones are added locally first and then uploaded. A failed upload opens a retry
            // window that repeats UpdateMagicStone.
            DBManager.Instance.AddMagicStone( quantity );
            UpdateMagicStone();

            GA.API.Design.NewEvent(CustomDesignEvent.GeneratePurchaseEvent(PurchaseCategory.MagicStone, quantity));
            GA.API.Business.NewEvent(CustomBusinessEvent.GeneratePurchaseEvent(PurchaseCategory.MagicStone, quantity), GetLocalCurrency( product.productId), GetPriceInLowestMonetary(product.productId) );
            Debug.Log(string.Format("adding {0} magic stone(s)...", quantity));
            //get all the quantities from the product_id, store inside database (temp+permanent), upload to server
        }
    }

    /// <summary>
    /// Clears the flag so purchases are allowed again. The cleanup flag and the pending list are
    /// left as they were.
    /// </summary>
    private void consumeProductFailed(string error)
    {
        __isTransactionActive = false;
        Debug.Log("[IAPHandler] " + error);
    }

    /// <summary>
    /// The flag is cleared first, so a rejected payload still leaves purchasing open. A payload
    /// that doesn't match the latest token is logged, and the purchase is neither consumed nor
    /// rewarded here.
    /// </summary>
    private void purchaseSucceeded(GooglePurchase product)
    {
        __isTransactionActive = false;

        if (!SKUData.verifyTransactionToken(product.developerPayload))
        {
            Debug.Log("[IAPHandler] Invalid purchase!");
            return;
        }

        // The reward comes from consumeProductSucceeded once this consumption is reported.
        GoogleIAB.consumeProduct(product.productId);

        displayPurchaseSucceeded();
    }

    private void displayPurchaseFailed() {
        if(LoseHelper.Instance != null) {
            LoseHelper.Instance.FailedPurchaseOkButton();
        }
    }

    private void purchaseFailed(string error)
    {
        __isTransactionActive = false;
        Debug.Log("[IAPHandler] " + error);
        displayPurchaseFailed();
    }
    
    /// <summary>
    /// The init listeners are removed on either billing outcome, so each outcome is handled once.
    /// Only the supported path continues to startCore.
    /// </summary>
    private void billingSupported()
    {
        Debug.Log("[IAPHandler] Billing is supported on this device!");
        removeInitListeners();
        startCore();
    }

    private void billingNotSupported(string error)
    {
        Debug.Log("[IAPHandler] Billing not supported on this device!");
        removeInitListeners();
    }

    private void addInitListeners()
    {
        GoogleIABManager.billingSupportedEvent += billingSupported;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupported;
    }

    private void removeInitListeners()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupported;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupported;
    }

    /// <summary>
    /// The manager's events are static, so these handlers stay attached until removeCoreListeners
    /// runs in OnDestroy.
    /// </summary>
    private void addCoreListeners()
    {
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += purchaseFailed;

        GoogleIABManager.consumePurchaseSucceededEvent += consumeProductSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += consumeProductFailed;

        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailed;
    }

    private void removeCoreListeners()
    {
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailed;

        GoogleIABManager.consumePurchaseSucceededEvent -= consumeProductSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent -= consumeProductFailed;

        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailed;
    }

    /// <summary>
    /// Detaches only the core listeners; the billing callbacks have already detached the init
    /// listeners.
    /// </summary>
    private void OnDestroy()
    {
        removeCoreListeners();
        GoogleIAB.unbindService();
    }

}

// Stand-in for Prime31's Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager): it lists the products the host gives; billing answers unpaid unless a test's own call sets a purchase.
using System;
using System.Collections.Generic;
using System.Text.Json;

public class GooglePurchase
{
    public string productId;
    public string purchaseToken;
    public string originalJson;
    public string signature;
}

public class GoogleSkuInfo
{
    public string productId;
    public string price;
    public long priceAmountMicros;
    public string priceCurrencyCode;
}

/// <summary>The plug-in's events; GoogleIAB raises them before its call returns, but a purchase's on a later frame.</summary>
public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
    internal static void BillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
    internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
    internal static void PurchaseCompleteAwaitingVerification(string purchaseData, string signature) { if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(purchaseData, signature); }
    internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
    internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
    internal static void ConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
    internal static void ConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}

/// <summary>The plug-in's object that a purchase's answer reaches, as the store's message does: on the next frame, after the call that asked has returned.</summary>
internal class GoogleIABAnswers : UnityEngine.MonoBehaviour
{
    private static GoogleIABAnswers _instance;
    private readonly Queue<Action> _answers = new Queue<Action>();

    internal static void Send(Action answer)
    {
        if (_instance == null)
        {
            var manager = new UnityEngine.GameObject("GoogleIABManager");
            DontDestroyOnLoad(manager);
            _instance = manager.AddComponent<GoogleIABAnswers>();
        }
        _instance._answers.Enqueue(answer);
    }

    private void Update()
    {
        while (_answers.Count > 0)
            _answers.Dequeue()();
    }
}

/// <summary>
/// The store knows only the products the host listed (StandInAddSku) and the payments
/// (StandInSetPurchase) a test gave it. Buying anything else is cancelled by the user (response 1);
/// a product a test set as paid comes back awaiting verification, is owned until consumed, and is
/// paid only once.
/// </summary>
public static class GoogleIAB
{
    private const int UserCanceled = 1;
    private static readonly Dictionary<string, GoogleSkuInfo> Skus = new Dictionary<string, GoogleSkuInfo>();
    private static readonly Dictionary<string, GooglePurchase> Payable = new Dictionary<string, GooglePurchase>();
    private static readonly Dictionary<string, GooglePurchase> Owned = new Dictionary<string, GooglePurchase>();
    private static bool _bound;

    public static bool AutoVerifySignatures { get; private set; }

    /// <summary>The host's call (the start lists the game's products): the store lists this product, with its details.</summary>
    public static void StandInAddSku(GoogleSkuInfo sku)
    {
        Skus[sku.productId] = sku;
    }

    /// <summary>A test's own call: the next purchase of this product is paid, with this token.</summary>
    public static void StandInSetPurchase(string productId, string purchaseToken)
    {
        var purchaseData = JsonSerializer.Serialize(new Dictionary<string, string> { { "productId", productId }, { "purchaseToken", purchaseToken } });
        Payable[productId] = new GooglePurchase { productId = productId, purchaseToken = purchaseToken, originalJson = purchaseData, signature = string.Empty };
    }

    public static void setAutoVerifySignatures(bool shouldVerify)
    {
        AutoVerifySignatures = shouldVerify;
    }

    public static void init(string publicKey)
    {
        _bound = true;
        GoogleIABManager.BillingSupported();
    }

    public static void unbindService()
    {
        _bound = false;
    }

    public static void queryInventory(string[] skus)
    {
        var purchases = new List<GooglePurchase>();
        var skuInfos = new List<GoogleSkuInfo>();
        foreach (var sku in skus)
        {
            GoogleSkuInfo info;
            if (Skus.TryGetValue(sku, out info))
                skuInfos.Add(info);
            GooglePurchase purchase;
            if (Owned.TryGetValue(sku, out purchase))
                purchases.Add(purchase);
        }
        GoogleIABManager.QueryInventorySucceeded(purchases, skuInfos);
    }

    public static void purchaseProduct(string sku)
    {
        GooglePurchase purchase;
        if (!_bound || !Payable.TryGetValue(sku, out purchase))
        {
            GoogleIABAnswers.Send(() => GoogleIABManager.PurchaseFailed("User canceled", UserCanceled));
            return;
        }
        Payable.Remove(sku);
        Owned[sku] = purchase;
        GoogleIABAnswers.Send(() =>
        {
            GoogleIABManager.PurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
            GoogleIABManager.PurchaseSucceeded(purchase);
        });
    }

    /// <summary>Consumes the owned product with that product id (sku).</summary>
    public static void consumeProduct(string sku)
    {
        GooglePurchase purchase;
        if (!Owned.TryGetValue(sku, out purchase))
        {
            GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + sku);
            return;
        }
        Owned.Remove(sku);
        GoogleIABManager.ConsumePurchaseSucceeded(purchase);
    }
}

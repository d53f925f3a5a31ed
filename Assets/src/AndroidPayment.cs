/*
 * Drives Google Play in-app billing through the GoogleIAB plugin as a chain of one-shot callbacks.
 * Init checks billing support, support triggers an inventory query, and a successful query fills
 * ProductList and attaches the purchase listeners. A purchase runs purchaseProduct and then raises
 * VerifyReady with the purchase data and signature. The purchase is consumed only when
 * CompletePurchase is called with its token, and a successful consume then raises
 * PaymentSuccessful. Amount, Currency and ItemIdentifier are shared fields set during a purchase
 * and read again when the consume result arrives, so only one transaction runs at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class AndroidPayment : PaymentBase
{
    /// <summary>
    /// Raised with the raw purchase JSON and its signature so a caller can verify the purchase
    /// before calling CompletePurchase.
    /// </summary>
    public event VerifyReadyEvent VerifyReady;

    private const long MicroPriceToNormal = 1000000;

    public override void InitializePaymentScene(string[] itemSkus)
    {
        ItemSkus = itemSkus;

        GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;

        // Signature checking is switched off here; the signature is instead forwarded to
        // VerifyReady subscribers.
        GoogleIAB.setAutoVerifySignatures(false);
        GoogleIAB.init(AndroidPublicKey);
        Debug.LogWarning("AndroidPayment.cs: InitializePaymentScene!");
    }

    public override void PurchaseItem (string itemName)
    {
        // Protects the shared purchase fields: a second call while a purchase runs is ignored, and
        // the flag clears only on failure or in CompletePurchase.
        if (IsTransactionInProgress)
            return;

        IsTransactionInProgress = true;
        ItemIdentifier = itemName;
        FirePaymentStarted(itemName);
        Debug.LogWarning("AndroidPayment.cs: PurchaseItem!: ------>  " + itemName);
        GoogleIAB.purchaseProduct(itemName);
    }

    private void PurchaseSucceededEvent(GooglePurchase obj)
    {
        Debug.LogWarning("AndroidPayment.cs: PurchaseSucceededEvent!");
    }

    private void PurchaseFailedEvent(string obj, int response)
    {
        // Clearing the flag lets the next PurchaseItem proceed; PaymentFailed subscribers receive
        // the SDK's error text.
        IsTransactionInProgress = false;
        FirePaymentFailed(obj);
        Debug.LogWarning("AndroidPayment.cs: PurchaseFailedEvent! " + obj);
    }

    private void PurchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        var productId = GetProductIdFromReceipt(purchaseData);
        // Precondition: the product must have come back from the inventory query, or this lookup
        // throws. Micros become units, e.g. 990000 micros gives 0.99.
        Amount = ProductList[productId].priceAmountMicros/1000000f;
        Currency = ProductList[productId].priceCurrencyCode;
        FireVerifyReadyEvent(purchaseData, signature, ItemIdentifier, Amount, Currency);
        Debug.LogWarning("AndroidPayment.cs: Product Purchase Confirmation Awaiting > Currency Code > " + Currency + " Amount > " + Amount + "Item ID > " + ItemIdentifier);
        //IS IS ONLY AWAITING VERIFICATION IT'S NOT COMPLETED YET
    }

    private void PaymentVerified(string value)
    {
        Debug.LogWarning("AndroidPayment.cs: PaymentVerified!");
    }

    public override void CompletePurchase(string purchaseToken)
    {
        Debug.LogError("Completing Transaction ID ---> " + purchaseToken);
        // The flag clears now, before the consume result arrives; that result later raises
        // PaymentSuccessful or PaymentFailed.
        GoogleIAB.consumeProduct(purchaseToken);
        IsTransactionInProgress = false;
    }

    public override void DestroyPaymentScene()
    {
        GoogleIAB.unbindService();
    }

    private void BillingNotSupportedEvent(string obj)
    {
        // Both support handlers detach themselves so each billing check is handled once; another
        // InitializePaymentScene call attaches them again.
        GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
        Debug.LogError("AndroidPayment.cs: User cannot do payments->" + obj);
        FirePaymentSystemFailed();
    }

    private void BillingSupportedEvent()
    {
        GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
        Debug.LogWarning("AndroidPayment.cs: Product List Requested!");
        GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
        GoogleIAB.queryInventory(ItemSkus);
    }

    private void QueryInventorySucceededEvent(List<GooglePurchase> arg1, List<GoogleSkuInfo> arg2)
    {
        GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
        Debug.LogWarning("AndroidPayment.cs: Product List Gathered!");

        foreach (var googleSkuInfo in arg2)
        {
            // Adds new SKUs and overwrites known ones, so a repeated query refreshes prices
            // without duplicate-key errors.
            if (!ProductList.ContainsKey(googleSkuInfo.productId))
                ProductList.Add(googleSkuInfo.productId, googleSkuInfo);
            else
                ProductList[googleSkuInfo.productId] = googleSkuInfo;
        }

        // Listeners are attached only on the first successful query; attaching them again on a
        // later query would deliver each purchase callback twice.
        if (!IsInitialized)
            ActivateAllListeners();

        IsInitialized = true;

        FirePaymentSystemInitialized();
    }

    /// <summary>
    /// Consumes each listed purchase through CompletePurchase, passing its productId; an empty list
    /// does nothing.
    /// </summary>
    private void ConsumeAllProducts(List<GooglePurchase> arg1)
    {
        foreach (var googlePurchase in arg1)
        {
            CompletePurchase(googlePurchase.productId);
        }
    }

    private void QueryInventoryFailedEvent(string obj)
    {
        GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
        Debug.LogWarning("AndroidPayment.cs: Product List Failed!");

        FirePaymentSystemFailed();
    }

    private void ConsumePurchaseSucceededEvent(GooglePurchase googlePurchase)
    {
        Debug.LogWarning("AndroidPayment.cs: Consume Successful!");
        // Reports the price held in Amount and Currency since verification began, with the Google
        // purchase token as the receipt.
        FirePaymentSuccessful(googlePurchase.productId, Amount.ToString(), Currency, googlePurchase.purchaseToken);
    }

    private void ConsumePurchaseFailedEvent(string obj)
    {
        Debug.LogError("AndroidPayment.cs: Consume Failed!");
        FirePaymentFailed(obj);
    }

    private void ActivateAllListeners()
    {
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
    }

    private void FireVerifyReadyEvent(string purchaseData, string signature, string itemID, float amount, string currencyCode)
    {
        if(VerifyReady!=null)
            VerifyReady(purchaseData, signature, itemID, amount, currencyCode);
    }

    private string GetProductIdFromReceipt(string response)
    {
        var receiptJObject = JSONObject.Parse(response);
        // Reads productId from the purchase JSON, e.g. {"productId":"coins_100"} yields
        // "coins_100".
        return receiptJObject["productId"].Str;
    }
}

using System;
using System.Collections.Generic;
using Assets.Dranolio.PanInAppBilling.Models;
using UnityEngine;

public abstract class PaymentBase
{
    public delegate void VerifyReadyEvent(string purchaseData, string signature, string itemID, float amount, string currencyCode);

    protected float Amount;
    protected string Currency;
    protected string ItemIdentifier;
    public Dictionary<string, GoogleSkuInfo> ProductList = new Dictionary<string, GoogleSkuInfo>();
    protected string[] ItemSkus;

    // Please fill out your key here !!!!
    protected string AndroidPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    //-------------------------Events-------------------------//
    public event Action PaymentSystemFailed;
    public event Action PaymentSystemInitialized;

    public event Action<string> PaymentStarted;
    public event Action<PaymentCompletedEventArgs> PaymentSuccessful;
    public event Action<string> PaymentCancelled;
    public event Action<string> PaymentFailed;
    //-------------------------------------------------------//

    #region Properties

    public bool IsInitialized { get; set; }
    public bool IsTransactionInProgress { get; set; }

    #endregion

    public static PaymentBase Initialize()
    {
        #if UNITY_EDITOR
        return new EditorPayment();
        #elif UNITY_ANDROID
        return new AndroidPayment();
        #else
        return null;
        #endif
    }

    public abstract void InitializePaymentScene(string[] itemSkus);

    public abstract void PurchaseItem(string itemName);

    public void PaymentFailedInServer()
    {
        FirePaymentFailed(string.Empty);
    }

    public void SetVariables(string itemID, float amount, string currency)
    {
        this.ItemIdentifier = itemID;
        this.Amount = amount;
        this.Currency = currency;
    }

    public abstract void CompletePurchase(string purchaseToken);

    public abstract void DestroyPaymentScene();

    protected void FirePaymentSystemFailed()
    {
        if(PaymentSystemFailed!=null)
            PaymentSystemFailed();
    }

    protected void FirePaymentSystemInitialized()
    {
        if (PaymentSystemInitialized != null)
            PaymentSystemInitialized();
    }

    protected void FirePaymentStarted(string itemID)
    {
        if(PaymentStarted!=null)
            PaymentStarted(itemID);
    }

    protected void FirePaymentSuccessful(string itemID, string price, string currencyCode, string receipt = "", string signature = "")
    {
        if(PaymentSuccessful!=null)
            PaymentSuccessful(new PaymentCompletedEventArgs()
                {
                    ItemID = itemID, 
                    Price = price,
                    Currency = currencyCode,
                    Receipt = receipt,
                    Signature = signature
                });
    }

    protected void FirePaymentCancelled(string itemID)
    {
        if(PaymentCancelled!=null)
            PaymentCancelled(itemID);
    }

    protected void FirePaymentFailed(string itemID)
    {
        if(PaymentFailed!=null)
            PaymentFailed(itemID);
    }

}

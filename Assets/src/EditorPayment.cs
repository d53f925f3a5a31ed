/// <summary>
/// In the Unity editor, initialization immediately reports a payment-system failure, purchases only
/// record the item and raise PaymentStarted, and completion just clears the in-progress flag.
/// </summary>
public class EditorPayment : PaymentBase
{
    public event VerifyReadyEvent VerifyReady;

    public override void InitializePaymentScene(string[] itemSkus)
    {
        FirePaymentSystemFailed();
    }

    public override void PurchaseItem(string itemName)
    {
        ItemIdentifier = itemName;
        FirePaymentStarted(itemName);
    }

    public override void CompletePurchase(string purchaseToken)
    {
        IsTransactionInProgress = false;
    }

    public override void DestroyPaymentScene() { }

}

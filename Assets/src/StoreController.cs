/*
 * Runs an in-game store screen. When it is enabled it waits for the platform payment system to be
 * ready and asks the game server which special offers, rookie deals and campaign items the user
 * may still buy. It then builds buy slots and starter pack buttons from what is left, and runs
 * each purchase through platform payment events, server receipt verification and reward handling.
 * AllStoreItemInfos is filled elsewhere and is copied into UserStoreItemInfos on a first-time
 * load; server validation and purchases then trim that copy. Verified receipts are kept in
 * PaymentHelperList through LT.PaymentHelper until the server confirms them, so
 * CheckUnfinishedPayments can resend them. Server replies arrive on the static
 * PhotonGameClient.OperationResponseReceived event, so each handler filters by operation code and
 * unsubscribes itself after its reply.
 */
using Assets.Scripts.GUI.Store.StoreHelpers;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Photon.Operations;
using Assets.Dranolio.PanInAppBilling.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using System.Linq;
using UnityEngine;

public class StoreController : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Passed to LT.WaitAndTimeOut when a payment starts; when that wait runs out, the transaction
    /// flag is cleared and the loading screen closes.
    /// </summary>
    public int TimeOutTime = 20;

    /// <summary>
    /// InitializeCurrentPaymentType shows only the one of these two backgrounds that matches the
    /// current payment type.
    /// </summary>
    public Transform BackgroundSpriteCrystal;
    public Transform BackgroundSpriteGold;
    public UILabel TitleLabel;
    public UILabel FreeFundLabel;
    /// <summary>
    /// Colored with the other payment type's color and labelled with that type's name, e.g.
    /// "CRYSTAL STORE" while the gold store is shown.
    /// </summary>
    public UILabel ChangeStoreLabel;
    /// <summary>
    /// Root of the store layout: shown when the store opens, hidden when it closes, and raised by
    /// 150 when there are no special packs.
    /// </summary>
    public Transform CrystalStore;
    /// <summary>
    /// Cloned once for each regular (non-special, non-campaign) item the first time the store
    /// opens.
    /// </summary>
    public GameObject SlotStoreObjectToCreate;
    /// <summary>
    /// Used alone when exactly one special offer is left; StarterPack1 and StarterPack2 are used
    /// together when there are two or more.
    /// </summary>
    public GameObject StarterPack0;
    public GameObject StarterPack1;
    public GameObject StarterPack2;
    /// <summary>
    /// Parent of the cloned slots. It carries the UIGrid that is repositioned after each layout,
    /// and its scale depends on how many special packs are shown.
    /// </summary>
    public GameObject ContainerObject;
    public UIScrollView ScrollViewPanel;

    /// <summary>
    /// Receipts that were sent for server verification but not yet confirmed. It is saved through
    /// LT.PaymentHelper after every change, so entries outlive the session and
    /// CheckUnfinishedPayments can resend them.
    /// </summary>
    public List<PaymentHelper> PaymentHelperList = new List<PaymentHelper>();


    /// <summary>
    /// Full catalogue keyed by product type. It is searched by SkusId to find the item being
    /// bought, and all of its SKUs go to payment initialization.
    /// </summary>
    public Dictionary<PremiumProductType, StoreItemInfo> AllStoreItemInfos = new Dictionary<PremiumProductType, StoreItemInfo>();
    /// <summary>
    /// Items this user can still buy. A first-time load copies it from AllStoreItemInfos; server
    /// validation and completed special, rookie or crystal purchases remove entries from it.
    /// </summary>
    public Dictionary<PremiumProductType, StoreItemInfo> UserStoreItemInfos = new Dictionary<PremiumProductType, StoreItemInfo>();
    private PanLog _log = new PanLog("StoreController", DebugLevels.Error);
    public Color CrystalColor;
    public Color GoldColor;

   private PaymentTypes _currentPaymentType;
    private LegendaryTeam _lt;
    private Color _currentColor;
    private Color _converseColor;
    private PaymentTypes _conversePaymentType;
    private CommonUIController _commonUIController;
    private bool _isInitialized;
    /// <summary>
    /// Set by PurchaseItem and cleared on success, failure, cancel or timeout; while set, further
    /// PurchaseItem calls do nothing.
    /// </summary>
    private bool _isInTransaction = false;
    /// <summary>
    /// The item of the purchase in flight. The verify methods and the server reply handler read its
    /// PremiumProductType, ContentGifts and offer flags.
    /// </summary>
    private StoreItemInfo _currentPuchasingItemInfo;
    /// <summary>
    /// The receipt most recently handed over by the platform; RemoveFromPaymentHelper drops it from
    /// the saved list once the server confirms the purchase.
    /// </summary>
    private PaymentHelper _currentVerifiedPaymentHelper = new PaymentHelper();
    #endregion Properties

    #region Methods

    public bool IsFirstPayment { get; set; }
    /// <summary>
    /// Assigning this refreshes backgrounds, label colors and text, and raises
    /// CurrentPaymentTypeChanged, even when the value does not change.
    /// </summary>
    public PaymentTypes CurrentPaymentType
    {
        get { return _currentPaymentType; }
        set
        {
            _currentPaymentType = value;
            InitializeCurrentPaymentType();
        }
    }

    public LegendaryTeam LT
    {
        // Caches the singleton on first read. Awake reads it, so _lt is already set when
        // InitializeSpecialPacks uses the field directly.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }
    private void Awake()
    {
        ScrollViewPanel.momentumAmount = 35f;
        _commonUIController = LT.CommonUIController;
        ContainerObject.SetActive(true);
        // Starter packs stay hidden until InitializeSpecialPacks decides how many to show.
        StarterPack0.SetActive(false);
        StarterPack1.SetActive(false);
        StarterPack2.SetActive(false);
    }

    private void OnEnable()
    {
        LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);
        // If the payment system is not ready, the store stays behind a loading screen until
        // PaymentSystemInitialized or PaymentSystemFailed fires. StoreOpenOperations runs only on
        // the initialized path.
        if (!LT.Payment.IsInitialized)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            LT.Payment.PaymentSystemInitialized += PaymentSystemInitialized;
            LT.Payment.PaymentSystemFailed += PaymentSystemFailed;

            // Called without isFirstTime, so UserStoreItemInfos is not reset from the catalogue
            // here.
            GetDataFromStore();
        }
        else
        {
            StoreOpenOperations();
        }

    }

    private void OnDisable()
    {
        StoreCloseOperations();
    }

    /// <summary>
    /// Without user data it subscribes and retries once data arrives. With user data it sends the
    /// eligibility check to the server, or initializes payment directly when there is nothing to
    /// check.
    /// </summary>
    public void GetDataFromStore(bool isFirstTime = false)
    {
        if (isFirstTime)
        {
           // A copy, so removing items the user may not buy leaves the full catalogue intact for
           // SKU lookups.
           UserStoreItemInfos = new Dictionary<PremiumProductType, StoreItemInfo>(AllStoreItemInfos);
            // Resends saved receipts after a delay of 1.0 through LT.DoAfterGivenTime.
            LT.DoAfterGivenTime(1.0f, CheckUnfinishedPayments);
        }
        

        if (LT.UserData == null)
        {
            LT.Game.UserDataReceived += StoreController_UserDataReceived;
        }
        else
        {
            // Selects every special offer and rookie deal, plus campaign items whose
            // PremiumProductType value is 200 or less.
            List<StoreItemInfo> srItemInfos = AllStoreItemInfos.Values.ToList().FindAll(storeItem => (storeItem.IsSpecialOffer || storeItem.IsRookiesDeal || (storeItem.IsCampaign) && (int)storeItem.PremiumProductType <= 200));
            ProductEligibleChecklist productEligibleChecklist = new ProductEligibleChecklist();
            productEligibleChecklist.CheckList = new Dictionary<PremiumProductType, Dictionary<string, bool>>();

            foreach (StoreItemInfo sr in srItemInfos)
            {
                // One entry per product type, whose inner key is the campaign ID for campaign
                // items and an empty string otherwise, each starting as false. Items sharing a
                // product type need distinct inner keys, because Dictionary.Add throws on a
                // repeated key.
                if (!productEligibleChecklist.CheckList.ContainsKey(sr.PremiumProductType))
                    productEligibleChecklist.CheckList.Add(sr.PremiumProductType, new Dictionary<string, bool>() { { (sr.IsCampaign ? sr.AdvancedCampaignUniqueID :string.Empty), false } });
                else
                    productEligibleChecklist.CheckList[sr.PremiumProductType].Add((sr.IsCampaign ?sr.AdvancedCampaignUniqueID :string.Empty), false);
            }

            byte[] packToValidate = productEligibleChecklist.Serialize();

            // An empty serialization skips the server round trip.
            if (packToValidate.Length > 0)
            {
                // Both handlers are attached before the request goes out, so the reply cannot
                // arrive unobserved. The reply handler raises ValidateItemsCompleted, which leads
                // on to InitializePaymentScene.
                ValidateItemsCompleted += StoreController_ValidateItemsCompleted;
                PhotonGameClient.OperationResponseReceived += ValidateSpecialPaymentResponse;
                LT.StoreController.ValidateSpecialPayment(packToValidate);
            }
            else
            {
                InitializePaymentScene();
            }
        }
    }

    /// <summary>
    /// Detaches itself so that a later validation raised by any store instance does not initialize
    /// payment again through this one.
    /// </summary>
    void StoreController_ValidateItemsCompleted(Dictionary<PremiumProductType, StoreItemInfo> validatedItems)
    {
        ValidateItemsCompleted -= StoreController_ValidateItemsCompleted;
        InitializePaymentScene();
    }

    /// <summary>
    /// Runs on a first-time load. For each saved receipt it restores the platform payment
    /// variables, finds the catalogue item by SKU and resends verification. Entries whose SKU is no
    /// longer in the catalogue are skipped and stay saved.
    /// </summary>
    private void CheckUnfinishedPayments()
    {
        PaymentHelperList = LT.PaymentHelper.LoadList();
        foreach (PaymentHelper paymentItem
            in PaymentHelperList)
        {
            _log.Error(string.Concat("Store.cs > Finishing any unfinished payment >", paymentItem.ItemID), string.Empty);
            LT.Payment.SetVariables(paymentItem.ItemID, paymentItem.Amount, paymentItem.Currency);
            _currentPuchasingItemInfo = AllStoreItemInfos.Values.ToList().Find(storeItemInfo => storeItemInfo.SkusId == paymentItem.ItemID);
            if (_currentPuchasingItemInfo == null)
            {
                continue;
            }
            // Every saved entry is cast to AndroidPaymentHelper to get its signature, and the cast
            // throws for any other helper type.
            Payment_VerifyReadyEvent(paymentItem.Receipt, ((AndroidPaymentHelper)paymentItem).Signature, paymentItem.ItemID, paymentItem.Amount, paymentItem.Currency);
        }
    }

    /// <summary>
    /// Handles only the ValidateSpecialPayment reply. It detaches, and on success removes from
    /// UserStoreItemInfos each product type for which the server marked any offer false. For
    /// example, a type holding two campaign IDs is removed if either is false.
    /// </summary>
    private void ValidateSpecialPaymentResponse(LegendaryLibrary.Photon.Operations.OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != LegendaryLibrary.Photon.Operations.OperationCode.ValidateSpecialPayment)
            return;
        _log.Warning("ValidateSpecialPaymentResponse with error code : " + (ErrorCode)operationResponse.ReturnCode,string.Empty);
        PhotonGameClient.OperationResponseReceived -= ValidateSpecialPaymentResponse;

        if (isSuccess)
        {
            ProductEligibleChecklist productEligibleChecklist = new ProductEligibleChecklist(new ByteStream((byte[])operationResponse.Parameters[(byte)ParameterCode.PaymentService], false));

            foreach (KeyValuePair<PremiumProductType, Dictionary<string, bool>> entry in productEligibleChecklist.CheckList)
                foreach (KeyValuePair<string, bool> offer in entry.Value)
                    if (offer.Value == false)
                        UserStoreItemInfos.Remove(entry.Key);

        }
        // Raised whether or not the request succeeded; on failure UserStoreItemInfos keeps every
        // item.
        if (ValidateItemsCompleted != null)
            ValidateItemsCompleted(UserStoreItemInfos);
    }

    private void InitializePaymentScene()
    {
        // Passes every catalogue SKU, not only the user's items, and does nothing if the payment
        // system is already initialized.
        if (!LT.Payment.IsInitialized)
            LT.Payment.InitializePaymentScene((from storeItemInfo in AllStoreItemInfos select storeItemInfo.Value.SkusId).ToArray());
    }

    private void ValidateSpecialPayment(byte[] offersToValidateByteArrayBytes)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>();
        parameters.Add((byte)ParameterCode.PaymentService, offersToValidateByteArrayBytes);
        // Sends the serialized checklist under the PaymentService parameter; the reply is handled
        // by ValidateSpecialPaymentResponse.
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ValidateSpecialPayment, parameters, RequestTypes.SecuredAlwaysConnected);
    }

    private void StoreController_UserDataReceived(bool isSuccessful, string userID)
    {
        // On failure the handler stays attached and waits for a later successful UserDataReceived.
        if (!isSuccessful) return;
        LT.Game.UserDataReceived -= StoreController_UserDataReceived;
        GetDataFromStore();
    }

    /// <summary>
    /// Runs on every open. Event subscription and panel setup repeat each time, while slot creation
    /// is guarded by _isInitialized so that it happens once per component.
    /// </summary>
    private void StoreOpenOperations()
    {
        ActivateStoreEvents();
        _commonUIController.CurrencyPanel.SetActive(true);
        _commonUIController.ButtonAddCrystal.gameObject.SetActive(false);
        _commonUIController.BackButton.SetActive(true);
        if (!_isInitialized)
        {
            foreach (KeyValuePair<PremiumProductType, StoreItemInfo> itms in UserStoreItemInfos)
            {
                // Special offers get the starter pack buttons instead of slots, and campaign items
                // are not given slots here.
                if (!itms.Value.IsSpecialOffer && !itms.Value.IsCampaign)
                {
                    GameObject slotStoreObject = Instantiate(SlotStoreObjectToCreate) as GameObject;
                    Button_Store_BuyItem buyItem = slotStoreObject.GetComponent<Button_Store_BuyItem>();
                    buyItem.PremiumProductType = itms.Key;

                    if (slotStoreObject != null)
                    {
                        slotStoreObject.transform.parent = ContainerObject.transform;
                        // Scale is reset after reparenting so the slot keeps its prefab size under
                        // the container.
                        slotStoreObject.transform.localScale = Vector3.one;
                        slotStoreObject.gameObject.SetActive(true);
                    }
                }
            }
            _isInitialized = true;
        }
        InitializeSpecialPacks();
    }

    /// <summary>
    /// Chooses one of three layouts from the special offers left. With 0 the container is scaled to
    /// 1.2 and CrystalStore is raised by 150; with 1 StarterPack0 is used and the scale is 0.9;
    /// with 2 or more, StarterPack1 and StarterPack2 show the first two and any further offers are
    /// not shown.
    /// </summary>
    private void InitializeSpecialPacks()
    {
        List<StoreItemInfo> specialStarterPacks =
            UserStoreItemInfos.Values.ToList().FindAll(specialOffer => specialOffer.IsSpecialOffer);

        ContainerObject.transform.localScale = Vector2.one;
        StarterPack0.SetActive(false);
        StarterPack1.SetActive(false);
        StarterPack2.SetActive(false);

        if (specialStarterPacks.Count == 0)
        {
            ContainerObject.transform.localScale = Vector2.one * 1.2f;
            CrystalStore.transform.localPosition = Vector2.up * 150f;
        }
        else if (specialStarterPacks.Count == 1)
        {
            Button_Store_SpecialOffer buySpecialOfferItemKey = StarterPack0.GetComponent<Button_Store_SpecialOffer>();
            buySpecialOfferItemKey.PremiumProductType = specialStarterPacks[0].PremiumProductType;
            StarterPack0.SetActive(true);

            ContainerObject.transform.localScale = Vector2.one * .9f;
            CrystalStore.transform.localPosition = Vector2.zero;
        }
        else
        {
            Button_Store_SpecialOffer buySpecialOfferItemKey = StarterPack1.GetComponent<Button_Store_SpecialOffer>();
            buySpecialOfferItemKey.PremiumProductType = specialStarterPacks[0].PremiumProductType;

            buySpecialOfferItemKey = StarterPack2.GetComponent<Button_Store_SpecialOffer>();
            buySpecialOfferItemKey.PremiumProductType = specialStarterPacks[1].PremiumProductType;
            StarterPack1.SetActive(true);
            StarterPack2.SetActive(true);

            ContainerObject.transform.localScale = Vector2.one * .9f;
            CrystalStore.transform.localPosition = Vector2.zero;
        }

        CrystalStore.gameObject.SetActive(true);
        // Deferred to LT's next fixed update. Then the grid is re-laid, the scroll view is reset,
        // and the container is placed at the negative of the scroll panel's x and at y -45.
        _lt.DoAfterFixedUpdate(() =>
        {
            ContainerObject.GetComponent<UIGrid>().repositionNow = true;
            ScrollViewPanel.ResetPosition();
            ContainerObject.transform.localPosition = new Vector3(-ScrollViewPanel.transform.localPosition.x, -45f, 0); ;
        });
    }

    /// <summary>
    /// Mirrors StoreOpenOperations: it detaches the payment handlers so that they are not added
    /// twice on the next open, and hides the starter packs and the store root.
    /// </summary>
    private void StoreCloseOperations()
    {
        DeactivateStoreEvents();
        _commonUIController.ButtonAddCrystal.gameObject.SetActive(true);
        _commonUIController.BackButton.SetActive(false);

        StarterPack0.SetActive(false);
        StarterPack1.SetActive(false);
        StarterPack2.SetActive(false);

        CrystalStore.gameObject.SetActive(false);
    }

    private void GetCurrentColor()
    {
        // Gold shows GoldColor with CrystalColor as the other color, and Crystal does the reverse;
        // any other type throws ArgumentOutOfRangeException.
        switch (CurrentPaymentType)
        {
            case PaymentTypes.Gold:
                _currentColor = GoldColor;
                _converseColor = CrystalColor;
                break;
            case PaymentTypes.Crystal:
                _currentColor = CrystalColor;
                _converseColor = GoldColor;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Flips between Gold and Crystal through the property, so the UI refresh and event follow; any
    /// other value is left unchanged.
    /// </summary>
    public void ChangeStore()
    {
        switch (CurrentPaymentType)
        {
            case PaymentTypes.Gold:
                CurrentPaymentType = PaymentTypes.Crystal;
                break;
            case PaymentTypes.Crystal:
                CurrentPaymentType = PaymentTypes.Gold;
                break;
        }
    }

    private void InitializeCurrentPaymentType()
    {
        // Gold shows the gold background and makes Crystal the other type, and Crystal does the
        // reverse. For any other value the backgrounds and _conversePaymentType keep their
        // previous state, and GetCurrentColor then throws.
        switch (_currentPaymentType)
        {
            case PaymentTypes.Gold:
                BackgroundSpriteGold.gameObject.SetActive(true);
                BackgroundSpriteCrystal.gameObject.SetActive(false);
                _conversePaymentType = PaymentTypes.Crystal;
                break;
            case PaymentTypes.Crystal:
                BackgroundSpriteCrystal.gameObject.SetActive(true);
                BackgroundSpriteGold.gameObject.SetActive(false);
                _conversePaymentType = PaymentTypes.Gold;
                break;
        }

        GetCurrentColor();

        ChangeStoreLabel.color = _converseColor;
        FreeFundLabel.color = _currentColor;
        TitleLabel.color = _currentColor;
        // The free-funds text is the same localized string for both payment types; only its color
        // changes.
        FreeFundLabel.text = Loc.Store_FreeCrystals;
        ChangeStoreLabel.text = String.Format("{0} STORE", _conversePaymentType.ToString().ToUpper());

        if (CurrentPaymentTypeChanged != null)
        {
            CurrentPaymentTypeChanged(CurrentPaymentType);
        }
    }

    /// <summary>
    /// Returns silently while another purchase is in flight. If the SKU is not in the catalogue,
    /// _currentPuchasingItemInfo becomes null.
    /// </summary>
    public void PurchaseItem(string item)
    {
        if (_isInTransaction)
        {
            return;
        }

        _isInTransaction = true;
        _currentPuchasingItemInfo = AllStoreItemInfos.Values.ToList().Find(storeItemInfo => storeItemInfo.SkusId == item);
        LT.Payment.PurchaseItem(item);
        // The loading screen stays up until the platform reports failure, cancel or timeout, or
        // the success path replaces it.
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
    }

    public void ActivateStoreEvents()
    {
        LT.Payment.PaymentStarted += PaymentStarted;
        LT.Payment.PaymentSuccessful += PaymentSuccessful;
        LT.Payment.PaymentCancelled += PaymentCancelled;
        LT.Payment.PaymentFailed += PaymentFailed;
        ((AndroidPayment)LT.Payment).VerifyReady += Payment_VerifyReadyEvent;
    }

    public void DeactivateStoreEvents()
    {
        LT.Payment.PaymentStarted -= PaymentStarted;
        LT.Payment.PaymentSuccessful -= PaymentSuccessful;
        LT.Payment.PaymentCancelled -= PaymentCancelled;
        LT.Payment.PaymentFailed -= PaymentFailed;
        ((AndroidPayment)LT.Payment).VerifyReady -= Payment_VerifyReadyEvent;
    }

    public void OpenPromoCodeWindow()
    {
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.PromoCodeWindow, true, true, VisibleResourceBars.None, null);
    }

    public void ClosePromoCodeWindow()
    {
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.PromoCodeWindow, VisibleResourceBars.Automatic, null);
    }

    #region Payment Called

    /// <summary>
    /// Shows a connection error. Because StoreOpenOperations never runs on this path, no purchase
    /// handlers are attached.
    /// </summary>
    private void PaymentSystemFailed()
    {
        LT.Payment.PaymentSystemInitialized -= PaymentSystemInitialized;
        LT.Payment.PaymentSystemFailed -= PaymentSystemFailed;

        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error, Loc.Store_ConnectionFailure, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        _log.Write("Payment System Failed",string.Empty);
    }

    /// <summary>
    /// Both system handlers are detached before the store is built, so a later initialization event
    /// does not build it again.
    /// </summary>
    private void PaymentSystemInitialized()
    {
        LT.Payment.PaymentSystemInitialized -= PaymentSystemInitialized;
        LT.Payment.PaymentSystemFailed -= PaymentSystemFailed;

        LT.InformationScreenController.CloseInformationScreen(true);
        _log.Write("Payment System Initialized", string.Empty);
        StoreOpenOperations();
    }

    private void PaymentStarted(string itemID)
    {
        _log.Warning("Store.cs: Payment Started!", string.Empty);

        // If no success, failure or cancel arrives in time, the in-flight flag is cleared and the
        // loading screen closed; those three handlers stop this wait with LT.StopWaitAndTimeOut.
        LT.WaitAndTimeOut(TimeOutTime,
            delegate()
            {
                _isInTransaction = false;
                LT.Payment.IsTransactionInProgress = false;
                LT.InformationScreenController.CloseInformationScreen(true);
            });
    }

    /// <summary>
    /// Builds a receipt from the platform data and saves it before asking the server, so it can
    /// still be resent if the server reply never comes. Only one receipt per ItemID is saved, and a
    /// second one with the same ItemID is not added.
    /// </summary>
    private void Payment_VerifyReadyEvent(string purchase, string signiture, string itemID, float amount, string currencyCode)
    {
        _currentVerifiedPaymentHelper = new AndroidPaymentHelper
        {
            Amount = amount,
            Currency = currencyCode,
            ItemID = itemID,
            Receipt = purchase,
            Signature = signiture
        };

        if (CheckAndReturnItemInPrefs(_currentVerifiedPaymentHelper.ItemID) == null)
        {
            PaymentHelperList.Add(_currentVerifiedPaymentHelper);
            LT.PaymentHelper.SaveList(PaymentHelperList);
        }

        // After a 0.5 delay it attaches the reply handler and sends the receipt with the product
        // type name, not the SKU. The item is read from _currentPuchasingItemInfo when the delayed
        // code runs.
        LT.DoAfterGivenTime(0.5f,
            delegate()
            {
                PhotonGameClient.OperationResponseReceived += PurchaseItem_OperationResponseReceived;
                LT.Game.VerifyAndroidPayment(purchase, signiture, _currentPuchasingItemInfo.PremiumProductType.ToString(), amount, currencyCode);
            });
    }

    private void Payment_VerifyReadyEvent(string itemID, string base64EncodedTransactionReceipt, float amount, string currencyCode)
    {
        _currentVerifiedPaymentHelper = new IosPaymentHelper
        {
            Amount = amount,
            Currency = currencyCode,
            ItemID = itemID,
            Receipt = base64EncodedTransactionReceipt,
            
        };

        if (CheckAndReturnItemInPrefs(_currentVerifiedPaymentHelper.ItemID) == null)
        {
            PaymentHelperList.Add(_currentVerifiedPaymentHelper);
            LT.PaymentHelper.SaveList(PaymentHelperList);
        }

        LT.DoAfterGivenTime(0.5f,
            delegate()
            {
                PhotonGameClient.OperationResponseReceived += PurchaseItem_OperationResponseReceived;
                // When no purchase is in flight it logs an error and sends no verification.
                if (_currentPuchasingItemInfo == null )
                {
                    Debug.LogError("Current purchase item is null!!");
                    return;
                }
                LT.Game.VerifyIosPayment(_currentPuchasingItemInfo.PremiumProductType.ToString(), base64EncodedTransactionReceipt, amount, currencyCode);
            });
    }

    /// <summary>
    /// Same flow as the other two verify handlers, with payment ID, quantity and signed request
    /// kept in the saved receipt.
    /// </summary>
    private void Payment_VerifyReadyEvent(string itemID, string paymentId, string signedRequest, int quantity, float amount, string userCurrency)
    {
        _currentVerifiedPaymentHelper = new CanvasPaymentHelper
        {
            Amount = amount,
            Currency = userCurrency,
            ItemID = itemID,
            Receipt = signedRequest,
            PaymentID = paymentId,
            Quantity = quantity,
        };

        if (CheckAndReturnItemInPrefs(_currentVerifiedPaymentHelper.ItemID) == null)
        {
            PaymentHelperList.Add(_currentVerifiedPaymentHelper);
            LT.PaymentHelper.SaveList(PaymentHelperList);
        }

        LT.DoAfterGivenTime(0.5f,
            delegate()
            {
                PhotonGameClient.OperationResponseReceived += PurchaseItem_OperationResponseReceived;
                LT.Game.VerifyCanvasPayment(_currentPuchasingItemInfo.PremiumProductType.ToString(), paymentId, signedRequest, quantity, amount, userCurrency);
            });
    }

    /// <summary>
    /// Handles only Android, iOS and canvas verification replies. On success it applies infinite
    /// energy and then acts by product type. On failure nothing is done, so the saved receipt stays
    /// and a later first-time load resends it.
    /// </summary>
    private void PurchaseItem_OperationResponseReceived(LegendaryLibrary.Photon.Operations.OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != LegendaryLibrary.Photon.Operations.OperationCode.VerifyAndroidPayment &&
            operationCode != LegendaryLibrary.Photon.Operations.OperationCode.VerifyIosPayment && 
            operationCode !=LegendaryLibrary.Photon.Operations.OperationCode.VerifyCanvasPayment)
        {
            return;
        }

        _log.Warning("StoreController.cs > PurchaseItem_OperationResponseReceived with Operation Code > " + operationCode, string.Empty);
        PhotonGameClient.OperationResponseReceived -= PurchaseItem_OperationResponseReceived;

        if (isSuccess)
        {
            string transactionId = Convert.ToString(operationResponse.Parameters[(int)VariableParameterCode.TransactionId]);
            string armorSetId = string.Empty;

            // The armor set ID is optional; when it is absent the transaction ID is used for the
            // armor claim.
            if (operationResponse.Parameters.ContainsKey((byte)ParameterCode.Transaction))
                armorSetId = (string)operationResponse.Parameters[(byte)ParameterCode.Transaction];

            _log.Error("TRANSACTIONID: " + transactionId, string.Empty);

            // The gift Amount is a 1-based tier. For example, Amount 2 reads
            // InfiniteEnergyHours[1]; those hours are added to the current end time if infinite
            // energy is active, otherwise to now.
            Gift infiniteEnergy = _currentPuchasingItemInfo.ContentGifts.Find(reward => reward.GiftType == GiftTypes.InfiniteEnergy);
            if (infiniteEnergy != null)
            {
                if (LT.UserData.InfiniteEnergySlot.IsInfiniteEnergyActive)
                    LT.UserData.InfiniteEnergySlot.CompleteAt = LT.UserData.InfiniteEnergySlot.CompleteAt.Add(TimeSpan.FromHours(LT.GameServerConstants.InfiniteEnergyHours[infiniteEnergy.Amount - 1]));
                else
                    LT.UserData.InfiniteEnergySlot.CompleteAt = LegendaryTeamUtils.LTDateTimeNow.Add(TimeSpan.FromHours(LT.GameServerConstants.InfiniteEnergyHours[infiniteEnergy.Amount - 1]));

                LT.UserData.InfiniteEnergySlot.IsInfiniteEnergyActive = true;
                LT.UserData.InfiniteEnergySlot.InfiniteEnergyTier = (InfiniteEnergyTiers)infiniteEnergy.Amount;
                LT.UserData.Energy = LT.GameServerConstants.MaxEnergy;
                LT.CommonUIController.EnergyPanelController.EnergyBar.value = 1f;
            }


            // Armor products keep the receipt until the armor claim succeeds. Starter packs and
            // crystals drop the receipt, leave the user's list, refresh the special packs if
            // needed and close all child windows before the success screen. Any other product only
            // drops the receipt.
            switch (_currentPuchasingItemInfo.PremiumProductType)
            {
                case PremiumProductType.PackArmorChampion:
                case PremiumProductType.PocketArmorChampion:
                case PremiumProductType.CampaignChampion:
                    ClaimArmorSet(string.IsNullOrEmpty(armorSetId) ? transactionId : armorSetId);

                    break;
                case PremiumProductType.StarterPack1:
                case PremiumProductType.StarterPack2:
                case PremiumProductType.SmallCrystals:
                case PremiumProductType.BigCrystals:
                    RemoveFromPaymentHelper();

                    UserStoreItemInfos.Remove(_currentPuchasingItemInfo.PremiumProductType);

                    if (_currentPuchasingItemInfo.IsSpecialOffer)
                        InitializeSpecialPacks();

                    LT.MainMenuController.SpecialOfferController.Repopulate();
                    // WindowController_AllWindowsClosed is attached before closing, so the success
                    // screen follows once every child window is gone.
                    WindowController.AllWindowsClosed += WindowController_AllWindowsClosed;
                    WindowController.Instance.CloseAllChildWindows(VisibleResourceBars.Current);
                    break;
                case PremiumProductType.CampaignSpecialOffer:
                    LT.InformationScreenController.CloseInformationScreen(true);
                    RemoveFromPaymentHelper();
                    WindowController.AllWindowsClosed += WindowController_AllWindowsClosed;
                    WindowController.Instance.CloseAllChildWindows(VisibleResourceBars.Current);
                    break;
                default:
                    RemoveFromPaymentHelper();
                   break;
            }
        }
    }

    /// <summary>
    /// Detaches after one use, shows the success message, and then waits for that message's window
    /// to close.
    /// </summary>
    private void WindowController_AllWindowsClosed()
    {
        WindowController.AllWindowsClosed -= WindowController_AllWindowsClosed;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "Store_Payment_Success", 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        WindowController.WindowClosed += StoreController_InformationWindowClosed;
    }

    /// <summary>
    /// Reacts only when the common information screen closes. On the map it then hides the currency
    /// panel; in a game it hides both panels and resumes the game; elsewhere both panels stay
    /// visible.
    /// </summary>
    private void StoreController_InformationWindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon)
            return;
        WindowController.WindowClosed -= StoreController_InformationWindowClosed;
        LT.DoAfterFixedUpdate(() =>
        {
            LT.CommonUIController.CurrencyPanel.SetActive(true);
            LT.CommonUIController.EnergyPanelController.gameObject.SetActive(true);

            if (LT.CurrentWindow == LegendaryTeamWindows.Map)
            {
                LT.CommonUIController.CurrencyPanel.SetActive(false);
            }
            else if (LT.CurrentWindow == LegendaryTeamWindows.Game)
            {
                LT.CommonUIController.CurrencyPanel.SetActive(false);
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);
                LT.GameController.ResumeGame(true, false);
            }
        });
    }

    /// <summary>
    /// Drops the current receipt from the saved list and saves the list, but only if an entry with
    /// the same ItemID exists; otherwise nothing is written.
    /// </summary>
    private void RemoveFromPaymentHelper()
    {
        if( _currentVerifiedPaymentHelper == null)
        {
            Debug.LogError("CurrentVerifiedPaymentHelper is null!");
            return;
        }
        if (CheckAndReturnItemInPrefs(_currentVerifiedPaymentHelper.ItemID) != null)
        {
            _log.Warning("StoreController.cs > Removing From List", string.Empty);
            PaymentHelperList.Remove(_currentVerifiedPaymentHelper);
            LT.PaymentHelper.SaveList(PaymentHelperList);
        }
    }

    /// <summary>
    /// The reply is handled by PurchaseItem_ClaimArmorSetReceived; the armor set and champion are
    /// read from the map's current offer data.
    /// </summary>
    public void ClaimArmorSet(string transactionId)
    {
        PhotonGameClient.OperationResponseReceived += PurchaseItem_ClaimArmorSetReceived;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ClaimArmorPackage,
            new Dictionary<byte, object>()
            {
                {(byte) ParameterCode.TransactionId, transactionId}, // with platform purchases
                {(byte) VariableParameterCode.ArmorSetDataId, LT.MapController.GoblinsSpoilController.GetArmorSetIdFromOfferData(null)}, // for coin purchases
                {(byte) VariableParameterCode.ChampionId, LT.MapController.GoblinsSpoilController.CurrentOfferData.Character}
            },
            RequestTypes.Secured);
    }

    /// <summary>
    /// On success it shows the purchase message and drops the saved receipt. On failure it shows
    /// the error code's name as the screen text and keeps the receipt.
    /// </summary>
    private void PurchaseItem_ClaimArmorSetReceived(LegendaryLibrary.Photon.Operations.OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != LegendaryLibrary.Photon.Operations.OperationCode.ClaimArmorPackage)
            return;

        PhotonGameClient.OperationResponseReceived -= PurchaseItem_ClaimArmorSetReceived;

        if (isSuccess)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "PurchaseSuccessful", 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            RemoveFromPaymentHelper();
        }
        else
        {
            string errorCode = ((ErrorCode)operationResponse.ReturnCode).ToString();
            _log.Warning(string.Format("Registration Error! ErrorCode = {0}", errorCode), string.Empty);
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, errorCode, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        }
    }

    private PaymentHelper CheckAndReturnItemInPrefs(string itemID)
    {
        // Returns the first saved receipt with this ItemID, or null when none exists.
        PaymentHelper filteredItem = PaymentHelperList.Find(payment => payment.ItemID == itemID);
        return filteredItem;
    }

    private void PaymentFailed(string itemID)
    {
        // Clears the in-flight flag and stops the timeout; the loading screen is closed by
        // WaitAndOpenInformationScreen, and only in the windows listed below.
        _isInTransaction = false;
        LT.StopWaitAndTimeOut();
        // The failure screen is shown only in the store, map, main menu (its special offer) or before any window is set.
        if (LT.CurrentWindow == LegendaryTeamWindows.Store || LT.CurrentWindow == LegendaryTeamWindows.Unset || LT.CurrentWindow == LegendaryTeamWindows.Map || LT.CurrentWindow == LegendaryTeamWindows.MainMenu)
        {
            _log.Warning("Store.cs: Payment Failed! Opening failure screen!", string.Empty);
            // Run by LegendaryTeam: outside the store this object is shut, and a coroutine of its own would not start.
            LT.StartCoroutine(WaitAndOpenInformationScreen(InformationScreenTypes.Information, "Store_Payment_Fail"));
        }
    }

    /// <summary>
    /// Waits for the given seconds (0.8 by default) and then replaces the current information
    /// screen with the message.
    /// </summary>
    IEnumerator WaitAndOpenInformationScreen(InformationScreenTypes informationScreenType, string text, float time = 0.8f)
    {
        yield return new WaitForSeconds(time);
        LT.InformationScreenController.CloseInformationScreen(true);
        LT.InformationScreenController.InitializeInformationScreen(informationScreenType, text, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
    }

    /// <summary>
    /// Closes the loading screen directly, with no message.
    /// </summary>
    private void PaymentCancelled(string itemID)
    {
        _isInTransaction = false;
        LT.InformationScreenController.CloseInformationScreen(true);
        LT.StopWaitAndTimeOut();
        _log.Warning("Store.cs: Payment Cancelled!",string.Empty);
    }

    /// <summary>
    /// The success message and the removal of special offers and rookie deals from the user's list
    /// happen only while the store window is current. This object's own coroutine is used, which
    /// runs because the store is active there.
    /// </summary>
    private void PaymentSuccessful(PaymentCompletedEventArgs paymentCompletedEventArgs)
    {
        _isInTransaction = false;
        _log.Warning("StoreController.cs: Payment Successful. Current Window ->" + LT.CurrentWindow, string.Empty);

        LT.StopWaitAndTimeOut();
        if (LT.CurrentWindow == LegendaryTeamWindows.Store)
        {
            _log.Warning("Store.cs: Payment Successful! Opening success screen!",string.Empty);
            StartCoroutine(WaitAndOpenInformationScreen(InformationScreenTypes.Information, "PurchaseSuccessful"));
            // A special offer also re-lays the starter packs; a rookie deal is only removed, since
            // it has no pack button.
            if (_currentPuchasingItemInfo.IsSpecialOffer)
            {
                UserStoreItemInfos.Remove(_currentPuchasingItemInfo.PremiumProductType);
                InitializeSpecialPacks();
            }else if (_currentPuchasingItemInfo.IsRookiesDeal)
            {
                UserStoreItemInfos.Remove(_currentPuchasingItemInfo.PremiumProductType);
            }
        }

        // Records in player prefs that at least one store payment has succeeded; once set, the
        // flag is never cleared here.
        if (!PanPlayerPrefs.GetBool("StoreFirstPayment", false))
        {
            PanPlayerPrefs.SetBool("StoreFirstPayment", true);
        }
    }

    #endregion Payment Called

    #region Test
    public void LogOut()
    {
    }
    

    #endregion Test

    /// <summary>
    /// Static, so subscribers outlive any one store instance. It is raised after every payment type
    /// assignment, and ValidateItemsCompleted is raised with the trimmed user item list after each
    /// validation reply.
    /// </summary>
    public static event Action<PaymentTypes> CurrentPaymentTypeChanged;
    public static event Action<Dictionary<PremiumProductType, StoreItemInfo>> ValidateItemsCompleted;

    #endregion Methods
}

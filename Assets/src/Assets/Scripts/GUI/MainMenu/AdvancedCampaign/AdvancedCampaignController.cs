/*
 * Builds the list of promotional campaigns a logged-in user may see and opens them one at a time
 * in the main menu's HTML screen. Setup is a chain of one-shot event waits for user data, main
 * menu start, the loading panel and the payment system. That chain ends by arranging, splitting,
 * sorting and filtering the store's campaign items. Types below 200 are treated as
 * registration-based campaigns, of which at most one is offered, and 200 and above as dated event
 * specials, all of which may be offered. A counter walks the available list backward as campaigns
 * are shown and closed. Payment events, once activated for a purchase, remove a bought campaign
 * and clear the purchase flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanInAppBilling.Models;
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.GameData;
using UnityEngine;

namespace Assets.Scripts.GUI.MainMenu.AdvancedCampaign
{
    public class AdvancedCampaignController : MonoBehaviour
    {
        /// <summary>
        /// Campaign whose page the HTML screen shows; ShowCampaign sets it before creating the web
        /// view, and Awake replaces it with a blank instance.
        /// </summary>
        [HideInInspector]
        public StoreItemInfo CurrentStoreItemInfo;

        /// <summary>
        /// True while a campaign purchase is in progress; CloseCampaign will not chain to another
        /// campaign while it is set, and payment results clear it after a fixed update.
        /// </summary>
        private bool _isPurchaseOnGoing;

        private bool _closeCampaignWithoutShowingAnother;

        /// <summary>
        /// When set, the campaign web view is shown the next time the main window switches to the
        /// main menu, and the flag is then cleared.
        /// </summary>
        private bool _showWhenMainMenuLoads;
        private LegendaryTeam _lt;
        /// <summary>
        /// Campaign store items keyed by product type, filled once per type by
        /// ArrangeAdvancedCampaigns; PaymentSuccessful removes bought campaigns from it.
        /// </summary>
        public Dictionary<PremiumProductType, StoreItemInfo> AllAdvancedCampaignsDictionary =
            new Dictionary<PremiumProductType, StoreItemInfo>();

        /// <summary>
        /// Split from the dictionary: registration-based campaigns sorted longest validity first,
        /// and event specials sorted latest start date first.
        /// </summary>
        private List<StoreItemInfo> _allAdvancedCampaigns;
        private List<StoreItemInfo> _allEventSpecialCampaigns;

        /// <summary>
        /// Campaigns that passed CheckCampaignRequirements, in the order added: at most one
        /// registration-based campaign first, then the eligible event specials.
        /// </summary>
        public List<StoreItemInfo> AvaibleCampaignsForCurrentUser;
        private List<StoreItemInfo> _allAvaibleCampaignsList;
        /// <summary>
        /// Number of campaigns not yet shown and closed; ShowCampaign displays entry _counter - 1,
        /// so with three entries it shows index 2, then 1, then 0 as each is closed.
        /// </summary>
        private int _counter;
        /// <summary>
        /// PlayerPrefs key holding the date and time until which automatic showing is suppressed.
        /// </summary>
        private const string _preferenceKey = "DoNotShowCampaignUntil";

        public LegendaryTeam LT
        {
            get
            {
                // Resolves the singleton on first use and caches it.
                return this._lt ?? (this._lt = LegendaryTeam.Instance);
            }
        }

        public bool IsPurchaseOnGoing
        {
            get
            {
                return this._isPurchaseOnGoing;
            }
            set
            {
                this._isPurchaseOnGoing = value;
            }
        }

        public bool CloseCampaignWithoutShowingAnother
        {
            get
            {
                return _closeCampaignWithoutShowingAnother;
            }
            set
            {
                _closeCampaignWithoutShowingAnother = value;
            }
        }
        /// <summary>
        /// The lists are created here so Start, the event handlers and the public count methods
        /// never meet null collections.
        /// </summary>
        private void Awake()
        {
            CloseCampaignWithoutShowingAnother = false;
            _counter = 0;
            AvaibleCampaignsForCurrentUser = new List<StoreItemInfo>();
            CurrentStoreItemInfo = new StoreItemInfo();

            _allAdvancedCampaigns = new List<StoreItemInfo>();
            _allEventSpecialCampaigns = new List<StoreItemInfo>();
            _allAvaibleCampaignsList = new List<StoreItemInfo>();
        }

        void Start()
        {
            InitializeCampaigns();
        }

        /// <summary>
        /// Subscribes to HTML screen lifecycle events only while enabled; OnDisable removes the
        /// same handlers.
        /// </summary>
        void OnEnable()
        {
            LegendaryTeam.Instance.MainMenuController.HTMLScreen.HTMLScreenCreated += HTMLScreen_HTMLScreenCreated;
            LegendaryTeam.Instance.MainMenuController.HTMLScreen.HTMLScreenClosed += HTMLScreen_HTMLScreenClosed;
        }

        void OnDisable()
        {
            LegendaryTeam.Instance.MainMenuController.HTMLScreen.HTMLScreenCreated -= HTMLScreen_HTMLScreenCreated;
            LegendaryTeam.Instance.MainMenuController.HTMLScreen.HTMLScreenClosed -= HTMLScreen_HTMLScreenClosed;
        }

        /// <summary>
        /// Entry of the setup chain: without user data it waits for UserDataReceived and re-enters,
        /// otherwise it waits for the main menu to finish starting.
        /// </summary>
        void InitializeCampaigns()
        {
            if (LT.UserData == null)
            {
                LT.Game.UserDataReceived += Game_UserDataReceived;
            }
            else
            {
                LT.Game.StartMainMenuCompleted += AdvancedCampaignController_StartMainMenuCompleted;
            }
        }

        void Game_UserDataReceived(bool isSuccessful, string userID)
        {
            // Failed loads, and loads arriving after the game has already started, leave campaigns
            // uninitialised.
            if (!isSuccessful || this.LT.IsGameAlreadyStarted)
                return;
            InitializeCampaigns();
        }

        void AdvancedCampaignController_StartMainMenuCompleted()
        {
            // Unsubscribes first so this step runs once per subscription; if the loading panel is
            // still open, campaigns wait until loading completes.
            LT.Game.StartMainMenuCompleted -= AdvancedCampaignController_StartMainMenuCompleted;
            if (LT.LoadingController.IsLoadingPanelOpened)
            {
                LT.LoadingController.LoadingCompleted += AdvancedCampaignController_LoadingCompleted;
            }
            else
            {
                CheckPaymentIsInitialized();
            }
        }

        void AdvancedCampaignController_LoadingCompleted()
        {
            LT.LoadingController.LoadingCompleted -= AdvancedCampaignController_LoadingCompleted;
            CheckPaymentIsInitialized();
        }

        /// <summary>
        /// The lists are built only once the payment system is initialised; otherwise this method
        /// is re-entered from AdvancedCampaignController_PaymentInitialized.
        /// </summary>
        void CheckPaymentIsInitialized()
        {
            if (LT.Payment.IsInitialized)
            {
                this.ArrangeAdvancedCampaigns();
                this.SplitCampaigns();
                this.SortCampaigns();

                // Available campaigns are chosen only when both the game state and the window
                // controller report the main menu as current.
                if (this.LT.CurrentWindow == LegendaryTeamWindows.MainMenu && WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.WINDOW_MAIN_MENU)
                    this.SetAvaibleCampaigns();
            }
            else
            {
                LT.Payment.PaymentSystemInitialized += AdvancedCampaignController_PaymentInitialized;
            }
        }

        void AdvancedCampaignController_PaymentInitialized()
        {
            LT.Payment.PaymentSystemInitialized -= AdvancedCampaignController_PaymentInitialized;

            CheckPaymentIsInitialized();
        }

        void ArrangeAdvancedCampaigns()
        {
            foreach (StoreItemInfo storeItemInfo in LT.StoreController.UserStoreItemInfos.Values)
            {
                // Skips non-campaign items, types already registered and types above 200, so 200
                // is the highest type that reaches SplitCampaigns.
                if (!storeItemInfo.IsCampaign || this.AllAdvancedCampaignsDictionary.ContainsKey(storeItemInfo.PremiumProductType) ||
                    (int)storeItemInfo.PremiumProductType > 200)
                    continue;
                this.AllAdvancedCampaignsDictionary.Add(storeItemInfo.PremiumProductType, storeItemInfo);
            }
        }

        void SplitCampaigns()
        {
            foreach (StoreItemInfo storeItemInfo in this.AllAdvancedCampaignsDictionary.Values)
            {
                // Types 200 and above are dated event specials and lower types are
                // registration-based; the Contains checks stop duplicates when this runs again.
                if ((int)storeItemInfo.PremiumProductType >= 200)
                {
                    if (!this._allEventSpecialCampaigns.Contains(storeItemInfo))
                        this._allEventSpecialCampaigns.Add(storeItemInfo);
                }
                else if (!this._allAdvancedCampaigns.Contains(storeItemInfo))
                {
                    this._allAdvancedCampaigns.Add(storeItemInfo);
                }
            }
        }

        void SortCampaigns()
        {
            this._allAdvancedCampaigns.Sort(SortCampaignsByRegistrationDates);

            this._allEventSpecialCampaigns.Sort(SortEventSpecialsByDates);
        }

        /// <summary>
        /// Orders by ValidBeforeRegistrationDays descending: with 7 and 3, the 7-day campaign comes
        /// first and SetAvaibleCampaigns tries it first.
        /// </summary>
        int SortCampaignsByRegistrationDates(StoreItemInfo x, StoreItemInfo y)
        {
            if (x.ValidBeforeRegistrationDays > y.ValidBeforeRegistrationDays)
                return -1;
            if (x.ValidBeforeRegistrationDays == y.ValidBeforeRegistrationDays)
                return 0;
            return 1;
        }

        /// <summary>
        /// Orders event specials by StartDate descending, so the most recently started one comes
        /// first.
        /// </summary>
        int SortEventSpecialsByDates(StoreItemInfo x, StoreItemInfo y)
        {
            if (x.StartDate > y.StartDate)
                return -1;
            if (x.StartDate == y.StartDate)
                return 0;
            return 1;
        }
        
        /// <summary>
        /// Adds only the first registration-based campaign that passes (the break ends the loop),
        /// then every event special that passes.
        /// </summary>
        void SetAvaibleCampaigns()
        {
            for (int i = 0; i < this._allAdvancedCampaigns.Count; ++i)
            {
                if (!this.CheckCampaignRequirements(this._allAdvancedCampaigns[i]))
                    continue;
                this.AddCampaign(this._allAdvancedCampaigns[i]);
                break;
            }

            for (int i = 0; i < this._allEventSpecialCampaigns.Count; ++i)
            {
                if (!this.CheckCampaignRequirements(this._allEventSpecialCampaigns[i]))
                    continue;
                this.AddCampaign(this._allEventSpecialCampaigns[i]);
            }
        }

        bool CheckCampaignRequirements(StoreItemInfo storeItemInfo)
        {
            // Nothing is offered before the tutorial reaches MainMenuCompleted.
            if (LT.CurrentTutorialStep < TutorialSteps.MainMenuCompleted)
                return false;
            if ((int)storeItemInfo.PremiumProductType >= 200)
            {
                // An event special counts only strictly between its StartDate and EndDate.
                if (storeItemInfo.StartDate < LegendaryTeamUtils.LTDateTimeNow && storeItemInfo.EndDate > LegendaryTeamUtils.LTDateTimeNow)
                    return true;
                else
                {
                    return false;
                }
            }
            // A registration-based campaign lasts ValidBeforeRegistrationDays from registration:
            // registered 5 days ago with 7 days, validUntil is 2 days ahead and the check passes;
            // with 3 days it fails.
            DateTime validUntil = this.LT.UserData.RegisteredOn.AddDays((double)storeItemInfo.ValidBeforeRegistrationDays);
            DateTime universalTime = LegendaryTeamUtils.LTDateTimeNow;
            return (validUntil > universalTime);
        }

        /// <summary>
        /// Duplicates are ignored, so _counter grows only once per distinct campaign.
        /// </summary>
        void AddCampaign(StoreItemInfo storeItemInfo, bool showImmediately = false)
        {
            if (!AvaibleCampaignsForCurrentUser.Contains(storeItemInfo))
            {
                AvaibleCampaignsForCurrentUser.Add(storeItemInfo);
                this._counter++;
            }
        }

        public int GetAllAvaibleCampaignsForCurrentUserCount()
        {
            return AvaibleCampaignsForCurrentUser.Count;
        }

        public int GetCampaignCount()
        {
            return AvaibleCampaignsForCurrentUser.Count;
        }

        public bool IsCampaignAvailable()
        {
            return GetCampaignCount() > 0;
        }

        /// <summary>
        /// Automatic path: shows the campaign at _counter - 1 only when one is listed and the
        /// do-not-show period has expired.
        /// </summary>
        public void ShowCampaign()
        {
            if (IsCampaignAvailable() && CheckCampaignShowingPreference())
            {
                Debug.Log("ADvanced Campaign Controller.cs > Showing Campiagn ID > " + CurrentStoreItemInfo.PremiumProductType);
                if (_counter > 0)
                {
                    CurrentStoreItemInfo = AvaibleCampaignsForCurrentUser[(_counter - 1)];
                }
                else
                    return;

                LegendaryTeam.Instance.MainMenuController.HTMLScreen.CreateWebView(HTMLScreen.HTMLScreenType.Campaign, true);
            }
        }

        /// <summary>
        /// Manual path by list index, skipped while the HTML screen is loading; index must be
        /// within AvaibleCampaignsForCurrentUser, and _counter is left unchanged.
        /// </summary>
        public void ShowCampaign(int index)
        {
            if (LegendaryTeam.Instance.MainMenuController.HTMLScreen.IsLoading)
                return;
            CurrentStoreItemInfo = AvaibleCampaignsForCurrentUser[index];
            LegendaryTeam.Instance.MainMenuController.HTMLScreen.CreateWebView(HTMLScreen.HTMLScreenType.Campaign, false);
        }

        /// <summary>
        /// Decrements _counter for the closed campaign without removing its list entry; with
        /// openOther set and no purchase running it then shows the next one down.
        /// </summary>
        void CloseCampaign(bool openOther = true)
        { 
            if (AvaibleCampaignsForCurrentUser.Count > 0)
                this._counter--;
            else
            {
                return;
            }

            if (openOther && !IsPurchaseOnGoing && IsCampaignAvailable())
            {
                this.ShowCampaign();
            }
        }

        void PaymentSuccessful(PaymentCompletedEventArgs paymentCompletedEventArgs)
        {
            // Matches the purchased SKU against campaign SKUs; a purchase of any other product
            // leaves the campaign lists untouched but still ends the purchase below.
            StoreItemInfo storeItemInfo =
                Enumerable.ToList<StoreItemInfo>(AllAdvancedCampaignsDictionary.Values).Find((Predicate<StoreItemInfo>)(item => item.SkusId == paymentCompletedEventArgs.ItemID));
            if (storeItemInfo != null)
            {
                AllAdvancedCampaignsDictionary.Remove(storeItemInfo.PremiumProductType);
                if (AvaibleCampaignsForCurrentUser.Contains(storeItemInfo))
                {
                    if (_counter > 0)
                    {
                        _counter--;
                    }

                    AvaibleCampaignsForCurrentUser.Remove(storeItemInfo);
                }
            }

            // The handlers are one-shot per ActivatePaymentEvents call: they unsubscribe here, and
            // IsPurchaseOnGoing is cleared through LT.DoAfterFixedUpdate instead of at once.
            DeactivatePaymentEvents();
            LT.DoAfterFixedUpdate(() =>
            {
                IsPurchaseOnGoing = false;
            });
        }

        /// <summary>
        /// Handles both failed and cancelled payments; the ID is not used.
        /// </summary>
        void PaymentFailed(string ID)
        {
            DeactivatePaymentEvents();
            LT.DoAfterFixedUpdate(() =>
            {
                IsPurchaseOnGoing = false;
            });
        }

        /// <summary>
        /// Called before a campaign purchase; each call adds the handlers again, and success,
        /// failure or cancellation removes them through DeactivatePaymentEvents.
        /// </summary>
        public void ActivatePaymentEvents()
        {
            LT.Payment.PaymentSuccessful += PaymentSuccessful;
            LT.Payment.PaymentFailed += PaymentFailed;
            LT.Payment.PaymentCancelled += PaymentFailed;

            LT.MainWindowChanged += LT_ActiveWindowChanged;

            LT.StoreController.ActivateStoreEvents();
        }

        void DeactivatePaymentEvents()
        {
            LT.Payment.PaymentSuccessful -= PaymentSuccessful;
            LT.Payment.PaymentFailed -= PaymentFailed;
            LT.Payment.PaymentCancelled -= PaymentFailed;

            LT.MainWindowChanged -= LT_ActiveWindowChanged;

            LT.StoreController.DeactivateStoreEvents();
        }

        /// <summary>
        /// Resets all campaign state so the next user's setup starts from empty collections and a
        /// zero counter.
        /// </summary>
        public void LogOut()
        {
            _counter = 0;
            AllAdvancedCampaignsDictionary.Clear();
            AvaibleCampaignsForCurrentUser.Clear();
            _allAdvancedCampaigns.Clear();
            _allEventSpecialCampaigns.Clear();
            _allAvaibleCampaignsList.Clear();
        }

        /// <summary>
        /// Shows the campaign web view only on a switch to the main menu while
        /// _showWhenMainMenuLoads is set, then clears it.
        /// </summary>
        void LT_ActiveWindowChanged(LegendaryTeamWindows legendaryTeamWindow)
        {
            if (legendaryTeamWindow == LegendaryTeamWindows.MainMenu)
            {
                if (_showWhenMainMenuLoads)
                {
                    LegendaryTeam.Instance.MainMenuController.HTMLScreen.ShowWebView(HTMLScreen.HTMLScreenType.Campaign);
                    _showWhenMainMenuLoads = false;
                }
            }
        }

        /// <summary>
        /// End of a campaign's offer: EndDate for event specials, otherwise registration plus
        /// ValidBeforeRegistrationDays, the same limits CheckCampaignRequirements tests.
        /// </summary>
        public DateTime GetCampaignEndTime(StoreItemInfo storeItemInfo)
        {
            DateTime endTime = new DateTime();
            if ((int)storeItemInfo.PremiumProductType >= 200)
            {
                endTime = storeItemInfo.EndDate;
            }
            else
            {
                endTime = LT.UserData.RegisteredOn.AddDays((double)storeItemInfo.ValidBeforeRegistrationDays);
            }

            return endTime;
        }
        /// <summary>
        /// When the user opts out while the do-not-show toggle is visible, stores now plus one day;
        /// ShowCampaign is then blocked until that time.
        /// </summary>
        public void ArrangeCampaignShowingPreference(bool isShow)
        {
            if ((!isShow) && (LegendaryTeam.Instance.MainMenuController.HTMLScreen.DoNotShowAgainToggle.gameObject.activeInHierarchy) )
            {
                PlayerPrefs.SetString(_preferenceKey, LegendaryTeamUtils.LTDateTimeNow.AddDays(1).ToString());
            }
        }

        public bool CheckCampaignShowingPreference()
        {
            if (PlayerPrefs.HasKey(_preferenceKey))
            {
                // The stored string is read back with DateTime.Parse; showing stays blocked while
                // more than one second remains, so 23 hours left returns false and half a second
                // returns true.
                System.TimeSpan timeSpan = DateTime.Parse(PlayerPrefs.GetString(_preferenceKey)).Subtract(LegendaryTeamUtils.LTDateTimeNow);
                if (timeSpan.TotalSeconds > 1)
                {
                    return false;
                }
                else { return true; } 
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Closing a campaign screen counts it as seen but does not chain to another campaign.
        /// </summary>
        void HTMLScreen_HTMLScreenClosed(HTMLScreen.HTMLScreenType htmlScreenType)
        {
            if (htmlScreenType == HTMLScreen.HTMLScreenType.Campaign)
                CloseCampaign(false);
        }

        private void HTMLScreen_HTMLScreenCreated(HTMLScreen.HTMLScreenType htmlScreenType)
        {
            if (htmlScreenType == HTMLScreen.HTMLScreenType.Campaign)
            {
            }
        }
    }
}

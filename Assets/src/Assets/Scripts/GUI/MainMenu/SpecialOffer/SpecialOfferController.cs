/*
 * Decides which special offers to show in the main menu and opens them. Initialize waits until the
 * tutorial step and the store data are ready. It then imports each configured offer whose product
 * exists in the user's store into _offers, and activates its button only inside a time window
 * counted in hours from registration. Buttons ask GetRemainingTimeForOffer for their countdown,
 * clicks go through ShowSpecialOffer to the offer window, and Buy purchases the stored item's SKU.
 */
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.GameData;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.GUI.MainMenu.SpecialOffer
{
    public class SpecialOfferController : MonoBehaviour
    {
        /// <summary>
        /// Inspector-set link between a product type, its menu button and its offer view, plus its
        /// display window: shown from ShowAfterHours after registration, for ShowForHours.
        /// </summary>
        [Serializable]
        public class SpecialOfferVisualData
        {
            public PremiumProductType PremiumProductType;
            public Button_MainMenu_OpenSpecialOffer Button;
            public Transform OfferTransform;

            public int ShowAfterHours;
            public int ShowForHours;
        }

        private readonly PanLog _log = new PanLog("SpecialOfferController", DebugLevels.Error);

        public Window_SpecialOffer SpecialOfferWindow;
        public SpecialOfferVisualData[] OfferVisualsData;

        public TutorialSteps RequiredTutorialStepForOffers = TutorialSteps.MainMenuCompleted;

        private LegendaryTeam _lt;
        private Dictionary<PremiumProductType, StoreItemInfo> _offers;

        public LegendaryTeam LT
        {
            get
            {
                return this._lt ?? (this._lt = LegendaryTeam.Instance);
            }
        }

        /// <summary>
        /// ResetSpecialOffers runs first so all offers start hidden and any earlier tutorial
        /// subscription is removed, which keeps repeated calls from stacking handlers.
        /// </summary>
        public void Initialize(float delay = 0)
        {
            ResetSpecialOffers(true);
            if (LT.CurrentTutorialStep < this.RequiredTutorialStepForOffers)
            {
                _log.Write("TutorialStep requirement is NOT satified!");
                LT.TutorialStepChanged += LT_TutorialStepChanged;
                return;
            }
            _offers = new Dictionary<PremiumProductType, StoreItemInfo>();

            // If store data is not loaded yet, import waits for the static ValidateItemsCompleted
            // event; otherwise it runs after delay seconds, following a GetDataFromStore(false)
            // call.
            if (LT.StoreController == null || LT.StoreController.UserStoreItemInfos == null || LT.StoreController.UserStoreItemInfos.Count == 0)
            {
                StoreController.ValidateItemsCompleted += StoreController_ValidateItemsCompleted;
            }
            else
            {
                LT.DoAfterGivenTime(delay, () =>
                {
                    LT.StoreController.GetDataFromStore(false);
                    ImportOffers();
                });
            }
        }

        /// <summary>
        /// Relies on the _offers dictionary created by an earlier Initialize that passed the
        /// tutorial check.
        /// </summary>
        public void Repopulate()
        {
            ResetSpecialOffers(true);
            ImportOffers();
        }

        void StoreController_ValidateItemsCompleted(Dictionary<PremiumProductType, StoreItemInfo> obj)
        {
            StoreController.ValidateItemsCompleted -= StoreController_ValidateItemsCompleted;
            ImportOffers();
        }

        /// <summary>
        /// Re-runs Initialize as soon as the tutorial reaches the required step.
        /// </summary>
        void LT_TutorialStepChanged(TutorialSteps currentTutorialStep)
        {
            if (currentTutorialStep >= this.RequiredTutorialStepForOffers)
            {
                _log.Write("TutorialStep requirement is satified!");
                LT.TutorialStepChanged -= LT_TutorialStepChanged;
                Initialize();
            }
        }

        void ImportOffers()
        {
            foreach (SpecialOfferVisualData specialOfferVisualData in OfferVisualsData)
            {
                if (ImportOffer(specialOfferVisualData.PremiumProductType))
                {
                    ActivateOffer(specialOfferVisualData);
                }
            }
        }

        bool ImportOffer(PremiumProductType premiumProductType)
        {
            if (!LT.StoreController.UserStoreItemInfos.ContainsKey(premiumProductType))
            {
                _log.Warning("Special Offer could not imported. Type: " + premiumProductType);
                return false;
            }

            StoreItemInfo storeItemInfo = LT.StoreController.UserStoreItemInfos[premiumProductType];
            // An offer already imported keeps its first StoreItemInfo; the method still returns
            // true, so the offer is activated again.
            if (!_offers.ContainsKey(premiumProductType))
            {
                _offers.Add(premiumProductType, storeItemInfo);
            }
            return true;
        }

        void ActivateOffer(SpecialOfferVisualData specialOfferVisualData)
        {
            // Hours since registration must lie between ShowAfterHours and ShowAfterHours +
            // ShowForHours: with 24 and 48, a user registered 30 hours ago sees the offer, while
            // 10 or 80 hours ago does not.
            if (LegendaryTeamUtils.LTDateTimeNow.Subtract(LT.UserData.RegisteredOn).TotalHours < specialOfferVisualData.ShowAfterHours ||
               LegendaryTeamUtils.LTDateTimeNow.Subtract(LT.UserData.RegisteredOn).TotalHours > specialOfferVisualData.ShowAfterHours + specialOfferVisualData.ShowForHours)
            {
                _log.Write(specialOfferVisualData.PremiumProductType + " is NOT activated due to time limitations");
                return;
            }
           
            specialOfferVisualData.Button.Initialize(specialOfferVisualData);
        }

        // CALL RELATED METHODS ——————————————————————————————————————————————— >
        public void ShowSpecialOffer(SpecialOfferVisualData offerVisualData)
        {
            if (!_offers.ContainsKey(offerVisualData.PremiumProductType))
            {
                _log.Warning("Special offer could not be found! Type: " + offerVisualData.PremiumProductType);
                return;
            }
            // Hides the offer views but keeps the menu buttons before the window shows the chosen
            // offer.
            this.ResetSpecialOffers(false);
            SpecialOfferWindow.ShowSpecialOffer(offerVisualData, _offers[offerVisualData.PremiumProductType]);
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.WINDOW_SPECIAL_OFFER);
        }

        void ResetSpecialOffers(bool updateButtons = true)
        {
            foreach (SpecialOfferVisualData specialOfferVisualData in OfferVisualsData)
            {
                if (updateButtons)
                {
                    specialOfferVisualData.Button.gameObject.SetActive(false);
                }
                specialOfferVisualData.OfferTransform.gameObject.SetActive(false);
            }
            LT.TutorialStepChanged -= LT_TutorialStepChanged;
        }

        /// <summary>
        /// offerType must already be in _offers, since the dictionary indexer throws otherwise.
        /// </summary>
        public void Buy(PremiumProductType offerType)
        {
            LT.StoreController.PurchaseItem(_offers[offerType].SkusId);
        }
        //< ———————————————————————————————————————————————– CALL RELATED METHODS

        public TimeSpan GetRemainingTimeForOffer(PremiumProductType offerType)
        {
            // Without user data, or for an unconfigured type, returns zero so a button countdown
            // ends at once.
            if (LT.UserData == null)
            {
                return new TimeSpan(0);
            }

            SpecialOfferVisualData offerVisualData = null;
            for (int i = 0; i < OfferVisualsData.Length; i++)
            {
                if (OfferVisualsData[i].PremiumProductType == offerType)
                {
                    offerVisualData = OfferVisualsData[i];
                    break;
                }
            }

            if (offerVisualData == null)
            {
                _log.Warning("Special offer could not be found! Type: " + offerType);
                return new TimeSpan(0);
            }

            // Registration + ShowAfterHours + ShowForHours - now: with 24 and 48, 30 hours after
            // registration leaves 42 hours; a past end gives a negative span, which ends the
            // countdown.
            return LT.UserData.RegisteredOn.AddHours(offerVisualData.ShowAfterHours + offerVisualData.ShowForHours).Subtract(LegendaryTeamUtils.LTDateTimeNow);
        }

        /// <summary>
        /// Stops the countdown timers of active buttons; offer data and button visibility are left
        /// as they are.
        /// </summary>
        public void Logout()
        {
            foreach (SpecialOfferVisualData specialOfferVisualData in OfferVisualsData)
            {
                if (specialOfferVisualData.Button.gameObject.activeInHierarchy)
                {
                    specialOfferVisualData.Button.StartOrStopTimer(false);
                }
            }
        }
    }
}

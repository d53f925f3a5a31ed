/*
 * Builds, stores and shows a rotating set of discounted item-set offers for the current user, one
 * offer per offer type, each for a different hero. The set is kept as JSON in PlayerPrefs under a
 * per-user key. A second per-user record tracks which characters were already offered for each
 * tier and type, so later sets move on to other heroes. Opening the window loads or regenerates
 * the set, starts a one-second countdown and shows a random offer. Buying removes the offer, and a
 * new set is generated once none remain. Expiry clears the set and closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanInAppBilling.Models;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.ItemData;
using UnityEngine;
using Newtonsoft.Json;
using Assets.Dranolio.PanLog;

namespace Assets.Scripts.GUI.GoblinsSpoils
{
    public class GoblinsSpoilController : MonoBehaviour
    {
        #region Serialized Fields
        /// <summary>
        /// Key prefix for the shown-offers history; the user id is appended so each user keeps a
        /// separate record.
        /// </summary>
        public const string PlayerPrefShownOffers = "gSShownOffers";

        /// <summary>
        /// Key prefix for the serialized current offer set, also suffixed with the user id.
        /// </summary>
        public const string PlayerPrefOfferSet = "gSOfferSet";

        /// <summary>
        /// Added to the current time in GenerateOffers to give a new set its ExpiresOn.
        /// </summary>
        public int OfferExpireTimeInHours = 8;

        /// <summary>
        /// The displayed offer; navigation finds its position with IndexOf, so it must be the same
        /// instance as the one held in CurrentOfferSet.Offers.
        /// </summary>
        public OfferData CurrentOfferData;

        public UILabel TitleLabel;

        public UILabel TimerLabel;

        public UILabel ItemSetNameLabel;

        /// <summary>
        /// Filled in order from the offered character's items in the set, so there must be at least
        /// as many slots as that character has set items.
        /// </summary>
        public GoblinsSpoil_ItemSlot[] ItemSlots;

        public Transform CharacterHolder;

        public UILabel AttackLabel;

        public UILabel HealthLabel;

        public UILabel ArmorLabel;

        public UILabel PriceLabel;

        public UISprite PriceCrystalSprite;

        public SkeletonAnimation GoblinAnimation;

        public Button_GoblinsSpoil_Navigation PreviousButton;

        public Button_GoblinsSpoil_Navigation NextButton;
        #endregion
        #region Private Fields
        /// <summary>
        /// Every item sharing the offer's armor set id, across all characters; _charItemList keeps
        /// only those for the offered character.
        /// </summary>
        private List<Item> _itemList;
        private List<Item> _charItemList;
        private readonly PanLog _log = new PanLog("GoblinsSpoilController", DebugLevels.Error);
        private Item _currentItem;
        private CharacterBehaviour _character;
        private ItemTypes _level;
        private StoreItemInfo _storeItemInfo;
        private int _currentOfferDataIndex;
        /// <summary>
        /// Keeps CountDown from being started twice; it is cleared when the coroutine finishes or
        /// is stopped.
        /// </summary>
        private bool _isTimerWorking;
        /// <summary>
        /// The nine floats below hold floored stats with and without the offered set, plus their
        /// differences, as shown in the stat labels.
        /// </summary>
        private float _currentHeroAverageDamage;
        private float _currentHeroArmor;
        private float _currentHeroHitpoints;
        private float _upgradedHeroAverageDamage;
        private float _upgradedHeroArmor;
        private float _upgradedHeroHitpoints;
        private float _averageDamageDifference;
        private float _armorDifference;
        private float _hitpointsDifference;
        private Stat _upgradedHeroStats;
        private Stat _currentHeroStats;
        private LegendaryTeam _lt;
        /// <summary>
        /// Tier -&gt; offer type -&gt; characters already offered, with the oldest first; loaded
        /// lazily and saved after each generation.
        /// </summary>
        private Dictionary<OfferTiers, Dictionary<OfferTypes, List<CharacterTypes>>> _shownOffers;
        private OfferSet _currentOfferSet;
        #endregion

        #region Public Properties

        /// <summary>
        /// Caches the LegendaryTeam singleton on first access.
        /// </summary>
        public LegendaryTeam LT
        {
            get
            {
                return _lt ?? (_lt = LegendaryTeam.Instance);
            }
        }
        /// <summary>
        /// Lazily supplies the offer set: a stored set is reused only while more than one minute
        /// remains before ExpiresOn; otherwise a new one is generated for the player's tier and
        /// saved.
        /// </summary>
        public OfferSet CurrentOfferSet
        {
            get
            {
                if (_currentOfferSet == null)
                {
                    if (PlayerPrefs.HasKey(PlayerPrefOfferSet + LT.UserData.UserId))
                    {
                        _log.Write("Import offer set from player prefs");
                        _currentOfferSet = JsonConvert.DeserializeObject<OfferSet>(PlayerPrefs.GetString(PlayerPrefOfferSet + LT.UserData.UserId));
                        if (_currentOfferSet != null)
                        {
                            // Example: ExpiresOn 10:00 and now 09:59:30 give 0.5 minutes, which is
                            // not above 1, so the stored set is discarded and regenerated.
                            if (_currentOfferSet.ExpiresOn.Subtract(LegendaryTeamUtils.LTDateTimeNow).TotalMinutes > 1)
                            {
                                //All fine imported offerset is still valid
                                return _currentOfferSet;
                            }
                        }
                    }
                    //Something has gone wrong or the set saved is old we need to generate a new one.
                    _log.Write("Generate offer set");
                    // Must run before GenerateOffers, because ChooseOfferCharacter indexes
                    // _shownOffers directly.
                    LoadShownOffers();
                    _currentOfferSet = GenerateOffers(GetTargetOfferTier());
                    PlayerPrefs.SetString(PlayerPrefOfferSet + LT.UserData.UserId, JsonConvert.SerializeObject(_currentOfferSet));
                }
                return _currentOfferSet;
            }
            // Writes through to PlayerPrefs; assigning null stores the serialized null, so the
            // next get finds no usable set and generates one.
            set
            {
                _currentOfferSet = value;
                PlayerPrefs.SetString(PlayerPrefOfferSet + LT.UserData.UserId, JsonConvert.SerializeObject(_currentOfferSet));
            }
        }
        #endregion
        #region Unity Functions

        /// <summary>
        /// Store events stay active only while the window is enabled, matching OnDisable.
        /// </summary>
        private void OnEnable()
        {
            LT.StoreController.ActivateStoreEvents();
            InitiliazeGoblinsSpoilWindow();
        }

        /// <summary>
        /// Stopping the timer here lets the next OnEnable start a fresh countdown.
        /// </summary>
        private void OnDisable()
        {
            LT.StoreController.DeactivateStoreEvents();
            StartOrStopTimer(false);
        }
        #endregion
        #region Public Functions

        /// <summary>
        /// Reading CurrentOfferSet here may trigger loading or generation, so this is where a set
        /// first comes into existence.
        /// </summary>
        public void InitiliazeGoblinsSpoilWindow()
        {
            if (CurrentOfferSet == null)
            {
                //WE should never end up here but all hell break loose in that case so just to be sure we leave it here
                _log.Error("OFFER SET IS NULL!!");
                return;
            }
            // The countdown start is deferred through DoAfterFixedUpdate rather than begun
            // immediately.
            LegendaryTeam.Instance.DoAfterFixedUpdate(() => StartOrStopTimer(true));
            // The int overload of Random.Range excludes its upper bound, so the index falls in
            // 0..Count-1.
            ShowOffer(UnityEngine.Random.Range(0, CurrentOfferSet.Offers.Count));
        }

        /// <summary>
        /// Wraps forward: with 3 offers, index 2 goes to 0. If CurrentOfferData is no longer in the
        /// list, IndexOf gives -1 and the first offer is shown.
        /// </summary>
        public void ShowNextOffer()
        {
            var index = CurrentOfferSet.Offers.IndexOf(CurrentOfferData);
            var nextIndex = index + 1;
            if (nextIndex >= CurrentOfferSet.Offers.Count)
            {
                nextIndex = 0;
            }
            ShowOffer(nextIndex);
        }

        /// <summary>
        /// Wraps backward: index 0, or -1 for an offer no longer in the list, goes to the last
        /// offer.
        /// </summary>
        public void ShowPreviousOffer()
        {
            var index = CurrentOfferSet.Offers.IndexOf(CurrentOfferData);
            var nextIndex = index - 1;
            if (nextIndex < 0)
            {
                nextIndex = CurrentOfferSet.Offers.Count - 1;
            }
            ShowOffer(nextIndex);
        }

        /// <summary>
        /// Sets the current offer and its index, then fills the view. The title reads "name
        /// (n/Count)", e.g. the second of 3 offers gives "(2/3)".
        /// </summary>
        private void ShowOffer(int offerIndex)
        {

            CurrentOfferData = CurrentOfferSet.Offers[offerIndex];
            _currentOfferDataIndex = offerIndex;
            TitleLabel.text =
                string.Format("{2} ({0}/{1})", _currentOfferDataIndex + 1, CurrentOfferSet.Offers.Count, Loc.Goblins_Spoil)
                    .ToUpper(CommonUIController.UserCultereInfo);

            var show = CurrentOfferSet.Offers.Count > 0;

            NextButton.gameObject.SetActive(show);
            PreviousButton.gameObject.SetActive(show);

            FillOfferData(CurrentOfferData);
        }

        /// <summary>
        /// Builds the whole offer view: slot icons, the geared character model, set name, upgraded
        /// stats with their changes, and the price.
        /// </summary>
        private void FillOfferData(OfferData offerData)
        {
            var armorSetId = GetArmorSetIdFromOfferData(offerData);
            // Zero is the value GetArmorSetIdFromOfferData returns for an unmatched type or tier.
            if (armorSetId == 0)
            {
                _log.Error("Armor set id could NOT be found!");
                return;
            }
            _itemList = new List<Item>();
            _charItemList = new List<Item>();
            _itemList = LT.Items.Where(item => item.Value.ArmorSetId == armorSetId).Select(item => item.Value).ToList();
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].CharacterType == offerData.Character)
                {
                    _charItemList.Add(_itemList[i]);
                }
            }
            for (int i = 0; i < _charItemList.Count; i++)
            {
                ItemSlots[i].SetItemSlot(_charItemList[i].ItemId);
            }
            // The previously shown model is hidden first so that only one character shows in
            // CharacterHolder.
            if (_character != null)
            {
                _character.gameObject.SetActive(false);
            }
            // First throws if no character of the offered type exists.
            _character = LT.Characters.First(c => c.Value.Character.CharacterType == offerData.Character).Value;
            if (offerData.Character == CharacterTypes.Mage)
            {
                _character.transform.localPosition = Vector3.left * 30;
            }
            else
            {
                _character.transform.localPosition = Vector3.zero;
            }
            _character.Shadow.gameObject.SetActive(false);
            _character.CharacterTransform.parent = CharacterHolder;
            _character.CharacterTransform.localScale = Vector2.one * 1.3f;
            _character.SpineAnimation.state.SetAnimation(1, "Stand", true);
            _character.CharacterTransform.localRotation = Quaternion.Euler(0, 0, 0);
            _character.CharacterTransform.localPosition = new Vector3(-13, 10, 0);
            _character.gameObject.SetActive(true);
            LegendaryTeamUtils.GearCharacter(_character.SpineAnimation, _charItemList);
            // Heroes is indexed by the character enum's integer value.
            Hero hero = LT.Heroes[(int)offerData.Character];

            string setName = string.Empty;
            // Campaign names come from a localization key built from character type and set id;
            // PvP and Survival use a tier-numbered format string.
            switch (offerData.Type)
            {
                case OfferTypes.Campaign:
                    {
                        setName = Loc.Get("{0}_Upgrade_{1}", _character.Character.CharacterType, armorSetId).ToUpperInvariant();
                        break;
                    }
                case OfferTypes.PvP:
                    {
                        setName = string.Format(Loc.ItemSet_Arena_Tier, (int)offerData.Tier);
                        break;
                    }
                case OfferTypes.Survival:
                    {
                        setName = string.Format(Loc.ItemSet_Survival_Tier, (int)offerData.Tier);
                        break;
                    }
                default:
                    break;
            }
            ItemSetNameLabel.text = setName;
            _currentHeroStats = hero.FinalCharacterStats;
            // Min and max damage are floored, averaged and floored again: min 10.7 and max 15.2
            // give (10 + 15) / 2 = 12.5, shown as 12.
            _currentHeroAverageDamage = Mathf.Floor((Mathf.Floor(_currentHeroStats.MinDamage) + Mathf.Floor(_currentHeroStats.MaxDamage)) / 2);
            _currentHeroArmor = Mathf.Floor(_currentHeroStats.Armor);
            _currentHeroHitpoints = Mathf.Floor(_currentHeroStats.HitPoints);
            var heroNormalStats = hero.CharacterStats;
            // Upgraded stats pass the hero's base CharacterStats and only this set's items for the
            // offered character to CalculateFinalStats.
            _upgradedHeroStats = LegendaryTeamUtils.CalculateFinalStats(
                heroNormalStats, LegendaryTeam.Instance.Items.Values.Where(
                    i => i.ArmorSetId == armorSetId && i.CharacterType == offerData.Character));
            _upgradedHeroAverageDamage = Mathf.Floor((Mathf.Floor(_upgradedHeroStats.MinDamage) + Mathf.Floor(_upgradedHeroStats.MaxDamage)) / 2);
            _upgradedHeroArmor = Mathf.Floor(_upgradedHeroStats.Armor);
            _upgradedHeroHitpoints = Mathf.Floor(_upgradedHeroStats.HitPoints);
            // Differences are upgraded minus current, e.g. 12 - 9 = +3, and are passed to
            // GetColoredStatChangeText for display.
            _averageDamageDifference = Mathf.Floor(_upgradedHeroAverageDamage) - Mathf.Floor(_currentHeroAverageDamage);
            _armorDifference = Mathf.Floor(_upgradedHeroArmor) - Mathf.Floor(_currentHeroArmor);
            _hitpointsDifference = Mathf.Floor(_upgradedHeroHitpoints - _currentHeroHitpoints);

            AttackLabel.text
                = string.Format("{0} {1}", _upgradedHeroAverageDamage,
                                LegendaryTeamUtils.GetColoredStatChangeText(_averageDamageDifference, true, false));
            ArmorLabel.text
                = string.Format("{0} {1}", _upgradedHeroArmor, LegendaryTeamUtils.GetColoredStatChangeText(_armorDifference, true, false));
            HealthLabel.text
                = string.Format("{0} {1}", _upgradedHeroHitpoints, LegendaryTeamUtils.GetColoredStatChangeText(_hitpointsDifference, true, false));
            // Campaign offers are priced in game currency at 75% of the upgrade's credit price,
            // e.g. 200 becomes 150; the upgrade is looked up by armor set id.
            if (offerData.Type == OfferTypes.Campaign)
            {
                PriceCrystalSprite.gameObject.SetActive(true);
                PriceLabel.text = (_character.Character.Upgrades[armorSetId].Price.Credit * .75f).ToString();
                _storeItemInfo = null;
            }
            else
            {
                PriceCrystalSprite.gameObject.SetActive(false);
                // Other offers are priced through the store: the tier picks the product, whose SKU
                // gives the localized price string from the payment product list.
                _storeItemInfo = LT.StoreController.AllStoreItemInfos[GetPremiumProductTypeFromTier(offerData.Tier)];
                var realCurrency = string.Empty;
                var fractionalPart = string.Empty;
                realCurrency = LegendaryTeam.Instance.Payment.ProductList[_storeItemInfo.SkusId].price;
                fractionalPart = string.Empty;
                PriceLabel.text = (realCurrency + " " + fractionalPart);
            }
        }

        /// <summary>
        /// Each handler is subscribed before the purchase call, so a completion raised during the
        /// call is still caught.
        /// </summary>
        public void Buy()
        {
            if (CurrentOfferData.Type == OfferTypes.Campaign)
            {
                // UpgradeHero works on the selected character, so the selection has to be set
                // first.
                LT.ConsulController.SelectedCharacterId = (int)CurrentOfferData.Character;
                LegendaryTeam.Instance.Game.UpgradeHeroCompleted += UpgradeHeroCompleted;
                LT.ConsulController.UpgradeHero(GetArmorSetIdFromOfferData(CurrentOfferData), true);

            }
            else
            {
                LT.Payment.PaymentSuccessful += Payment_PaymentSuccessful;
                LT.StoreController.PurchaseItem(LT.StoreController.UserStoreItemInfos[GetPremiumProductTypeFromTier(CurrentOfferData.Tier)].SkusId);
            }
        }

        /// <summary>
        /// Unsubscribes on every completion, successful or not, so one Buy triggers at most one
        /// handling; only success counts as a purchase.
        /// </summary>
        private void UpgradeHeroCompleted(bool success, CharacterTypes arg2, PaymentTypes arg3, int arg4)
        {
            LegendaryTeam.Instance.Game.UpgradeHeroCompleted -= UpgradeHeroCompleted;
            if (success)
            {
                OfferIsBought();
            }
        }


        /// <summary>
        /// Unsubscribes at once so later payments elsewhere do not remove offers here.
        /// </summary>
        private void Payment_PaymentSuccessful(PaymentCompletedEventArgs obj)
        {
            LT.Payment.PaymentSuccessful -= Payment_PaymentSuccessful;
            OfferIsBought();
        }

        /// <summary>
        /// Removes the bought offer and saves the smaller set. When none remain, a new set is
        /// generated and saved through the property setter.
        /// </summary>
        private void OfferIsBought()
        {
            CurrentOfferSet.Offers.Remove(CurrentOfferData);
            if (CurrentOfferSet.Offers.Count == 0)
            {
                CurrentOfferSet = GenerateOffers(GetTargetOfferTier());
            }
            else
            {
                PlayerPrefs.SetString(PlayerPrefOfferSet + LT.UserData.UserId, JsonConvert.SerializeObject(_currentOfferSet));
            }
            // The removed offer is no longer in Offers, and a regenerated set does not hold it
            // either, so IndexOf gives -1 and the first offer is shown.
            ShowNextOffer();
        }

        /// <summary>
        /// Updates the label every second from a fresh remaining-time reading, so a regenerated
        /// set's new expiry is followed.
        /// </summary>
        private IEnumerator CountDown()
        {
            _isTimerWorking = true;

            var timeLeft = GetRemainingTimeForOffer();
            while (timeLeft.TotalSeconds > 0)
            {
                TimerLabel.text =
                    string.Format("({0} {1})", Loc.Common_ExpiresIn.ToUpper(CommonUIController.UserCultereInfo), LegendaryTeamUtils.GetShortTimeWithShortString(timeLeft));
                yield return new WaitForSeconds(1);
                timeLeft = GetRemainingTimeForOffer();
            }
            // On expiry the set is cleared, persisting null so the next open generates a new one,
            // and the child window closes.
            _isTimerWorking = false;
            CurrentOfferSet = null;
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
        }

        /// <summary>
        /// Starting by name allows StopCoroutine by the same name. The flag is reset by hand here
        /// because a stopped coroutine never reaches its own reset.
        /// </summary>
        public void StartOrStopTimer(bool shouldStart)
        {
            if (shouldStart)
            {
                if (!_isTimerWorking)
                {
                    StartCoroutine("CountDown");
                }
            }
            else
            {
                if (_isTimerWorking)
                {
                    _isTimerWorking = false;
                    StopCoroutine("CountDown");
                }
            }
        }

        /// <summary>
        /// Negative once the set has expired; reading CurrentOfferSet may create a set.
        /// </summary>
        public TimeSpan GetRemainingTimeForOffer()
        {
            return CurrentOfferSet.ExpiresOn.Subtract(LegendaryTeamUtils.LTDateTimeNow);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Adds one offer per OfferTypes value in order (Campaign, PvP, Survival), stopping when
        /// offers equal the hero count. With 2 heroes, only Campaign and PvP are offered.
        /// </summary>
        private OfferSet GenerateOffers(OfferTiers offerTier)
        {
            var set = new OfferSet()
            {
                Offers = new List<OfferData>(),
                ExpiresOn = LegendaryTeamUtils.LTDateTimeNow.AddHours(OfferExpireTimeInHours),
                UserId = LT.UserData.UserId
            };
            var typesCount = 0;

            foreach (var offerType in Enum.GetValues(typeof(OfferTypes)))
            {
                if (LT.Heroes.Count <= typesCount)
                {
                    break;
                }
                var chosenCharacter = ChooseOfferCharacter(offerTier, (OfferTypes)offerType, set.Offers);
                set.Offers.Add(new OfferData()
                    {
                        Character = chosenCharacter,
                        Type = (OfferTypes)offerType,
                        Tier = offerTier,
                    });
                typesCount++;
            }
            // Saves the history updated by ChooseOfferCharacter, so later sets skip these
            // characters.
            SaveShownOffers(_shownOffers);
            return set;
        }

        /// <summary>
        /// Walks the heroes in LT.Heroes order. It skips characters already in this set or already
        /// shown for the tier and type, then picks and records the first one left.
        /// </summary>
        private CharacterTypes ChooseOfferCharacter(OfferTiers offerTier, OfferTypes offerType, List<OfferData> generatedOffers)
        {
            var tierToShownCharList = _shownOffers[offerTier][offerType];
            //Get All Characters

            var charTypes = LT.Heroes.Select(p => p.Value.Character.CharacterType);
            var chosenCharType = CharacterTypes.DesertSoldier;
            foreach (var cType in charTypes)
            {
                var sameTypeInOfferExists = false;
                foreach (var offer in generatedOffers)
                {
                    if (offer.Character == cType)
                    {
                        sameTypeInOfferExists = true;
                        break;
                    }
                }
                if (sameTypeInOfferExists)
                {
                    continue;
                }
                foreach (var shown in tierToShownCharList)
                {
                    if (shown == cType)
                    {
                        sameTypeInOfferExists = true;
                        break;
                    }
                }
                if (sameTypeInOfferExists)
                {
                    continue;
                }
                chosenCharType = cType;
                if (_shownOffers[offerTier][offerType].Contains(chosenCharType))
                {
                    _log.Error("Duplicate entry!!!");
                }
                else
                {
                    _shownOffers[offerTier][offerType].Add(chosenCharType);
                }

                break;
            }
            // DesertSoldier serves as the no-pick result. Any pick equal to it, by default or by
            // choice, drops the oldest history entry and retries. Example: history [A,B,C] with
            // all three used leaves no pick; A is dropped, the retry picks A, and the history
            // becomes [B,C,A].
            if (chosenCharType == CharacterTypes.DesertSoldier)
            {
                tierToShownCharList.RemoveAt(0);
                return ChooseOfferCharacter(offerTier, offerType, generatedOffers);
            }
            return chosenCharType;
        }

        /// <summary>
        /// Loads once. A missing key yields an empty list for every tier and type pair, so the
        /// nested lookups in ChooseOfferCharacter find their keys.
        /// </summary>
        private Dictionary<OfferTiers, Dictionary<OfferTypes, List<CharacterTypes>>> LoadShownOffers()
        {
            if (_shownOffers == null)
            {
                if (PlayerPrefs.HasKey(PlayerPrefShownOffers + LT.UserData.UserId))
                {
                    _shownOffers =
                        JsonConvert.DeserializeObject<Dictionary<OfferTiers, Dictionary<OfferTypes, List<CharacterTypes>>>>(
                            PlayerPrefs.GetString(PlayerPrefShownOffers + LT.UserData.UserId));
                }
                else
                {
                    _shownOffers = new Dictionary<OfferTiers, Dictionary<OfferTypes, List<CharacterTypes>>>();
                    foreach (var offerTier in Enum.GetValues(typeof(OfferTiers)))
                    {
                        var offerPerTypeDictionary = new Dictionary<OfferTypes, List<CharacterTypes>>();
                        foreach (var offerType in Enum.GetValues(typeof(OfferTypes)))
                        {
                            offerPerTypeDictionary.Add((OfferTypes)offerType, new List<CharacterTypes>());
                        }

                        _shownOffers.Add((OfferTiers)offerTier, offerPerTypeDictionary);
                    }
                }
            }
            return _shownOffers;
        }

        /// <summary>
        /// Replaces the cached history and persists it under the per-user key.
        /// </summary>
        private void SaveShownOffers(Dictionary<OfferTiers, Dictionary<OfferTypes, List<CharacterTypes>>> shownOffers)
        {
            _shownOffers = shownOffers;
            PlayerPrefs.SetString(PlayerPrefShownOffers + LT.UserData.UserId, JsonConvert.SerializeObject(_shownOffers));
        }

        /// <summary>
        /// Tier2 maps to Medium, Tier3 to Big, and Tier1 or any other value to Small.
        /// </summary>
        private PremiumProductType GetPremiumProductTypeFromTier(OfferTiers offerTier)
        {
            PremiumProductType type;
            switch (offerTier)
            {
                case OfferTiers.Tier2:
                    type = PremiumProductType.TomOfWhispersSet_Medium;
                    break;
                case OfferTiers.Tier3:
                    type = PremiumProductType.TomOfWhispersSet_Big;
                    break;
                default:
                    type = PremiumProductType.TomOfWhispersSet_Small;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Campaign uses fixed ids per tier (4, 7, 8). PvP is 299 + tier, so Tier2 gives 301;
        /// Survival is 199 + tier, so Tier1 gives 200. Zero means unmatched, and null input falls
        /// back to CurrentOfferData.
        /// </summary>
        public int GetArmorSetIdFromOfferData(OfferData offerData = null)
        {
            if (offerData == null)
            {
                offerData = CurrentOfferData;
            }
            var armorSetId = 0;
            switch (offerData.Type)
            {
                case OfferTypes.Campaign:
                    {
                        switch (offerData.Tier)
                        {
                            case OfferTiers.Tier1:
                                armorSetId = 4;
                                break;
                            case OfferTiers.Tier2:
                                armorSetId = 7;
                                break;
                            case OfferTiers.Tier3:
                                armorSetId = 8;
                                break;
                            default:
                                break;
                        }
                        break;
                    }
                case OfferTypes.PvP:
                    {
                        armorSetId = 299 + (int)offerData.Tier;
                        break;
                    }
                case OfferTypes.Survival:
                    {
                        armorSetId = 199 + (int)offerData.Tier;
                        break;
                    }
                default:
                    break;
            }

            return armorSetId;
        }

        /// <summary>
        /// Level 20 or more gives Tier3, 10 to 19 gives Tier2, and anything lower gives Tier1.
        /// </summary>
        public OfferTiers GetTargetOfferTier()
        {
            var tier = OfferTiers.Tier1;
            if (LT.UserData.MaxAchievedCharacterLevel >= 20)
            {
                tier = OfferTiers.Tier3;
            }
            else if (LT.UserData.MaxAchievedCharacterLevel >= 10)
            {
                tier = OfferTiers.Tier2;
            }
            return tier;
        }

        #endregion



        #region Nested classes
        /// <summary>
        /// The values also set the order in which GenerateOffers builds offers.
        /// </summary>
        public enum OfferTypes
        {
            Campaign = 0,
            PvP = 1,
            Survival = 2
        }

        /// <summary>
        /// Tier numbers are used as numbers in armor set ids and in set-name format strings.
        /// </summary>
        public enum OfferTiers
        {
            Tier1 = 1,
            Tier2 = 2,
            Tier3 = 3
        }

        public class OfferData
        {
            public OfferTiers Tier;

            public OfferTypes Type;

            public CharacterTypes Character;



        }

        /// <summary>
        /// Persisted whole as JSON; ExpiresOn decides whether a stored set is reused.
        /// </summary>
        public class OfferSet
        {
            public List<OfferData> Offers;

            public DateTime ExpiresOn;

            public string UserId;

        }
        #endregion
    }
}

/*
 * Connects game events to the PanAdSales rules engine and to FyberController, which launches the
 * ads. Game, payment and stage events keep a PanCustomer profile up to date: paying status, levels
 * played this session, max level, last time each ad type was shown, and device class. Every change
 * is pushed into PanAdSales by assigning the PanCustomer property again. An ad is requested only
 * in online mode when PanAdSales agrees, and PanAdSales answers with a provider-ready event that
 * becomes a FyberController launch. FyberController results come back as shown and currency
 * events, which record show times, retry offer checks, and claim or announce rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AdSalesData;
using LegendaryLibrary.Models.General.AdSalesData.Enums;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.MapData.Tasks;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using Newtonsoft.Json;
using Assets.Dranolio.PanAdSales;
using Assets.Dranolio.PanInAppBilling.Models;
using Assets.Dranolio.PanLog;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class AdSalesController : MonoBehaviour {

    #region variables


    //Global Variables
    public FyberController FyberController;
    /// <summary>
    /// Receives the customer profile through the PanCustomer setter and decides which ad may be
    /// shown and by which provider.
    /// </summary>
    public PanAdSales PanAdSales;

    public LegendaryTeam LT { get; set; }
    public List<PanAdSettings> PanAdSettings { get; set; }
    /// <summary>
    /// These two strings are matched as lower-case substrings of the currency name that
    /// FyberController reports, so a name such as "Daily Crystals" counts as a crystal reward.
    /// </summary>
    public string EnergyReward { get { return ("energy"); } }
    public string CrystalReward { get { return ("crystals"); } }

    //Local Variables
    private int _rewardedVideoTriedCount = 3;
    private int _interstitialTriedCount = 3;
    private int _interstitialTotalTryCount = 3;
    private int _videoTotalTryCount = 3;
    private float _rewardedVideoCoolDown;
    private int _rewardedVideoRequiredMinumunLevel;
    private bool _rewardedVideoIsShownToPaidUser;
    private int _interstitialFrequency;
    private int _interstitialRequiredMinumunLevel;
    private int _interstitialRequiredMinimumPlayedLevelPerSession;
    private bool _interstitialIsShownToPaidUser;
    private string _countryCode;
    private string _webJavaScriptFileName = "SponsorPayWebJavaScript";
    /// <summary>
    /// Crystal rewards are summed here and announced once, in OfferWallCompleted, instead of one
    /// message per claim.
    /// </summary>
    private int _totalCrystalAmount;
    private PanCustomer _panCustomer;
    private PanLog _log = new PanLog("AdSalesController", DebugLevels.Error);


    #endregion

    public event Action<bool> OfferWallShowed;
    public event Action<bool> InterstitialShowed;
    public event Action<bool> RewardedVideoShowed;

    /// <summary>
    /// The setter copies the profile into PanAdSales.Customer, so the UpdatePanCustomer overloads
    /// end with a self-assignment to push their edits to PanAdSales.
    /// </summary>
    public PanCustomer PanCustomer { get {return _panCustomer; }
        set
        {
            _panCustomer = value;
            PanAdSales.Customer = _panCustomer;
        }
    }

    /// <summary>
    /// LT must be set here, because Unity runs Awake before OnEnable and OnEnable subscribes
    /// through LT.
    /// </summary>
    private void Awake() {
        LT = LegendaryTeam.Instance;

    }

    private void OnEnable() {
        LT.Game.UserDataReceived += Game_UserDataReceived;
        LT.Game.UserEnergyNotEnough += Game_UserEnergyNotEnough;
        LT.Game.EndStageCompleted += Game_EndStageCompleted;
        LT.Game.OnlineEndStageCompleted += Game_OnlineEndStageCompleted;
        LT.Game.BeginStageCompleted += Game_BeginStageCompleted;
        // The payment module may be absent, so its event is subscribed only when it exists.
        if (LT.Payment != null) {
            LT.Payment.PaymentSuccessful += Payment_PaymentSuccessful;
        }
        LT.LoadingController.LoadingStarted += LoadingController_LoadingStarted;
        LT.LoadingController.LoadingCompleted += LoadingController_LoadingCompleted;
        LT.Game.ClaimAdVideoRewardCompleted += GameClaimAdVideoRewardCompleted;
        LT.Game.StartMainMenuCompleted += Game_StartMainMenuCompleted;

        FyberController.LastAdvertisementShowed += FyberController_LastAdvertisementShowed;
        FyberController.VirtualCurrencyTaken += FyberController_VirtualCurrencyTaken;
        PanAdSales.ShowAdvertisementOfProviderReady += PanAdSales_ShowAdvertisementOfProviderReady;



    }

    /// <summary>
    /// Records a successful show time both in memory and in PlayerPrefs under the key
    /// "{adType}_{userId}", so it survives restarts and stays separate per user on a shared device.
    /// </summary>
    private void UpdatePanCustomer(AdTypes adType, DateTime dateTime) {
        if (!PanCustomer.LastAdvertisementShownOn.ContainsKey(adType)) {
            PanCustomer.LastAdvertisementShownOn.Add(adType, dateTime);
        }
        else {
            PanCustomer.LastAdvertisementShownOn[adType] = dateTime;
        }
        // The time is saved with DateTime.ToString in the current culture, and the parameterless
        // overload reads it back with TryParse.
        PlayerPrefs.SetString(string.Format("{0}_{1}", adType, LT.UserData.UserId), dateTime.ToString());
        PanCustomer = PanCustomer;
    }

    private void UpdatePanCustomer(bool isPayingUser) {
        PanCustomer.IsPayingUser = isPayingUser;
        PanCustomer = PanCustomer;
    }

    private void UpdatePanCustomer(short levelPlayedInCurrentSession, short maxAchievedLevel) {
        PanCustomer.MaxAchievedLevel = maxAchievedLevel;
        PanCustomer.LevelPlayedInCurrentSession = levelPlayedInCurrentSession;
        PanCustomer = PanCustomer;
    }

    /// <summary>
    /// Rebuilds the profile from scratch after user data arrives: stored show times, a zeroed
    /// session level count, paying status, max level and device class.
    /// </summary>
    private void UpdatePanCustomer() {
        PanCustomer = new PanCustomer();
        PanCustomer.LastAdvertisementShownOn = new Dictionary<AdTypes, DateTime>();
        foreach (AdTypes adType in Enum.GetValues(typeof(AdTypes)).Cast<AdTypes>()) {
            if (PlayerPrefs.HasKey(string.Format("{0}_{1}", adType, LT.UserData.UserId))) {
                var stored = PlayerPrefs.GetString(string.Format("{0}_{1}", adType, LT.UserData.UserId));
                DateTime shownOn;
                // A time stored under another device locale may not parse; it is then skipped.
                if (DateTime.TryParse(stored, out shownOn)) {
                    PanCustomer.LastAdvertisementShownOn.Add(adType, shownOn);
                }
            }
        }
        PanCustomer.LevelPlayedInCurrentSession = 0;
        // A payment year before 1970 is treated as never paid. Otherwise the user counts as paying
        // if the last payment is under 30 days old, so 10 days gives true and 45 days gives false.
        if (LT.UserData.LastPaymentDate.Year < 1970){
            PanCustomer.IsPayingUser = false;
        }
        else {
            PanCustomer.IsPayingUser = (LegendaryTeamUtils.LTDateTimeNow - LT.UserData.LastPaymentDate).TotalDays < 30;

        }
        
        // Any map mode above Normal reports level 25. In Normal mode the highest map id is used,
        // so map 12 gives 12.
        var maxAchievedLevel = LT.UserData.MaxAchievedMapMode > MapModes.Normal
                                ? 25
                                : LT.UserData.MaxAchievedMapId;
        PanCustomer.MaxAchievedLevel = (short)maxAchievedLevel;
        // Screen height in pixels divided by dpi is the height in inches, so 1920 px at 480 dpi
        // gives 4 and a tablet. If dpi reads 0, the float result is infinity, which also picks
        // tablet.
        PanCustomer.Dependancy = (Screen.height / Screen.dpi) < 3.1
                                     ? new PanDependency(LT.GetIsoLanguage("English"), DeviceTypes.Phone)
                                     : new PanDependency(LT.GetIsoLanguage("English"), DeviceTypes.Tablet);
        PanCustomer = PanCustomer;
    }

    /// <summary>
    /// Both conditions must hold: the game is in online mode and PanAdSales accepts the ad type for
    /// the current customer.
    /// </summary>
    public bool CheckAllRequirements(AdTypes adType) {
        return ((LT.Game is OnlineMode) && PanAdSales.CheckAllRequirements(adType));

        
    }

    public void ShowAdvertisement(AdTypes adType) {
        if (CheckAllRequirements(adType)) {
            PanAdSales.ShowAdvertisement(adType);
        }
    }


    private void Game_UserDataReceived(bool isSuccessful,string userId) {
        // Skips a failed or empty login, and skips a repeat login once the game has started and a
        // profile already exists. The condition parses as A || B || (C && D).
        if (!isSuccessful || string.IsNullOrEmpty(userId) || LT.IsGameAlreadyStarted && PanCustomer != null) {
            return; 
        }
        FyberController.StartPlugin(userId);
        // The profile is built only after the country lookup finishes, because GetCountryCode
        // calls UpdatePanCustomer as its callback.
        StartCoroutine(GetCountryCode(UpdatePanCustomer));
    }

    private IEnumerator Wait(float time, Action action) {
        yield return new WaitForSeconds(time);
        action();
    }

    #region events
    private void Game_EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting, List<StageTask> completedTasks, SpecialRewardBox rewardBox) {
        var maxAchievedLevel = LT.UserData.MaxAchievedMapMode > MapModes.Normal
                                ? 25
                                : LT.UserData.MaxAchievedMapId;
        
        // The prefix increment updates the session counter on the profile itself, and the overload
        // then writes the same value back and pushes it to PanAdSales. Both stage-end events count
        // as one played level.
        UpdatePanCustomer((short)++PanCustomer.LevelPlayedInCurrentSession, (short)maxAchievedLevel);
    }

    private void Game_OnlineEndStageCompleted(bool isSuccessful, SpecialRewardBox reawrBox, float arg3, int arg4) {
        var maxAchievedLevel = LT.UserData.MaxAchievedMapMode > MapModes.Normal
                                ? 25
                                : LT.UserData.MaxAchievedMapId;
        UpdatePanCustomer((short)++PanCustomer.LevelPlayedInCurrentSession, (short)maxAchievedLevel);
    }

    private void LoadingController_LoadingCompleted() {
        if (LT.UserData == null || PanAdSales.Customer == null || PanAdSales.Advertisements == null) {
            return;
        }
    }
    private void LoadingController_LoadingStarted() {
        if (LT.UserData == null || PanAdSales.Customer == null || PanAdSales.Advertisements == null) {
            return;
        }
    }

    private void Payment_PaymentSuccessful(PaymentCompletedEventArgs paymentCompletedEventArgs) {
        UpdatePanCustomer(true);
    }

    private void Game_BeginStageCompleted(bool isSuccessful, MapModes mapMode, int mapId) {
        if (!isSuccessful) {return;}
        
    }
    #endregion


    private void Game_UserEnergyNotEnough() {
    }

    private void Game_StartMainMenuCompleted() {
        if (LT.UserData == null) {
            return;
        }
        // Unsubscribing first means only one offer-checking loop is ever started, even if the main
        // menu is entered again.
        LT.Game.StartMainMenuCompleted -= Game_StartMainMenuCompleted;
        StartCoroutine(CheckOffersLoop());
    }

    /// <summary>
    /// Runs for the life of this component. It waits 5 s, then in online mode checks interstitial
    /// offers and, 1 s later, rewarded video offers. It repeats after the server-defined interval,
    /// which is still awaited outside online mode.
    /// </summary>
    private IEnumerator CheckOffersLoop() {
        yield return new WaitForSeconds(5);
        while (true) {
            if (LT.Game is OnlineMode) {
                FyberController.CheckInterstitialOffers();
                yield return new WaitForSeconds(1);
                FyberController.CheckRewardVideoOffers();
            }
            yield return new WaitForSeconds(LT.GameServerConstants.AdSalesOfferCheckTime);
        }
    }

    private void GameClaimAdVideoRewardCompleted(bool isSuccessful, int amount, GiftTypes giftType) {
        // The result message is shown after a 3 s delay rather than at once.
        StartCoroutine(Wait(3, () => CompleteAdVideoRewardOperations(isSuccessful, amount, giftType)));
    }

    private void CompleteAdVideoRewardOperations(bool isSuccessful, int amount, GiftTypes giftType) {
        // Nothing is shown while gameplay is running unpaused, for a zero amount, or for the
        // CurrencySotxG gift type.
        if ((LT.CurrentWindow == LegendaryTeamWindows.Game && !LT.GameController.GameIsPaused) || amount == 0 || giftType == GiftTypes.CurrencySotxG) {
            return;
        }
        if (!isSuccessful) {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LT.Game.LatestError);
            return;
        }
        switch (giftType) {
            case GiftTypes.Energy:
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, string.Format(Loc.Adsales_Get_Reward_Energy, amount, Loc.Game_Energy), 0, 0, string.Empty);
                break;
            case GiftTypes.Crystal:
                // Crystals are only summed here. The message appears when the offer wall
                // completes.
                _totalCrystalAmount += amount;
                break;
        }
        LT.CommonUIController.ReloadCurrencyPanel(LT.CommonUIController.CurrencyPanel.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Each ad type updates its own retry counter and raises its own event. A success resets the
    /// counter to its total of 3 and then uses one retry at once, so a new offer check always
    /// follows a success.
    /// </summary>
    private void FyberController_LastAdvertisementShowed(bool isSuccessful, AdTypes adType) {
        switch (adType) {
            case AdTypes.VideoAds:
                break;
            case AdTypes.InterstitialAds:
                if (isSuccessful) {
                    _interstitialTriedCount = _interstitialTotalTryCount;
                }
                // With a starting count of 3, three failures in a row each trigger a re-check
                // (3→2→1→0). A fourth failure stops re-checks until the next success.
                if (_interstitialTriedCount > 0) {
                    _interstitialTriedCount--;
                    FyberController.CheckInterstitialOffers();
                }
                if (InterstitialShowed != null) {
                    InterstitialShowed(isSuccessful);
                }
               
                break;
            case AdTypes.BrandEngage:
                if (isSuccessful) {
                    _rewardedVideoTriedCount = _videoTotalTryCount;
                }
                if (_rewardedVideoTriedCount > 0) {
                    _rewardedVideoTriedCount--;
                    FyberController.CheckRewardVideoOffers();
                }
                if (RewardedVideoShowed != null) {
                    RewardedVideoShowed(isSuccessful);
                }
                break;
            case AdTypes.OfferWall:
                if (OfferWallShowed != null) {
                    OfferWallShowed(isSuccessful);
                }
                break;
        }
        // Only successful shows update the last-shown time. This includes VideoAds, which
        // otherwise has no handling here.
        if (!isSuccessful) {
            return;
        }
        UpdatePanCustomer(adType, LegendaryTeamUtils.LTDateTimeNow);
    }

    private void FyberController_VirtualCurrencyTaken(bool isSuccessful, string currencyName, string currencyId, double amountOfCoins) {
        if (!isSuccessful || amountOfCoins <= 0 || string.IsNullOrEmpty(currencyName)) {
            return;
        }
        // Energy is tested first, so a name containing both words claims energy. The double is
        // truncated by the int cast, so 2.9 becomes 2.
        if (currencyName.ToLower().IndexOf(EnergyReward.ToLower(), StringComparison.Ordinal) != -1) {
            PhotonGameClient.Instance.PostClaimAdVideoRewardRequest(GiftTypes.Energy, (int)amountOfCoins);
        }
        else if (currencyName.ToLower().IndexOf(CrystalReward.ToLower(), StringComparison.Ordinal) != -1) {
            PhotonGameClient.Instance.PostClaimAdVideoRewardRequest(GiftTypes.Crystal, (int)amountOfCoins);
        }
    }

    /// <summary>
    /// Only the Fyber provider is handled, and only for interstitial, rewarded video and offer
    /// wall. Any other provider or ad type is ignored.
    /// </summary>
    private void PanAdSales_ShowAdvertisementOfProviderReady(AdTypes adType, PanProvider provider)
    {
        if (provider.ProviderId == ProviderIds.Fyber) {
            switch (adType) {
                case AdTypes.InterstitialAds:
                    FyberController.LaunchInterstitials();
                    break;
                case AdTypes.BrandEngage:
                    FyberController.LaunchRewardedVideo();
                    break;
                case AdTypes.OfferWall:
                    FyberController.LaunchOfferWall();
                    break;
            }
        }
    }

    /// <summary>
    /// Loads a TextAsset from Resources and decodes its bytes as UTF-8. It returns an empty string
    /// when the asset is missing.
    /// </summary>
    private string ReadWebJavascript() {
        var bytes = Resources.Load(_webJavaScriptFileName) as TextAsset;
        return (bytes == null) ? (string.Empty) : (System.Text.Encoding.UTF8.GetString(bytes.bytes));
    }

    public void GetUserId(string message) {
        // Application.ExternalCall calls the named JavaScript function in the host page and passes
        // the user id.
        Application.ExternalCall("getUserIdCompleted", LT.UserData.UserId);
    }
    public void GetFacebookThirdPartyId(string message) {
        // The user id is sent here too, not a separate third-party id.
        Application.ExternalCall("getThirdPartyIdCompleted", LT.UserData.UserId);
    }
    public void OfferWallOpened(string message) { }
    /// <summary>
    /// FyberController processes the result first, since that can lead to crystal claims. Then one
    /// summary is shown for any crystals already summed, and the sum is reset.
    /// </summary>
    public void OfferWallCompleted(string message) {
        FyberController.SponsorPayPlugin_OnOfferWallResultReceived(message);
        if (_totalCrystalAmount <= 0) {
            return;
        }
        // This reuses the energy reward format string, filled with the crystal total and the
        // crystal name.
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, string.Format(Loc.Adsales_Get_Reward_Energy, _totalCrystalAmount, Loc.Game_Crystals), 0, 0, string.Empty);
        _totalCrystalAmount = 0;
    }
    public void IsWebVideoOfferAvaible(string offersAvailable) {
        // Only the exact string "1" means offers are available. Any other value, including "true",
        // reports none.
        FyberController.SponsorPayPlugin_OnBrandEngageRequestResponseReceived(offersAvailable.Equals("1"));
        
    }
    public void WebVideoOfferWatched(string message) {
        FyberController.SponsorPayPlugin_OnBrandEngageResultReceived(message);
    }
    public void WebVideoOfferVirtualCurrencyTaken(string amount) { }



    private void LoadAdvertisements() {}

    /// <summary>
    /// Appends GetIP() to the lookup URL for the current client environment. The callback runs
    /// whether or not the request succeeds.
    /// </summary>
    private IEnumerator GetCountryCode(Action actionToInvoke = null) {
        using (var www = new WWW(string.Format("{0}{1}", LT.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].IPToCountryCodeLookupUrl, GetIP()))) {
            yield return www;
            var message = string.IsNullOrEmpty(www.error) ? (www.text) : string.Empty;
            // On a request error or an empty reply, the code falls back to the device language. It
            // maps that language to an ISO code, keeps the first two letters, uppercases them and
            // maps them again.
            if (string.IsNullOrEmpty(message)) {
                var countryCode = LT.GetIsoLanguage(Application.systemLanguage.ToString());
                countryCode = countryCode.Substring(0, 2);
                _countryCode = LT.GetIsoLanguage(countryCode.ToUpper());
            }
            else {
                var json = JSONObject.Parse(message);
                // A reply without a "country_code" key leaves the country code empty.
                _countryCode = json.ContainsKey("country_code") ? (json["country_code"].Str) : string.Empty;
            }
            if (actionToInvoke != null) {
                actionToInvoke();
            }
        }
    }

    string GetIP() {
        return string.Empty;
    }


}

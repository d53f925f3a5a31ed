/*
 * Connects the game to the SponsorPay ad plugin for offer walls, rewarded videos, interstitials
 * and virtual currency requests. Awake takes the LegendaryTeam singleton and the plugin instance,
 * and OnEnable/OnDisable attach and detach the plugin callbacks. StartPlugin must run first,
 * because the token it stores is passed to every later plugin request. Each launch method sets its
 * own in-transaction flag and ignores repeat calls until a matching callback clears it, while
 * request callbacks set the availability flags that CheckFyberAdvertisements reads. Outcomes reach
 * game code through the LastAdvertisementShowed and VirtualCurrencyTaken events.
 */
using SponsorPay;
using UnityEngine;
using System.Collections;
using Assets.Dranolio.PanLog;
using LegendaryLibrary.Models.General;

/// <summary>
/// Wrapper class for SponsorPay plugin.
/// </summary>
public class FyberController : MonoBehaviour
{
    /// <summary>
    /// Has the same string value as CrystalReward.
    /// </summary>
    public const string CrystalCurrencyToken = "crystals";

    /// <summary>
    /// Passed together with SecurityToken to SponsorPayPlugin.Start in StartPlugin.
    /// </summary>
    public const string AppId = "YOUR_APP_ID";

    public const string SecurityToken = "YOUR_SECURITY_TOKEN";
    public const string EnergyReward = "energy";
    public const string CrystalReward = "crystals";
    /// <summary>
    /// Raised with a success flag and the ad type when an offer wall, rewarded video or
    /// interstitial flow ends or fails. Interstitials are reported as AdTypes.AutoVideo.
    /// </summary>
    public event System.Action<bool, AdSalesData.AdTypes> LastAdvertisementShowed;
    /// <summary>
    /// Arguments are success, currency name, currency id and coin delta. On failure both strings
    /// are empty and the delta is 0.
    /// </summary>
    public event System.Action<bool, string, string, double> VirtualCurrencyTaken;
    public SponsorPayPlugin SponsorPayPlugin { get; set; }
    /// <summary>
    /// Set by the brand engage request response and error handlers. CheckFyberAdvertisements reads
    /// it for RewardedVideo.
    /// </summary>
    public bool IsRewardedVideoOfferAvaible { get; set; }
    /// <summary>
    /// Set by the interstitial request handlers. CheckFyberAdvertisements reads it for AutoVideo.
    /// </summary>
    public bool IsInterstitialOfferAvaible { get; set; }
    private LegendaryTeam _lt;
    /// <summary>
    /// Holds the values from the last successful currency response. They are only read when
    /// VirtualCurrencyTaken is raised.
    /// </summary>
    private double _deltaOfCoins;
    /// <summary>
    /// Set by LaunchInterstitials and cleared only by the interstitial status close and status
    /// error handlers.
    /// </summary>
    private bool _interstitialInTranstaction;
    /// <summary>
    /// Set by LaunchRewardedVideo and cleared by the brand engage result handler or the brand
    /// engage request error handler.
    /// </summary>
    private bool _rewardedVideoInTransaction;
    /// <summary>
    /// Set by LaunchOfferWall and cleared only when an offer wall result arrives.
    /// </summary>
    private bool _offerWallInTransaction;
    /// <summary>
    /// Stays empty until StartPlugin runs. Every request method forwards it to the plugin.
    /// </summary>
    private string _credentialsToken = string.Empty;
    private string _currencyId = string.Empty;
    private string _currencyName = string.Empty;
    PanLog _log = new PanLog("FyberController",DebugLevels.Error);
    /// <summary>
    /// Unity calls Awake before OnEnable, so SponsorPayPlugin is assigned before OnEnable
    /// subscribes to its events.
    /// </summary>
    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
        SponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
    }

    /// <summary>
    /// Every handler added here is removed in OnDisable, so a disabled component gets no plugin
    /// callbacks. Keep the two lists matching.
    /// </summary>
    void OnEnable()
    {
        SponsorPayPlugin.OnNativeExceptionReceived += SponsorPayPlugin_OnNativeExceptionReceived;
        SponsorPayPlugin.OnOfferWallResultReceived += SponsorPayPlugin_OnOfferWallResultReceived;
        SponsorPayPlugin.OnBrandEngageRequestResponseReceived += SponsorPayPlugin_OnBrandEngageRequestResponseReceived;
        SponsorPayPlugin.OnBrandEngageRequestErrorReceived += SponsorPayPlugin_OnBrandEngageRequestErrorReceived;
        SponsorPayPlugin.OnBrandEngageResultReceived += SponsorPayPlugin_OnBrandEngageResultReceived;
        SponsorPayPlugin.OnSuccessfulCurrencyRequestReceived += SponsorPayPlugin_OnDeltaOfCoinsReceived;
        SponsorPayPlugin.OnDeltaOfCoinsRequestFailed += SponsorPayPlugin_OnDeltaOfCoinsRequestFailed;
        SponsorPayPlugin.OnInterstitialRequestResponseReceived += SponsorPayPlugin_OnInterstitialRequestResponseReceived;
        SponsorPayPlugin.OnInterstitialRequestErrorReceived += SponsorPayPlugin_OnInterstitialRequestErrorReceived;
        SponsorPayPlugin.OnInterstitialStatusCloseReceived += SponsorPayPlugin_OnInterstitialStatusCloseReceived;
        SponsorPayPlugin.OnInterstitialStatusErrorReceived += SponsorPayPlugin_OnInterstitialStatusErrorReceived;
    }

    void OnDisable()
    {
        SponsorPayPlugin.OnNativeExceptionReceived -= SponsorPayPlugin_OnNativeExceptionReceived;
        SponsorPayPlugin.OnOfferWallResultReceived -= SponsorPayPlugin_OnOfferWallResultReceived;
        SponsorPayPlugin.OnBrandEngageRequestResponseReceived -= SponsorPayPlugin_OnBrandEngageRequestResponseReceived;
        SponsorPayPlugin.OnBrandEngageRequestErrorReceived -= SponsorPayPlugin_OnBrandEngageRequestErrorReceived;
        SponsorPayPlugin.OnBrandEngageResultReceived -= SponsorPayPlugin_OnBrandEngageResultReceived;
        SponsorPayPlugin.OnSuccessfulCurrencyRequestReceived -= SponsorPayPlugin_OnDeltaOfCoinsReceived;
        SponsorPayPlugin.OnDeltaOfCoinsRequestFailed -= SponsorPayPlugin_OnDeltaOfCoinsRequestFailed;
        SponsorPayPlugin.OnInterstitialRequestResponseReceived -= SponsorPayPlugin_OnInterstitialRequestResponseReceived;
        SponsorPayPlugin.OnInterstitialRequestErrorReceived -= SponsorPayPlugin_OnInterstitialRequestErrorReceived;
        SponsorPayPlugin.OnInterstitialStatusCloseReceived -= SponsorPayPlugin_OnInterstitialStatusCloseReceived;
        SponsorPayPlugin.OnInterstitialStatusErrorReceived -= SponsorPayPlugin_OnInterstitialStatusErrorReceived;
    }

    #region Methods
    /// <summary>
    /// Call this before any other request, because they all pass the returned credentials token.
    /// </summary>
    public void StartPlugin(string userId)
    {
        _log.Warning("----> Starting Plugin");
        _credentialsToken = SponsorPayPlugin.Start(AppId, userId, SecurityToken);
    }

    /// <summary>
    /// Returns silently while an earlier offer wall has not yet produced a result callback.
    /// </summary>
    public void LaunchOfferWall(string customCurrencyName = null, string placementId = null)
    {
        _log.Warning("----> Launching Offer Wall");
        if (_offerWallInTransaction)
        {
            return;
        }
        _offerWallInTransaction = true;
        SponsorPayPlugin.LaunchOfferWall(_credentialsToken, customCurrencyName, placementId);
    }

    /// <summary>
    /// Only refreshes availability through the response or error callback. It sets no
    /// in-transaction flag, so it can be called repeatedly.
    /// </summary>
    public void CheckRewardVideoOffers(string customCurrencyName = null, bool requestVCS = false, string currencyId = null, string placementId = null)
    {
        _log.Warning("----> Checking Rewarded Video");
        SponsorPayPlugin.RequestBrandEngageOffers(_credentialsToken, customCurrencyName, requestVCS, currencyId, placementId);
    }

    /// <summary>
    /// The result arrives through the currency success or failure handler, and both raise
    /// VirtualCurrencyTaken.
    /// </summary>
    public void RequestNewCoins(string placementId, string currencyName = null)
    {
        _log.Warning("----> Requesting New Coins");
        SponsorPayPlugin.RequestNewCoins(_credentialsToken, currencyName, placementId);
    }

    public void CheckInterstitialOffers(string placementId = null)
    {
        _log.Warning("----> Checking  Interstitial");
        SponsorPayPlugin.RequestInterstitialAds(_credentialsToken, placementId);
    }

    /// <summary>
    /// Turns off both plugin notification settings before starting the video. The outcome is then
    /// reported only through the brand engage callbacks and LastAdvertisementShowed.
    /// </summary>
    public void LaunchRewardedVideo()
    {
        _log.Warning("-----> Starting video offer");
        if (_rewardedVideoInTransaction)
        {
            return;
        }
        _rewardedVideoInTransaction = true;
        ShowBrandEngageRewardNotification(false);
        ShowVCSNotifications(false);
        SponsorPayPlugin.StartBrandEngage();
    }

    /// <summary>
    /// Ignored until the previous interstitial has reported a close or status error.
    /// </summary>
    public void LaunchInterstitials()
    {
        _log.Warning("-----> Starting Interstitial offer");
        if (_interstitialInTranstaction)
        {
            return;
        }
        _interstitialInTranstaction = true;
        SponsorPayPlugin.ShowInterstitialAd();
    }

    public void ShowBrandEngageRewardNotification(bool showRewardNotification)
    {
        SponsorPayPlugin.ShowBrandEngageRewardNotification(showRewardNotification);
    }

    public void ShowVCSNotifications(bool showVcsNotification)
    {
        SponsorPayPlugin.ShowVCSNotifications(showVcsNotification);
    }

    /// <summary>
    /// The parameter defaults to false, so a call with no argument turns plugin logging off.
    /// </summary>
    public void EnableLogging(bool isEnable = false)
    {
        SponsorPayPlugin.EnableLogging(isEnable);
    }
    #endregion

    #region Event handlers and methods

    void SponsorPayPlugin_OnNativeExceptionReceived(string message)
    {
        _log.Error("Error ----> " + message);
    }

    /// <summary>
    /// Any result message counts as a successful offer wall, and the launch guard is then released.
    /// </summary>
    public void SponsorPayPlugin_OnOfferWallResultReceived(string message)
    {
        _log.Write("Offer Wall Result ----> " + message);
        FireLastAdvertisementShowed(true, AdSalesData.AdTypes.Offerwall);
        _offerWallInTransaction = false;
    }

    /// <summary>
    /// A request error marks rewarded video unavailable, reports failure and releases the launch
    /// guard.
    /// </summary>
    private void SponsorPayPlugin_OnBrandEngageRequestErrorReceived(string message)
    {
        _log.Error("Error ----> " + message);
        IsRewardedVideoOfferAvaible = false;
        FireLastAdvertisementShowed(false, AdSalesData.AdTypes.RewardedVideo);
        _rewardedVideoInTransaction = false;
    }

    /// <summary>
    /// Only records availability. It raises no event and leaves the transaction flag alone.
    /// </summary>
    public void SponsorPayPlugin_OnBrandEngageRequestResponseReceived(bool offersAvailable)
    {
        _log.Write("Video Offer is avaible ----> " + offersAvailable);
        IsRewardedVideoOfferAvaible = offersAvailable;
        if (offersAvailable)
        {
        }
        else
        {
            _log.Warning("No Video Offer is avaible!!! ");
        }
    }

    public void SponsorPayPlugin_OnBrandEngageResultReceived(string message)
    {
        _log.Write("Show Rewarded Video Result ----> " + message);
        // Only the exact message "CLOSE_FINISHED" counts as a successful view. Any other message
        // reports failure.
        if (message.Equals("CLOSE_FINISHED"))
        {
            FireLastAdvertisementShowed(true, AdSalesData.AdTypes.RewardedVideo);
        }
        else
        {
            FireLastAdvertisementShowed(false, AdSalesData.AdTypes.RewardedVideo);
        }
        _rewardedVideoInTransaction = false;
    }

    /// <summary>
    /// Coroutine helper that waits the given number of seconds and then runs the action. It must be
    /// started through StartCoroutine.
    /// </summary>
    private IEnumerator Wait(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    /// <summary>
    /// This method is called when a VCS request fails.
    /// </summary>
    private void SponsorPayPlugin_OnDeltaOfCoinsRequestFailed(RequestError error)
    {
        _log.Error("Error ----> " + error.Message);
        // The failure payload uses empty name and id and a zero amount.
        FireVirtualCurrencyTaken(false, string.Empty, string.Empty, 0d);
    }

    private void SponsorPayPlugin_OnDeltaOfCoinsReceived(SuccessfulCurrencyResponse response)
    {
        // Stores the response fields in the fields and then forwards the same values to
        // subscribers.
        _deltaOfCoins = response.DeltaOfCoins;
        _currencyId = response.CurrencyId;
        _currencyName = response.CurrencyName;
        FireVirtualCurrencyTaken(true, _currencyName, _currencyId, _deltaOfCoins);
    }

    /// <summary>
    /// This method is called when the interstitial request fails.
    /// </summary>
    private void SponsorPayPlugin_OnInterstitialRequestErrorReceived(string message)
    {
        // Reports failure under AutoVideo and marks interstitials unavailable. The launch guard is
        // released by the status handlers.
        _log.Error("Error ----> "+ message);
        FireLastAdvertisementShowed(false, AdSalesData.AdTypes.AutoVideo);
        IsInterstitialOfferAvaible = false;
    }

    /// <summary>
    /// This method is called when the interstitial request was received.
    /// </summary>
    private void SponsorPayPlugin_OnInterstitialRequestResponseReceived(bool offersAvailable)
    {
        // Only records availability, like the rewarded video response handler.
        _log.Write("Interstitial Offer is avaible ----> "+ offersAvailable);
        IsInterstitialOfferAvaible = offersAvailable;
        if (offersAvailable)
        {
        }
        else
        {
            _log.Warning("No Interstitial Offer is avaible!!! ");
        }
    }

    private void SponsorPayPlugin_OnInterstitialStatusErrorReceived(string message)
    {
        _log.Error("Error ----> " + message);
        FireLastAdvertisementShowed(false, AdSalesData.AdTypes.AutoVideo);
        _interstitialInTranstaction = false;
    }

    /// <summary>
    /// Any close reason counts as a successful interstitial showing.
    /// </summary>
    private void SponsorPayPlugin_OnInterstitialStatusCloseReceived(string closeReason)
    {
        _log.Warning("User Closed Interstitial ----> " + closeReason);
        FireLastAdvertisementShowed(true, AdSalesData.AdTypes.AutoVideo);
        _interstitialInTranstaction = false;
    }

    /// <summary>
    /// Returns true only when the matching case passes, and any other ad type returns false.
    /// RewardedVideo also needs user energy below 90: energy 89 gives true, energy 90 gives false.
    /// Offerwall needs no earlier entry, or more seconds elapsed than AdSalesOfferFrequencyTime:
    /// with a frequency of 300, 600 seconds gives true and 200 seconds gives false.
    /// </summary>
    public bool CheckFyberAdvertisements(AdSalesData.AdTypes adType)
    {
        switch (adType)
        {
            case AdSalesData.AdTypes.AutoVideo:
                if (IsInterstitialOfferAvaible)
                {
                    return true;
                }
                break;
            case AdSalesData.AdTypes.RewardedVideo:
                if (IsRewardedVideoOfferAvaible && _lt.UserData.Energy < 90)
                {
                    return true;
                }
                break;
            case AdSalesData.AdTypes.Offerwall:
                // The ContainsKey check runs first, so the dictionary indexer is reached only when
                // an entry exists.
                if (!_lt.AdSalesController.PanAdSales.Customer.LastAdvertisementShownOn.ContainsKey(adType) ||
                    (LegendaryTeamUtils.LTDateTimeNow- _lt.AdSalesController.PanAdSales.Customer.LastAdvertisementShownOn[adType]).TotalSeconds >
                    _lt.GameServerConstants.AdSalesOfferFrequencyTime)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    private void FireLastAdvertisementShowed(bool isSuccessful, AdSalesData.AdTypes adType)
    {
        // Checking for null avoids invoking an event that has no subscribers.
        if (LastAdvertisementShowed != null)
        {
            LastAdvertisementShowed(isSuccessful, adType);
        }
    }

    private void FireVirtualCurrencyTaken(bool isSuccessful, string currencyName , string currencyId, double coinAmount)
    {
        // Same null guard as FireLastAdvertisementShowed.
        if (VirtualCurrencyTaken != null)
        {
            VirtualCurrencyTaken(isSuccessful, currencyName, currencyId, coinAmount);
        }
    }

    #endregion
}

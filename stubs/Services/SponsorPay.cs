// Stand-in for the SponsorPay (Fyber) ads and offers plug-in: no video, no interstitial, no offer wall, no reward.
using System;
using System.Collections.Generic;

namespace SponsorPay
{
    public class RequestError
    {
        public string Message { get; set; }
    }

    public class SuccessfulCurrencyResponse
    {
        public double DeltaOfCoins { get; set; }
        public string CurrencyId { get; set; }
        public string CurrencyName { get; set; }
    }

    public static class SponsorPayPluginMonoBehaviour
    {
        public static readonly SponsorPayPlugin PluginInstance = new SponsorPayPlugin();
    }

    /// <summary>
    /// Each request answers through its event before it returns: no video and no interstitial
    /// offers, the offer wall cannot open ("ERROR"), and the currency server has no new coins.
    /// </summary>
    public class SponsorPayPlugin
    {
        public event Action<string> OnNativeExceptionReceived;
        public event Action<string> OnOfferWallResultReceived;
        public event Action<bool> OnBrandEngageRequestResponseReceived;
        public event Action<string> OnBrandEngageRequestErrorReceived;
        public event Action<string> OnBrandEngageResultReceived;
        public event Action<SuccessfulCurrencyResponse> OnSuccessfulCurrencyRequestReceived;
        public event Action<RequestError> OnDeltaOfCoinsRequestFailed;
        public event Action<bool> OnInterstitialRequestResponseReceived;
        public event Action<string> OnInterstitialRequestErrorReceived;
        public event Action<string> OnInterstitialStatusCloseReceived;
        public event Action<string> OnInterstitialStatusErrorReceived;

        /// <summary>Every call, as "method argument...", in order.</summary>
        public readonly List<string> StandInCalls = new List<string>();

        public bool ShowsBrandEngageRewardNotification { get; private set; }
        public bool ShowsVCSNotifications { get; private set; }
        public bool LoggingEnabled { get; private set; }

        /// <summary>Returns the credentials token that later requests pass back.</summary>
        public string Start(string appId, string userId, string securityToken)
        {
            StandInCalls.Add("Start " + appId + " " + userId);
            // The token is just the app id and user id joined by a colon, for example "app:42",
            // not one issued by the plug-in's native SDK.
            return appId + ":" + userId;
        }

        public void LaunchOfferWall(string credentialsToken, string currencyName, string placementId)
        {
            StandInCalls.Add("LaunchOfferWall " + credentialsToken);
            if (OnOfferWallResultReceived != null)
                OnOfferWallResultReceived("ERROR");
        }

        public void RequestBrandEngageOffers(string credentialsToken, string currencyName, bool queryVCS, string currencyId, string placementId)
        {
            StandInCalls.Add("RequestBrandEngageOffers " + credentialsToken);
            if (OnBrandEngageRequestResponseReceived != null)
                OnBrandEngageRequestResponseReceived(false);
        }

        public void StartBrandEngage()
        {
            StandInCalls.Add("StartBrandEngage");
            if (OnBrandEngageResultReceived != null)
                OnBrandEngageResultReceived("ERROR");
        }

        public void RequestNewCoins(string credentialsToken, string currencyName, string placementId)
        {
            StandInCalls.Add("RequestNewCoins " + credentialsToken);
            if (OnSuccessfulCurrencyRequestReceived != null)
                OnSuccessfulCurrencyRequestReceived(new SuccessfulCurrencyResponse { DeltaOfCoins = 0, CurrencyId = string.Empty, CurrencyName = currencyName ?? string.Empty });
        }

        public void RequestInterstitialAds(string credentialsToken, string placementId)
        {
            StandInCalls.Add("RequestInterstitialAds " + credentialsToken);
            if (OnInterstitialRequestResponseReceived != null)
                OnInterstitialRequestResponseReceived(false);
        }

        public void ShowInterstitialAd()
        {
            StandInCalls.Add("ShowInterstitialAd");
            if (OnInterstitialStatusErrorReceived != null)
                OnInterstitialStatusErrorReceived("No interstitial ad available");
        }

        /// <summary>
        /// This only stores the choice; nothing is ever shown, since no video plays.
        /// </summary>
        public void ShowBrandEngageRewardNotification(bool showNotification)
        {
            ShowsBrandEngageRewardNotification = showNotification;
        }

        public void ShowVCSNotifications(bool showNotification)
        {
            ShowsVCSNotifications = showNotification;
        }

        public void EnableLogging(bool shouldEnableLogging)
        {
            LoggingEnabled = shouldEnableLogging;
        }
    }
}

/*
 * Decides whether an ad of a given type may be shown and, if so, raises an event naming the
 * provider that should show it. ShowAdvertisement calls CheckAllRequirements, which first applies
 * gating rules read from the ad's settings for the customer's Dependancy. Interstitials are gated
 * on level, levels played this session, frequency and paying status; video is gated on cooldown
 * and level. It then walks the providers in priority order and stores the first available one in
 * _provider, which ShowAdvertisementOfProvider passes to ShowAdvertisementOfProviderReady
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using LegendaryLibrary.Models.General.AdSalesData;
using LegendaryLibrary.Models.General.AdSalesData.Enums;

namespace Assets.Dranolio.PanAdSales
{
    public class PanAdSales : UnityEngine.MonoBehaviour
    {
        public PanLog.PanLog Log = new PanLog.PanLog("PanAdSales", DebugLevels.Error);
        public PanCustomer Customer;
        /// <summary>
        /// Every AdTypes value passed in needs an entry here, because the indexer throws
        /// KeyNotFoundException for a missing key.
        /// </summary>
        public Dictionary<AdTypes, PanAdvertisement> Advertisements;

        /// <summary>
        /// Overwritten by each CheckAllRequirements call, and null when no provider passed its
        /// check.
        /// </summary>
        private PanProvider _provider; 
     
        public event Action<AdTypes, PanProvider> ShowAdvertisementOfProviderReady;
        public event Action<AdTypes, PanProvider> CheckAdvertisementOfProviderReady; 

        /// <summary>
        /// Ad types other than the three handled cases pass with no checks, and any threshold of
        /// zero or less turns its rule off.
        /// </summary>
        public bool CheckAdvertisementRequirements (AdTypes adType)
        {
            var ad = this.Advertisements[adType];

            switch (adType)
            {
                case AdTypes.Interstitial:
                case AdTypes.InterstitialVideo:
                    var minLevel = ad.GetInterstitialMinRequiredUserLevel (Customer.Dependancy);
                    if (minLevel > 0 && Customer.MaxAchievedLevel < minLevel)
                    {
                        Log.Write ("This ad is not served to users below level  " + minLevel);
                        return false;
                    }

                    var minLevelPerSession = ad.GetInterstitialMinRequiredLevelsPerSession (Customer.Dependancy);
                    if (minLevelPerSession > 0 && Customer.LevelPlayedInCurrentSession < minLevelPerSession)
                    {
                        Log.Write ("This ad is not served until user plays " + minLevelPerSession +
                                   " level in current session");
                        return false;
                    }

                    var frequency = ad.GetInterstitialFrequency (Customer.Dependancy);
                    // With frequency 3, the check passes when LevelPlayedInCurrentSession is 0, 3
                    // or 6, while at 4 the remainder is 1 and the ad is blocked.
                    if (frequency > 0 && Customer.LevelPlayedInCurrentSession%frequency != 0)
                    {
                        Log.Write ("This ad is not served until frequency of " + frequency +
                                   " is satisfied. Current LevelPlayedInCurrentSession is " +
                                   Customer.LevelPlayedInCurrentSession);
                        return false;
                    }

                    var isShownToPaidUser = ad.GetInterstitialIsShownToPaidUser (Customer.Dependancy);
                    // Paying users are blocked only when the settings say this ad is not shown to
                    // them.
                    if (!isShownToPaidUser && Customer.IsPayingUser)
                    {
                        Log.Write ("This ad is not served to paying users");
                        return false;
                    }
                    break;
                case AdTypes.Video:
                    var cooldown = ad.GetVideoCooldown (Customer.Dependancy);
                    // The check passes when no show time is recorded for this type; with a
                    // cooldown of 30 and a last show 12 seconds ago it is blocked.
                    if (cooldown > 0 && Customer.LastAdvertisementShownOn != null &&
                        Customer.LastAdvertisementShownOn.ContainsKey (adType))
                        if ((LegendaryTeamUtils.LTDateTimeNow - Customer.LastAdvertisementShownOn[adType]).TotalSeconds <
                            cooldown)
                        {
                            Log.Write ("This ad is not served until " + cooldown + " seconds cooldown period "+((LegendaryTeamUtils.LTDateTimeNow - Customer.LastAdvertisementShownOn[adType]).TotalSeconds) + " -<> "+Customer.LastAdvertisementShownOn[adType]);
                            return false;
                        }

                    var videoMinLevel = ad.GetVideoMinRequiredUserLevel (Customer.Dependancy);
                    if (videoMinLevel > 0 && Customer.MaxAchievedLevel < videoMinLevel)
                    {
                        Log.Write ("This ad is not served to users below level " + videoMinLevel);
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns the highest-priority provider whose availability check passes, or null if none
        /// passes or the list is empty.
        /// </summary>
        private PanProvider FindProvider (AdTypes adType)
        {
            var ad = this.Advertisements[adType];
            var providers = ad.GetProvidersOrderedByPriority(Customer.Dependancy);

            // The first provider is logged before any check, even though it may later fail and a
            // lower-priority one be chosen.
            if (providers.Count > 0)
                Log.Warning("Showing with" + providers.First().ProviderId);

            foreach (var provider in providers)
            {
                if (CheckProviderAdvertisements (adType, provider))
                    return provider;
            }
            
            return null;
        }

        /// <summary>
        /// Only Fyber is checked, through the global LegendaryTeam instance; any other provider id
        /// returns false, so FindProvider skips it.
        /// </summary>
        private bool CheckProviderAdvertisements (AdTypes adType, PanProvider provider)
        {
            switch (provider.ProviderId)
            {
                case ProviderIds.Fyber:
                    return LegendaryTeam.Instance.AdSalesController.FyberController.CheckFyberAdvertisements (adType);
            }

            return false;
        }

        #region Checks

        /// <summary>
        /// Provider lookup happens only after the gating rules pass, and it replaces _provider as a
        /// side effect.
        /// </summary>
        public bool CheckAllRequirements (AdTypes adType)
        {
            if (!CheckAdvertisementRequirements (adType))
            {
                Log.Write ("No need to show " + adType);
                return false;
            }

            _provider = FindProvider (adType);

            if (_provider == null)
            {
                Log.Write ("No provider is found");
                return false;
            }
            return true;
        }

#endregion

        /// <summary>
        /// This method validates all requirements and if everything goes well it shows the ad
        /// </summary>
        public void ShowAdvertisement (AdTypes adType)
        {
            if (!CheckAllRequirements (adType))
                return;

            // Relies on _provider having just been set by CheckAllRequirements in this same call.
            ShowAdvertisementOfProvider (adType, _provider);
        }

        /// <summary>
        /// This method shows advertisement on appropriate provider, All requirements MUST CHECKED BEFORE this command
        /// </summary>
        private void ShowAdvertisementOfProvider (AdTypes adType, PanProvider provider)
        {
            Log.Write ("Show "+adType+" via "+provider.ProviderId);

            // With no subscribers nothing more happens, because this class only logs and raises
            // the event and does not display the ad itself.
            if (ShowAdvertisementOfProviderReady != null)
                ShowAdvertisementOfProviderReady (adType, provider);
        }
    
    }
}

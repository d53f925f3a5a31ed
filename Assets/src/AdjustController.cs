/*
 * Records where a player's install came from and reports gameplay milestones to the Adjust SDK.
 * Start subscribes to game, tutorial and payment events, reloads any attribution saved in
 * AdjustIds.json under the persistent data folder, launches the SDK in production mode and
 * registers AdjustResponseDelegate. The delegate turns an attribution response into a refer id, a
 * sub id and the IsOrganic flag, and writes all three back to that same file, so the next launch
 * starts from them. HandleUrl fills the same properties from a URL's query string instead. Each
 * event handler looks up its token in EventTokens and calls trackEvent on the Adjust component.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using Newtonsoft.Json;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanInAppBilling.Models;

public class AdjustController : MonoBehaviour
{
    private PanLog _log = new PanLog("AdjustController", DebugLevels.Error);

    /// <summary>
    /// Cached in Awake; Start relies on it already being set, because Unity runs Awake before
    /// Start.
    /// </summary>
    private LegendaryTeam _lt;

    /// <summary>
    /// Built from the first colon-separated part of the tracker name plus the campaign, or taken
    /// from a URL's refid parameter.
    /// </summary>
    public string AdjustReferId { get; set; }
    public string AdjustSubReferId { get; set; }
    public string AdjustFacebookBookmarkSource { get; set; }

    /// <summary>
    /// Must be assigned before Start, which launches the SDK through it and routes its responses to
    /// AdjustResponseDelegate.
    /// </summary>
    public Adjust Adjust;
    /// <summary>
    /// True when the tracker name, or a URL's refer id, equals AdjustOrganicName exactly, including
    /// its case.
    /// </summary>
    public bool IsOrganic = false;

    //Status Codes
    public string AdjustOrganicRefId = "0";
    public string AdjustFacebookOrganicRefId = "1";
    public string AdjustOrganicMobileRefId = "2";
    public string AdjustOrganicMobileFacebookRefId = "3";

    //STRINGS
    string _webPlayerRefIdParseString = "refid=";
    /// <summary>
    /// HandleUrl matches these case-insensitively and anywhere inside a query parameter, not only
    /// at its start.
    /// </summary>
    string _webPlayerSubIdParseString = "subid=";
    string _webPlayerFacebookBookmarkSourceString = "fb_source=";

    public string AdjustOrganicName = "Organic";
    public string AdjustFacebookInstallsName = "Facebook Installs";

    /// <summary>
    /// Handlers index this directly, so every event type they send needs an entry here; None has
    /// none, and Game_EndStageCompleted returns before ever looking it up.
    /// </summary>
    public Dictionary<AdjustEventTypes, string> EventTokens = new Dictionary<AdjustEventTypes, string>()
    {
        { AdjustEventTypes.TutorialCompleted, "TUTORIAL_COMPLETED_EVENT_TOKEN" },
        { AdjustEventTypes.TutorialStepChanged, "TUTORIAL_STEP_CHANGED_EVENT_TOKEN" },
        { AdjustEventTypes.ReachedZone2, "REACHED_ZONE2_EVENT_TOKEN" },
        { AdjustEventTypes.ReachedZone3, "REACHED_ZONE3_EVENT_TOKEN" },
        { AdjustEventTypes.ReachedZone4, "REACHED_ZONE4_EVENT_TOKEN" },
        { AdjustEventTypes.ReachedZone5, "REACHED_ZONE5_EVENT_TOKEN" },
        { AdjustEventTypes.FirstPayment, "FIRST_PAYMENT_EVENT_TOKEN" },
        { AdjustEventTypes.Register, "REGISTER_EVENT_TOKEN" },
        { AdjustEventTypes.FirstLogin, "FIRST_LOGIN_EVENT_TOKEN" },
        { AdjustEventTypes.SecondLogin, "SECOND_LOGIN_EVENT_TOKEN" }
    };

    void Awake()
    {
        _lt = LegendaryTeam.Instance;
    }

    void Start()
    {
        _log.Write("Adjust Controller.cs : Entered To Start", string.Empty);
        AddAllEventListeners();
        // The file exists only after an earlier AdjustResponseDelegate run has saved it.
        if (File.Exists(Path.Combine(Application.persistentDataPath, "AdjustIds.json")))
        {
            // Loading happens before the SDK launches, so a saved refer id is already set when the
            // delegate's filter checks it.
            var oPacket = JSONObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "AdjustIds.json")));
            AdjustReferId = oPacket.GetString("AdjustRefId");
            AdjustSubReferId = oPacket.GetString("AdjustSubReferId");
            IsOrganic = oPacket.GetBoolean("IsOrganic");
        }
        Adjust.appDidLaunch(
            Adjust.appToken, 
            com.adjust.sdk.AdjustUtil.AdjustEnvironment.Production, 
            com.adjust.sdk.AdjustUtil.LogLevel.Info, 
            false);
        Adjust.setResponseDelegate(AdjustResponseDelegate, "Adjust");
    }

    public void AdjustResponseDelegate(com.adjust.sdk.ResponseData responseData)
    {
        _log.Write("activitykind --> " + responseData.activityKindString, String.Empty);
        // Attribution and SessionParams responses are always processed, and a null kind never is.
        // Any other kind is processed only while no refer id is known: an Event response after a
        // refer id has been saved is ignored, while the same response on a first run goes through.
        if (responseData.activityKind == null || (responseData.activityKind != com.adjust.sdk.ResponseData.ActivityKind.Attribution && responseData.activityKind != com.adjust.sdk.ResponseData.ActivityKind.SessionParams && !string.IsNullOrEmpty(AdjustReferId)))
        {
            return;
        }
        _log.Write("Was success? --> " + responseData.success, String.Empty);
        _log.Write("Will retry? --> " + responseData.willRetry, String.Empty);
        // "na" marks a field the response did not carry; the checks below turn these markers into
        // defaults.
        string trackerName = "na";
        string adGroup = "na";
        string creative = "na";
        string campaign = "na";
        if (!string.IsNullOrEmpty(responseData.activityKindString))
        {
            _log.Write("activitykind " + responseData.activityKindString, String.Empty);
        }
        if (responseData.trackerName != null)
        {
            _log.Write("trackerName " + responseData.trackerName, String.Empty);
            trackerName = responseData.trackerName;
        }
        if (responseData.trackerToken != null)
        {
            _log.Write("trackerToken " + responseData.trackerToken, String.Empty);
        }
        if (responseData.network != null)
        {
            _log.Write("network " + responseData.network, String.Empty);
        }
        if (responseData.campaign != null)
        {
            _log.Write("campaign " + responseData.campaign, String.Empty);
            campaign = responseData.campaign;
        }
        if (responseData.adgroup != null)
        {
            _log.Write("adgroup " + responseData.adgroup, String.Empty);
            adGroup = responseData.adgroup;
        }
        if (responseData.creative != null)
        {
            _log.Write("creative " + responseData.creative, String.Empty);
            creative = responseData.creative;
        }
        if (responseData.error != null)
        {
            _log.Write("error " + responseData.error, String.Empty);
        }
        // A response without a tracker name counts as organic.
        if (trackerName.Equals("na")) { trackerName = AdjustOrganicName; }
        IsOrganic = (trackerName == AdjustOrganicName);
        // Example: tracker "Ads:Spring" with campaign "Spring" gives "Ads", then "Ads_Spring" once
        // the campaign is appended.
        AdjustReferId = SplitRefererId(trackerName);
        if (!campaign.Equals("na"))
        {
            AdjustReferId += string.Format("_{0}", campaign);
        }
        // The sub id is empty only when both parts are missing. If just one is present, the other
        // stays as "na", so ad group "g1" with no creative gives "g1_na".
        if (adGroup.Equals("na") && creative.Equals("na"))
        {
            AdjustSubReferId = String.Empty;
        }
        else
        {
            AdjustSubReferId = String.Format("{0}_{1}", adGroup, creative);
        }
        
        _log.Write("Adjust Refer Id Last --> " + AdjustReferId + "AdjustSubReferId Last--> " + AdjustSubReferId, String.Empty);
        var oPacket = new JSONObject();
        oPacket.Add("AdjustRefId", AdjustReferId);
        oPacket.Add("AdjustSubReferId", AdjustSubReferId);
        // The assignment inside Add stores the same value already computed a few lines above.
        oPacket.Add("IsOrganic", IsOrganic = (trackerName == AdjustOrganicName));
        // Overwrites the file on every processed response, so the most recent attribution is what
        // Start reloads.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "AdjustIds.json"), oPacket.ToString());
    }

    /// <summary>
    /// Returns the text before the first colon, because the loop stops after one element. Split
    /// always yields at least one element, so text without a colon, or an empty string, comes back
    /// unchanged.
    /// </summary>
    string SplitRefererId(string refIdToSplit)
    {
        var returnString = refIdToSplit;
        var splits = returnString.Split(':');
        foreach (var split in splits)
        {
            _log.Warning("Splited String --> " + split, String.Empty);
            returnString = split;
            break;
        }
        return returnString;
    }

    /// <summary>
    /// Payment is hooked only if it exists when this runs. Each call adds another subscription, so
    /// this should be paired with RemoveAllEventListeneres.
    /// </summary>
    public void AddAllEventListeners()
    {
        _lt.Game.AuthenticationCompleted += Game_AuthenticationCompleted;
        _lt.Game.RegistrationCompleted += Game_RegistrationCompleted;
        _lt.Game.EndStageCompleted += Game_EndStageCompleted;
        _lt.TutorialStepChanged += LT_TutorialStepChanged;
        if (_lt.Payment != null)
        {
            _lt.Payment.PaymentSuccessful += Payment_PaymentSuccessful;
        }
    }

    public void RemoveAllEventListeneres()
    {
        _lt.Game.AuthenticationCompleted -= Game_AuthenticationCompleted;
        _lt.Game.RegistrationCompleted -= Game_RegistrationCompleted;
        _lt.Game.EndStageCompleted -= Game_EndStageCompleted;
        _lt.TutorialStepChanged -= LT_TutorialStepChanged;
        if (_lt.Payment != null)
        {
            _lt.Payment.PaymentSuccessful -= Payment_PaymentSuccessful;
        }
        
    }

    private void Payment_PaymentSuccessful(PaymentCompletedEventArgs paymentCompletedEventArgs)
    {
        // The first-payment event is sent only while the PanPlayerPrefs flag StoreFirstPayment
        // reads false; the flag defaults to false when it is absent.
        if (!PanPlayerPrefs.GetBool("StoreFirstPayment", false))
        {
            var parameters = new Dictionary<string, string>(2);
            parameters.Add("ItemId", paymentCompletedEventArgs.ItemID);
            parameters.Add("Price", paymentCompletedEventArgs.Price);
            Adjust.trackEvent(EventTokens[AdjustEventTypes.FirstPayment], null);
        }
    }

    void LT_TutorialStepChanged(TutorialSteps step)
    {
        _log.Warning("LT_TutorialStepChanged : --------------------------------> " + step, String.Empty);
        // A Completed step sends TutorialCompleted first, and then the same step-changed event
        // that every step sends.
        if (step == TutorialSteps.Completed)
        {
            Adjust.trackEvent(EventTokens[AdjustEventTypes.TutorialCompleted], null);
        }
        var parameters = new Dictionary<string, string>(1);
        parameters.Add("Step", step.ToString());
        Adjust.trackEvent(EventTokens[AdjustEventTypes.TutorialStepChanged], parameters);
    }

    /// <summary>
    /// Only successful stage ends count.
    /// </summary>
    void Game_EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting, List<LegendaryLibrary.Models.General.MapData.Tasks.StageTask> completedTasks, LegendaryLibrary.Models.General.SpecialRewardBox.SpecialRewardBox rewardBox)
    {
        if (!isSuccessful) { return; }

        //TRACK EVENTS
        AdjustEventTypes et= AdjustEventTypes.None;
        // The check uses the player's stored highest map id, not the stage just played. An id of
        // exactly 5, 10, 15 or 20 maps to zones 2 to 5, so an id of 10 sends ReachedZone3, while
        // an id of 7 sends nothing.
        if (_lt.UserData.MaxAchievedMapId == 5) { et = AdjustEventTypes.ReachedZone2; }
        if (_lt.UserData.MaxAchievedMapId == 10) { et = AdjustEventTypes.ReachedZone3; }
        if (_lt.UserData.MaxAchievedMapId == 15) { et = AdjustEventTypes.ReachedZone4; }
        if (_lt.UserData.MaxAchievedMapId == 20) { et = AdjustEventTypes.ReachedZone5; }
        if (et == AdjustEventTypes.None) return;
        Adjust.trackEvent(EventTokens[et], null);
        var parameters = new Dictionary<string, string>(2);
        parameters.Add("Stage", _lt.UserData.MaxAchievedMapId.ToString());
        parameters.Add("Difficulty", _lt.UserData.MaxAchievedMapMode.ToString());
    }

    void Game_AuthenticationCompleted(bool isSuccessful, string userId)
    {
        if (!isSuccessful) { return; }
        // The count stays 0, so no event is sent, unless the accesstoken.json key exists. A count
        // of 1 sends FirstLogin, 2 sends SecondLogin, and any other value sends nothing.
        int loginCount = 0;
        if (PlayerPrefs.HasKey("accesstoken.json"))
        {
            loginCount = PlayerPrefs.GetInt("LoginCount", loginCount);
        }

        if (loginCount == 1)
        {
            Adjust.trackEvent(EventTokens[AdjustEventTypes.FirstLogin], null);
        }
        if (loginCount == 2)
        {
            Adjust.trackEvent(EventTokens[AdjustEventTypes.SecondLogin], null);
        }
    }

    void Game_RegistrationCompleted(bool isSuccessful, string userId)
    {
        // On success this sends the Register event, with the new user id attached as a parameter.
        if (!isSuccessful) { return; }
        _log.Warning("Registered : --------------------------------> " + userId, String.Empty);
        var parameters = new Dictionary<string, string>(2);
        parameters.Add("UserId", userId);
        Adjust.trackEvent(EventTokens[AdjustEventTypes.Register], parameters);
    }

    public void HandleUrl(string result)
    {
        if (string.IsNullOrEmpty(result)) { return; }
        _log.Warning("Adjust Handling Url ----------> " + result, String.Empty);
        Uri uri;

        // Empty or non-absolute input leaves every property unchanged.
        if (!Uri.TryCreate(result, UriKind.Absolute, out uri)) { return; }
        var qs = uri.Query;
        // Query starts with '?', so splitting on it as well leaves an empty first element that
        // matches nothing. For example "?refid=ABC&subid=x" gives "", "refid=ABC" and "subid=x".
        var paramsParts = qs.Split('?', '&');
        var refId = "na";
        var subId = "na";
        var fbSource = "na";
        foreach (var param in paramsParts)
        {
            // Values are lower-cased before the prefix is removed, so refid=ABC yields "abc". The
            // refid test runs first, so a parameter containing both prefixes is treated as refid.
            if (param.ToLower().IndexOf(_webPlayerRefIdParseString.ToLower(), StringComparison.Ordinal) != -1) { refId = param.ToLower().Replace(_webPlayerRefIdParseString.ToLower(), string.Empty); }
            else if (param.ToLower().IndexOf(_webPlayerSubIdParseString.ToLower(), StringComparison.Ordinal) != -1) { subId = param.ToLower().Replace(_webPlayerSubIdParseString.ToLower(), string.Empty); }
            else if (param.ToLower().IndexOf(_webPlayerFacebookBookmarkSourceString.ToLower(), StringComparison.Ordinal) != -1) { fbSource = param.ToLower().Replace(_webPlayerFacebookBookmarkSourceString.ToLower(), string.Empty); }
        }
        // Defaults: no refid means organic, no subid falls back to fb_source, and no fb_source
        // gives an empty string. A URL with only fb_source=bookmark gives refer id "Organic" and
        // sub id "bookmark_fb"; a URL with none of the three gives "_fb".
        if (fbSource.Equals("na")) { fbSource = string.Empty; }
        if (refId.Equals("na")) { refId = AdjustOrganicName; }
        if (subId.Equals("na")) { subId = fbSource; }
        _log.Warning("refId ---->" + refId + Environment.NewLine + "subId ---->" + subId + Environment.NewLine + "fbSource ---> " + fbSource, String.Empty);
        // A URL carrying refid=organic lower-cases to "organic", which does not equal "Organic",
        // so it is not marked organic.
        IsOrganic = (refId == AdjustOrganicName);
        AdjustReferId = refId;
        AdjustSubReferId = String.Format("{0}_fb", subId);
        AdjustFacebookBookmarkSource = fbSource;
    }
}

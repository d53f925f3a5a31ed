using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Used to rate app and log it.
/// </summary>
public class PanRating : MonoBehaviour
{
    #region Constants

    private const float _speedOpenOfWindow = 2f;
    private const float _speedCloseOfWindow = 4f;

    #endregion

    #region Unity Inspector

    public Transform Step1Transform;
    public Transform Step2PositiveTransform;
    public Transform Step2NegativeTransform;
    public Transform PanRateWindow;

    public Transform ButtonPositive;
    public Transform ButtonNegative;
    public Transform ButtonNeutral;
    public Transform ButtonNotNow;

    public Transform ButtonRate;
    public Transform ButtonRateNoThanks;
    public Transform ButtonRateRemindMe;

    public Transform ButtonFeedBack;
    public Transform ButtonFeedBackNoThanks;

    public Transform Transparency;
    public bool OpenRatingInStart;

    public string IosAppId = string.Empty;
    public string AndroidBundleId = string.Empty;

    #endregion

    public int MinCountToOpenRating = 4;
    public float RemindMeLaterHour = 48f;

    private readonly Vector3 _scaleCloseOfWindow = Vector3.one * 0.8f;
    private readonly Vector3 _scaleOpenOfWindow = Vector3.one * 0.8f;

    #region Private Variables

    private int _openCount;
    private DateTime _lastRatedTime;
    private bool _remindMeLater;
    private bool _willBeAsking;
    private PlayerFeedbacks _lastFeedback;
    #endregion

    #region Public Instance

    /// <summary>
    /// Instance of PanRating.
    /// </summary>
    public static PanRating Instance { get; set; }

    #endregion

    #region Enums

    /// <summary>
    /// Enum representing the Player Feedbacks.
    /// </summary>
    public enum PlayerFeedbacks
    {
        None,
        Positive,
        Neutral,
        Negative
    }

    /// <summary>
    /// Enum representing the Rating results.
    /// </summary>
    public enum RatingResults
    {
        Rated,
        SentFeedback,
        NoThanks,
        NotNow
    }

    #endregion

    #region Events

    /// <summary>
    /// Fires when rating operation is completed.
    /// </summary>
    public event Action<PlayerFeedbacks, RatingResults> RatingCompleted;

    /// <summary>
    /// Fires when rating pan is closed.
    /// </summary>
    public event Action RatingClosed;

    #endregion

    #region Unity Methods

    private void Awake()
    {
        // The last PanRating to wake becomes the shared instance; a second copy in a scene
        // replaces the first.
        Instance = this;
    }

    private void Start()
    {
        // LoadVariables must run before InitializePanRating because the open check reads the
        // loaded counters.
        LoadVariables();

        if (OpenRatingInStart)
        {
            InitializePanRating();
        }

        UIEventListener.Get(ButtonPositive.gameObject).onClick += PositiveFeedback;
        UIEventListener.Get(ButtonNegative.gameObject).onClick += NegativeFeedBack;
        UIEventListener.Get(ButtonNeutral.gameObject).onClick += NeutralFeedBack;
        UIEventListener.Get(ButtonNotNow.gameObject).onClick += RemindMeLater;

        UIEventListener.Get(ButtonRate.gameObject).onClick += RateNow;
        UIEventListener.Get(ButtonRateNoThanks.gameObject).onClick += NoThanks;
        UIEventListener.Get(ButtonRateRemindMe.gameObject).onClick += RemindMeLater;

        UIEventListener.Get(ButtonFeedBack.gameObject).onClick += SendFeedback;
        UIEventListener.Get(ButtonFeedBackNoThanks.gameObject).onClick += NoThanks;
    }

    #endregion

    #region Action Methods

    /// <summary>
    /// Fires the rating completed.
    /// </summary>
    /// <param name="feedback">The feedback.</param>
    /// <param name="result">The result.</param>
    private void FireRatingCompleted(PlayerFeedbacks feedback, RatingResults result)
    {
        if (RatingCompleted != null)
            RatingCompleted(feedback, result);
    }

    /// <summary>
    /// Fires the rating closed.
    /// </summary>
    private void FireRatingClosed()
    {
        if (RatingClosed != null)
            RatingClosed();
    }

    #endregion

    #region Controller Methods

    /// <summary>
    /// Positives the feedback.
    /// </summary>
    /// <param name="go">The go.</param>
    private void PositiveFeedback(GameObject go)
    {
        Step1Transform.gameObject.SetActive(false);
        Step2PositiveTransform.gameObject.SetActive(true);
        _lastFeedback = PlayerFeedbacks.Positive;
    }

    /// <summary>
    /// Neutrals the feedback.
    /// </summary>
    /// <param name="go">The go.</param>
    private void NeutralFeedBack(GameObject go)
    {
        Step1Transform.gameObject.SetActive(false);
        Step2NegativeTransform.gameObject.SetActive(true);
        _lastFeedback = PlayerFeedbacks.Neutral;
    }

    /// <summary>
    /// Negatives the feed back.
    /// </summary>
    /// <param name="go">The go.</param>
    private void NegativeFeedBack(GameObject go)
    {
        Step1Transform.gameObject.SetActive(false);
        Step2NegativeTransform.gameObject.SetActive(true);
        _lastFeedback = PlayerFeedbacks.Negative;
    }

    /// <summary>
    /// Rates the now.
    /// </summary>
    /// <param name="go">The go.</param>
    private void RateNow(GameObject go)
    {
        try
        {
            // Only the Android store link is built here; IosAppId is not read anywhere in this
            // class.
            Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}",
                    AndroidBundleId));
        }
        catch (Exception)
        {
            Debug.LogError("Error. Please check your Android bundle id or Iphone app id fields in prefab and try again.");
        }


        // Rating turns asking off for good, because SaveVariables persists both flags as false.
        _willBeAsking = false;
        _remindMeLater = false;
        CloseWindow();
        SaveVariables();
        FireRatingCompleted(PlayerFeedbacks.Positive, RatingResults.Rated);
    }

    /// <summary>
    /// Sends the feedback.
    /// </summary>
    /// <param name="go">The go.</param>
    private void SendFeedback(GameObject go)
    {
        _willBeAsking = false;
        _remindMeLater = false;
        
        CloseWindow();
        SaveVariables();
        FireRatingCompleted(_lastFeedback, RatingResults.SentFeedback);
    }

    /// <summary>
    /// No thanks.
    /// </summary>
    /// <param name="go">The go.</param>
    private void NoThanks(GameObject go)
    {
        _willBeAsking = false;
        _remindMeLater = false;

        CloseWindow();
        SaveVariables();
        FireRatingCompleted(_lastFeedback, RatingResults.NoThanks);
    }

    /// <summary>
    /// Remind me later.
    /// </summary>
    /// <param name="go">The go.</param>
    private void RemindMeLater(GameObject go)
    {
        // Keeping asking on and setting the reminder makes the open check wait RemindMeLaterHour
        // hours from the time SaveVariables stamps next.
        _willBeAsking = true;
        _remindMeLater = true;

        CloseWindow();
        SaveVariables();
        FireRatingCompleted(_lastFeedback, RatingResults.NotNow);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Checks app rating, if app opened count bigger than minimum or user didn't make remind later selection
    /// window opens. Should be controlled manually as long as there is no method to control it automatically.
    /// </summary>
    ///  <param name="forceToOpen">If it is true ignore "will be ask" and "min count to open rating" parameters and jus opens the window.</param>
    public void InitializePanRating(bool forceToOpen = false)
    {
        // The window opens only when asking is still on, the app has been opened at least
        // MinCountToOpenRating times, and a pending reminder has waited RemindMeLaterHour hours
        // since the last save. With defaults of 4 and 48, the fourth launch can show it, and after
        // "remind me" it can show again two days later.
        if (!forceToOpen 
            &&(!_willBeAsking || _openCount < MinCountToOpenRating 
              || (_remindMeLater && (LegendaryTeamUtils.LTDateTimeNow - _lastRatedTime).TotalHours < RemindMeLaterHour)))
        {
            // RatingClosed also fires when the window is skipped, so listeners waiting on it are
            // never left hanging.
            FireRatingClosed();
            return;
        }

        OpenWindow();
    }

    #endregion

    #region Window Methods

    /// <summary>
    /// Opens this instance.
    /// </summary>
    public void OpenWindow()
    {
        var openAnimationBag = new Hashtable();
        var scaleFromIhashtables = new Hashtable();
        scaleFromIhashtables.Add("gameObject", PanRateWindow.gameObject);
        scaleFromIhashtables.Add("willInactive", false);
        // The current position and scale are stored so FireAnimationCompleted can restore them
        // after the close tween shrinks the window.
        scaleFromIhashtables.Add("oldPosition", PanRateWindow.transform.localPosition);
        scaleFromIhashtables.Add("oldScale", PanRateWindow.transform.localScale);

        openAnimationBag.Add("scale", _scaleOpenOfWindow);
        openAnimationBag.Add("easeType", Assets.Plugins.Pixelplacement.iTween.iTween.EaseType.easeOutBack);
        openAnimationBag.Add("speed", _speedOpenOfWindow);
        openAnimationBag.Add("oncomplete", "FireAnimationCompleted");
        openAnimationBag.Add("oncompleteparams", scaleFromIhashtables);
        openAnimationBag.Add("onCompleteTarget", gameObject);

        PanRateWindow.gameObject.SetActive(true);
        Transparency.gameObject.SetActive(true);
        // ScaleFrom starts the window at 0.8 scale and grows it back to its current scale, so the
        // window must be active before the tween starts.
        Assets.Plugins.Pixelplacement.iTween.iTween.ScaleFrom(PanRateWindow.gameObject, openAnimationBag);
    }

    /// <summary>
    /// Closes this instance.
    /// </summary>
    public void CloseWindow()
    {
        var closeAnimationBag = new Hashtable();
        var scaleByIhashtables = new Hashtable();
        scaleByIhashtables.Add("gameObject", PanRateWindow.gameObject);
        scaleByIhashtables.Add("willInactive", true);
        scaleByIhashtables.Add("oldPosition", PanRateWindow.transform.localPosition);
        scaleByIhashtables.Add("oldScale", PanRateWindow.transform.localScale);

        // ScaleBy multiplies the current scale by 0.8, so the saved old scale is what undoes it
        // when the animation ends.
        closeAnimationBag.Add("amount", _scaleCloseOfWindow);
        closeAnimationBag.Add("easeType", Assets.Plugins.Pixelplacement.iTween.iTween.EaseType.easeInOutBack);
        closeAnimationBag.Add("speed", _speedCloseOfWindow);
        closeAnimationBag.Add("oncomplete", "FireAnimationCompleted");
        closeAnimationBag.Add("oncompleteparams", scaleByIhashtables);
        closeAnimationBag.Add("onCompleteTarget", gameObject);

        Assets.Plugins.Pixelplacement.iTween.iTween.ScaleBy(PanRateWindow.gameObject, closeAnimationBag);
    }

    /// <summary>
    /// Fires the animation completed.
    /// </summary>
    /// <param name="parameterHashtables">The parameter hashtables.</param>
    private void FireAnimationCompleted(Hashtable parameterHashtables)
    {
        var gameObject = (GameObject)parameterHashtables["gameObject"];
        var willInactive = (bool)parameterHashtables["willInactive"];
        var oldPosition = (Vector3)parameterHashtables["oldPosition"];
        var oldScale = (Vector3)parameterHashtables["oldScale"];

        // Only the close animation passes willInactive as true; when the open animation ends,
        // nothing happens.
        if (willInactive)
        {
            gameObject.gameObject.SetActive(false);
            Transparency.gameObject.SetActive(false);
            gameObject.transform.localPosition = oldPosition;
            gameObject.transform.localScale = oldScale;
        }
        if (willInactive)
        {
            Step2NegativeTransform.gameObject.SetActive(false);
            Step2PositiveTransform.gameObject.SetActive(false);
            // The steps go back to step 1 so the next opening starts at the first question.
            Step1Transform.gameObject.SetActive(true);
            FireRatingClosed();
        }
    }

    #endregion

    #region PlayerPrefs

    /// <summary>
    /// Saves the variables.
    /// </summary>
    private void SaveVariables()
    {
        // Every save stamps the current time, so the reminder delay counts from the last save.
        _lastRatedTime = LegendaryTeamUtils.LTDateTimeNow;

        PlayerPrefs.SetInt("PanRateOpenCount", _openCount);
        // The time is written with the default ToString and read back with DateTime.Parse, so both
        // must use the same culture format.
        PlayerPrefs.SetString("PanRateLastRatedTime", _lastRatedTime.ToString());
        PanPlayerPrefs.SetBool("PanRateRemindMeLater", _remindMeLater);
        PanPlayerPrefs.SetBool("PanRateWillBeAsking", _willBeAsking);
    }

    /// <summary>
    /// Loads the variables.
    /// </summary>
    private void LoadVariables()
    {
        _openCount = PlayerPrefs.GetInt("PanRateOpenCount", 0);
        if (!DateTime.TryParse(PlayerPrefs.GetString("PanRateLastRatedTime", LegendaryTeamUtils.LTDateTimeNow.ToString()), out _lastRatedTime))
            _lastRatedTime = LegendaryTeamUtils.LTDateTimeNow;
        _remindMeLater = PanPlayerPrefs.GetBool("PanRateRemindMeLater", false);
        _willBeAsking = PanPlayerPrefs.GetBool("PanRateWillBeAsking", true);

        // The count is raised once per Start and saved at once, so every launch counts even when
        // the window is not shown.
        _openCount++;

        PlayerPrefs.SetInt("PanRateOpenCount", _openCount);
    }

    /// <summary>
    /// Deletes the player pref keys.
    /// </summary>
    private void DeletePlayerPrefKeys()
    {
        PlayerPrefs.DeleteKey("PanRateOpenCount");
        PlayerPrefs.DeleteKey("PanRateLastRatedTime");
        PlayerPrefs.DeleteKey("PanRateRemindMeLater");
        PlayerPrefs.DeleteKey("PanRateWillBeAsking");
    }

    #endregion
}

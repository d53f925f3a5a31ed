/*
 * Wraps the Facebook Unity SDK: construction starts FB.Init if needed, and a logged-in session
 * then runs a chain of Graph calls that fills the public profile fields. The chain runs a
 * permissions check, then a profile fetch, then LoggedInCompleted, then two friend queries whose
 * raw JSON goes to their own events. The reauthorize path runs a similar permissions check and
 * reports through ReauthorizedCompleted. HasEmailPermission must be set by the permissions step
 * before the profile step runs, because Email is stored only when it is true. Several other
 * methods are thin pass-throughs that build a Graph path prefixed with the configured version
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using Facebook.MiniJSON;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using HttpMethod = Facebook.Unity.HttpMethod;

public class PanFB
{
    #region Constants & Definitions

    private const string FbCredentials = "FBCredentials";
    /// <summary>
    /// Prepended to every formatted Graph path below; DeleteFacebookRequests is the one Graph call
    /// that uses its request id bare.
    /// </summary>
    private const string FacebookGraphApiVersion = "";
    /// <summary>
    /// Used as the action namespace in ShareAction, giving paths like "me/rentevo:{actionType}".
    /// </summary>
    private const string FacebookGameName = "rentevo";

    #endregion

    #region Members

    [HideInInspector] public bool IsInitializedFacebook;
    /// <summary>
    /// Kept in step with Time.timeScale by OnHideUnity: false while the SDK reports the game hidden
    /// and time is paused.
    /// </summary>
    [HideInInspector] public bool IsGameShowing = true;
    [HideInInspector] public bool HasPublishPermission;
    /// <summary>
    /// Set by the permissions check and read by the profile handler, which stores Email only when
    /// this is true.
    /// </summary>
    [HideInInspector] public bool HasEmailPermission;

    [HideInInspector] public string FacebookName = "Default";
    [HideInInspector] public string FacebookFirstName = "Default";
    [HideInInspector] public string UserId;
    [HideInInspector] public string UserThirdPartyId;
    /// <summary>
    /// Keeps its previous value, starting at USD, when a profile response has no currency object.
    /// </summary>
    [HideInInspector] public string UserCurrency = "USD";
    [HideInInspector] public string Email = string.Empty;
    [HideInInspector] public string Gender;
    private readonly PanLog _log = new PanLog("PanFB", DebugLevels.Error);
    /// <summary>
    /// Set by LogIn and cleared by a successful LoginCallback; while it is set, OnLoginCompleted
    /// returns without doing anything.
    /// </summary>
    private bool loginCalled;

    #endregion

    #region Events

    #region LoggedInCompleted

    public event Action<bool> LoggedInCompleted;

    #endregion

    #region ReauthorizedCompleted

    public event Action<bool> ReauthorizedCompleted;

    #endregion

    #region RequestFriendsForWhoPlayGameCompleted

    public event Action<bool, string> RequestFriendsForWhoPlayGameCompleted;

    #endregion

    #region RequestFriendsForWhoNotPlayGameCompleted

    public event Action<bool, string> RequestFriendsForWhoNotPlayGameCompleted;

    #endregion

    #endregion

    #region Ctor

    public PanFB()
    {
        // FB.Init runs only while the SDK reports it is not initialized, and OnInitCompleteStart
        // then runs the session check; an instance created after that skips both.
        if (!IsInitialized())
        {
            InitFacebook(OnInitCompleteStart);
        }
    }

    #endregion

    #region Callback

    /// <summary>
    ///     Call backs login and tries to get permissions and user information.
    /// </summary>
    /// <param name="res">Result of logging in.</param>
    private void OnLoginCompleted(ILoginResult res)
    {
        if (loginCalled)
        {
            return;
        }
        if (IsLoggedIn())
        {
            _log.Warning("OnLoginCompleted > Success");
            GetInformationsAfterLogin();
        }
    }

    #region OnInitComplete

    private void OnInitCompleteStart()
    {
        // Treats the session as expired when there is no token or when the stored expiry, written
        // one day ahead at login, has already passed; an expired session is dropped rather than
        // reused.
        if (AccessToken.CurrentAccessToken == null || DateTime.Parse(PlayerPrefs.GetString("AccessTokenExpTime", RenteVoUtils.LTDateTimeNow.ToLongTimeString())) < RenteVoUtils.LTDateTimeNow)
        {
            AccessToken.CurrentAccessToken = null;
        }
        else if (IsLoggedIn())
        {
            // A still-valid session goes straight into the permissions and profile chain without
            // calling LogIn.
            GetInformationsAfterLogin();
        }

        _log.Write("FB.Init completed: Is user logged in? " + IsLoggedIn());
    }

    public void InitFacebook(InitDelegate completionHandler)
    {
        FB.Init(completionHandler, OnHideUnity);
    }

    private void OnHideUnity(bool isGameShown)
    {
        _log.Warning("Is game showing? " + isGameShown);
        // Pauses gameplay while the SDK reports the game hidden and resumes it when the game is
        // shown.
        Time.timeScale = isGameShown ? 1 : 0;
        IsGameShowing = isGameShown;
    }

    #endregion

    #endregion

    #region Login

    public bool IsInitialized()
    {
        return FB.IsInitialized;
    }

    public void LogIn()
    {
        loginCalled = true;
        // Requests only read permissions; publish permission is asked for separately by
        // ReauthorizeWithPublishPermissions.
        FB.LogInWithReadPermissions(new List<string> {"email", "user_friends"}, LoginCallback);
    }

    /// <summary>
    ///     Gathers user informations after our OnInitComplete method initializes FB right after the startup of game.
    /// </summary>
    private void OnInitCompleteLogin()
    {
        _log.Write("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        // We invoke basic login procedure and pass in the callback to process the result
        LogIn();
    }

    /// <summary>
    ///     Callbacks the Login which is started at OnComplete after we initialize FB on our game.
    ///     Gathers user information and invokes the other required Fb functions
    /// </summary>
    /// <param name="result">Result.</param>
    private void LoginCallback(ILoginResult result)
    {
        // Success needs both a non-null result and an active SDK session; the token only decides
        // whether the expiry is stored.
        if (result != null && IsLoggedIn())
        {
            _log.Warning("Login was successful > " + (result.AccessToken != null && !string.IsNullOrEmpty(result.AccessToken.TokenString) ? "token received" : "null") + " IsLoggedIn > " + IsLoggedIn());
            if (result.AccessToken != null)
            {
                // Stores an expiry one day ahead, which OnInitCompleteStart checks at the next
                // startup to decide whether to reuse the token.
                PlayerPrefs.SetString("AccessTokenExpTime", RenteVoUtils.LTDateTimeNow.AddDays(1).ToString());
            }

            // Clearing the flag before the chain starts lets OnLoginCompleted act again.
            loginCalled = false;
            GetInformationsAfterLogin();
        }
        else
        {
            _log.Warning("Error Response:\n" + (result == null ? "Null" : result.Error));
            // A null result or a missing session reports failure, and the profile chain is not
            // started.
            FireLoggedInCompleted(false);
        }
    }

    public void GetInformationsAfterLogin()
    {
        CheckEmailPermission();
    }

    public void CheckEmailPermission()
    {
        Api(string.Format("{0}me/permissions", FacebookGraphApiVersion), HttpMethod.GET, CheckEmailPermissionResponse);
    }

    private void CheckEmailPermissionResponse(IGraphResult result)
    {
        // On an error the permission flags keep their old values, but the profile fetch below
        // still runs.
        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            _log.Warning("Error Response:\n" + (result == null ? "Null" : result.Error));
        }
        else
        {
            var jsonResult = JSONObject.Parse(result.RawResult);
            // Expects a data array of permission and status objects; an empty array leaves both
            // flags unchanged.
            var data = jsonResult.GetArray("data");
            for (var index = 0; index < data.Length; index++)
            {
                var obj = data[index].Obj;
                // Scans every entry in the array; status must be exactly "granted", so "declined"
                // or any other status sets the flag false.
                if (obj.ContainsKey("permission") && obj["permission"].Str.Equals("email"))
                {
                    HasEmailPermission = obj["status"].Str.Equals("granted");
                    _log.Warning("Has Email Permission  - >" + HasEmailPermission);
                }

                if (obj.ContainsKey("permission") && obj["permission"].Str.Equals("publish_actions"))
                {
                    HasPublishPermission = obj["status"].Str.Equals("granted");
                    _log.Warning("Has Publish Permission  - >" + HasPublishPermission);
                }
            }
        }

        // Runs after both branches, so the profile fetch always follows the permissions check and
        // HasEmailPermission is current before Email is read.
        GetUserProfileInformations(CompletionHandlerForUserInformations);
    }

    /// <summary>
    ///     Gets the user profile informations.
    /// </summary>
    /// <param name="complationHandler">Delegate to event happens after completing this method.</param>
    public void GetUserProfileInformations(FacebookDelegate<IGraphResult> complationHandler)
    {
        Api(string.Format("{0}me?fields=id,name,first_name,gender,email,currency,third_party_id", FacebookGraphApiVersion), HttpMethod.GET, complationHandler);
    }

    /// <summary>
    ///     Callbacks the profile information.
    /// </summary>
    /// <param name="result">Result of gathering the user information.</param>
    public void CompletionHandlerForUserInformations(IGraphResult result)
    {
        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            _log.Warning("Error Response:\n" + (result == null ? "Null" : result.Error));
        }
        else
        {
            // MiniJSON yields nested objects as Dictionary<string, object>, which the currency
            // lookup below relies on.
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            if (dict == null || dict.Count <= 0)
            {
                return;
            }

            // Parsing to long and back normalizes the id text, e.g. "0123" becomes "123"; a
            // non-numeric id throws FormatException.
            UserId = dict.ContainsKey("id") ? long.Parse(dict["id"].ToString()).ToString() : string.Empty;
            UserThirdPartyId = dict.ContainsKey("third_party_id") ? dict["third_party_id"].ToString() : string.Empty;
            FacebookName = dict.ContainsKey("name") ? dict["name"].ToString() : string.Empty;
            FacebookFirstName = dict.ContainsKey("first_name") ? dict["first_name"].ToString() : string.Empty;
            if (dict.ContainsKey("gender"))
            {
                // Any gender value other than "male" maps to "she"; a missing key leaves the
                // previous value.
                Gender = dict["gender"].ToString().Equals("male") ? "he" : "she";
            }

            var currency = dict.ContainsKey("currency") ? dict["currency"] as Dictionary<string, object> : null;
            if (currency != null && currency.Count > 0)
            {
                // Reads the nested currency.user_currency value and falls back to USD when the
                // object lacks it.
                UserCurrency = currency.ContainsKey("user_currency") ? currency["user_currency"].ToString() : "USD";
            }

            if (HasEmailPermission)
            {
                Email = dict.ContainsKey("email") ? dict["email"].ToString() : string.Empty;
            }

            _log.Warning(string.Format("UserId ->{0} Name ->{1} Email ->{2} Currency -{3}", UserId, FacebookName, Email, UserCurrency));
        }

        // Also reached after the error branch, so LoggedInCompleted(true) fires unless the
        // response parsed to a null or empty dictionary, which returns early with no event and no
        // friend queries.
        FireLoggedInCompleted(true);

        // Both friend queries are sent without waiting for each other, and their results come back
        // through separate events.
        GetFriendsWhoPlayGame(CompletionHandlerForFriendsWhoPlayGame);
        GetFriendsWhoNotPlayGame(CompletionHandlerForFriendsWhoNotPlayGame);
    }

    #endregion

    #region Reauthorize

    public void ReauthorizeWithPublishPermissions()
    {
        // Asks for publish_actions; the callback then re-reads the granted permissions instead of
        // relying on the login result.
        FB.LogInWithPublishPermissions(new List<string> {"publish_actions"}, ReauthorizeCallback);
    }

    /// <summary>
    ///     Callback the ReauthorizeWithPublishPermissions method before Authenticate.
    /// </summary>
    /// <param name="result">Processing result to reauthorize permissions.</param>
    private void ReauthorizeCallback(ILoginResult result)
    {
        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            _log.Warning("Error Response:\n" + (result == null ? "Null" : result.Error));
            // Reports false without querying permissions, so HasPublishPermission keeps its
            // earlier value.
            FireReauthorizedCompleted(false);
        }
        else
        {
            _log.Warning("SucceededResponse" + result.Error);
            CheckPublishPermission();
        }
    }

    public void CheckPublishPermission()
    {
        Api(string.Format("{0}me/permissions", FacebookGraphApiVersion), HttpMethod.GET, CheckPublishPermissionResponse);
    }

    private void CheckPublishPermissionResponse(IGraphResult result)
    {
        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            _log.Warning("Error Response:\n" + (result == null ? "Null" : result.Error));
        }
        else
        {
            _log.Error(result.RawResult);
            var jsonResult = JSONObject.Parse(result.RawResult);
            var data = jsonResult.GetArray("data");
            for (var index = 0; index < data.Length; index++)
            {
                var obj = data[index].Obj;
                // Only publish_actions is examined here; the email flag is left as the login chain
                // set it.
                if (obj["permission"].Str.Equals("publish_actions"))
                {
                    HasPublishPermission = obj["status"].Str.Equals("granted");
                    _log.Warning("Has Publish Permission  - >" + HasPublishPermission);
                }
            }
        }

        // Reports the flag as it stands, so after a failed permissions request this is the value
        // left from earlier checks.
        FireReauthorizedCompleted(HasPublishPermission);
    }

    #endregion

    #region GetUserProfilePicture

    public void GetProfileImageForUserId(string userId, FacebookDelegate<IGraphResult> complationHandler, int width, int height)
    {
        // Width and height appear in reverse order in the path: width 100 and height 50 for user
        // "42" give "42/picture?height=50&width=100" after the version prefix.
        Api(string.Format("{0}{1}/picture?height={2}&width={3}", FacebookGraphApiVersion, userId, height, width),
            HttpMethod.GET, complationHandler);
    }

    #endregion

    #region LogOut

    public bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public void LogOut()
    {
        FB.LogOut();
        // Only the id fields, the publish flag and the email are cleared; names, gender, currency
        // and HasEmailPermission keep their values until the next profile fetch.
        UserId = null;
        UserThirdPartyId = null;
        HasPublishPermission = false;
        Email = string.Empty;
    }

    #endregion

    #region AccesToken

    public AccessToken GetAccessToken()
    {
        // Returns the SDK's current token, which is null after OnInitCompleteStart drops an
        // expired session.
        return AccessToken.CurrentAccessToken;
    }

    #endregion

    #region GetFriendsWhoPlayGame

    public void GetFriendsWhoPlayGame(FacebookDelegate<IGraphResult> completionHandler)
    {
        Api(string.Format("{0}me/friends?fields=picture.type(square),name", FacebookGraphApiVersion), HttpMethod.GET, completionHandler);
    }

    public void CompletionHandlerForFriendsWhoPlayGame(IGraphResult result)
    {
        // Unlike the permission handlers, any non-null Error, even an empty string, counts as
        // failure here; failure passes an empty response string.
        if (result == null || result.Error != null || string.IsNullOrEmpty(result.RawResult))
        {
            _log.Warning("Error Response:\n" + (result == null ? "Null" : result.Error));
            FireRequestFriendsForWhoPlayGameCompleted(false, string.Empty);
        }
        else
        {
            // Subscribers get the raw Graph JSON unparsed, so they must read the picture and name
            // fields themselves.
            FireRequestFriendsForWhoPlayGameCompleted(true, result.RawResult);
        }
    }

    #endregion

    #region GetFriendsWhoNotPlayGame

    public void GetFriendsWhoNotPlayGame(FacebookDelegate<IGraphResult> completionHandler)
    {
        // Requests only the ids of invitable friends; the response gets the same null, error and
        // empty checks as the friends-who-play handler.
        Api(string.Format("{0}me/invitable_friends?fields=id", FacebookGraphApiVersion), HttpMethod.GET, completionHandler);
    }

    public void CompletionHandlerForFriendsWhoNotPlayGame(IGraphResult result)
    {
        if (result == null || result.Error != null || string.IsNullOrEmpty(result.RawResult))
        {
            _log.Warning("Error Response:\n" + (result == null ? "Null" : result.Error));

            FireRequestFriendsForWhoNotPlayGameCompleted(false, string.Empty);
        }
        else
        {
            FireRequestFriendsForWhoNotPlayGameCompleted(true, result.RawResult);
        }
    }

    #endregion

    #region AppURL

    public void GetAppUrl(FacebookDelegate<IAppLinkResult> completionHandler)
    {
        // Before initialization nothing is requested and completionHandler is never invoked.
        if (IsInitialized())
        {
            FB.GetAppLink(completionHandler);
        }
    }

    #endregion

    #region AppRequest

    public void AppRequest(
            string message,
            string title = "",
            FacebookDelegate<IAppRequestResult> callback = null,
            string[] to = null,
            List<object> filters = null,
            string[] excludeIds = null,
            int? maxRecipients = null,
            string data = "")
    {
        // Reorders the arguments into FB.AppRequest's parameter order, where title and callback
        // come last.
        FB.AppRequest(message, to, filters, excludeIds, maxRecipients, data, title, callback);
    }

    public void AppRequest(string message, OGActionType actionType, string objectId = "", string[] to = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
    {
        // Variant tied to an OGActionType and objectId, with no filters, excluded ids or recipient
        // limit.
        FB.AppRequest(message, actionType, objectId, to, data, title, callback);
    }

    #endregion

    #region AppInvite - Mobil Fb App

    public void AppInvite(
            Uri appLinkUrl,
            Uri previewImageUrl = null,
            FacebookDelegate<IAppInviteResult> callback = null)
    {
        FB.Mobile.AppInvite(appLinkUrl, previewImageUrl, callback);
    }

    public void ShareLink(
            Uri contentURL = null,
            string contentTitle = "",
            string contentDescription = "",
            Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
    {
        FB.ShareLink(contentURL, contentTitle, contentDescription, photoURL, callback);
    }

    #endregion

    #region Api

    /// <summary>
    ///     Invokes the Facebook API delegate.
    /// </summary>
    /// <param name="query">API command.</param>
    /// <param name="method">Http Method.</param>
    /// <param name="complationHandler">Delegate to event happens after completing this method.</param>
    /// <param name="parameters">Parameters to pass to the API.</param>
    public void Api(string query, HttpMethod method, FacebookDelegate<IGraphResult> complationHandler = null, Dictionary<string, string> parameters = null)
    {
        // Every Graph request in this class funnels through this single FB.API call.
        FB.API(query, method, complationHandler, parameters);
    }

    #endregion

    #region ShareAction

    public void ShareAction(string actionType, Dictionary<string, string> parameters, FacebookDelegate<IGraphResult> callback = null)
    {
        // Posts an action under the fixed namespace, e.g. actionType "build" gives
        // "me/<namespace>:build" after the version prefix, with parameters sent along.
        Api(string.Format("{0}me/{1}:{2}", FacebookGraphApiVersion, FacebookGameName, actionType), HttpMethod.POST, callback, parameters);
    }

    #endregion

    #region Get Requests Send To Me

    public void GetRequestsSendToMe(FacebookDelegate<IGraphResult> completionHandler)
    {
        // Returns pending requests with sender, action type, message and object fields, whose ids
        // DeleteFacebookRequests accepts.
        Api(string.Format("{0}me/apprequests?fields=from,action_type,id,message,object,created_time", FacebookGraphApiVersion), HttpMethod.GET, completionHandler);
    }

    #endregion

    #region Delete A Request

    public void DeleteFacebookRequests(string requestId, FacebookDelegate<IGraphResult> completionHandler)
    {
        // The request id itself is the Graph path, with no version prefix, and DELETE removes that
        // request.
        Api(requestId, HttpMethod.DELETE, completionHandler);
    }

    #endregion

    #region Fire Events

    public void FireLoggedInCompleted(bool isSuccessfull)
    {
        if (LoggedInCompleted != null)
        {
            LoggedInCompleted(isSuccessfull);
        }
    }

    public void FireReauthorizedCompleted(bool isSuccessful)
    {
        if (ReauthorizedCompleted != null)
        {
            ReauthorizedCompleted(isSuccessful);
        }
    }

    public void FireRequestFriendsForWhoPlayGameCompleted(bool isSuccessful, string response)
    {
        if (RequestFriendsForWhoPlayGameCompleted != null)
        {
            RequestFriendsForWhoPlayGameCompleted(isSuccessful, response);
        }
    }

    public void FireRequestFriendsForWhoNotPlayGameCompleted(bool isSuccessful, string response)
    {
        if (RequestFriendsForWhoNotPlayGameCompleted != null)
        {
            RequestFriendsForWhoNotPlayGameCompleted(isSuccessful, response);
        }
    }

    #endregion

    #region Canvas Pay

    /// <summary>
    ///     Pays the specifed product via Facebook canvas, the result of the call
    ///     will be passed to the callback, if not null
    /// </summary>
    /// <param name="product">Product name, for example "<code>iphone-4-16gb</code>"</param>
    /// <param name="quantity">Quantity.</param>
    /// <param name="callback">Callback, A callback to be called when a response to the dialog becomes available</param>
    /// <param name="quantityMin">Quantity minimum (optional)</param>
    /// <param name="quantityMax">Quantity maximum (optional)</param>
    /// <param name="requestId">Request ID, An optional request ID, which serves as a token</param>
    /// <param name="pricepointId">Pricepoint ID (optional)</param>
    /// <param name="testCurrency">Test currency (optional)</param>
    public void CanvasPay(string product,
                          int quantity = 1,
                          FacebookDelegate<IPayResult> callback = null,
                          int? quantityMin = null,
                          int? quantityMax = null,
                          string requestId = null,
                          string pricepointId = null,
                          string testCurrency = null)
    {
        // The dialog action is always "purchaseitem"; only the product, quantity and optional
        // pricing values vary.
        FB.Canvas.Pay(product, "purchaseitem", quantity, quantityMin, quantityMax, requestId, pricepointId, testCurrency, callback);
    }

    #endregion
}

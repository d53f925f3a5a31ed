// Stand-in for the Facebook SDK for Unity (Facebook.Unity): nobody is logged in until a test's own FB.StandInLogIn; dialogs come back cancelled, payments unpaid.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook
{
    /// <summary>The result type of the old SDK, named by the game's own Facebook.FacebookDelegate; nothing reads it.</summary>
    public class FBResult
    {
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public enum OGActionType
    {
        SEND,
        ASKFOR
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppLinkResult : IResult
    {
        string TargetUrl { get; }
    }

    public interface IAppInviteResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = new List<string>(permissions);
        }

        public static AccessToken CurrentAccessToken { get; set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class FacebookSettings
    {
        public static int SelectedAppIndex { get; set; }
    }

    /// <summary>One answer of the stand-in; RawResult is the JSON of ResultDictionary.</summary>
    internal class StandInResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IAppLinkResult, IAppInviteResult, IPayResult
    {
        public StandInResult(Dictionary<string, object> result, string error = null, bool cancelled = false)
        {
            ResultDictionary = result;
            RawResult = result == null ? string.Empty : JsonSerializer.Serialize(result);
            Error = error;
            Cancelled = cancelled;
        }

        public static StandInResult FromJson(string json)
        {
            var result = new StandInResult(JsonSerializer.Deserialize<Dictionary<string, object>>(json));
            result.RawResult = json;
            return result;
        }

        public static StandInResult CancelledByUser()
        {
            return new StandInResult(new Dictionary<string, object> { { "cancelled", true } }, null, true);
        }

        public static StandInResult GraphError(string message)
        {
            return new StandInResult(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message } } } }, message);
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public AccessToken AccessToken { get; set; }
        public string RequestID { get { return null; } }
        public string TargetUrl { get { return null; } }
    }

    /// <summary>
    /// Every call answers through its callback before it returns. Nobody is logged in and no
    /// account accepts a login until a test calls StandInLogIn. The Graph answers me/permissions
    /// from the token, GET of any other path from StandInGraph (what a test put there), POST only
    /// with publish_actions granted, and DELETE by removing the path. There is no user to act in a
    /// dialog, so app requests, shares, invites and payments come back cancelled; no app link
    /// opened the game.
    /// </summary>
    public static class FB
    {
        private static AccessToken _account;
        private static int _nextObjectId = 1;

        /// <summary>Graph objects by path (no query string): raw JSON answered to GET.</summary>
        public static readonly Dictionary<string, string> StandInGraph = new Dictionary<string, string>();
        /// <summary>What POST calls published: path and parameters.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> StandInPosts = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>A test's own log-in: this account is logged in now and accepts later log-ins, granting these permissions.</summary>
        public static void StandInLogIn(string userId, string tokenString, params string[] permissions)
        {
            _account = new AccessToken(tokenString, userId, permissions);
            AccessToken.CurrentAccessToken = _account;
        }

        /// <summary>A test's own end of its Facebook account: nobody is logged in, and no account accepts a log-in.</summary>
        public static void StandInLogOut()
        {
            _account = AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Calls onInitComplete before returning and never calls onHideUnity, whereas the Facebook
        /// SDK calls onInitComplete later, once the platform SDK has finished loading.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // The requested permissions are ignored: the log-in grants exactly those given to
            // StandInLogIn, whereas the SDK asks the user for the listed ones.
            LogIn(callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(callback);
        }

        private static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            StandInResult result;
            if (_account == null)
            {
                result = StandInResult.CancelledByUser();
            }
            else
            {
                AccessToken.CurrentAccessToken = _account;
                result = new StandInResult(new Dictionary<string, object> { { "access_token", _account.TokenString }, { "user_id", _account.UserId } });
                result.AccessToken = _account;
            }
            if (callback != null)
                callback(result);
        }

        public static void LogOut()
        {
            // The StandInLogIn account stays in place, so a later log-in succeeds again with no
            // dialog.
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// The callback runs before API returns; the SDK's Graph calls answer later, once the HTTP
        /// response arrives.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, Dictionary<string, string> formData = null)
        {
            var result = Graph(query, method, formData);
            if (callback != null)
                callback(result);
        }

        private static StandInResult Graph(string query, HttpMethod method, Dictionary<string, string> formData)
        {
            var token = AccessToken.CurrentAccessToken;
            if (token == null)
                return StandInResult.GraphError("An active access token must be used to query information about the current user.");
            // Query parameters such as fields are dropped, so a GET answers the whole stored JSON
            // rather than only the requested fields, as the Graph API would.
            var path = query.Split('?')[0];
            switch (method)
            {
                case HttpMethod.POST:
                    if (!new List<string>(token.Permissions).Contains("publish_actions"))
                        return StandInResult.GraphError("(#200) Requires extended permission: publish_actions");
                    StandInPosts.Add(new KeyValuePair<string, Dictionary<string, string>>(path, formData));
                    return new StandInResult(new Dictionary<string, object> { { "id", token.UserId + "_" + _nextObjectId++ } });
                case HttpMethod.DELETE:
                    if (!StandInGraph.Remove(path))
                        return StandInResult.GraphError("Unsupported delete request: " + path);
                    return new StandInResult(new Dictionary<string, object> { { "success", true } });
                default:
                    if (path.EndsWith("me/permissions"))
                    {
                        var data = new List<object>();
                        foreach (var permission in token.Permissions)
                            data.Add(new Dictionary<string, object> { { "permission", permission }, { "status", "granted" } });
                        return new StandInResult(new Dictionary<string, object> { { "data", data } });
                    }
                    string json;
                    if (!StandInGraph.TryGetValue(path, out json))
                        return StandInResult.GraphError("Unsupported get request: " + path);
                    return StandInResult.FromJson(json);
            }
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            if (callback != null)
                callback(new StandInResult(null));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null)
                callback(StandInResult.CancelledByUser());
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null)
                callback(StandInResult.CancelledByUser());
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null)
                callback(StandInResult.CancelledByUser());
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                if (callback != null)
                    callback(StandInResult.CancelledByUser());
            }
        }

        public static class Canvas
        {
            /// <summary>Billing answers unpaid: the order comes back cancelled.</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                if (callback != null)
                    callback(StandInResult.CancelledByUser());
            }
        }
    }
}

/*
 * Connects the game to Facebook through a PanFB client: it loads friend lists, sends friend and
 * guild member ids to the game server to get their map progress, and runs the two kinds of
 * sharing. Friend lists come back through PanFB callbacks that fill the fields below. A successful
 * "who plays" load raises GetFacebookFriendsCompleted. The constructor subscribes its own handler
 * to that event, so the ids are serialized into FacebookFriendData first and the progress request
 * may then be sent. GetUserMapProgressData is also triggered when the main menu starts, and
 * AlreadyGetMapProgress stops further requests once the server reports completion, until LogOut
 * clears it. Shares check the publish permission, reauthorize if needed, and report their outcome
 * through the share events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Assets.Dranolio.PanLog;
using Facebook.Unity;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.SocialData;
using Newtonsoft.Json;
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class SocialController
{
    /// <summary>
    /// Raised with a success flag and the number of entries in FacebookFriendsWhoPlayGameList; a
    /// failure always reports 0.
    /// </summary>
    public event Action<bool, int> GetFacebookFriendsCompleted;
    public event Action<string, string, string> FacebookShareStarted;
    public event Action<bool> FacebookShareActionCompleted;
    public event Action<bool, string> FacebookShareOnWallCompleted;

    public PanFB PanFB;

    /// <summary>
    /// Keyed by the Facebook id after a round trip through long.Parse, so "00123" and "123" share
    /// one key, "123".
    /// </summary>
    public Dictionary<string, FacebookFriendWhoPlayedGameInfos> FacebookFriendsWhoPlayGameList = new Dictionary<string, FacebookFriendWhoPlayedGameInfos>();
    /// <summary>
    /// Holds the raw id strings as received, without the numeric normalization used for players.
    /// </summary>
    public List<string> FacebookFriendsWhoNotPlayGameList = new List<string>();
   
    /// <summary>
    /// ByteStream blob: an Int32 count followed by each friend id as a string. It is null until the
    /// first successful friend load and again after LogOut.
    /// </summary>
    public byte[] FacebookFriendData;
    /// <summary>
    /// Same layout as FacebookFriendData but filled with guild member user ids; it keeps its last
    /// value when there is no guild profile.
    /// </summary>
    public byte[] GuildFriendData;

    public Dictionary<string, PlayerMapProgress> FacebookFriendsPlayerProgresses = new Dictionary<string, PlayerMapProgress>();
    public Dictionary<string, PlayerMapProgress> GameFriendsPlayerProgresses = new Dictionary<string, PlayerMapProgress>();
    public Dictionary<int, AchievementFacebookAction> FacebookActions;
    /// <summary>
    /// InviteFriends reads the InviteFriends entry, so that entry must be present before an invite
    /// is sent.
    /// </summary>
    public Dictionary<FacebookRequestTypes, FacebookRequestOpenGraph> FacebookRequestOpenGraphs;

    /// <summary>
    /// Set by ShareAction and ShareOnWall; here it only appears in log messages.
    /// </summary>
    public FacebookShareTypes CurrentFacebookShareType;

    /// <summary>
    /// Passed as the app request filter so the invite dialog offers friends who are not yet app
    /// users.
    /// </summary>
    private readonly List<object> filters = new List<object> { "app_non_users" };

    /// <summary>
    /// Set when the server reports friends' map progress and cleared by LogOut; while it is true,
    /// GetUserMapProgressData sends nothing.
    /// </summary>
    public bool AlreadyGetMapProgress;

    private PanLog _log = new PanLog("SocialController", DebugLevels.Error);

    /// <summary>
    /// Private, so Initialize is the only way to build one; LegendaryTeam.Instance.Game must
    /// already exist because its events are subscribed here.
    /// </summary>
    private SocialController()
    {
        PanFB = new PanFB();
        PanFB.RequestFriendsForWhoPlayGameCompleted += FacebookFriendsWhoPlayedGame;
        PanFB.RequestFriendsForWhoNotPlayGameCompleted += FacebookFriendsWhoNotPlayedGame;

        GetFacebookFriendsCompleted += LegendaryTeam_GetFacebookFriendsCompleted;

        LegendaryTeam.Instance.Game.StartMainMenuCompleted += Game_StartMainMenuCompleted;
        LegendaryTeam.Instance.Game.GetFriendsMapProgressCompleted += Game_GetFriendsMapProgressCompleted;
    }

    public AccessToken AccessToken
    {
        get { return PanFB.GetAccessToken(); }
    }

    public bool IsLoggedIn
    {
        get { return PanFB.IsLoggedIn(); }
    }

    public string FacebookUserID
    {
        get { return PanFB.UserId; }
    }

    public string FacebookThirdPartyID
    {
        get { return PanFB.UserThirdPartyId; }
    }

    public string FacebookUserEmail
    {
        get { return PanFB.Email; }
    }

    public string FacebookUserName
    {
        get { return PanFB.FacebookName; }
    }

    public string FacebookFirstName
    {
        get { return PanFB.FacebookFirstName; }
    }

    public string FacebookGender
    {
        get { return PanFB.Gender; }
    }

    public string FacebookUserCurrency
    {
        get { return PanFB.UserCurrency; }
    }

    public bool FacebookUserHasEmailPermission
    {
        get { return PanFB.HasEmailPermission; }
    }

    public bool FacebookUserHasPublishPermission
    {
        get { return PanFB.HasPublishPermission; }
    }

    public static SocialController Initialize()
    {
        return new SocialController();
    }

    /// <summary>
    /// Ignores null, failed or empty results. A target URL equal to the previous one is dropped, so
    /// a link delivered twice is dispatched once.
    /// </summary>
    public void HandleUrl(IAppLinkResult result)
    {
        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            return;
        }

        // Compared before _oldUrl is overwritten; the URL is remembered even when ParseLink
        // returns null.
        bool isDoubled = string.Equals(_oldUrl, result.TargetUrl);

        AppLinksController link = AppLinksController.ParseLink(result.TargetUrl);
        _oldUrl = result.TargetUrl;

        if (isDoubled || link == null)
        {
            return;
        }

        if (link.IsApplinks)
        {
            HandleApplinks(link);
        }

        else if (link.IsFacebookRequest)
        {
            HandleRequest(link);
        }
    }

    private void HandleApplinks(AppLinksController link)
    {

    }

    private void HandleRequest(AppLinksController link)
    {
    }

    private void Game_StartMainMenuCompleted()
    {
        GetUserMapProgressData();
    }

    private string _oldUrl;
    
    /// <summary>
    /// When not logged in, the share is dropped silently and no completion event is raised.
    /// </summary>
    public void StartFacebookShare(FacebookShareOpenGraph facebookShareOpenGraph)
    {
        if (IsLoggedIn)
        {
            StartFacebookShareOperations(facebookShareOpenGraph);
        }
    }
    
    /// <summary>
    /// A failed or empty response leaves the previous dictionary untouched. A valid response
    /// replaces it entirely.
    /// </summary>
    private void FacebookFriendsWhoPlayedGame(bool isSuccessful, object result)
    {
        if (string.IsNullOrEmpty(result.ToString()) || !isSuccessful)
        {
            FireGetFacebookFriendsCompleted(false, 0);
            return;
        }
        FacebookFriendsWhoPlayGameList.Clear();

        JSONObject jsonResult = JSONObject.Parse(result.ToString());
        JSONArray jsonArrayData = jsonResult.GetArray("data");
        // An empty "data" array reports success with no friends, after the list has been cleared.
        if (jsonArrayData.Length <= 0)
        {
            FireGetFacebookFriendsCompleted(true, 0);
            return;
        }

        for (int index = 0; index < jsonArrayData.Length; index++)
        {
            var fbFriend = jsonArrayData[index].Obj;
            // Duplicate ids in the response keep their first entry.
            if (FacebookFriendsWhoPlayGameList.ContainsKey(long.Parse(fbFriend["id"].Str).ToString()))
            {
                continue;
            }

            // Reads picture.data.url from each friend object.
            string pictureLink = fbFriend.GetObject("picture").GetObject("data")["url"].ToString();
            FacebookFriendsWhoPlayGameList.Add(long.Parse(fbFriend["id"].Str).ToString(), new FacebookFriendWhoPlayedGameInfos
            {
                FacebookId = long.Parse(fbFriend["id"].Str).ToString(),
                Username = "Default",
                Name = ConvertUnicodeToUtf8(fbFriend["name"].Str),
                ProfilePictureUrl = pictureLink,
                MaxAchievedId = 1,
                Score = 0
            });
        }
        
        // The raw response is cached to the persistent data folder only when at least one friend
        // was parsed.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "friendsWhoPlayGame.json"), result.ToString());
        
        FireGetFacebookFriendsCompleted(true, FacebookFriendsWhoPlayGameList.Count);
    }
    private string ConvertUnicodeToUtf8(string text)
    {
        string retVal = text;

        var regex = new Regex(@"\\[uU]([0-9a-f]{4})");
        retVal = regex.Replace(retVal, match => ((char)int.Parse(match.Value.Substring(2), System.Globalization.NumberStyles.HexNumber)).ToString());

        return retVal;
    }
    
    /// <summary>
    /// Serializes the id dictionary on every successful load. The progress request is sent here
    /// only if the game has already started; otherwise Game_StartMainMenuCompleted sends it later.
    /// </summary>
    private void LegendaryTeam_GetFacebookFriendsCompleted(bool isSuccessful, int count)
    {
        if (isSuccessful)
        {
            FacebookFriendData = SerializeDictionaryWhoPlayedGame(FacebookFriendsWhoPlayGameList);
            if (LegendaryTeam.Instance.IsGameAlreadyStarted && !AlreadyGetMapProgress)
            {
                GetUserMapProgressData();
            }
        }
        else
        {
            _log.Error("SocialController.cs > Get Facebook Friends not successful", string.Empty);
        }
    }

    /// <summary>
    /// Example: the keys "12" and "34" give Int32 2, then "12", then "34".
    /// </summary>
    private byte[] SerializeDictionaryWhoPlayedGame(Dictionary<string, FacebookFriendWhoPlayedGameInfos> dictionary)
    {
        var whoPlayedGame = new ByteStream();
        whoPlayedGame.AddInt32(dictionary.Count);
        foreach (var friend in dictionary)
        {
            whoPlayedGame.AddString(friend.Key);
        }
        return whoPlayedGame.ToArray();
    }
    private byte[] SerializeListGuildFriend(List<GuildMemberSummary> list)
    {
        var listGuildFriend = new ByteStream();
        listGuildFriend.AddInt32(list.Count);
        foreach (var friend in list)
        {
            listGuildFriend.AddString(friend.ProfileSummary.UserID);
        }
        return listGuildFriend.ToArray();
    }

    /// <summary>
    /// On failure or an empty response it returns without raising any event. The ids are not passed
    /// through long.Parse, unlike the players' ids.
    /// </summary>
    private void FacebookFriendsWhoNotPlayedGame(bool isSuccessful, object result)
    {
        if (string.IsNullOrEmpty(result.ToString()) || !isSuccessful)
        {
            return;
        }

        FacebookFriendsWhoNotPlayGameList.Clear();

        JSONObject jsonResult = JSONObject.Parse(result.ToString());
        JSONArray jsonArrayData = jsonResult.GetArray("data");
        if (jsonArrayData.Length <= 0)
        {
            return;
        }

        for (int index = 0; index < jsonArrayData.Length; index++)
        {
            var fbFriend = jsonArrayData[index].Obj;

            if (FacebookFriendsWhoNotPlayGameList.Contains(fbFriend["id"].Str))
            {
                continue;
            }

            FacebookFriendsWhoNotPlayGameList.Add(fbFriend["id"].Str);
        }
    }

    /// <summary>
    /// Rebuilds the guild blob on each call when a guild profile exists. FacebookFriendData may
    /// still be null here if no friend load has succeeded yet.
    /// </summary>
    public void GetUserMapProgressData()
    {
        if (LegendaryTeam.Instance.GuildController.GuildProfile != null)
        {
            GuildFriendData = SerializeListGuildFriend(LegendaryTeam.Instance.GuildController.GuildProfile.Members);
        }
        if (!AlreadyGetMapProgress)
        {
            PhotonGameClient.Instance.PostGetFacebookFriendsProgressRequest(FacebookFriendData, GuildFriendData);

            // During registration the friend id blob and the user's name are also sent in a second
            // request.
            if (LegendaryTeam.Instance.Game.IsRegistration)
            {
                PhotonGameClient.Instance.PostSendFacebookFriendsDataRequest(FacebookFriendData, FacebookUserName);
            }
        }
    }

    /// <summary>
    /// Without publish permission, the share goes on only from the Goals or Game window, and not
    /// while the vault upgrade window is open. In every other case it returns with no event.
    /// </summary>
    private void StartFacebookShareOperations(FacebookShareOpenGraph facebookShareOpenGraph)
    {
        if (!FacebookUserHasPublishPermission)
        {
            if ((LegendaryTeam.Instance.CurrentWindow != LegendaryTeamWindows.Goals &&
                LegendaryTeam.Instance.CurrentWindow != LegendaryTeamWindows.Game) ||
                WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.VaultItemUpgrade)
            {
                return;
            }

            // Declared as null first so the lambda can refer to itself and unsubscribe, which
            // makes it run for a single reauthorization.
            Action<bool> reAuthorizeAction = null;
            reAuthorizeAction = isSuccessful =>
            {
                PanFB.ReauthorizedCompleted -= reAuthorizeAction;
                if (isSuccessful)
                {
                    // Re-enters this method, which checks the permission again before sharing.
                    StartFacebookShareOperations(facebookShareOpenGraph);
                }
                else
                {
                    LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen(true);
                }
            };

            PanFB.ReauthorizedCompleted += reAuthorizeAction;
            
            PanFB.ReauthorizeWithPublishPermissions();
        }
        else
        {
            ShareActionOperations(facebookShareOpenGraph);
        }
    }

    /// <summary>
    /// The result comes back through OnActionShared.
    /// </summary>
    private void ShareAction(string action, Dictionary<string, string> parameters)
    {
        CurrentFacebookShareType = FacebookShareTypes.ShareAction;
        Debug.Log("Sharing Type > " + CurrentFacebookShareType);

        PanFB.ShareAction(action, parameters, OnActionShared);
    }

    /// <summary>
    /// Unlike StartFacebookShare, it checks neither login nor permission; the result arrives in
    /// OnPostWallShared.
    /// </summary>
    public void ShareOnWall(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null)
    {
        CurrentFacebookShareType = FacebookShareTypes.ShareOnWall;
        Debug.Log("Sharing Type > " + CurrentFacebookShareType);

        PanFB.ShareLink(contentURL, contentTitle, contentDescription, photoURL, OnPostWallShared);
    }

    /// <summary>
    /// Builds the action parameters from the open graph info: the associated object name maps to
    /// ReturnUrl, and "Profile" maps to the user id. Listeners get the user id, "Action" and
    /// "action object" before the request is sent.
    /// </summary>
    private void ShareActionOperations(FacebookShareOpenGraph facebookShareOpenGraph)
    {
        string action = facebookShareOpenGraph.OpenGraphObjectInfo.FacebookActionType.ToString();
        string bestAchievement = facebookShareOpenGraph.OpenGraphObjectInfo.FacebookAssociatedObject.ToString();
        string userId = FacebookUserID;

        if (FacebookShareStarted != null)
        {
            FacebookShareStarted.Invoke(userId, "Action", action + " " + bestAchievement);
        }

        ShareAction(action, new Dictionary<string, string> { { bestAchievement, facebookShareOpenGraph.ReturnUrl }, { "Profile", userId } });
    }

    /// <summary>
    /// Example: {"1","2"} builds [\"1\",\"2\", and after the trailing comma is trimmed gives
    /// ["1","2"]. An empty list gives [].
    /// </summary>
    public string CreateJsonStringFromArrayWithBackSlashes(List<string> list)
    {
        var jsonString = "[";

        foreach (var element in list)
        {
            //add element between back slashes
            jsonString += "\"" + element + "\",";
        }
        if (list.Count > 0)
        {
            jsonString = jsonString.Remove(jsonString.Length -1, 1); // the last ',' must be removed
        }
        jsonString += "]";

        return jsonString;
    }


    /// <summary>
    /// Four outcomes. An error or empty raw result shows a failure screen if the Goals window is
    /// open. A cancel fails quietly. An id, post_id or postId in the result counts as success. Any
    /// other reply is logged as an error. Each outcome raises FacebookShareActionCompleted exactly
    /// once.
    /// </summary>
    public void OnActionShared(IGraphResult result)
    {
        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            Debug.LogWarning("Error Response on sharing action :\n" + (result == null ? "Null" : result.Error));
            if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Goals)
            {
                LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Facebook_Send_Request_Failed, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
            }
            FireFacebookShareCompleted(false);
            return;
        }
        Debug.Log("IGraphResult > " + result.RawResult);
        if (result.Cancelled)
        {
            Debug.LogWarning("Request cancelled > " + CurrentFacebookShareType);
            FireFacebookShareCompleted(false);
            return;
        }
        object id;
        if (result.ResultDictionary.TryGetValue("id", out id) || result.ResultDictionary.TryGetValue("post_id", out id) || result.ResultDictionary.TryGetValue("postId", out id))
        {
            Debug.LogWarning("Request Send > " + CurrentFacebookShareType);
            
            if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Goals)
            {
                LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Get("Facebook_Success"), 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            }
            FireFacebookShareCompleted(true);
            return;
        }
        Debug.LogError("Error when sharing. Result Json > " + result.RawResult);
        FireFacebookShareCompleted(false);
    }


    /// <summary>
    /// Mirrors OnActionShared, but the failure screen appears only in the Game window and the
    /// success screen appears whatever the window. On success the returned id is passed to
    /// listeners as a string.
    /// </summary>
    public void OnPostWallShared(IShareResult result)
    {
        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            Debug.LogWarning("Error Response on sharing on wall :\n" + (result == null ? "Null" : result.Error));
            if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Game)
            {
                LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Facebook_Send_Request_Failed, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
            }
            FireFacebookShareOnWallCompleted(false, string.Empty);
            return;
        }
        Debug.Log("IShareResult > " + result.RawResult);
        if (result.Cancelled)
        {
            Debug.LogWarning("Request cancelled > " + CurrentFacebookShareType);
            FireFacebookShareOnWallCompleted(false, string.Empty);
            return;
        }
        object id;
        if (result.ResultDictionary.TryGetValue("id", out id) || result.ResultDictionary.TryGetValue("post_id", out id) || result.ResultDictionary.TryGetValue("postId", out id))
        {
            Debug.LogWarning("Request Send > " + CurrentFacebookShareType);
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Get("Facebook_Success_Extra_Energy"), 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            FireFacebookShareOnWallCompleted(true, id.ToString());
            return;
        }
        Debug.LogError("Error when sharing on wall. Result Json > " + result.RawResult);
        FireFacebookShareOnWallCompleted(false, string.Empty);
    }

    /// <summary>
    /// Sets the flag whatever the success value, so a failed progress reply also blocks later
    /// requests.
    /// </summary>
    private void Game_GetFriendsMapProgressCompleted(bool isSuccessful)
    {
        AlreadyGetMapProgress = true;
    }

    /// <summary>
    /// Requires both a Facebook login and the Facebook platform; otherwise it shows the
    /// connect-first screen and sends nothing.
    /// </summary>
    public void InviteFriends()
    {
        if (!IsLoggedIn || LegendaryTeam.Instance.PlatformType != PlatformTypes.Facebook)
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, string.Format(Loc.Settings_Facebook_Connect_First), 0, 0, string.Empty);
            return;
        }

        PanFB.AppRequest(
            FacebookRequestOpenGraphs[FacebookRequestTypes.InviteFriends].RequestDesc,
            FacebookRequestOpenGraphs[FacebookRequestTypes.InviteFriends].RequestName,
            null,
            null,
            filters,
            null,
            10,
            string.Empty);        
    }

    /// <summary>
    /// Clears the Facebook progress, the friend blob and the flag so that the next login fetches
    /// again. The friend lists, game friends' progress and guild blob are kept.
    /// </summary>
    public void LogOut()
    {
        if (IsLoggedIn)
        {
            PanFB.LogOut();
        }
        FacebookFriendsPlayerProgresses.Clear();
        FacebookFriendData = null;
        AlreadyGetMapProgress = false;
    }

    /// <summary>
    /// Each Fire helper checks for null, so raising an event with no subscribers is skipped.
    /// </summary>
    private void FireFacebookShareCompleted(bool isSuccessfull)
    {
        if (FacebookShareActionCompleted != null)
        {
            FacebookShareActionCompleted(isSuccessfull);
        }
    }

    private void FireFacebookShareOnWallCompleted(bool isSuccessfull, string requestId)
    {
        if (FacebookShareOnWallCompleted != null)
        {
            FacebookShareOnWallCompleted(isSuccessfull, requestId);
        }
    }

    private void FireGetFacebookFriendsCompleted(bool isSuccessful, int count)
    {
        if (GetFacebookFriendsCompleted != null)
        {
            GetFacebookFriendsCompleted(isSuccessful, count);
        }
    }
}

/*
 * Drives the social gift flow: loading friends who play, sending energy requests to them, and
 * listing incoming gifts and requests so they can be claimed, sent back or removed. Friend loading
 * goes from the social controller's list to a gift-server lookup of friends already asked today,
 * then into the friend scroll view. Incoming Facebook requests and guild gifts are split into a
 * claim list and a send list, keyed by request id in two waiting dictionaries that block
 * duplicates. Button clicks queue items in pending lists that SendOrClaimRequestToServer drains
 * through Facebook app requests, Photon operations or the gift server. Each response handler
 * unsubscribes itself before doing its work.
 */
using System; // For Action
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.Window;
using Facebook.Unity;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Photon.Operations;
using Newtonsoft.Json;
using UnityEngine;

public class GiftController : MonoBehaviour
{
    #region Public Members

    public const string EnergyOpenGraphActionID = "YOUR_OPEN_GRAPH_ACTION_ID";

    /// <summary>
    /// Raised through FireFacebookActionRequested after a request or claim succeeds, with the
    /// request type, an amount or id string, and the gift type.
    /// </summary>
    public event Action<AchievementsData.FacebookRequestTypes, string, SocialData.GiftTypes> FacebookActionRequested;
    /// <summary>
    /// Raised by ParseRequestData with the Facebook request id and recipient ids once an app
    /// request is sent; the two window-closed methods detach their handlers from it.
    /// </summary>
    public event Action<string, List<string>> RequestResponseCompleted;   

    /// <summary>
    /// Count of incoming ask-for requests still shown; it drives the badge above LabelSendGiftCount
    /// and the left-side bubble total.
    /// </summary>
    public int FacebookSendGiftMessageCount
    {
        get { return _facebookSendGiftMessageCount; }
        // A negative value is clamped to zero and hides the badge; for example a count of 2
        // reduced by 3 gives -1, which is stored as 0.
        set
        {
            _facebookSendGiftMessageCount = value;

            if (_facebookSendGiftMessageCount <= 0)
            {
                _facebookSendGiftMessageCount = 0;
                LabelSendGiftCount.transform.parent.transform.gameObject.SetActive(false);               
            }
            else
            {
                LabelSendGiftCount.transform.parent.transform.gameObject.SetActive(true);
                LabelSendGiftCount.text = _facebookSendGiftMessageCount.ToString();
            }

            LegendaryTeam.Instance.MainMenuController.ReloadLeftSideBubbleCount();            
        }
    }

    /// <summary>
    /// Count of gifts waiting to be claimed; it follows the same clamping and badge rules as the
    /// send count, using LabelClaimGiftCount.
    /// </summary>
    public int FacebookClaimGiftMessageCount
    {
        get { return _facebookClaimGiftMessageCount; }
        set
        {
            _facebookClaimGiftMessageCount = value;

            if (_facebookClaimGiftMessageCount <= 0)
            {
                _facebookClaimGiftMessageCount = 0;
                LabelClaimGiftCount.transform.parent.transform.gameObject.SetActive(false);               
            }
            else
            {
                LabelClaimGiftCount.transform.parent.transform.gameObject.SetActive(true);
                LabelClaimGiftCount.text = _facebookClaimGiftMessageCount.ToString();
            }

            LegendaryTeam.Instance.MainMenuController.ReloadLeftSideBubbleCount();
        }
    }
    
    public Transform FacebookNoMessage;
    
    public UILabel SelectDeselectAllFriendLabel;

    public UILabel LabelSendGiftCount;
    public UILabel LabelClaimGiftCount;

    public FacebookSendGiftScrollView FacebookSendGiftScrollView;
    public FacebookFriendScrollView FacebookFriendScrollView;
    public UserRewardClaimGiftScrollView UserRewardClaimGiftScrollView;
    public Window_MainMenu_FacebookAskForGift AskForGiftController;
   
    /// <summary>
    /// Facebook ids of the friends currently ticked in the friend list, sent by
    /// AskForOperationsToFriends when not asking all friends.
    /// </summary>
    public List<string> RequestFriendIds { get; set; }
    /// <summary>
    /// Send, guild and ask-for lists are filled by FacebookGiftMessageButtonClicked, with one entry
    /// per request id, and are emptied once the matching server call succeeds.
    /// </summary>
    public List<UserRewardGiftScrollViewItem> SendFacebookGiftItems { get; set; } // For users
    public List<UserRewardGiftScrollViewItem> SendGuildGiftItems { get; set; } // For users
    public List<UserRewardGiftScrollViewItem> AskForFacebookGiftItems { get; set; } // For users
    /// <summary>
    /// Friends already added to the friend scroll view, keyed the same way as the social
    /// controller's friend list, so repeated loads add only new entries.
    /// </summary>
    public Dictionary<string , FacebookFriendWhoPlayedGameInfos> FacebookFriendsResults { get; set; }
    /// <summary>
    /// Friend id mapped to the UTC time from which a new request may be sent; ids listed here are
    /// never ticked by select-all.
    /// </summary>
    public Dictionary<string , DateTime> FacebookFriendsLimitedUsers { get; set; }
    /// <summary>
    /// Incoming requests keyed by request id; the key stops the same request from being listed
    /// twice across repeated fetches.
    /// </summary>
    public Dictionary<string, UserRewardWrapper> WaitingToSendRewards { get; set; }
    public Dictionary<string, UserRewardWrapper> WaitingToClaimRewards { get; set; } 

    public bool IsAllSelected;

    #endregion

    #region Private Members    
    
    private int _facebookSendGiftMessageCount;
    private int _facebookClaimGiftMessageCount;    

    private LegendaryTeam _lt;
    private CommonUIController _commonUIController;
    private SocialController _socialControl;
    
    /// <summary>
    /// Open graph object set when a request is started and shared through the social controller
    /// after the request or gift call succeeds.
    /// </summary>
    private FacebookShareOpenGraph _lastUnlockedOpenGraph;

    private int _countFriendsToCreate;
    private bool _isWindowInTransaction;
    /// <summary>
    /// Copy of the recipients of the last SendPrivateGift call, read by
    /// GiftServerSendEnergyResponseHandler to take them off the pending friend list.
    /// </summary>
    private List<string> _receiverList;
    /// <summary>
    /// Number of friends loaded; zero means friends have not been loaded yet, and Logout sets it
    /// back to zero.
    /// </summary>
    private int _facebookFriendCount;

    /// <summary>
    /// Reused buffers that hold only the newly found items of one fetch before they are sorted and
    /// handed to a scroll view.
    /// </summary>
    private List<UserRewardWrapper> _tempSendList;
    private List<UserRewardWrapper> _tempClaimList;
    #endregion

    #region MonoBehaviour Functions
    private void Awake()
    {
        // The label shows the action the next click performs, so "select all" appears while
        // nothing is all-selected.
        SelectDeselectAllFriendLabel.text = !IsAllSelected ? Loc.SELECT_ALL : Loc.DESELECT_ALL;
        _lt = LegendaryTeam.Instance;
        _commonUIController = _lt.CommonUIController;        
        _socialControl = _lt.SocialControl;        
    }

    /// <summary>
    /// Every enable replaces all collections, so selections, waiting requests and limited users
    /// from an earlier activation are dropped.
    /// </summary>
    private void OnEnable()
    {
        SendFacebookGiftItems   = new List<UserRewardGiftScrollViewItem>();
        SendGuildGiftItems      = new List<UserRewardGiftScrollViewItem>();
        AskForFacebookGiftItems = new List<UserRewardGiftScrollViewItem>();
        RequestFriendIds        = new List<string>();
        FacebookFriendsResults  = new Dictionary<string, FacebookFriendWhoPlayedGameInfos>();
        FacebookFriendsLimitedUsers         = new Dictionary<string, DateTime>();
        WaitingToClaimRewards   = new Dictionary<string, UserRewardWrapper>();
        WaitingToSendRewards    = new Dictionary<string, UserRewardWrapper>();
        _tempClaimList          = new List<UserRewardWrapper>();
        _tempSendList           = new List<UserRewardWrapper>();
    }
    #endregion

    #region Facebook Operation Functions

    /// <summary>
    /// Detaches the friend-request response handler and clears the ticked friends, so a later
    /// request from another window is not handled as a friend request.
    /// </summary>
    public void FacebookFriendController_WindowClosed()
    {
        RequestResponseCompleted -= PanFB_FacebookFriendsRequestResponseCompleted;
        RequestFriendIds.Clear();
        DeselectAllCheckBoxesAfterRequest(false);
        FacebookNoMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Detaches the gift-message handler and empties all three pending lists so items queued in the
    /// closed window are not sent later.
    /// </summary>
    public void FacebookGiftMessageController_WindowClosed()
    {
        RequestResponseCompleted -= PanFB_FacebookGiftMessagesRequestResponseCompleted;

        AskForFacebookGiftItems.Clear();
        SendFacebookGiftItems.Clear();
        SendGuildGiftItems.Clear();

        DeselectAllCheckBoxesAfterRequest(true);
        FacebookNoMessage.gameObject.SetActive(false);
    }

    #region Gifts And Requests    

    /// <summary>
    /// Entry point for the ask-for-gift friend list. Off mobile without a login it shows a banner;
    /// if the insufficient-energy window is open it closes that window first and shows the banner
    /// from WindowController_WindowClosed.
    /// </summary>
    public void GetFacebookFriends()
    {
        if (!_socialControl.IsLoggedIn && _lt.PlatformType != PlatformTypes.Mobile)
        {
            if(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientEnergy))
            {
                WindowController.WindowClosed += WindowController_WindowClosed;
                WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, VisibleResourceBars.Automatic, null); 
            }
            else
            {   _commonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController.ArrangeBannerSpritesAndOpenWindow(BannerTypes.OpenSurvivalModeBanner, true);}
        }
        else
        {  
            // With a login or on mobile, the friend check runs as the close callback, so the
            // energy window is gone before the friend list or the no-friend notice appears.
            if(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientEnergy))
            {   WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, VisibleResourceBars.Automatic, ()=>
                {
                    if(_socialControl.FacebookFriendsWhoPlayGameList.Count <= 0)
                    {
                        _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Left_Slide_Menu_AskForGifts_NoFriend);
                        return;
                    }

                    GetFriendsFromFacebook();

                });
                
            }
            else
            {   {
                    if(_socialControl.FacebookFriendsWhoPlayGameList.Count <= 0)
                    {
                        _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Left_Slide_Menu_AskForGifts_NoFriend);
                        return;
                    }

                    GetFriendsFromFacebook();
                }
            }
        }   
    }

    /// <summary>
    /// Acts only on the close of the insufficient-energy window and unsubscribes at once, so the
    /// banner opens once, 0.1 seconds after the close.
    /// </summary>
    private void WindowController_WindowClosed(WindowData windowData)
    {
        if(windowData.WindowIdentifier != WindowIdentifiers.InformationScreenInsufficientEnergy)
            return;

        WindowController.WindowClosed -= WindowController_WindowClosed;
      
        _lt.DoAfterGivenTime(0.1f , () =>
        {
            _commonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController.ArrangeBannerSpritesAndOpenWindow(BannerTypes.OpenSurvivalModeBanner, true);
        });
    }

    /// <summary>
    /// Continues to the friend load whatever the login result was, after detaching itself so a
    /// later login does not trigger it again.
    /// </summary>
    private void GetFriends_LoggedInCompleted(bool isSuccessfull)
    {
        _socialControl.PanFB.LoggedInCompleted -= GetFriends_LoggedInCompleted;
        GetFriendsFromFacebook();
    }

    /// <summary>
    /// The first call fetches friends who play, or uses the list already cached by the social
    /// controller; later calls only show the friend view again, opening the left slide box first
    /// when it is hidden.
    /// </summary>
    private void GetFriendsFromFacebook()
    {
        if(_facebookFriendCount == 0)// Is first time to use
        {
            int friendInfoCount = _socialControl.FacebookFriendsWhoPlayGameList.Count;
            if(friendInfoCount <= 0)
            {
                // FacebookFriendsResult unsubscribes itself, so this subscription lasts for one
                // fetch.
                _socialControl.GetFacebookFriendsCompleted += FacebookFriendsResult;
                _socialControl.PanFB.GetFriendsWhoPlayGame(_socialControl.PanFB.CompletionHandlerForFriendsWhoPlayGame);
            }
            else
            {
                FacebookFriendsResult(true, friendInfoCount);
            }
        }
        else
        {
            if(_lt.MainMenuLeftSlideBoxController.gameObject.activeInHierarchy)
            {
                UserRewardClaimGiftScrollView.gameObject.SetActive(false);
                FacebookSendGiftScrollView.gameObject.SetActive(false);
                FacebookFriendScrollView.gameObject.SetActive(true);
            }
            else
            {
                MainMenu_LeftSlideBoxController.MainMenuLeftSlideOpened += GiftController_MainMenuLeftSlideOpened;
                _lt.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick(); 
            }
        }
    }

    /// <summary>
    /// Waits 0.3 seconds after the slide opens, then switches to the tab at index 3 and shows only
    /// the friend scroll view.
    /// </summary>
    private void GiftController_MainMenuLeftSlideOpened()
    {
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideOpened -= GiftController_MainMenuLeftSlideOpened;
        
        _lt.DoAfterGivenTime(0.3f, () =>
        {            
            _lt.MainMenuLeftSlideBoxController.LeftSlideWindowTabController.ChangeTabTo(_lt.MainMenuLeftSlideBoxController.LeftSlideWindowTabController.TabObjects[3]);
            UserRewardClaimGiftScrollView.gameObject.SetActive(false);
            FacebookSendGiftScrollView.gameObject.SetActive(false);
            FacebookFriendScrollView.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// A failed fetch stops here with nothing shown; a successful one asks the gift server which
    /// friends were already sent a request today.
    /// </summary>
    private void FacebookFriendsResult(bool isSuccessful, int count)
    {
        _socialControl.GetFacebookFriendsCompleted -= FacebookFriendsResult;
       
        if(!isSuccessful)
            return;

        // Get Progress info of users
        if (_socialControl.FacebookFriendsPlayerProgresses.Count <= 0)
            _socialControl.GetUserMapProgressData();

        // GiftServerGetLimitedUsersResponseHandler receives the answer and then builds the friend
        // list.
        GiftServerRequest(GiftServerRequestTypes.GetDailyReceiverList, _socialControl.FacebookUserID, GiftServerGetLimitedUsersResponseHandler);
      
    }

    /// <summary>
    /// An empty response still builds the friend list, just with no friend marked as limited.
    /// </summary>
    private void GiftServerGetLimitedUsersResponseHandler(string response)
    {
        if (string.IsNullOrEmpty(response))
        {
            InitializeFacebokFriends();
            return;
        }

        JSONObject jObject = JSONObject.Parse(response);
        int errorCode = (int)jObject["err"].Number;
        
        if(!string.IsNullOrEmpty(response) && errorCode == 0)
        {
            JSONArray rewardJsonList = jObject.GetArray("data");
            
            foreach (JSONValue item in rewardJsonList)
            {
                JSONObject rewardJsonObject = item.Obj;

                string receiverID = rewardJsonObject["receiverID"].Str;
                // Times are stored in UTC; when one receiver appears more than once the latest
                // time wins, e.g. entries at 09:00 and 15:00 leave 15:00.
                DateTime availableAt = DateTime.Parse(rewardJsonObject["availableAt"].Str).ToUniversalTime();

                if (!FacebookFriendsLimitedUsers.ContainsKey(receiverID))
                {
                    FacebookFriendsLimitedUsers.Add(receiverID, availableAt);
                }
                else
                {
					if(FacebookFriendsLimitedUsers[receiverID] < availableAt)	
						FacebookFriendsLimitedUsers[receiverID] = availableAt;
                }
            }
        }

        InitializeFacebokFriends();
    }

    /// <summary>
    /// Adds only friends not yet in FacebookFriendsResults; if there were 5 before and the social
    /// list now has 7, two are added and the view gets all 7 values.
    /// </summary>
    private void InitializeFacebokFriends()
    {
        _countFriendsToCreate = 0;
        foreach (var item in _socialControl.FacebookFriendsWhoPlayGameList)
        {
            if (FacebookFriendsResults.ContainsKey(item.Key))// Already exists
            {
                continue;
            }
            else
            {
                FacebookFriendsResults.Add(item.Key, item.Value);
                _countFriendsToCreate++;
            }
        } 

        _facebookFriendCount = FacebookFriendsResults.Count;

        if (_countFriendsToCreate > 0)
        {
            // The scroll view is built after the next fixed update, and only when at least one
            // friend is new; otherwise the existing items stay as they are.
            _lt.DoAfterFixedUpdate(() =>
            {
                if(!FacebookFriendScrollView.IsInitialized)
                    FacebookFriendScrollView.Initialize(FacebookFriendsResults.Values.ToList());
                else
                    FacebookFriendScrollView.UpdateData(FacebookFriendsResults.Values.ToList());
            });
        }

        if (_lt.MainMenuLeftSlideBoxController.gameObject.activeInHierarchy)
        {
            UserRewardClaimGiftScrollView.gameObject.SetActive(false);
            FacebookSendGiftScrollView.gameObject.SetActive(false);
            FacebookFriendScrollView.gameObject.SetActive(true);
        }
        else
        {
            MainMenu_LeftSlideBoxController.MainMenuLeftSlideOpened += GiftController_MainMenuLeftSlideOpened;
            _lt.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
        }
    }

    /// <summary>
    /// Adds guild gifts that have a request id and are not yet waiting, then passes just those new
    /// ones to the claim view.
    /// </summary>
    public void GetGuildGifts()
    {
        _tempClaimList.Clear();

        foreach(UserRewardWrapper rewardWrapper in  _lt.GuildController.GuildGifts.Values) // Guild type
        {
            if(string.IsNullOrEmpty(rewardWrapper.RequestId) || WaitingToClaimRewards.ContainsKey(rewardWrapper.RequestId))
                continue;
            
            WaitingToClaimRewards.Add(rewardWrapper.RequestId, rewardWrapper);
            _tempClaimList.Add(rewardWrapper);
        }

        if (_tempClaimList.Count > 0)
        {
            UpdateAndResetClaimFacebookGiftScrollView(_tempClaimList);
        }
    }

    /// <summary>
    /// Only mobile fetches Facebook requests; without a login it logs in first and continues in
    /// GetRequests_LoggedInCompleted.
    /// </summary>
    public void GetFacebookGifts()
    {
        if (_lt.PlatformType != PlatformTypes.Mobile)
            return;

        if (!_socialControl.IsLoggedIn)
        {   
            _socialControl.PanFB.LoggedInCompleted += GetRequests_LoggedInCompleted;
            _lt.SocialControl.PanFB.LogIn();            
        }
        else
            GetRequestsFromFacebook();
    }

    private void GetRequests_LoggedInCompleted(bool isSuccessfull)
    {
        _socialControl.PanFB.LoggedInCompleted -= GetRequests_LoggedInCompleted;
        GetRequestsFromFacebook();
    }

    /// <summary>
    /// The login and platform checks are repeated because this method is public and can be called
    /// directly.
    /// </summary>
    public void GetRequestsFromFacebook()
    {
        if (!_socialControl.IsLoggedIn || _lt.PlatformType != PlatformTypes.Mobile)
            return;

       _socialControl.PanFB.GetRequestsSendToMe(GetRequestsSendToMeResponse);
    }

    /// <summary>
    /// A null result, an error or an empty body shows the server-error screen and changes nothing.
    /// </summary>
    private void GetRequestsSendToMeResponse(IGraphResult result)
    {
        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError);
            return;
        }

        JSONObject jObject = JSONObject.Parse(result.RawResult);        
        JSONArray rewardJsonList = jObject.GetArray("data");

        _tempClaimList.Clear();
        _tempSendList.Clear();
        for(int i = 0; i < rewardJsonList.Length; i++)
        {
            JSONObject rewardJsonObject = rewardJsonList[i].Obj;
            UserRewardWrapper userRewardWrapper = new UserRewardWrapper(rewardJsonObject);
            
            // Requests more than 24 hours old by local time are skipped; one made 25 hours ago is
            // dropped, one made 23 hours ago is kept.
            if (DateTime.Now.Subtract(userRewardWrapper.CreatedTime).TotalHours > 24d) // more than 1 day
                continue;

            // ShareReward requests go to the claim side and AskFor requests to the send side;
            // requests without an id or already waiting are skipped, and other action types are
            // ignored.
            if (userRewardWrapper.ActionType == FacebookActionTypes.ShareReward) // Claim
            {
                if(string.IsNullOrEmpty(userRewardWrapper.RequestId) || WaitingToClaimRewards.ContainsKey(userRewardWrapper.RequestId))
                    continue;

                WaitingToClaimRewards.Add(userRewardWrapper.RequestId, userRewardWrapper);
                _tempClaimList.Add(userRewardWrapper);
            }
            else if (userRewardWrapper.ActionType == FacebookActionTypes.AskFor)
            {
                if(string.IsNullOrEmpty(userRewardWrapper.RequestId) || WaitingToSendRewards.ContainsKey(userRewardWrapper.RequestId))
                    continue;

                WaitingToSendRewards.Add(userRewardWrapper.RequestId, userRewardWrapper);
                _tempSendList.Add(userRewardWrapper);
            }
        }

        if (_tempClaimList.Count > 0)
        {
            UpdateAndResetClaimFacebookGiftScrollView(_tempClaimList);
        }

        if (_tempSendList.Count > 0)
        {
            LegendaryTeam.Instance.MainMenuController.ReloadLeftSideBubbleCount();
            UpdateAndResetSendFacebookGiftScrollView(_tempSendList);
        }
    }

    /// <summary>
    /// With new data the list is sorted newest first and put into the view; with updateData false
    /// or a null list only the count and empty-state are refreshed from what the view already
    /// holds.
    /// </summary>
    private void UpdateAndResetSendFacebookGiftScrollView(List<UserRewardWrapper> userRewardWrappers, bool updateData = true)
    {
        if (updateData && userRewardWrappers != null)
        {
            // An empty new batch returns before the count is touched.
            if(userRewardWrappers.Count <= 0)
                return;

            // Callers pass _tempSendList itself, so this sort orders the very list handed to the
            // view.
            SortSendGiftItems();

            if (!FacebookSendGiftScrollView.IsInitialized)
                FacebookSendGiftScrollView.Initialize(userRewardWrappers);
            else
                FacebookSendGiftScrollView.UpdateData(userRewardWrappers);
        }

        // First Time Count Actions
        FacebookSendGiftMessageCount = FacebookSendGiftScrollView.ReturnAllDataToList().Count;
        // The count comes from everything in the view, not from the new batch, so removals and
        // additions are both reflected.
        FacebookNoMessage.gameObject.SetActive(FacebookSendGiftMessageCount <= 0);

        // Reset runs after the next fixed update and only while the view is active in the
        // hierarchy.
        _lt.DoAfterFixedUpdate(() =>
        {
            if (FacebookSendGiftScrollView.gameObject.activeInHierarchy)
                FacebookSendGiftScrollView.Reset();
        });
    }

    /// <summary>
    /// Same flow as the send view but for claimable gifts; callers pass _tempClaimList, which
    /// SortClaimGiftItems orders in place.
    /// </summary>
    private void UpdateAndResetClaimFacebookGiftScrollView(List<UserRewardWrapper> userRewardWrappers, bool updateData = true)
    {
        if (updateData && userRewardWrappers != null)
        {
		
            if(userRewardWrappers.Count <= 0)
                return;

            SortClaimGiftItems();

            if (!UserRewardClaimGiftScrollView.IsInitialized)
                UserRewardClaimGiftScrollView.Initialize(userRewardWrappers);
            else
                UserRewardClaimGiftScrollView.UpdateData(userRewardWrappers);
        }

        // First Time Count Actions
        FacebookClaimGiftMessageCount = UserRewardClaimGiftScrollView.ReturnAllDataToList().Count;
        FacebookNoMessage.gameObject.SetActive(FacebookClaimGiftMessageCount <= 0);

        _lt.DoAfterFixedUpdate(() =>
        {
            if (UserRewardClaimGiftScrollView.gameObject.activeInHierarchy)
                UserRewardClaimGiftScrollView.Reset();
        });
    }

    /// <summary>
    /// Removes handled items from their view and waiting dictionary by source and action type, then
    /// refreshes the counts of the views that lost items.
    /// </summary>
    public void DeleteGiftOperations(List<UserRewardGiftScrollViewItem> requestResults)
    {
        int countReceived = 0;
        int countToSend = 0;
        foreach (UserRewardGiftScrollViewItem scrollItem in requestResults)
        {
            // Gift items from other users are either claims (ShareReward) or incoming asks
            // (AskFor); items with any other source type are left untouched.
            if (scrollItem.UserRewardWrapper.Reward.SourceType == RewardSourceType.Gift) // User To User Gift Operations ( Send Or Claim)
            {
                if (scrollItem.UserRewardWrapper.ActionType == FacebookActionTypes.ShareReward)
                {   
                    WaitingToClaimRewards.Remove(scrollItem.UserRewardWrapper.RequestId);
                    UserRewardClaimGiftScrollView.RemoveItem(scrollItem.Index);
                    countReceived++;
                }
                else if (scrollItem.UserRewardWrapper.ActionType == FacebookActionTypes.AskFor)
                {
                    // delete requests from facebook
                    _socialControl.PanFB.DeleteFacebookRequests(scrollItem.UserRewardWrapper.RequestId, DeletedHandler);
                    // Ask-for requests are also deleted on Facebook; DeletedHandler only logs the
                    // outcome, so local removal goes ahead regardless.
                    WaitingToSendRewards.Remove(scrollItem.UserRewardWrapper.RequestId);
                    FacebookSendGiftScrollView.RemoveItem(scrollItem.Index);
                    countToSend++;
                }
            }
            else if(scrollItem.UserRewardWrapper.Reward.SourceType == RewardSourceType.Guild)// Guild Gift operations
            {
                // Guild gifts are removed from the guild controller's store too, so GetGuildGifts
                // does not list them again.
                _lt.GuildController.GuildGifts.Remove(scrollItem.UserRewardWrapper.RequestId);
                WaitingToClaimRewards.Remove(scrollItem.UserRewardWrapper.RequestId);
                UserRewardClaimGiftScrollView.RemoveItem(scrollItem.Index);
                countReceived++;
            }
        }

        // Each refresh passes updateData false, so only counts, badges and the empty-state are
        // recomputed.
        if(countToSend > 0)
            UpdateAndResetSendFacebookGiftScrollView(null, false);

        if(countReceived > 0)
            UpdateAndResetClaimFacebookGiftScrollView(null, false);
    }

    /// <summary>
    /// Queues the clicked item in the pending list for its button type and sends all pending lists
    /// to the server; Remove deletes the item instead and then calls the same sender, which returns
    /// if nothing is queued.
    /// </summary>
    public void FacebookGiftMessageButtonClicked(UserRewardGiftScrollViewItem facebookGiftScrollViewItem, UserGiftTabButtonTypes buttonType)
    {
        switch (buttonType)
    	{
    		case UserGiftTabButtonTypes.Remove:
                DeleteGiftOperations(new List<UserRewardGiftScrollViewItem>() { facebookGiftScrollViewItem });
                break;

            case UserGiftTabButtonTypes.SendFacebookGift:

                // A request id already queued closes the information screen and returns before any
                // server call.
                if (SendFacebookGiftItems.Find(item => item.UserRewardWrapper.RequestId == facebookGiftScrollViewItem.UserRewardWrapper.RequestId) != null) // Already Same item
                {
                    _lt.InformationScreenController.CloseInformationScreen(true);
                    return;
                }

                SendFacebookGiftItems.Add(facebookGiftScrollViewItem);
                break;

            case UserGiftTabButtonTypes.SendGuildGift:

                if (SendGuildGiftItems.Find(item => item.UserRewardWrapper.RequestId == facebookGiftScrollViewItem.UserRewardWrapper.RequestId) != null) // Already Same item
                {
                    _lt.InformationScreenController.CloseInformationScreen(true);
                    return;
                }

                SendGuildGiftItems.Add(facebookGiftScrollViewItem);
                break;
            case UserGiftTabButtonTypes.AskFor:

                if (AskForFacebookGiftItems.Find(item => item.UserRewardWrapper.RequestId == facebookGiftScrollViewItem.UserRewardWrapper.RequestId) != null) // Already Same item
                {
                    _lt.InformationScreenController.CloseInformationScreen(true);
                    return;
                }

                AskForFacebookGiftItems.Add(facebookGiftScrollViewItem);
                break;
        }

        SendOrClaimRequestToServer();
    }

    /// <summary>
    /// Runs after a friend request is sent: shares the open graph object, clears ticks, adds the
    /// recipients to the Photon pending friend list and records the request on the gift server.
    /// </summary>
    public void PanFB_FacebookFriendsRequestResponseCompleted(string requestId, List<string> to)
    {
        _socialControl.StartFacebookShare(_lastUnlockedOpenGraph);
        DeselectAllCheckBoxesAfterRequest(false);
        _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Send_Request_Success,  0, 0, "InformationScreen_");
        
        Dictionary<byte , object> operationParameters = new Dictionary<byte, object>();
        operationParameters[(byte)ParameterCode.UserIds] = ByteStream.SerializeStringList(to);

        PhotonGameClient.Instance.SendOperationRequest(OperationCode.AddToPendingFriendListRequest, operationParameters);
        GiftServerRequest(GiftServerRequestTypes.RequestPrivateGift, _socialControl.FacebookUserID, GiftServerPrivateGiftResponseHandler, requestId, to); // Send gift server with json operations

		// Marks each recipient as limited until one millisecond before the same time tomorrow,
		// e.g. a request at 10:00 blocks re-selection until 09:59:59.999 the next day.
		DateTime availableAt = LegendaryTeamUtils.LTDateTimeNow.AddDays(1).AddMilliseconds(-1);// add 1 day to remove friends from prefab list
		foreach(string receiverId in to)
		{
			if(!FacebookFriendsLimitedUsers.ContainsKey(receiverId))
				FacebookFriendsLimitedUsers.Add(receiverId, availableAt);
			else
				FacebookFriendsLimitedUsers[receiverId] = availableAt;
		}
    }

    /// <summary>
    /// Only a non-empty response with err 0 resets the friend view and raises the send action
    /// event; anything else is ignored.
    /// </summary>
    private void GiftServerPrivateGiftResponseHandler(string response)
    {
        if(string.IsNullOrEmpty(response))
            return;

        JSONObject jObject = JSONObject.Parse(response);
        int errorCode = (int)jObject["err"].Number;
        
        if(!string.IsNullOrEmpty(response) && errorCode == 0)
        {
            _lt.DoAfterFixedUpdate(FacebookFriendScrollView.Reset);
            FireFacebookActionRequested(AchievementsData.FacebookRequestTypes.SendFriendRewardRequest, "10", SocialData.GiftTypes.Energy);
		}
    }

    /// <summary>
    /// Only acts when ask-for items are pending, turning the sent Facebook request into a
    /// SendPrivateGift call to the gift server.
    /// </summary>
    public void PanFB_FacebookGiftMessagesRequestResponseCompleted(string requestId, List<string> to)
    {
        if (AskForFacebookGiftItems.Count > 0)
        {
            GiftServerRequest(GiftServerRequestTypes.SendPrivateGift, _socialControl.FacebookUserID, GiftServerSendEnergyResponseHandler, requestId, to); // Send gift server with json operations
        }
    }

    public void DeletedHandler(IGraphResult result)
    {
        Debug.LogError(result.Error ?? result.RawResult);
    }

    /// <summary>
    /// Posts a form to the gift server URL of the current client environment plus an extension for
    /// the request type; every request carries the game id and the sender id.
    /// </summary>
    public void GiftServerRequest(GiftServerRequestTypes giftServerRequestType, string senderId, Action<string> complationHandler, string requestId = "", List<string> toList = null, SocialData.GiftTypes giftType = SocialData.GiftTypes.Energy)
    {
        WWWForm form = new WWWForm();
        form.AddField("GameID", "legendaryteam");
        form.AddField("SenderID", senderId);

        string url = _lt.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].GiftServerUrl;

        switch (giftServerRequestType)
        {
            case GiftServerRequestTypes.SendPrivateGift:
            
                url += _lt.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].SendPrivateGiftExtension;
                form.AddField("RequestID", requestId);
                form.AddField("RewardType", ((int)giftType).ToString());
                form.AddField("ReceiverList", LegendaryTeamUtils.CreateJsonStringFromArray(toList));
				// A copy of the receivers is kept for the Photon call made in
				// GiftServerSendEnergyResponseHandler; a null list becomes an empty one.
				_receiverList = toList == null? new List<string>() :  toList.ToList();
                break;

            case GiftServerRequestTypes.GetDailyReceiverList:
            
                url += _lt.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].GetDailyReceiverListExtension;
                break;

            case GiftServerRequestTypes.RequestPrivateGift:

                url += _lt.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].RequestPrivateGiftExtension;
                form.AddField("RequestID", requestId);
                form.AddField("ReceiverList", LegendaryTeamUtils.CreateJsonStringFromArray(toList));
                break;
        }

        _lt.StartWebRequest(form, url, complationHandler);
    }

    /// <summary>
    /// Failure, an empty response or a non-zero err only shows a failure message; pending ask-for
    /// items stay queued.
    /// </summary>
    private void GiftServerSendEnergyResponseHandler(string response)
    {
        if(string.IsNullOrEmpty(response))
        {
            DeselectAllCheckBoxesAfterRequest(true);
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Facebook_Request_Sent_Energy_Failed);
            return;
        }

        JSONObject jObject = JSONObject.Parse(response);
        int errorCode = (int)jObject["err"].Number;
        
        if(!string.IsNullOrEmpty(response) && errorCode == 0)
        {
            DeselectAllCheckBoxesAfterRequest(true);
            _socialControl.StartFacebookShare(_lastUnlockedOpenGraph);
            
            if (AskForFacebookGiftItems.Count > 0)
            {
                // Lowers the badge count of the GiftController held by the common UI controller;
                // DeleteGiftOperations then recounts the send view.
                _commonUIController.GiftController.FacebookSendGiftMessageCount -= AskForFacebookGiftItems.Count;
                DeleteGiftOperations(AskForFacebookGiftItems);
                AskForFacebookGiftItems.Clear();
            }

            FireFacebookActionRequested(AchievementsData.FacebookRequestTypes.AskFor, "10", SocialData.GiftTypes.Energy);

            Dictionary<byte, object> operationParameters = new Dictionary<byte, object>();
            // _receiverList is the copy stored by the last SendPrivateGift call.
            operationParameters[(byte)ParameterCode.UserIds] = ByteStream.SerializeStringList(_receiverList);

            PhotonGameClient.Instance.SendOperationRequest(OperationCode.IgnoreFromPendingFriendListRequest, operationParameters);

            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Request_Sent_Energy_Success,  0, 0, "InformationScreen_");  
        } 
        else
        {
            DeselectAllCheckBoxesAfterRequest(true);
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Facebook_Request_Sent_Energy_Failed);
        }
    }   

    /// <summary>
    /// Drains the three pending lists independently: ask-for items start a Facebook app request,
    /// Facebook gifts are claimed through Photon, and guild gifts through the guild controller.
    /// </summary>
    public void SendOrClaimRequestToServer()
    {
        if (AskForFacebookGiftItems.Count == 0 && SendFacebookGiftItems.Count == 0 && SendGuildGiftItems.Count == 0)
            return;

        if (AskForFacebookGiftItems.Count > 0)
        {
            List<string> idList = new List<string>();

            foreach (UserRewardGiftScrollViewItem item in AskForFacebookGiftItems)
            {
                // The request goes back to each sender, read from the reward content's sender
                // summary.
                idList.Add(((LegendaryLibrary.Models.General.RewardData.UserRewardContent)(item.UserRewardWrapper.Reward.Content)).SenderSummary.PlatformUserID);
            }
            _lastUnlockedOpenGraph = new OpenGraphObjectSend("-10", _socialControl.FacebookRequestOpenGraphs[AchievementsData.FacebookRequestTypes.AskFor].FacebookAction);

            _socialControl.PanFB.AppRequest(_socialControl.FacebookRequestOpenGraphs[AchievementsData.FacebookRequestTypes.AskFor].RequestDesc, OGActionType.SEND, EnergyOpenGraphActionID, idList.ToArray<string>(), string.Empty, _socialControl.FacebookRequestOpenGraphs[AchievementsData.FacebookRequestTypes.AskFor].RequestName, AppRequestCompleted);
        }
        if (SendFacebookGiftItems.Count > 0)
        {
           // Energy strictly between 90 and 100 or exactly 100 blocks the claim with a message; 90
           // or less goes through. Returning here also skips the guild-gift branch below.
           if(_lt.UserData.Energy > 90 && _lt.UserData.Energy < 100)
            {
                DeselectAllCheckBoxesAfterRequest(true);
                _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Request_More_Enough_Energy, 0, 0, "InformationScreen_");  
                return;
            }
            else if(_lt.UserData.Energy == 100)
            {
                DeselectAllCheckBoxesAfterRequest(true);
                _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Request_Maximum_Energy, 0, 0, "InformationScreen_");  
                return;
            }

            List<string> requestIdList = new List<string>();
            foreach (UserRewardGiftScrollViewItem item in SendFacebookGiftItems)
            {
				// Only items whose content source is Gift contribute request ids; if none do, no
				// claim request is posted.
				if(item.UserRewardWrapper.Reward.Content.SourceType == RewardSourceType.Gift)
				{ 
					requestIdList.Add(item.UserRewardWrapper.RequestId);				
				}
           }

            // Claim(witdraw) rewards from server
			if(requestIdList.Count > 0)
			{
				string originalJson = LegendaryTeamUtils.CreateJsonStringFromArrayWithBackSlashes(requestIdList);
				// Removing before adding keeps exactly one subscription even if this runs again
				// before the previous claim answers.
				_lt.Game.ClaimGiftCompleted -= Game_ClaimGiftCompleted;
				_lt.Game.ClaimGiftCompleted += Game_ClaimGiftCompleted;
				PhotonGameClient.Instance.PostClaimPrivateGiftRequest(originalJson);
			}
        }
        if (SendGuildGiftItems.Count > 0)
        {
            // Claim (withdraw) rewards from server
            PhotonGameClient.OperationResponseReceived -= ClaimGiftGuildResponse;
            // Same remove-then-add pattern for the Photon response event.
            PhotonGameClient.OperationResponseReceived += ClaimGiftGuildResponse;
            // Only the first queued guild gift's reward id is claimed, while a successful response
            // clears every queued guild item.
            _lt.GuildController.ClaimGuildGift(SendGuildGiftItems.First().UserRewardWrapper.Reward.RewardID);
        }
    }

    /// <summary>
    /// Ignores responses for other operations and unsubscribes only on a ClaimGuildGift response,
    /// so earlier unrelated responses do not end the wait.
    /// </summary>
    private void ClaimGiftGuildResponse(LegendaryLibrary.Photon.Operations.OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.ClaimGuildGift)
        {
            return;
        }

        Debug.LogWarning("ClaimGiftGuildResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= ClaimGiftGuildResponse;
        if (isSuccess)
        {
            // The reward box is read from the response's special reward box parameter and handed
            // to the reward screen before the slide box is toggled.
            SpecialRewardBox specialRewardBox = new SpecialRewardBox(new LegendaryLibrary.ByteStream((byte[])operationResponse.Parameters[(byte)ParameterCode.SpecialRewardBoxData],false));

            _lt.CommonUIController.RewardBoxScreen.SpecialRewardBox = specialRewardBox;
            // The reward screen opens from GiftController_MainMenuLeftSlideClosed, after the left
            // slide box has closed.
            MainMenu_LeftSlideBoxController.MainMenuLeftSlideClosed += GiftController_MainMenuLeftSlideClosed;
            _lt.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();

            // DeleteGiftOperations below recounts the claim view, which overrides this lowered
            // value.
            _commonUIController.GiftController.FacebookClaimGiftMessageCount -= SendGuildGiftItems.Count;
            DeselectAllCheckBoxesAfterRequest(true);
            DeleteGiftOperations(SendGuildGiftItems);
            SendGuildGiftItems.Clear();

        }
        else
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError);
        }
    }

    private void GiftController_MainMenuLeftSlideClosed()
    {
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideClosed -= GiftController_MainMenuLeftSlideClosed;
     
        _lt.CommonUIController.RewardBoxScreen.InitializeRewardScreen(true, false, false, VisibleResourceBars.CurrencyEnergy, null);
    }

    /// <summary>
    /// Unsubscribes first, then either shows the failure message or applies the claimed amount
    /// through the common UI controller's GiftController.
    /// </summary>
    private void Game_ClaimGiftCompleted(bool isSuccessful, int giftAmount, SocialData.GiftTypes giftType)
    {
        _lt.Game.ClaimGiftCompleted -= Game_ClaimGiftCompleted;

        if (!isSuccessful)
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Facebook_Send_Request_Failed);
            return;
        }
        else
        {
			_commonUIController.GiftController.ServerClaimGiftResponseOperations(giftAmount, giftType);    		
        }        
    }

	/// <summary>
	/// Removes the claimed Facebook gifts, adds the claimed energy, and raises the Energy action
	/// event with the amount as text.
	/// </summary>
	public void ServerClaimGiftResponseOperations(int amount, SocialData.GiftTypes giftType)
	{
		if (SendFacebookGiftItems.Count > 0)
		{
			_commonUIController.GiftController.FacebookClaimGiftMessageCount -= SendFacebookGiftItems.Count;
			DeleteGiftOperations(SendFacebookGiftItems);
			SendFacebookGiftItems.Clear();
		}			

		DeselectAllCheckBoxesAfterRequest(true);
		_commonUIController.EnergyPanelController.AddEnergy(amount);        
		_lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Request_Add_Energy_Success,  0, 0, "InformationScreen_");

		FireFacebookActionRequested(AchievementsData.FacebookRequestTypes.Energy, amount.ToString(), giftType);
	}


    #endregion
    #region Ask For Energy Requests

    /// <summary>
    /// Starts an ask-for request to the ticked friends; with allFriends true a null id list is
    /// passed to the app request instead.
    /// </summary>
    public void AskForOperationsToFriends(bool allFriends = false)
    {
        string[] idList = null;

        if (!allFriends)
            idList = RequestFriendIds.ToArray();

        _lastUnlockedOpenGraph = new OpenGraphObjectAskFor("10",_socialControl.FacebookRequestOpenGraphs[AchievementsData.FacebookRequestTypes.SendFriendRewardRequest].FacebookAction);
        // A loading screen is shown until AppRequestCompleted closes it or a later success screen
        // replaces it.
        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_");
        _socialControl.PanFB.AppRequest(_socialControl.FacebookRequestOpenGraphs[AchievementsData.FacebookRequestTypes.SendFriendRewardRequest].RequestDesc, OGActionType.ASKFOR, EnergyOpenGraphActionID, idList, string.Empty, _socialControl.FacebookRequestOpenGraphs[AchievementsData.FacebookRequestTypes.SendFriendRewardRequest].RequestName, AppRequestCompleted);
    }    
    
    /// <summary>
    /// On the map the energy bar is shown again. An error or empty result closes the loading
    /// screen, a request id means the request was sent, and no id is treated as cancelled.
    /// </summary>
    private void AppRequestCompleted(IAppRequestResult result)
    {
        if(LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Map)
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.OnlyEnergy);

        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            _lt.InformationScreenController.CloseInformationScreen(true); 
        }
        else if(!string.IsNullOrEmpty(result.RequestID))
        {
            Debug.LogWarning("Request Send");
            ParseRequestData(result.ResultDictionary);
        }
        else
        {
            _lt.InformationScreenController.CloseInformationScreen(true); 
            Debug.LogWarning("Request cancelled ELSE");
        }
    }

    /// <summary>
    /// Response request gift is success
    /// </summary>
    private void ParseRequestData(IDictionary<string, object> response)
    {
        // Builds a wrapper from the result dictionary to read the request id and recipient list
        // for RequestResponseCompleted.
        UserRewardWrapper userRewardWrapper = new UserRewardWrapper(response);
        if (RequestResponseCompleted != null)
            RequestResponseCompleted(userRewardWrapper.RequestId, userRewardWrapper.ToList);
    }

    #endregion
    /// <summary>
    /// Toggles every friend between selected and not, based on IsAllSelected before the click;
    /// limited friends keep their toggle unchanged.
    /// </summary>
    public void SelectDeselectAllFriendCheckboxes()
    {
        bool isAlreadyAllSelected = IsAllSelected;
        
        foreach (FacebookFriendScrollViewItem item in FacebookFriendScrollView.Items.Values)
        {
            if (!FacebookFriendsLimitedUsers.ContainsKey(item.FacebookId)) // If user has limited user gift not to select 
                item.Toggle.value = !isAlreadyAllSelected;
        }

        // Keys are copied first because the dictionary values are changed inside the loop.
        List<string> allKeysList = new List<string>( AskForGiftController.SelectedFacebookFriendsDict.Keys);
        foreach (string key in allKeysList)
        {
            AskForGiftController.SelectedFacebookFriendsDict[key] = !isAlreadyAllSelected;
        }        

        if (!isAlreadyAllSelected)
        {
            RequestFriendIds.Clear();

            IsAllSelected = true;
            
            foreach(string key in allKeysList)
            {
                if(!RequestFriendIds.Contains(key) && !FacebookFriendsLimitedUsers.ContainsKey(key))
                    RequestFriendIds.Add(key);
            }
            
            // The shown count subtracts every limited user; with 10 friends in the dictionary and
            // 3 limited it shows 7.
            AskForGiftController.UpdateSelectedFriendsCount(AskForGiftController.SelectedFacebookFriendsDict.Count - FacebookFriendsLimitedUsers.Count, true);
            AskForGiftController.SendButton.gameObject.SetActive(true);
        }
        else
        {
            IsAllSelected = false;
			RequestFriendIds.Clear();
            AskForGiftController.UpdateSelectedFriendsCount(0, true);
            AskForGiftController.SendButton.gameObject.SetActive(false);
        }

        SelectDeselectAllFriendLabel.text = IsAllSelected ? Loc.DESELECT_ALL : Loc.SELECT_ALL;
    }
    

    /// <summary>
    /// Only the friend list is affected: with false every toggle is cleared and the label reset;
    /// with true the method changes nothing.
    /// </summary>
    public void DeselectAllCheckBoxesAfterRequest(bool isMessages)
    {
        if(!isMessages)
        {
            foreach (FacebookFriendScrollViewItem item in FacebookFriendScrollView.Items.Values)
            {
                item.Toggle.value = false;
            }

            SelectDeselectAllFriendLabel.text = Loc.SELECT_ALL;
        }
    }
   
    

    #endregion

    #region Other Functions    

    /// <summary>
    /// Empties the views, lists and badges; setting _facebookFriendCount to 0 makes the next friend
    /// load fetch friends again.
    /// </summary>
    public void Logout()
    {
        FacebookSendGiftScrollView.ClearData();
        UserRewardClaimGiftScrollView.ClearData();
        FacebookFriendScrollView.ClearData();

        FacebookFriendsResults.Clear();

        WaitingToSendRewards.Clear();
        WaitingToClaimRewards.Clear();

        _tempClaimList.Clear();
        _tempSendList.Clear();

        LabelSendGiftCount.transform.parent.transform.gameObject.SetActive(false);
        LabelClaimGiftCount.transform.parent.transform.gameObject.SetActive(false);
        FacebookNoMessage.gameObject.SetActive(false);
        FacebookSendGiftMessageCount    = 0;
        FacebookClaimGiftMessageCount   = 0;
        _facebookFriendCount            = 0;
    }    

    /// <summary>
    /// Skips raising when nothing is subscribed.
    /// </summary>
    public void FireFacebookActionRequested(AchievementsData.FacebookRequestTypes requestType, string requestID, SocialData.GiftTypes giftType)
    {
        if (FacebookActionRequested != null)
            FacebookActionRequested(requestType, requestID, giftType);   
    }

    // Sort Style
    #region Sort Function
    public void SortClaimGiftItems()
    {
        _tempClaimList.Sort(SortClaimsByDate);
    }

    /// <summary>
    /// Orders newest first; x created at 10:00 and y at 09:00 returns -1, so x comes before y, and
    /// equal times return 0.
    /// </summary>
    public int SortClaimsByDate(UserRewardWrapper x, UserRewardWrapper y)
    {
        // Sort By time
        if (x.CreatedTime > y.CreatedTime)
            return -1;
        if (x.CreatedTime == y.CreatedTime)
            return 0;

        return 1;
    }

    public void SortSendGiftItems()
    {
        _tempSendList.Sort(SortGiftsByDate);
    }

    /// <summary>
    /// Same newest-first order, used for the incoming ask-for list.
    /// </summary>
    public int SortGiftsByDate(UserRewardWrapper x, UserRewardWrapper y)
    {
        // Sort By time
        if (x.CreatedTime > y.CreatedTime)
            return -1;
        if (x.CreatedTime == y.CreatedTime)
            return 0;

        return 1;
    }
    #endregion
    #endregion
}

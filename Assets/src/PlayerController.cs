using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.Activity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class PlayerController : MonoBehaviour
{

    #region FIELDS
    public Transform ActivityNotificationObject;
    public UILabel ActivityCountLabel;

    public Transform ActivityNotificationOnProfileAvatar;
    public UILabel ActivityNotificatioLabelOnProfileAvatar;

    private PanLog _log = new PanLog("PlayerController", DebugLevels.Error);

    private LegendaryTeam _lt;

    private int _newActivityCount;

    public ProfileController ProfileController;
    public ActivityTabController ActivityTabController;
    public PanTabController PlayerControllerTabController;
	public OthersProfileScreenController OthersProfileScreenController;

    public bool IsActivityTabOpenedOnStart;
    public bool OpenSocialPanel;


    #endregion
    #region Delegate

    public event Action<DuelSources> DuelStartRequested;

    #endregion

    #region PROPERTIES

    public LegendaryTeam LT
    {
        get
        {
            // Caches the singleton on first access.
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }


    /// <summary>
    /// The badge is shown with the count above zero and hidden at zero or below. The left-side
    /// bubble count is refreshed on every set.
    /// </summary>
    public int NewActivityCount
    {
        get
        {
            return _newActivityCount;
        }
        set
        {
            _newActivityCount = value;

            if (_newActivityCount > 0)
            {
                ActivityNotificationObject.gameObject.SetActive(true);

                ActivityCountLabel.text = _newActivityCount.ToString();
            }
            else
            {
                ActivityNotificationObject.gameObject.SetActive(false);
            }

            LegendaryTeam.Instance.MainMenuController.ReloadLeftSideBubbleCount();
        }
    }
    #endregion

    #region UNITY METHODS

    private void OnEnable()
    {
        LT.Game.ActivityFeedReceived += PlayerController_ActivityFeedReceived;
        LT.Game.StartOfflineDuelBattleCompleted += Game_StartOfflineDuelBattleCompleted;
        LT.Game.StartMainMenuCompleted += Game_StartMainMenuCompleted;
    }


    void Game_StartMainMenuCompleted()
    {

        // Opens the activity tab once. The flag is set only after the tab has actually been
        // switched.
        if (!IsActivityTabOpenedOnStart && NewActivityCount > 0)
        {
            OpenActivityTabOnStart();
        }

    }

    private void OpenActivityTabOnStart()
    {
        // Nothing happens before this tutorial step, and OpenSocialPanel stays unchanged.
        if (LT.CurrentTutorialStep < TutorialSteps.AfterReceivingPowerDrink)
        {
            return;
        }

        OpenSocialPanel = true;


        // While the loading panel is up, the next step waits for LoadingCompleted.
        if (LT.LoadingController.IsLoadingPanelOpened)
        {
            LT.LoadingController.LoadingCompleted += OpenActivity_LoadingCompleted;
        }
        else
        {
            OpenActivity_LoadingCompleted();
        }
    }

    void OpenActivity_LoadingCompleted()
    {
        // One-shot handler. It unsubscribes itself so it runs only once per subscription.
        LT.LoadingController.LoadingCompleted -= OpenActivity_LoadingCompleted;
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideOpened += PlayerController_MainMenuLeftSlideOpened;
    }

    private void PlayerController_MainMenuLeftSlideOpened()
    {
        // One-shot, like the loading handler above.
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideOpened -= PlayerController_MainMenuLeftSlideOpened;
       
        //Activity tuşu görünsün diye hafif bekleme eklendi
        LT.DoAfterGivenTime(0.5f, () =>
            {
                // Requires TabObjects to hold at least five entries.
                LT.MainMenuLeftSlideBoxController.LeftSlideWindowTabController.ChangeTabTo(LT.MainMenuLeftSlideBoxController.LeftSlideWindowTabController.TabObjects[4]);
                IsActivityTabOpenedOnStart = true;
            });
    }

    private void PlayerController_ActivityFeedReceived(bool isSuccessful, List<ActivityFeedItem> activityFeedItems)
    {
        _log.Write("Activity feed received :" + isSuccessful, String.Empty);
        // Failed responses change nothing.
        if (!isSuccessful)
        {
            return;
        }

        var tempActivityFeedItems = new List<ActivityFeedItem>();

        foreach (var activityFeedItem in activityFeedItems)
        {
            // Items whose ActivityID is already stored are skipped, so repeated feeds add no
            // duplicates.
            if (LT.Activities.Find(activity => activity.ActivityID == activityFeedItem.ActivityID) != null)
            {
                continue;
            }

            if (activityFeedItem.ActivityFeedType == ActivityFeedTypes.GuildMember ||
                activityFeedItem.ActivityFeedType == ActivityFeedTypes.GuildFeatures)
            {
                if (activityFeedItem.ActivityFeedType == ActivityFeedTypes.GuildMember)
                {
                    var guildMemberItem = (GuildMemberActivity)activityFeedItem;

                    // Membership events of these six kinds are kept for any guild. Other
                    // guild-member events are dropped when there is no guild profile or the guild
                    // is not the player's own.
                    if ((LT.GuildController.GuildProfile == null || (guildMemberItem.GuildID != LT.UserData.GuildInfo.GuildID)) &&
                        guildMemberItem.GuildMemberActivityType != GuildMemberActivityTypes.Invite &&
                        guildMemberItem.GuildMemberActivityType != GuildMemberActivityTypes.MemberRankUpdated &&
                        guildMemberItem.GuildMemberActivityType != GuildMemberActivityTypes.JoinedGuild &&
                        guildMemberItem.GuildMemberActivityType != GuildMemberActivityTypes.InvitationAccepted &&
                        guildMemberItem.GuildMemberActivityType != GuildMemberActivityTypes.LeftGuild &&
                        guildMemberItem.GuildMemberActivityType != GuildMemberActivityTypes.MemberKicked)

                        continue;

                    tempActivityFeedItems.Add(activityFeedItem);
                }
                else if (activityFeedItem.ActivityFeedType == ActivityFeedTypes.GuildFeatures)
                {
                    var guildFeaturetem = (GuildFeaturesChangedActivity)activityFeedItem;
                    // Feature changes are kept only for the player's current guild.
                    if (LT.GuildController.GuildProfile == null || (guildFeaturetem.GuildID != LT.UserData.GuildInfo.GuildID)) continue;

                    tempActivityFeedItems.Add(activityFeedItem);
                }
            }

            // Player items are added here. Feed types not handled above are dropped.
            if (activityFeedItem.ActivityFeedType == ActivityFeedTypes.Player && !tempActivityFeedItems.Contains(activityFeedItem))
            {
                tempActivityFeedItems.Add(activityFeedItem);
            }
        }

        // Only the new items are appended, and only they are passed to the scroll view.
        LT.Activities.AddRange(tempActivityFeedItems);

        LT.DoAfterFixedUpdate(() =>
            {
                // The first batch initializes the scroll view and later batches only add to it.
                // The view is reset if the left slide box is open.
                if (!ActivityTabController.ActivityScrollView.IsInitialized)
                {
                    ActivityTabController.ActivityScrollView.Initialize(tempActivityFeedItems);
                }
                else
                {
                    ActivityTabController.ActivityScrollView.UpdateData(tempActivityFeedItems);
                }

                if (LT.MainMenuLeftSlideBoxController.IsOpened)
                {
                    ActivityTabController.ActivityScrollView.Reset();
                }
            });

        var newActivityCount = 0;

        for (var i = 0; i < tempActivityFeedItems.Count; i++)
        {
            if (!tempActivityFeedItems[i].IsRead)
            {
                newActivityCount += 1;
            }
        }

        // Adds unread new items to the existing count, e.g. 3 + 2 unread new = 5.
        NewActivityCount += newActivityCount;

        // Shown only when the stored activity list is empty.
        ActivityTabController.NoMessageLabel.gameObject.SetActive(LT.Activities.Count <= 0);
    }

    public void LogOut()
    {
        NewActivityCount = 0;
        ActivityTabController.ActivityScrollView.ClearData();
        ActivityTabController.ActivityItemList.Clear();


    }

    #endregion

    private void Game_StartOfflineDuelBattleCompleted(bool isSuccessful)
    {
        if (isSuccessful)
        {
            var gameController = LT.GameController;
            gameController.AmIFirstTeam = true;
            // A random stage is picked only once MaxAchievedMapId exceeds 2. Otherwise stage 1 is
            // used.
            var rndStage = LT.UserData.MaxAchievedMapId > 2 ? RandomNumberGenerator.Instance.ArrangedRandom(1,LT.UserData.MaxAchievedMapId) : 1;
            LT.MapController.SelectedStageId25 = rndStage;

            LT.AIController.IsAIControllerActive = true;

            // Subscribes before starting the load. The handler unsubscribes itself.
            LT.AssetBundleController.AssetsAreLoaded += AssetBundleController_AssetsAreLoaded;
            LT.AssetBundleController.LoadRequiredStagePackages(LT.Stages[LT.MapController.SelectedStageId25]);

        }
        else
        {
            LT.LoadingController.HideLoadingPanel();
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information,
                    LT.Game.LatestError);
        }
    }

    void AssetBundleController_AssetsAreLoaded()
    {
        LT.AssetBundleController.AssetsAreLoaded -= AssetBundleController_AssetsAreLoaded;

        LT.LoadingController.HideLoadingPanel();

        LT.CommonUIController.VersusScreenController.InitializeVersusScreen(false);
		LT.OpenWindow(LegendaryTeamWindows.Game);
    }

	public void OthersProfileButtonClicked(string userID, string platformUserID)
	{
		OthersProfileScreenController.OpenOtherProfileWindow(userID);
	}

    public void FireDuelStartRequested(DuelSources source)
    {
        if (DuelStartRequested != null)
        {
            DuelStartRequested(source);
        }
    }

	/// <summary>
	/// The join request is sent only after the profile window has closed, if it was open.
	/// </summary>
	public void StartOfflineDuelBattleClicked(string userID, DuelSources source)
	{
        FireDuelStartRequested(source);
		LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small, false);

	    WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);

	    if (LT.MainMenuLeftSlideBoxController.IsOpened) LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();

	    if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.Profile))
	    {
	        WindowController.Instance.CloseChildWindow(WindowIdentifiers.Profile, VisibleResourceBars.Automatic, () =>
	            {
	                JoinOfflineDuelBattle(userID);
	            });
	    }
	    else
	    {
	        JoinOfflineDuelBattle(userID);

	    }
	}

    /// <summary>
    /// Returns JASON when Heroes is null. Returns BOB when the list is empty or the top hero has no
    /// Character. Reverse changes only the order before sorting, which matters only for equal
    /// levels.
    /// </summary>
    public CharacterData.CharacterTypes FindHighestLeveledHero(bool reverse = false)
    {
        if (LT.Heroes == null)
        {
            //if Hero Data Not Exist returns Default Character
            return CharacterData.CharacterTypes.JASON;
        }
        var heroList = new List<LegendaryLibrary.Models.Documents.User.Hero>();
        if (reverse)
        {
             heroList = LegendaryTeam.Instance.Heroes.Values.Reverse().ToList();
        }
        else
        {
             heroList = LegendaryTeam.Instance.Heroes.Values.ToList();
        }
        heroList.Sort(SortHeroesByLevel);
        if (heroList.Count > 0 && heroList[0].Character != null)
        {
            return heroList[0].Character.CharacterType;
        }
        return CharacterData.CharacterTypes.BOB;                // If no Hero Data Exists Returns BOB For First Battle Tutorial
    }
    /// <summary>
    /// Sorts by level, highest first, e.g. levels 5 and 3 give -1 so 5 comes first.
    /// </summary>
    public int SortHeroesByLevel(LegendaryLibrary.Models.Documents.User.Hero x, LegendaryLibrary.Models.Documents.User.Hero y)
    {
        if (x.Level > y.Level) return -1;
        else if (x.Level == y.Level) return 0;
        else return 1;
    }

    #region GAME METHODS

    #region POST REQUESTS
    public void GetActivities()
    {
        PhotonGameClient.Instance.PostGetActivityFeedRequest();
    }
    public void JoinOfflineDuelBattle(string userID)
    {
        PhotonGameClient.Instance.PostStartOfflineDuelBattleRequest(userID);
    }
    #endregion

    #endregion

}

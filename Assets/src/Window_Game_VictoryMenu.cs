/*
 * Runs the end-of-battle victory screen. InitializeVictoryScreen picks the duel, online or
 * offline/eternal panel from the battle mode and starts a chain of coroutines and tween callbacks.
 * On the offline path these run: task stars, chest drop and tap, third screen, then the reward box
 * and the Facebook friend ranking. The left and right buttons, the tooltip sell/equip actions and
 * the eternal retry flow each subscribe to a game or UI event before a request and unsubscribe in
 * the matching completion handler. Shared flags (_isLeftRightButtonsClickable, IsProcessGoingDown,
 * _isAnimationWorking, _isSellOrEquipedItem) gate input while animations or server calls are
 * running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Scripts.GUI.Window;
using Facebook.MiniJSON;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.MapData.Tasks;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

/// <summary>
/// Handlers are added in OnEnable and by the animation steps, and removed in OnDisable or in their
/// own completion callbacks, so the window can be shown again after each battle without doubled
/// subscriptions.
/// </summary>
public class Window_Game_VictoryMenu : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Backing field for LT; it is filled lazily from LegendaryTeam.Instance on first access and
    /// then reused.
    /// </summary>
    private LegendaryTeam _lt;
    public Transform VictoryMenuOfflineTransform;
    public Transform FacebookShare;
    public Transform OfflineStarLeft;
    public Transform OfflineStarRight;
    public Transform OfflineStarCenter;
    public Transform OfflineFirstScreen;

    public AudioClip OfflineThirdStarAudio;
    public AudioClip OfflineFirstTwoStarsAudio;

    //-----------------------------------------
    public AudioClip AudioClipVictoryChestFalling;
    public AudioClip AudioClipVictorySliderUp;
    public AudioClip AudioClipVictoryChestExplosion;

    public AudioClip AudioClipVictory;
    public AudioClip AudioClipVictoryItemOpened;
    public AudioClip AudioClipVictoryItemClosed;
    //-----------------------------------------

    public UILabel OfflineTimeLabel;
    public UILabel OfflineScoreLabel;
    public UILabel OfflineVictoryLabel;

    public Transform OfflineSecondScreen;
    public SkeletonAnimation OfflineChestAnimation;
    public UILabel OfflineClaimRewardsLabel;

    public Transform OfflineThirdScreen;
    public UILabel OfflineGoldLabel;
    public UILabel OfflineLeftButton;
    public UILabel OfflineRightButton;
    public UISprite OfflineItemIcon;
    public Transform EarnedItemGlow;

    public GameObject Icon_Slot;
    public UISprite BackgroundFront_Sprite;
    public UISprite BackgroundBack_Sprite;
    public UIAtlas Atlas;

    public UILabel OfflineTooltipItemRarity;
    public UILabel OfflineTooltipItemNameLabel;
    public UILabel OfflineTooltipItemAttackLabel;
    public UILabel OfflineTooltipItemArmorLabel;
    public UILabel OfflineTooltipItemHealthLabel;
    public UISprite OfflineTooltipBackground;
    public UISprite OfflineTooltipItemHeroIcon;

    public Transform OfflineItemTooltipTransform;

    public Transform OfflineTooltipBuyItemButton;
    public UILabel OfflineTooltipBuyItemButtonLabel;

    public Transform OfflineTooltipSellButton;
    public UILabel OfflineTooltipSellButtonLabel;

    public LevelSelection_TaskItem[] TaskItems;
    public Transform TaskItemsTransforms;
    /// <summary>
    /// Local position of the task item row when the battle mode is Eternal;
    /// InitializeOfflineVictoryScreen picks between this and the offline position below.
    /// </summary>
    private Vector3 _eternalTaskItemsPositions = new Vector3(-130, -125);
    /// <summary>
    /// Offline layout position for the task row, 70 units further left on X than the eternal one at
    /// the same height.
    /// </summary>
    private Vector3 _offlineTaskItemsPositions = new Vector3(-200, -125);
    public Window_Game_AchievementSliderScreen SliderScreen;

    public Transform VictoryMenuOnlineTransform;
    public Transform VictoryMenuDuelTransform;
    public Transform AchievementScreenTransform;

    public SkeletonAnimation OnlineSpineAnimation;
    public SkeletonAnimation DuelSpineAnimation;

    public Transform OnlineGoldTransform;
    public Transform OfflineVictoryButtons;
    public Transform OfflineVictoryEarnedItems;
    public Transform EarnedItemTransform;
    public Transform OnlineRankPanel;

    public UILabel OnlineRankLabel;
    public UILabel OnlineVictoryLabel;
    public UILabel OnlinePlayTimeLabel;
    public UILabel OnlineGoldAmountLabel;
    public UILabel OnlineVictoryStreakLabel;
    public UILabel OnlineMainMenuButton;
    public UILabel OnlineFindNewMatchButton;
    public UILabel OnlineOpenChestScreenLabel;

    public Window_Victory_FacebookFriends FacebookFriendsController;
    public GameObject FacebookFriendSlot;
    public Stat EarnedItemStat;

    public RewardBox RewardBox;
    /// <summary>
    /// Set by LeftButtonClicked or RightButtonClicked while the reward box screen is open. It runs
    /// after the reward claim completes, or after a waiting item has been discarded or fetched, and
    /// performs the navigation the pressed button chose.
    /// </summary>
    public Action CurrentRewardBoxButtonAction;
    /// <summary>
    /// Becomes true only when the star sequence in FirstScreenStarsAnimation has finished. Until
    /// then, RightButtonClicked ignores the Fetch Item button in the InventoryIsFull state.
    /// </summary>
    bool _isAnimationFinished;

    private SocialController _socialControl;
    private PanAnimation _panAnimation;
    /// <summary>
    /// Once the earned item has been sold, equipped or discarded this is true, and
    /// PlayItemTooltipAnimation stops early so the tooltip can no longer reopen for an item that is
    /// gone.
    /// </summary>
    private bool _isSellOrEquipedItem;
    private AudioSource _generalAudioSource;
    private AudioSource _backgroundAudioSource;
    /// <summary>
    /// False while a sell or equip request is in flight, so LeftButtonClicked and
    /// RightButtonClicked ignore taps; the completion handlers set it back to true.
    /// </summary>
    private bool _isLeftRightButtonsClickable;

    /// <summary>
    /// Friend slot objects keyed by Facebook id. InstantiateSingleFriendsSlot reuses a cached entry
    /// instead of creating a new slot, and DeleteAllFacebookFriendSlots destroys them all when the
    /// window is disabled.
    /// </summary>
    private Dictionary<string, GameObject> _facebookFriendsAlreadyInstantiated = new Dictionary<string, GameObject>();
    /// <summary>
    /// Ranking rows keyed by position 0..n-1. SortFacebookFriendsScore fills this and sorts it by
    /// swapping values between integer keys, so key 0 ends up holding the highest score.
    /// </summary>
    private Dictionary<int, Slot_FacebookVictoryList> _playerMapProgressesWhoPlayedStage = new Dictionary<int, Slot_FacebookVictoryList>();
    public List<GameObject> DummyFacebookFriendsList = new List<GameObject>();

    private FacebookShareOpenGraph _facebookShareOpenGraph;
    private AchievementController _achievementController;
    public Transform ComparisonPanel;

    /// <summary>
    /// Rank label tints for first, second, third and every other place in the friend lists; Awake
    /// assigns them.
    /// </summary>
    private Color LabelColorGold, LabelColorSilver, LabelColorBronze, LabelColorNormal;

    /// <summary>
    /// Holds the energy panel position from before the insufficient-energy window moved it, so
    /// OnIncreaseCurrencyAnimationFinished can put it back.
    /// </summary>
    private Vector2 _energyPanelPreviousPos;
    private List<StageTask> _stageTasks;
    /// <summary>
    /// Records a tap on the chest that arrives before its drop animation is far enough along;
    /// SecondScreenAnimation replays it once the wait ends.
    /// </summary>
    private bool _isChestTapped;
    /// <summary>
    /// Set after 80% of the chest bounce duration has passed; OnFingerTap only opens the chest once
    /// this is true.
    /// </summary>
    private bool _isFirstChestAnimationFinished;

    /// <summary>
    /// Position of the local player inside _playerMapProgressesWhoPlayedStage after sorting;
    /// InstantiateFriendsSlotWhoPlayedStage uses it to choose which rows are shown.
    /// </summary>
    private int _playerIndexInPlayerMapProgressesWhoPlayedStage;
    #endregion

    #region Properties

    public LegendaryTeam LT
    {
        get
        {
            // The null-coalescing assignment caches the singleton on the first read, so later
            // reads skip the static lookup.
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }

    /// <summary>
    /// Chooses the button layout and button actions for the offline panel. NoItem also skips all
    /// earned-item setup.
    /// </summary>
    public VictoryScreenStates VictoryScreenState { get; set; }
    public VictoryScreenStates VictoryScreenPreviousState { get; set; }
    public int StarCount { get; set; }
    public Item EarnedItem { get; set; }

    public bool IsSellOrEquipedItem
    {
        get { return _isSellOrEquipedItem; }
        set { _isSellOrEquipedItem = value; }
    }

    #endregion

    #region Unity Functions

    /// <summary>
    /// Caches the controllers and audio sources that every later step uses, and sets the four rank
    /// label colours. These fields are private and have no other assignment in this class.
    /// </summary>
    private void Awake()
    {
        _achievementController = AchievementController.Current;
        _socialControl = LT.SocialControl;
        _generalAudioSource = LT.GameController.AudioSource;
        _backgroundAudioSource = LT.GameController.BackgroundMusicAudioSource;
        LabelColorGold = new Color(.207f, .141f, .019f);
        LabelColorSilver = new Color(.184f, .176f, .160f);
        LabelColorBronze = new Color(.250f, .168f, .117f);
        LabelColorNormal = new Color(.184f, .176f, .160f);
    }

    private void OnEnable()
    {
        // These flags are reset on every showing so that a sell, equip or tooltip animation from
        // the previous battle does not keep blocking the buttons or the tooltip.
        IsProcessGoingDown = false;
        _isSellOrEquipedItem = false;
        _isLeftRightButtonsClickable = true;
        _isAnimationWorking = false;
        OfflineItemTooltipTransform.gameObject.SetActive(false);
        // Paired with the removal in OnDisable; it lets the friends panel slide in once the
        // Facebook registration window closes.
        WindowController.WindowClosed += WindowController_WindowClosed;
        // Eternal battles use the survival title and every other mode uses the victory title; both
        // go through Loc.Get.
        if (LT.Game.CurrentBattleMode != BattleModes.Eternal)
        {
            OfflineVictoryLabel.text = Loc.Get(Loc.Game_Victory);
        }
        else
        {
            OfflineVictoryLabel.text = Loc.Get(Loc.Game_Survival);
        } 
        
    }

    /// <summary>
    /// Undoes what the screens set up: it removes the tap and window handlers, hides all three
    /// panels and the share button, and destroys the cached friend slots so the next victory builds
    /// its list from scratch.
    /// </summary>
    private void OnDisable()
    {

        UIEventListener.Get(FacebookShare.gameObject).onClick -= FacebookShare_Clicked;
        WindowController.WindowClosed -= WindowController_WindowClosed;
        // Removed here as well, because the star tap handler stays subscribed if the player never
        // tapped and the first screen never slid up.
        VallarixGestureManager.OnTap -= StarsAnimationTap;
        VictoryMenuOfflineTransform.gameObject.SetActive(false);
        VictoryMenuDuelTransform.gameObject.SetActive(false);
        VictoryMenuOnlineTransform.gameObject.SetActive(false);
        FacebookShare.gameObject.SetActive(false);
        DeleteAllFacebookFriendSlots();
    }

    /// <summary>
    /// Only the close of the Facebook registration window matters here. The friends panel is
    /// activated, tweened to local Y 0 and the currency panel hidden, the same as in
    /// FacebookDummyFriendsListRefreshOperations.
    /// </summary>
    private void WindowController_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier == WindowIdentifiers.AuthorizationMenuRegisterWithFacebook)
        {
            FacebookFriendsController.gameObject.SetActive(true);
            PanAnimation.MoveLocalY(
                    FacebookFriendsController.gameObject,
                    FacebookFriendsController.transform.localPosition,
                    0,
                    1f,
                    1f,
                    LeanTweenType.easeOutExpo,
                    0f,
                    ScreenOperationsAfterAnimate.None,
                    null);
            LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Game Functions

    #region Main Functions

    /// <summary>
    /// Entry point from the game controller. Online and Ai battles go to the duel or online panel
    /// depending on GameIsDuel, and Offline and Eternal go to the offline panel. reInitAll is only
    /// forwarded on the offline path; any other mode only stops the background music.
    /// </summary>
    public void InitializeVictoryScreen(bool reInitAll = true)
    {
        
        LT.GameController.BackgroundMusicAudioSource.Stop();
        switch (LT.Game.CurrentBattleMode)
        {
            case BattleModes.Online:
            case BattleModes.Ai:
                if (LT.GameController.GameIsDuel)
                {
                    InitializeDuelVictoryScreen();
                }
                else
                {
                    InitializeOnlineVictoryScreen();
                }
                break;
            case BattleModes.Offline:
            case BattleModes.Eternal:
                InitializeOfflineVictoryScreen(reInitAll);
                break;
        }

    }

    /// <summary>
    /// Shows a loading information screen first and then runs the post flow as if the login step
    /// had succeeded. The loading screen is closed later on a failed request or a declined
    /// reauthorization.
    /// </summary>
    private void FacebookShare_Clicked(GameObject clickedObject)
    {
        LT.InformationScreenController.InitializeInformationScreen(
        InformationScreenTypes.Loading,
        string.Empty,
        0, 
        0,
        "InformationScreen_", 
        true,
       string.Empty,
       string.Empty,
        InformationScreenButtons.None);
        FacebookPostOperations(true);
    }

    /// <summary>
    /// For offline battles this builds the share request URL from the open-graph object's ReturnUrl
    /// plus score, star count and isPost=1. For example, score 12345 with 3 stars appends
    /// &amp;score=12345&amp;stars=3&amp;isPost=1. It then starts the request coroutine.
    /// </summary>
    public void FacebookPostOperations(bool isSuccessful)
    {
        if (!isSuccessful)
            return;

        
        var text = "";
        if (LT.GameController.CurrentBattleMode == BattleModes.Offline)
        {
            _facebookShareOpenGraph = new OpenGraphObjectBeat(
            _achievementController.OpenGraphObjectInfoBeatStage,
            string.Empty,
            LT.MapController.SelectedStageId25.ToString(),
            LT.MapController.SelectedStageDifficulty.ToString(),
            LT.Stages[LT.MapController.SelectedStageId25].MapType.ToString(),
            string.Empty, true);

            text = _facebookShareOpenGraph.ReturnUrl;
            text += string.Format("&score={0}", WWW.EscapeURL(LT.GameController.StageFinalScore.ToString()));
            text += string.Format("&stars={0}", WWW.EscapeURL(this.StarCount.ToString()));
            text += string.Format("&isPost={0}", "1");
        }
        else if (LT.GameController.CurrentBattleMode == BattleModes.Online)
        {
        }

        
        StartCoroutine(GetFacebookPostResponse(text));
    }

    /// <summary>
    /// The WWW is yielded until it completes. A body with no error is parsed and shared; an error
    /// or an empty body closes the loading screen so the player is not left waiting.
    /// </summary>
    private IEnumerator GetFacebookPostResponse(string text)
    {
        using (WWW www = new WWW(text))
        {
            yield return www;
            if (www.error == null && !string.IsNullOrEmpty(www.text))
            {
                ParseAndSharePost(www.text);
            }
            else
            {
                LT.InformationScreenController.CloseInformationScreen(true);
            }
        }
    }

    /// <summary>
    /// Expects a JSON object with optional title, image and postText keys, and any missing key
    /// becomes an empty string. An empty object or a non-object body does nothing.
    /// </summary>
    private void ParseAndSharePost(string response)
    {
        var title = string.Empty;
        var caption = string.Empty;
        Uri imageUrl = null;

        var message = Json.Deserialize(response) as Dictionary<string, object>;
        if (message != null && message.Count > 0)
            {
                title = message.ContainsKey("title") ? message["title"].ToString() : string.Empty;
                imageUrl = new Uri(message.ContainsKey("image") ? message["image"].ToString() : string.Empty);
                caption = message.ContainsKey("postText") ? message["postText"].ToString() : string.Empty;

                var link = new Uri(string.Format("https://play.google.com/store/apps/details?id={0}", "com.example.legendaryteam")); // send game url

                // Without publish permission the share waits for a reauthorization request. A
                // declined request closes the loading screen instead of sharing.
                if (_socialControl.FacebookUserHasPublishPermission == false)
                {
                    // The delegate is declared null before it is assigned so the lambda can refer
                    // to itself and unsubscribe. Each reauthorization result is then handled
                    // exactly once.
                    Action<bool> onActionShared = null;

                    onActionShared = (isSuccessful) =>
                    {
                        _socialControl.PanFB.ReauthorizedCompleted -= onActionShared;
                        if (isSuccessful)
                            _socialControl.ShareOnWall(link, title, caption, imageUrl);
                        else LT.InformationScreenController.CloseInformationScreen(true);
                    };

                    _socialControl.PanFB.ReauthorizedCompleted += onActionShared;
                    _socialControl.PanFB.ReauthorizeWithPublishPermissions();
                }
                else
                {
                    _socialControl.ShareOnWall(link, title, caption, imageUrl);
                }
            }
    }

    #endregion

    #region Screen Inits

    /// <summary>
    /// Builds the offline or eternal panel. With reInitAll it also rebuilds the task items, star
    /// count, earned-item tooltip and time/score labels, then starts the first-screen animation.
    /// Without it, only the button layout is recomputed, which is how LeftButtonClicked refreshes
    /// the panel after discarding an item.
    /// </summary>
    private void InitializeOfflineVictoryScreen(bool reInitAll = true)
    {
        VictoryMenuOnlineTransform.gameObject.SetActive(false);
        VictoryMenuDuelTransform.gameObject.SetActive(false);
        VictoryMenuOfflineTransform.gameObject.SetActive(true);
        // The sell and equip buttons start hidden; PlayItemTooltipAnimation shows them again
        // depending on the tutorial step.
        OfflineTooltipSellButtonLabel.transform.parent.gameObject.SetActive(false);
        OfflineTooltipBuyItemButton.gameObject.SetActive(false);

        // StarsAnimationTap doubles the time scale to skip ahead, so it is put back to normal
        // before any animation of this screen starts.
        Time.timeScale = 1f;

        if (reInitAll)
        {
            FacebookShare.gameObject.SetActive(false);
            OfflineStarLeft.gameObject.SetActive(false);
            OfflineStarRight.gameObject.SetActive(false);
            OfflineStarCenter.gameObject.SetActive(false);
            TaskItemsTransforms.gameObject.SetActive(true);

            _stageTasks = new List<StageTask>();

            // StarCount is the number of completed task indexes for the stage. For example,
            // indexes {0, 2} give two stars.
            var completedTaskIndexes = new List<byte>();
            if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
            {
                TaskItemsTransforms.localPosition = _eternalTaskItemsPositions;
                _stageTasks = LT.StageTaskController.GetStageTasks(LT.StageTaskController.GetEternalStageId()).ToList();
                completedTaskIndexes = LT.LevelSelectionController.GetCompletedTasksIndexes(LT.StageTaskController.GetEternalStageId());
                StarCount = completedTaskIndexes.Count;
            }
            else
            {
                TaskItemsTransforms.localPosition = _offlineTaskItemsPositions;
                _stageTasks = LT.StageTaskController.GetStageTasks(LT.MapController.SelectedStageId25).ToList();
                completedTaskIndexes =
                    LT.LevelSelectionController.GetCompletedTasksIndexes(
                        LT.StageTaskController.GetStageId(LT.MapController.SelectedStageDifficulty, LT.MapController.SelectedStageId25));
                StarCount = completedTaskIndexes.Count;
            }

            // All three task items are hidden and then one is initialized per stage task. This
            // relies on the stage having no more tasks than TaskItems has entries.
            TaskItems[0].gameObject.SetActive(false);
            TaskItems[1].gameObject.SetActive(false);
            TaskItems[2].gameObject.SetActive(false);
            for (var i = 0; i < _stageTasks.Count; i++)
            {
                TaskItems[i].InitializeTaskItemForVictory(_stageTasks[i]);
            }

            OfflineItemIcon.gameObject.SetActive(false);
        }


        // The share button and left button are moved back to their default X first, because the
        // tutorial and last-stage cases below shift them and the window is reused.
        FacebookShare.transform.localPosition = new Vector3(0f, FacebookShare.transform.localPosition.y, 0f);
        OfflineLeftButton.transform.localPosition = new Vector3(-175f, OfflineLeftButton.transform.localPosition.y, OfflineLeftButton.transform.localPosition.z);

        switch (VictoryScreenState)
        {
            // No item: the player can replay the stage on the left or leave on the right.
            case VictoryScreenStates.NoItem:
                OfflineLeftButton.gameObject.SetActive(true);
                OfflineRightButton.gameObject.SetActive(true);
                OfflineLeftButton.text = Loc.Game_Play_Again;
                OfflineRightButton.text = Loc.Game_Main_Menu;
                break;
            // Tutorial reward: a single Main Menu button centred at X 0, with the share button
            // moved to X 161 beside it.
            case VictoryScreenStates.InTutorialItemEarned:
                ShowEarnedItemGlow();
                OfflineLeftButton.text = Loc.Game_Main_Menu;
                OfflineRightButton.gameObject.SetActive(false);
                OfflineLeftButton.transform.localPosition = new Vector3(0f, OfflineLeftButton.transform.localPosition.y, OfflineLeftButton.transform.localPosition.z);
                FacebookShare.transform.localPosition = new Vector3(161f, FacebookShare.transform.localPosition.y, 0f); 
                break;
            case VictoryScreenStates.InGameItemEarned:

                ShowEarnedItemGlow();
                OfflineLeftButton.text = Loc.Game_Main_Menu;
                if (LT.Game.CurrentBattleMode != BattleModes.Eternal)
                {
                    // For stages below 25 a Next Level button is offered. From 25 on, the right
                    // button is hidden and the layout matches the tutorial case: left button
                    // centred, share at 161. For example, stage 24 shows Next Level and stage 25
                    // does not.
                    if (LT.MapController.SelectedStageId25 < 25)
                    {
                        OfflineRightButton.gameObject.SetActive(true);
                        OfflineRightButton.text = Loc.Game_Next_Level;
                    }
                    else
                    {
                        OfflineRightButton.gameObject.SetActive(false);
                    OfflineLeftButton.transform.localPosition = new Vector3(0f, OfflineLeftButton.transform.localPosition.y, OfflineLeftButton.transform.localPosition.z);
                    FacebookShare.transform.localPosition = new Vector3(161f, FacebookShare.transform.localPosition.y, 0f);
                    } 
                }
                else
                {  
                    // Eternal mode has no next stage, so the right button replays the eternal
                    // fight instead.
                    OfflineRightButton.gameObject.SetActive(true);
                    OfflineRightButton.text = Loc.Game_Play_Again;
                }
                break;
            // Inventory full: Discard on the left at (-175, -260) and Fetch on the right at (175,
            // -260). The Fetch button only works after the star animation ends.
            case VictoryScreenStates.InventoryIsFull:
                OfflineLeftButton.transform.localPosition = Vector3.left*175 + Vector3.down*260;
                OfflineRightButton.transform.localPosition = Vector3.right * 175 + Vector3.down * 260;
                OfflineLeftButton.gameObject.SetActive(true);
                OfflineRightButton.gameObject.SetActive(true);
                OfflineLeftButton.text = Loc.Game_Discard_Item;
                OfflineRightButton.text = Loc.Game_Fetch_Item;
                break; 

        }

        // A layout-only refresh stops here, so the item tooltip, time label and animations from
        // the first showing stay as they are.
        if (!reInitAll)
            return;

        if (VictoryScreenState != VictoryScreenStates.NoItem)
        {
            // The earned item is looked up by the id the game controller stored at the end of the
            // stage, and its stats are computed at level 0.
            EarnedItem = LT.Items[LT.GameController.StageFinalItemEarned];
            EarnedItemStat = LegendaryTeamUtils.CalculateItemStats(EarnedItem, 0);
            LegendaryTeamUtils.GetAndSetItemIcon(EarnedItem, ref OfflineItemIcon);
            LegendaryTeamUtils.SlotIconControl(
               EarnedItem,
               OfflineItemIcon,
               BackgroundBack_Sprite,
               BackgroundFront_Sprite,
               Atlas);
            OfflineTooltipItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(EarnedItem).ToUpper();
            // Attack is shown as the mean of minimum and maximum damage, formatted with no
            // decimals.
            OfflineTooltipItemAttackLabel.text = ((EarnedItemStat.MinDamage + EarnedItemStat.MaxDamage) / 2).ToString("f0");
            OfflineTooltipItemArmorLabel.text = EarnedItemStat.Armor.ToString("f0");
            OfflineTooltipItemHealthLabel.text = EarnedItemStat.HitPoints.ToString("f0");

            UserItem equippedItem = null;
            Item equippedItemItem = null;
            Stat equippedItemStat = null;
            // Stats are compared with whatever the item's hero already wears in the same slot.
            // With nothing equipped, equippedItemItem stays null and the else branch shows the raw
            // stats as the gain.
            if (LT.Heroes[(int)EarnedItem.CharacterType].Gear.ContainsKey(EarnedItem.ItemType))
            {
                equippedItem = LT.Heroes[(int)EarnedItem.CharacterType].Gear[EarnedItem.ItemType];
                equippedItemItem = LT.Items[equippedItem.ItemId];
                equippedItemStat = LegendaryTeamUtils.CalculateItemStats(equippedItemItem, equippedItem.Level);
            }


            if (equippedItemItem != null)
            {
                // Each side floors the maximum damage, adds the minimum, floors again and halves.
                // For example, earned 10.4/15.8 gives floor(10.4+15)/2 = 12.5 and equipped 8/12
                // gives 10, so the change is +2.5.
                var changeInAttack = Mathf.Floor(EarnedItemStat.MinDamage + Mathf.Floor(EarnedItemStat.MaxDamage)) / 2f - Mathf.Floor(equippedItemStat.MinDamage + Mathf.Floor(equippedItemStat.MaxDamage)) / 2f;
                var changeInArmor = EarnedItemStat.Armor - equippedItemStat.Armor;
                var changeInHealth = EarnedItemStat.HitPoints - equippedItemStat.HitPoints;

                OfflineTooltipItemAttackLabel.text += " " + LegendaryTeamUtils.GetColoredStatChangeText(changeInAttack, false);
                OfflineTooltipItemArmorLabel.text += " " + LegendaryTeamUtils.GetColoredStatChangeText(changeInArmor, false);
                OfflineTooltipItemHealthLabel.text += " " + LegendaryTeamUtils.GetColoredStatChangeText(changeInHealth, false);

                // The three differences are simply added, even though they measure different
                // stats. For example, +2.5 attack, -5 armor and +10 health sum to 7.5, so the
                // equip button is tinted green; a sum of zero or less makes the sell button green
                // instead.
                if (changeInAttack + changeInArmor + changeInHealth > 0)
                {
                    OfflineTooltipBuyItemButton.GetComponent<UISprite>().color = CommonUIController.CommonBgGreenColor;
                    OfflineTooltipBuyItemButtonLabel.color = CommonUIController.CommonLabelGreenColor;
                    OfflineTooltipSellButton.GetComponent<UISprite>().color = CommonUIController.CommonBgNormalColor;
                    OfflineTooltipSellButtonLabel.color = CommonUIController.CommonLabelNormalColor;
                }
                else
                {
                    OfflineTooltipBuyItemButton.GetComponent<UISprite>().color = CommonUIController.CommonBgNormalColor;
                    OfflineTooltipBuyItemButtonLabel.color = CommonUIController.CommonLabelNormalColor;
                    OfflineTooltipSellButton.GetComponent<UISprite>().color = CommonUIController.CommonBgGreenColor;
                    OfflineTooltipSellButtonLabel.color = CommonUIController.CommonLabelGreenColor;
                }
            }
            else
            {
                // With no item in that slot, the full stats of the earned item are the gain, so
                // equipping is always the highlighted choice here.
                OfflineTooltipItemAttackLabel.text += LegendaryTeamUtils.GetColoredStatChangeText((Mathf.Floor(EarnedItemStat.MinDamage) + Mathf.Floor(EarnedItemStat.MaxDamage)) / 2f, false);
                OfflineTooltipItemArmorLabel.text += LegendaryTeamUtils.GetColoredStatChangeText(EarnedItemStat.Armor, false);
                OfflineTooltipItemHealthLabel.text += LegendaryTeamUtils.GetColoredStatChangeText(EarnedItemStat.HitPoints, false);

                OfflineTooltipBuyItemButton.GetComponent<UISprite>().color = CommonUIController.CommonBgGreenColor;
                OfflineTooltipBuyItemButtonLabel.color = CommonUIController.CommonLabelGreenColor;
                OfflineTooltipSellButton.GetComponent<UISprite>().color = CommonUIController.CommonBgNormalColor;
                OfflineTooltipSellButtonLabel.color = CommonUIController.CommonLabelNormalColor;

            }

            // The hero icon sprite name is built from the character type in lower case, so
            // CharacterTypes.Paladin becomes head-paladin.
            OfflineTooltipItemHeroIcon.spriteName = string.Format("head-{0}", EarnedItem.CharacterType.ToString().ToLowerInvariant());
            OfflineTooltipItemRarity.text = LegendaryTeamUtils.GetItemRarity(EarnedItem, false);
            // The rarity label takes the vault controller's colour for the four known rarity
            // names. Any other name leaves the label's current colour.
            switch (LegendaryTeamUtils.GetRarityName(EarnedItem))
            {
                case "Common":
                    OfflineTooltipItemRarity.color = LegendaryTeam.Instance.VaultController.CommonItemColor;
                    break;
                case "Rare":
                    OfflineTooltipItemRarity.color = LegendaryTeam.Instance.VaultController.RareItemColor;
                    break;
                case "Epic":
                    OfflineTooltipItemRarity.color = LegendaryTeam.Instance.VaultController.EpicItemColor;
                    break;
                case "Legendary":
                    OfflineTooltipItemRarity.color = LegendaryTeam.Instance.VaultController.LegendaryItemColor;
                    break;
            }
        }
        else
        {
            EarnedItem = null;
        }

        // Shown time is the stage's final time minus the time that passed before the game cycle
        // started. For example, 185 seconds shows as 03:05. The counter is then zeroed so the next
        // stage starts from 0. Minutes come from TimeSpan.Minutes, so a run over an hour wraps
        // (3700 s shows 01:40).
        var seconds = (LT.GameController.StageFinalTime - LT.StageTaskController.PassedTimeUntilGameCycleStarted);
        var t = TimeSpan.FromSeconds(seconds);
        LT.StageTaskController.PassedTimeUntilGameCycleStarted = 0;

        OfflineTimeLabel.text = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
        // The score is formatted with group separators and no decimals, using the current culture.
        OfflineScoreLabel.text = string.Format("{0:n0}", LT.GameController.StageFinalScore);
        OfflineThirdScreen.gameObject.SetActive(false);
        OfflineSecondScreen.gameObject.SetActive(false);

        VictoryMenuOfflineTransform.localRotation = Quaternion.Euler(0, 0, 0);
        VictoryMenuOfflineTransform.gameObject.SetActive(true);
      
        // The second and third screens were hidden above, so the sequence always restarts from the
        // first screen.
        FirstScreenAnimation();
    }

    /// <summary>
    /// Resets the star and first-screen transforms left from the previous showing and makes the
    /// first screen visible. It enables tap-to-speed-up, starts the looping victory music, scales
    /// the first screen up from 0.3 and then starts the star coroutine.
    /// </summary>
    private void FirstScreenAnimation()
    {
        OfflineStarLeft.transform.localScale = Vector3.one;
        OfflineStarRight.transform.localScale = Vector3.one;
        OfflineStarCenter.transform.localScale = Vector3.one;
        OfflineFirstScreen.transform.localPosition = new Vector3(0, 40);
        OfflineFirstScreen.transform.localScale = Vector3.one;
        OfflineFirstScreen.gameObject.SetActive(true);
        _isAnimationFinished = false;
        // Removed again by the first tap, by OnMoveFirstScreenCompleted, or in OnDisable,
        // whichever comes first.
        VallarixGestureManager.OnTap += StarsAnimationTap;

        _backgroundAudioSource.volume = 1f;
        LegendaryTeamUtils.PlayAudio(_backgroundAudioSource, AudioClipVictory, true, false);
       
        PanAnimation.Scale(OfflineFirstScreen.gameObject,
            Vector3.one*0.3f,
            OfflineFirstScreen.transform.localScale,
            0.4f,
            LeanTweenType.easeOutBack,
            0,
            ScreenOperationsAfterAnimate.None,
            () => StartCoroutine(FirstScreenStarsAnimation()));
    }

    /// <summary>
    /// Animates up to three stars from the completed task indexes, each followed by a short screen
    /// shake and a task item reward. The left star always plays; the right star plays if task 1 or
    /// 2 is done; the centre star plays only if both are done. The sequence then continues to the
    /// chest screen or straight to the third screen.
    /// </summary>
    IEnumerator FirstScreenStarsAnimation()
    {
        _generalAudioSource.clip = OfflineFirstTwoStarsAudio;
        yield return new WaitForSeconds(0.1f);
        // Task rewards are derived from the stage's base experience divided by 10: 60% for task 0
        // and 20% for each other task. For example, 500 base experience gives 50, so task 0 shows
        // 30 and tasks 1 and 2 show 10 each.
        var experienceReward = LT.GetStageByStageId25(LT.MapController.SelectedStageId25).BaseExperienceReward / 10f;
        var completedTaskIndexes = new List<byte>();
        if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
        {
            completedTaskIndexes = LT.LevelSelectionController.GetCompletedTasksIndexes(LT.StageTaskController.GetEternalStageId());
        }
        else
        {
           completedTaskIndexes =  LT.LevelSelectionController.GetCompletedTasksIndexes(LT.StageTaskController.GetStageId(LT.MapController.SelectedStageDifficulty, LT.MapController.SelectedStageId25));
        }
        float lerp = 0f;
        _generalAudioSource.Stop();
        _generalAudioSource.Play();
        OfflineStarLeft.gameObject.SetActive(true);
        // Eleven fixed-update steps move lerp from 0 to about 1, so the star shrinks from 20 times
        // its size down to normal as if dropping onto the panel.
        for (var i = 10; i >= 0; i--)
        {
            OfflineStarLeft.transform.localScale = Vector3.one * Mathf.Lerp(20f, 1f, lerp);
            lerp += 0.1f;
            yield return new WaitForFixedUpdate();
        }

        if (completedTaskIndexes.Contains((byte)0))
        {
            TaskItems[0].SetTaskItemForVictory(true, Mathf.RoundToInt(experienceReward * 0.6f));
        }
        LT.GameController.StartShakeScreen2(20f);
        yield return new WaitForSeconds(0.2f);
        LT.GameController.StopShakeScreen2();

        yield return new WaitForSeconds(0.2f);


        // Cases: {0} shows only the left star; {0,2} shows left and right with task item 2 marked;
        // {0,1} shows left and right with task item 1 marked; {0,1,2} adds the centre star, which
        // marks task item 2.
        if (completedTaskIndexes.Contains((byte)1) || completedTaskIndexes.Contains((byte)2))
        {
            lerp = 0f;
            _generalAudioSource.Stop();
            _generalAudioSource.clip = OfflineFirstTwoStarsAudio;
            _generalAudioSource.Play();
            OfflineStarRight.gameObject.SetActive(true);
            for (var i = 10; i >= 0; i--)
            {
                OfflineStarRight.transform.localScale = Vector3.one * Mathf.Lerp(20f, 1f, lerp);
                lerp += 0.1f;
                yield return new WaitForFixedUpdate();
            }

            if (completedTaskIndexes.Contains((byte)1))
            {
                TaskItems[1].SetTaskItemForVictory(true, Mathf.RoundToInt(experienceReward * 0.2f));
            }
            else if (!completedTaskIndexes.Contains((byte)1) && completedTaskIndexes.Contains((byte)2))
            {
                TaskItems[2].SetTaskItemForVictory(true, Mathf.RoundToInt(experienceReward * 0.2f));
            }
            LT.GameController.StartShakeScreen2(10f);
            yield return new WaitForSeconds(0.4f);
            LT.GameController.StopShakeScreen2();

            if (completedTaskIndexes.Contains((byte)1))
            {
                _generalAudioSource.Stop();

                if (completedTaskIndexes.Contains((byte)2))
                {
                    _generalAudioSource.clip = OfflineThirdStarAudio;
                    _generalAudioSource.Play();
                    yield return new WaitForSeconds(0.2f);
                    lerp = 0f;
                    OfflineStarCenter.gameObject.SetActive(true);
                    for (var i = 10; i >= 0; i--)
                    {
                        OfflineStarCenter.transform.localScale = Vector3.one * Mathf.Lerp(20f, 1f, lerp);
                        lerp += 0.1f;
                        yield return new WaitForFixedUpdate();
                    }

                    // The completed tasks are queried again with the selected difficulty and stage
                    // id before task item 2 is marked for the centre star.
                    if (LT.LevelSelectionController.GetCompletedTasksIndexes(
                            LT.StageTaskController.GetStageId(LT.MapController.SelectedStageDifficulty,LT.MapController.SelectedStageId25)).Contains((byte)2))
                    {
                        TaskItems[2].SetTaskItemForVictory(true, Mathf.RoundToInt(experienceReward * 0.2f));
                    }

                    LT.GameController.StartShakeScreen2(10f);
                    yield return new WaitForSeconds(0.2f);
                    LT.GameController.StopShakeScreen2();
                }
            }
        }

        // From here the Fetch Item button in the InventoryIsFull state accepts taps.
        _isAnimationFinished = true;

        yield return new WaitForFixedUpdate();

        // When the current game mode object is an OnlineMode, the first screen slides up to Y 200
        // and the chest screen follows. Otherwise the chest is skipped and the third screen opens
        // directly.
        if (LT.Game is OnlineMode)
        {
            LT.AudioController.PlayGuiAudio(AudioClipVictorySliderUp);
            LeanTween.moveLocalY(OfflineFirstScreen.gameObject, 200f, 1f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnMoveFirstScreenCompleted);
        }
        else
        {
            StartCoroutine(ThirdScreenAnimation());
        }
    }



    /// <summary>
    /// The first tap during the star sequence doubles the game speed to hurry the animation. The
    /// handler removes itself, so later taps have no effect; the speed is restored in
    /// OnMoveFirstScreenCompleted and on the next offline init.
    /// </summary>
    private void StarsAnimationTap(Vector2 fingerPos)
    {
        VallarixGestureManager.OnTap -= StarsAnimationTap;
        Time.timeScale = 2f;
    }

    /// <summary>
    /// Runs when the first screen has finished sliding up. It drops any pending speed-up tap,
    /// restores normal speed so the chest animation plays in real time, and starts the chest
    /// screen.
    /// </summary>
    private void OnMoveFirstScreenCompleted()
    {
        VallarixGestureManager.OnTap -= StarsAnimationTap;
        Time.timeScale = 1f;
        StartCoroutine(SecondScreenAnimation());
    }

    /// <summary>
    /// Waits one frame, resets the chest tap flags and hides the claim prompt. The chest is parked
    /// 1500 units up while its skin and bounce animation are set, and moved back after the next
    /// fixed update. Eternal mode uses the reward box tier from the game controller for the skin;
    /// other modes use Tier3.
    /// </summary>
    IEnumerator SecondScreenAnimation()
    {
        yield return null;
        _isChestTapped = false;
        _isFirstChestAnimationFinished = false;
        OfflineClaimRewardsLabel.gameObject.SetActive(false);
        var prevChestPos = OfflineChestAnimation.transform.localPosition;
        OfflineChestAnimation.transform.localPosition = Vector3.up * 1500;
        OfflineSecondScreen.gameObject.SetActive(true);

        if (LT.GameController.CurrentBattleMode == BattleModes.Eternal)
        {
            Window_RewardScreen.ChangeChestSkin (
            OfflineChestAnimation,
            LT.GameController.RewardBox.SpecialRewardBoxTier);
        }
        else
        {
            Window_RewardScreen.ChangeChestSkin(
            OfflineChestAnimation,
            SpecialRewardBoxTiers.Tier3);
        }

        // The duration is read from the skeleton data before playing so the wait below can end at
        // 80% of the bounce. At a 1.3 playback speed the bounce itself ends at about 77%.
        var firstAnimationDuration = OfflineChestAnimation.skeleton.data.FindAnimation(Window_RewardScreen.ChestBounceAnimString).Duration;
        OfflineChestAnimation.timeScale = 1.3f;
        OfflineChestAnimation.state.SetAnimation(1, Window_RewardScreen.ChestBounceAnimString, false);

        LT.DoAfterFixedUpdate(() => OfflineChestAnimation.transform.localPosition = prevChestPos);
        LT.AudioController.PlayGuiAudio(AudioClipVictoryChestFalling);

        // The tap handler is added before the wait so an impatient tap is recorded. For example, a
        // 2 second bounce waits 1.6 seconds; a tap during that time sets _isChestTapped and is
        // replayed by the direct OnFingerTap call below.
        VallarixGestureManager.OnTap += OnFingerTap;
        yield return new WaitForSeconds(firstAnimationDuration * .8f);
        _isFirstChestAnimationFinished = true;
        OfflineClaimRewardsLabel.gameObject.SetActive(true);
        if (_isChestTapped)
            OnFingerTap(Vector2.one);
    }

    /// <summary>
    /// Taps are ignored, and the handler stays subscribed, while an information screen or the
    /// online/offline differences window is open. Otherwise the handler unsubscribes. An early tap
    /// only sets _isChestTapped for SecondScreenAnimation to replay; a tap after the bounce hides
    /// the prompt and opens the chest.
    /// </summary>
    private void OnFingerTap(Vector2 fingerPos)
    {
       
        if (LT.InformationScreenController.gameObject.activeInHierarchy || WindowController.Instance.IsWindowOpened(WindowIdentifiers.OnlineOfflineDiffirences)) return;
        VallarixGestureManager.OnTap -= OnFingerTap;
        if (!_isFirstChestAnimationFinished)
        {
            _isChestTapped = true;
            return;
        }
        OfflineClaimRewardsLabel.gameObject.SetActive(false);
        StartCoroutine(ThirdScreenAnimation());
    }

    /// <summary>
    /// For an OnlineMode game: the task row is hidden and the earned items shown, the chest blow
    /// animation plays, and after 80% of it the gold label is filled. Non-Offline battle modes then
    /// open the reward box screen, while Offline scales in the third screen. Any earned item gets
    /// its tooltip. Other game modes show just the buttons at 0.8 scale. Either way the game is
    /// told the end-stage animations have completed.
    /// </summary>
    IEnumerator ThirdScreenAnimation()
    {
        if (LT.Game is OnlineMode)
        {
            OfflineVictoryButtons.gameObject.SetActive(true);
            OfflineVictoryEarnedItems.gameObject.SetActive(true);
            TaskItemsTransforms.gameObject.SetActive(false);

            LT.AudioController.PlayGuiAudio(AudioClipVictoryChestExplosion);
            var secondAnimationDuration = OfflineChestAnimation.skeleton.data.FindAnimation(Window_RewardScreen.ChestBlowAnimString).Duration;
            OfflineChestAnimation.timeScale = 1.3f;
            OfflineChestAnimation.state.SetAnimation(1, Window_RewardScreen.ChestBlowAnimString, false);
            yield return  new WaitForSeconds(secondAnimationDuration * .8f);
            // The chest blow has mostly played, so the item tooltip may open from here;
            // PlayItemTooltipAnimation sets this flag again when it starts.
            _isAnimationWorking = false;

            OfflineGoldLabel.text = string.Format("{0} {1}", LT.GameController.StageFinalGoldEarned, Loc.Game_Golds);

            if (LT.Game.CurrentBattleMode != BattleModes.Offline)
            {
                OfflineFirstScreen.gameObject.SetActive(false);
                // In these modes the rewards appear on the shared reward box screen. The friends
                // list is hooked up in RewardBoxOpened, which this call receives as its callback.
                LT.CommonUIController.RewardBoxScreen.InitializeRewardScreen(false, false, false, VisibleResourceBars.Currency, RewardBoxOpened);
                LT.CommonUIController.RewardBoxScreen.transform.localScale = new Vector3(0, 0, 0);

            }
            else
            {
                // Subscribed before the scale starts so the completion of a PanAnimation leads
                // into the friends list. The handler removes itself on its first call, so it
                // reacts only once per victory.
                PanAnimation.AnimationCompleted += OnThirdScreenAnimationFnished;

                PanAnimation.Scale(
                OfflineThirdScreen.gameObject,
                Vector3.one,
                OfflineThirdScreen.transform.localScale,
                0.4f,
                LeanTweenType.easeOutBack,
                0,
                ScreenOperationsAfterAnimate.Open,
                null);

            }

            if (VictoryScreenState != VictoryScreenStates.NoItem)
            {
                OfflineItemIcon.gameObject.SetActive(true);
                StartCoroutine(PlayItemTooltipAnimation());
            }
            LT.Game.FireEndStageAnimationsCompleted(true);
        }
        else
        {

            OfflineVictoryButtons.gameObject.SetActive(true);
            OfflineVictoryEarnedItems.gameObject.SetActive(false);
            PanAnimation.Scale(
                OfflineThirdScreen.gameObject,
                Vector3.one*0.8f,
                OfflineThirdScreen.transform.localScale,
                0.4f,
                LeanTweenType.easeOutBack,
                0,
                ScreenOperationsAfterAnimate.Open,
                null);
            LT.Game.FireEndStageAnimationsCompleted(false);

        }
    }

    /// <summary>
    /// Defers the friends-list hookup until the reward box screen reports it has opened. The next
    /// PanAnimation completion then triggers OnThirdScreenAnimationFnished.
    /// </summary>
    private void RewardBoxOpened()
    {
        PanAnimation.AnimationCompleted += OnThirdScreenAnimationFnished;
    }

    /// <summary>
    /// Offline victories only: a logged-in PC player gets the real friend ranking, and non-PC
    /// platforms get placeholder friends. A PC player who is not logged in, or any other battle
    /// mode, gets no list.
    /// </summary>
    private void OnThirdScreenAnimationFnished(GameObject arg1, ScreenOperationsAfterAnimate arg2)
    {
        PanAnimation.AnimationCompleted -= OnThirdScreenAnimationFnished;
        if (_socialControl.IsLoggedIn && LT.PlatformType == PlatformTypes.Pc && LT.GameController.CurrentBattleMode == BattleModes.Offline)
        {
            FacebookFriendsListRefreshOperations(true);
        }
        else if (LT.PlatformType != PlatformTypes.Pc && LT.GameController.CurrentBattleMode == BattleModes.Offline)
            FacebookDummyFriendsListRefreshOperations();
    }

    /// <summary>
    /// Builds or reactivates the placeholder friend slots, slides the friends panel to local Y 0
    /// and hides the currency panel, which the friends panel replaces on screen.
    /// </summary>
    public void FacebookDummyFriendsListRefreshOperations()
    {
        InstantiateDummyFacebookFriends();
        FacebookFriendsController.gameObject.SetActive(true);
        
             PanAnimation.MoveLocalY(
                    FacebookFriendsController.gameObject,
                    FacebookFriendsController.transform.localPosition,
                    0,
                    1f,
                    1f,
                    LeanTweenType.easeOutExpo,
                    0f,
                    ScreenOperationsAfterAnimate.None,
                    null);
            LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);
        
    }
    /// <summary>
    /// Removes the placeholder rows, ranks the friends who played the selected stage and
    /// difficulty, and creates slots for the visible part of that ranking. The panel slides in if
    /// requested and the share button appears. After the next fixed update the grid is repositioned
    /// and the scroll view reset so the newly parented slots are laid out.
    /// </summary>
    public void FacebookFriendsListRefreshOperations(bool usePanAnimation = true)
    {
            ClearDummyFacebookFriends();
            FacebookFriendsController.Grid.repositionNow = true;
            SortFacebookFriendsScore(_socialControl.FacebookFriendsPlayerProgresses);
            InstantiateFriendsSlotWhoPlayedStage(true);
            FacebookFriendsController.gameObject.SetActive(true);
        if (usePanAnimation)
        {
            PanAnimation.MoveLocalY(
                FacebookFriendsController.gameObject,
                FacebookFriendsController.transform.localPosition,
                0,
                1f,
                1f,
                LeanTweenType.easeOutExpo,
                0f,
                ScreenOperationsAfterAnimate.None,
                null);
        }
        FacebookShare.gameObject.SetActive(true);
        
        LT.DoAfterFixedUpdate(() =>
        {
            FacebookFriendsController.Grid.repositionNow = true;
            FacebookFriendsController.ScrollView.ResetPosition();
            LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Collects every friend except the player who has a score for the selected stage and
    /// difficulty. The player is added last, with this run's score if it set a high score and
    /// otherwise the stored best. The entries are then sorted by score from highest to lowest, and
    /// the player's index is tracked along the way.
    /// </summary>
    private void SortFacebookFriendsScore(Dictionary<string, PlayerMapProgress> dictionary)
    {
        _playerMapProgressesWhoPlayedStage.Clear();
        var selectedStageId25 = LT.MapController.SelectedStageId25;
        var selectedMapMode = LT.MapController.SelectedStageDifficulty;
        var i = 0;

        foreach (var mapProgress in dictionary)
        {
            if (mapProgress.Value.StageScores.ContainsKey(selectedStageId25) && mapProgress.Value.StageScores[selectedStageId25].ContainsKey(selectedMapMode) && mapProgress.Key != _socialControl.FacebookUserID)
            {
                _playerMapProgressesWhoPlayedStage.Add(i, new Slot_FacebookVictoryList
                {
                    FacebookId = mapProgress.Value.PlatformUserID,
                    Name = mapProgress.Value.FacebookName,
                    Score = mapProgress.Value.StageScores[selectedStageId25][selectedMapMode],
                });
                i++;
            }
        }
        // The player's stored best is read directly from UserData for this stage and difficulty.
        // It is only used when this run did not set a new high score.
        _playerMapProgressesWhoPlayedStage.Add(i, new Slot_FacebookVictoryList
        {
            FacebookId = _socialControl.FacebookUserID,
            Name = Loc.Facebook_Me,
            Score = (LT.GameController.StageFinalIsHighScore == true) ? LT.GameController.StageFinalScore : LT.UserData.StageScores[selectedStageId25][selectedMapMode],
        });

        // Swap sort by score from highest to lowest over the integer keys. The player's index is
        // updated whenever the player's entry is compared or moved. For example, A 300, B 500, me
        // 400 at keys 0, 1, 2 end as B, me, A with player index 1.
        for (var j = 0; j < _playerMapProgressesWhoPlayedStage.Count; j++)
        {
            for (var k = j + 1; k < _playerMapProgressesWhoPlayedStage.Count; k++)
            {
                if (_playerMapProgressesWhoPlayedStage[j].FacebookId == _socialControl.FacebookUserID)
                {
                    _playerIndexInPlayerMapProgressesWhoPlayedStage = j;
                }
                if (_playerMapProgressesWhoPlayedStage[k].FacebookId == _socialControl.FacebookUserID)
                {
                    _playerIndexInPlayerMapProgressesWhoPlayedStage = k;
                }

                if (_playerMapProgressesWhoPlayedStage[j].Score < _playerMapProgressesWhoPlayedStage[k].Score)
                {
                    var valSwap = _playerMapProgressesWhoPlayedStage[j];
                    _playerMapProgressesWhoPlayedStage[j] = _playerMapProgressesWhoPlayedStage[k];
                    _playerMapProgressesWhoPlayedStage[k] = valSwap;

                    if (_playerMapProgressesWhoPlayedStage[j].FacebookId == _socialControl.FacebookUserID)
                    {
                        _playerIndexInPlayerMapProgressesWhoPlayedStage = j;
                    }
                    if (_playerMapProgressesWhoPlayedStage[k].FacebookId == _socialControl.FacebookUserID)
                    {
                        _playerIndexInPlayerMapProgressesWhoPlayedStage = k;
                    }
                }
            }
        }
        // Collects the names of at most two friends ranked directly below the player, that is,
        // friends the player now outscores. In the example above this is only A.
        var stringList = new List<string>();

        for (int j = 0; j < _playerMapProgressesWhoPlayedStage.Count; j++)
        {
            if (_playerMapProgressesWhoPlayedStage[j].FacebookId == _socialControl.FacebookUserID)
            {
                if (_playerMapProgressesWhoPlayedStage.ContainsKey(j + 1))
                {
                    stringList.Add(_playerMapProgressesWhoPlayedStage[j + 1].Name);
                }
                if (_playerMapProgressesWhoPlayedStage.ContainsKey(j + 2))
                {
                    stringList.Add(_playerMapProgressesWhoPlayedStage[j + 2].Name);
                }
                break;
            }
        }

        // With nobody beaten, OnActionShared(null) is called and no score-higher-than post is
        // started. Otherwise the beaten names are sent as a JSON array in an open-graph share.
        if (stringList.Count <= 0)
        {
            _socialControl.OnActionShared(null);
        }
        else
        {
            _facebookShareOpenGraph = new OpenGraphObjectScoreHigherThan(
                LT.MapController.SelectedStageId25.ToString(),
                LT.MapController.SelectedStageDifficulty.ToString(),
                LT.Stages[LT.MapController.SelectedStageId25].MapType.ToString(),
                _socialControl.CreateJsonStringFromArrayWithBackSlashes(stringList),
                _achievementController.OpenGraphObjectScoreHigherThanOpponent);
            _socialControl.StartFacebookShare(_facebookShareOpenGraph);


        }


    }

    /// <summary>
    /// Shown for the tutorial and in-game item states. LeftButtonClicked hides it after the player
    /// discards an item when the inventory is full.
    /// </summary>
    public void ShowEarnedItemGlow()
    {
        EarnedItemGlow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only deactivates the glow if it is active in the hierarchy.
    /// </summary>
    public void HideEarnedItemGlow()
    {
        if (EarnedItemGlow.gameObject.activeInHierarchy)
        {
            EarnedItemGlow.gameObject.SetActive(false);
        }
    }

    #endregion

    #region FACEBOOK

    /// <summary>
    /// The placeholder slots are deactivated and the list emptied. The objects stay parented under
    /// the grid and are not destroyed here.
    /// </summary>
    public void ClearDummyFacebookFriends()
    {
        foreach (GameObject friend in DummyFacebookFriendsList)
        {
            friend.SetActive(false);
        }

        DummyFacebookFriendsList.Clear();
    }

    /// <summary>
    /// On the first call, one placeholder slot is created per character in LT.Characters. Each is
    /// ranked 1..n in dictionary order; the first three get gold, silver and bronze art. Paladin
    /// slots use the Female texture and all others the Male one. Later calls only reactivate the
    /// existing slots. The grid is repositioned after the next fixed update either way.
    /// </summary>
    private void InstantiateDummyFacebookFriends()
    {
        if (!DummyFacebookFriendsList.Any())
        {
            int count = 1;

            foreach (var character in LT.Characters.Values)
            {
                var instantiatedObject = UnityEngine.Object.Instantiate(FacebookFriendSlot);
                var slotController = instantiatedObject.GetComponent<Slot_FacebookFriend>();

                slotController.PlayerMapProgress = new Slot_FacebookVictoryList();

                slotController.PlayerMapProgress.Name = Loc.Game_Victory_FacebookFriends_Friend;
                slotController.IsDummyObject = true;

                instantiatedObject.transform.parent = FacebookFriendsController.Grid.transform;
                instantiatedObject.transform.localScale = new Vector3(1f, 1f, 1f);
                // The name combines the running rank with the character name, for example 1
                // DummyFacebookPlayer_ followed by the name.
                instantiatedObject.name = count + " DummyFacebookPlayer_" + character.Character.Name;
                instantiatedObject.transform.localPosition = new Vector3(instantiatedObject.transform.localPosition.x, instantiatedObject.transform.localPosition.y, 0);

                slotController.RankLabel.text = count.ToString();
                slotController.DummyCount = count;

                if (character.Character.CharacterType == CharacterTypes.Paladin)
                    slotController.FriendImage.mainTexture = Resources.Load<Texture2D>("Female");
                else
                    slotController.FriendImage.mainTexture = Resources.Load<Texture2D>("Male");

                if (count == 1)
                {
                    slotController.AwardSprite.spriteName = "facebookVictoryScreen_RankGold";
                    slotController.RankLabel.color = LabelColorGold;
                }
                else if (count == 2)
                {
                    slotController.AwardSprite.spriteName = "facebookVictoryScreen_RankSilver";
                    slotController.RankLabel.color = LabelColorSilver;
                }
                else if (count == 3)
                {
                    slotController.AwardSprite.spriteName = "facebookVictoryScreen_RankBronze";
                    slotController.RankLabel.color = LabelColorBronze;
                }
                else
                {
                    slotController.AwardSprite.spriteName = "facebookVictoryScreen_RankNormal";
                    slotController.RankLabel.color = LabelColorNormal;
                }

                count++;
                DummyFacebookFriendsList.Add(instantiatedObject);
                instantiatedObject.gameObject.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject friend in DummyFacebookFriendsList)
            {
                var slot = friend.GetComponent<Slot_FacebookFriend>();
                slot.IsDummyObject = true;
                friend.SetActive(true);
            }
        }
        LT.DoAfterFixedUpdate(() =>
        {
            FacebookFriendsController.Grid.repositionNow = true;
            FacebookFriendsController.ScrollView.ResetPosition();
        });
    }

    /// <summary>
    /// Comparer for placeholder slot objects that orders them by score from lowest to highest: a
    /// higher score in g1 returns 1, a lower one -1, and equal scores 0.
    /// </summary>
    public int SortDummyFacebookFriend(GameObject g1, GameObject g2)
    {
        var f1 = g1.GetComponent<Slot_FacebookFriend>();
        var f2 = g2.GetComponent<Slot_FacebookFriend>();

        if (f1.PlayerMapProgress.Score > f2.PlayerMapProgress.Score)
            return 1;
        if (f1.PlayerMapProgress.Score < f2.PlayerMapProgress.Score)
            return -1;
        return 0;
    }

    /// <summary>
    /// Reuses the cached slot for this Facebook id if there is one, and otherwise creates, caches
    /// and parents a new one. The object name is the rank padded with zeros: rank 7 becomes 0007
    /// and rank 12 becomes 0012. The rank label shows the count passed in. Award sprite and colour
    /// are only set when the slot is created; a reused slot keeps the look it had.
    /// </summary>
    private void InstantiateSingleFriendsSlot(Slot_FacebookVictoryList obj, int count = 1)
    {
        if (_facebookFriendsAlreadyInstantiated.ContainsKey(obj.FacebookId))
        {
            var facebookFriendObject = _facebookFriendsAlreadyInstantiated[obj.FacebookId];
            var controller = facebookFriendObject.GetComponent<Slot_FacebookFriend>();
            facebookFriendObject.transform.name = count <= 9 ? string.Format("000" + count) : string.Format("00" + count);
            facebookFriendObject.SetActive(true);
            count++;
            controller.RankLabel.text = (count - 1).ToString();
        }
        else
        {
            var instantiatedObject = UnityEngine.Object.Instantiate(FacebookFriendSlot);
            var slotController = instantiatedObject.GetComponent<Slot_FacebookFriend>();
            slotController.FacebookId = obj.FacebookId;
            slotController.PlayerMapProgress = obj;

            if (instantiatedObject != null)
            {
                // Caching by Facebook id is what lets the next refresh in this showing reuse this
                // object instead of creating a duplicate.
                _facebookFriendsAlreadyInstantiated.Add(obj.FacebookId, instantiatedObject);
                instantiatedObject.transform.parent = FacebookFriendsController.Grid.transform;
                instantiatedObject.transform.localScale = new Vector3(1f, 1f, 1f);
                instantiatedObject.name = count <= 9 ? string.Format("000" + count) : string.Format("00" + count);
                instantiatedObject.transform.localPosition = new Vector3(instantiatedObject.transform.localPosition.x, instantiatedObject.transform.localPosition.y, 0);
                instantiatedObject.gameObject.SetActive(true);
                count++;
                slotController.RankLabel.text = (count - 1).ToString();

                if (count - 1 == 1)
                {
                    slotController.AwardSprite.spriteName = "facebookVictoryScreen_RankGold";
                    slotController.RankLabel.color = LabelColorGold;
                }
                else if (count - 1 == 2)
                {
                    slotController.AwardSprite.spriteName = "facebookVictoryScreen_RankSilver";
                    slotController.RankLabel.color = LabelColorSilver;
                }
                else if (count - 1 == 3)
                {
                    slotController.AwardSprite.spriteName = "facebookVictoryScreen_RankBronze";
                    slotController.RankLabel.color = LabelColorBronze;
                }
                else
                {
                    slotController.AwardSprite.spriteName = "facebookVictoryScreen_RankNormal";
                    slotController.RankLabel.color = LabelColorNormal;
                }
            }
        }
    }

    /// <summary>
    /// Shows all rows when the short view isn't requested or there are at most six entries.
    /// Otherwise: a player in the top six shows ranks 1–6; a player in last place shows the top
    /// three and the last three; any other player shows the row above, their own row and the row
    /// below. For example, with ten entries and the player at index 7, ranks 8, 9 and 10 are shown.
    /// </summary>
    private void InstantiateFriendsSlotWhoPlayedStage(bool displayOnlyFirstThreeAndClosestThree = false)
    {
        var count = 1;

        if (!displayOnlyFirstThreeAndClosestThree || _playerMapProgressesWhoPlayedStage.Count <= 6)
        {
            foreach (var obj in _playerMapProgressesWhoPlayedStage)
            {
                InstantiateSingleFriendsSlot(obj.Value, count);
                count++;
            }
        }
        else
        {
            if (_playerIndexInPlayerMapProgressesWhoPlayedStage <= 5)
            {
                for (var i = 0; i < 6; i++)
                {
                    // Passing i + 1 as the count keeps each rank label equal to the real position
                    // in the full ranking, not the position among the shown rows.
                    InstantiateSingleFriendsSlot(_playerMapProgressesWhoPlayedStage[i],i + 1);
                }
            }
            else if (_playerIndexInPlayerMapProgressesWhoPlayedStage == _playerMapProgressesWhoPlayedStage.Count - 1)
            {
                for (var i = 0; i < 3; i++)
                {
                    InstantiateSingleFriendsSlot(_playerMapProgressesWhoPlayedStage[i],i + 1);
                }

                for (var i = _playerMapProgressesWhoPlayedStage.Count - 3; i <= _playerMapProgressesWhoPlayedStage.Count - 1; i++)
                {
                    InstantiateSingleFriendsSlot(_playerMapProgressesWhoPlayedStage[i],i + 1);
                }
            }
            else
            {
                for (var i = _playerIndexInPlayerMapProgressesWhoPlayedStage - 1; i < _playerIndexInPlayerMapProgressesWhoPlayedStage + 2; i++)
                {
                    InstantiateSingleFriendsSlot(_playerMapProgressesWhoPlayedStage[i],i + 1);
                }
            }
        }

        // Reposition lays the grid out now; repositionNow also asks for another layout, which
        // covers slots that activate later.
        FacebookFriendsController.Grid.Reposition();
        FacebookFriendsController.Grid.repositionNow = true;
    }

    /// <summary>
    /// Hides the cached friend slots and the panel but keeps them, unlike
    /// DeleteAllFacebookFriendSlots, which destroys them.
    /// </summary>
    private void DeactiveAllFacebookFriendSlots()
    {
        foreach (var g in _facebookFriendsAlreadyInstantiated.Values)
        {
            g.SetActive(false);
        }

        FacebookFriendsController.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys every cached friend slot and empties the cache, so the next victory creates fresh
    /// slots for the current ranking.
    /// </summary>
    private void DeleteAllFacebookFriendSlots()
    {
        foreach (var g in _facebookFriendsAlreadyInstantiated.Values)
        {
            Destroy(g);
        }
        _facebookFriendsAlreadyInstantiated.Clear();
        FacebookFriendsController.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Tapping the item icon reopens the tooltip, unless there is no item or a tooltip open/close
    /// animation is still running.
    /// </summary>
    public void ShowItemTooltip()
    {
        if (VictoryScreenState == VictoryScreenStates.NoItem || _isAnimationWorking)
            return;
        StartCoroutine(PlayItemTooltipAnimation());
    }

    /// <summary>
    /// True from the start of the tooltip open animation until CloseItemTooltipAnimation finishes;
    /// ShowItemTooltip refuses to start a second one while it is set.
    /// </summary>
    private bool _isAnimationWorking;
    /// <summary>
    /// Set by the sell, equip and left/right handlers to block a repeated request. The equip
    /// completion and OnEnable clear it.
    /// </summary>
    public bool IsProcessGoingDown;
    /// <summary>
    /// Opens the earned-item tooltip unless the item was already sold, equipped or discarded. The
    /// equip button appears after tutorial step 4 and the sell button after step 9, neither when
    /// the inventory is full. The tooltip pops from 0.4 up past 1.3 in steps of 0.2 and back down
    /// to about 1.0. It then waits 1.5 seconds plus animationDuration.
    /// </summary>
    IEnumerator PlayItemTooltipAnimation(float animationDuration = 3f)
    {
        OfflineItemIcon.gameObject.SetActive(true);

        if (_isSellOrEquipedItem)

            yield break;

        _isAnimationWorking = true;
        LegendaryTeamUtils.PlayAudio(_generalAudioSource, AudioClipVictoryItemOpened);

        if (VictoryScreenState != VictoryScreenStates.InventoryIsFull)
        {
            if ((int)LT.CurrentTutorialStep > 4)
            {
                OfflineTooltipBuyItemButton.gameObject.SetActive(true);
            }

            if ((int)LT.CurrentTutorialStep > 9)
            {
                OfflineTooltipSellButtonLabel.transform.parent.gameObject.SetActive(true);

            }
        }

        // The sell price is the item's gold price times the server's sell ratio, truncated by the
        // int cast. For example, 250 gold at 0.25 gives 62.
        OfflineTooltipSellButtonLabel.text = string.Format("{0} {1}", Loc.Game_Sell, (int)(EarnedItem.Price.Gold * LT.GameServerConstants.SellToBuyPriceCutRatio));

        // The scale and full opacity are reset here because the close animation leaves the tooltip
        // enlarged and partly transparent.
        OfflineItemTooltipTransform.localScale = Vector3.one * 0.4f;
        OfflineTooltipBackground.color = new Color(1f, 1f, 1f, 1f);

        OfflineItemTooltipTransform.gameObject.SetActive(true);
        while (OfflineItemTooltipTransform.localScale.x < 1.3f)
        {
            OfflineItemTooltipTransform.localScale += new Vector3(Vector2.one.x, Vector2.one.y) * 0.2f;
            yield return new WaitForSeconds(.01f);
        }


        while (OfflineItemTooltipTransform.localScale.x > 1.1f)
        {
            OfflineItemTooltipTransform.localScale -= new Vector3(Vector2.one.x, Vector2.one.y) * 0.2f;
            yield return new WaitForSeconds(.01f);

        }

        yield return new WaitForSeconds(1.5f + animationDuration);
        if (LT.TutorialController != null && LT.TutorialController.CurrentTutorialStep == TutorialSteps.Step5_GoBackToMainMenu)
         yield break;
    }

    public void CloseItemTooltip()
    {
        StartCoroutine(CloseItemTooltipAnimation());
    }

    /// <summary>
    /// Each 0.015 s step grows the tooltip by 0.2 and lowers its alpha by 0.2 until the scale
    /// reaches 1.3. From about 1.0 that takes two steps (1.2, then 1.4), ending near alpha 0.6. The
    /// tooltip is then hidden and can be reopened.
    /// </summary>
    IEnumerator CloseItemTooltipAnimation()
    {

        LegendaryTeamUtils.PlayAudio(_generalAudioSource, AudioClipVictoryItemClosed);
        while (OfflineItemTooltipTransform.localScale.x < 1.3f)
        {
            OfflineItemTooltipTransform.localScale += new Vector3(Vector2.one.x, Vector2.one.y) * 0.2f;
            OfflineTooltipBackground.color -= new Color(0, 0, 0, 0.2f);
            yield return new WaitForSeconds(.015f);
        }

        OfflineItemTooltipTransform.gameObject.SetActive(false);

        _isAnimationWorking = false;
    }

    /// <summary>
    /// Locks the buttons, closes the tooltip and subscribes to the sell result, then sells the
    /// earned item back. The inventory slot is found as the first entry with the same item id at
    /// level 0; First throws if the hero has no such entry.
    /// </summary>
    public void ItemTooltipSellItem()
    {
        if (IsProcessGoingDown)
            return;
        IsProcessGoingDown = true;

        _isLeftRightButtonsClickable = false;
        CloseItemTooltip();

        LT.Game.SellItemToArmoryCompleted += SellItemCompleted;

        var itemIndex =
            LT.Heroes[(int)EarnedItem.CharacterType].Inventory.First(
                i => i.Value.Level == 0 && i.Value.ItemId == EarnedItem.ItemId).Key;

        LT.Game.SellItemToArmory(EarnedItem.CharacterType, itemIndex);
    }

    /// <summary>
    /// Plays the gold increase animation, unsubscribes, unlocks the buttons and marks the item as
    /// handled both here and on the game controller, so the tooltip stays closed.
    /// </summary>
    private void SellItemCompleted(bool isSuccessful, CharacterTypes character, int inventoryId)
    {
        LT.CommonUIController.FireIncreaseCurrencyAnimationStarted(CurrencyPanelAnimationTypes.IncreaseGold);
        LT.Game.SellItemToArmoryCompleted -= SellItemCompleted;
        _isLeftRightButtonsClickable = true;
        _isSellOrEquipedItem = true;
        LT.GameController.IsSellOrEquippedItem = true;
    }

    /// <summary>
    /// Same guard and lock as selling. The first inventory entry with the earned item's id, at any
    /// level, is moved into the hero's gear slot indexed by the item type.
    /// </summary>
    public void ItemTooltipEquipItem()
    {
        if (IsProcessGoingDown)
            return;
        IsProcessGoingDown = true;
        _isLeftRightButtonsClickable = false;
        CloseItemTooltip();

        var itemIndex = LT.Heroes[(int)EarnedItem.CharacterType].Inventory.First(
                i => i.Value.ItemId == EarnedItem.ItemId).Key;

        LT.Game.MoveInventoryItemCompleted += MoveInventoryItemCompleted;
        LT.Game.MoveInventoryItem(
            EarnedItem.CharacterType,
            ItemPlace.Inventory,
            itemIndex,
            ItemPlace.Gear,
            (int)EarnedItem.ItemType);

    }

    /// <summary>
    /// On failure the buttons are unlocked and IsProcessGoingDown is cleared.
    /// </summary>
    private void MoveInventoryItemCompleted(bool obj)
    {
        LT.Game.MoveInventoryItemCompleted -= MoveInventoryItemCompleted;

        if (!obj)
        {
            IsProcessGoingDown = false;
            _isLeftRightButtonsClickable = true;
            return;
        }
        // The character is re-geared from its new equipment, and the item is marked as handled
        // here and on the game controller so the tooltip stays closed.
        LegendaryTeamUtils.GearCharacter(LT.Characters[(int)EarnedItem.CharacterType]);
        _isSellOrEquipedItem = true;
        LT.GameController.IsSellOrEquippedItem = true;
        IsProcessGoingDown = false;
        _isLeftRightButtonsClickable = true;
    }

    /// <summary>
    /// Starts open-graph shares for the PvP win and the overtake. A third, milestone win share is
    /// started when the win count is 5, 25, 100, 500 or 1000. The online panel is reset to its
    /// hidden pieces, with the Main Menu button at (175, -260). The streak label appears from three
    /// consecutive wins upward.
    /// </summary>
    private void InitializeOnlineVictoryScreen(bool reInitAll = true)
    {
        var enemyName = new List<string>();
        enemyName.Add(LT.GameController.PvpEnemyName.ToString());
        var league = LT.UserData.PvpData.League.ToString();
        var rank = LT.UserData.PvpData.Rank.ToString();
        var jsonString = _socialControl.CreateJsonStringFromArrayWithBackSlashes(enemyName);
        var enemyPvpName = LT.GameController.PvpEnemyName;
        var winCount = LT.UserData.PvpData.WinCount;

        _facebookShareOpenGraph = new OpenGraphObjectWin(rank, league, jsonString, _achievementController.OpenGraphObjectWinPvPBattle, string.Empty);
        _socialControl.StartFacebookShare(_facebookShareOpenGraph);

        _facebookShareOpenGraph = new OpenGraphObjectOverTake(rank, league, jsonString, _achievementController.OpenGraphObjectInfoOvertakeFriend);
        _socialControl.StartFacebookShare(_facebookShareOpenGraph);

        if (IsWinAmountMatch(winCount))
        {

            _facebookShareOpenGraph = new OpenGraphObjectWin(rank, league, enemyPvpName, _achievementController.OpenGraphObjectWinPvPBattle, winCount.ToString());
            _socialControl.StartFacebookShare(_facebookShareOpenGraph);

        }

        VictoryMenuOfflineTransform.gameObject.SetActive(false);
        VictoryMenuDuelTransform.gameObject.SetActive(false);
        OnlineOpenChestScreenLabel.gameObject.SetActive(false);
        OnlineRankPanel.gameObject.SetActive(false);
        OnlineGoldTransform.gameObject.SetActive(false);
        FacebookShare.gameObject.SetActive(false);
        OnlineMainMenuButton.gameObject.SetActive(false);
        VictoryMenuOnlineTransform.gameObject.SetActive(true);


        OnlineSpineAnimation.skeleton.SetToSetupPose();

        OnlineMainMenuButton.text = Loc.Game_Main_Menu;

        OnlineMainMenuButton.transform.localPosition = new Vector3(175, -260, 0);

        OnlineVictoryStreakLabel.gameObject.SetActive(LT.UserData.PvpData.ConsecutiveWinCount > 2);

        // As on the offline path, a partial refresh stops before the rank, league and gold labels
        // and the animation.
        if (!reInitAll)
            return;

        EarnedItem = null;

        OnlineRankLabel.text = LT.UserData.PvpData.Rank.ToString();
        // The rank panel sprite name is crystal followed by the league value.
        OnlineRankPanel.GetComponent<UISprite>().spriteName = "crystal" + LT.UserData.PvpData.League;
        OnlineGoldAmountLabel.text = string.Format("{0}", LT.GameController.StageFinalGoldEarned);

        StartCoroutine(FirstAnimationCoroutine());
    }

    /// <summary>
    /// Plays the victory animation once, then loops victory2. It pops the rank panel in from 20
    /// times its size over eleven fixed updates and shakes the screen. Then it restarts the
    /// background music, shows the tap prompt and waits for a tap to move on to the chest screen.
    /// </summary>
    private IEnumerator FirstAnimationCoroutine()
    {
        LT.Game.FireAudioClipVictoryStarted();
        _generalAudioSource.Stop();
        LT.AudioController.PlayGuiAudio(AudioClipVictory);

        var firstAnimCoroutine = OnlineSpineAnimation.skeleton.data.FindAnimation("victory").Duration;

        OnlineSpineAnimation.state.SetAnimation(1, "victory", false);
        yield return new WaitForSeconds(firstAnimCoroutine);
        OnlineSpineAnimation.state.SetAnimation(1, "victory2", true);

        float lerp = 0f;

        yield return new WaitForSeconds(0.080f);
        lerp = 0f;
        OnlineRankPanel.gameObject.SetActive(true);
        _generalAudioSource.Stop();
        _generalAudioSource.clip = OfflineFirstTwoStarsAudio;
        _generalAudioSource.Play();

        for (var i = 10; i >= 0; i--)
        {
            OnlineRankPanel.transform.localScale = Vector3.one * Mathf.Lerp(20f, 1f, lerp);
            lerp += 0.1f;
            yield return new WaitForFixedUpdate();
        }

        LT.GameController.StartShakeScreen2(20f);
        yield return new WaitForSeconds(0.2f);
        LT.GameController.StopShakeScreen2();
        yield return new WaitForSeconds(0.4f);
        LT.GameController.BackgroundMusicAudioSource.volume = 1f;
        LT.GameController.BackgroundMusicAudioSource.Play();
        OnlineOpenChestScreenLabel.gameObject.SetActive(true);
        VallarixGestureManager.OnTap += OnlineContinueToChestScreen;
    }

    /// <summary>
    /// Unsubscribes at once so only one tap counts. When the victory child window has closed, the
    /// online panel is hidden and the reward box screen opened. The add-currency button is hidden
    /// 0.1 seconds later.
    /// </summary>
    private void OnlineContinueToChestScreen(Vector2 fingerPos)
    {
        VallarixGestureManager.OnTap -= OnlineContinueToChestScreen;

        WindowController.Instance.CloseChildWindow(WindowIdentifiers.VictoryScreen, VisibleResourceBars.Currency, () =>
        {
            VictoryMenuOnlineTransform.gameObject.SetActive(false);

            LT.CommonUIController.RewardBoxScreen.InitializeRewardScreen(true, false, false, VisibleResourceBars.Currency, null);

            LT.DoAfterGivenTime(0.1f, () =>
            {
                LT.CommonUIController.ButtonAddCrystal.GetComponent<Button_CommonUI_AddCurrency>().HideAddCurrencyButton();
            });
        });
    }

    /// <summary>
    /// The duel panel shares only the overtake open-graph action. It shows the Main Menu button
    /// immediately and reports the end-stage animations as completed straight away, while the
    /// victory animation keeps playing.
    /// </summary>
    private void InitializeDuelVictoryScreen(bool reInitAll = true)
    {
        var enemyName = new List<string>();
        enemyName.Add(LT.GameController.PvpEnemyName.ToString());
        var league = LT.UserData.PvpData.League.ToString();
        var rank = LT.UserData.PvpData.Rank.ToString();
        var jsonString = _socialControl.CreateJsonStringFromArrayWithBackSlashes(enemyName);

        _facebookShareOpenGraph = new OpenGraphObjectOverTake(rank, league, jsonString, _achievementController.OpenGraphObjectInfoOvertakeFriend);
        _socialControl.StartFacebookShare(_facebookShareOpenGraph);

        VictoryMenuOfflineTransform.gameObject.SetActive(false);
        VictoryMenuOnlineTransform.gameObject.SetActive(false);
        VictoryMenuDuelTransform.gameObject.SetActive(true);
        OnlineRankPanel.gameObject.SetActive(false);
        OnlineGoldTransform.gameObject.SetActive(false);
        FacebookShare.gameObject.SetActive(false);
        OnlineMainMenuButton.gameObject.SetActive(true);

        DuelSpineAnimation.skeleton.SetToSetupPose();

        if (!reInitAll)
            return;

        EarnedItem = null;

        StartCoroutine(AnimationCoroutineForDuelScreen());
        LT.Game.FireEndStageAnimationsCompleted(true);
    }

    /// <summary>
    /// Plays the duel victory animation once for its full duration and then loops victory2. It has
    /// no further steps or input.
    /// </summary>
    private IEnumerator AnimationCoroutineForDuelScreen()
    {
        LT.Game.FireAudioClipVictoryStarted();
        _generalAudioSource.Stop();
        LT.AudioController.PlayGuiAudio(AudioClipVictory);

        var animationCoroutineForDuelScreen = DuelSpineAnimation.skeleton.data.FindAnimation("victory").Duration;

        DuelSpineAnimation.state.SetAnimation(1, "victory", false);
        yield return new WaitForSeconds(animationCoroutineForDuelScreen);
        DuelSpineAnimation.state.SetAnimation(1, "victory2", true);
    }

    /// <summary>
    /// Milestone win counts that get an extra win share; any other count returns false.
    /// </summary>
    private bool IsWinAmountMatch(int winAmount)
    {
        switch (winAmount)
        {
            case 5:
            case 25:
            case 100:
            case 500:
            case 1000:
                return true;

            default:
                return false;
        }
    }
    #region LeftRight Buttons

    /// <summary>
    /// While the reward box screen is open, the replay is stored as CurrentRewardBoxButtonAction:
    /// an eternal fight again, or closing the left slide box and fighting the stage again. The
    /// reward is claimed first. Otherwise the state decides: replay the stage, go to the main menu,
    /// or, when the inventory is full, discard the waiting item.
    /// </summary>
    public void LeftButtonClicked()
    {
        if (!_isLeftRightButtonsClickable)
            return;

        IsProcessGoingDown = true;
        if (LT.CommonUIController.RewardBoxScreen.IsRewardScreenOpened)
        {
            CurrentRewardBoxButtonAction = () =>
            {
                if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
                {
                    LT.Game.StartEternalFightCompleted += StartEternalFightCompleted;
                    LT.Game.StartEternalFight(LT.MapController.SelectedStageDifficulty, LT.MapController.SelectedStageId25);
                }
                else
                {
                    if (LT.MainMenuLeftSlideBoxController.IsOpened)
                    {
                        LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
                    }
                    LT.FightAgain();
                }
            };
            
            LT.CommonUIController.RewardBoxScreen.ClaimOperationCompletedEvent += ClaimOperationCompleted;
            LT.CommonUIController.RewardBoxScreen.ClaimReward();
            return;
        }
        switch (VictoryScreenState)
        {
            case VictoryScreenStates.NoItem:
                LT.Game.BeginStage(LT.MapController.SelectedStageDifficulty, LT.MapController.SelectedStageId25);
                LT.GameController.CharactersOnScreen.Clear();
                LT.OpenWindow(LegendaryTeamWindows.Game);
                break;
            case VictoryScreenStates.InTutorialItemEarned:
            case VictoryScreenStates.InGameItemEarned:
                LT.OpenWindow(LegendaryTeamWindows.MainMenu);
                break;
            case VictoryScreenStates.InventoryIsFull:
                LT.Game.DiscardWaitingItem();
                CloseItemTooltip();
                _isSellOrEquipedItem = true;
                LT.GameController.IsSellOrEquippedItem = true;
                // After a discard, the state becomes the tutorial or in-game earned state, read
                // through the game controller's victory screen reference. The layout-only refresh
                // then swaps the Discard/Fetch buttons for the normal ones.
                LegendaryTeam.Instance.GameController.VictoryScreenScript.VictoryScreenState = (LegendaryTeam.Instance.GameController.CheckIfIsInTutorialSteps()
                        ? VictoryScreenStates.InTutorialItemEarned
                        : VictoryScreenStates.InGameItemEarned);
                InitializeVictoryScreen(false);
                HideEarnedItemGlow();
                break;
        }
    }

    /// <summary>
    /// While the reward box screen is open, claiming the reward is followed by the main menu.
    /// Otherwise NoItem goes to the main menu. The in-game earned state goes to the next level, or
    /// retries the eternal fight. A full inventory opens the Fetch Item window once the star
    /// animation has ended. The tutorial state does nothing; its layout hides this button.
    /// </summary>
    public void RightButtonClicked()
    {
        if (!_isLeftRightButtonsClickable)
            return;
        IsProcessGoingDown = true;
        if (LT.CommonUIController.RewardBoxScreen.IsRewardScreenOpened)
        {
            CurrentRewardBoxButtonAction = () =>
            {
                LT.OpenWindow(LegendaryTeamWindows.MainMenu);
            };
            
            LT.CommonUIController.RewardBoxScreen.ClaimOperationCompletedEvent += ClaimOperationCompleted;
            LT.CommonUIController.RewardBoxScreen.ClaimReward();
            return;
        }
        switch (VictoryScreenState)
        {
            case VictoryScreenStates.NoItem:
                LT.OpenWindow(LegendaryTeamWindows.MainMenu);
                break;
            case VictoryScreenStates.InTutorialItemEarned:

                break;
            case VictoryScreenStates.InGameItemEarned:
                if (LT.Game.CurrentBattleMode != BattleModes.Eternal)
                {
                    LT.NextLevel();
                }
                else
                {
                    LT.Game.StartEternalFightCompleted += StartEternalFightCompleted;
                    LT.Game.StartEternalFight(LT.MapController.SelectedStageDifficulty, LT.MapController.SelectedStageId25);
                }
                break;
            case VictoryScreenStates.InventoryIsFull:
                if (!_isAnimationFinished)
                    return;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.FetchItem,false,true, VisibleResourceBars.Current, null);
                break;
        }
    }

    /// <summary>
    /// Unsubscribes first so each claim is handled once, and does nothing more on failure. If no
    /// currency animation is running, the close is scheduled 0.25 s later. Otherwise WaitAndInvoke
    /// polls until the animation ends and then waits the same 0.25 s.
    /// </summary>
    private void ClaimOperationCompleted(bool isSuccessful)
    {
        LT.CommonUIController.RewardBoxScreen.ClaimOperationCompletedEvent -= ClaimOperationCompleted;
        if (!isSuccessful)
            return;

        if (!LT.CommonUIController.IsAnimationWorking)
        {
            LT.DoAfterGivenTime(0.25f, CurrencyAnimationCompleted);
        }
        else
        {
            StartCoroutine(WaitAndInvoke(CurrencyAnimationCompleted));
        }
    }

    /// <summary>
    /// Closes the reward screen. If the reward was an item that was not equipped automatically, the
    /// Fetch Item window opens and the stored action waits for a discard or fetch result. Other
    /// rewards run the stored action right after closing.
    /// </summary>
    private void CurrencyAnimationCompleted()
    {
        LT.CommonUIController.RewardBoxScreen.CloseRewardScreen(VisibleResourceBars.Automatic, () =>
        {
            if (LT.CommonUIController.RewardBoxScreen.CurrentSelectedReward.RewardType == GiftTypes.Item && !LT.CommonUIController.RewardBoxScreen.IsItemEquippedAlready)
            {
                if (LT.Items.ContainsKey(LT.GameController.StageFinalItemEarned))
                {
                    LT.Game.DiscardWaitingItemCompleted += Game_DiscardWaitingItemCompleted;
                    LT.Game.FetchWaitingItemCompleted += Game_FetchWaitingItemCompleted;
                    WindowController.Instance.OpenChildWindow(WindowIdentifiers.FetchItem, false, false, VisibleResourceBars.None, null);
                }
                else
                {
                    Debug.LogError("Error When Finding Item > " + LT.GameController.StageFinalItemEarned);
                }
            }
            else
            {
                CurrentRewardBoxButtonAction();
            }
        }
            
            );
        
    }


    /// <summary>
    /// Discards the waiting item and marks it as handled here and on the game controller. The state
    /// moves to InGameItemEarned so the buttons no longer offer Discard/Fetch.
    /// </summary>
    public void DiscardRewardBoxWaitingItem()
    {
        LT.Game.DiscardWaitingItem();
        _isSellOrEquipedItem = true;
        LT.GameController.IsSellOrEquippedItem = true;
        VictoryScreenState = VictoryScreenStates.InGameItemEarned;
    }

    /// <summary>
    /// Discard and fetch are mutually exclusive answers to the same window, so whichever arrives
    /// first removes both handlers. The stored button action only runs on success.
    /// </summary>
    private void Game_DiscardWaitingItemCompleted(bool isSuccessful)
    {
        LT.Game.DiscardWaitingItemCompleted -= Game_DiscardWaitingItemCompleted;
        LT.Game.FetchWaitingItemCompleted -= Game_FetchWaitingItemCompleted;
        if (isSuccessful)
        {
            CurrentRewardBoxButtonAction();
        }
    }

    private void Game_FetchWaitingItemCompleted(bool isSuccessfull, int slotId)
    {
        LT.Game.DiscardWaitingItemCompleted -= Game_DiscardWaitingItemCompleted;
        LT.Game.FetchWaitingItemCompleted -= Game_FetchWaitingItemCompleted;
        if (isSuccessfull)
        {
            CurrentRewardBoxButtonAction();
        }
    }

    /// <summary>
    /// Waits in fixed-update steps until the common UI's currency animation stops, then waits
    /// another 0.25 s and invokes the action if it is not null.
    /// </summary>
    private IEnumerator WaitAndInvoke(Action actionToInvoke)
    {
        while (LT.CommonUIController.IsAnimationWorking)
        {
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(0.25f);
        if (actionToInvoke != null)
        {
            actionToInvoke();
        }
    }
    #endregion

    #region Eternal

    /// <summary>
    /// On success, any eternal package recorded before the retry is unloaded and the record
    /// cleared, then Continent1 is downloaded and loaded before the game window opens. Lack of
    /// crystals or energy opens the insufficient-energy window instead. Any other error is shown on
    /// an information screen.
    /// </summary>
    private void StartEternalFightCompleted(bool isSuccessful, MapModes mapMode, int stageId)
    {
        LT.Game.StartEternalFightCompleted -= StartEternalFightCompleted;
        var commonUIController = LT.CommonUIController;
        if (!isSuccessful)
        {
            var latestError = LT.Game.LatestError;
            if (latestError.Equals(ErrorCode.INSUFFICIENT_CRYSTAL.ToString()) ||
                latestError.Equals(ErrorCode.INSUFFICIENT_ENERGY.ToString()))
            {
                // The current crystal and energy are stored as the previous values so the currency
                // panel can animate from them after an exchange.
                commonUIController.PreviousCrystal = LT.UserData.Crystal;
                commonUIController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;
                _energyPanelPreviousPos = commonUIController.EnergyPanelController.transform.localPosition;
                // The energy panel is moved to (0, -130) while the insufficient-energy window is
                // open; its old position was saved just above for
                // OnIncreaseCurrencyAnimationFinished.
                commonUIController.EnergyPanelController.transform.localPosition = new Vector2(0, -130);
                commonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
                LT.Game.ExchangeCrystalsForEnergyCompleted += Game_ExchangeCrystalsForEnergyCompleted;
                WindowController.WindowClosing += VictoryScreen_WindowClosing;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, false, true, VisibleResourceBars.CurrencyEnergy, null);
            }
            else
            {
                LT.InformationScreenController.InitializeInformationScreen(
                    InformationScreenTypes.Error,
                    LT.Game.LatestError,
                    0,
                    0,
                    "InformationScreen_",
                    true,
                    string.Empty,
                    string.Empty,
                    InformationScreenButtons.None);
            }
        }
        else
        {
            if (LT.EternalController.CurrentEternalPackageBeforeTryAgain != PanABPackageIdentifiers.None)
            {
                LT.GameController.UnloadEternalFightAssetsBeforeTheWave(LT.EternalController.CurrentEternalPackageBeforeTryAgain);
                LT.EternalController.CurrentEternalPackageBeforeTryAgain = PanABPackageIdentifiers.None;
            }
            LT.AssetBundleController.DownloadSingleABPackage(PanABPackageIdentifiers.Continent1, EternalContinent1Downloaded, false);
        }
    }

    /// <summary>
    /// Both exchange-related handlers are removed first. On success the currency panel reloads with
    /// an energy-up, crystal-down animation, and the fight is retried once that animation finishes.
    /// </summary>
    private void Game_ExchangeCrystalsForEnergyCompleted(bool isSuccessfull)
    {
        LT.Game.ExchangeCrystalsForEnergyCompleted -= Game_ExchangeCrystalsForEnergyCompleted;
        WindowController.WindowClosing -= VictoryScreen_WindowClosing;
        if (isSuccessfull)
        {
            CommonUIController.IncreaseCurrencyAnimationFinished += OnIncreaseCurrencyAnimationFinished;
            LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseEnergyDecreaseCrystal);
        }
    }

    /// <summary>
    /// Puts the energy panel back where it was, subscribes again and retries the eternal fight with
    /// the same difficulty and stage, and closes the open subwindow.
    /// </summary>
    private void OnIncreaseCurrencyAnimationFinished()
    {
        CommonUIController.IncreaseCurrencyAnimationFinished -= OnIncreaseCurrencyAnimationFinished;
        LT.CommonUIController.EnergyPanelController.transform.localPosition = _energyPanelPreviousPos;
        LT.Game.StartEternalFightCompleted += StartEternalFightCompleted;
        LT.Game.StartEternalFight(LT.MapController.SelectedStageDifficulty, LT.MapController.SelectedStageId25);
        LT.FireCloseSubwindowButtonClicked();
    }

    /// <summary>
    /// Closing the insufficient-energy window without an exchange ends the retry flow. Both
    /// handlers are removed and the resource bars hidden.
    /// </summary>
    private void VictoryScreen_WindowClosing(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenInsufficientEnergy)
            return;
        WindowController.WindowClosing -= VictoryScreen_WindowClosing;
        LT.Game.ExchangeCrystalsForEnergyCompleted -= Game_ExchangeCrystalsForEnergyCompleted;
        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
    }

    /// <summary>
    /// Swaps the download handler for the load handler and loads the downloaded packages 0.1 s
    /// later.
    /// </summary>
    private void EternalContinent1Downloaded(List<PanABPackageIdentifiers> multipleAbPackages)
    {
        LT.PanAssetBundle.MultipleABPackagesDownloaded -= EternalContinent1Downloaded;
        LT.PanAssetBundle.MultipleABPackagesLoaded += EternalContinent1Loaded;
        LT.DoAfterGivenTime(0.1f, () => LT.PanAssetBundle.LoadMultipleABPackages(multipleAbPackages));
    }

    /// <summary>
    /// Once the packages are loaded, the on-screen character list is cleared so the new fight
    /// starts empty, and the game window opens.
    /// </summary>
    private void EternalContinent1Loaded()
    {
        LT.PanAssetBundle.MultipleABPackagesLoaded -= EternalContinent1Loaded;
        LT.GameController.CharactersOnScreen.Clear();
        LT.OpenWindow(LegendaryTeamWindows.Game);
    }
    #endregion

    #endregion

    /// <summary>
    /// Gives other components the earned-item icon sprite that the offline panel shows.
    /// </summary>
    public UISprite GetItemIcon()
    {
        return OfflineItemIcon;
    }
}

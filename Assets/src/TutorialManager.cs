/*
 * Runs several lessons of the game's scripted tutorial as step machines. Each ProcessTutorial_
 * method switches on CurrentTutorialStepPoint, and for the current point it shows or removes an
 * instruction box, locks or unlocks main-menu buttons, forces a window and marks the object the
 * player should click. Many points end by attaching a handler to a game, window or server event.
 * That handler filters for the one event it waits for, detaches itself and calls ProceedToNextStep
 * to continue the flow. The final point of a lesson undoes its locks and calls
 * IncreaseTutorialStep.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using Assets.Scripts;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.MainMenu;
using Assets.Scripts.GUI.Store;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;
using Component = UnityEngine.Component;

public partial class TutorialManager : MonoBehaviour
{
    #region Fields

    private const float Offset = 0.15f;

    #region Buttons For Avoiding ClickTutorialBlock Exceptions

    /// <summary>
    /// Set from outside through GoToArenaButtonClicked and reset to false when the arena lesson
    /// starts. Point 1 of that lesson marks the main-menu arena button only while this is true.
    /// </summary>
    private bool _isGoToArenaButtonClicked;

    /// <summary>
    /// Holds the player's yes/no answer to the guild join question, and point 3 of the guild lesson
    /// reads it to decide whether the auto-join request is sent. It starts false, so when point 1
    /// jumps past the question no request goes out.
    /// </summary>
    private bool _isJoined;

    private bool _isGoToSurvivalButtonClicked;
    private bool _isSurvivalDifficultySelectionClosed;
    private bool _isHeroRecruitCompleted;

    #endregion

    #region Rescue Priest Fields

    private Transform _previousItem;
    private Vector3 _rescuePriestTargetVector;
    private CharacterBehaviour _enemy;

    #endregion

    #region Hide Item Shop

    private bool _buyOperationSuccessfull;

    #endregion

    #region Equipment

    private BoxCollider[] _colliders;
    private bool _equipmentSlotChanged;
    private bool _itemUpgraded;

    #endregion

    #region Hero Equip

    private bool _isHeroHaveItem;

    private bool _skipAddCrystal;

    private Button_AvatarPanel_AvatarIcon _avatarIcon;
    private Hero _hero;

    #endregion

    private bool _isBossDefeatInfoGiven;
    private readonly int _avatarButtonIndex;

    private bool _isGameResumed;

    private List<Assets.Scripts.GUI.LegendaryTeamButton> _disabledButtonList = null;
    private static LegendaryTeam _lt;

    public UISprite ArrowSprite;
    public UISprite PointerSprite;
    public UISprite DragSprite;
    public Transform SkipButtonTransform;

    public Transform EnteringFightTransform;
    public Transform TargetLocationAnimationTransform;
    public Transform TargetObjectTransform;
    public MarkerPosition TargetObjectMarkerPosition;
    public Vector3 TargetObjectOffset;
    public SkeletonAnimation TargetLocationAnimation;
    public Window_Tutorial_TutorialInstructions TutorialInstructions;
    [HideInInspector]
    public TutorialSteps CurrentTutorialStep;
    /// <summary>
    /// The position inside the current lesson. Every ProcessTutorial_ method switches on it, and
    /// some cases overwrite it to skip cases before calling ProceedToNextStep.
    /// </summary>
    [HideInInspector]
    public int CurrentTutorialStepPoint;
    [HideInInspector]
    public int BossFightDefeatCount;

    #region Utilities

    public Assets.Dranolio.PanLog.PanLog Log = new Assets.Dranolio.PanLog.PanLog("Tutorial Manager", DebugLevels.Error);

    private InventorySystemRoot _inventorySystemRoot;

    private LegendaryLibrary.Models.General.CharacterData.CharacterTypes centeredCharacterType = LegendaryLibrary.Models.General.CharacterData.CharacterTypes.Hero;

    private readonly Vector3 _mouseClickAnimationOffset = new Vector3(0f, -.25f, 0f);

    private Dictionary<string, Transform> _usedTransforms = new Dictionary<string, Transform>();
    private ScrollView_Common _mainMenuScrollView;
    private bool _isMarkingPaused;

    private bool _proceedGemCentered = true;

    /// <summary>
    /// Scale applied to the instruction box on x and y, with z kept at 1, during the map lessons.
    /// GiveBasicMapInfo sets the box back to Vector3.one at its last point.
    /// </summary>
    private float _commonCameraScale;

    /// <summary>
    /// These paths and names are passed to FindAndReturnAppropriateTransform to locate UI objects,
    /// so they must match the object names in the scene hierarchy.
    /// </summary>
    private readonly string _firstLevelOfMapString = "Waypoint_101/ClickArea";
    private readonly string _secondLevelOfMapString = "Waypoint_102/ClickArea";
    private readonly string _thirdLevelOfMapString = "Waypoint_103/ClickArea";
    private readonly string _normalModeDifficultyButtonString = "MapDifficultySelection/PVEDifficultySelection/NormalMode";
    private readonly string _heroicModeDifficultyButtonString = "MapDifficultySelection/PVEDifficultySelection/HeroicMode";
    private readonly string _arenaButtonString = "Pins/Arena";
    private readonly string _inventoryFirstSlotString = "100_Slot_Inventory";
    private readonly string _equipItemButtonString = "Button_ItemInfo_Equip";
    private readonly string _commonPanelCloseAnchorString = "Panel_Close";
    private readonly string _commonAnchorCloseAnchorString = "Anchor_Close";
    private readonly string _equipHeroButtonString = "Button_Left";
    private readonly string _armoryRenewFreeButtonString = "Button_RenewItems_ForFree";
    private readonly string _armoryRenewCrystalButtonString = "Button_RenewItems_Paid";
    private readonly string _resetSkillButtonString = "Button_RestartSkill";
    private readonly string _mainMenuLeftSlideButtonString = "Button_MainMenu_LeftSlideBox";
    private readonly string _itemUpgradeSelectItemButtonString = "ItemUpgrade/CurrentItem/Button_SelectItem";
    private readonly string _itemUpgradeSelectableGemString = "ItemUpgrade/GemInfo/ScrollView/Grid/Blue/BlueGem";
    private readonly string _itemUpgradeProduceGemButtonString = "ItemUpgrade/GemInfo/InfoBox/Buttons/Button_Produce";
    private readonly string _itemUpgradeBoostGemButtonString = "ItemUpgrade/GemInfo/InfoBox/Buttons/Button_Boost";
    private readonly string _itemUpgradeUseGemButtonString = "ItemUpgrade/GemInfo/InfoBox/Buttons/Button_UseImprovedGem";
    private readonly string _campaignGoToArenaButtonString = "GoToArenaButton";
    private readonly string _campaignGoToSurvivalButtonString = "GoToSurvivalButton";

    #endregion

    #region Delegated

    // To external classes
    public static event Action<bool> AutoJoinToGuildChosen;
    public static event Action TutorialStepSyncCompleted;
    public static event Action RescuePriestStarted;

    #endregion
    #endregion

    #region Methods

    #region Arena Opened - Lesson 7

    /// <summary>
    /// Arena lesson: shows the arena-unlocked banner, marks its go-to-arena button, then marks the
    /// main-menu arena button if the player chose it.
    /// </summary>
    private void ProcessTutorial_ArenaUnlocked()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                // The banner flow runs only while MaxAchievedMapId is at most 10. Beyond that, the
                // point is set to 1 and the flow moves on without showing the banner or attaching
                // any handler.
                if (LT.UserData.MaxAchievedMapId <= 10)
                {
                    _isGoToArenaButtonClicked = false;
                    // Both window handlers stay attached through points 0 and 1 and are removed
                    // only at point 2, so each relevant window close during that time advances the
                    // flow.
                    WindowController.WindowOpened += ArenaUnlocked_WindowOpened;
                    WindowController.WindowClosed += ArenaUnlocked_WindowClosed;
                    LT.ForcedWindow = LegendaryTeamWindows.Disabled;

                    DisableMainMenuButtons(new List<Assets.Scripts.GUI.LegendaryTeamButton>
                    {
                        LT.MainMenuController.SocialButton,LT.MainMenuController.SettingsButton, LT.MainMenuController.ArenaButton
                    }, true);

                    // The banner opens after a 0.3 second delay. When it opens,
                    // ArenaUnlocked_WindowOpened marks the go-to-arena button inside it.
                    LT.DoAfterGivenTime(0.3f, delegate
                    {
                        LT.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController.ArrangeBannerSpritesAndOpenWindow(BannerTypes.ArenaUnlockedBanner);
                    });
                }
                else
                {
                    CurrentTutorialStepPoint = 1;
                    ProceedToNextStep();
                }
                break;

            case 1:
                // If the player pressed the banner's go-to-arena button, the main-menu arena
                // button is marked and the flow waits for the arena selection window to close.
                // Otherwise the flow advances at once.
                if (_isGoToArenaButtonClicked)
                {
                    MarkToClickObject(LT.MainMenuController.ArenaButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
                }
                else
                {
                    ProceedToNextStep();
                }
                break;

            // Cleanup point: it detaches both window handlers, re-enables the buttons locked at
            // point 0 and clears the forced window before moving to the next lesson.
            case 2:
                WindowController.WindowOpened -= ArenaUnlocked_WindowOpened;
                WindowController.WindowClosed -= ArenaUnlocked_WindowClosed;
                EnableMainMenuButtons();

                LT.ForcedWindow = LegendaryTeamWindows.None;
                IncreaseTutorialStep();
                ProceedToNextStep();
                break;
        }
    }
    public void GoToArenaButtonClicked()
    {
        _isGoToArenaButtonClicked = true;
    }
    /// <summary>
    /// Reacts only to the common banners window opening. It finds the go-to-arena button by the
    /// name in _campaignGoToArenaButtonString and marks it from left to right.
    /// </summary>
    private void ArenaUnlocked_WindowOpened(WindowData window)
    {
        if (window.WindowIdentifier == WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners)
        {
            var arenaButtonTransform = FindAndReturnAppropriateTransform(_campaignGoToArenaButtonString);
            MarkToClickObject(arenaButtonTransform, MarkerPosition.LeftToRight, 0.2f, 0.4f);
        }
    }
    /// <summary>
    /// Closing the banners stops the marker and advances from point 0, and closing the arena
    /// selection window advances from point 1. Any other window is ignored.
    /// </summary>
    private void ArenaUnlocked_WindowClosed(WindowData window)
    {
        if (window.WindowIdentifier == WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners)
        {
            StopMarking();
            ProceedToNextStep();
        }
        else if (window.WindowIdentifier == WindowIdentifiers.MapArenaSelection)
        {
            ProceedToNextStep();
        }
    }

    #endregion

    #region Auto Join Guild - Lesson 8

    private void ProcessTutorial_AutoJoinGuild()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                // Players below map 9 in normal mode wait here until the stage-end handler fires.
                // Players at map 9 or beyond, or in another mode, go straight on.
                if (LT.UserData.MaxAchievedMapId < 9 &&
                    LT.UserData.MaxAchievedMapMode == LegendaryLibrary.Models.General.MapData.MapModes.Normal)
                {
                    LT.Game.EndStageCompleted += JoinGuild_EndStageCompleted;
                }
                else
                {
                    ProceedToNextStep();
                }
                break;

            case 1:
                // A player who already has both guild info and a loaded guild profile skips the
                // question: the point jumps to 3, where _isJoined is still false, so no join
                // request is made.
                if (LT.UserData.GuildInfo != null && LT.GuildController.GuildProfile != null)
                {
                    CurrentTutorialStepPoint = 3;
                    ProceedToNextStep();
                    return;
                }

                LT.ForcedWindow = LegendaryTeamWindows.Disabled;

                TutorialInstructions.Initialize(Loc.Tutorial_Guild_1, TutorialInstructionInstructors.OldMan);
                break;

            case 2:
                TutorialInstructions.RemoveFromScene();

                // The answer handler is attached before the confirmation screen opens and detaches
                // itself on the first answer.
                LT.InformationScreenController.ConfirmationAnswerSelected += JoinGuild_ConfirmationAnswerSelected;
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation,
                    string.Format(Loc.Guild_JoinQuestion), 0, 0, string.Empty, false, Loc.Informationscreen_YES,
                    Loc.InformationScreen_NO, InformationScreenButtons.Left);
                break;
            case 3:
                TutorialInstructions.RemoveFromScene();

                // The auto-join request goes out only if the player answered yes.
                // JoinGuild_AutoJoinResponse advances once the response arrives, whether or not
                // the join succeeded.
                if (_isJoined)
                {
                    JoinGuild_AutoJoinRequest();
                }
                else
                {
                    ProceedToNextStep();
                }

                break;
            // The guild button is scrolled into view first. Only in the scroll callback are the
            // buttons unlocked, the marker placed and the social and guild buttons passed to
            // DisableMainMenuButtons with false.
            case 4:
                LT.ForcedWindow = LegendaryTeamWindows.None;
                WindowController.WindowOpened += JoinGuild_WindowOpened;

                FindAndShowAvaibleButtonFromScroll(ScrollAnimationTypes.Mark, LT.MainMenuController.GuildButton.transform, delegate
                {
                    EnableMainMenuButtons();

                    MarkToClickObject(LT.MainMenuController.GuildButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);

                    DisableMainMenuButtons(new List<Assets.Scripts.GUI.LegendaryTeamButton>
                    {
                        LT.MainMenuController.SocialButton, LT.MainMenuController.GuildButton
                    }, false);
                });
                break;
            // This point is reached once the guild window has opened. Closing that window then
            // advances to the cleanup at point 6.
            case 5:
                StopMarking();

                WindowController.WindowClosed += JoinGuild_WindowClosed;
                break;

            case 6:
                EnableMainMenuButtons();

                StopMarking();
                TutorialInstructions.RemoveFromScene();

                IncreaseTutorialStep();
                ProceedToNextStep();
                break;
        }
    }
    /// <summary>
    /// Stays attached through failed stages and through stages that leave MaxAchievedMapId below 9.
    /// The first qualifying stage detaches it and hands the flow to Common_MainMenuEnabled on the
    /// next main-window change.
    /// </summary>
    private void JoinGuild_EndStageCompleted(bool issuccessful, int gold, int drop,
        Dictionary<int, int> experience, int score, bool ishighscore, int time, bool isItemWaiting,
        List<LegendaryLibrary.Models.General.MapData.Tasks.StageTask> completedTasks,
        LegendaryLibrary.Models.General.SpecialRewardBox.SpecialRewardBox rewardBox)
    {
        if (!issuccessful || LT.UserData.MaxAchievedMapId < 9)
        {
            return;
        }

        LT.Game.EndStageCompleted -= JoinGuild_EndStageCompleted;

        LT.MainWindowChanged += Common_MainMenuEnabled;
    }
    /// <summary>
    /// Raises AutoJoinToGuildChosen with the answer for other listeners and stores the answer for
    /// point 3. It then shows Tutorial_Guild_2 after a yes or Tutorial_Guild_3 after a no.
    /// </summary>
    private void JoinGuild_ConfirmationAnswerSelected(bool isOK)
    {
        LT.InformationScreenController.ConfirmationAnswerSelected -= JoinGuild_ConfirmationAnswerSelected;

        if (AutoJoinToGuildChosen != null)
        {
            AutoJoinToGuildChosen(isOK);
        }

        _isJoined = isOK;
        TutorialInstructions.Initialize(_isJoined ? Loc.Tutorial_Guild_2 : Loc.Tutorial_Guild_3, TutorialInstructionInstructors.OldMan);
    }
    /// <summary>
    /// One-shot filter: only the Guild window opening detaches it and advances. Other windows leave
    /// it attached.
    /// </summary>
    private void JoinGuild_WindowOpened(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.Guild)
        {
            return;
        }

        WindowController.WindowOpened -= JoinGuild_WindowOpened;

        ProceedToNextStep();
    }
    /// <summary>
    /// One-shot filter on the Guild window closing, paired with the subscription made at point 5.
    /// </summary>
    private void JoinGuild_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.Guild)
        {
            return;
        }

        WindowController.WindowClosed -= JoinGuild_WindowClosed;

        StopMarking();
        ProceedToNextStep();
    }
    /// <summary>
    /// Responses for other operation codes pass through, and the handler stays attached for them.
    /// </summary>
    private void JoinGuild_AutoJoinResponse(OperationCode operationCode, OperationResponse response, bool isSuccess)
    {
        if (operationCode != OperationCode.AutoJoinToGuild)
        {
            return;
        }

        // The handler detaches on the first AutoJoinToGuild response, and the tutorial moves
        // forward whether or not the join succeeded.
        PhotonGameClient.OperationResponseReceived -= JoinGuild_AutoJoinResponse;

        if (isSuccess)
        {
            // The reply carries the serialized guild profile under
            // ParameterCode.LegendaryGuildProfile, read back through ByteStream into a
            // GuildProfile. The code then subscribes chat to that guild's channel, stores the
            // profile with the player as Member, and fires the profile-completed notification.
            var serializedProfile = (byte[])response.Parameters[((byte)ParameterCode.LegendaryGuildProfile)];

            ByteStream stream = new ByteStream(serializedProfile, false);
            GuildProfile profile = new GuildProfile(stream);

            LT.ChatController.SubscribeToChannel(profile.GuildID);
            LT.GuildController.SetUserDataAndGuildProfile(profile, GuildRanks.Member);
            LT.GuildController.FireGetUserGuildProfileCompleted(true, profile);
        }

        ProceedToNextStep();
    }
    private void JoinGuild_AutoJoinRequest()
    {
        // The response handler is attached before the request is sent, so a reply cannot arrive
        // before anything is listening.
        PhotonGameClient.OperationResponseReceived += JoinGuild_AutoJoinResponse;

        PhotonGameClient.Instance.SendOperationRequest(OperationCode.AutoJoinToGuild, null, RequestTypes.Tutorial);
    }

    #endregion

    /// <summary>
    /// Achievements lesson: waits for a stage result, then guides the player to the goals window
    /// and has them claim an achievement reward.
    /// </summary>
    private void ProcessTutorial_CollectAchievements()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                #region Opening Portal

                // Below map 3, the campaign button is marked and each listed button, the campaign
                // one included, goes through DisableMainMenuButtons with true, while
                // RecruitAHero_PortalOpened waits for the next main-window change. From map 3 on,
                // the point is bumped and the flow moves on.
                if (LT.UserData.MaxAchievedMapId < 3)
                {
                    LT.MainWindowChanged += RecruitAHero_PortalOpened;

                    MarkToClickObject(LT.MainMenuController.CampaignButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
                    
                    DisableMainMenuButtons(new List<Assets.Scripts.GUI.LegendaryTeamButton>
                    {
                        LT.MainMenuController.SocialButton,
                        LT.MainMenuController.SettingsButton,
                        LT.MainMenuController.ConsulButton,
                        LT.MainMenuController.VaultButton,
                        LT.MainMenuController.CampaignButton
                    }, true);
                }
                else
                {
                    CurrentTutorialStepPoint += 1;
                    ProceedToNextStep();
                    return;
                }
                #endregion
                break;
            case 1:
                #region Finish Map - Button_Auto Disabled

                StopMarking();

                LT.MapController.BackButton.gameObject.SetActive(true);
                EnableMainMenuButtons();

                // The map back button is shown again, and the stage-end handler waits for the
                // stage that satisfies its map check.
                LT.Game.EndStageCompleted += CollectAchievements_EndStageCompleted;

                #endregion
                break;
            case 2:
                #region Goal Section - Explanation

                LT.MainMenuController.GoalsButton.GetComponent<Collider>().enabled = true;

                TutorialInstructions.Initialize(Loc.Tutorial_ClaimAchievementReward_1, TutorialInstructionInstructors.OldMan);
                #endregion
                break;
            case 3:
                TutorialInstructions.RemoveFromScene();

                LT.ForcedWindow = LegendaryTeamWindows.Goals;
                LT.MainWindowChanged += CollectAchievements_MainWindowChanged;

                // Social and settings are locked only when the goals button is off screen, before
                // the scroll brings it into view.
                if (!CheckIfTransformVisible(LT.MainMenuController.GoalsButton.transform))
                {
                    DisableMainMenuButtons(new List<Assets.Scripts.GUI.LegendaryTeamButton>
                    {
                        LT.MainMenuController.SocialButton,
                        LT.MainMenuController.SettingsButton,

                    }, true);
                }

                // The left slide button is blocked through both its collider and IsActive for the
                // length of the scroll. The callback restores both once the goals button is
                // marked.
                LT.MainMenuController.LeftSlideButton.GetComponent<BoxCollider>().enabled = false;
                LT.MainMenuController.LeftSlideButton.IsActive = false;

                FindAndShowAvaibleButtonFromScroll(ScrollAnimationTypes.Mark,
                    LT.MainMenuController.GoalsButton.transform, delegate
                    {
                        EnableMainMenuButtons();
                        MarkToClickObject(LT.MainMenuController.GoalsButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);

                        DisableMainMenuButtons(new List<Assets.Scripts.GUI.LegendaryTeamButton>
                        {
                            LT.MainMenuController.SocialButton,
                            LT.MainMenuController.SettingsButton,
                            LT.MainMenuController.GoalsButton,

                        }, false);

                        LT.MainMenuController.LeftSlideButton.GetComponent<BoxCollider>().enabled = true;
                        LT.MainMenuController.LeftSlideButton.IsActive = true;
                    });
                break;
            case 4:
                StopMarking();
                LT.CommonUIController.BackButton.SetActive(false);
                LT.GoalsController.GoalsScrollView.enabled = true;

                // GetComponentInChildren returns the first GoalsScrollViewItem found, so only that
                // item's reward icon is checked. When it shows no reward, the point is moved ahead
                // by one here, so the flow's next advance lands one case further than in the
                // reward branch.
                if (LT.GoalsController.GoalsScrollView.GetComponentInChildren<GoalsScrollViewItem>().RewardIconBackground.gameObject.activeInHierarchy)
                {
                    TutorialInstructions.Initialize(Loc.Tutorial_ClaimAchievementReward_2, TutorialInstructionInstructors.OldMan);
                }
                else
                {
                    CurrentTutorialStepPoint++;
                    TutorialInstructions.Initialize(Loc.Tutorial_ClaimAchievementReward_3, TutorialInstructionInstructors.OldMan);
                }
                break;
            case 5:
                TutorialInstructions.RemoveFromScene();

                LT.Game.AchievementRewardsClaimed += CollectAchievements_AchievementRewardsClaimed;
                // ScrollView stays disabled from here until point 6, while the marker points
                // slightly left of the first item's collect control.
                LT.GoalsController.ScrollView.enabled = false;
                MarkToClickObject(LT.GoalsController.GoalsScrollView.GetComponentInChildren<GoalsScrollViewItem>().CollectObjects.transform, MarkerPosition.LeftToRight, Vector3.left * 0.05f, 0.2f, 0.4f);
                break;
            case 6:
                StopMarking();
                TutorialInstructions.RemoveFromScene();

                LT.CommonUIController.BackButton.SetActive(true);
                LT.GoalsController.ScrollView.enabled = true;

                SaveTutorialData(true);
                LT.ForcedWindow = LegendaryTeamWindows.None;
                // Progress is saved and the forced window cleared before the player leaves the
                // goals window. Common_MainMenuEnabled picks the flow up on the next main-window
                // change.
                LT.MainWindowChanged += Common_MainMenuEnabled;
                break;

            case 7:
                EnableMainMenuButtons();
                IncreaseTutorialStep(-1, false);
                ProceedToNextStep();
                break;
        }
    }
    /// <summary>
    /// Ignores failed stages and any map whose LastPlayedMapId leaves a remainder other than 3 when
    /// divided by MapMaximumNumberOfMaps. For a constant of 100, ids 3, 103 and 203 all pass, and 4
    /// does not.
    /// </summary>
    private void CollectAchievements_EndStageCompleted(bool isSuccessful, int gold, int drop,
        Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting,
        List<LegendaryLibrary.Models.General.MapData.Tasks.StageTask> completedTasks,
        LegendaryLibrary.Models.General.SpecialRewardBox.SpecialRewardBox rewardBox)
    {
        if (!isSuccessful || LT.UserData.LastPlayedMapId % LT.GameServerConstants.MapMaximumNumberOfMaps != 3)
        {
            return;
        }

        LT.Game.EndStageCompleted -= CollectAchievements_EndStageCompleted;

        LT.MainWindowChanged += Common_MainMenuEnabled;
    }
    /// <summary>
    /// Any main-window change clears the marker, but only reaching Goals detaches this handler and
    /// advances. Other windows leave it attached.
    /// </summary>
    private void CollectAchievements_MainWindowChanged(LegendaryTeamWindows window)
    {
        StopMarking();
        if (window == LegendaryTeamWindows.Goals)
        {
            LT.MainWindowChanged -= CollectAchievements_MainWindowChanged;
            ProceedToNextStep();
        }
    }
    /// <summary>
    /// A failed claim keeps the handler attached, so the flow waits for a later successful claim.
    /// </summary>
    private void CollectAchievements_AchievementRewardsClaimed(bool isSuccessful, string achievementId)
    {
        if (!isSuccessful)
        {
            return;
        }

        LT.Game.AchievementRewardsClaimed -= CollectAchievements_AchievementRewardsClaimed;

        ProceedToNextStep();
    }
    #region DoneForV1 - Lesson 10

    /// <summary>
    /// Waits at point 0 for the qualifying stage end. At point 1 it calls IncreaseTutorialStep(-1,
    /// true) and resumes through Common_MainMenuEnabled on the next main-window change.
    /// </summary>
    private void ProcessTutorial_DoneForV1()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                StopMarking();

                TutorialInstructions.RemoveFromScene();
                LT.Game.EndStageCompleted += DoneForV1_EndStageCompleted;
                break;

            case 1:
                IncreaseTutorialStep(-1, true);

                LT.MainWindowChanged += Common_MainMenuEnabled;
                break;
        }
    }
    private void DoneForV1_EndStageCompleted(bool isSuccessful, int gold, int drop,
        Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting,
        List<LegendaryLibrary.Models.General.MapData.Tasks.StageTask> completedTasks,
        LegendaryLibrary.Models.General.SpecialRewardBox.SpecialRewardBox rewardBox)
    {
        // This check tests MaxAchievedMapId rather than LastPlayedMapId, so once the highest map
        // reached leaves a remainder of 10, any successful stage passes, including a replay of an
        // older one.
        if (!isSuccessful || LT.UserData.MaxAchievedMapId % LT.GameServerConstants.MapMaximumNumberOfMaps != 10)
        {
            return;
        }

        LT.Game.EndStageCompleted -= DoneForV1_EndStageCompleted;

        ProceedToNextStep();
    }

    #endregion


    #region Give Basic Map Info - Lesson 10
    /// <summary>
    /// Basic map lesson: explains the map with instruction boxes, forces stage 1 open and has the
    /// player pick the first waypoint.
    /// </summary>
    private void ProcessTutorial_GiveBasicMapInfo()
    {
        switch (CurrentTutorialStepPoint)
        {
            // The opening point hides the skip button, the auto-attack button and the currency and
            // energy panels, and scales the instruction box. Later points bring the panels back.
            case 0:
                LT.MainMenuController.CampaignButton.gameObject.SetActive(true);
                LT.GameController.AutoAttackButtonTransform.gameObject.SetActive(false);
                #region this is an workaround because in this tutorial scene achivementcontroller couldnt be found and shows error on the console
                LT.AddOrInstantiateAchievementController();
                #endregion
                SkipButtonTransform.gameObject.SetActive(false);

                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);

                TutorialInstructions.transform.localScale = new Vector3(_commonCameraScale, _commonCameraScale, 1f);

                TutorialInstructions.Initialize(Loc.Tutorial_GiveBasicMapInfo_2, TutorialInstructionInstructors.OldMan);
                break;
            case 1:
                TutorialInstructions.Initialize(Loc.Tutorial_GiveBasicMapInfo_3, TutorialInstructionInstructors.OldMan);
                break;
            case 2:
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(true);
                TutorialInstructions.RemoveFromScene();

                LT.MainWindowChanged += Common_PortalOpened;
                // The map is forced open on stage 1 with navigation disabled, and point 5 resets
                // both.
                LT.ForcedWindow = LegendaryTeamWindows.Map;
                LT.MapController.ForcedStageId = 1;
                LT.MapController.DisableMapNavigate = true;

                MarkToClickObject(LT.MainMenuController.CampaignButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
                break;
            case 3:
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(true);
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);
                StopMarking();

                LT.CommonUIController.BackButton.gameObject.SetActive(false);

                TutorialInstructions.Initialize(Loc.Tutorial_GiveBasicMapInfo_4, TutorialInstructionInstructors.OldMan);
                break;
            case 4:
                TutorialInstructions.RemoveFromScene();

                WindowController.WindowOpened += GiveBasicMapInfo_DifficultyWindowOpened;
                // The first waypoint's click area is looked up and marked 0.1 seconds later rather
                // than at once. GiveBasicMapInfo_DifficultyWindowOpened advances when the level
                // selection window opens.
                LT.DoAfterGivenTime(0.1f, delegate
                {
                    var levelOfMap = FindAndReturnAppropriateTransform(_firstLevelOfMapString);
                    MarkToClickObject(levelOfMap, MarkerPosition.RightToLeft, Vector3.right * 0.1f, 0.1f, 0.4f);
                });
                break;
            // Undoes the instruction scale, forced stage and navigation lock set earlier, then
            // IncreaseTutorialStep(2) moves on.
            case 5:
                TutorialInstructions.RemoveFromScene();
                TutorialInstructions.transform.localScale = Vector3.one;
                LT.MapController.ForcedStageId = -1;
                LT.MapController.DisableMapNavigate = false;
                IncreaseTutorialStep(2);
                ProceedToNextStep();
                break;
        }
    }
    /// <summary>
    /// Reacts only to the level selection window. It hides that window's close button and the map
    /// back button, so the player cannot back out of the selection, then detaches and advances.
    /// </summary>
    private void GiveBasicMapInfo_DifficultyWindowOpened(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.LevelSelection)
        {
            return;
        }

        WindowController.WindowOpened -= GiveBasicMapInfo_DifficultyWindowOpened;

        WindowController.Instance.CloseButtonTransform.gameObject.SetActive(false);
        LT.MapController.BackButton.gameObject.SetActive(false);

        StopMarking();
        ProceedToNextStep();
    }
    #endregion

    #region Give Boss Information - Lesson 13

    /// <summary>
    /// Shows one boss instruction at point 0. At point 1 it removes the instruction and ends the
    /// lesson with IncreaseTutorialStep(-1, true).
    /// </summary>
    private void ProcessTutorial_GiveBossInformation()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_GiveBossInformation_1,
                    TutorialInstructionInstructors.OldMan);
                break;
            case 1:
                TutorialInstructions.RemoveFromScene();

                IncreaseTutorialStep(-1, true);
                ProceedToNextStep();
                break;
        }
    }
    #endregion

    #region Give Detailed Map Info - Lesson 12

    /// <summary>
    /// Most points only rescale or remove the instruction box, and points 1 and 9 do nothing, so
    /// the flow simply waits there for the next advance. Point 3 attaches Common_PortalOpened
    /// through LegendaryTeam.Instance.
    /// </summary>
    private void ProcessTutorial_GiveDetailedMapInfo()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.transform.localScale = new Vector3(_commonCameraScale, _commonCameraScale, 1f);
                break;

            case 1:
                break;

            case 2:
                TutorialInstructions.RemoveFromScene();
                break;

            case 3:
                TutorialInstructions.RemoveFromScene();

                LegendaryTeam.Instance.MainWindowChanged += Common_PortalOpened;
                break;

            case 4:
                StopMarking();

                TutorialInstructions.transform.localScale = new Vector3(_commonCameraScale, _commonCameraScale, 1f);
                break;

            case 5:
                TutorialInstructions.RemoveFromScene();
                break;

            case 6:
                TutorialInstructions.transform.localScale = new Vector3(_commonCameraScale, _commonCameraScale, 1f);
                break;

            case 7:
                TutorialInstructions.RemoveFromScene();
                break;

            case 8:
                TutorialInstructions.transform.localScale = new Vector3(_commonCameraScale, _commonCameraScale, 1f);
                break;

            case 9:
                break;

            // Last point: it removes the instruction box and ends the lesson with
            // IncreaseTutorialStep(-1, true).
            case 10:
                TutorialInstructions.RemoveFromScene();

                IncreaseTutorialStep(-1, true);
                ProceedToNextStep();
                break;
        }
    }

    #endregion

    #endregion
}

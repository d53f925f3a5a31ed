/*
 * Runs the campaign-war parts of the tutorial as numbered sub-steps and supplies the manager's
 * Unity lifecycle and dispatch. CurrentTutorialStepPoint picks a case inside each ProcessTutorial_
 * method, and ArrangeTutorialProcess chooses that method from CurrentTutorialStep.
 * ProceedToNextStep adds one to the point and dispatches again, so each case usually subscribes a
 * game or UI event whose handler unsubscribes itself and calls ProceedToNextStep. Handlers that
 * must jump first set the point one below the target case, and -1 restarts a step at case 0. Awake
 * caches shared references, OnEnable and OnDisable pair the long-lived subscriptions, and Start
 * resumes from the saved step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using Assets.Scripts.GUI.Map;
using Assets.Scripts.GUI.Window;
using Assets.Scripts.GUI;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.MapData.Tasks;
using LegendaryLibrary.Models.General.SpecialRewardBox;

public partial class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Searches equipped gear first and the inventory second; if neither yields a slot the sub-step
    /// is skipped through ProceedToNextStep. Otherwise slot clicks are enabled, avatar clicks
    /// disabled, and the slot forced as the only click target. A slot already on screen is marked
    /// at once, while an off-screen one gets a drag hint and a coroutine that marks it once it
    /// scrolls into view.
    /// </summary>
    private void UpgradeItem_FindAndShowItem()
    {
        // founded is set only when a slot was returned, so it tracks whether slot is non-null.
        var founded = false;
        var slot = UpgradeItem_CheckGearAndGetSlot(_hero);
        if (slot != null)
        {
            founded = true;
        }
        else
        {
            slot = UpgradeItem_CheckInventoryAndGetSlot(_hero);
            if (slot != null)
            {
                founded = true;
            }
        }
        if (!founded)
        {
            ProceedToNextStep();
            return;
        }

        // These flags are set before any marker appears, so the forced slot is already the allowed
        // target when the player can first tap it.
        LT.VaultController.UpgradeItemInventory.InventorySystemRoot.DisableSlotClick = false;
        LT.VaultController.UpgradeItemInventory.AvatarPanelController.DisableAvatarClick = true;
        LT.InventorySystemRoot.ForcedSlotToClick = slot;
        if (CheckSlotIsVisible(slot.transform))
        {
            // In the visible branch the press handler is subscribed here; in the other branch the
            // coroutine subscribes it only after the slot becomes visible.
            InventorySystemRoot.SlotPressed += UpgradeItem_InventorySystemRootSlotPressed;
            MarkToClickObject(slot.transform, MarkerPosition.RightToLeft, Vector3.right * Offset, 0.2f, 0.4f);
        }
        else
        {
            // Scrolling is switched on so the player can follow the drag hint toward the hidden
            // slot.
            LT.VaultController.UpgradeItemInventory.ScrollView.enabled = true;
            // Animates a drag from 0.7 to 1.4 units above, and 0.9 to the right of, the scroll
            // view's position, an upward motion.
            StartDragAnimation(LT.VaultController.UpgradeItemInventory.ScrollView.transform.position + Vector3.right * 0.9f + Vector3.up * 0.7f,
                LT.VaultController.UpgradeItemInventory.ScrollView.transform.position + Vector3.right * 0.9f + Vector3.up * 1.4f, false);
            StartCoroutine(UpgradeItem_FindAndMarkItem(slot.transform));
        }
    }

    /// <summary>
    /// A slot counts as visible when its world y is at least -0.73. For example, y = -1.0 fails and
    /// y = -0.5 passes.
    /// </summary>
    private bool CheckSlotIsVisible(Transform slotToShow)
    {
        return slotToShow.transform.position.y >= -0.73f;
    }

    /// <summary>
    /// Polls visibility once per fixed update for as long as the slot stays below the threshold.
    /// After that it stops the drag hint, locks scrolling, subscribes the slot-press handler and
    /// marks the slot.
    /// </summary>
    private System.Collections.IEnumerator UpgradeItem_FindAndMarkItem(Transform slotToShow)
    {
        while (!CheckSlotIsVisible(slotToShow))
        {
            yield return new WaitForFixedUpdate();
        }

        StopDragAnimation();
        // Scrolling is switched off again so the marked slot stays under the marker.
        LT.VaultController.UpgradeItemInventory.ScrollView.enabled = false;
        InventorySystemRoot.SlotPressed += UpgradeItem_InventorySystemRootSlotPressed;
        MarkToClickObject(slotToShow, MarkerPosition.RightToLeft, Vector3.right * Offset, 0.2f, 0.4f);
        yield return null;
    }

    /// <summary>
    /// Boss-fight step. Case 0 points at the campaign button and waits for the map. Case 1 locks
    /// the map down to the continue-fight button. Case 2 waits for a stage result or a return to
    /// the main menu. Case 3 unlocks the map and finishes the step once map 4 has been reached.
    /// </summary>
    private void ProcessTutorial_WaitForBossFight()
    {
        switch(CurrentTutorialStepPoint)
        {
            case 0:
                // Case 0 is re-entered after GameController_BackToMainMenu resets the point to -1.
                // Removing both handlers first keeps them from being subscribed twice on the next
                // pass through case 2.
                LT.GameController.BackToMainMenu -= GameController_BackToMainMenu;
                LT.Game.EndStageCompleted -= WaitForBossFight_EndStageCompleted;
                MarkToClickObject(LT.MainMenuController.CampaignButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
                // Campaign is among the listed buttons even though it is the one being marked; the
                // effect depends on what the true flag means to DisableMainMenuButtons.
                DisableMainMenuButtons(new List<LegendaryTeamButton>()
                    { LT.MainMenuController.SocialButton,
                        LT.MainMenuController.SettingsButton,
                        LT.MainMenuController.GoalsButton,
                        LT.MainMenuController.ConsulButton,
                        LT.MainMenuController.VaultButton,
                        LT.MainMenuController.CampaignButton }, true);
                LT.MainWindowChanged += WaitForBossFight_MainWindowChanged;
                break;
            case 1:
                StopMarking();
                LT.MapController.BackButton.gameObject.SetActive(false);
                LT.MapController.DisableWaypoints = true;
                LT.MapController.DisableMapNavigate = true;
                // Any window closing on the map re-hides the back button, so this handler stays in
                // place until case 2.
                WindowController.WindowClosed += WaitForBossFight_WindowClosed;
                EnergyPanelController.DecreaseEnergyAnimationStarted += Common_MapDecreaseEnergyAnimationStarted;
                LT.MapController.ZoomOutButtonGameObject.GetComponent<Button_Map_ZoomOut>().IsActive = false;
                MarkToClickObject(LT.MapController.ContinueFightButton.transform, MarkerPosition.LeftToRight, Vector3.left * 0.03f, 0.2f, 0.4f);
                break;
            case 2:
                // From here the back button is no longer forced hidden.
                WindowController.WindowClosed -= WaitForBossFight_WindowClosed;
                StopMarking();
                // Success with map 4 reached moves to case 3, and leaving to the main menu
                // restarts at case 0.
                LT.Game.EndStageCompleted += WaitForBossFight_EndStageCompleted;
                LT.GameController.BackToMainMenu += GameController_BackToMainMenu;
                break;
            case 3:
                // Guards the finish, so a point of 3 with MaxAchievedMapId still at 3 leaves the
                // step unchanged.
                if (LT.UserData.MaxAchievedMapId < 4)
                {
                    break;
                }
                LT.GameController.BackToMainMenu -= GameController_BackToMainMenu;
                LT.MapController.DisableWaypoints = false;
                LT.MapController.DisableMapNavigate = false;
                IncreaseTutorialStep();
                EnableMainMenuButtons();
                LT.MainWindowChanged += Common_MainMenuEnabled;
                break;
        }
    }

    /// <summary>
    /// Setting -1 makes the delayed ProceedToNextStep land on case 0, which re-marks the campaign
    /// button and drops this handler and the stage-end handler. Example: point 2 becomes -1, and
    /// after 0.5 s it becomes 0.
    /// </summary>
    private void GameController_BackToMainMenu()
    {
        CurrentTutorialStepPoint = -1;
        LT.DoAfterGivenTime(0.5f, () => ProceedToNextStep());
    }

    /// <summary>
    /// Kept apart from the general WindowController_WindowClosed handler, which stays subscribed
    /// for the whole time the component is enabled.
    /// </summary>
    private void WaitForBossFight_WindowClosed(WindowData windowData)
    {
        LT.MapController.BackButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stays subscribed until the map opens, which moves the step to case 1. Meanwhile the marker
    /// is redrawn on the campaign button whenever the main menu returns and cleared in any other
    /// window.
    /// </summary>
    private void WaitForBossFight_MainWindowChanged(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Map)
        {
            LT.MainWindowChanged -= WaitForBossFight_MainWindowChanged;
            ProceedToNextStep();
        }
        else if (window == LegendaryTeamWindows.MainMenu)
        {
            MarkToClickObject(LT.MainMenuController.CampaignButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
        }
        else
        {
            StopMarking();
        }
    }

    /// <summary>
    /// A lost stage, or a win while MaxAchievedMapId is below 4, leaves this handler subscribed for
    /// the next fight.
    /// </summary>
    private void WaitForBossFight_EndStageCompleted(bool issuccessful, int gold, int drop,
                                                        Dictionary<int, int> experience, int score, bool ishighscore,
                                                        int time, bool isItemWaiting, List<StageTask> completedTasks,
                                                        SpecialRewardBox rewardBox)
    {
        if (issuccessful && LT.UserData.MaxAchievedMapId >= 4)
        {
            LT.Game.EndStageCompleted -= WaitForBossFight_EndStageCompleted;
            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Second boss fight. Case 0 falls straight through to case 1, which clears instructions and
    /// waits for a stage result. Case 2 finishes the step only once map 8 has been reached.
    /// </summary>
    private void ProcessTutorial_WaitForSecondBossFight()
    {
        switch(CurrentTutorialStepPoint)
        {
            case 0:
                ProceedToNextStep();
                break;
            case 1:
                TutorialInstructions.RemoveFromScene();
                LT.Game.EndStageCompleted += WaitForSecondBossFight_EndStageCompleted;
                break;
            case 2:
                if (LT.UserData.MaxAchievedMapId < 8)
                {
                    break;
                }
                IncreaseTutorialStep();
                LT.MainWindowChanged += Common_MainMenuEnabled;
                break;
        }
    }

    private void WaitForSecondBossFight_EndStageCompleted(bool issuccessful, int gold, int drop,
                                                        Dictionary<int, int> experience, int score, bool ishighscore,
                                                        int time, bool isItemWaiting, List<StageTask> completedTasks,
                                                        SpecialRewardBox rewardBox)
    {
        // Example: a victory that leaves MaxAchievedMapId at 7 returns here and keeps waiting.
        if (!issuccessful || LT.UserData.MaxAchievedMapId < 8)
        {
            return;
        }
        LT.Game.EndStageCompleted -= WaitForSecondBossFight_EndStageCompleted;
        ProceedToNextStep();
    }

    /// <summary>
    /// Second-continent step. Case 0 shows the first instruction and case 1 starts watching stage
    /// results. Cases 2–4 give defeat advice after repeated boss losses, and case 5 finishes once
    /// map 5 has been reached.
    /// </summary>
    private void ProcessTutorial_WaitForSecondContinentUnlocked()
    {
        switch(CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_WaitForSecondContinentUnlocked_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                LT.ForcedWindow = LegendaryTeamWindows.None;
                TutorialInstructions.RemoveFromScene();
                // Both handlers added here stay attached across the defeat-advice cases, so a
                // later win still counts.
                LT.Game.EndStageCompleted += WaitForSecondContinentUnlocked_EndStageCompleted;
                LT.MainWindowChanged += WaitForSecondContinentUnlocked_MapEnabled;
                break;
            case 2:
                LT.MainWindowChanged += Common_MainMenuEnabled;
                break;
            case 3:
                TutorialInstructions.Initialize(Loc.Tutorial_WaitForSecondContinentUnlocked_2, TutorialInstructionInstructors.OldMan, true);
                // Resets the counter after the advice has been shown; _isBossDefeatInfoGiven
                // already stops further counting.
                BossFightDefeatCount = 0;
                break;
            case 4:
                TutorialInstructions.RemoveFromScene();
                break;
            case 5:
                // Case 5 is reached from the stage-end handler, which sets the point to 4 first.
                // This check repeats its condition before finishing the step.
                if (LT.UserData.MaxAchievedMapId < 5)
                {
                    break;
                }
                IncreaseTutorialStep();
                LT.MainWindowChanged += Common_MainMenuEnabled;
                break;
        }
    }

    private void WaitForSecondContinentUnlocked_EndStageCompleted(bool issuccessful, int gold, int drop,
                                                                  Dictionary<int, int> experience, int score,
                                                                  bool ishighscore, int time, bool isItemWaiting,
                                                                  List<StageTask> completedTasks,
                                                                  SpecialRewardBox rewardBox)
    {
        // A win at map 5 or beyond sets the point to 4, so ProceedToNextStep lands on case 5 and
        // skips any defeat advice not yet shown.
        if (issuccessful && LT.UserData.MaxAchievedMapId >= 5)
        {
            LT.Game.EndStageCompleted -= WaitForSecondContinentUnlocked_EndStageCompleted;
            CurrentTutorialStepPoint = 4;
            ProceedToNextStep();
        }
        else if (!issuccessful && LT.UserData.MaxAchievedMapId >= 4 && !_isBossDefeatInfoGiven)
        {
            // Counts losses only while MaxAchievedMapId is at least 4 and the advice has not been
            // given. Example: first loss gives count 1 and nothing happens. Second loss gives
            // count 2, sets the flag and moves from case 1 to case 2.
            BossFightDefeatCount++;
            if (BossFightDefeatCount >= 2)
            {
                _isBossDefeatInfoGiven = true;
                ProceedToNextStep();
            }
        }
    }

    /// <summary>
    /// Only removes itself the first time the map window is shown; it changes no tutorial state.
    /// </summary>
    private void WaitForSecondContinentUnlocked_MapEnabled(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Map)
        {
            LT.MainWindowChanged -= WaitForSecondContinentUnlocked_MapEnabled;
        }
    }

    /// <summary>
    /// First war. Case 0 either skips ahead for players past map 1 or forces stage 1 and explains
    /// it. Cases 1–2 lead through the campaign button and the first level flag. Case 4 teaches the
    /// avatar panel, case 5 waits for the result, and case 6 restores the map and moves to the next
    /// step.
    /// </summary>
    private void ProcessTutorial_WinFirstWar()
    {
        switch(CurrentTutorialStepPoint)
        {
            case 0:
                // Setting 2 lands on case 3, which sets 4 and lands on case 5. A player already
                // past map 1 therefore goes straight to waiting for a stage result.
                if (LT.UserData.MaxAchievedMapId > 1)
                {
                    CurrentTutorialStepPoint = 2;
                    ProceedToNextStep();
                    return;
                }
                // Pins the map to stage 1 and blocks navigation;
                // WinFirstWar_GameControllerGameCycleStarted clears both.
                LT.MapController.ForcedStageId = 1;
                LT.MapController.DisableMapNavigate = true;
                LT.MapController.DisableWaypoints = false;
                TutorialInstructions.Initialize(Loc.Tutorial_WinFirstWar_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                TutorialInstructions.RemoveFromScene();
                LT.MainWindowChanged += Common_PortalOpened;
                MarkToClickObject(LT.MainMenuController.CampaignButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
                // Forcing the map window keeps the player on the path to the campaign map.
                LT.ForcedWindow = LegendaryTeamWindows.Map;
                break;
            case 2:
                LT.ForcedWindow = LegendaryTeamWindows.None;
                LT.CommonUIController.BackButton.gameObject.SetActive(false);
                WindowController.WindowOpening += Common_LevelSelectionWindowOpening;
                WindowController.WindowOpened += Common_LevelSelectionWindowOpened;
                // The flag is marked only when the lookup finds it, and the 0.1 s delay postpones
                // the marker briefly after this case runs.
                var gameObjectFlag = FindAndReturnAppropriateTransform(_firstLevelOfMapString, false);
                if (gameObjectFlag != null)
                {
                    LT.DoAfterGivenTime(0.1f, () =>
                        MarkToClickObject(gameObjectFlag.transform, MarkerPosition.RightToLeft, Vector3.right * 0.1f,
                                          0.1f, 0.4f));
                }
                break;
            case 3:
                CurrentTutorialStepPoint = 4;
                ProceedToNextStep();
                break;
            case 4:
                TutorialInstructions.RemoveFromScene();
                MarkToClickObject(LT.GameController.GameAvatarPanelController.AvatarButtons[_avatarButtonIndex].transform,
                                  MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
                // Removing before adding keeps exactly one subscription of this handler even if
                // case 4 runs more than once.
                LT.GameController.GameAvatarPanelController.AvatarButtons[_avatarButtonIndex].GameAvatarPanelButtonClicked -= WinFirstWar_AvatarPanelButtonClicked;
                LT.GameController.GameAvatarPanelController.AvatarButtons[_avatarButtonIndex].GameAvatarPanelButtonClicked += WinFirstWar_AvatarPanelButtonClicked;
                break;
            case 5:
                LT.Game.EndStageCompleted += WinFirstWar_EndStageCompleted;
                break;
            case 6:
                // Calls IncreaseTutorialStep before ProceedToNextStep, so the dispatch uses the
                // CurrentTutorialStep that call leaves behind.
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(true);
                LT.MapController.DisableMapNavigate = false;
                IncreaseTutorialStep();
                ProceedToNextStep();
                return;
        }
    }

    /// <summary>
    /// A win drops any defeat handler left from an earlier loss, stops listening for results, saves
    /// tutorial data and waits for the main menu. A loss keeps this handler subscribed and waits
    /// for the player to return to the main menu.
    /// </summary>
    private void WinFirstWar_EndStageCompleted(bool isSuccessful, int gold, int drop,
                                                    Dictionary<int, int> experience, int score, bool isHighscore,
                                                    int time, bool isItemWaiting, List<StageTask> completedTasks,
                                                    SpecialRewardBox rewardBox)
    {
        if (isSuccessful)
        {
            LT.MainWindowChanged -= WinFirstWar_DefeatMainWindowChanged;
            LT.Game.EndStageCompleted -= WinFirstWar_EndStageCompleted;
            LT.MainWindowChanged += Common_MainMenuEnabled;
            SaveTutorialData(true);
        }
        else
        {
            LT.MainWindowChanged += WinFirstWar_DefeatMainWindowChanged;
        }
    }

    /// <summary>
    /// Returning to the main menu after a loss resets the point to -1, so ProceedToNextStep
    /// restarts the first-war step at case 0.
    /// </summary>
    void WinFirstWar_DefeatMainWindowChanged(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.MainMenu)
        {
            LT.MainWindowChanged -= WinFirstWar_DefeatMainWindowChanged;
            LT.Game.EndStageCompleted -= WinFirstWar_EndStageCompleted;
            CurrentTutorialStepPoint = -1;
            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Removes the game-cycle handler so the teaching runs only once. It then shows the
    /// avatar-panel text and pauses play without a pause screen.
    /// </summary>
    public void InitializeTeachAvatarPanelInstructions()
    {
        LT.GameController.GameCycleStarted -= WinFirstWar_GameControllerGameCycleStarted;
        TutorialInstructions.Initialize(Loc.Tutorial_TeachAvatarPanel, TutorialInstructionInstructors.OldMan, true);
        LT.GameController.PauseWithoutScreen();
    }

    /// <summary>
    /// Turns off auto attack and hides its button so the player uses the avatar panel. It also
    /// releases the forced stage (-1) and the navigation lock set in case 0.
    /// </summary>
    private void WinFirstWar_GameControllerGameCycleStarted(bool arg1, List<CharacterBehaviour> arg2)
    {
        LT.GameController.IsAutoAttackEnabled = false;
        LT.GameController.AutoAttackButtonTransform.gameObject.SetActive(false);
        LT.MapController.ForcedStageId = -1;
        LT.MapController.DisableMapNavigate = false;
        InitializeTeachAvatarPanelInstructions();
    }

    /// <summary>
    /// Resumes the paused game and records that in _isGameResumed before advancing, normally from
    /// case 4 to case 5.
    /// </summary>
    private void WinFirstWar_AvatarPanelButtonClicked()
    {
        LT.GameController.GameAvatarPanelController.AvatarButtons[_avatarButtonIndex].GameAvatarPanelButtonClicked -= WinFirstWar_AvatarPanelButtonClicked;
        LT.GameController.ResumeGame(true, false);
        _isGameResumed = true;
        StopMarking();
        ProceedToNextStep();
    }

    /// <summary>
    /// Second war. Case 0 skips ahead past map 2 or restricts the menu and explains. Cases 1–2 lead
    /// to stage 2, and case 3 waits for the fight to start. Cases 4–7 teach auto attack unless it
    /// is already on. Case 8 unlocks everything and waits for a win, which triggers case 9.
    /// </summary>
    private void ProcessTutorial_WinSecondWar()
    {
        switch(CurrentTutorialStepPoint)
        {
            case 0:
                // Setting 2 lands on case 3, which waits for the next fight to start.
                if (LT.UserData.MaxAchievedMapId > 2)
                {
                    CurrentTutorialStepPoint = 2;
                    ProceedToNextStep();
                    return;
                }
                LT.MapController.DisableMapNavigate = true;
                DisableMainMenuButtons(new List<LegendaryTeamButton> {
                        LT.MainMenuController.SettingsButton,
                        LT.MainMenuController.CampaignButton }, true);
                TutorialInstructions.Initialize(Loc.Tutorial_WinSecondWar_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                TutorialInstructions.RemoveFromScene();
                LT.ForcedWindow = LegendaryTeamWindows.Map;
                LT.MainWindowChanged += Common_PortalOpened;
                MarkToClickObject(LT.MainMenuController.CampaignButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
                // Stage 2 stays forced until case 8 sets ForcedStageId back to -1.
                LT.MapController.ForcedStageId = 2;
                LT.MapController.DisableMapNavigate = true;
                break;
            case 2:
                LT.ForcedWindow = LegendaryTeamWindows.None;
                WindowController.WindowOpened += Common_LevelSelectionWindowOpened;
                WindowController.WindowOpening += Common_LevelSelectionWindowOpening;
                // Unlike the first war, the level-flag lookup runs inside the delayed call, 0.1 s
                // later, and its result is passed straight to MarkToClickObject.
                LT.DoAfterGivenTime(0.1f, () =>
                                        MarkToClickObject(FindAndReturnAppropriateTransform(_secondLevelOfMapString, true), 
                                                   MarkerPosition.RightToLeft, Vector3.right * 0.1f, 0.1f, 0.4f));
                break;
            case 3:
                LT.GameController.GameCycleStarted += WinSecondWar_GameControllerGameCycleStarted;
                break;
            case 4:
                // With auto attack already on, setting 7 lands on case 8 and skips the whole
                // auto-attack lesson.
                if (LT.GameController.IsAutoAttackEnabled)
                {
                    CurrentTutorialStepPoint = 7;
                    ProceedToNextStep();
                    return;
                }
                LT.GameController.AutoAttackButtonTransform.gameObject.SetActive(false);
                TutorialInstructions.Initialize(Loc.Tutorial_WinSecondWar_AutoAttack_1, TutorialInstructionInstructors.OldMan, true);
                LT.GameController.PauseWithoutScreen();
                break;
            case 5:
                // Pauses again after 0.5 s, while the marker is drawn 0.1 s in, so the game is
                // held until the player presses the button.
                LT.DoAfterGivenTime(0.5f, () =>LT.GameController.PauseWithoutScreen());
                LT.GameController.AutoAttackButtonTransform.gameObject.SetActive(true);
                TutorialInstructions.RemoveFromScene();
                LT.DoAfterGivenTime(0.1f, () =>
                    MarkToClickObject(LT.GameController.AutoAttackButtonTransform, MarkerPosition.TopToBottom,
                                      Vector3.up * 0.3f, 0.2f, 0.4f));
                // Pressing auto attack unsubscribes this, clears the marker and moves to case 6.
                LT.GameController.AutoAttackUsed += WinSecondWar_AutoAttackUsed;
                break;
            case 6:
                TutorialInstructions.Initialize(Loc.Tutorial_WinSecondWar_AutoAttack_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 7:
                TutorialInstructions.RemoveFromScene();
                // Resumes play and immediately continues to case 8.
                LT.GameController.ResumeGame(true, false);
                ProceedToNextStep();
                break;
            case 8:
                LT.MapController.ForcedStageId = -1;
                LT.MapController.DisableMapNavigate = false;
                EnableMainMenuButtons();
                // Reached after the lesson or its skip. A win lands on case 9.
                LT.Game.EndStageCompleted += WinSecondWar_EndStageCompleted;
                break;
            case 9:
                IncreaseTutorialStep();
                break;
        }
    }

    private void WinSecondWar_AutoAttackUsed()
    {
        LT.GameController.AutoAttackUsed -= WinSecondWar_AutoAttackUsed;
        StopMarking();
        ProceedToNextStep();
    }

    private void WinSecondWar_GameControllerGameCycleStarted(bool isSuccessfull, List<CharacterBehaviour> charecBehaviours)
    {
        LT.GameController.GameCycleStarted -= WinSecondWar_GameControllerGameCycleStarted;
        ProceedToNextStep();
    }

    /// <summary>
    /// A win proceeds to case 9 before subscribing Common_MainMenuEnabled, so IncreaseTutorialStep
    /// has already run when that handler is added. A loss keeps this handler subscribed and adds
    /// the defeat handler.
    /// </summary>
    private void WinSecondWar_EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience,
                                                int score, bool isHighscore, int time, bool isItemWaiting,
                                                List<StageTask> completedTasks, SpecialRewardBox rewardBox)
    {
        if (isSuccessful)
        {
            LT.MainWindowChanged -= WinSecondWar_DefeatMainWindowChanged;
            LT.Game.EndStageCompleted -= WinSecondWar_EndStageCompleted;
            ProceedToNextStep();
            LT.MainWindowChanged += Common_MainMenuEnabled;
        }
        else
        {
            LT.MainWindowChanged += WinSecondWar_DefeatMainWindowChanged;
        }
    }

    /// <summary>
    /// After a loss, reaching the main menu restarts the step at case 0 (-1 then increment).
    /// Starting a new game instead sets 2, landing on case 3, which waits for the fight and repeats
    /// the auto-attack check.
    /// </summary>
    void WinSecondWar_DefeatMainWindowChanged(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.MainMenu)
        {
            LT.MainWindowChanged -= WinSecondWar_DefeatMainWindowChanged;
            LT.Game.EndStageCompleted -= WinSecondWar_EndStageCompleted;
            CurrentTutorialStepPoint = -1;
            ProceedToNextStep();
        }
        else if (window == LegendaryTeamWindows.Game)
        {
            LT.Game.EndStageCompleted -= WinSecondWar_EndStageCompleted;
            CurrentTutorialStepPoint = 2;
            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Registers this instance as LT.TutorialController and caches values other methods reuse. The
    /// cached values are the starting camera size, the inventory root and the main menu scroll
    /// view. It also resets the boss-defeat counter and starts an empty disabled-button list.
    /// </summary>
    void Awake()
    {
        LT.TutorialController = this;
        _commonCameraScale = LT.Camera.orthographicSize;
        _inventorySystemRoot = LT.InventorySystemRoot;
        _mainMenuScrollView = LT.MainMenuController.MainMenuScrollView;
        BossFightDefeatCount = 0;
        _disabledButtonList = new List<LegendaryTeamButton>();
    }

    /// <summary>
    /// Reads LegendaryTeam.Instance on first use and caches it in _lt. The ?? operator re-reads the
    /// instance on later accesses while _lt is still null.
    /// </summary>
    public static LegendaryTeam LT
    {
        get
        {
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }

    /// <summary>
    /// Hides the skip button and loads the saved tutorial step. It prepares the main menu for that
    /// step, then dispatches with whatever value CurrentTutorialStepPoint holds.
    /// </summary>
    public void Start()
    {
        SkipButtonTransform.gameObject.SetActive(false);

        CurrentTutorialStep = LT.CurrentTutorialStep;
        ArrangeMainMenuEnviorenmentStatus(CurrentTutorialStep);
        gameObject.SetActive(true);
        ArrangeTutorialProcess(CurrentTutorialStep);
    }

    /// <summary>
    /// True while any of the pointer, drag or arrow sprites is active in the hierarchy.
    /// </summary>
    public bool IsMarking
    {
        get
        {
            return PointerSprite.gameObject.activeInHierarchy ||
                   DragSprite.gameObject.activeInHierarchy || 
                   ArrowSprite.gameObject.activeInHierarchy;
        }
    }

    /// <summary>
    /// These subscriptions live as long as the component is enabled, and OnDisable removes the same
    /// set.
    /// </summary>
    void OnEnable()
    {
        WindowController.WindowOpening += WindowController_WindowOpening;
        WindowController.WindowClosed += WindowController_WindowClosed;
        LT.ResolutionChanged += TutorialManager_ResolutionChanged;
        LT.MainWindowChanged += TutorialManager_MainWindowChanged;
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideOpening += TutorialManager_MainMenuLeftSlideOpening;
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideClosed += TutorialManager_MainMenuLeftSlideClosed;
        Window_Tutorial_TutorialInstructions.NextTutorialTextIsAsked += NextTutorialTextIsAsked;
        MapController.MapZoomBeginning += TutorialManager_MapZoomBeginning;
        MapController.MapZoomCompleted += TutorialManager_MapZoomCompleted;
    }

    /// <summary>
    /// After removing the OnEnable handlers it calls DeactiveAllTutorialListeners and then
    /// ResetAllVariables.
    /// </summary>
    void OnDisable()
    {
        WindowController.WindowOpening -= WindowController_WindowOpening;
        WindowController.WindowClosed -= WindowController_WindowClosed;
        LT.ResolutionChanged -= TutorialManager_ResolutionChanged;
        LT.MainWindowChanged -= TutorialManager_MainWindowChanged;
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideOpening -= TutorialManager_MainMenuLeftSlideOpening;
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideClosed -= TutorialManager_MainMenuLeftSlideClosed;
        Window_Tutorial_TutorialInstructions.NextTutorialTextIsAsked -= NextTutorialTextIsAsked;
        MapController.MapZoomBeginning -= TutorialManager_MapZoomBeginning;
        MapController.MapZoomCompleted -= TutorialManager_MapZoomCompleted;
        DeactiveAllTutorialListeners();
        ResetAllVariables();
    }

    /// <summary>
    /// Increments first and then dispatches on the unchanged CurrentTutorialStep. A caller that
    /// sets the point to n lands on case n + 1, and -1 lands on case 0.
    /// </summary>
    public void ProceedToNextStep()
    {
        CurrentTutorialStepPoint++;
        ArrangeTutorialProcess(CurrentTutorialStep);
    }

    /// <summary>
    /// Maps each listed step to its handler; any step not listed here does nothing.
    /// </summary>
    private void ArrangeTutorialProcess(TutorialSteps tutorialStep)
    {
        switch (tutorialStep)
        {
            case TutorialSteps.GiveFirstInformationToPlayer:
                ProcessTutorial_GiveFirstInformation();
                break;
            case TutorialSteps.RescuePriest:
                ProcessTutorial_RescuePriest();
                break;
            case TutorialSteps.GiveBasicMapInformation:
                ProcessTutorial_GiveBasicMapInfo();
                break;
            case TutorialSteps.WinFirstWar:
                ProcessTutorial_WinFirstWar();
                break;
            case TutorialSteps.ShowItemChange:
                ProcessTutorial_ShowItemChange();
                break;
            case TutorialSteps.WinSecondWar:
                ProcessTutorial_WinSecondWar();
                break;
            case TutorialSteps.RecruitAHero:
                ProcessTutorial_RecruitAHero();
                break;
            case TutorialSteps.CollectAchievements:
                ProcessTutorial_CollectAchievements();
                break;
            case TutorialSteps.ShowItemBuyingOrSelling:
                ProcessTutorial_ShowItemBuySell();
                break;
            case TutorialSteps.WaitForBossFightInCampaign:
                ProcessTutorial_WaitForBossFight();
                break;
            case TutorialSteps.LearnSkill:
                ProcessTutorial_LearnSkill();
                break;
            case TutorialSteps.UpgradeAnItem:
                ProcessTutorial_UpgradeAnItem();
                break;
            case TutorialSteps.GiveBossInformation:
                ProcessTutorial_GiveBossInformation();
                break;
            case TutorialSteps.WaitForSecondContinentUnlocked:
                ProcessTutorial_WaitForSecondContinentUnlocked();
                break;
            case TutorialSteps.WaitForSecondBossFightInCampaign:
                ProcessTutorial_WaitForSecondBossFight();
                break;
            case TutorialSteps.DoneForV1:
                ProcessTutorial_DoneForV1();
                break;
            case TutorialSteps.ArenaUnlocked:
                ProcessTutorial_ArenaUnlocked();
                break;
            case TutorialSteps.NormalModeCompleted:
                ProcessTutorial_NormalModeCompleted();
                break;
            case TutorialSteps.HeroicModeCompleted:
                ProcessTutorial_HeroicModeCompleted();
                break;
            case TutorialSteps.LegendaryModeCompleted:
                ProcessTutorial_LegendaryModeCompleted();
                break;
            case TutorialSteps.AutoJoinGuild:
                ProcessTutorial_AutoJoinGuild();
                break;
        }
    }

    /// <summary>
    /// Applies scroll and button status for the given step first, then resets the scroll arrow
    /// buttons.
    /// </summary>
    public void ArrangeMainMenuEnviorenmentStatus(TutorialSteps tutorialStep)
    {
        ArrangeMainMenuScrollStatus(tutorialStep);
        ArrangeMainMenuButtonsStatus(tutorialStep);
        ResetMainMenuScrollArrowButtonsStatus();
    }
}

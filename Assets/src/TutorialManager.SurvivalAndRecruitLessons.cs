/*
 * Runs two step-by-step tutorials for the partial TutorialManager: one that leads the player from
 * normal mode into survival mode, and one that leads them through daily rewards and recruiting a
 * hero. Each case of the two switches on CurrentTutorialStepPoint sets up one step. It locks or
 * unlocks windows, buttons and colliders, points the click marker at the next target, and
 * subscribes event handlers. Each handler checks that the window or event is the one it expects,
 * often unsubscribes itself, and then calls ProceedToNextStep to run the next case. Some steps set
 * CurrentTutorialStepPoint directly before advancing, to skip or repeat steps. Several flags and
 * the "SurvivalTutorialShown" preference carry state between steps and handlers.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Map;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Models.Documents.User;
using System.Collections.Generic;
using UnityEngine;
using LegendaryLibrary.Models.General.MapData.Tasks;

public partial class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Survival-unlock tutorial. Step 0 decides where to enter from the player's progress. Steps
    /// 1-5 show the survival banner and lead to the map's survival button. Steps 6-13 wait for the
    /// next normal stage to be cleared, then guide a heroic-difficulty pick and the first map
    /// level, and restore the map controls.
    /// </summary>
    private void ProcessTutorial_NormalModeCompleted()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
              // Chooses the entry point from progress. Normal mode below map 20 (e.g. map 12)
              // resets the shown flag and waits for a stage to end. Normal map 20 with the flag
              // already set, or any normal map above 20, jumps the step point to 5. Survival with
              // map 0 jumps to 6, and survival above 0 jumps to 12. Any other case, such as normal
              // map 20 without the flag, simply advances to step 1.
              if (LT.UserData.MaxAchievedMapId < 20 && LT.UserData.MaxAchievedMapMode == MapModes.Normal)
              {
                  // The flag must be false so that NormalModeComplete_EndStageCompleted reacts
                  // when a map with remainder 20 is cleared.
                  PanPlayerPrefs.SetBool("SurvivalTutorialShown", false);
                  LT.Game.EndStageCompleted += NormalModeComplete_EndStageCompleted;
              }
              else if (LT.UserData.MaxAchievedMapId == 20 && LT.UserData.MaxAchievedMapMode == MapModes.Normal && PanPlayerPrefs.GetBool("SurvivalTutorialShown"))
              {
                  CurrentTutorialStepPoint = 5;
                  ProceedToNextStep();
              }
              else if (LT.UserData.MaxAchievedMapId > 20 && LT.UserData.MaxAchievedMapMode == MapModes.Normal)//has completed
              {
                  CurrentTutorialStepPoint = 5;
                  ProceedToNextStep();
              }
              else if (LT.UserData.MaxAchievedMapMode == MapModes.Survival  )
              {
                  if (LT.UserData.MaxAchievedMapId == 0)
                  {
                      CurrentTutorialStepPoint = 6;
                      ProceedToNextStep();
                  }
                  else if (LT.UserData.MaxAchievedMapId > 0)
                  {
                      CurrentTutorialStepPoint = 12;
                      ProceedToNextStep();
                  }
              }
              else
              {
                  ProceedToNextStep();
              }
                break;
            case 1:
                // Only GoToSurvivalButtonClicked sets this back to true while the banner is open.
                // Step 2 reads it to choose between the guided path and the skip.
                _isGoToSurvivalButtonClicked = false;

                WindowController.WindowOpened += NormalModeComplete_WindowOpened;
                WindowController.WindowClosed += NormalModeComplete_WindowClosed;
                // Setting ForcedWindow to Disabled keeps the main window fixed while the banner is
                // shown.
                LT.ForcedWindow = LegendaryTeamWindows.Disabled;
                // After a 0.3 second delay, opens the survival-unlocked banner and hides the
                // common close button, so the banner can only be left through its own buttons.
                LT.DoAfterGivenTime(.3f, () =>
                {
                    LT.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController.ArrangeBannerSpritesAndOpenWindow(BannerTypes.SurvivalUnlockedBanner, true);
                    LT.CommonUIController.CloseButton.gameObject.SetActive(false);
                });
                break;
            case 2:

                // The banner has closed, so the banner open and close handlers from step 1 are no
                // longer needed.
                WindowController.WindowOpened -= NormalModeComplete_WindowOpened;
                WindowController.WindowClosed -= NormalModeComplete_WindowClosed;

                // If the banner was closed without the go-to-survival button, the forced window is
                // released and the step point moves to 5 before advancing, which skips the map
                // walk-through.
                if (!_isGoToSurvivalButtonClicked)
                {
                    LT.ForcedWindow = LegendaryTeamWindows.None;
                    CurrentTutorialStepPoint = 5;
                    ProceedToNextStep();

                    return;
                }

                TutorialInstructions.RemoveFromScene();

                LT.ForcedWindow = LegendaryTeamWindows.Map;
                // Common_PortalOpened listens for the main window change that the OpenWindow call
                // below causes.
                LT.MainWindowChanged += Common_PortalOpened;
                LT.OpenWindow(LegendaryTeamWindows.Map,false);
                break;
            case 3:
                LT.ForcedWindow = LegendaryTeamWindows.None;

                // On the map, only the survival button stays usable. Continue-fight, energy add,
                // back, waypoints, zoom, navigation and difficulty selection are all turned off or
                // hidden until step 4.
                LT.MapController.ContinueFightButton.GetComponent<Collider>().enabled = false;
                LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
                LT.MapController.BackButton.gameObject.SetActive(false);
                LT.MapController.SurvivalButton.gameObject.SetActive(true);
                LT.MapController.DisableWaypoints = true;
                LT.MapController.ZoomInOutOperations(false);

                // DifficultySelectionWindowOpened advances to step 4 once the
                // StageSelectionDifficulty window opens after the survival button is tapped.
                WindowController.WindowOpening += Common_LevelSelectionWindowOpening;
                WindowController.WindowOpened += DifficultySelectionWindowOpened;
                LT.MapController.DifficultySelectionButton.IsActive = false;
                LT.MapController.DisableMapNavigate = true;
                LT.MapController.ContinueFightButton.IsActive = false;
                MarkToClickObject(LT.MapController.SurvivalButton.transform, MarkerPosition.RightToLeft, Vector3.right * .03f, .2f, .4f);
                break;
            case 4:
                // Brings back the window close button that DifficultySelectionWindowOpened hid,
                // and resets the flag that NormalModeComplete_CloseButtonClicked sets.
                WindowController.Instance.CloseButtonTransform.gameObject.SetActive(true);
                _isSurvivalDifficultySelectionClosed = false;

                LT.MapController.ContinueFightButton.IsActive = true;
                LT.MapController.DifficultySelectionButton.gameObject.SetActive(true);
                LT.MapController.DisableMapNavigate = false;
                LT.MapController.DisableWaypoints = false;
                LT.MapController.DifficultySelectionButton.IsActive = true;
                // Closing the difficulty window goes through
                // NormalModeComplete_CloseButtonClicked. Spending energy to start a stage goes
                // through Common_MapDecreaseEnergyAnimationStarted.
                WindowController.CloseButtonClicked += NormalModeComplete_CloseButtonClicked;
                EnergyPanelController.DecreaseEnergyAnimationStarted += Common_MapDecreaseEnergyAnimationStarted;

                break;
            case 5:

                // The close handler has either already fired and detached itself, or is no longer
                // wanted. The energy handler is detached here only when the close path was taken.
                WindowController.CloseButtonClicked -= NormalModeComplete_CloseButtonClicked;

                if (_isSurvivalDifficultySelectionClosed)
                {
                    EnergyPanelController.DecreaseEnergyAnimationStarted -= Common_MapDecreaseEnergyAnimationStarted;
                }
                ProceedToNextStep();

                break;
            case 6:

                // Re-enables the colliders that step 3 turned off, marks the survival tutorial as
                // shown, and waits for another successful normal stage.
                LT.MapController.ContinueFightButton.GetComponent<Collider>().enabled = true;
                LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = true;
                PanPlayerPrefs.SetBool("SurvivalTutorialShown", true);
                // With the flag now true, NormalModeComplete_EndStageCompleted waits for a map
                // whose remainder is 0 instead of 20.
                LT.Game.EndStageCompleted += NormalModeComplete_EndStageCompleted;
                break;
            case 7:
                // Step 7 shows the survival banner as a child window, and
                // Common_ConvertAccountAndShowBannersControllerWindowClosed advances once it is
                // closed.
                WindowController.WindowClosed += Common_ConvertAccountAndShowBannersControllerWindowClosed;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.ConvertAccountAndShowBannersSurvivalBanner, true, true, VisibleResourceBars.None, null);
                break;
            case 8:
                LT.MainWindowChanged += Common_PortalOpened;
                LT.ForcedWindow = LegendaryTeamWindows.Map;
                LT.OpenWindow(LegendaryTeamWindows.Map,false);
                // The goblin spoil button stays hidden until step 13 shows it again.
                LT.MapController.GoblinSpoilButton.SetActive(false);
                break;
            case 9:
                WindowController.WindowOpened += DifficultySelectionWindowOpened;
                // Forces stage 1 and locks map navigation, close, back, waypoints, energy add and
                // every continent reward collider, so that the difficulty selection button is the
                // only target.
                LT.MapController.ForcedStageId = 1;
                LT.MapController.DisableMapNavigate = true;
                LT.MapController.ZoomOutButtonGameObject.GetComponent<LegendaryTeamButton>().CheckRequirements(true);
                LT.CommonUIController.CloseButton.gameObject.SetActive(false);
                LT.MapController.BackButton.gameObject.SetActive(false);
                LT.MapController.DisableWaypoints = true;
                LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
                for (int i = 0; i < LT.ContinentRewardController.ContinentRewardButtons.Count; i++)
                {
                    LT.ContinentRewardController.ContinentRewardButtons[i].GetComponent<BoxCollider>().enabled = false;
                }
                MarkToClickObject(LT.MapController.DifficultySelectionButton.transform, MarkerPosition.RightToLeft, Vector3.right * .1f, .1f, .4f);
                break;
            case 10:

                // If the difficulty selection panel is not active in the hierarchy, the step point
                // goes back to 8, so the map is reopened and step 9 runs again.
                if (!LT.MapController.DifficultySelectionController.gameObject.activeInHierarchy)
                {
                    CurrentTutorialStepPoint = 8;
                    ProceedToNextStep();

                    return;
                }
                // NormalModeComplete_WindowClosed advances from here when the
                // StageSelectionDifficulty window closes.
                WindowController.WindowClosed += NormalModeComplete_WindowClosed;
                // Turns off the normal-difficulty button's collider so that only heroic can be
                // chosen. If the heroic button is found, the marker points at it.
                FindAndReturnAppropriateTransform(_normalModeDifficultyButtonString, true).GetComponent<BoxCollider>().enabled = false;
                if (FindAndReturnAppropriateTransform(_heroicModeDifficultyButtonString, true) != null)
                {
                    MarkToClickObject(FindAndReturnAppropriateTransform(_heroicModeDifficultyButtonString, true).transform, MarkerPosition.TopToBottom, .2f, .4f);
                }
                LT.CommonUIController.CloseButton.gameObject.SetActive(false);

                break;
            case 11:

                // Marks the first level only if no marker is already showing.
                // NormalModeComplete_WindowClosed schedules the same mark when the difficulty
                // window closes.
                if (!IsMarking)
                {
                    LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
                    LT.DoAfterGivenTime(.1f, () => { MarkToClickObject(FindAndReturnAppropriateTransform(_firstLevelOfMapString, true).transform, MarkerPosition.RightToLeft, Vector3.right * .1f, .1f, .4f); });
                }

                WindowController.WindowClosed -= NormalModeComplete_WindowClosed;
                // Common_LevelSelectionWindowOpened and Common_LevelSelectionWindowOpening handle
                // the level window that tapping the first level opens.
                WindowController.WindowOpened += Common_LevelSelectionWindowOpened;
                WindowController.WindowOpening += Common_LevelSelectionWindowOpening;
                LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
                LT.MapController.DifficultySelectionButton.GetComponent<Button_MapDifficultySelection>().IsActive = false;
                LT.MapController.BackButton.gameObject.SetActive(false);
                break;
            case 12:

                // Step 12 waits for the energy-spending animation, handled by
                // Common_MapDecreaseEnergyAnimationStarted, before step 13 runs.
                EnergyPanelController.DecreaseEnergyAnimationStarted += Common_MapDecreaseEnergyAnimationStarted;
                LT.CommonUIController.CloseButton.gameObject.SetActive(false);
                break;
            case 13:

                // Step 13 waits for a successful stage through Game_EndStageCompleted, and undoes
                // the locks from steps 9-11, including the forced stage, which is cleared by
                // setting it to -1.
                LT.Game.EndStageCompleted += Game_EndStageCompleted;
                LT.MapController.GoblinSpoilButton.SetActive(true);
                IncreaseTutorialStep(-1,true);
                LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = true;
                LT.MapController.ZoomOutButtonGameObject.GetComponent<Button_Map_ZoomOut>().IsActive = true;
                LT.MapController.DifficultySelectionButton.GetComponent<Button_MapDifficultySelection>().IsActive = true;
                LT.MapController.DisableMapNavigate = false;
                LT.MapController.ForcedStageId = -1;
                for (int i = 0; i < LT.ContinentRewardController.ContinentRewardButtons.Count; i++)
                {
                    LT.ContinentRewardController.ContinentRewardButtons[i].GetComponent<BoxCollider>().enabled = true;
                }
                // The lookup is checked for null here because the normal-difficulty button may not
                // be in the scene at this point.
                Transform temp = FindAndReturnAppropriateTransform(_normalModeDifficultyButtonString, true);
                if (temp != null)
                {
                    temp.GetComponent<BoxCollider>().enabled = true;
                }
                break;
        }
    }

    /// <summary>
    /// Advances only on a successful stage. A failed stage leaves the handler subscribed, so the
    /// next success still counts.
    /// </summary>
    private void Game_EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting, List<StageTask> CompletedTasks, SpecialRewardBox rewardBox)
    {
        if (isSuccessful == true)
        {
            LT.Game.EndStageCompleted -= Game_EndStageCompleted;
            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Ignores every window except StageSelectionDifficulty, then unsubscribes, so only the first
    /// opening advances the step. It stops any marker and hides the close and back buttons so the
    /// player must pick a difficulty.
    /// </summary>
    private void DifficultySelectionWindowOpened(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.StageSelectionDifficulty)
            return;
        WindowController.WindowOpened -= DifficultySelectionWindowOpened;
        if (IsMarking == true)
        {
            StopMarking();
        }
        WindowController.Instance.CloseButtonTransform.gameObject.SetActive(false);
        LT.MapController.BackButton.gameObject.SetActive(false);
        ProceedToNextStep();
    }

    /// <summary>
    /// Records the banner's go-to-survival click. Step 2 reads the flag after the banner closes.
    /// </summary>
    public void GoToSurvivalButtonClicked()
    {
        _isGoToSurvivalButtonClicked = true;
    }

    /// <summary>
    /// When the common banners window opens in step 1, the marker points at its go-to-survival
    /// button.
    /// </summary>
    private void NormalModeComplete_WindowOpened(WindowData windowData)
    {
       if (windowData.WindowIdentifier != WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners)
       {
           return;
       }
       Transform btn = FindAndReturnAppropriateTransform(_campaignGoToSurvivalButtonString, true);
       MarkToClickObject(btn, MarkerPosition.LeftToRight, .2f, .4f);
    }

    /// <summary>
    /// Handles two windows. Closing the banner window stops the marker and moves from step 1 to
    /// step 2. Closing the difficulty window in step 10 marks the first level after 0.1 seconds,
    /// locks zoom-out and navigation, re-enables waypoints, and advances to step 11.
    /// </summary>
    void NormalModeComplete_WindowClosed(WindowData windowData)
    {
		if (windowData.WindowIdentifier == WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners)
		{
			StopMarking();
			ProceedToNextStep();
		}
        else if (windowData.WindowIdentifier == WindowIdentifiers.StageSelectionDifficulty)
        {
            LT.DoAfterGivenTime(.1f, () => { MarkToClickObject(FindAndReturnAppropriateTransform(_firstLevelOfMapString, true).transform, MarkerPosition.RightToLeft, Vector3.right * .1f, .1f, .4f); });
            LT.MapController.ZoomOutButtonGameObject.GetComponent<Button_Map_ZoomOut>().IsActive = false;
            LT.MapController.DisableMapNavigate = true;
            LT.MapController.DisableWaypoints = false;
            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Runs when the difficulty window is closed with its close button during step 4. It detaches
    /// itself and the energy handler, sets the flag that step 5 checks, restores the back button
    /// and waypoints, and advances.
    /// </summary>
    void NormalModeComplete_CloseButtonClicked()
    {
        WindowController.CloseButtonClicked -= NormalModeComplete_CloseButtonClicked;
        EnergyPanelController.DecreaseEnergyAnimationStarted -= Common_MapDecreaseEnergyAnimationStarted;

        _isSurvivalDifficultySelectionClosed = true;

        LT.MapController.BackButton.gameObject.SetActive(true);
        LT.MapController.DisableWaypoints = false;
        StopMarking();
        ProceedToNextStep();
      }

    /// <summary>
    /// Counts only successful offline stages in a mode at or below Normal. The map number inside a
    /// continent is LastPlayedMapId % MapMaximumNumberOfMaps. With N as that constant, id N+20
    /// gives 20, which triggers the first visit. Id 2N gives 0, which triggers the return visit.
    /// </summary>
    void NormalModeComplete_EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting, List<StageTask> completedTasks, SpecialRewardBox rewardBox)
    {
        if (isSuccessful == true && LT.UserData.LastPlayedMapMode <= MapModes.Normal && LT.Game.CurrentBattleMode == BattleModes.Offline)
        {
            bool isSurvivalTutorialShown = PanPlayerPrefs.GetBool("SurvivalTutorialShown", false);

            if (isSurvivalTutorialShown == false && LT.UserData.LastPlayedMapId % LT.GameServerConstants.MapMaximumNumberOfMaps == 20)
            {
                LT.Game.EndStageCompleted -= NormalModeComplete_EndStageCompleted;
                // Advancing is left to Common_MainMenuEnabled, so the next step starts when the
                // main menu window comes back after the stage.
                LT.MainWindowChanged += Common_MainMenuEnabled;
            }
            else if (isSurvivalTutorialShown == true && LT.UserData.LastPlayedMapId % LT.GameServerConstants.MapMaximumNumberOfMaps == 0)
            {
                LT.Game.EndStageCompleted -= NormalModeComplete_EndStageCompleted;
                LT.MainWindowChanged += Common_MainMenuEnabled;
            }
        }
    }

    /// <summary>
    /// Hero-recruit tutorial. It optionally collects daily rewards first, then opens the Consul
    /// window, shows swiping through the hero carousel, and leads to recruiting a hero the player
    /// does not own. It ends by saving the tutorial and restoring the main menu.
    /// </summary>
    private void ProcessTutorial_RecruitAHero()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:

                LT.ForcedWindow = LegendaryTeamWindows.Disabled;

                // If daily rewards can be claimed, the old man explains and the main menu is
                // restricted. Otherwise the step point becomes 2 before advancing, which skips the
                // daily reward steps.
                if (LT.MainMenuController.OpenDailyRewardWindowButton.CheckDailyRewardsRequirements())
                {
                    TutorialInstructions.Initialize(Loc.Tutorial_GiveBasicMapInfo_0, TutorialInstructionInstructors.OldMan, true);
                    DisableMainMenuButtons(new List<LegendaryTeamButton> { LT.MainMenuController.SocialButton, LT.MainMenuController.SettingsButton }, true);
                }
                else
                {
                    CurrentTutorialStepPoint = 2;
                    ProceedToNextStep();
                    return;
                }

                break;

            case 1:

                TutorialInstructions.RemoveFromScene();
                // RecruitAHero_DailyRewardsOpened advances once the daily rewards window opens
                // from the marked button.
                WindowController.WindowOpened += RecruitAHero_DailyRewardsOpened;
                MarkToClickObject(LT.MainMenuController.OpenDailyRewardWindowButton.transform, MarkerPosition.LeftToRight, Vector3.left * .03f, .2f, .4f);

                break;

            case 2:

                // Shows the currency panel and hides the energy panel while rewards are collected.
                // Common_CollectRewardsCompleted advances after the collect button is used.
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(true);
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);

                TutorialInstructions.RemoveFromScene();

                LT.Game.CollectRewardsCompleted += Common_CollectRewardsCompleted;
                MarkToClickObject(FindObjectOfType<Button_DailyReward_Collect>().transform, MarkerPosition.BottomToTop, .2f, .4f);
                EnableMainMenuButtons();
                break;

            case 3:

                DisableMainMenuButtons(new List<LegendaryTeamButton> { LT.MainMenuController.SocialButton, LT.MainMenuController.ConsulButton }, false);

                TutorialInstructions.Initialize(Loc.Tutorial_RecruitAHero_1, TutorialInstructionInstructors.OldMan, true);

                break;

            case 4:

                // Forces the Consul window, and RecruitAHero_MainWindowChanged reacts when the
                // main window changes. The main menu is scrolled until the Consul button is
                // visible, then the button is marked.
                LT.ForcedWindow = LegendaryTeamWindows.Consul;

                TutorialInstructions.RemoveFromScene();

                LT.MainWindowChanged += RecruitAHero_MainWindowChanged;
                FindAndShowAvaibleButtonFromScroll(ScrollAnimationTypes.Mark, LT.MainMenuController.ConsulButton.transform, () => MarkToClickObject(LT.MainMenuController.ConsulButton.transform, MarkerPosition.TopToBottom, Vector3.up * .2f, .2f, .4f));
                // Taps in the Consul carousel stay off until step 6 turns them back on.
                LT.ConsulController.DisableTap = true;
                break;

            case 5:

                StopMarking();
                LT.CommonUIController.BackButton.SetActive(false);

                LT.ConsulController.ScrollView.enabled = true;
                TutorialInstructions.Initialize(Loc.Tutorial_RecruitAHero_2, TutorialInstructionInstructors.OldMan, true);

                break;

            case 6:

                TutorialInstructions.RemoveFromScene();

                // These handlers, together with the carousel-change handler, run while the player
                // explores heroes in step 6. They are detached again in step 7.
                WindowController.WindowOpened += RecruitAHero_CharacterWindowOpened;
                WindowController.WindowClosed += WindowController_WindowClosing;
                LT.ConsulController.CenteredMenuItemHasChanged += RecruitAHero_CenteredSliderMenuItemChanged;

                StopDragAnimation();

                // Shows a right-to-left drag hint across the carousel. The same call in
                // WindowController_WindowClosing restarts it after the character window closes.
                StartDragAnimation(Vector3.right / 1.5f + Vector3.down * .2f, Vector3.left / 1.5f + Vector3.down * .2f, false);
                LT.ConsulController.ScrollView.enabled = true;
                LT.ConsulController.DisableTap = false;
                break;

            case 7:
                WindowController.WindowOpened -= RecruitAHero_CharacterWindowOpened;
                WindowController.WindowClosed -= WindowController_WindowClosing;
                LT.ConsulController.DisableTap = true;
                LT.ConsulController.ScrollView.enabled = true;

                // The drag sprite is hidden after the next fixed update, not immediately.
                if (DragSprite.enabled == true)
                {
                    LT.DoAfterFixedUpdate(() => DragSprite.enabled = false);
                }
                TutorialInstructions.Initialize(Loc.Tutorial_RecruitAHero_3, TutorialInstructionInstructors.OldMan, true);
                // CenteredHeroHasChanged switches between the pointer and drag hints as each hero
                // is centered. Step 9 detaches it.
                LT.ConsulController.CenteredMenuItemHasChanged += CenteredHeroHasChanged;
                break;

            case 8:
                // Marks the centered hero. After a fixed update, taps are re-enabled and the hint
                // is set for the hero that is centered at that moment.
                MarkToClickObject(LT.ConsulController.CenteredItem.transform, MarkerPosition.TopToBottom, Vector3.up * .2f + Vector3.right * .1f, .2f, .4f);
                LT.DoAfterFixedUpdate(() => { LegendaryTeam.Instance.ConsulController.DisableTap = false; CenteredHeroHasChanged(LT.ConsulController.CenteredItem.transform); });
                TutorialInstructions.RemoveFromScene();

                LT.ConsulController.ScrollView.enabled = true;
                // The recruit flag is reset so that RecruitAHero_ChildWindowOpened guides the
                // purchase the first time an unowned hero's window opens.
                _isHeroRecruitCompleted = false;
                LT.ConsulController.DisableTap = false;
                WindowController.WindowOpened += RecruitAHero_ChildWindowOpened;
                break;

            case 9:

                LT.ConsulController.CenteredMenuItemHasChanged -= CenteredHeroHasChanged;
                StopMarking();
                StopDragAnimation();
                TutorialInstructions.Initialize(Loc.Tutorial_RecruitAHero_4, TutorialInstructionInstructors.OldMan, true);
                break;

            case 10:
                // SaveTutorialData(true) runs before control is handed back, with the forced
                // window cleared and the back button restored. Common_MainMenuEnabled continues
                // once the main menu returns.
                SaveTutorialData(true);
                TutorialInstructions.RemoveFromScene();
                LT.ForcedWindow = LegendaryTeamWindows.None;
                LT.CommonUIController.BackButton.SetActive(true);
                LT.MainWindowChanged += Common_MainMenuEnabled;
                break;

            case 11:
                // Last step: it restores the main menu buttons, calls IncreaseTutorialStep(-1,
                // false), and advances.
                EnableMainMenuButtons();
                IncreaseTutorialStep(-1, false);
                ProceedToNextStep();
                break;
        }
    }

    /// <summary>
    /// Subscribed to WindowClosed. When the character information window closes, it shows the equip
    /// button again, clears the marker, and restarts the drag hint from step 6.
    /// </summary>
    void WindowController_WindowClosing(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
            return;
        FindAndReturnAppropriateTransform(_equipHeroButtonString, true).gameObject.SetActive(true);
        StopMarking();
        StartDragAnimation(Vector3.right / 1.5f + Vector3.down * .2f, Vector3.left / 1.5f + Vector3.down * .2f, false);

    }

    /// <summary>
    /// In step 6, it hides the equip button if the hero with type centeredCharacterType is already
    /// in the party, and shows it otherwise. The drag hint stops, and the close button is marked so
    /// the player returns to the carousel.
    /// </summary>
    void RecruitAHero_CharacterWindowOpened(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
            return;
        StopDragAnimation();
        if (LT.HeroesOnParty.Find(h => h.Character.CharacterType == centeredCharacterType) != null)
        {
            FindAndReturnAppropriateTransform(_equipHeroButtonString, true).gameObject.SetActive(false);
        }
        else
        {
            FindAndReturnAppropriateTransform(_equipHeroButtonString, true).gameObject.SetActive(true);
        }
        MarkToClickObject(FindAndReturnAppropriateTransform(_commonAnchorCloseAnchorString, true), MarkerPosition.RightToLeft, Vector3.right * .1f, .2f, .4f);
    }

    /// <summary>
    /// A hero that is already owned (its CharacterIndex is a key in LT.Heroes) gets the drag hint
    /// to swipe on. An unowned hero gets the pointer hint to tap it. Each sprite is toggled only
    /// when its state differs.
    /// </summary>
    void CenteredHeroHasChanged(Transform heroTransform)
    {
        if (LT.Heroes.ContainsKey(heroTransform.GetComponent<Consul_Character_Script>().CharacterIndex) == true)
        {
            if(PointerSprite.enabled == true)
            {
                PointerSprite.enabled = false;
            }

            if(DragSprite.enabled == false)
            {
                DragSprite.enabled = true;
            }
        }
        else
        {
            if(PointerSprite.enabled == false)
            {
                PointerSprite.enabled = true;
            }

            if(DragSprite.enabled == true)
            {
                DragSprite.enabled = false;
            }
        }
    }

    /// <summary>
    /// Advances and unsubscribes when the Map window opens. With no main window open, it marks the
    /// campaign button. Any other window only clears the marker.
    /// </summary>
    private void RecruitAHero_PortalOpened(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Map)
        {
            LT.MainWindowChanged -= RecruitAHero_PortalOpened;
            ProceedToNextStep();
        }
        else if (window == LegendaryTeamWindows.None)
        {
            MarkToClickObject(LT.MainMenuController.CampaignButton.transform, MarkerPosition.TopToBottom, Vector3.up * .2f, .2f, .4f);
        }
        else
        {
            StopMarking();
        }
    }

    /// <summary>
    /// Runs once, when the daily rewards window opens. It hides the window's close button so the
    /// player has to collect, and advances to the collect step.
    /// </summary>
    void RecruitAHero_DailyRewardsOpened(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.MainMenuDailyRewards)
            return;
        WindowController.WindowOpened -= RecruitAHero_DailyRewardsOpened;
        WindowController.Instance.SetCloseButtonVisibility(false);
        StopMarking();
        ProceedToNextStep();
    }

    /// <summary>
    /// For an owned hero, it marks the close button and waits for
    /// RecruitAHero_OwnedHeroWindowClosed. For an unowned hero, and only while no recruit is
    /// completed, it unsubscribes itself, marks the equip button, and waits for the purchase and
    /// for the window to close.
    /// </summary>
    void RecruitAHero_ChildWindowOpened(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
            return;
        if (LT.Heroes.ContainsKey(LT.ConsulController.SelectedCharacterId) == true)
        {
            WindowController.WindowClosed += RecruitAHero_OwnedHeroWindowClosed;
            DragSprite.enabled = false;
            StopMarking();
            MarkToClickObject(FindAndReturnAppropriateTransform(_commonAnchorCloseAnchorString, true), MarkerPosition.RightToLeft, Vector3.right * .1f, .2f, .4f);
        }
        else
        {
            if (_isHeroRecruitCompleted == false)
            {
                WindowController.WindowOpened -= RecruitAHero_ChildWindowOpened;
                StopMarking();
                MarkToClickObject(FindAndReturnAppropriateTransform(_equipHeroButtonString, true), MarkerPosition.RightToLeft, Vector3.down * .08f, .2f, .4f);
                LT.Game.PurchaseHeroCompleted += PurchaseHeroRecruitCompleted;
                WindowController.WindowClosed += RecruitAHero_ChildWindowClosed;
            }
        }
    }

    /// <summary>
    /// Leaving an owned hero's window returns the marker to the centered carousel item, and the
    /// hint sprite is updated after the next fixed update. The purchase handler is detached as
    /// well.
    /// </summary>
    void RecruitAHero_OwnedHeroWindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
            return;
        WindowController.WindowClosed -= RecruitAHero_OwnedHeroWindowClosed;

        LT.Game.PurchaseHeroCompleted -= PurchaseHeroRecruitCompleted;
        StopMarking();
        MarkToClickObject(LT.ConsulController.CenteredItem.transform, MarkerPosition.TopToBottom, Vector3.up * .2f, .2f, .4f);

        LT.DoAfterFixedUpdate(() =>
        {
            CenteredHeroHasChanged(LT.ConsulController.CenteredItem.transform);
        });
    }
}

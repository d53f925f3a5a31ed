/*
 * Runs four scripted tutorial lessons on the shared TutorialManager: an opening message, a lesson
 * on claiming from Yang's chest and spending a skill point, and two lessons that react to clearing
 * a stage in Heroic or Legendary mode. Each ProcessTutorial_ method is a switch on
 * CurrentTutorialStepPoint that sets up one step by showing instruction text, locking or hiding
 * UI, placing a click marker or subscribing a handler. Each handler checks its event, unsubscribes
 * itself and calls ProceedToNextStep, so a lesson waits for the prompted action. Some steps write
 * CurrentTutorialStepPoint directly before advancing, to pass over steps that no longer apply.
 */
using System.Linq;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using UnityEngine;

public partial class TutorialManager : MonoBehaviour
{
    #region Initialize Methods

    /// <summary>
    /// Step 0 shows the skip button and hides the currency and energy panels while the first
    /// instruction is on screen. Step 1 closes the lesson by calling IncreaseTutorialStep(-1, true)
    /// and then ProceedToNextStep, with no player action awaited.
    /// </summary>
    private void ProcessTutorial_GiveFirstInformation()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                SkipButtonTransform.gameObject.SetActive(true);
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);

                TutorialInstructions.Initialize(Loc.Tutorial_GiveFirstInformation_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                IncreaseTutorialStep(-1, true);
                ProceedToNextStep();
                break;
        }
    }

    /// <summary>
    /// Step 0 only subscribes to stage-end results and does not advance by itself. The handler
    /// below filters for a qualifying clear. Step 1 opens the completion window and continues when
    /// the shared close handler fires. Step 2 finishes the lesson the same way as the opening
    /// lesson.
    /// </summary>
    private void ProcessTutorial_HeroicModeCompleted()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                LT.Game.EndStageCompleted += HeroicModeComplete_EndStageCompleted;
                break;
            case 1:
                WindowController.WindowClosed += Common_ConvertAccountAndShowBannersControllerWindowClosed;
                WindowController.Instance.OpenChildWindow(Assets.Scripts.GUI.Window.WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty);
                break;
            case 2:
                IncreaseTutorialStep(-1, true);
                ProceedToNextStep();
                break;
        }
    }

    /// <summary>
    /// Has the same signature as the stage-end event, though only isSuccessful is read here.
    /// </summary>
    private void HeroicModeComplete_EndStageCompleted(bool isSuccessful, int gold, int drop, System.Collections.Generic.Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting, System.Collections.Generic.List<LegendaryLibrary.Models.General.MapData.Tasks.StageTask> completedTasks, LegendaryLibrary.Models.General.SpecialRewardBox.SpecialRewardBox rewardBox)
    {
        // Fires only for a successful offline clear in Heroic mode of a map whose id is an exact
        // multiple of MapMaximumNumberOfMaps. For example, if that constant were 10, map 20 would
        // qualify but map 21 would not. Any other result leaves the subscription in place, so the
        // lesson keeps waiting across later stages.
        if (isSuccessful && LT.UserData.LastPlayedMapId % LT.GameServerConstants.MapMaximumNumberOfMaps == 0 && LT.UserData.LastPlayedMapMode == LegendaryLibrary.Models.General.MapData.MapModes.Heroic && LT.Game.CurrentBattleMode == BattleModes.Offline)
        {
            // The stage-end subscription is swapped for a main-window subscription, so the next
            // step starts from the shared main-menu handler rather than from inside the stage-end
            // callback.
            LT.Game.EndStageCompleted -= HeroicModeComplete_EndStageCompleted;
            LT.MainWindowChanged += Common_MainMenuEnabled;
        }
    }

    /// <summary>
    /// Lesson order: an optional boss banner, claiming an item from Yang's chest, closing the
    /// chest, opening Skills, selecting the first skill, spending a point, then switching to the
    /// second hero. Steps 16 and 17 are reached when the skill part is skipped.
    /// </summary>
    private void ProcessTutorial_LearnSkill()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                // The banner is shown only in offline mode on platforms other than Amazon.
                // Otherwise the step advances at once, and the close handler is never subscribed.
                if (LT.GameController.CurrentBattleMode == BattleModes.Offline && LT.PlatformType != LegendaryLibrary.Models.General.PlatformTypes.Amazon)
                {
                    LT.ForcedWindow = LegendaryTeamWindows.Disabled;
                    WindowController.WindowClosed += Common_ConvertAccountAndShowBannersControllerWindowClosed;

                    LT.DoAfterGivenTime(0.3f,
                         () => LT.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController
                                                  .ArrangeBannerSpritesAndOpenWindow(BannerTypes.KillBossBanner));
                }
                else
                    ProceedToNextStep();
                break;
            case 1:
                // A claimed chest index above -1 means the chest has already been used. Writing 5
                // before advancing moves the lesson past steps 2 to 4, which open the chest and
                // claim an item.
                if (LT.UserData.YangChestSlot.LastClaimedChestIndex > -1)
                {
                    CurrentTutorialStepPoint = 5;
                    ProceedToNextStep();
                    return;
                }
                DisableMainMenuButtons(new System.Collections.Generic.List<LegendaryTeamButton>
                {
                    LT.MainMenuController.SocialButton,
                    LT.MainMenuController.SettingsButton
                }, true);

                // Scrolling is turned off so the first grid item stays where step 4 expects to
                // place its marker. Step 5 turns it back on.
                LT.YangsChestController.YangsChestScrollView.enabled = false;
                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_YangsChest_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 2:
                TutorialInstructions.RemoveFromScene();

                LT.MainMenuController.YangsChestButton.IsActive = true;
                LT.MainMenuController.YangsChestButton.gameObject.SetActive(true);
                // The opening handler clears the marker when the chest window starts to open. The
                // opened handler advances once the chest is on screen.
                WindowController.WindowOpening += LearnSkill_YangChestOpening;
                WindowController.WindowOpened += LearnSkill_YangChestOpened;

                // If the player opens and closes some other window instead, this handler puts the
                // marker back on the chest button.
                WindowController.WindowClosed += LearnSkill_ChildWindowClosed;
                StopMarking();
                LT.ForcedWindow = LegendaryTeamWindows.Disabled;

                LT.DoAfterGivenTime(0.1f, () => MarkToClickObject(LT.MainMenuController.YangsChestButtonAnimationController.transform.parent.transform,
                                                                  MarkerPosition.LeftToRight,
                                                                  Vector3.left * 0.05f));
                break;
            case 3:
                // Hiding the close button and the add-energy and add-currency buttons keeps the
                // player inside the chest window until an item is claimed.
                WindowController.Instance.SetCloseButtonVisibility(false);

                LT.CommonUIController.ButtonEnergyAddMore.DisableAddEnergyButton();
                LT.CommonUIController.ButtonAddCrystal.GetComponent<Button_CommonUI_AddCurrency>().HideAddCurrencyButton();

                WindowController.WindowClosed -= LearnSkill_ChildWindowClosed;

                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_YangsChest_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 4:
                TutorialInstructions.RemoveFromScene();
                StopMarking();

                // Step 4 waits for a claim. The marker targets the claim button of the first child
                // in the chest grid, so the grid needs at least one item.
                YangsChestController.YangChestItemClaimed += LearnSkill_YangChestItemClaimed;

                LT.DoAfterGivenTime(0.1f, () => MarkToClickObject(LT.YangsChestController.YangsChestGrid.GetChild(0)
                                                                                      .GetComponent<YangsChestScrollViewItem>()
                                                                                      .ClaimButtonGameObject.transform,
                                                                  MarkerPosition.LeftToRight,
                                                                  Vector3.left * 0.03f));
                break;
            case 5:
                LT.YangsChestController.YangsChestScrollView.enabled = true;
                WindowController.Instance.SetCloseButtonVisibility(true);
                // Reopens the close button and marks it. The closed handler restores the add
                // buttons that step 3 hid, then advances.
                WindowController.WindowClosed += LearnSkill_YangChestClosed;
                LT.DoAfterGivenTime(0.1f, () => MarkToClickObject(FindAndReturnAppropriateTransform(_commonAnchorCloseAnchorString),
                                                                  MarkerPosition.RightToLeft,
                                                                  Vector3.right * 0.1f));
                break;
            case 6:

                LT.MainMenuController.SkillsButton.IsActive = true;
                LT.MainMenuController.YangsChestButton.IsActive = true;
                LT.MainMenuController.MainMenuScrollView.ScrollView.ResetPosition();

                // Sums each party hero's spent skill points. If any hero's total is above 1, the
                // guided upgrade is skipped. For example, a hero with {a:1, b:1} totals 2 and
                // skips, while one with {a:1} totals 1 and does not. Writing 16 moves the lesson
                // past steps 7 to 15.
                if (LT.HeroesOnParty.Select(hero => hero.SpentSkillPoints.Sum(entry => entry.Value)).Any(totalSpentSkillPoints => totalSpentSkillPoints > 1))
                {
                    CurrentTutorialStepPoint = 16;
                    ProceedToNextStep();
                    return;
                }

                DisableMainMenuButtons(new System.Collections.Generic.List<LegendaryTeamButton>
                {
                    LT.MainMenuController.SocialButton,
                    LT.MainMenuController.SkillsButton
                }, false);

                // The reset-skills button stays inactive from here until step 17, so the player
                // cannot undo the point being taught.
                LT.SkillsController.ResetSkilLegendaryTeamButton.IsActive = false;
                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 7:
                TutorialInstructions.RemoveFromScene();
                // ForcedWindow is set to Skills here and cleared to None in step 8, once the
                // Skills window is confirmed open.
                LT.ForcedWindow = LegendaryTeamWindows.Skills;
                LT.MainWindowChanged += LearnSkill_MainWindowChanged;

                // Scrolls the main menu until the Skills button can be seen, then marks it.
                FindAndShowAvaibleButtonFromScroll(ScrollAnimationTypes.Drag, LT.MainMenuController.SkillsButton.transform, () => MarkToClickObject(LT.MainMenuController.SkillsButton.transform,
                                                                                                                                     MarkerPosition.TopToBottom,
                                                                                                                                     Vector3.up * 0.2f));
                break;
            case 8:
                LT.CommonUIController.BackButton.SetActive(false);
                LT.SkillsController.ResetSkilLegendaryTeamButton.IsActive = false;
                LT.ForcedWindow = LegendaryTeamWindows.None;
                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 9:
                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_5, TutorialInstructionInstructors.OldMan, true);
                break;
            case 10:
                TutorialInstructions.RemoveFromScene();
               

                // Avatar clicks and the upgrade button are locked, and the center mask is shown,
                // so the only useful action is tapping the marked first skill icon.
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = true;
                LT.SkillsController.UpgradeButton.IsActive = false;

                LT.SkillsController.CenterMask.SetActive(true);

                LT.DoAfterGivenTime(0.2f, () => MarkToClickObject(LT.SkillsController.SkillIcons[0].transform,
                                                                  MarkerPosition.TopToBottom,
                                                                  Vector3.up * 0.2f));

                LT.SkillsController.SkillIconClicked += LearnSkill_SkillIconClicked;
                break;
            case 11:
                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_3, TutorialInstructionInstructors.OldMan, true);
                break;
            case 12:
                // The reset collider is disabled only when the reset button is active in the
                // hierarchy. Step 14 repeats this check, and step 15 turns the collider back on.
                if (LT.SkillsController.ResetSkillsButtonTransform.gameObject.activeInHierarchy)
                {
                    FindAndReturnAppropriateTransform(_resetSkillButtonString).GetComponent<BoxCollider>().enabled = false;
                }
                TutorialInstructions.RemoveFromScene();
                LT.SkillsController.UpgradeButton.IsActive = true;

                LT.SkillsController.CenterMask.SetActive(false);

                LT.DoAfterGivenTime(0.2f, () => MarkToClickObject(LT.SkillsController.UpgradeButton.transform,
                                                                  MarkerPosition.LeftToRight,
                                                                  Vector3.left * -0.12f));

                // Only a successful skill point use advances the lesson. A failed attempt leaves
                // the handler subscribed for the next try.
                LT.Game.UseSkillPointCompleted += LearnSkill_UseSkillPointCompleted;
                break;
            case 13:
                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_6, TutorialInstructionInstructors.OldMan,true);
                break;
           
            case 14:
                TutorialInstructions.RemoveFromScene();
                // Lifts the skill masks and unlocks avatar clicks. The marker then points at
                // AvatarIcons[1], the second avatar, and the lesson waits for the active hero to
                // change.
                LT.SkillsController.MaskContainer.SetActive(false);
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = false;

                LT.SkillsController.ResetSkilLegendaryTeamButton.IsActive = false;

                if (LT.SkillsController.ResetSkillsButtonTransform.gameObject.activeInHierarchy)
                {
                    FindAndReturnAppropriateTransform(_resetSkillButtonString).GetComponent<BoxCollider>().enabled = false;
                }

                LT.DoAfterGivenTime(0.2f, () => MarkToClickObject(LT.CommonUIController.AvatarPanelController.AvatarIcons[1].transform,
                                                  MarkerPosition.BottomToTop,
                                                  Vector3.down * Offset));

                AvatarPanelController.ActiveHeroChanged += LearnSkill_ActiveHeroChanged;  
                break;
            case 15:
                // Restores everything the lesson locked: the main menu buttons, the back button
                // and the reset collider. The null check covers the case where the reset button
                // cannot be found.
                EnableMainMenuButtons();
                TutorialInstructions.RemoveFromScene();
                LT.CommonUIController.BackButton.gameObject.SetActive(true);

                var resetSkillButtonTransform = FindAndReturnAppropriateTransform(_resetSkillButtonString);

                if (resetSkillButtonTransform != null)
                {
                    resetSkillButtonTransform.GetComponent<BoxCollider>().enabled = true;
                }

                // Control goes back to the shared main-menu handler once the player returns to the
                // main window.
                LT.MainWindowChanged += Common_MainMenuEnabled;
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = false;
                break;
            case 16:
                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_4, TutorialInstructionInstructors.OldMan, true);
                break;
            case 17:
                LT.SkillsController.ResetSkilLegendaryTeamButton.IsActive = true;
                TutorialInstructions.RemoveFromScene();
                EnableMainMenuButtons();
                // Both exits of the lesson end here: the normal path after step 15 and the skip
                // path through step 16.
                IncreaseTutorialStep(-1, true);
                ProceedToNextStep();
                break;
        }
    }

    /// <summary>
    /// Runs once when the player switches hero in step 14, then unsubscribes itself so later hero
    /// changes do not move the tutorial.
    /// </summary>
    private void LearnSkill_ActiveHeroChanged()
    {
        AvatarPanelController.ActiveHeroChanged -= LearnSkill_ActiveHeroChanged;
        StopMarking();
        ProceedToNextStep();
    }

    /// <summary>
    /// Step 10 handler. Any skill icon click advances the lesson, since the event carries no icon
    /// to check.
    /// </summary>
    private void LearnSkill_SkillIconClicked()
    {
        LT.SkillsController.SkillIconClicked -= LearnSkill_SkillIconClicked;
        StopMarking();
        ProceedToNextStep();
    }

    /// <summary>
    /// Step 4 handler. Unsubscribing before advancing stops a second claim from pushing the lesson
    /// forward twice.
    /// </summary>
    private void LearnSkill_YangChestItemClaimed()
    {
        YangsChestController.YangChestItemClaimed -= LearnSkill_YangChestItemClaimed;
        StopMarking();
        ProceedToNextStep();
    }

    /// <summary>
    /// Ignores every window except the chest. For the chest it removes the marker and unsubscribes
    /// itself.
    /// </summary>
    private void LearnSkill_YangChestOpening(Assets.Scripts.GUI.Window.WindowData windowData)
    {
        if (windowData.WindowIdentifier != Assets.Scripts.GUI.Window.WindowIdentifiers.MainMenuYangsChest) return;
        WindowController.WindowOpening -= LearnSkill_YangChestOpening;
        StopMarking();
    }

    /// <summary>
    /// When the chest opens, the child-window close handler is removed too, so closing windows
    /// inside the chest no longer re-marks the chest button. When another window opens, only the
    /// marker is cleared and the handlers stay subscribed.
    /// </summary>
    private void LearnSkill_YangChestOpened(Assets.Scripts.GUI.Window.WindowData windowData)
    {
        if (windowData.WindowIdentifier == Assets.Scripts.GUI.Window.WindowIdentifiers.MainMenuYangsChest)
        {
            WindowController.WindowClosed -= LearnSkill_ChildWindowClosed;
            WindowController.WindowOpened -= LearnSkill_YangChestOpened;
            ProceedToNextStep();
        }
        else
        {
            StopMarking();
        }
    }

    private void LearnSkill_ChildWindowClosed(Assets.Scripts.GUI.Window.WindowData windowData)
    {
        // Re-marks the chest button only when no child window and no main window remain open, so
        // the marker appears only on the bare main menu.
        if (WindowController.Instance.GetChildWindowOnTop() != Assets.Scripts.GUI.Window.WindowIdentifiers.None || LT.CurrentWindow != LegendaryTeamWindows.None) return;
        StopMarking();

        LT.DoAfterGivenTime(0.1f, () => MarkToClickObject(LT.MainMenuController.YangsChestButtonAnimationController.transform.parent.transform,
                                                          MarkerPosition.LeftToRight,
                                                          Vector3.left * 0.05f));
    }

    /// <summary>
    /// Waits for the chest window itself to close. Closing any other window is ignored.
    /// </summary>
    private void LearnSkill_YangChestClosed(Assets.Scripts.GUI.Window.WindowData windowData)
    {
        if (windowData.WindowIdentifier != Assets.Scripts.GUI.Window.WindowIdentifiers.MainMenuYangsChest) return;
        WindowController.WindowClosed -= LearnSkill_YangChestClosed;
        LT.CommonUIController.ButtonEnergyAddMore.EnableAddEnergyButton();
        LT.CommonUIController.ButtonAddCrystal.GetComponent<Button_CommonUI_AddCurrency>().ShowAddCurrencyButton();
        StopMarking();
        ProceedToNextStep();
    }

    /// <summary>
    /// Any main-window change clears the marker, but the lesson advances only when the Skills
    /// window becomes current.
    /// </summary>
    private void LearnSkill_MainWindowChanged(LegendaryTeamWindows window)
    {
        StopMarking();

        if (window != LegendaryTeamWindows.Skills) return;
        LT.MainWindowChanged -= LearnSkill_MainWindowChanged;
        ProceedToNextStep();
    }

    private void LearnSkill_UseSkillPointCompleted(bool isSuccessful, LegendaryLibrary.Models.General.CharacterData.CharacterTypes characterTypes, int arg3)
    {
        // On failure nothing changes, so the marker and the subscription both stay in place.
        if (!isSuccessful) return;
        LT.Game.UseSkillPointCompleted -= LearnSkill_UseSkillPointCompleted;
        StopMarking();
        ProceedToNextStep();
    }

    /// <summary>
    /// Mirrors the Heroic lesson, except that step 2 saves tutorial data instead of advancing the
    /// step counter.
    /// </summary>
    private void ProcessTutorial_LegendaryModeCompleted()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                LT.Game.EndStageCompleted += LegendaryModeComplete_EndStageCompleted;
                break;
            case 1:
                WindowController.WindowClosed += Common_ConvertAccountAndShowBannersControllerWindowClosed;
                WindowController.Instance.OpenChildWindow(Assets.Scripts.GUI.Window.WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty);              
                break;
            case 2:
                SaveTutorialData(true);
                break;
        }

    }

    private void LegendaryModeComplete_EndStageCompleted(bool isSuccessful, int gold, int drop, System.Collections.Generic.Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting, System.Collections.Generic.List<LegendaryLibrary.Models.General.MapData.Tasks.StageTask> completedTasks, LegendaryLibrary.Models.General.SpecialRewardBox.SpecialRewardBox rewardBox)
    {
        // Uses the same filter as the Heroic handler, but requires Legendary mode.
        if (isSuccessful && LT.UserData.LastPlayedMapId % LT.GameServerConstants.MapMaximumNumberOfMaps == 0 && LT.UserData.LastPlayedMapMode == LegendaryLibrary.Models.General.MapData.MapModes.Legendary && LT.Game.CurrentBattleMode == BattleModes.Offline)
        {

            LT.Game.EndStageCompleted -= LegendaryModeComplete_EndStageCompleted;
            LT.MainWindowChanged += Common_MainMenuEnabled;
        }
    }

    #endregion
}

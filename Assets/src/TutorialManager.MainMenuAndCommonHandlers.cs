using System.Linq;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Map;
using Assets.Scripts.GUI.Window;
using UnityEngine;

public partial class TutorialManager : MonoBehaviour
{
    /// <summary>
    ///     Arranges main menu scroll view status due to tutorial information.
    /// </summary>
    private void ArrangeMainMenuScrollStatus(LegendaryLibrary.Models.General.TutorialSteps tutorialStep)
    {
        switch (tutorialStep)
        {
            case LegendaryLibrary.Models.General.TutorialSteps.TutorialStart:
            // Every listed step leads to EnableDisableMainMenuScroll(true), so the switch can be
            // read as keeping the scroll enabled for each step, including unknown ones.
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter1Inventory:
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter1Map:
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter2Inventory:
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter2Map:
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter3Inventory:
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter3Map:
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter4Inventory:
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter4Map:
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter5Inventory:
            case LegendaryLibrary.Models.General.TutorialSteps.IntentroyQuestChapter5Map:
            case LegendaryLibrary.Models.General.TutorialSteps.PvpTutorialIntroduction:
                EnableDisableMainMenuScroll(true);
                break;
            case LegendaryLibrary.Models.General.TutorialSteps.PvpTutorialHeroUpgradeIndicate:
            case LegendaryLibrary.Models.General.TutorialSteps.PvpTutorialMap:
            case LegendaryLibrary.Models.General.TutorialSteps.PvpTutorialHeroUpgraded:
            case LegendaryLibrary.Models.General.TutorialSteps.PvpTutorialItemCollected:
            case LegendaryLibrary.Models.General.TutorialSteps.PvpTutorialItemPut:
            case LegendaryLibrary.Models.General.TutorialSteps.VaultTutorialIntroduction:
            case LegendaryLibrary.Models.General.TutorialSteps.VaultTutorialDecprateIndicate:
            case LegendaryLibrary.Models.General.TutorialSteps.VaultTutorialItemDecompleted:
            case LegendaryLibrary.Models.General.TutorialSteps.TutorialCompleted:
            default:
                EnableDisableMainMenuScroll(true);
                break;
        }
    }

    /// <summary>
    ///     Arranges main menu buttons status.
    /// </summary>
    private void ArrangeMainMenuButtonsStatus(LegendaryLibrary.Models.General.TutorialSteps tutorialStep)
    {
        // Resetting the grid waits until after a fixed update, presumably so the grid is in place
        // before it is repositioned. The step argument is not used.
        LT.DoAfterFixedUpdate(ResetMainMenuScrollGrid);
    }

    /// <summary>
    ///     Finds required transform which is located somewhere in the hierarchy.
    /// </summary>
    private Transform FindAndReturnAppropriateTransform(string fullName, bool returnFromPool = true)
    {
        // The cache is used only when returnFromPool is true. With false, the scene is searched
        // again, yet an existing cache entry is left unchanged, so later pooled lookups still
        // return the first transform found.
        if (_usedTransforms.ContainsKey(fullName) && returnFromPool)
        {
            return _usedTransforms[fullName];
        }

        var transformFoundInScene = GameObject.Find(fullName);

        // A lookup that fails is not cached, so later calls search the scene again and can find
        // the object once it exists.
        if (transformFoundInScene == null)
        {
            return null;
        }

        if (!_usedTransforms.ContainsKey(fullName))
        {
            _usedTransforms.Add(fullName, transformFoundInScene.transform);
        }

        return transformFoundInScene.transform;
    }


    /// <summary>
    ///     Finds and shows given transform from scroll view with given animation type.
    /// </summary>
    private void FindAndShowAvaibleButtonFromScroll(ScrollAnimationTypes scrollAnimationType, Transform transformToShow,
                                                    System.Action actionToInvoke = null)
    {
        ScrollTriggerPlaces scrollTriggerPlace;

        if (CheckIfTransformVisible(transformToShow, out scrollTriggerPlace))
        {
            if (actionToInvoke != null)
            {
                actionToInvoke();
            }
        }
        else
        {
            StartDragAnimation(scrollAnimationType, transformToShow, scrollTriggerPlace, actionToInvoke);
        }
    }

    /// <summary>
    ///     Checks if given transform visible.
    /// </summary>
    private bool CheckIfTransformVisible(Transform transformToCheck)
    {
        ScrollTriggerPlaces scrollTriggerPlace;
        return CheckIfTransformVisible(transformToCheck, out scrollTriggerPlace);
    }

    /// <summary>
    ///     Checks if given transform visible and return where it triggers if not.
    /// </summary>
    private bool CheckIfTransformVisible(Transform transformToCheck, out ScrollTriggerPlaces scrollTriggerPlace)
    {
        // All three x values are converted into LT's local space, so the comparison does not
        // depend on world position or parent scaling.
        var leftTriggerPosition = LT.transform.InverseTransformPoint(_mainMenuScrollView.ScrollLeft.position).x;
        var rightTriggerPosition = LT.transform.InverseTransformPoint(_mainMenuScrollView.ScrollRight.position).x;
        var transfromPositionToCheck = LT.transform.InverseTransformPoint(transformToCheck.position).x;

        // Offset shrinks the visible band at both edges. A transform closer than Offset to a
        // trigger counts as hidden on that side, and Left is checked before Right.
        if (leftTriggerPosition + Offset > transfromPositionToCheck)
        {
            scrollTriggerPlace = ScrollTriggerPlaces.Left;
            return false;
        }

        if (rightTriggerPosition - Offset < transfromPositionToCheck)
        {
            scrollTriggerPlace = ScrollTriggerPlaces.Right;
            return false;
        }

        scrollTriggerPlace = ScrollTriggerPlaces.Center;
        return true;
    }


    /// <summary>
    ///     Starts drag animation towards given place.
    /// </summary>
    private void StartDragAnimation(ScrollAnimationTypes scrollAnimationType, Transform transformToDrag,
                                    ScrollTriggerPlaces scrollTriggerPlace, System.Action actionToInvoke = null)
    {
        // Scrolling is turned on before the animation, because the target can only come into view
        // by scrolling. CheckForTransformEnteredShowPosition turns it off again once the target is
        // visible.
        EnableDisableMainMenuScroll(true);

        switch (scrollTriggerPlace)
        {
            case ScrollTriggerPlaces.Left:
                switch (scrollAnimationType)
                {
                    case ScrollAnimationTypes.Drag:
                        // Target on the left: the hint drags from near the left trigger toward the
                        // right trigger. Both points are pulled 0.2 inward and raised 0.3.
                        StartDragAnimation(
                            _mainMenuScrollView.ScrollLeft.position + Vector3.right*.2f + Vector3.up*.3f,
                            _mainMenuScrollView.ScrollRight.position - Vector3.right*.2f + Vector3.up*.3f, false);
                        break;
                    case ScrollAnimationTypes.Mark:
                        MarkToClickObject(_mainMenuScrollView.LeftSlideArrowButton.transform,
                                          MarkerPosition.TopToBottom, Vector3.up*.2f, .2f, .4f);
                        break;
                }

                break;
            case ScrollTriggerPlaces.Right:
                switch (scrollAnimationType)
                {
                    case ScrollAnimationTypes.Drag:
                        // Mirror of the left case. The hint drags from near the right trigger
                        // toward the left trigger.
                        StartDragAnimation(
                            _mainMenuScrollView.ScrollRight.position - Vector3.right*.2f + Vector3.up*.3f,
                            _mainMenuScrollView.ScrollLeft.position + Vector3.right*.2f + Vector3.up*.3f, false);
                        break;
                    case ScrollAnimationTypes.Mark:
                        MarkToClickObject(_mainMenuScrollView.RightSlideArrowButton.transform,
                                          MarkerPosition.TopToBottom, Vector3.up*.2f, .2f, .4f);
                        break;
                }

                break;
            case ScrollTriggerPlaces.Center:
                break;
        }

        // The polling coroutine starts even for Center, so actionToInvoke still runs on the first
        // fixed update where the transform is visible.
        StartCoroutine(CheckForTransformEnteredShowPosition(scrollAnimationType, transformToDrag, actionToInvoke));
    }

    /// <summary>
    ///     Checks for transform and stops the animation when as soon as it becomes visible.
    /// </summary>
    private System.Collections.IEnumerator CheckForTransformEnteredShowPosition(ScrollAnimationTypes scrollAnimationType,
                                                                                Transform transformToCheck,
                                                                                System.Action actionToInvoke = null)
    {
        // Because of do-while, at least one fixed update passes before visibility is checked and
        // the action runs, even if the transform is already visible.
        do
        {
            yield return new WaitForFixedUpdate();
        } while (!CheckIfTransformVisible(transformToCheck));

        switch (scrollAnimationType)
        {
            case ScrollAnimationTypes.Drag:
                StopDragAnimation();

                break;

            case ScrollAnimationTypes.Mark:
                StopMarking();
                break;
        }

        // Scrolling is locked once the target is visible, so the player cannot scroll it away
        // again before the follow-up action.
        EnableDisableMainMenuScroll(false);

        if (actionToInvoke != null)
        {
            actionToInvoke();
        }
    }


    /// <summary>
    ///     Enables/Disables main menu scroll.
    /// </summary>
    private void EnableDisableMainMenuScroll(bool enable)
    {
        // Scroll view variables are reset every time scrolling is toggled, so no leftover drag
        // state survives into the new mode.
        ResetMainMenuScrollViewVariables();
        _mainMenuScrollView.EnableDisableScroll(enable);
    }

    /// <summary>
    ///     Resets main menu scroll view variables.
    /// </summary>
    private void ResetMainMenuScrollViewVariables()
    {
        _mainMenuScrollView.ResetScrollViewVariables();
    }

    /// <summary>
    ///     Resets main menu scroll arrows active states.
    /// </summary>
    private void ResetMainMenuScrollArrowButtonsStatus()
    {
        _mainMenuScrollView.ArrangeScrollArrowButtonsStatus();
    }

    /// <summary>
    ///     Resets main menu scroll grid positions.
    /// </summary>
    private void ResetMainMenuScrollGrid()
    {
        _mainMenuScrollView.ResetGrid();
    }
    

    /// <summary>
    ///     Increases tutorial step if it is released as need or passes it for tutorial simulator.
    /// </summary>
    private void IncreaseTutorialStep(int nextTutorialStartStepPoint = -1, bool save = true)
    {
        if (save)
        {
            SaveTutorialData(true);
        }

        // The saved data is written before the step counter moves, with SaveTutorialData(true)
        // describing the step being completed.
        CurrentTutorialStep += 1;
        CurrentTutorialStepPoint = nextTutorialStartStepPoint;

        // The step is mirrored into LT so that other systems read the same value as this manager.
        LT.CurrentTutorialStep = CurrentTutorialStep;

        // Every lock and marker from the finished step is cleared, so the next step starts
        // unrestricted.
        ResetAllVariables();
    }

    /// <summary>
    ///     Resets instructions, marks and logs.
    /// </summary>
    public void ResetAllVariables()
    {
        PointerSprite.gameObject.SetActive(false);
        DragSprite.gameObject.SetActive(false);
        ArrowSprite.gameObject.SetActive(false);
        TutorialInstructions.RemoveFromScene();

        // Undoes the inventory restrictions a step may have set: forced slot, slot clicks, selling
        // and drag-drop.
        _inventorySystemRoot.ForcedSlotToClick = null;
        _inventorySystemRoot.DisableSlotClick = false;
        _inventorySystemRoot.DisableSellItemClick = false;
        _inventorySystemRoot.DisableDragDrop = false;

        LT.CanChangeItem = true;
        LT.VaultController.DisableVaultOperations = false;

        LT.ForcedWindow = LegendaryTeamWindows.None;

        StopMarking();
        StopDragAnimation();
    }

    /// <summary>
    ///     Dissables all main menu buttons.
    /// </summary>
    public void DisableMainMenuButtons(LegendaryTeamButton allowedButton, bool isScrollEnable = false)
    {
        // Only buttons disabled by this call are remembered, so EnableMainMenuButtons reactivates
        // those alone and leaves buttons that were already inactive alone. Calling this twice in a
        // row forgets the first set.
        _disabledButtonList.Clear();

        foreach (var button in LT.MainMenuController.MainMenuButtonList.Where(
            button => button != allowedButton && button.IsActive))
        {
            // When scrolling stays enabled, the slide arrows are kept active so the player can
            // still scroll.
            if (isScrollEnable &&
                (button == LT.MainMenuController.LeftSlideButton || button == LT.MainMenuController.RightSlideButton))
            {
                continue;
            }

            button.IsActive = false;
            button.DisabledFromTutorialManager = true;
            _disabledButtonList.Add(button);
        }

        EnableDisableMainMenuScroll(isScrollEnable);
    }

    /// <summary>
    ///     Dissables all main menu buttons accept allowedButtons.
    /// </summary>
    public void DisableMainMenuButtons(System.Collections.Generic.List<LegendaryTeamButton> allowedButtonList,
                                       bool isScrollEnable = false)
    {
        _disabledButtonList.Clear();

        foreach (var button in LT.MainMenuController.MainMenuButtonList.Where(
            button => !allowedButtonList.Contains(button) && button.IsActive))
        {
            // Same slide-arrow exception as in the single-button overload.
            if (isScrollEnable &&
                (button == LT.MainMenuController.LeftSlideButton || button == LT.MainMenuController.RightSlideButton))
            {
                continue;
            }

            button.IsActive = false;
            button.DisabledFromTutorialManager = true;
            _disabledButtonList.Add(button);
        }

        EnableDisableMainMenuScroll(isScrollEnable);
    }

    /// <summary>
    ///     Enables all disable main menu buttons.
    /// </summary>
    public void EnableMainMenuButtons()
    {
        // Scrolling is turned on even when the list is empty. The list itself is not cleared here.
        foreach (var button in _disabledButtonList)
        {
            button.IsActive = true;
            button.DisabledFromTutorialManager = false;
        }

        EnableDisableMainMenuScroll(true);
    }


    /// <summary>
    ///     Fires after given collection request is completed and processed in the server.
    /// </summary>
    private void Common_CollectRewardsCompleted(bool isSuccess, int amount)
    {
        // Unsubscribes first, so one reward collection moves the tutorial on only once. The
        // isSuccess flag is not checked.
        LT.Game.CollectRewardsCompleted -= Common_CollectRewardsCompleted;
        StopMarking();
        ProceedToNextStep();
    }

    /// <summary>
    ///     Fires after level selection window opened.
    /// </summary>
    private void Common_LevelSelectionWindowOpened(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.LevelSelection)
        {
            return;
        }

        // This handler runs once for LevelSelection. The close and back buttons are hidden so the
        // player cannot leave the window mid-step.
        WindowController.WindowOpened -= Common_LevelSelectionWindowOpened;

        WindowController.Instance.CloseButtonTransform.gameObject.SetActive(false);
        LT.MapController.BackButton.gameObject.SetActive(false);

        ProceedToNextStep();
    }

    /// <summary>
    ///     Fires when level selection window opened.
    /// </summary>
    private void Common_LevelSelectionWindowOpening(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.LevelSelection)
        {
            return;
        }

        // Marking stops as soon as the level selection window starts to open, before its opened
        // event moves the step on.
        WindowController.WindowOpening -= Common_LevelSelectionWindowOpening;

        StopMarking();
    }

    /// <summary>
    ///     Fires when item info window opening.
    /// </summary>
    private void Common_ItemInfoWindowOpening(WindowData windowData)
    {
        // Any of the four vault or armory item windows ends the marking, and the handler then
        // unsubscribes.
        if (windowData.WindowIdentifier != WindowIdentifiers.VaultItemComparison &&
            windowData.WindowIdentifier != WindowIdentifiers.VaultItemInfo &&
            windowData.WindowIdentifier != WindowIdentifiers.ArmoryItemInformation &&
            windowData.WindowIdentifier != WindowIdentifiers.ArmoryItemComparison)
        {
            return;
        }

        WindowController.WindowOpening -= Common_ItemInfoWindowOpening;

        StopMarking();
    }
    
    /// <summary>
    ///     Fires when portal opened.
    /// </summary>
    private void Common_PortalOpened(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Map)
        {
            // Shows the continent of the highest map the user has reached, then lifts the
            // forced-window lock set for this step.
            LT.MapController.NavigateToStageContinent(LT.UserData.MaxAchievedMapId, false);

            LT.MainWindowChanged -= Common_PortalOpened;
            LT.ForcedWindow = LegendaryTeamWindows.None;

            ProceedToNextStep();
        }
    }

    /// <summary>
    ///     Fires after decrease animation of the level button completed to next tutorial proceed.
    /// </summary>
    private void Common_MapDecreaseEnergyAnimationStarted()
    {
        // Moves on when the energy decrease animation starts rather than when it ends, despite the
        // summary text.
        EnergyPanelController.DecreaseEnergyAnimationStarted -= Common_MapDecreaseEnergyAnimationStarted;
        StopMarking();
        ProceedToNextStep();
    }

    /// <summary>
    ///     Fires when connection is lost.
    /// </summary>
    public void TutorialManager_ConnectionFailed()
    {
        // Deactivating the object makes later calls return early, so a repeated failure does
        // nothing.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        gameObject.SetActive(false);

        // Restarts the current step from point 0 only when the failure happens on the main menu.
        if (LT.CurrentWindow == LegendaryTeamWindows.MainMenu)
        {
            CurrentTutorialStepPoint = 0;
        }
    }

    /// <summary>
    ///     Fires when main menu enabled.
    /// </summary>
    private void Common_MainMenuEnabled(LegendaryTeamWindows window)
    {
        if (window != LegendaryTeamWindows.MainMenu)
        {
            return;
        }

        LT.MainWindowChanged -= Common_MainMenuEnabled;

        ProceedToNextStep();
    }

    /// <summary>
    ///     Fires after user presses confirm on convert and show banner controller concats an action.
    /// </summary>
    private void Common_ConvertAccountAndShowBannersControllerWindowClosed(WindowData window)
    {
        if (window.WindowIdentifier != WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners &&
            window.WindowIdentifier != WindowIdentifiers.AuthorizationMenuRegisterWithFacebook &&
            window.WindowIdentifier != WindowIdentifiers.InformationScreenCommon &&
            window.WindowIdentifier != WindowIdentifiers.ConvertAccountAndShowBannersAlreadyConnected &&
            window.WindowIdentifier != WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty)
        {
            return;
        }

        // Waits half a second so that any window opened right after this close is already current.
        // The handler stays subscribed until the main menu is seen empty with user data loaded, so
        // a later close can still move the tutorial on.
        LT.DoAfterGivenTime(.5f, () =>
            {
                if (WindowController.Instance.CurrentWindowIdentifier != WindowIdentifiers.EmptyWindow ||
                    LT.UserData == null)
                {
                    return;
                }

                // Unsubscribes only once the check has passed, so each successful close moves the
                // tutorial on once.
                WindowController.WindowClosed -= Common_ConvertAccountAndShowBannersControllerWindowClosed;

                if (CurrentTutorialStep == LegendaryLibrary.Models.General.TutorialSteps.PvpTutorialHeroUpgradeIndicate &&
                    LT.HeroesOnParty.Select(
                        hero => hero.SpentSkillPoints.Sum(entry => entry.Value)).Any(totalSpentSkillPoints => totalSpentSkillPoints > 1))
                {
                    CurrentTutorialStepPoint = 16;
                }

                ProceedToNextStep();
            });
    }

    /// <summary>
    ///     Fires after main window changed.
    /// </summary>
    private void TutorialManager_MainWindowChanged(LegendaryTeamWindows currentWindow)
    {
        if (currentWindow != LegendaryTeamWindows.MainMenu)
        {
            return;
        }

        ArrangeMainMenuEnviorenmentStatus(CurrentTutorialStep);
    }

    /// <summary>
    ///     Fires after window closed and windows of MainMenu are empty and given tutorial step is marking.
    /// </summary>
    private void WindowController_WindowClosed(WindowData windowData)
    {
        // Marking resumes only when no window is open and the left slide box is hidden. Otherwise
        // it waits, and the slide-closed handler can resume it.
        if (WindowController.Instance.CurrentWindowIdentifier != WindowIdentifiers.EmptyWindow ||
            LT.MainMenuLeftSlideBoxController.gameObject.activeInHierarchy)
        {
            return;
        }

        if (_isMarkingPaused)
        {
            _isMarkingPaused = false;
            ResumeMarking();
        }
    }

    /// <summary>
    ///     Pauses marking in order to open a window.
    /// </summary>
    private void WindowController_WindowOpening(WindowData windowData)
    {
        // The paused flag is set only if something was being marked, so closing a window never
        // resumes marking that was not paused.
        if (IsMarking)
        {
            _isMarkingPaused = true;
            PauseMarking();
        }
    }
    
    /// <summary>
    ///     Pauses marking in order to open main menu slide.
    /// </summary>
    private void TutorialManager_MainMenuLeftSlideOpening()
    {
        if (IsMarking)
        {
            _isMarkingPaused = true;
            PauseMarking();
        }
    }
    
    /// <summary>
    ///     Fires after main menu slide is closed and if markings are paused, start it again.
    /// </summary>
    private void TutorialManager_MainMenuLeftSlideClosed()
    {
        if (_isMarkingPaused)
        {
            _isMarkingPaused = false;
            ResumeMarking();
        }
    }
    
    /// <summary>
    ///     Fires when resolution changed of the scene and if tutorial is marking something, arrange its position again.
    /// </summary>
    private void TutorialManager_ResolutionChanged()
    {
        if (!IsMarking)
        {
            return;
        }

        // The marker is stopped and placed again using the stored target, marker position and
        // offset, because its screen position depends on resolution.
        StopMarking();
        ResolutionChangedMarkToClickObjectAgain(TargetObjectTransform, TargetObjectMarkerPosition, TargetObjectOffset,
                                                .2f,
                                                .4f);
    }

    /// <summary>
    ///     Pauses marking markings in order to zoom map in/out or navigate through stages.
    /// </summary>
    private void TutorialManager_MapZoomBeginning(MapController.MapZoomTypes zoomType)
    {
        if (IsMarking)
        {
            _isMarkingPaused = true;
            PauseMarking();
        }
    }

    /// <summary>
    ///     Checks if pause marking is in charge after zooming complete in order to start marking agaom.
    /// </summary>
    private void TutorialManager_MapZoomCompleted(MapController.MapZoomTypes zoomType)
    {
        if (_isMarkingPaused)
        {
            _isMarkingPaused = false;
            ResumeMarking();
        }
    }

    /// <summary>
    ///     Fires when next informative text is asked.
    /// </summary>
    private void NextTutorialTextIsAsked()
    {
        ProceedToNextStep();
    }



    /// <summary>
    ///     Logs out from the game.
    /// </summary>
    public void LogOut()
    {
        // On logout, the main menu is set up as for a completed tutorial and every listener is
        // removed before the manager is deactivated.
        CurrentTutorialStepPoint = 0;
        ArrangeMainMenuEnviorenmentStatus(LegendaryLibrary.Models.General.TutorialSteps.TutorialCompleted);
        ResetAllVariables();
        DeactiveAllTutorialListeners();
        gameObject.SetActive(false);
    }
}

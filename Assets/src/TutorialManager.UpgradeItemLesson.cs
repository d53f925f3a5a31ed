/*
 * Runs the "upgrade an item" tutorial lesson as a step machine keyed on CurrentTutorialStepPoint.
 * ProcessTutorial_UpgradeAnItem sets up each point: it shows instructions, marks a button, enables
 * or disables colliders and subscribes one-shot event handlers. Those handlers call
 * ProceedToNextStep when the player does the expected thing, such as opening a vault window,
 * producing or boosting a gem, or finishing an upgrade. Some points jump ahead by assigning
 * CurrentTutorialStepPoint before ProceedToNextStep. The fields _itemUpgraded, _proceedGemCentered
 * and _hero carry state between points, and point 18 restores the UI and removes every listener.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;
using LegendaryLibrary.Models.General.SpecialRewardBox;

   
public partial class TutorialManager : MonoBehaviour
{
    #region ProcessTutorial_UpgradeAnItem
    /// <summary>
    /// Each case handles one point, and most cases only prepare the screen and wait. Jumps assign
    /// CurrentTutorialStepPoint and then call ProceedToNextStep, so the case that runs next depends
    /// on how ProceedToNextStep treats the assigned value. The last point (18) must run for the UI
    /// to be restored.
    /// </summary>
    private void ProcessTutorial_UpgradeAnItem()
    {
        switch (CurrentTutorialStepPoint)
        {
            #region CurrentTutorialStepPoint 0

            case 0:
                {
                    // The lesson waits until map 15 has been reached. With MaxAchievedMapId at 14,
                    // it hooks the stage-end event and goes no further. At 15 or above, it
                    // advances at once.
                    if (LT.UserData.MaxAchievedMapId < 15)
                    {
                        LT.Game.EndStageCompleted += UpgradeItem_EndStageCompleted;
                    }
                    else
                    {
                        ProceedToNextStep();
                    }
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 1

            case 1:
                {
                    // Social and Settings are disabled in a deferred callback rather than on this
                    // line, so this runs after the current case has returned.
                    LT.DoAfterFixedUpdate(()=> 
                    {
                        List<LegendaryTeamButton> disbaleMainMenuButtons = new List<LegendaryTeamButton> 
                        {
                            LT.MainMenuController.SocialButton, LT.MainMenuController.SettingsButton
                        };

                        DisableMainMenuButtons(disbaleMainMenuButtons);
                    });

                    // _itemUpgraded is only set by point 16 and cleared by point 18, so it is true
                    // only when the lesson re-enters after an upgrade has already been done; then
                    // the remaining points are skipped.
                    if (_itemUpgraded)
                    {
                        CurrentTutorialStepPoint = 16;
                        ProceedToNextStep();
                    }
                    else
                    {
                        LT.ForcedWindow = LegendaryTeamWindows.Disabled;
                        TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_1, TutorialInstructionInstructors.OldMan, true);
                    }
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 2

            case 2:
                {
                    if (_itemUpgraded)
                    {
                        CurrentTutorialStepPoint = 16;
                        ProceedToNextStep();
                        return;
                    }

                    // Leaving any vault upgrade window open fires UpgradeItem_WindowOpened, which
                    // moves on to point 3. Returning to no main window only clears the marker,
                    // through UpgradeItem_MainWindowChanged.
                    TutorialInstructions.RemoveFromScene();
                    WindowController.WindowOpened += UpgradeItem_WindowOpened;
                    LT.MainWindowChanged += UpgradeItem_MainWindowChanged;
                    LT.ForcedWindow = LegendaryTeamWindows.Disabled;

                    // Marking and button states are set inside the callback passed to
                    // FindAndShowAvaibleButtonFromScroll, not straight after this call returns.
                    FindAndShowAvaibleButtonFromScroll(ScrollAnimationTypes.Mark, LT.MainMenuController.UpgradeItemButton.transform,
                        delegate
                        {
                            EnableMainMenuButtons();

                            MarkToClickObject(LT.MainMenuController.UpgradeItemButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
                            List<LegendaryTeamButton> disbaleMainMenuButtons = new List<LegendaryTeamButton>
                {
                    LT.MainMenuController.SocialButton, LT.MainMenuController.SettingsButton, LT.MainMenuController.UpgradeItemButton
                };

                            DisableMainMenuButtons(disbaleMainMenuButtons, false);
                        });
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 3

            case 3:
                {
                    StopMarking();
                    TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_2, TutorialInstructionInstructors.OldMan, true);
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 4

            case 4:
                {
                    TutorialInstructions.RemoveFromScene();
                    // Gem colliders are switched off so that no gem can be picked while the player
                    // is pointed at the select item button.
                    for (int i = 0; i < LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems.Length; i++)
                    {
                        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[i].GetComponent<BoxCollider>().enabled = false;
                    }

                    WindowController.WindowOpened += UpgradeItem_WindowOpened;
                    LT.CommonUIController.CloseButton.SetActive(false);
                    LT.CommonUIController.BackButton.SetActive(false);
                    LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemsScrollView.enabled = false;
                    // The select item button is found by its stored name string.
                    // ArrangeButtonOnSelectGemWindow(false, it) then leaves it as the only
                    // clickable button in the gem window.
                    Transform activeButtonTansform = FindAndReturnAppropriateTransform(_itemUpgradeSelectItemButtonString);


                    MarkToClickObject(activeButtonTansform, MarkerPosition.RightToLeft, Vector3.right * Offset, 0.2f, 0.4f);
                    ArrangeButtonOnSelectGemWindow(false, activeButtonTansform);
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 5

            case 5:
                {
                    StopMarking();

                    TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_3, TutorialInstructionInstructors.OldMan, true);

                    // The inventory restrictions are lifted here. Point 6 then reapplies the ones
                    // it needs before looking for a hero.
                    UpgradeItem_ResetVariables();
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 6

            case 6:
                {
                    TutorialInstructions.RemoveFromScene();
                    LT.CommonUIController.CloseButton.SetActive(false);
                    // Slot clicks are blocked before UpgradeItem_FindAndShowHero. That method also
                    // blocks drag and drop, so only the marked avatar can be used.
                    LT.VaultController.UpgradeItemInventory.InventorySystemRoot.DisableSlotClick = true;

                    UpgradeItem_FindAndShowHero();

                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 7

            case 7:
                {
                    StopMarking();
                    // The inventory scroll is frozen so that the slot the marker points at stays
                    // in place.
                    LT.VaultController.UpgradeItemInventory.ScrollView.enabled = false;

                    UpgradeItem_FindAndShowItem();
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 8

            case 8:
                {
                    StopMarking();
                    TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_5, TutorialInstructionInstructors.OldMan, true);
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 9

            case 9:
                {
                    // if active tutorial not completed before and if active upgradegemtype.GoldenSmoothGem ==0
                    // check if player has any goldensmoothgem, if not show message that player does not have Goldensmoothgem
                    // proceed to next step ( open upgrade gem window)
                    if (!LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(UpgradeGemTypes.GoldenSmoothGem) || LT.UserData.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.GoldenSmoothGem] <= 0)
                    {
                        StopMarking();

                        TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_6, TutorialInstructionInstructors.OldMan, true);
                    }
                    else
                    {
                        // The player already holds at least one GoldenSmoothGem, so the "no gem"
                        // message is skipped.
                        ProceedToNextStep();
                    }

                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 10

            case 10:
                {
                    TutorialInstructions.RemoveFromScene();
                    // The inventory check is repeated here because point 10 can be reached
                    // directly when point 9 proceeds. With a gem in hand, no gem needs to be
                    // produced: the lesson swaps the produce button for the use button and jumps
                    // to 14.
                    if (LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(UpgradeGemTypes.GoldenSmoothGem)
                        && LT.UserData.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.GoldenSmoothGem] > 0)
                    {
                        // _proceedGemCentered is cleared before the scripted OnClick so that a
                        // centring callback caused by code does not advance the lesson a second
                        // time. The jump below does the advancing.
                        _proceedGemCentered = false;
                        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[2].GetComponent<UICenterOnClick>().OnClick();

                        FindAndReturnAppropriateTransform(_itemUpgradeProduceGemButtonString).gameObject.SetActive(false);
                        FindAndReturnAppropriateTransform(_itemUpgradeUseGemButtonString).gameObject.SetActive(true);

                        ArrangeButtonOnSelectGemWindow(false, FindAndReturnAppropriateTransform(_itemUpgradeUseGemButtonString));

                        // Setting 14 targets the same stage that
                        // UpgradeItem_GemProducingIsFinished reaches by setting 13, as the comment
                        // at point 11 notes.
                        CurrentTutorialStepPoint = 14;
                        ProceedToNextStep();
                        return;
                    }

                    // The handler only reacts when the centred gem's type is GoldenSmoothGem. Once
                    // it sees that gem, it removes itself.
                    LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.CenterOnChild.onCenter += UpgradeItem_CenteredGemCompleted;

                    if (LT.UserData.UpgradeGemSlot.UpgradeGemType != UpgradeGemTypes.None)
                    {
                        //UpgradeGemSlot isn't empty before start tutorial
                        _proceedGemCentered = false;
                        // A gem type already in the slot means production was started before this
                        // lesson. Gem 2 is centred without advancing, and setting 10 sends the
                        // lesson on to point 11, which routes the player to the boost stage.
                        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[2].GetComponent<UICenterOnClick>().OnClick();
                        CurrentTutorialStepPoint = 10;
                        ProceedToNextStep();
                        return;
                    }

                    // All gem colliders are enabled first and then the first two are switched off
                    // again, so only Gems[2] can be clicked. For example, with three gems only
                    // index 2 ends enabled.
                    for (int i = 0; i < LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems.Length; i++)
                    {                       
                        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[i].GetComponent<BoxCollider>().enabled = true;
                    }

                    //3rd Gem selectable on this state
                    LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[0].GetComponentInChildren<BoxCollider>().enabled = false;
                    LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[1].GetComponentInChildren<BoxCollider>().enabled = false;

                    // Vector3.down * -0.05f is an offset of 0.05 upward.
                    MarkToClickObject(FindAndReturnAppropriateTransform(_itemUpgradeSelectableGemString).transform, MarkerPosition.BottomToTop, Vector3.down * -0.05f, 0.2f, 0.4f);

                    ArrangeButtonOnSelectGemWindow(false);
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 11

            case 11:
                {
                    StopMarking();
                    TutorialInstructions.RemoveFromScene();
                    //check if upgradegemtype is GoldenSmoothGem again for be sure, maybe player open windowgem manually before center onclick centeronchild callback etc.

                    if (LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(UpgradeGemTypes.GoldenSmoothGem) && LT.UserData.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.GoldenSmoothGem] > 0)
                    {
                        // This check comes first so that a gem already owned skips producing and
                        // boosting, even if the slot also holds a gem type.
                        CurrentTutorialStepPoint = 14; // open upgradeGemButton, upgradeagain button selectable
                        ProceedToNextStep();
                        return;
                    }

                    // A gem being produced in the slot skips the produce button and goes to the
                    // boost stage.
                    if (LT.UserData.UpgradeGemSlot.UpgradeGemType != UpgradeGemTypes.None)
                    {
                        CurrentTutorialStepPoint = 12;
                        ProceedToNextStep();
                        return;
                    }

                    // Gem picking is switched off while the player is sent to the produce button.
                    // UpgradeItem_UpgradeItemCompleted and point 18 switch it back on.
                    for (int i = 0; i < LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems.Length; i++)
                    {
                        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[i].GetComponent<BoxCollider>().enabled = false;
                                                
                    }
                    // PrepareUpgradeGemCompleted fires whether or not production started; the
                    // handler advances either way.
                    LT.Game.PrepareUpgradeGemCompleted += UpgradeItem_PrepareUpgradeGemCompleted;
                    LT.CommonUIController.CloseButton.SetActive(false);
                    LT.CommonUIController.BackButton.SetActive(false);
                    // Vector3.left * -0.15f places the marker 0.15 to the right of the produce
                    // button.
                    MarkToClickObject(FindAndReturnAppropriateTransform(_itemUpgradeProduceGemButtonString).transform, MarkerPosition.LeftToRight, Vector3.left * -0.15f, 0.2f, 0.4f);


                    ArrangeButtonOnSelectGemWindow(false, FindAndReturnAppropriateTransform(_itemUpgradeProduceGemButtonString).transform);
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 12

            case 12:
                {
                    StopMarking();
                    TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_7, TutorialInstructionInstructors.OldMan, true);
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 13

            case 13:
                {
                    StopMarking();
                    TutorialInstructions.RemoveFromScene();

                    // Two handlers are attached because either may move the lesson on. A boost
                    // advances directly. Production finishing on its own sets 13 and proceeds,
                    // unless the window's UpgradeAgain flag is set.
                    LT.Game.BoostPrepareUpgradeGemSpeedCompleted += UpgradeItem_BoostPrepareUpgradeGemSpeedCompleted;
                    LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemProducingIsFinished += UpgradeItem_GemProducingIsFinished;
                    MarkToClickObject(FindAndReturnAppropriateTransform(_itemUpgradeBoostGemButtonString).transform, MarkerPosition.LeftToRight, Vector3.left * -0.12f, 0.2f, 0.4f);

                    ArrangeButtonOnSelectGemWindow(false, FindAndReturnAppropriateTransform(_itemUpgradeBoostGemButtonString).transform);

                    // The use button stays hidden until point 14 shows it again, so the player can
                    // only boost here.
                    LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.UseGemButton.gameObject.SetActive(false);
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 14

            case 14:
                {
                    // The instruction is delayed by 1.3 seconds. StopMarking and the button change
                    // take effect immediately.
                    LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.UseGemButton.gameObject.SetActive(true);
                    StopMarking();

                    LT.DoAfterGivenTime(1.3f, delegate
                    {
                        TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_9, TutorialInstructionInstructors.OldMan, true);
                    });
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 15

            case 15:
                {
                    TutorialInstructions.RemoveFromScene();
                    // UpgradeItem_UpgradeItemCompleted removes itself after the first upgrade and
                    // advances.
                    LT.Game.UpgradeItemCompleted += UpgradeItem_UpgradeItemCompleted;

                    LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[2].GetComponent<UICenterOnClick>().OnClick();
                    
                    MarkToClickObject(FindAndReturnAppropriateTransform(_itemUpgradeUseGemButtonString).transform, MarkerPosition.LeftToRight, Vector3.left * -0.03f, 0.2f, 0.4f);

                    // Buttons are narrowed to the use button half a second later rather than at
                    // once. Until then the buttons keep whatever collider state the earlier points
                    // left.
                    LT.DoAfterGivenTime(0.5f, delegate
                    {
                        ArrangeButtonOnSelectGemWindow(false, FindAndReturnAppropriateTransform(_itemUpgradeUseGemButtonString).transform);
                    });
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 16

            case 16:
                {
                    StopMarking();

                    // Setting _itemUpgraded before the instruction means points 1 and 2 will skip
                    // ahead if the lesson is entered again before point 18 clears it.
                    _itemUpgraded = true;
                    CurrentTutorialStepPoint++; //step 17
                    TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_10, TutorialInstructionInstructors.OldMan, true);
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 17

            case 17:
                {
                    StopMarking();
                    TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_4, TutorialInstructionInstructors.OldMan, true);
                    break;
                }

            #endregion

            #region CurrentTutorialStepPoint 18

            case 18:
                {
                    // Undoes every restriction the earlier points could have applied. It
                    // re-enables scrolling and main menu buttons, releases the gem window buttons,
                    // removes all listeners and clears the forced inventory state.
                    StopMarking();
                    LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemsScrollView.enabled = true;
                    EnableMainMenuButtons();
                    ArrangeButtonOnSelectGemWindow(true);
                    UpgradeItem_DeactiveListeners();
                    UpgradeItem_ResetVariables();
                    LT.MainMenuController.ReloadUnclaimedAchievementCount();
                    LT.CommonUIController.BackButton.SetActive(false);

                    // The close button is restored after 0.35 seconds, and only if a window is
                    // still open.
                    LT.DoAfterGivenTime(0.35f, () =>
                    {
                        LT.CommonUIController.CloseButton.SetActive(WindowController.Instance.CurrentWindowIdentifier != WindowIdentifiers.None);
                    });

                    LT.MainMenuController.GuildButton.GetComponent<Button_MainMenu_GuildButton>().IsActive = true;
                    LT.MainMenuController.RankingButton.GetComponent<Button_Mainmenu_Ranking>().IsActive = true;
                    LT.MainMenuController.ArenaButton.GetComponent<Button_Map_OpenMapContainerWindows>().IsActive = true;

                    for (int i = 0; i < LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems.Length; i++)
                    {
                        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[i].GetComponent<BoxCollider>().enabled = true;
                    }

                    // The two flags go back to their starting values so that a later run of this
                    // lesson begins from a clean state.
                    _itemUpgraded = false;
                    _proceedGemCentered = true;
                    // The tutorial step index is moved by -1 before ProceedToNextStep.
                    IncreaseTutorialStep(-1);
                    ProceedToNextStep();
                    break;
                }

                #endregion
        }
    }

    /// <summary>
    /// Turns off the inventory and avatar restrictions used while the player is guided to the
    /// amulet. The inventory scroll, forced slot, drag and drop and both avatar panels are freed.
    /// DisableSlotClick is left unchanged.
    /// </summary>
    void UpgradeItem_ResetVariables()
    {
        LT.VaultController.UpgradeItemInventory.ScrollView.enabled = true;
        LT.VaultController.UpgradeItemInventory.InventorySystemRoot.ForcedSlotToClick = null;
        LT.VaultController.UpgradeItemInventory.InventorySystemRoot.DisableDragDrop = false;
        LT.CommonUIController.AvatarPanelController.DisableAvatarClick = false;
        LT.VaultController.UpgradeItemInventory.AvatarPanelController.DisableAvatarClick = false;

    }
    #endregion

    #region UpgradeItem_Methods


    /// <summary>
    /// Hooked at point 0. It ignores failed stages and any stage end while MaxAchievedMapId is
    /// still below 15. The first successful stage end at 15 or above unhooks it and hands control
    /// to Common_MainMenuEnabled on the next main window change.
    /// </summary>
    void UpgradeItem_EndStageCompleted(bool issuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool ishighscore, int time, bool isItemWaiting, List<StageTask> completedTasks, SpecialRewardBox rewardBox)
    {
        if (!issuccessful || LT.UserData.MaxAchievedMapId < 15)
            return;

        LT.Game.EndStageCompleted -= UpgradeItem_EndStageCompleted;
        LT.MainWindowChanged += Common_MainMenuEnabled;
    }

    /// <summary>
    /// Fires for every centring in the gem scroll. Only a GoldenSmoothGem centring counts. Any
    /// other gem leaves the handler attached, so the player can scroll past other gems.
    /// </summary>
    void UpgradeItem_CenteredGemCompleted(GameObject centeredItem)
    {
        if (centeredItem.GetComponentInChildren<ItemUpgrade_Gem_OnTheScene>().GemType == UpgradeGemTypes.GoldenSmoothGem)
        {
            LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.CenterOnChild.onCenter -= UpgradeItem_CenteredGemCompleted;
            StopDragAnimation();
            // With _proceedGemCentered false, the scripted OnClick at point 10 is consumed here
            // without moving the lesson.
            if (_proceedGemCentered)
                ProceedToNextStep();
        }
    }

    /// <summary>
    /// One-shot: it unhooks itself before checking UpgradeAgain, so even a production that finishes
    /// with UpgradeAgain set ends this route.
    /// </summary>
    void UpgradeItem_GemProducingIsFinished()
    {
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemProducingIsFinished -= UpgradeItem_GemProducingIsFinished;
        // With UpgradeAgain set, the lesson stays where it is and no jump happens.
        if (LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.UpgradeAgain)
            return;

        CurrentTutorialStepPoint = 13;
        ProceedToNextStep();
    }

    /// <summary>
    /// Called at point 18 to detach every handler this lesson can attach. Removing a handler that
    /// is not attached has no effect for field-like C# events, so the removals need no checks.
    /// </summary>
    void UpgradeItem_DeactiveListeners()
    {
        LT.Game.UpgradeItemCompleted -= UpgradeItem_UpgradeItemCompleted;
        WindowController.WindowOpened -= UpgradeItem_WindowOpened;
        WindowController.WindowClosed -= UpgradeItem_SelectGemWindowsClosed;
        InventorySystemRoot.SlotPressed -= UpgradeItem_InventorySystemRootSlotPressed;
        LT.MainWindowChanged -= UpgradeItem_MainWindowChanged;
        LT.MainWindowChanged -= Common_MainMenuEnabled;

        LT.Game.BoostPrepareUpgradeGemSpeedCompleted -= UpgradeItem_BoostPrepareUpgradeGemSpeedCompleted;
        LT.Game.PrepareUpgradeGemCompleted -= UpgradeItem_PrepareUpgradeGemCompleted;
        LT.VaultController.ItemUpgrade.ItemUpgradeCompleted -= UpgradeCompletedMarkEquip;
        LT.VaultController.ItemUpgrade.ItemUpgradeCompleted -= UpgradeItem_ItemUpgradeCompletedMarkEquip;
        LT.VaultController.ItemUpgrade.ItemUpgradeCompleted -= UpgradeItem_ItemUpgradeCompleted;
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.CenterOnChild.onCenter -= UpgradeItem_CenteredGemCompleted;
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemProducingIsFinished -= UpgradeItem_GemProducingIsFinished;
    }

    /// <summary>
    /// Sets the colliders of the five gem window buttons to isActive, then re-enables the one given
    /// button. For example, (false, UseGemButton) leaves only the use button clickable, and (true)
    /// frees all five. A given transform must carry a BoxCollider.
    /// </summary>
    void ArrangeButtonOnSelectGemWindow(bool isActive, Transform activeButtonTansform = null)
    {
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.ProduceGemButton.GetComponent<BoxCollider>().enabled = isActive;
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemBoostButtonTransform.GetComponent<BoxCollider>().enabled = isActive;
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemCancelButtonTransform.GetComponent<BoxCollider>().enabled = isActive;
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.UseGemButton.GetComponent<BoxCollider>().enabled = isActive;
        LT.VaultController.ItemUpgrade.ButtonSelectItem.GetComponent<BoxCollider>().enabled = isActive;
        if (activeButtonTansform != null)
            activeButtonTansform.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Advances on any slot press. The slot index, type and slot object are not checked.
    /// </summary>
    void UpgradeItem_InventorySystemRootSlotPressed(int arg1, SlotTypes arg2, InventorySystemDragDropSlot arg3)
    {
        ProceedToNextStep();
    }

    /// <summary>
    /// The first finished upgrade advances the lesson. The gem colliders switched off at points 4
    /// and 11 are enabled again.
    /// </summary>
    void UpgradeItem_UpgradeItemCompleted(bool arg1, UserItem arg2)
    {
        LT.Game.UpgradeItemCompleted -= UpgradeItem_UpgradeItemCompleted;
        StopMarking();
        ProceedToNextStep();
        for (int i = 0; i < LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems.Length; i++)
        {
            LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[i].GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// One-shot: it advances whether the boost succeeded or not. It does not detach the
    /// GemProducingIsFinished handler; point 18 removes that one.
    /// </summary>
    void UpgradeItem_BoostPrepareUpgradeGemSpeedCompleted(bool isSucessful)
    {
        LT.Game.BoostPrepareUpgradeGemSpeedCompleted -= UpgradeItem_BoostPrepareUpgradeGemSpeedCompleted;
        ProceedToNextStep();
    }

    /// <summary>
    /// One-shot: it advances on completion regardless of isSucessful.
    /// </summary>
    void UpgradeItem_PrepareUpgradeGemCompleted(bool isSucessful)
    {
        LT.Game.PrepareUpgradeGemCompleted -= UpgradeItem_PrepareUpgradeGemCompleted;
        ProceedToNextStep();
    }

    /// <summary>
    /// Only the two vault upgrade windows matter. Closing the gems window just clears the marker
    /// and keeps listening. Closing the item upgrade window advances the lesson and stops
    /// listening.
    /// </summary>
    void UpgradeItem_SelectGemWindowsClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.VaultUpgradeItemGems
            && windowData.WindowIdentifier != WindowIdentifiers.VaultItemUpgrade)
            return;

        if (windowData.WindowIdentifier == WindowIdentifiers.VaultUpgradeItemGems)
        {
            StopMarking();
        }
        else
        {
            ProceedToNextStep();
            WindowController.WindowClosed -= UpgradeItem_SelectGemWindowsClosed;
        }
    }

    /// <summary>
    /// One-shot on the item upgrade completing. It clears the marker and instruction. The close
    /// button is hidden in a deferred callback rather than at once.
    /// </summary>
    void UpgradeCompletedMarkEquip(bool obj)
    {
        LT.VaultController.ItemUpgrade.ItemUpgradeCompleted -= UpgradeCompletedMarkEquip;
        StopMarking();
        TutorialInstructions.RemoveFromScene();
        LT.DoAfterFixedUpdate(() =>
        {
            LT.CommonUIController.CloseButton.SetActive(false);
        });
    }

    /// <summary>
    /// Same as UpgradeCompletedMarkEquip but it leaves the marker in place, and it detaches only
    /// itself.
    /// </summary>
    void UpgradeItem_ItemUpgradeCompletedMarkEquip(bool obj)
    {
        LT.VaultController.ItemUpgrade.ItemUpgradeCompleted -= UpgradeItem_ItemUpgradeCompletedMarkEquip;
        TutorialInstructions.RemoveFromScene();

        LT.DoAfterFixedUpdate(() =>
        {
            LT.CommonUIController.CloseButton.SetActive(false);
        });
    }

    /// <summary>
    /// Stays attached between uses. The step guard stops it from advancing the lesson once the
    /// tutorial has moved on to another step.
    /// </summary>
    void UpgradeItem_ItemUpgradeCompleted(bool isSuccessful)
    {

        if (LT.CurrentTutorialStep != TutorialSteps.UpgradeItem)
            return;

        StopMarking();

        ProceedToNextStep();
    }

    /// <summary>
    /// Stays attached until point 18. It clears the marker whenever the main window returns to None
    /// during this lesson.
    /// </summary>
    void UpgradeItem_MainWindowChanged(LegendaryTeamWindows window)
    {
        if (LT.CurrentTutorialStep != TutorialSteps.UpgradeItem
            || window != LegendaryTeamWindows.None)
            return;

        StopMarking();
    }

    /// <summary>
    /// Advances once when any of the four vault upgrade windows opens, then detaches. Points 2 and
    /// 4 each attach it again for their own window.
    /// </summary>
    void UpgradeItem_WindowOpened(WindowData windowData)
    {
        if (LT.CurrentTutorialStep != TutorialSteps.UpgradeItem)
            return;

        if (windowData.WindowIdentifier == WindowIdentifiers.VaultItemUpgrade
            || windowData.WindowIdentifier == WindowIdentifiers.VaultUpgradeItemBoost
            || windowData.WindowIdentifier == WindowIdentifiers.VaultUpgradeItemGems
            || windowData.WindowIdentifier == WindowIdentifiers.VaultUpgradeItemInventory
            )
        {
            WindowController.WindowOpened -= UpgradeItem_WindowOpened;
            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Picks the first party hero with an Amulet below level 5. Every hero's Inventory is searched
    /// before any Gear is checked, so an amulet held loose takes priority over one that is
    /// equipped. It returns null when no party hero has such an amulet.
    /// </summary>
    Hero UpgradeItem_FindHero()
    {
        foreach (Hero hero_Old_OnParty in LT.HeroesOnParty)
        {
            // Item type comes from the item catalogue entry for the ItemId. Level comes from the
            // user's copy. For example, a level 4 Amulet matches, while a level 5 one does not.
            if (hero_Old_OnParty.Inventory.Count > 0)
            {
                foreach (UserItem itemHelper in hero_Old_OnParty.Inventory.Values)
                {
                    Item item = LegendaryTeam.Instance.Items[itemHelper.ItemId];
                    if (itemHelper.Level < 5 && item.ItemType == ItemTypes.Amulet)
                    {
                        return hero_Old_OnParty;
                    }
                }
            }
        }

        // Same test, applied to equipped gear.
        foreach (var hero_OnParty in LT.HeroesOnParty)
        {
            if (hero_OnParty.Gear.Count > 0)
            {
                foreach (var itemHelper in hero_OnParty.Gear.Values)
                {
                    Item item = LegendaryTeam.Instance.Items[itemHelper.ItemId];
                    if (itemHelper.Level < 5 && item.ItemType == ItemTypes.Amulet)
                    {
                        return hero_OnParty;
                    }
                }
            }
        }

        // Null sends UpgradeItem_FindAndShowHero down its skip path to point 16.
        return null;
    }

    /// <summary>
    /// Returns the equipment slot showing the hero's equipped Amulet, or null when that amulet is
    /// absent, null or at level 5 or higher.
    /// </summary>
    InventorySystemDragDropSlot UpgradeItem_CheckGearAndGetSlot(Hero hero)
    {
        if (!hero.Gear.ContainsKey(ItemTypes.Amulet)
            || hero.Gear[ItemTypes.Amulet] == null
            || hero.Gear[ItemTypes.Amulet].Level >= 5)
            return null;

        // A slot matches only if it has the UpgradeAnItem place and the same ItemId as the hero's
        // amulet. Find gives null when no slot matches.
        return LT.VaultController.UpgradeItemInventory.InventorySystemRoot.EquipmentSlots.Find(
            inventorySystemDragDropSlot => inventorySystemDragDropSlot.EquipmentSlotPlace ==
                                         EquipmentSlotPlaces.UpgradeAnItem
                                         && inventorySystemDragDropSlot.ItemInfo != null &&
                                         inventorySystemDragDropSlot.ItemInfo.ItemId ==
                                         hero.Gear[ItemTypes.Amulet].ItemId);
    }

    /// <summary>
    /// Null or empty inventory returns null without searching slots.
    /// </summary>
    InventorySystemDragDropSlot UpgradeItem_CheckInventoryAndGetSlot(Hero hero)
    {
        if (hero.Inventory == null || hero.Inventory.Count == 0)
            return null;

        foreach (KeyValuePair<int, UserItem> userItem in hero.Inventory)
        {
            // Each inventory entry is examined until an Amulet slot is found. It prefers a slot
            // holding an Amulet below level 5 with that item id, and otherwise takes any Amulet
            // slot with the same id. It can return null.
            InventorySystemDragDropSlot slot = LT.VaultController.UpgradeItemInventory.InventorySystemRoot.InventorySlots.Find(inventorySystemDragDropSlot => inventorySystemDragDropSlot.ItemInfo != null && inventorySystemDragDropSlot.ItemInfo.Level < 5 && inventorySystemDragDropSlot.ItemInfo.ItemType == ItemTypes.Amulet && inventorySystemDragDropSlot.ItemInfo.ItemId == userItem.Value.ItemId);
            if (slot == null)
            {
                slot = LT.VaultController.UpgradeItemInventory.InventorySystemRoot.InventorySlots.Find(
                    inventorySystemDragDropSlot => inventorySystemDragDropSlot.ItemInfo != null && inventorySystemDragDropSlot.ItemInfo.ItemType == ItemTypes.Amulet && inventorySystemDragDropSlot.ItemInfo.ItemId == userItem.Value.ItemId);
            }
            if (slot != null)
                return slot;
        }

        return null;
    }

    /// <summary>
    /// Picks the hero whose amulet the lesson will use. It stores the hero in _hero and either
    /// shows that hero's items or marks the hero's avatar. Drag and drop and slot clicks stay
    /// blocked until point 5 or 18 resets them.
    /// </summary>
    void UpgradeItem_FindAndShowHero()
    {
        LT.VaultController.UpgradeItemInventory.InventorySystemRoot.DisableDragDrop = true;
        LT.VaultController.UpgradeItemInventory.InventorySystemRoot.DisableSlotClick = true;
        _hero = UpgradeItem_FindHero();

        // Without a suitable amulet, the item upgrade child window is closed first, and the jump
        // to 16 runs in the close callback.
        if (_hero == null)
        {
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.Upgrade_ItemUpgrade, VisibleResourceBars.Automatic, () =>
            {
                CurrentTutorialStepPoint = 16;
                ProceedToNextStep();
            });

            return;
        }

        AvatarPanelController.ActiveHeroChanged += ShowItemChange_ActiveHeroChanged;

        // The avatar icon is looked up by the hero's position in HeroesOnParty, so AvatarIcons
        // must be in the same order as the party.
        int index = LT.HeroesOnParty.IndexOf(_hero);
        _avatarIcon = LT.VaultController.UpgradeItemInventory.AvatarPanelController.AvatarIcons[index];

        // An icon with Index 0 shows the items at once without asking for an avatar click.
        if (_avatarIcon.Index == 0)
        {
            ShowItemChange_ActiveHeroChanged();
            return;
        }

        // Only this avatar accepts a click. ShowItemChange_ActiveHeroChanged, attached above, runs
        // when the active hero changes.
        LT.VaultController.UpgradeItemInventory.AvatarPanelController.ForcedAvatarIconToClick = _avatarIcon;
        MarkToClickObject(_avatarIcon.transform, MarkerPosition.BottomToTop, Vector3.down * Offset, 0.2f, 0.4f);
    }
    #endregion
}

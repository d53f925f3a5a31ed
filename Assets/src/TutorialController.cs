/*
 * Drives a step-by-step game tutorial as a state machine over two values, CurrentTutorialStep and
 * CurrentTutorialStepPoint. ProceedToNextStep sends the current step to its ProcessTutorial_
 * handler, which switches on the point, does that point's UI work and normally increments the
 * point. The next call comes either from the instruction window's NextTutorialTextIsAsked event or
 * from a handler subscribed to window, map, battle, inventory or server-result events; such a
 * handler usually unsubscribes itself and calls ProceedToNextStep again. A step's last point saves
 * progress through SaveTutorialData, bumps the step and picks the next step's starting point, then
 * either dispatches at once or waits for the main menu. MarkToClickObject, StartDragAnimation and
 * their stop methods share the pointer and drag sprites that show the player where to tap or
 * swipe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using Newtonsoft.Json;
using UnityEngine;
using Button_AvatarPanel_AvatarIcon = global::Button_AvatarPanel_AvatarIcon;
using CharacterData = LegendaryLibrary.Models.General.CharacterData;
using Hero = LegendaryLibrary.Models.Documents.User.Hero;
using ItemData = LegendaryLibrary.Models.General.ItemData;

public partial class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Raised with no arguments when the Rescue_Priest step reaches point 3; the null check there
    /// means nothing happens when no listener is attached.
    /// </summary>
    public static event Action RescuePriestStarted;

    /// <summary>
    /// Runs the Arena_Unlocked step. Point 0 subscribes window listeners and opens the arena
    /// banner; point 1 removes them, saves, and moves to the next tutorial step. Point 0 ends by
    /// incrementing CurrentTutorialStepPoint; point 1 returns, so the new step keeps the point its
    /// own handler set.
    /// </summary>
    private void ProcessTutorial_ArenaUnlocked()
    {
        // Point 0 hooks three listeners that drive the rest. Point 1 runs when the player returns
        // to the main menu (LT_ActiveWindowChanged) or closes the banner without pressing the
        // go-to-arena button (WindowController_WindowClosed).
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                // Reset so that closing the banner counts as a dismissal unless
                // GoToArenaButtonClicked runs first while this banner is showing.
                _isGoToArenaButtonClicked = false;
                WindowController.WindowOpened += WindowController_WindowOpened;
                WindowController.WindowClosed += WindowController_WindowClosed;
                LT.ActiveWindowChanged += LT_ActiveWindowChanged;

                // The banner opens half a second later through LT's timer;
                // WindowController_WindowOpened then points at its go-to-arena button.
                LT.DoAfterGivenTime(0.5f, delegate
                {
                    LT.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController.ArrangeBannerSpritesAndOpenWindow(BannerTypes.ArenaUnlockedBanner);
                });
                break;
            case 1:
                // Removing these handlers stops them from reacting to later window changes once
                // the step has moved on.
                WindowController.WindowOpened -= WindowController_WindowOpened;
                WindowController.WindowClosed -= WindowController_WindowClosed;
                LT.ActiveWindowChanged -= LT_ActiveWindowChanged;
                Debug.LogError("tutorial finished");
                SaveTutorialData();
				// Casting through int moves to the step whose value is one higher; LT keeps its
				// own copy, which is set to match, and the point resets so the next step starts at
				// its case 0.
				CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
				CurrentTutorialStepPoint = 0;

                // Map listeners were switched off in LT_ActiveWindowChanged when the map opened;
                // this turns them back on before the next step begins.
                LT.MapController.DisableListeners = false;
                this.ProceedToNextStep();
                return;
        }

        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Used during point 0 of Arena_Unlocked. Opening the map zooms the continent, switches map
    /// listeners off, marks the arena button and disables every clickable waypoint's collider.
    /// Coming back to the main menu runs point 1.
    /// </summary>
    private void LT_ActiveWindowChanged(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Map)
        {
            //zoom in on map screen
            LT.MapController.ArrangeContinentZoomIn(1.75f);

            // Paired with ActivateListeners in WindowController_WindowClosed and with the
            // re-enable at point 1.
            LT.MapController.DeactivateListeners();

            //show flag
            MarkToClickObject(LT.MapController.ArenaButton, MarkerPosition.LeftToRight, Vector3.left * 0.3f, 0.2f, 0.4f);

            // With each waypoint's child BoxCollider off, the arena button is the map target left
            // to tap; WindowController_WindowClosed turns the colliders back on when the arena
            // selection window closes.
            foreach (Button_Map_ClickableWaypoint waypoint in LT.MapController.ClickableWaypoints.Values)
            {
                waypoint.GetComponentInChildren<BoxCollider>().enabled = false;
            }
        }
        else if (window == LegendaryTeamWindows.MainMenu)
        {
            // Runs point 1, which unsubscribes these handlers and hands over to the next tutorial
            // step.
            this.ProceedToNextStep();
        }
    }

    /// <summary>
    /// Handles two kinds of close. When the arena selection window closes, normal map input comes
    /// back and the arena button is marked again. When the common banner closes without the
    /// go-to-arena click, the step ends.
    /// </summary>
    private void WindowController_WindowClosed(WindowData window)
    {
        if (window.WindowIdentifier == WindowIdentifiers.MapArenaSelection)
        {
            LT.MapController.ActivateListeners();

            foreach (Button_Map_ClickableWaypoint waypoint in LT.MapController.ClickableWaypoints.Values)
            {
                waypoint.GetComponentInChildren<BoxCollider>().enabled = true;
            }

            MarkToClickObject(LT.MapController.ArenaButton, MarkerPosition.LeftToRight, Vector3.left * 0.3f, 0.2f, 0.4f);
        }
        else if (window.WindowIdentifier == WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners && !_isGoToArenaButtonClicked)
        {
            // The banner was dismissed instead of used, so the pointer is removed and point 1
            // finishes the step.
            StopMarking();
            this.ProceedToNextStep();
        }
    }
    /// <summary>
    /// When a common banner window opens, its GoToArenaButton child is marked; when any other
    /// window opens, the pointer is cleared. FindChild looks the button up by name under the
    /// banner's arena objects.
    /// </summary>
    private void WindowController_WindowOpened(WindowData window)
    {

        //show unlocked arena window and lets go to arena button
        if (window.WindowIdentifier == WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners)
        {
            var button = LT.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController
                .ArenaUnlockedObjectsTransform.FindChild("GoToArenaButton");
            MarkToClickObject(button, MarkerPosition.LeftToRight, 0.2f, 0.4f);
        }
        else
        {
            StopMarking();
        }
    }

    /// <summary>
    /// Public entry for the banner's go-to-arena button. Setting the flag stops
    /// WindowController_WindowClosed from treating the banner close as a dismissal that ends the
    /// step.
    /// </summary>
    public void GoToArenaButtonClicked()
    {
        _isGoToArenaButtonClicked = true;
    }

    /// <summary>
    /// Walks the player to the goals window and through claiming one achievement reward. Points run
    /// from 0 to 6, but points 0 and 3 can jump ahead, and points 2, 4 and 5 wait for listeners
    /// that call ProceedToNextStep.
    /// </summary>
    private void ProcessTutorial_CollectAchievements()
    {
		// Menu dragging is blocked on every call, whatever the point.
		ParallaxManager.DisableDrag = true;
        switch (CurrentTutorialStepPoint)
        {
			case 0:
                StopMarking();
				//setting goal button
				LT.MapController.BackButton.gameObject.SetActive (true);
                // A player who has not reached map 3 first waits for a win there; the stage
                // handler then waits for the main menu, which runs point 1. Otherwise the point is
                // set to 1 and run at once. That nested run increments the point to 2, so this
                // level returns without its own closing increment.
                if (LT.UserData.MaxAchievedMapId < 3)
                {
                    LT.Game.EndStageCompleted += Tutorial_CollectAchievementsEndStageCompleted;
                }
                else
                {
                    CurrentTutorialStepPoint += 1;
                    this.ProceedToNextStep();
                    return;
                }
				break;
			case 1:
				//setting button clickable
				LT.MainMenuController.GoalsButton.gameObject.GetComponent<Collider>().enabled = true;
				LT.MainMenuController.GoalsButton.GetComponent<UISprite>().alpha = 1;
				//set info of tutorial
				TutorialInstructions.Initialize(Loc.Tutorial_ClaimAchievementReward_1, TutorialInstructionInstructors.OldMan, true);
				break;
			case 2:
				// Point 2 forces the Goals window, marks its button and waits in
				// ClaimAchievement_ActiveWindowChanged for the goals window to become active,
				// which runs point 3.
				LT.ForcedWindow = LegendaryTeamWindows.Goals;
				//removing info screen
				TutorialInstructions.RemoveFromScene();
                //showing point flag to goal button
                MarkToClickObject(LT.MainMenuController.GoalsButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.3f, 0.2f, 0.4f);
				//check goal button click
				LT.ActiveWindowChanged += ClaimAchievement_ActiveWindowChanged;
				break;
			case 3:
                StopMarking();
                LT.CommonUIController.BackButton.SetActive(false);
                LT.GoalsController.GoalsScrollView.enabled = true;
				//editing text
				if (LT.GoalsController.GoalsScrollView.GetComponentInChildren<GoalsScrollViewItem>().RewardIconBackground.gameObject.activeInHierarchy)
                {
					TutorialInstructions.Initialize (Loc.Tutorial_ClaimAchievementReward_2, TutorialInstructionInstructors.OldMan, true);
				} else {
                    CurrentTutorialStepPoint += 1;
					TutorialInstructions.Initialize (Loc.Tutorial_ClaimAchievementReward_3, TutorialInstructionInstructors.OldMan, true);
				}
				break;
			case 4:
				TutorialInstructions.RemoveFromScene();
				// Game_AchievementRewardsClaimed runs point 5 only after a successful claim.
				// ScrollView is turned off here and back on at point 5.
				LT.Game.AchievementRewardsClaimed += Game_AchievementRewardsClaimed;
                LT.GoalsController.ScrollView.enabled = false;
				MarkToClickObject(LT.GoalsController.GoalsScrollView.GetComponentInChildren<GoalsScrollViewItem>().CollectObjects.transform, MarkerPosition.LeftToRight, Vector3.left * 0.05f, 0.2f, 0.4f);
				break;
			case 5:
				StopMarking();
				TutorialInstructions.RemoveFromScene();
                LT.CommonUIController.BackButton.SetActive(true);
				LT.GoalsController.ScrollView.enabled = true;
				// ForcedWindow is cleared so the player can leave the goals window;
				// LevelLoader_MainMenuEnabled runs point 6 once the main menu is active.
				LT.ForcedWindow = LegendaryTeamWindows.None;
				//tutorial continue for leveling up
				//level up check
				LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
			    break;
            case 6:
                // Point 6 closes the step. It saves the next step, advances both copies of the
                // step and dispatches the next step's point 0 at once, then returns so the point
                // stays 0.
                LT.MainMenuController.GoalsButton.GetComponent<UISprite>().alpha = 1;
                SaveTutorialData();
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                CurrentTutorialStepPoint = 0;
                this.ProceedToNextStep();
                return;
        }
		CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Stage-end callback used only while the player works toward map 3. Losses and other maps are
    /// ignored. A win with LastPlayedMapId 3 unsubscribes and holds point 1 back until the main
    /// menu is active.
    /// </summary>
    private void Tutorial_CollectAchievementsEndStageCompleted(bool isSuccessful, int gold, int drop,
        Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting)
    {
        if (isSuccessful && LT.UserData.LastPlayedMapId == 3)
        {
            LT.Game.EndStageCompleted -= Tutorial_CollectAchievementsEndStageCompleted;

            LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
        }
    }

    /// <summary>
    /// Clears the pointer on any active-window change. Only the Goals window unsubscribes this
    /// handler and runs point 3; other windows leave it waiting.
    /// </summary>
    private void ClaimAchievement_ActiveWindowChanged(LegendaryTeamWindows window)
	{
		//stop marking
		StopMarking ();
		if (window == LegendaryTeamWindows.Goals) {
			//unable listener
			LT.ActiveWindowChanged -= ClaimAchievement_ActiveWindowChanged;
			//go next step
			this.ProceedToNextStep ();
		}
	}

	/// <summary>
	/// A failed claim keeps this subscription so the player can try again; a successful claim
	/// unsubscribes and runs point 5.
	/// </summary>
	private void Game_AchievementRewardsClaimed(bool isSuccessful, string achievementId)
	{
		if (isSuccessful)
        {
            LT.Game.AchievementRewardsClaimed -= Game_AchievementRewardsClaimed;
			this.ProceedToNextStep ();
		}
	}

    /// <summary>
    /// Waits for a win on map 10. Point 0 clears the pointer and text and subscribes the stage
    /// handler. That handler runs point 1, which saves and advances the step with point 0, leaving
    /// the next step to start when LevelLoader_MainMenuEnabled sees the main menu.
    /// </summary>
    private void ProcessTutorial_DoneForV1()
	{
		switch (CurrentTutorialStepPoint)
		{
		
			case 0:
					StopMarking();
					TutorialInstructions.RemoveFromScene();
					LT.Game.EndStageCompleted += Tutorial_DoneForV1EndStageCompleted;
				break;
			case 1:
				// Subscribed before the step changes, so when the main menu appears
				// ProceedToNextStep dispatches the step that has already been advanced.
				LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
                SaveTutorialData();
				CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
				CurrentTutorialStepPoint = 0;
				return;
		}
		CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Only a win whose LastPlayedMapId is 10 counts; anything else leaves the subscription in
    /// place.
    /// </summary>
    private void Tutorial_DoneForV1EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting)
    {
        if (isSuccessful && LT.UserData.LastPlayedMapId == 10)
        {
            LT.Game.EndStageCompleted -= Tutorial_DoneForV1EndStageCompleted;
            this.ProceedToNextStep();
        }
    }


    /// <summary>
    /// Introduces the main menu and the map. Points 0 and 1 handle the daily reward screen and pass
    /// straight to point 2 when it is not open. Points 2 to 5 show texts and lead to the portal.
    /// Point 6 points at the first waypoint, and point 7 hands over to the next step at point 3.
    /// </summary>
    private void ProcessTutorial_GiveBasicMapInfo()
    {
        // Each call blocks menu dragging and hides the pointer sprite first; points that need the
        // pointer show it again through MarkToClickObject.
        ParallaxManager.DisableDrag = true;

        PointerSprite.gameObject.SetActive(false);

        // The camera's orthographic size is used as the X and Y scale of the instruction window at
        // point 2, and point 7 resets that scale to one.
        float worldHeightSize = LT.Camera.orthographicSize;

        switch (CurrentTutorialStepPoint)
        {
            case 0:
                SkipButtonTransform.gameObject.SetActive(false);

                // ProceedToNextStep skips its own daily reward detour for this step, so the screen
                // is handled here. When the screen is closed, the point goes from 0 to 1 and the
                // nested call runs point 1. Point 1 finds the same flag false, moves to 2 and runs
                // point 2, which leaves the point at 3, so both levels return without their
                // closing increment.
                if (LT.IsDailyRewardScreenOpened == true)
                {
                    TutorialInstructions.Initialize(Loc.Tutorial_GiveBasicMapInfo_0, TutorialInstructionInstructors.OldMan, true);
                }
                else
                {
                    CurrentTutorialStepPoint++;
                    this.ProceedToNextStep();
                    return;
                }
                break;
            case 1:
                if (LT.IsDailyRewardScreenOpened == true)
                {
                    LT.CommonUIController.CurrencyPanel.gameObject.SetActive(true);
                    LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);
                    TutorialInstructions.RemoveFromScene();
                    // CollectRewardsCompleted clears IsDailyRewardScreenOpened, removes the
                    // pointer and runs point 2. It unsubscribes itself whether or not the
                    // collection succeeded.
                    LT.Game.CollectRewardsCompleted += CollectRewardsCompleted;

                    MarkToClickObject(FindObjectOfType<Button_DailyReward_Collect>().transform, MarkerPosition.BottomToTop, 0.2f, 0.4f);
                }
                else
                {
                    CurrentTutorialStepPoint++;
                    this.ProceedToNextStep();
                    return;
                }
                break;
            case 2:
                LT.AddOrInstantiateAchievementController();
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);

                TutorialInstructions.transform.localScale = new Vector3(worldHeightSize, worldHeightSize, 1);
                TutorialInstructions.Initialize(Loc.Tutorial_GiveBasicMapInfo_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 3:
                TutorialInstructions.Initialize(Loc.Tutorial_GiveBasicMapInfo_3, TutorialInstructionInstructors.OldMan, true);
                break;
            case 4:
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(true);

                TutorialInstructions.RemoveFromScene();
                // Point 4 scrolls the menu to its first point, marks the portal button and forces
                // the Map window. PortalOpened clears ForcedWindow and runs point 5 once the map
                // is active.
                ParallaxManager.MoveToPoint(0);
                LT.ActiveWindowChanged += PortalOpened;
                LT.ForcedWindow = LegendaryTeamWindows.Map;

                MarkToClickObject(LT.MainMenuController.PortalButton.transform, MarkerPosition.LeftToRight, 0.2f, 0.4f);
                break;
            case 5:
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(true);
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);

                StopMarking();

                LT.CommonUIController.BackButton.gameObject.SetActive(false);
                TutorialInstructions.Initialize(Loc.Tutorial_GiveBasicMapInfo_4, TutorialInstructionInstructors.OldMan, true);
                break;
            case 6:
                TutorialInstructions.RemoveFromScene();

                // ChooseDifficultyMode_WindowOpened reacts to the next window that opens, of any
                // kind. It hides that window's close button and the map back button, then runs
                // point 7.
                WindowController.WindowOpened += ChooseDifficultyMode_WindowOpened;

                // ShowPointFinger waits 0.1 seconds before marking. GameObject.Find only returns
                // active objects, so the Waypoint_101 flag must be active when this point runs.
                StartCoroutine(ShowPointFinger(GameObject.Find("Waypoint_101/SpriteFlag").transform, Vector3.right * 0.1f));
                break;
            case 7:
                SaveTutorialData();

                TutorialInstructions.RemoveFromScene();
                // Undoes the scale set at point 2, so later steps get the instruction window at
                // unit scale.
                TutorialInstructions.transform.localScale = Vector3.one;
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                // The next step starts at point 3, so its points 0 to 2 never run when it is
                // entered from here; ProceedToNextStep dispatches it at once.
                CurrentTutorialStepPoint = 3;
                LT.CurrentTutorialStep = this.CurrentTutorialStep;

                this.ProceedToNextStep();
                return;
        }

        CurrentTutorialStepPoint++;
    }


    /// <summary>
    /// Shared by several steps as a wait for the map. Only the Map window unsubscribes this
    /// handler, lifts ForcedWindow and advances; other windows are ignored.
    /// </summary>
    private void PortalOpened(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Map)
        {
            LT.ActiveWindowChanged -= PortalOpened;

            LT.ForcedWindow = LegendaryTeamWindows.None;

            this.ProceedToNextStep();
        }
    }

    /// <summary>
    /// Handles a daily reward collection started either by point 1 of Give_Basic_Map_Info or by the
    /// detour in ProceedToNextStep. It runs once per subscription, ignores the success flag and
    /// resumes the tutorial at the pending point.
    /// </summary>
    private void CollectRewardsCompleted(bool isSuccess, int arg2)
    {
        LT.Game.CollectRewardsCompleted -= CollectRewardsCompleted;

        LT.IsDailyRewardScreenOpened = false;
        StopMarking();
        this.ProceedToNextStep();
    }

    /// <summary>
    /// Event callback method for game controller which will be called 
    /// after tutorial right drag is completed.
    /// </summary>
    private void TutorialRightDragCompleted()
    {
        LT.Game.TutorialRightDragCompleted -= TutorialRightDragCompleted;

        // The drag hint is cleared before moving on. The handler has already removed itself, so a
        // second drag cannot advance the point again.
        StopDragAnimation();
        this.ProceedToNextStep();
    }

    /// <summary>
    /// Shows one boss text. Point 1 then clears ForcedWindow, saves and hands over to the next
    /// step, which is dispatched at once starting at its point 1.
    /// </summary>
    private void ProcessTutorial_GiveBossInformation()
    {
		switch (CurrentTutorialStepPoint)
		{
			case 0:
				TutorialInstructions.Initialize(Loc.Tutorial_GiveBossInformation_1, TutorialInstructionInstructors.OldMan, true);
				break;
			case 1:
                LT.ForcedWindow = LegendaryTeamWindows.None;
				SaveTutorialData();

                TutorialInstructions.RemoveFromScene();
				CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
				LT.CurrentTutorialStep = this.CurrentTutorialStep;
				// Starting the next step at point 1 skips its case 0 entirely.
				CurrentTutorialStepPoint = 1;
				this.ProceedToNextStep();
				return;
		}
		CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Teaches the map controls. Points 0, 1, 4, 6, 8 and 9 show texts, scaled by the camera's
    /// orthographic size. Point 2 waits for the game's TutorialRightDragCompleted event and point 3
    /// waits for the map to open. Points 5 and 7 only remove the text, so the point advances on the
    /// next ProceedToNextStep call from any source.
    /// </summary>
    private void ProcessTutorial_GiveDetailedMapInfo()
    {
        // LegendaryTeam.Instance is the same object that Awake stores in LT.
        var worldHeightSize = LegendaryTeam.Instance.Camera.orthographicSize;
        ParallaxManager.DisableDrag = true;

        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.transform.localScale = new Vector3(worldHeightSize, worldHeightSize, 1);
                TutorialInstructions.Initialize(Loc.Tutorial_GiveDetailedMapInfo_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                TutorialInstructions.Initialize(Loc.Tutorial_GiveDetailedMapInfo_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 2:
                //event subscription to game controller's TutorialRightDragCompleted event
                LegendaryTeam.Instance.Game.TutorialRightDragCompleted += TutorialRightDragCompleted;

                TutorialInstructions.RemoveFromScene();
                break;
            case 3:
                TutorialInstructions.RemoveFromScene();
                // PortalOpened clears ForcedWindow and runs point 4 when the Map window becomes
                // active.
                LegendaryTeam.Instance.ActiveWindowChanged += PortalOpened;
                break;
            case 4:
                StopMarking();

                TutorialInstructions.transform.localScale = new Vector3(worldHeightSize, worldHeightSize, 1);
                TutorialInstructions.Initialize(Loc.Tutorial_GiveDetailedMapInfo_3, TutorialInstructionInstructors.OldMan, true);
                break;
            case 5:
                TutorialInstructions.RemoveFromScene();
                break;
            case 6:
                TutorialInstructions.transform.localScale = new Vector3(worldHeightSize, worldHeightSize, 1);
                TutorialInstructions.Initialize(Loc.Tutorial_GiveDetailedMapInfo_4, TutorialInstructionInstructors.OldMan, true);
                break;
            case 7:
                TutorialInstructions.RemoveFromScene();
                break;
            case 8:
                TutorialInstructions.transform.localScale = new Vector3(worldHeightSize, worldHeightSize, 1);
                TutorialInstructions.Initialize(Loc.Tutorial_GiveDetailedMapInfo_5, TutorialInstructionInstructors.OldMan, true);
                break;
            case 9:
                TutorialInstructions.Initialize(Loc.Tutorial_GiveDetailedMapInfo_6, TutorialInstructionInstructors.OldMan, true);
                break;
            case 10:
                SaveTutorialData();

                TutorialInstructions.RemoveFromScene();
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                LegendaryTeam.Instance.CurrentTutorialStep = this.CurrentTutorialStep;
                CurrentTutorialStepPoint = 0;

                ProceedToNextStep();
                return;
        }

        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Shows two opening texts. Point 1 shows the second text and advances the step at the same
    /// time, so the next ProceedToNextStep call, made when the player asks for the next text,
    /// dispatches the following step. Setting the point to -1 before the closing increment leaves
    /// it at 0.
    /// </summary>
    private void ProcessTutorial_GiveFirstInformation()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                // The skip button is visible during the first text; later points, such as point 0
                // of Give_Basic_Map_Info, hide it again.
                SkipButtonTransform.gameObject.SetActive(true);
                TutorialInstructions.Initialize(Loc.Tutorial_GiveFirstInformation_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                TutorialInstructions.Initialize(Loc.Tutorial_GiveFirstInformation_2, TutorialInstructionInstructors.OldMan, true);
                SaveTutorialData();

                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                CurrentTutorialStepPoint = -1;
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                break;
        }
        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Marks the finish of map 25 on Hard. Point 0 waits for that win and then for the main menu.
    /// Point 1 opens the complete-difficulty banner. Point 2 saves, advances the step and
    /// dispatches the next step at point 0.
    /// </summary>
    private void ProcessTutorial_HeroicModeCompleted()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                LT.Game.EndStageCompleted += Tutorial_HeroicModeCompleteEndStageCompleted;
                break;
            case 1:
                WindowController.WindowClosed += ConvertAccountAndShowBannersCompleteDifficultyWindowClosed;
                // Point 2 is reached when ConvertAccountAndShowBannersCompleteDifficultyWindowClosed
                // sees the complete-difficulty banner close.
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty, true, true, VisibleResourceBars.None);
                break;
            case 2:
                SaveTutorialData();

                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                CurrentTutorialStepPoint = 0;
                ProceedToNextStep();
                return;
        }
        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Needs a win, LastPlayedMapId 25 and LastPlayedMapMode Hard together; any other stage end
    /// leaves the subscription waiting.
    /// </summary>
    private void Tutorial_HeroicModeCompleteEndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting)
    {
        if (isSuccessful && LT.UserData.LastPlayedMapId == 25 && LT.UserData.LastPlayedMapMode == MapData.MapModes.Hard) //act 5
        {
            LT.Game.EndStageCompleted -= Tutorial_HeroicModeCompleteEndStageCompleted;

            LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
        }
    }

    /// <summary>
    /// Teaches spending a skill point. Point 0 shows the kill-boss banner only in offline battle
    /// mode on a platform other than OUYA. Points 2 and 3 make the player drag the menu to reach
    /// the skills button and open it. Point 6 marks the upgrade button and waits for a successful
    /// skill point, and point 8 restores input and advances the step.
    /// </summary>
    private void ProcessTutorial_LearnSkill()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                // When the banner is skipped, the point becomes 1 and the nested call runs point
                // 1, which increments it to 2, so this level returns without its own increment.
                if (LT.GameController.CurrentBattleMode == BattleModes.Offline && LT.PlatformType != PlatformTypes.OUYA)
                {
                    // ConvertAccountAndShowBannersController_WindowClosed runs point 1 when the
                    // common banner window closes.
                    WindowController.WindowClosed += ConvertAccountAndShowBannersController_WindowClosed;
                    LT.DoAfterGivenTime(0.5f, delegate
                    {
                        LT.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController.ArrangeBannerSpritesAndOpenWindow(BannerTypes.KillBossBanner);
                    });
                }
                else
                {
                    CurrentTutorialStepPoint++;
                    this.ProceedToNextStep();
                    return;
                }

                break;
            case 1:
                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 2:
                // register drag ended event for opening skills window
                VallarixGestureManager.OnDragEnd += TutorialLeftDragCompleted;

                TutorialInstructions.RemoveFromScene();
                LT.ForcedWindow = LegendaryTeamWindows.Disabled;

                ParallaxManager.DisableDrag = false;
                // The drag hint sweeps from one unit inside the left border to one unit inside the
                // right border, at height 0. Because the start is left of the end,
                // StartDragAnimation flips the drag sprite 180 degrees about Y.
                StartDragAnimation(
                    new Vector3(LT.CommonUIController.TopLeftBorder.position.x + 1f, 0,
                        DragSprite.position.z),
                    new Vector3(LT.CommonUIController.BottomRightBorder.position.x - 1f, 0,
                        DragSprite.position.z));

                // Lifts the left limit and rebuilds the borders before the player drags;
                // TutorialLeftDragCompleted compares the result against LeftBorderDistance.
                ParallaxManager.LimitLeftBorder = false;
                ParallaxManager.InitializeBorders(-1);
                break;
            case 3:
                TutorialInstructions.RemoveFromScene();
                ParallaxManager.DisableDrag = true;

                // LearnSkill_ActiveWindowChanged runs point 4 once the Skills window is active.
                LT.ActiveWindowChanged += LearnSkill_ActiveWindowChanged;
                break;
            case 4:
                LT.CommonUIController.BackButton.SetActive(false);

                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 5:
                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_3, TutorialInstructionInstructors.OldMan, true);
                break;
            case 6:
                // The reset button's collider is switched off only when the reset button is shown.
                // Point 8 switches it back on after a fresh lookup by name, when the button is shown.
                if (LT.SkillsController.ResetSkillsButtonTransform.gameObject.activeInHierarchy)
                {
                    GameObject.Find("Button_RestartSkill").GetComponent<BoxCollider>().enabled = false; // prevent it from being clicked
                }

                TutorialInstructions.RemoveFromScene();
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = true;

                // UseSkillPointCompleted advances only on success, so after a failed attempt the
                // marker and the listener stay in place.
                MarkToClickObject(LT.SkillsController.SelectedSkillUpgradeButtonTransform, MarkerPosition.TopToBottom,
                    Vector3.up * 0.25f, 0.2f, 0.4f);
                LT.Game.UseSkillPointCompleted += UseSkillPointCompleted;
                break;
            case 7:
                LT.CommonUIController.BackButton.SetActive(false);
                // Progress is saved here, one point before point 8 advances the step.
                SaveTutorialData();

                TutorialInstructions.Initialize(Loc.Tutorial_LearnSkill_4, TutorialInstructionInstructors.OldMan, true);
                break;
            case 8:
                TutorialInstructions.RemoveFromScene();

                LT.CommonUIController.BackButton.gameObject.SetActive(true);

                // The button is looked up again by name. If it is not active, GameObject.Find
                // returns null and the collider is left as it is.
                var resetSkillButton = GameObject.Find("Button_RestartSkill");
                if (resetSkillButton != null)
                    resetSkillButton.GetComponent<BoxCollider>().enabled = true;

                LT.ForcedWindow = LegendaryTeamWindows.None;

                //tutorial continue for leveling up
                //level up check
                LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = false;

                ParallaxManager.MoveToPoint(0);
                ParallaxManager.DisableDrag = false;

                // After the step advances, the point is set to 0 and the closing increment then
                // makes it 1. When LevelLoader_MainMenuEnabled fires on the main menu, the next
                // step therefore begins at point 1.
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                CurrentTutorialStepPoint = 0;
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                break;
        }
        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Reacts only to the common banner window; other closes are ignored and keep this handler
    /// subscribed.
    /// </summary>
    private void ConvertAccountAndShowBannersController_WindowClosed(WindowData window)
    {
        if (window.WindowIdentifier != WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners)
            return;

        WindowController.WindowClosed -= ConvertAccountAndShowBannersController_WindowClosed;
        ProceedToNextStep();
    }

    /// <summary>
    /// Clears the pointer on every active-window change; only the Skills window unsubscribes this
    /// handler and advances.
    /// </summary>
    private void LearnSkill_ActiveWindowChanged(LegendaryTeamWindows window)
    {
        StopMarking();

        if (window == LegendaryTeamWindows.Skills)
        {
            LT.ActiveWindowChanged -= LearnSkill_ActiveWindowChanged;
            this.ProceedToNextStep();
        }
    }

    /// <summary>
    /// Checks if left drag is completed.
    /// </summary>
    /// <param name="obj"></param>
    private void TutorialLeftDragCompleted(Vector2 obj)
    {
        // The drag counts only once the skills button's parent has reached LeftBorderDistance or
        // more on X; a shorter drag keeps the listener. On success, Skills becomes the forced
        // window and the skills button is marked before point 3 runs.
        if (LT.MainMenuController.SkillsButton.transform.parent.localPosition.x >= ParallaxManager.LeftBorderDistance)
        {
            VallarixGestureManager.OnDragEnd -= TutorialLeftDragCompleted;
            LT.ForcedWindow = LegendaryTeamWindows.Skills;

            StopDragAnimation();

            MarkToClickObject(LT.MainMenuController.SkillsButton.transform, MarkerPosition.RightToLeft, Vector3.up * 0.5f + Vector3.left * 0.4f, 0.1f, 0.4f);

            ProceedToNextStep();
        }
    }

    /// <summary>
    /// General wait for the main menu, used by many steps. It unsubscribes on the first MainMenu
    /// activation and makes a single ProceedToNextStep call, so whatever step and point are current
    /// at that moment run.
    /// </summary>
    private void LevelLoader_MainMenuEnabled(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.MainMenu)
        {
            LT.ActiveWindowChanged -= LevelLoader_MainMenuEnabled;
            this.ProceedToNextStep();
        }
    }

    /// <summary>
    /// A failure keeps the subscription; only a successful spend clears the pointer and runs the
    /// next point.
    /// </summary>
    private void UseSkillPointCompleted(bool isSuccessful, CharacterData.CharacterTypes characterTypes, int arg3)
    {
        if (isSuccessful)
        {
            LT.Game.UseSkillPointCompleted -= this.UseSkillPointCompleted;

            StopMarking();
            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Same shape as the Normal and Heroic completion steps, here for map 25 on Hardest. Point 2
    /// saves the following step and returns without changing CurrentTutorialStep or the point, so
    /// any later ProceedToNextStep call repeats that save.
    /// </summary>
    private void ProcessTutorial_LegendaryModeCompleted()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                LT.Game.EndStageCompleted += Tutorial_LegendaryModeCompleteEndStageCompleted;
                break;
            case 1:
                WindowController.WindowClosed += ConvertAccountAndShowBannersCompleteDifficultyWindowClosed;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty, true, true, VisibleResourceBars.None);
                break;
            case 2:
                SaveTutorialData();
                return;
        }
        CurrentTutorialStepPoint++;
    }

    private void Tutorial_LegendaryModeCompleteEndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting)
    {
        if (isSuccessful && LT.UserData.LastPlayedMapId == 25 && LT.UserData.LastPlayedMapMode == MapData.MapModes.Hardest)
        {
            LT.Game.EndStageCompleted -= Tutorial_LegendaryModeCompleteEndStageCompleted;

            LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
        }
    }

    /// <summary>
    /// Marks the finish of map 25 on Normal, then walks the player into difficulty selection. Point
    /// 2 opens and forces the map, and point 3 points at waypoint 101 while switching off the other
    /// waypoints. Point 4 points at the heroic mode option, and point 5 advances the step and
    /// re-enables every waypoint.
    /// </summary>
    private void ProcessTutorial_NormalModeCompleted()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                LT.Game.EndStageCompleted += Tutorial_NormalModeCompleteEndStageCompleted;
                break;
            case 1:
                WindowController.WindowClosed += ConvertAccountAndShowBannersCompleteDifficultyWindowClosed;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty, true, true, VisibleResourceBars.None);
                break;
            case 2:
                LT.ActiveWindowChanged += PortalOpened;
                LT.OpenWindow(LegendaryTeamWindows.Map);
                LT.ForcedWindow = LegendaryTeamWindows.Map;
                break;
            case 3:
                WindowController.WindowOpened += ChooseDifficultyMode_WindowOpened;

                LT.MapController.DeactivateListeners();
                LT.CommonUIController.RankPanel.GetComponent<BoxCollider>().enabled = false;

                // The flag object is looked up by path. If it is missing, neither the waypoint
                // lock nor the finger is applied, but the window listener is still added.
                var go = GameObject.Find("Waypoint_101/SpriteFlag");
                if (go != null)
                {
                    // Every clickable waypoint except key 1 is switched off, so only the first
                    // waypoint takes a tap; point 5 turns them all back on.
                    foreach (var w in LT.MapController.ClickableWaypoints)
                    {
                        if (w.Key != 1)
                            w.Value.enabled = false;
                    }
                    StartCoroutine(ShowPointFinger(go.gameObject.transform, Vector3.right*0.1f));
                }

                LT.MapController.BackButton.gameObject.SetActive(false);
                LT.TutorialController.PointerSprite.gameObject.SetActive(false);
                break;
            case 4:
                // CommonUIController_OtherGuiButtonPressed hides the pointer and runs point 5 on
                // the next such button press.
                LT.CommonUIController.OtherGuiButtonPressed += CommonUIController_OtherGuiButtonPressed;

                LT.TutorialController.PointerSprite.gameObject.SetActive(true);

                var normal = GameObject.Find("MapDifficultySelection/NormalMode");
                var heroic = GameObject.Find("MapDifficultySelection/HeroicMode");

                // The normal option's collider is disabled so it cannot be tapped while heroic is
                // marked. The lookup expects the NormalMode object to exist.
                normal.GetComponent<Collider>().enabled = false;

                if (heroic != null)
                {
                    MarkToClickObject(heroic.transform, MarkerPosition.TopToBottom, 0.2f, 0.4f);
                }

                LT.CommonUIController.CloseButton.gameObject.SetActive(false);

                LT.MainMenuController.MenuParallaxManager.DisableDrag = false;
                LT.MainMenuController.MenuParallaxManager.enabled = true;

                LT.MapController.ZoomFactor = 2f;

                break;

            case 5:
                SaveTutorialData();
                CurrentTutorialStep = (TutorialSteps) ((int) CurrentTutorialStep + 1);
                LT.CurrentTutorialStep = CurrentTutorialStep;
                CurrentTutorialStepPoint = 0;

                // The next step is dispatched before the waypoints are re-enabled, so its point 0
                // runs while every waypoint except key 1 is still switched off.
                this.ProceedToNextStep();

                foreach (var w in LT.MapController.ClickableWaypoints)
                {
                    w.Value.enabled = true;
                }
                return;
        }
        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// One-shot: the first press reported as OtherGuiButtonPressed hides the pointer and runs the
    /// next point.
    /// </summary>
    private void CommonUIController_OtherGuiButtonPressed()
    {
        LT.CommonUIController.OtherGuiButtonPressed -= CommonUIController_OtherGuiButtonPressed;
        LT.TutorialController.PointerSprite.gameObject.SetActive(false);
        this.ProceedToNextStep();
    }

    /// <summary>
    /// Needs a win with LastPlayedMapId 25 in Normal mode; such a win holds point 1 back until the
    /// main menu is active.
    /// </summary>
    private void Tutorial_NormalModeCompleteEndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting)
    {
        if (isSuccessful && LT.UserData.LastPlayedMapId == 25 && LT.UserData.LastPlayedMapMode == MapData.MapModes.Normal) //act 5
        {
            LT.Game.EndStageCompleted -= Tutorial_NormalModeCompleteEndStageCompleted;

            LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
        }
    }

    /// <summary>
    /// Shared by the Normal, Heroic and Legendary completion steps. Only the close of the
    /// complete-difficulty banner unsubscribes this handler and runs point 2 of whichever step is
    /// current.
    /// </summary>
    private void ConvertAccountAndShowBannersCompleteDifficultyWindowClosed(WindowData window)
    {
        if (window.WindowIdentifier != WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty)
            return;
        WindowController.WindowClosed -= ConvertAccountAndShowBannersCompleteDifficultyWindowClosed;
        Debug.LogError("ConvertAccountAndShowBannersController_WindowClosed");
        ProceedToNextStep();
    }

    /// <summary>
    /// Teaches recruiting a hero in the Consul window. Point 1 sends the player to the Consul
    /// window, point 3 waits for a swipe and point 5 points at the centered hero. The child-window
    /// handlers then loop until a hero purchase succeeds, which runs point 6. Point 8 advances the
    /// step and waits for the map.
    /// </summary>
    private void ProcessTutorial_RecruitAHero()
    {
        ParallaxManager.DisableDrag = true;

        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_RecruitAHero_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                LT.ForcedWindow = LegendaryTeamWindows.Consul;

                TutorialInstructions.RemoveFromScene();
                MarkToClickObject(LT.MainMenuController.ConsulButton.transform, MarkerPosition.RightToLeft, Vector3.down * 0.475f, 0.2f, 0.4f);

                LT.ActiveWindowChanged += RecruitAHero_ActiveWindowChanged;
                break;
            case 2:
                StopMarking();
                LT.CommonUIController.BackButton.SetActive(false);

                LT.ConsulController.ScrollView.enabled = true;
                LT.ConsulController.DisableTap = true;

                TutorialInstructions.Initialize(Loc.Tutorial_RecruitAHero_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 3:
                TutorialInstructions.RemoveFromScene();

                LT.ConsulController.CenteredMenuItemHasChanged += RecruitAHero_CenteredSliderMenuItemChanged;
                // The hint swipes from right to left, two thirds of a unit either side of center
                // and 0.2 below it. RecruitAHero_CenteredSliderMenuItemChanged runs point 4 when
                // the centered hero changes.
                StartDragAnimation(Vector3.right / 1.5f + Vector3.down * 0.2f, Vector3.left / 1.5f + Vector3.down * 0.2f);

                LT.ConsulController.ScrollView.enabled = true;
                LT.ConsulController.DisableTap = false;
                break;
            case 4:
                StopDragAnimation();
                LT.ConsulController.DisableTap = false;
                LT.ConsulController.ScrollView.enabled = true;

                TutorialInstructions.Initialize(Loc.Tutorial_RecruitAHero_3, TutorialInstructionInstructors.OldMan, true);
                break;
            case 5:
                TutorialInstructions.RemoveFromScene();

                // Cleared before the purchase loop starts. PurchaseHeroRecruitCompleted sets it
                // after a successful purchase, which stops RecruitAHero_ChildWindowClosed from
                // starting the loop again.
                _isHeroRecruitCompleted = false;
                LT.DoAfterFixedUpdate(delegate
                {
                    LegendaryTeam.Instance.ConsulController.DisableTap = false;
                });

                MarkToClickObject(LT.ConsulController.CenteredItem.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f + Vector3.right * 0.1f, 0.2f, 0.4f);
                // RecruitAHero_ChildWindowOpened decides what to mark when the character
                // information window opens.
                WindowController.WindowOpened += RecruitAHero_ChildWindowOpened;
                break;
            case 6:
                //next point of tutorial
                StopMarking();

                TutorialInstructions.Initialize(Loc.Tutorial_RecruitAHero_4, TutorialInstructionInstructors.OldMan, true);
                break;
            case 7:
                // Passing false saves the current step rather than the next one: with the step
                // value at n, n is written.
                SaveTutorialData(false);

                TutorialInstructions.RemoveFromScene();
                LT.ForcedWindow = LegendaryTeamWindows.None;
                LT.CommonUIController.BackButton.SetActive(true);

                // LevelLoader_MainMenuEnabled runs point 8 when the player is back on the main
                // menu.
                LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
                break;
            case 8:
                // The step is advanced here but not dispatched. RecruitAHero_PortalOpened
                // dispatches the next step's point 0 once the map opens, and it marks the portal
                // again whenever the main menu comes back.
                LT.ActiveWindowChanged += RecruitAHero_PortalOpened;
                MarkToClickObject(LT.MainMenuController.PortalButton.transform, MarkerPosition.LeftToRight, 0.2f, 0.4f);

                SaveTutorialData();
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                CurrentTutorialStepPoint = 0;
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                return;
        }
        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Map activation unsubscribes this handler and advances. A return to the main menu only puts
    /// the pointer back on the portal button and keeps waiting.
    /// </summary>
    private void RecruitAHero_PortalOpened(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Map)
        {
            LT.ActiveWindowChanged -= RecruitAHero_PortalOpened;
            ProceedToNextStep();
        }
        else if (window == LegendaryTeamWindows.MainMenu)
            MarkToClickObject(LT.MainMenuController.PortalButton.transform, MarkerPosition.LeftToRight, 0.2f, 0.4f);
    }

    /// <summary>
    /// Only the character information window matters. If the selected hero is already owned, the
    /// close anchor is marked and RecruitAHero_ChildWindowClosed2 sends the player back to the
    /// list, with this listener kept. Otherwise, while no hero has been recruited, this listener is
    /// dropped, Button_Left is marked, and purchase and close listeners are added.
    /// </summary>
    private void RecruitAHero_ChildWindowOpened(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
        {
            return;
        }
        if (LT.Heroes.ContainsKey(LT.ConsulController.SelectedCharacterId))
        {
            WindowController.WindowClosed += RecruitAHero_ChildWindowClosed2;
            StopMarking();
            var close = GameObject.Find("Panel_Close");
            MarkToClickObject(close.transform.FindChild("Anchor_Close"), MarkerPosition.RightToLeft, Vector3.right * 0.1f, 0.2f, 0.4f);
        }
        else if (!_isHeroRecruitCompleted)
        {
            WindowController.WindowOpened -= RecruitAHero_ChildWindowOpened;
            StopMarking();
            MarkToClickObject(GameObject.Find("Button_Left").transform, MarkerPosition.RightToLeft, Vector3.down * 0.08f, 0.2f, 0.4f);
            LT.Game.PurchaseHeroCompleted += PurchaseHeroRecruitCompleted;

            WindowController.WindowClosed += RecruitAHero_ChildWindowClosed;
        }
    }

    /// <summary>
    /// Runs after an owned hero's information window closes. It puts the pointer back on the
    /// centered item so the player can pick another hero; RecruitAHero_ChildWindowOpened stays
    /// subscribed for the next opening.
    /// </summary>
    private void RecruitAHero_ChildWindowClosed2(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
        {
            return;
        }
        WindowController.WindowClosed -= RecruitAHero_ChildWindowClosed2;
        LT.Game.PurchaseHeroCompleted -= PurchaseHeroRecruitCompleted;

        StopMarking();
        MarkToClickObject(LT.ConsulController.CenteredItem.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
    }

    /// <summary>
    /// Runs when the information window of an unowned hero closes. If nothing was bought, it
    /// restores the pointer and scrolling, drops the purchase listener and subscribes the
    /// window-opened handler again, which closes the loop. After a purchase it only unsubscribes.
    /// </summary>
    private void RecruitAHero_ChildWindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
        {
            return;
        }
        WindowController.WindowClosed -= RecruitAHero_ChildWindowClosed;

        if (!_isHeroRecruitCompleted)
        {
            StopMarking();
            MarkToClickObject(LT.ConsulController.CenteredItem.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);

            LT.ConsulController.ScrollView.enabled = true;
            LT.Game.PurchaseHeroCompleted -= PurchaseHeroRecruitCompleted;

            WindowController.WindowOpened += RecruitAHero_ChildWindowOpened;
        }
    }

    /// <summary>
    /// One-shot: the first change of the centered item counts as the swipe and runs point 4.
    /// </summary>
    private void RecruitAHero_CenteredSliderMenuItemChanged(Transform item)
    {
        LT.ConsulController.CenteredMenuItemHasChanged -= RecruitAHero_CenteredSliderMenuItemChanged;
        this.ProceedToNextStep();
    }

    /// <summary>
    /// Called when active window is changed.
    /// </summary>
    /// <param name="window"></param>
    private void RecruitAHero_ActiveWindowChanged(LegendaryTeamWindows window)
    {
        StopMarking();

        if (window == LegendaryTeamWindows.Consul)
        {
            LT.ActiveWindowChanged -= RecruitAHero_ActiveWindowChanged;
            this.ProceedToNextStep();
        }
    }

    /// <summary>
    /// Event callback method which will be called when purchase hero recruit is completed.
    /// </summary>
    /// <param name="isSuccessful"></param>
    /// <param name="heroId"></param>
    private void PurchaseHeroRecruitCompleted(bool isSuccessful, int heroId)
    {
        // Failed purchases are ignored and keep the subscription.
        if (!isSuccessful)
            return;
        LT.Game.PurchaseHeroCompleted -= PurchaseHeroRecruitCompleted;

        _isHeroRecruitCompleted = true;
        ProceedToNextStep();
    }

    /// <summary>
    /// Holds the world position that the priest-rescue move must reach; StartDragAnimation also
    /// reads it when asked for the bar position.
    /// </summary>
    public Vector3 RescuePriestTargetVector
    {
        get { return _rescuePriestTargetVector; }
        set { _rescuePriestTargetVector = value; }
    }

    /// <summary>
    /// Scripted first battle. Texts alternate with forced actions: loading stage 1, moving the
    /// knight to a target spot, fighting an enemy, bringing the priest in as a party hero, healing,
    /// using a skill, taking an enemy hit, killing the enemy and finally creating an account.
    /// Handlers on GameController events advance the points. Several of them check
    /// CurrentTutorialStepPoint, which already holds the next point while they wait.
    /// </summary>
    private void ProcessTutorial_RescuePriest()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                SetCursorToDefaultIcon();

                SkipButtonTransform.gameObject.SetActive(true);
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);
                TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                SetCursorToDefaultIcon();

                TutorialInstructions.DisableTutorialText();
                SkipButtonTransform.gameObject.SetActive(false);
                EnteringFightTransform.gameObject.SetActive(true);

                LT.ForcedWindow = LegendaryTeamWindows.Disabled;
                LT.MainMenuController.MenuParallaxManager.DisableDrag = true;
                break;
            case 2:
                SetCursorToDefaultIcon();

                TutorialInstructions.RemoveFromScene();
                TutorialInstructions.EnableTutorialText();
                SkipButtonTransform.gameObject.SetActive(false);
                EnteringFightTransform.gameObject.SetActive(false);

                //do stage enter opeation
                LT.Game.CurrentBattleMode = BattleModes.Offline;
                // Stage 1 in Normal mode is the battle the tutorial enters; LT.Stages is indexed
                // with that same id when its packages are loaded.
                LT.MapController.SelectedStageId = 1;
                LT.MapController.SelectedStageDifficulty = MapData.MapModes.Normal;
                LT.GameController.AmIFirstTeam = true;

                LT.MapController.DeactivateListeners();

                LT.MainMenuController.MenuParallaxManager.DisableDrag = false;
                LT.ForcedWindow = LegendaryTeamWindows.None;


                LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small, false, true);

                // AssetBundleController_AssetsAreLoaded unsubscribes itself and opens the Game
                // window once the stage packages have loaded.
                LT.AssetBundleController.AssetsAreLoaded += AssetBundleController_AssetsAreLoaded;
                LT.AssetBundleController.LoadRequiredStagePackages(LT.Stages[LT.MapController.SelectedStageId]);
                break;
            case 3:
                SetCursorToDefaultIcon();

                LT.GameController.IsCursorEventsEnabled = false;
                LT.GameController.SkillButtonsEnabled = false;

                TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_2, TutorialInstructionInstructors.OldMan, true);

                //tutorial rescue priest started, subscribe to event for it
                if (RescuePriestStarted != null)
                    RescuePriestStarted();
                break;
            case 4:
                SetCursorToDefaultIcon();

                TutorialInstructions.RemoveFromScene();
                LT.GameController.IsCursorEventsEnabled = true;

                //begin movement for priest to rescue
                LT.GameController.MoveBegin += RescuePriest_MoveBegin;

                //get knight position for visualisation
                Vector3 knight1Position = LT.Characters[1].CharacterTransform.position;

                //get point position for visualisation
                Vector3 leftBorderPosition = LT.GameController.LeftBorderTransform.transform.position;
                // The target spot is one unit right of the left border and 0.1 below the knight,
                // at depth -1.4. Example: a left border at X -4 and a knight at Y -0.5 give (-3,
                // -0.6, -1.4).
                float posX = leftBorderPosition.x + 1f;
                _rescuePriestTargetVector = new Vector3(posX, knight1Position.y - 0.1f, -1.4f);

                TargetLocationAnimationTransform.position = _rescuePriestTargetVector;
                TargetLocationAnimationTransform.gameObject.SetActive(true);
                // Loops the target animation on track 1 at that spot.
                TargetLocationAnimation.state.SetAnimation(1, "target", true);

                // Because isBarPosition is true, StartDragAnimation replaces the end given here
                // with RescuePriestTargetVector plus (0.08, 0.1), so the second argument does not
                // decide where the hint ends.
                StartDragAnimation(new Vector3(knight1Position.x + 0.08f, knight1Position.y + 0.1f, -1.4f),
                    new Vector3(_rescuePriestTargetVector.x, _rescuePriestTargetVector.y - 0.3f), true);
                break;
            case 5:
                SetCursorToDefaultIcon();

                TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_3, TutorialInstructionInstructors.OldMan, true);
                break;
            case 6:
                SetCursorToDefaultIcon();

                TutorialInstructions.RemoveFromScene();

                LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(true);
                // Enemy 1 is moved to the knight's height so the two meet on one line.
                _enemy = LT.GameController.GetEnemy(1, true, false, false);
                _enemy.transform.position = new Vector3(_enemy.transform.position.x, LT.CharacterTransforms[1].position.y, _enemy.transform.position.z);

                //make enemy upgrade so that tutorial will be easy
                _enemy.CurrentHealth /= 1.5f;
                // Example: an enemy with 300 health and 10 to 20 damage ends with 200 health and
                // 18 to 36 damage. Base hit points are divided the same way, and the account step
                // later multiplies enemy 1's base hit points by 1.5.
                _enemy.CurrentMinDamage *= 1.8f;
                _enemy.CurrentMaxDamage *= 1.8f;
                _enemy.Character.BaseCharacterStats.HitPoints /= 1.5f;

                // While the enemy walks in, these listeners react. RescuePriest_EnemyMoveCompleted
                // hands control to the player, RescuePriest_MoveBeginAttack and
                // RescuePriest_AttackCommandReceived steer the knight's attack, and
                // RescuePriest_CharacterDied runs point 7 after a death.
                LT.GameController.MoveBegin += RescuePriest_MoveBeginAttack;
                LT.GameController.CharacterDead += RescuePriest_CharacterDied;
                LT.GameController.MoveCompleted += RescuePriest_EnemyMoveCompleted;
                LT.GameController.AttackBegin += RescuePriest_AttackCommandReceived;
                LT.GameController.BeginMovement(_enemy, new Vector3(LT.GameController.RightBorderTransform.transform.position.x + 250f, -120,_enemy.transform.position.z));

                break;
            case 7:
                SetCursorToDefaultIcon();
                TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_4, TutorialInstructionInstructors.OldMan, true);
                LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(true);
                LT.GameController.IsCursorEventsEnabled = false;
                break;
            case 8:
                SetCursorToDefaultIcon();
                TutorialInstructions.RemoveFromScene();

                LT.GameController.SkillButtonsEnabled = false;
                // RescuePriest_PriestMovementCompleted runs point 9 after the next completed move;
                // it does not check which character finished.
                LT.GameController.MoveCompleted += RescuePriest_PriestMovementCompleted;

                // Character 4 is turned into a level-1 party hero. A Hero is built from its
                // character data, its stats are computed, and it is added to HeroesOnParty and
                // Heroes only when not already present.
                CharacterBehaviour character = LT.Characters[4];

                Hero hero = new Hero(character.Character, character.Character.Name);
                hero.Character = character.Character;
                hero.IsOnParty = true;
                hero.CharacterStats = LegendaryTeamUtils.CalculateLevelStats(hero.Character.CharacterType, 1);
                LegendaryTeamUtils.CalculateFinalStats(hero, false, null);

                if (!LT.HeroesOnParty.Contains(hero))
                    LT.HeroesOnParty.Add(hero);

                if (!LT.Heroes.ContainsKey(hero.CharacterId))
                    LT.Heroes.Add(hero.CharacterId, hero);

                LT.Characters[hero.CharacterId].HeroInfos = LT.Heroes[hero.CharacterId];

                character.ResetVariables();
                character.ResetStats();

                // The priest is parented to GameController, scaled to 0.75 and placed at the right
                // border on the first start point's height. It then walks to the knight's local
                // position offset by 170 and 130.
                character.CharacterTransform.parent = LT.GameController.transform;
                character.CharacterTransform.localScale = Vector3.one * 0.75f;
                character.CharacterTransform.position = new Vector3(LT.GameController.RightBorderTransform.transform.position.x, LT.GameController.CharacterStartPoints[0].position.y);
                character.CharacterTransform.gameObject.SetActive(true);
                character.Shadow.gameObject.SetActive(true);

                character.ShowHealthBar();
                character.CalculateDamage();

                // The Contains checks keep a repeated run of this point from adding the priest
                // twice to MyTeam or CharactersOnScreen.
                if (!LT.GameController.MyTeam.Contains(character))
                    LT.GameController.MyTeam.Add(character);
                if (!LT.GameController.CharactersOnScreen.Contains(character))
                    LT.GameController.CharactersOnScreen.Add(character);

                LT.GameController.BeginMovement(character, LT.CharacterTransforms[1].localPosition + new Vector3(170,130));
                break;
            case 9:
                SetCursorToDefaultIcon();
                LT.Characters[4].CanMove = false;

                TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_5, TutorialInstructionInstructors.Priest, true);
                break;
            case 10:
                SetCursorToDefaultIcon();
                TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_6, TutorialInstructionInstructors.Priest, true);
                break;
            case 11:
                SetCursorToDefaultIcon();
                // enable cursor

                TutorialInstructions.RemoveFromScene();

                LT.GameController.IsCursorEventsEnabled = true;

                // Point 11 expects a heal. RescuePriest_HealTargetSelected stops the hint when a
                // Mage starts an action, and RescuePriest_HealTargetCompleted runs point 12 when
                // that action finishes. If the player moves instead, the move handlers draw the
                // priest-to-knight hint again, because the point then reads 12.
                LT.GameController.MoveBegin += RescuePriest_MoveBeginAttack;
                LT.GameController.AttackBegin += RescuePriest_HealTargetSelected;
                LT.GameController.AttackCompleted += RescuePriest_HealTargetCompleted;

                StartDragAnimation(LT.CharacterTransforms[4].position, LT.CharacterTransforms[1].position);
                break;
            case 12:
                SetCursorToDefaultIcon();
                LT.GameController.PauseWithoutScreen();
                TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_7, TutorialInstructionInstructors.Priest, true);
                break;
            case 13:
                SetCursorToDefaultIcon();
                // enable skill buttons

				TutorialInstructions.RemoveFromScene ();
                // Resumes the game that point 12 paused.
                LT.GameController.ResumeGame(false, false);

                LT.GameController.SkillButtonsEnabled = true;
				// UseSkillCompleted only restores cursor input and clears the pointer; advancing
				// waits for RescuePriest_SkillCleared.
				LT.Game.UseSkillCompleted += UseSkillCompleted;

                LT.Characters[4].CurrentStatus = CharacterStatus.Standing;

                // RescuePriest_SkillCleared runs point 14 first and only then orders the priest to
                // attack the knight.
                LT.GameController.SkillCleared += RescuePriest_SkillCleared;
                LT.Characters[4].CurrentTargetBehaviour = LT.Characters[1];
                LT.Characters[4].CurrentTarget = LT.CharacterTransforms[1];
                LT.Characters[4].SpineAnimation.state.SetAnimation(1, "Stand", true);

                LT.GameController.IsCursorEventsEnabled = false;
                MarkToClickObject(LT.GameController.SkillButtons[0].transform, MarkerPosition.RightToLeft, Vector2.right * 0.2f, 0.2f, 0.4f);
                break;
            case 14:
                SetCursorToDefaultIcon();
                LT.Characters[4].CurrentStatus = CharacterStatus.Standing;

                LT.GameController.DecreaseHealthCompleted += PriestHasTakenDamage;

                LT.GameController.IsCursorEventsEnabled = false;
                // A fresh enemy 1 is fetched. The one held in _enemy is moved 240 units past the
                // right border in local X before _enemy is replaced.
                CharacterBehaviour enemy = LT.GameController.GetEnemy(1, true, false, false);
                _enemy.CharacterTransform.localPosition = new Vector3(LT.GameController.RightBorderTransform.transform.localPosition.x + 240f, 0, 0);
                _enemy = enemy;

                LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(true);
                // Two listeners follow this attack. PriestHasTakenDamage runs the next point when
                // a healer takes damage, and RescuePriest_EnemyAttackPriestCompleted also runs a
                // point when a Graveknight's attack ends.
                LT.GameController.BeginAttack(enemy, LT.Characters[4]);

                LT.GameController.AttackCompleted += RescuePriest_EnemyAttackPriestCompleted;
                break;
            case 15:
                SetCursorToDefaultIcon();
                LT.GameController.PauseWithoutScreen();
                TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_8, TutorialInstructionInstructors.Priest, true);
                break;
            case 16:
                SetCursorToDefaultIcon();
                TutorialInstructions.RemoveFromScene();
                LT.GameController.ResumeGame(false, false);

                // Point 16 hands the kill to the player. The first opposing character becomes
                // targetable, the knight is selected and the priest's collider stays off until
                // point 17. RescuePriest_CharacterDied runs point 17 0.75 seconds after a death.
                LT.GameController.OtherTeam[0].IsTargetable = true;
                LT.GameController.SelectedCharacter = LT.Characters[1];

                LT.Characters[4].gameObject.GetComponent<Collider>().enabled = false;

                LT.GameController.CharacterDead += RescuePriest_CharacterDied;
                LT.GameController.AttackBegin += RescuePriest_AttackCommandReceived;

                StartDragAnimation(LT.CharacterTransforms[1].position, LT.GameController.OtherTeam[0].CharacterTransform.position);
                break;
            case 17:
                SetCursorToDefaultIcon();
                LT.Characters[4].CanMove = true;
                LT.Characters[4].gameObject.GetComponent<Collider>().enabled = true;
                LT.GameController.CurrentGameMode = GameModes.AfterGame;
                break;
            case 18:
                SetCursorToDefaultIcon();
                TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_9, TutorialInstructionInstructors.Priest, true);
                break;
            case 19:
                SetCursorToDefaultIcon();
                TutorialInstructions.RemoveFromScene();

                // Whichever of registration or authentication succeeds first removes both
                // listeners and runs point 20. Failures keep both listeners waiting while the
                // create-account window is open.
                LT.Game.RegistrationCompleted += RescuePriestRegistrationCompleted;
				LT.Game.AuthenticationCompleted += RescuePriestAuthenticationCompleted;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.CreateAccount, true, false, VisibleResourceBars.None);
                break;
            case 20:
                SetCursorToDefaultIcon();

                SaveTutorialData();
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                // The step and point change without a dispatch, so the next step starts on the
                // next ProceedToNextStep call.
                CurrentTutorialStepPoint = 0;
                return;
        }
        CurrentTutorialStepPoint++;
    }

    private void AssetBundleController_AssetsAreLoaded()
    {
        LT.AssetBundleController.AssetsAreLoaded -= AssetBundleController_AssetsAreLoaded;
        LT.OpenWindow(LegendaryTeamWindows.Game);
    }

    private void OnCharacterSelectedWithoutDrag(CharacterBehaviour characterBehaviour, Vector2 selectedPosition)
    {

    }

    /// <summary>
    /// Static Facebook login callback that unsubscribes itself. A failed login reopens the
    /// create-account window; a successful one passes the Facebook access token to
    /// LT.Game.LoginUsingFacebook.
    /// </summary>
    private static void PanFB_LoggedInCompleted(bool isSuccessfull)
    {
        LT.SocialControl.PanFB.LoggedInCompleted -= PanFB_LoggedInCompleted;

        // login to backend if facebook user logged in
        if (!isSuccessfull)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.CreateAccount, true, false, VisibleResourceBars.None);
            return;
        }
        LT.Game.LoginUsingFacebook(LT.SocialControl.PanFB.GetAccessToken());
    }

    /// <summary>
    /// Success path for signing in to an existing account. It drops both account listeners,
    /// multiplies enemy 1's base hit points by 1.5, hides the level labels of characters 1 and 4,
    /// and runs point 20. A failure returns and keeps both listeners.
    /// </summary>
    private void RescuePriestAuthenticationCompleted(bool isSuccessfull, string userId)
    {
        if (!isSuccessfull)
        {
            return;
        }

        LT.Game.RegistrationCompleted -= RescuePriestRegistrationCompleted;
        LT.Game.AuthenticationCompleted -= RescuePriestAuthenticationCompleted;

        ((CharacterData.Character)LT.Enemies[1]).BaseCharacterStats.HitPoints *= 1.5f;

        LT.Characters[1].CharacterLevel.gameObject.SetActive(false);
        LT.Characters[4].CharacterLevel.gameObject.SetActive(false);

        this.ProceedToNextStep();
    }

    /// <summary>
    /// Does the same work as RescuePriestAuthenticationCompleted, for a newly registered account.
    /// </summary>
    private void RescuePriestRegistrationCompleted(bool isSuccessfull, string userId)
    {
        if (!isSuccessfull)
        {
            return;
        }

        LT.Game.RegistrationCompleted -= RescuePriestRegistrationCompleted;
        LT.Game.AuthenticationCompleted -= RescuePriestAuthenticationCompleted;

        ((CharacterData.Character)LT.Enemies[1]).BaseCharacterStats.HitPoints *= 1.5f;

        LT.Characters[1].CharacterLevel.gameObject.SetActive(false);
        LT.Characters[4].CharacterLevel.gameObject.SetActive(false);

        this.ProceedToNextStep();
    }

    /// <summary>
    /// Watches the player's moves during the fight phases. Moves that did not start, and AI moves,
    /// are ignored. A player move clears the hint and swaps this listener for
    /// RescuePriest_MoveCompletedBeginAttack until the move ends.
    /// </summary>
    private void RescuePriest_MoveBeginAttack(bool isStarted, CharacterBehaviour arg2, Vector3 arg3)
    {
        if (!isStarted || arg2.IsAI)
        {
            return;
        }

        StopDragAnimation();

        LT.GameController.MoveBegin -= RescuePriest_MoveBeginAttack;
        LT.GameController.MoveCompleted += RescuePriest_MoveCompletedBeginAttack;
    }

    private void OnTargetCharacterSelected(CharacterBehaviour characterBehaviour, CharacterBehaviour behaviour)
    {
        StopDragAnimation();
    }

    /// <summary>
    /// Brings the hint back after a player move ends. It re-enables cursor input, subscribes
    /// RescuePriest_MoveBeginAttack again and picks the hint from the current point. A point's
    /// handler increments before its listeners fire, so point 7 means the fight set up at point 6,
    /// 12 the heal set up at point 11 and 17 the kill set up at point 16. Other points get no hint.
    /// </summary>
    private void RescuePriest_MoveCompletedBeginAttack(bool arg1, CharacterBehaviour arg2, Vector3 arg3)
    {
        if (!arg1 || arg2.IsAI)
        {
            return;
        }

        LT.GameController.MoveCompleted -= RescuePriest_MoveCompletedBeginAttack;
        LT.GameController.IsCursorEventsEnabled = true;

        LT.GameController.MoveBegin += RescuePriest_MoveBeginAttack;
        LT.GameController.TargetCharacterSelected += OnTargetCharacterSelected;
        

        if (CurrentTutorialStepPoint == 7)
        {
            StartDragAnimation(new Vector3(arg2.CharacterTransform.position.x + 0.08f, arg2.CharacterTransform.position.y + 0.1f, -1.4f), 
                new Vector3(_enemy.CharacterTransform.position.x, _enemy.CharacterTransform.position.y, 0f));
        }
        else if(CurrentTutorialStepPoint == 12)
        {
            StartDragAnimation(new Vector3(LT.Characters[4].CharacterTransform.position.x + 0.08f, LT.Characters[4].CharacterTransform.position.y + 0.1f, -1.4f),
                new Vector3(LT.Characters[1].CharacterTransform.position.x, LT.Characters[1].CharacterTransform.position.y, 0f));
        }
        else if(CurrentTutorialStepPoint == 17)
        {
            StartDragAnimation(new Vector3(LT.Characters[1].CharacterTransform.position.x + 0.08f, LT.Characters[1].CharacterTransform.position.y + 0.1f, -1.4f),
                new Vector3(_enemy.CharacterTransform.position.x, _enemy.CharacterTransform.position.y, 0f));
        }

    }

    /// <summary>
    /// Handles the first move at point 4. Once a move starts, cursor input is frozen and
    /// RescuePriest_MoveCompleted checks where the character ended up.
    /// </summary>
    private void RescuePriest_MoveBegin(bool isStarted, CharacterBehaviour arg2, Vector3 arg3)
    {
        if (!isStarted)
        {
            return;
        }

        StopDragAnimation();

        LT.GameController.IsCursorEventsEnabled = false;
        LT.GameController.MoveBegin -= RescuePriest_MoveBegin;
        LT.GameController.MoveCompleted += RescuePriest_MoveCompleted;
    }

    /// <summary>
    /// Converts the move's end from GameController local space to world space and compares it with
    /// the target spot on X and Y only. Within 0.2, the marker and target animation are hidden and
    /// point 5 runs. Otherwise input and the hint come back and RescuePriest_MoveBegin waits for
    /// another try. Example: a target at (-3, -0.6) and an end at (-2.9, -0.5) are about 0.14
    /// apart, which passes.
    /// </summary>
    private void RescuePriest_MoveCompleted(bool arg1, CharacterBehaviour arg2, Vector3 arg3)
    {
        LT.GameController.MoveCompleted -= RescuePriest_MoveCompleted;

        if (Vector2.Distance(_rescuePriestTargetVector, LT.GameController.transform.TransformPoint(arg3)) < 0.2f)
        {
            MarkerHolderTransform.gameObject.SetActive(false);
            TargetLocationAnimationTransform.gameObject.SetActive(false);
            ProceedToNextStep();
            return;
        }

        LT.GameController.IsCursorEventsEnabled = true;
        LT.GameController.MoveBegin += RescuePriest_MoveBegin;
        StartDragAnimation(
            new Vector3(arg2.CharacterTransform.position.x + 0.08f, arg2.CharacterTransform.position.y + 0.1f, -1.4f),
            new Vector3(_rescuePriestTargetVector.x, _rescuePriestTargetVector.y - 0.3f), true);
    }

    /// <summary>
    /// Runs once the enemy finishes walking in. It hides the wait message, gives the player input
    /// back, poses the enemy standing and draws the knight-to-enemy hint.
    /// </summary>
    private void RescuePriest_EnemyMoveCompleted(bool arg1, CharacterBehaviour characterBehaviour, Vector3 arg3)
    {
        LT.GameController.MoveCompleted -= RescuePriest_EnemyMoveCompleted;
        
        LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(false);
        LT.GameController.IsCursorEventsEnabled = true;
        LT.GameController.AttackBegin += RescuePriest_AttackCommandReceived;

        characterBehaviour.SpineAnimation.state.SetAnimation(1, "Stand", true);
        StartDragAnimation(LT.CharacterTransforms[1].position,
            characterBehaviour.CharacterTransform.position);
    }

    /// <summary>
    /// Only an attack begun by a Knight_1 character counts. It ends the hinting for this attack by
    /// dropping the move and attack listeners and freezing cursor input.
    /// </summary>
    private void RescuePriest_AttackCommandReceived(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour.Character.CharacterType != CharacterData.CharacterTypes.Knight_1)
            return;

        LT.GameController.MoveBegin -= RescuePriest_MoveBeginAttack;
        LT.GameController.AttackBegin -= RescuePriest_AttackCommandReceived;
        LT.GameController.IsCursorEventsEnabled = false;

        StopDragAnimation();
    }

    /// <summary>
    /// Any death reported by GameController ends the fight phase. The move listeners are dropped,
    /// and the next point runs 0.75 seconds later through LT's timer.
    /// </summary>
    private void RescuePriest_CharacterDied(CharacterBehaviour obj)
    {
        LT.GameController.CharacterDead -= RescuePriest_CharacterDied;
        LT.GameController.MoveCompleted -= RescuePriest_MoveCompletedBeginAttack;
        LT.GameController.MoveBegin -= RescuePriest_MoveBeginAttack;

        LT.DoAfterGivenTime(0.75f, delegate
        {
            ProceedToNextStep();
        });
    }

    /// <summary>
    /// Takes the first completed move after point 8, hides the wait message and runs point 9.
    /// </summary>
    private void RescuePriest_PriestMovementCompleted(bool arg1, CharacterBehaviour characterBehaviour, Vector3 arg3)
    {
        LT.GameController.MoveCompleted -= RescuePriest_PriestMovementCompleted;

        LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(false);
        ProceedToNextStep();
    }

    /// <summary>
    /// Only an action begun by a Mage counts as the heal. It stops the hint and freezes cursor
    /// input, leaving RescuePriest_HealTargetCompleted to advance.
    /// </summary>
    private void RescuePriest_HealTargetSelected(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour.Character.CharacterType != CharacterData.CharacterTypes.Mage)
            return;

        LT.GameController.MoveCompleted -= RescuePriest_MoveCompletedBeginAttack;
        LT.GameController.AttackBegin -= RescuePriest_HealTargetSelected;
        LT.GameController.IsCursorEventsEnabled = false;

        StopDragAnimation();
    }

    /// <summary>
    /// Ignores actions by other character types; a Mage's completed action runs point 12.
    /// </summary>
    private void RescuePriest_HealTargetCompleted(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour.Character.CharacterType != CharacterData.CharacterTypes.Mage)
            return;

        LT.GameController.AttackCompleted -= RescuePriest_HealTargetCompleted;
        this.ProceedToNextStep();
    }

    /// <summary>
    /// Only a successful damage event on a healer counts; it sets PauseTutorial on LT.Game before
    /// running point 15.
    /// </summary>
    private void PriestHasTakenDamage(bool isSuccessfull, CharacterBehaviour characterBehaviour, float arg3, DamageTypes damageType)
    {
        if (isSuccessfull && characterBehaviour.IsHealer)
        {
			LT.GameController.DecreaseHealthCompleted -= PriestHasTakenDamage;
            LT.Game.PauseTutorial = true;
            this.ProceedToNextStep();
        }
    }

	/// <summary>
	/// Runs after the first skill use at point 13. It unsubscribes, gives cursor input back and
	/// hides both the marker holder and the pointer, without advancing the point.
	/// </summary>
	private void UseSkillCompleted(bool b, CharacterData.CharacterTypes characterTypes, int arg3)
	{

		LT.Game.UseSkillCompleted -= UseSkillCompleted;

		LT.GameController.IsCursorEventsEnabled = true;

        MarkerHolderTransform.gameObject.SetActive(false);
        StopMarking();
    }

	/// <summary>
	/// The next point runs before the priest is told to attack the knight, so the listeners and the
	/// enemy attack from point 14 are already in place.
	/// </summary>
	private void RescuePriest_SkillCleared(LegendarySkill obj)
	{
		LT.GameController.SkillCleared -= RescuePriest_SkillCleared;

		this.ProceedToNextStep();
		LT.Game.BeginAttack(LT.Characters[4], LT.Characters[1]);
	}

	/// <summary>
	/// Only an attack finished by a Graveknight counts; it hides the wait message and runs the next
	/// point.
	/// </summary>
	private void RescuePriest_EnemyAttackPriestCompleted(CharacterBehaviour obj)
	{
		if (obj.Character.CharacterType != CharacterData.CharacterTypes.Graveknight)
			return;

		LT.GameController.AttackCompleted -= RescuePriest_EnemyAttackPriestCompleted;

		LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(false);
		this.ProceedToNextStep();
	}

    private void SetCursorToDefaultIcon()
    {
    }

    /// <summary>
    /// Shows the mouse click animation at a world position and loops the left or right click clip
    /// on track 1.
    /// </summary>
    private void ShowMouseClickAnimation(Vector3 position, bool isLeftClick)
    {
        LT.GameController.MouseClickAnimationTransform.gameObject.SetActive(true);
        LT.GameController.MouseClickAnimationTransform.position = position;

        if (isLeftClick)
            LT.GameController.MouseClickAnimation.state.SetAnimation(1, "click_Left", true);
        else
            LT.GameController.MouseClickAnimation.state.SetAnimation(1, "click_Right", true);
    }

    /// <summary>
    /// Same as the other overload, but leaves the animation where it already is.
    /// </summary>
    private void ShowMouseClickAnimation(bool isLeftClick)
    {
        LT.GameController.MouseClickAnimationTransform.gameObject.SetActive(true);
        if (isLeftClick)
            LT.GameController.MouseClickAnimation.state.SetAnimation(1, "click_Left", true);
        else
            LT.GameController.MouseClickAnimation.state.SetAnimation(1, "click_Right", true);
    }


    private void HideMouseClickAnimation()
    {
        LT.GameController.MouseClickAnimationTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Teaches buying from the armory, and every call disables inventory drag and drop. The player
    /// drags the menu to the armory, enters it, renews the store if it is empty, opens an item and
    /// buys it. A failed or abandoned purchase moves the point back by two so the attempt repeats.
    /// Point 10 restores inventory input and point 11 waits for the main menu.
    /// </summary>
    private void ProcessTutorial_ShowItemBuySell()
    {
        InventorySystemRoot.DisableDragDrop = true;

        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                VallarixGestureManager.OnDragEnd += FakeRightDragCompleted;

                // Paired with FakeRightDragCompleted, which compares the armory button's parent X
                // with -RightBorderDistance.
                ParallaxManager.LimitRightBorder = false;
                ParallaxManager.InitializeBorders(-1);

                TutorialInstructions.RemoveFromScene();
                // The hint runs from half a unit inside the right border to half a unit inside the
                // left border; because it moves left, the drag sprite is not flipped.
                StartDragAnimation(new Vector3(LT.CommonUIController.BottomRightBorder.position.x - 0.5f, 0, DragSprite.position.z),
                    new Vector3(LT.CommonUIController.TopLeftBorder.position.x + 0.5f, 0, DragSprite.position.z));

                LT.ForcedWindow = LegendaryTeamWindows.Disabled;
                break;
            case 2:
                TutorialInstructions.RemoveFromScene();
                MarkToClickObject(LT.MainMenuController.ArmoryButton.transform, MarkerPosition.LeftToRight, Vector3.up * 0.35f + Vector3.right * 0.6f, 0.2f, 0.4f);
                ParallaxManager.DisableDrag = true;

                LT.ForcedWindow = LegendaryTeamWindows.Armory;
                // LevelLoader_ArmoryEnabled runs point 3 when the Armory window becomes active.
                LT.ActiveWindowChanged += LevelLoader_ArmoryEnabled;
                break;
            case 3:
                StopMarking();
                ParallaxManager.DisableDrag = false;

                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 4:
                // A store that already has items skips the renew. The point goes from 4 to 6, and
                // the nested call runs point 6 and increments it to 7. The decrement brings it
                // back to 6 and the closing increment leaves 7, so text 4 is shown and the next
                // request runs point 7.
                if (LT.UserData.UserStore.Count > 0)
                {
                    CurrentTutorialStepPoint += 2;
                    ProceedToNextStep();
                    CurrentTutorialStepPoint--;
                }
                else
                {
                    TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_3, TutorialInstructionInstructors.OldMan, true);
                }
                break;
            case 5:
                TutorialInstructions.RemoveFromScene();

                LT.CanChangeItem = false;
                LT.InventorySystemRoot.DisableSlotClick = true;

                // The free renew button is marked when it is present; otherwise the first child of
                // the crystal renew object is marked.
                if (GameObject.Find("Button_RenewItems_ForFree") != null)
                {
                    MarkToClickObject(GameObject.Find("Button_RenewItems_ForFree").transform, MarkerPosition.TopToBottom, new Vector3(0f, 0.25f), 0.2f, 0.4f);
                }
                else
                {
                    MarkToClickObject(GameObject.Find("RenewItems_Crystal").transform.GetChild(0), MarkerPosition.TopToBottom, new Vector3(0f, 0.25f), 0.2f, 0.4f);
                }

                // Game_RenewArmoryItemsCompleted runs point 6 after a successful renew that leaves
                // the store non-empty; otherwise it runs point 5 again.
                LT.Game.RenewArmoryItemsCompleted += Game_RenewArmoryItemsCompleted;
                break;
            case 6:
                StopMarking();

                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_4, TutorialInstructionInstructors.OldMan, true);
                break;
            case 7:
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_5, TutorialInstructionInstructors.OldMan, true);
                break;
            case 8:
                TutorialInstructions.RemoveFromScene();
                InventorySystemRoot.DisableSlotClick = false;
                InventorySystemRoot.DisableSellItemClick = true;

                // ItemInformation_WindowOpening clears the pointer as the next window starts
                // opening, and ShowItemBuySell_ChildWindowOpened runs point 9 once it has opened.
                // The marker is placed after the next fixed update rather than during this call.
                WindowController.WindowOpening += ItemInformation_WindowOpening;
                WindowController.WindowOpened += ShowItemBuySell_ChildWindowOpened;

                LT.DoAfterFixedUpdate(delegate
                {
                    MarkToClickObject(LegendaryTeam.Instance.ArmoryController.StoreBackgroundPanel, MarkerPosition.RightToLeft, Vector3.right * 0.02f, 0.2f, 0.4f);
                });
                break;
            case 9:
                StopMarking();
                LT.DoAfterFixedUpdate(delegate
                {
                    MarkToClickObject(LegendaryTeam.Instance.ArmoryController.ItemInformation.ButtonLabel.transform, MarkerPosition.RightToLeft, Vector3.left * 0.55f + Vector3.down * 0.05f, 0.2f, 0.4f);
                });
                // Game_BuyItemFromArmoryCompleted runs point 10 after a successful purchase; a
                // failure only clears its listeners and the marker.
                LT.Game.BuyItemFromArmoryCompleted += Game_BuyItemFromArmoryCompleted;
                break;
            case 10:
                // CurrentTutorialStep is bumped before SaveTutorialData adds one more, then set
                // back. With the step value at n, n + 2 is saved and LT.CurrentTutorialStep holds
                // n + 1. This controller keeps n, so points 11 and 12 still run in this handler.
                CurrentTutorialStep++;
                LT.CurrentTutorialStep = CurrentTutorialStep;

                SaveTutorialData();

                CurrentTutorialStep--;

                LT.CommonUIController.CloseButton.SetActive(true);
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_6, TutorialInstructionInstructors.OldMan, true);
                LT.CanChangeItem = true;

                LT.ArmoryController.GoToVaultButton.gameObject.SetActive(true);
                InventorySystemRoot.DisableSlotClick = false;
                InventorySystemRoot.DisableSellItemClick = false;
                InventorySystemRoot.ForcedSlotToClick = null;
                InventorySystemRoot.DisableDragDrop = false;
                break;

            case 11:
                TutorialInstructions.RemoveFromScene();

                LT.ForcedWindow = LegendaryTeamWindows.None;

                LT.CommonUIController.BackButton.SetActive(true);
                ParallaxManager.MoveToPoint(0);

                LT.CanChangeItem = true;
                InventorySystemRoot.DisableDragDrop = false;
                InventorySystemRoot.DisableSlotClick = false;
                LT.InventorySystemRoot.ForcedSlotToClick = null;

                LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;

                LT.CommonUIController.ButtonAddCrystal.GetComponent<UISprite>().alpha = 1f;
                LT.CommonUIController.ButtonAddCrystal.GetComponent<BoxCollider>().enabled = true;

                LT.CommonUIController.ReloadCurrencyPanel();
                break;
            case 12:
                // Point 12, reached from the main menu, saves and moves to the next step, which is
                // dispatched at point 0.
                SaveTutorialData();

                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                CurrentTutorialStepPoint = 0;
                InventorySystemRoot.DisableDragDrop = false;
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                this.ProceedToNextStep();
                return;
        }

        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// One-shot: clears the pointer when the next window starts opening. Shared by the
    /// Show_Item_Buy_Sell and Show_Item_Change steps.
    /// </summary>
    private void ItemInformation_WindowOpening(WindowData windowData)
    {
        WindowController.WindowOpening -= ItemInformation_WindowOpening;

        StopMarking();
    }

    /// <summary>
    /// Reacts to the first window that opens after point 8, of any kind, and starts watching for a
    /// window to close.
    /// </summary>
    private void ShowItemBuySell_ChildWindowOpened(WindowData windowData)
    {
        WindowController.WindowOpened -= ShowItemBuySell_ChildWindowOpened;
        WindowController.WindowClosed += ShowItemBuySell_WindowClosed;
        ProceedToNextStep();
    }

    /// <summary>
    /// Only the armory comparison and information windows count. When one closes without a
    /// purchase, the point drops by two; it is 10 at that moment, so point 8 runs again and the
    /// attempt starts over. When any other window closes, CloseChildWindow is called and this
    /// listener stays.
    /// </summary>
    private void ShowItemBuySell_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier == WindowIdentifiers.ArmoryItemComparison ||
            windowData.WindowIdentifier == WindowIdentifiers.ArmoryItemInformation) 
        {
            WindowController.WindowClosed -= ShowItemBuySell_WindowClosed;
            StopMarking();

            if (!_buyOperationSuccessfull)
            {
                LT.Game.BuyItemFromArmoryCompleted -= Game_BuyItemFromArmoryCompleted;
                CurrentTutorialStepPoint -= 2;
                ProceedToNextStep();
            }
        }
        else
        {
            WindowController.Instance.CloseChildWindow();
        }
    }

    /// <summary>
    /// The drag counts once the armory button's parent reaches -RightBorderDistance or less on X; a
    /// shorter drag keeps the listener.
    /// </summary>
    private void FakeRightDragCompleted(Vector2 fingerPos)
    {
        if (LT.MainMenuController.ArmoryButton.transform.parent.localPosition.x <= -ParallaxManager.RightBorderDistance)
        {
            VallarixGestureManager.OnDragEnd -= FakeRightDragCompleted;
            StopDragAnimation();

            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Always unsubscribes. If the store is still empty or the renew failed, the point, which is 6
    /// at that moment, goes back to 5 so the renew button is marked again; otherwise point 6 runs.
    /// </summary>
    private void Game_RenewArmoryItemsCompleted(bool isSuccessful)
    {
        LT.Game.RenewArmoryItemsCompleted -= Game_RenewArmoryItemsCompleted;
        if (LT.UserData.UserStore.Count <= 0 || !isSuccessful)
        {
            CurrentTutorialStepPoint--;
            this.ProceedToNextStep();
            return;
        }
        this.ProceedToNextStep();
    }

    private void LevelLoader_ArmoryEnabled(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Armory)
        {
            LT.ActiveWindowChanged -= LevelLoader_ArmoryEnabled;
            this.ProceedToNextStep();
        }
    }

    /// <summary>
    /// Drops the child-window-opened listener and the pointer whatever the outcome. The success
    /// flag tells ShowItemBuySell_WindowClosed not to step back.
    /// </summary>
    private void Game_BuyItemFromArmoryCompleted(bool isSuccessful, int itemId, int arg3)
    {
        LT.Game.BuyItemFromArmoryCompleted -= Game_BuyItemFromArmoryCompleted;
        WindowController.WindowOpened -= ShowItemBuySell_ChildWindowOpened;
        StopMarking();
        if (isSuccessful)
        {
            _buyOperationSuccessfull = true;
            this.ProceedToNextStep();
        }
    }

    /// <summary>
    /// Teaches equipping an item from the vault, and may start at point -1 for an extra text. Point
    /// 1 leads to the vault and point 4 to the second avatar. Point 6 has the player open or drag
    /// inventory slot 100, point 7 marks the equip button, and point 9 sends the player back to the
    /// main menu. Point 10 then restores input and advances the step.
    /// </summary>
    private void ProcessTutorial_ShowItemChange()
    {
        switch (CurrentTutorialStepPoint)
        {
            // Runs only when a step is dispatched with the point at -1, as point 4 of
            // Wait_for_First_War does.
            case -1:
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                ParallaxManager.DisableDrag = true;

                TutorialInstructions.RemoveFromScene();

                LT.ForcedWindow = LegendaryTeamWindows.Vault;
                LT.ActiveWindowChanged += ShowItemChange_VaultEnabled;

                MarkToClickObject(LT.MainMenuController.VaultButton.transform, MarkerPosition.LeftToRight, 0.2f, 0.4f);
                break;
            case 2:
                StopMarking();
                ParallaxManager.DisableDrag = false;

                LT.ForcedWindow = LegendaryTeamWindows.None;
                LT.InventorySystemRoot.DisableSlotClick = true;
                LT.CanChangeItem = false;

                LT.CommonUIController.BackButton.SetActive(false);

                LT.VaultController.DisableVaultOperations = true;
                // Scrolling of the inventory slot container's parent is switched off here and
                // turned back on at point 10.
                LT.VaultController.InventorySlotsContainer.parent.GetComponent<UIScrollView>().enabled = false;

                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_3, TutorialInstructionInstructors.OldMan, true);
                break;
            case 3:
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_4, TutorialInstructionInstructors.OldMan, true);
                break;
            case 4:
                TutorialInstructions.RemoveFromScene();

                // The first avatar is made active before the second avatar icon is marked;
                // ShowItemChange_ActiveHeroChanged runs point 5 when the active hero changes.
                LT.CommonUIController.AvatarPanelController.ActiveAvatarIndex = 0;
                AvatarPanelController.ActiveHeroChanged += ShowItemChange_ActiveHeroChanged;

                MarkToClickObject(LT.CommonUIController.AvatarPanelController.AvatarIcons[1].transform,
                    MarkerPosition.BottomToTop, Vector3.down * 0.2f, 0.2f, 0.4f);
                break;
            case 5:
                StopMarking();
                LT.InventorySystemRoot.DisableSlotClick = false;
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = true;

                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_5, TutorialInstructionInstructors.OldMan, true);
                break;
            case 6:
                TutorialInstructions.RemoveFromScene();

                // An empty item icon in inventory slot 100 means there is nothing to equip, so the
                // demonstration is skipped. The point goes from 6 to 8, and point 8 runs and
                // increments it to 9; the decrement gives 8 and the closing increment gives 9.
                // Otherwise slot 100 is forced and marked, and either opening its window or
                // dragging it into equipment advances.
                if (GameObject.Find("100_Slot_Inventory").transform.GetComponent<InventorySystemDragDropSlot>().transform.FindChild("Icon_Item").GetComponent<UISprite>().spriteName == string.Empty)
                {
                    CurrentTutorialStepPoint += 2;
                    ProceedToNextStep();
                    CurrentTutorialStepPoint--;
                }
                else
                {
                    WindowController.WindowOpened += ShowItemChange_WindowOpened;
                    WindowController.WindowOpening += ItemInformation_WindowOpening;
                    // A storage-to-equipment drag is recorded by
                    // InventorySystemRoot_EquipmentSlotChanged and confirmed by
                    // ShowItemChangeInventoryUpdated once the move succeeds.
                    InventorySystemRoot.EquipmentSlotChanged += InventorySystemRoot_EquipmentSlotChanged;
                    LT.Game.MoveInventoryItemCompleted += ShowItemChangeInventoryUpdated;
                    LT.InventorySystemRoot.ForcedSlotToClick =
                        GameObject.Find("100_Slot_Inventory").transform.GetComponent<InventorySystemDragDropSlot>();
                    MarkToClickObject(GameObject.Find("100_Slot_Inventory").transform, MarkerPosition.RightToLeft,
                        Vector3.right * 0.2f, 0.2f, 0.4f);
                }
                break;
            case 7:
                InventorySystemRoot.EquipmentSlotChanged -= InventorySystemRoot_EquipmentSlotChanged;
                WindowController.WindowOpened -= ShowItemChange_WindowOpened;
                StopMarking();

                LT.CommonUIController.CloseButton.gameObject.SetActive(false);
                // ShowItemChange_WindowClosed runs point 8 on the next window close of any kind.
                WindowController.WindowClosed += ShowItemChange_WindowClosed;
                // If the equip button is not active, point 8 runs now. As at point 6, the
                // increment, the nested call, the decrement and the closing increment leave the
                // point at 9.
                if (GameObject.Find("Button_ItemInfo_Equip") != null)
                {
                    MarkToClickObject(GameObject.Find("Button_ItemInfo_Equip").transform, MarkerPosition.RightToLeft,
                        Vector3.down * 0.1f, 0.2f, 0.4f);
                }
                else
                {
                    CurrentTutorialStepPoint ++;
                    ProceedToNextStep();
                    CurrentTutorialStepPoint --;
                }
                break;
            case 8:
                WindowController.WindowClosed -= ShowItemChange_WindowClosed;
                LT.InventorySystemRoot.ForcedSlotToClick = null;

                StopMarking();

                // Passing false saves the current step value rather than the next one.
                SaveTutorialData(false);
                LT.CanChangeItem = true;
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_6, TutorialInstructionInstructors.OldMan, true);
                break;
            case 9:
                TutorialInstructions.RemoveFromScene();

                LT.CommonUIController.BackButton.SetActive(true);
                LT.InventorySystemRoot.DisableSlotClick = true;
                LT.InventorySystemRoot.DisableDragDrop = true;
                LT.CanChangeItem = false;

                LT.VaultController.DisableVaultOperations = true;
                // The back button is marked, and ShowItemChange_MainMenuEnabled runs point 10 when
                // the main menu becomes active.
                MarkToClickObject(LT.CommonUIController.BackButton.transform, MarkerPosition.RightToLeft, Vector3.right * 0.2f, 0.2f, 0.4f);
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = false;
                LT.ActiveWindowChanged += ShowItemChange_MainMenuEnabled;

                break;
            case 10:
                // Drops the point 6 listeners that may still be subscribed, depending on which
                // route led here.
                WindowController.WindowOpened -= ShowItemChange_WindowOpened;
                InventorySystemRoot.EquipmentSlotChanged -= InventorySystemRoot_EquipmentSlotChanged;
                LT.Game.MoveInventoryItemCompleted -= ShowItemChangeInventoryUpdated;

                LT.InventorySystemRoot.DisableSlotClick = false;
                LT.InventorySystemRoot.DisableDragDrop = false;
                LT.CanChangeItem = true;
                LT.VaultController.DisableVaultOperations = false;
                LT.VaultController.InventorySlotsContainer.parent.GetComponent<UIScrollView>().enabled = true;

                StopMarking();

                SaveTutorialData();
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                CurrentTutorialStepPoint = 0;
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                LT.InventorySystemRoot.ForcedSlotToClick = null;
                ProceedToNextStep();
                return;
        }
        CurrentTutorialStepPoint++;
    }

    private void ShowItemChange_WindowClosed(WindowData window)
    {
        WindowController.WindowClosed -= ShowItemChange_WindowClosed;

        ProceedToNextStep();
    }

    /// <summary>
    /// Only the vault comparison and item information windows advance. This listener stays
    /// subscribed here; point 7 and the two inventory handlers remove it.
    /// </summary>
    private void ShowItemChange_WindowOpened(WindowData window)
    {
        Debug.Log(window.WindowIdentifier);
        if (window.WindowIdentifier != WindowIdentifiers.VaultItemComparison && window.WindowIdentifier != WindowIdentifiers.VaultItemInfo)
            return;
        ProceedToNextStep();
    }

    /// <summary>
    /// Records whether the latest slot change moved an item from storage into equipment, and only
    /// that case removes the two listeners. Any other move clears the flag.
    /// </summary>
    private void InventorySystemRoot_EquipmentSlotChanged(InventorySystemDragDropSlot dragged, InventorySystemDragDropSlot target)
    {
        if (dragged.SlotType == SlotTypes.Storage && target.SlotType == SlotTypes.Equipment)
        {
            InventorySystemRoot.EquipmentSlotChanged -= InventorySystemRoot_EquipmentSlotChanged;
            WindowController.WindowOpened -= ShowItemChange_WindowOpened;
            _equipmentSlotChanged = true;
        }
        else
        {
            _equipmentSlotChanged = false;
        }
    }

    /// <summary>
    /// Confirms the drag route. A successful move after a storage-to-equipment change runs the next
    /// point; anything else subscribes all three listeners again so the player can try once more.
    /// </summary>
    private void ShowItemChangeInventoryUpdated(bool isSuccessful)
    {
        LT.Game.MoveInventoryItemCompleted -= ShowItemChangeInventoryUpdated;
        WindowController.WindowOpened -= ShowItemChange_WindowOpened;
        InventorySystemRoot.EquipmentSlotChanged -= InventorySystemRoot_EquipmentSlotChanged;
        if (isSuccessful && _equipmentSlotChanged)
        {
            this.ProceedToNextStep();
        }
        else
        {
            WindowController.WindowOpened += ShowItemChange_WindowOpened;
            InventorySystemRoot.EquipmentSlotChanged += InventorySystemRoot_EquipmentSlotChanged;
            LT.Game.MoveInventoryItemCompleted += ShowItemChangeInventoryUpdated;
        }
    }

    /// <summary>
    /// Shared with Upgrade_an_Item: clears the forced avatar icon and runs the next point when the
    /// active hero changes.
    /// </summary>
    private void ShowItemChange_ActiveHeroChanged()
    {
        AvatarPanelController.ActiveHeroChanged -= ShowItemChange_ActiveHeroChanged;
        LT.CommonUIController.AvatarPanelController.ForcedAvatarIconToClick = null;
        this.ProceedToNextStep();
    }

    /// <summary>
    /// Shared with Upgrade_an_Item; only the Vault window advances.
    /// </summary>
    private void ShowItemChange_VaultEnabled(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Vault)
        {
            LT.ActiveWindowChanged -= ShowItemChange_VaultEnabled;

            this.ProceedToNextStep();
        }
    }

    private void ShowItemChange_MainMenuEnabled(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.MainMenu)
        {
            LT.ActiveWindowChanged -= ShowItemChange_MainMenuEnabled;

            this.ProceedToNextStep();
        }
    }

    /// <summary>
    /// Teaches upgrading an item. Point 3 picks a party hero with gear, preferring the Mage, and
    /// point 4 marks that hero's weapon slot or first filled gear slot. Points 5 to 7 go through
    /// the upgrade window and wait for the upgrade results. Point 9 restores input and waits for
    /// the main menu.
    /// </summary>
    private void ProcessTutorial_UpgradeAnItem()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                // The first parallax layer is put back at the origin before the vault button is
                // marked.
                GameObject.Find("ParallaxLayer_1").transform.localPosition = Vector3.zero;

                TutorialInstructions.RemoveFromScene();
                MarkToClickObject(LT.MainMenuController.VaultButton.transform, MarkerPosition.LeftToRight, 0.2f, 0.4f);

                LT.ForcedWindow = LegendaryTeamWindows.Vault;
                ParallaxManager.DisableDrag = true;

                LT.ActiveWindowChanged += ShowItemChange_VaultEnabled;
                break;
            case 2:
                StopMarking();
                InventorySystemRoot.DisableSlotClick = true;

                LT.CommonUIController.BackButton.SetActive(false);

                TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_2, TutorialInstructionInstructors.OldMan, true);
                break;
            case 3:
                TutorialInstructions.RemoveFromScene();
                InventorySystemRoot.DisableDragDrop = true;
                InventorySystemRoot.DisableSlotClick = true;

                LT.VaultController.DisableVaultOperations = true;

                // With no Mage in the party, the search starts at index 0; otherwise it starts at
                // the last avatar icon index whose HeroId is 4.
                if (LT.HeroesOnParty.Find(h => h.Character.CharacterType == CharacterData.CharacterTypes.Mage) == null)
                {
                    _heroId = 0;
                }
                else
                {
                    for (var i = 0; i < LT.CommonUIController.AvatarPanelController.AvatarIcons.Length; i++)
                    {
                        var icon = LT.CommonUIController.AvatarPanelController.AvatarIcons[i];
                        if (icon.HeroId == 4) //Mage id
                            _heroId = i;
                    }
                }

                //Find a hero which has at least one item
                _isHeroHaveItem = FindHero();

                if (_isHeroHaveItem)
                {
                    AvatarPanelController.ActiveHeroChanged += ShowItemChange_ActiveHeroChanged;
                    // The avatar icon at that index becomes ForcedAvatarIconToClick and is marked;
                    // ShowItemChange_ActiveHeroChanged clears it and runs point 4 when the active
                    // hero changes.
                    var index = LT.HeroesOnParty.IndexOf(LT.HeroesOnParty[_heroId]);

                    LT.CommonUIController.AvatarPanelController.ForcedAvatarIconToClick =
                        LT.CommonUIController.AvatarPanelController.AvatarIcons[index];
                    MarkToClickObject(LT.CommonUIController.AvatarPanelController.AvatarIcons[index].transform,
                        MarkerPosition.BottomToTop, Vector3.down * 0.15f, 0.2f, 0.4f);
                }
                else
                {
                    // When no hero qualifies, the point becomes 8 and the step is set to
                    // Upgrade_an_Item before a nested call runs point 8 and increments to 9. The
                    // decrement and the closing increment leave 9, so the final text shows and the
                    // next request runs the cleanup.
                    CurrentTutorialStepPoint = 8;
                    CurrentTutorialStep = TutorialSteps.Upgrade_an_Item;
                    ProceedToNextStep();
                    CurrentTutorialStepPoint--;
                }
                break;
            case 4:
                StopMarking();
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = true;
                InventorySystemRoot.DisableSlotClick = false;

                var hero = LT.HeroesOnParty[_heroId];
                byte i2 = 0;
                // The weapon slot is preferred. Otherwise the loop stops at the first ItemTypes
                // value from 0 to 5 with a non-null gear entry, or ends at 6. The slot object is
                // found by a name made of that value plus one, an underscore and the ItemTypes
                // name; value 2, for example, gives 3_ followed by the name of ItemTypes value 2.
                if (hero.Gear.ContainsKey(ItemData.ItemTypes.Weapon) && hero.Gear[ItemData.ItemTypes.Weapon] != null)
                {
                    i2 = (byte) ItemData.ItemTypes.Weapon;
                }
                else
                {
                    for (; i2 < 6; i2++)
                    {
                        if (hero.Gear.ContainsKey((ItemData.ItemTypes) i2) && hero.Gear[(ItemData.ItemTypes) i2] != null
                            )
                            break;
                    }
                }
                LT.InventorySystemRoot.ForcedSlotToClick =
                    GameObject.Find(i2 + 1 + "_" + (ItemData.ItemTypes) i2).transform.GetComponent
                        <InventorySystemDragDropSlot>();
                // UpgradeAnItem_WindowOpening clears the pointer as the item window opens, and
                // UpgradeAnItem_WindowOpened runs point 5.
                WindowController.WindowOpening += UpgradeAnItem_WindowOpening;
                WindowController.WindowOpened += UpgradeAnItem_WindowOpened;

                MarkToClickObject(InventorySystemRoot.ForcedSlotToClick.transform, MarkerPosition.RightToLeft,
                    Vector3.right * 0.15f, 0.2f, 0.4f);
                break;
            case 5:
                if (FindObjectOfType<Button_Vault_OpenUpgrade>() != null)
                {
                    MarkToClickObject(FindObjectOfType<Button_Vault_OpenUpgrade>().transform, MarkerPosition.RightToLeft,
                        Vector3.down * 0.05f, 0.2f, 0.4f);
                }
                LT.CommonUIController.CloseButton.SetActive(false);

                // Subscribed again so that the upgrade window's opening runs point 6.
                WindowController.WindowOpened += UpgradeAnItem_WindowOpened;
                break;
            case 6:
                StopMarking();

                MarkToClickObject(GameObject.Find("Button_Upgrade_Blessed").transform, MarkerPosition.BottomToTop, Vector3.down * 0.25f, 0.2f, 0.4f);
                LT.CommonUIController.CloseButton.SetActive(false);

                // Game_UpgradeItemCompleted runs point 7 whether or not the upgrade succeeded.
                // Point 7 then waits for VaultController's ItemUpgradeCompleted before point 8
                // runs.
                LT.Game.UpgradeItemCompleted += Game_UpgradeItemCompleted;
                break;
            case 7:
                StopMarking();

                VaultController.ItemUpgradeCompleted += Instance_ItemUpgradeCompleted;
                break;
            case 8:
                StopMarking();

                SaveTutorialData();
                TutorialInstructions.Initialize(Loc.Tutorial_UpgradeAnItem_3, TutorialInstructionInstructors.OldMan, true);
                LT.CommonUIController.BackButton.SetActive(true);
                LT.VaultController.DisableVaultOperations = false;
                InventorySystemRoot.DisableSlotClick = false;
                WindowController.Instance.CloseChildWindow(WindowIdentifiers.VaultItemUpgrade);
                break;
            case 9:
                TutorialInstructions.RemoveFromScene();

                LT.CommonUIController.CloseButton.SetActive(true);
                LT.InventorySystemRoot.ForcedSlotToClick = null;
                InventorySystemRoot.DisableDragDrop = false;
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = false;

                LT.ForcedWindow = LegendaryTeamWindows.None;
                ParallaxManager.DisableDrag = false;

                LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;

                // The step advances without a dispatch; LevelLoader_MainMenuEnabled starts the
                // next step at point 0 on the main menu.
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                CurrentTutorialStepPoint = 0;
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                return;
        }
        CurrentTutorialStepPoint++;
    }

    private void UpgradeAnItem_WindowOpening(WindowData window)
    {
        WindowController.WindowOpening -= UpgradeAnItem_WindowOpening;

        StopMarking();
    }

    /// <summary>
    /// One-shot: the next window opening of any kind runs the next point.
    /// </summary>
    private void UpgradeAnItem_WindowOpened(WindowData window)
    {
        WindowController.WindowOpened -= UpgradeAnItem_WindowOpened;
        ProceedToNextStep();
    }

    /// <summary>
    /// Searches HeroesOnParty from _heroId upward for a hero whose first filled gear slot has an
    /// active slot object, recursing with _heroId + 1. Past the end of the party, it re-enables
    /// slot clicks, steps _heroId back by one and returns false. Example: with three heroes and a
    /// start of 1, heroes 1 and 2 are tried, and if neither matches, _heroId ends at 2.
    /// </summary>
    private bool FindHero()
    {
        if (LT.HeroesOnParty.Count <= _heroId)
        {
            LT.InventorySystemRoot.DisableSlotClick = false;
            _heroId--;
            return false;
        }
        var hero = LT.HeroesOnParty[_heroId];

        byte i = 0;
        for (; i < 6; i++)
        {
            if (hero.Gear.ContainsKey((ItemData.ItemTypes) i) && hero.Gear[(ItemData.ItemTypes) i] != null)
                break;
        }
        if (GameObject.Find(i + 1 + "_" + ((ItemData.ItemTypes) i)) != null)
            return true;
        _heroId++;
        return FindHero();
    }

    /// <summary>
    /// Adds 20 crystals locally and refreshes the currency panel. In OfflineMode the user data is
    /// serialized; otherwise PostDebugAddResourcesRequest is sent with 0 and 20.
    /// </summary>
    private void AddCrystal()
    {
        LT.UserData.Crystal += 20;
        LT.CommonUIController.ReloadCurrencyPanel();

        if (LT.Game is OfflineMode)
        {
            var offlineMode = (OfflineMode)LT.Game;
            offlineMode.SerializeUserData();
        }
        else
        {
            PhotonGameClient.Instance.PostDebugAddResourcesRequest(0, 20);
        }
    }

    private void Game_UpgradeItemCompleted(bool arg1, CharacterData.CharacterTypes arg2, ItemData.ItemTypes arg3, PaymentTypes paymentType)
    {
        LT.Game.UpgradeItemCompleted -= Game_UpgradeItemCompleted;

        this.ProceedToNextStep();
    }

    /// <summary>
    /// Shows the close button again and runs point 8, whatever the upgrade result.
    /// </summary>
    private void Instance_ItemUpgradeCompleted(bool isSuccessful)
    {
        VaultController.ItemUpgradeCompleted -= Instance_ItemUpgradeCompleted;
        LT.CommonUIController.CloseButton.SetActive(true);
        this.ProceedToNextStep();
    }

    private void Instance_UpgradePanelEnabled()
    {
        this.ProceedToNextStep();
    }

    /// <summary>
    /// Waits until map 4 has been reached. Every call blocks menu dragging and clears ForcedWindow.
    /// Point 0 marks the portal, point 1 waits for a win that brings MaxAchievedMapId to 4 or more,
    /// and point 2 advances the step, which the main menu then dispatches.
    /// </summary>
    private void ProcessTutorial_WaitForBossFight()
    {
        ParallaxManager.DisableDrag = true;

        LT.ForcedWindow = LegendaryTeamWindows.None;

        switch (CurrentTutorialStepPoint)
        {
            case 0:
                MarkToClickObject(LT.MainMenuController.PortalButton.transform, MarkerPosition.LeftToRight, 0.2f, 0.4f);
                LT.ActiveWindowChanged += WaitForBossFight_PortalOpened;
                break;
            case 1:
                LT.Game.EndStageCompleted += EndStageCompleted_WaitForBoss;
                break;
            case 2:
                // Below map 4 this returns without incrementing, so point 2 runs again on the next
                // call.
                if (LT.UserData.MaxAchievedMapId < 4)
                    return;

                SaveTutorialData();
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
                CurrentTutorialStepPoint = 0;
                return;
        }
        CurrentTutorialStepPoint++;
    }

    private void WaitForBossFight_PortalOpened(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Map)
        {
            LT.ActiveWindowChanged -= WaitForBossFight_PortalOpened;
            ProceedToNextStep();
        }
        else if (window == LegendaryTeamWindows.MainMenu)
        {
            MarkToClickObject(LT.MainMenuController.PortalButton.transform, MarkerPosition.LeftToRight, 0.2f, 0.4f);
        }
    }

    /// <summary>
    /// Losses, and wins that leave MaxAchievedMapId below 4, keep the subscription.
    /// </summary>
    private void EndStageCompleted_WaitForBoss(bool issuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool ishighscore, int time, bool isItemWaiting)
    {
        if (issuccessful && LT.UserData.MaxAchievedMapId >= 4)
        {
            LT.Game.EndStageCompleted -= EndStageCompleted_WaitForBoss;

            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Same pattern as Wait_for_Boss_Fight, with an opening text and map 9. The point is set to -1
    /// before the closing increment, so the next step begins at point 0 when the main menu is
    /// active.
    /// </summary>
    private void ProcessTutorial_WaitForSecondBossFight()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_WaitForSecondBossFight_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                TutorialInstructions.RemoveFromScene();

                LT.Game.EndStageCompleted += EndStageCompleted_WaitForSecondBoss;
                break;
            case 2:
                if (LT.UserData.MaxAchievedMapId < 9)
                    return;

                SaveTutorialData();
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                LT.CurrentTutorialStep = this.CurrentTutorialStep;

                LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
                CurrentTutorialStepPoint = -1;
                break;
        }
        CurrentTutorialStepPoint++;
    }

    private void EndStageCompleted_WaitForSecondBoss(bool issuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool ishighscore, int time, bool isItemWaiting)
    {
        if (issuccessful && LT.UserData.MaxAchievedMapId >= 9)
        {
            LT.Game.EndStageCompleted -= EndStageCompleted_WaitForSecondBoss;

            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Waits for map 5. Point 1 subscribes the stage handler, which jumps straight to point 5 on a
    /// qualifying win. After two losses with map 4 reached, it runs point 2 once instead. That path
    /// waits for the main menu, shows a boss hint at point 3 and clears it at point 4. Point 5
    /// advances the step if map 5 has been reached.
    /// </summary>
    private void ProcessTutorial_WaitForSecondContinentUnlocked()
    {
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_WaitForSecondContinentUnlocked_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                LT.ForcedWindow = LegendaryTeamWindows.None;
                TutorialInstructions.RemoveFromScene();

                ParallaxManager.DisableDrag = false;

                LT.Game.EndStageCompleted += EndStageCompleted_WaitForSecondContinentUnlocked;
                // MapEnabled only unsubscribes itself when the map opens; it never advances.
                LT.ActiveWindowChanged += MapEnabled;
                break;
            case 2:
                LT.ActiveWindowChanged += MainMenuEnabled;
                break;
            case 3:
                TutorialInstructions.Initialize(Loc.Tutorial_WaitForSecondContinentUnlocked_2, TutorialInstructionInstructors.OldMan, true);
                // The defeat counter is reset here, but _isBossDefeatInfoGiven stays true, so the
                // stage handler stops counting losses.
                BossFightDefeatCount = 0;
                break;
            case 4:
                TutorialInstructions.RemoveFromScene();
                break;
            case 5:
                if (LT.UserData.MaxAchievedMapId < 5)
                    return;

                SaveTutorialData();

                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                CurrentTutorialStepPoint = 0;

                LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;

                return;
        }
        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// A win that reaches map 5 sets the point to 5, whatever it was, and runs the step's closing
    /// point. A loss with map 4 reached counts toward the hint, and the second such loss runs the
    /// next point, normally point 2. Example: losses one and two raise BossFightDefeatCount to 1
    /// and 2, and the second triggers the hint.
    /// </summary>
    private void EndStageCompleted_WaitForSecondContinentUnlocked(bool issuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool ishighscore, int time, bool isItemWaiting)
    {
        if (issuccessful && LT.UserData.MaxAchievedMapId >= 5)
        {
            LT.Game.EndStageCompleted -= EndStageCompleted_WaitForSecondContinentUnlocked;
            CurrentTutorialStepPoint = 5;
            ProceedToNextStep();
        }
        else if (!issuccessful && LT.UserData.MaxAchievedMapId >= 4 && !_isBossDefeatInfoGiven)
        {
            BossFightDefeatCount++;
            if (BossFightDefeatCount >= 2)
            {
                _isBossDefeatInfoGiven = true;
                this.ProceedToNextStep();
            }
        }
    }

    /// <summary>
    /// Used by point 2 of the continent step; only MainMenu advances.
    /// </summary>
    private void MainMenuEnabled(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.MainMenu)
        {
            LT.ActiveWindowChanged -= MainMenuEnabled;

            ProceedToNextStep();
        }
    }

    private void MapEnabled(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Map)
        {
            LT.ActiveWindowChanged -= MapEnabled;
        }
    }


    /// <summary>
    /// First war: text, portal, waypoint 101, then a win. After a loss, DefeatActiveWindowChanged
    /// restarts the step from point 0 when the main menu comes back. Point 4 advances the step with
    /// the point at -1 and dispatches it at once, so a next step with a -1 case shows its extra
    /// text.
    /// </summary>
    private void ProcessTutorial_WinFirstWar()
    {
        ParallaxManager.DisableDrag = true;
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_WinFirstWar_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                TutorialInstructions.RemoveFromScene();
                LT.ActiveWindowChanged += PortalOpened;
                MarkToClickObject(LT.MainMenuController.PortalButton.transform, MarkerPosition.LeftToRight, 0.2f, 0.4f);

                LT.ForcedWindow = LegendaryTeamWindows.Map;
                break;
            case 2:
                LT.ForcedWindow = LegendaryTeamWindows.None;
                LT.CommonUIController.BackButton.gameObject.SetActive(false);
                // ChooseDifficultyMode_WindowOpening clears the pointer when the next window
                // starts opening, and ChooseDifficultyMode_WindowOpened runs point 3.
                WindowController.WindowOpening += ChooseDifficultyMode_WindowOpening;
                WindowController.WindowOpened += ChooseDifficultyMode_WindowOpened;
                // Without the flag object no pointer is shown, but the window listeners are still
                // in place.
                var go = GameObject.Find("Waypoint_101/SpriteFlag");
                if (go != null)
                    StartCoroutine(ShowPointFinger(go.transform, Vector3.right * 0.1f));

                break;
            case 3:
                LT.Game.EndStageCompleted += Tutorial_WinFirstWarEndStageCompleted;

                break;
            case 4:
                SaveTutorialData();
                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                CurrentTutorialStepPoint = -1;
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                this.ProceedToNextStep();
                return;
        }
        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// A win drops the defeat listener and this handler, saves the next step right away and lets
    /// LevelLoader_MainMenuEnabled run point 4 on the main menu. A loss keeps this handler and adds
    /// DefeatActiveWindowChanged.
    /// </summary>
    private void Tutorial_WinFirstWarEndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting)
    {
        if (isSuccessful)
        {
            LT.ActiveWindowChanged -= DefeatActiveWindowChanged;
            LT.Game.EndStageCompleted -= Tutorial_WinFirstWarEndStageCompleted;
            SaveTutorialData();

            LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
        }
        else
        {
            LT.ActiveWindowChanged += DefeatActiveWindowChanged;
        }
    }

    /// <summary>
    /// After a lost war, the first main menu activation drops the stage listener of whichever war
    /// step is current, sets the point to 0 and runs the step again from its first text.
    /// </summary>
    private void DefeatActiveWindowChanged(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.MainMenu)
        {
            LT.ActiveWindowChanged -= DefeatActiveWindowChanged;
            if (CurrentTutorialStep == TutorialSteps.Wait_for_First_War)
            {
                LT.Game.EndStageCompleted -= Tutorial_WinFirstWarEndStageCompleted;
            }
            else if (CurrentTutorialStep == TutorialSteps.Wait_for_Second_War)
            {
                LT.Game.EndStageCompleted -= Tutorial_EndStageCompleted;
            }

            CurrentTutorialStepPoint = 0;
            this.ProceedToNextStep();
        }
    }

    /// <summary>
    /// One-shot on the next window opening of any kind: hides the window's close button and the map
    /// back button, then runs the next point.
    /// </summary>
    private void ChooseDifficultyMode_WindowOpened(WindowData window)
    {
        WindowController.WindowOpened -= ChooseDifficultyMode_WindowOpened;

        WindowController.Instance.CloseButtonTransform.gameObject.SetActive(false);
        LT.MapController.BackButton.gameObject.SetActive(false);

        ProceedToNextStep();
    }

    private void ChooseDifficultyMode_WindowOpening(WindowData windowData)
    {
        WindowController.WindowOpening -= ChooseDifficultyMode_WindowOpening;

        StopMarking();
    }

    /// <summary>
    /// Marks the target after 0.1 seconds, right to left, with a travel of 0.1 instead of the
    /// default 0.2.
    /// </summary>
    private IEnumerator ShowPointFinger(Transform target, Vector3 offset)
    {
        yield return new WaitForSeconds(0.1f);
        MarkToClickObject(target, MarkerPosition.RightToLeft, offset, 0.1f, 0.4f);
    }

    /// <summary>
    /// Second war, at waypoint 103. A win on map 2 runs point 4 at once, which saves and advances
    /// without dispatching, and LevelLoader_MainMenuEnabled then starts the next step at point 0. A
    /// win on another map runs point 4 only when the main menu comes back.
    /// </summary>
    private void ProcessTutorial_WinSecondWar()
    {
        ParallaxManager.DisableDrag = true;
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                TutorialInstructions.Initialize(Loc.Tutorial_WinSecondWar_1, TutorialInstructionInstructors.OldMan, true);
                break;
            case 1:
                TutorialInstructions.RemoveFromScene();

                LT.ForcedWindow = LegendaryTeamWindows.Map;
                LT.ActiveWindowChanged += PortalOpened;
                MarkToClickObject(LT.MainMenuController.PortalButton.transform, MarkerPosition.LeftToRight, 0.2f, 0.4f);
                break;

            case 2:
                LT.ForcedWindow = LegendaryTeamWindows.None;
                WindowController.WindowOpened += ChooseDifficultyMode_WindowOpened;
                WindowController.WindowOpening += ChooseDifficultyMode_WindowOpening;
                StartCoroutine(ShowPointFinger(GameObject.Find("Waypoint_103/SpriteFlag").transform, Vector2.right * 0.1f));
                break;
            case 3:
                LT.Game.EndStageCompleted += Tutorial_EndStageCompleted;
                break;
            case 4:
                SaveTutorialData();

                CurrentTutorialStep = (TutorialSteps)((int)CurrentTutorialStep + 1);
                CurrentTutorialStepPoint = 0;
                LT.CurrentTutorialStep = this.CurrentTutorialStep;
                return;
        }
        CurrentTutorialStepPoint++;
    }

    /// <summary>
    /// Stage handler for Wait_for_Second_War; DefeatActiveWindowChanged removes it when that step
    /// is current.
    /// </summary>
    private void Tutorial_EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting)
    {
        if (isSuccessful)
        {
            LT.ActiveWindowChanged -= DefeatActiveWindowChanged;
            LT.Game.EndStageCompleted -= Tutorial_EndStageCompleted;
            if (LT.UserData.LastPlayedMapId == 2)
            {
                ProceedToNextStep();
            }
            LT.ActiveWindowChanged += LevelLoader_MainMenuEnabled;
        }
        else
        {
            LT.ActiveWindowChanged += DefeatActiveWindowChanged;
        }
    }

    /// <summary>
    /// Runs before any step. It stores LegendaryTeam.Instance in the static LT, registers this
    /// controller on it and hooks the instruction window's next-text request to ProceedToNextStep.
    /// It also caches the menu parallax manager and the inventory root that the step handlers use.
    /// </summary>
    private void Awake()
    {
        LT = LegendaryTeam.Instance;
        LT.TutorialController = this;
        Window_Tutorial_TutorialInstructions.NextTutorialTextIsAsked += NextTutorialTextIsAsked;
        ParallaxManager = LT.MainMenuController.MenuParallaxManager;
        InventorySystemRoot = LT.InventorySystemRoot;
        BossFightDefeatCount = 0;
    }

    /// <summary>
    /// The skip button starts hidden each time the controller is enabled, and the start of any pan
    /// animation clears the pointer.
    /// </summary>
    private void OnEnable()
    {
        SkipButtonTransform.gameObject.SetActive(false);
        LT.PanAnimation.AnimationStarted += PanAnimationAnimationStarted;
    }

    /// <summary>
    /// Disabling the controller, as SkipTutorialQuestion does, removes the step listeners named in
    /// DeactiveAllListeners.
    /// </summary>
    private void OnDisable()
    {
        LT.PanAnimation.AnimationStarted -= PanAnimationAnimationStarted;
        DeactiveAllListeners();
    }

    /// <summary>
    /// Resumes from LT.CurrentTutorialStep at point 0. Steps that take place in one window have
    /// that window forced first, all other steps get None, and then the first point is dispatched.
    /// </summary>
    public void Start()
    {
        gameObject.SetActive(true);
        CurrentTutorialStepPoint = 0;
        CurrentTutorialStep = LT.CurrentTutorialStep;

        switch (CurrentTutorialStep)
        {
            case TutorialSteps.Give_Basic_Map_Info:
            case TutorialSteps.Wait_for_First_War:
                LT.ForcedWindow = LegendaryTeamWindows.Map;
                break;
            case TutorialSteps.Learn_Skill:
                LT.ForcedWindow = LegendaryTeamWindows.Skills;
                break;
            case TutorialSteps.Show_Item_Change:
            case TutorialSteps.Upgrade_an_Item:
                LT.ForcedWindow = LegendaryTeamWindows.Vault;
                break;
            case TutorialSteps.Show_Item_Buy_Sell:
                LT.ForcedWindow = LegendaryTeamWindows.Armory;
                break;
            case TutorialSteps.Recruit_a_Hero:
                LT.ForcedWindow = LegendaryTeamWindows.Consul;
                break;
            default:
                LT.ForcedWindow = LegendaryTeamWindows.None;
                break;
        }

        ProceedToNextStep();
    }

    private void PanAnimationAnimationStarted()
    {
        StopMarking();
    }

    private void NextTutorialTextIsAsked()
    {
        ProceedToNextStep();
    }

    /// <summary>
    /// Central dispatcher that every listener calls. While the daily reward screen is open on the
    /// main menu, outside Give_Basic_Map_Info, it takes a detour: it removes the instruction text,
    /// marks the collect button, and lets CollectRewardsCompleted call back here later, so the
    /// pending point runs instead of being skipped. A step with no case in the switch does nothing.
    /// </summary>
    public void ProceedToNextStep()
    {
        if (LT.IsDailyRewardScreenOpened && LT.CurrentWindow == LegendaryTeamWindows.MainMenu && CurrentTutorialStep != TutorialSteps.Give_Basic_Map_Info)
        {
            TutorialInstructions.RemoveFromScene();
            LT.Game.CollectRewardsCompleted += CollectRewardsCompleted;

            var collectButton = FindObjectOfType<Button_DailyReward_Collect>();
            // The collect button may not be present, but the collection listener is added either
            // way.
            if (collectButton != null)
            {
                MarkToClickObject(collectButton.transform, MarkerPosition.BottomToTop, 0.2f, 0.4f);
            }
            return;
        }

        switch (CurrentTutorialStep)
        {
            case TutorialSteps.Give_First_Information:
                ProcessTutorial_GiveFirstInformation();
                break;
            case TutorialSteps.Rescue_Priest:
                ProcessTutorial_RescuePriest();
                break;
            case TutorialSteps.Give_Basic_Map_Info:
                ProcessTutorial_GiveBasicMapInfo();
                break;
            case TutorialSteps.Wait_for_First_War:
                ProcessTutorial_WinFirstWar();
                break;
            case TutorialSteps.Show_Item_Change:
                ProcessTutorial_ShowItemChange();
                break;
            case TutorialSteps.Wait_for_Second_War:
                ProcessTutorial_WinSecondWar();
                break;
            case TutorialSteps.Recruit_a_Hero:
                ProcessTutorial_RecruitAHero();
                break;
            case TutorialSteps.Collect_Achievements:
                ProcessTutorial_CollectAchievements();
                break;
            case TutorialSteps.Show_Item_Buy_Sell:
                ProcessTutorial_ShowItemBuySell();
                break;
            case TutorialSteps.Wait_for_Boss_Fight:
                ProcessTutorial_WaitForBossFight();
                break;
            case TutorialSteps.Learn_Skill:
                ProcessTutorial_LearnSkill();
                break;
            case TutorialSteps.Upgrade_an_Item:
                ProcessTutorial_UpgradeAnItem();
                break;
            case TutorialSteps.Give_Boss_Information:
                ProcessTutorial_GiveBossInformation();
                break;
            case TutorialSteps.Wait_for_Second_Continent_Unlocked:
                ProcessTutorial_WaitForSecondContinentUnlocked();
                break;
            case TutorialSteps.Wait_for_Second_Boss_Fight:
                ProcessTutorial_WaitForSecondBossFight();
                break;
            case TutorialSteps.Done_for_V1:
                ProcessTutorial_DoneForV1();
                break;
            case TutorialSteps.Arena_Unlocked:
                ProcessTutorial_ArenaUnlocked();
                break;
            case TutorialSteps.Normal_Mode_Completed:
                ProcessTutorial_NormalModeCompleted();
                break;
            case TutorialSteps.Heroic_Mode_Completed:
                ProcessTutorial_HeroicModeCompleted();
                break;
            case TutorialSteps.Legendary_Mode_Completed:
                ProcessTutorial_LegendaryModeCompleted();
                break;
        }
    }

    /// <summary>
    /// Marks the target with no extra offset.
    /// </summary>
    private void MarkToClickObject(Transform targetObject, MarkerPosition placeOfMarker, float movementDistance = 0.2f, float animationSpeed = 0.4f)
    {
        MarkToClickObject(targetObject, placeOfMarker, Vector3.zero, movementDistance, animationSpeed);
    }

    /// <summary>
    /// Places the pulsing pointer next to the target's BoxCollider, which the target must have for
    /// any of the four positions. The pointer sits away from the collider by the collider's size
    /// plus its center along the axis, plus half the pointer's width or height, scaled by 0.002 and
    /// padded by 0.05. Example for LeftToRight with a pointer width of 100, collider size X 50 and
    /// center 0: (50 + 50 + 0) * 0.002 + 0.05 = 0.25 to the left. The menu's drag state is saved
    /// and dragging is disabled until StopMarking.
    /// </summary>
    private void MarkToClickObject(Transform targetObject, MarkerPosition placeOfMarker, Vector3 offset, float movementDistance = 0.2f, float animationSpeed = 0.4f)
    {
        IsMarking = true;

        Quaternion rotation;
        Vector3 amount;
        // The camera's orthographic size, capped at 1, scales the animation speed below.
        float sizeFactor = LT.Camera.orthographicSize;
        if (sizeFactor >= 1f)
            sizeFactor = 1f;

        BoxCollider targetCollider = targetObject.GetComponent<BoxCollider>();

        switch (placeOfMarker)
        {
            case MarkerPosition.LeftToRight:
                rotation = Quaternion.Euler(0f, 0f, 0f);
                amount = new Vector3(-movementDistance, 0f, 0f);
                offset += new Vector3(
                    -((PointerSprite.width / 2 + targetCollider.size.x + targetCollider.center.x) * 0.002f + 0.05f),
                    targetCollider.center.y * 0.002f, 0f);
                break;
            case MarkerPosition.RightToLeft:
                rotation = Quaternion.Euler(180f, 0f, 180f);
                amount = new Vector3(movementDistance, 0f, 0f);
                offset += new Vector3(
                    (PointerSprite.width / 2 + targetCollider.size.x + targetCollider.center.x) * 0.002f + 0.05f,
                    targetCollider.center.y * 0.002f, 0f);
                break;
            case MarkerPosition.TopToBottom:
                rotation = Quaternion.Euler(0f, 0f, -90f);
                amount = new Vector3(movementDistance, 0f, 0f);
                offset += new Vector3(targetCollider.center.x * 0.002f,
                    (PointerSprite.height / 2 + targetCollider.size.y + targetCollider.center.y) * 0.002f + 0.05f, 0f);
                break;
            case MarkerPosition.BottomToTop:
                rotation = Quaternion.Euler(0f, 0f, 90f);
                amount = new Vector3(-movementDistance, 0f, 0f);
                offset += new Vector3(targetCollider.center.x * 0.002f,
                    -((PointerSprite.height / 2 + targetCollider.size.y + targetCollider.center.y) * 0.002f + 0.05f), 0f);
                break;
            default:
                rotation = Quaternion.Euler(0f, 0f, 0f);
                amount = Vector3.zero;
                break;
        }

        PointerSprite.transform.rotation = rotation;
        PointerSprite.gameObject.SetActive(true);
        PointerSprite.transform.position = targetObject.position + offset;

        // At a size of 1 or more, the speed is animationSpeed; below that, it is animationSpeed *
        // size * 1.5. Example: a size of 0.5 and a speed of 0.4 give 0.3.
        float speed = sizeFactor >= 1f ? animationSpeed * sizeFactor : animationSpeed * sizeFactor * 1.5f;

        // MoveBy ping-pongs the pointer by amount, in the pointer's local space as iTween does by
        // default, so the rotation chosen above turns the X amount toward the target.
        iTween.MoveBy(PointerSprite.gameObject, iTween.Hash("amount", amount, "easeType", "easeInOutQuad", "loopType", "pingpong", "delay", 0f, "speed", speed));

        // The saved value is whatever DisableDrag holds at this call, so a second mark before
        // StopMarking saves the true set here.
        _oldParallaxSituation = LT.MainMenuController.MenuParallaxManager.DisableDrag;
        LT.MainMenuController.MenuParallaxManager.DisableDrag = true;

        ResumeMarking();
    }

    /// <summary>
    /// Restores the menu drag state saved by the last MarkToClickObject and clears iTween's shared
    /// tweens list, which is not limited to the pointer. Both the pointer and the marker holder are
    /// hidden.
    /// </summary>
    private void StopMarking()
    {
        LT.MainMenuController.MenuParallaxManager.DisableDrag = _oldParallaxSituation;
        iTween.Stop(ArrowSprite.gameObject);
        iTween.tweens.Clear();
        PointerSprite.gameObject.SetActive(false);
        MarkerHolderTransform.gameObject.SetActive(false);
        IsMarking = false;
    }

    /// <summary>
    /// If the pointer is active, hides it and disables its tween; otherwise does the same for the
    /// drag sprite. ResumeMarking reverses this, checking the sprites in the same order.
    /// </summary>
    public void PauseMarking()
    {
        if (PointerSprite.gameObject.activeInHierarchy)
        {
            PointerSprite.enabled = false;
            PointerSprite.transform.GetComponent<iTween>().enabled = false;
        }
        else if (DragSprite.gameObject.activeInHierarchy)
        {
            DragSprite.GetComponent<UISprite>().enabled = false;
            DragSprite.transform.GetComponent<iTween>().enabled = false;
        }
    }

    public void ResumeMarking()
    {
        if (PointerSprite.gameObject.activeInHierarchy)
        {
            PointerSprite.enabled = true;
            PointerSprite.transform.GetComponent<iTween>().enabled = true;
        }
        else if (DragSprite.gameObject.activeInHierarchy)
        {
            DragSprite.GetComponent<UISprite>().enabled = true;
            DragSprite.transform.GetComponent<iTween>().enabled = true;
        }
    }

    /// <summary>
    /// Loops the drag hand from one point toward the other at depth -1.4. The sprite is flipped 180
    /// degrees about Y when moving right, and because iTween's MoveBy works in local space by
    /// default, the X amount is always the negative distance. Example: from X 1 to X -2 gives
    /// rotation 0 and an X amount of -3; from X -2 to X 1 gives 180 and the same amount.
    /// </summary>
    private void StartDragAnimation(Vector3 from, Vector3 to, bool isBarPosition = false)
    {
        ResumeMarking();

        DragSprite.gameObject.SetActive(true);
        IsMarking = true;
        DragSprite.position = new Vector3(from.x, from.y, -1.4f);

        // With isBarPosition, the given end is ignored in favour of RescuePriestTargetVector +
        // (0.08, 0.1).
        if (isBarPosition)
            to = RescuePriestTargetVector + new Vector3(0.08f, 0.1f);

        DragSprite.rotation = Quaternion.Euler(0f, from.x - to.x > 0f ? 0f : 180f, 0f);

        iTween.MoveBy(DragSprite.gameObject, iTween.Hash("amount", new Vector3(-Mathf.Abs(to.x - from.x), to.y - from.y, 0f), "easeType", "easeInOutQuad", "loopType", "loop", "delay", 0f));

        ResumeMarking();
    }

    /// <summary>
    /// Clears iTween's shared tweens list, which is not limited to the drag sprite.
    /// </summary>
    private void StopDragAnimation()
    {
        DragSprite.gameObject.SetActive(false);
        IsMarking = false;
        iTween.tweens.Clear();
    }

    /// <summary>
    /// Saves progress as a step value: the current step plus one by default, or the current step
    /// when increment is false. Values whose low byte is 0 or 1 are not saved. The value is written
    /// to the PlayerPrefs key tutorial.json as a one-field JSON object. It is also sent to the
    /// server, but only when user data exists and its stored step is not above the value. Example:
    /// step 5 with increment writes 6.
    /// </summary>
    public void SaveTutorialData(bool increment = true)
    {
        int step = (int)CurrentTutorialStep;
        if (increment)
            step++;

        if ((byte)step <= 1)
            return;

        var json = new JSONObject();
        json.Add("CurrentTutorialStep", new JSONValue((double)step));
        PlayerPrefs.SetString("tutorial.json", json.ToString());

        if (LT.UserData != null && LT.UserData.CurrentTutorialStep <= (byte)step)
        {
            PhotonGameClient.Instance.PostSyncTutorialProgressRequest((TutorialSteps)(byte)step);
        }
    }

    /// <summary>
    /// Static entry point for skipping. Disabling the controller runs OnDisable, which drops the
    /// step listeners, and menu dragging is blocked on the main menu while the confirmation is
    /// open.
    /// </summary>
    public static void SkipTutorialQuestion()
    {
        LT.TutorialController.gameObject.SetActive(false);

        if (LT.CurrentWindow == LegendaryTeamWindows.MainMenu)
            LT.MainMenuController.MenuParallaxManager.DisableDrag = true;

        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, Loc.InformationScreen_SkipTutorialQuestion, 0, 0, string.Empty, false, string.Empty, string.Empty);
        LT.InformationScreenController.ConfirmationAnswerSelected += ConfirmationAnswerSelected;
    }

    /// <summary>
    /// On the main menu, dragging is re-enabled when skipping is confirmed and stays blocked
    /// otherwise. Without user data, confirming hides every hero transform before clearing heroes,
    /// party and user data, then opens account creation. With user data, the energy and currency
    /// panels come back. A refusal re-enables the controller.
    /// </summary>
    private static void ConfirmationAnswerSelected(bool isConfirmed)
    {
        Debug.LogWarning("Button_Tutorial_SkipTutorial: ConfirmationAnswerSelected -> " + isConfirmed);
        LT.InformationScreenController.ConfirmationAnswerSelected -= ConfirmationAnswerSelected;

        if (LT.CurrentWindow == LegendaryTeamWindows.MainMenu)
            LT.MainMenuController.MenuParallaxManager.DisableDrag = !isConfirmed;

        if (isConfirmed)
        {
            if (LT.UserData == null)
            {
                foreach (var heroPair in LT.Heroes)
                {
                    LT.CharacterTransforms[heroPair.Key].gameObject.SetActive(false);
                }

                LT.Heroes = null;
                LT.UserData = null;
                LT.HeroesOnParty.Clear();

                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);

                WindowController.Instance.OpenChildWindow(WindowIdentifiers.CreateAccount, true, false, VisibleResourceBars.None);
            }
            else
            {
                LT.ArrangeDragStatus(false, false);
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(true);
                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(true);
            }

            LT.SkipTutorial();
        }
        else
        {
            LT.TutorialController.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Removes step listeners by delegate. Removing a delegate that is not subscribed leaves the
    /// event unchanged, so this can be called at any point.
    /// </summary>
    public void DeactiveAllListeners()
    {
        LT.Game.CollectRewardsCompleted -= CollectRewardsCompleted;

        LT.ActiveWindowChanged -= WaitForBossFight_PortalOpened;
        LT.ActiveWindowChanged -= PortalOpened;
        LT.ActiveWindowChanged -= LevelLoader_MainMenuEnabled;
        LT.ActiveWindowChanged -= ShowItemChange_VaultEnabled;
        LT.ActiveWindowChanged -= RecruitAHero_ActiveWindowChanged;
        LT.ActiveWindowChanged -= LevelLoader_ArmoryEnabled;
        LT.ActiveWindowChanged -= LearnSkill_ActiveWindowChanged;
        LT.ActiveWindowChanged -= ShowItemChange_VaultEnabled;
        LT.ActiveWindowChanged -= MapEnabled;
        LT.ActiveWindowChanged -= RecruitAHero_PortalOpened;
        LT.ActiveWindowChanged -= ClaimAchievement_ActiveWindowChanged;

        LT.Game.EndStageCompleted -= Tutorial_WinFirstWarEndStageCompleted;
        LT.Game.EndStageCompleted -= Tutorial_EndStageCompleted;
        LT.Game.EndStageCompleted -= Tutorial_CollectAchievementsEndStageCompleted;
        LT.Game.EndStageCompleted -= Tutorial_NormalModeCompleteEndStageCompleted;
        LT.Game.EndStageCompleted -= Tutorial_LegendaryModeCompleteEndStageCompleted;
        LT.Game.EndStageCompleted -= Tutorial_HeroicModeCompleteEndStageCompleted;
        LT.Game.EndStageCompleted -= EndStageCompleted_WaitForBoss;
        LT.Game.EndStageCompleted -= EndStageCompleted_WaitForSecondBoss;
        LT.Game.EndStageCompleted -= EndStageCompleted_WaitForSecondContinentUnlocked;
        LT.Game.EndStageCompleted -= Tutorial_DoneForV1EndStageCompleted;

        LT.Game.MoveInventoryItemCompleted -= ShowItemChangeInventoryUpdated;
        LT.Game.RenewArmoryItemsCompleted -= Game_RenewArmoryItemsCompleted;
        LT.Game.BuyItemFromArmoryCompleted -= Game_BuyItemFromArmoryCompleted;

        LT.CommonUIController.OtherGuiButtonPressed -= CommonUIController_OtherGuiButtonPressed;

        AvatarPanelController.ActiveHeroChanged -= ShowItemChange_ActiveHeroChanged;
        AvatarPanelController.ActiveHeroChanged -= ShowItemChange_ActiveHeroChanged;

        WindowController.WindowOpened -= RecruitAHero_ChildWindowOpened;
        WindowController.WindowClosed -= ConvertAccountAndShowBannersController_WindowClosed;
        WindowController.WindowOpening -= UpgradeAnItem_WindowOpening;
        WindowController.WindowOpened -= UpgradeAnItem_WindowOpened;
        WindowController.WindowOpened -= ShowItemChange_WindowOpened;
        WindowController.WindowClosed -= ShowItemChange_WindowClosed;
        WindowController.WindowOpened -= ChooseDifficultyMode_WindowOpened;
        WindowController.WindowClosed -= RecruitAHero_ChildWindowClosed2;

        VaultController.ItemUpgradeCompleted -= Instance_ItemUpgradeCompleted;
        InventorySystemRoot.EquipmentSlotChanged -= InventorySystemRoot_EquipmentSlotChanged;

        VallarixGestureManager.OnDragEnd -= FakeRightDragCompleted;
        VallarixGestureManager.OnDragEnd -= TutorialLeftDragCompleted;
    }
}

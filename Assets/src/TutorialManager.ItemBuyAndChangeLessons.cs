/*
 * Runs two scripted tutorial lessons as switch statements keyed on CurrentTutorialStepPoint:
 * buying an item in the armory, then equipping an item in the vault. Each case shows instruction
 * text, locks or unlocks parts of the UI, marks the control the player should press and subscribes
 * event handlers. The handlers below unsubscribe themselves once their event matches and call
 * ProceedToNextStep, or rewind the point so an earlier step runs again when the player leaves the
 * expected path. _buyOperationSuccessfull and _equipmentSlotChanged carry the result of the buy
 * and equip events to the window-closed handlers, so those events must arrive before the item
 * windows close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using UnityEngine;


/// <summary>
///   Contains tutorial steps as functions
/// </summary>
public partial class TutorialManager : MonoBehaviour
{
#region Methods

    #region Private

    /// <summary>
    /// Hero enters armory, buys a item
    /// </summary>
    private void ProcessTutorial_ShowItemBuySell()
    {
        // Steps 0 to 11 form the buy lesson. Cases 2, 9 and 11, and case 3 when the store already
        // has items, call ProceedToNextStep themselves and move on at once; the other cases end by
        // waiting for something outside the case, such as a subscribed event.
        switch (CurrentTutorialStepPoint)
        {
            #region Information Step
            case 0:

                // Drag and drop stays off for the whole lesson and is switched back on only in
                // step 10.
                _inventorySystemRoot.DisableDragDrop = true;

				DisableMainMenuButtons
					(new List<LegendaryTeamButton> {
						LT.MainMenuController.SocialButton,
						LT.MainMenuController.SettingsButton,
						LT.MainMenuController.ArmoryButton}, false);



                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_1, TutorialInstructionInstructors.OldMan, true);

                break;
            #endregion

            #region Wait ArmoryButton Pressed

            case 1:
                TutorialInstructions.RemoveFromScene();

                // The armory stays the forced window until step 10 resets ForcedWindow to None.
                LT.ForcedWindow = LegendaryTeamWindows.Armory;

                // The handler ignores every other window and unsubscribes only when the armory
                // opens, which moves the lesson on from step 1.
                LT.MainWindowChanged += ShowItemBuySell_ArmoryEnabled;

                //Show marker to player
                FindAndShowAvaibleButtonFromScroll(ScrollAnimationTypes.Drag, LT.MainMenuController.ArmoryButton.transform, () => MarkToClickObject(LT.MainMenuController.ArmoryButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f));
                break;
            #endregion
            
            #region Turn Off Button Animation

            case 2:
                // Clears the armory-button marker and moves straight on, so nothing waits between
                // opening the armory and step 3.
                StopMarking();

                ProceedToNextStep();
                
                break;
            #endregion

            #region Go To Item Store

            case 3:

                // The vault button is switched off here and again in steps 4 and 7, and is
                // switched back on only in step 10.
                LT.ArmoryController.GoToVaultButton.GetComponent<LegendaryTeamButton>().IsActive = false;

                //IF the store is not empty don't show this scenario, go to end of this scenario
                if (LT.UserData.UserStore.Count > 0)
                {
                    // A store that already has items skips the renew steps: the point is set to 5
                    // and then advanced, so step 4 and its completion text in step 5 are left out.
                    CurrentTutorialStepPoint = 5;
                    ProceedToNextStep();

                    return;
                }

                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_3, TutorialInstructionInstructors.OldMan, true);

                break;
            #endregion
            
            #region Wait Renew Free Button Or Renew Crystal Button Pressed

            case 4:
                TutorialInstructions.RemoveFromScene();

                // Item changes and slot clicks are blocked while the pool is renewed; slot clicks
                // come back in step 7 and item changes in step 10.
                LT.CanChangeItem = false;

			    LT.InventorySystemRoot.DisableSlotClick = true; 

                // The renew handler either advances or, on failure or an empty store, steps the
                // point back so this case runs again, subscribing the handler and marking a renew
                // button once more.
                LT.Game.RenewArmoryItemsCompleted += ShowItemBuySell_RenewArmoryItemsCompleted;

                LT.ArmoryController.GoToVaultButton.GetComponent<LegendaryTeamButton>().IsActive = false;

                //Decide Free
                if(FindAndReturnAppropriateTransform(_armoryRenewFreeButtonString) != null)
                    MarkToClickObject(FindAndReturnAppropriateTransform(_armoryRenewFreeButtonString, true), MarkerPosition.TopToBottom, new Vector3(0,0.25f));
                else // Decide Crystal
                    MarkToClickObject(FindAndReturnAppropriateTransform(_armoryRenewCrystalButtonString, true), MarkerPosition.TopToBottom, new Vector3(0,0.25f));
                break;
            #endregion

            #region Finish Item Pool Generating

            case 5:
                // Clears the renew-button marker set in step 4.
                StopMarking();

                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_4, TutorialInstructionInstructors.OldMan, true);

                break;
            #endregion
            
            #region Show Successfully Info

            case 6:
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemBuySell_5, TutorialInstructionInstructors.OldMan, true);

                break;
            #endregion
            
            #region Wait Item Pressed

            case 7:
                // Step 7 is also re-entered from step 8 and from ShowItemBuySell_WindowClosed when
                // nothing was bought, so the flag is cleared on every attempt.
                _buyOperationSuccessfull = false;
                TutorialInstructions.RemoveFromScene();

                //Enable InventorySlotClick, disable sell item button
                LT.ArmoryController.GoToVaultButton.GetComponent<LegendaryTeamButton>().IsActive = false;
                // Slot clicks are allowed again so an item's window can open, while selling stays
                // off so buying is the only item action.
                _inventorySystemRoot.DisableSlotClick = false;
                _inventorySystemRoot.DisableSellItemClick = true;

                WindowController.WindowOpening += Common_ItemInfoWindowOpening;
                // The child-window handler advances only for the armory item information or
                // comparison window and stays subscribed for any other window.
                WindowController.WindowOpened += ShowItemBuySell_ChildWindowOpened;

                StopMarking();

                // Both renewal buttons are switched off so the pool cannot be regenerated while
                // the player picks an item.
                LT.ArmoryController.PaidRenewalButton.GetComponent<LegendaryTeamButton>().IsActive = false;

			    LT.ArmoryController.FreeRenewalButton.GetComponent<LegendaryTeamButton>().IsActive = false;

                // The marker call is deferred through DoAfterFixedUpdate and points at the whole
                // store panel, not at one item, so any item may be chosen.
                LT.DoAfterFixedUpdate(() => MarkToClickObject(LegendaryTeam.Instance.ArmoryController.StoreBackgroundPanel, 
                                                              MarkerPosition.RightToLeft, Vector3.right * 0.02f));

                break;
            #endregion
            
            #region Wait Buy Window Opened

            case 8:

                // Clears the store-panel marker placed in step 7.
                StopMarking();

                //IF store window not opened,  the browse items to player
                if (!WindowController.Instance.IsWindowOpenedByType(WindowTags.Armory))
                {
                    // With no armory window open, the point is set to 6 and advanced so step 7
                    // runs again and marks the store panel again.
                    CurrentTutorialStepPoint = 6;
                    ProceedToNextStep();

                    return;
                }

                // Closing the item window without a purchase rewinds to step 7 through
                // ShowItemBuySell_WindowClosed.
                WindowController.WindowClosed += ShowItemBuySell_WindowClosed;

                LT.DoAfterFixedUpdate(() =>
                    MarkToClickObject(LegendaryTeam.Instance.ArmoryController.ItemInformation.LeftButton.transform,
                        MarkerPosition.RightToLeft, Vector3.left * 0.55f + Vector3.down * 0.05f));

                    // A successful buy sets _buyOperationSuccessfull before the item window
                    // closes, so the closed handler then only unsubscribes and clears the marker
                    // instead of rewinding.
                    LT.Game.BuyItemFromArmoryCompleted += ShowItemBuySell_BuyItemFromArmoryCompleted;

                break;
            #endregion
            
            #region Save Tutorial Data

            case 9:

                // Progress is saved as soon as the purchase succeeds, before the restrictions are
                // lifted in step 10.
                SaveTutorialData(true);

				LT.CommonUIController.BackButton.SetActive(true);

				LT.CommonUIController.CloseButton.SetActive(true);
				
                ProceedToNextStep();

                return;

            #endregion
            
            #region Enable All Buttons And Forgive

            case 10:
                TutorialInstructions.RemoveFromScene();

                // Step 10 undoes the locks of this lesson: forced window, drag and drop, selling,
                // item changes, the vault and paid-renewal buttons and the larger-inventory
                // button.
                LT.ForcedWindow = LegendaryTeamWindows.None;
                _inventorySystemRoot.DisableDragDrop = false;
                _inventorySystemRoot.DisableSellItemClick = false;
                LT.CanChangeItem = true;
                LT.ArmoryController.GoToVaultButton.GetComponent<LegendaryTeamButton>().IsActive = true;
                LT.ArmoryController.PaidRenewalButton.GetComponent<LegendaryTeamButton>().IsActive = true;
				LT.ArmoryController.BiggerInventoryButton.IsActive = true;
				LT.CommonUIController.BackButton.SetActive(true);

                // Step 10 does not advance by itself; it subscribes Common_MainMenuEnabled to the
                // main window change.
                LT.MainWindowChanged += Common_MainMenuEnabled;

				// The add-crystal button is made fully visible and clickable again, and the
				// currency panel is reloaded without animation.
				LT.CommonUIController.ButtonAddCrystal.GetComponent<UISprite>().alpha = 1;
				LT.CommonUIController.ButtonAddCrystal.GetComponent<BoxCollider>().enabled = true;
				LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.NoAnimation, true);

                break;
            #endregion
            
            #region Enable All Buttons And Forgive

            case 11:

                EnableMainMenuButtons();
                // IncreaseTutorialStep is called with -1 before the final ProceedToNextStep; the
                // item-change lesson below has a case -1 and ends the same way.
                IncreaseTutorialStep(-1, false);

				LT.CommonUIController.ButtonAddCrystal.gameObject.GetComponent<Button_CommonUI_AddCurrency>().ShowAddCurrencyButton();
				LT.CommonUIController.ButtonEnergyAddMore.gameObject.GetComponent<Button_Energy_AddMore>().EnableAddEnergyButton();
                
                ProceedToNextStep();
                return;
            #endregion
        }
    }
    
    private void ShowItemBuySell_ChildWindowOpened(WindowData windowData)
    {
        // Any other window is ignored and the handler stays subscribed, still waiting for the
        // information or comparison window.
        if (windowData.WindowIdentifier != WindowIdentifiers.ArmoryItemInformation &&
            windowData.WindowIdentifier != WindowIdentifiers.ArmoryItemComparison)
            return;

        WindowController.WindowOpened -= ShowItemBuySell_ChildWindowOpened;
        ProceedToNextStep();
    }

    private void ShowItemBuySell_WindowClosed(WindowData windowData)
    {
        // Only the armory item comparison or information window ends the buy wait; closing any
        // other window keeps this handler subscribed and closes the current child window instead.
        if (windowData.WindowIdentifier == WindowIdentifiers.ArmoryItemComparison ||
            windowData.WindowIdentifier == WindowIdentifiers.ArmoryItemInformation)
        {
            WindowController.WindowClosed -= ShowItemBuySell_WindowClosed;
            
            StopMarking();

            //No operation, go back to pressing body step
            if (!_buyOperationSuccessfull)
            {
                // Without a purchase both buy-step handlers are dropped and the point is set to 6,
                // so step 7 runs again and step 8 subscribes them anew.
                LT.Game.BuyItemFromArmoryCompleted -= ShowItemBuySell_BuyItemFromArmoryCompleted;

                WindowController.WindowOpened -= ShowItemBuySell_ChildWindowOpened;

                CurrentTutorialStepPoint = 6;
                ProceedToNextStep();
            }
        }
        else
        {
            WindowController.Instance.CloseChildWindow();
        }
    }

    private void ShowItemBuySell_RenewArmoryItemsCompleted(bool isSuccessful)
    {
        // Unsubscribes on every completion, successful or not; when rewinding, step 4 subscribes
        // it again.
        LT.Game.RenewArmoryItemsCompleted -= ShowItemBuySell_RenewArmoryItemsCompleted;

        //Item not avaible go back to pressing renew step
        if (LT.UserData.UserStore.Count <= 0 || !isSuccessful)
        {
            // Example: from step 4 the point drops to 3 and is advanced, so step 4 runs again and
            // marks a renew button.
            CurrentTutorialStepPoint--;
            ProceedToNextStep();
            return;
        }

        ProceedToNextStep();
    }

    private void ShowItemBuySell_ArmoryEnabled(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Armory)
        {
            LT.MainWindowChanged -= ShowItemBuySell_ArmoryEnabled;

            ProceedToNextStep();
        }
    }

    private void ShowItemBuySell_BuyItemFromArmoryCompleted(bool isSuccessful, int itemId, int arg3)
    {
        // The marker is cleared on every result, but a failed buy keeps the subscriptions so the
        // player can try again from the open window.
        StopMarking();

        if (isSuccessful)
        {
            LT.Game.BuyItemFromArmoryCompleted -= ShowItemBuySell_BuyItemFromArmoryCompleted;

            WindowController.WindowOpened -= ShowItemBuySell_ChildWindowOpened;

            // Setting the flag before the window closes is what makes ShowItemBuySell_WindowClosed
            // skip its rewind to step 7.
            _buyOperationSuccessfull = true;

            ProceedToNextStep();
        }
    }
    
    
    /// <summary>
    /// Hero enters vault, equips an item
    /// </summary>
    private void ProcessTutorial_ShowItemChange()
    {
        // Steps -1 to 10 form the equip lesson; -1 and 0 show two intro texts with the same
        // main-menu lock.
        switch (CurrentTutorialStepPoint)
        {
            #region Pre Information Step

            case -1:

				DisableMainMenuButtons
					(new List<LegendaryTeamButton> {
						LT.MainMenuController.SocialButton,
						LT.MainMenuController.VaultButton}, false);

                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_1, TutorialInstructionInstructors.OldMan, true);
                
                break;
            #endregion

            #region Information Step

            case 0:

				DisableMainMenuButtons
					(new List<LegendaryTeamButton> {
						LT.MainMenuController.SocialButton,
						LT.MainMenuController.VaultButton}, false);

                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_2, TutorialInstructionInstructors.OldMan, true);
                
                break;
            #endregion

            #region Wait VaultButton Pressed

            case 1:
                TutorialInstructions.RemoveFromScene();

                // The vault stays the forced window until step 2 resets ForcedWindow to None.
                LT.ForcedWindow = LegendaryTeamWindows.Vault;

                LT.MainWindowChanged += ShowItemChange_VaultEnabled;

                LT.VaultController.InventoryScrollBar.enabled = false;

                //Show marker to player
                FindAndShowAvaibleButtonFromScroll(ScrollAnimationTypes.Drag, LT.MainMenuController.VaultButton.transform, 
                                                   () => MarkToClickObject(LT.MainMenuController.VaultButton.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f));

                break;
            #endregion

            #region Disable All Operations & Information

            case 2:

                // Once the vault is open, slot clicks, item changes, the back button, vault
                // operations and scrolling of the inventory slots are all locked, so the player
                // can only read the next texts.
                StopMarking();
                LT.ForcedWindow = LegendaryTeamWindows.None;
                LT.InventorySystemRoot.DisableSlotClick = true;
                LT.CanChangeItem = false;
				LT.CommonUIController.BackButton.SetActive(false);
				LT.VaultController.DisableVaultOperations = true;
				((UIScrollView) LT.VaultController.InventorySlotsContainer.parent.GetComponent<UIScrollView>()).enabled = false; 
                
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_3, TutorialInstructionInstructors.OldMan, true);
                
                break;
            #endregion

            #region Click on Vault Avatar
            case 3:
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_4, TutorialInstructionInstructors.OldMan, true);

                break;
            #endregion

            #region Wait Click On Vault Avatar
            case 4:
                TutorialInstructions.RemoveFromScene();

				// If the avatar at index 1 is already active the handler runs directly and the
				// break skips marking; otherwise index 0 is made active and icon 1 is marked to be
				// pressed.
				if (LT.CommonUIController.AvatarPanelController.ActiveAvatarIndex == 1)
				{
					ShowItemChange_ActiveHeroChanged();
					break;
				}

				LT.CommonUIController.AvatarPanelController.ActiveAvatarIndex = 0;
                AvatarPanelController.ActiveHeroChanged += ShowItemChange_ActiveHeroChanged;

                //Show marker to player
                MarkToClickObject(LT.CommonUIController.AvatarPanelController.AvatarIcons[1].transform, 
                                  MarkerPosition.BottomToTop, Vector3.down * 0.2f);
                
                break;
            #endregion

            #region Explain Inventory Selection
            case 5:
                StopMarking();

			    // Slot clicks come back while avatar clicks are blocked, so the chosen hero stays
			    // active while an item is picked.
			    LT.InventorySystemRoot.DisableSlotClick = false; 

                LT.CommonUIController.AvatarPanelController.DisableAvatarClick = true;
                
                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_5, TutorialInstructionInstructors.OldMan, true);

                break;
            #endregion
            
            #region Wait Inventory First Slot Press

            case 6:
                TutorialInstructions.RemoveFromScene();

				// If the first slot's Icon_Item sprite name is empty, the point is increased to 7
				// and advanced, skipping the equip step and going on to the save step.
				InventorySystemDragDropSlot firstSlot = FindAndReturnAppropriateTransform(_inventoryFirstSlotString, true).GetComponent<InventorySystemDragDropSlot>();

				if (firstSlot.transform.FindChild("Icon_Item").GetComponent<UISprite>().spriteName == string.Empty)
				{
					CurrentTutorialStepPoint ++;
					ProceedToNextStep();
					break;
				}

				// Unsubscribing before subscribing keeps a single subscription when step 6 runs
				// again after a rewind.
				WindowController.WindowOpened -= ShowItemChange_WindowOpened;
				WindowController.WindowOpened += ShowItemChange_WindowOpened;
				WindowController.WindowOpening += Common_ItemInfoWindowOpening;

				// The slot-change handler records whether a move went from storage to equipment;
				// the move-completed handler advances only when that flag is set and the move
				// succeeded.
				InventorySystemRoot.EquipmentSlotChanged += ShowItemChange_EquipmentSlotChanged;

				LT.Game.MoveInventoryItemCompleted -= ShowItemChange_InventoryUpdated;
				LT.Game.MoveInventoryItemCompleted += ShowItemChange_InventoryUpdated;

				// The forced slot stays in place until step 8 clears it.
				LT.InventorySystemRoot.ForcedSlotToClick = firstSlot;

                MarkToClickObject(firstSlot.transform, MarkerPosition.RightToLeft, Vector3.right * 0.2f);

                break;
            #endregion
            
            #region Wait Item Click And Equipment Window Opened

            case 7:

				// The window-opened and slot-change handlers from step 6 are dropped here, while
				// the move-completed handler stays subscribed.
				InventorySystemRoot.EquipmentSlotChanged -= ShowItemChange_EquipmentSlotChanged;

                WindowController.WindowOpened -= ShowItemChange_WindowOpened;
               
                StopMarking();

                //If window is not opened
                if (!WindowController.Instance.IsWindowOpenedByType(WindowTags.Vault))
                {
                    // With no vault window open, the point is set to 5 and advanced so step 6
                    // marks the first slot again.
                    CurrentTutorialStepPoint = 5;
                    ProceedToNextStep();

                    return;
                }

				LT.CommonUIController.CloseButton.gameObject.SetActive(false);

                // Closing the item window without a recorded equip rewinds to step 6 through
                // ShowItemChange_WindowClosed.
                WindowController.WindowClosed += ShowItemChange_WindowClosed;

                //Show the marker to equip item button
                if (FindAndReturnAppropriateTransform(_equipItemButtonString) != null)
                    MarkToClickObject(FindAndReturnAppropriateTransform(_equipItemButtonString, true), MarkerPosition.TopToBottom);
                else
                    ProceedToNextStep();
                break;
            #endregion

            #region Save Tutorial Data

            case 8:

                WindowController.WindowClosed -= ShowItemChange_WindowClosed;
				// The forced slot is released and progress saved before item changes are allowed
				// again.
				LT.InventorySystemRoot.ForcedSlotToClick = null;
                StopMarking();
                SaveTutorialData();

                LT.CanChangeItem = true;

                TutorialInstructions.Initialize(Loc.Tutorial_ShowItemChange_6, TutorialInstructionInstructors.OldMan, true);

                break;
            #endregion

            #region Enable All Operations And Connect Items

            case 9:

                TutorialInstructions.RemoveFromScene();

				// Step 9 locks slot clicks, drag and drop, item changes and vault operations
				// again, restores scrolling, the back button and avatar clicks, and marks the back
				// button as the next action.
				LT.CommonUIController.BackButton.SetActive(true);
                LT.InventorySystemRoot.DisableSlotClick = true;
                LT.InventorySystemRoot.DisableDragDrop = true;
                LT.CanChangeItem = false;
				LT.VaultController.DisableVaultOperations = true;
				((UIScrollView) LT.VaultController.InventorySlotsContainer.parent.GetComponent<UIScrollView>()).enabled = true; 
				MarkToClickObject(LT.CommonUIController.BackButton.transform, MarkerPosition.RightToLeft, Vector3.right * 0.2f);
				LT.CommonUIController.AvatarPanelController.DisableAvatarClick = false;

				LT.MainWindowChanged += Common_MainMenuEnabled;

                break;
            #endregion

            #region Enable All Operations And Connect Items

            case 10:
                
                // Drops any handlers still subscribed from step 6 before unlocking items and the
                // vault, so none of them fire after the lesson ends.
                WindowController.WindowOpened -= ShowItemChange_WindowOpened;

				InventorySystemRoot.EquipmentSlotChanged -= ShowItemChange_EquipmentSlotChanged;

				LT.Game.MoveInventoryItemCompleted -= ShowItemChange_InventoryUpdated;

				LT.VaultController.InventoryScrollBar.enabled = false;

                LT.InventorySystemRoot.DisableSlotClick = false;
                LT.InventorySystemRoot.DisableDragDrop = false;
                LT.CanChangeItem = true;
				LT.VaultController.DisableVaultOperations = false;

                EnableMainMenuButtons();
                IncreaseTutorialStep(-1, false);

                ProceedToNextStep();
                return;
            #endregion
        }
    }


   
	
    private void ShowItemChange_WindowClosed(WindowData window)
    {
        // Other windows are ignored and the handler stays subscribed.
        if (window.WindowIdentifier != WindowIdentifiers.VaultItemComparison &&
            window.WindowIdentifier != WindowIdentifiers.VaultItemInfo)
        {
            return;
        }

        WindowController.WindowClosed -= ShowItemChange_WindowClosed;

        // Without a recorded equip the point is set to 5 so proceeding runs step 6 again; with
        // one, proceeding moves on from step 7.
        if (!_equipmentSlotChanged)
	        CurrentTutorialStepPoint = 5;
        ProceedToNextStep();
    }

    private void ShowItemChange_WindowOpened(WindowData window)
    {
        // Unsubscribes on any window, matching or not; the move handler subscribes it again after
        // a failed or non-equip move.
        WindowController.WindowOpened -= ShowItemChange_WindowOpened;

        if (window.WindowIdentifier != WindowIdentifiers.VaultItemComparison && 
            window.WindowIdentifier != WindowIdentifiers.VaultItemInfo)
            return;

        ProceedToNextStep();
    }

	private void ShowItemChange_EquipmentSlotChanged(InventorySystemDragDropSlot dragged, InventorySystemDragDropSlot target)
	{
		// Only a storage-to-equipment move counts and removes both handlers; any other move clears
		// the flag, so a later close rewinds.
		if (dragged.SlotType == SlotTypes.Storage && target.SlotType == SlotTypes.Equipment)
		{
			InventorySystemRoot.EquipmentSlotChanged -= ShowItemChange_EquipmentSlotChanged;
			WindowController.WindowOpened -= ShowItemChange_WindowOpened;
			_equipmentSlotChanged = true;
		}
		else
		{
			_equipmentSlotChanged = false;
		}
	}

	private void ShowItemChange_InventoryUpdated(bool isSuccessful)
	{
		// Example: a successful storage-to-equipment move advances from step 7, while a successful
		// move between storage slots leaves the flag false and waits again.
		LT.Game.MoveInventoryItemCompleted -= ShowItemChange_InventoryUpdated;

		WindowController.WindowOpened -= ShowItemChange_WindowOpened;

		InventorySystemRoot.EquipmentSlotChanged -= ShowItemChange_EquipmentSlotChanged;

		// A failed move, or a move that was not an equip, re-subscribes the handlers so the
		// player can try again.
		if (isSuccessful && _equipmentSlotChanged)
		{
			ProceedToNextStep();
			return;
		}

		WindowController.WindowOpened += ShowItemChange_WindowOpened;
		InventorySystemRoot.EquipmentSlotChanged += ShowItemChange_EquipmentSlotChanged;
		LT.Game.MoveInventoryItemCompleted += ShowItemChange_InventoryUpdated;
	}
    
    private void ShowItemChange_ActiveHeroChanged()
    {
        // Runs both from ActiveHeroChanged and directly from step 4; it clears the forced avatar
        // icon before advancing to step 5.
        AvatarPanelController.ActiveHeroChanged -= ShowItemChange_ActiveHeroChanged;

		LT.CommonUIController.AvatarPanelController.ForcedAvatarIconToClick = null;

        ProceedToNextStep();
    }

    private void ShowItemChange_VaultEnabled(LegendaryTeamWindows window)
    {
        // Other windows are ignored; only the vault opening unsubscribes and advances from step 1.
        if (window == LegendaryTeamWindows.Vault)
        {
            LT.MainWindowChanged -= ShowItemChange_VaultEnabled;

            ProceedToNextStep();
        }
    }
    #endregion
#endregion
}

/*
 * Opens the chest window as a child window when the main-menu button is clicked, and repositions
 * the right-column grid each time the button is enabled.
 */
using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_MainMenu_YangsChest : LegendaryScrollViewButton
{
	public GameObject ChestAnimation;

	protected override void OnEnable()
	{
		base.OnEnable();
		LegendaryTeam.Instance.MainMenuController.MainMenuRightColumnGrid.Reposition();
	}

	private void OnClick()
	{
		LT.CommonUIController.FireGuiButtonPressed();

		// The third flag passed to OpenChildWindow is false only during the ScrollsChest tutorial
		// step while LastClaimedChestIndex is below zero; in every other case it is true.
		if (LT.CurrentTutorialStep == LegendaryLibrary.Models.General.TutorialSteps.ScrollsChest && LT.UserData.YangChestSlot.LastClaimedChestIndex < 0)
		{
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.YangsChestNew, true, false, VisibleResourceBars.Current);
		}
		else
		{
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.YangsChestNew, true, true, VisibleResourceBars.Current);
		}
	}
}

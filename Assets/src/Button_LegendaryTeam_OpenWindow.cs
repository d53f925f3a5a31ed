/*
 * Opens the LegendaryTeam window set in TargetWindow when the button is clicked. A Goals button is
 * also gated by tutorial progress on each enable: from Combat_Guide onward it is clickable and
 * fully opaque, and before that its collider is off and it is dimmed.
 */
using UnityEngine;

public class Button_LegendaryTeam_OpenWindow : MonoBehaviour
{
	public LegendaryTeamWindows TargetWindow;
	public Texture2D MouseCursorTexture2D;
	public UIAtlas mouseAtlas;

	private bool _checkOver;

	private void Awake()
	{
		
	}

	private void OnEnable()
	{
		if (TargetWindow != LegendaryTeamWindows.Goals)
		{
			return;
		}

		// This relies on the order of the TutorialSteps values: any step at or after Combat_Guide
		// enables the button.
		if (LegendaryTeam.Instance.CurrentTutorialStep >= LegendaryLibrary.Models.General.TutorialSteps.Combat_Guide)
		{
			gameObject.GetComponent<Collider>().enabled = true;
			GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			gameObject.GetComponent<Collider>().enabled = false;
		    GetComponent<UISprite>().alpha = .6f;
        }
	}

	private void OnClick()
	{
		LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.OpenWindow(TargetWindow, false);
	}

	public bool CheckOver
	{
		get
		{
			return _checkOver;
		}
		set
		{
			_checkOver = value;
		}
	}
}

/*
 * Armory action button that is tinted with the common green colors on Awake and forwards every
 * click to the armory controller's left-button handler.
 */
using Assets.Scripts.GUI;
using UnityEngine;

public class Button_Armory_LeftButton : MonoBehaviour {

	// Inspector acquired
	public UISprite Sprite;
	/// <summary>
	/// The armory windows set IconSprite and Label from outside to show the price, its currency and
	/// the buy or sell text.
	/// </summary>
	public UISprite IconSprite;
	public UILabel Label;
	// Inspector acquired end

	private void Awake()
	{
		Sprite.color = CommonUIController.CommonBgGreenColor;
		Label.color = CommonUIController.CommonLabelGreenColor;
	}

	private void OnClick()
	{
		LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
		LegendaryTeam.Instance.ArmoryController.LeftButtonClicked();
	}
}

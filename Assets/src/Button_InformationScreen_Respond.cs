/*
 * A pair of button handlers for the information screen: on enable, a currency icon is shown only
 * when the current screen is GoldOrCrystal, and a click reports this button's ButtonType to the
 * information screen controller.
 */
using LegendaryLibrary;

/// <summary>
/// Information screen accept button class.
/// </summary>
public class Button_InformationScreen_Respond : UnityEngine.MonoBehaviour
{
    public InformationScreenButtons ButtonType;
    public UISprite CurrencySprite;
    
    private void OnEnable()
    {
        // CurrencySprite may be left unassigned, and then the check is skipped.
        if (CurrencySprite != null)
        {
            if (LegendaryTeam.Instance.InformationScreenController.CurrentScreen == InformationScreenTypes.GoldOrCrystal)
            {
                CurrencySprite.gameObject.SetActive(true);
            }
            else
            {
                CurrencySprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called when the button is clicked.
    /// </summary>
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        // The controller reacts according to ButtonType, so each button instance needs its own
        // value.
        LegendaryTeam.Instance.InformationScreenController.RespondButtonClicked(ButtonType);
    }
}

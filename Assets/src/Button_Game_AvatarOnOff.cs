/*
 * Turns the ShowAvatars game option on and off and shows its state as AVATARS:ON or AVATARS:OFF.
 * The label is refreshed on enable and after each toggle. User settings are saved when the
 * component is disabled, not on each click.
 */
using LegendaryLibrary.Models.Documents.User;

public class Button_Game_AvatarOnOff : UnityEngine.MonoBehaviour
{
    public UILabel StatusLabel;

    private void OnEnable()
    {
        DetermineStatusLabel();
    }

    private void OnDisable()
    {
        LegendaryTeam.Instance.SaveUserDataSettings();
    }

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        // Flips the stored boolean in place, so the label update below reads the new value.
        LegendaryTeam.Instance.UserData.GameOptions[UserGameOptions.ShowAvatars] = !LegendaryTeam.Instance.UserData.GameOptions[UserGameOptions.ShowAvatars];
        DetermineStatusLabel();
    }

    public void DetermineStatusLabel()
    {
        StatusLabel.text = LegendaryTeam.Instance.UserData.GameOptions[UserGameOptions.ShowAvatars] ? "AVATARS:ON" : "AVATARS:OFF";
    }
}

/*
 * Plays the button sound and forwards the invite click to the other player's profile.
 */
using UnityEngine;

public class Button_Guild_InviteToGuild : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.OthersProfile.ButtonInviteToGuildClicked();
    }
}

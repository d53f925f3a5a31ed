/*
 * On click, fires the shared button-press event and moves the guild list window back one page.
 */
using UnityEngine;

public class Button_Guild_GuildList_Previous : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.GuildController.GuildListWindowController.GuildListWindow.PreviousPage();
    }
}

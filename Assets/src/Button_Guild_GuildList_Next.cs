/*
 * On click, fires the shared button-press event and moves the guild list window forward one page.
 */
using UnityEngine;

public class Button_Guild_GuildList_Next : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.GuildController.GuildListWindowController.GuildListWindow.NextPage();
    }
}

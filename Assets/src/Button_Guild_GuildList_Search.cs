/*
 * On click, fires the shared button-press event and asks the guild list window to run its guild
 * search.
 */
using UnityEngine;

public class Button_Guild_GuildList_Search : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.GuildController.GuildListWindowController.GuildListWindow.SearchGuild();
    }
}

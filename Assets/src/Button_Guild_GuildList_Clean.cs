/*
 * On click, clears the guild list window's search without firing the button-press event.
 */
using UnityEngine;

public class Button_Guild_GuildList_Clean : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.GuildController.GuildListWindowController.GuildListWindow.CleanSearch(true);
    }
}

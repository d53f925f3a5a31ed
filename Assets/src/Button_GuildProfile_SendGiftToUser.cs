/*
 * Plays the button sound and has the member row, found two levels up the hierarchy on each click,
 * send that member a gift.
 */
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class Button_GuildProfile_SendGiftToUser : MonoBehaviour
{
    GuildProfilePlayerScrollViewItem guildProfilePlayerScrollViewItem;

    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        guildProfilePlayerScrollViewItem = transform.parent.parent.GetComponent<GuildProfilePlayerScrollViewItem>();
        guildProfilePlayerScrollViewItem.SendGiftToUser();          
    }   
}

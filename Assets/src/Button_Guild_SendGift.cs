/*
 * Sends a gift to the member of the parent row and, when the matching response arrives, refreshes
 * that row's gift status.
 */
using LegendaryLibrary.Photon.Operations;
using UnityEngine;
using ExitGames.Client.Photon;

public class Button_Guild_SendGift : MonoBehaviour
{
    private GuildProfilePlayerScrollViewItem _currentGuildProfilePlayerScrollViewItem;

    private void Awake()
    {
        _currentGuildProfilePlayerScrollViewItem = transform.parent.GetComponent<GuildProfilePlayerScrollViewItem>();
    }
  
    private void OnClick()
    {
        // Subscribed before the request is sent so the response cannot arrive unheard.
        PhotonGameClient.OperationResponseReceived += SendGiftToGuildMemberResponse;
        LegendaryTeam.Instance.GuildController.GuildMainWindowController.GuildProfileWindow.SendGiftToUser(_currentGuildProfilePlayerScrollViewItem.GuildMemberSummary);            
    }

    private void SendGiftToGuildMemberResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if(operationCode!=OperationCode.SendGiftToGuildMember)
            return;

        PhotonGameClient.OperationResponseReceived -= SendGiftToGuildMemberResponse;
        // Runs whether or not the request succeeded, and is deferred until after the next
        // FixedUpdate.
        LegendaryTeam.Instance.DoAfterFixedUpdate(_currentGuildProfilePlayerScrollViewItem.ArrangeGiftStatus);
    }
}

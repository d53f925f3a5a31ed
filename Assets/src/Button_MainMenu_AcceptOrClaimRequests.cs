using UnityEngine;

public class Button_MainMenu_AcceptOrClaimRequests : MonoBehaviour
{
    /// <summary>
    /// Send energy request and gift request acceptences to the server.
    /// </summary>
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        // Sends accepted energy and gift requests to the server.
        LegendaryTeam.Instance.CommonUIController.GiftController.SendOrClaimRequestToServer();
    }
}

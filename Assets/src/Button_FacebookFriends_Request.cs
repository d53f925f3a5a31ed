using UnityEngine;

public class Button_FacebookFriends_Request : MonoBehaviour
{
    /// <summary>
    /// Send gift or energy requests to selected friends on facebook on client and server-side.
    /// </summary>
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        // False sends requests to the currently selected friends.
        LegendaryTeam.Instance.CommonUIController.GiftController.AskForOperationsToFriends(false);
    }
}

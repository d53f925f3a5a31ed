using Assets.Scripts.GUI.Window;
using UnityEngine;

public class ButtonFacebookAskForGift : MonoBehaviour
{
    /// <summary>
    /// Get facebook friends and hide the pause window if it is opened.
    /// </summary>
    private void OnClick()
    {
        // Hides the pause window's object without closing it, so the friends view can show over
        // the game.
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.CommonUIController.GiftController.GetFacebookFriends();
        if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.GamePause))
        {
            WindowController.Instance.GetWindowData(WindowIdentifiers.GamePause).WindowTransform.gameObject.SetActive(false);
        }
    }
}

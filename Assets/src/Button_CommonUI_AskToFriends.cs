/*
 * Closes the Facebook friends child window with automatic resource bars and passes
 * GetFacebookFriends to the window controller as a callback.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_CommonUI_AskToFriends : MonoBehaviour
{
    /// <summary>
    /// Close window and get facebook friends.
    /// </summary>
    private void OnClick()
    {
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.FacebookFriends, VisibleResourceBars.Automatic, 
        LegendaryTeam.Instance.CommonUIController.GiftController.GetFacebookFriends);
        
    }
}

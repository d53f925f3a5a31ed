/*
 * Closes the Facebook gift message child window.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_FacebookGift_CloseSubwindow : MonoBehaviour
{
    /// <summary>
    /// Close window.
    /// </summary>
    private void OnClick()
    {
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.FacebookGiftMessage);
    }
}

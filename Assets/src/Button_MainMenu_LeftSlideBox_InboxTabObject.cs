/*
 * Receives clicks on the inbox tab and takes no action.
 */
using UnityEngine;
using Assets.Scripts.GUI.MainMenu.MainMenu_LeftSlideBox;

public class Button_MainMenu_LeftSlideBox_InboxTabObject : MonoBehaviour {

    void OnClick()
    {
    }
}

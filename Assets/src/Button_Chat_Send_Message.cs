/*
 * Sends the typed message to a global chat channel, then clears the input field and selects it
 * again for the next message.
 */
using UnityEngine;

public class Button_Chat_Send_Message : MonoBehaviour {

    public void OnClick()
    {
        // The channel name is "GlobalChat" followed by the current client environment.
        LegendaryTeam.Instance.ChatController.SendChatMessage("GlobalChat" + ClientEnvironmentController.Instance.ClientEnvironment);
        LegendaryTeam.Instance.ChatController.InputField.value = string.Empty;
		LegendaryTeam.Instance.ChatController.InputField.isSelected = true;
    }

}

/*
 * Refreshes the guild chat when this window is enabled, and sends chat messages. The scroll view
 * work is deferred through DoAfterFixedUpdate, and the guild title label is set right away. The
 * deferred work clears the view's data, then initializes it once or updates it with the current
 * guild chat list, resets it, and shows a no-messages label when the list is empty.
 * SendChatMessage sends only when the user has a guild ID, then clears and refocuses the chat
 * input.
 */
using UnityEngine;

public class Window_Guild_GuildChat : MonoBehaviour
{
    public UIInput GuildChatInputField;
    private void OnEnable()
    {
        LegendaryTeam.Instance.DoAfterFixedUpdate(() => {
            LegendaryTeam.Instance.ChatController.GuildChatScrollView.ClearData();
            // The first enable builds the pool through Initialize, and later enables reuse it
            // through UpdateData.
            if (!LegendaryTeam.Instance.ChatController.GuildChatScrollView.IsInitialized)
            {
                LegendaryTeam.Instance.ChatController.GuildChatScrollView.Initialize(LegendaryTeam.Instance.ChatController.ReturnGuildChatList());
            }
            else
            {
                LegendaryTeam.Instance.ChatController.GuildChatScrollView.UpdateData(LegendaryTeam.Instance.ChatController.ReturnGuildChatList());
            }
            LegendaryTeam.Instance.ChatController.GuildChatScrollView.Reset();
            // The list is fetched again here rather than reusing the list passed above.
            if (LegendaryTeam.Instance.ChatController.ReturnGuildChatList().Count < 1)
            {
                LegendaryTeam.Instance.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(true);
                LegendaryTeam.Instance.GuildController.LabelCommonNoObjectTitle.text = Loc.Guild_Chat_NoMessages;
            }
            else
            {
                LegendaryTeam.Instance.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(false);
            }
        });

            // These lines run before the deferred callback, so the title appears at once.
            LegendaryTeam.Instance.GuildController.LabelCommonGuildTitle.text = Loc.Guild_Chat_Title;
            LegendaryTeam.Instance.GuildController.LabelCommonGuildTitle.gameObject.SetActive(true);
    }
    public void SendChatMessage()
    {
        if(!CheckSendMessageRequirements())
        {
            return;
        }
        LegendaryTeam.Instance.ChatController.SendChatMessage(LegendaryTeam.Instance.UserData.GuildInfo.GuildID);
        //empty the last message after sending it
        LegendaryTeam.Instance.ChatController.GuildChatInputField.value = string.Empty;
        LegendaryTeam.Instance.ChatController.GuildChatInputField.isSelected = true;
    }
    private bool CheckSendMessageRequirements()
    {
        // A null GuildInfo or an empty GuildID blocks sending.
        if(LegendaryTeam.Instance.UserData.GuildInfo == null || string.IsNullOrEmpty(LegendaryTeam.Instance.UserData.GuildInfo.GuildID))
        {
            return false;
        }
        return true;
    }

}

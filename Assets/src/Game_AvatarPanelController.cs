/*
 * Keeps the in-game row of avatar buttons in step with the characters. It pushes health values to
 * the matching button's health bar, refreshes selection backgrounds, and opens or closes the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Game_AvatarPanelController : MonoBehaviour
{
    #region Members and Variables
    public List<Button_Game_AvatarPanel_Avatar> GameAvatars;
    public Button_Game_AvatarPanel_Avatar[] AvatarButtons;

    public bool IsInTransaction { get; set; }

    #endregion


    #region UI Methods

    /// <summary>
    /// Every button whose CharacterId matches gets the value; AI commander characters never update
    /// a button.
    /// </summary>
    public void CurrentHealthInfoOfCharacters(CharacterBehaviour character, float healthValue)
    {
        foreach (Button_Game_AvatarPanel_Avatar gameAvatar in AvatarButtons)
        {
            if (gameAvatar.CharacterId == character.CharacterId && !character.IsAiCommanderCharacter)
            {
                gameAvatar.Avatar_HealthBar.SetHealthBarValue(healthValue);
            }
        }
    }

    public void UpdateAvatarPanelSelected()
    {
        foreach (Button_Game_AvatarPanel_Avatar gameAvatar in AvatarButtons)
        {
            gameAvatar.UpdateSelectedBackground();
        }
    }

    /// <summary>
    /// Opening reactivates every avatar button and clears IsInTransaction before showing the panel.
    /// Closing only hides the panel and leaves the buttons as they are.
    /// </summary>
    public void OpenCloseAvatarPanel(bool isOpen)
    {
        if (isOpen)
        {
            foreach (Button_Game_AvatarPanel_Avatar avatarButton in AvatarButtons)
            {
                avatarButton.gameObject.SetActive(true);
            }
            IsInTransaction = false;
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    #endregion
}

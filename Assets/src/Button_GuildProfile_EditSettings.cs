/*
 * Clicking fires the shared button-press hook, then opens the guild settings child window without
 * closing other child windows.
 */
using Assets.Scripts.GUI.CommonUI;
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_GuildProfile_EditSettings : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.Window_GuildProfile_EditSettings, closeAllOtherChilds: false);
    }
}

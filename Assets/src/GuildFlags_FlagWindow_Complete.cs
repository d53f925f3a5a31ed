/*
 * Finishes flag editing. It fires the button event and closes the flag customization child window.
 * Then the editor commits or reverts its choices and refreshes the previews.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class GuildFlags_FlagWindow_Complete : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.FlagCustomize, VisibleResourceBars.Automatic, null);
        LegendaryTeam.Instance.GuildController.FlagCustomizationController.Window_EditFlag.FlagCustomizationComplete();
    }
}

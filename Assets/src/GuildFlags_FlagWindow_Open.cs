/*
 * Opens the flag customization child window with no resource bars. It first tells the editor
 * whether it is creating a first flag or editing an existing one.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class GuildFlags_FlagWindow_Open : MonoBehaviour
{
    public FlagType FlagType;

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        // Only FirstCreate and Edit are handled, so any other FlagType leaves the editor's
        // previous CurrentFlagType in place.
        switch (FlagType)
        {
            case FlagType.FirstCreate:
                LegendaryTeam.Instance.GuildController.FlagCustomizationController.Window_EditFlag.CurrentFlagType = FlagType.FirstCreate;
                break;

            case FlagType.Edit:
                LegendaryTeam.Instance.GuildController.FlagCustomizationController.Window_EditFlag.CurrentFlagType = FlagType.Edit;
                break;
        }
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.FlagCustomize, false, true, VisibleResourceBars.None, null);
    }
}

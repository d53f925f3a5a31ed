/*
 * On click, fires the shared button-press event and has the flag editor build a random flag.
 */
using UnityEngine;

public class GuildFlags_Random_Button : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.GuildController.FlagCustomizationController.Window_EditFlag.SetRandomFlag();
    }
}

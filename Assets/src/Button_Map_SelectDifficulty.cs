/*
 * Fires the button press event and hands DifficultyMode to the difficulty selection controller.
 */
using LegendaryLibrary.Models.General;

using UnityEngine;

public class Button_Map_SelectDifficulty : MonoBehaviour
{
    public MapData.MapModes DifficultyMode;

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        LegendaryTeam.Instance.MapController.DifficultySelectionController.ChangeDifficulty( DifficultyMode );
    }
}

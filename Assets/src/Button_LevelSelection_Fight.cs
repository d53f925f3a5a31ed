/*
 * Starts the selected stage through the map controller when NGUI reports a click on this object.
 */
using UnityEngine;

public class Button_LevelSelection_Fight : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.MapController.BeginStage();
    }
}

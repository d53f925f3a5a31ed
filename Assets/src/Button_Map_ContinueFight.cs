/*
 * Continue button on the map. It picks the next stage and mode after the player's progress, stores
 * them on MapController with IsContinueFight set, and opens the level selection window.
 */
using Assets.Scripts.GUI;

using LegendaryLibrary.Models.General;


public class Button_Map_ContinueFight : LegendaryTeamButton
{
    private void OnClick()
    {
        if ( !IsActive )
        {
            return;
        }

        int stageId;
        MapData.MapModes mapMode;

        // Once stage 25 of Ultimate is reached, the next stage follows the last played stage
        // instead of the highest one.
        if ( LegendaryTeam.Instance.UserData.MaxAchievedMapId == 25 && LegendaryTeam.Instance.UserData.MaxAchievedMapMode == MapData.MapModes.Ultimate )
        {
            stageId = LegendaryTeam.Instance.UserData.LastPlayedMapId + 1;
            mapMode = LegendaryTeam.Instance.UserData.LastPlayedMapMode;
        }
        else
        {
            stageId = LegendaryTeam.Instance.UserData.MaxAchievedMapId + 1;
            mapMode = LegendaryTeam.Instance.UserData.MaxAchievedMapMode;
        }

        // Stepping past stage 25 wraps to stage 1 of the next mode value. For example, a mode at
        // index 1 on stage 25 gives stage 1 of the mode at index 2.
        if ( stageId == 26 && mapMode != MapData.MapModes.Ultimate )
        {
            stageId = 1;
            mapMode = (MapData.MapModes) ( (int) mapMode + 1 );
        }
        else if ( stageId == 26 )
        {
            // Ultimate stays on its last stage.
            stageId = 25;
        }

        LegendaryTeam.Instance.MapController.IsContinueFight = true;
        LegendaryTeam.Instance.MapController.SelectedStageDifficulty = mapMode;
        LegendaryTeam.Instance.MapController.SelectedStageId25 = stageId;
        LegendaryTeam.Instance.LevelSelectionController.InitiliazeLevelSelectionWindow(true);
    }
}

/*
 * Drives one stage flag on the world map. Each waypoint registers under its StageId with the map
 * controller. On enable, and whenever the selected difficulty changes, SetLevelStatus derives a
 * status from the user's stage scores and progress, and ArrangeButtonStatus restyles the point
 * sprite, glow, click area and task stars to match. Clicks reach Flag_Clicked, which checks the
 * controller's restrictions and opens the level selection window.
 */
using System.Collections;
using Assets.Scripts.GUI.Map;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.RewardData;
using UnityEngine;

public class Button_Map_ClickableWaypoint : Button_Map_Waypoint {

    /// <summary>
    /// Only Locked hides the click area; LockedButClickable still accepts clicks but shows no point
    /// sprite.
    /// </summary>
    private enum LevelStatus
    {
        Played=1,
        Next=2,
        LockedButClickable=3,
        Locked=4
    }

    public int StageId;
    public UISprite PointSprite;
    public UISprite StarsSprite;
    public Transform FlagGlow;
    public GameObject ClickArea;

    private LevelStatus _levelStatus;
    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    private void Awake()
    {
        base.Awake();
        // Registration is not undone in OnDisable, so the controller keeps this entry while the
        // waypoint is disabled.
        LT.MapController.ClickableWaypoints.Add(StageId, this);
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so difficulty changes restyle the flag only while
        // it is enabled.
        LT.MapController.SelectedStageDifficultySetted += SelectedStageDifficultySetted;

        var mapMode = LT.MapController.SelectedStageDifficulty;
        // Hunting uses the Normal styling and progress, the same mapping the change handler
        // applies.
        if (mapMode == MapModes.Hunting)
            mapMode = MapModes.Normal;

        ArrangeButtonStatus(mapMode);
    }

    private void SelectedStageDifficultySetted(MapModes mapMode)
    {
        if (mapMode == MapModes.Hunting)
            mapMode = MapModes.Normal;

        ArrangeButtonStatus(mapMode);
    }

    private void ArrangeButtonStatus(MapModes currentMapMode)
    {
        if(PointSprite == null)
            return;

        if (ClickArea == null)
            return;

        if (LT.MapController == null || LT.MapController.FlagSpriteDimensionPropertiesDictionary == null)
            return;

        // Detaching first lets each case below attach the handler again without stacking duplicate
        // subscriptions.
        UIEventListener.Get(ClickArea).onClick -= Flag_Clicked;

        SetLevelStatus(currentMapMode);

        UISprite flagGlowSprite;
        switch (_levelStatus)
        {
            case LevelStatus.Played:
                UIEventListener.Get(ClickArea).onClick += Flag_Clicked;
                PointSprite.spriteName = string.Format("circle{0}", currentMapMode);
                FlagGlow.gameObject.SetActive(false);
                PointSprite.gameObject.SetActive(true);
                ClickArea.gameObject.SetActive(true);

                // Every fifth stage (5, 10, 15 and so on) takes the AtBoss position and size from
                // the per-mode table at depth -5. Stage 7, for example, takes the Normal entries
                // at depth -3.
                if (StageId % 5 == 0)
                {
                    PointSprite.transform.localPosition = LT.MapController.FlagSpriteDimensionPropertiesDictionary[currentMapMode].AtBossPosition;
                    PointSprite.SetDimensions((int) LT.MapController.FlagSpriteDimensionPropertiesDictionary[currentMapMode].AtBossSize.x, (int) LT.MapController.FlagSpriteDimensionPropertiesDictionary[currentMapMode].AtBossSize.y);
                    PointSprite.depth = -5;
                }
                else
                {
                    PointSprite.transform.localPosition = LT.MapController.FlagSpriteDimensionPropertiesDictionary[currentMapMode].NormalPosition;
                    PointSprite.SetDimensions((int) LT.MapController.FlagSpriteDimensionPropertiesDictionary[currentMapMode].NormalSize.x, (int) LT.MapController.FlagSpriteDimensionPropertiesDictionary[currentMapMode].NormalSize.y);
                    PointSprite.depth = -3;
                }
                break;
            case LevelStatus.Next:
                PointSprite.spriteName = "flag";
                UIEventListener.Get(ClickArea).onClick += Flag_Clicked;
                flagGlowSprite = FlagGlow.GetComponent<UISprite>();
                FlagGlow.gameObject.SetActive(true);
                PointSprite.gameObject.SetActive(true);
                ClickArea.gameObject.SetActive(true);

                // The next stage shows a fixed-size flag with its glow drawn behind it (depth -2
                // under -1), both raised 22 units.
                PointSprite.transform.localPosition = new Vector3(0, 22);
                PointSprite.SetDimensions(27, 45);
                PointSprite.depth = -1;

                FlagGlow.transform.localPosition = new Vector3(0, 22);
                flagGlowSprite.SetDimensions(39, 56);
                flagGlowSprite.depth = -2;
                break;
            case LevelStatus.LockedButClickable:
                UIEventListener.Get(ClickArea).onClick += Flag_Clicked;
                PointSprite.gameObject.SetActive(false);
                ClickArea.gameObject.SetActive(true);
                break;
            case LevelStatus.Locked:
                PointSprite.gameObject.SetActive(false);
                FlagGlow.gameObject.SetActive(false);
                ClickArea.gameObject.SetActive(false);
                break;
        }

        // Counts of 1 to 3 pick the matching star sprite. A higher count keeps the previous sprite
        // name, and 0 hides the stars through alpha.
        int completedTasksIndexesCount = LT.LevelSelectionController.GetCompletedTasksIndexes(LT.StageTaskController.GetStageId(currentMapMode, StageId)).Count;

        if (completedTasksIndexesCount > 0){
            StarsSprite.alpha = 1;
            StarsSprite.SetDimensions(45, 22);
            switch (completedTasksIndexesCount)
            {
                case 1:
                    StarsSprite.spriteName = "stars_mainMap_one";
                    break;
                case 2:
                    StarsSprite.spriteName = "stars_mainMap_two";
                    break;
                case 3:
                    StarsSprite.spriteName = "stars_mainMap_three";
                    break;
            }
        }
        else
           StarsSprite.alpha = 0;
    }

    void OnDisable()
    {
        // Locked never attaches the handler, so there is nothing to remove for it.
        if(_levelStatus != LevelStatus.Locked)
            UIEventListener.Get(ClickArea).onClick -= Flag_Clicked;

        LT.MapController.SelectedStageDifficultySetted -= SelectedStageDifficultySetted;
        FlagGlow.gameObject.SetActive(false);
    }

    private void Flag_Clicked(GameObject clickedObject)
    {
        // The mode is set before the guard, so it changes even when the click is then ignored.
        LT.Game.CurrentBattleMode = BattleModes.Offline;

        // A positive ForcedStageId limits clicks to that one stage; disabled waypoints or a locked
        // stage also end the click here.
        if ((LT.MapController.ForcedStageId > 0 && StageId != LT.MapController.ForcedStageId) || LT.MapController.DisableWaypoints || _levelStatus == LevelStatus.Locked)
            return;

        LT.CommonUIController.FireEnterFightButtonPressed();

        LT.MapController.SelectedStageId25 = StageId;
        // Passes true for Next and Played stages and false for LockedButClickable ones.
        LT.LevelSelectionController.InitiliazeLevelSelectionWindow(_levelStatus == LevelStatus.Next || _levelStatus == LevelStatus.Played);
    }

    private IEnumerator FlagAnimationRoutine(float time)
    {
        FlagGlow.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        FlagGlow.gameObject.SetActive(false);
    }

    private void SetLevelStatus(MapModes currentMapMode)
    {
        // A positive Legend score on the stage numbered MapMaximumNumberOfMaps, together with a
        // MaxAchievedMapId of 0, marks every stage as played in every mode.
        if (LT.UserData.StageScores.ContainsKey(LT.GameServerConstants.MapMaximumNumberOfMaps) &&
            LT.UserData.StageScores[LT.GameServerConstants.MapMaximumNumberOfMaps].ContainsKey(MapModes.Legend) &&
            LT.UserData.StageScores[LT.GameServerConstants.MapMaximumNumberOfMaps][MapModes.Legend] > 0 &&
            LT.UserData.MaxAchievedMapId == 0)
        {
            _levelStatus = LevelStatus.Played;
            return;
        }
        
        var stageId = LT.StageTaskController.GetStageId(currentMapMode, StageId);

        // Scores are keyed by the plain StageId and mode, while progress comparisons use the
        // combined id from GetStageId. An unscored stage is Next when it directly follows the
        // highest achieved map in this mode and the mode is not above MaxAchievedMapMode.
        // Otherwise it is LockedButClickable if the previous stage lies on the maximum reached
        // continent, and Locked if not.
        if (LT.UserData.StageScores.ContainsKey(StageId) && LT.UserData.StageScores[StageId].ContainsKey(currentMapMode))
        {
            // A scored stage beyond the highest achieved combined id leaves _levelStatus at
            // whatever value it last held.
            if (stageId <= LT.StageTaskController.GetStageId(LT.UserData.MaxAchievedMapMode, LT.UserData.MaxAchievedMapId))
                _levelStatus = LevelStatus.Played;
        }
        else
            if (stageId == LT.StageTaskController.GetStageId(currentMapMode, LT.UserData.MaxAchievedMapId) + 1 && currentMapMode <= LT.UserData.MaxAchievedMapMode)
                _levelStatus = LevelStatus.Next;
            else
                _levelStatus = LT.MapController.GetContinentOfStageId(StageId - 1) == LT.MapController.GetMaximumReachedContinent() ? LevelStatus.LockedButClickable : LevelStatus.Locked;
    }
}

/*
 * Fills the stage details window for the stage chosen on the map. It shows the tasks with their
 * experience share and completion stars, the distinct enemies of all waves with their levels, and
 * the stage drop rewards. InitiliazeLevelSelectionWindow resets the slots and fills them through
 * the Set methods. It then opens the window, or, if the window is already open, repositions the
 * grids at once. Map navigation is turned off while this component is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using UnityEngine;

public class LevelSelectionController : MonoBehaviour
{
    #region Public Fields

    /// <summary>
    /// Must be assigned before the window is filled, since SetStageDropItems reads DropItems from
    /// it.
    /// </summary>
    public LegendaryLibrary.Models.General.MapData.MapProgress.MapProgress MapProgress { get; set; }

    public UILabel ContinentTitleLabel;

    public UILabel StageDescriptionLabel;

    public GameObject FightButton;

    public GameObject FightTip;

    /// <summary>
    /// Slot lists are filled by index, so each must hold at least as many entries as there are
    /// tasks, distinct enemies or drop items.
    /// </summary>
    public List<LevelSelection_RewardItem> RewardsItemList;

    public List<LevelSelection_EnemyItem> EnemyItemList;

    public List<LevelSelection_TaskItem> TaskItemList;

    public UIGrid TaskLabelsContainer;

    public UIGrid EnemySpritesContainer;

    [HideInInspector]
    public List<byte> CompletedStageTasksIndexes;

    [HideInInspector]
    public List<Wave> StageWaves;

    [HideInInspector]
    public List<WaveEnemy> StageWaveEnemies;

    [HideInInspector]
    public List<int> StageItemRewardList;

    public UIAtlas Atlas;
    #endregion

    #region Private Fields

    /// <summary>
    /// Combined index over all modes, built by GetStageId.
    /// </summary>
    private int _selectedStageID75;

    private List<LegendaryLibrary.Models.General.MapData.Tasks.StageTask> StageTasks;

    /// <summary>
    /// True while the window is being opened; calls made meanwhile return at once, and their
    /// callback never runs.
    /// </summary>
    private bool _isInTransaction;

    private LegendaryTeam _lt;
    #endregion

    #region Public Properties
    public LegendaryTeam LT
    {
        // Resolved on first use and cached.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }
    #endregion

    #region Unity Methods

    private void OnEnable()
    {
        // Map navigation stays off for as long as this component is enabled.
        LT.MapController.DisableMapNavigate = true;
    }

    private void OnDisable()
    {
        LT.MapController.DisableMapNavigate = false;
    }
    #endregion

    #region Public Methods

    public void InitiliazeLevelSelectionWindow(bool enableDisableFightButton, Action actionToInvoke = null)
    {
        if (_isInTransaction)
        {
            return;
        }
        _isInTransaction = true;

        InitiliazeUIVariables();

        EnableDisableFightButton(enableDisableFightButton);

        VisibleResourceBars visibleResourceBarsType = VisibleResourceBars.Automatic;
        // During these two tutorial steps only the energy bar is shown.
        if (LT.CurrentTutorialStep == TutorialSteps.BGMinigame || LT.CurrentTutorialStep == TutorialSteps.BTDMinigame)
        {
            visibleResourceBarsType = VisibleResourceBars.OnlyEnergy;
        }

        if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection))
        {
            // Grid layout and clearing the flag wait for the window-opened callback, so
            // repositioning happens after the window is open.
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.LevelSelection, visibleResourceBars: visibleResourceBarsType, actionToInvoke: delegate
            {
                RepositionGrids();

                _isInTransaction = false;

                if (actionToInvoke != null)
                {
                    actionToInvoke();
                }
            });
        }
        else
        {
            RepositionGrids();

            _isInTransaction = false;

            if (actionToInvoke != null)
            {
                actionToInvoke();
            }
        }
    }
    #endregion

    #region Private Methods

    private void InitiliazeUIVariables()
    {
        // Hides every slot and clears the enemy list so entries from a previously shown stage do
        // not remain.
        ResetLevelSelectionWindow();

        _selectedStageID75 = GetStageId(LT.MapController.SelectedStageDifficulty, LT.MapController.SelectedStageId25);

        // Example: a base reward of 500 gives 50, so task 0 shows 30 EXP and each other task shows
        // 10.
        float baseExperienceReward = LT.Stages[_selectedStageID75].BaseExperienceReward / 10f;

        ContinentTitleLabel.text = Loc.Get(LegendaryTeam.Instance.Stages[_selectedStageID75].Name);
        StageDescriptionLabel.text = Loc.Get(LegendaryTeam.Instance.Stages[_selectedStageID75].Description);

        SetStageTasks();
        for (int i = 0; i < StageTasks.Count; i++)
        {
            TaskItemList[i].gameObject.SetActive(true);
            TaskItemList[i].SetTaskItem(StageTasks[i], CompletedStageTasksIndexes.Contains((byte)i), Mathf.RoundToInt(baseExperienceReward * (i == 0 ? 0.6f : 0.2f)));
        }

        SetStageEnemies();
        foreach (Wave wave in this.StageWaves)
        {
            foreach (WaveEnemy waveEnemy in wave.Enemies)
            {
                var enemy = waveEnemy;
                // Keeps only the first wave entry per enemy name, so an enemy that appears in
                // several waves is listed once with the level of its first appearance.
                if (this.StageWaveEnemies.Find(e => GetEnemy(e.EnemyId).Name == this.GetEnemy(enemy.EnemyId).Name) == null)
                {
                    this.StageWaveEnemies.Add(waveEnemy);
                }
            }
        }

        for (int i = 0; i < StageWaveEnemies.Count; i++)
        {
            EnemyItemList[i].gameObject.SetActive(true);
            // The enemy's name doubles as its sprite name.
            EnemyItemList[i].SetEnemyItem(LT.Enemies[StageWaveEnemies[i].EnemyId].Name, string.Format("Lv.{0}", StageWaveEnemies[i].Level));
        }

        SetStageDropItems();

        for (int i = 0; i < StageItemRewardList.Count; i++)
        {
            RewardsItemList[i].gameObject.SetActive(true);
            RewardsItemList[i].SetRewardItem(StageItemRewardList[i]);
        }
    }

    /// <summary>
    /// Get Current Stage Tasks
    /// </summary>
    public void SetStageTasks()
    {
        // Copied with ToList, so changes here do not alter the user's saved indexes; a stage with
        // no entry yields an empty list.
        CompletedStageTasksIndexes = new List<byte>();
        if (LT.UserData.CompletedStageTaskIndexes.ContainsKey(_selectedStageID75))
        {
            CompletedStageTasksIndexes = LT.UserData.CompletedStageTaskIndexes[_selectedStageID75].ToList();
        }

        if (LT.Game.CurrentBattleMode == BattleModes.Offline)
        {
            // Permanently inserts the finish task at the front of the shared stage data, once
            // only thanks to the Find check; index 0 is the one that gets the 60% experience
            // share.
            if (LegendaryTeam.Instance.Stages[_selectedStageID75].Tasks.Find(t => t.TaskType == LegendaryLibrary.Models.General.MapData.Tasks.TaskTypes.BeatTimeForDefeatingMonstersInTheStage) == null)
            {
                var beatingPlayerStage = new LegendaryLibrary.Models.General.MapData.Tasks.StageTask() { TaskType = LegendaryLibrary.Models.General.MapData.Tasks.TaskTypes.BeatTimeForDefeatingMonstersInTheStage };
                LegendaryTeam.Instance.Stages[_selectedStageID75].Tasks.Insert(0, beatingPlayerStage);
            }
        }
        else
        {
            // In other battle modes the insertion targets the stage id returned by the task
            // controller instead of the selected stage.
            int stageId = LT.StageTaskController.GetEternalStageId();
            if (LegendaryTeam.Instance.Stages[stageId].Tasks.Find(t => t.TaskType == LegendaryLibrary.Models.General.MapData.Tasks.TaskTypes.BeatTimeForDefeatingMonstersInTheStage) == null)
            {
                var eliminatePlayer = new LegendaryLibrary.Models.General.MapData.Tasks.StageTask() { TaskType = LegendaryLibrary.Models.General.MapData.Tasks.TaskTypes.BeatTimeForDefeatingMonstersInTheStage };
                LegendaryTeam.Instance.Stages[stageId].Tasks.Insert(0, eliminatePlayer);
            }
        }

        StageTasks = new List<LegendaryLibrary.Models.General.MapData.Tasks.StageTask>();
        // A new list that holds the same task objects as the stage.
        StageTasks.AddRange(LegendaryTeam.Instance.Stages[_selectedStageID75].Tasks);

        // Tells the task controller whether the stage is timed and, if it is, passes the value of
        // the first TimeLimit task.
        if (StageTasks.Find(t => t.TaskType == LegendaryLibrary.Models.General.MapData.Tasks.TaskTypes.TimeLimit) != null)
        {
            LT.StageTaskController.IsStageHasTimeTask = true;
            LT.StageTaskController.TaskTime = StageTasks.Find(t => t.TaskType == LegendaryLibrary.Models.General.MapData.Tasks.TaskTypes.TimeLimit).Value;
        }
        else
        {
            LT.StageTaskController.IsStageHasTimeTask = false;
        }
    }

    private void RepositionGrids()
    {
        TaskLabelsContainer.Reposition();

        EnemySpritesContainer.Reposition();
    }

    private void EnableDisableFightButton(bool isEnabled)
    {
        // The tip is shown exactly when the fight button is hidden.
        FightButton.SetActive(isEnabled);
        FightTip.SetActive(!isEnabled);
    }

    private int GetStageId(MapModes difficulty, int stageId)
    {
        // Stages come in blocks of 25 per mode: a mode with value 2 and stage 3 give 2 * 25 - 25 +
        // 3 = 28.
        return ((int)difficulty) * 25 - 25 + stageId;
    }

    private LegendaryLibrary.Models.General.CharacterData.Enemy GetEnemy(int enemyId)
    {
        return LegendaryTeam.Instance.Enemies[enemyId];
    }

    public void SetStageEnemies()
    {
        this.StageWaves = new List<Wave>();
        this.StageWaves = LegendaryTeam.Instance.Stages[this._selectedStageID75].Waves.ToList();
    }

    public void SetStageDropItems()
    {
        this.StageItemRewardList = new List<int>();

        this.StageItemRewardList = this.MapProgress.DropItems[this._selectedStageID75].ToList();
    }

    public List<byte> GetCompletedTasksIndexes(int stageId75)
    {
        // Returns a copy of the stage's completed indexes, or an empty list when none are stored.
        return LT.UserData.CompletedStageTaskIndexes.ContainsKey(stageId75) ? LT.UserData.CompletedStageTaskIndexes[stageId75].ToList() : new List<byte>();
    }

    public void ResetLevelSelectionWindow()
    {
        StageWaveEnemies = new List<WaveEnemy>();

        for (int i = 0; i < TaskItemList.Count; i++)
        {
            TaskItemList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < EnemyItemList.Count; i++)
        {
            EnemyItemList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < RewardsItemList.Count; i++)
        {
            RewardsItemList[i].gameObject.SetActive(false);
        }
    }
    #endregion
}

/*
 * On each enable, moves the pause menu's task item row to one of two fixed positions, depending on
 * whether the battle mode is Eternal. It then hides the three task items and initializes one item
 * for each stage task reported by the stage task controller.
 */
#region

using System.Collections.Generic;
using static Assets.Scripts.GamePlay.StageTaskController;
using UnityEngine;

#endregion

public class Window_Game_PauseMenu : MonoBehaviour
{
    #region Private Fields

    private Vector3 _eternalTaskItemsPositions = new Vector3(-130, -170);
    private Vector3 _offlineTaskItemsPositions = new Vector3(-200, -170);
    private LegendaryTeam _lt;
    private List<TaskProgress> _stageTasks;

    #endregion

    #region Public Fields

    public UIGrid ButtonContainer;
    public LevelSelection_TaskItem[] TaskItems;

    //Task Items are positioned differently when the battle mode is Eternal
    public Transform TaskItemsTransforms;

    #endregion

    #region Public Properties

    public LegendaryTeam LT
    {
        // Resolves LegendaryTeam.Instance on first access and reuses it afterwards.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    #endregion

    #region Unity Methods

    private void Awake()
    {
        ButtonContainer.Reposition();
    }

    private void OnEnable()
    {
        _stageTasks = LT.StageTaskController.StageTasks;
        if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
            TaskItemsTransforms.localPosition = _eternalTaskItemsPositions;
        else
        {
            TaskItemsTransforms.localPosition = _offlineTaskItemsPositions;
        }

        // Hiding all three first keeps slots without a task hidden; the loop below indexes
        // TaskItems by task, so the task count must not exceed the array length.
        TaskItems[0].gameObject.SetActive(false);
        TaskItems[1].gameObject.SetActive(false);
        TaskItems[2].gameObject.SetActive(false);

        for (int i = 0; i < _stageTasks.Count; i++)
        {
            TaskItems[i].InitializeTaskItemForPause(_stageTasks[i]);
        }
    }

    #endregion
}

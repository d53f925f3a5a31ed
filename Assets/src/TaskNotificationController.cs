/*
 * Shows a sliding notification for each stage task that finishes as completed or failed, one at a
 * time. Task events from StageTaskController arrive while a notification may already be on screen,
 * so each task and its status are queued in two parallel lists. Only the first event starts the
 * TaskNotificationSlideOperation coroutine. When a notification ends, the coroutine removes that
 * task from the queue and restarts itself for the next one. The flag taskNotificationInitiliazed
 * marks whether this chain is running.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GamePlay;
using LegendaryLibrary.Models.General.MapData.Tasks;
using UnityEngine;

/// <summary>
/// Level haritasında tamamlanan her tasklerin ana ekranda bildirmlerini yapar
/// </summary>
public class TaskNotificationController : MonoBehaviour
{
    public GameObject TaskNotificationItem;
    public UILabel TaskDescription;
    public UILabel TaskTitle;
    public UISprite IconSuccess;
    public UISprite IconFail;

    /// <summary>
    /// Read once by the slide coroutine before its first yield. Both the event handler and the
    /// queue step set it.
    /// </summary>
    StageTaskController.TaskStatus _currentTaskStatus;

    /// <summary>
    /// Parallel to _completedTasksStatus: the same index holds a task and its status, so entries
    /// are added and removed together.
    /// </summary>
    List<StageTask> _completedTasks = new List<StageTask>();
    List<StageTaskController.TaskStatus> _completedTasksStatus = new List<StageTaskController.TaskStatus>();

    private bool taskNotificationInitiliazed = false;
    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        // Resolved lazily on first use and cached afterwards.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    public void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled controller ignores task and
        // window events.
        StageTaskController.TaskCompleted += StageTaskController_TaskCompleted;
        LT.MainWindowOpening += LT_MainWindowOpening;
    }

    void LT_MainWindowOpening(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.LevelSelection)
        {
            CloseTaskNotificationOperations();
        }
    }

    public void OnDisable()
    {
        StageTaskController.TaskCompleted -= StageTaskController_TaskCompleted;
        LT.MainWindowOpening -= LT_MainWindowOpening;
    }

    void StageTaskController_TaskCompleted(StageTask stageTask, StageTaskController.TaskStatus taskStatus)
    {
        _currentTaskStatus = taskStatus;

        // Once the game cycle has ended, tasks are not queued or shown. _currentTaskStatus has
        // already been overwritten by then.
        if (LT.GameController.IsGameCycleEnded)
        {
            return;
        }

        _completedTasks.Add(stageTask);
        _completedTasksStatus.Add(_currentTaskStatus);
        // A chain is already running, so later tasks only wait in the queue.
        if (!taskNotificationInitiliazed)
        {
            InitilizeCompletedTaskNotification(stageTask);
            taskNotificationInitiliazed = true;
        }
    }
    
    public void InitilizeCompletedTaskNotification(StageTask stageTask)
    {
        TaskDescription.text = LT.StageTaskController.GetTaskText(stageTask);
        StartCoroutine(TaskNotificationSlideOperation(stageTask));
    }

    private IEnumerator TaskNotificationSlideOperation(StageTask stageTask)
    {
        if (_currentTaskStatus == StageTaskController.TaskStatus.Completed)
        {
            TaskTitle.text = Loc.StageTask_Completed;
            IconSuccess.gameObject.SetActive(true);
            IconFail.gameObject.SetActive(false);
        }
        else
        {
            TaskTitle.text = Loc.StageTask_Failed;
            IconSuccess.gameObject.SetActive(false);
            IconFail.gameObject.SetActive(true);

            // A failed timer task also slides the visible task timer away.
            if (stageTask.TaskType == TaskTypes.Timer && LT.StageTaskController.TaskTimerTransform.gameObject.activeInHierarchy)
            {
               PanAnimation.MoveLocal(LT.StageTaskController.TaskTimerTransform.gameObject, LT.StageTaskController.TaskTimerTransform.localPosition, new Vector3(-105, -220), 2, .5f, LeanTweenType.easeOutBack, 0, ScreenOperationsAfterAnimate.Close);
            } 
        }

        // While an achievement slider is showing, the whole queue is dropped and the flag is
        // cleared, so the next task event starts a fresh chain.
        if (AchievementController.Current.IsAchievementSliderWorking)
        {
            _completedTasks.Clear();
            _completedTasksStatus.Clear();
            taskNotificationInitiliazed = false;
            yield break;
        }

        // Starts the item 450 units below its parent before the slide-in.
        TaskNotificationItem.transform.localPosition = Vector3.down * 450;
        TaskNotificationItem.gameObject.SetActive(true);

        PanAnimation.MoveLocal(TaskNotificationItem, Vector3.zero, Vector3.up * 260, 2, .3f, LeanTweenType.easeOutCubic, 0, ScreenOperationsAfterAnimate.Open);

        yield return new WaitForSeconds(3);

        if (TaskNotificationItem.activeInHierarchy)
        {
            CloseTaskNotificationOperations();
        }

        // IndexOf finds the first entry equal to this task, and the matching status at that index
        // goes with it.
        int shownIndex = _completedTasks.IndexOf(stageTask);
        if (shownIndex >= 0)
        {
            _completedTasks.RemoveAt(shownIndex);
            _completedTasksStatus.RemoveAt(shownIndex);
        }

        if (_completedTasks.Count > 0)
        {
            StageTask task = null;
            // The loop leaves task and status at the last entry, so the newest queued task is
            // shown next. For example, queue [A,B,C] becomes [B,C] after A, then C is shown, then
            // B.
            for (int i = 0; i < _completedTasks.Count; i++)
            {
                task = _completedTasks[i];
                _currentTaskStatus = _completedTasksStatus[i];
            }
            TaskDescription.text = LT.StageTaskController.GetTaskText(task);
            StartCoroutine(TaskNotificationSlideOperation(task));
        }
        else
        {
            // Clearing the flag lets the next task event start a new chain.
            taskNotificationInitiliazed = false;
        }
    }

    void CloseTaskNotificationOperations()
    {
        PanAnimation.MoveLocal(TaskNotificationItem, Vector3.up * 260, Vector3.zero, 2, .5f, LeanTweenType.easeOutBack, 0, ScreenOperationsAfterAnimate.Close);
    }
}

/*
 * Fills one task row (description, star color, and a reward or status label) for three screens.
 * SetTaskItem serves stage selection and shows the experience to earn.
 * InitializeTaskItemForVictory sets the text with an incomplete star and a hidden label;
 * SetTaskItemForVictory then sets only the star and reward, keeping that text.
 * InitializeTaskItemForPause shows the live task status.
 */
using Assets.Scripts.GamePlay;
using LegendaryLibrary.Models.General.MapData.Tasks;
using UnityEngine;

public class LevelSelection_TaskItem : MonoBehaviour
{
    public UISprite StarSprite;

    public UILabel TaskDescription;

    public UILabel TaskExperienceRewardLabel;

    public Color32 InCompleteStarColor;

    public Color32 CompletedStarColor;

    public void SetTaskItem(StageTask stageTask, bool isTaskCompleted, int experience = 0)
    {
        gameObject.SetActive(true);
        TaskDescription.text = LegendaryTeam.Instance.StageTaskController.GetTaskText(stageTask);

        StarSprite.color = isTaskCompleted ? CompletedStarColor : InCompleteStarColor;
        // Skipped when no experience label is assigned.
        if (this.TaskExperienceRewardLabel != null)
        {
            this.TaskExperienceRewardLabel.gameObject.SetActive(true);
            this.TaskExperienceRewardLabel.text = string.Format("+{0} EXP", experience);
        }
    }

    public void InitializeTaskItemForVictory(StageTask stageTask)
    {
        gameObject.SetActive(true);
        TaskDescription.text = LegendaryTeam.Instance.StageTaskController.GetTaskText(stageTask);
        StarSprite.color = InCompleteStarColor;
        TaskExperienceRewardLabel.gameObject.SetActive(false);
    }

    public void InitializeTaskItemForPause(StageTaskController.TaskProgress taskProgress)
    {
        gameObject.SetActive(true);
        TaskDescription.text = LegendaryTeam.Instance.StageTaskController.GetTaskText(taskProgress.Task);
        StarSprite.color = taskProgress.Status == StageTaskController.TaskStatus.Completed ? CompletedStarColor : InCompleteStarColor;
        TaskExperienceRewardLabel.gameObject.SetActive(true);
        // Status text is wrapped in NGUI color markup that ends with [-]; a status outside these
        // three cases leaves the label text unchanged.
        switch (taskProgress.Status)
        {
            case StageTaskController.TaskStatus.Failed:
                TaskExperienceRewardLabel.text = string.Format("[{0}]({1})[-]", "FF2C2CFF", Loc.StageTask_Failed);
                break;
            case StageTaskController.TaskStatus.InProgress:
                TaskExperienceRewardLabel.text = string.Format("[{0}]({1})[-]", "FFF700FF", Loc.StageTask_InProgress);
                break;
            case StageTaskController.TaskStatus.Completed:
                TaskExperienceRewardLabel.text = string.Format("[{0}]({1})[-]", "28FF00FF", Loc.StageTask_Completed);
                break;
        }
    }

    public void SetTaskItemForVictory(bool isTaskCompleted, int experience = 0)
    {
        gameObject.SetActive(true);

        StarSprite.color = isTaskCompleted ? CompletedStarColor : InCompleteStarColor;
        // Only completed tasks show their experience; the label is hidden for the rest.
        if (isTaskCompleted)
        {
            TaskExperienceRewardLabel.gameObject.SetActive(true);
            TaskExperienceRewardLabel.text = string.Format("+{0} EXP", experience);
        }
        else
        {
            TaskExperienceRewardLabel.gameObject.SetActive(false);
        }
    }
}

/*
 * On click, fires the common GUI button-pressed event, then forwards the item assigned in the
 * inspector to the activity tab controller as a Remove press.
 */
using UnityEngine;

public class Button_Activity_Remove : MonoBehaviour
{
    public ActivityScrollViewItem ActivityScrollViewItem;

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.CommonUIController.PlayerController.ActivityTabController.ActivityButtonClicked(ActivityScrollViewItem, ActivityTabButtonTypes.Remove);
    }
}

/*
 * On click, finds the ActivityScrollViewItem in its parents and forwards it to the activity tab
 * controller as an Arena button press.
 */
using UnityEngine;

public class Button_Activity_Fight : MonoBehaviour
{
    private ActivityScrollViewItem _activityScrollViewItem;

    private void OnClick()
    {
        // Looked up on every click rather than cached once, using the nearest
        // ActivityScrollViewItem in the parent hierarchy.
        _activityScrollViewItem = GetComponentInParent<ActivityScrollViewItem>();
        LegendaryTeam.Instance.CommonUIController.PlayerController.ActivityTabController.ActivityButtonClicked(_activityScrollViewItem, ActivityTabButtonTypes.Arena);
    }
}

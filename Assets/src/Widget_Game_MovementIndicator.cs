/*
 * On Awake, gives its transform to the tutorial controller, when one exists, as the
 * target-location animation transform.
 */
using UnityEngine;

public class Widget_Game_MovementIndicator : MonoBehaviour
{
    private void Awake()
    {
        if (LegendaryTeam.Instance.TutorialController != null)
        {
            LegendaryTeam.Instance.TutorialController.TargetLocationAnimationTransform = transform;
        }
    }
}

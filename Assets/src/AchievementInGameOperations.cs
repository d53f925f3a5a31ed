/*
 * Forwards a click to the current achievement controller's slider-closing operations.
 */
using UnityEngine;

public class AchievementInGameOperations : MonoBehaviour
{
    public void OnClick()
    {
        AchievementController.Current.AchievementSliderCloseOperations();
    }
}

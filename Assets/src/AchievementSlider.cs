using UnityEngine;

/// <summary>
/// The pop-up that slides in when an achievement is reached or a server message comes.
/// </summary>
public class AchievementSlider : MonoBehaviour
{
    public UISprite AchievementTypeIcon;
    public UISprite AchievementRewardTypeIcon;
    public UILabel RightIconText;
    public UILabel AchievementName;
    public UILabel AchievementDesc;
    public PopupWindowTypes SliderType;
}

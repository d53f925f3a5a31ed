/// <summary>
/// Hides the achievement slider screen and opens the victory screen with
/// InitializeVictoryScreen(true). It does nothing while a common UI animation is still running.
/// </summary>
public class  Button_AchievementSliderScreen_Continue : UnityEngine.MonoBehaviour 
{
    private void OnClick()
    {
        if (LegendaryTeam.Instance.CommonUIController.IsAnimationWorking) return;
        LegendaryTeam.Instance.GameController.AchievementSliderScreenTransform.gameObject.SetActive(false);
        LegendaryTeam.Instance.GameController.VictoryScreenScript.InitializeVictoryScreen(true);
    }
}

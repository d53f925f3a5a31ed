/// <summary>
/// Fires the enter-fight event, closes the main menu left slide box if it is open, then restarts
/// the fight.
/// </summary>
public class Button_Game_FightAgain : UnityEngine.MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireEnterFightButtonPressed();
        if (LegendaryTeam.Instance.MainMenuLeftSlideBoxController.IsOpened)
        {
            LegendaryTeam.Instance.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
        }
        LegendaryTeam.Instance.FightAgain();
    }
}

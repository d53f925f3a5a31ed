public class Button_Game_GoOnline : UnityEngine.MonoBehaviour
{
    private void OnClick()
    {
           LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
                LegendaryTeam.Instance.GoOnline();
    }
}

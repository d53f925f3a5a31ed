/// <summary>
/// Click handler that moves on to the next level through LegendaryTeam.
/// </summary>
public class Button_Game_NextLevel : UnityEngine.MonoBehaviour 
{
    public void OnClick()
    {
        LegendaryTeam.Instance.NextLevel();
    }
}

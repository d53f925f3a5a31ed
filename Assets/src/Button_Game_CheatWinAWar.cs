/*
 * Button behaviour whose OnClick handler has an empty body.
 */
using Assets.Scripts.GUI.Window;

public class Button_Game_CheatWinAWar : UnityEngine.MonoBehaviour
{
    private void OnClick()
    {
    }
}

/*
 * Click handler that stops this object's coroutines and opens the main menu.
 */
using UnityEngine;

public class ReturnToMainMenu : MonoBehaviour
{

    void OnClick()
    {
        StopAllCoroutines();
        LegendaryTeam.Instance.OpenWindow(LegendaryTeamWindows.MainMenu, false);
    }
}

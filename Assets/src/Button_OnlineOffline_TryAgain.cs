/*
 * On click, notifies the connection-lost loader window, then has LegendaryTeam retry the
 * connection.
 */
using UnityEngine;

public class Button_OnlineOffline_TryAgain : MonoBehaviour
{
    private LegendaryTeam _lt;

    private void OnClick()
    {
        _lt = LegendaryTeam.Instance;
        _lt.LoadingController.WindowGameLoaderConnectionLost.FireTryAgainButtonPressed();
        _lt.ConnectionFailed_TryAgain();
    }
}

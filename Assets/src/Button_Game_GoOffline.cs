using Assets.Scripts.GUI.Window;

public class Button_Game_GoOffline : UnityEngine.MonoBehaviour 
{
    private void OnClick()
    {
        // Going offline is passed as the close callback, so it runs after the online-offline window
        // that holds this button is closed.
        WindowController.Instance.CloseChildWindow( WindowIdentifiers.OnlineOfflineDiffirences, VisibleResourceBars.Automatic, () => LegendaryTeam.Instance.GoOffline());
    }
}

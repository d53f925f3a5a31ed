/// <summary>
/// Versus-screen container that shows the wait-for-opponent panel for the first animation and the
/// start-fight panel otherwise, hiding the other one, before the base class opens the window or
/// defers it.
/// </summary>
public class Window_Common_VersusScreen : VersusScreen
{
    public Window_VersusScreen_WaitForOpponent WaitForOpponentScreen;
    public Window_VersusScreen_StartFightWithOpponent StartFightWithOpponentScreen;
            
    public override void InitializeVersusScreen(bool isFirstScreenAnim)
    {
        if (!isFirstScreenAnim)
        {
            WaitForOpponentScreen.gameObject.SetActive(false);
            StartFightWithOpponentScreen.gameObject.SetActive(true);
        }
        else
        {
            StartFightWithOpponentScreen.gameObject.SetActive(false);
            WaitForOpponentScreen.gameObject.SetActive(true);
        }

        base.InitializeVersusScreen(isFirstScreenAnim);
    }
}

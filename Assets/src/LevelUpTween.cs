/*
 * Animates a level-up label upward when enabled and hides it when the tween finishes, when a main
 * window opens, or when the victory window closes.
 */
using UnityEngine;
using Assets.Scripts.GUI.Window;
using Assets.Scripts.GUI;

public class LevelUpTween : MonoBehaviour
{
    public Transform LevelUpLebelTransform;

    void OnEnable()
    {
        //tween towards the up-position, then hide the label
        LeanTween.moveLocalY(LevelUpLebelTransform.gameObject, 5, 1).setOnComplete(SetVisibilityOfLevelUpLabel);

        // These subscriptions are added on each enable, and each handler removes itself on its
        // first call, so each one reacts once per subscription.
        WindowController.WindowClosing += WindowController_WindowClosing;
        LegendaryTeam.Instance.MainWindowOpening += Instance_MainWindowOpening;
    }

    /// <summary>
    /// If MAIN-windows are opend, close the Level-Up-Label.
    /// </summary>
    private void Instance_MainWindowOpening(LegendaryTeamWindows window)
    {
        LegendaryTeam.Instance.MainWindowOpening -= Instance_MainWindowOpening;

        LevelUpLebelTransform.gameObject.SetActive(false);
    }

    private void WindowController_WindowClosing(WindowData windowData)
    {
        // The handler unsubscribes before the identifier check, so closing any window ends
        // listening, and a later victory close won't hide the label.
        WindowController.WindowClosing -= WindowController_WindowClosing;

        if (windowData.WindowIdentifier == WindowIdentifiers.GameVictory)
        {
            LevelUpLebelTransform.gameObject.SetActive(false);
        }
    }

    void SetVisibilityOfLevelUpLabel()
    {
        LevelUpLebelTransform.gameObject.SetActive(false);
    }
}

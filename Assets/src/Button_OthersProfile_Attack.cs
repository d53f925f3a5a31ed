/*
 * Starts an offline duel against the player whose profile is shown, after closing the windows in
 * the way. In the game window only the others-profile window is closed; elsewhere all child
 * windows close. Each path subscribes a one-shot handler before the close call. The handler
 * unsubscribes itself, then starts the duel with the stored user ID.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models;
using UnityEngine;

public class Button_OthersProfile_Attack : MonoBehaviour
{
  void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireEnterFightButtonPressed();

        // Without a user ID nothing closes, though the enter-fight event has already fired.
        if (LegendaryTeam.Instance.OthersProfile.UserID != null)
        {
            if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Game)
            {
                // Subscribed before the close call so the event is caught even if the close
                // finishes during the call.
                WindowController.WindowClosed += AttackOthers_WindowClosed;
                WindowController.Instance.CloseChildWindow(WindowIdentifiers.ProfileOthers, VisibleResourceBars.Automatic, null);
            }
            else
            {
                WindowController.AllWindowsClosed += AttackOthers_AllWindowsClosed;
                WindowController.Instance.CloseAllChildWindows(VisibleResourceBars.Current);
            }
        }
    }

    void AttackOthers_WindowClosed(WindowData windowData)
    {
        // Removed before the identifier check, so the first closed window of any kind uses up the
        // handler.
        WindowController.WindowClosed -= AttackOthers_WindowClosed;

        if (windowData.WindowIdentifier != WindowIdentifiers.ProfileOthers)
            return;

        LegendaryTeam.Instance.CommonUIController.PlayerController.StartOfflineDuelBattleClicked(LegendaryTeam.Instance.OthersProfile.UserID, DuelSources.Profile);
    }


    void AttackOthers_AllWindowsClosed()
    {
        WindowController.AllWindowsClosed -= AttackOthers_AllWindowsClosed;

        LegendaryTeam.Instance.CommonUIController.PlayerController.StartOfflineDuelBattleClicked(LegendaryTeam.Instance.OthersProfile.UserID, DuelSources.Profile);

    }

}

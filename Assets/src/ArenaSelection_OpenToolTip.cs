/*
 * Opens the reward item tooltip when the reward icon is clicked. It closes that tooltip when the
 * arena selection window closes or the insufficient-energy screen opens. The window events are
 * subscribed on enable and removed on disable, so a hidden icon does not react to them.
 */
using UnityEngine;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.ItemData;

public class ArenaSelection_OpenToolTip : MonoBehaviour
{
    void OnEnable()
    {
        WindowController.WindowClosing += WindowController_WindowClosed;
        WindowController.WindowOpening += WindowController_WindowOpening;
    }

    void OnDisable()
    {
        WindowController.WindowClosing -= WindowController_WindowClosed;
        WindowController.WindowOpening -= WindowController_WindowOpening;
    }

    void OnClick()
    {
        LegendaryTeam.Instance.ArenaSelectionController.OpenInGameRewardToolTip();
    }

    void OnHover(bool isOver)
    {
    }

    void WindowController_WindowClosed(WindowData winData)
    {
        if(winData.WindowIdentifier != WindowIdentifiers.MapArenaSelection) return;

        LegendaryTeam.Instance.CommonUIController.CommonItemToolTip.CloseToolTip(true);
    }

    void WindowController_WindowOpening(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenInsufficientEnergy) return;

        LegendaryTeam.Instance.CommonUIController.CommonItemToolTip.CloseToolTip(true);
    }
}

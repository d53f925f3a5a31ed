/*
 * Close button for child windows. It raises the close-click and other-button events, then closes
 * either the energy, gold and crystal store windows or only the current child window.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_LegendaryTeam_CloseSubwindow : MonoBehaviour
{
    void OnClick()
    {
        WindowController.Instance.FireCloseButtonClicked();
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();

        // While any insufficient-crystal, gold or energy info screen is open, the three store
        // windows are closed by id instead of the current child.
        if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientCrystal)
            || WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientGold)
            || WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientEnergy))
        {
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.EnergyStoreWindow, VisibleResourceBars.Automatic);
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.GoldStoreWindow, VisibleResourceBars.Automatic);
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.CrystalStoreWindow, VisibleResourceBars.Automatic);
        }

        else
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
    }
}

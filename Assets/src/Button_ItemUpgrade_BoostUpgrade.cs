/*
 * Clicking fires the shared GUI button-pressed notification and opens the upgrade-point child
 * window, without calling any boost itself.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_ItemUpgrade_BoostUpgrade : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.UpgradeUsePoint);
    }
}

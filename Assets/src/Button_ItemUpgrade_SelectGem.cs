/*
 * Clicking opens the upgrade-resources child window. While the button is enabled, it pulses its
 * scale with a LeanTween ping-pong loop.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_ItemUpgrade_SelectGem : MonoBehaviour
{
    private LTDescr _ltDescr;

    public void OnClick()
    {
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.UpgradeResources);
    }

    private void OnEnable()
    {
        // The scale loops between its current value and 1.1 times unit scale, taking 1.5 seconds
        // each way.
        _ltDescr = LeanTween.scale(gameObject, Vector3.one*1.1f, 1.5f).setFrom(transform.localScale).setLoopType(LeanTweenType.pingPong);
    }

    private void OnDisable()
    {
        // Cancelling the object's tweens and resetting the scale means the next OnEnable starts
        // from unit scale rather than a mid-pulse size.
        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.one;
    }
}

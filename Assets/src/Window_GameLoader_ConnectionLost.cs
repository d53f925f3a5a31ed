/*
 * While the window is enabled, clicks on the try-again button are raised as the
 * TryAgainButtonPressed event.
 */
using System;
using UnityEngine;

public class Window_GameLoader_ConnectionLost : MonoBehaviour
{
    public Transform TryAgainButtonTransform;
    public event Action TryAgainButtonPressed;

    private void OnEnable()
    {
        // The handler is attached every time the window is enabled and removed when it is disabled.
        UIEventListener.Get(TryAgainButtonTransform.gameObject).onClick += TryAgainButtonClicked;
    }

    private void OnDisable()
    {
        UIEventListener.Get(TryAgainButtonTransform.gameObject).onClick -= TryAgainButtonClicked;
    }

    private void TryAgainButtonClicked(GameObject go)
    {
        // Ignores clicks reported for any other object.
        if (go != TryAgainButtonTransform.gameObject)
        {
            return;
        }

        FireTryAgainButtonPressed();
    }

    public void FireTryAgainButtonPressed()
    {
        // With no subscribers the event is null, and this check avoids a NullReferenceException.
        // Being public, the method can also raise the event without a click.
        if (TryAgainButtonPressed != null)
        {
            TryAgainButtonPressed();
        }
    }
}

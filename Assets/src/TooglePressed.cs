/*
 * On click, logs the current UIToggle's name immediately followed by its value, at error level.
 */
using UnityEngine;

public class TooglePressed : MonoBehaviour
{
    private void OnClick()
    {
        Debug.LogError(UIToggle.current.name + UIToggle.current.value);
    }
}

/*
 * Map zoom-out button component; it keeps no fields or state of its own.
 */
using UnityEngine;

public class Button_Map_ZoomOut : MonoBehaviour
{
    private void OnClick()
    {
    }
}

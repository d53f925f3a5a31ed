/*
 * Map zoom-in button component that carries a continent id set in the inspector.
 */
using UnityEngine;

public class Button_Map_ZoomIn : MonoBehaviour
{
    public int ContinentId;

    private void OnClick()
    {
    }
}

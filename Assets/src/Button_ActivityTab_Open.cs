/*
 * Exposes a public OnClick method with no statements, so a click runs nothing here.
 */
using UnityEngine;

public class Button_ActivityTab_Open : MonoBehaviour
{
    public void OnClick()
    {
    }
}

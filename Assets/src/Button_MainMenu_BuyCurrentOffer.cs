/*
 * Defines a click handler with an empty body, so clicks have no effect.
 */
using UnityEngine;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;

public class Button_MainMenu_BuyCurrentOffer : MonoBehaviour
{
    void OnClick()
    {

    }
}

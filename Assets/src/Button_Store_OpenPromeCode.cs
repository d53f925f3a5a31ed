/*
 * OnClick opens the promo code window through the shared LegendaryTeam store controller.
 */
using UnityEngine;


public class Button_Store_OpenPromeCode : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.StoreController.OpenPromoCodeWindow();
    }
}

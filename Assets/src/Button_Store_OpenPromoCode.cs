/*
 * Click asks the store controller to open the promo code window.
 */
using UnityEngine;

public class Button_Store_OpenPromoCode : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.StoreController.OpenPromoCodeWindow();
    }
}

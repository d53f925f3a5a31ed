/*
 * OnClick asks the parent object's Window_Store_PromoCode component to claim the promo code.
 */
using UnityEngine;


public class Button_Store_ClaimPromeCode : MonoBehaviour
{
    void OnClick()
    {
        transform.parent.transform.GetComponent<Window_Store_PromoCode>().ClaimPromeCode();
    }
}

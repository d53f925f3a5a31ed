/*
 * Click makes the parent Window_Store_PromoCode submit its entered code.
 */
using UnityEngine;

public class Button_Store_ClaimPromoCode : MonoBehaviour
{
    void OnClick()
    {
        transform.parent.transform.GetComponent<Window_Store_PromoCode>().ClaimPromeCode();
    }
}

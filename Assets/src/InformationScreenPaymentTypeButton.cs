/*
 * Raises the controller's payment-type event with the PaymentType value set on this component when
 * clicked.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class InformationScreenPaymentTypeButton : MonoBehaviour {
    public PaymentTypes PaymentType;

    public void OnClick()
    {
              LegendaryTeam.Instance.InformationScreenController.FirePaymentTypeSelected(PaymentType);
    }
}

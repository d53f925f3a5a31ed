/*
 * Starts a free-gold advertisement on click when the ad controller allows it; otherwise it reports
 * that no offer exists. A loading screen covers the wait. A one-shot handler on OfferWallShowed
 * closes that screen and reports failure.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.AdSalesData;

public class Button_Store_FreeFundClicked : MonoBehaviour
{
    void OnClick()
    {
        if (LegendaryTeam.Instance.AdSalesController.CheckAllRequirements(AdTypes.FreeGold))
        {

            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty);
            // Subscribed before ShowAdvertisement so the result cannot be missed.
            LegendaryTeam.Instance.AdSalesController.OfferWallShowed += AdSalesController_OfferWallShowed;
            LegendaryTeam.Instance.AdSalesController.ShowAdvertisement(AdTypes.FreeGold);
        }
        else
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "NoOffer", 0, 0);
        }
    }

    private void AdSalesController_OfferWallShowed(bool isSuccessful)
    {
        LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen();

        // Unsubscribes so each click handles exactly one result.
        LegendaryTeam.Instance.AdSalesController.OfferWallShowed -= AdSalesController_OfferWallShowed;
        if (!isSuccessful)
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "NoOffer", 0, 0);

        }
    }
}

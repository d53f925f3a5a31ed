using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

/// <summary>
/// Not-enough-crystals pop-up; its buy button opens the crystal store.
/// </summary>
public class InsufficentCrystal : InsufficentsBase {

      private void OnEnable()
      {
            // Added on enable and removed on disable, so a pop-up opened many times still has one
            // handler.
            UIEventListener.Get(BuyInsufficentButton.gameObject).onClick += BuyCrystalButtonClicked;

            //don't show buy crystal button if tutorial is on crystal step, this is for helping new user
            BuyInsufficentButton.gameObject.SetActive(!(LT.TutorialController != null && LT.TutorialController.CurrentTutorialStep == TutorialSteps.ClickCrystalShop));
      }

      private void OnDisable()
      {
            UIEventListener.Get(BuyInsufficentButton.gameObject).onClick -= BuyCrystalButtonClicked;
      }

      /// <summary>
      /// Opens Crystal Shop Menu whenever player does not have enough money.
      /// </summary>
      /// <param name="go">The button being clicked.</param>
      private void BuyCrystalButtonClicked(GameObject go)
      {
            // Ignores a click from any object other than the buy button.
            if (BuyInsufficentButton.gameObject != go)
            {
                  return;
            }

            // The crystal balance is saved before the store opens, presumably so the gain after
            // buying can be found.
            CommonUiController.PreviousCrystal = LT.UserData.Crystal;

            LT.StoreController.CurrentPaymentType = PaymentTypes.Crystal;

            // Closes both insufficient pop-ups before opening the store so neither stays on top of
            // it.
            if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientCrystal) ||
                WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientEnergy))
            {
                  WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, visibleResourceBars: VisibleResourceBars.Automatic);
                  WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenInsufficientCrystal, visibleResourceBars: VisibleResourceBars.Automatic);
            }

            LT.OpenWindow(LegendaryTeamWindows.Store, false);
      }
}

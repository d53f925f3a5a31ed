/*
 * Handles the watch-a-video button: it shows a loading screen, requests a rewarded video ad and
 * acts on the result the ad controller reports. The result handler takes one of two routes. If the
 * game mode is at or above MapQuest and the stage final result flag is set, it closes the
 * information and insufficient-energy windows directly. Otherwise it closes all child windows and
 * finishes in WatchAVideo_AllWindowsClosed. Either route opens a NoOffer information screen when
 * the video failed.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;


public class Button_InformationScreen_WatchAVideo : MonoBehaviour
{

      /// <summary>
      /// Holds the ad result until WatchAVideo_AllWindowsClosed runs, because the AllWindowsClosed
      /// event passes no arguments.
      /// </summary>
      private bool _isSuccessful;

      private void OnClick()
      {
            var lt = LegendaryTeam.Instance;

            lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_");
            // Subscribed before the ad is requested so a result raised inside ShowAdvertisement is
            // still caught. The handler removes itself, so each click's subscription handles one
            // result.
            LegendaryTeam.Instance.AdSalesController.RewardedVideoShowed += AdSalesController_RewardedVideoShowed;
            LegendaryTeam.Instance.AdSalesController.ShowAdvertisement(LegendaryLibrary.Models.General.AdSalesData.AdTypes.RewardedVideo);

            if (lt.CurrentWindow == LegendaryTeamWindows.Map)
            {
                  WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.OnlyEnergy);
            }
      }

      /// <summary>
      /// Replaces the loading screen through the controller: an Information request while a screen
      /// is active clears the old screen first.
      /// </summary>
      private void AdSalesController_RewardedVideoShowed(bool isSuccessful)
      {
            LegendaryTeam.Instance.AdSalesController.RewardedVideoShowed -= AdSalesController_RewardedVideoShowed;
            _isSuccessful = isSuccessful;

            if (LegendaryTeam.Instance.GameController.CurrentGameMode >= GameModes.MapQuest && LegendaryTeam.Instance.GameController.StageFinalResult)
            {
                  WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreen, VisibleResourceBars.Automatic);
                  WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, VisibleResourceBars.Automatic);

                  if (!isSuccessful)
                  {
                        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "NoOffer", 0, 0, "InformationScreen_");
                  }
            }
            else
            {
                  // Subscribed before CloseAllChildWindows so the event is caught even if it fires
                  // during that call.
                  WindowController.AllWindowsClosed += WatchAVideo_AllWindowsClosed;
                  WindowController.Instance.CloseAllChildWindows(VisibleResourceBars.CurrencyEnergy);
            }
      }

      private void WatchAVideo_AllWindowsClosed()
      {
            WindowController.AllWindowsClosed -= WatchAVideo_AllWindowsClosed;
            if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Map)
            {
                  WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.OnlyEnergy);
            }
            if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Game)
            {
                  LegendaryTeam.Instance.GameController.ResumeGame(true, false);
                  WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
            }

            // Opened after the windows have closed, so the closing pass cannot remove the NoOffer
            // screen.
            if (!_isSuccessful)
            {
                  LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "NoOffer", 0, 0, "InformationScreen_");
            }
      }
}

/*
 * Decides on each enable which of the two pop-up buttons to show and where, from two checks:
 * whether a rewarded video passes its requirements and whether the current window is the main
 * menu. The four outcomes are both buttons side by side, watch-video alone, ask-friends alone, or
 * neither. Each branch sets every button's active state, and the position of each button it shows,
 * because the same objects are reused between openings.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

/// <summary>
/// Lays out the buttons on the not-enough-energy pop-up each time it opens. Ask-friends appears
/// only in the main menu, and Watch-video only when a rewarded video is available.
/// </summary>
public class InformationScreen_NotEnoughEnergy_ButtonsController : MonoBehaviour
{
      public GameObject ButtonCommonUIAskToFriends;
      public Button_InformationScreen_WatchAVideo ButtonInformationScreenWatchAVideo;
      /// <summary>
      /// Only x differs between the three layout positions; y and z stay the same.
      /// </summary>
      private Vector3 _positionWhenTwiceLeft = new Vector3(-193, -10, 0);
      private Vector3 _positionWhenTwiceRight = new Vector3(193, -10, 0);
      private Vector3 _positionWhenSingle = new Vector3(-17, -10, 0);

      /// <summary>
      /// Two visible buttons sit at x ±193; a single button sits at x -17.
      /// </summary>
      private void OnEnable()
      {
            // Checked at every opening, so a change in video availability shows the next time the
            // pop-up opens.
            if (LegendaryTeam.Instance.AdSalesController.CheckAllRequirements(LegendaryLibrary.Models.General.AdSalesData.AdTypes.RewardedVideo))
            {
                  if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.MainMenu)
                  {
                        ButtonInformationScreenWatchAVideo.transform.localPosition = _positionWhenTwiceRight;
                        ButtonInformationScreenWatchAVideo.gameObject.SetActive(true);

                        ButtonCommonUIAskToFriends.transform.localPosition = _positionWhenTwiceLeft;
                        ButtonCommonUIAskToFriends.gameObject.SetActive(true);
                  }
                  else
                  {
                        ButtonInformationScreenWatchAVideo.transform.localPosition = _positionWhenSingle;
                        ButtonInformationScreenWatchAVideo.gameObject.SetActive(true);

                        ButtonCommonUIAskToFriends.gameObject.SetActive(false);
                  }
            }
            else
            {
                  // Hidden explicitly, since an earlier opening may have left it active.
                  ButtonInformationScreenWatchAVideo.gameObject.SetActive(false);
                  if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.MainMenu)
                  {
                        // Ask-friends moves to the single slot here, so its earlier left position
                        // must be overwritten.
                        ButtonCommonUIAskToFriends.transform.localPosition = _positionWhenSingle;
                        ButtonCommonUIAskToFriends.gameObject.SetActive(true);
                  }
                  else
                  {
                        ButtonCommonUIAskToFriends.gameObject.SetActive(false);
                  }
            }
      }
}

/*
 * Invite-friends button that, on the game window, also prompts non-Facebook users to connect their
 * account. While it is enabled on that window, it sets its texts by platform and listens for the
 * account-conversion result. A successful conversion hides the victory screen's placeholder friend
 * entries and refreshes its friend list. Clicks are ignored while the conversion tutorial step is
 * marking.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_InviteFriends : MonoBehaviour
{
    #region Properties

    public UILabel ButtonLabel;
    public UILabel DescriptionLabel;

    #endregion

    #region Unity Events

    private void Awake()
    {

    }

    private void OnEnable()
    {
        // Only the game window changes the labels or listens for the conversion result.
        if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Game)
        {
            LegendaryTeam.Instance.Game.ConvertedToPlatform += Game_ConvertedToPlatform;
            ButtonLabel.text = LegendaryTeam.Instance.PlatformType == PlatformTypes.Facebook ? Loc.Game_InviteFriend_Button.ToUpperInvariant() : Loc.InformationScreen_FacebookDifferences_Connect.ToUpperInvariant();
            DescriptionLabel.text = LegendaryTeam.Instance.PlatformType == PlatformTypes.Facebook ? Loc.Game_InviteFriend : Loc.Login_connect_with_Facebook.ToUpperInvariant();
        }
    }

    private void OnDisable()
    {
        if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Game)
        {
            LegendaryTeam.Instance.Game.ConvertedToPlatform -= Game_ConvertedToPlatform;
        }
    }

    private void Game_ConvertedToPlatform(bool isSuccessful)
    {
        // Unsubscribes on the first result, whether it succeeded or failed.
        LegendaryTeam.Instance.Game.ConvertedToPlatform -= Game_ConvertedToPlatform;
        // Placeholder friends are cleared on either outcome; the list refresh below runs only on
        // success.
        LegendaryTeam.Instance.GameController.VictoryScreenScript.ClearDummyFacebookFriends();

        if (isSuccessful)
        {
            foreach (var fbFriend in LegendaryTeam.Instance.GameController.VictoryScreenScript.DummyFacebookFriendsList)
                fbFriend.SetActive(false);

            LegendaryTeam.Instance.GameController.VictoryScreenScript.FacebookFriendsListRefreshOperations(false);
            // Repositions the grid after its entries have changed.
            LegendaryTeam.Instance.GameController.VictoryScreenScript.FacebookFriendsController.Grid.Reposition();
        }
    }


    void OnClick()
    {
        if (LegendaryTeam.Instance.TutorialController != null &&
              LegendaryTeam.Instance.TutorialController.CurrentTutorialStep == TutorialSteps.ConvertTutorial &&
              LegendaryTeam.Instance.TutorialController.IsMarking)
        {
            return;
        }

        // On the game window a non-Facebook user gets the conversion banner instead of the invite;
        // on other windows the invite runs on every platform.
        if (LegendaryTeam.Instance.PlatformType != PlatformTypes.Facebook && LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Game)
        {
            LegendaryTeam.Instance.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController.ArrangeBannerSpritesAndOpenWindow(BannerTypes.VictoryScreenFriendsBanner);
            return;
        }

        LegendaryTeam.Instance.SocialControl.InviteFriends();
    }

    #endregion
}

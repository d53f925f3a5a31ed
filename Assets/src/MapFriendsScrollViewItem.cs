/*
 * Fills one row of the map friends list and opens that friend's profile when clicked. The picture
 * comes from the avatar controller and is forced into its cache. No hero-head sprite is passed, so
 * the texture keeps whatever it showed until a download arrives. The fight button is enabled or
 * disabled by the current tutorial step.
 */
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SocialData;

public class MapFriendsScrollViewItem : PanScrollViewItem<PlayerMapProgress>
{
    public UITexture FBUserPicture;
    public UILabel UserNameLabel;
    public UnityEngine.Transform FightButton;
    public PlayerMapProgress PlayerMapProgress;

    public override void PopulateItem(PlayerMapProgress playerMapProgress)
    {
        // Stored so that OnClick opens the profile of the entry populated last, not one captured
        // earlier.
        PlayerMapProgress = playerMapProgress;

        // Facebook Texture
        LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(PlayerMapProgress.PlatformUserID, FBUserPicture, CharacterTypes.Vice, null, true);

        //Name
        UserNameLabel.text = PlayerMapProgress.UserName;

        // Up to this tutorial step the fight button is turned off so the player cannot leave the
        // tutorial flow from here.
        if (LegendaryTeam.Instance.CurrentTutorialStep <= TutorialSteps.AtStartOfStageAgain)
        {
            FightButton.GetComponent<MapFriendsFight>().IsActive = false;
        }
        else
        {
            FightButton.GetComponent<MapFriendsFight>().IsActive = true;
        }
    }

    public void OnClick()
    {
        LegendaryTeam.Instance.OthersProfileScreenController.OpenOtherProfileWindow(PlayerMapProgress.UserID);
    }
}

/*
 * Opens another player's profile. It subscribes to the game's profile update and requests the
 * profile by user id. On success it stores the data on the singleton's OthersProfile, records the
 * user id on its own OthersProfile and opens the profile child window after the next fixed update.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.ProfileData;
using UnityEngine;

public class OthersProfileScreenController : MonoBehaviour
{
    public OthersProfile OthersProfile;

    private LegendaryTeam _lt;

    void Awake()
    {
        _lt = LegendaryTeam.Instance;
    }

    public void OpenOtherProfileWindow(string userID)
    {
        _lt.Game.ProfileUpdated += Game_ProfileUpdated;
        GetOthersProfileData(userID);
    }

    void Game_ProfileUpdated(bool isSuccessful, ProfileData profileData)
    {
        _lt.Game.ProfileUpdated -= Game_ProfileUpdated;
        // On failure the handler is already unsubscribed and no window opens.
        if (!isSuccessful)
            return;
        _lt.OthersProfile.OtherProfileData = profileData;
        OthersProfile.UserID = profileData.UserID;
        _lt.DoAfterFixedUpdate(() => WindowController.Instance.OpenChildWindow(Assets.Scripts.GUI.Window.WindowIdentifiers.OthersProfile_FixedPoint, false, true, VisibleResourceBars.None));
    }

    private void GetOthersProfileData(string userID)
    {
        PhotonGameClient.Instance.GetOpponentProfileDataRequest(userID);
    }
}

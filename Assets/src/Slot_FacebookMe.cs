/*
 * Fills the local player's row in the victory screen's Facebook list with a fixed "me" label, the
 * stage's final score, and the player's own profile picture, requested through AvatarController on
 * each enable.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Slot_FacebookMe : MonoBehaviour
{
    #region Members and Variables
    public string FacebookId { get; set; }
    public SocialData.PlayerMapProgress PlayerMapProgress { get; set; }

    public UILabel ScoreLabel;
    public UILabel MyName;
    public UITexture MyImage;

    private bool _downloaded;

    #endregion

    #region Events

    void Awake()
    {
        // The ID is set in Awake from SocialControl, before the first OnEnable requests the
        // picture.
        FacebookId = LegendaryTeam.Instance.SocialControl.FacebookUserID;
    }

    void Start()
    {
        _downloaded = false;
    }

    void OnEnable()
    {
        ArangeLabels();
        if (!_downloaded)
        {
            GetProfilePicture();
        }
    }
    #endregion

    #region Private Methods
    private void ArangeLabels()
    {
        MyName.text = Loc.Facebook_Me;
        ScoreLabel.text = LegendaryTeam.Instance.GameController.StageFinalScore.ToString();
    }

    private void GetProfilePicture() 
    {
        LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(FacebookId, MyImage, CharacterData.CharacterTypes.main, null, false);
    }

    #endregion
}

/*
 * Fills one friend row on the victory screen's Facebook list from a Slot_FacebookVictoryList
 * entry, or a placeholder row when IsDummyObject is set. Each enable sets the name and score
 * labels, requests the profile picture through AvatarController for real rows, and shows one to
 * three stars. Real rows take the star count from the friend's saved progress for the selected
 * stage; placeholder rows take it from DummyCount.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Slot_FacebookFriend : MonoBehaviour
{
    #region Members and Variables
    public string FacebookId { get; set; }
    public Slot_FacebookVictoryList PlayerMapProgress { get; set; }

    public UILabel ScoreLabel;
    public UILabel FriendName;
    public UITexture FriendImage;
    public UISprite FirstStar;
    public UISprite SecondStar;
    public UISprite ThirdStar;
    public UILabel RankLabel;
    public UISprite AwardSprite;
    public bool IsDummyObject { get; set; }
    public int DummyCount { get; set; }

    private bool _downloaded;

    #endregion

    #region Events

    void Awake()
    {

    }

    void Start()
    {
        // Unity calls Start after the first OnEnable, so this reset follows the first arrangement;
        // later enables see false unless IsDummyObject is set again.
        IsDummyObject = false;
        _downloaded = false;
    }

    void OnEnable()
    {
        ArangeLabels(IsDummyObject);
        if (!_downloaded && !IsDummyObject)
        {
            GetProfilePicture();
        }
        ArrangeStars(IsDummyObject);
    }
    #endregion

    #region Private Methods

    private void ArangeLabels(bool isDummyObject = false)
    {
        // Placeholder rows show a generic friend label and ??? in place of a score.
        if (isDummyObject)
        {
            FriendName.text = Loc.Game_Victory_FacebookFriends_Friend;
            ScoreLabel.text = "???";
        }
        else
        {
            FriendName.text = PlayerMapProgress.Name;
            ScoreLabel.text = PlayerMapProgress.Score.ToString();
        
        }

    }

    /// <summary>
    /// Stars are only switched on here, never off. For placeholders, a DummyCount below 4 shows
    /// three stars and 4 or 5 shows two at x -18 and 18. A count of 6 or more shows one star at x
    /// -1.3.
    /// </summary>
    private void ArrangeStars(bool isDummy = false)
    {
        if (isDummy)
        {
            if (DummyCount < 4)
            {
                FirstStar.gameObject.SetActive(true);
                SecondStar.gameObject.SetActive(true);
                ThirdStar.gameObject.SetActive(true);
            }
            else if (DummyCount < 6)
            {
                FirstStar.transform.localPosition = new Vector3(-18, SecondStar.transform.localPosition.y);
                SecondStar.transform.localPosition = new Vector3(18, SecondStar.transform.localPosition.y);
                FirstStar.gameObject.SetActive(true);
                SecondStar.gameObject.SetActive(true);
            }
            else
            {
                FirstStar.transform.localPosition = new Vector3(-1.3f, SecondStar.transform.localPosition.y);
                FirstStar.gameObject.SetActive(true);
            }
        }
        else
        {
            int stageId =
                LegendaryTeam.Instance.StageTaskController.GetStageId(
                    LegendaryTeam.Instance.MapController.SelectedStageDifficulty,
                    LegendaryTeam.Instance.MapController.SelectedStageId25);

            // Kept when the friend has progress data but none for this stage.
            int starCount = 2;

            // A friend with no progress entry gets the current stage's star count.
            if (!LegendaryTeam.Instance.SocialControl.FacebookFriendsPlayerProgresses.ContainsKey(PlayerMapProgress.FacebookId))
            {
                starCount = LegendaryTeam.Instance.StageTaskController.CurrentStarCount;
            }
            else if (
                LegendaryTeam.Instance.SocialControl.FacebookFriendsPlayerProgresses[PlayerMapProgress.FacebookId].StageStarCounts.ContainsKey(stageId))
            {
                starCount = LegendaryTeam.Instance.SocialControl.FacebookFriendsPlayerProgresses[PlayerMapProgress.FacebookId].StageStarCounts[
                   stageId].Count;
            }

            // Counts outside 1 to 3 leave the stars unchanged; the y position always comes from
            // the second star.
            switch (starCount)
            {
                case 1:
                    FirstStar.transform.localPosition = new Vector3(-1.3f, SecondStar.transform.localPosition.y);
                    FirstStar.gameObject.SetActive(true);
                    break;
                case 2:
                    FirstStar.transform.localPosition = new Vector3(-18, SecondStar.transform.localPosition.y);
                    SecondStar.transform.localPosition = new Vector3(18, SecondStar.transform.localPosition.y);
                    FirstStar.gameObject.SetActive(true);
                    SecondStar.gameObject.SetActive(true);
                    break;
                case 3:
                    FirstStar.gameObject.SetActive(true);
                    SecondStar.gameObject.SetActive(true);
                    ThirdStar.gameObject.SetActive(true);
                    break;
            }
        }
    }

    private void GetProfilePicture()
    {
        if (!IsDummyObject)
        {
            // Requests the avatar with the main character type and no character sprite.
            LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(FacebookId, FriendImage, CharacterData.CharacterTypes.main, null, false);
        }
    }

    #endregion
}

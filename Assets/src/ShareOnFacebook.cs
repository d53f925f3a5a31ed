/*
 * Drives a button that posts to the Facebook wall through the victory screen and, once the post
 * succeeds, claims an energy reward with the returned request id. A click dims and disables the
 * button and shows a loading screen. The SocialControl completion event is subscribed only while
 * the button is enabled. One second after it fires, the handler either posts the claim and hides
 * the button, or restores the button for another try.
 */
using UnityEngine;

public class ShareOnFacebook : MonoBehaviour
{
    private bool _isClicked;
    private BoxCollider _boxCollider;
    private UISprite _sprite;

    void Awake()
    {
        _boxCollider = GetComponent<BoxCollider>();
        _sprite = GetComponent<UISprite>();
    }

    private void OnClick()
    {
        if(LegendaryTeam.Instance.TutorialController != null && LegendaryTeam.Instance.TutorialController.CurrentTutorialStep == LegendaryLibrary.Models.General.TutorialSteps.StageSelection
            && LegendaryTeam.Instance.TutorialController.IsMarking)
            return;

        // _isClicked lets the completion handler ignore share results that this button did not
        // start.
        _isClicked = true;
        _boxCollider.enabled = false;
        _sprite.alpha = 0.6f;
        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading);
        LegendaryTeam.Instance.GameController.VictoryScreenScript.FacebookPostOperations(true);
    }

    void OnEnable()
    {
        // Each enable resets the button to clickable at full alpha, so a button hidden after a
        // successful claim starts fresh when shown again.
        _isClicked = false;
        _boxCollider.enabled = true;
        _sprite.alpha = 1;
        LegendaryTeam.Instance.SocialControl.FacebookShareOnWallCompleted += Instance_FacebookShareOnWallCompleted;
    }

    void OnDisable()
    {
        LegendaryTeam.Instance.SocialControl.FacebookShareOnWallCompleted -= Instance_FacebookShareOnWallCompleted;
    }

    private void Instance_FacebookShareOnWallCompleted(bool isSuccessfull, string requestId)
    {
        // Results are handled only in Offline or Eternal battle mode; in any other mode the button
        // stays dimmed and disabled.
        if ((LegendaryTeam.Instance.Game.CurrentBattleMode != BattleModes.Offline && LegendaryTeam.Instance.Game.CurrentBattleMode != BattleModes.Eternal) || !_isClicked)
            return;

        LegendaryTeam.Instance.DoAfterGivenTime(1f, () =>
        {
            // A successful share without a request id counts as a failure: the button is
            // re-enabled and no claim is sent.
            if (isSuccessfull && !string.IsNullOrEmpty(requestId))
            {
                PhotonGameClient.Instance.PostClaimFacebookEnergyRequest(requestId);
                gameObject.SetActive(false);
            }
            else
            {
                _boxCollider.enabled = true;
                _sprite.alpha = 1;
            }

            LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen();
        });
    }
}

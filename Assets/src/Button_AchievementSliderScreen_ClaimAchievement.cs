/*
 * Claims the reward of one achievement shown in the achievement slider. The achievement id comes
 * from the parent slider each time the button is enabled. A click on an energy reward while energy
 * is already at max only shows an information message. Any other click stores the current crystal,
 * gold and energy, sends the claim request, and waits for the claim-completed event. The claim is
 * saved locally only when that event reports success for this exact id.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_AchievementSliderScreen_ClaimAchievement : MonoBehaviour 
{
    private string _achievementID;
    private LegendaryTeam _lt;
    private Game_AchievementSlider _achievementSliderScript;

    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
        _achievementSliderScript = transform.parent.GetComponent<Game_AchievementSlider>();
    }

    private void OnEnable()
    {
        // Read on every enable, so a reused button picks up whichever achievement the slider shows
        // now.
        _achievementID = _achievementSliderScript.AchievementID;
    }

    private void OnClick()
    {
        if (_lt.UserData.Energy == _lt.GameServerConstants.MaxEnergy && _lt.Achievements[_achievementID].RewardType == LegendaryLibrary.Models.General.SocialData.GiftTypes.Energy)
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Request_More_Enough_Energy);
        }
        else
        {
            _lt.CommonUIController.PreviousCrystal = _lt.UserData.Crystal;
            _lt.CommonUIController.PreviousGold = _lt.UserData.Gold;
            _lt.CommonUIController.PreviousEnergy = _lt.UserData.Energy;
            _lt.Game.AchievementRewardsClaimed += CollectRewardsCompleted;
            PhotonGameClient.Instance.PostClaimAchievementRewardsRequest(_achievementID);
        }
    }

    private void CollectRewardsCompleted(bool isSuccessful, string achievementIds)
    {
        // Unsubscribes before checking the result, so a failed claim also removes the handler and
        // the next click adds exactly one again.
        _lt.Game.AchievementRewardsClaimed -= CollectRewardsCompleted;
        if (!isSuccessful) return;
        // Exact string match: if the server returns a different id, nothing is saved.
        if (achievementIds.Equals(_achievementID))
            AchievementController.Current.SaveClaimedAchievementData(_achievementID);
    }
}

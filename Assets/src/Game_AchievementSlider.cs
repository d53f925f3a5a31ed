/*
 * Drives one achievement card on the post-battle achievement screen. It takes the next ID from the
 * slider screen's sorted list, fills the labels and reward icon, and animates the progress bar
 * from the pre-battle value to the post-battle value. When progress is -1, the claim button and
 * glow appear; a claim posts a request through PhotonGameClient and the reply arrives via
 * AchievementRewardsClaimed. On success the card puts a related achievement at the front of the
 * sorted list, shrinks, re-initialises on that ID and grows back. In this way one card can walk a
 * chain of achievements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;
using ExitGames.Client.Photon;
using Object = UnityEngine.Object;

public class Game_AchievementSlider : MonoBehaviour
{
    #region Members And Variables

    public Transform GlowAnimationTransform;

    public UISlider AchievementProgressSlider;

    public int index;

    public string AchievementID { get; set; }

    /// <summary>
    /// Filled from FindProgressedAchievementsRequiringThis only when empty, so the list carries
    /// over while the card steps through a chain; cleared on disable.
    /// </summary>
    public List<AchievementProgressedInGame> RelatedProgressedAchievements = new List<AchievementProgressedInGame>();
    /// <summary>
    /// Entries split out of RelatedProgressedAchievements whose progress value is -1, sorted by
    /// Order; these are offered first after a successful claim.
    /// </summary>
    public List<AchievementProgressedInGame> RelatedCompletedProgressedAchievements = new List<AchievementProgressedInGame>();
    /// <summary>
    /// IDs from FindAchievementsDirectlyRequiringThis, minus any already in the progressed list;
    /// reassigned on every initialisation and sorted by Order.
    /// </summary>
    public List<string> RelatedButNotProgressedAchievements = new List<string>();

    /// <summary>
    /// Slider start point, read from AchievementsProgressedForAchievementSliderScreen; 0 when the
    /// ID has no entry there.
    /// </summary>
    private int _progressBeforeStartOfBattle;
    /// <summary>
    /// Stored progress from UserData.AchievementProgress; -1 marks the achievement as complete and
    /// claimable.
    /// </summary>
    private int _progressAfterEndOfBattle;
    /// <summary>
    /// Target count for the achievement and the divisor for every slider fraction.
    /// </summary>
    private int _achievementStableProgress;

    public UISprite AchievementSprite;
    public UILabel AchievementNameLabel;
    public UILabel AchievementDescLabel;
    public UILabel AchievementButtonRewardAmountLabel;
    public UILabel AchievementProgressLabel;
    public UISprite AchievementRewardTypeSprite;
    public Transform ClaimButton;
    private bool _isAchievementUnlockedAndReadyToClaim;
    /// <summary>
    /// Set when a claim request is posted and cleared only after a successful reply for this card's
    /// ID. OnClick ignores clicks while it is set, and the sync-error retry runs only for a card
    /// with this flag.
    /// </summary>
    private bool _isClaimAnimationWorking;
    #endregion

    #region Event Declaration

    public event Action AchievementSliderAnimationComplete;

    #endregion

    #region Events and Delegates
    LegendaryTeam _lt;

    Window_Game_AchievementSliderScreen _sliderScreen;

    /// <summary>
    /// Caches the singleton and the slider screen; OnEnable relies on both, and Unity runs Awake
    /// before the first OnEnable.
    /// </summary>
    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
        _sliderScreen = LegendaryTeam.Instance.GameController.VictoryScreenScript.SliderScreen;
    }

    private void OnEnable()
    {
        // Starts at 1.2x scale, the same size ScaleDownCompleted tweens back to.
        gameObject.transform.localScale = Vector3.one * 1.2f;
        _lt.Game.AchievementRewardsClaimed += CollectRewardsCompleted;
        UIEventListener.Get(ClaimButton.gameObject).onClick += ClaimAchButtonClicked;
        // Initialisation and the progress tween are deferred until after a fixed update. The tween
        // must follow initialisation because it removes the ID's pre-battle entry that
        // initialisation reads.
        LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
        {
            InitializeAchievementSlider();
            TweenSliderProgress(2);
        });

    }

    /// <summary>
    /// Unsubscribes both handlers so a hidden card does not react to claim replies or clicks. It
    /// also empties the related lists so the next enable refills them for a new achievement.
    /// </summary>
    private void OnDisable()
    {
        StopCoroutine("SliderProgressCoroutine()");
        _lt.Game.AchievementRewardsClaimed -= CollectRewardsCompleted;

        UIEventListener.Get(ClaimButton.gameObject).onClick -= ClaimAchButtonClicked;

        RelatedProgressedAchievements.Clear();
        RelatedCompletedProgressedAchievements.Clear();
        RelatedButNotProgressedAchievements.Clear();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The listener hands over the clicked object, and only the claim button itself is acted on.
    /// </summary>
    private void ClaimAchButtonClicked(GameObject go)
    {
        if (go != ClaimButton.gameObject)
        {
            return;
        }

        // An energy reward is refused while energy already equals MaxEnergy; an info screen is
        // shown and no request is sent.
        if (_lt.UserData.Energy == _lt.GameServerConstants.MaxEnergy && _lt.Achievements[AchievementID].RewardType == SocialData.GiftTypes.Energy)
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Request_More_Enough_Energy);
            return;
        }
        _isClaimAnimationWorking = true;
        // Currency values from before the claim are stored on CommonUIController before the
        // request goes out.
        _lt.CommonUIController.PreviousCrystal = _lt.UserData.Crystal;
        _lt.CommonUIController.PreviousGold = _lt.UserData.Gold;
        _lt.CommonUIController.PreviousEnergy = _lt.UserData.Energy;
        GlowAnimationTransform.gameObject.SetActive(false);
        // The result arrives later through AchievementRewardsClaimed, handled by
        // CollectRewardsCompleted.
        PhotonGameClient.Instance.PostClaimAchievementRewardsRequest(AchievementID);
    }

    /// <summary>
    /// Click on the card body; it claims like the button but also ignores clicks while a claim or a
    /// shared UI animation is running. The card's BoxCollider is enabled only after a claimable
    /// achievement finishes animating.
    /// </summary>
    private void OnClick()
    {
        if (_lt.UserData.Energy == _lt.GameServerConstants.MaxEnergy && _lt.Achievements[AchievementID].RewardType == SocialData.GiftTypes.Energy)
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Request_More_Enough_Energy);
            return;
        }
        if (_isClaimAnimationWorking || _lt.CommonUIController.IsAnimationWorking)
        {
            return;
        }
        _isClaimAnimationWorking = true;
        _lt.CommonUIController.PreviousCrystal = _lt.UserData.Crystal;
        _lt.CommonUIController.PreviousGold = _lt.UserData.Gold;
        _lt.CommonUIController.PreviousEnergy = _lt.UserData.Energy;
        GlowAnimationTransform.gameObject.SetActive(false);
        PhotonGameClient.Instance.PostClaimAchievementRewardsRequest(AchievementID);
    }

    private void InitializeAchievementSlider()
    {
        // With no IDs left the card hides itself, and AchievementID keeps its previous value.
        if (_sliderScreen.SortedAchievementIDList == null || _sliderScreen.SortedAchievementIDList.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // Takes the front ID; CollectRewardsCompleted inserts the next related ID at index 0, so
        // this call picks it up.
        AchievementID = _sliderScreen.SortedAchievementIDList[0];
        _sliderScreen.SortedAchievementIDList.Remove(AchievementID);
        
        RelatedButNotProgressedAchievements.Clear();
        RelatedButNotProgressedAchievements = AchievementController.Current.FindAchievementsDirectlyRequiringThis(AchievementID);

        if (RelatedButNotProgressedAchievements.Count != 0)
        {
            RelatedButNotProgressedAchievements.Sort(SortAllRelatedAchievements);
        }

        // Related progressed achievements are gathered only when this list is empty. The
        // controller's temporary list is copied and then cleared.
        if (RelatedProgressedAchievements.Count == 0)
        {
            AchievementController.Current.FindProgressedAchievementsRequiringThis(AchievementID);

            foreach (AchievementProgressedInGame achievement in AchievementController.Current.TempProgressedAchievementList)
            {
                RelatedProgressedAchievements.Add(achievement);
            }

            // IDs that already appear as progressed are dropped from the not-progressed list, so
            // no achievement is offered twice.
            foreach (var achievement in RelatedProgressedAchievements)
            {
                if (RelatedButNotProgressedAchievements.Contains(achievement.AchievementID))
                {
                    RelatedButNotProgressedAchievements.Remove(achievement.AchievementID);
                }
            }

            // Related IDs and this ID are taken out of the sorted list so they do not get cards of
            // their own. They return one at a time through Insert(0, ...) after a claim.
            _sliderScreen.RemoveMembersFromSortedList(RelatedProgressedAchievements);
            _sliderScreen.RemoveMemberFromSortedList(AchievementID);
            SeperateCompletedAchievementsFromIncomplete();
            RelatedCompletedProgressedAchievements.Sort(SortRelatedCompletedProgressedAchievements);
            AchievementController.Current.ClearTempProgressedAchievementList();
        }

        _achievementStableProgress = LegendaryTeam.Instance.Achievements[AchievementID].StableProgress;

        if (LegendaryTeam.Instance.UserData.AchievementProgress.ContainsKey(AchievementID))
        {
            _progressAfterEndOfBattle = LegendaryTeam.Instance.UserData.AchievementProgress[AchievementID];
        }
        else
        {
            _progressAfterEndOfBattle = 0;
        }

        // The label shows progress/target, for example 7/10; when progress is -1 it shows the
        // target twice, for example 10/10.
        AchievementProgressLabel.text = _progressAfterEndOfBattle == -1 ? _achievementStableProgress + "/" + _achievementStableProgress : _progressAfterEndOfBattle + "/" + _achievementStableProgress;
        AchievementNameLabel.text = Loc.Get(LegendaryTeam.Instance.Achievements[AchievementID].AchievementName);
        // The description format takes the wave number for survival achievements and the target
        // count for all others.
        AchievementDescLabel.text = string.Format(Loc.Get(LegendaryTeam.Instance.Achievements[AchievementID].AchievementDesc),
            LegendaryTeam.Instance.Achievements[AchievementID].AchievementType == AchievementsData.AchievementType.Survival ?
            ((AchievementsData.SurvivalAchievement)LegendaryTeam.Instance.Achievements[AchievementID]).WaveNumber : _achievementStableProgress);
        AchievementButtonRewardAmountLabel.text = LegendaryTeam.Instance.Achievements[AchievementID].RewardAmount.ToString();
        AchievementSprite.spriteName = AchievementController.Current.FindAndReturnPictureName(LegendaryTeam.Instance.Achievements[AchievementID]);

        // Card click, claim button and glow stay off until the progress animation ends;
        // SliderUpdateCompleted turns them on for a claimable achievement.
        gameObject.GetComponent<BoxCollider>().enabled = false;
        ClaimButton.gameObject.SetActive(false);
        GlowAnimationTransform.gameObject.SetActive(false);

        if (AchievementController.Current.AchievementsProgressedForAchievementSliderScreen.ContainsKey(AchievementID))
        {
            _progressBeforeStartOfBattle = AchievementController.Current.AchievementsProgressedForAchievementSliderScreen[AchievementID].ProgressValue;
        }
        else
        {
            _progressBeforeStartOfBattle = 0;
        }

        _isAchievementUnlockedAndReadyToClaim = _progressAfterEndOfBattle == -1;
        // The slider starts at the pre-battle fraction, for example 3 of 10 gives 0.3; the float
        // cast keeps integer division from truncating it to 0.
        AchievementProgressSlider.value = (float)_progressBeforeStartOfBattle / LegendaryTeam.Instance.Achievements[AchievementID].StableProgress;

        // Sets the reward icon, label colour and icon size per reward type; any other type leaves
        // the previous icon in place.
        switch (LegendaryTeam.Instance.Achievements[AchievementID].RewardType)
        {
            case SocialData.GiftTypes.Energy:
                AchievementRewardTypeSprite.spriteName = "EnergyBar_Icon";
                AchievementButtonRewardAmountLabel.color = Constants.RewardEnergyColor;
                AchievementRewardTypeSprite.MakePixelPerfect();
                AchievementRewardTypeSprite.SetDimensions(30, 33);
                break;
            case SocialData.GiftTypes.Crystal:
                AchievementRewardTypeSprite.spriteName = "icon-currency-diamond";
                AchievementButtonRewardAmountLabel.color = Constants.RewardCrystalColor;
                AchievementRewardTypeSprite.MakePixelPerfect();
                AchievementRewardTypeSprite.SetDimensions(40, 39);
                break;
            case SocialData.GiftTypes.Gold:
                AchievementRewardTypeSprite.spriteName = "icon-currency-gold";
                AchievementButtonRewardAmountLabel.color = Constants.RewardGoldColor;
                AchievementRewardTypeSprite.MakePixelPerfect();
                AchievementRewardTypeSprite.SetDimensions(40, 39);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Moves entries with progress -1 into RelatedCompletedProgressedAchievements. The loop runs
    /// backwards so removing an entry does not shift the indices still to be visited.
    /// </summary>
    public void SeperateCompletedAchievementsFromIncomplete()
    {
        for (int i = RelatedProgressedAchievements.Count - 1; i > -1; i--)
        {
            if (RelatedProgressedAchievements[i].ProgressValue == -1)
            {
                RelatedCompletedProgressedAchievements.Add(RelatedProgressedAchievements[i]);
                RelatedProgressedAchievements.Remove(RelatedProgressedAchievements[i]);
            }
        }
    }


    /// <summary>
    /// Coroutine that each frame moves the slider lerpFactor of the remaining gap toward the
    /// target. For example, with 0.1 from 0.3 toward 0.7 it gives 0.34, then 0.376, and so on. It
    /// stops within 0.01 of the target, or at 0.999 for a complete achievement.
    /// </summary>
    public IEnumerator SliderProgressCoroutine(float lerpFactor)
    {
        if (!_isAchievementUnlockedAndReadyToClaim)
        {
            while (AchievementProgressSlider.value < (float) _progressAfterEndOfBattle / _achievementStableProgress - 0.01f)
            {
                AchievementProgressSlider.value = Mathf.Lerp(AchievementProgressSlider.value, (float)_progressAfterEndOfBattle / _achievementStableProgress, lerpFactor);
                yield return 0;
            }
        }
        else
        {
            while (AchievementProgressSlider.value < 0.999f)
            {
                AchievementProgressSlider.value = Mathf.Lerp(AchievementProgressSlider.value, 1, lerpFactor);
                yield return 0;
            }

            // Once a complete achievement reaches full, the claim controls appear and its
            // pre-battle entry is dropped.
            GlowAnimationTransform.gameObject.SetActive(true);
            gameObject.GetComponent<BoxCollider>().enabled = true;
            ClaimButton.gameObject.SetActive(true);
            AchievementController.Current.AchievementsProgressedForAchievementSliderScreen.Remove(AchievementID);
        }

        // Switches on the achievement screen's continue button after this card's animation, if it
        // is not already active.
        if (!LegendaryTeam.Instance.GameController.VictoryScreenScript.AchievementScreenTransform.GetComponent
            <Window_Game_AchievementSliderScreen>().ContinueButtonTransform.gameObject.activeInHierarchy)
        {
            LegendaryTeam.Instance.GameController.VictoryScreenScript.AchievementScreenTransform.GetComponent
            <Window_Game_AchievementSliderScreen>().ContinueButtonTransform.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Animates the slider from its current value to the post-battle fraction, or to 1 when
    /// claimable, over time seconds on an ease-out curve. For example, 3/10 to 7/10 moves from 0.3
    /// to 0.7.
    /// </summary>
    void TweenSliderProgress(float time)
    {
        // No achievement was assigned, so there is nothing to animate.
        if (string.IsNullOrEmpty(AchievementID))
        {
            return;
        }

        // The pre-battle entry is removed here, so a later initialisation of the same ID starts
        // the slider from 0.
        if (AchievementController.Current.AchievementsProgressedForAchievementSliderScreen.ContainsKey(AchievementID))
        {
            AchievementController.Current.AchievementsProgressedForAchievementSliderScreen.Remove(AchievementID);
        }

        LeanTween.value(gameObject, AchievementProgressSlider.value, _isAchievementUnlockedAndReadyToClaim ? 1 : ((float)_progressAfterEndOfBattle / _achievementStableProgress), time)
            .setOnUpdate(SliderUpdate)
            .setOnComplete(SliderUpdateCompleted)
            .setEase(LeanTweenType.easeOutExpo);
    }

    private void SliderUpdate(float newValue)
    {
        AchievementProgressSlider.value = newValue;
    }

    /// <summary>
    /// Ends the tween: a claimable card gets its glow, collider and claim button, and the continue
    /// button is switched on if it is not already.
    /// </summary>
    private void SliderUpdateCompleted()
    {
        if (_isAchievementUnlockedAndReadyToClaim)
        {
            GlowAnimationTransform.gameObject.SetActive(true);
            gameObject.GetComponent<BoxCollider>().enabled = true;
            ClaimButton.gameObject.SetActive(true);
            AchievementController.Current.AchievementsProgressedForAchievementSliderScreen.Remove(AchievementID);
        }

        if (!LegendaryTeam.Instance.GameController.VictoryScreenScript.AchievementScreenTransform.GetComponent
            <Window_Game_AchievementSliderScreen>().ContinueButtonTransform.gameObject.activeInHierarchy)
        {
            LegendaryTeam.Instance.GameController.VictoryScreenScript.AchievementScreenTransform.GetComponent
            <Window_Game_AchievementSliderScreen>().ContinueButtonTransform.gameObject.SetActive(true);
        }
    }

    private void CollectRewardsCompleted(bool isSuccessful, string achievementId)
    {
        // On a progress-sync error, progress is marked complete locally and offline changes are
        // synced; the sync handler then sends the claim again. A failed reply carries no
        // achievement ID, so only the card whose claim is pending takes it.
        if (!isSuccessful && _isClaimAnimationWorking && _lt.Game.LatestError == ErrorCode.SyncedAchievementProgressIsWrong.ToString())
        {
            _lt.Game.AchievementProgress(_lt.Achievements[AchievementID].AchievementID, -1, _lt.Achievements[AchievementID].AchievementPoint);
            PhotonGameClient.OperationResponseReceived += CollectRewards_SyncOfflineChangesCompleted;
            _lt.CheckAndSyncOfflineChanges();
        }

        // Failed replies and replies for another card's achievement stop here, with
        // _isClaimAnimationWorking left as it was.
        if (!isSuccessful || achievementId != AchievementID)
        {
            return;
        }

        AchievementDescLabel.text = Loc.AchievementSlider_Claimed;

        if (achievementId.Equals(AchievementID))
        {
            // Records the claim and turns off both ways of claiming again.
            AchievementController.Current.SaveClaimedAchievementData(AchievementID);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            ClaimButton.gameObject.SetActive(false);
        }

        // Picks the next achievement for this card: completed related ones first, then progressed
        // ones, then not-progressed ones. Entries with no stored progress or with progress -2 are
        // skipped, and the not-progressed list also skips -1. The first match goes to the front of
        // the sorted list, and the card shrinks to 0.3 so that ScaleDownCompleted can load it.
        if (RelatedCompletedProgressedAchievements.Count != 0)
        {
            bool isControl = false;

            foreach (AchievementProgressedInGame achievement in RelatedCompletedProgressedAchievements)
            {
                if (!LegendaryTeam.Instance.UserData.AchievementProgress.ContainsKey(achievement.AchievementID))
                {
                    continue;    
                }
                if (LegendaryTeam.Instance.UserData.AchievementProgress[achievement.AchievementID] == -2)
                {
                    continue;
                }
                _sliderScreen.SortedAchievementIDList.Insert(0, achievement.AchievementID);
                RelatedCompletedProgressedAchievements.Remove(achievement);
                LeanTween.scale(gameObject, Vector3.one * 0.3f, 0.4f).setEase(LeanTweenType.easeInCubic).setOnComplete(ScaleDownCompleted);
                isControl = true;
                // The break is required because a foreach cannot continue over a list that was
                // just modified.
                break;
            }

            // No candidate qualified, so the card shrinks to nothing.
            if (!isControl)
            {
                LeanTween.scale(gameObject, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInCubic);
            }
        }
        else if (RelatedProgressedAchievements.Count != 0)
        {           
            bool isControl = false;

            foreach (AchievementProgressedInGame achievement in RelatedProgressedAchievements)
            {
                if (!LegendaryTeam.Instance.UserData.AchievementProgress.ContainsKey(achievement.AchievementID))
                {
                    continue;
                }

                if (LegendaryTeam.Instance.UserData.AchievementProgress[achievement.AchievementID] == -2)
                {
                    continue;
                }

                _sliderScreen.SortedAchievementIDList.Insert(0, achievement.AchievementID);
                RelatedProgressedAchievements.Remove(achievement);
                LeanTween.scale(gameObject, Vector3.one * 0.3f, 0.4f).setEase(LeanTweenType.easeInCubic).setOnComplete(ScaleDownCompleted);
                isControl = true;
                break;
            }

            if (!isControl)
            {
                LeanTween.scale(gameObject, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInCubic);
            }
        }
        else if (RelatedButNotProgressedAchievements.Count != 0)
        {            
            bool isControl = false;

            foreach (string achievement in RelatedButNotProgressedAchievements)
            {
                if (!LegendaryTeam.Instance.UserData.AchievementProgress.ContainsKey(achievement))
                {
                    continue;
                }

                if (LegendaryTeam.Instance.UserData.AchievementProgress[achievement] == -2 ||
                    LegendaryTeam.Instance.UserData.AchievementProgress[achievement] == -1)
                {
                    continue;
                }

                _sliderScreen.SortedAchievementIDList.Insert(0, achievement);
                RelatedButNotProgressedAchievements.Remove(achievement);
                LeanTween.scale(gameObject, Vector3.one * 0.3f, 0.4f).setEase(LeanTweenType.easeInCubic).setOnComplete(ScaleDownCompleted);
                isControl = true;
                break;
            }

            if (!isControl)
            {
                LeanTween.scale(gameObject, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInCubic);
            }
        }
        else
        {
            // No related achievements remain, so the card shrinks away.
            LeanTween.scale(gameObject, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInCubic);
        }

        // Only a successful reply for this card's own ID reaches here and ends the claim state.
        _isClaimAnimationWorking = false;
    }

    /// <summary>
    /// Waits for the SyncOfflineChanges reply started by the sync-error branch and unsubscribes
    /// itself on that reply. On success it posts this card's claim again; replies for other
    /// operations are ignored.
    /// </summary>
    private void CollectRewards_SyncOfflineChangesCompleted(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode == OperationCode.SyncOfflineChanges)
        {
            PhotonGameClient.OperationResponseReceived -= CollectRewards_SyncOfflineChangesCompleted;
            Debug.LogWarning("Game_AchievementSlider.cs: CollectRewards_SyncOfflineChangesCompleted: " + (ErrorCode)operationResponse.ReturnCode); 
            
            if (isSuccess)
            {
                PhotonGameClient.Instance.PostClaimAchievementRewardsRequest(AchievementID);
            }
        }
    }

    /// <summary>
    /// Runs once the card has shrunk: loads the ID now at the front of the sorted list and grows
    /// the card back to 1.2x. ScaleUpCompleted then animates its progress.
    /// </summary>
    public void ScaleDownCompleted()
    {
        InitializeAchievementSlider();
        LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.6f).setEase(LeanTweenType.easeOutCubic).
            setOnComplete(ScaleUpCompleted);
    }

    public void ScaleDownThenClose()
    {

    }
    public void ScaleUpCompleted()
    {
        TweenSliderProgress(2);
    }

    /// <summary>
    /// Ascending by Order: for example, Orders 5 and 2 return 1, so the one with Order 2 sorts
    /// first; equal Orders return 0.
    /// </summary>
    public int SortRelatedCompletedProgressedAchievements(AchievementProgressedInGame achievement1, AchievementProgressedInGame achievement2)
    {
        if (achievement1.Order > achievement2.Order)
        {
            return 1;
        }
        if (achievement1.Order < achievement2.Order)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// The same ascending Order comparison for IDs, looking each one up in
    /// LegendaryTeam.Instance.Achievements.
    /// </summary>
    public int SortAllRelatedAchievements(string achievement1, string achievement2)
    {
        if (LegendaryTeam.Instance.Achievements[achievement1].Order > LegendaryTeam.Instance.Achievements[achievement2].Order)
        {
            return 1;
        }
        if (LegendaryTeam.Instance.Achievements[achievement1].Order < LegendaryTeam.Instance.Achievements[achievement2].Order)
        {
            return -1;
        }
        return 0;
    }
    #endregion
}

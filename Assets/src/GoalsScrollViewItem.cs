/*
 * Fills one row of a pan scroll view with an achievement: its icon, localized name and
 * description, progress or completion state, and reward. It also handles the row's collect-reward
 * and Facebook share buttons. PopulateItem reads the player's progress value; -1 and -2 mark the
 * row Done and anything else marks it Open, and setting MenuItemStatus redraws the row through
 * InitializeStatus. Collecting posts a claim through PhotonGameClient and waits for
 * AchievementRewardsClaimed, claiming again after an offline sync if the server reports stale
 * data. Sharing builds an Open Graph object for SocialControl, whose completion event records the
 * share.
 */
using System;
using Assets.Dranolio;
using Assets.Dranolio.PanScrollView;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class GoalsScrollViewItem : PanScrollViewItem<BaseAchievement>
{
    public UISprite MiddleBackground;
    public UISprite AchievementTypeIcon;

    public UISprite FacebookShareBackground;

    public UISprite RewardIcon;
    public UISprite RewardIconBackground;

    public UILabel AchievementNameLabel;
    public UILabel AchievementDescLabel;
    public UILabel AchievementProgressLabel;
    public UILabel RewardAmountLabel;
    public UILabel RewardTypeLabel;

    public UIProgressBar AchievementProgressBar;

    public Transform CompletedIcon;
    public Transform FacebookShare;
    public Transform CollectObjects;

    /// <summary>
    /// Title and outline colors differ between Open and Done rows; AchievementOpened and
    /// AchievementClosed tint MiddleBackground, and AchievementClosed serves both the Done and
    /// Closed statuses.
    /// </summary>
    public Color AchievementOpenedTitleColor;
    public Color AchievementClosedTitleColor;
    public Color AchievementOpenedTitleOutlineColor;
    public Color AchievementClosedTitleOutlineColor;
    public Color AchievementDescColor;
    public Color AchievementClosed;
    public Color AchievementOpened;


    private GoalsMenuItemStatus _menuItemStatus;
    private LegendaryTeam _lt;
    /// <summary>
    /// PopulateItem sets this, and every click and completion handler reads it, so it must be set
    /// before MenuItemStatus triggers InitializeStatus.
    /// </summary>
    private BaseAchievement _currentSlotAchievement;
    /// <summary>
    /// Holds the Open Graph object built by the latest share click until it is passed to
    /// StartFacebookShare.
    /// </summary>
    private FacebookShareOpenGraph _facebookShareOpenGraph;
    /// <summary>
    /// Reward tints used by ArrangeLabelAndIcons. Gold uses one color for its labels and another
    /// for its icon background, while energy and crystal use one color for both.
    /// </summary>
    [SerializeField]
    private Color _rewardGoldColor, _rewardLabelGoldColor, _rewardCrystalColor, _rewardEnergyColor;

    /// <summary>
    /// Set when a web share starts and cleared by the share completion event, whether or not the
    /// share succeeded; while set, further share clicks are ignored.
    /// </summary>
    private bool _isInTransaction; //To prevent double share request

    /// <summary>
    /// Assigning any status, even the current one, redraws the row through InitializeStatus.
    /// </summary>
    public GoalsMenuItemStatus MenuItemStatus
    {
        get { return _menuItemStatus; }
        set
        {
            _menuItemStatus = value;
            InitializeStatus();
        }
    }

    /// <summary>
    /// Caches the LegendaryTeam singleton on first use.
    /// </summary>
    public LegendaryTeam LT
    {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

	/// <summary>
	/// Each enable makes the share button clickable again with its blue tint and adds the click and
	/// share-completion handlers. OnDisable removes the same three handlers, so repeated enable and
	/// disable cycles do not stack them.
	/// </summary>
	void OnEnable ()
	{
		FacebookShare.GetComponent<Collider>().enabled = true;
		FacebookShareBackground.color = new Color(94/255f, 175/255f, 1f);
	    UIEventListener.Get(FacebookShare.gameObject).onClick += FacebookShare_Clicked;

        LT.SocialControl.FacebookShareActionCompleted += Instance_FacebookShareActionCompleted;

        UIEventListener.Get(CollectObjects.gameObject).onClick += CollectReward_Clicked;
    }

    void OnDisable()
    {
        UIEventListener.Get(FacebookShare.gameObject).onClick -= FacebookShare_Clicked;
        UIEventListener.Get(CollectObjects.gameObject).onClick -= CollectReward_Clicked;
        LT.SocialControl.FacebookShareActionCompleted -= Instance_FacebookShareActionCompleted;
    }

    /// <summary>
    /// Every enabled row receives this event, so each one clears its own transaction flag. Only the
    /// row stored in CurrentGoalsSliderMenuItem by FacebookShare_Clicked saves the share and
    /// redraws.
    /// </summary>
    void Instance_FacebookShareActionCompleted(bool isSuccessfull)
    {
        //To prevent double share
        _isInTransaction = false;

        if (!isSuccessfull)
            return;

        if (LT.GoalsController.CurrentGoalsSliderMenuItem != this)
            return;

        AchievementController.Current.SaveShareAchievementData(_currentSlotAchievement.AchievementID);
        InitializeStatus();
    }

    private void CollectReward_Clicked(GameObject clickedObject)
    {
        if (clickedObject != CollectObjects.gameObject)
            return;

        // An energy reward is refused while energy is already at MaxEnergy: the player sees a
        // notice and no request is sent.
        if (LT.UserData.Energy == LT.GameServerConstants.MaxEnergy && _currentSlotAchievement.RewardType == GiftTypes.Energy)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success,
                                                                Loc.Facebook_Request_More_Enough_Energy);
            return;
        }

        // Balances are recorded on CommonUIController before the claim, so it keeps the values
        // from before the reward is applied.
        LT.CommonUIController.PreviousCrystal = LT.UserData.Crystal;
        LT.CommonUIController.PreviousGold = LT.UserData.Gold;
        LT.CommonUIController.PreviousEnergy = LT.UserData.Energy;

        // The handler is added before posting so the response cannot arrive unobserved;
        // CollectRewardsCompleted removes it on the first response.
        LT.Game.AchievementRewardsClaimed += CollectRewardsCompleted;
        PhotonGameClient.Instance.PostClaimAchievementRewardsRequest(_currentSlotAchievement.AchievementID);
    }

    private void FacebookShare_Clicked(GameObject clickedObject)
    {
        if (_isInTransaction)
            return;

        // On any platform other than Web no share is attempted: a banner window opens instead, and
        // the transaction flag stays clear.
        if (LT.PlatformType != PlatformTypes.Web)
        {
            LT.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController.ArrangeBannerSpritesAndOpenWindow(BannerTypes.OpenEnergyRequestWindowBanner, true);
            return;
        }
        // The flag is set before the loading screen and the share start, and only
        // Instance_FacebookShareActionCompleted clears it.
        _isInTransaction = true;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading);

        // Each associated object type picks an Open Graph class and fills it from the achievement.
        // The casts require the matching subclass; for example, Evil_Kill needs a KillAchievement
        // and Hero_Level a HeroImprovementAchievement.
        switch (_currentSlotAchievement.OpenGraphObjectInfo.FacebookAssociatedObject)
        {
            case FacebookAssociatedObjects.Region:
                _facebookShareOpenGraph = new OpenGraphObjectBeat(_currentSlotAchievement.OpenGraphObjectInfo, _currentSlotAchievement.StableProgress.ToString());
                break;
            case FacebookAssociatedObjects.Evil_Kill:
                _facebookShareOpenGraph = new OpenGraphObjectKill(string.Empty, string.Empty, string.Empty, ((KillAchievement)_currentSlotAchievement).Race.ToString(), ((KillAchievement)_currentSlotAchievement).IsBoss.ToString(), _currentSlotAchievement.OpenGraphObjectInfo,
                    _currentSlotAchievement.StableProgress.ToString());
                break;
            case FacebookAssociatedObjects.Hero_Level:
                _facebookShareOpenGraph = new OpenGraphObjectReach(((HeroImprovementAchievement)_currentSlotAchievement).CharacterType.ToString(), ((HeroImprovementAchievement)_currentSlotAchievement).CharacterLevel.ToString(), _currentSlotAchievement.OpenGraphObjectInfo);
                break;
            case FacebookAssociatedObjects.Weapon_Edit:
                // The third argument joins the character type and the armor index, so a character
                // type X with ArmorIndex 2 gives X_Upgrade_2.
                _facebookShareOpenGraph = new OpenGraphObjectEquip(((HeroImprovementAchievement)_currentSlotAchievement).CharacterType.ToString(), string.Empty,
                                                                  string.Format("{0}_Upgrade_{1}", ((HeroImprovementAchievement)_currentSlotAchievement).CharacterType, ((HeroImprovementAchievement)_currentSlotAchievement).ArmorIndex), _currentSlotAchievement.OpenGraphObjectInfo);
                break;
            case FacebookAssociatedObjects.Gold_Spend:
                _facebookShareOpenGraph = new OpenGraphObjectSpend(_currentSlotAchievement.StableProgress.ToString(), _currentSlotAchievement.OpenGraphObjectInfo);
                break;
            case FacebookAssociatedObjects.Crystal_Spend:
                _facebookShareOpenGraph = new OpenGraphObjectSpend(_currentSlotAchievement.StableProgress.ToString(), _currentSlotAchievement.OpenGraphObjectInfo);
                break;
            case FacebookAssociatedObjects.Guild_Join:
                _facebookShareOpenGraph = new OpenGraphObjectComplete(((ProgressAchievement)_currentSlotAchievement).Difficulty.ToString(), ((ProgressAchievement)_currentSlotAchievement).MapType.ToString(), _currentSlotAchievement.OpenGraphObjectInfo);
                break;
            case FacebookAssociatedObjects.Play_Hero:
                _facebookShareOpenGraph = new OpenGraphObjectSurvive(((ProgressAchievement)_currentSlotAchievement).CharacterType.ToString(), "1", _currentSlotAchievement.OpenGraphObjectInfo);
                break;
            case FacebookAssociatedObjects.Arena_Rank_Up:
                _facebookShareOpenGraph = new OpenGraphObjectRankUp(_currentSlotAchievement.OpenGraphObjectInfo, ((RankUpAchievement)_currentSlotAchievement).League.ToString(), LT.SocialControl.FacebookGender);
                break;
            case FacebookAssociatedObjects.Arena_Loss:
                _facebookShareOpenGraph = new OpenGraphObjectLoose(_currentSlotAchievement.OpenGraphObjectInfo, _currentSlotAchievement.StableProgress.ToString(), LT.SocialControl.FacebookGender);
                break;
            case FacebookAssociatedObjects.Survival_Beat:
                _facebookShareOpenGraph = new OpenGraphObjectSurvival(_currentSlotAchievement.OpenGraphObjectInfo, ((SurvivalAchievement)_currentSlotAchievement).Difficulty.ToString(),
                    ((SurvivalAchievement)_currentSlotAchievement).WaveNumber.ToString());
                break;
            case FacebookAssociatedObjects.Upgrade:
                
                // Upgrade covers several achievement types, told apart first by AchievementType
                // and then, for Unlock and Progress, by subtype.
                if (_currentSlotAchievement.AchievementType == AchievementType.HeroImprovement)
                {
                    _facebookShareOpenGraph = new OpenGraphObjectUpgrade(_currentSlotAchievement.OpenGraphObjectInfo, "upgrade_item");
                }
                else if (_currentSlotAchievement.AchievementType == AchievementType.LearnSkill)
                {
                    // The skill name comes from LT.SkillInfos, looked up by the achievement's
                    // SkillID.
                    var skillInfo = LT.SkillInfos[((LearnSkillAchievement)_currentSlotAchievement).SkillID];
                    _facebookShareOpenGraph = new OpenGraphObjectLearnSkill(_currentSlotAchievement.OpenGraphObjectInfo, skillInfo.SkillName, "learn_skill");
                }
                else if (_currentSlotAchievement.AchievementType == AchievementType.RecruitHero)
                {
                    // An Amount of exactly 4 selects recruit_elite_4; any other amount selects
                    // recruit_all_heroes.
                    _facebookShareOpenGraph = new OpenGraphObjectRecruitAHero(_currentSlotAchievement.OpenGraphObjectInfo, ((RecruitAHeroAchievement)_currentSlotAchievement).Amount.ToString(), ((RecruitAHeroAchievement)_currentSlotAchievement).Amount == 4 ? "recruit_elite_4" : "recruit_all_heroes");
                }
                else if (_currentSlotAchievement.AchievementType == AchievementType.Unlock)
                {
                    switch (((UnlockAchievement)_currentSlotAchievement).UnlockAchievementSubType)
                    {
                        case UnlockAchievementSubType.FortuneWheel:
                            _facebookShareOpenGraph = new OpenGraphObjectUnlock(_currentSlotAchievement.OpenGraphObjectInfo, "unlock_wof", LT.SocialControl.FacebookGender);
                            break;
                        case UnlockAchievementSubType.Arena:
                            _facebookShareOpenGraph = new OpenGraphObjectUnlock(_currentSlotAchievement.OpenGraphObjectInfo, "unlock_arena", LT.SocialControl.FacebookGender);
                            break;
                        case UnlockAchievementSubType.Guild:
                            _facebookShareOpenGraph = new OpenGraphObjectUnlock(_currentSlotAchievement.OpenGraphObjectInfo, "unlock_guild", LT.SocialControl.FacebookGender);
                            break;
                        case UnlockAchievementSubType.Survival:
                            _facebookShareOpenGraph = new OpenGraphObjectUnlock(_currentSlotAchievement.OpenGraphObjectInfo, "unlock_survival", LT.SocialControl.FacebookGender);
                            break;
                        case UnlockAchievementSubType.Heroic:
                            _facebookShareOpenGraph = new OpenGraphObjectUnlock(_currentSlotAchievement.OpenGraphObjectInfo, "unlock_heroic", LT.SocialControl.FacebookGender);
                            break;
                        case UnlockAchievementSubType.Items:
                            // The Items unlock reuses the upgrade_item object that HeroImprovement
                            // uses.
                            _facebookShareOpenGraph = new OpenGraphObjectUpgrade(_currentSlotAchievement.OpenGraphObjectInfo, "upgrade_item");
                            break;
                    }
                }
                else if (_currentSlotAchievement.AchievementType == AchievementType.Progress)
                {
                    switch (((ProgressAchievement)_currentSlotAchievement).ProgressAchievementSubType)
                    {
                        // Only the PlayerLevel progress subtype builds an object here.
                        case ProgressAchievementSubType.PlayerLevel:
                            _facebookShareOpenGraph = new OpenGraphObjectBeat(_currentSlotAchievement.OpenGraphObjectInfo, _currentSlotAchievement.StableProgress.ToString(), string.Empty, string.Empty, string.Empty, "win_pve_8", false);
                            break;
                    }
                }
                break;
        }

        // Recording this row as the owner of the share lets the completion handler on every other
        // row ignore the result.
        LT.GoalsController.CurrentGoalsSliderMenuItem = this;
        LT.SocialControl.StartFacebookShare(_facebookShareOpenGraph);
    }
   
    /// <summary>
    /// Draws the row from MenuItemStatus and _currentSlotAchievement. None changes nothing and
    /// Closed only tints the background. Open and Done also fill the reward display and choose
    /// which of the collect, share and completed controls appear.
    /// </summary>
    private void InitializeStatus()
    {
        switch (MenuItemStatus)
        {
            case GoalsMenuItemStatus.None:
                break;
            case GoalsMenuItemStatus.Open:
                MiddleBackground.color = AchievementOpened;
                ArrangeLabelAndIcons(_currentSlotAchievement);

                // Open rows show the reward area with its collider off and its icon background
                // hidden, so the reward is visible but cannot be collected yet.
                CollectObjects.GetComponent<BoxCollider>().enabled = false;
                RewardIconBackground.gameObject.SetActive(false);
                FacebookShare.gameObject.SetActive(false);
                CompletedIcon.gameObject.SetActive(false);
                CollectObjects.gameObject.SetActive(true);

                AchievementNameLabel.color = AchievementOpenedTitleColor;
                AchievementNameLabel.effectColor = AchievementOpenedTitleOutlineColor;
                break;
            case GoalsMenuItemStatus.Done:
                MiddleBackground.color = AchievementClosed;
                ArrangeLabelAndIcons(_currentSlotAchievement);
	            CollectObjects.GetComponent<BoxCollider>().enabled = true;
                RewardIconBackground.gameObject.SetActive(true);
                AchievementNameLabel.color = AchievementClosedTitleColor;
                AchievementNameLabel.effectColor = AchievementClosedTitleOutlineColor;
                // With progress -1, online play and the achievement not in ClaimedAchievements,
                // the collect button is clickable. With -2, online play, no share saved yet and
                // Open Graph integration, the share button replaces it. Any other case, including
                // every case outside OnlineMode, shows the completed icon over a reward that
                // cannot be clicked.
                if (LT.UserData.AchievementProgress[_currentSlotAchievement.AchievementID] == -1 && LT.Game is OnlineMode && !AchievementController.Current.ClaimedAchievements.Contains(_currentSlotAchievement.AchievementID))
                {
                    CompletedIcon.gameObject.SetActive(false);
                    FacebookShare.gameObject.SetActive(false);
                    CollectObjects.gameObject.SetActive(true);
                }
                else if (LT.UserData.AchievementProgress[_currentSlotAchievement.AchievementID] == -2 && LT.Game is OnlineMode && !AchievementController.Current.SharedAchievements.Contains(_currentSlotAchievement.AchievementID) && _currentSlotAchievement.IsOpenGraphIntegrated)
                {
                    CompletedIcon.gameObject.SetActive(false);
                    CollectObjects.gameObject.SetActive(false);
                    FacebookShare.gameObject.SetActive(true);
                }
                else
                {
                    CollectObjects.GetComponent<BoxCollider>().enabled = false;
                    RewardIconBackground.gameObject.SetActive(false);
                    FacebookShare.gameObject.SetActive(false);
                    CollectObjects.gameObject.SetActive(true);
                    CompletedIcon.gameObject.SetActive(true);
                }
                break;
            case GoalsMenuItemStatus.Closed:
                MiddleBackground.color = AchievementClosed;
                break;
        }
        // MarkAsChanged makes NGUI redraw the background after the color change; it runs for every
        // status, None included.
        MiddleBackground.MarkAsChanged();
    }

    /// <summary>
    /// Only Energy, Crystal and Gold set the reward display; any other reward type leaves the
    /// labels and icon as they were.
    /// </summary>
    private void ArrangeLabelAndIcons(BaseAchievement achievement)
    {
        switch (achievement.RewardType)
        {
            case GiftTypes.Energy:
                RewardAmountLabel.text = string.Format("+{0}", achievement.RewardAmount);
                RewardAmountLabel.color = _rewardEnergyColor;

                RewardTypeLabel.text = Loc.Game_Energy;
                RewardTypeLabel.color = _rewardEnergyColor;

                // The energy icon has its own size, 75 by 82, while the crystal and gold icons
                // share 110 by 108.
                RewardIcon.SetDimensions(75, 82);
                RewardIcon.spriteName = "EnergyBar_Icon";
                RewardIconBackground.color = _rewardEnergyColor;
                break;
            case GiftTypes.Crystal:
                RewardAmountLabel.text = string.Format("+{0}", achievement.RewardAmount);
                RewardAmountLabel.color = _rewardCrystalColor;

                RewardTypeLabel.text = Loc.Game_Crystals;
                RewardTypeLabel.color = _rewardCrystalColor;

                RewardIcon.SetDimensions(110, 108);
                RewardIcon.spriteName = "Crystals-2";
                RewardIconBackground.color = _rewardCrystalColor;
                break;
            case GiftTypes.Gold:
                RewardAmountLabel.text = string.Format("+{0}", achievement.RewardAmount);
                RewardAmountLabel.color = _rewardLabelGoldColor;

                RewardTypeLabel.text = Loc.Game_Golds;
                RewardTypeLabel.color = _rewardLabelGoldColor;

                RewardIcon.SetDimensions(110, 108);
                RewardIcon.spriteName = "Golds-2";
                RewardIconBackground.color = _rewardGoldColor;
                break;
        }
    }

    /// <summary>
    /// Binds an achievement to this row. The achievement is stored before MenuItemStatus is
    /// assigned, because that assignment draws the row from it at once.
    /// </summary>
    public override void PopulateItem(BaseAchievement baseAchievement)
    {
        // Names the transform from the one-based index padded to four digits, so Index 0 becomes
        // 0001 and Index 41 becomes 0042.
        transform.name = (Index + 1).ToString("0000");

        _currentSlotAchievement = baseAchievement;

        int achievementProgress = LT.UserData.AchievementProgress[baseAchievement.AchievementID];

        AchievementTypeIcon.spriteName = AchievementController.Current.FindAndReturnPictureName(baseAchievement);
        AchievementTypeIcon.SetDimensions(90, 84);

        AchievementNameLabel.text = Loc.Get(baseAchievement.AchievementName);
        ArrangeAchievementDescription(baseAchievement);

        // Progress values -1 and -2 both mean a finished achievement: the progress bar and label
        // are hidden, and the name and description move down into the freed space.
        if (achievementProgress == -1 || achievementProgress == -2)
        {
            MenuItemStatus = GoalsMenuItemStatus.Done;
            AchievementProgressLabel.gameObject.SetActive(false);
            AchievementProgressBar.gameObject.SetActive(false);
            AchievementNameLabel.transform.localPosition = new Vector3(-360, 32, 0);
            AchievementDescLabel.transform.localPosition = new Vector3(-360, -17, 0);
        }
        else
        {
            MenuItemStatus = GoalsMenuItemStatus.Open;

            AchievementProgressBar.gameObject.SetActive(true);
            AchievementProgressLabel.gameObject.SetActive(true);

            // The n0 format adds group separators and no decimals, so 12500 shows as 12,500 in a
            // culture that uses commas.
            AchievementProgressLabel.text = string.Format("{0}: {1}/{2}", Loc.Achievement_Progress, achievementProgress.ToString("n0"), baseAchievement.StableProgress.ToString("n0"));
            // The float cast avoids integer division: a progress of 30 out of a StableProgress of
            // 120 gives 0.25 rather than 0.
            AchievementProgressBar.value = (float)achievementProgress / baseAchievement.StableProgress;

            AchievementNameLabel.transform.localPosition = new Vector3(-360, 40, 0);
            AchievementDescLabel.transform.localPosition = new Vector3(-360, -8, 0);
        }
    }

    /// <summary>
    /// The localized description is a format string whose {0} is filled with the target:
    /// StableProgress for most types and WaveNumber for Survival. Types not listed keep the
    /// previous description text.
    /// </summary>
    private void ArrangeAchievementDescription(BaseAchievement achievement)
    {
        switch (achievement.AchievementType)
        {
            case AchievementType.Progress:
            case AchievementType.Kill:
            case AchievementType.Spend:
            case AchievementType.HeroImprovement:
            case AchievementType.LearnSkill:
            case AchievementType.Daily:
            case AchievementType.DailyRecurring:
            case AchievementType.RecruitHero:
            case AchievementType.Unlock:
            case AchievementType.RankUp:
                AchievementDescLabel.text = string.Format(Loc.Get(achievement.AchievementDesc), achievement.StableProgress.ToString("n0"));
                break;
            case AchievementType.Survival:
                var survivalAchievement = (SurvivalAchievement)achievement;
                AchievementDescLabel.text = string.Format(Loc.Get(achievement.AchievementDesc), survivalAchievement.WaveNumber.ToString("n0"));
                break;
        }
    }

    private void CollectRewardsCompleted(bool isSuccessful, string achievementId)
    {
        // The handler removes itself first, so each posted claim has exactly one response handled.
        LT.Game.AchievementRewardsClaimed -= CollectRewardsCompleted;
        // On a DataIsNotUp2Date failure the achievement is marked locally with progress -1 and its
        // points. Offline changes are then synced, and CollectRewards_SyncOfflineChangesCompleted
        // posts the claim again. This call itself still stops at the next check.
        if (!isSuccessful && LT.Game.LatestError == ErrorCode.DataIsNotUp2Date.ToString())
        {
            LT.Game.AchievementProgress(LT.Achievements[_currentSlotAchievement.AchievementID].AchievementID, -1, LT.Achievements[_currentSlotAchievement.AchievementID].AchievementPoint);
            PhotonGameClient.OperationResponseReceived += CollectRewards_SyncOfflineChangesCompleted;
            LT.CheckAndSyncOfflineChanges();
        }

        // Failures, and responses for a different achievement, end here without changing the row.
        if (!isSuccessful || achievementId != _currentSlotAchievement.AchievementID)
            return;

        // The claimed achievement is dropped from the list of achievements progressed for the
        // slider screen.
        if (AchievementController.Current.AchievementsProgressedForAchievementSliderScreen.ContainsKey(achievementId))
            AchievementController.Current.AchievementsProgressedForAchievementSliderScreen.Remove(achievementId);

        if (achievementId.Equals(_currentSlotAchievement.AchievementID))
        {

            // The claim is saved first, then the row is redrawn so it reflects the saved claim.
            AchievementController.Current.SaveClaimedAchievementData(_currentSlotAchievement.AchievementID);
            InitializeStatus();
        }
    }

    /// <summary>
    /// Responses for other operations are ignored, and the handler stays subscribed until the
    /// SyncOfflineChanges response arrives. It then unsubscribes and logs the return code.
    /// </summary>
    private void CollectRewards_SyncOfflineChangesCompleted(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.SyncOfflineChanges)
            return;

        PhotonGameClient.OperationResponseReceived -= CollectRewards_SyncOfflineChangesCompleted;
        Debug.LogWarning("GoalsScrollViewItem.cs: CollectRewards_SyncOfflineChangesCompleted: " + (ErrorCode)operationResponse.ReturnCode);
        // Only a successful sync posts the claim again, and CollectRewardsCompleted is added back
        // first; after a failed sync nothing more is sent.
        if (isSuccess)
        {
            LT.Game.AchievementRewardsClaimed += CollectRewardsCompleted;
            PhotonGameClient.Instance.PostClaimAchievementRewardsRequest(_currentSlotAchievement.AchievementID);
        }
    }
}

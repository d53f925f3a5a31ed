/*
 * Turns game, social, payment and UI events into Google Analytics events, screen views and
 * purchase records. Start takes the analytics and game singletons and then subscribes handlers to
 * their events, so those singletons must exist before this component starts. Most handlers return
 * early on failure. Otherwise they build a category, action, label and value from the event's
 * arguments or from controller state read at that moment, such as the selected stage, gem type or
 * reward box slot. Login and registration wait for user data before they report, and purchases are
 * matched to store items by SKU before item and transaction records are sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.GUI.Window;
using Assets.Dranolio.PanInAppBilling.Models;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.MapData.Tasks;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Photon.Operations;
using PremiumProductTypes = LegendaryLibrary.Models.General.GameData.PremiumProductType;

using UnityEngine;

/// <summary>
/// Holds no game state of its own. Each handler reads what it needs from the game singleton when
/// its event fires, so the logged values reflect controller state at that moment.
/// </summary>
public class AnalyticsController : MonoBehaviour
{
    #region Private Variables

    /// <summary>
    /// Shared analytics singleton; every handler sends its events through this reference.
    /// </summary>
    private GoogleAnalyticsV4 _analytics;
    /// <summary>
    /// Cached game singleton; it must be set before AddAllEventListeners runs, because subscribing
    /// dereferences it.
    /// </summary>
    private LegendaryTeam _lt;

    #endregion

    #region Monobehaviour Functions

    /// <summary>
    /// Unity calls this once before the first frame; the order of the three steps matters.
    /// </summary>
    private void Start()
    {
        _analytics = GoogleAnalyticsV4.instance;
        // Enables advertising ID collection on the analytics instance before any event is sent.
        _analytics.enableAdId = true;

        _lt = LegendaryTeam.Instance;

        // Subscribes only after both singletons are cached, since every subscription goes through
        // _lt.
        AddAllEventListeners();
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Calling this twice without RemoveAllEventListeners in between adds each handler again, so
    /// each event would be logged twice.
    /// </summary>
    public void AddAllEventListeners()
    {
        _lt.Game.AuthenticationCompleted += Game_AuthenticationCompleted;
        _lt.Game.RegistrationCompleted += Game_RegistrationCompleted;

        _lt.TutorialStepChanged += TutorialStepChanged;

        _lt.Game.PurchaseHeroCompleted += PurchaseHeroCompleted;
        _lt.Game.UpgradeHeroCompleted += HeroUpgradeCompleted;

        _lt.Game.ExpandInventoryCompleted += ExpandInventoryCompleted;
        _lt.Game.UpgradeItemCompleted += UpgradeItemCompleted;

        _lt.Game.PrepareUpgradeGemCompleted += PrepareUpgradeGemCompleted;
        _lt.Game.CancelPrepareUpgradeGemCompleted += CancelPrepareUpgradeGemCompleted;
        _lt.Game.BoostPrepareUpgradeGemSpeedCompleted += BoostPrepareUpgradeGemSpeedCompleted;

        _lt.Game.UseSkillPointCompleted += UseSkillPointCompleted;
        _lt.Game.ResetHeroSkillsCompleted += ResetHeroSkillsCompleted;

        _lt.Game.EndStageCompleted += EndStageCompleted;
        _lt.Game.CollectRewardsCompleted += CollectDailyRewardsCompleted;

        _lt.Game.OnlineEndStageCompleted += OnlineEndStageCompleted;
        _lt.Game.PvpFightReady += PvpFightReady;

        _lt.Game.AchievementRewardsClaimed += Game_AchievementRewardsClaimed;

        _lt.CommonUIController.RewardBoxScreen.RepickUsed += RewardBoxScreen_RepickUsed;

        _lt.Game.ExchangeCrystalsForGoldCompleted += ExchangeCrystalsForGoldCompleted;
        _lt.Game.ExchangeCrystalsForEnergyCompleted += ExchangeCrystalsForEnergyCompleted;

        _lt.Game.ConvertedToPlatform += Game_ConvertedToPlatform;
        _lt.Game.EndEternalCompleted += Game_EndEternalCompleted;
        _lt.Game.StartSpinCompleted += Game_StartSpinCompleted;

        _lt.CommonUIController.PlayerController.DuelStartRequested += PlayerController_DuelStartRequested;

        _lt.SocialControl.GetFacebookFriendsCompleted += SocialControl_GetFacebookFriendsCompleted;

        // A static event, so this subscription keeps the handler reachable until it is removed
        // again.
        PhotonGameClient.OperationResponseReceived += OperationResponseReceived;

        // Rate App
        PanRating.Instance.RatingCompleted += Instance_RatingCompleted;

        _lt.Game.ClaimGiftCompleted += ClaimGiftCompleted;

        _lt.SocialControl.FacebookShareStarted += FacebookShareStarted;

        // Payment
        if (_lt.Payment != null)
        {
            _lt.Payment.PaymentSuccessful += PaymentSuccessful;
            _lt.Payment.PaymentCancelled += PaymentCancelled;
            _lt.Payment.PaymentFailed += PaymentFailed;
        }

        // UI
        LegendaryTeam.Instance.MainWindowChanged += MainWindowChanged;
        WindowController.WindowOpened += WindowController_WindowOpened;
    }

    /// <summary>
    /// Unsubscribes handlers by the same delegates, so events stop reaching this component; Payment
    /// is again guarded against null.
    /// </summary>
    public void RemoveAllEventListeners()
    {
        _lt.Game.AuthenticationCompleted -= Game_AuthenticationCompleted;
        _lt.Game.RegistrationCompleted -= Game_RegistrationCompleted;

        _lt.TutorialStepChanged -= TutorialStepChanged;

        _lt.Game.PurchaseHeroCompleted -= PurchaseHeroCompleted;
        _lt.Game.UpgradeHeroCompleted -= HeroUpgradeCompleted;

        _lt.Game.ExpandInventoryCompleted -= ExpandInventoryCompleted;
        _lt.Game.UpgradeItemCompleted -= UpgradeItemCompleted;

        _lt.Game.PrepareUpgradeGemCompleted -= PrepareUpgradeGemCompleted;
        _lt.Game.CancelPrepareUpgradeGemCompleted -= CancelPrepareUpgradeGemCompleted;
        _lt.Game.BoostPrepareUpgradeGemSpeedCompleted -= BoostPrepareUpgradeGemSpeedCompleted;

        _lt.Game.ResetHeroSkillsCompleted -= ResetHeroSkillsCompleted;

        _lt.Game.EndStageCompleted -= EndStageCompleted;
        _lt.Game.UseSkillPointCompleted -= UseSkillPointCompleted;

        _lt.Game.OnlineEndStageCompleted -= OnlineEndStageCompleted;
        _lt.Game.PvpFightReady -= PvpFightReady;
        _lt.Game.CollectRewardsCompleted -= CollectDailyRewardsCompleted;

        _lt.Game.AchievementRewardsClaimed -= Game_AchievementRewardsClaimed;

        _lt.Game.ExchangeCrystalsForGoldCompleted -= ExchangeCrystalsForGoldCompleted;

        _lt.Game.ConvertedToPlatform -= Game_ConvertedToPlatform;
        _lt.Game.EndEternalCompleted -= Game_EndEternalCompleted;
        _lt.Game.StartSpinCompleted -= Game_StartSpinCompleted;

        _lt.CommonUIController.PlayerController.DuelStartRequested -= PlayerController_DuelStartRequested;
        _lt.CommonUIController.RewardBoxScreen.RepickUsed -= RewardBoxScreen_RepickUsed;

        PhotonGameClient.OperationResponseReceived -= OperationResponseReceived;

        // Rate App
        PanRating.Instance.RatingCompleted -= Instance_RatingCompleted;

        // Payment
        if (_lt.Payment != null)
        {
            _lt.Payment.PaymentSuccessful -= PaymentSuccessful;
            _lt.Payment.PaymentCancelled -= PaymentCancelled;
            _lt.Payment.PaymentFailed -= PaymentFailed;
        }

        // UI
        LegendaryTeam.Instance.MainWindowChanged -= MainWindowChanged;
        WindowController.WindowOpened -= WindowController_WindowOpened;
    }

    

    /// <summary>
    /// Logs follow-ups to server operations; failed responses are ignored, and operation codes
    /// without a case log nothing.
    /// </summary>
    void OperationResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool success)
    {
        if (!success) return;

        switch (operationCode)
        {
            case OperationCode.CreateGuild:
                _analytics.LogEvent("Guild", "Created", string.Empty, 1);
                break;
            case OperationCode.GiftToGuild:
                _analytics.LogEvent("Guild", "Gift", "Sent", 1);
                break;
            case OperationCode.ClaimGiftFromGuild:
                // Rebuilds the claimed reward box from the response's byte parameter. The logged
                // gift is the one at the reward screen's selected index, so that index must
                // already point inside this box.
                LegendaryLibrary.Models.General.SpecialRewardBox.SpecialRewardBox mSpecialRewardBox =
                    new LegendaryLibrary.Models.General.SpecialRewardBox.SpecialRewardBox(
                        new ByteStream((byte[])operationResponse.Parameters[(byte)GuildGiftClaimParameterKeys.RewardBox], false));
                _analytics.LogEvent("Reward", "GuildGiftClaimed", 
                    mSpecialRewardBox.SpecialRewards[_lt.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex].GiftType.ToString(),
                    mSpecialRewardBox.SpecialRewards[_lt.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex].Amount);
                break;
            case OperationCode.ChangeGuildFeatures:
                _analytics.LogEvent("Guild", "Management", "ChangeGuildFeatures", 1);
                break;
            case OperationCode.ChangeMemberRankInGuild:
                _analytics.LogEvent("Guild", "Management", "ChangeUserGuildRank", 1);
                break;
            case OperationCode.JoinGuildRequest:
                _analytics.LogEvent("Guild", "Join", "JoinRequest", 1);
                break;
            case OperationCode.DeclineGuildJoinRequest:
                _analytics.LogEvent("Guild", "Join", "RequestDeclined", 1);
                break;
            case OperationCode.ApproveGuildJoinRequest:
                _analytics.LogEvent("Guild", "Join", "RequestApproved", 1);
                break;
            case OperationCode.KickPlayerFromGuild:
                _analytics.LogEvent("Guild", "Leave", "GuildKicked", 1);
                break;
            case OperationCode.LeaveGuild:
                _analytics.LogEvent("Guild", "Leave", "PlayerLeft", 1);
                break;
            case OperationCode.InviteFriendsToGuild:
                _analytics.LogEvent("Guild", "Invite", "InvitationSent", 1);
                break;
            case OperationCode.RequestInvitationFromGuild:
                _analytics.LogEvent("Guild", "Invite", "InvitationRequested", 1);
                break;
            case OperationCode.AcceptGuildInvitation:
                _analytics.LogEvent("Guild", "Invite", "InvitationAccepted", 1);
                break;
            case OperationCode.DeclineGuildInvitation:
                _analytics.LogEvent("Guild", "Invite", "InvitationDeclined", 1);
                break;
            case OperationCode.ClaimMailAttachment:
                _analytics.LogEvent("Message", "AttachmentClaimed", string.Empty, 1);
                break;
            case OperationCode.ComposeMail:
                _analytics.LogEvent("Message", "Composed", string.Empty, 1);
                break;
            case OperationCode.ReadMail:
                _analytics.LogEvent("Message", "Read", string.Empty, 1);
                break;
            case OperationCode.PerformYangEvent:
                // The label adds two to the last claimed chest index; for example, an index of 0
                // gives "Chest #2".
                _analytics.LogEvent("ToL", "Claimed", "Chest #" + (_lt.UserData.YangChestSlot.LastClaimedChestIndex + 2), 1);
                break;
            case OperationCode.ClaimContinentReward:
                // The action combines difficulty and continent, such as "Nightmare - 3", and the
                // label is the active chest's reward tier.
                _analytics.LogEvent("ContinentReward", string.Format("{0} - {1}", _lt.MapController.SelectedStageDifficulty, _lt.MapController.CurrentContinent), _lt.ContinentRewardController.ActiveChestContinentRewardTier.ToString(), 1);
                break;
        }
    }

    /// <summary>
    /// Success sends two events, the item's new level and the gem that succeeded; failure sends
    /// only the gem event. The gem type is read from the item upgrade controller, not from the
    /// arguments.
    /// </summary>
    private void UpgradeItemCompleted(bool success, UserItem userItem)
    {
        if (success)
        {
            _analytics.LogEvent("Item", "Upgrade", "Level " + userItem.Level, 1);
            _analytics.LogEvent("Gem", "UpgradeSucceeded", "Gem " + _lt.VaultController.ItemUpgrade.CurrentUsedGemType, 1);
        }
        else
        {
            _analytics.LogEvent("Gem", "UpgradeFailed", "Gem " + _lt.VaultController.ItemUpgrade.CurrentUsedGemType, 1);
        }
    }

    /// <summary>
    /// The gem type comes from the gems window's active selection at the time the event fires.
    /// </summary>
    private void BoostPrepareUpgradeGemSpeedCompleted(bool success)
    {
        if (success)
        {
            _analytics.LogEvent("Gem", "SpeedUp", LegendaryTeam.Instance.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.ActiveGemType.ToString(), 1);
        }
    }

    private void CancelPrepareUpgradeGemCompleted(bool success)
    {
        if (success)
        {
            _analytics.LogEvent("Gem", "ProductionCancelled", LegendaryTeam.Instance.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.ActiveGemType.ToString(), 1);
        }
    }

    private void PrepareUpgradeGemCompleted(bool success)
    {
        if (success)
        {
            _analytics.LogEvent("Gem", "ProduceGem", LegendaryTeam.Instance.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.ActiveGemType.ToString(), 1);
        }
    }

    /// <summary>
    /// Sends a social hit whose target is the share type and context joined by a space.
    /// </summary>
    private void FacebookShareStarted(string profileId, string type, string context)
    {
        _analytics.LogSocial("Facebook", "Share", type + " " + context);
    }

    /// <summary>
    /// The gift amount is used as the event value, so totals for each gift type add up in reports.
    /// </summary>
    private void ClaimGiftCompleted(bool isSuccessful, int giftAmount, GiftTypes giftType)
    {
        if (isSuccessful)
        {
            _analytics.LogEvent("Reward", "GiftClaimed", giftType.ToString(), giftAmount);
        }
    }

    /// <summary>
    /// Reports the friend count only while the game is in registration, so later friend refreshes
    /// are not counted.
    /// </summary>
    private void SocialControl_GetFacebookFriendsCompleted(bool isSuccessful, int count)
    {
        if (!_lt.Game.IsRegistration)
        {
            return;
        }

        _analytics.LogEvent("Social", "FriendsCount", string.Empty, count);
    }

    /// <summary>
    /// Both the feedback choice and the rating result are logged by their enum names.
    /// </summary>
    void Instance_RatingCompleted(PanRating.PlayerFeedbacks feedback, PanRating.RatingResults result)
    {
        _analytics.LogEvent("Rate", feedback.ToString(), result.ToString(), 1);
    }

    void ComposeMessageController_MailIsSent()
    {
        _analytics.LogEvent("Message", "Sent", string.Empty, 1);
    }

    void InboxController_MailAttachmentClaimed(MailAttachmentType attachmentType)
    {
        _analytics.LogEvent("Message", "AttachmentIsClaimed", attachmentType.ToString(), 1);
    }

    /// <summary>
    /// A wheel prize that is an upgrade gem reports the gem amount from the event; any other prize
    /// reports its own amount. For example, 3 gems give "3_UpgradeGem". The action carries the fee
    /// type that was selected for the spin.
    /// </summary>
    void Game_StartSpinCompleted(float wheelSpeed, WoFResult woFResult, LegendaryLibrary.Models.Documents.User.UpgradeGemTypes gemType, int gemAmount)
    {
        SpinFeeType spinFeeType = _lt.MainMenuController.WoFController.CurrentSpinFeeType;
        var fortuneGemType = woFResult.Prize.Type == WoFPrizeTypes.UpgradeGem ? gemAmount : woFResult.Prize.Amount;
        var giftReceived = string.Format("{0}_{1}", fortuneGemType, woFResult.Prize.Type);
        _analytics.LogEvent("WoF", "SpinnedWith" + spinFeeType, giftReceived, 1);
    }

    void Game_ConvertedToPlatform(bool isSuccess)
    {
        _analytics.LogEvent("User", "Connect2Facebook", string.Empty, 1);
    }

    /// <summary>
    /// A successful registration is reported only once user data exists. Until then, the handler
    /// waits for UserDataReceived and runs again from there.
    /// </summary>
    void Game_RegistrationCompleted(bool isSuccessful, string userId)
    {
        if (!isSuccessful) return;

        if (_lt.UserData == null)
        {
            _lt.Game.UserDataReceived += GameRegisterUserDataReceived;
            return;
        }

        // Sets the analytics user ID to the game's user ID before the Register event, so that
        // event is tied to the user.
        _analytics.SetUserIDOverride(userId);

        string analyticsLabel = string.Empty;
        // Login types with no case keep the empty label set above.
        switch (_lt.Game.CurrentLoginType)
        {
            case LoginTypes.AccessToken:
                analyticsLabel = "Automatic";
                break;
            case LoginTypes.FacebookLogin:
                analyticsLabel = "Facebook";
                break;
            case LoginTypes.OfflineMode:
                analyticsLabel = "OfflineMode";
                break;
            case LoginTypes.UsernamePassword:
                analyticsLabel = "Account";
                break;
        }

        _analytics.LogEvent("User", "Register", analyticsLabel, 1);
    }

    /// <summary>
    /// Unsubscribes before replaying, so it handles at most one data arrival. If user data is still
    /// null, the replay subscribes again.
    /// </summary>
    void GameRegisterUserDataReceived(bool isSuccessfull, string userId)
    {
        _lt.Game.UserDataReceived -= GameRegisterUserDataReceived;
        Game_RegistrationCompleted(true, userId);
    }

    /// <summary>
    /// Works like registration but logs "Login". Any login type without its own case falls back to
    /// the enum's name.
    /// </summary>
    void Game_AuthenticationCompleted(bool isSuccessful, string userId)
    {
        if (!isSuccessful) return;

        if (_lt.UserData == null)
        {
            _lt.Game.UserDataReceived += GameLoginUserDataReceived;
            return;
        }

        _analytics.SetUserIDOverride(userId);

        string analyticsLabel;
        switch (_lt.Game.CurrentLoginType)
        {
            case LoginTypes.AccessToken:
                analyticsLabel = "Automatic";
                break;
            case LoginTypes.FacebookLogin:
                analyticsLabel = "Facebook";
                break;
            case LoginTypes.OfflineMode:
                analyticsLabel = "OfflineMode";
                break;
            case LoginTypes.UsernamePassword:
                analyticsLabel = "Account";
                break;
            default:
                analyticsLabel = _lt.Game.CurrentLoginType.ToString();
                break;
        }

        _analytics.LogEvent("User", "Login", analyticsLabel, 1);
    }

    /// <summary>
    /// Removes itself first, then replays authentication as successful with the received user ID.
    /// </summary>
    void GameLoginUserDataReceived(bool isSuccessfull, string userId)
    {
        _lt.Game.UserDataReceived -= GameLoginUserDataReceived;
        Game_AuthenticationCompleted(true, userId);
    }

    /// <summary>
    /// On failure, the label tells a shortage of crystals apart from a cancel. It compares the
    /// user's crystals with the amount offered. The event value is always the offered amount.
    /// </summary>
    void ExchangeCrystalsForGoldCompleted(bool success)
    {
        string analyticsLabel = string.Empty;

        if (success)
        {
            analyticsLabel = "Succeeded";
        }
        else if (_lt.UserData.Crystal < _lt.CrystalsToBeSold)
        {
            analyticsLabel = "NotEnoughCrystals";
        }
        else
        {
            analyticsLabel = "Canceled";
        }

        _analytics.LogEvent("Exchange", "Crystals4Gold", analyticsLabel, _lt.CrystalsToBeSold);
    }

    /// <summary>
    /// Uses the same labelling rules as the gold exchange, with the "Crystals4Energy" action.
    /// </summary>
    void ExchangeCrystalsForEnergyCompleted(bool success)
    {
        string analyticsLabel = string.Empty;

        if (success)
        {
            analyticsLabel = "Succeeded";
        }
        else if (_lt.UserData.Crystal < _lt.CrystalsToBeSold)
        {
            analyticsLabel = "NotEnoughCrystals";
        }
        else
        {
            analyticsLabel = "Canceled";
        }

        _analytics.LogEvent("Exchange", "Crystals4Energy", analyticsLabel, _lt.CrystalsToBeSold);
    }

    void PlayerController_DuelStartRequested(DuelSources source)
    {
        _analytics.LogEvent("PvP", "DuelStarted", source.ToString(), 1);
    }

    /// <summary>
    /// The value is the league difference times 25, plus the enemy's rank minus the user's rank.
    /// For example, leagues 3 and 2 with ranks 10 and 5 give 25 + (25 - 10 - 20) = 20.
    /// </summary>
    void PvpFightReady(BattleModes battleMode, LegendaryLibrary.Models.Documents.User.UserPvPData userPvpData, LegendaryLibrary.Models.Documents.User.UserPvPData enemyPvpData)
    {
        int pointDifference = (((int)userPvpData.League) - ((int)enemyPvpData.League)) * 25 + (25 - userPvpData.Rank - ((25) - enemyPvpData.Rank));

        _analytics.LogEvent("PvP", battleMode + "MatchFound",
            userPvpData.League.ToString(), pointDifference);
    }

    /// <summary>
    /// The logged star count comes from the level selection's completed tasks for the selected
    /// stage, not from the completedTasks argument. Battle modes other than Offline and Ai log
    /// nothing.
    /// </summary>
    void EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score,
        bool isHighscore, int time, bool isItemWaiting, List<StageTask> completedTasks, SpecialRewardBox rewardBox)
    {
        int completedTaskCount = _lt.LevelSelectionController.GetCompletedTasksIndexes(_lt.StageTaskController.GetStageId(_lt.MapController.SelectedStageDifficulty,
                                    _lt.MapController.SelectedStageId25)).Count;
        
        var analyticsStageMapMode = _lt.MapController.SelectedStageDifficulty;
        var analyticsStageID = _lt.MapController.SelectedStageId25;
        BattleModes difficulty = LegendaryTeam.Instance.Game.CurrentBattleMode;

        // Campaign fights log a win or loss with the fight time as value, then a star label, or
        // "Defeat" if the fight was lost.
        if (difficulty == BattleModes.Offline)
        {
            _analytics.LogEvent("Campaign", isSuccessful ? "FightWon" : "FightLost",
                GetStageCategory(analyticsStageID, analyticsStageMapMode, 1f), time);

            // A category size of 1 gives an exact stage label, for example "Stage 28", instead of
            // a range.
            _analytics.LogEvent("CampaignStars", GetStageCategory(analyticsStageID, analyticsStageMapMode, 1f), isSuccessful ? completedTaskCount + " Star" : "Defeat", 1);
        }
        else if(difficulty == BattleModes.Ai)
        {
            // Ai fights are either duels or offline league matches. Only a won league match logs
            // the chosen reward, read at the reward screen's selected index.
            if (_lt.GameController.GameIsDuel)
            {
                _analytics.LogEvent("PvP", "DuelEnded", null, time);
            }
            else
            {
                _analytics.LogEvent("PvP", "OfflineLeagueMatchEnded", null, time);

                if (isSuccessful)
                {
                    _analytics.LogEvent("Reward", "PvPMatchWon", 
                        rewardBox.SpecialRewards[_lt.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex].GiftType.ToString(), 
                        rewardBox.SpecialRewards[_lt.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex].Amount);
                }
            }
        }
    }

    /// <summary>
    /// Every survival run logs its end, the chosen reward and a star count for the eternal stage.
    /// The star label uses the selected map stage and difficulty.
    /// </summary>
    void Game_EndEternalCompleted(SpecialRewardBox rewardBox, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting)
    {
        var analyticsStageMapMode = _lt.MapController.SelectedStageDifficulty;
        var analyticsStageID = _lt.MapController.SelectedStageId25;
        int completedTaskCount = _lt.LevelSelectionController.GetCompletedTasksIndexes(_lt.StageTaskController.GetEternalStageId()).Count;

        _analytics.LogEvent("Survival", "FightEnded", _lt.Game.CurrentBattleMode.ToString(), time);
        _analytics.LogEvent("Reward", "SurvivalPlayed", 
            rewardBox.SpecialRewards[_lt.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex].GiftType.ToString(),
            rewardBox.SpecialRewards[_lt.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex].Amount);
        _analytics.LogEvent("SurvivalStars", GetStageCategory(analyticsStageID, analyticsStageMapMode, 1f), completedTaskCount + " Star", 1);
    }

    /// <summary>
    /// Only won online league matches are logged. The reward is read from the selected reward box
    /// slot, like the offline case.
    /// </summary>
    void OnlineEndStageCompleted(bool isSuccessful, SpecialRewardBox rewardBox, float score, int time)
    {
        if (isSuccessful)
        {
            _analytics.LogEvent("PvP", "OnlineLeagueMatchEnded", _lt.Game.CurrentBattleMode.ToString(), time);
            _analytics.LogEvent("Reward", "PvPMatchWon",
                        rewardBox.SpecialRewards[_lt.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex].GiftType.ToString(),
                        rewardBox.SpecialRewards[_lt.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex].Amount);
        }
    }

    void RewardBoxScreen_RepickUsed(PaymentTypes paymentType, SpecialRewardBox rewardBox)
    {
        _analytics.LogEvent("Reward", "Repick", paymentType.ToString(), 1);
    }

    /// <summary>
    /// The event value is the payment type's numeric value, not the fee. The hero name is found by
    /// indexing Characters with the character type.
    /// </summary>
    void ResetHeroSkillsCompleted(bool success, int characterType, PaymentTypes paymentTypes, int fee)
    {
        if (success)
        {
            _analytics.LogEvent("Skill", "Reset", _lt.Characters[characterType].Character.Name, (int)paymentTypes);
        }
    }

    /// <summary>
    /// The action is the hero type and the label is the learned skill's name, looked up by skill
    /// ID.
    /// </summary>
    void UseSkillPointCompleted(bool success, CharacterTypes characterType, int skillId)
    {
        if (success)
        {
            _analytics.LogEvent("LearnSkill", characterType.ToString(), _lt.SkillInfos[skillId].SkillName, 1);
        }
    }

    void HeroUpgradeCompleted(bool success, CharacterTypes characterType, PaymentTypes paymentType, int upgradeID)
    {
        if (success)
        {
            // The label adds the upgrade ID in brackets, for example "Name [+2]". The value is the
            // numeric payment type.
            _analytics.LogEvent("Hero", "Upgrade", _lt.Characters[(int)characterType].Character.Name + " [+" + upgradeID + "]", (int)paymentType);
        }
    }

    void PurchaseHeroCompleted(bool isSuccessful, int characterType)
    {
        if (isSuccessful)
        {
            _analytics.LogEvent("Hero", "Hire", _lt.Characters[characterType].Character.Name, 1);
        }
    }

    void Game_AchievementRewardsClaimed(bool success, string achievementId)
    {
        if (success)
        {
            // The "Achievement_" prefix is stripped from the name before logging.
            _analytics.LogEvent("Quest", "Completed", _lt.Achievements[achievementId].AchievementName.Replace("Achievement_", string.Empty), 1);
        }
    }

    void CollectDailyRewardsCompleted(bool success, int day)
    {
        if (success)
        {
            // The label is built from the day number, for example "Day 3".
            _analytics.LogEvent("DailyRewards", "Collected", "Day " + day, 1);
        }
    }

    /// <summary>
    /// Unsubscribes first, so each subscription logs one auto-join choice.
    /// </summary>
    void TutorialController_AutoJoinToGuildChosen(bool isJoined)
    {
        TutorialManager.AutoJoinToGuildChosen -= TutorialController_AutoJoinToGuildChosen;
        _analytics.LogEvent("Guild", "AutoJoin", isJoined ? "Accepted" : "Declined", 1);
    }

    void ExpandInventoryCompleted(bool success, PaymentTypes paymentType, int fee)
    {
        if (success)
        {
            // The label is the inventory's maximum slot size, read from user data after the
            // expansion succeeded.
            _analytics.LogEvent("Inventory", "ExpandWith" + paymentType, _lt.UserData.MaximumInventorySlotSize + " Slots", (int)paymentType);
        }
    }

    /// <summary>
    /// The final completed step is not logged. Reaching NineStart also arms a one-shot listener for
    /// the guild auto-join choice.
    /// </summary>
    void TutorialStepChanged(TutorialSteps currentTutorialStep)
    {
        if (currentTutorialStep == TutorialSteps.TutorialCompleted)
        {
            return;
        }

        if (currentTutorialStep == TutorialSteps.NineStart)
        {
            TutorialManager.AutoJoinToGuildChosen += TutorialController_AutoJoinToGuildChosen;
        }

        _analytics.LogEvent("Tutorial", "StepChanged", GetTutorialStepName(currentTutorialStep), 1);
    }

    void PaymentFailed(string itemID)
    {
        _analytics.LogEvent("Payment", "Failed", string.Empty, 1);
    }

    void PaymentCancelled(string itemID)
    {
        _analytics.LogEvent("Payment", "Cancelled", string.Empty, 1);
    }

    /// <summary>
    /// Always logs the payment event, but sends item and transaction records only when a store
    /// item's SKU matches the purchased item ID.
    /// </summary>
    void PaymentSuccessful(PaymentCompletedEventArgs paymentCompletedEventArgs)
    {
        _analytics.LogEvent("Payment", "Succeeded", string.Empty, 1);

        StoreItemInfo _storeItemInfo = _lt.StoreController.AllStoreItemInfos.Values.ToList().Find(storeItemInfo => storeItemInfo.SkusId == paymentCompletedEventArgs.ItemID);

        if (_storeItemInfo == null)
        {
            return;
        }

        // Starter packs, the product types from StarterPack1 to StarterPack3 in enum order, count
        // as quantity 1. Every other product uses its first content gift's amount.
        int amount = 1;

        if (_storeItemInfo.PremiumProductType < PremiumProductTypes.StarterPack1 ||
            _storeItemInfo.PremiumProductType > PremiumProductTypes.StarterPack3)
        {
            amount = _storeItemInfo.ContentGifts[0].Amount;
        }

        // The payment signature serves as the transaction ID, tying this item record to the
        // transaction sent next.
        _analytics.LogItem(paymentCompletedEventArgs.Signature,
                            _storeItemInfo.StoreItemName,
                            _storeItemInfo.SkusId,
                            _storeItemInfo.IsSpecialOffer ? "Special Offer" : "Product",
                            Convert.ToDouble(_storeItemInfo.StoreItemPrice),
                            amount,
                            _storeItemInfo.StoreUserCurrency);

        // Revenue is the store price converted to double; tax and shipping are sent as zero.
        _analytics.LogTransaction(paymentCompletedEventArgs.Signature, 
                                    "IAP", 
                                    Convert.ToDouble(_storeItemInfo.StoreItemPrice), 
                                    0, 
                                    0, 
                                    _storeItemInfo.StoreUserCurrency);
    }

    /// <summary>
    /// Each main window change is logged as a screen view named after the window's enum value.
    /// </summary>
    void MainWindowChanged(LegendaryTeamWindows window)
    {
        _analytics.LogScreen(window.ToString());
    }

    /// <summary>
    /// Popup windows are logged as screen views too, named by their window identifier.
    /// </summary>
    void WindowController_WindowOpened(WindowData windowData)
    {
        _analytics.LogScreen(windowData.WindowIdentifier.ToString());
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Turns selected tutorial steps into fixed labels, and some labels name the step that follows.
    /// Every other step falls back to its enum name.
    /// </summary>
    private string GetTutorialStepName(TutorialSteps step)
    {
        switch (step)
        {
            case TutorialSteps.OneStart:
                {
                    return "1S";
                }
            case TutorialSteps.OneEnd:
                {
                    return "1E_ChangeItemS";
                }
            case TutorialSteps.FourStart:
                {
                    return "ChangeItemE";
                }
            case TutorialSteps.TwoEnd:
                {
                    return "2E_RecruitHeroS";
                }
            case TutorialSteps.ThreeEnd:
                {
                    return "3E_AchievementRewardS";
                }
            case TutorialSteps.FourEnd:
                {
                    return "AchievementRewardE";
                }
            case TutorialSteps.SixStart:
                {
                    return "4E_ItemBuySellS";
                }
            case TutorialSteps.SixEnd:
                {
                    return "ItemBuySellE_BossInfoS";
                }
            case TutorialSteps.SevenEnd:
                {
                    return "BossInfoE_BossFightS";
                }
            case TutorialSteps.FightModeEnd:
                {
                    return "BossFightE_LearnSkillS";
                }
            case TutorialSteps.EightEnd:
                {
                    return "LearnSkillE_6S";
                }
        }

        return step.ToString();
    }

    /// <summary>
    /// With a category size of 1 the value is returned as-is. Otherwise it is bucketed; for
    /// example, 37 with size 5 gives floor(7.4) = 7 and "35 to 40".
    /// </summary>
    private string CategoriseData(int value, float categorySize)
    {
        if (categorySize == 1)
        {
            return value.ToString();
        }

        var mod = Mathf.FloorToInt(value / categorySize);
        return (mod * categorySize) + " to " + ((mod + 1) * categorySize);
    }

    /// <summary>
    /// Difficulty adds an offset so the three maps share one number line. Nightmare adds 25 and
    /// Legendary adds 50, so stage 3 on Nightmare becomes 28.
    /// </summary>
    private string GetStageCategory(int stageID, MapModes mapMode, float categorySize = 5f)
    {
        if (mapMode == MapModes.Nightmare)
        {
            stageID += 25;
        }
        else if (mapMode == MapModes.Legendary)
        {
            stageID += 50;
        }

        return "Stage " + CategoriseData(stageID, categorySize);
    }

    #endregion
}

/*
 * Serves as the abstract base MonoBehaviour for game modes. It declares abstract request methods
 * for accounts, heroes, inventory, shop, payments, stages and skills, and concrete subclasses
 * implement them. Results are announced through the events declared here. Because C# lets only the
 * declaring class invoke an event, subclasses and other code raise them through the Fire helpers
 * rather than invoking them directly. The shared concrete logic covers three things.
 * EquipInventoryItem uses FindEmptySlots to pick a free bag slot and then calls the abstract
 * MoveInventoryItem. BeginMovement and BeginAttack either run a command at once in GameCycle mode
 * or store it per character in the game controller's PvpCountDownActions.
 */
using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.MapData.Tasks;
using LegendaryLibrary.Models.General.ProfileData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public abstract class GameMode : MonoBehaviour
{
    /// <summary>
    /// Public flag with no logic attached; this class neither sets nor reads it.
    /// </summary>
    public bool IsRegistration;
    private BattleModes _currentBattleMode;
    /// <summary>
    /// Public field, so any code can read or overwrite the current battle state without
    /// notification.
    /// </summary>
    public BattleState CurrentBattleState;

    /// <summary>
    /// Plain pass-through to _currentBattleMode, with no validation and no change event.
    /// </summary>
    public BattleModes CurrentBattleMode { get { return _currentBattleMode; } set { _currentBattleMode = value; } }
    /// <summary>
    /// Only this class and subclasses can assign it (protected setter); outside code can only read
    /// it.
    /// </summary>
    public int ItemWaitingApproval { get; protected set; }
    public string LatestError { get; set; }
    /// <summary>
    /// Subclasses own this flag through the protected setter; outside code can only observe it.
    /// </summary>
    public bool IsMatchGoingOn { get; protected set; }

    /// <summary>
    /// No initializer, so this list is null until some code assigns it.
    /// </summary>
    public List<CharacterBehaviour> CharactersToBeAdded { get; set; }
    /// <summary>
    /// Like CharactersToBeAdded, this starts null and has no initializer here.
    /// </summary>
    public List<CharacterBehaviour> CharactersToBeRemoved { get; set; }
    public bool PauseTutorial { get; set; }

    public LoginTypes CurrentLoginType { get; set; }

    /// <summary>
    /// Each concrete mode implements the requests below, and the protected Fire methods in this
    /// class are how it can report each outcome to listeners.
    /// </summary>
    public abstract void RegisterUsingUsernamePassword(string username, string password, string email);
    public abstract void RegisterGuestUser();
    public abstract void RegisterUsingFacebook(string username, string email, string accessToken);
    public abstract void LoginUsingUsernamePassword(string username, string password);
    public abstract void LoginAsGuest(string applicationId, string appVersion, PlatformTypes platformType);
    public abstract void LoginUsingAccessToken(string userId, string accessToken);
    public abstract void LoginUsingFacebook(string accessToken);
    public abstract void ConvertStandAloneToGuest(string userId);
    public abstract void CollectRewards();
    public abstract void LogOut();

    public abstract void UseSkillPoint(CharacterData.CharacterTypes character, int skillId);
    public abstract void ResetHeroSkills(int heroId, PaymentTypes paymentType);
    public abstract void AddHeroToParty(CharacterData.CharacterTypes character);
    public abstract void RemoveHeroFromParty(CharacterData.CharacterTypes character);
    public abstract void PurchaseHero(CharacterData.CharacterTypes character);
    /// <summary>
    /// The payment type, upgrade id and isGoblinsSpoil flag are passed straight to the subclass.
    /// UpgradeHeroCompleted later reports the character and payment type with a set index.
    /// </summary>
    public abstract void UpgradeHero(CharacterData.CharacterTypes charType, PaymentTypes paymentType, int upgradeId, bool isGoblinsSpoil);

    public abstract void PrepareUpgradeGem(UpgradeGemTypes gemType);
    public abstract void BoostPrepareUpgradeGemSpeed();
    public abstract void CancelPrepareUpgradeGem();
    public abstract void ClaimPreparedGem();
    /// <summary>
    /// The item is identified by its place (for example equipment or inventory) and slot id within
    /// that place, plus the gem type to spend.
    /// </summary>
    public abstract void UpgradeItem(CharacterData.CharacterTypes character, ItemPlace sourceItemSlotType, int sourceItemSlotID,
        UpgradeGemTypes gemType);
    /// <summary>
    /// EquipInventoryItem calls this with Equipment as the source place and Inventory as the
    /// destination place.
    /// </summary>
    public abstract void MoveInventoryItem(CharacterData.CharacterTypes character, ItemPlace sourcePlace, int sourcePosition,
        ItemPlace destinationPlace, int destinationPosition);
    public abstract void ExpandInventory(PaymentTypes paymentType);
    public abstract void BuyItemFromArmory(int shopItemId, PaymentTypes paymentType);
    public abstract void SellItemToArmory(CharacterData.CharacterTypes character, int inventoryId);
    public abstract void RenewArmoryItems();
    public abstract void ExchangeCrystalsForGold(int crystalAmount);
    public abstract void ExchangeCrystalsForEnergy(int crystalAmount);

    /// <summary>
    /// The three Verify methods take the platform-specific purchase proof plus the amount and
    /// currency code paid.
    /// </summary>
    public abstract void VerifyIosPayment(string productToken, string receipt, float paymentAmount, string currencyCode);
    public abstract void VerifyAndroidPayment(string purchaseData, string signature, string productId, float paymentAmount, string currencyCode);
    public abstract void VerifyCanvasPayment(string productId, string paymentId, string signedRequest, int quantity, float amount, string currencyCode);

    public abstract void BeginStage(MapModes mapMode, int stageId);
    public abstract void StartEternalFight(MapModes mapMode, int stageId);
    public abstract void StartSpin(float wheelSpeed);
    /// <summary>
    /// livingHeroes and completedTasksIndexes are arrays chosen by the caller, and gamePausedTime
    /// is passed as an int alongside them.
    /// </summary>
    public abstract void EndStage(bool isSuccessful, int[] livingHeroes, int gamePausedTime, byte[] completedTasksIndexes);
    public abstract void EndEternalFight(int waveCount, int totalThreatValue, int gamePausedTime);

    public abstract void FetchWaitingItem(int slotId);
    public abstract void DiscardWaitingItem();

    /// <summary>
    /// characterteam defaults to 0 when the caller omits it.
    /// </summary>
    public abstract void UseSkill(CharacterData.CharacterTypes character, int skillId, CharacterBehaviour target, int characterteam = 0);
    /// <summary>
    /// achievementPoint defaults to 0 when only progress is reported.
    /// </summary>
    public abstract void AchievementProgress(string achievementId, int achievementProgress, int achievementPoint = 0);

    /// <summary>
    /// A field-like event is null while it has no subscribers, which is why every Fire method
    /// checks for null before invoking.
    /// </summary>
    public event Action<int, string> AccessTokenReceived;
    public event Action<bool> LoginDataReceived;
    public event Action<bool, string> AuthenticationCompleted;
    public event Action StartMainMenuCompleted;
    public event Action<bool, string> RegistrationCompleted;
    public event Action<bool, string> UserDataReceived;
    public event Action<int> GoldAmountReceived;
    public event Action<int> CrystalAmountReceived;
    public event Action<Funds> InsufficientFunds;
    public event Action<bool> GetGameConstantsCompleted;

    /// <summary>
    /// Arguments: success, hero id, payment type and fee, where the fee defaults to 0 in
    /// FireResetHeroSkillsCompleted.
    /// </summary>
    public event Action<bool, int, PaymentTypes, int> ResetHeroSkillsCompleted;
    public event Action<bool, int> PurchaseHeroCompleted;
    public event Action<bool> HeroUpdated;
    public event Action<bool, CharacterData.CharacterTypes> AddHeroToPartyCompleted;
    public event Action<bool, CharacterData.CharacterTypes> RemoveHeroFromPartyCompleted;

    public event Action CurrenciesUpdated;
    public event Action InventoryUpdated;
    /// <summary>
    /// Arguments: success, character type, payment type and set index.
    /// </summary>
    public event Action<bool, CharacterData.CharacterTypes, PaymentTypes, int> UpgradeHeroCompleted;
    public event Action<bool> MoveInventoryItemCompleted;
    public event Action<bool> PrepareUpgradeGemCompleted;
    public event Action<bool> BoostPrepareUpgradeGemSpeedCompleted;
    public event Action<bool> CancelPrepareUpgradeGemCompleted;
    public event Action<bool> ClaimPreparedGemCompleted;
    public event Action<bool, UserItem> UpgradeItemCompleted;
    /// <summary>
    /// Arguments: success, item id and slot id, in the order FireBuyItemFromArmoryCompleted passes
    /// them.
    /// </summary>
    public event Action<bool, int, int> BuyItemFromArmoryCompleted;
    public event Action<bool, CharacterData.CharacterTypes, int> SellItemToArmoryCompleted;
    public event Action<bool> RenewArmoryItemsCompleted;
    /// <summary>
    /// Arguments: success, payment type and fee, where the fee defaults to 0 in
    /// FireExpandInventoryCompleted.
    /// </summary>
    public event Action<bool, PaymentTypes, int> ExpandInventoryCompleted;

    /// <summary>
    /// Arguments: battle mode, then the local user's PvP data, then the enemy's.
    /// </summary>
    public event Action<BattleModes, UserPvPData, UserPvPData> PvpFightReady;
    public event Action<bool> StartOfflineAiBattleCompleted;
    public event Action<bool> StartOfflineDuelBattleCompleted;
    public event Action<bool, int> CollectRewardsCompleted;
    public event Action<bool, CharacterData.CharacterTypes, int> UseSkillPointCompleted;
    public event Action<bool, CharacterBehaviour, int> CharacterLevelIncreased;
    public event Action<bool, BaseAchievement> AchievementCompleted;

    public event Action<int, int> SpendMoneyCompleted;
    public event Action<bool> ExchangeCrystalsForGoldCompleted;
    public event Action<bool> ExchangeCrystalsForEnergyCompleted;
    public event Action UserEnergyNotEnough;

    public event Action<bool, ProfileData> ProfileUpdated;
    public event Action<bool, List<ActivityFeedItem>> ActivityFeedReceived;
    public event Action<bool, ActivityFeedItem> GuildActivityFeedItemReceived;
    public event Action<List<GuildGiftActivity>> GuildGiftActivityFeedReceived;
    public event Action<List<GuildMemberActivity>> GuildMemberActivityFeedReceived;
    public event Action<List<GuildFeaturesChangedActivity>> GuildFeaturesChangedActivityFeedReceived;
    public event Action<bool, PlayerRanks> GetTopPlayersReceived;
    public event Action<bool> DeleteActivitiesCompleted;
    public event Action<bool> MarkActivitiesAsReadCompleted;

    public event Action<bool> UserProgressCleared;
    public event Action<bool> DeleteUserCompleted;
    public event Action<bool> ConvertedToPlatform;
    public event Action<bool> ConvertedToAccount;
    public event Action<bool> ConvertedToGuest;
    public event Action<bool> LogOutCompleted;
    public event Action ToogleNotificationCompleted;

    public event Action<bool, string> AchievementRewardsClaimed;
    public event Action<bool, MapModes, int> BeginStageCompleted;
    public event Action<bool, MapModes, int> StartEternalFightCompleted;
    /// <summary>
    /// Arguments: wheel speed, wheel result, gem type and gem amount.
    /// </summary>
    public event Action<float, WoFResult, UpgradeGemTypes, int> StartSpinCompleted;
    /// <summary>
    /// Uses the custom delegate types declared below rather than Action, so the many parameters
    /// keep their names.
    /// </summary>
    public event EndStageCompletedDelegate EndStageCompleted;
    public event EndEternalCompletedDelegate EndEternalCompleted;
    public event Action<int, int> EternalWaveBegan; //waveId, enemyCount

    public event Action<bool, SpecialRewardBox, float, int> OnlineEndStageCompleted; //successful, reward, score, time
    public event Action<bool> EndStageAnimationsCompleted;
    public event Action<bool> GetFriendsMapProgressCompleted;

    public event Action<bool, int> FetchWaitingItemCompleted; //isSuccessful, slotId
    public event Action<bool> DiscardWaitingItemCompleted;
    public event Action<bool, Mail> GetMailCompleted;
    public event Action<bool> DeleteMailsCompleted;
    public event Action<bool, int, GiftTypes> ClaimGiftCompleted;
    public event Action<bool, int, GiftTypes> ClaimAdVideoRewardCompleted;

    public event Action<bool, CharacterData.CharacterTypes, int> UseSkillCompleted;
    public event Action<int, CharacterData.CharacterTypes, CharacterData.CharacterTypes, int> SkillActivated; //team, caster, target, skillId
    public event Action<int> SkillIsNowAvailable; //skill Id
    public event Action<MapModes> DifficultyCleared;

    public event Action<bool, bool, string> BlockUserCompleted;
    public event Action TutorialLeftDragCompleted;
    public event Action TutorialRightDragCompleted;
    public event Action<TimeSpan> PingReceived;
    public event Action AudioClipVictoryStarted;

    public enum Directions
    {
        None,
        Left,
        Right,
    }

    /// <summary>
    /// Carries the reward box, an int-to-int experience map, score, high-score flag, time and
    /// whether an item is waiting.
    /// </summary>
    public delegate void EndEternalCompletedDelegate(SpecialRewardBox rewardBox, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting);

    /// <summary>
    /// Like the eternal variant, but it also carries success, gold, drop and the completed stage
    /// tasks. The reward box comes last.
    /// </summary>
    public delegate void EndStageCompletedDelegate(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting, List<StageTask> CompletedTasks, SpecialRewardBox rewardBox);

    #region Equipment : Inventory

    /// <summary>
    /// Takes a worn item (sourcePosition: its item type) off into the hero's first free bag slot. The hero is
    /// looked up by using the character type's numeric value as an index into Heroes, so that order
    /// must match the enum.
    /// </summary>
    public void EquipInventoryItem(CharacterData.CharacterTypes character, int sourcePosition)
    {
        // Asks for exactly one slot. FindEmptySlots returns null when the hero has no free slot
        // within the maximum inventory size.
        var availableSlots = FindEmptySlots(LegendaryTeam.Instance.Heroes[(int)character], 1);
        if (availableSlots != null)
        {
            // The queue holds a single id, the lowest free slot index, so Dequeue yields the
            // target position for the move.
            MoveInventoryItem(character, ItemPlace.Equipment, sourcePosition, ItemPlace.Inventory, availableSlots.Dequeue());
        }
        else
        {
            // The error is set before the event fires so that listeners handling the failure can
            // read LatestError.
            LatestError = ErrorCode.HeroEquipmentsAreFull.ToString();
            // The failure is reported on the same event a real move would use, and no move request
            // is made.
            FireMoveInventoryItemCompleted(false);
        }
    }

    #endregion

    /// <summary>
    /// In GameCycle mode the move runs immediately. In any other mode it is stored as a closure in
    /// PvpCountDownActions under the character. Each new order replaces any earlier pending one, so
    /// at most one deferred move per character is kept.
    /// </summary>
    public virtual void BeginMovement(CharacterBehaviour character, Vector3 target, bool showTargetAnimation = true)
    {
        var gameController = LegendaryTeam.Instance.GameController;
        if (gameController.CurrentGameMode == GameModes.GameCycle)
        {
            gameController.BeginMovement(character, target, showTargetAnimation);
        }
        else
        {
            // The first order for a character creates its action list, and later orders reuse that
            // same list.
            if (!gameController.PvpCountDownActions.ContainsKey(character))
            {
                LegendaryTeam.Instance.GameController.PvpCountDownActions.Add(character, new List<Action>
                {
                    () => gameController.BeginMovement(character, target, showTargetAnimation)
                });
            }
            else
            {
                // Clearing first makes the new order replace, not append to, whatever was pending
                // for this character, including a pending attack.
                gameController.PvpCountDownActions[character].Clear();
                gameController.PvpCountDownActions[character].Add(() => gameController.BeginMovement(character, target, showTargetAnimation));
            }
        }
    }

    /// <summary>
    /// In GameCycle mode only gameController.BeginAttack is called. In other modes two actions are
    /// stored in order: start the attack, then raise the target-selected notification. The
    /// isComingFromChase parameter is not read in this body.
    /// </summary>
    public virtual void BeginAttack(CharacterBehaviour character, CharacterBehaviour target, bool isComingFromChase = false)
    {
        var gameController = LegendaryTeam.Instance.GameController;
        if (gameController.CurrentGameMode == GameModes.GameCycle)
        {
            gameController.BeginAttack(character, target);
        }
        else
        {
            // As with movement, the character's list is created on the first deferred order and
            // reused afterwards.
            if (!gameController.PvpCountDownActions.ContainsKey(character))
            {
                LegendaryTeam.Instance.GameController.PvpCountDownActions.Add(character, new List<Action>
                {
                    () => gameController.BeginAttack(character, target),
                    () => gameController.FireTargetCharacterSelected(character, target)
                });
            }
            else
            {
                // Clearing drops any pending move or earlier attack, so the two attack actions
                // become the only queued ones for this character.
                gameController.PvpCountDownActions[character].Clear();
                gameController.PvpCountDownActions[character].Add(() => gameController.BeginAttack(character, target));
                gameController.PvpCountDownActions[character].Add(() => gameController.FireTargetCharacterSelected(character, target));
            }
        }
    }

    /// <summary>
    /// Some Fire methods are public, like this one, so code outside the GameMode hierarchy can
    /// raise them. Others are protected and only subclasses can raise them.
    /// </summary>
    public void FireAccessTokenReceived(int userId, string result)
    {
        if (AccessTokenReceived != null)
        {
            AccessTokenReceived(userId, result);
        }
    }

    public void FireLoginDataReceived(bool result)
    {
        if (LoginDataReceived != null)
        {
            LoginDataReceived(result);
        }
    }

    public void FireStartMainMenuCompleted()
    {
        if (StartMainMenuCompleted != null)
        {
            StartMainMenuCompleted();
        }
    }

    /// <summary>
    /// Copies the delegate to a local before the check, so the event cannot become null between the
    /// check and the call if the last subscriber detaches meanwhile.
    /// </summary>
    public void OnInsufficientFunds(Funds fundType)
    {
        var handler = InsufficientFunds;
        if (handler != null) handler(fundType);
    }

    protected void FireGoldAmountReceived(int amount)
    {
        if (GoldAmountReceived != null)
        {
            GoldAmountReceived(amount);
        }
    }

    protected void FireCrystalAmountReceived(int amount)
    {
        if (CrystalAmountReceived != null)
        {
            CrystalAmountReceived(amount);
        }
    }

    /// <summary>
    /// fee defaults to 0 when the caller reports no charge.
    /// </summary>
    protected void FireResetHeroSkillsCompleted(bool isSuccessful, int heroId, PaymentTypes paymentType, int fee = 0)
    {
        if (ResetHeroSkillsCompleted != null)
        {
            ResetHeroSkillsCompleted(isSuccessful, heroId, paymentType, fee);
        }
    }

    protected void FirePurchaseHeroCompleted(bool isSuccessful, int heroId)
    {
        if (PurchaseHeroCompleted != null)
        {
            PurchaseHeroCompleted(isSuccessful, heroId);
        }
    }

    protected void FireHeroUpdated(bool isOnParty)
    {
        if (HeroUpdated != null)
        {
            HeroUpdated(isOnParty);
        }
    }

    protected void FireAddHeroToPartyCompleted(bool isSucessful, CharacterData.CharacterTypes character)
    {
        if (AddHeroToPartyCompleted != null)
        {
            AddHeroToPartyCompleted(isSucessful, character);
        }
    }

    protected void FireRemoveHeroFromPartyCompleted(bool isSucessful, CharacterData.CharacterTypes character)
    {
        if (RemoveHeroFromPartyCompleted != null)
        {
            RemoveHeroFromPartyCompleted(isSucessful, character);
        }
    }

    public void FireEndStageAnimationsCompleted(bool isSuccessful)
    {
        if (EndStageAnimationsCompleted != null)
        {
            EndStageAnimationsCompleted(isSuccessful);
        }
    }

    protected void FireGetFriendsMapProgressCompleted(bool isSuccessful)
    {
        if (GetFriendsMapProgressCompleted != null)
        {
            GetFriendsMapProgressCompleted(isSuccessful);
        }
    }

    protected void FireCurrenciesUpdated()
    {
        if (CurrenciesUpdated != null)
        {
            CurrenciesUpdated();
        }
    }

    protected void FireInventoryUpdated()
    {
        if (InventoryUpdated != null)
        {
            InventoryUpdated();
        }
    }

    protected void FireUpgradeHeroCompleted(bool isSuccessful, CharacterData.CharacterTypes characterType, PaymentTypes paymentType, int setIndex)
    {
        if (UpgradeHeroCompleted != null)
        {
            UpgradeHeroCompleted(isSuccessful, characterType, paymentType, setIndex);
        }
    }

    /// <summary>
    /// Raised both by subclasses after a move and by EquipInventoryItem when no free slot exists.
    /// </summary>
    protected void FireMoveInventoryItemCompleted(bool isSuccessful)
    {
        if (MoveInventoryItemCompleted != null)
        {
            MoveInventoryItemCompleted(isSuccessful);
        }
    }

    protected void FirePrepareUpgradeGemCompleted(bool isSuccessful)
    {
        if (PrepareUpgradeGemCompleted != null)
        {
            PrepareUpgradeGemCompleted(isSuccessful);
        }
    }

    protected void FireClaimPreparedGemCompleted(bool isSuccessful)
    {
        if (ClaimPreparedGemCompleted != null)
        {
            ClaimPreparedGemCompleted(isSuccessful);
        }
    }

    protected void FireBoostPrepareUpgradeGemSpeedCompleted(bool isSuccessful)
    {
        if (BoostPrepareUpgradeGemSpeedCompleted != null)
        {
            BoostPrepareUpgradeGemSpeedCompleted(isSuccessful);
        }
    }

    protected void FireCancelPrepareUpgradeGemCompleted(bool isSuccessful)
    {
        if (CancelPrepareUpgradeGemCompleted != null)
        {
            CancelPrepareUpgradeGemCompleted(isSuccessful);
        }
    }

    protected void FireUpgradeItemCompleted(bool isSuccessful, UserItem userItem)
    {
        if (UpgradeItemCompleted != null)
        {
            UpgradeItemCompleted(isSuccessful, userItem);
        }
    }

    protected void FireBuyItemFromArmoryCompleted(bool isSuccessful, int itemId, int slotId)
    {
        if (BuyItemFromArmoryCompleted != null)
        {
            BuyItemFromArmoryCompleted(isSuccessful, itemId, slotId);
        }
    }

    protected void FireSellItemToArmoryCompleted(bool isSuccessful, CharacterData.CharacterTypes character, int inventoryId)
    {
        if (SellItemToArmoryCompleted != null)
        {
            SellItemToArmoryCompleted(isSuccessful, character, inventoryId);
        }
    }

    protected void FireRenewArmoryItemsCompletedCompleted(bool isSuccessful)
    {
        if (RenewArmoryItemsCompleted != null)
        {
            RenewArmoryItemsCompleted(isSuccessful);
        }
    }

    /// <summary>
    /// fee defaults to 0, matching FireResetHeroSkillsCompleted.
    /// </summary>
    protected void FireExpandInventoryCompleted(bool isSuccessful, PaymentTypes paymentType, int fee = 0)
    {
        if (ExpandInventoryCompleted != null)
        {
            ExpandInventoryCompleted(isSuccessful, paymentType, fee);
        }
    }

    protected void FireBeginStageCompleted(bool isSuccessful, MapModes mapMode, int stageId)
    {
        if (BeginStageCompleted != null)
        {
            BeginStageCompleted(isSuccessful, mapMode, stageId);
        }
    }

    protected void FireUserEnergyNotEnough()
    {
        if (UserEnergyNotEnough != null)
        {
            UserEnergyNotEnough();
        }
    }

    /// <summary>
    /// rewardBox is optional and defaults to null. The task list that listeners receive is read
    /// from LegendaryTeam.Instance.StageTaskController.CompletedTasks at the moment of firing.
    /// </summary>
    protected void FireEndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting, List<StageTask> completedTasks, SpecialRewardBox rewardBox = null)
    {
        if (EndStageCompleted != null)
        {
            EndStageCompleted(isSuccessful, gold, drop, experience, score, isHighscore, time, isItemWaiting, LegendaryTeam.Instance.StageTaskController.CompletedTasks, rewardBox);
        }
    }

    protected void FireEndEternalCompleted(SpecialRewardBox rewardBox, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting)
    {
        if (EndEternalCompleted != null)
        {
            EndEternalCompleted(rewardBox, experience, score, isHighscore, time, isItemWaiting);
        }
    }

    /// <summary>
    /// Public so wave logic outside the mode can announce each eternal wave with its id and enemy
    /// count.
    /// </summary>
    public void FireEternalWaveBegan(int waveId, int enemyCount)
    {
        if (EternalWaveBegan != null)
        {
            EternalWaveBegan(waveId, enemyCount);
        }
    }

    /// <summary>
    /// Arguments: success, reward box, score as a float and time.
    /// </summary>
    protected void FireOnlineEndStageCompleted(bool isSuccessful, SpecialRewardBox rewardBox, float score, int time)
    {
        if (OnlineEndStageCompleted != null)
        {
            OnlineEndStageCompleted(isSuccessful, rewardBox, score, time);
        }
    }

    protected void FireFetchWaitingItemCompleted(bool isSuccessful, int slotId)
    {
        if (FetchWaitingItemCompleted != null)
        {
            FetchWaitingItemCompleted(isSuccessful, slotId);
        }
    }

    protected void FireDiscardWaitingItemCompleted(bool isSuccessful)
    {
        if (DiscardWaitingItemCompleted != null)
        {
            DiscardWaitingItemCompleted(isSuccessful);
        }
    }

    protected void FireUseSkillCompleted(bool isSuccessful, CharacterData.CharacterTypes character, int skillId)
    {
        if (UseSkillCompleted != null)
        {
            UseSkillCompleted(isSuccessful, character, skillId);
        }
    }

    /// <summary>
    /// Arguments: team, caster type, target type and skill id.
    /// </summary>
    protected void FireSkillActivated(int team, CharacterData.CharacterTypes character, CharacterData.CharacterTypes target, int skillId)
    {
        if (SkillActivated != null)
        {
            SkillActivated(team, character, target, skillId);
        }
    }

    protected void FireSkillIsNowAvailable(int skillId)
    {
        if (SkillIsNowAvailable != null)
        {
            SkillIsNowAvailable(skillId);
        }
    }

    /// <summary>
    /// Public, so achievement tracking outside the hierarchy can raise it directly.
    /// </summary>
    public void FireAchievementCompleted(bool isSuccessfull, BaseAchievement achievement)
    {
        if (AchievementCompleted != null)
        {
            AchievementCompleted(isSuccessfull, achievement);
        }
    }

    protected void FirePvpFightReady(BattleModes battleMode, UserPvPData userPvpData, UserPvPData enemyPvpData)
    {
        if (PvpFightReady != null)
        {
            PvpFightReady(battleMode, userPvpData, enemyPvpData);
        }
    }

    protected void FireStartEternalFightCompleted(bool isCompleted, MapModes mapModes, int mapId)
    {
        if (StartEternalFightCompleted != null)
        {
            StartEternalFightCompleted(isCompleted, mapModes, mapId);
        }
    }

    protected void FireStartOfflineAiBattleCompleted(bool isSuccessful)
    {
        if (StartOfflineAiBattleCompleted != null)
        {
            StartOfflineAiBattleCompleted(isSuccessful);
        }
    }

    protected void FireStartOfflineDuelBattleCompleted(bool isSuccessful)
    {
        if (StartOfflineDuelBattleCompleted != null)
        {
            StartOfflineDuelBattleCompleted(isSuccessful);
        }
    }

    protected void FireStartSpinCompleted(float wheelSpeed, WoFResult woFResult, UpgradeGemTypes gemType, int gemAmount)
    {
        if (StartSpinCompleted != null)
        {
            StartSpinCompleted(wheelSpeed, woFResult, gemType, gemAmount);
        }
    }

    /// <summary>
    /// The second argument is the consecutive-day count reported with the reward collection.
    /// </summary>
    protected void FireCollectRewardsCompleted(bool isSuccessful, int consecutiveDays)
    {
        if (CollectRewardsCompleted != null)
        {
            CollectRewardsCompleted(isSuccessful, consecutiveDays);
        }
    }

    protected void FireUseSkillPointCompleted(bool isSuccessful, CharacterData.CharacterTypes character, int skillId)
    {
        if (UseSkillPointCompleted != null)
        {
            UseSkillPointCompleted(isSuccessful, character, skillId);
        }
    }

    public void FireTutorialLeftDragCompleted()
    {
        // Uses the same local-copy pattern as OnInsufficientFunds.
        Action handler = TutorialLeftDragCompleted;
        if (handler != null) handler();
    }

    public void FireTutorialRightDragCompleted()
    {
        Action handler = TutorialRightDragCompleted;
        if (handler != null) handler();
    }

    public void FireCharacterLevelIncreased(bool isSuccessful, CharacterBehaviour character, int level)
    {
        if (CharacterLevelIncreased != null)
        {
            CharacterLevelIncreased(isSuccessful, character, level);
        }
    }

    /// <summary>
    /// Reports the gold and crystal amounts, in that order.
    /// </summary>
    protected void FireSpendMoneyCompleted(int gold, int crystal)
    {
        if (SpendMoneyCompleted != null)
        {
            SpendMoneyCompleted(gold, crystal);
        }
    }

    protected void FirePingReceived(TimeSpan ping)
    {
        if (PingReceived != null)
        {
            PingReceived(ping);
        }
    }

    /// <summary>
    /// Public, like FireUserDataReceived, so the authentication flow can report the result and the
    /// user id from outside subclasses.
    /// </summary>
    public void FireAuthenticationCompleted(bool isSuccessfull, string userId)
    {
        if (AuthenticationCompleted != null)
        {
            AuthenticationCompleted(isSuccessfull, userId);
        }
    }

    protected void FireRegistrationCompleted(bool isSuccessfull, string userId)
    {
        if (RegistrationCompleted != null)
        {
            RegistrationCompleted(isSuccessfull, userId);
        }
    }

    public void FireUserDataReceived(bool isSuccessfull, string userId)
    {
        if (UserDataReceived != null)
        {
            UserDataReceived(isSuccessfull, userId);
        }
    }

    public void FireGetGameConstantsCompleted(bool isSuccessful)
    {
        if (GetGameConstantsCompleted != null)
        {
            GetGameConstantsCompleted(isSuccessful);
        }
    }

    protected void FireExhangeCrystalsForGoldCompleted(bool isSuccessful)
    {
        if (ExchangeCrystalsForGoldCompleted != null)
        {
            ExchangeCrystalsForGoldCompleted(isSuccessful);
        }
    }

    protected void FireExhangeCrystalsForEnergyCompleted(bool isSuccessful)
    {
        if (ExchangeCrystalsForEnergyCompleted != null)
        {
            ExchangeCrystalsForEnergyCompleted(isSuccessful);
        }
    }

    protected void FireProfileUpdated(bool isSuccessful, ProfileData profileData)
    {
        if (ProfileUpdated != null)
        {
            ProfileUpdated(isSuccessful, profileData);
        }
    }

    public void FireGuildMemberActivityFeedReceived(List<GuildMemberActivity> activityFeedItems)
    {
        if (GuildMemberActivityFeedReceived != null)
        {
            GuildMemberActivityFeedReceived(activityFeedItems);
        }
    }

    public void FireGuildFeaturesChangedActivityFeedReceived(List<GuildFeaturesChangedActivity> activityFeedItems)
    {
        if (GuildFeaturesChangedActivityFeedReceived != null)
        {
            GuildFeaturesChangedActivityFeedReceived(activityFeedItems);
        }
    }

    public void FireGuildGiftActivityFeedReceived(List<GuildGiftActivity> activityFeedItems)
    {
        if (GuildGiftActivityFeedReceived != null)
        {
            GuildGiftActivityFeedReceived(activityFeedItems);
        }
    }

    /// <summary>
    /// Sorts guild entries into three typed lists and raises a typed event for each non-empty list,
    /// in this order: member, features-changed, gift. It then raises ActivityFeedReceived with the
    /// original, unfiltered list. Example: a feed of [Achievement, GuildGift, GuildGift] raises
    /// GuildGiftActivityFeedReceived with 2 items, skips the other two guild events, then passes
    /// all 3 items to ActivityFeedReceived.
    /// </summary>
    public void FireActivityFeedReceived(bool isSuccessful, List<ActivityFeedItem> activityFeedItems)
    {
        List<GuildMemberActivity> guildMemberActivityFeed = new List<GuildMemberActivity>();
        List<GuildGiftActivity> guildGiftActivityFeed = new List<GuildGiftActivity>();
        List<GuildFeaturesChangedActivity> guildFeaturesChangedActivityFeed = new List<GuildFeaturesChangedActivity>();
        // When the list is null no guild events fire, but ActivityFeedReceived still fires with
        // null.
        if (activityFeedItems != null)
        {
            foreach (ActivityFeedItem item in activityFeedItems)
            {
                switch (item.ActivityFeedType)
                {
                    // These feed types are deliberately left unsorted. Types not named in the
                    // switch also fall through untouched, and all of them still reach
                    // ActivityFeedReceived.
                    case ActivityFeedTypes.EternalTowerHighScore:
                    case ActivityFeedTypes.Achievement:
                    case ActivityFeedTypes.AchievementFriendRequest:
                        break;
                    case ActivityFeedTypes.GuildMemberActivity:
                        // The direct casts assume an item tagged with a guild type is an instance
                        // of the matching class. A mismatch throws InvalidCastException and stops
                        // the whole method before any event fires.
                        guildMemberActivityFeed.Add((GuildMemberActivity)item);
                        break;
                    case ActivityFeedTypes.GuildFeaturesChanged:
                        guildFeaturesChangedActivityFeed.Add((GuildFeaturesChangedActivity)item);
                        break;
                    case ActivityFeedTypes.GuildGiftActivity:
                        guildGiftActivityFeed.Add((GuildGiftActivity)item);
                        break;
                }
            }
        }

        // Guild listeners are only called when there is at least one item of their kind, so they
        // never receive an empty list.
        if (guildMemberActivityFeed.Count > 0)
        {
            FireGuildMemberActivityFeedReceived(guildMemberActivityFeed);
        }

        if (guildFeaturesChangedActivityFeed.Count > 0)
        {
            FireGuildFeaturesChangedActivityFeedReceived(guildFeaturesChangedActivityFeed);
        }

        if (guildGiftActivityFeed.Count > 0)
        {
            FireGuildGiftActivityFeedReceived(guildGiftActivityFeed);
        }

        // Fires regardless of isSuccessful, with guild items still included in the list.
        if (ActivityFeedReceived != null)
        {
            ActivityFeedReceived(isSuccessful, activityFeedItems);
        }
    }

    protected void FireGuildActivityFeedItemReceived(bool isSuccessful, ActivityFeedItem activityFeedItem)
    {
        if (GuildActivityFeedItemReceived != null)
        {
            GuildActivityFeedItemReceived(isSuccessful, activityFeedItem);
        }
    }

    protected void FireGetTopPlayersReceived(bool isSuccessful, PlayerRanks playerRankInfos)
    {
        if (GetTopPlayersReceived != null)
        {
            GetTopPlayersReceived(isSuccessful, playerRankInfos);
        }
    }

    protected void FireDeleteActivitiesCompleted(bool isSuccessful)
    {
        if (DeleteActivitiesCompleted != null)
        {
            DeleteActivitiesCompleted(isSuccessful);
        }
    }

    protected void FireMarkActivitiesAsReadCompleted(bool isSuccessful)
    {
        if (MarkActivitiesAsReadCompleted != null)
        {
            MarkActivitiesAsReadCompleted(isSuccessful);
        }
    }

    #region Equipments : Find Slots

    /// <summary>
    ///     Check if the specified hero has specified count of empty inventory slot.
    /// </summary>
    /// <param name="hero">Hero</param>
    /// <param name="slotCount">Slot count</param>
    /// <returns>Queue containing empty inventory slot ids</returns>
    public Queue<int> FindEmptySlots(Hero hero, int slotCount)
    {
        // A request for zero slots succeeds with an empty queue instead of null, without touching
        // the hero's inventory.
        if (slotCount == 0)
        {
            return new Queue<int>();
        }

        var availableSlots = new Queue<int>();

        // This has a side effect: a hero with no inventory gets an empty dictionary assigned, so
        // later code sees a non-null Inventory.
        if (hero.Inventory == null)
        {
            hero.Inventory = new Dictionary<int, UserItem>();
        }

        // Find the empty slots
        for (var i = 0; i < LegendaryTeam.Instance.UserData.MaximumInventorySlotSize; i++)
        {
            // Inventory keys are slot ids. A slot counts as free when its id in
            // 0..MaximumInventorySlotSize-1 has no entry, and keys outside that range are ignored.
            // Slots are scanned in ascending order, so the queue yields the lowest ids first.
            if (!hero.Inventory.ContainsKey(i))
            {
                availableSlots.Enqueue(i);

                // The method returns as soon as the requested count is reached. Example: max size
                // 6, occupied keys {0,1,3}, slotCount 2 → queue [2,4]. With slotCount 4 only 2, 4
                // and 5 are free, so the method returns null.
                if (availableSlots.Count == slotCount)
                {
                    return availableSlots;
                }
            }
        }

        // Null means fewer free slots than requested, and the partial queue is discarded. A
        // negative slotCount also ends here, because the count can never equal it.
        return null;
    }

    #endregion

    /// <summary>
    /// Public, so audio code outside the mode can announce that the victory clip started.
    /// </summary>
    public void FireAudioClipVictoryStarted()
    {
        if (AudioClipVictoryStarted != null)
        {
            AudioClipVictoryStarted();
        }
    }

    /// <summary>
    /// ConvertedToPlatform and ConvertedToAccount are public, while ConvertedToGuest below is
    /// protected and can only be raised by subclasses.
    /// </summary>
    public void FireConvertedToPlatform(bool isSuccessful)
    {
        if (ConvertedToPlatform != null)
        {
            ConvertedToPlatform(isSuccessful);
        }
    }

    public void FireConvertedToAccount(bool isSuccessful)
    {
        if (ConvertedToAccount != null)
        {
            ConvertedToAccount(isSuccessful);
        }
    }

    protected void FireConvertedToGuest(bool isSuccessful)
    {
        if (ConvertedToGuest != null)
        {
            ConvertedToGuest(isSuccessful);
        }
    }

    protected void FireGetMailCompleted(bool isSuccessful, Mail mail)
    {
        if (GetMailCompleted != null)
        {
            GetMailCompleted(isSuccessful, mail);
        }
    }

    protected void FireDeleteMailsCompleted(bool isSuccessful)
    {
        if (DeleteMailsCompleted != null)
        {
            DeleteMailsCompleted(isSuccessful);
        }
    }

    /// <summary>
    /// Arguments: success, whether the action was a block (true) or an unblock (false), and the
    /// user id.
    /// </summary>
    protected void FireBlockUserCompleted(bool isSuccessful, bool isToBeBlocked, string userID)
    {
        if (BlockUserCompleted != null)
        {
            BlockUserCompleted(isSuccessful, isToBeBlocked, userID);
        }
    }

    /// <summary>
    /// Raises ClaimGiftCompleted; the method name and event name differ, so trace listeners by the
    /// event name.
    /// </summary>
    protected void FireClaimPrivateGiftResponseCompleted(bool isSuccessful, int giftAmount, GiftTypes giftType)
    {
        if (ClaimGiftCompleted != null)
        {
            ClaimGiftCompleted(isSuccessful, giftAmount, giftType);
        }
    }

    /// <summary>
    /// Raises ClaimAdVideoRewardCompleted with the same success, amount and gift-type arguments as
    /// the private-gift path.
    /// </summary>
    protected void FireClaimAdVideoRewardResponseCompleted(bool isSuccessful, int giftAmount, GiftTypes giftType)
    {
        if (ClaimAdVideoRewardCompleted != null)
        {
            ClaimAdVideoRewardCompleted(isSuccessful, giftAmount, giftType);
        }
    }

    /// <summary>
    /// Reports only success; listeners have to reload any data they need.
    /// </summary>
    protected void FireUserProgressCleared(bool isSuccessful)
    {
        if (UserProgressCleared != null)
        {
            UserProgressCleared(isSuccessful);
        }
    }

    /// <summary>
    /// Protected, so only a subclass can report the result of a user deletion.
    /// </summary>
    protected void FireDeleteUserCompleted(bool isSuccessful)
    {
        if (DeleteUserCompleted != null)
        {
            DeleteUserCompleted(isSuccessful);
        }
    }

    /// <summary>
    /// Public; carries the success flag and the id of the achievement whose rewards were claimed.
    /// </summary>
    public void FireAchievementRewardsClaimed(bool isSuccessful, string achievementId)
    {
        if (AchievementRewardsClaimed != null)
        {
            AchievementRewardsClaimed(isSuccessful, achievementId);
        }
    }

    /// <summary>
    /// Public, so logout completion can be reported from outside the subclass that performed
    /// LogOut.
    /// </summary>
    public void FireLogOutCompleted(bool isSuccessful)
    {
        if (LogOutCompleted != null)
        {
            LogOutCompleted(isSuccessful);
        }
    }

    /// <summary>
    /// Takes no arguments, so listeners are not told the resulting notification setting.
    /// </summary>
    protected void FireToogleNotificationCompleted()
    {
        if (ToogleNotificationCompleted != null)
        {
            ToogleNotificationCompleted();
        }
    }
}

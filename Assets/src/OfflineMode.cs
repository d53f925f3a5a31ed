using System;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.OfflineChanges;
using UnityEngine;
using ErrorCode = LegendaryLibrary.Photon.Operations.ErrorCode;

/// <summary>
/// The game mode of offline play (LegendaryTeam.GoOffline): stages begin and end on the cached
/// account and heroes, which are saved after each change, and new best scores and achievement
/// progress are kept as offline changes that OnlineMode.SyncOfflineChanges sends once back online.
/// What needs the server fails at once, as its answer would, with NotAvailableInOfflineMode.
/// </summary>
public class OfflineMode : GameMode
{
    private readonly LegendaryTeam _lt = LegendaryTeam.Instance;

    public OfflineMode()
    {
        CurrentBattleMode = BattleModes.Offline;
    }

    public void SerializeUserData()
    {
        LegendaryTeam.Instance.SaveOfflineAccountData();
    }

    public void SerializeHeroes()
    {
        LegendaryTeam.Instance.SaveOfflineHeroData();
    }

    /// <summary>The one failing path of every operation that needs the server: the error, then the completed event (if any) as failed.</summary>
    private void Refuse(Action fireFailed = null)
    {
        LatestError = ErrorCode.NotAvailableInOfflineMode.ToString();
        if (fireFailed != null) fireFailed();
    }

    /// <summary>
    /// The go-online button's way back: the online mode takes over and logs in again with the kept
    /// token, LegendaryTeam's authentication handler listening as after a retry.
    /// </summary>
    public override void LoginUsingAccessToken(string userId, string accessToken)
    {
        var online = GetComponent<OnlineMode>();
        _lt.Game = online;
        online.AuthenticationCompleted += _lt.AuthenticationCompleted;
        online.LoginUsingAccessToken(userId, accessToken);
    }

    public override void LogOut()
    {
        _lt.UserData = null;
        _lt.Heroes = null;
        _lt.HeroesOnParty.Clear();
        _lt.AccessToken = string.Empty;
        PlayerPrefs.DeleteKey("offlineaccount");
    }

    /// <summary>
    /// The progress rule of OnlineMode.BeginStage. Offline the energy is not counted
    /// (LegendaryTeamUtils.RecalculateEnergy keeps it as it is), so a stage takes none.
    /// </summary>
    public override void BeginStage(MapModes mapMode, int stageId)
    {
        var userData = _lt.UserData;
        var lastMap = _lt.GameServerConstants.MapMaximumNumberOfMaps;
        var gameFinished = userData.StageScores.ContainsKey(lastMap) && userData.StageScores[lastMap].ContainsKey(MapModes.Inferno) && userData.StageScores[lastMap][MapModes.Inferno] > 0;
        _lt.MapController.IsContinueFight = false;
        if (userData.MaxAchievedMapMode < mapMode || userData.MaxAchievedMapMode == mapMode && userData.MaxAchievedMapId < stageId - 1 && !gameFinished)
        {
            LatestError = ErrorCode.MapDifficultyNotAvailable.ToString();
            FireBeginStageCompleted(false, mapMode, stageId);
            return;
        }
        _lt.MapController.IsContinueFight = true;
        _lt.GameController.AmIFirstTeam = true;
        CurrentBattleMode = BattleModes.Offline;
        userData.LastPlayedMapId = stageId;
        userData.LastPlayedMapMode = mapMode;
        FireBeginStageCompleted(true, mapMode, stageId);
    }

    /// <summary>
    /// A won stage moves the progress on as OnlineMode does with the server's answer and scores the
    /// share of the map's maximum score that the living heroes of the party make; a new best score
    /// is kept and becomes an offline change. Gold, items and experience are the server's to give.
    /// </summary>
    public override void EndStage(bool isSuccessful, int[] livingHeroes, int gamePausedTime, byte[] completedTasksIndexes)
    {
        if (!isSuccessful)
        {
            FireEndStageCompleted(false, 0, 0, null, 0, false, 0, false, null);
            return;
        }
        var userData = _lt.UserData;
        var mapMode = _lt.MapController.SelectedStageDifficulty;
        var mapId = _lt.MapController.SelectedStageId25;
        if (userData.MaxAchievedMapMode == mapMode && userData.MaxAchievedMapId < mapId)
        {
            if (mapId % _lt.GameServerConstants.MapMaximumNumberOfMaps == 0)
            {
                userData.MaxAchievedMapId = 0;
                if (userData.MaxAchievedMapMode != MapModes.Inferno)
                    userData.MaxAchievedMapMode++;
            }
            else if (userData.MaxAchievedMapId == mapId - 1)
            {
                userData.MaxAchievedMapId++;
            }
        }

        var score = _lt.GameServerConstants.MapMaximumAchievableScore * livingHeroes.Length / Math.Max(1, _lt.HeroesOnParty.Count);
        if (!userData.StageScores.ContainsKey(mapId))
            userData.StageScores.Add(mapId, new Dictionary<MapModes, int>());
        var isHighscore = !userData.StageScores[mapId].ContainsKey(mapMode) || score > userData.StageScores[mapId][mapMode];
        if (isHighscore)
        {
            userData.StageScores[mapId][mapMode] = score;
            _lt.AddOfflineChange(new OfflineMapNewRecordChange { MapId = mapId, MapMode = mapMode, Score = score }, true);
        }
        SerializeUserData();
        SerializeHeroes();
        FireEndStageCompleted(true, 0, 0, new Dictionary<int, int>(), score, isHighscore, 0, false, null);
    }

    /// <summary>As online: skills of a stage fight are resolved here and go on cooldown at once.</summary>
    public override void UseSkill(CharacterData.CharacterTypes character, int skillId, CharacterBehaviour target, int characterteam = 0)
    {
        var caster = _lt.Characters[(int)character].Skills[skillId];
        caster.IsAvailable = false;
        caster.RemainingCooldown = caster.SkillInfo.CooldownTime;
        _lt.GameController.SkillsOnCooldown.Add(caster);
        FireUseSkillCompleted(true, character, skillId);
        FireSkillActivated(characterteam, character, target == null ? CharacterData.CharacterTypes.DefaultCharacter : target.Character.CharacterType, skillId);
    }

    /// <summary>Kept as the online mode keeps it (one offline change an achievement), and saved.</summary>
    public override void AchievementProgress(string achievementId, int achievementProgress, int achievementPoint = 0)
    {
        GetComponent<OnlineMode>().AchievementProgress(achievementId, achievementProgress, achievementPoint);
        _lt.SaveOfflineChanges();
    }

    public override void AddHeroToParty(CharacterData.CharacterTypes character)
    {
        var hero = _lt.Heroes[(int)character];
        hero.IsOnParty = true;
        _lt.HeroesOnParty.Add(hero);
        _lt.HeroesOnParty = _lt.HeroesOnParty.OrderBy(i => i.CharacterId).ToList();
        SerializeHeroes();
        FireAddHeroToPartyCompleted(true, character);
    }

    public override void RemoveHeroFromParty(CharacterData.CharacterTypes character)
    {
        var hero = _lt.Heroes[(int)character];
        hero.IsOnParty = false;
        _lt.HeroesOnParty.Remove(hero);
        SerializeHeroes();
        FireRemoveHeroFromPartyCompleted(true, character);
    }

    // What needs the server.
    public override void RegisterUsingUsernamePassword(string username, string password, string email) { Refuse(() => FireRegistrationCompleted(false, "-1")); }
    public override void RegisterGuestUser() { Refuse(() => FireRegistrationCompleted(false, "-1")); }
    public override void RegisterUsingFacebook(string username, string email, string accessToken) { Refuse(() => FireRegistrationCompleted(false, "-1")); }
    public override void LoginUsingUsernamePassword(string username, string password) { Refuse(() => FireAuthenticationCompleted(false, "-1")); }
    public override void LoginAsGuest(string applicationId, string appVersion, PlatformTypes platformType) { Refuse(() => FireAuthenticationCompleted(false, "-1")); }
    public override void LoginUsingFacebook(string accessToken) { Refuse(() => FireAuthenticationCompleted(false, "-1")); }
    public override void ConvertStandAloneToGuest(string userId) { Refuse(() => FireConvertedToGuest(false)); }
    public override void CollectRewards() { Refuse(() => FireCollectRewardsCompleted(false, -1)); }
    public override void UseSkillPoint(CharacterData.CharacterTypes character, int skillId) { Refuse(() => FireUseSkillPointCompleted(false, character, skillId)); }
    public override void ResetHeroSkills(int heroId, PaymentTypes paymentType) { Refuse(() => FireResetHeroSkillsCompleted(false, heroId, paymentType)); }
    public override void PurchaseHero(CharacterData.CharacterTypes character) { Refuse(() => FirePurchaseHeroCompleted(false, (int)character)); }
    public override void UpgradeHero(CharacterData.CharacterTypes charType, PaymentTypes paymentType, int upgradeId, bool isGoblinsSpoil) { Refuse(() => FireUpgradeHeroCompleted(false, charType, paymentType, upgradeId)); }
    public override void PrepareUpgradeGem(UpgradeGemTypes gemType) { Refuse(() => FirePrepareUpgradeGemCompleted(false)); }
    public override void BoostPrepareUpgradeGemSpeed() { Refuse(() => FireBoostPrepareUpgradeGemSpeedCompleted(false)); }
    public override void CancelPrepareUpgradeGem() { Refuse(() => FireCancelPrepareUpgradeGemCompleted(false)); }
    public override void ClaimPreparedGem() { Refuse(() => FireClaimPreparedGemCompleted(false)); }
    public override void UpgradeItem(CharacterData.CharacterTypes character, ItemPlace sourceItemSlotType, int sourceItemSlotID, UpgradeGemTypes gemType) { Refuse(() => FireUpgradeItemCompleted(false, null)); }
    public override void MoveInventoryItem(CharacterData.CharacterTypes character, ItemPlace sourcePlace, int sourcePosition, ItemPlace destinationPlace, int destinationPosition) { Refuse(() => FireMoveInventoryItemCompleted(false)); }
    public override void ExpandInventory(PaymentTypes paymentType) { Refuse(() => FireExpandInventoryCompleted(false, paymentType)); }
    public override void BuyItemFromArmory(int shopItemId, PaymentTypes paymentType) { Refuse(() => FireBuyItemFromArmoryCompleted(false, shopItemId, -1)); }
    public override void SellItemToArmory(CharacterData.CharacterTypes character, int inventoryId) { Refuse(() => FireSellItemToArmoryCompleted(false, character, inventoryId)); }
    public override void RenewArmoryItems() { Refuse(() => FireRenewArmoryItemsCompletedCompleted(false)); }
    public override void ExchangeCrystalsForGold(int crystalAmount) { Refuse(() => FireExhangeCrystalsForGoldCompleted(false)); }
    public override void ExchangeCrystalsForEnergy(int crystalAmount) { Refuse(() => FireExhangeCrystalsForEnergyCompleted(false)); }
    public override void VerifyIosPayment(string productToken, string receipt, float paymentAmount, string currencyCode) { Refuse(_lt.Payment.PaymentFailedInServer); }
    public override void VerifyAndroidPayment(string purchaseData, string signature, string productId, float paymentAmount, string currencyCode) { Refuse(_lt.Payment.PaymentFailedInServer); }
    public override void VerifyCanvasPayment(string productId, string paymentId, string signedRequest, int quantity, float amount, string currencyCode) { Refuse(_lt.Payment.PaymentFailedInServer); }
    public override void StartEternalFight(MapModes mapMode, int stageId) { Refuse(() => FireStartEternalFightCompleted(false, mapMode, stageId)); }
    public override void EndEternalFight(int waveCount, int totalThreatValue, int gamePausedTime) { Refuse(() => FireEndEternalCompleted(null, null, 0, false, 0, false)); }
    public override void StartSpin(float wheelSpeed) { Refuse(); } // the wheel shows its own message offline and never spins
    public override void FetchWaitingItem(int slotId) { Refuse(() => FireFetchWaitingItemCompleted(false, slotId)); }
    public override void DiscardWaitingItem() { Refuse(() => FireDiscardWaitingItemCompleted(false)); }
}

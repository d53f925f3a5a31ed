/*
 * Operation result codes as 16-bit signed values. Zero is success, negatives are general server
 * failures, and the top of the short range is the block the region marks as reserved. The rest,
 * from 10 to 260, are game-specific failures grouped by topic. Several names alias one value, so
 * comparing against any of them matches all. A received short can be cast straight to ErrorCode; a
 * number with no member stays a valid value but prints as digits.
 */
using System;

namespace LegendaryLibrary.Photon.Operations {
    /// <summary>
    /// List of operation return codes. Usable for operation error checking.
    /// </summary>
    public enum ErrorCode : short {
        #region Photon reserved 32758 - 32767

        /// <summary>
        /// Negative codes run from -1 down to -8, and no other member is below zero, so code &lt; 0
        /// picks out exactly these.
        /// </summary>
        NoGameServerAvailable = -8,
        ServerUnderMaintenance = -7,
        MasterPeerNotConnected = -6,
        InternalServerDatabaseError = -5,
        InternalServerLogicError = -4,
        OperationDenied = -3,
        OperationInvalid = -2,
        InternalServerError = -1,
        /// <summary>
        /// Ok is 0, the default of the type, so an ErrorCode field that was never set reads as
        /// success.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// These count down from Int16.MaxValue, which is 32767, so GameIdNotExists below is 32767
        /// - 9 = 32758, the bottom of the reserved block.
        /// </summary>
        InvalidAuthentication = Int16.MaxValue,
        GameIdAlreadyExists = Int16.MaxValue - 1,
        GameFull = Int16.MaxValue - 2,
        GameClosed = Int16.MaxValue - 3,
        AlreadyMatched = Int16.MaxValue - 4,
        ServerFull = Int16.MaxValue - 5,
        UserBlocked = Int16.MaxValue - 6,
        NoMatchFound = Int16.MaxValue - 7,
        RedirectRepeat = Int16.MaxValue - 8,
        GameIdNotExists = Int16.MaxValue - 9,

        #endregion

        /// <summary>
        /// Game codes begin at 10, and no member takes 1 to 9, so (ErrorCode)5 has no name.
        /// </summary>
        NotEnoughCredits = 10,
        PartyIsFull = 11,
        InvalidReceipt = 12,
        InvalidProductID = 13,
        InvalidBundleID = 14,
        InvalidReceiptOutDated = 15,

        #region Map Operations

        HeroDataEmpty = 16,
        UserDataEmpty = 17,
        HeroInvalidCharacterType = 18,
        InvalidUserName = 19,
        CharacterAlreadyPurchased = 20,
        InsufficientFunds = 21,
        SkillMaxedOut = 22,
        NoUnspentSkillPoints = 23,
        HeroWrongHeroId = 24,
        ItemInvalidDestinationSlot = 25,
        ItemInvalidSourceSlot = 26,
        ItemSourceDestinationTypeNoMatch = 27,
        ItemInvalidMove = 28,
        ItemDataNotAvailable = 29,
        ItemLevelMaxedOut = 30,
        SkillDoesNotBelongToHero = 31,
        ItemNotAvailableInUserOfferings = 32,
        HeroInventoryFull = 33,
        ItemInvalidSourceSlotType = 34,
        HeroPartyCannotBeEmpty = 35,
        HeroInvalidCharacterUpgradeStage = 36,
        HeroUpgradeLevelNotAvailableYet = 37,
        /// <summary>
        /// Regions group by topic, not by range. This one runs 16 to 37 and then 48, which sits
        /// between the battle codes 47 and 49.
        /// </summary>
        ItemUnsuccessfulUpgrade = 48,

        #endregion

        #region Battle Operations

        /// <summary>
        /// Battle codes span 38 to 177 with gaps. Values in between, such as 65 and 74, belong to
        /// the user region.
        /// </summary>
        BattleNotEnoughPartyMembers = 38,
        BattleNoMatchFound = 39,
        BattleMatchFound = 40,
        BattleErrorEnqueingPlayer = 41,
        BattleNotEnoughEnergy = 42,
        HeroNotEnoughEnergy = 43,
        MapDifficultyUnavailable = 44,
        MapIDNotUnlocked = 45,
        HeroPartyIsFull = 46,
        GameInvalidGameState = 47,
        MapInvalidIDOrMode = 49,
        MapInvalidScore = 50,
        BattleInvalidPvPData = 51,
        SkillLevelRequirementNotMet = 52,
        ActiveSkillQuotaReached = 53,
        BattleIllegalMove = 54,
        BattleNoTeamData = 55,
        BattleErrorCancellingEnqueuePlayer = 56,
        BattleInvalidCharacterType = 57,
        BattleNoInstanceFound = 58,
        MapInvalidAliveHeroList = 59,
        BattleInvalidRequest = 60,
        BattleInvalidTargetCharacterType = 61,
        BattleNoOpponentTeamData = 62,
        BattleTeamUnableToInitialize = 63,
        BattleNotFinishedYet = 64,
        SkillUnitializedOnHeroInstance = 66,
        SecretChallengeFailed = 67,
        UserDailyRewardNotAvailable = 68,
        BattleCharacterStunned = 69,
        BattleCharacterUsingSkill = 70,
        InvalidUserID = 71,
        RankingListInvalidRange = 72,
        InvalidOfflineChangeData = 73,
        ServerDebugModeNotSet = 76,
        NotAvailableInOfflineMode = 78,
        MisconfiguredGameConstant = 79,
        BattleStateInvalid = 82,
        BattleStatePaused = 83,
        BattleSurrenderNA = 88,
        ExternalLogicServerError = 93,
        MatchMakingServerError = 94,
        InvalidMemberID = 133,
        GuildHasNoModerators = 134,
        PlayerLeaderboardStandingNA = 156,
        LeaderboardNA = 157,
        UnknownPlayMode = 162,
        UnknownTier = 163,
        HeroNAForCurrentItem = 174,
        InventorySlotsMaxedOut = 177,

        #endregion

        #region User Operations

        /// <summary>
        /// User codes interleave with battle codes: 65 and 74 fall here, while the battle region
        /// holds 64, 66 and 73.
        /// </summary>
        InvalidGraphAPIResponse = 65,
        UserEmailAlreadyRegistered = 74,
        MapItemRewardNA = 75,
        InvalidFacebookEmail = 77,
        UserNameAlreadyRegistered = 80,
        InvalidEmail = 81,
        UnauthorizedClientPeer = 84,
        InvalidExchangeAmount = 85,
        PaymentServerError = 86,
        GiftServerError = 87,
        InvalidFacebookFriendsList = 89,
        InvalidPlatformUserID = 90,
        SendEmailErrored = 91,
        EmptyFeedbackString = 92,
        InvalidPlatformType = 95,
        AlreadyRegisteredWithFacebook = 96,
        MailAttachmentTypeError = 97,
        InvalidMailAttachmentID = 98,
        InvalidUniqueID = 99,
        DeviceAlreadyRegistered = 100,
        ProfileDataEmpty = 101,
        ProfileDataAlreadyUpToDate = 102,
        InvalidAchievementID = 103,
        AchievementIncomplete = 104,
        AchievementRewardNA = 105,
        ItemOutOfLeague = 106,
        ItemOutOfRank = 107,
        /// <summary>
        /// ProfileDataEmpty and ProfileDataAlreadyUpToDate (101, 102) and the activity pair (108,
        /// 109) are distinct from ProfileHasNotChanged 246 and ActivityHasNotChanged 247 further
        /// down.
        /// </summary>
        ActivityDataEmpty = 108,
        ActivityFeedAlreadyUpToDate = 109,
        DuelAttackLimitReached = 110,
        ActivityLockNA = 111,
        PvPLogEmpty = 112,
        PvpLogLockNA = 113,
        AdVideoRewardsDisabled = 114,
        InvalidMailContent = 115,
        InvalidUserGameOptions = 116,
        EmptyPromoCode = 141,
        InvalidPromoCode = 142,
        PromoCodeAlreadyUsed = 143,
        PromoCodeExpired = 144,
        PromoCodeDateExpired = 145,
        FacebookAccountInGuild = 146,
        AdminAccountNotVerified = 147,
        AdminIDAlreadyRegistered = 148,
        UpgradeAlreadyDone = 149,
        ItemUpgradeGemInsufficient = 150,
        ItemUpgradeGemSlotEmpty = 151,
        UnableToFindResponse = 152,
        ItemInvalidUpgradeGemType = 153,
        ItemUpgradeGemLimitReached = 154,
        ItemUpgradeGemUnfinished = 155,
        UserDataLockNA = 160,
        InvalidRewardIndex = 164,
        /// <summary>
        /// 178 ends the user region. No member anywhere takes 176.
        /// </summary>
        PvPLeagueRewardsAlreadyCreated = 178,

        #endregion

        #region Guild Operations;

        /// <summary>
        /// Guild codes run 117 to 140 plus 158. Within that run, 133 and 134 sit under battle and
        /// 138 under payment.
        /// </summary>
        AlreadyInAnotherGuild = 117,
        GuildAlreadyRegistered = 118,
        GuildDoesNotExist = 119,
        AlreadyRegisteredInThisGuild = 120,
        GuildEntryAwaitsConfirmation = 121,
        NotMemberOfGuild = 122,
        UnauthorizedGuildCommand = 123,
        NotInvitedToGuild = 124,
        GuildMemberUnAuthorized = 125,
        GuildMemberNotAvailable = 126,
        GuildInvalidCommand = 127,
        AlreadyRequestedInvitationToGuild = 128,
        GuildNameTooLong = 129,
        GuildDescTooLong = 130,
        GuildNameEmpty = 131,
        InvalidGuildID = 132,
        GuildRewardTooSoon = 135,
        AlreadyRegisteredInAnotherGuild = 136,
        GuildNameTooShort = 137,
        GuildInvitationAlreadySentToPlayer = 139,
        GuildFull = 140,
        GuildLockNA = 158,

        #endregion

        #region Payment Operations

        /// <summary>
        /// 138 lies inside the guild range. The other payment codes run 165 to 168.
        /// </summary>
        PaymentSpecialAlreadyTaken = 138,
        InvalidPaymentType = 165,
        InvalidProductRewardType = 166,
        ProductTypeNotPurchasable = 167,
        ProductTypeIneligibleForUser = 168,

        #endregion

        #region Cache Operations

        /// <summary>
        /// Cache values are 159, 161 and 169 to 182. Of that range, 174 and 177 sit under battle,
        /// 178 under user, and no member takes 176.
        /// </summary>
        CacheSyncFailure = 159,
        CacheSyncLockFailure = 161,
        MasterSessionDataLockNA = 169,
        MasterSessionDataEmpty = 170,
        MapProgressLockNA = 171,
        MapProgressEmpty = 172,
        ClaimRewardWaitTimeUnfinished = 173,
        InGameRewardAlreadyClaimed = 175,
        PaymentProductsAlreadyClaimed = 179,
        InvalidInfiniteEnergyTier = 180,
        InfiniteEnergyAttributeNAForUser = 181,
        InfiniteEnergyAttributeCompleted = 182,
        #endregion
        /// <summary>
        /// Codes from 183 on lie outside any region. No member takes 187 or 189, so casting either
        /// gives an unnamed ErrorCode.
        /// </summary>
        IsNotReadyYet = 183,
        MaxItemCountReached = 184,
        InventoryTotalItemCountLimitReached = 185,
        InventoryIsFull = 186,
        DuplicateOperationRequest = 188,
        NotRestoredEnergy = 190,
        ItemMaximumLevel = 191,
        UserFacebookEmailAlreadyExists = 192,
        InvalidRegisterParameters = 193,
        AccountIsNotAGuestAccount = 194,
        NotEnoughEnergyError = 195,
        NotEnoughEternalEnergyError = 196,
        OptionIsEnabledForOnline = 197,
        AlreadyEnteredReferenceCode = 198,
        ReferenceCodeIsWrong = 199,
        ParameterOutOfRange = 200,
        /// <summary>
        /// No member takes 201, so the codes go from 200 straight to 202.
        /// </summary>
        ChestClaimDateNotValid = 202,
        InventoryFullLackHeroSlot = 203,
        InventoryFull = 204,
        FacebookUserAlreadyRegistered = 205,
        PlayerAlreadyInGuild = 206,
        FacebookUserEmailAlreadyRegistered = 207,
        PlayerAlreadyExists = 208,
        UsernameExists = 209,
        HeroEquipmentsAreFull = 210,
        SyncedAchievementProgressIsWrong = 211,
        DataIsNotUp2Date = 212,
        NoUserGuildInformation = 213,
        Guild_AlreadyExist = 214,
        /// <summary>
        /// No member takes 215, so the codes go from 214 straight to 216.
        /// </summary>
        AuthenticationExpired = 216,
        AuthenticationFailed = 217,
        TermsAndConditionsAlert = 218,
        InvalidGraphAPI = 219,
        UserBannedTemporarily = 220,
        UserIsPermanentlyBanned = 221,
        BlockedPolicyVersion = 222,
        PolicyError = 223,
        /// <summary>
        /// NotEnoughEnergyError 195, DEPLETED_ENERGY 224, INSUFFICIENT_ENERGY 225 and
        /// NotEnoughEnergy 226 are four distinct values, so a check for one does not catch the
        /// others.
        /// </summary>
        DEPLETED_ENERGY = 224,
        INSUFFICIENT_ENERGY = 225,
        NotEnoughEnergy = 226,
        AccountPassive = 227,
        AccountBanned = 228,
        AccountRemoved = 229,
        ServerOverLoad = 230,
        OutDatedVersion = 231,
        ServerInMaintenance = 232,
        NotEnoughSkillpoint = 233,
        SkillPointIsAlreadyMaxed = 234,
        LevelRequirementNotMet = 235,
        ActiveSkillUsageLimitReached = 236,
        NotEnoughFunds = 237,
        NotEnoughEmptySlot = 238,
        VaultUpgradeGemMaxLimitReached = 239,
        VaultInvalidGemType = 240,
        UpgradeItemNotFound = 241,
        ItemUpgradeFailed = 242,
        ItemNotFoundInInventory = 243,
        MapDifficultyNotAvailable = 244,
        MapIdOrDifficultyNotFoundInTheSystem = 245,
        ProfileHasNotChanged = 246,
        ActivityHasNotChanged = 247,
        GuildAlreadyRequestedInvite = 248,
        NotAuthenticatedError = 249,
        UniqueIdInBlackList = 250,
        TemporarilyBanned = 251,
        INSUFFICIENT_CRYSTAL = 252,
        GuildProfileNotExist = 253,
        AlreadySendRequestInvitation = 254,
        AlreadyRequestedInvitation = 255,
        /// <summary>
        /// From 256 on, the codes exceed a byte. Narrowing to a byte wraps 256 to 0, which reads as
        /// Ok, so these codes must travel as shorts.
        /// </summary>
        CantLeaveGuildBecauseCreator = 256,
        GuildGift_SendGiftLimitationExpired = 257,
        UserDeleteError_HasFederationOwnership = 258,
        YangChestClaimTimeUnfinished = 259,
        SellItemNotFound = 260,
        /// <summary>
        /// NotEnoughCurrency, NotEnoughCrystal and NotEnoughGold all equal NotEnoughFunds' 237. The
        /// code alone cannot say which currency ran short.
        /// </summary>
        NotEnoughCurrency = NotEnoughFunds,
        NotEnoughCrystal = NotEnoughFunds,
        NotEnoughGold = NotEnoughFunds,
        /// <summary>
        /// InsufficientEnergy aliases NotEnoughEnergy's 226, not INSUFFICIENT_ENERGY's 225.
        /// </summary>
        InsufficientEnergy = NotEnoughEnergy,
        /// <summary>
        /// Success, Null and OK are further names for 0. Null here equals Ok, so it reads as
        /// success.
        /// </summary>
        Success = Ok,
        Null = Ok,
        OK = Ok
    }
}

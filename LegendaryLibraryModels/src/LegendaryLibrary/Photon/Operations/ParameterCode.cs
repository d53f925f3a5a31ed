/*
 * Gives each request and response parameter a fixed one-byte key so that both ends of a Photon
 * connection can name a value by a single number. Most members are grouped by feature and count
 * down from 230, and each group stops before a round number. A later run of members, listed with
 * no section headings, fills many of the numbers those groups skipped. The members at the end
 * assign no new number and only add a second name for an existing one. Because the underlying type
 * is byte, a value outside 0 to 255 fails to compile.
 */
using System;


namespace LegendaryLibrary.Photon.Operations
{
    /// <summary>
    /// One byte per key, so every code must fit in 0 to 255 and be unique within the enum.
    /// </summary>
    public enum ParameterCode : byte
    {
        // This code section is for Photon - do not touch
        Address = 230,
        /// <summary>
        /// These codes are the Photon server's own parameter keys and must keep these exact values
        /// to match it.
        /// </summary>
        PeerCount = 229,
        GameCount = 228,
        MasterPeerCount = 227,
        GameId = 226,
        /// <summary>
        /// Sits outside the descending 218 to 230 run but is still a Photon key; its value must not
        /// change.
        /// </summary>
        UserId = 240,
        ApplicationId = 224,
        Position = 223,
        GameList = 222,
        Secret = 221,
        AppVersion = 220,
        NodeId = 219,
        Info = 218,
        // End of Photon Section

        // General Fields
        Score = 217,
        PlatformUserID = 216,
        LanguageID = 215,
        DeviceType = 214,
        NotificationsEnabled = 213,
        OperationErrorCode = 212,
        PromoCode = 211,
        /// <summary>
        /// 209 and 210 are not assigned here.
        /// </summary>
        UserGuildInfo = 208,
        ToBeBlocked = 207,        
        UserGameOptions = 206,
        CustomData = 205,
        InGameNotification = 204,
        Text = 203,

        /// <summary>
        /// The numbers run without a break from 217 down to 188, apart from the 209 and 210 gap
        /// noted above.
        /// </summary>
        LastEnergyCalculationTime = 202,
        
        ServerTimeStamp = 201,

        ExchangeAmount = 200,

        CharacterType = 199,
        UserCreditsGold = 198,
        UserCreditsCrystal = 197,
        UserConsecutiveLogins = 196,
        UserEnergy = 195,

        RankingList = 194,
        RankingListUpperBound = 193,
        RankingListLowerBound = 192,
        AccountType = 191,
        TutorialSkipped = 190,

        UserData = 189,
        HeroData = 188,

        // Login and Authentication fields
        Password = 187,
        UserName = 186,
        Email = 185,
        AccessToken = 184,
        FacebookUserID = 183,
        FacebookAccessToken = 182,

        // Payment Processing and Tracking
        StatusReport = 181,
        PlatformID = 180,
        TransactionID = 179,
        PaymentAmount = 178,
        ReceiptData = 177,
        ProductID = 176,
        TransactionHash = 175,
        PaymentType = 174,
        ExchangeAmountInCrystals = 173,
        ProductList = 172,
        ReceiptSignature = 171,
        CurrencyCode = 170,

        // Inventory Management
        ItemID = 169,
        RenewedArmoryItemsList = 168,
        ShopItemSlotID = 167,
        ArmoryNextRenewCost = 166,
        ShopItemID = 165,
        MaximumInventorySlotSize = 164,


        // Battle Maps
        MapID = 159,
        MapMode = 158,
        MapScore = 157,
        MapUserScore = 156,
        MapCompleteItemReward = 155,        
        MapIsVictorious = 154,
        MapAliveHeroes = 153,
        HeroExperienceEarned = 152,

        MapFinishTimeInSeconds = 151,
        MapPauseTime = 150,
        
        // Item Swap
        SourceItemSlotID = 149,
        DestinationItemSlotID = 148,
        SourceItemID = 147,
        DestinationItemID = 146,
        DestinationItemSlotType = 145,
        SourceItemSlotType = 144,

        // Skills
        HeroSkillID = 139,
        HeroID = 138,
        UnspentSkillPoints = 137,
        CharacterUpgradeStage = 136,

        // Battle
        BattleInstanceID = 129,
        BattleFindMatchQueuePosition = 128,
        BattleHeroTargetPositionX = 127,
        BattleHeroTargetPositionY = 126,        
        BattleTeamID = 125,
        BattlePeerNames = 124,
        BattleHeroData = 123,
        BattleMapID = 122,

        BattleHeroCurrentPositionX = 121,
        BattleHeroCurrentPositionY = 120,

        BattleTargetHeroCharacterType = 119,
        BattleTargetHeroHitPoints = 118,
        BattleSkillType = 117,
        BattleUserPvPScore = 116,
        BattleElapsedTime = 115,
        BattleCountdownAmount = 114,

        BattleDamageDoneToTargetHero = 113,
        BattleHealingDoneToTargetHero = 112,
        BattleHeroSkillID = 111,
        BattleTargetHeroAttackingPosition = 110,
        BattleDamageType = 109,        
        BattleStateData = 108,
        BattleUserPvPData = 107,

        BattleAIDifficulty = 106,
        BattleOpponentUserID = 105,
        BattleOpponentPlatformUserID = 104,

        BattleUserIDs = 103,
        BattlePlatformUserIDs = 102,
        
        
        // Offline updates
        OfflineChanges = 99,

        // Achievements and Tutorial
        AchievementProgressList = 98,
        TutorialProgress = 97,
        AchievementPoints = 96,
        AchievementID = 95,

        // Gift
        GiftRequestID = 89,
        GiftAmount = 88,
        GiftType = 87,


        // Facebook social features
        FacebookPostRequestID = 86,
        FacebookFriendsMapProgress = 85,
        FacebookFriendList = 84,
        FacebookName = 83,

        // Analytical
        RefererID = 79,
        RefererSubID = 78,
        DeviceUniqueIdentifier = 77,        
        
        // Push notifications
        DevicePnToken = 76,

        IsLogout = 75,

        // Payment Info
        PaymentQuantity = 69,
        PaymentID = 68,
        
        ProfileStatUpdateList = 64,
        ProfileData = 63,

        ActivityFeed = 62,
        ActivityFeedIDList = 61,

        UnreadMailCount = 59,
        InboxSummaryList = 58,
        MailID = 57,
        MailContent = 56,
        MailAttachmentIDs = 55,
        MailAttachmentTypes = 54,
        MailIDList = 53,


        /// <summary>
        /// A literal code must never be reused for a new parameter, since client and server decode
        /// it by value.
        /// </summary>
        GameConstants = 49,

        /// <summary>
        /// The WoF codes end at 43; 46 to 48 are assigned further down, and 40 stays unnamed.
        /// </summary>
        WoFResult = 45,
        WoFRotationSpeed = 44,
        UserWoFFreeSpins = 43,

        TopPlayers = 42,


        CompletedWaveCount = 39,
        InitialThreatValue = 38,
        ThreatIncrementFactor = 37,
        TotalThreatValue = 36,

        DeleteAccountResult = 29,

        RewardType = 28,

        TeamScore = 27,
        /// <summary>
        /// Debug codes share the same byte space and must also stay unique.
        /// </summary>
        DebugPartyLevelIncreaseAmount = 19,


        PlayerFeedback = 18,        
        DisconnectReason = 17,
        DisconnectReasonDetail = 16,
        ConnectionID = 15,
        UserIPAddress = 14,
        ConnectionPort = 13,
        /// <summary>
        /// RefillAmount at the end of the enum is a second name for this same value, 12.
        /// </summary>
        DebugEnergyRefillAmount = 12,
        MessageComplaint = 11,
        EventData = 10,
        Data = 9,
        ActionType = 8,
        MessageType = 7,
        /// <summary>
        /// OperationCode and ReturnCode take 249 and 250, the highest numbers in the enum, even
        /// though they sit among the small codes. Source order therefore says nothing about value.
        /// </summary>
        OperationCode = 249,
        ReturnCode = 250,
        MapProgress = 4,
        Results = 3,
        ComplaintData = 2,
        ReferenceCode = 1,
        /// <summary>
        /// At 0, UserInformation is default(ParameterCode), so a field of this type that was never
        /// set reads as UserInformation.
        /// </summary>
        UserInformation = 0,
        /// <summary>
        /// From here on, members fill numbers that the grouped sections skipped, in no fixed order.
        /// Before choosing a new number, check the whole enum and not just the nearby lines.
        /// </summary>
        MapMapType = 20,
        RewardContinentTier = 21,
        UpgradeGemTypeAmount = 141,
        UpgradeGemType = 143,
        InventoryItemId = 22,
        FacebookIdentifier = 23,
        PlatformType = 24,
        UserIds = 25,
        SpecialRewardBoxData = 26,
        GuildName = 30,
        GuildDescription = 31,
        IsPrivate = 32,
        GuildVisual = 33,
        GuildID = 34,
        Start = 35,
        Size = 41,
        IsThisGuildFocus = 46,
        TargetUserID = 47,
        ActivityID = 48,
        GiftID = 50,
        Collection = 51,
        GuildRank = 52,
        RawData = 60,
        MessageToReport = 65,
        JoinArenaQueueTime = 66,
        ProfileSecret = 67,
        TempOpRequestKey = 70,
        LoginId = 71,
        DataTypeHeroCharacterId = 72,
        FacebookFriendIdsList = 73,
        GuildFriendIdsList = 74,
        Visible = 80,
        RegistrationId = 81,
        CrystalAmount = 82,
        EnergyAmount = 90,
        TimedRefresh = 91,
        AdjustReferId = 92,
        AdjustSubReferId = 93,
        SignedRequest = 94,
        UpgradeHeroStatId = 100,
        IsGoblinsSpoil = 101,
        SourcePlace = 130,
        SourcePosition = 131,
        DestinationPlace = 132,
        DestinationPosition = 133,
        WheelSpeed = 134,
        IsSuccessful = 135,
        SurvivedHeroes = 140,
        GamePausedTime = 142,
        CompletedTaskIndexes = 160,
        XCoordinate = 161,
        YCoordinate = 162,
        OpponentHeroCharacterType = 163,
        Stats = 231,
        Activities = 232,
        TutorialStep = 233,
        Credits = 234,
        Levels = 235,
        Mail = 236,
        PaymentService = 237,
        Transaction = 238,
        LegendaryGuildProfile = 239,
        PacketData = 241,
        GuildTotalCount = 242,
        GuildCurrentPage = 243,
        GuildData = 244,
        GuildLevel = 245,
        GuildPoint = 246,
        RemainingTime = 247,
        RewardIndex = 248,
        /// <summary>
        /// ItemId has the same value as ItemID, 169. Switch case labels must be distinct constants,
        /// so a switch cannot list both names. Calling ToString on 169 returns one of the names,
        /// with no guarantee which.
        /// </summary>
        ItemId = ItemID,
        Crystal = UserCreditsCrystal,
        UserMailContent = MailContent,
        /// <summary>
        /// Result equals GiftType, which is 87, and not Results, which is 3. A dictionary keyed by
        /// ParameterCode therefore treats Result and GiftType as one key, and a value stored under
        /// one replaces the other.
        /// </summary>
        Result = GiftType,
        ServerTime = ServerTimeStamp,
        CurrentEnergy = UserEnergy,
        CurrentPrCrystal = UserCreditsCrystal,
        CurrentGold = UserCreditsGold,
        CharacterEarnedItemId = ItemID,
        /// <summary>
        /// UserID is UserId, which is 240, so the two names differ only in letter case and any code
        /// that looks members up by name must match case exactly.
        /// </summary>
        UserID = UserId,
        GameOptions = UserGameOptions,
        FacebookUserId = FacebookUserID,
        HeroSkillId = HeroSkillID,
        IsLogOut = IsLogout,
        ProductId = ProductID,
        PaymentCurrencyCode = CurrencyCode,
        PaymentId = PaymentID,
        Quantity = PaymentQuantity,
        Signature = ReceiptSignature,
        DataTypeCharacterType = CharacterType,
        ShopItemSlot = ShopItemSlotID,
        DataTypeMapId = MapID,
        CompletedWaves = CompletedWaveCount,
        AchievementId = AchievementID,
        MailId = MailID,
        MailIds = MailIDList,
        Gold = UserCreditsGold,
        /// <summary>
        /// This alias points at the debug code DebugEnergyRefillAmount, so reading key 12 cannot
        /// tell whether the sender meant RefillAmount or the debug name.
        /// </summary>
        RefillAmount = DebugEnergyRefillAmount,
        DataTypeToBlock = ToBeBlocked,
        Heroes = HeroData,
        TransactionId = TransactionID,
        EmailAddress = Email,
        Energy = UserEnergy,
        ServerTimeStampKey = ServerTimeStamp,
        /// <summary>
        /// Taking every member above into account, the byte values with no name are 5, 6, 40, 209,
        /// 210, 225 and 251 to 255.
        /// </summary>
        UpgradeGemAmount = UpgradeGemTypeAmount
    }
}

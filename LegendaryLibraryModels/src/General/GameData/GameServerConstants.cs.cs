/*
 * Holds a flat set of tuning values (Int32, float, and arrays of both) that travel as one block
 * through ByteStream. Serialize writes every property once in a fixed sequence, and Deserialize
 * reads them back in that same sequence with the matching Get call for each type. The two methods
 * therefore define one implicit layout that carries no field names or version marker. Adding,
 * removing, reordering or retyping any property means editing both methods in the same way.
 */
namespace LegendaryLibrary.Models.General.GameData
{
    public class GameServerConstants : IStreamable
    {
        /// <summary>
        /// The only constructor, so every instance is filled straight from a stream. The stream
        /// must be positioned at the first value of this block, and afterwards it sits just past
        /// the last one.
        /// </summary>
        public GameServerConstants(ByteStream bs)
        {
            Deserialize(bs);
        }

        /// <summary>
        /// Declaration order has no effect on the bytes. Only the order of calls in Serialize and
        /// Deserialize defines the layout, and those calls currently follow this list from top to
        /// bottom.
        /// </summary>
        public float BattleAttackRangeMapScaleCoefficient { get; set; }
        public float BattleMovementMapScaleCoefficient { get; set; }
        /// <summary>
        /// Int32 and float properties are mixed throughout. Each must be written and read with the
        /// matching type, or its bytes are taken as the wrong kind of number, and if the widths
        /// differ every later value is misread as well.
        /// </summary>
        public int FacebookUserBonusCredits { get; set; }
        public int HeroEnergyDeductionAmount { get; set; }
        public int HeroMaxAchievableUpgradeDifferenceThreshold { get; set; }
        public int HeroMaxNumberOfAvailablePartySlots { get; set; }
        public int HeroSkillResetCostCrystal { get; set; }
        public int HeroSkillResetCostGold { get; set; }
        public float MapEndXAxis { get; set; }
        public float MapEndYAxis { get; set; }
        public int MapMaximumAchievableScore { get; set; }
        public int MapMaximumDifficultyLevel { get; set; }
        public int MapMaximumGoldRewardForStage { get; set; }
        public int MapMaximumNumberOfMaps { get; set; }
        public float MapStartXAxis { get; set; }
        public float MapStartYAxis { get; set; }
        public int MapStartingDifficultyLevel { get; set; }
        public int MapStartingNumberOfMaps { get; set; }
        public int MaxItemUpgradeCount { get; set; }
        public int MaxNbOfArmoryShopSlots { get; set; }
        public int MaxNbOfGearSlots { get; set; }
        public int MaxNbOfInventorySlots { get; set; }
        public int MaxNbOfRequiredScoreDifference { get; set; }
        public int MaxNbOfSkillUpgrades { get; set; }
        public int MinNbOfRequiredHeroLevelDifference { get; set; }
        public int MinNbOfRequiredPartyMembers { get; set; }
        /// <summary>
        /// This is the first array-valued setting. It is written with AddInt32Array and read with
        /// GetInt32Array, which takes no length argument, so its length is carried in the stream
        /// rather than fixed by this class.
        /// </summary>
        public int[] NormalDistributionChances { get; set; }
        public int RankingListItemRange { get; set; }
        public float SellToBuyPriceCutRatio { get; set; }
        /// <summary>
        /// The four starting-position arrays are separate properties, each written and read as its
        /// own float array. Nothing in this class requires a team's X and Y arrays to have equal
        /// lengths.
        /// </summary>
        public float[] TeamAStartingHeroXPositions { get; set; }
        public float[] TeamAStartingHeroYPositions { get; set; }
        public float[] TeamBStartingHeroXPositions { get; set; }
        public float[] TeamBStartingHeroYPositions { get; set; }
        public int UserRenewShopCostMultiplier { get; set; }
        public int UserRenewShopItemsCoolDown { get; set; }
        public int VaultExpandInventoryPriceCrystalMultiplier { get; set; }
        public int VaultExpandInventoryPriceGoldMultiplier { get; set; }
        public int VaultInventoryUpgradeStepSize { get; set; }
        public int VaultItemUpgradeCostMultiplierCrystal { get; set; }
        public int VaultItemUpgradeCostMultiplierGold { get; set; }
        public float[] VaultItemUpgradeProbabilityScale { get; set; }
        public int CrystalToGoldExchangeRate { get; set; }
        public int EnergyGiftReward { get; set; }
        public int FacebookPostEnergyReward { get; set; }
        public int MinRankBeforeDemotion { get; set; }
        public int Energy50Cost { get; set; }
        public int Energy100Cost { get; set; }
        public float CrystalsPerEnergy { get; set; }
        /// <summary>
        /// The wire types follow the property types exactly: here two Int32 values are followed by
        /// a float.
        /// </summary>
        public int ThreatInitialValue { get; set; }
        public int ThreatIncrementFactor { get; set; }
        public float ThreatExMultiplier { get; set; }
        public int WoFInitialChance { get; set; }
        public int WoFWheelMaxRot { get; set; }
        public int WoFSpinFee { get; set; }
        public float GlobalGoldRewardCoeff { get; set; }
        public float TeamScoreDptoApRatio { get; set; }
        public int MfWinStreakExpRange { get; set; }
        public int MfPvPIterExpRange { get; set; }
        public int MfTeamScoreIterExpFactByPercent { get; set; }
        public int MfDaysActiveBeforeMax { get; set; }
        public int MfDaysActiveBeforeMin { get; set; }
        public float MaxTeamScore { get; set; }
        public float MaxPvPScore { get; set; }
        public float AttackPositionChangeDistance { get; set; }
        public float SkillTickFactor { get; set; }
        public int MaxEnergy { get; set; }
        public float AdSalesOfferCheckTime { get; set; }
        public float AdSalesOfferFrequencyTime { get; set; }
        public int MfRemoveLastMatches { get; set; }
        public int MfPvPDailyMatchupLimit { get; set; }
        public float MfAIDiffCoefficient { get; set; }
        public int GuildCreateFee { get; set; }
        public float CrystalsPerUpgradeMinute { get; set; }
        public int PvPPlayerTimeoutDuration { get; set; }
        /// <summary>
        /// These three gem-related arrays (Int32, Int32 and float) are independent, with a single
        /// Int32 between the first two. Their lengths are not tied together anywhere in this class.
        /// </summary>
        public int[] VaultItemUpgradeGemPrices { get; set; }
        public int VaultItemUpgradeGemMaxLimit { get; set; }
        public int[] VaultPrepareItemUpgradeGemDurations { get; set; }
        public float[] VaultItemUpgradeGemChances { get; set; }
        public float PvPHealthBoostMultiplier { get; set; }
        public int SpecialRewardRepickCost { get; set; }
        public int SpecialItemsSellCost { get; set; }
        public int MaxNumberOfGuildMembers { get; set; }
        public int YangChestTimeMultiplier { get; set; }
        public int YangChestUpperTimeLimit { get; set; }
        /// <summary>
        /// The count array and the chance array are stored separately, so their lengths are not
        /// required to match here.
        /// </summary>
        public int[] MapProgressDropItemCounts { get; set; }
        public float[] MapProgressDropItemChances { get; set; }
        public float UpgradeSkillGoldMultiplier { get; set; }
        public int PvPTotalBattleTime { get; set; }
        public int PvPStartDoubleDamageTime { get; set; }
        public float PvPDoubleDamageMultiplier { get; set; }
        /// <summary>
        /// This is the last array in the layout, and only ResetPvPLeaderboardDayPeriod follows it.
        /// </summary>
        public int[] InfiniteEnergyHours { get; set; }
        /// <summary>
        /// Final value in the block. A new setting appended after it must be added at the end of
        /// both Serialize and Deserialize, so the positions of all existing values stay the same.
        /// </summary>
        public int ResetPvPLeaderboardDayPeriod { get; set; }

        /// <summary>
        /// Builds the block in a fresh ByteStream, so the returned bytes hold only this object's
        /// values, in declaration order.
        /// </summary>
        public byte[] Serialize()
        {
            var bs = new ByteStream();
            // The layout starts with two floats and then six Int32 values.
            bs.AddFloat(BattleAttackRangeMapScaleCoefficient);
            bs.AddFloat(BattleMovementMapScaleCoefficient);
            bs.AddInt32(FacebookUserBonusCredits);
            bs.AddInt32(HeroEnergyDeductionAmount);
            bs.AddInt32(HeroMaxAchievableUpgradeDifferenceThreshold);
            bs.AddInt32(HeroMaxNumberOfAvailablePartySlots);
            bs.AddInt32(HeroSkillResetCostCrystal);
            bs.AddInt32(HeroSkillResetCostGold);
            bs.AddFloat(MapEndXAxis);
            bs.AddFloat(MapEndYAxis);
            bs.AddInt32(MapMaximumAchievableScore);
            bs.AddInt32(MapMaximumDifficultyLevel);
            bs.AddInt32(MapMaximumGoldRewardForStage);
            bs.AddInt32(MapMaximumNumberOfMaps);
            bs.AddFloat(MapStartXAxis);
            bs.AddFloat(MapStartYAxis);
            bs.AddInt32(MapStartingDifficultyLevel);
            bs.AddInt32(MapStartingNumberOfMaps);
            bs.AddInt32(MaxItemUpgradeCount);
            bs.AddInt32(MaxNbOfArmoryShopSlots);
            bs.AddInt32(MaxNbOfGearSlots);
            bs.AddInt32(MaxNbOfInventorySlots);
            bs.AddInt32(MaxNbOfRequiredScoreDifference);
            bs.AddInt32(MaxNbOfSkillUpgrades);
            bs.AddInt32(MinNbOfRequiredHeroLevelDifference);
            bs.AddInt32(MinNbOfRequiredPartyMembers);
            // After this first array, every later value sits at an offset that depends on the
            // array's encoded length. Values past this point can only be reached by reading in
            // order.
            bs.AddInt32Array(NormalDistributionChances);
            bs.AddInt32(RankingListItemRange);
            bs.AddFloat(SellToBuyPriceCutRatio);
            // Four float arrays in a row: team A X, team A Y, team B X, team B Y. Deserialize
            // assigns them in the same order, so swapping two of these calls on one side only
            // would silently swap the positions.
            bs.AddFloatArray(TeamAStartingHeroXPositions);
            bs.AddFloatArray(TeamAStartingHeroYPositions);
            bs.AddFloatArray(TeamBStartingHeroXPositions);
            bs.AddFloatArray(TeamBStartingHeroYPositions);
            bs.AddInt32(UserRenewShopCostMultiplier);
            bs.AddInt32(UserRenewShopItemsCoolDown);
            bs.AddInt32(VaultExpandInventoryPriceCrystalMultiplier);
            bs.AddInt32(VaultExpandInventoryPriceGoldMultiplier);
            bs.AddInt32(VaultInventoryUpgradeStepSize);
            bs.AddInt32(VaultItemUpgradeCostMultiplierCrystal);
            bs.AddInt32(VaultItemUpgradeCostMultiplierGold);
            bs.AddFloatArray(VaultItemUpgradeProbabilityScale);
            bs.AddInt32(CrystalToGoldExchangeRate);
            bs.AddInt32(EnergyGiftReward);
            bs.AddInt32(FacebookPostEnergyReward);
            bs.AddInt32(MinRankBeforeDemotion);
            bs.AddInt32(Energy50Cost);
            bs.AddInt32(Energy100Cost);
            bs.AddFloat(CrystalsPerEnergy);
            bs.AddInt32(ThreatInitialValue);
            bs.AddInt32(ThreatIncrementFactor);
            bs.AddFloat(ThreatExMultiplier);
            bs.AddInt32(WoFInitialChance);
            bs.AddInt32(WoFWheelMaxRot);
            bs.AddInt32(WoFSpinFee);
            bs.AddFloat(GlobalGoldRewardCoeff);
            bs.AddFloat(TeamScoreDptoApRatio);
            bs.AddInt32(MfWinStreakExpRange);
            bs.AddInt32(MfPvPIterExpRange);
            bs.AddInt32(MfTeamScoreIterExpFactByPercent);
            bs.AddInt32(MfDaysActiveBeforeMax);
            bs.AddInt32(MfDaysActiveBeforeMin);
            bs.AddFloat(MaxTeamScore);
            bs.AddFloat(MaxPvPScore);
            bs.AddFloat(AttackPositionChangeDistance);
            bs.AddFloat(SkillTickFactor);
            bs.AddInt32(MaxEnergy);
            bs.AddFloat(AdSalesOfferCheckTime);
            bs.AddFloat(AdSalesOfferFrequencyTime);
            bs.AddInt32(MfRemoveLastMatches);
            bs.AddInt32(MfPvPDailyMatchupLimit);
            bs.AddFloat(MfAIDiffCoefficient);
            bs.AddInt32(GuildCreateFee);
            bs.AddFloat(CrystalsPerUpgradeMinute);
            bs.AddInt32(PvPPlayerTimeoutDuration);
            // The order is Int32 array, Int32, Int32 array, then float array. The lone Int32 must
            // stay between the two Int32 arrays on both sides.
            bs.AddInt32Array(VaultItemUpgradeGemPrices);
            bs.AddInt32(VaultItemUpgradeGemMaxLimit);
            bs.AddInt32Array(VaultPrepareItemUpgradeGemDurations);
            bs.AddFloatArray(VaultItemUpgradeGemChances);
            bs.AddFloat(PvPHealthBoostMultiplier);
            bs.AddInt32(SpecialRewardRepickCost);
            bs.AddInt32(SpecialItemsSellCost);
            bs.AddInt32(MaxNumberOfGuildMembers);
            bs.AddInt32(YangChestTimeMultiplier);
            bs.AddInt32(YangChestUpperTimeLimit);
            bs.AddInt32Array(MapProgressDropItemCounts);
            bs.AddFloatArray(MapProgressDropItemChances);
            bs.AddFloat(UpgradeSkillGoldMultiplier);
            bs.AddInt32(PvPTotalBattleTime);
            bs.AddInt32(PvPStartDoubleDamageTime);
            bs.AddFloat(PvPDoubleDamageMultiplier);
            bs.AddInt32Array(InfiniteEnergyHours);
            bs.AddInt32(ResetPvPLeaderboardDayPeriod);
            // Returns the bytes written above. Other types in this library append such results to
            // an outer stream with AddBytes.
            return bs.ToArray();
        }

        /// <summary>
        /// Reads in exactly the order Serialize writes. Because this class writes no tags, a
        /// missing, extra or mistyped read goes undetected and shifts every value after it.
        /// </summary>
        public void Deserialize(ByteStream bs)
        {
            // Reading begins at the stream's current position, so the caller must not have
            // consumed any of this block beforehand.
            BattleAttackRangeMapScaleCoefficient = bs.GetFloat();
            BattleMovementMapScaleCoefficient = bs.GetFloat();
            FacebookUserBonusCredits = bs.GetInt32();
            HeroEnergyDeductionAmount = bs.GetInt32();
            HeroMaxAchievableUpgradeDifferenceThreshold = bs.GetInt32();
            HeroMaxNumberOfAvailablePartySlots = bs.GetInt32();
            HeroSkillResetCostCrystal = bs.GetInt32();
            HeroSkillResetCostGold = bs.GetInt32();
            MapEndXAxis = bs.GetFloat();
            MapEndYAxis = bs.GetFloat();
            MapMaximumAchievableScore = bs.GetInt32();
            MapMaximumDifficultyLevel = bs.GetInt32();
            MapMaximumGoldRewardForStage = bs.GetInt32();
            MapMaximumNumberOfMaps = bs.GetInt32();
            MapStartXAxis = bs.GetFloat();
            MapStartYAxis = bs.GetFloat();
            MapStartingDifficultyLevel = bs.GetInt32();
            MapStartingNumberOfMaps = bs.GetInt32();
            MaxItemUpgradeCount = bs.GetInt32();
            MaxNbOfArmoryShopSlots = bs.GetInt32();
            MaxNbOfGearSlots = bs.GetInt32();
            MaxNbOfInventorySlots = bs.GetInt32();
            MaxNbOfRequiredScoreDifference = bs.GetInt32();
            MaxNbOfSkillUpgrades = bs.GetInt32();
            MinNbOfRequiredHeroLevelDifference = bs.GetInt32();
            MinNbOfRequiredPartyMembers = bs.GetInt32();
            // The length comes from the stream, so resizing this array on the writing side needs
            // no change here.
            NormalDistributionChances = bs.GetInt32Array();
            RankingListItemRange = bs.GetInt32();
            SellToBuyPriceCutRatio = bs.GetFloat();
            // The four position arrays are assigned in the same sequence Serialize writes them.
            TeamAStartingHeroXPositions = bs.GetFloatArray();
            TeamAStartingHeroYPositions = bs.GetFloatArray();
            TeamBStartingHeroXPositions = bs.GetFloatArray();
            TeamBStartingHeroYPositions = bs.GetFloatArray();
            UserRenewShopCostMultiplier = bs.GetInt32();
            UserRenewShopItemsCoolDown = bs.GetInt32();
            VaultExpandInventoryPriceCrystalMultiplier = bs.GetInt32();
            VaultExpandInventoryPriceGoldMultiplier = bs.GetInt32();
            VaultInventoryUpgradeStepSize = bs.GetInt32();
            VaultItemUpgradeCostMultiplierCrystal = bs.GetInt32();
            VaultItemUpgradeCostMultiplierGold = bs.GetInt32();
            VaultItemUpgradeProbabilityScale = bs.GetFloatArray();
            CrystalToGoldExchangeRate = bs.GetInt32();
            EnergyGiftReward = bs.GetInt32();
            FacebookPostEnergyReward = bs.GetInt32();
            MinRankBeforeDemotion = bs.GetInt32();
            Energy50Cost = bs.GetInt32();
            Energy100Cost = bs.GetInt32();
            CrystalsPerEnergy = bs.GetFloat();
            ThreatInitialValue = bs.GetInt32();
            ThreatIncrementFactor = bs.GetInt32();
            ThreatExMultiplier = bs.GetFloat();
            WoFInitialChance = bs.GetInt32();
            WoFWheelMaxRot = bs.GetInt32();
            WoFSpinFee = bs.GetInt32();
            GlobalGoldRewardCoeff = bs.GetFloat();
            TeamScoreDptoApRatio = bs.GetFloat();
            MfWinStreakExpRange = bs.GetInt32();
            MfPvPIterExpRange = bs.GetInt32();
            MfTeamScoreIterExpFactByPercent = bs.GetInt32();
            MfDaysActiveBeforeMax = bs.GetInt32();
            MfDaysActiveBeforeMin = bs.GetInt32();
            MaxTeamScore = bs.GetFloat();
            MaxPvPScore = bs.GetFloat();
            AttackPositionChangeDistance = bs.GetFloat();
            SkillTickFactor = bs.GetFloat();
            MaxEnergy = bs.GetInt32();
            AdSalesOfferCheckTime = bs.GetFloat();
            AdSalesOfferFrequencyTime = bs.GetFloat();
            MfRemoveLastMatches = bs.GetInt32();
            MfPvPDailyMatchupLimit = bs.GetInt32();
            MfAIDiffCoefficient = bs.GetFloat();
            GuildCreateFee = bs.GetInt32();
            CrystalsPerUpgradeMinute = bs.GetFloat();
            PvPPlayerTimeoutDuration = bs.GetInt32();
            // The gem arrays and the Int32 between them are read in the same slots Serialize uses.
            VaultItemUpgradeGemPrices = bs.GetInt32Array();
            VaultItemUpgradeGemMaxLimit = bs.GetInt32();
            VaultPrepareItemUpgradeGemDurations = bs.GetInt32Array();
            VaultItemUpgradeGemChances = bs.GetFloatArray();
            PvPHealthBoostMultiplier = bs.GetFloat();
            SpecialRewardRepickCost = bs.GetInt32();
            SpecialItemsSellCost = bs.GetInt32();
            MaxNumberOfGuildMembers = bs.GetInt32();
            YangChestTimeMultiplier = bs.GetInt32();
            YangChestUpperTimeLimit = bs.GetInt32();
            MapProgressDropItemCounts = bs.GetInt32Array();
            MapProgressDropItemChances = bs.GetFloatArray();
            UpgradeSkillGoldMultiplier = bs.GetFloat();
            PvPTotalBattleTime = bs.GetInt32();
            PvPStartDoubleDamageTime = bs.GetInt32();
            PvPDoubleDamageMultiplier = bs.GetFloat();
            InfiniteEnergyHours = bs.GetInt32Array();
            // Last read of the block. Afterwards the stream is positioned just after it, so the
            // caller can go on reading whatever follows.
            ResetPvPLeaderboardDayPeriod = bs.GetInt32();
        }
    }
}

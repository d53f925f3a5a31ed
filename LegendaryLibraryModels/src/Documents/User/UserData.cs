/*
 * Holds a player's profile and turns it into a flat binary form through ByteStream and back again.
 * Serialize writes plain values, counted collections and nested IStreamable objects in a fixed
 * order, and Deserialize, which the stream constructor runs, reads them back in exactly that
 * order, so any field that is added or moved must change in both methods together. Each collection
 * is written as an Int32 count followed by its entries, and the nested objects such as
 * UserPvPData, UserItem, UserGuildInfo and the slot types write and read their own parts.
 * Serialize also swaps several null collections and slot objects on the instance for empty
 * defaults before it writes them. Static helpers encode and decode the completed-stage-task
 * dictionary, and one more encodes a game-options dictionary in the same layout Serialize uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.Notifications;

namespace LegendaryLibrary.Models.Documents.User {
    /// <summary>
    /// Only a stream constructor is declared, so C# generates no parameterless one and every
    /// UserData is built by reading a stream.
    /// </summary>
    public class UserData : IStreamable {

        /// <summary>
        /// Builds the profile straight from a stream; a failed read is passed on to the caller.
        /// </summary>
        public UserData(ByteStream bs) {
            Deserialize(bs);
        }

        public string UserId { get; set; }
        public string Name { get; set; }
        public int Energy { get; set; }
        public DateTime LastEnergyCalculationTime { get; set; }
        public int Gold { get; set; }
        public int Crystal { get; set; }
        public float Score { get; set; }
        public UserPvPData PvpData { get; set; }
        public int RenewShopCount { get; set; }
        /// <summary>
        /// Ids are written and read in list order, so their order survives a round trip.
        /// </summary>
        public List<int> UserStore { get; set; }
        public DateTime LastShopRenewalTime { get; set; }
        public int LastPlayedMapId { get; set; }
        public int MaxAchievedMapId { get; set; }
        public MapData.MapModes LastPlayedMapMode { get; set; }
        public MapData.MapModes MaxAchievedMapMode { get; set; }
        public DateTime RegisteredOn { get; set; }
        public DateTime LastLoggedOn { get; set; }
        public int ConsecutiveLogins { get; set; }
        public byte CurrentTutorialStep { get; set; }
        public int MaximumInventorySlotSize { get; set; }
        public int MaxAchievedCharacterLevel { get; set; }
        /// <summary>
        /// The Int32 key is written separately from the UserItem's own ItemId, and nothing here
        /// checks that the two agree.
        /// </summary>
        public Dictionary<int, UserItem> Inventory { get; set; }
        /// <summary>
        /// Maps a map id to a per-mode score table, and each mode is stored as a single byte.
        /// </summary>
        public Dictionary<int, Dictionary<MapData.MapModes, int>> StageScores { get; set; }
        public Dictionary<string, int> AchievementProgress { get; set; }
        public float PartyHeroLevelAverage { get; set; }
        public string PlatformUserID { get; set; }
        public int AchievementPoints { get; set; }
        public bool NotificationsEnabled { get; set; }
        public DateTime LastPaymentDate { get; set; }
        /// <summary>
        /// This and the next two dictionaries share one layout: a count, then a byte mode and an
        /// Int32 value for each entry.
        /// </summary>
        public Dictionary<MapData.MapModes, int> EternalFightScores { get; set; }
        public Dictionary<MapData.MapModes, int> EternalFightDurations { get; set; }
        public Dictionary<MapData.MapModes, int> MaxAchievedEternalFightWaves { get; set; }
        public PlatformTypes PlatformType { get; set; }
        public int WoFChance { get; set; }
        public int WoFFreeSpins { get; set; }
        public int WoFTotalSpins { get; set; }
        public int WoFWheelPos { get; set; }
        public int WoFDailySpin { get; set; }
        public DateTime LastWoFDailySpinDate { get; set; }
        public float TeamAttackPoints { get; set; }
        public float TeamDefensePoints { get; set; }
        public float TeamScore { get; set; }
        public bool IsMuted { get; set; }
        public DateTime MutedUntilDate { get; set; }
        public List<string> BlockList { get; set; }
        /// <summary>
        /// A null value is written as an empty string.
        /// </summary>
        public string LastLoggedOnIP { get; set; }
        /// <summary>
        /// Each option is stored as a byte key followed by a boolean.
        /// </summary>
        public Dictionary<UserGameOptions, bool> GameOptions { get; set; }
        public UserGuildInfo GuildInfo { get; set; }
        public UpgradeGemSlots UpgradeGemSlot { get; set; }
        public YangChestSlot YangChestSlot { get; set; }
        /// <summary>
        /// Maps a map key to a list of task indexes, and each index is one byte, so it is limited
        /// to 0 to 255.
        /// </summary>
        public Dictionary<int, List<byte>> CompletedStageTaskIndexes { get; set; }
        public InfiniteEnergySlot InfiniteEnergySlot { get; set; }

        /// <summary>
        /// The write order here is the wire format, and it matches Deserialize step by step.
        /// Because null collections and slots are replaced on this instance, calling Serialize can
        /// change the object it is called on.
        /// </summary>
        public byte[] Serialize() {
            ByteStream bs = new ByteStream();

            bs.AddString(UserId);
            bs.AddString(Name);
            bs.AddFloat(Score);
            // PvpData writes its own bytes at this point, and Deserialize reads them back at the
            // same position through UserPvPData(bs).
            bs.AddBytes(PvpData.Serialize());
            bs.AddInt32(Gold);
            bs.AddInt32(Crystal);
            bs.AddDateTime(RegisteredOn);
            bs.AddDateTime(LastLoggedOn);
            bs.AddInt32(ConsecutiveLogins);
            // The count comes first so the reader knows how many ids follow. For example, [5, 9]
            // is written as 2, 5, 9.
            bs.AddInt32(UserStore.Count);
            foreach (int id in UserStore) {
                bs.AddInt32(id);
            }
            bs.AddInt32(MaxAchievedCharacterLevel);
            bs.AddInt32(MaximumInventorySlotSize);
            bs.AddByte((byte)MaxAchievedMapMode);
            bs.AddInt32(MaxAchievedMapId);
            // The null is replaced with an empty map before Count is read, so a missing score
            // table is written as a count of 0.
            if (StageScores == null) StageScores = new Dictionary<int, Dictionary<MapData.MapModes, int>>();
            bs.AddInt32(StageScores.Count);
            // Two levels of counts are written. For example, {7: {A: 120, B: 80}} becomes 1, 7, 2,
            // (byte)A, 120, (byte)B, 80.
            foreach (KeyValuePair<int, Dictionary<MapData.MapModes, int>> score in StageScores) {
                bs.AddInt32(score.Key);
                bs.AddInt32(score.Value.Count);
                foreach (KeyValuePair<MapData.MapModes, int> stageScore in score.Value) {
                    bs.AddByte((byte)stageScore.Key);
                    bs.AddInt32(stageScore.Value);
                }
            }
            bs.AddInt32(RenewShopCount);
            bs.AddDateTime(LastShopRenewalTime);
            if (Inventory == null) Inventory = new Dictionary<int, UserItem>();
            bs.AddInt32(Inventory.Count);
            // Each entry is written as its Int32 key followed by the item's ItemId and Level.
            foreach (KeyValuePair<int, UserItem> keyValuePair in Inventory) {
                bs.AddInt32(keyValuePair.Key);
                bs.AddBytes(keyValuePair.Value.Serialize());
            }
            bs.AddByte(CurrentTutorialStep);
            if (AchievementProgress == null) AchievementProgress = new Dictionary<string, int>();
            bs.AddInt32(AchievementProgress.Count);
            foreach (KeyValuePair<string, int> achievement in AchievementProgress) {
                bs.AddString(achievement.Key);
                bs.AddInt32(achievement.Value);
            }
            bs.AddInt32(Energy);
            bs.AddDateTime(LastEnergyCalculationTime);
            bs.AddInt32(LastPlayedMapId);
            bs.AddByte((byte)LastPlayedMapMode);
            bs.AddFloat(PartyHeroLevelAverage);
            bs.AddString(PlatformUserID);
            bs.AddInt32(AchievementPoints);
            bs.AddBoolean(NotificationsEnabled);
            bs.AddDateTime(LastPaymentDate);
            // A null dictionary is written as count 0, and after Deserialize it comes back as an
            // empty dictionary.
            if (EternalFightScores == null) EternalFightScores = new Dictionary<MapData.MapModes, int>();
            bs.AddInt32(EternalFightScores.Count);
            foreach (KeyValuePair<MapData.MapModes, int> fightScore in EternalFightScores) {
                bs.AddByte((byte)fightScore.Key);
                bs.AddInt32(fightScore.Value);
            }
            if (EternalFightDurations == null) EternalFightDurations = new Dictionary<MapData.MapModes, int>();
            bs.AddInt32(EternalFightDurations.Count);
            foreach (KeyValuePair<MapData.MapModes, int> duration in EternalFightDurations) {
                bs.AddByte((byte)duration.Key);
                bs.AddInt32(duration.Value);
            }
            if (MaxAchievedEternalFightWaves == null) MaxAchievedEternalFightWaves = new Dictionary<MapData.MapModes, int>();
            bs.AddInt32(MaxAchievedEternalFightWaves.Count);
            foreach (KeyValuePair<MapData.MapModes, int> maxDuration in MaxAchievedEternalFightWaves) {
                bs.AddByte((byte)maxDuration.Key);
                bs.AddInt32(maxDuration.Value);
            }
            bs.AddByte((byte)PlatformType);
            bs.AddInt32(WoFChance);
            bs.AddInt32(WoFFreeSpins);
            bs.AddInt32(WoFTotalSpins);
            bs.AddInt32(WoFWheelPos);
            bs.AddInt32(WoFDailySpin);
            bs.AddDateTime(LastWoFDailySpinDate);
            bs.AddFloat(TeamAttackPoints);
            bs.AddFloat(TeamDefensePoints);
            bs.AddFloat(TeamScore);
            bs.AddBoolean(IsMuted);
            bs.AddDateTime(MutedUntilDate);
            if (BlockList == null) BlockList = new List<string>();
            bs.AddInt32(BlockList.Count);
            foreach (string blockedUserId in BlockList) {
                bs.AddString(blockedUserId);
            }
            // Writing an empty string keeps the field present in the stream, so the reader's
            // GetString at this position still lines up.
            bs.AddString(LastLoggedOnIP ?? "");

            if (GameOptions == null) GameOptions = new Dictionary<UserGameOptions, bool>();
            bs.AddInt32(GameOptions.Count);
            foreach (KeyValuePair<UserGameOptions, bool> gameOption in GameOptions) {
                bs.AddByte((byte)gameOption.Key);
                bs.AddBoolean(gameOption.Value);
            }
            // The default has an empty id and name, Peon rank and the current UTC time, so a
            // profile with no guild info gets a JoinedAt stamped when it is serialized.
            if (GuildInfo == null) GuildInfo = new UserGuildInfo();

            bs.AddBytes(GuildInfo.Serialize());

            if (UpgradeGemSlot == null) UpgradeGemSlot = new UpgradeGemSlots();

            bs.AddBytes(UpgradeGemSlot.Serialize());

            // The default slot has index -1 and the current UTC time as ClaimedAt.
            if (YangChestSlot == null) YangChestSlot = new YangChestSlot();

            bs.AddBytes(YangChestSlot.Serialize());

            if (CompletedStageTaskIndexes == null) CompletedStageTaskIndexes = new Dictionary<int, List<byte>>();

            // The helper writes the map count, then for each map its key, its index count and the
            // index bytes.
            bs.AddBytes(SerializeCompletedStageTaskIndexesDictionary(CompletedStageTaskIndexes));

            if (InfiniteEnergySlot == null) InfiniteEnergySlot = new InfiniteEnergySlot();

            bs.AddBytes(InfiniteEnergySlot.Serialize());

            return bs.ToArray();
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them. A failed read is passed on to
        /// the caller, so no half-filled profile is returned.
        /// </summary>
        public void Deserialize(ByteStream bs) {
            try {
                // Collections are reset first, so a reused instance does not keep entries from an
                // earlier read.
                UserStore = new List<int>();
                StageScores = new Dictionary<int, Dictionary<MapData.MapModes, int>>();
                // This empty dictionary is replaced by the helper's result when the nested reads
                // finish.
                CompletedStageTaskIndexes = new Dictionary<int, List<byte>>();
                Inventory = new Dictionary<int, UserItem>();
                AchievementProgress = new Dictionary<string, int>();
                EternalFightScores = new Dictionary<MapData.MapModes, int>();
                EternalFightDurations = new Dictionary<MapData.MapModes, int>();
                MaxAchievedEternalFightWaves = new Dictionary<MapData.MapModes, int>();
                BlockList = new List<string>();
                GameOptions = new Dictionary<UserGameOptions, bool>();

                UserId = bs.GetString();
                Name = bs.GetString();
                Score = bs.GetFloat();
                // The nested reader consumes exactly the bytes that UserPvPData.Serialize wrote at
                // this point.
                PvpData = new UserPvPData(bs);
                Gold = bs.GetInt32();
                Crystal = bs.GetInt32();
                RegisteredOn = bs.GetDateTime();
                LastLoggedOn = bs.GetDateTime();
                ConsecutiveLogins = bs.GetInt32();
                // A count of zero or less runs no iterations, so the list stays empty.
                int userStoreItemCount = bs.GetInt32();
                for (int i = 0; i < userStoreItemCount; i++) {
                    UserStore.Add(bs.GetInt32());
                }
                MaxAchievedCharacterLevel = bs.GetInt32();
                MaximumInventorySlotSize = bs.GetInt32();
                MaxAchievedMapMode = (MapData.MapModes)bs.GetByte();
                MaxAchievedMapId = bs.GetInt32();
                int mapsCount = bs.GetInt32();
                for (int i = 0; i < mapsCount; i++) {
                    int mapID = bs.GetInt32();
                    // Dictionary.Add throws ArgumentException if a map id appears twice in the
                    // stream.
                    StageScores.Add(mapID, new Dictionary<MapData.MapModes, int>());
                    int scoreCounts = bs.GetInt32();
                    for (int j = 0; j < scoreCounts; j++) {
                        // C# evaluates arguments left to right, so the byte mode is read before
                        // the Int32 score, which matches the write order. A mode that repeats
                        // within one map throws.
                        StageScores[mapID].Add((MapData.MapModes)bs.GetByte(), bs.GetInt32());
                    }
                }
                RenewShopCount = bs.GetInt32();
                LastShopRenewalTime = bs.GetDateTime();
                int inventoryItemCount = bs.GetInt32();
                for (int i = 0; i < inventoryItemCount; i++) {
                    // The key is read before UserItem(bs) consumes the item's two Int32 values,
                    // again because arguments are evaluated left to right.
                    Inventory.Add(bs.GetInt32(), new UserItem(bs));
                }
                CurrentTutorialStep = bs.GetByte();
                int achievementCount = bs.GetInt32();
                for (int i = 0; i < achievementCount; i++) {
                    // The string key is read before its Int32 progress value, and a repeated key
                    // throws.
                    AchievementProgress.Add(bs.GetString(), bs.GetInt32());
                }
                Energy = bs.GetInt32();
                LastEnergyCalculationTime = bs.GetDateTime();
                LastPlayedMapId = bs.GetInt32();
                LastPlayedMapMode = (MapData.MapModes)bs.GetByte();
                PartyHeroLevelAverage = bs.GetFloat();
                PlatformUserID = bs.GetString();
                AchievementPoints = bs.GetInt32();
                NotificationsEnabled = bs.GetBoolean();
                LastPaymentDate = bs.GetDateTime();
                int eternalFightScoresCount = bs.GetInt32();
                for (int i = 0; i < eternalFightScoresCount; i++) {
                    // Each entry is read as a byte mode and then an Int32, and a repeated mode
                    // throws.
                    EternalFightScores.Add((MapData.MapModes)bs.GetByte(), bs.GetInt32());
                }
                int eternalFightDurationsCount = bs.GetInt32();
                for (int i = 0; i < eternalFightDurationsCount; i++) {
                    EternalFightDurations.Add((MapData.MapModes)bs.GetByte(), bs.GetInt32());
                }
                int maxAchievedEternalFightDurationsCount = bs.GetInt32();
                for (int i = 0; i < maxAchievedEternalFightDurationsCount; i++) {
                    MaxAchievedEternalFightWaves.Add((MapData.MapModes)bs.GetByte(), bs.GetInt32());
                }
                PlatformType = (PlatformTypes)bs.GetByte();
                WoFChance = bs.GetInt32();
                WoFFreeSpins = bs.GetInt32();
                WoFTotalSpins = bs.GetInt32();
                WoFWheelPos = bs.GetInt32();
                WoFDailySpin = bs.GetInt32();
                LastWoFDailySpinDate = bs.GetDateTime();
                TeamAttackPoints = bs.GetFloat();
                TeamDefensePoints = bs.GetFloat();
                TeamScore = bs.GetFloat();
                IsMuted = bs.GetBoolean();
                MutedUntilDate = bs.GetDateTime();
                int blockListCount = bs.GetInt32();
                for (int i = 0; i < blockListCount; i++) {
                    BlockList.Add(bs.GetString());
                }
                // A profile that had a null IP when it was written reads back the empty string
                // that Serialize put in its place.
                LastLoggedOnIP = bs.GetString();
                int gameOptionsCount = bs.GetInt32();
                for (int i = 0; i < gameOptionsCount; i++) {
                    GameOptions.Add((UserGameOptions)bs.GetByte(), bs.GetBoolean());
                }

                // These five nested reads must stay in the same order as the AddBytes calls at the
                // end of Serialize, or every later read starts at the wrong offset.
                GuildInfo = new UserGuildInfo(bs);
                UpgradeGemSlot = new UpgradeGemSlots(bs);
                YangChestSlot = new YangChestSlot(bs);
                CompletedStageTaskIndexes = DeserializeCompletedStageTaskIndexesDictionary(bs);
                InfiniteEnergySlot = new InfiniteEnergySlot(bs);
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Produces the same count-then-pairs layout that Serialize writes for GameOptions. For
        /// example, {X: true} becomes 1, (byte)X, true.
        /// </summary>
        public static byte[] SerializeUserOptions(Dictionary<UserGameOptions, bool> dictionary) {
            var bs = new ByteStream();

            bs.AddInt32(dictionary.Count);
            foreach (KeyValuePair<UserGameOptions, bool> item in dictionary) {
                bs.AddByte((byte)item.Key);
                bs.AddBoolean(item.Value);
            }

            return bs.ToArray();
        }

        /// <summary>
        /// For example, {3: [0, 2]} is written as 1, 3, 2, 0, 2: the key count, the map key, the
        /// index count, then each index byte.
        /// </summary>
        static byte[] SerializeCompletedStageTaskIndexesDictionary(Dictionary<int, List<byte>> completedStageTaskIndexesDictionary) {
            var bs = new ByteStream();

            bs.AddInt32(completedStageTaskIndexesDictionary.Count);
            foreach (KeyValuePair<int, List<byte>> item in completedStageTaskIndexesDictionary) {
                bs.AddInt32(item.Key);
                bs.AddInt32(item.Value.Count);
                foreach (byte index in item.Value) {
                    bs.AddByte(index);
                }
            }

            return bs.ToArray();
        }

        /// <summary>
        /// Mirrors the writer above and always returns a new dictionary. A count of zero gives an
        /// empty one, and a map key that repeats makes Add throw.
        /// </summary>
        static Dictionary<int, List<byte>> DeserializeCompletedStageTaskIndexesDictionary(ByteStream bs) {
            var dictionary = new Dictionary<int, List<byte>>();

            int totalKeyCount = bs.GetInt32();
            for (int i = 0; i < totalKeyCount; i++) {
                int mapKey = bs.GetInt32();
                var completedTaskIndexList = new List<byte>();

                int totalValueCount = bs.GetInt32();
                for (int j = 0; j < totalValueCount; j++) {
                    completedTaskIndexList.Add(bs.GetByte());
                }

                dictionary.Add(mapKey, completedTaskIndexList);
            }

            return dictionary;
        }
    }
}

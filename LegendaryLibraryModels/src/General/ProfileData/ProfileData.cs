/*
 * Holds a player's public profile: map progress, per-stage and Eternal Fight records, hero
 * summaries, PvP and PvE stats, and guild data. Serialize writes every field in one fixed order
 * and Deserialize reads them back in the same order, so a new field must be added at the same
 * position in both. Nested objects write their own bytes and are read back through their
 * ByteStream constructors. Serialize replaces null collections and nested objects with empty ones
 * on the instance itself, so after a call none of those members is null.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.ProfileData
{
    public class ProfileData : IStreamable
    {
        public string UserID { get; set; }
        public string Name { get; set; }
        public int LastPlayedMapId { get; set; }
        public int MaxAchievedMapId { get; set; }
        public MapModes LastPlayedMapMode { get; set; }
        public MapModes MaxAchievedMapMode { get; set; }
        public UserPvPData PvpData { get; set; }

        /// <summary>
        /// Highest score on a stage is stored
        /// key: StageId
        /// value: score per map mode
        /// </summary>
        public Dictionary<int, Dictionary<MapModes, int>> StageScores { get; set; }
        
        /// <summary>
        /// Average Hero Level in the last used party
        /// </summary>
        public float PartyHeroLevelAverage { get; set; }

        /// <summary>
        /// Highest Eternal Fight score record
        /// key: MapMode-Eternal Mode
        /// value: score
        /// </summary>
        public Dictionary<MapModes, int> EternalFightScores { get; set; }

        /// <summary>
        /// Max duration of eternal fight
        /// key: mapmode
        /// value: duration
        /// </summary>
        public Dictionary<MapModes, int> EternalFightDurations { get; set; }

        /// <summary>
        /// Max achievement of eternal fight
        /// key: mapmode
        /// value: wave id
        /// </summary>
        public Dictionary<MapModes, int> MaxAchievedEternalFightWaves { get; set; }

        /// <summary>
        /// Lightweight descriptions of each user's hero
        /// </summary>
        public Dictionary<int, HeroSummary> HeroSummaries { get; set; }

        public int AchievementPoints { get; set; }
        /// <summary>
        /// Choose whatever you want
        /// </summary>
        public Dictionary<string, string> ExtendedProfileData { get; set; }

        /// <summary>
        /// PvP Stats
        /// </summary>
        public int MaxDamagePvP { get; set; }
        public int MaxHealPvP { get; set; }
        public int MostUsedSkillPvP { get; set; }
        public CharacterTypes MostUsedHeroPvP { get; set; }
        public int KilledEnemyCountPvP { get; set; }

        /// <summary>
        /// PvE Stats
        /// </summary>
        public int MaxDamage { get; set; }
        public int MaxHeal { get; set; }
        public int MostUsedSkill { get; set; }
        public CharacterTypes MostUsedHero { get; set; }
        public int KilledEnemyCount { get; set; }
        
        public string PlatformUserID { get; set; }

        /// <summary>
        /// Hero Type with highest level
        /// </summary>
        public CharacterTypes HighestLevelHero { get; set; }

        public bool IsAccountDeleted { get; set; }
        
        /// <summary>
        /// Average of current pvp scores of each hero in the last used party
        /// </summary>
        public float TeamScore { get; set; }

        /// <summary>
        /// User's guild summary
        /// </summary>
        public GuildSummary GuildSummary { get; set; }

        /// <summary>
        /// Guild-based user information
        /// </summary>
        public UserGuildInfo UserGuildInfo { get; set; }

        /// <summary>
        /// Leaves every collection and nested object null. Serialize fills them with defaults when
        /// it runs, and Deserialize replaces them.
        /// </summary>
        public ProfileData()
        {
        }

        /// <summary>
        /// Builds the profile directly from the stream, consuming the bytes in the order Serialize
        /// wrote them.
        /// </summary>
        public ProfileData(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddString(UserID);
            bs.AddString(Name);
            bs.AddInt32(LastPlayedMapId);
            bs.AddInt32(MaxAchievedMapId);
            bs.AddByte((byte)LastPlayedMapMode);
            bs.AddByte((byte)MaxAchievedMapMode);
            // A missing PvpData is replaced by a default one, because Deserialize constructs a
            // UserPvPData from the stream on every read and must find its bytes.
            if (PvpData == null)
                PvpData = new UserPvPData();
            bs.AddBytes(PvpData.Serialize());
            if (StageScores == null)
                StageScores = new Dictionary<int, Dictionary<MapModes, int>>();
            // Stage scores are written as nested sections: the stage count, then for each stage
            // its id, a mode count and mode-byte/score pairs. For example, {3: {modeX: 500}}
            // writes 1, 3, 1, the byte for modeX, 500.
            bs.AddInt32(StageScores.Count);
            foreach (var stageScores in StageScores)
            {
                bs.AddInt32(stageScores.Key);
                bs.AddInt32(stageScores.Value.Count);
                foreach (var modeScore in stageScores.Value)
                {
                    bs.AddByte((byte)modeScore.Key);
                    bs.AddInt32(modeScore.Value);
                }
            }
            bs.AddFloat(PartyHeroLevelAverage);
            if (EternalFightScores == null)
                EternalFightScores = new Dictionary<MapModes, int>();
            // The three Eternal Fight maps share one layout: a count, then one mode byte and one
            // int per entry. An empty map writes only a count of 0.
            bs.AddInt32(EternalFightScores.Count);
            foreach (var eternalFightScore in EternalFightScores)
            {
                bs.AddByte((byte) eternalFightScore.Key);
                bs.AddInt32(eternalFightScore.Value);
            }
            if (EternalFightDurations == null)
                EternalFightDurations = new Dictionary<MapModes, int>();
            bs.AddInt32(EternalFightDurations.Count);
            foreach (var i in EternalFightDurations)
            {
                bs.AddByte((byte) i.Key);
                bs.AddInt32(i.Value);
            }
            if (MaxAchievedEternalFightWaves == null)
                MaxAchievedEternalFightWaves = new Dictionary<MapModes, int>();
            bs.AddInt32(MaxAchievedEternalFightWaves.Count);
            foreach (var i in MaxAchievedEternalFightWaves)
            {
                bs.AddByte((byte) i.Key);
                bs.AddInt32(i.Value);
            }
            if (HeroSummaries == null)
                HeroSummaries = new Dictionary<int, HeroSummary>();
            bs.AddInt32(HeroSummaries.Count);
            foreach (var summary in HeroSummaries)
            {
                bs.AddInt32(summary.Key);
                // Each HeroSummary writes its own bytes after its int key. Deserialize reads the
                // key and then hands the stream to the HeroSummary constructor.
                bs.AddBytes(summary.Value.Serialize());
            }
            bs.AddInt32(AchievementPoints);
            if (ExtendedProfileData == null)
                ExtendedProfileData = new Dictionary<string, string>();
            // Extended data is written as a count followed by key/value string pairs, key first.
            bs.AddInt32(ExtendedProfileData.Count);
            foreach (var keyValuePair in ExtendedProfileData)
            {
                bs.AddString(keyValuePair.Key);
                bs.AddString(keyValuePair.Value);
            }
            // The stat block runs PvP fields first, then PvE fields in the same shape, with each
            // hero type stored as one byte.
            bs.AddInt32(MaxDamagePvP);
            bs.AddInt32(MaxHealPvP);
            bs.AddInt32(MostUsedSkillPvP);
            bs.AddByte((byte)MostUsedHeroPvP);
            bs.AddInt32(KilledEnemyCountPvP);
            bs.AddInt32(MaxDamage);
            bs.AddInt32(MaxHeal);
            bs.AddInt32(MostUsedSkill);
            bs.AddByte((byte)MostUsedHero);
            bs.AddInt32(KilledEnemyCount);
            // A null PlatformUserID is written as an empty string, so after a round trip it is
            // read back as that empty string rather than null.
            bs.AddString(!string.IsNullOrEmpty(PlatformUserID)?PlatformUserID:string.Empty);
            bs.AddByte((byte) HighestLevelHero);
            bs.AddBoolean(IsAccountDeleted);
            bs.AddFloat(TeamScore);
            // Guild members are written last, and defaults stand in for nulls because Deserialize
            // reads both objects unconditionally.
            if (GuildSummary == null)
                GuildSummary = new GuildSummary();
            bs.AddBytes(GuildSummary.Serialize());
            if (UserGuildInfo == null)
                UserGuildInfo = new UserGuildInfo();
            bs.AddBytes(UserGuildInfo.Serialize());
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            // Every collection is created fresh before any read, so data from an earlier
            // Deserialize on the same instance is dropped rather than merged.
            EternalFightDurations = new Dictionary<MapModes, int>();
            ExtendedProfileData = new Dictionary<string, string>();
            EternalFightScores = new Dictionary<MapModes, int>();
            ExtendedProfileData = new Dictionary<string, string>();
            MaxAchievedEternalFightWaves = new Dictionary<MapModes, int>();
            HeroSummaries = new Dictionary<int, HeroSummary>();
            StageScores = new Dictionary<int, Dictionary<MapModes, int>>();
            UserID = bs.GetString();
            Name = bs.GetString();
            LastPlayedMapId = bs.GetInt32();
            MaxAchievedMapId = bs.GetInt32();
            LastPlayedMapMode = (MapModes) bs.GetByte();
            MaxAchievedMapMode = (MapModes) bs.GetByte();
            PvpData = new UserPvPData(bs);
            var c = bs.GetInt32();
            for (var i = 0; i < c; i++)
            {
                var stageId = bs.GetInt32();
                // Dictionary.Add throws ArgumentException on a repeated stage id. Deserialization
                // then stops partway, with the fields read so far already set on the instance.
                StageScores.Add(stageId, new Dictionary<MapModes, int>());
                var c2 = bs.GetInt32();
                for (var j = 0; j < c2; j++)
                {
                    // C# evaluates arguments left to right, so the mode byte is read before its
                    // score, matching the write order. A repeated mode within one stage also makes
                    // Add throw.
                    StageScores[stageId].Add((MapModes) bs.GetByte(), bs.GetInt32());
                }
            }
            PartyHeroLevelAverage = bs.GetFloat();
            c = bs.GetInt32();
            for (var i = 0; i < c; i++)
            {
                // Each entry reads the mode byte and then the int, in argument order. A duplicated
                // mode throws, as it does for stage scores.
                EternalFightScores.Add((MapModes)bs.GetByte(), bs.GetInt32());
            }
            c = bs.GetInt32();
            for (var i = 0; i < c; i++)
            {
                EternalFightDurations.Add((MapModes)bs.GetByte(), bs.GetInt32());
            }
            c = bs.GetInt32();
            for (var i = 0; i < c; i++)
            {
                MaxAchievedEternalFightWaves.Add((MapModes) bs.GetByte(), bs.GetInt32());
            }
            c = bs.GetInt32();
            for (var i = 0; i < c; i++)
            {
                // The key int is read before the HeroSummary constructor consumes its own bytes,
                // by left-to-right argument evaluation.
                HeroSummaries.Add(bs.GetInt32(), new HeroSummary(bs));
            }
            AchievementPoints = bs.GetInt32();
            c = bs.GetInt32();
            for (var i = 0; i < c; i++)
            {
                // The key string is read before the value string. A repeated key makes Add throw.
                ExtendedProfileData.Add(bs.GetString(), bs.GetString());
            }
            MaxDamagePvP = bs.GetInt32();
            MaxHealPvP = bs.GetInt32();
            MostUsedSkillPvP = bs.GetInt32();
            MostUsedHeroPvP = (CharacterTypes)bs.GetByte();
            KilledEnemyCountPvP = bs.GetInt32();
            MaxDamage = bs.GetInt32();
            MaxHeal = bs.GetInt32();
            MostUsedSkill = bs.GetInt32();
            MostUsedHero = (CharacterTypes) bs.GetByte();
            KilledEnemyCount = bs.GetInt32();
            // This is the string written for PlatformUserID, which is empty rather than null when
            // the value was null or empty on write.
            PlatformUserID = bs.GetString();
            HighestLevelHero = (CharacterTypes) bs.GetByte();
            IsAccountDeleted = bs.GetBoolean();
            TeamScore = bs.GetFloat();
            // GuildSummary and UserGuildInfo are constructed from the stream on every read,
            // because Serialize writes both in every case.
            GuildSummary = new GuildSummary(bs);
            UserGuildInfo = new UserGuildInfo(bs);
        }
    }
}

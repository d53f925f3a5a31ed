/*
 * Carries PvE match statistics: heroes picked, per-skill use counts, peak damage and heal, and
 * enemy kills grouped by race and then by class. The constructor stamps StatUpdateType.PvEStat, so
 * StatUpdate.SerializeList writes the matching type byte before these bytes. Serialize and
 * Deserialize share one layout, with enums stored as single bytes and collections stored as a
 * count followed by their entries.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.CharacterData;
using static LegendaryLibrary.Models.General.CharacterData.Enemy;

namespace LegendaryLibrary.Models.General.ProfileData
{
    public class PvEStatUpdate : StatUpdate
    {
        public List<CharacterTypes> ChosenHeroes { get; set; }
        public Dictionary<int, int> SkillUsageCount { get; set; }
        public int MaxDamage { get; set; }
        public int MaxHeal { get; set; }
        public Dictionary<AIRaces, Dictionary<AIClasses, int>> EnemyKillCount { get; set; }

        /// <summary>
        /// All collections start empty, so a new instance can be filled with Add calls without null
        /// checks.
        /// </summary>
        public PvEStatUpdate()
        {
            StatUpdateType = StatUpdateType.PvEStat;
            ChosenHeroes = new List<CharacterTypes>();
            SkillUsageCount = new Dictionary<int, int>();
            MaxDamage = 0;
            MaxHeal = 0;
            EnemyKillCount = new Dictionary<AIRaces, Dictionary<AIClasses, int>>();
        }

        public sealed override byte[] Serialize()
        {
            var bs = new ByteStream();
            // Null collections are replaced on the instance before writing, so every section still
            // carries a count, which is 0 when empty.
            if (ChosenHeroes == null)
                ChosenHeroes = new List<CharacterTypes>();
            bs.AddInt32(ChosenHeroes.Count);
            foreach (var chosenHero in ChosenHeroes)
            {
                bs.AddByte((byte) chosenHero);
            }
            if (SkillUsageCount == null)
                SkillUsageCount = new Dictionary<int, int>();
            bs.AddInt32(SkillUsageCount.Count);
            foreach (var usageCount in SkillUsageCount)
            {
                bs.AddInt32(usageCount.Key);
                bs.AddInt32(usageCount.Value);
            }
            bs.AddInt32(MaxDamage);
            bs.AddInt32(MaxHeal);
            if (EnemyKillCount == null)
                EnemyKillCount = new Dictionary<AIRaces, Dictionary<AIClasses, int>>();
            bs.AddInt32(EnemyKillCount.Count);
            // Kill counts nest two levels: the race count, then for each race its byte, a class
            // count and class-byte/count pairs. For example, one race with two classes writes 1,
            // race, 2, class, n, class, m.
            foreach (var killCount in EnemyKillCount)
            {
                bs.AddByte((byte) killCount.Key);
                bs.AddInt32(killCount.Value.Count);
                foreach (var c in killCount.Value)
                {
                    bs.AddByte((byte) c.Key);
                    bs.AddInt32(c.Value);
                }
            }

            return bs.ToArray();
        }

        /// <summary>
        /// All failures, including duplicate-key ArgumentExceptions, are passed on to the caller.
        /// </summary>
        public sealed override void Deserialize(ByteStream bs)
        {
            try
            {
                // The collections are recreated on each call, so a second Deserialize on the same
                // instance does not merge with earlier data.
                ChosenHeroes = new List<CharacterTypes>();
                SkillUsageCount = new Dictionary<int, int>();
                EnemyKillCount = new Dictionary<AIRaces, Dictionary<AIClasses, int>>();
                var c = bs.GetInt32();
                for (var i = 0; i < c; i++)
                {
                    ChosenHeroes.Add((CharacterTypes)bs.GetByte());
                }
                c = bs.GetInt32();
                for (var i = 0; i < c; i++)
                {
                    // The skill id is read before its count by left-to-right argument evaluation.
                    // A repeated skill id makes Add throw.
                    SkillUsageCount.Add(bs.GetInt32(), bs.GetInt32());
                }
                MaxDamage = bs.GetInt32();
                MaxHeal = bs.GetInt32();
                c = bs.GetInt32();
                for (var i = 0; i < c; i++)
                {
                    var race = (AIRaces) bs.GetByte();
                    // A race repeated in the stream makes Add throw an ArgumentException. The
                    // class entries are then added through the indexer under the race key just
                    // inserted.
                    EnemyKillCount.Add(race, new Dictionary<AIClasses, int>());
                    var c2 = bs.GetInt32();
                    for (var j = 0; j < c2; j++)
                    {
                        EnemyKillCount[race].Add((AIClasses) bs.GetByte(), bs.GetInt32());
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }
}

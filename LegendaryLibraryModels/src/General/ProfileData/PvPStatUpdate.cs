/*
 * Carries PvP match statistics: heroes picked, per-skill use counts, peak damage and heal, and
 * kills counted per enemy hero type. Its layout matches PvEStatUpdate, except that kills form a
 * flat map from hero type to count.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.ProfileData
{
    /// <summary>
    /// No constructor here sets StatUpdateType, so it keeps the enum's default unless the caller
    /// sets it. StatUpdate.SerializeList picks the body to write from that value.
    /// </summary>
    public class PvPStatUpdate : StatUpdate
    {
        public List<CharacterTypes> ChosenHeroes { get; set; }
        public Dictionary<int, int> SkillUsageCount { get; set; }
        public int MaxDamage { get; set; }
        public int MaxHeal { get; set; }
        public Dictionary<CharacterTypes, int> EnemyKillCount { get; set; }

        public sealed override byte[] Serialize()
        {
            var bs = new ByteStream();
            if (ChosenHeroes == null)
                ChosenHeroes = new List<CharacterTypes>();
            bs.AddInt32(ChosenHeroes.Count);
            foreach (var chosenHero in ChosenHeroes)
            {
                bs.AddByte((byte)chosenHero);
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
            // A null kill map is replaced by an empty one, so the section is written as a count of
            // 0.
            if (EnemyKillCount == null)
                EnemyKillCount = new Dictionary<CharacterTypes, int>();
            bs.AddInt32(EnemyKillCount.Count);
            foreach (var killCount in EnemyKillCount)
            {
                bs.AddByte((byte)killCount.Key);
                bs.AddInt32(killCount.Value);
            }
            return bs.ToArray();
        }

        public sealed override void Deserialize(ByteStream bs)
        {
            // The collections are created before the try. If a read fails, they keep whatever
            // entries were added before the failure, and the exception still reaches the caller.
            ChosenHeroes = new List<CharacterTypes>();
            SkillUsageCount = new Dictionary<int, int>();
            EnemyKillCount = new Dictionary<CharacterTypes, int>();

            try
            {
                var c = bs.GetInt32();
                for (var i = 0; i < c; i++)
                {
                    ChosenHeroes.Add((CharacterTypes)bs.GetByte());
                }

                c = bs.GetInt32();
                for (var i = 0; i < c; i++)
                {
                    SkillUsageCount.Add(bs.GetInt32(), bs.GetInt32());
                }
                MaxDamage = bs.GetInt32();
                MaxHeal = bs.GetInt32();
                c = bs.GetInt32();
                for (var i = 0; i < c; i++)
                {
                    // The hero byte is read before its count by argument order. A repeated hero
                    // type makes Add throw.
                    EnemyKillCount.Add((CharacterTypes)bs.GetByte(), bs.GetInt32());
                }
            }
            catch
            {
                throw;
            }
        }
    }
}

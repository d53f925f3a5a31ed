/*
 * Converts one skill to and from a fixed byte layout through ByteStream. The constructor reads
 * fields straight from a stream at its current position, and Serialize writes the same fields in
 * the same order. Because exactly the written fields are read back, a Skill can sit inside a
 * larger stream with other data before or after it.
 */
using System;
using System.Linq;
using System.Text;

namespace LegendaryLibrary.Models.General.SkillData
{
    /// <summary>
    /// Field order is fixed, and Deserialize must mirror it exactly.
    /// </summary>
    public class Skill : IStreamable
    {
        /// <summary>
        /// The byte base type lets each value fit the single byte written for SkillType; None is
        /// the thirteenth member, value 12.
        /// </summary>
        public enum SkillTypes : byte { Self, CurrentTarget, ManuelTarget, Mass, AOE, LifeGain, Boost, Steal, DamageAllEnemies, HealAlly, DamageSingleEnemy, AttackBuff, None }

        public int SkillId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public SkillTypes SkillType { get; set; }
        public float CooldownTime { get; set; }
        public bool IsPassive { get; set; }
        public bool IsAvailable { get; set; }
        public float RemainingCooldown { get; set; }
        public int LevelRequirement { get; set; }
        public int LearnSkillGoldPrice { get; set; }

        /// <summary>
        /// The stream must be positioned at the skill's SkillId, and it is left just past
        /// LearnSkillGoldPrice.
        /// </summary>
        public Skill(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            bs.AddInt32(this.SkillId);
            bs.AddString(this.Name);
            bs.AddString(this.Description);
            bs.AddByte((byte)this.SkillType);
            bs.AddFloat(this.CooldownTime);
            // Both booleans are written back to back, so swapping them here but not in Deserialize
            // would exchange the values without any error.
            bs.AddBoolean(this.IsPassive);
            bs.AddBoolean(this.IsAvailable);
            bs.AddFloat(this.RemainingCooldown);
            bs.AddInt32(LevelRequirement);
            bs.AddInt32(LearnSkillGoldPrice);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            // A failed read is passed on to the caller, so no half-filled skill is returned.
            try
            {
                this.SkillId = bs.GetInt32();
                this.Name = bs.GetString();
                this.Description = bs.GetString();
                // The type is sent as one byte, matching the enum's byte base type.
                this.SkillType = (SkillTypes)bs.GetByte();
                this.CooldownTime = bs.GetFloat();
                this.IsPassive = bs.GetBoolean();
                this.IsAvailable = bs.GetBoolean();
                this.RemainingCooldown = bs.GetFloat();
                this.LevelRequirement = bs.GetInt32();
                this.LearnSkillGoldPrice = bs.GetInt32();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

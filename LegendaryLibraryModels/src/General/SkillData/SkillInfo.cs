/*
 * Describes a skill: its id, name and description, five flags marking which effect values apply,
 * two timing values, and one SkillEffectInfo for each of the Basic, Advanced and Ultimate tiers.
 * SkillEffectInfo holds two float modifiers, two Int64 time values and a repeat count. Both
 * classes fill themselves from a ByteStream on construction and write back in the same order.
 * DeserializeDictionary reads an Int32 count, then that many pairs of an Int32 key and a
 * SkillInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LegendaryLibrary.Models.General.SkillData
{
    public class SkillEffectInfo : IStreamable
    {
        public float EffectModifier1;
        public float EffectModifier2;

        public long Duration;
        public long Period;
        public int RepeatCount;

        public SkillEffectInfo(ByteStream bs)
        {
            Deserialize(bs);
        }


        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            bs.AddFloat(EffectModifier1);
            bs.AddFloat(EffectModifier2);
            bs.AddInt64(Duration);
            bs.AddInt64(Period);
            bs.AddInt32(RepeatCount);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            // A failed read is passed on to the caller, so a short stream gives an error.
            try
            {
                EffectModifier1 = bs.GetFloat();
                EffectModifier2 = bs.GetFloat();
                Duration = bs.GetInt64();
                Period = bs.GetInt64();
                RepeatCount = bs.GetInt32();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    public class SkillInfo : IStreamable
    {
        /// <summary>
        /// Each flag pairs with the same-named value in SkillEffectInfo. The flags do not change
        /// the layout: all five effect values are written whether a flag is set or not.
        /// </summary>
        public bool EffectModifier1Active;
        public bool EffectModifier2Active;
        public bool DurationActive;
        public bool PeriodActive;
        public bool RepeatCountActive;
        /// <summary>
        /// Holds exactly the three tiers after Deserialize, and Serialize looks up each one by key,
        /// so all three must be present.
        /// </summary>
        public Dictionary<SkillTier, SkillEffectInfo> SkillEffectsPerLevel;
        public long TimeToWaitBeforeExecution;

        public long PreExecutionServerDelay;

        public int SkillID;
        public string SkillName;
        public string SkillDescription;

        public SkillInfo(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            // Layout is the id, name and description, the five flags, TimeToWaitBeforeExecution,
            // the three tier effects, and PreExecutionServerDelay last.
            bs.AddInt32(SkillID);
            bs.AddString(SkillName);
            bs.AddString(SkillDescription);

            bs.AddBoolean(EffectModifier1Active);
            bs.AddBoolean(EffectModifier2Active);
            bs.AddBoolean(DurationActive);
            bs.AddBoolean(PeriodActive);
            bs.AddBoolean(RepeatCountActive);

            bs.AddInt64(TimeToWaitBeforeExecution);

            // Tiers are written in a fixed order with no keys, so the reader assigns them by
            // position.
            bs.AddBytes(SkillEffectsPerLevel[SkillTier.Basic].Serialize());
            bs.AddBytes(SkillEffectsPerLevel[SkillTier.Advanced].Serialize());
            bs.AddBytes(SkillEffectsPerLevel[SkillTier.Ultimate].Serialize());

            bs.AddInt64(PreExecutionServerDelay);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            try
            {
                SkillID = bs.GetInt32();
                SkillName = bs.GetString();
                SkillDescription = bs.GetString();

                EffectModifier1Active = bs.GetBoolean();
                EffectModifier2Active = bs.GetBoolean();
                DurationActive = bs.GetBoolean();
                PeriodActive = bs.GetBoolean();
                RepeatCountActive = bs.GetBoolean();

                TimeToWaitBeforeExecution = bs.GetInt64();

                // A new dictionary replaces any earlier one, so calling Deserialize again does not
                // hit duplicate tier keys.
                SkillEffectsPerLevel = new Dictionary<SkillTier, SkillEffectInfo>();
                SkillEffectsPerLevel.Add(SkillTier.Basic, new SkillEffectInfo(bs));
                SkillEffectsPerLevel.Add(SkillTier.Advanced, new SkillEffectInfo(bs));
                SkillEffectsPerLevel.Add(SkillTier.Ultimate, new SkillEffectInfo(bs));

                PreExecutionServerDelay = bs.GetInt64();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static Dictionary<int, SkillInfo> DeserializeDictionary(ByteStream bs)
        {
            var newDictionary = new Dictionary<int, SkillInfo>();

            // Each key is read apart from the SkillInfo's own SkillID, so the two need not match.
            // A repeated key makes Add throw.
            int pairCount = bs.GetInt32();
            for (int i = 0; i < pairCount; i++)
            {
                int key = bs.GetInt32();
                newDictionary.Add(key, new SkillInfo(bs));
            }

            return newDictionary;
        }
    }
}

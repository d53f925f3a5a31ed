/*
 * Describes a reward entry for one play mode and box tier: a gift type, an amount multiplier, and
 * a float minimum and maximum. Each record is three enum bytes, one Int32 and two floats, in that
 * order. SerializeList and DeserializeList wrap a list as an Int32 count followed by the records
 * back to back.
 */
using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.SocialData;

namespace LegendaryLibrary.Models.General.SpecialRewardBox
{
    public class SpecialRewardInfo : IStreamable
    {
        public SpecialRewardInfo(ByteStream bs)
        {
            Deserialize(bs);
        }

        public PlayModes PlayMode { get; set; }
        public SpecialRewardBoxTiers Tier { get; set; }
        public GiftTypes GiftType { get; set; }
        public int AmountMultiplier { get; set; }
        public float RandomMinValue { get; set; }
        public float RandomMaxValue { get; set; }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddByte((byte)PlayMode);
            bs.AddByte((byte)Tier);
            bs.AddByte((byte)GiftType);
            bs.AddInt32(AmountMultiplier);
            bs.AddFloat(RandomMinValue);
            bs.AddFloat(RandomMaxValue);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            PlayMode = (PlayModes)bs.GetByte();
            Tier = (SpecialRewardBoxTiers)bs.GetByte();
            GiftType = (GiftTypes)bs.GetByte();
            AmountMultiplier = bs.GetInt32();
            RandomMinValue = bs.GetFloat();
            RandomMaxValue = bs.GetFloat();
        }

        /// <summary>
        /// Item bytes follow the count with no separator. DeserializeList can still split them
        /// because every record reads the same fixed sequence of fields.
        /// </summary>
        public static byte[] SerializeList(List<SpecialRewardInfo> specialRewardInfoList)
        {
            ByteStream bs = new ByteStream();

            bs.AddInt32(specialRewardInfoList.Count);
            foreach (var item in specialRewardInfoList)
            {
                bs.AddBytes(item.Serialize());
            }

            return bs.ToArray();
        }

        public static List<SpecialRewardInfo> DeserializeList(ByteStream bs)
        {
            List<SpecialRewardInfo> newList = new List<SpecialRewardInfo>();
            // A count of zero or less returns an empty list.
            int count = bs.GetInt32();

            for (int i = 0; i < count; i++)
            {
                newList.Add(new SpecialRewardInfo(bs));
            }

            return newList;
        }
    }
}

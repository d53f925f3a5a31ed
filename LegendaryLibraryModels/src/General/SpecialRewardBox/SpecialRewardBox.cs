/*
 * A reward box holding a list of gifts plus a tier and a play mode. Deserialize reads a gift count
 * and that many gifts, then the tier byte and the play mode byte, which matches the order
 * Serialize writes.
 */
using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.SocialData;

namespace LegendaryLibrary.Models.General.SpecialRewardBox
{
    public class SpecialRewardBox : IStreamable
    {
        public SpecialRewardBox(ByteStream bs)
        {
            Deserialize(bs);
        }
        public List<Gift> SpecialRewards { get; set; }
        public SpecialRewardBoxTiers SpecialRewardBoxTier { get; set; }
        public PlayModes PlayMode { get; set; }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            // SpecialRewards must be set before Serialize. An empty list writes a count of zero
            // and no gifts.
            bs.AddInt32(this.SpecialRewards.Count);
            foreach(Gift gift in SpecialRewards)
            {
                bs.AddBytes(gift.Serialize());
            }
            bs.AddByte((byte)this.SpecialRewardBoxTier);
            bs.AddByte((byte)this.PlayMode);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            int giftCount = bs.GetInt32();
            // The list is recreated on every Deserialize, so any earlier entries are dropped.
            SpecialRewards = new List<Gift>();
            for(int i = 0;i<giftCount;i++)
            {
                SpecialRewards.Add(new Gift(bs));
            }
            this.SpecialRewardBoxTier = (SpecialRewardBoxTiers)bs.GetByte();
            this.PlayMode = (PlayModes)bs.GetByte();
        }
    }
}

/*
 * Describes one reward addressed to a receiver: identifiers, the claim time and state, a source
 * type, and a content object whose concrete class depends on that source type. Deserialize reads
 * the fixed fields first, then uses SourceType to choose which RewardContent subclass reads the
 * rest of the stream. DeserializeList reads an Int32 count followed by that many rewards.
 * RewardContent is the shared base holding amount, reward type, source type and item id, and each
 * subclass writes these in its own layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LegendaryLibrary.Models.General.RewardData
{
    public class Reward : IStreamable
    {
        public string RewardID { get; set; }
        public string ReceiverServerID { get; set; }
        public string ReceiverID { get; set; }
        public DateTime ClaimedAt { get; set; }
        public bool IsClaimed { get; set; }
        public RewardSourceType SourceType { get; set; }
        public RewardContent Content { get; set; }

        public Reward()
        {
        }

        public Reward(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddString(this.RewardID);
            bs.AddString(this.ReceiverServerID);
            bs.AddString(this.ReceiverID);
            bs.AddDateTime(this.ClaimedAt);
            bs.AddBoolean(this.IsClaimed);
            // The source type byte is written before the content bytes because Deserialize needs
            // it to pick the content class.
            bs.AddByte((byte)SourceType);
            bs.AddBytes(Content.Serialize());
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            this.RewardID = bs.GetString();
            this.ReceiverServerID = bs.GetString();
            this.ReceiverID = bs.GetString();
            this.ClaimedAt = bs.GetDateTime();
            this.IsClaimed = bs.GetBoolean();
            this.SourceType = (RewardSourceType)bs.GetByte();

            // Example: a source byte of Video makes VideoRewardContent read Amount, RewardType and
            // SourceType. GuildSupportGift and FbPrivateGift both go to UserRewardContent, which
            // also reads a sender summary and an expiry date. Any other source type sets Content
            // to null and reads nothing more.
            if (this.SourceType == RewardSourceType.Offerwall)
            {
                this.Content = new OfferwallRewardContent(bs);
            }
            else if(this.SourceType == RewardSourceType.Video)
            {
                this.Content = new VideoRewardContent(bs);
            }
            else if (this.SourceType == RewardSourceType.RetentionGift)
            {
                this.Content = new RetentionRewardContent(bs);
            }
            else if(this.SourceType == RewardSourceType.GuildSupportGift || this.SourceType == RewardSourceType.FbPrivateGift)
            {
                this.Content = new UserRewardContent(bs);
            }
            else if (this.SourceType == RewardSourceType.InGameReward)
            {
                this.Content = new InGameRewardContent(bs);
            }
            else
                this.Content = null;
        }

        /// <summary>
        /// Deserialize list of rewards. Item count is prepended.
        /// </summary>
        public static List<Reward> DeserializeList(ByteStream bs)
        {
            List<Reward> newList = new List<Reward>();
            int count = bs.GetInt32();

            for (int i = 0; i < count; i++)
            {
                newList.Add(new Reward(bs));
            }

            return newList;
        }
    }

    /// <summary>
    /// Base for the content variants. Each subclass decides which of these fields it writes and in
    /// what order.
    /// </summary>
    public abstract class RewardContent : IStreamable
    {
        public int Amount { get; set; }
        public SocialData.GiftTypes RewardType { get; set; }
        public RewardSourceType SourceType { get; set; }
        public int ItemId { get; set; }

        public abstract byte[] Serialize();

        public abstract void Deserialize(ByteStream bs);

        protected RewardContent()
        {
        }
    }
}

using System;
using System.Collections.Generic;

namespace LegendaryLibrary.Models.General.Activity
{
    /// <summary>
    /// One entry of a player's or a guild's activity feed. Serialize writes the type byte first;
    /// DeserializeActivityFeedItem reads that byte to pick the class, and Deserialize then reads
    /// the rest (the common fields, then the class's own).
    /// </summary>
    public class ActivityFeedItem : IStreamable
    {
        public ActivityFeedItem()
        {
        }

        public string ActivityID { get; set; }
        public ActivityFeedTypes ActivityFeedType { get; set; }
        public DateTime ActivityDate { get; set; }
        public bool IsRead { get; set; }

        public virtual byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddByte((byte)ActivityFeedType);
            bs.AddString(ActivityID);
            bs.AddDateTime(ActivityDate);
            bs.AddBoolean(IsRead);
            return bs.ToArray();
        }

        public virtual void Deserialize(ByteStream bs)
        {
            ActivityID = bs.GetString();
            ActivityDate = bs.GetDateTime();
            IsRead = bs.GetBoolean();
        }

        /// <summary>
        /// Types without a class of their own (FriendRequest, GuildBattle) carry only the common
        /// fields.
        /// </summary>
        public static ActivityFeedItem DeserializeActivityFeedItem(ByteStream bs)
        {
            var type = (ActivityFeedTypes)bs.GetByte();
            ActivityFeedItem item;
            switch (type)
            {
                case ActivityFeedTypes.Duel:
                    item = new DuelActivity();
                    break;
                case ActivityFeedTypes.GuildMember:
                    item = new GuildMemberActivity();
                    break;
                case ActivityFeedTypes.GuildFeature:
                    item = new GuildFeaturesChangedActivity();
                    break;
                case ActivityFeedTypes.GuildGift:
                    item = new GuildGiftActivity();
                    break;
                default:
                    item = new ActivityFeedItem();
                    break;
            }
            item.ActivityFeedType = type;
            item.Deserialize(bs);
            return item;
        }

        public static byte[] SerializeList(List<ActivityFeedItem> list)
        {
            var bs = new ByteStream();
            bs.AddInt32(list.Count);
            foreach (var item in list)
            {
                bs.AddBytes(item.Serialize());
            }
            return bs.ToArray();
        }

        public static List<ActivityFeedItem> DeserializeList(ByteStream bs)
        {
            var list = new List<ActivityFeedItem>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                list.Add(DeserializeActivityFeedItem(bs));
            }
            return list;
        }
    }
}

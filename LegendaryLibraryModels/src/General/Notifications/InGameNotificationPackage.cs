/*
 * Carries one in-game notification: a type byte, its text, a list of text arguments, an optional
 * image URL and a payload whose class depends on the type. Serialize writes the payload only when
 * Data is set, and Deserialize picks the payload class from the type byte, so a round trip keeps
 * its byte layout only when Data is present exactly for the types Deserialize handles and matches
 * that type's class. For any other type no payload bytes are read and Data comes back null.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.SocialData;

namespace LegendaryLibrary.Models.General.Notifications
{
    public class InGameNotificationPackage : IStreamable
    {
        public InGameNotificationTypes Type { get; set; }
        public string Text { get; set; }
        public List<string> TextData { get; set; }
        public string ImageURL { get; set; }
        public IStreamable Data { get; set; }

        public InGameNotificationPackage()
        {
        }

        public InGameNotificationPackage(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddByte((byte)Type);
            bs.AddString(Text);
            // A null TextData is replaced with an empty list on the instance itself, so the string
            // list section is still written and Deserialize can read it.
            if (TextData == null)
                TextData = new List<string>();
            bs.AddBytes(ByteStream.SerializeStringList(TextData));
            bs.AddNullableString(ImageURL);
            if (Data != null)
                bs.AddBytes(Data.Serialize());
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            Type = (InGameNotificationTypes)bs.GetByte();
            Text = bs.GetString();
            TextData = ByteStream.DeserializeStringList(bs);
            ImageURL = bs.GetNullableString();
            // The payload reader is chosen by Type. Both gift types share the Gift class, and
            // Activity goes through a static factory rather than a constructor.
            switch (Type)
            {
                case InGameNotificationTypes.Activity:
                    Data = ActivityFeedItem.DeserializeActivityFeedItem(bs);
                    break;
                case InGameNotificationTypes.AutoclaimedReward:
                    Data = new AutoclaimedReward(bs);
                    break;
                case InGameNotificationTypes.Mail:
                    Data = new MailSummary(bs);
                    break;
                case InGameNotificationTypes.FriendGiftRequest:
                case InGameNotificationTypes.FriendGiftReceived:
                    Data = new Gift(bs);
                    break;
                default:
                    Data = null;
                    break;
            }
        }
    }
}

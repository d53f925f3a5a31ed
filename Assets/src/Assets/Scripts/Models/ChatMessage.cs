/*
 * Holds one chat message as a flat byte record: Serialize writes the string fields, the league,
 * the rank and the send time to a ByteStream in a fixed order, and Deserialize reads them back in
 * exactly that order, so the two methods must always change together.
 */
using System;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;

namespace Assets.Scripts.Models
{
    public class ChatMessage : IStreamable
    {
        /// <summary>
        /// Not part of the byte layout, so after a round trip it holds only a value assigned
        /// locally.
        /// </summary>
        public int Channel;

        public string ChannelName;

        public string UserName;
        public string UserId;

        public string MessageContent;

        public string GuildName;

        public string PlatformUserID;

        public Leagues League;

        public byte Rank;

        public DateTime SentOn;

        public ChatMessage()
        {
        }

        public ChatMessage(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            var bs = new ByteStream();

            bs.AddNullableString(ChannelName);
            bs.AddNullableString(UserName);
            bs.AddNullableString(UserId);
            bs.AddNullableString(MessageContent);
            bs.AddNullableString(GuildName);
            bs.AddNullableString(PlatformUserID);
            // League is stored as a single byte, so every Leagues value must fit in 0–255 to come
            // back unchanged.
            bs.AddByte((byte) League);
            bs.AddByte(Rank);
            bs.AddDateTime(SentOn);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            ChannelName = bs.GetNullableString();
            UserName = bs.GetNullableString();
            UserId = bs.GetNullableString();
            MessageContent = bs.GetNullableString();
            GuildName = bs.GetNullableString();
            PlatformUserID = bs.GetNullableString();
            League = (Leagues) bs.GetByte();
            Rank = bs.GetByte();
            SentOn = bs.GetDateTime();
        }
    }
}

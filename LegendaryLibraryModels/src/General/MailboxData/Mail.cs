/*
 * Models a mail message with its sender, recipient, timestamps and attachments, where each
 * attachment wraps a typed amount of content. Mail, MailAttachment and MailAttachmentContent each
 * write their fields in a fixed order and read them back in that same order. Each inner type's
 * bytes are nested inside the outer one's. A mail's bytes are the header fields, two MailUser
 * blocks, two DateTimes and an attachment count. Each attachment then adds its key, type, content,
 * claim flag and claim time.
 */
using System;
using LegendaryLibrary.Models.General.ProfileData;

namespace LegendaryLibrary.Models.General.MailboxData
{
    public class Mail : IStreamable
    {
        public Mail(ByteStream bs)
        {
            Deserialize(bs);
        }

        public string MailID { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public MailType Type { get; set; }
        public MailUser Sender { get; set; }
        public MailUser Recipient { get; set; }
        public DateTime ReadAt { get; set; }
        public DateTime SentAt { get; set; }

        
        public System.Collections.Generic.List<MailAttachment> Attachments { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();

            bs.AddString(MailID);
            bs.AddString(Subject);
            bs.AddString(Body);
            bs.AddByte((byte) Type);
            bs.AddBytes(Sender.Serialize());
            bs.AddBytes(Recipient.Serialize());
            bs.AddDateTime(ReadAt);
            bs.AddDateTime(SentAt);

            // The count comes first so Deserialize knows how many attachments to read. A mail with
            // zero attachments writes only this count.
            bs.AddInt32(Attachments.Count);

            foreach (var item in Attachments)
            {
                bs.AddBytes(item.Serialize());
            }
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            try
            {
                // The list is created before any field is read.
                Attachments = new System.Collections.Generic.List<MailAttachment>();

                MailID = bs.GetString();
                Subject = bs.GetString();
                Body = bs.GetString();
                Type = (MailType) bs.GetByte();
                // Sender and recipient are read in the same order Serialize writes them. Swapping
                // either side would swap the two users.
                Sender = new MailUser(bs);
                Recipient = new MailUser(bs);
                ReadAt = bs.GetDateTime();
                SentAt = bs.GetDateTime();

                int attCount = bs.GetInt32();

                for (int i = 0; i < attCount; i++)
                {
                    Attachments.Add(new MailAttachment(bs));
                }
            }
            catch
            {
                throw;
                
            }

            
        }
    }

    /// <summary>
    /// An attachment writes its own type byte, and its content block carries a type byte as well,
    /// so each attachment's type is written twice.
    /// </summary>
    public class MailAttachment : IStreamable
    {
        public MailAttachment(ByteStream bs)
        {
            Deserialize(bs);
        }

        public string Key { get; set; }
        public MailAttachmentType Type { get; set; }
        public MailAttachmentContent Content { get; set; }
        public bool IsClaimed { get; set; }
        public DateTime ClaimedAt { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();

            bs.AddString(Key);
            bs.AddByte((byte) Type);
            bs.AddBytes(Content.Serialize());
            bs.AddBoolean(IsClaimed);
            bs.AddDateTime(ClaimedAt);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            try
            {
                Key = bs.GetString();
                Type = (MailAttachmentType)bs.GetByte();
                Content = new MailAttachmentContent(bs);
                IsClaimed =  bs.GetBoolean();
                ClaimedAt = bs.GetDateTime();
            }
            catch
            {
                throw;
                
            }
        }
    }

    /// <summary>
    /// The smallest block here: one type byte and two Int32 values, with no count.
    /// </summary>
    public class MailAttachmentContent : IStreamable
    {
        public MailAttachmentContent(ByteStream bs)
        {
            Deserialize(bs);
        }

        public MailAttachmentType Type { get; set; }
        public int Amount { get; set; }
        public int ContentObjectID { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();

            bs.AddByte((byte)Type);
            bs.AddInt32(Amount);
            bs.AddInt32(ContentObjectID);


            return bs.ToArray();
        }

        /// <summary>
        /// Reads only these three fields, so it leaves the stream at the start of the attachment's
        /// claim flag.
        /// </summary>
        public void Deserialize(ByteStream bs)
        {
            Type = (MailAttachmentType) bs.GetByte();
            Amount = bs.GetInt32();
            ContentObjectID = bs.GetInt32();
        }
    }
}

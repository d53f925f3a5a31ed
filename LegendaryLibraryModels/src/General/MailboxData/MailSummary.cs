/*
 * Writes a mail summary to a ByteStream and reads it back in one fixed order: id, subject, type
 * byte, sender block, read and sent times, then a count-prefixed list of one-byte attachment
 * types. The constructor fills the object by calling Deserialize, so the stream must sit at the
 * summary's first byte. Serialize and Deserialize must keep the same order for the bytes to
 * round-trip.
 */
using System;
using LegendaryLibrary.Models.General.ProfileData;

namespace LegendaryLibrary.Models.General.MailboxData
{
    /// <summary>
    /// Shorter form of a mail without body or recipient; attachments appear only as their type
    /// bytes.
    /// </summary>
    public class MailSummary : IStreamable
    {
        public MailSummary(ByteStream bs)
        {
            Deserialize(bs);
        }

        public string MailID { get; set; }
        public string Subject { get; set; }
        public MailType Type { get; set; }
        public MailUser Sender { get; set; }

        public DateTime ReadAt { get; set; }
        public DateTime SentAt { get; set; }

        public System.Collections.Generic.List<MailAttachmentType> BoundAttachmentTypes { get; set; }



        /// <summary>
        /// Sender and BoundAttachmentTypes must be non-null here, or Serialize throws.
        /// </summary>
        public byte[] Serialize()
        {
            var bs = new ByteStream();

            bs.AddString(MailID);
            bs.AddString(Subject);
            bs.AddByte((byte) Type);
            // MailUser writes its own block, and its constructor reads the block back in
            // Deserialize.
            bs.AddBytes(Sender.Serialize());
            bs.AddDateTime(ReadAt);
            bs.AddDateTime(SentAt);


            // Each attachment type takes one byte, so its enum values must stay within 0 to 255.
            bs.AddInt32(BoundAttachmentTypes.Count);
            foreach (var item in BoundAttachmentTypes)
            {
                bs.AddByte((byte) item);
            }

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            try
            {
                // Set before any field is read.
                BoundAttachmentTypes = new System.Collections.Generic.List<MailAttachmentType>();

                MailID = bs.GetString();
                Subject = bs.GetString();
                Type = (MailType) bs.GetByte();
                Sender = new MailUser(bs);
                ReadAt = bs.GetDateTime();
                SentAt = bs.GetDateTime();

                // A count of 0 leaves the list empty, not null; a count of 2 reads exactly the
                // next two bytes.
                int length = bs.GetInt32();
                for (int i = 0; i < length; i++)
                {
                    BoundAttachmentTypes.Add((MailAttachmentType) bs.GetByte());
                }
            }
            catch
            {
                // A failed read is passed on to the caller, so no half-filled summary is returned.
                throw;
                
            }

            
        }
    }
}

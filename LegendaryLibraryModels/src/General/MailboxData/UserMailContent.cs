/*
 * Carries the four text fields of a mail a user writes: subject, body, recipient id and recipient
 * name. They are written as consecutive strings and read back in the same order.
 */
namespace LegendaryLibrary.Models.General.MailboxData
{
    public class UserMailContent : IStreamable
    {
        /// <summary>
        /// There is no stream constructor; to read one, create it and then call Deserialize.
        /// </summary>
        public UserMailContent()
        {
        }

        public string Subject { get; set; }
        public string Body { get; set; }
        public string RecipientID { get; set; }
        public string RecipientName { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddString(Subject);
            bs.AddString(Body);
            bs.AddString(RecipientID);
            bs.AddString(RecipientName);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            Subject = bs.GetString();
            Body = bs.GetString();
            RecipientID = bs.GetString();
            RecipientName = bs.GetString();
        }
    }
}

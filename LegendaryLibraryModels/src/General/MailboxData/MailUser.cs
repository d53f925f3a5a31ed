/*
 * Pairs an IP string with a profile summary and writes them in that order.
 */
using LegendaryLibrary.Models.General.ProfileData;

namespace LegendaryLibrary.Models.General.MailboxData
{
    public class MailUser : IStreamable
    {
        public MailUser(ByteStream bs)
        {
            Deserialize(bs);
        }

        public string IP { get; set; }
        public ProfileSummary ProfileSummary { get; set; }

        public byte[] Serialize()
        {
            // A missing summary is replaced in place by an empty one before writing. The object
            // itself changes, and the reader always gets a summary block.
            if (ProfileSummary == null)
            {
                ProfileSummary = new ProfileSummary();
            }

            var bs = new ByteStream();
            bs.AddString(IP);
            bs.AddBytes(ProfileSummary.Serialize());
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            IP = bs.GetString();
            ProfileSummary = new ProfileSummary(bs);
        }
    }
}

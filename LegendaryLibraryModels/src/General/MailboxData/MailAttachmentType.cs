/*
 * Mail attachment kinds as bytes 0 to 3, with Energy as zero.
 */
namespace LegendaryLibrary.Models.General.MailboxData {
    //append only
    public enum MailAttachmentType : byte {
        Energy = 0,
        Gold = 1,
        Credit = 2,
        Item = 3
    }
}

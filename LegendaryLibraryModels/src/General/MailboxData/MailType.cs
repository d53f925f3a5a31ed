/*
 * Mail kinds as bytes: User is 0 and the default, and the other kinds run 98 to 102.
 */
namespace LegendaryLibrary.Models.General.MailboxData {
    //append only
    public enum MailType : byte {
        User = 0,
        Support = 98,
        Notice = 99,
        GuestAnnouncement = 100,
        ServerUnicast = 101,
        GuestMail = 102,
        Default = User
    }
}

/*
 * Guild membership states as bytes 0 to 7, with Pending as the default.
 */
namespace LegendaryLibrary.Models.General.Activity {
    public enum GuildMemberActivityResultTypes : byte {
        Pending,
        Accepted,
        Declined,
        Waiting,
        Authorized,
        Invited,
        Unprocessed,
        Approved
    }
}

namespace LegendaryLibrary.Models.General.Activity {
    /// <summary>
    /// Implicit values 0-9, with RankChange at 9. Inserting a member earlier shifts every value
    /// after it.
    /// </summary>
    public enum GuildMemberActivityTypes : byte {
        Invitation,
        RequestInvitation,
        InvitationDeclinedByPlayer,
        RequestInviteDeclinedByGuild,
        InvitationAcceptedByPlayer,
        AllowedIn,
        Join,
        Leave,
        KickedOut,
        RankChange
    }
}

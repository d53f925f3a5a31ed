namespace LegendaryLibrary.Models.Documents.Guild {
    /// <summary>
    /// Values are not contiguous: Admin is 10, so ranks cannot be treated as a 0..n range.
    /// </summary>
    public enum GuildRanks : byte {
        Peon = 0,
        Moderator = 1,
        Admin = 10,
        // The other names the code gives these ranks: the guild's maker leads it as its admin (set as Leader when a
        // guild is made, read as creator and Admin by the windows), a captain is a moderator, a recruit a peon.
        Leader = Admin,
        creator = Admin,
        Captain = Moderator,
        Recruit = Peon,
        Member = Peon,
        GuildAdmin = Admin,
        GuildModerator = Moderator,
        GuildPeon = Peon,
        captain = Captain,
        member = Member
    }
}

namespace LegendaryLibrary.Models.Documents.Guild {
    /// <summary>
    /// Values are not contiguous: Admin is 10, so ranks cannot be treated as a 0..n range.
    /// </summary>
    public enum GuildRanks : byte {
        Peon = 0,
        Moderator = 1,
        Admin = 10,
        Recruit = 11,
        Leader = 12,
        Captain = 13,
        creator = 14,
        Member = Peon,
        GuildAdmin = Admin,
        GuildModerator = Moderator,
        GuildPeon = Peon,
        captain = Captain,
        member = Member
    }
}

namespace LegendaryLibrary.Models.General.Activity {
    /// <summary>
    /// Duel is 0 and the rest follow implicitly as 1-5, so inserting shifts them.
    /// </summary>
    public enum ActivityFeedTypes : byte {
        Duel = 0,
        FriendRequest,
        GuildMember,
        GuildBattle,
        GuildFeature,
        GuildGift
    }
}

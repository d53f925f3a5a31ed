/*
 * Tags activity feed entries by one-byte type; the implicit members run 0-13 and the names after
 * them alias those values.
 */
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
        GuildGift,
        Forward,
        LevelVictory,
        NewFeature,
        Announce,
        Friend,
        EternalTowerHighScore,
        Achievement,
        AchievementFriendRequest,
        /// <summary>
        /// GuildFeature (4) takes three more names and GuildMember (2) two, so a switch may list
        /// only one name per value.
        /// </summary>
        Player = Duel,
        GuildMemberActivity = GuildMember,
        GuildFeaturesChanged = GuildFeature,
        GuildGiftActivity = GuildGift,
        GuildFeaturesChangedActivity = GuildFeature,
        Guild = GuildMember,
        GuildFeatures = GuildFeature
    }
}

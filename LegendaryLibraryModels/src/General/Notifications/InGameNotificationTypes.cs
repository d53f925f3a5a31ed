/*
 * Types in-game notifications with explicit one-byte values 0-10; the last three names alias
 * earlier ones.
 */
namespace LegendaryLibrary.Models.General.Notifications {
    /// <summary>
    /// Explicit values 0-5, and Activity is the default 0.
    /// </summary>
    public enum InGameNotificationTypes : byte {
        Activity = 0,
        Mail = 1,
        FriendGiftRequest = 2,
        FriendGiftReceived = 3,
        AutoclaimedReward = 4,
        TextOnly = 5,
        Gift = 6,
        KingdomTroopDonation = 7,
        /// <summary>
        /// The three HasNotReadChanged types at 8-10 are values of their own, apart from Activity
        /// and Mail.
        /// </summary>
        ActivityHasNotReadChanged = 8,
        MailHasNotReadChanged = 9,
        GuildActivityHasNotReadChanged = 10,
        MailReceived = Mail,
        ActivityReceived = Activity,
        OfflineResourceCollected = AutoclaimedReward
    }
}

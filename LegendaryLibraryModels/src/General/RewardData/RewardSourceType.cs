/*
 * Reward sources as bytes 0 to 8, 10 and 12. GuildGift and Guild both equal GuildSupportGift's 6.
 */
namespace LegendaryLibrary.Models.General.RewardData {
    //append only
    public enum RewardSourceType : byte {
        PrivateGift = 0,
        PublicGift = 1,
        Video = 2,
        Offerwall = 3,
        FbPrivateGift = 4,
        RetentionGift = 5,
        GuildSupportGift = 6,
        InGameReward = 7,
        Gift = 8,
        FriendGift = 10,
        GuildGift = GuildSupportGift,
        Guild = GuildSupportGift,
        UserReward = 12
    }
}

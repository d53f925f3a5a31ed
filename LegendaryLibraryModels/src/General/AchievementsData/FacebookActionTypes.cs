/*
 * Lists action verbs as an int-backed enum with no explicit values and no aliases, so each
 * member's number is its position: Kill is 0 and StockBoost is 40.
 */
namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Implicit values 0-20 follow declaration order, so new actions belong at the end to keep
    /// existing numbers.
    /// </summary>
    public enum FacebookActionTypes
    {
        Kill,
        Win,
        Reach,
        Equip,
        Spend,
        Complete,
        Send,
        Claim,
        /// <summary>
        /// Askfor is 8 and AskFor is 35, because names that differ only in case are separate
        /// members.
        /// </summary>
        Askfor,
        Hire,
        Upgrade,
        Beat,
        Score_Higher_Than,
        Overtake,
        Survive,
        Learn,
        Recruit,
        Unlock,
        ClimbUp,
        Lose,
        Play,
        Score,
        Level,
        Purchase,
        REQUEST_ENERGY,
        SEND_ENERGY,
        UNLOCK_CHARACTER,
        LEVEL_UP,
        RANK_UP,
        BATTLE_STAGE,
        KILL_ENEMY,
        BATTLE_PLAYER,
        GiveGift,
        AskForGift,
        ShareReward,
        AskFor,
        RequestFbGiftSent,
        RequestFbGiftReceived,
        GotAnEnergyRequest,
        SentAnEnergy,
        StockBoost
    }
}

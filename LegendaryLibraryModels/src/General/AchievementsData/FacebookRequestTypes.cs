/*
 * Social request kinds as ints 0 to 8 in written order. The last five names alias earlier values.
 */
namespace LegendaryLibrary.Models.General.AchievementsData
{
    public enum FacebookRequestTypes
    {
        SendAnEnergy,
        SendALife,
        AskforEnergy,
        ClaimAnEnergy,
        SendInvitation,
        RequestEnergy,
        InviteFriend,
        Unknown,
        Energy,
        SendEnergy = SendAnEnergy,
        ClaimEnergy = ClaimAnEnergy,
        InviteFriends = InviteFriend,
        SendFriendRewardRequest = RequestEnergy,
        /// <summary>
        /// AskFor chains through SendEnergy to 0, which is SendAnEnergy's value and not
        /// AskforEnergy's 2.
        /// </summary>
        AskFor = SendEnergy
    }
}

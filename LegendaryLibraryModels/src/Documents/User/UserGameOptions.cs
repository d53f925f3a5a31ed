/*
 * Game options 0 to 2, with Count at 3 equal to the number of distinct options before it. The
 * later names only alias those three.
 */
namespace LegendaryLibrary.Models.Documents.User {
    public enum UserGameOptions : byte {
        HealPad,
        AvatarPanel,
        TapToMoveAndAttack,
        Count,
        TapToMoveOrAttack = TapToMoveAndAttack,
        ShowAvatars = AvatarPanel,
        TapToAttack = TapToMoveAndAttack,
        QuickHeal = HealPad
    }
}

namespace LegendaryLibrary.Models.Documents.User {
    /// <summary>
    /// Count equals 5, the number of options before it. New options go before Count to keep that
    /// true.
    /// </summary>
    public enum UserGameOptions : byte {
        HealPad,
        AvatarPanel,
        TapToMoveAndAttack,
        TapToAttack,
        QuickHeal,
        Count,
        TapToMoveOrAttack = TapToMoveAndAttack,
        ShowAvatars = AvatarPanel
    }
}

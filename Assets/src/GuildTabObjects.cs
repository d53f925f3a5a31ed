/// <summary>
/// The tabs of the guild window; the number is the index of the tab in GuildTabController.TabObjects.
/// </summary>
public enum GuildTabObjects
{
    MainWindow,
    OtherGuildDetails,
    GuildChat,
    GuildPlayerList,
    GuildApproval
}

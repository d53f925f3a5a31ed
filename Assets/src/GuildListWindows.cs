/// <summary>
/// The sub-windows of the guild list window.
/// </summary>
public enum GuildListWindows
{
    GuildList,
    CreateGuild,
    GuildDetails
}

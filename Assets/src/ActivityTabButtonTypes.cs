/// <summary>
/// What a button of an activity feed item does.
/// </summary>
public enum ActivityTabButtonTypes
{
    Profile,
    GuildInvitationAccept,
    Remove,
    Arena,
    Gift
}

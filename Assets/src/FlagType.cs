/// <summary>
/// Whether the flag editor creates a new guild flag or edits one.
/// </summary>
public enum FlagType
{
    FirstCreate,
    Edit
}

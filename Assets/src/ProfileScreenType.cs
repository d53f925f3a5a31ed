/// <summary>
/// Whose profile a profile screen shows.
/// </summary>
public enum ProfileScreenType
{
    MyProfile,
    ProfileController
}

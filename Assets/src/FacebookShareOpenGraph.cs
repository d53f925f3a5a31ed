/// <summary>
/// Base of the Open Graph posts shared on Facebook. A derived post builds its query fragment,
/// each parameter as "&amp;key=value", and hands it to QueryBuilder, which makes ReturnUrl: the
/// Open Graph address of the client environment with the action, the object and the fragment.
/// </summary>
public abstract class FacebookShareOpenGraph
{
    public AchievementsData.OpenGraphObjectInfo OpenGraphObjectInfo { get; set; }

    public string ReturnUrl { get; protected set; }

    protected void QueryBuilder(string path)
    {
        string openGraphUrl = LegendaryTeam.Instance.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].OpenGraphUrl;
        ReturnUrl = string.Format("{0}?action={1}&object={2}{3}", openGraphUrl, OpenGraphObjectInfo.FacebookActionType, OpenGraphObjectInfo.FacebookAssociatedObject, path);
    }
}

/// <summary>
/// A "hire" post for a recruited hero; only non-empty values become query parameters.
/// </summary>
public class OpenGraphObjectHire : FacebookShareOpenGraph
{
    public OpenGraphObjectHire(string characterType, string characterLevel, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(characterLevel))
            path += string.Format("&characterLevel={0}", characterLevel);
        if (!string.IsNullOrEmpty(characterType))
            path += string.Format("&characterType={0}", characterType);

        QueryBuilder(path);
    }
}

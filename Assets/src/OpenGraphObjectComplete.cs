/// <summary>
/// A "complete" post for a finished map difficulty; only non-empty values become query parameters.
/// </summary>
public class OpenGraphObjectComplete : FacebookShareOpenGraph
{
    public OpenGraphObjectComplete(string difficulty, string mapType, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(difficulty))
            path += string.Format("&difficulty={0}", difficulty);
        if (!string.IsNullOrEmpty(mapType))
            path += string.Format("&mapType={0}", mapType);

        QueryBuilder(path);
    }
}

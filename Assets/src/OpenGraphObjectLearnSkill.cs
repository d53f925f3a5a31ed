/// <summary>
/// A "learn skill" post; only non-empty values become query parameters.
/// </summary>
public class OpenGraphObjectLearnSkill : FacebookShareOpenGraph
{
    public OpenGraphObjectLearnSkill(AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string skillName, string type = "")
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(type))
            path += string.Format("&type={0}", type);
        if (!string.IsNullOrEmpty(skillName))
            path += string.Format("&skillName={0}", skillName);

        QueryBuilder(path);
    }
}

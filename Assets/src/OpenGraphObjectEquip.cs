/// <summary>
/// An "equip" post for an armor set put on a hero; only non-empty values become query parameters.
/// </summary>
public class OpenGraphObjectEquip : FacebookShareOpenGraph
{
    public OpenGraphObjectEquip(string characterType, string characterLevel, string armorName, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(armorName))
            path += string.Format("&armorName={0}", armorName);
        if (!string.IsNullOrEmpty(characterLevel))
            path += string.Format("&characterLevel={0}", characterLevel);
        if (!string.IsNullOrEmpty(characterType))
            path += string.Format("&characterType={0}", characterType);

        QueryBuilder(path);
    }
}

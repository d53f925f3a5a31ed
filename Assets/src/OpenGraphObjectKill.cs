/// <summary>
/// A "kill" post for defeated enemies; only non-empty values become query parameters.
/// </summary>
public class OpenGraphObjectKill : FacebookShareOpenGraph
{
    public OpenGraphObjectKill(string stageId, string difficulty, string mapType, string race, string isBoss,
        AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string amount)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(stageId))
            path += string.Format("&stageId={0}", stageId);
        if (!string.IsNullOrEmpty(difficulty))
            path += string.Format("&stageDifficulty={0}", difficulty);
        if (!string.IsNullOrEmpty(mapType))
            path += string.Format("&mapType={0}", mapType);
        if (!string.IsNullOrEmpty(race))
            path += string.Format("&race={0}", race);
        if (!string.IsNullOrEmpty(isBoss))
            path += string.Format("&isBoss={0}", isBoss);
        // An amount of "0" is left out like an empty one, so a kill post with no count carries no
        // amount parameter; amount goes last even though openGraphObjectInfo sits between it and
        // isBoss in the parameters.
        if (!string.IsNullOrEmpty(amount) && !amount.Equals("0"))
            path += string.Format("&amount={0}", amount);

        // With stageId "3", race "Orc" and amount "5", the path "&stageId=3&race=Orc&amount=5"
        // follows the object parameter in ReturnUrl.
        QueryBuilder(path);
    }
}

/// <summary>
/// An "ask for" request post; an amount that is empty or "0" is left out.
/// </summary>
public class OpenGraphObjectAskFor : FacebookShareOpenGraph
{
    public OpenGraphObjectAskFor(string amount, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(amount) && !amount.Equals("0"))
            path += string.Format("&amount={0}", amount);

        QueryBuilder(path);
    }
}

using UnityEngine;

/// <summary>
/// A "beat" post for a won stage or battle. Only non-empty values become query parameters, in the
/// order amount, stage, difficulty, map type, opponent names.
/// </summary>
public class OpenGraphObjectBeat : FacebookShareOpenGraph
{
    /// <param name="fromVictoryScreen">True when the victory screen builds the post to show its
    /// address; the query is the same either way.</param>
    public OpenGraphObjectBeat(AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string amount, string stageId = "", string difficulty = "",
        string mapType = "", string opNames = "", bool fromVictoryScreen = false)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(amount) && !amount.Equals("0"))
            path += string.Format("&amount={0}", amount);
        if (!string.IsNullOrEmpty(stageId))
            path += string.Format("&stageId={0}", stageId);
        if (!string.IsNullOrEmpty(difficulty))
            path += string.Format("&stageDifficulty={0}", difficulty);
        if (!string.IsNullOrEmpty(mapType))
            path += string.Format("&mapType={0}", mapType);
        if (!string.IsNullOrEmpty(opNames))
            path += string.Format("&op_names={0}", WWW.EscapeURL(opNames));

        QueryBuilder(path);
    }
}

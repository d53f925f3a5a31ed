using LegendaryLibrary.Models.General;
using UnityEngine;

public class OpenGraphObjectLoose : FacebookShareOpenGraph
{
    /// <summary>
    /// For example, amount "5" and gender "male" give "&amp;amount=5&amp;gender=male"; an empty
    /// gender gives only "&amp;amount=5".
    /// </summary>
    public OpenGraphObjectLoose(AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string amount, string gender)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(amount))
            path += string.Format("&amount={0}", amount);
        if (!string.IsNullOrEmpty(gender))
            path += string.Format("&gender={0}", gender);

        QueryBuilder(path);
    }
}

public class OpenGraphObjectOverTake : FacebookShareOpenGraph
{
    /// <summary>
    /// Tier is written before rank, even though rank is the first parameter:
    /// ("3","Gold","Bob's",info) gives "&amp;tier=Gold&amp;rank=3&amp;op_names=" followed by the
    /// escaped name.
    /// </summary>
    public OpenGraphObjectOverTake(string pvpRank,string pvpvTier,string enemyName, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(pvpvTier))
            path += string.Format("&tier={0}", pvpvTier);
        if (!string.IsNullOrEmpty(pvpRank))
            path += string.Format("&rank={0}", pvpRank);
        if (!string.IsNullOrEmpty(enemyName))
            path += string.Format("&op_names={0}", WWW.EscapeURL(enemyName));


        QueryBuilder(path);
    }
}

public class OpenGraphObjectRankUp : FacebookShareOpenGraph
{
    /// <summary>
    /// For example, league "Silver" with the default empty gender gives "&amp;league=Silver".
    /// </summary>
    public OpenGraphObjectRankUp(AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string league, string gender = "")
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(league))
            path += string.Format("&league={0}", league);
        if (!string.IsNullOrEmpty(gender))
            path += string.Format("&gender={0}", gender);

        QueryBuilder(path);
    }
}

public class OpenGraphObjectReach : FacebookShareOpenGraph
{
    public OpenGraphObjectReach(string characterType,string characterLevel, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        // Level is written before type, the reverse of the parameter order: ("Archer","10",info)
        // gives "&characterLevel=10&characterType=Archer".
        if (!string.IsNullOrEmpty(characterLevel))
            path += string.Format("&characterLevel={0}", characterLevel);
        if (!string.IsNullOrEmpty(characterType))
            path += string.Format("&characterType={0}", characterType);


        QueryBuilder(path);
    }
}

public class OpenGraphObjectRecruitAHero : FacebookShareOpenGraph
{
    public OpenGraphObjectRecruitAHero(AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string amount, string type = "")
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        // Type comes before amount, even though amount is the earlier parameter.
        if (!string.IsNullOrEmpty(type))
            path += string.Format("&type={0}", type);
        if (!string.IsNullOrEmpty(amount))
            path += string.Format("&amount={0}", amount);
        
        QueryBuilder(path);
    }
}

public class OpenGraphObjectScoreHigherThan : FacebookShareOpenGraph
{
    /// <summary>
    /// Keys are written in parameter order; only the difficulty key is renamed, to stageDifficulty.
    /// </summary>
    public OpenGraphObjectScoreHigherThan(string stageId,string difficulty,string mapType,string opNames, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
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

public class OpenGraphObjectSend : FacebookShareOpenGraph
{
    public OpenGraphObjectSend(string amount, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        // An amount of "0" is treated like an empty one, so "0" gives an empty path and "12" gives
        // "&amount=12".
        if (!string.IsNullOrEmpty(amount)&& !amount.Equals("0"))
            path += string.Format("&amount={0}", amount);
        
        QueryBuilder(path);
    }
}

public class OpenGraphObjectSpend : FacebookShareOpenGraph
{
    public OpenGraphObjectSpend(string amount, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        // Same rule as the send object: an amount of "0" is left out.
        if (!string.IsNullOrEmpty(amount) && !amount.Equals("0"))
            path += string.Format("&amount={0}", amount);

        QueryBuilder(path);
    }
}

public class OpenGraphObjectSurvival : FacebookShareOpenGraph
{
    public OpenGraphObjectSurvival(AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string difficulty = "", string amount = "")
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(difficulty))
            path += string.Format("&difficulty={0}", difficulty);

        // With the defaults, both keys are left out and QueryBuilder gets an empty string.
        if (!string.IsNullOrEmpty(amount) && !amount.Equals("0"))
            path += string.Format("&amount={0}", amount);

        QueryBuilder(path);
    }
}

public class OpenGraphObjectSurvive : FacebookShareOpenGraph
{
    public OpenGraphObjectSurvive(string characterType, string isSurvive, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        // Survive comes before characterType, the reverse of the parameter order.
        if (!string.IsNullOrEmpty(isSurvive))
            path += string.Format("&survive={0}", isSurvive);

        if (!string.IsNullOrEmpty(characterType))
            path += string.Format("&characterType={0}", characterType);

        QueryBuilder(path);
    }
}

public class OpenGraphObjectUnlock : FacebookShareOpenGraph
{
    /// <summary>
    /// Type and gender both default to empty, so only the pairs that are given are added.
    /// </summary>
    public OpenGraphObjectUnlock(AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string type= "", string gender = "")
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(type))
            path += string.Format("&type={0}", type);
        if (!string.IsNullOrEmpty(gender))
            path += string.Format("&gender={0}", gender);

        QueryBuilder(path);
    }
}

public class OpenGraphObjectUpgrade : FacebookShareOpenGraph
{
    /// <summary>
    /// The item name is sent under the key armorName; an amount of "0" is left out.
    /// </summary>
    public OpenGraphObjectUpgrade(string characterType, string itemName, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string amount)
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(itemName))
            path += string.Format("&armorName={0}", itemName);
        if (!string.IsNullOrEmpty(characterType))
            path += string.Format("&characterType={0}", characterType);
        if (!string.IsNullOrEmpty(amount) && !amount.Equals("0"))
            path += string.Format("&amount={0}", amount);

        QueryBuilder(path);
    }

    /// <summary>
    /// Second form that sends only a type pair, or nothing when the type is empty.
    /// </summary>
    public OpenGraphObjectUpgrade(AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string type = "")
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(type))
            path += string.Format("&type={0}", type);

        QueryBuilder(path);
    }
}

public class OpenGraphObjectWin : FacebookShareOpenGraph
{
    /// <summary>
    /// Order is tier, rank, escaped opponent names, then amount; an amount of "0" is left out, like
    /// an empty one.
    /// </summary>
    public OpenGraphObjectWin(string pvpRank,string pvpTier,string opNames, AchievementsData.OpenGraphObjectInfo openGraphObjectInfo, string amount = "")
    {
        OpenGraphObjectInfo = openGraphObjectInfo;
        string path = string.Empty;
        if (!string.IsNullOrEmpty(pvpTier))
            path += string.Format("&tier={0}", pvpTier);
        if (!string.IsNullOrEmpty(pvpRank))
            path += string.Format("&rank={0}", pvpRank);
        if (!string.IsNullOrEmpty(opNames))
            path += string.Format("&op_names={0}", WWW.EscapeURL(opNames));
        if (!string.IsNullOrEmpty(amount) && !amount.Equals("0"))
            path += string.Format("&amount={0}", amount);


        QueryBuilder(path);
    }
}

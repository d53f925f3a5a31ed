/*
 * Puts a reward or social request into one shape that holds RequestId, GiftType, CreatedTime,
 * ActionType, Reward and a ToList of recipients. Four constructors fill it from a guild gift
 * activity, a plain Reward, a response dictionary or a JSON request object. The first two set
 * CreatedTime to one day before the content's expiry. The JSON path builds a new unclaimed user
 * reward, and missing input leaves RequestId empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.ProfileData;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SocialData;
using Newtonsoft.Json;

public class UserRewardWrapper
{
    /// <summary>
    /// Initialized here so that constructors which never assign it still leave an empty list.
    /// </summary>
    public List<string> ToList = new List<string>();

    public UserRewardWrapper(GuildGiftActivity guildGiftActivity)
    {
        RequestId = guildGiftActivity.Reward.RewardID;
        GiftType = guildGiftActivity.Reward.Content.RewardType;
        // The cast requires the content to be UserRewardContent, otherwise it throws
        // InvalidCastException. Content expiring on the 10th at noon gives a CreatedTime of noon
        // on the 9th.
        CreatedTime = ((UserRewardContent)guildGiftActivity.Reward.Content).ExpiresAt.AddDays(-1);
        Reward = guildGiftActivity.Reward;
    }

    public UserRewardWrapper(Reward userReward)
    {
        RequestId = userReward.RewardID;
        GiftType = userReward.Content.RewardType;
        CreatedTime = ((UserRewardContent)userReward.Content).ExpiresAt.AddDays(-1);
        Reward = userReward;
    }

    public UserRewardWrapper(IDictionary<string, object> response)
    {
        // A null response gives an empty id and an empty recipient list, while CreatedTime and
        // Reward keep their defaults.
        if (response == null)
        {
            RequestId = string.Empty;
            ToList = new List<string>();
            return;
        }
        // The "to" value is split on commas into recipient ids, so "a,b" gives two entries; both
        // keys are read without checking that they exist.
        ToList = response["to"].ToString().Split(',').ToList();
        RequestId = response["request"].ToString();
    }

    public UserRewardWrapper(JSONObject jsonObject)
    {
        // An object lacking "from" or "action_type" only sets RequestId to empty, leaving Reward
        // null.
        if (!jsonObject.ContainsKey("from") || !jsonObject.ContainsKey("action_type"))
        {
            RequestId = string.Empty;
            return;
        }
        var playerTest = new ProfileSummary
        {
            UserName = ConvertUnicodeToUtf8(jsonObject.GetObject("from")["name"].Str), 
            PlatformUserID = jsonObject.GetObject("from")["id"].Str
        };
        RequestId = jsonObject["id"].Str;
        // DateTime.Parse reads created_time using the current culture's formatting rules.
        CreatedTime = DateTime.Parse(jsonObject["created_time"].Str);
        var actiontypejson= jsonObject["action_type"].Str;
        // "askfor" maps to GotAnEnergyRequest, "send" to SentAnEnergy, and any other string to
        // StockBoost.
        switch(actiontypejson)
        {
            case "askfor":
                ActionType = FacebookActionTypes.GotAnEnergyRequest;
                break;
            case "send":
                ActionType = FacebookActionTypes.SentAnEnergy;
                break;
            default:
                ActionType = FacebookActionTypes.StockBoost;
                break;
                
        }
        // GiftType becomes Energy only for the matching object type string; otherwise it keeps its
        // default value.
        if (jsonObject.GetObject("object") != null)
        {
            var str = jsonObject.GetObject("object")["type"].Str;
            if (str == "legendaryteam:energy")
            {
                GiftType = GiftTypes.Energy;
            }
        }
        // The new reward is unclaimed, reuses RequestId as its id and expires one day after
        // LTDateTimeNow; 10 and false are passed to UserRewardContent as given.
        Reward = new Reward
        {
            Content = new UserRewardContent(10, false, playerTest, LegendaryTeamUtils.LTDateTimeNow.AddDays(1)),
            IsClaimed = false,
            RewardID = RequestId,
            SourceType = RewardSourceType.UserReward
        };
    }

    public Reward Reward { get; set; }
    public FacebookActionTypes ActionType { get; set; }
    public GiftTypes GiftType { get; set; }
    public DateTime CreatedTime { get; set; }
    public string RequestId { get; set; }

    private void ReadRequestId(string str)
    {
        // Only a string with exactly one '=' changes RequestId: "request=42" sets "42", while
        // "a=b=c" or "abc" leaves it unchanged.
        var strArray = str.Split('=');
        if (strArray.Length == 2)
        {
            RequestId = strArray[1];
        }
    }

    private void AddToToList(string str)
    {
        // Uses the same rule as ReadRequestId, appending the value after '=' to ToList only when
        // the split gives exactly two parts.
        var strArray = str.Split('=');
        if (strArray.Length == 2)
        {
            ToList.Add(strArray[1]);
        }
    }

    private string ConvertUnicodeToUtf8(string text)
    {
        var res = text;
        var reg = new Regex("\\\\[uU]([0-9a-f]{4})");
        res = reg.Replace(res, 
            match =>
            {
                char resChar = (char)int.Parse(match.Value.Substring(2),
                    System.Globalization.NumberStyles.HexNumber);
                return resChar.ToString();
            });
        return res;
    }
}

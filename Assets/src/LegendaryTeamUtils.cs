/*
 * Static helpers used across the client: they build item icon and localized names, format elapsed
 * and remaining times, compute hero stats from level and gear, regenerate energy on a 180-second
 * cycle, set up NGUI slot icons, dress Spine skeletons with gear attachments and play audio. Most
 * members read the LegendaryTeam.Instance singleton for its item catalog, heroes, characters, base
 * stats and user data, so that object must be loaded before they run. A server clock offset is
 * shared: setting ServerTimeStamp fills ClientServerTimeDifference, which LTDateTimeNow,
 * GetRemainingTimeString and RecalculateEnergy then use. GetItemRarity and GetRarityName also
 * share the static rarityName field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.Documents.User;
using UnityEngine;
using Random = UnityEngine.Random;
using Stat = LegendaryLibrary.Models.General.Stat;
using Vector2 = UnityEngine.Vector2;

/// <summary>
/// Static utility class
/// </summary>
public class LegendaryTeamUtils
{

    #region Static Members

    /// <summary>
    /// Skills come in blocks of eight ids, and this table maps a block number to the block that
    /// holds its prerequisites. Blocks 1, 2 and 7 map to block 1, block 1 maps to itself, and two
    /// chains lead back from there: 6→5→4→3→2→1 and 11→10→9→8→7→1. GetPrerequestSkillId is the only
    /// reader.
    /// </summary>
    private static readonly Dictionary<int, int> SkillPrerequestList = new Dictionary<int, int>
                                                                           {
                                                                               {1, 1}, 
                                                                               {2, 1}, 
                                                                               {3, 2}, 
                                                                               {4, 3}, 
                                                                               {5, 4}, 
                                                                               {6, 5}, 
                                                                               {7, 1}, 
                                                                               {8, 7}, 
                                                                               {9, 8}, 
                                                                               {10, 9}, 
                                                                               {11, 10}
                                                                           };
    
    /// <summary>
    /// Cached colors that SetLabelColor assigns for positive, negative and near-zero values.
    /// </summary>
    public static readonly Color ColorGreen = Color.green;
    public static readonly Color ColorRed = Color.red;
    public static readonly Color ColorWhite = Color.white;
    public static readonly Color GoldColor = new Color (0.99215686f, 0.73333335f, 0.07058824f); 
    public static readonly Color CrystalColor = new Color(0.34901962f, 0.7921569f, 0.9411765f);

    /// <summary>
    /// Raised through FireEnergyIncreasedByOne from RecalculateEnergy. It fires once for each call
    /// that grants energy, however many points were earned in that call.
    /// </summary>
    public static event Action EnergyIncreasedByOne;

    #endregion
    #region Properties
    /// <summary>
    /// These private shortcuts read LegendaryTeam.Instance on every access, so each stat, gear and
    /// level calculation below sees the singleton's current collections and not a copy.
    /// </summary>
    private static Stat BaseStats
    {
        get
        {
            return LegendaryTeam.Instance.BaseStats;
        }
    }

    private static Stat UpgradeStats
    {
        get
        {
            return LegendaryTeam.Instance.UpgradeStats;
        }
    }

    private static Dictionary<int, Item> Items
    {
        get
        {
            return LegendaryTeam.Instance.Items;
        }
    }

    private static Dictionary<int, Hero> Heroes
    {
        get
        {
            return LegendaryTeam.Instance.Heroes;
        }
    }

    private static Dictionary<int, CharacterBehaviour> Characters
    {
        get
        {
            return LegendaryTeam.Instance.Characters;
        }
    }

    /// <summary>
    /// Calculate the actual DateTime.UTC time by adding the time difference between server and local time to local time.
    /// </summary>
    public static DateTime LTDateTimeNow
    {
        get
        {
            // Adds the offset stored by the ServerTimeStamp setter to the local UTC clock. Until
            // that setter runs, the offset is a zero TimeSpan and this equals DateTime.UtcNow.
            return DateTime.UtcNow + ClientServerTimeDifference;
        }
    }

    public static DateTime ServerTimeStamp
    {
        get
        {
            return _serverTimeSpan;
        }
        set
        {
            _serverTimeSpan = value;
            // The offset is server time minus local UTC at the moment of assignment. If the server
            // is 5 seconds ahead, the offset is +5 s and LTDateTimeNow later reports UtcNow plus 5
            // s.
            ClientServerTimeDifference = new TimeSpan(_serverTimeSpan.Subtract(DateTime.UtcNow).Ticks);
        }

    }
    #endregion

    #region Methods

    #region Helper Methods

    /// <summary>
    /// Assigns the character type's atlas and a sprite name made from the lowercased character type
    /// followed by the item name with its first letter upper-cased. For example, type Cleric with
    /// name "ironHelmet" gives "clericIronHead". Substring(0, 1) throws if the item name is empty.
    /// </summary>
    public static void GetAndSetItemIcon(Item item, ref UISprite sprite)
    {
        string itemIconName = item.CharacterType.ToString().ToLowerInvariant();
        switch (item.ItemType)
        {
            case ItemTypes.Helmet:
                // For helmets only, "Helmet" inside the remaining name is replaced with "Head".
                // The prefix and first letter are left untouched by this replacement.
                itemIconName += item.Name.Substring(0, 1).ToUpperInvariant() + item.Name.Substring(1).Replace("Helmet", "Head");
                break;
            default:
                itemIconName += item.Name.Substring(0, 1).ToUpperInvariant() + item.Name.Substring(1);
                break;
        }
        sprite.atlas = LegendaryTeam.Instance.FindAndReturnCharacterAtlas(item.CharacterType);
        sprite.spriteName = itemIconName;
    }

    /// <summary>
    /// Builds the same sprite name as GetAndSetItemIcon but returns it without touching any sprite.
    /// </summary>
    public static string GetItemIconName(Item item)
    {
        string itemIconName = item.CharacterType.ToString().ToLowerInvariant();
        switch (item.ItemType)
        {
            case ItemTypes.Helmet:
                itemIconName += item.Name.Substring(0, 1).ToUpperInvariant() + item.Name.Substring(1).Replace("Helmet", "Head");
                break;
            default:
                itemIconName += item.Name.Substring(0, 1).ToUpperInvariant() + item.Name.Substring(1);
                break;
        }

        return itemIconName;
    }

    /// <summary>
    /// Returns a parenthesized label made of a tier text (Loc.Item_Tier formatted with the tier
    /// number), a localized rarity and an item type word. It writes the shared rarityName field as
    /// a side effect, which GetRarityName can later return.
    /// </summary>
    public static string GetItemRarity (Item item, bool isUpperCase = false)
    {
        int tier;

        // Armor set ids 1–4 are Common, 5–6 Rare, 7–8 Epic, and every other id, including zero and
        // negatives, falls to Legendary.
        switch ( item.ArmorSetId )
        {
            case 1:
            case 2:
            case 3:
            case 4:
                rarityName             = "Common";
                break;
            case 5:
            case 6:
                rarityName             = "Rare";
                break;
            case 7:
            case 8:
                rarityName             = "Epic";
                break;
            default:
                rarityName             = "Legendary";
                break;

        }

        tier = item.ArmorSetId;
        
        // The tier restarts inside each rarity band. Common keeps the set id (1–4); Rare uses id %
        // 4, so 5→1 and 6→2; Epic uses id % 6, so 7→1 and 8→2; Legendary uses id % 10 + 1, so 10→1
        // and 11→2.
        switch (rarityName)
        {
            case "Rare":
                tier = item.ArmorSetId % 4;
                break;
            case "Epic":
                tier = item.ArmorSetId % 6;
                break;
            case "Legendary":
                tier = (item.ArmorSetId % 10)+1;
                break;
        }

        if (isUpperCase)
        {
            // Items of type Item for the Sentry and Cleric characters get a fixed "BRACER" or
            // "BOOK" word in place of a localized type name.
            if (item.ItemType == ItemTypes.Item && item.CharacterType == CharacterTypes.Sentry)
            {
                return String.Format("({1} {0} BRACER)", Loc.Get(String.Format("ItemRarity_{0}Upper", rarityName)), String.Format(Loc.Item_Tier, tier));
            }
            if (item.ItemType == ItemTypes.Item && item.CharacterType == CharacterTypes.Cleric)
            {
                return String.Format("({1} {0} BOOK)", Loc.Get(String.Format("ItemRarity_{0}Upper", rarityName)), String.Format(Loc.Item_Tier, tier));
            }
            // Argument {2} is the tier text, {0} the upper-case rarity from the
            // "ItemRarity_{rarity}Upper" key, and {1} the localized "ItemTypes_" name forced to
            // upper case with the invariant culture.
            return String.Format("(Tier {2} {0} {1})", Loc.Get(String.Format("ItemRarity_{0}Upper", rarityName)), Loc.Get("ItemTypes_" + item.ItemType).ToUpperInvariant(), String.Format(Loc.Item_Tier, tier));
        }
        else
        {
            if (item.ItemType == ItemTypes.Item && item.CharacterType == CharacterTypes.Sentry)
            {
                return String.Format("({1} {0} Bracer)", Loc.Get("ItemRarity_" + rarityName), String.Format(Loc.Item_Tier, tier));
            }
            if (item.ItemType == ItemTypes.Item && item.CharacterType == CharacterTypes.Cleric)
            {
                return String.Format("({1} {0} Book)", Loc.Get("ItemRarity_" + rarityName), String.Format(Loc.Item_Tier, tier));
            }
            // Same layout as the upper-case branch, but it uses the plain "ItemRarity_" keys and
            // does not change the type name's case.
            return String.Format("({2} {0} {1})", Loc.Get("ItemRarity_" + rarityName), Loc.Get("ItemTypes_" + item.ItemType), String.Format(Loc.Item_Tier, tier));
        }
    }

    /// <summary>
    /// With an item, this maps ArmorSetId to a rarity using the same bands as GetItemRarity and
    /// stores the result in rarityName. With null, it returns whatever rarityName last held, which
    /// is null until one of the two methods has run.
    /// </summary>
    public static string GetRarityName (Item item = null)
    {
        if ( item != null )
        {
            switch ( item.ArmorSetId )
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    rarityName         = "Common";
                    break;
                case 5:
                case 6:
                    rarityName         = "Rare";
                    break;
                case 7:
                case 8:
                    rarityName         = "Epic";
                    break;
                default:
                    rarityName         = "Legendary";
                    break;
            }

            return rarityName;
        }
        return rarityName;
    }
    
    public static string GetLocalizedItemName (Item item, int level = 0)
	{
		
		// The localization key is built like the icon name but without the Helmet-to-Head swap,
		// and every "Weapon" in it becomes "ArmorWeapon". For example, type Cleric with name
		// "ironWeapon" looks up "i_clericIronArmorWeapon".
		string itemName = item.CharacterType.ToString().ToLowerInvariant() + item.Name.Substring(0, 1).ToUpperInvariant() + item.Name.Substring(1);

		string itemIconName = GetItemIconName(item);

		itemName = Loc.Get("i_" + itemName.Replace("Weapon", "ArmorWeapon"));

		// A positive upgrade level appends a green " (+level)" in NGUI color markup. Level 0 or
		// below adds nothing.
		return itemName + (level > 0 ? 
			                $"[{ColorHexConverter.ColorToHex(Color.green)}] (+{level})[-]" 
			                                    : String.Empty);
    }
        
    public static string GetRemainingTimeString()
    {
        // Energy regenerates every 3 minutes, matching the 180-second period in RecalculateEnergy.
        // If 70 s have passed since LastEnergyCalculationTime, timeLeft is 1:50 and the result is
        // "01:50".
        TimeSpan timeLeft =
           TimeSpan.FromMinutes(3).Subtract(LTDateTimeNow -
                                            LegendaryTeam.Instance.UserData.LastEnergyCalculationTime);

        // Also published through the static CurrentRemainingTime field, so other code can read the
        // last value without formatting again.
        CurrentRemainingTime = timeLeft;
        // Only the Minutes and Seconds components are formatted, which is enough while timeLeft
        // stays within the 3-minute window.
        string timeLeftString = $"{timeLeft.Minutes:00}:{timeLeft.Seconds:00}";
        return timeLeftString;
    }

    /// <summary>
    /// Gets the time used in leaderboards
    /// </summary>
    /// <param name="targetDate">Date when it is created</param>
    /// <param name="now">Current Date</param>
    /// <returns>Time before as a string</returns>
    public static string GetTime (DateTime targetDate, DateTime now)
	{
        // The thresholds are checked from the largest unit down, and each value is floored. More
        // than 7 days gives weeks, more than 47 hours gives days, more than 60 minutes gives
        // hours, and more than 119 seconds gives minutes. For example, 200 minutes gives 3 hours,
        // and 90 seconds gives the "few seconds" text.
        TimeSpan diff = now.Subtract(targetDate);

	    if (diff.TotalDays > 7) {
	        var totalWeek = Mathf.FloorToInt(float.Parse (diff.TotalDays.ToString()) / 7f);
            // Counts below 2 take the singular localized word and larger counts take the plural.
            // The same rule holds in every branch below and in the other time formatters.
            return String.Format("{0} {1} {2}", totalWeek, totalWeek < 2 ? Loc.Game_Week : Loc.Game_Weeks, Loc.Game_TimeAgo);
        }

		if (diff.TotalHours > 47)
		{
            var totalDays = Mathf.FloorToInt(float.Parse(diff.TotalHours.ToString()) / 24f);
		    return String.Format("{0} {1} {2}", totalDays, (totalDays) < 2 ? Loc.Game_Day : Loc.Game_Days, Loc.Game_TimeAgo);
        }

        if (diff.TotalMinutes > 60)
		{
            var totalDays = Mathf.FloorToInt(float.Parse(diff.TotalMinutes.ToString()) / 60f);
			return String.Format("{0} {1} {2}", totalDays, (totalDays) < 2 ? Loc.Game_Hour : Loc.Game_Hours, Loc.Game_TimeAgo);
        }
        
        if (diff.TotalSeconds > 119 )
        {
            var totalHours = Mathf.FloorToInt(float.Parse(diff.TotalSeconds.ToString()) / 60f);
            return String.Format("{0} {1} {2}", totalHours, totalHours < 2 ? Loc.Game_Minute : Loc.Game_Minutes, Loc.Game_TimeAgo);
        }
        return String.Format("{0} {1}", Loc.Game_FewSeconds, Loc.Game_TimeAgo);
    }
    
    /// <summary>
    /// Method which returns the remaining time in a string. Returns things like "{X} hours {Y} minutes".
    /// </summary>
    /// <param name="timeLeft">Time left.</param>
    public static string GetShortTimeWithLongString(TimeSpan timeLeft)
    {
        string result;
        // Zero-valued minutes or seconds are left out of the text. For example, 5400 s has
        // TotalMinutes 90 (90 % 60 ≠ 0) and TotalSeconds divisible by 60, so the second branch
        // gives "1 hour 30 minutes". Hours here is the TimeSpan's 0–23 hour component.
        if (timeLeft.TotalMinutes >= 60)
        {
            // Full hours
            if (timeLeft.TotalMinutes % 60 == 0 && timeLeft.TotalSeconds % 60 == 0)
                result = $"{timeLeft.Hours} {(timeLeft.Hours < 2 ? Loc.Game_Hour : Loc.Game_Hours)}";
            // 1 and more hours, some minutes and 0 seconds
            else if (timeLeft.TotalMinutes % 60 != 0 && timeLeft.TotalSeconds % 60 == 0)
                result = $"{timeLeft.Hours} {(timeLeft.Hours < 2 ? Loc.Game_Hour : Loc.Game_Hours)} {timeLeft.Minutes} {(timeLeft.Minutes < 2 ? Loc.Game_Minute : Loc.Game_Minutes)}";
            // 1 and more hours, 0 minutes and some seconds
            else if (timeLeft.TotalMinutes % 60 == 0 && timeLeft.TotalSeconds % 60 != 0)
                result = $"{timeLeft.Hours} {(timeLeft.Hours < 2 ? Loc.Game_Hour : Loc.Game_Hours)} {timeLeft.Seconds} {(timeLeft.Seconds < 2 ? Loc.Game_Second : Loc.Game_Seconds)}";
            else
                result = $"{timeLeft.Hours} {(timeLeft.Hours < 2 ? Loc.Game_Hour : Loc.Game_Hours)} {timeLeft.Minutes} {(timeLeft.Minutes < 2 ? Loc.Game_Minute : Loc.Game_Minutes)} {timeLeft.Seconds} {(timeLeft.Seconds < 2 ? Loc.Game_Second : Loc.Game_Seconds)}";
        }
        else if (timeLeft.TotalSeconds >= 60)
        {
            // Full minutes
            if (timeLeft.TotalSeconds % 60 == 0)
                result = $"{timeLeft.Minutes} {(timeLeft.Minutes < 2 ? Loc.Game_Minute : Loc.Game_Minutes)}";
            // 1 and more minutes and some seconds
            else
                result = $"{timeLeft.Minutes} {(timeLeft.Minutes < 2 ? Loc.Game_Minute : Loc.Game_Minutes)} {timeLeft.Seconds} {(timeLeft.Seconds < 2 ? Loc.Game_Second : Loc.Game_Seconds)}";
        }
        else
        {
            // Spans under a minute, including zero and negative spans, land here and show only the
            // Seconds component.
            result = $"{timeLeft.Seconds} {(timeLeft.Seconds < 2 ? Loc.Game_Second : Loc.Game_Seconds)}";
        }
        return result;
    }

    /// <summary>
    /// Method which returns the remaining time in a string. Returns things like "{X} hrs {Y} mins".
    /// </summary>
    /// <param name="timeLeft">Time left.</param>
    public static string GetShortTimeWithShortString (TimeSpan timeLeft, bool colonNotation = false)
    {
        string result;
        if (timeLeft.TotalMinutes >= 60)
        {
            // Unlike the long-string version, hours are the floor of TotalHours, so whole days are
            // folded in. For example, 26 h 5 min gives "26 h 5 min" with the short localized
            // labels, or "26:05 " in colon notation.
            int totalHours = Mathf.FloorToInt((float)timeLeft.TotalHours);
            // Full hours
            if (timeLeft.TotalMinutes % 60 == 0 && timeLeft.TotalSeconds % 60 == 0)
                result = colonNotation
                    ? $" {totalHours:00}"
                    : $"{totalHours} {Loc.Game_Hour_Short}";
            // 1 and more hours, some minutes and 0 seconds
            else if (timeLeft.TotalMinutes % 60 != 0 && timeLeft.TotalSeconds % 60 == 0)
                result = colonNotation
                    ? $"{totalHours:00}:{timeLeft.Minutes:00} "
                    : $"{totalHours} {Loc.Game_Hour_Short} {timeLeft.Minutes} {Loc.Game_Minute_Short}";
            // 1 and more hours, 0 minutes and some seconds
            else if (timeLeft.TotalMinutes % 60 == 0 && timeLeft.TotalSeconds % 60 != 0)
                result = colonNotation
                    ? $"{totalHours:00}:{timeLeft.Seconds:00}"
                    : $"{totalHours} {Loc.Game_Hour_Short} {timeLeft.Seconds} {Loc.Game_Second_Short}";
            else
                result = colonNotation
                    ? $"{totalHours:00}:{timeLeft.Minutes:00}:{timeLeft.Seconds:00}"
                    : $"{totalHours} {Loc.Game_Hour_Short} {timeLeft.Minutes} {Loc.Game_Minute_Short} {timeLeft.Seconds} {Loc.Game_Second_Short}";
        }                
        else if (timeLeft.TotalSeconds >= 60)
        {
            // Full minutes
            if (timeLeft.TotalSeconds % 60 == 0)
                result = colonNotation
                    ? $"{timeLeft.Minutes:00}"
                    : $"{timeLeft.Minutes} {Loc.Game_Minute_Short}";
            // 1 and more minutes and some seconds
            else
                result = colonNotation
                    ? $"{timeLeft.Minutes:00}:{timeLeft.Seconds:00}"
                    : $"{timeLeft.Minutes} {Loc.Game_Minute_Short} {timeLeft.Seconds} {Loc.Game_Second_Short}";
        }
        else
        {
            result = colonNotation
                ? $"{timeLeft.Seconds:00}"
                : $"{timeLeft.Seconds} {Loc.Game_Second_Short}";
        }
        return result;
    }

    /// <summary>
    /// Method that returns the highest two time segments (for days, minutes & seconds). You
    /// should expect a result such as "XH XM" or "XM XS". No vital seconds will be shown if
    /// the remainder of the time is more than a day very small. Each time unit will be
    /// represented with its letter-label (H - Hour, M - Minutes, S - Seconds).
    /// 
    /// NOTE : 1 day is 24 hours, 1 hour is 60 minutes, 1 minute is 60 seconds.
    /// </summary>
    /// <param name="timeLeft">Time left to transfrom</param>
    /// <returns>Shortened timeLeft</returns>
    public static string GetHighestTwoTimesWithShortString(TimeSpan timeLeft)
    {
        // Picks the two largest non-zero-led units. With Days > 0 it shows days and hours, with
        // only hours it shows hours and minutes, and otherwise minutes and seconds. For example, 1
        // day 5 h 30 min gives "1d 5h" with the short localized labels, and the 30 minutes are
        // dropped.
        string result =
            timeLeft.Days > 0 ? $"{timeLeft.Days}{Loc.Game_Days_Short} {timeLeft.Hours}{Loc.Game_Hour_Short}" :
                timeLeft.Days == 0 && timeLeft.Hours > 0 ? $"{timeLeft.Hours}{Loc.Game_Hour_Short} {timeLeft.Minutes}{Loc.Game_Minute_Short}" :
                    $"{timeLeft.Minutes}{Loc.Game_Minute_Short} {timeLeft.Seconds}{Loc.Game_Second_Short}";

        return result;
    }

    /// <summary>
    /// Method that returns the highest two time segments (for days, minutes & seconds). You
    /// should expect a result such as "X hr Y min" or "X min Y sec". No vital seconds will be shown if
    /// the remainder of the time is more than a day very small. Each time unit will be
    /// represented with its letter-label (Hour - Hr, Minute - Min, Second - Sec).
    /// 
    /// NOTE : 1 day is 24 hours, 1 hour is 60 minutes, 1 minute is 60 seconds.
    /// </summary>
    /// <param name="timeLeft">Time Left to trasnform</param>
    /// <returns>Shortened timeLeft</returns>
    public static string GetHighestTwoTimesWithLongString(TimeSpan timeLeft)
    {
        // Same selection as GetHighestTwoTimesWithShortString, but always with the plural long
        // labels and spaces between number and word.
        string result =
            timeLeft.Days > 0 ? $"{timeLeft.Days} {Loc.Game_Days} {timeLeft.Hours} {Loc.Game_Hours}" :
                timeLeft.Days == 0 && timeLeft.Hours > 0 ? $"{timeLeft.Hours} {Loc.Game_Hours} {timeLeft.Minutes} {Loc.Game_Minutes}" :
                    $"{timeLeft.Minutes} {Loc.Game_Minutes} {timeLeft.Seconds} {Loc.Game_Seconds}";

        return result;
    }

    /// <summary>
    /// Keeps only the time of day from the date and drops the date part. A null input gives
    /// TimeSpan.Zero.
    /// </summary>
    public static TimeSpan DateTimeToTimeSpan(DateTime? ts)
    {
        if (ts == null)
            return TimeSpan.Zero;
        return new TimeSpan(0, ts.Value.Hour, ts.Value.Minute, ts.Value.Second, ts.Value.Millisecond);
    }

    public static string GetTimeString(int seconds)
    {
        var timeSpan = TimeSpan.FromSeconds(seconds);
        // Only the minute and second components are printed. For example, 3725 s (1 h 2 min 5 s)
        // gives "02:05".
        return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// Joins the strings as raw JSON fragments without adding quotes, so ["1","2"] gives "[1,2]".
    /// The trailing comma is removed only when the list is non-empty, and an empty list gives "[]".
    /// </summary>
    public static string CreateJsonStringFromArray (List<string> list)
    {
        string jsonString = "[";

        foreach (var item in list)
        {
			jsonString += item + ",";
        }

        jsonString = (list.Count > 0 ? jsonString.Remove(jsonString.Length - 1, 1) : jsonString) + "]";
        return jsonString;
    }

	public static string CreateJsonStringFromArrayWithBackSlashes (List<string> list)
	{
		string jsonString = "[";

		foreach (var item in list)
		{
			// Each element is wrapped in double quotes, so ["a","b"] gives ["a","b"] as JSON
			// string literals. The text inside each element is used as given.
			jsonString += "\"" + item + "\",";
		}

		jsonString = (list.Count > 0 ? jsonString.Remove(jsonString.Length - 1, 1) : jsonString) + "]";
		return jsonString;
	}

    /// <summary>
    /// Values within ±0.001 count as zero. Others are rounded to whole numbers by the "f0" format:
    /// 12.6 gives green "(+13)" and -3 gives red "(-3)". A zero gives an empty string when
    /// willZeroEmpty is set, and otherwise a white "(+0)", or "0" when parentheses are disabled.
    /// </summary>
    public static string GetColoredStatChangeText(float value, bool willZeroEmpty, bool paranthesisDisabled = false)
    {
        var red = ColorHexConverter.ColorToHex(Color.red);
        var green = ColorHexConverter.ColorToHex(Color.green);
        var white = ColorHexConverter.ColorToHex(Color.white);
        if (value > 0.001f)
        {
            return $"[{green}](+{value:f0})[-]";
        }
        if (value < -0.001f)
        {
            return $"[{red}]({value:f0})[-]";
        }
        if (!willZeroEmpty)
            return paranthesisDisabled ? $"[{white}]0[-]" : $"[{white}](+0)[-]";
        return String.Empty;

    }

    /// <summary>
    /// Comparing the sum with value2 only tests the sign of value1. The text always shows the sum
    /// truncated to int, so value1 5 and value2 40 give a green "45". The final empty return is
    /// reached only when no comparison holds, as with NaN.
    /// </summary>
    public static string GetColoredCharacterStatChangeText(float value1, float value2, bool willZeroEmpty, bool paranthesisDisabled = false)
    {
        var red = ColorHexConverter.ColorToHex(Color.red);
        var green = ColorHexConverter.ColorToHex(Color.green);
        var white = ColorHexConverter.ColorToHex(Color.white);
        if (value1 + value2 > value2)
        {
            return $"[{green}]{(int)(value1 + value2)}[-]";
        }
        if (value1 + value2 < value2)
        {
            return $"[{red}]{(int)(value1 + value2)}[-]";
        }
        if (value1 + value2 == value2)
        {
            return $"[{white}]{(int) (value1 + value2)}[-]";
        }
        return String.Empty;
    }

    /// <summary>
    /// Plain text with no color. Convert.ToInt32 rounds half to even, so 2.5 gives "(+2)" and 3.5
    /// gives "(+4)".
    /// </summary>
    public static string GetStatChangeText (float value)
	{
		if (value > 0.001f)
		{
			return "(+" + Convert.ToInt32 (value) + ")";
		}
		if (value < -0.001f)
		{
			return "(" + Convert.ToInt32 (value) + ")";
		}
		return "(+0)";
	}

	public static Stat CalculateItemStats (Item item, int level)
	{
		// Each upgrade level adds a fifth of the base value: multiplier (5 + level) / 5, floored.
		// For example, Armor 12 at level 3 gives floor(12 × 1.6) = 19. Only armor, hit points and
		// damage scale here, and the other stats are zero.
		Stat result = new Stat
			              {
				              Aggro = 0,
				              Armor = Mathf.Floor (item.ItemStats.Armor * ((5f + level) / 5f)),
				              AttackRange = 0,
				              AttackSpeed = 0,
				              HitPoints = Mathf.Floor (item.ItemStats.HitPoints * ((5f + level) / 5f)),
				              MaxDamage = Mathf.Floor (item.ItemStats.MaxDamage * ((5f + level) / 5f)),
				              MinDamage = Mathf.Floor (item.ItemStats.MinDamage * ((5f + level) / 5f)),
				              MovementSpeed = 0
			              };

		return result;
	}

    public static void CalculateFinalStats(Hero hero, bool isMatch = false, CharacterBehaviour character = null)
	{
	    // Recalculation starts from the level stats, so calling this again replaces
	    // FinalCharacterStats instead of adding gear bonuses twice.
	    if (hero == null) return;

        // A null gear map is replaced with an empty one on the hero itself, so later code can
        // iterate it.
        if (hero.Gear == null)
            hero.Gear = new Dictionary<ItemTypes, UserItem>();

		hero.FinalCharacterStats          = CalculateLevelStats(hero.Character.CharacterType, hero.Level);

		foreach (var gearPair in hero.Gear.Values)
		{
			if (gearPair == null) continue;

			// The Items dictionary indexer throws if an equipped ItemId is missing from the
			// catalog.
			var item = Items[gearPair.ItemId];
			// Uses the same (5 + level) / 5 floored scaling as CalculateItemStats, with the level
			// taken from each equipped UserItem.
			hero.FinalCharacterStats.Armor        += Mathf.Floor(item.ItemStats.Armor * ((5f + gearPair.Level) / 5f));
			hero.FinalCharacterStats.HitPoints    += Mathf.Floor(item.ItemStats.HitPoints * ((5f + gearPair.Level) / 5f));
			hero.FinalCharacterStats.MaxDamage    += Mathf.Floor(item.ItemStats.MaxDamage * ((5f + gearPair.Level) / 5f));
			hero.FinalCharacterStats.MinDamage    += Mathf.Floor(item.ItemStats.MinDamage * ((5f + gearPair.Level) / 5f));
		}

		// Outside a match, only base and gear stats are applied and passive skills are skipped.
		if (!isMatch)
			return;

		if (character == null)
			character = Characters [hero.CharacterId];

        // In Online battle mode, passive skills are not applied here.
        if (LegendaryTeam.Instance.Game.CurrentBattleMode == BattleModes.Online || hero == null || hero.SpentSkillPoints == null)
            return;

        foreach (var skill in hero.SpentSkillPoints)
        {
            // Because && binds tighter than ||, a skill qualifies when it is passive and its id is
            // not 87, or when its id is 83 or 65 whether or not it is passive. Both
            // CharacterSkills and Skills are indexed by the spent-points key.
            if (character.Character.CharacterSkills[skill.Key].IsPassive && character.Character.CharacterSkills[skill.Key].SkillId != 87 || character.Character.CharacterSkills[skill.Key].SkillId == 83 || character.Character.CharacterSkills[skill.Key].SkillId == 65)
            {
                LegendarySkill localSkill = character.Skills[skill.Key];
                localSkill.CalculatePassiveEffect();
            }
        }
	}

	/// <summary>
	/// Builds a new Stat from a copy of the given stats, so the input is left unchanged. It then
	/// adds each non-null item's raw stats without level scaling, truncating each item stat to int
	/// before adding.
	/// </summary>
	public static Stat CalculateFinalStats(Stat stat, IEnumerable<Item> items)
	{
		Stat result = new Stat
		{
			Aggro             = stat.Aggro,
			Armor             = stat.Armor,
			AttackRange       = stat.AttackRange,
			AttackSpeed       = stat.AttackSpeed,
			HitPoints         = stat.HitPoints,
			MaxDamage         = stat.MaxDamage,
			MinDamage         = stat.MinDamage,
			MovementSpeed     = stat.MovementSpeed,
		};

		foreach (var item in items)
		{
			if (item == null) continue;
			result.Aggro             += (int)item.ItemStats.Aggro;
			result.Armor             += (int)item.ItemStats.Armor;
			result.AttackRange        += (int)item.ItemStats.AttackRange;
			result.AttackSpeed        += (int)item.ItemStats.AttackSpeed;
			result.HitPoints        += (int)item.ItemStats.HitPoints;
			result.MaxDamage        += (int)item.ItemStats.MaxDamage;
			result.MinDamage        += (int)item.ItemStats.MinDamage;
			result.MovementSpeed        += (int)item.ItemStats.MovementSpeed;
		}
		return result;
	}

    public static Stat CalculateLevelStats(CharacterTypes characterType, int level)
    {
        // Level 1 maps to zero upgrade steps, so it gets the base stats alone.
        level--;

        // Here Characters is indexed by the numeric character type, not by a hero's CharacterId.
        Stat characterStats = Characters[(int)characterType].Character.BaseCharacterStats;

        // Each scaled stat is (base + steps × upgrade) × the character's multiplier. For example,
        // base armor 10, upgrade 2, multiplier 1.5 at level 4 gives (10 + 3 × 2) × 1.5 = 24.
        // Attack and movement speed do not grow with level, and attack range comes only from the
        // character.
        Stat result = new Stat
        {
            Aggro             = (BaseStats.Aggro + level * UpgradeStats.Aggro) * characterStats.Aggro,
            Armor             = (BaseStats.Armor + level * UpgradeStats.Armor) * characterStats.Armor,
            MinDamage         = (BaseStats.MinDamage + level * UpgradeStats.MinDamage) * characterStats.MinDamage,
            MaxDamage         = (BaseStats.MaxDamage + level * UpgradeStats.MaxDamage) * characterStats.MaxDamage,
            HitPoints         = (BaseStats.HitPoints + level * UpgradeStats.HitPoints) * characterStats.HitPoints,
            AttackRange       = characterStats.AttackRange,
            AttackSpeed       = (BaseStats.AttackSpeed) * characterStats.AttackSpeed,
            MovementSpeed     = (BaseStats.MovementSpeed) * characterStats.MovementSpeed
        };
        return result;
    }

    public static int RecalculateEnergy()
    {
        // If in offline mode, we do not need to recalculate energy
		if (LegendaryTeam.Instance.Game is OfflineMode)
            return LegendaryTeam.Instance.UserData.Energy;

		// With no user data loaded, full energy (100) is reported.
		UserData userData = LegendaryTeam.Instance.UserData;
        if (userData == null)
            return 100;

        // Elapsed time since the last calculation, measured with the server-adjusted clock.
        var span = DateTime.UtcNow + ClientServerTimeDifference - userData.LastEnergyCalculationTime;
        var spanFloat = (float)span.TotalSeconds;

        // Capping at int.MaxValue before converting keeps very long gaps from overflowing
        // Convert.ToInt32.
        var spanInt = Convert.ToInt32(Math.Min((double)spanFloat, int.MaxValue));

        // 180 is the reset time for Energy
        var energyFromTimeSpan = Convert.ToInt32(Math.Min(spanInt / 180, int.MaxValue));
        // The remainder is the progress toward the next point. For example, 400 s elapsed gives 2
        // energy and 40 s left over.
        var seconds = spanInt % 180;

        if (energyFromTimeSpan != 0 && userData.Energy != 100)
        {
            FireEnergyIncreasedByOne();
            // Toggle time only if energy is incremented
			userData.LastEnergyCalculationTime = LegendaryTeamUtils.LTDateTimeNow - TimeSpan.FromSeconds(seconds);
        }

        // The below "if" will toggle time to now. Time toggle is necessary
        // when user energy is 100. Otherwise, there is this bug: 
        // when the user's energy is only 1 away from -> 100, users time is set 
        // to now, but the variable won't be updated before the function return.
        // Therefore, even if 180 seconds past for 100 energy, this function will
        // still assume user has 100 energy since the lastComputationTime is the same.
		else if (userData.Energy == 100)
		{
			userData.LastEnergyCalculationTime = LegendaryTeamUtils.LTDateTimeNow;
		}

        // The gained energy is added to the stored value and capped at 100.
        return Math.Min(energyFromTimeSpan + userData.Energy, 100);


    }

	/// <summary>
	/// This function should be the master method for item icons
	/// </summary>
	public static void SlotIconControl(Item item, Transform slotIconTransform, UISprite itemIconSprite, UISprite slotIconBackSprite, UISprite slotIconFrontSprite, UIAtlas itemAtlas, int iconMinDepth, int iconMaxDepth)
	{
		// Nothing happens when the slot transform is null. The icon sprite and both slot sprites
		// are used without null checks.
		if (slotIconTransform != null)
		{
			if (itemAtlas != null) itemIconSprite.atlas = itemAtlas;
			ItemTypes itemType = item.ItemType;
			var characterType = item.CharacterType;
			slotIconFrontSprite.gameObject.SetActive(false);
			slotIconTransform.gameObject.SetActive(true);
			// The slot background sprite is named "armor" plus the item type, so Boots and any
			// type without a case below keep just that background.
			slotIconBackSprite.spriteName = $"armor{itemType}";
			switch (itemType)
			{
				case ItemTypes.Helmet:
					// Cleric helmets use a Cleric-specific background and put the icon at the
					// minimum depth; all other helmets put it at the maximum depth.
					if (characterType == CharacterTypes.Cleric)
					{
						itemIconSprite.depth = iconMinDepth;
						slotIconBackSprite.spriteName += characterType;
					}
					else
					{
						itemIconSprite.depth = iconMaxDepth;
					}
					break;
				case ItemTypes.Chest:
					// Chests get a front overlay sprite, which stays hidden for every other type
					// because it was deactivated above.
					slotIconFrontSprite.spriteName = $"armor{itemType}_Front";
					slotIconFrontSprite.gameObject.SetActive(true);
					slotIconFrontSprite.MakePixelPerfect();
					slotIconFrontSprite.Update();
					break;
				case ItemTypes.Item:
					// Items of type Item show the slot only for characters other than Cleric and
					// Sentry; weapons and back items hide it.
					slotIconTransform.gameObject.SetActive (characterType != CharacterTypes.Cleric && characterType != CharacterTypes.Sentry);
					break;
				case ItemTypes.Weapon:
				case ItemTypes.Back:
					slotIconTransform.gameObject.SetActive(false);
					break;
			}

			// Pixel-perfect sizing runs after the sprite names change so each sprite matches its
			// new image, and Update applies it right away.
			itemIconSprite.MakePixelPerfect();
			itemIconSprite.Update();
			slotIconBackSprite.MakePixelPerfect();
			slotIconBackSprite.Update();

		}
	}

	/// <summary>
	/// This method extends SlotIconControl to control icons for items.
	/// </summary>
	/// <param name="itemIcon">Item icon.</param>
	/// <param name="slotIconBackSprite">Slot icon back sprite.</param>
	/// <param name="slotIconFrontSprite">Slot icon front sprite.</param>
	public static void SlotIconControl(Item item, UISprite itemIcon, UISprite slotIconBackSprite, UISprite slotIconFrontSprite, UIAtlas itemAtlas)
	{

		// Always activates the background sprite first and then hides it for types that have none.
		// The icon depth defaults to 10 and drops to 8 only for Cleric helmets.
		ItemTypes itemType = item.ItemType;
		CharacterTypes characterType = item.CharacterType;
		slotIconFrontSprite.gameObject.SetActive(false);
		slotIconBackSprite.gameObject.SetActive(true);
		slotIconBackSprite.spriteName = $"armor{itemType}";
		if (itemIcon != null)
		{
			itemIcon.depth = 10;
		}
		switch (itemType)
		{
			case ItemTypes.Helmet:
				if (characterType == CharacterTypes.Cleric)
				{
					slotIconBackSprite.spriteName += characterType;

					if (itemIcon != null)
					{
						itemIcon.depth = 8;
					}
				}
				break;
			case ItemTypes.Chest:
				slotIconFrontSprite.spriteName = $"armor{itemType}_Front";
				slotIconFrontSprite.gameObject.SetActive(true);
				slotIconFrontSprite.MakePixelPerfect();
				slotIconFrontSprite.Update();
				break;
			case ItemTypes.Item:
				if (characterType == CharacterTypes.Sentry)
				{
					// Sentry items swap to the "armorHand" background; Cleric items hide the
					// background altogether.
					slotIconBackSprite.spriteName = "armorHand";
				}
				slotIconBackSprite.gameObject.SetActive (characterType != CharacterTypes.Cleric);
				break;
			case ItemTypes.Weapon:
			case ItemTypes.Back:
				slotIconBackSprite.gameObject.SetActive(false);
				break;
		}
		slotIconBackSprite.MakePixelPerfect();
		slotIconBackSprite.Update();
	}

	/// <summary>
	/// This method extends SlotIconControl to control icons for items.
	/// </summary>
	/// <param name="itemIcon">Item icon.</param>
	/// <param name="slotIconBackSprite">Slot icon back sprite.</param>
	/// <param name="slotIconFrontSprite">Slot icon front sprite.</param>
	public static void SlotIconControl(Item item, UISprite itemIcon, UISprite slotIconBackSprite, UISprite slotIconFrontSprite, UIAtlas itemAtlas, int minItemSpriteDepth, int maxItemSpriteDepth, bool doPixelPerfect=true)
	{

		// Same rules as the fixed-depth overload, except the caller supplies the default and
		// Cleric-helmet icon depths and can skip pixel-perfect resizing.
		ItemTypes itemType = item.ItemType;
		CharacterTypes characterType = item.CharacterType;
		slotIconFrontSprite.gameObject.SetActive(false);
		slotIconBackSprite.gameObject.SetActive(true);
		slotIconBackSprite.spriteName = $"armor{itemType}";
		if (itemIcon != null)
		{
			itemIcon.depth = minItemSpriteDepth;
		}
		switch (itemType)
		{
			case ItemTypes.Helmet:
				if (characterType == CharacterTypes.Cleric)
				{
					slotIconBackSprite.spriteName += characterType;

					if (itemIcon != null)
					{
						itemIcon.depth = maxItemSpriteDepth;
					}
				}
				break;
			case ItemTypes.Chest:
				slotIconFrontSprite.spriteName = $"armor{itemType}_Front";
				slotIconFrontSprite.gameObject.SetActive(true);
				if (doPixelPerfect) slotIconFrontSprite.MakePixelPerfect();
				slotIconFrontSprite.Update();
				break;
			case ItemTypes.Item:
				if (characterType == CharacterTypes.Sentry)
				{
					slotIconBackSprite.spriteName = "armorHand";
				}
				slotIconBackSprite.gameObject.SetActive (characterType != CharacterTypes.Cleric);
				break;
			case ItemTypes.Weapon:
			case ItemTypes.Back:
				slotIconBackSprite.gameObject.SetActive(false);
				break;
		}
		if (doPixelPerfect) slotIconBackSprite.MakePixelPerfect();
		slotIconBackSprite.Update();
	}

    public static int GetPrerequestSkillId(int skillId)
    {
        // Keeps the skill's position inside its block of eight and swaps the block for its
        // prerequisite block from the table. For example, id 20 is block 3, position 4; block 3
        // maps to 2, giving (2 − 1) × 8 + 4 = 12. Ids in block 1 map to themselves, and ids above
        // 88 fall in a block missing from the table, so the lookup throws.
        return ((SkillPrerequestList[((skillId - 1) / 8) + 1] - 1) * 8) + ((skillId - 1) % 8 + 1);
    }

    public static void SetLabelColor(UILabel label, float value)
    {
        // Uses the same ±0.001 zero band as GetColoredStatChangeText.
        if (value > 0.001f)
        {
            label.GetComponent<UIWidget>().color = ColorGreen;
        }
        else if (value < -0.001f)
        {
            label.GetComponent<UIWidget>().color = ColorRed;
        }
        else
        {
            label.GetComponent<UIWidget>().color = ColorWhite;
        }
    }

    public static Vector2 GetElipticalDistance(Vector2 v1, Vector2 v2)
    {
        Vector2 v = v1 - v2;
        // The vertical difference counts twice. For example, (3, 1) minus (0, 0) gives (3, 2).
        v.y *= 2;
        return v;
    }

    /// <summary>
    /// Resolves each equipped UserItem to its catalog Item. The order follows the gear dictionary's
    /// enumeration.
    /// </summary>
    public static List<Item> GetHeroGearAsList(Hero hero)
    {
        List<Item> gear = new List<Item>();
        foreach (KeyValuePair<ItemTypes, UserItem> kvp in hero.Gear)
        {
            // Like CalculateFinalStats, this skips null gear entries.
            if (kvp.Value == null) continue;
            gear.Add(LegendaryTeam.Instance.Items[kvp.Value.ItemId]);
        }
        return gear;
    }

    /// <summary>
    /// This method initializes the given set for a character when instatiated
    /// </summary>
    /// <param name="setId">Set identifier.</param>
    /// <param name="characterType">Character type.</param>
    public static void InitializeSet(int setId, CharacterTypes characterType, SkeletonAnimation spineAnimation)
    {
        // Applies every catalog item of this character type and set id to the skeleton, whether or
        // not the player owns it. The skeleton is not reset first, so slots the set does not cover
        // keep their current attachments.
        List<Item> itemsInSet = (from item in LegendaryTeam.Instance.Items.Values
                                 where item.CharacterType == characterType && item.ArmorSetId == setId
                                 select item).ToList();

        foreach (var item in itemsInSet)
        {
            // Each item runs in its own try, so a failing attachment for one item does not stop
            // the rest, and the error is discarded.
            try
            {
                ItemTypes itemType = item.ItemType;
                switch (item.ItemType)
                {
                    case ItemTypes.Helmet:
                    case ItemTypes.Chest:
                        // Helmets and chests replace the single "armor{type}" slot with an
                        // attachment named exactly as the item.
                        string atchmntName = $"armor{itemType}";
                        string replacementName = item.Name;
                        spineAnimation.skeleton.SetAttachment(atchmntName, replacementName);
                        break;
                    case ItemTypes.Boots:
                    case ItemTypes.Item:
                        // Boots and Item types fill paired left and right slots with "{name}Left"
                        // and "{name}Right".
                        string lAtchmntName = $"armor{itemType}Left";
                        string rAtchmntName = $"armor{itemType}Right";
                        string lReplacementName = $"{item.Name}Left";
                        string rReplacementName = $"{item.Name}Right";
                        spineAnimation.skeleton.SetAttachment(lAtchmntName, lReplacementName);
                        spineAnimation.skeleton.SetAttachment(rAtchmntName, rReplacementName);
                        break;
                    case ItemTypes.Weapon:
                        string mhAtchmntName = $"{item.Name}MainHand";
                        string ohAtchmntName = $"{item.Name}OffHand";

                        // The main hand always gets "{name}MainHand". Retaliator and Barbarian set
                        // nothing in the off hand, Marksman and Mage put the main-hand attachment
                        // in the off-hand slot too, and every other type uses "{name}OffHand".
                        spineAnimation.skeleton.SetAttachment("WeaponMainHand", mhAtchmntName);
						if (characterType == CharacterTypes.Retaliator || characterType == CharacterTypes.Barbarian)
						{
						}
						else if (characterType == CharacterTypes.Marksman || characterType == CharacterTypes.Mage)
                        {
                            spineAnimation.skeleton.SetAttachment("WeaponOffHand", mhAtchmntName);
                        }
                        else
                        {
                            spineAnimation.skeleton.SetAttachment("WeaponOffHand", ohAtchmntName);
                        }
                        break;
                    case ItemTypes.Back:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }
    }

    public static void InitializeSet(int setId, CharacterBehaviour characterScript)
    {
        // Same dressing as the overload above, with the skeleton and character type taken from the
        // behaviour.
        SkeletonAnimation spineAnimation = characterScript.SpineAnimation;
        CharacterTypes characterType = characterScript.Character.CharacterType;

        List<Item> itemsInSet = (from item in LegendaryTeam.Instance.Items.Values
                                 where item.CharacterType == characterType && item.ArmorSetId == setId
                                 select item).ToList();

        foreach (var item in itemsInSet)
        {
            try
            {
	            ItemTypes itemType = item.ItemType;
                switch (item.ItemType)
                {
                    case ItemTypes.Helmet:
                    case ItemTypes.Chest:
                        string atchmntName = $"armor{itemType}";
                        string replacementName = item.Name;
                        spineAnimation.skeleton.SetAttachment(atchmntName, replacementName);
                        break;
                    case ItemTypes.Boots:
                    case ItemTypes.Item:
                        string lAtchmntName = $"armor{itemType}Left";
                        string rAtchmntName = $"armor{itemType}Right";
                        string lReplacementName = $"{item.Name}Left";
                        string rReplacementName = $"{item.Name}Right";
                        spineAnimation.skeleton.SetAttachment(lAtchmntName, lReplacementName);
                        spineAnimation.skeleton.SetAttachment(rAtchmntName, rReplacementName);
                        break;
                    case ItemTypes.Weapon:
                        string mhAtchmntName = $"{item.Name}MainHand";
                        string ohAtchmntName = $"{item.Name}OffHand";

                        spineAnimation.skeleton.SetAttachment("WeaponMainHand", mhAtchmntName);
						if (characterType == CharacterTypes.Retaliator || characterType == CharacterTypes.Barbarian)
						{
						}
						else if (characterType == CharacterTypes.Marksman || characterType == CharacterTypes.Mage)
                        {
                            spineAnimation.skeleton.SetAttachment("WeaponOffHand", mhAtchmntName);
                        }
                        else
                        {
                            spineAnimation.skeleton.SetAttachment("WeaponOffHand", ohAtchmntName);
                        }
                        break;
                    case ItemTypes.Back:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }
    }

    /// <summary>
    /// This method Checks the gear of the character and initializes it
    /// </summary>
    /// <param name="characterScript">Character.</param>
    public static void GearCharacter(CharacterBehaviour characterScript)
    {
        // Dresses the skeleton from the hero's equipped gear, not from a set.
        SkeletonAnimation spineAnimation = characterScript.SpineAnimation;
        CharacterTypes characterType = characterScript.Character.CharacterType;
        List<Item> itemsToBeGeared = GetHeroGearAsList(characterScript.HeroInfos);
        // Resetting to the setup pose first clears attachments from earlier gear, so unequipped
        // slots fall back to their defaults.
        spineAnimation.skeleton.SetToSetupPose();
        foreach (var item in itemsToBeGeared)
        {
            try
            {
                ItemTypes itemType = item.ItemType;
                switch (item.ItemType)
                {
                    case ItemTypes.Helmet:
                    case ItemTypes.Chest:
                        string atchmntName = $"armor{itemType}";
                        string replacementName = item.Name;
                        spineAnimation.skeleton.SetAttachment(atchmntName, replacementName);
                        break;
                    case ItemTypes.Boots:
                        string lAtchmntName = $"armor{itemType}Left";
                        string rAtchmntName = $"armor{itemType}Right";
                        string lReplacementName = $"{item.Name}Left";
                        string rReplacementName = $"{item.Name}Right";
                        spineAnimation.skeleton.SetAttachment(lAtchmntName, lReplacementName);
                        spineAnimation.skeleton.SetAttachment(rAtchmntName, rReplacementName);
                        break;
                    case ItemTypes.Item:
                        string l1AtchmntName = $"armor{itemType}Left";
                        string r1AtchmntName = $"armor{itemType}Right";
                        string l1ReplacementName = $"{item.Name}Left";
                        string r1ReplacementName = $"{item.Name}Right";
                        spineAnimation.skeleton.SetAttachment(l1AtchmntName, l1ReplacementName);
						// Cleric and Sentry items fill only the left slot; other characters fill
						// both sides.
						if (item.CharacterType != CharacterTypes.Cleric && item.CharacterType != CharacterTypes.Sentry) {
							spineAnimation.skeleton.SetAttachment(r1AtchmntName, r1ReplacementName);
						}
                        break;
                    case ItemTypes.Weapon:
                        string mhAtchmntName = $"{item.Name}MainHand";
                        string ohAtchmntName = $"{item.Name}OffHand";

                        spineAnimation.skeleton.SetAttachment("WeaponMainHand", mhAtchmntName);
						if (characterType == CharacterTypes.Retaliator || characterType == CharacterTypes.Barbarian)
						{
						}
						else if (characterType == CharacterTypes.Marksman || characterType == CharacterTypes.Mage)
                        {
                            spineAnimation.skeleton.SetAttachment("WeaponOffHand", mhAtchmntName);
                        }
                        else
                        {
                            spineAnimation.skeleton.SetAttachment("WeaponOffHand", ohAtchmntName);
                        }
                        break;
                    case ItemTypes.Back:
                        break;
                }
            }
            catch (Exception ex)
            {
				// Unlike InitializeSet, failures here are logged with the character type and then
				// skipped.
				Debug.LogError (characterType + " - " + ex);
            }
        }
    }

	/// <summary>
	/// Same dressing rules as the other GearCharacter overload for any list of items. The weapon
	/// rule checks each item's own character type instead of one character's type.
	/// </summary>
	public static void GearCharacter(SkeletonAnimation spineAnimation, List<Item> itemsToBeGeared)
	{
		spineAnimation.skeleton.SetToSetupPose();
		foreach (var item in itemsToBeGeared)
		{
			try
			{
				ItemTypes itemType = item.ItemType;
				CharacterTypes characterType = item.CharacterType;
				switch (item.ItemType)
				{
				case ItemTypes.Helmet:
				case ItemTypes.Chest:
					string atchmntName = $"armor{itemType}";
					string replacementName = item.Name;
					spineAnimation.skeleton.SetAttachment(atchmntName, replacementName);
					break;
				case ItemTypes.Boots:
					string lAtchmntName = $"armor{itemType}Left";
					string rAtchmntName = $"armor{itemType}Right";
					string lReplacementName = $"{item.Name}Left";
					string rReplacementName = $"{item.Name}Right";
					spineAnimation.skeleton.SetAttachment(lAtchmntName, lReplacementName);
					spineAnimation.skeleton.SetAttachment(rAtchmntName, rReplacementName);
					break;
				case ItemTypes.Item:
					string l1AtchmntName = $"armor{itemType}Left";
					string r1AtchmntName = $"armor{itemType}Right";
					string l1ReplacementName = $"{item.Name}Left";
					string r1ReplacementName = $"{item.Name}Right";
					spineAnimation.skeleton.SetAttachment(l1AtchmntName, l1ReplacementName);
					if (item.CharacterType != CharacterTypes.Cleric && item.CharacterType != CharacterTypes.Sentry) {
						spineAnimation.skeleton.SetAttachment(r1AtchmntName, r1ReplacementName);
					}
					break;
				case ItemTypes.Weapon:
					string mhAtchmntName = $"{item.Name}MainHand";
					string ohAtchmntName = $"{item.Name}OffHand";

					spineAnimation.skeleton.SetAttachment("WeaponMainHand", mhAtchmntName);
					if (characterType == CharacterTypes.Retaliator || characterType == CharacterTypes.Barbarian)
					{
					}
					else if (characterType == CharacterTypes.Marksman || characterType == CharacterTypes.Mage)
					{
						spineAnimation.skeleton.SetAttachment("WeaponOffHand", mhAtchmntName);
					}
					else
					{
						spineAnimation.skeleton.SetAttachment("WeaponOffHand", ohAtchmntName);
					}
					break;
				case ItemTypes.Back:
					break;
				}
			}
			catch (Exception ex)
			{
				Debug.LogError (item.CharacterType + " - " + ex);
			}
		}
	}

    /// <summary>
    /// This method sets the league crystal sprite and the rank label from UserData info
    /// </summary>
    public static void InitializeRank(UISprite crystalSprite, UILabel rankLabel)
    {
        Leagues crystal = LegendaryTeam.Instance.UserData.PvpData.League;
        int rank = LegendaryTeam.Instance.UserData.PvpData.Rank;
        // The league enum's name is appended to "crystal" to form the sprite name.
        string crystalSpriteName = $"crystal{crystal}";
        crystalSprite.spriteName = crystalSpriteName;
        rankLabel.text = rank.ToString();
    }

    public static void PlayAudio(AudioSource audioSource, AudioClip audioClip, bool stopFirst = false, bool isLoop = false, float delay = 0)
    {
        // Returns without error when there is nothing to play or the source is disabled.
        if (audioClip == null || audioSource == null || !audioSource.enabled)
            return;

        // The clip and loop flag are set before the optional Stop, so the stop and the following
        // play both act on the new clip.
        audioSource.clip = audioClip;
        audioSource.loop = isLoop;

        if (stopFirst)
            audioSource.Stop();

        if (delay > 0)
        {
            // The delay is in seconds, as AudioSource.PlayDelayed expects.
            audioSource.PlayDelayed(delay);
        }
        else
        {
            audioSource.Play();
        }
    }

    public static void StopAudio(AudioSource audioSource)
    {
        audioSource.Stop();
    }

    #endregion

    public static void FireEnergyIncreasedByOne()
    {
        // With no subscribers the event is null, so the check avoids a NullReferenceException.
        if(EnergyIncreasedByOne != null)
        {
            EnergyIncreasedByOne();
        }
    }
    #endregion

    #region Members

    #region Members

    /// <summary>
    /// Shared by GetItemRarity and GetRarityName. It holds the last computed rarity and is null
    /// until one of them runs with an item.
    /// </summary>
    private static string rarityName;

    /// <summary>
    /// Server time minus local UTC, set by the ServerTimeStamp setter. It is public and writable,
    /// and every server-adjusted time in this class reads it.
    /// </summary>
    public static TimeSpan ClientServerTimeDifference = new TimeSpan();
    private static DateTime _serverTimeSpan;

    #endregion

    /// <summary>
    /// Last value computed by GetRemainingTimeString. It stays zero until that method runs.
    /// </summary>
    public static TimeSpan CurrentRemainingTime = new TimeSpan();

    #endregion

}

/*
 * Supplies a long run of read-only static string properties on Loc. Every getter does the same
 * thing: it passes a string literal, spelled exactly like its own property name, to i.Get and
 * returns that call's result unchanged. No property stores a value or reads another, so
 * declaration order carries no meaning. Callers name a member, which the compiler checks, instead
 * of writing a raw key string, which it does not check.
 */
using UnityEngine;

public partial class Loc 
{
    /// <summary>
    /// Nothing is cached, because the getter runs on every read. Two reads of SinLord_Skill_6_Desc
    /// make two separate calls to i.Get("SinLord_Skill_6_Desc"), and a caller that keeps the
    /// returned string holds only what that one call produced. The SinLord block runs through
    /// SinLord_Skill_11_Desc. It pairs each skill number with a plain key and a key carrying the
    /// _Desc suffix.
    /// </summary>
    public static string SinLord_Skill_6_Desc
    {
        get
        {
           return i.Get( "SinLord_Skill_6_Desc" );
        }
    }

    /// <summary>
    /// Each getter's literal must keep the member's exact spelling, case and underscores. Renaming
    /// the property without changing the string, or the reverse, breaks the rule that the key
    /// equals the member name. Editing only the string changes which entry i.Get is asked for,
    /// while every caller still compiles.
    /// </summary>
    public static string SinLord_Skill_7
    {
        get
        {
            return i.Get("SinLord_Skill_7");
        }
    }

    public static string SinLord_Skill_7_Desc
    {
        get
        {
            return i.Get("SinLord_Skill_7_Desc");
        }
    }

    public static string SinLord_Skill_8
    {
        get
        {
            return i.Get("SinLord_Skill_8");
        }
    }

    public static string SinLord_Skill_8_Desc
    {
        get
        {
            return i.Get("SinLord_Skill_8_Desc");
        }
    }

    public static string SinLord_Skill_9
    {
        get
        {
            return i.Get("SinLord_Skill_9");
        }
    }

    public static string SinLord_Skill_9_Desc
    {
        get
        {
            return i.Get("SinLord_Skill_9_Desc");
        }
    }

    public static string SinLord_Skill_10
    {
        get
        {
            return i.Get("SinLord_Skill_10");
        }
    }

    public static string SinLord_Skill_10_Desc
    {
        get
        {
            return i.Get("SinLord_Skill_10_Desc");
        }
    }

    public static string SinLord_Skill_11
    {
        get
        {
            return i.Get("SinLord_Skill_11");
        }
    }

    public static string SinLord_Skill_11_Desc
    {
        get
        {
            return i.Get("SinLord_Skill_11_Desc");
        }
    }

    /// <summary>
    /// Wizard keys follow the pattern "Wizard_Skill_" plus the skill number, with "_Desc" appended
    /// for the paired entry. For example, skill 4 gives "Wizard_Skill_4" and "Wizard_Skill_4_Desc".
    /// The block covers numbers 1 through 11. Nothing here takes an index, so code that picks a
    /// skill by a runtime number must map that number onto these members itself.
    /// </summary>
    public static string Wizard_Skill_1
    {
        get
        {
            return i.Get("Wizard_Skill_1");
        }
    }

    public static string Wizard_Skill_1_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_1_Desc");
        }
    }

    public static string Wizard_Skill_2
    {
        get
        {
            return i.Get("Wizard_Skill_2");
        }
    }

    public static string Wizard_Skill_2_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_2_Desc");
        }
    }

    public static string Wizard_Skill_3
    {
        get
        {
            return i.Get("Wizard_Skill_3");
        }
    }

    public static string Wizard_Skill_3_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_3_Desc");
        }
    }

    public static string Wizard_Skill_4
    {
        get
        {
            return i.Get("Wizard_Skill_4");
        }
    }

    public static string Wizard_Skill_4_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_4_Desc");
        }
    }

    public static string Wizard_Skill_5
    {
        get
        {
            return i.Get("Wizard_Skill_5");
        }
    }

    public static string Wizard_Skill_5_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_5_Desc");
        }
    }

    public static string Wizard_Skill_6
    {
        get
        {
            return i.Get("Wizard_Skill_6");
        }
    }

    public static string Wizard_Skill_6_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_6_Desc");
        }
    }

    public static string Wizard_Skill_7
    {
        get
        {
            return i.Get("Wizard_Skill_7");
        }
    }

    public static string Wizard_Skill_7_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_7_Desc");
        }
    }

    public static string Wizard_Skill_8
    {
        get
        {
            return i.Get("Wizard_Skill_8");
        }
    }

    public static string Wizard_Skill_8_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_8_Desc");
        }
    }

    public static string Wizard_Skill_9
    {
        get
        {
            return i.Get("Wizard_Skill_9");
        }
    }

    public static string Wizard_Skill_9_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_9_Desc");
        }
    }

    public static string Wizard_Skill_10
    {
        get
        {
            return i.Get("Wizard_Skill_10");
        }
    }

    public static string Wizard_Skill_10_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_10_Desc");
        }
    }

    public static string Wizard_Skill_11
    {
        get
        {
            return i.Get("Wizard_Skill_11");
        }
    }

    public static string Wizard_Skill_11_Desc
    {
        get
        {
            return i.Get("Wizard_Skill_11_Desc");
        }
    }

    /// <summary>
    /// Monk entries repeat the Wizard layout: numbers 1 through 11, each with a plain key and a
    /// _Desc key. A skill index n corresponds to Monk_Skill_n and Monk_Skill_n_Desc. With n = 11
    /// that is Monk_Skill_11 and Monk_Skill_11_Desc, the last Monk pair here.
    /// </summary>
    public static string Monk_Skill_1
    {
        get
        {
            return i.Get("Monk_Skill_1");
        }
    }

    public static string Monk_Skill_1_Desc
    {
        get
        {
            return i.Get("Monk_Skill_1_Desc");
        }
    }

    public static string Monk_Skill_2
    {
        get
        {
            return i.Get("Monk_Skill_2");
        }
    }

    public static string Monk_Skill_2_Desc
    {
        get
        {
            return i.Get("Monk_Skill_2_Desc");
        }
    }

    public static string Monk_Skill_3
    {
        get
        {
            return i.Get("Monk_Skill_3");
        }
    }

    public static string Monk_Skill_3_Desc
    {
        get
        {
            return i.Get("Monk_Skill_3_Desc");
        }
    }

    public static string Monk_Skill_4
    {
        get
        {
            return i.Get("Monk_Skill_4");
        }
    }

    public static string Monk_Skill_4_Desc
    {
        get
        {
            return i.Get("Monk_Skill_4_Desc");
        }
    }

    public static string Monk_Skill_5
    {
        get
        {
            return i.Get("Monk_Skill_5");
        }
    }

    public static string Monk_Skill_5_Desc
    {
        get
        {
            return i.Get("Monk_Skill_5_Desc");
        }
    }

    public static string Monk_Skill_6
    {
        get
        {
            return i.Get("Monk_Skill_6");
        }
    }

    public static string Monk_Skill_6_Desc
    {
        get
        {
            return i.Get("Monk_Skill_6_Desc");
        }
    }

    public static string Monk_Skill_7
    {
        get
        {
            return i.Get("Monk_Skill_7");
        }
    }

    public static string Monk_Skill_7_Desc
    {
        get
        {
            return i.Get("Monk_Skill_7_Desc");
        }
    }

    public static string Monk_Skill_8
    {
        get
        {
            return i.Get("Monk_Skill_8");
        }
    }

    public static string Monk_Skill_8_Desc
    {
        get
        {
            return i.Get("Monk_Skill_8_Desc");
        }
    }

    public static string Monk_Skill_9
    {
        get
        {
            return i.Get("Monk_Skill_9");
        }
    }

    public static string Monk_Skill_9_Desc
    {
        get
        {
            return i.Get("Monk_Skill_9_Desc");
        }
    }

    public static string Monk_Skill_10
    {
        get
        {
            return i.Get("Monk_Skill_10");
        }
    }

    public static string Monk_Skill_10_Desc
    {
        get
        {
            return i.Get("Monk_Skill_10_Desc");
        }
    }

    public static string Monk_Skill_11
    {
        get
        {
            return i.Get("Monk_Skill_11");
        }
    }

    public static string Monk_Skill_11_Desc
    {
        get
        {
            return i.Get("Monk_Skill_11_Desc");
        }
    }

    /// <summary>
    /// Assassin entries use the same 1-to-11 numbering and pairing. Adding a skill 12 under any of
    /// these prefixes means adding two properties. Their getters pass, for example,
    /// "Assassin_Skill_12" and "Assassin_Skill_12_Desc", keeping each literal identical to its new
    /// member name.
    /// </summary>
    public static string Assassin_Skill_1
    {
        get
        {
            return i.Get("Assassin_Skill_1");
        }
    }

    public static string Assassin_Skill_1_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_1_Desc");
        }
    }

    public static string Assassin_Skill_2
    {
        get
        {
            return i.Get("Assassin_Skill_2");
        }
    }

    public static string Assassin_Skill_2_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_2_Desc");
        }
    }

    public static string Assassin_Skill_3
    {
        get
        {
            return i.Get("Assassin_Skill_3");
        }
    }

    public static string Assassin_Skill_3_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_3_Desc");
        }
    }

    public static string Assassin_Skill_4
    {
        get
        {
            return i.Get("Assassin_Skill_4");
        }
    }

    public static string Assassin_Skill_4_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_4_Desc");
        }
    }

    public static string Assassin_Skill_5
    {
        get
        {
            return i.Get("Assassin_Skill_5");
        }
    }

    public static string Assassin_Skill_5_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_5_Desc");
        }
    }

    public static string Assassin_Skill_6
    {
        get
        {
            return i.Get("Assassin_Skill_6");
        }
    }

    public static string Assassin_Skill_6_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_6_Desc");
        }
    }

    public static string Assassin_Skill_7
    {
        get
        {
            return i.Get("Assassin_Skill_7");
        }
    }

    public static string Assassin_Skill_7_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_7_Desc");
        }
    }

    public static string Assassin_Skill_8
    {
        get
        {
            return i.Get("Assassin_Skill_8");
        }
    }

    public static string Assassin_Skill_8_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_8_Desc");
        }
    }

    public static string Assassin_Skill_9
    {
        get
        {
            return i.Get("Assassin_Skill_9");
        }
    }

    public static string Assassin_Skill_9_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_9_Desc");
        }
    }

    public static string Assassin_Skill_10
    {
        get
        {
            return i.Get("Assassin_Skill_10");
        }
    }

    public static string Assassin_Skill_10_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_10_Desc");
        }
    }

    public static string Assassin_Skill_11
    {
        get
        {
            return i.Get("Assassin_Skill_11");
        }
    }

    public static string Assassin_Skill_11_Desc
    {
        get
        {
            return i.Get("Assassin_Skill_11_Desc");
        }
    }

    /// <summary>
    /// The trailing underscore belongs to both the property name and the key. To i.Get,
    /// "InformationScreen_Connecting_" and the same text without the underscore are different
    /// strings. The same holds for every member here that ends in an underscore.
    /// </summary>
    public static string InformationScreen_Connecting_
    {
        get
        {
           return i.Get( "InformationScreen_Connecting_" );
        }
    }

    public static string OnlineOffline_Title
    {
        get
        {
           return i.Get( "OnlineOffline_Title" );
        }
    }

    /// <summary>
    /// OnlineOffline_Difference_1 through OnlineOffline_Difference_6 are six separate keys, not an
    /// indexed list. Number 1 is declared before the timeout, try-again, go-offline and
    /// cannot-connect members, and numbers 2 to 6 after them. This split has no effect because each
    /// getter stands alone.
    /// </summary>
    public static string OnlineOffline_Difference_1
    {
        get
        {
           return i.Get( "OnlineOffline_Difference_1" );
        }
    }

    public static string OnlineOffline_Connection_Timeout
    {
        get
        {
           return i.Get( "OnlineOffline_Connection_Timeout" );
        }
    }

    /// <summary>
    /// The Common_ prefix is only part of the key text. Common_TryAgain sits among OnlineOffline_
    /// members and Common_Score among MainMap_ members. Nothing in this code groups or filters by
    /// prefix, so moving a member within the class changes nothing at run time.
    /// </summary>
    public static string Common_TryAgain
    {
        get
        {
           return i.Get( "Common_TryAgain" );
        }
    }

    public static string OnlineOffline_Go_Offline
    {
        get
        {
           return i.Get( "OnlineOffline_Go_Offline" );
        }
    }

    public static string OnlineOffline_Cannot_connected_to_server
    {
        get
        {
           return i.Get( "OnlineOffline_Cannot_connected_to_server" );
        }
    }

    public static string OnlineOffline_Difference_2
    {
        get
        {
           return i.Get( "OnlineOffline_Difference_2" );
        }
    }

    public static string OnlineOffline_Difference_3
    {
        get
        {
           return i.Get( "OnlineOffline_Difference_3" );
        }
    }

    public static string OnlineOffline_Difference_4
    {
        get
        {
           return i.Get( "OnlineOffline_Difference_4" );
        }
    }

    public static string OnlineOffline_Difference_5
    {
        get
        {
           return i.Get( "OnlineOffline_Difference_5" );
        }
    }

    public static string OnlineOffline_Difference_6
    {
        get
        {
           return i.Get( "OnlineOffline_Difference_6" );
        }
    }

    /// <summary>
    /// Login_Error_Username, Login_Error_Email and Login_Error_Pasword are three distinct keys,
    /// each requested only by its own getter. A caller choosing among them by which input was
    /// rejected must make that choice itself. It must also use the member names exactly as written,
    /// since each literal matches its name letter for letter.
    /// </summary>
    public static string Login_Error_Username
    {
        get
        {
           return i.Get( "Login_Error_Username" );
        }
    }

    public static string Login_What_is_your_name
    {
        get
        {
           return i.Get( "Login_What_is_your_name" );
        }
    }

    public static string Login_Error_Email
    {
        get
        {
           return i.Get( "Login_Error_Email" );
        }
    }

    public static string Login_Register_Now
    {
        get
        {
           return i.Get( "Login_Register_Now" );
        }
    }

    public static string Login_Error_Pasword
    {
        get
        {
           return i.Get( "Login_Error_Pasword" );
        }
    }

    /// <summary>
    /// EnteringScene_Loading_ and EnteringScene_LoadingTip_1 are independent. Picking a tip by
    /// number at run time needs a mapping in the caller, for example 1 to
    /// EnteringScene_LoadingTip_1, because no getter here accepts a number.
    /// </summary>
    public static string EnteringScene_Loading_
    {
        get
        {
           return i.Get( "EnteringScene_Loading_" );
        }
    }

    public static string EnteringScene_LoadingTip_1
    {
        get
        {
           return i.Get( "EnteringScene_LoadingTip_1" );
        }
    }

    /// <summary>
    /// The getter checks no condition. It returns i.Get's result for this key whenever read, so any
    /// decision about when this string applies rests with the code that reads it.
    /// </summary>
    public static string LegendaryTeam_Not_available_in_current_build_
    {
        get
        {
           return i.Get( "LegendaryTeam_Not_available_in_current_build_" );
        }
    }

    public static string MainMap_Eternal_Fight
    {
        get
        {
           return i.Get( "MainMap_Eternal_Fight" );
        }
    }

    /// <summary>
    /// MainMap_Online_Arena and MainMap_Online_Arena_Desc follow the same plain-plus-_Desc pairing
    /// as the skill blocks. MainMap_Time_in_queue and MainMap_Avarage_waiting_time stand alone.
    /// Every key is passed exactly as spelled in its member name.
    /// </summary>
    public static string MainMap_Online_Arena
    {
        get
        {
           return i.Get( "MainMap_Online_Arena" );
        }
    }

    public static string MainMap_Online_Arena_Desc
    {
        get
        {
           return i.Get( "MainMap_Online_Arena_Desc" );
        }
    }

    public static string MainMap_Ranking
    {
        get
        {
           return i.Get( "MainMap_Ranking" );
        }
    }

    public static string Common_Score
    {
        get
        {
           return i.Get( "Common_Score" );
        }
    }

    public static string MainMap_Leave_Arena
    {
        get
        {
           return i.Get( "MainMap_Leave_Arena" );
        }
    }

    public static string MainMap_Time_in_queue
    {
        get
        {
           return i.Get( "MainMap_Time_in_queue" );
        }
    }

    public static string MainMap_Avarage_waiting_time
    {
        get
        {
           return i.Get( "MainMap_Avarage_waiting_time" );
        }
    }

    /// <summary>
    /// From here the InformationScreen_ members form one flat set of keys, one per condition named
    /// in the member. Nothing in this code maps a numeric code or enum value onto them. A caller
    /// turning a result code into a string has to pick the matching member itself, for instance
    /// InformationScreen_ServerFull for a server-full result.
    /// </summary>
    public static string InformationScreen_LostPasswordSuccess
    {
        get
        {
           return i.Get( "InformationScreen_LostPasswordSuccess" );
        }
    }

    public static string InformationScreen_InvalidEmail
    {
        get
        {
           return i.Get( "InformationScreen_InvalidEmail" );
        }
    }

    public static string InformationScreen_NotAvailableInOfflineMode
    {
        get
        {
           return i.Get( "InformationScreen_NotAvailableInOfflineMode" );
        }
    }

    public static string InformationScreen_InternalServerDatabaseError
    {
        get
        {
           return i.Get( "InformationScreen_InternalServerDatabaseError" );
        }
    }

    public static string InformationScreen_InternalServerLogicError
    {
        get
        {
           return i.Get( "InformationScreen_InternalServerLogicError" );
        }
    }

    public static string InformationScreen_OperationDenied
    {
        get
        {
           return i.Get( "InformationScreen_OperationDenied" );
        }
    }

    public static string InformationScreen_OperationInvalid
    {
        get
        {
           return i.Get( "InformationScreen_OperationInvalid" );
        }
    }

    public static string InformationScreen_InternalServerError
    {
        get
        {
           return i.Get( "InformationScreen_InternalServerError" );
        }
    }

    public static string InformationScreen_InvalidAuthentication
    {
        get
        {
           return i.Get( "InformationScreen_InvalidAuthentication" );
        }
    }

    public static string InformationScreen_GameIdAlreadyExists
    {
        get
        {
           return i.Get( "InformationScreen_GameIdAlreadyExists" );
        }
    }

    public static string InformationScreen_GameFull
    {
        get
        {
           return i.Get( "InformationScreen_GameFull" );
        }
    }

    public static string InformationScreen_GameClosed
    {
        get
        {
           return i.Get( "InformationScreen_GameClosed" );
        }
    }

    public static string InformationScreen_AlreadyMatched
    {
        get
        {
           return i.Get( "InformationScreen_AlreadyMatched" );
        }
    }

    public static string InformationScreen_ServerFull
    {
        get
        {
           return i.Get( "InformationScreen_ServerFull" );
        }
    }

    public static string InformationScreen_UserBlocked
    {
        get
        {
           return i.Get( "InformationScreen_UserBlocked" );
        }
    }

    /// <summary>
    /// InformationScreen_NoMatchFound and InformationScreen_BattleNoMatchFound are different keys,
    /// as are InformationScreen_PartyIsFull and InformationScreen_HeroPartyIsFull. Each getter
    /// requests only its own key. Swapping one for its look-alike at a call site changes the entry
    /// requested, even though both names read alike.
    /// </summary>
    public static string InformationScreen_NoMatchFound
    {
        get
        {
           return i.Get( "InformationScreen_NoMatchFound" );
        }
    }

    public static string InformationScreen_NotEnoughCredits
    {
        get
        {
           return i.Get( "InformationScreen_NotEnoughCredits" );
        }
    }

    public static string InformationScreen_PartyIsFull
    {
        get
        {
           return i.Get( "InformationScreen_PartyIsFull" );
        }
    }

    /// <summary>
    /// InvalidReceipt, InvalidProductID, InvalidBundleID and InvalidReceiptOutDated each carry the
    /// InformationScreen_ prefix in the literal as well as in the member name. Dropping the prefix
    /// from a string would request a different key.
    /// </summary>
    public static string InformationScreen_InvalidReceipt
    {
        get
        {
           return i.Get( "InformationScreen_InvalidReceipt" );
        }
    }

    public static string InformationScreen_InvalidProductID
    {
        get
        {
           return i.Get( "InformationScreen_InvalidProductID" );
        }
    }

    public static string InformationScreen_InvalidBundleID
    {
        get
        {
           return i.Get( "InformationScreen_InvalidBundleID" );
        }
    }

    public static string InformationScreen_InvalidReceiptOutDated
    {
        get
        {
           return i.Get( "InformationScreen_InvalidReceiptOutDated" );
        }
    }

    public static string InformationScreen_HeroDataEmpty
    {
        get
        {
           return i.Get( "InformationScreen_HeroDataEmpty" );
        }
    }

    public static string InformationScreen_UserDataEmpty
    {
        get
        {
           return i.Get( "InformationScreen_UserDataEmpty" );
        }
    }

    public static string InformationScreen_HeroInvalidCharacterType
    {
        get
        {
           return i.Get( "InformationScreen_HeroInvalidCharacterType" );
        }
    }

    public static string InformationScreen_InvalidUserName
    {
        get
        {
           return i.Get( "InformationScreen_InvalidUserName" );
        }
    }

    public static string InformationScreen_CharacterAlreadyPurchased
    {
        get
        {
           return i.Get( "InformationScreen_CharacterAlreadyPurchased" );
        }
    }

    public static string InformationScreen_InsufficientFunds
    {
        get
        {
           return i.Get( "InformationScreen_InsufficientFunds" );
        }
    }

    public static string InformationScreen_SkillMaxedOut
    {
        get
        {
           return i.Get( "InformationScreen_SkillMaxedOut" );
        }
    }

    public static string InformationScreen_NoUnspentSkillPoints
    {
        get
        {
           return i.Get( "InformationScreen_NoUnspentSkillPoints" );
        }
    }

    public static string InformationScreen_HeroWrongHeroId
    {
        get
        {
           return i.Get( "InformationScreen_HeroWrongHeroId" );
        }
    }

    /// <summary>
    /// The item-slot members, from ItemInvalidDestinationSlot through ItemLevelMaxedOut, are
    /// independent keys. ItemInvalidDestinationSlot and ItemInvalidSourceSlot differ by a single
    /// word, so callers must choose between them by exact name.
    /// </summary>
    public static string InformationScreen_ItemInvalidDestinationSlot
    {
        get
        {
           return i.Get( "InformationScreen_ItemInvalidDestinationSlot" );
        }
    }

    public static string InformationScreen_ItemInvalidSourceSlot
    {
        get
        {
           return i.Get( "InformationScreen_ItemInvalidSourceSlot" );
        }
    }

    public static string InformationScreen_ItemSourceDestinationTypeNoMatch
    {
        get
        {
           return i.Get( "InformationScreen_ItemSourceDestinationTypeNoMatch" );
        }
    }

    public static string InformationScreen_ItemInvalidMove
    {
        get
        {
           return i.Get( "InformationScreen_ItemInvalidMove" );
        }
    }

    public static string InformationScreen_ItemDataNotAvailable
    {
        get
        {
           return i.Get( "InformationScreen_ItemDataNotAvailable" );
        }
    }

    public static string InformationScreen_ItemLevelMaxedOut
    {
        get
        {
           return i.Get( "InformationScreen_ItemLevelMaxedOut" );
        }
    }

    public static string InformationScreen_SkillDoesNotBelongToHero
    {
        get
        {
           return i.Get( "InformationScreen_SkillDoesNotBelongToHero" );
        }
    }

    public static string InformationScreen_ItemNotAvailableInUserOfferings
    {
        get
        {
           return i.Get( "InformationScreen_ItemNotAvailableInUserOfferings" );
        }
    }

    public static string InformationScreen_HeroInventoryFull
    {
        get
        {
           return i.Get( "InformationScreen_HeroInventoryFull" );
        }
    }

    public static string InformationScreen_HeroPartyCannotBeEmpty
    {
        get
        {
           return i.Get( "InformationScreen_HeroPartyCannotBeEmpty" );
        }
    }

    public static string InformationScreen_HeroInvalidCharacterUpgradeStage
    {
        get
        {
           return i.Get( "InformationScreen_HeroInvalidCharacterUpgradeStage" );
        }
    }

    public static string InformationScreen_HeroUpgradeLevelNotAvailableYet
    {
        get
        {
           return i.Get( "InformationScreen_HeroUpgradeLevelNotAvailableYet" );
        }
    }

    /// <summary>
    /// The battle members are separate entries. InformationScreen_BattleNotEnoughEnergy and
    /// InformationScreen_HeroNotEnoughEnergy are distinct keys, and neither getter falls back to
    /// the other.
    /// </summary>
    public static string InformationScreen_BattleNotEnoughPartyMembers
    {
        get
        {
           return i.Get( "InformationScreen_BattleNotEnoughPartyMembers" );
        }
    }

    public static string InformationScreen_BattleNoMatchFound
    {
        get
        {
           return i.Get( "InformationScreen_BattleNoMatchFound" );
        }
    }

    public static string InformationScreen_BattleMatchFound
    {
        get
        {
           return i.Get( "InformationScreen_BattleMatchFound" );
        }
    }

    public static string InformationScreen_BattleErrorEnqueingPlayer
    {
        get
        {
           return i.Get( "InformationScreen_BattleErrorEnqueingPlayer" );
        }
    }

    public static string InformationScreen_BattleNotEnoughEnergy
    {
        get
        {
           return i.Get( "InformationScreen_BattleNotEnoughEnergy" );
        }
    }

    public static string InformationScreen_HeroNotEnoughEnergy
    {
        get
        {
           return i.Get( "InformationScreen_HeroNotEnoughEnergy" );
        }
    }

    /// <summary>
    /// The Map keys are not adjacent: MapDifficultyUnavailable and MapIDNotUnlocked here, and
    /// MapInvalidIDOrMode, MapInvalidScore and MapInvalidAliveHeroList further down. Their
    /// placement has no run-time effect, since each getter makes its own independent call.
    /// </summary>
    public static string InformationScreen_MapDifficultyUnavailable
    {
        get
        {
           return i.Get( "InformationScreen_MapDifficultyUnavailable" );
        }
    }

    public static string InformationScreen_MapIDNotUnlocked
    {
        get
        {
           return i.Get( "InformationScreen_MapIDNotUnlocked" );
        }
    }

    public static string InformationScreen_HeroPartyIsFull
    {
        get
        {
           return i.Get( "InformationScreen_HeroPartyIsFull" );
        }
    }

    public static string InformationScreen_GameInvalidGameState
    {
        get
        {
           return i.Get( "InformationScreen_GameInvalidGameState" );
        }
    }

    public static string InformationScreen_ItemUnsuccessfulUpgrade
    {
        get
        {
           return i.Get( "InformationScreen_ItemUnsuccessfulUpgrade" );
        }
    }

    public static string InformationScreen_MapInvalidIDOrMode
    {
        get
        {
           return i.Get( "InformationScreen_MapInvalidIDOrMode" );
        }
    }

    public static string InformationScreen_MapInvalidScore
    {
        get
        {
           return i.Get( "InformationScreen_MapInvalidScore" );
        }
    }

    public static string InformationScreen_BattleInvalidPvPData
    {
        get
        {
           return i.Get( "InformationScreen_BattleInvalidPvPData" );
        }
    }

    public static string InformationScreen_SkillLevelRequirementNotMet
    {
        get
        {
           return i.Get( "InformationScreen_SkillLevelRequirementNotMet" );
        }
    }

    public static string InformationScreen_ActiveSkillQuotaReached
    {
        get
        {
           return i.Get( "InformationScreen_ActiveSkillQuotaReached" );
        }
    }

    public static string InformationScreen_BattleNoTeamData
    {
        get
        {
           return i.Get( "InformationScreen_BattleNoTeamData" );
        }
    }

    public static string InformationScreen_BattleNoInstanceFound
    {
        get
        {
           return i.Get( "InformationScreen_BattleNoInstanceFound" );
        }
    }

    public static string InformationScreen_MapInvalidAliveHeroList
    {
        get
        {
           return i.Get( "InformationScreen_MapInvalidAliveHeroList" );
        }
    }

    public static string InformationScreen_InvalidGraphAPIResponse
    {
        get
        {
           return i.Get( "InformationScreen_InvalidGraphAPIResponse" );
        }
    }

    public static string InformationScreen_SecretChallengeFailed
    {
        get
        {
           return i.Get( "InformationScreen_SecretChallengeFailed" );
        }
    }

    public static string InformationScreen_UserDailyRewardNotAvailable
    {
        get
        {
           return i.Get( "InformationScreen_UserDailyRewardNotAvailable" );
        }
    }

    public static string InformationScreen_InvalidOfflineChangeData
    {
        get
        {
           return i.Get( "InformationScreen_InvalidOfflineChangeData" );
        }
    }

    public static string InformationScreen_UserEmailAlreadyRegistered
    {
        get
        {
           return i.Get( "InformationScreen_UserEmailAlreadyRegistered" );
        }
    }

    public static string InformationScreen_ServerDebugModeNotSet
    {
        get
        {
           return i.Get( "InformationScreen_ServerDebugModeNotSet" );
        }
    }

    public static string InformationScreen_InvalidFacebookEmail
    {
        get
        {
           return i.Get( "InformationScreen_InvalidFacebookEmail" );
        }
    }

    public static string InformationScreen_MisconfiguredGameConstant
    {
        get
        {
           return i.Get( "InformationScreen_MisconfiguredGameConstant" );
        }
    }

    /// <summary>
    /// InformationScreen_UserNameAlreadyRegistered and InformationScreen_InvalidUserName are
    /// separate keys. So are InformationScreen_UserEmailAlreadyRegistered,
    /// InformationScreen_InvalidEmail and InformationScreen_InvalidFacebookEmail. A caller must
    /// pick the one whose name matches the case it handles.
    /// </summary>
    public static string InformationScreen_UserNameAlreadyRegistered
    {
        get
        {
           return i.Get( "InformationScreen_UserNameAlreadyRegistered" );
        }
    }

    /// <summary>
    /// Eight Character_ description members follow the pattern "Character_" plus a name plus
    /// "_Desc": Gladiator, Hunter, Paladin, Priest, SinLord, Wizard, Monk and Assassin. For
    /// example, Monk yields "Character_Monk_Desc". Only the last four of these names also have
    /// skill members declared above.
    /// </summary>
    public static string Character_Gladiator_Desc
    {
        get
        {
           return i.Get( "Character_Gladiator_Desc" );
        }
    }

    public static string Character_Hunter_Desc
    {
        get
        {
           return i.Get( "Character_Hunter_Desc" );
        }
    }

    public static string Character_Paladin_Desc
    {
        get
        {
           return i.Get( "Character_Paladin_Desc" );
        }
    }

    public static string Character_Priest_Desc
    {
        get
        {
           return i.Get( "Character_Priest_Desc" );
        }
    }

    public static string Character_SinLord_Desc
    {
        get
        {
           return i.Get( "Character_SinLord_Desc" );
        }
    }

    public static string Character_Wizard_Desc
    {
        get
        {
           return i.Get( "Character_Wizard_Desc" );
        }
    }

    public static string Character_Monk_Desc
    {
        get
        {
           return i.Get( "Character_Monk_Desc" );
        }
    }

    public static string Character_Assassin_Desc
    {
        get
        {
           return i.Get( "Character_Assassin_Desc" );
        }
    }

    /// <summary>
    /// Map_Desc_1 through Map_Desc_5 follow "Map_Desc_" plus a number, so map 3 yields
    /// "Map_Desc_3". There are no bounds checks here. A caller holding a number outside 1 to 5
    /// simply has no member to read.
    /// </summary>
    public static string Map_Desc_1
    {
        get
        {
           return i.Get( "Map_Desc_1" );
        }
    }

    public static string Map_Desc_2
    {
        get
        {
           return i.Get( "Map_Desc_2" );
        }
    }

    public static string Map_Desc_3
    {
        get
        {
           return i.Get( "Map_Desc_3" );
        }
    }

    public static string Map_Desc_4
    {
        get
        {
           return i.Get( "Map_Desc_4" );
        }
    }

    public static string Map_Desc_5
    {
        get
        {
           return i.Get( "Map_Desc_5" );
        }
    }

    /// <summary>
    /// The declaration order Common, Legendary, Rare, Epic encodes no ranking. Each getter is
    /// independent, so any ordering a caller needs must be supplied by the caller.
    /// </summary>
    public static string ItemRarity_Common
    {
        get
        {
           return i.Get( "ItemRarity_Common" );
        }
    }

    public static string ItemRarity_Legendary
    {
        get
        {
           return i.Get( "ItemRarity_Legendary" );
        }
    }

    public static string ItemRarity_Rare
    {
        get
        {
           return i.Get( "ItemRarity_Rare" );
        }
    }

    public static string ItemRarity_Epic
    {
        get
        {
           return i.Get( "ItemRarity_Epic" );
        }
    }

    /// <summary>
    /// The six ItemTypes_ members are Helmet, Chest, Hand, Leg, Weapon and Neck. The keys use
    /// exactly these singular forms, so "ItemTypes_Hand" and "ItemTypes_Leg" are what i.Get
    /// receives.
    /// </summary>
    public static string ItemTypes_Helmet
    {
        get
        {
           return i.Get( "ItemTypes_Helmet" );
        }
    }

    public static string ItemTypes_Chest
    {
        get
        {
           return i.Get( "ItemTypes_Chest" );
        }
    }

    public static string ItemTypes_Hand
    {
        get
        {
           return i.Get( "ItemTypes_Hand" );
        }
    }

    public static string ItemTypes_Leg
    {
        get
        {
           return i.Get( "ItemTypes_Leg" );
        }
    }

    public static string ItemTypes_Weapon
    {
        get
        {
           return i.Get( "ItemTypes_Weapon" );
        }
    }

    public static string ItemTypes_Neck
    {
        get
        {
           return i.Get( "ItemTypes_Neck" );
        }
    }

    /// <summary>
    /// LegendaryTeam_ItemQualityText sits beside the rarity and type members but is its own key.
    /// Its result is returned as-is, and nothing here combines or formats it with the rarity or
    /// type strings.
    /// </summary>
    public static string LegendaryTeam_ItemQualityText
    {
        get
        {
           return i.Get( "LegendaryTeam_ItemQualityText" );
        }
    }

    /// <summary>
    /// InformationScreen_AuthenticationFailed and InformationScreen_InvalidAuthentication, declared
    /// earlier, are separate keys. Each getter requests only its own.
    /// </summary>
    public static string InformationScreen_AuthenticationFailed
    {
        get
        {
           return i.Get( "InformationScreen_AuthenticationFailed" );
        }
    }

    /// <summary>
    /// The literal keeps the member's capital GO and trailing underscore unchanged.
    /// </summary>
    public static string OnlineBattle_GO_
    {
        get
        {
           return i.Get( "OnlineBattle_GO_" );
        }
    }

    /// <summary>
    /// LegendaryTeam_Armory, LegendaryTeam_Consul, LegendaryTeam_Skills and LegendaryTeam_Vault are
    /// four independent keys. Vault_Level_ uses a different prefix and is not tied to
    /// LegendaryTeam_Vault by any code here.
    /// </summary>
    public static string LegendaryTeam_Armory
    {
        get
        {
           return i.Get( "LegendaryTeam_Armory" );
        }
    }

    public static string LegendaryTeam_Consul
    {
        get
        {
           return i.Get( "LegendaryTeam_Consul" );
        }
    }

    public static string LegendaryTeam_Skills
    {
        get
        {
           return i.Get( "LegendaryTeam_Skills" );
        }
    }

    public static string LegendaryTeam_Vault
    {
        get
        {
           return i.Get( "LegendaryTeam_Vault" );
        }
    }

    public static string Vault_Level_
    {
        get
        {
           return i.Get( "Vault_Level_" );
        }
    }

    /// <summary>
    /// The day is written as a word in both member name and key, One through Five. A runtime day
    /// number therefore needs a mapping at the call site, for example 3 to DailyRewards_Day_Three,
    /// since no key contains a digit.
    /// </summary>
    public static string DailyRewards_Day_One
    {
        get
        {
           return i.Get( "DailyRewards_Day_One" );
        }
    }

    public static string DailyRewards_Day_Two
    {
        get
        {
           return i.Get( "DailyRewards_Day_Two" );
        }
    }

    public static string DailyRewards_Day_Three
    {
        get
        {
           return i.Get( "DailyRewards_Day_Three" );
        }
    }

    public static string DailyRewards_Day_Four
    {
        get
        {
           return i.Get( "DailyRewards_Day_Four" );
        }
    }

    public static string DailyRewards_Day_Five
    {
        get
        {
           return i.Get( "DailyRewards_Day_Five" );
        }
    }

    /// <summary>
    /// The getter takes no arguments. Any item name or detail shown with this string must be
    /// combined by the caller, because the result of i.Get comes back untouched.
    /// </summary>
    public static string Armory_Do_you_want_to_equip_bought_item_
    {
        get
        {
           return i.Get( "Armory_Do_you_want_to_equip_bought_item_" );
        }
    }

    public static string Tutorial_Skip_Tutorial
    {
        get
        {
           return i.Get( "Tutorial_Skip_Tutorial" );
        }
    }

    public static string Tutorial_Fight
    {
        get
        {
           return i.Get( "Tutorial_Fight" );
        }
    }

    public static string LegendaryTeam_Critical_
    {
        get
        {
           return i.Get( "LegendaryTeam_Critical_" );
        }
    }

    /// <summary>
    /// OnlineOffline_Connection_Problem_, OnlineOffline_Connection_1 and
    /// OnlineOffline_Connection_2, plus OnlineOffline_Connection_Timeout declared earlier, share a
    /// prefix. They are still four independent keys.
    /// </summary>
    public static string OnlineOffline_Connection_Problem_
    {
        get
        {
           return i.Get( "OnlineOffline_Connection_Problem_" );
        }
    }

    public static string OnlineOffline_Connection_1
    {
        get
        {
           return i.Get( "OnlineOffline_Connection_1" );
        }
    }

    public static string OnlineOffline_Connection_2
    {
        get
        {
           return i.Get( "OnlineOffline_Connection_2" );
        }
    }

    /// <summary>
    /// GoOnline_Error uses its own prefix. No code here links it to the OnlineOffline_ members.
    /// </summary>
    public static string GoOnline_Error
    {
        get
        {
           return i.Get( "GoOnline_Error" );
        }
    }

    /// <summary>
    /// The Game_ members run from Game_Game_Paused to Game_Rewards. The first repeats "Game" inside
    /// its key, and that full name is what i.Get receives.
    /// </summary>
    public static string Game_Game_Paused
    {
        get
        {
           return i.Get( "Game_Game_Paused" );
        }
    }

    public static string Game_Main_Menu
    {
        get
        {
           return i.Get( "Game_Main_Menu" );
        }
    }

    public static string Game_Play_Again
    {
        get
        {
           return i.Get( "Game_Play_Again" );
        }
    }

    public static string Game_Resume
    {
        get
        {
           return i.Get( "Game_Resume" );
        }
    }

    public static string Game_Defeat
    {
        get
        {
           return i.Get( "Game_Defeat" );
        }
    }

    public static string Game_You_Scored
    {
        get
        {
           return i.Get( "Game_You_Scored" );
        }
    }

    public static string Game_Tap_to_see_rewards_
    {
        get
        {
           return i.Get( "Game_Tap_to_see_rewards_" );
        }
    }

    public static string Game_Golds
    {
        get
        {
           return i.Get( "Game_Golds" );
        }
    }

    /// <summary>
    /// The getter has no parameters. Any minutes or seconds a caller shows alongside this string
    /// are not inserted by this code.
    /// </summary>
    public static string Game_with_min_sec_of_fight_
    {
        get
        {
           return i.Get( "Game_with_min_sec_of_fight_" );
        }
    }

    public static string Game_Discard_Item
    {
        get
        {
           return i.Get( "Game_Discard_Item" );
        }
    }

    public static string Game_Fetch_Item
    {
        get
        {
           return i.Get( "Game_Fetch_Item" );
        }
    }

    public static string Game_Rewards
    {
        get
        {
           return i.Get( "Game_Rewards" );
        }
    }

    /// <summary>
    /// InformationScreen_ItemBuy_HeroIsNotOnParty and InformationScreen_ItemHeroNotOnParty are
    /// different keys despite similar names. Each getter requests only its own.
    /// </summary>
    public static string InformationScreen_ItemBuy_HeroIsNotOnParty
    {
        get
        {
           return i.Get( "InformationScreen_ItemBuy_HeroIsNotOnParty" );
        }
    }

    public static string InformationScreen_ItemHeroNotOnParty
    {
        get
        {
           return i.Get( "InformationScreen_ItemHeroNotOnParty" );
        }
    }

    /// <summary>
    /// Upgrade members are declared from 8 down to 2, and that order has no effect. Stage n maps to
    /// "Assassin_Upgrade_" plus n, so stage 5 gives "Assassin_Upgrade_5". Only stages 2 through 8
    /// have members here, so stage 1 or 9 has none to read.
    /// </summary>
    public static string Assassin_Upgrade_8
    {
        get
        {
           return i.Get( "Assassin_Upgrade_8" );
        }
    }

    public static string Assassin_Upgrade_7
    {
        get
        {
           return i.Get( "Assassin_Upgrade_7" );
        }
    }

    public static string Assassin_Upgrade_6
    {
        get
        {
           return i.Get( "Assassin_Upgrade_6" );
        }
    }

    public static string Assassin_Upgrade_5
    {
        get
        {
           return i.Get( "Assassin_Upgrade_5" );
        }
    }

    public static string Assassin_Upgrade_4
    {
        get
        {
           return i.Get( "Assassin_Upgrade_4" );
        }
    }

    public static string Assassin_Upgrade_3
    {
        get
        {
           return i.Get( "Assassin_Upgrade_3" );
        }
    }

    public static string Assassin_Upgrade_2
    {
        get
        {
           return i.Get( "Assassin_Upgrade_2" );
        }
    }

    /// <summary>
    /// The Monk upgrade members mirror the Assassin block: stages 8 down to 2, each key equal to
    /// its member name. Stage 2 gives "Monk_Upgrade_2".
    /// </summary>
    public static string Monk_Upgrade_8
    {
        get
        {
           return i.Get( "Monk_Upgrade_8" );
        }
    }

    public static string Monk_Upgrade_7
    {
        get
        {
           return i.Get( "Monk_Upgrade_7" );
        }
    }

    public static string Monk_Upgrade_6
    {
        get
        {
           return i.Get( "Monk_Upgrade_6" );
        }
    }

    public static string Monk_Upgrade_5
    {
        get
        {
           return i.Get( "Monk_Upgrade_5" );
        }
    }

    public static string Monk_Upgrade_4
    {
        get
        {
           return i.Get( "Monk_Upgrade_4" );
        }
    }

    public static string Monk_Upgrade_3
    {
        get
        {
           return i.Get( "Monk_Upgrade_3" );
        }
    }

    public static string Monk_Upgrade_2
    {
        get
        {
           return i.Get( "Monk_Upgrade_2" );
        }
    }

    /// <summary>
    /// The Wizard upgrade members follow the same 8-to-2 layout. Adding a stage means adding a
    /// property whose literal matches its new name, for example Wizard_Upgrade_9 passing
    /// "Wizard_Upgrade_9".
    /// </summary>
    public static string Wizard_Upgrade_8
    {
        get
        {
           return i.Get( "Wizard_Upgrade_8" );
        }
    }

    public static string Wizard_Upgrade_7
    {
        get
        {
           return i.Get( "Wizard_Upgrade_7" );
        }
    }

    public static string Wizard_Upgrade_6
    {
        get
        {
           return i.Get( "Wizard_Upgrade_6" );
        }
    }

    public static string Wizard_Upgrade_5
    {
        get
        {
           return i.Get( "Wizard_Upgrade_5" );
        }
    }

    public static string Wizard_Upgrade_4
    {
        get
        {
           return i.Get( "Wizard_Upgrade_4" );
        }
    }

    public static string Wizard_Upgrade_3
    {
        get
        {
           return i.Get( "Wizard_Upgrade_3" );
        }
    }

    public static string Wizard_Upgrade_2
    {
        get
        {
           return i.Get( "Wizard_Upgrade_2" );
        }
    }
}

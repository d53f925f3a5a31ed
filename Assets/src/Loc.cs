/*
 * Keeps the PanLocManager that every Loc text property reads through and adds two Get methods for
 * keys chosen at run time. The static field is filled from PanLocManager.Instance during type
 * initialization; with no static constructor declared for Loc, C# lets that initializer run at any
 * time before the field is first used, so Instance has to be set before any Loc member can be
 * reached. Get(term) forwards a key unchanged, while Get(term, args) first builds the key with
 * string.Format, which lets data pick one key of a patterned family such as the daily rewards, map
 * difficulties or item names. The remaining members are plain getters for language names and
 * store, login, armory, vault, skills, game and map texts.
 */
using UnityEngine;

public partial class Loc
{
    /// <summary>
    /// The manager instance is read once, when this class is first touched, and kept for the life
    /// of the program. If PanLocManager.Instance is still null at that moment, every member below
    /// throws NullReferenceException, and assigning a new Instance later is never seen here.
    /// Anything that must exist before the first lookup has to be set up before any code reads a
    /// Loc member.
    /// </summary>
    private static PanLocManager i = PanLocManager.Instance;

    /// <summary>
    /// Looks up a key as given, with no formatting. A call with only a key binds to this overload,
    /// not the params one, so braces in the key are left alone.
    /// </summary>
    public static string Get(string term)
    {
        // Forwards term to i.Get exactly as given, so Loc.Get("Armory_Buy") returns what the
        // Armory_Buy property returns. Keys put together by concatenation, with no placeholders,
        // belong in this overload.
        return i.Get(term);
    }

    /// <summary>
    /// The values are filled into the key, not into the translated text, and the resulting string
    /// is what gets looked up. For example, Get("DailyReward_Reward_{0}", 3) looks up
    /// "DailyReward_Reward_3", the same key the DailyReward_Reward_3 property uses. Use this to
    /// pick one of a numbered or patterned family of keys. To put values into the translated
    /// sentence, call string.Format on the result of the plain Get instead.
    /// </summary>
    public static string Get(string term, params object[] args)
    {
        // string.Format runs before the lookup and uses the current culture: Get("Key_{0}", 1.5)
        // builds "Key_1.5" or "Key_1,5" depending on the culture's decimal separator, and
        // Get("Key_{0:D2}", 3) builds "Key_03". Extra arguments are ignored, so Get("Armory_Buy",
        // 5) looks up "Armory_Buy". A placeholder index past the last argument or an unmatched
        // brace throws FormatException, and an explicit null array throws ArgumentNullException,
        // both before i.Get is reached.
        return i.Get(string.Format(term, args));
    }

	/// <summary>
	/// Every property below looks the key up again each time it is read, so the text follows
	/// whatever language the manager currently holds. Read the property when the text is shown
	/// rather than storing the result, or the text will stay in the old language after a switch.
	/// </summary>
	public static string Turkish { get { return i.Get("Turkish");} }
	/// <summary>
	/// Each key string must match the entry in the translation store exactly; the property name
	/// only mirrors it. Renaming a property is safe, but editing the quoted key points the property
	/// at a different entry.
	/// </summary>
	public static string English { get { return i.Get("English");} }
	/// <summary>
	/// Screen keys are prefixed with the screen or feature they belong to, such as Store,
	/// InformationScreen, Armory, Login, Skills, Vault, Game, MainMap and DailyReward. New entries
	/// should keep this prefix so related text stays grouped in the store.
	/// </summary>
	public static string Store_ConnectionFailure { get { return i.Get("Store_ConnectionFailure");} }
	public static string InformationScreen_Close { get { return i.Get("InformationScreen_Close");} }
	public static string InformationScreen_OK { get { return i.Get("InformationScreen_OK");} }
	/// <summary>
	/// InformationScreen_Please_Wait separates its words with underscores, unlike
	/// InformationScreen_PurchaseSuccessful and similar keys, and the literal has to keep that form
	/// to name the same entry.
	/// </summary>
	public static string InformationScreen_Please_Wait { get { return i.Get("InformationScreen_Please_Wait");} }
	/// <summary>
	/// Armory_Time_Left and Gift_Time_Left in Loc.MainMenuHelpAndArenaSelection.cs are different
	/// keys; neither getter takes an argument, so the remaining time itself is joined in by the
	/// caller.
	/// </summary>
	public static string Armory_Time_Left { get { return i.Get("Armory_Time_Left");} }
	/// <summary>
	/// Armory_Renew_For_Free and Armory_For_Free_Renewal, further down, use the same words in a
	/// different order and are separate entries, so swapping one for the other at a call site
	/// changes which text is shown.
	/// </summary>
	public static string Armory_Renew_For_Free { get { return i.Get("Armory_Renew_For_Free");} }
	/// <summary>
	/// Several keys end in an underscore, such as Armory_Renew_, Armory_Buy_ and
	/// Game_You_have_earned_. These are separate entries from the same names without it;
	/// Armory_Buy_ and Armory_Buy, for instance, look up different text.
	/// </summary>
	public static string Armory_Renew_ { get { return i.Get("Armory_Renew_");} }
	/// <summary>
	/// Login_Online and Login_Offline are independent keys; nothing here selects between them from
	/// a connection state, so the caller reads whichever applies.
	/// </summary>
	public static string Login_Online { get { return i.Get("Login_Online");} }
	public static string Login_Offline { get { return i.Get("Login_Offline");} }
	public static string Login_Register { get { return i.Get("Login_Register");} }
	/// <summary>
	/// The literal mixes lower-case and capitalized words and reaches i.Get unchanged, so it must
	/// be kept character for character as the table writes it.
	/// </summary>
	public static string Login_connect_with_Facebook { get { return i.Get("Login_connect_with_Facebook");} }
	public static string Login_Or { get { return i.Get("Login_Or");} }
	/// <summary>
	/// Skills_Upgrade, Vault_Upgrade, Vault_Upgrade_Item and ItemUpgrade_Upgrade in
	/// Loc.MainMenuHelpAndArenaSelection.cs are four distinct keys, and which text appears depends
	/// only on the property a caller picks.
	/// </summary>
	public static string Skills_Upgrade { get { return i.Get("Skills_Upgrade");} }
	public static string Skills_Learn { get { return i.Get("Skills_Learn");} }
	public static string Skills_Restart { get { return i.Get("Skills_Restart");} }
	public static string Vault_Swap { get { return i.Get("Vault_Swap");} }
	public static string Armory_For_Free_Renewal { get { return i.Get("Armory_For_Free_Renewal");} }
	/// <summary>
	/// This key and Vault_Get_Bigger_Inventory further down both concern inventory size by their
	/// names but are separate entries, each read only by its own property.
	/// </summary>
	public static string Armory_Do_you_want_to_expand_your_inventory_ { get { return i.Get("Armory_Do_you_want_to_expand_your_inventory_");} }
	/// <summary>
	/// Armory_Buy_Item, Armory_Sell_Item and Armory_Current_Item sit beside the shorter Armory_Buy
	/// and Armory_Sell and the underscore-ended Armory_Buy_ and Armory_Sell_; these are separate
	/// keys, and the property chosen at a call site decides which text appears.
	/// </summary>
	public static string Armory_Buy_Item { get { return i.Get("Armory_Buy_Item");} }
	public static string Armory_Sell_Item { get { return i.Get("Armory_Sell_Item");} }
	public static string Armory_Current_Item { get { return i.Get("Armory_Current_Item");} }
	public static string Armory_Buy_ { get { return i.Get("Armory_Buy_");} }
	public static string Armory_Sell_ { get { return i.Get("Armory_Sell_");} }
	public static string Armory_Buy { get { return i.Get("Armory_Buy");} }
	public static string Armory_Sell { get { return i.Get("Armory_Sell");} }
	public static string Armory_No_Items_Left { get { return i.Get("Armory_No_Items_Left");} }
	public static string Armory_Armory { get { return i.Get("Armory_Armory");} }
	public static string Vault_Upgrade { get { return i.Get("Vault_Upgrade");} }
	public static string Vault_Unequip { get { return i.Get("Vault_Unequip");} }
	public static string Vault_Inventory { get { return i.Get("Vault_Inventory");} }
	/// <summary>
	/// LegendaryTeam_Your_Team separates words with underscores, while LegendaryTeam_Campaign and
	/// LegendaryTeam_Arena join them, so a key built from the LegendaryTeam_ prefix has to follow
	/// the form of the specific entry.
	/// </summary>
	public static string LegendaryTeam_Your_Team { get { return i.Get("LegendaryTeam_Your_Team");} }
	public static string Login_Email { get { return i.Get("Login_Email");} }
	public static string Login_Password { get { return i.Get("Login_Password");} }
	/// <summary>
	/// Game_Next_Level, Game_Back_To_Menu, Game_Victory and Game_You_have_earned_ are separate
	/// entries; Game_You_have_earned_ returns only its own text, so anything earned is appended or
	/// formatted in by the caller.
	/// </summary>
	public static string Game_Next_Level { get { return i.Get("Game_Next_Level");} }
	public static string Game_Back_To_Menu { get { return i.Get("Game_Back_To_Menu");} }
	public static string Game_Victory { get { return i.Get("Game_Victory");} }
	public static string Game_You_have_earned_ { get { return i.Get("Game_You_have_earned_");} }
	public static string Vault_Get_Bigger_Inventory { get { return i.Get("Vault_Get_Bigger_Inventory");} }
	/// <summary>
	/// The map difficulty texts follow MainMap_ + difficulty + _Title or _Desc, so
	/// Loc.Get("MainMap_{0}_Title", "Heroic") builds "MainMap_Heroic_Title", the key of a property
	/// a few lines down. The difficulties used are Normal, Heroic and Legendary; any other word
	/// builds a key with no property here.
	/// </summary>
	public static string MainMap_Normal_Desc { get { return i.Get("MainMap_Normal_Desc");} }
	public static string MainMap_Legendary_Desc { get { return i.Get("MainMap_Legendary_Desc");} }
	public static string MainMap_Heroic_Desc { get { return i.Get("MainMap_Heroic_Desc");} }
	/// <summary>
	/// MainMap_Highscore sits among the difficulty texts but has no difficulty part, so the
	/// MainMap_{0}_Title pattern does not reach it.
	/// </summary>
	public static string MainMap_Highscore { get { return i.Get("MainMap_Highscore");} }
	public static string MainMap_Normal_Title { get { return i.Get("MainMap_Normal_Title");} }
	public static string MainMap_Legendary_Title { get { return i.Get("MainMap_Legendary_Title");} }
	public static string MainMap_Heroic_Title { get { return i.Get("MainMap_Heroic_Title");} }
	public static string Vault_Upgrade_Item { get { return i.Get("Vault_Upgrade_Item");} }
	/// <summary>
	/// The Vault_ItemUpgrade_ keys name two variants, Normal and Blessed, each with a _Desc
	/// partner, so Loc.Get("Vault_ItemUpgrade_{0}_Desc", "Blessed") builds
	/// "Vault_ItemUpgrade_Blessed_Desc". They are separate from the ItemUpgrade_ keys in
	/// Loc.MainMenuHelpAndArenaSelection.cs.
	/// </summary>
	public static string Vault_ItemUpgrade_Normal { get { return i.Get("Vault_ItemUpgrade_Normal");} }
	public static string Vault_ItemUpgrade_Blessed { get { return i.Get("Vault_ItemUpgrade_Blessed");} }
	public static string Vault_ItemUpgrade_Normal_Desc { get { return i.Get("Vault_ItemUpgrade_Normal_Desc");} }
	public static string Vault_ItemUpgrade_Blessed_Desc { get { return i.Get("Vault_ItemUpgrade_Blessed_Desc");} }
	/// <summary>
	/// The in-progress, failed and successful texts are three keys ending in an underscore; the
	/// same names without it, such as Vault_ItemUpgrade_Upgrade_Failed, have no property here, so a
	/// caller picking one by outcome must include the underscore.
	/// </summary>
	public static string Vault_ItemUpgrade_Upgrade_In_Progress_ { get { return i.Get("Vault_ItemUpgrade_Upgrade_In_Progress_");} }
	public static string Vault_ItemUpgrade_Upgrade_Failed_ { get { return i.Get("Vault_ItemUpgrade_Upgrade_Failed_");} }
	public static string Vault_ItemUpgrade_Upgrade_Successful_ { get { return i.Get("Vault_ItemUpgrade_Upgrade_Successful_");} }
	/// <summary>
	/// Exit_Upgrade and Upgrade_Again are separate keys, and nothing here ties either to the
	/// outcome texts above, so the caller pairs them.
	/// </summary>
	public static string Vault_ItemUpgrade_Exit_Upgrade { get { return i.Get("Vault_ItemUpgrade_Exit_Upgrade");} }
	public static string Vault_ItemUpgrade_Upgrade_Again { get { return i.Get("Vault_ItemUpgrade_Upgrade_Again");} }
	/// <summary>
	/// The numbered reward keys are built so that the formatting overload can reach them.
	/// Get("DailyReward_Reward_{0}", n) gives the same text as these properties for n from 1 to 5.
	/// Any other n produces a key with none of these entries behind it.
	/// </summary>
	public static string DailyReward_Reward_1 { get { return i.Get("DailyReward_Reward_1");} }
	public static string DailyReward_Reward_2 { get { return i.Get("DailyReward_Reward_2");} }
	public static string DailyReward_Reward_3 { get { return i.Get("DailyReward_Reward_3");} }
	public static string DailyReward_Reward_4 { get { return i.Get("DailyReward_Reward_4");} }
	public static string DailyReward_Reward_5 { get { return i.Get("DailyReward_Reward_5");} }
	/// <summary>
	/// MainMap_Find_Match and Game_Find_Match in Loc.MainMenuHelpAndArenaSelection.cs are distinct
	/// keys; a screen reading one does not pick up a change made to the other.
	/// </summary>
	public static string MainMap_Find_Match { get { return i.Get("MainMap_Find_Match");} }
	/// <summary>
	/// Item keys follow the pattern i_ + class + set + "Armor" + slot. For example, class
	/// "gladiator", set "Basic" and slot "Helmet" give i_gladiatorBasicArmorHelmet. Each set lists
	/// its slots in the order Helmet, Chest, Hand, Leg, Weapon, Neck. Code that builds item keys
	/// from those parts relies on this exact spelling and casing.
	/// </summary>
	public static string i_gladiatorBasicArmorHelmet { get { return i.Get("i_gladiatorBasicArmorHelmet");} }
	/// <summary>
	/// A key of this family can be built with Loc.Get("i_{0}{1}Armor{2}", "gladiator", "Goat",
	/// "Leg"), which gives "i_gladiatorGoatArmorLeg". The word Armor stays in the key for every
	/// slot, Weapon and Neck included, so a builder that drops it for weapons builds a key with no
	/// property here.
	/// </summary>
	public static string i_gladiatorBasicArmorChest { get { return i.Get("i_gladiatorBasicArmorChest");} }
	public static string i_gladiatorBasicArmorHand { get { return i.Get("i_gladiatorBasicArmorHand");} }
	public static string i_gladiatorBasicArmorLeg { get { return i.Get("i_gladiatorBasicArmorLeg");} }
	public static string i_gladiatorBasicArmorWeapon { get { return i.Get("i_gladiatorBasicArmorWeapon");} }
	public static string i_gladiatorBasicArmorNeck { get { return i.Get("i_gladiatorBasicArmorNeck");} }
	/// <summary>
	/// Gladiator keys run through eight set names, Basic, Goat, Raptor, Lion, Turtle, Forest, Rhino
	/// and Axe, each with six slots, forty-eight properties in all; a new set means six new
	/// properties whose literals follow the same pattern.
	/// </summary>
	public static string i_gladiatorGoatArmorHelmet { get { return i.Get("i_gladiatorGoatArmorHelmet");} }
	public static string i_gladiatorGoatArmorChest { get { return i.Get("i_gladiatorGoatArmorChest");} }
	public static string i_gladiatorGoatArmorHand { get { return i.Get("i_gladiatorGoatArmorHand");} }
	public static string i_gladiatorGoatArmorLeg { get { return i.Get("i_gladiatorGoatArmorLeg");} }
	public static string i_gladiatorGoatArmorWeapon { get { return i.Get("i_gladiatorGoatArmorWeapon");} }
	public static string i_gladiatorGoatArmorNeck { get { return i.Get("i_gladiatorGoatArmorNeck");} }
	public static string i_gladiatorRaptorArmorHelmet { get { return i.Get("i_gladiatorRaptorArmorHelmet");} }
	public static string i_gladiatorRaptorArmorChest { get { return i.Get("i_gladiatorRaptorArmorChest");} }
	public static string i_gladiatorRaptorArmorHand { get { return i.Get("i_gladiatorRaptorArmorHand");} }
	public static string i_gladiatorRaptorArmorLeg { get { return i.Get("i_gladiatorRaptorArmorLeg");} }
	public static string i_gladiatorRaptorArmorWeapon { get { return i.Get("i_gladiatorRaptorArmorWeapon");} }
	public static string i_gladiatorRaptorArmorNeck { get { return i.Get("i_gladiatorRaptorArmorNeck");} }
	public static string i_gladiatorLionArmorHelmet { get { return i.Get("i_gladiatorLionArmorHelmet");} }
	public static string i_gladiatorLionArmorChest { get { return i.Get("i_gladiatorLionArmorChest");} }
	public static string i_gladiatorLionArmorHand { get { return i.Get("i_gladiatorLionArmorHand");} }
	public static string i_gladiatorLionArmorLeg { get { return i.Get("i_gladiatorLionArmorLeg");} }
	public static string i_gladiatorLionArmorWeapon { get { return i.Get("i_gladiatorLionArmorWeapon");} }
	public static string i_gladiatorLionArmorNeck { get { return i.Get("i_gladiatorLionArmorNeck");} }
	public static string i_gladiatorTurtleArmorHelmet { get { return i.Get("i_gladiatorTurtleArmorHelmet");} }
	public static string i_gladiatorTurtleArmorChest { get { return i.Get("i_gladiatorTurtleArmorChest");} }
	public static string i_gladiatorTurtleArmorHand { get { return i.Get("i_gladiatorTurtleArmorHand");} }
	public static string i_gladiatorTurtleArmorLeg { get { return i.Get("i_gladiatorTurtleArmorLeg");} }
	public static string i_gladiatorTurtleArmorWeapon { get { return i.Get("i_gladiatorTurtleArmorWeapon");} }
	public static string i_gladiatorTurtleArmorNeck { get { return i.Get("i_gladiatorTurtleArmorNeck");} }
	public static string i_gladiatorForestArmorHelmet { get { return i.Get("i_gladiatorForestArmorHelmet");} }
	public static string i_gladiatorForestArmorChest { get { return i.Get("i_gladiatorForestArmorChest");} }
	public static string i_gladiatorForestArmorHand { get { return i.Get("i_gladiatorForestArmorHand");} }
	public static string i_gladiatorForestArmorLeg { get { return i.Get("i_gladiatorForestArmorLeg");} }
	public static string i_gladiatorForestArmorWeapon { get { return i.Get("i_gladiatorForestArmorWeapon");} }
	public static string i_gladiatorForestArmorNeck { get { return i.Get("i_gladiatorForestArmorNeck");} }
	public static string i_gladiatorRhinoArmorHelmet { get { return i.Get("i_gladiatorRhinoArmorHelmet");} }
	public static string i_gladiatorRhinoArmorChest { get { return i.Get("i_gladiatorRhinoArmorChest");} }
	public static string i_gladiatorRhinoArmorHand { get { return i.Get("i_gladiatorRhinoArmorHand");} }
	public static string i_gladiatorRhinoArmorLeg { get { return i.Get("i_gladiatorRhinoArmorLeg");} }
	public static string i_gladiatorRhinoArmorWeapon { get { return i.Get("i_gladiatorRhinoArmorWeapon");} }
	public static string i_gladiatorRhinoArmorNeck { get { return i.Get("i_gladiatorRhinoArmorNeck");} }
	public static string i_gladiatorAxeArmorHelmet { get { return i.Get("i_gladiatorAxeArmorHelmet");} }
	public static string i_gladiatorAxeArmorChest { get { return i.Get("i_gladiatorAxeArmorChest");} }
	public static string i_gladiatorAxeArmorHand { get { return i.Get("i_gladiatorAxeArmorHand");} }
	public static string i_gladiatorAxeArmorLeg { get { return i.Get("i_gladiatorAxeArmorLeg");} }
	public static string i_gladiatorAxeArmorWeapon { get { return i.Get("i_gladiatorAxeArmorWeapon");} }
	public static string i_gladiatorAxeArmorNeck { get { return i.Get("i_gladiatorAxeArmorNeck");} }
	/// <summary>
	/// Hunter items use the same i_&lt;class&gt;&lt;set&gt;Armor&lt;slot&gt; pattern and the same
	/// six-slot order as the gladiator items.
	/// </summary>
	public static string i_hunterBasicArmorHelmet { get { return i.Get("i_hunterBasicArmorHelmet");} }
	/// <summary>
	/// The class part is lower case in every item key, hunter rather than Hunter, though
	/// Common_Small_Hunter and Character_Hunter_Role capitalize it.
	/// </summary>
	public static string i_hunterBasicArmorChest { get { return i.Get("i_hunterBasicArmorChest");} }
	public static string i_hunterBasicArmorHand { get { return i.Get("i_hunterBasicArmorHand");} }
	public static string i_hunterBasicArmorLeg { get { return i.Get("i_hunterBasicArmorLeg");} }
	public static string i_hunterBasicArmorWeapon { get { return i.Get("i_hunterBasicArmorWeapon");} }
	public static string i_hunterBasicArmorNeck { get { return i.Get("i_hunterBasicArmorNeck");} }
	/// <summary>
	/// Hunter sets are Basic, Bee, Spider, Frog, Tick, Wing, Eagle and Arrow; nothing here maps a
	/// number to a set name, so code that picks a set by index needs its own list kept in step with
	/// these literals.
	/// </summary>
	public static string i_hunterBeeArmorHelmet { get { return i.Get("i_hunterBeeArmorHelmet");} }
	public static string i_hunterBeeArmorChest { get { return i.Get("i_hunterBeeArmorChest");} }
	public static string i_hunterBeeArmorHand { get { return i.Get("i_hunterBeeArmorHand");} }
	public static string i_hunterBeeArmorLeg { get { return i.Get("i_hunterBeeArmorLeg");} }
	public static string i_hunterBeeArmorWeapon { get { return i.Get("i_hunterBeeArmorWeapon");} }
	public static string i_hunterBeeArmorNeck { get { return i.Get("i_hunterBeeArmorNeck");} }
	public static string i_hunterSpiderArmorHelmet { get { return i.Get("i_hunterSpiderArmorHelmet");} }
	public static string i_hunterSpiderArmorChest { get { return i.Get("i_hunterSpiderArmorChest");} }
	public static string i_hunterSpiderArmorHand { get { return i.Get("i_hunterSpiderArmorHand");} }
	public static string i_hunterSpiderArmorLeg { get { return i.Get("i_hunterSpiderArmorLeg");} }
	public static string i_hunterSpiderArmorWeapon { get { return i.Get("i_hunterSpiderArmorWeapon");} }
	public static string i_hunterSpiderArmorNeck { get { return i.Get("i_hunterSpiderArmorNeck");} }
	public static string i_hunterFrogArmorHelmet { get { return i.Get("i_hunterFrogArmorHelmet");} }
	public static string i_hunterFrogArmorChest { get { return i.Get("i_hunterFrogArmorChest");} }
	public static string i_hunterFrogArmorHand { get { return i.Get("i_hunterFrogArmorHand");} }
	public static string i_hunterFrogArmorLeg { get { return i.Get("i_hunterFrogArmorLeg");} }
	public static string i_hunterFrogArmorWeapon { get { return i.Get("i_hunterFrogArmorWeapon");} }
	public static string i_hunterFrogArmorNeck { get { return i.Get("i_hunterFrogArmorNeck");} }
	public static string i_hunterTickArmorHelmet { get { return i.Get("i_hunterTickArmorHelmet");} }
	public static string i_hunterTickArmorChest { get { return i.Get("i_hunterTickArmorChest");} }
	public static string i_hunterTickArmorHand { get { return i.Get("i_hunterTickArmorHand");} }
	public static string i_hunterTickArmorLeg { get { return i.Get("i_hunterTickArmorLeg");} }
	public static string i_hunterTickArmorWeapon { get { return i.Get("i_hunterTickArmorWeapon");} }
	public static string i_hunterTickArmorNeck { get { return i.Get("i_hunterTickArmorNeck");} }
	public static string i_hunterWingArmorHelmet { get { return i.Get("i_hunterWingArmorHelmet");} }
	public static string i_hunterWingArmorChest { get { return i.Get("i_hunterWingArmorChest");} }
	public static string i_hunterWingArmorHand { get { return i.Get("i_hunterWingArmorHand");} }
	public static string i_hunterWingArmorLeg { get { return i.Get("i_hunterWingArmorLeg");} }
	public static string i_hunterWingArmorWeapon { get { return i.Get("i_hunterWingArmorWeapon");} }
	public static string i_hunterWingArmorNeck { get { return i.Get("i_hunterWingArmorNeck");} }
	public static string i_hunterEagleArmorHelmet { get { return i.Get("i_hunterEagleArmorHelmet");} }
	public static string i_hunterEagleArmorChest { get { return i.Get("i_hunterEagleArmorChest");} }
	public static string i_hunterEagleArmorHand { get { return i.Get("i_hunterEagleArmorHand");} }
	public static string i_hunterEagleArmorLeg { get { return i.Get("i_hunterEagleArmorLeg");} }
	public static string i_hunterEagleArmorWeapon { get { return i.Get("i_hunterEagleArmorWeapon");} }
	public static string i_hunterEagleArmorNeck { get { return i.Get("i_hunterEagleArmorNeck");} }
	public static string i_hunterArrowArmorHelmet { get { return i.Get("i_hunterArrowArmorHelmet");} }
	public static string i_hunterArrowArmorChest { get { return i.Get("i_hunterArrowArmorChest");} }
	public static string i_hunterArrowArmorHand { get { return i.Get("i_hunterArrowArmorHand");} }
	public static string i_hunterArrowArmorLeg { get { return i.Get("i_hunterArrowArmorLeg");} }
	public static string i_hunterArrowArmorWeapon { get { return i.Get("i_hunterArrowArmorWeapon");} }
	public static string i_hunterArrowArmorNeck { get { return i.Get("i_hunterArrowArmorNeck");} }
	/// <summary>
	/// Paladin items use the same key pattern and slot order. Set names are used exactly as spelled
	/// here, for example Elhant, so a key built elsewhere must spell them the same way to match.
	/// </summary>
	public static string i_paladinBasicArmorHelmet { get { return i.Get("i_paladinBasicArmorHelmet");} }
	public static string i_paladinBasicArmorChest { get { return i.Get("i_paladinBasicArmorChest");} }
	public static string i_paladinBasicArmorHand { get { return i.Get("i_paladinBasicArmorHand");} }
	public static string i_paladinBasicArmorLeg { get { return i.Get("i_paladinBasicArmorLeg");} }
	public static string i_paladinBasicArmorWeapon { get { return i.Get("i_paladinBasicArmorWeapon");} }
	public static string i_paladinBasicArmorNeck { get { return i.Get("i_paladinBasicArmorNeck");} }
	/// <summary>
	/// Paladin sets are Basic, King, Cobra, Elhant, Janissary, Gold, Wolf and Tiger, each with six
	/// slots, so Loc.Get("i_{0}{1}Armor{2}", "paladin", "Wolf", "Chest") builds
	/// "i_paladinWolfArmorChest".
	/// </summary>
	public static string i_paladinKingArmorHelmet { get { return i.Get("i_paladinKingArmorHelmet");} }
	public static string i_paladinKingArmorChest { get { return i.Get("i_paladinKingArmorChest");} }
	public static string i_paladinKingArmorHand { get { return i.Get("i_paladinKingArmorHand");} }
	public static string i_paladinKingArmorLeg { get { return i.Get("i_paladinKingArmorLeg");} }
	public static string i_paladinKingArmorWeapon { get { return i.Get("i_paladinKingArmorWeapon");} }
	public static string i_paladinKingArmorNeck { get { return i.Get("i_paladinKingArmorNeck");} }
	public static string i_paladinCobraArmorHelmet { get { return i.Get("i_paladinCobraArmorHelmet");} }
	public static string i_paladinCobraArmorChest { get { return i.Get("i_paladinCobraArmorChest");} }
	public static string i_paladinCobraArmorHand { get { return i.Get("i_paladinCobraArmorHand");} }
	public static string i_paladinCobraArmorLeg { get { return i.Get("i_paladinCobraArmorLeg");} }
	public static string i_paladinCobraArmorWeapon { get { return i.Get("i_paladinCobraArmorWeapon");} }
	public static string i_paladinCobraArmorNeck { get { return i.Get("i_paladinCobraArmorNeck");} }
	public static string i_paladinElhantArmorHelmet { get { return i.Get("i_paladinElhantArmorHelmet");} }
	public static string i_paladinElhantArmorChest { get { return i.Get("i_paladinElhantArmorChest");} }
	public static string i_paladinElhantArmorHand { get { return i.Get("i_paladinElhantArmorHand");} }
	public static string i_paladinElhantArmorLeg { get { return i.Get("i_paladinElhantArmorLeg");} }
	public static string i_paladinElhantArmorWeapon { get { return i.Get("i_paladinElhantArmorWeapon");} }
	public static string i_paladinElhantArmorNeck { get { return i.Get("i_paladinElhantArmorNeck");} }
	public static string i_paladinJanissaryArmorHelmet { get { return i.Get("i_paladinJanissaryArmorHelmet");} }
	public static string i_paladinJanissaryArmorChest { get { return i.Get("i_paladinJanissaryArmorChest");} }
	public static string i_paladinJanissaryArmorHand { get { return i.Get("i_paladinJanissaryArmorHand");} }
	public static string i_paladinJanissaryArmorLeg { get { return i.Get("i_paladinJanissaryArmorLeg");} }
	public static string i_paladinJanissaryArmorWeapon { get { return i.Get("i_paladinJanissaryArmorWeapon");} }
	public static string i_paladinJanissaryArmorNeck { get { return i.Get("i_paladinJanissaryArmorNeck");} }
	public static string i_paladinGoldArmorHelmet { get { return i.Get("i_paladinGoldArmorHelmet");} }
	public static string i_paladinGoldArmorChest { get { return i.Get("i_paladinGoldArmorChest");} }
	public static string i_paladinGoldArmorHand { get { return i.Get("i_paladinGoldArmorHand");} }
	public static string i_paladinGoldArmorLeg { get { return i.Get("i_paladinGoldArmorLeg");} }
	public static string i_paladinGoldArmorWeapon { get { return i.Get("i_paladinGoldArmorWeapon");} }
	public static string i_paladinGoldArmorNeck { get { return i.Get("i_paladinGoldArmorNeck");} }
	public static string i_paladinWolfArmorHelmet { get { return i.Get("i_paladinWolfArmorHelmet");} }
	public static string i_paladinWolfArmorChest { get { return i.Get("i_paladinWolfArmorChest");} }
	public static string i_paladinWolfArmorHand { get { return i.Get("i_paladinWolfArmorHand");} }
	public static string i_paladinWolfArmorLeg { get { return i.Get("i_paladinWolfArmorLeg");} }
	public static string i_paladinWolfArmorWeapon { get { return i.Get("i_paladinWolfArmorWeapon");} }
	public static string i_paladinWolfArmorNeck { get { return i.Get("i_paladinWolfArmorNeck");} }
	public static string i_paladinTigerArmorHelmet { get { return i.Get("i_paladinTigerArmorHelmet");} }
	public static string i_paladinTigerArmorChest { get { return i.Get("i_paladinTigerArmorChest");} }
	public static string i_paladinTigerArmorHand { get { return i.Get("i_paladinTigerArmorHand");} }
	public static string i_paladinTigerArmorLeg { get { return i.Get("i_paladinTigerArmorLeg");} }
	public static string i_paladinTigerArmorWeapon { get { return i.Get("i_paladinTigerArmorWeapon");} }
	public static string i_paladinTigerArmorNeck { get { return i.Get("i_paladinTigerArmorNeck");} }
	/// <summary>
	/// Priest items use the same key pattern and slot order. Multi-word set names are joined in
	/// camel case, as in RedHood.
	/// </summary>
	public static string i_priestBasicArmorHelmet { get { return i.Get("i_priestBasicArmorHelmet");} }
	public static string i_priestBasicArmorChest { get { return i.Get("i_priestBasicArmorChest");} }
	public static string i_priestBasicArmorHand { get { return i.Get("i_priestBasicArmorHand");} }
	public static string i_priestBasicArmorLeg { get { return i.Get("i_priestBasicArmorLeg");} }
	public static string i_priestBasicArmorWeapon { get { return i.Get("i_priestBasicArmorWeapon");} }
	public static string i_priestBasicArmorNeck { get { return i.Get("i_priestBasicArmorNeck");} }
	/// <summary>
	/// Priest sets begin with Basic like those of every class here, then run through Bead, Purple,
	/// Cat, Holy, Candy, Soul and RedHood.
	/// </summary>
	public static string i_priestBeadArmorHelmet { get { return i.Get("i_priestBeadArmorHelmet");} }
	public static string i_priestBeadArmorChest { get { return i.Get("i_priestBeadArmorChest");} }
	public static string i_priestBeadArmorHand { get { return i.Get("i_priestBeadArmorHand");} }
	public static string i_priestBeadArmorLeg { get { return i.Get("i_priestBeadArmorLeg");} }
	public static string i_priestBeadArmorWeapon { get { return i.Get("i_priestBeadArmorWeapon");} }
	public static string i_priestBeadArmorNeck { get { return i.Get("i_priestBeadArmorNeck");} }
	public static string i_priestPurpleArmorHelmet { get { return i.Get("i_priestPurpleArmorHelmet");} }
	public static string i_priestPurpleArmorChest { get { return i.Get("i_priestPurpleArmorChest");} }
	public static string i_priestPurpleArmorHand { get { return i.Get("i_priestPurpleArmorHand");} }
	public static string i_priestPurpleArmorLeg { get { return i.Get("i_priestPurpleArmorLeg");} }
	public static string i_priestPurpleArmorWeapon { get { return i.Get("i_priestPurpleArmorWeapon");} }
	public static string i_priestPurpleArmorNeck { get { return i.Get("i_priestPurpleArmorNeck");} }
	public static string i_priestCatArmorHelmet { get { return i.Get("i_priestCatArmorHelmet");} }
	public static string i_priestCatArmorChest { get { return i.Get("i_priestCatArmorChest");} }
	public static string i_priestCatArmorHand { get { return i.Get("i_priestCatArmorHand");} }
	public static string i_priestCatArmorLeg { get { return i.Get("i_priestCatArmorLeg");} }
	public static string i_priestCatArmorWeapon { get { return i.Get("i_priestCatArmorWeapon");} }
	public static string i_priestCatArmorNeck { get { return i.Get("i_priestCatArmorNeck");} }
	public static string i_priestHolyArmorHelmet { get { return i.Get("i_priestHolyArmorHelmet");} }
	public static string i_priestHolyArmorChest { get { return i.Get("i_priestHolyArmorChest");} }
	public static string i_priestHolyArmorHand { get { return i.Get("i_priestHolyArmorHand");} }
	public static string i_priestHolyArmorLeg { get { return i.Get("i_priestHolyArmorLeg");} }
	public static string i_priestHolyArmorWeapon { get { return i.Get("i_priestHolyArmorWeapon");} }
	public static string i_priestHolyArmorNeck { get { return i.Get("i_priestHolyArmorNeck");} }
	public static string i_priestCandyArmorHelmet { get { return i.Get("i_priestCandyArmorHelmet");} }
	public static string i_priestCandyArmorChest { get { return i.Get("i_priestCandyArmorChest");} }
	public static string i_priestCandyArmorHand { get { return i.Get("i_priestCandyArmorHand");} }
	public static string i_priestCandyArmorLeg { get { return i.Get("i_priestCandyArmorLeg");} }
	public static string i_priestCandyArmorWeapon { get { return i.Get("i_priestCandyArmorWeapon");} }
	public static string i_priestCandyArmorNeck { get { return i.Get("i_priestCandyArmorNeck");} }
	public static string i_priestSoulArmorHelmet { get { return i.Get("i_priestSoulArmorHelmet");} }
	public static string i_priestSoulArmorChest { get { return i.Get("i_priestSoulArmorChest");} }
	public static string i_priestSoulArmorHand { get { return i.Get("i_priestSoulArmorHand");} }
	public static string i_priestSoulArmorLeg { get { return i.Get("i_priestSoulArmorLeg");} }
	public static string i_priestSoulArmorWeapon { get { return i.Get("i_priestSoulArmorWeapon");} }
	public static string i_priestSoulArmorNeck { get { return i.Get("i_priestSoulArmorNeck");} }
	/// <summary>
	/// RedHood keeps both capitals inside the key: Loc.Get("i_{0}{1}Armor{2}", "priest", "RedHood",
	/// "Helmet") builds "i_priestRedHoodArmorHelmet", while "Redhood" builds a different key.
	/// </summary>
	public static string i_priestRedHoodArmorHelmet { get { return i.Get("i_priestRedHoodArmorHelmet");} }
	public static string i_priestRedHoodArmorChest { get { return i.Get("i_priestRedHoodArmorChest");} }
	public static string i_priestRedHoodArmorHand { get { return i.Get("i_priestRedHoodArmorHand");} }
	/// <summary>
	/// Item getters take no class, set or slot argument, so code that picks an item from data
	/// builds the key and reads it through Loc.Get rather than through one of these properties.
	/// </summary>
	public static string i_priestRedHoodArmorLeg { get { return i.Get("i_priestRedHoodArmorLeg");} }
}

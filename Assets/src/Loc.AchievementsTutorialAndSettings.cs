/*
 * Adds to the partial class Loc a flat set of read-only static string properties, each of which
 * passes a string literal equal to its own name to i.Get and returns whatever that call gives
 * back. Nothing is stored, combined or computed here, so every read of a property makes a new call
 * at that moment. Apart from the pattern shown in the first getter, a few of these getters have
 * keys whose spelling or letter case needs care. No property depends on another, no call order
 * among them is needed, and the order in which they are declared has no effect on any result.
 */
using UnityEngine;

public partial class Loc
{
	/// <summary>
	/// Every getter in this file follows the same pattern. It has no setter and no backing field,
	/// and its key literal is written out by hand to match the property name, so
	/// Loc.Achievement_EquipPriestSoulArmor hands the text Achievement_EquipPriestSoulArmor to
	/// i.Get. Renaming the property does not change the literal, and editing the literal does not
	/// rename the property. To keep a name and its key matched, change both together. A misspelled
	/// property name fails to compile at the call site, but a misspelled literal here compiles and
	/// is passed on as it is.
	/// </summary>
	public static string Achievement_EquipPriestSoulArmor {
		get {
			return i.Get("Achievement_EquipPriestSoulArmor");
		}
	}
	
	public static string Achievement_EquipPriestRedhoodArmor {
		get {
			return i.Get("Achievement_EquipPriestRedhoodArmor");
		}
	}
	
	/// <summary>
	/// The key is the title key above with Desc appended, so Achievement_EquipPriestSoulArmor and
	/// Achievement_EquipPriestSoulArmorDesc are two separate strings passed in two separate calls.
	/// Nothing here links a title to its Desc partner. If one of the pair is renamed, the other has
	/// to be checked by hand.
	/// </summary>
	public static string Achievement_EquipPriestSoulArmorDesc {
		get {
			return i.Get("Achievement_EquipPriestSoulArmorDesc");
		}
	}
	
	public static string Achievement_EquipPriestRedhoodArmorDesc {
		get {
			return i.Get("Achievement_EquipPriestRedhoodArmorDesc");
		}
	}
	
	/// <summary>
	/// The SinLord, Wizard, Monk and Assasin groups that follow repeat the Priest layout: two
	/// Equip…Armor titles, then their two Desc keys. Each class therefore has four properties.
	/// Moving a property within its group changes nothing, because each getter reads only its own
	/// literal.
	/// </summary>
	public static string Achievement_EquipSinLordDiabloArmor {
		get {
			return i.Get("Achievement_EquipSinLordDiabloArmor");
		}
	}
	
	public static string Achievement_EquipSinLordFearArmor {
		get {
			return i.Get("Achievement_EquipSinLordFearArmor");
		}
	}
	
	public static string Achievement_EquipSinLordDiabloArmorDesc {
		get {
			return i.Get("Achievement_EquipSinLordDiabloArmorDesc");
		}
	}
	
	public static string Achievement_EquipSinLordFearArmorDesc {
		get {
			return i.Get("Achievement_EquipSinLordFearArmorDesc");
		}
	}
	
	public static string Achievement_EquipWizardDarkArmor {
		get {
			return i.Get("Achievement_EquipWizardDarkArmor");
		}
	}
	
	public static string Achievement_EquipWizardOzArmor {
		get {
			return i.Get("Achievement_EquipWizardOzArmor");
		}
	}
	
	public static string Achievement_EquipWizardDarkArmorDesc {
		get {
			return i.Get("Achievement_EquipWizardDarkArmorDesc");
		}
	}
	
	public static string Achievement_EquipWizardOzArmorDesc {
		get {
			return i.Get("Achievement_EquipWizardOzArmorDesc");
		}
	}
	
	public static string Achievement_EquipMonkSamuraiArmor {
		get {
			return i.Get("Achievement_EquipMonkSamuraiArmor");
		}
	}
	
	public static string Achievement_EquipMonkYangArmor {
		get {
			return i.Get("Achievement_EquipMonkYangArmor");
		}
	}
	
	public static string Achievement_EquipMonkSamuraiArmorDesc {
		get {
			return i.Get("Achievement_EquipMonkSamuraiArmorDesc");
		}
	}
	
	public static string Achievement_EquipMonkYangArmorDesc {
		get {
			return i.Get("Achievement_EquipMonkYangArmorDesc");
		}
	}
	
	/// <summary>
	/// The key keeps the spelling Assasin exactly as the property name has it, so
	/// Achievement_EquipAssasinYingYangArmor is the text handed to i.Get. Changing the spelling in
	/// only the name or only the literal splits the two apart. Changing both changes the key that
	/// i.Get receives.
	/// </summary>
	public static string Achievement_EquipAssasinYingYangArmor {
		get {
			return i.Get("Achievement_EquipAssasinYingYangArmor");
		}
	}
	
	public static string Achievement_EquipAssasinScreamArmor {
		get {
			return i.Get("Achievement_EquipAssasinScreamArmor");
		}
	}
	
	public static string Achievement_EquipAssasinYingYangArmorDesc {
		get {
			return i.Get("Achievement_EquipAssasinYingYangArmorDesc");
		}
	}
	
	public static string Achievement_EquipAssasinScreamArmorDesc {
		get {
			return i.Get("Achievement_EquipAssasinScreamArmorDesc");
		}
	}
	
	/// <summary>
	/// Like every getter here, this one takes no argument, so the text it returns cannot vary by
	/// hero, player or count. Any such detail would have to be supplied by whatever i.Get returns
	/// for this fixed key, or by the caller after reading it.
	/// </summary>
	public static string Achievement_LastStandingPriest {
		get {
			return i.Get("Achievement_LastStandingPriest");
		}
	}
	
	public static string Achievement_LastStandingPriestDesc {
		get {
			return i.Get("Achievement_LastStandingPriestDesc");
		}
	}
	
	/// <summary>
	/// The amounts in these names (50K, 250K, 1M) are only characters inside the key. No number is
	/// parsed, compared or formatted here, so Achievement_Spend250KGold passes the literal text
	/// Achievement_Spend250KGold and nothing else. The three titles come first and the three Desc
	/// keys follow in the same order.
	/// </summary>
	public static string Achievement_Spend50KGold {
		get {
			return i.Get("Achievement_Spend50KGold");
		}
	}
	
	public static string Achievement_Spend250KGold {
		get {
			return i.Get("Achievement_Spend250KGold");
		}
	}
	
	public static string Achievement_Spend1MGold {
		get {
			return i.Get("Achievement_Spend1MGold");
		}
	}
	
	public static string Achievement_Spend50KGoldDesc {
		get {
			return i.Get("Achievement_Spend50KGoldDesc");
		}
	}
	
	public static string Achievement_Spend250KGoldDesc {
		get {
			return i.Get("Achievement_Spend250KGoldDesc");
		}
	}
	
	public static string Achievement_Spend1MGoldDesc {
		get {
			return i.Get("Achievement_Spend1MGoldDesc");
		}
	}
	
	/// <summary>
	/// The crystal tiers in this file are spread out rather than grouped.
	/// Achievement_Spend10KCrystal sits here, while Achievement_Spend1KCrystal and the
	/// Spend5KCrystale pair are declared further down. Declaration order has no effect, so a search
	/// by key text is the reliable way to find every tier.
	/// </summary>
	public static string Achievement_Spend10KCrystal {
		get {
			return i.Get("Achievement_Spend10KCrystal");
		}
	}
	
	public static string Achievement_Spend10KCrystalDesc {
		get {
			return i.Get("Achievement_Spend10KCrystalDesc");
		}
	}
	
	/// <summary>
	/// Each Complete…Mode key is built by hand from a region, the lowercase joiner "in", and one of
	/// Normal, Heroic or Legendary. For example, Desertin plus Heroic gives
	/// Achievement_CompleteDesertinHeroicMode. Five regions (Desertin, Templein, IceWorldin,
	/// Graveyardin, Forestin) times three modes gives 15 title keys, and each has a Desc twin, for
	/// 30 properties in all. The regions and modes are not parameters, so supporting another one
	/// means adding two new properties per mode.
	/// </summary>
	public static string Achievement_CompleteDesertinNormalMode {
		get {
			return i.Get("Achievement_CompleteDesertinNormalMode");
		}
	}
	
	public static string Achievement_CompleteDesertinHeroicMode {
		get {
			return i.Get("Achievement_CompleteDesertinHeroicMode");
		}
	}
	
	public static string Achievement_CompleteDesertinLegendaryMode {
		get {
			return i.Get("Achievement_CompleteDesertinLegendaryMode");
		}
	}
	
	public static string Achievement_CompleteDesertinNormalModeDesc {
		get {
			return i.Get("Achievement_CompleteDesertinNormalModeDesc");
		}
	}
	
	public static string Achievement_CompleteDesertinHeroicModeDesc {
		get {
			return i.Get("Achievement_CompleteDesertinHeroicModeDesc");
		}
	}
	
	public static string Achievement_CompleteDesertinLegendaryModeDesc {
		get {
			return i.Get("Achievement_CompleteDesertinLegendaryModeDesc");
		}
	}
	
	public static string Achievement_CompleteTempleinNormalMode {
		get {
			return i.Get("Achievement_CompleteTempleinNormalMode");
		}
	}
	
	public static string Achievement_CompleteTempleinHeroicMode {
		get {
			return i.Get("Achievement_CompleteTempleinHeroicMode");
		}
	}
	
	public static string Achievement_CompleteTempleinLegendaryMode {
		get {
			return i.Get("Achievement_CompleteTempleinLegendaryMode");
		}
	}
	
	public static string Achievement_CompleteTempleinNormalModeDesc {
		get {
			return i.Get("Achievement_CompleteTempleinNormalModeDesc");
		}
	}
	
	public static string Achievement_CompleteTempleinHeroicModeDesc {
		get {
			return i.Get("Achievement_CompleteTempleinHeroicModeDesc");
		}
	}
	
	public static string Achievement_CompleteTempleinLegendaryModeDesc {
		get {
			return i.Get("Achievement_CompleteTempleinLegendaryModeDesc");
		}
	}
	
	public static string Achievement_CompleteIceWorldinNormalMode {
		get {
			return i.Get("Achievement_CompleteIceWorldinNormalMode");
		}
	}
	
	public static string Achievement_CompleteIceWorldinHeroicMode {
		get {
			return i.Get("Achievement_CompleteIceWorldinHeroicMode");
		}
	}
	
	public static string Achievement_CompleteIceWorldinLegendaryMode {
		get {
			return i.Get("Achievement_CompleteIceWorldinLegendaryMode");
		}
	}
	
	public static string Achievement_CompleteIceWorldinNormalModeDesc {
		get {
			return i.Get("Achievement_CompleteIceWorldinNormalModeDesc");
		}
	}
	
	public static string Achievement_CompleteIceWorldinHeroicModeDesc {
		get {
			return i.Get("Achievement_CompleteIceWorldinHeroicModeDesc");
		}
	}
	
	public static string Achievement_CompleteIceWorldinLegendaryModeDesc {
		get {
			return i.Get("Achievement_CompleteIceWorldinLegendaryModeDesc");
		}
	}
	
	public static string Achievement_CompleteGraveyardinNormalMode {
		get {
			return i.Get("Achievement_CompleteGraveyardinNormalMode");
		}
	}
	
	public static string Achievement_CompleteGraveyardinHeroicMode {
		get {
			return i.Get("Achievement_CompleteGraveyardinHeroicMode");
		}
	}
	
	public static string Achievement_CompleteGraveyardinLegendaryMode {
		get {
			return i.Get("Achievement_CompleteGraveyardinLegendaryMode");
		}
	}
	
	public static string Achievement_CompleteGraveyardinNormalModeDesc {
		get {
			return i.Get("Achievement_CompleteGraveyardinNormalModeDesc");
		}
	}
	
	public static string Achievement_CompleteGraveyardinHeroicModeDesc {
		get {
			return i.Get("Achievement_CompleteGraveyardinHeroicModeDesc");
		}
	}
	
	public static string Achievement_CompleteGraveyardinLegendaryModeDesc {
		get {
			return i.Get("Achievement_CompleteGraveyardinLegendaryModeDesc");
		}
	}
	
	public static string Achievement_CompleteForestinNormalMode {
		get {
			return i.Get("Achievement_CompleteForestinNormalMode");
		}
	}
	
	public static string Achievement_CompleteForestinHeroicMode {
		get {
			return i.Get("Achievement_CompleteForestinHeroicMode");
		}
	}
	
	public static string Achievement_CompleteForestinLegendaryMode {
		get {
			return i.Get("Achievement_CompleteForestinLegendaryMode");
		}
	}
	
	public static string Achievement_CompleteForestinNormalModeDesc {
		get {
			return i.Get("Achievement_CompleteForestinNormalModeDesc");
		}
	}
	
	public static string Achievement_CompleteForestinHeroicModeDesc {
		get {
			return i.Get("Achievement_CompleteForestinHeroicModeDesc");
		}
	}
	
	public static string Achievement_CompleteForestinLegendaryModeDesc {
		get {
			return i.Get("Achievement_CompleteForestinLegendaryModeDesc");
		}
	}
	
	/// <summary>
	/// These two keys share the Facebook_Success prefix, but they are separate literals. Reading
	/// one never triggers the other, and neither getter chooses between them; a caller has to pick
	/// the property it wants.
	/// </summary>
	public static string Facebook_Success {
		get {
			return i.Get("Facebook_Success");
		}
	}
	
	public static string Facebook_Success_Extra_Energy {
		get {
			return i.Get("Facebook_Success_Extra_Energy");
		}
	}
	
	/// <summary>
	/// The trailing underscore is part of the key as written, so the literal passed is Goals_ with
	/// the underscore. A key without it would be a different string.
	/// </summary>
	public static string Goals_ {
		get {
			return i.Get("Goals_");
		}
	}
	
	/// <summary>
	/// The Tutorial_&lt;Step&gt;_&lt;n&gt; properties are declared out of numeric order: 5, 4, then
	/// 1, 3, 9 and so on. That order has no effect, because each step number is fixed inside its
	/// own key. Reading these properties in a sequence is up to the caller; nothing here steps from
	/// one number to the next.
	/// </summary>
	public static string Tutorial_UpgradeAnItem_5 {
		get {
			return i.Get("Tutorial_UpgradeAnItem_5");
		}
	}
	
	public static string Tutorial_UpgradeAnItem_4 {
		get {
			return i.Get("Tutorial_UpgradeAnItem_4");
		}
	}
	
	public static string Tutorial_ShowItemChange_1 {
		get {
			return i.Get("Tutorial_ShowItemChange_1");
		}
	}
	
	public static string Tutorial_ClaimAchievementReward_3 {
		get {
			return i.Get("Tutorial_ClaimAchievementReward_3");
		}
	}
	
	public static string Tutorial_UpgradeAnItem_9 {
		get {
			return i.Get("Tutorial_UpgradeAnItem_9");
		}
	}
	
	public static string Tutorial_UpgradeAnItem_7 {
		get {
			return i.Get("Tutorial_UpgradeAnItem_7");
		}
	}
	
	public static string Tutorial_UpgradeAnItem_6 {
		get {
			return i.Get("Tutorial_UpgradeAnItem_6");
		}
	}
	
	public static string Tutorial_UpgradeAnItem_3 {
		get {
			return i.Get("Tutorial_UpgradeAnItem_3");
		}
	}
	
	public static string Tutorial_UpgradeAnItem_2 {
		get {
			return i.Get("Tutorial_UpgradeAnItem_2");
		}
	}
	
	public static string Tutorial_UpgradeAnItem_1 {
		get {
			return i.Get("Tutorial_UpgradeAnItem_1");
		}
	}
	
	public static string Tutorial_Guild_3 {
		get {
			return i.Get("Tutorial_Guild_3");
		}
	}
	
	public static string Tutorial_Guild_2 {
		get {
			return i.Get("Tutorial_Guild_2");
		}
	}
	
	public static string Tutorial_Guild_1 {
		get {
			return i.Get("Tutorial_Guild_1");
		}
	}
	
	/// <summary>
	/// The YangsChest steps have their own _1 and _2 numbering under the LearnSkill prefix. They
	/// are distinct keys from Tutorial_LearnSkill_1 and Tutorial_LearnSkill_2 declared just below,
	/// even though the step numbers are the same.
	/// </summary>
	public static string Tutorial_LearnSkill_YangsChest_2 {
		get {
			return i.Get("Tutorial_LearnSkill_YangsChest_2");
		}
	}
	
	public static string Tutorial_LearnSkill_YangsChest_1 {
		get {
			return i.Get("Tutorial_LearnSkill_YangsChest_1");
		}
	}
	
	public static string Tutorial_LearnSkill_4 {
		get {
			return i.Get("Tutorial_LearnSkill_4");
		}
	}
	
	public static string Tutorial_LearnSkill_6 {
		get {
			return i.Get("Tutorial_LearnSkill_6");
		}
	}
	
	public static string Tutorial_LearnSkill_3 {
		get {
			return i.Get("Tutorial_LearnSkill_3");
		}
	}
	
	public static string Tutorial_LearnSkill_5 {
		get {
			return i.Get("Tutorial_LearnSkill_5");
		}
	}
	
	public static string Tutorial_LearnSkill_2 {
		get {
			return i.Get("Tutorial_LearnSkill_2");
		}
	}
	
	public static string Tutorial_LearnSkill_1 {
		get {
			return i.Get("Tutorial_LearnSkill_1");
		}
	}
	
	public static string Tutorial_WaitForSecondContinentUnlocked_2 {
		get {
			return i.Get("Tutorial_WaitForSecondContinentUnlocked_2");
		}
	}
	
	public static string Tutorial_WaitForSecondContinentUnlocked_1 {
		get {
			return i.Get("Tutorial_WaitForSecondContinentUnlocked_1");
		}
	}
	
	public static string Tutorial_GiveBossInformation_1 {
		get {
			return i.Get("Tutorial_GiveBossInformation_1");
		}
	}
	
	public static string Tutorial_ShowItemBuySell_5 {
		get {
			return i.Get("Tutorial_ShowItemBuySell_5");
		}
	}
	
	public static string Tutorial_ShowItemBuySell_4 {
		get {
			return i.Get("Tutorial_ShowItemBuySell_4");
		}
	}
	
	public static string Tutorial_ShowItemBuySell_3 {
		get {
			return i.Get("Tutorial_ShowItemBuySell_3");
		}
	}
	
	public static string Tutorial_ShowItemBuySell_1 {
		get {
			return i.Get("Tutorial_ShowItemBuySell_1");
		}
	}
	
	public static string Tutorial_WaitForBossFight_1 {
		get {
			return i.Get("Tutorial_WaitForBossFight_1");
		}
	}
	
	public static string Tutorial_ClaimAchievementReward_2 {
		get {
			return i.Get("Tutorial_ClaimAchievementReward_2");
		}
	}
	
	public static string Tutorial_ClaimAchievementReward_1 {
		get {
			return i.Get("Tutorial_ClaimAchievementReward_1");
		}
	}
	
	/// <summary>
	/// The RecruitAHero steps are split up, with _4 and _3 here and _2 declared much later among
	/// the Settings keys. Each step still reads only its own literal, so their positions in the
	/// file do not matter.
	/// </summary>
	public static string Tutorial_RecruitAHero_4 {
		get {
			return i.Get("Tutorial_RecruitAHero_4");
		}
	}
	
	public static string Tutorial_RecruitAHero_3 {
		get {
			return i.Get("Tutorial_RecruitAHero_3");
		}
	}
	
	public static string MainMenu_DailyRewards {
		get {
			return i.Get("MainMenu_DailyRewards");
		}
	}
	
	public static string MainMenu_DailyRewards_Collect {
		get {
			return i.Get("MainMenu_DailyRewards_Collect");
		}
	}
	
	public static string Common_Character {
		get {
			return i.Get("Common_Character");
		}
	}
	
	/// <summary>
	/// The InformationScreen keys differ in letter case at the prefix. This one and most others use
	/// InformationScreen, while Informationscreen_NotEnoughGold and Informationscreen_YES use a
	/// lowercase s. Each literal is copied from its own property name, so the casing i.Get receives
	/// follows that name exactly.
	/// </summary>
	public static string InformationScreen_NotEnoughEnergy {
		get {
			return i.Get("InformationScreen_NotEnoughEnergy");
		}
	}
	
	public static string InformationScreen_Buy50Energy {
		get {
			return i.Get("InformationScreen_Buy50Energy");
		}
	}
	
	public static string InformationScreen_RefillEnergy {
		get {
			return i.Get("InformationScreen_RefillEnergy");
		}
	}
	
	public static string Informationscreen_NotEnoughGold {
		get {
			return i.Get("Informationscreen_NotEnoughGold");
		}
	}
	
	public static string InformationScreen_BuyGold {
		get {
			return i.Get("InformationScreen_BuyGold");
		}
	}
	
	public static string InformationScreen_NoThanks {
		get {
			return i.Get("InformationScreen_NoThanks");
		}
	}
	
	public static string InformationScreen_SkipTutorialQuestion {
		get {
			return i.Get("InformationScreen_SkipTutorialQuestion");
		}
	}
	
	public static string VersusScreen_WaitingForOpponent {
		get {
			return i.Get("VersusScreen_WaitingForOpponent");
		}
	}
	
	public static string VersusScreen_TimeInQueue {
		get {
			return i.Get("VersusScreen_TimeInQueue");
		}
	}
	
	public static string LegendaryTeam_Enemy_Team {
		get {
			return i.Get("LegendaryTeam_Enemy_Team");
		}
	}
	
	public static string Game_SurrenderQuestion {
		get {
			return i.Get("Game_SurrenderQuestion");
		}
	}
	
	/// <summary>
	/// Informationscreen_YES and InformationScreen_NO are a pair with different prefix casing, so
	/// they are two strings that differ before the underscore as well as after it. Code that builds
	/// one key from the other by swapping YES and NO would not produce either literal here.
	/// </summary>
	public static string Informationscreen_YES {
		get {
			return i.Get("Informationscreen_YES");
		}
	}
	
	public static string InformationScreen_NO {
		get {
			return i.Get("InformationScreen_NO");
		}
	}
	
	public static string InformationScreen_NotEnoughCrystal {
		get {
			return i.Get("InformationScreen_NotEnoughCrystal");
		}
	}
	
	public static string InformationScreen_BuyCrystal {
		get {
			return i.Get("InformationScreen_BuyCrystal");
		}
	}
	
	public static string Request_RequestEnergy {
		get {
			return i.Get("Request_RequestEnergy");
		}
	}
	
	public static string Request_RequestEnergyDesc {
		get {
			return i.Get("Request_RequestEnergyDesc");
		}
	}
	
	public static string Request_SendEnergy {
		get {
			return i.Get("Request_SendEnergy");
		}
	}
	
	public static string Request_SendEnergyDesc {
		get {
			return i.Get("Request_SendEnergyDesc");
		}
	}
	
	/// <summary>
	/// These two keys are all uppercase, unlike the Prefix_Name style around them, and the literal
	/// keeps that casing. Like every other getter, they do nothing beyond the single i.Get call.
	/// </summary>
	public static string SELECT_ALL {
		get {
			return i.Get("SELECT_ALL");
		}
	}
	
	public static string DESELECT_ALL {
		get {
			return i.Get("DESELECT_ALL");
		}
	}
	
	public static string Common_SendGift {
		get {
			return i.Get("Common_SendGift");
		}
	}
	
	public static string Facebook_Other_Friends {
		get {
			return i.Get("Facebook_Other_Friends");
		}
	}
	
	public static string Log_Username {
		get {
			return i.Get("Log_Username");
		}
	}
	
	public static string Game_ClaimRewards {
		get {
			return i.Get("Game_ClaimRewards");
		}
	}
	
	public static string Request_InviteFriend {
		get {
			return i.Get("Request_InviteFriend");
		}
	}
	
	public static string Request_InviteFriendDesc {
		get {
			return i.Get("Request_InviteFriendDesc");
		}
	}
	
	/// <summary>
	/// The Loading_1 to Loading_4 keys are fixed properties, not an indexed list. A caller that
	/// wants the nth entry has to map n to one of these four properties itself, because this class
	/// takes no index.
	/// </summary>
	public static string Loading_1 {
		get {
			return i.Get("Loading_1");
		}
	}
	
	public static string Loading_2 {
		get {
			return i.Get("Loading_2");
		}
	}
	
	public static string Loading_3 {
		get {
			return i.Get("Loading_3");
		}
	}
	
	public static string Loading_4 {
		get {
			return i.Get("Loading_4");
		}
	}
	
	/// <summary>
	/// The credits_ keys are lowercase, and that is what is passed. credits_special_2 comes right
	/// after this block, but credits_special_1 is declared further down, next to the
	/// Tutorial_RecruitAHero_2 getter.
	/// </summary>
	public static string credits_crystal_1 {
		get {
			return i.Get("credits_crystal_1");
		}
	}
	
	public static string credits_crystal_2 {
		get {
			return i.Get("credits_crystal_2");
		}
	}
	
	public static string credits_crystal_3 {
		get {
			return i.Get("credits_crystal_3");
		}
	}
	
	public static string credits_crystal_4 {
		get {
			return i.Get("credits_crystal_4");
		}
	}
	
	public static string credits_crystal_5 {
		get {
			return i.Get("credits_crystal_5");
		}
	}
	
	public static string credits_crystal_6 {
		get {
			return i.Get("credits_crystal_6");
		}
	}
	
	public static string credits_special_2 {
		get {
			return i.Get("credits_special_2");
		}
	}
	
	/// <summary>
	/// The 5K keys come in easily confused spellings, each passed exactly as named.
	/// Achievement_Spend5KGold and Achievement_Spend5K_Gold are two different strings, one with an
	/// underscore after 5K. Achievement_Spend5KCrystale and Achievement_Spend5KCrystaleDesc use the
	/// Crystale spelling. When choosing one, compare the full literal rather than the apparent
	/// meaning.
	/// </summary>
	public static string Achievement_Spend5KGold {
		get {
			return i.Get("Achievement_Spend5KGold");
		}
	}
	
	public static string Achievement_Spend5KCrystaleDesc {
		get {
			return i.Get("Achievement_Spend5KCrystaleDesc");
		}
	}
	
	/// <summary>
	/// The Connected and NotConnected getters, like the On and Off pair below, are independent.
	/// Neither looks at any setting or connection state, so the caller decides which one to read.
	/// </summary>
	public static string Settings_Facebook_Connected {
		get {
			return i.Get("Settings_Facebook_Connected");
		}
	}
	
	public static string Settings_Facebook_NotConnected {
		get {
			return i.Get("Settings_Facebook_NotConnected");
		}
	}
	
	public static string Settings_Notifications_On {
		get {
			return i.Get("Settings_Notifications_On");
		}
	}
	
	public static string Settings_Notifications_Off {
		get {
			return i.Get("Settings_Notifications_Off");
		}
	}
	
	public static string Settings_Invite_Friends {
		get {
			return i.Get("Settings_Invite_Friends");
		}
	}
	
	public static string Settings_Delete_Your_Account {
		get {
			return i.Get("Settings_Delete_Your_Account");
		}
	}
	
	public static string Settings_Notifications {
		get {
			return i.Get("Settings_Notifications");
		}
	}
	
	public static string Settings_Credits {
		get {
			return i.Get("Settings_Credits");
		}
	}
	
	public static string Tutorial_RecruitAHero_2 {
		get {
			return i.Get("Tutorial_RecruitAHero_2");
		}
	}
	
	public static string credits_special_1 {
		get {
			return i.Get("credits_special_1");
		}
	}
	
	public static string Facebook_ShareOnWall_BeatAStage {
		get {
			return i.Get("Facebook_ShareOnWall_BeatAStage");
		}
	}
	
	public static string Account_Delete {
		get {
			return i.Get("Account_Delete");
		}
	}
	
	public static string OnlineOffline_Go_Online {
		get {
			return i.Get("OnlineOffline_Go_Online");
		}
	}
	
	public static string Facebook_NoMessage {
		get {
			return i.Get("Facebook_NoMessage");
		}
	}
	
	public static string Settings_Delete_Your_Account_Successful {
		get {
			return i.Get("Settings_Delete_Your_Account_Successful");
		}
	}
	
	/// <summary>
	/// This key and Settings_Delete_Your_Account_Unsuccessful, declared a few properties below,
	/// differ only in the case of one letter (UnSuccessful versus Unsuccessful). They are two
	/// properties passing two different literals. Which one a caller reads decides which string
	/// reaches i.Get.
	/// </summary>
	public static string Settings_Delete_Your_Account_UnSuccessful {
		get {
			return i.Get("Settings_Delete_Your_Account_UnSuccessful");
		}
	}
	
	public static string Facebook_Me {
		get {
			return i.Get("Facebook_Me");
		}
	}
	
	public static string Settings_Delete_Your_Account_Unsuccessful {
		get {
			return i.Get("Settings_Delete_Your_Account_Unsuccessful");
		}
	}
	
	public static string Delete_Account_Email {
		get {
			return i.Get("Delete_Account_Email");
		}
	}
	
	public static string Achievement_Spend5KCrystale {
		get {
			return i.Get("Achievement_Spend5KCrystale");
		}
	}
	
	public static string Achievement_Spend5KGoldDesc {
		get {
			return i.Get("Achievement_Spend5KGoldDesc");
		}
	}
	
	public static string Achievement_Spend5K_Gold {
		get {
			return i.Get("Achievement_Spend5K_Gold");
		}
	}
	
	public static string Settings_Delete_Your_FacebookAccount_Successful {
		get {
			return i.Get("Settings_Delete_Your_FacebookAccount_Successful");
		}
	}
	
	public static string Login_Register_Accept_Terms_Service {
		get {
			return i.Get("Login_Register_Accept_Terms_Service");
		}
	}
	
	public static string Login_Register_Please_Accept_Terms {
		get {
			return i.Get("Login_Register_Please_Accept_Terms");
		}
	}
	
	public static string Facebook_Messages {
		get {
			return i.Get("Facebook_Messages");
		}
	}
	
	public static string Facebook_Friends {
		get {
			return i.Get("Facebook_Friends");
		}
	}
	
	public static string Request_Claim {
		get {
			return i.Get("Request_Claim");
		}
	}
	
	public static string Request_Claim_Desc {
		get {
			return i.Get("Request_Claim_Desc");
		}
	}
	
	public static string Request_Accept {
		get {
			return i.Get("Request_Accept");
		}
	}
	
	public static string Request_Accept_Desc {
		get {
			return i.Get("Request_Accept_Desc");
		}
	}
	
	public static string Settings_Facebook_Connect_First {
		get {
			return i.Get("Settings_Facebook_Connect_First");
		}
	}
	
	public static string LogOut_Offline_Error {
		get {
			return i.Get("LogOut_Offline_Error");
		}
	}
	
	public static string EnteringScene_LoadingTip_2 {
		get {
			return i.Get("EnteringScene_LoadingTip_2");
		}
	}
	
	public static string EnteringScene_LoadingTip_3 {
		get {
			return i.Get("EnteringScene_LoadingTip_3");
		}
	}
	
	public static string Facebook_Success_Send_Request {
		get {
			return i.Get("Facebook_Success_Send_Request");
		}
	}
	
	/// <summary>
	/// The PanRate keys form a set of five: Vote_Us, Message, Yes_Vote, No_Vote and
	/// Remind_Me_Later. Any grouping into one prompt happens in the caller; here each is an
	/// independent read.
	/// </summary>
	public static string PanRate_Vote_Us {
		get {
			return i.Get("PanRate_Vote_Us");
		}
	}
	
	public static string PanRate_Message {
		get {
			return i.Get("PanRate_Message");
		}
	}
	
	public static string PanRate_Yes_Vote {
		get {
			return i.Get("PanRate_Yes_Vote");
		}
	}
	
	public static string PanRate_No_Vote {
		get {
			return i.Get("PanRate_No_Vote");
		}
	}
	
	public static string PanRate_Remind_Me_Later {
		get {
			return i.Get("PanRate_Remind_Me_Later");
		}
	}
	
	public static string Facebook_Send_Request_Success {
		get {
			return i.Get("Facebook_Send_Request_Success");
		}
	}
	
	public static string Facebook_Request_Add_Energy_Success {
		get {
			return i.Get("Facebook_Request_Add_Energy_Success");
		}
	}
	
	public static string Facebook_Request_More_Enough_Energy {
		get {
			return i.Get("Facebook_Request_More_Enough_Energy");
		}
	}
	
	public static string InformationScreen_FeedbackFailed {
		get {
			return i.Get("InformationScreen_FeedbackFailed");
		}
	}
	
	public static string MainMap_Enter_Eternal_Fight {
		get {
			return i.Get("MainMap_Enter_Eternal_Fight");
		}
	}
	
	public static string MainMap_Eternal_Fight_Desc {
		get {
			return i.Get("MainMap_Eternal_Fight_Desc");
		}
	}
	
	public static string Achievement_Spend1KCrystal {
		get {
			return i.Get("Achievement_Spend1KCrystal");
		}
	}
	
	public static string Achievement_Spend1KCrystalDesc {
		get {
			return i.Get("Achievement_Spend1KCrystalDesc");
		}
	}
	
	public static string Facebook_Send_Request_Failed {
		get {
			return i.Get("Facebook_Send_Request_Failed");
		}
	}
	
	public static string InformationScreen_UserFacebookEmailAlreadyRegistered {
		get {
			return i.Get("InformationScreen_UserFacebookEmailAlreadyRegistered");
		}
	}
	
	/// <summary>
	/// The Convert keys come in pairs such as ConvertToPlatformSuccess and ConvertToPlatformFailed.
	/// The getters hold no outcome themselves; a caller that knows the result chooses which
	/// property to read.
	/// </summary>
	public static string InformationScreen_ConvertToPlatformSuccess {
		get {
			return i.Get("InformationScreen_ConvertToPlatformSuccess");
		}
	}
	
	public static string InformationScreen_ConvertToPlatformFailed {
		get {
			return i.Get("InformationScreen_ConvertToPlatformFailed");
		}
	}
	
	public static string InformationScreen_ConvertToAccountSuccess {
		get {
			return i.Get("InformationScreen_ConvertToAccountSuccess");
		}
	}
	
	public static string InformationScreen_AlreadyRegisteredWithFacebook {
		get {
			return i.Get("InformationScreen_AlreadyRegisteredWithFacebook");
		}
	}
	
	public static string Settings_Convert_Standalone {
		get {
			return i.Get("Settings_Convert_Standalone");
		}
	}
	
	public static string Account_Convert {
		get {
			return i.Get("Account_Convert");
		}
	}
	
	public static string InformationScreen_InvalidPlatformType {
		get {
			return i.Get("InformationScreen_InvalidPlatformType");
		}
	}
	
	public static string MainMenu_FacebookRequests_Convert_Your_Account_Facebook {
		get {
			return i.Get("MainMenu_FacebookRequests_Convert_Your_Account_Facebook");
		}
	}
	
	public static string Consul_Coming_Soon {
		get {
			return i.Get("Consul_Coming_Soon");
		}
	}
	
	/// <summary>
	/// There are four VersionCheck text keys, each with a _Desc partner where one exists, plus
	/// GoToStore and Continue. No version values are compared here; a caller does any checking and
	/// only reads the matching property afterwards.
	/// </summary>
	public static string VersionCheck_MustDownload {
		get {
			return i.Get("VersionCheck_MustDownload");
		}
	}
	
	public static string VersionCheck_RequiredDownload {
		get {
			return i.Get("VersionCheck_RequiredDownload");
		}
	}
	
	public static string VersionCheck_MustDownload_Desc {
		get {
			return i.Get("VersionCheck_MustDownload_Desc");
		}
	}
	
	public static string VersionCheck_RequiredDownload_Desc {
		get {
			return i.Get("VersionCheck_RequiredDownload_Desc");
		}
	}
	
	public static string VersionCheck_GoToStore {
		get {
			return i.Get("VersionCheck_GoToStore");
		}
	}
	
	public static string VersionCheck_Continue {
		get {
			return i.Get("VersionCheck_Continue");
		}
	}
	
	public static string InformationScreen_CANCEL {
		get {
			return i.Get("InformationScreen_CANCEL");
		}
	}
	
	public static string InformationScreen_SimultaneousLogin {
		get {
			return i.Get("InformationScreen_SimultaneousLogin");
		}
	}
	
	public static string InformationScreen_Buy_Energy {
		get {
			return i.Get("InformationScreen_Buy_Energy");
		}
	}
	
	public static string Facebook_Gifts {
		get {
			return i.Get("Facebook_Gifts");
		}
	}
	
	public static string Inbox_New_Message {
		get {
			return i.Get("Inbox_New_Message");
		}
	}
	
	public static string Inbox_Sender {
		get {
			return i.Get("Inbox_Sender");
		}
	}
	
	public static string Inbox_Read {
		get {
			return i.Get("Inbox_Read");
		}
	}
	
	public static string Inbox_SentAt {
		get {
			return i.Get("Inbox_SentAt");
		}
	}
	
	public static string Loading_Downloading_Content_Packages {
		get {
			return i.Get("Loading_Downloading_Content_Packages");
		}
	}
	
	/// <summary>
	/// Controller_Hero1 to Hero4 and Controller_Skill1 to Skill5 are fixed per-slot keys, not a
	/// range derived from a count. Reaching slot 5 of the hero set or slot 6 of the skill set needs
	/// a new property.
	/// </summary>
	public static string Controller_Hero1 {
		get {
			return i.Get("Controller_Hero1");
		}
	}
	
	public static string Controller_Hero2 {
		get {
			return i.Get("Controller_Hero2");
		}
	}
	
	public static string Controller_Hero3 {
		get {
			return i.Get("Controller_Hero3");
		}
	}
	
	public static string Controller_Hero4 {
		get {
			return i.Get("Controller_Hero4");
		}
	}
	
	/// <summary>
	/// The key ends in two underscores, exactly as the property name does, and both are part of the
	/// string passed to i.Get.
	/// </summary>
	public static string Controller_ChangeHero__ {
		get {
			return i.Get("Controller_ChangeHero__");
		}
	}
	
	public static string Controller_Skill1 {
		get {
			return i.Get("Controller_Skill1");
		}
	}
	
	public static string Controller_Skill2 {
		get {
			return i.Get("Controller_Skill2");
		}
	}
	
	public static string Controller_Skill3 {
		get {
			return i.Get("Controller_Skill3");
		}
	}
	
	public static string Controller_Skill4 {
		get {
			return i.Get("Controller_Skill4");
		}
	}
	
	public static string Controller_Skill5 {
		get {
			return i.Get("Controller_Skill5");
		}
	}
	
	public static string Loading_Loading_Content_Packages {
		get {
			return i.Get("Loading_Loading_Content_Packages");
		}
	}
	
	public static string Loading_Downloading_Completed_Successfully {
		get {
			return i.Get("Loading_Downloading_Completed_Successfully");
		}
	}
	
	public static string Request_AskForHelp {
		get {
			return i.Get("Request_AskForHelp");
		}
	}
	
	public static string Request_EnergyFrom {
		get {
			return i.Get("Request_EnergyFrom");
		}
	}
	
	public static string Facebook_Request_Sent_Energy_Success {
		get {
			return i.Get("Facebook_Request_Sent_Energy_Success");
		}
	}
	
	public static string Messages_Claim_Rewards {
		get {
			return i.Get("Messages_Claim_Rewards");
		}
	}
	
	public static string Facebook_Request_Sent_Energy_Failed {
		get {
			return i.Get("Facebook_Request_Sent_Energy_Failed");
		}
	}
	
	public static string Game_Crystals {
		get {
			return i.Get("Game_Crystals");
		}
	}
	
	public static string Game_Energy {
		get {
			return i.Get("Game_Energy");
		}
	}
	
	public static string InformationScreen_NoOffer {
		get {
			return i.Get("InformationScreen_NoOffer");
		}
	}
	
	/// <summary>
	/// This key keeps the casing Adsales with a lowercase s, taken from the property name. The same
	/// rule applies as for the Informationscreen keys above.
	/// </summary>
	public static string Adsales_Get_Reward_Energy {
		get {
			return i.Get("Adsales_Get_Reward_Energy");
		}
	}
	
	public static string Store_FreeFund {
		get {
			return i.Get("Store_FreeFund");
		}
	}
	
	public static string InformationScreen_AskForHelp {
		get {
			return i.Get("InformationScreen_AskForHelp");
		}
	}
	
	public static string InformationScreen_WatchAVideo {
		get {
			return i.Get("InformationScreen_WatchAVideo");
		}
	}
	
	public static string Store_FreeCrystals {
		get {
			return i.Get("Store_FreeCrystals");
		}
	}
	
	public static string Game_Survival {
		get {
			return i.Get("Game_Survival");
		}
	}
	
	public static string Login_Register_as_Guest {
		get {
			return i.Get("Login_Register_as_Guest");
		}
	}
	
	public static string Eternal_WarningDescription {
		get {
			return i.Get("Eternal_WarningDescription");
		}
	}
	
	/// <summary>
	/// The key keeps the spelling Avaible exactly as the property name has it. A caller has to use
	/// this property name, and the literal must change together with it if either is edited.
	/// </summary>
	public static string InformationScreen_FacebookNotAvaible {
		get {
			return i.Get("InformationScreen_FacebookNotAvaible");
		}
	}
	
	/// <summary>
	/// The Title and Description getters return text only. No difficulty value is chosen, stored or
	/// checked here, and each call simply forwards its fixed key.
	/// </summary>
	public static string Eternal_DifficultySelection_Title {
		get {
			return i.Get("Eternal_DifficultySelection_Title");
		}
	}
	
	public static string Eternal_DifficultySelection_Description {
		get {
			return i.Get("Eternal_DifficultySelection_Description");
		}
	}
}

/*
 * Exposes read-only static string properties on Loc. Each one passes its own name, as a string
 * literal, to i.Get and returns the result unchanged. The properties cover armor set names and
 * per-slot item names, time-unit words, and labels and messages for profile, messaging, gifting,
 * ranking, skills, vault, armory, settings and guild screens. No property keeps state or caches a
 * value, so every read makes a fresh i.Get call and the properties can be read in any order. Only
 * the literal decides which entry is fetched: renaming a property without editing its literal
 * fetches the same entry, and editing the literal alone fetches a different one.
 */
using UnityEngine;

public partial class Loc {

	/// <summary>
	/// The set-level key comes first, then one key per equipment slot in the order Neck, Weapon,
	/// Leg, Hand, Chest, Helmet. Every six-slot group in this class follows that order. Nothing in
	/// these getters depends on the order, so it only helps a reader find a slot.
	/// </summary>
	public static string Sinlord_Survival_Set_2 { get { return i.Get("Sinlord_Survival_Set_2"); } }
	/// <summary>
	/// Slot keys are built from the i_ prefix, a lower-case class word, a set word, Armor and the
	/// slot word, for example i_ + sinlord + Lich + Armor + Neck. The set-level key above uses an
	/// underscore-separated form with a number, so neither kind of key can be turned into the other
	/// by a simple string change.
	/// </summary>
	public static string i_sinlordLichArmorNeck { get { return i.Get("i_sinlordLichArmorNeck"); } }
	public static string i_sinlordLichArmorWeapon { get { return i.Get("i_sinlordLichArmorWeapon"); } }
	public static string i_sinlordLichArmorLeg { get { return i.Get("i_sinlordLichArmorLeg"); } }
	public static string i_sinlordLichArmorHand { get { return i.Get("i_sinlordLichArmorHand"); } }
	public static string i_sinlordLichArmorChest { get { return i.Get("i_sinlordLichArmorChest"); } }
	public static string i_sinlordLichArmorHelmet { get { return i.Get("i_sinlordLichArmorHelmet"); } }

	/// <summary>
	/// The numbered survival keys do not follow file order: Wizard set 1 comes after Sinlord set 2.
	/// Each getter carries its number in its own literal, so moving a block never changes what it
	/// fetches.
	/// </summary>
	public static string Wizard_Survival_Set_1 { get { return i.Get("Wizard_Survival_Set_1"); } }
	public static string i_wizardMushroomArmorNeck { get { return i.Get("i_wizardMushroomArmorNeck"); } }
	public static string i_wizardMushroomArmorWeapon { get { return i.Get("i_wizardMushroomArmorWeapon"); } }
	public static string i_wizardMushroomArmorLeg { get { return i.Get("i_wizardMushroomArmorLeg"); } }
	public static string i_wizardMushroomArmorHand { get { return i.Get("i_wizardMushroomArmorHand"); } }
	public static string i_wizardMushroomArmorChest { get { return i.Get("i_wizardMushroomArmorChest"); } }
	public static string i_wizardMushroomArmorHelmet { get { return i.Get("i_wizardMushroomArmorHelmet"); } }

	/// <summary>
	/// Same shape as the block above. The set-level key carries the number 2 and a capitalised
	/// class word, while the slot keys carry the set word Zeus and a lower-case class word. The two
	/// kinds of key share no token written the same way.
	/// </summary>
	public static string Wizard_Survival_Set_2 { get { return i.Get("Wizard_Survival_Set_2"); } }
	public static string i_wizardZeusArmorNeck { get { return i.Get("i_wizardZeusArmorNeck"); } }
	public static string i_wizardZeusArmorWeapon { get { return i.Get("i_wizardZeusArmorWeapon"); } }
	public static string i_wizardZeusArmorLeg { get { return i.Get("i_wizardZeusArmorLeg"); } }
	public static string i_wizardZeusArmorHand { get { return i.Get("i_wizardZeusArmorHand"); } }
	public static string i_wizardZeusArmorChest { get { return i.Get("i_wizardZeusArmorChest"); } }
	public static string i_wizardZeusArmorHelmet { get { return i.Get("i_wizardZeusArmorHelmet"); } }

	/// <summary>
	/// Singular and plural units have separate keys: Game_Day and Game_Days, and the same for Week,
	/// Hour and Minute. The getters take no count, so the choice between Game_Day for a value of 1
	/// and Game_Days for a value of 3 is made wherever these are read. Seconds have only the
	/// Game_FewSeconds key, with no singular and plural pair.
	/// </summary>
	public static string Game_Days { get { return i.Get("Game_Days"); } }
	public static string Game_Weeks { get { return i.Get("Game_Weeks"); } }
	public static string Game_Hours { get { return i.Get("Game_Hours"); } }
	public static string Game_Minutes { get { return i.Get("Game_Minutes"); } }
	public static string Game_FewSeconds { get { return i.Get("Game_FewSeconds"); } }
	/// <summary>
	/// A separate key from the unit words. This getter takes no number or unit, so joining a count,
	/// a unit and this text is done by the caller.
	/// </summary>
	public static string Game_TimeAgo { get { return i.Get("Game_TimeAgo"); } }
	public static string Game_Day { get { return i.Get("Game_Day"); } }
	public static string Game_Week { get { return i.Get("Game_Week"); } }
	public static string Game_Hour { get { return i.Get("Game_Hour"); } }
	public static string Game_Minute { get { return i.Get("Game_Minute"); } }

	/// <summary>
	/// The two outcome labels are fetched independently. Reading one never triggers a lookup of the
	/// other.
	/// </summary>
	public static string ActivityTab_Defeated { get { return i.Get("ActivityTab_Defeated"); } }
	public static string ActivityTab_Won { get { return i.Get("ActivityTab_Won"); } }

	/// <summary>
	/// A single message key with no arguments. Any limit value or count shown near this text comes
	/// from elsewhere, not from this getter.
	/// </summary>
	public static string InformationScreen_DuelAttackLimitReached { get { return i.Get("InformationScreen_DuelAttackLimitReached"); } }

	/// <summary>
	/// PvP set 3 runs through eight classes in a row: Assassin, Gladiator, Hunter, Monk, Paladin,
	/// Priest, Sinlord and Wizard. Each class has one set-level getter followed by six slot
	/// getters, 56 getters in all. Every slot key uses the set word Darkness.
	/// </summary>
	public static string Assassin_PvP_Set_3 { get { return i.Get("Assassin_PvP_Set_3"); } }
	public static string i_assassinDarknessArmorNeck { get { return i.Get("i_assassinDarknessArmorNeck"); } }
	public static string i_assassinDarknessArmorWeapon { get { return i.Get("i_assassinDarknessArmorWeapon"); } }
	public static string i_assassinDarknessArmorLeg { get { return i.Get("i_assassinDarknessArmorLeg"); } }
	public static string i_assassinDarknessArmorHand { get { return i.Get("i_assassinDarknessArmorHand"); } }
	public static string i_assassinDarknessArmorChest { get { return i.Get("i_assassinDarknessArmorChest"); } }
	public static string i_assassinDarknessArmorHelmet { get { return i.Get("i_assassinDarknessArmorHelmet"); } }
	/// <summary>
	/// Each class block stands on its own, since no getter is generated or shared. Adding a class
	/// to this set means writing one set-level getter and six slot getters by hand, with literals
	/// that match the entries to be fetched.
	/// </summary>
	public static string Gladiator_PvP_Set_3 { get { return i.Get("Gladiator_PvP_Set_3"); } }
	public static string i_gladiatorDarknessArmorNeck { get { return i.Get("i_gladiatorDarknessArmorNeck"); } }
	public static string i_gladiatorDarknessArmorWeapon { get { return i.Get("i_gladiatorDarknessArmorWeapon"); } }
	public static string i_gladiatorDarknessArmorLeg { get { return i.Get("i_gladiatorDarknessArmorLeg"); } }
	public static string i_gladiatorDarknessArmorHand { get { return i.Get("i_gladiatorDarknessArmorHand"); } }
	public static string i_gladiatorDarknessArmorChest { get { return i.Get("i_gladiatorDarknessArmorChest"); } }
	public static string i_gladiatorDarknessArmorHelmet { get { return i.Get("i_gladiatorDarknessArmorHelmet"); } }
	public static string Hunter_PvP_Set_3 { get { return i.Get("Hunter_PvP_Set_3"); } }
	public static string i_hunterDarknessArmorNeck { get { return i.Get("i_hunterDarknessArmorNeck"); } }
	public static string i_hunterDarknessArmorWeapon { get { return i.Get("i_hunterDarknessArmorWeapon"); } }
	public static string i_hunterDarknessArmorLeg { get { return i.Get("i_hunterDarknessArmorLeg"); } }
	public static string i_hunterDarknessArmorHand { get { return i.Get("i_hunterDarknessArmorHand"); } }
	public static string i_hunterDarknessArmorChest { get { return i.Get("i_hunterDarknessArmorChest"); } }
	public static string i_hunterDarknessArmorHelmet { get { return i.Get("i_hunterDarknessArmorHelmet"); } }
	/// <summary>
	/// As in the other blocks, the set-level key capitalises the class word (Monk) and the slot
	/// keys lower-case it (monk). Each literal is passed to i.Get exactly as written.
	/// </summary>
	public static string Monk_PvP_Set_3 { get { return i.Get("Monk_PvP_Set_3"); } }
	public static string i_monkDarknessArmorNeck { get { return i.Get("i_monkDarknessArmorNeck"); } }
	public static string i_monkDarknessArmorWeapon { get { return i.Get("i_monkDarknessArmorWeapon"); } }
	public static string i_monkDarknessArmorLeg { get { return i.Get("i_monkDarknessArmorLeg"); } }
	public static string i_monkDarknessArmorHand { get { return i.Get("i_monkDarknessArmorHand"); } }
	public static string i_monkDarknessArmorChest { get { return i.Get("i_monkDarknessArmorChest"); } }
	public static string i_monkDarknessArmorHelmet { get { return i.Get("i_monkDarknessArmorHelmet"); } }
	public static string Paladin_PvP_Set_3 { get { return i.Get("Paladin_PvP_Set_3"); } }
	public static string i_paladinDarknessArmorNeck { get { return i.Get("i_paladinDarknessArmorNeck"); } }
	public static string i_paladinDarknessArmorWeapon { get { return i.Get("i_paladinDarknessArmorWeapon"); } }
	public static string i_paladinDarknessArmorLeg { get { return i.Get("i_paladinDarknessArmorLeg"); } }
	public static string i_paladinDarknessArmorHand { get { return i.Get("i_paladinDarknessArmorHand"); } }
	public static string i_paladinDarknessArmorChest { get { return i.Get("i_paladinDarknessArmorChest"); } }
	public static string i_paladinDarknessArmorHelmet { get { return i.Get("i_paladinDarknessArmorHelmet"); } }
	public static string Priest_PvP_Set_3 { get { return i.Get("Priest_PvP_Set_3"); } }
	public static string i_priestDarknessArmorNeck { get { return i.Get("i_priestDarknessArmorNeck"); } }
	public static string i_priestDarknessArmorWeapon { get { return i.Get("i_priestDarknessArmorWeapon"); } }
	public static string i_priestDarknessArmorLeg { get { return i.Get("i_priestDarknessArmorLeg"); } }
	public static string i_priestDarknessArmorHand { get { return i.Get("i_priestDarknessArmorHand"); } }
	public static string i_priestDarknessArmorChest { get { return i.Get("i_priestDarknessArmorChest"); } }
	public static string i_priestDarknessArmorHelmet { get { return i.Get("i_priestDarknessArmorHelmet"); } }
	/// <summary>
	/// Sinlord has a getter here for PvP set 3, next to the survival set 2 block at the top of the
	/// class. Because every literal holds its own set type and number, the two blocks cannot
	/// collide.
	/// </summary>
	public static string Sinlord_PvP_Set_3 { get { return i.Get("Sinlord_PvP_Set_3"); } }
	public static string i_sinlordDarknessArmorNeck { get { return i.Get("i_sinlordDarknessArmorNeck"); } }
	public static string i_sinlordDarknessArmorWeapon { get { return i.Get("i_sinlordDarknessArmorWeapon"); } }
	public static string i_sinlordDarknessArmorLeg { get { return i.Get("i_sinlordDarknessArmorLeg"); } }
	public static string i_sinlordDarknessArmorHand { get { return i.Get("i_sinlordDarknessArmorHand"); } }
	public static string i_sinlordDarknessArmorChest { get { return i.Get("i_sinlordDarknessArmorChest"); } }
	public static string i_sinlordDarknessArmorHelmet { get { return i.Get("i_sinlordDarknessArmorHelmet"); } }
	public static string Wizard_PvP_Set_3 { get { return i.Get("Wizard_PvP_Set_3"); } }
	public static string i_wizardDarknessArmorNeck { get { return i.Get("i_wizardDarknessArmorNeck"); } }
	public static string i_wizardDarknessArmorWeapon { get { return i.Get("i_wizardDarknessArmorWeapon"); } }
	public static string i_wizardDarknessArmorLeg { get { return i.Get("i_wizardDarknessArmorLeg"); } }
	public static string i_wizardDarknessArmorHand { get { return i.Get("i_wizardDarknessArmorHand"); } }
	public static string i_wizardDarknessArmorChest { get { return i.Get("i_wizardDarknessArmorChest"); } }
	public static string i_wizardDarknessArmorHelmet { get { return i.Get("i_wizardDarknessArmorHelmet"); } }
	/// <summary>
	/// The survival set 3 block mirrors the PvP set 3 block above class for class, with Skylight in
	/// place of Darkness in the slot keys. Editing one block leaves the other untouched, because no
	/// literal is shared between them.
	/// </summary>
	public static string Assassin_Survival_Set_3 { get { return i.Get("Assassin_Survival_Set_3"); } }
	public static string i_assassinSkylightArmorNeck { get { return i.Get("i_assassinSkylightArmorNeck"); } }
	public static string i_assassinSkylightArmorWeapon { get { return i.Get("i_assassinSkylightArmorWeapon"); } }
	public static string i_assassinSkylightArmorLeg { get { return i.Get("i_assassinSkylightArmorLeg"); } }
	public static string i_assassinSkylightArmorHand { get { return i.Get("i_assassinSkylightArmorHand"); } }
	public static string i_assassinSkylightArmorChest { get { return i.Get("i_assassinSkylightArmorChest"); } }
	public static string i_assassinSkylightArmorHelmet { get { return i.Get("i_assassinSkylightArmorHelmet"); } }
	public static string Gladiator_Survival_Set_3 { get { return i.Get("Gladiator_Survival_Set_3"); } }
	public static string i_gladiatorSkylightArmorNeck { get { return i.Get("i_gladiatorSkylightArmorNeck"); } }
	public static string i_gladiatorSkylightArmorWeapon { get { return i.Get("i_gladiatorSkylightArmorWeapon"); } }
	public static string i_gladiatorSkylightArmorLeg { get { return i.Get("i_gladiatorSkylightArmorLeg"); } }
	public static string i_gladiatorSkylightArmorHand { get { return i.Get("i_gladiatorSkylightArmorHand"); } }
	public static string i_gladiatorSkylightArmorChest { get { return i.Get("i_gladiatorSkylightArmorChest"); } }
	public static string i_gladiatorSkylightArmorHelmet { get { return i.Get("i_gladiatorSkylightArmorHelmet"); } }
	/// <summary>
	/// The slot order is the same as everywhere else. A slot getter added out of order would still
	/// work, because each lookup uses only its literal.
	/// </summary>
	public static string Hunter_Survival_Set_3 { get { return i.Get("Hunter_Survival_Set_3"); } }
	public static string i_hunterSkylightArmorNeck { get { return i.Get("i_hunterSkylightArmorNeck"); } }
	public static string i_hunterSkylightArmorWeapon { get { return i.Get("i_hunterSkylightArmorWeapon"); } }
	public static string i_hunterSkylightArmorLeg { get { return i.Get("i_hunterSkylightArmorLeg"); } }
	public static string i_hunterSkylightArmorHand { get { return i.Get("i_hunterSkylightArmorHand"); } }
	public static string i_hunterSkylightArmorChest { get { return i.Get("i_hunterSkylightArmorChest"); } }
	public static string i_hunterSkylightArmorHelmet { get { return i.Get("i_hunterSkylightArmorHelmet"); } }
	public static string Monk_Survival_Set_3 { get { return i.Get("Monk_Survival_Set_3"); } }
	public static string i_monkSkylightArmorNeck { get { return i.Get("i_monkSkylightArmorNeck"); } }
	public static string i_monkSkylightArmorWeapon { get { return i.Get("i_monkSkylightArmorWeapon"); } }
	public static string i_monkSkylightArmorLeg { get { return i.Get("i_monkSkylightArmorLeg"); } }
	public static string i_monkSkylightArmorHand { get { return i.Get("i_monkSkylightArmorHand"); } }
	public static string i_monkSkylightArmorChest { get { return i.Get("i_monkSkylightArmorChest"); } }
	public static string i_monkSkylightArmorHelmet { get { return i.Get("i_monkSkylightArmorHelmet"); } }
	public static string Paladin_Survival_Set_3 { get { return i.Get("Paladin_Survival_Set_3"); } }
	public static string i_paladinSkylightArmorNeck { get { return i.Get("i_paladinSkylightArmorNeck"); } }
	public static string i_paladinSkylightArmorWeapon { get { return i.Get("i_paladinSkylightArmorWeapon"); } }
	public static string i_paladinSkylightArmorLeg { get { return i.Get("i_paladinSkylightArmorLeg"); } }
	public static string i_paladinSkylightArmorHand { get { return i.Get("i_paladinSkylightArmorHand"); } }
	public static string i_paladinSkylightArmorChest { get { return i.Get("i_paladinSkylightArmorChest"); } }
	public static string i_paladinSkylightArmorHelmet { get { return i.Get("i_paladinSkylightArmorHelmet"); } }
	public static string Priest_Survival_Set_3 { get { return i.Get("Priest_Survival_Set_3"); } }
	public static string i_priestSkylightArmorNeck { get { return i.Get("i_priestSkylightArmorNeck"); } }
	public static string i_priestSkylightArmorWeapon { get { return i.Get("i_priestSkylightArmorWeapon"); } }
	public static string i_priestSkylightArmorLeg { get { return i.Get("i_priestSkylightArmorLeg"); } }
	public static string i_priestSkylightArmorHand { get { return i.Get("i_priestSkylightArmorHand"); } }
	public static string i_priestSkylightArmorChest { get { return i.Get("i_priestSkylightArmorChest"); } }
	public static string i_priestSkylightArmorHelmet { get { return i.Get("i_priestSkylightArmorHelmet"); } }
	/// <summary>
	/// Sinlord now has survival sets 2 and 3 in this class but no set 1. The getters cannot look up
	/// a set by number, so a caller must name the property directly.
	/// </summary>
	public static string Sinlord_Survival_Set_3 { get { return i.Get("Sinlord_Survival_Set_3"); } }
	public static string i_sinlordSkylightArmorNeck { get { return i.Get("i_sinlordSkylightArmorNeck"); } }
	public static string i_sinlordSkylightArmorWeapon { get { return i.Get("i_sinlordSkylightArmorWeapon"); } }
	public static string i_sinlordSkylightArmorLeg { get { return i.Get("i_sinlordSkylightArmorLeg"); } }
	public static string i_sinlordSkylightArmorHand { get { return i.Get("i_sinlordSkylightArmorHand"); } }
	public static string i_sinlordSkylightArmorChest { get { return i.Get("i_sinlordSkylightArmorChest"); } }
	public static string i_sinlordSkylightArmorHelmet { get { return i.Get("i_sinlordSkylightArmorHelmet"); } }
	/// <summary>
	/// Wizard is the only class here with survival sets 1, 2 and 3 all present. Each set has its
	/// own set word in the slot keys: Mushroom, Zeus and Skylight.
	/// </summary>
	public static string Wizard_Survival_Set_3 { get { return i.Get("Wizard_Survival_Set_3"); } }
	public static string i_wizardSkylightArmorNeck { get { return i.Get("i_wizardSkylightArmorNeck"); } }
	public static string i_wizardSkylightArmorWeapon { get { return i.Get("i_wizardSkylightArmorWeapon"); } }
	public static string i_wizardSkylightArmorLeg { get { return i.Get("i_wizardSkylightArmorLeg"); } }
	public static string i_wizardSkylightArmorHand { get { return i.Get("i_wizardSkylightArmorHand"); } }
	public static string i_wizardSkylightArmorChest { get { return i.Get("i_wizardSkylightArmorChest"); } }
	public static string i_wizardSkylightArmorHelmet { get { return i.Get("i_wizardSkylightArmorHelmet"); } }
	/// <summary>
	/// This group and the two after it (monk BloodHorn, paladin PharaohGuard) have only the six
	/// slot getters, with no set-level getter in this class. Code that reads a set name next to
	/// these items has no property here to read.
	/// </summary>
	public static string i_gladiatorAztecsArmorNeck { get { return i.Get("i_gladiatorAztecsArmorNeck"); } }
	public static string i_gladiatorAztecsArmorWeapon { get { return i.Get("i_gladiatorAztecsArmorWeapon"); } }
	public static string i_gladiatorAztecsArmorLeg { get { return i.Get("i_gladiatorAztecsArmorLeg"); } }
	public static string i_gladiatorAztecsArmorHand { get { return i.Get("i_gladiatorAztecsArmorHand"); } }
	public static string i_gladiatorAztecsArmorChest { get { return i.Get("i_gladiatorAztecsArmorChest"); } }
	public static string i_gladiatorAztecsArmorHelmet { get { return i.Get("i_gladiatorAztecsArmorHelmet"); } }
	/// <summary>
	/// Same six-slot layout, with the set word BloodHorn after the class word.
	/// </summary>
	public static string i_monkBloodHornArmorNeck { get { return i.Get("i_monkBloodHornArmorNeck"); } }
	public static string i_monkBloodHornArmorWeapon { get { return i.Get("i_monkBloodHornArmorWeapon"); } }
	public static string i_monkBloodHornArmorLeg { get { return i.Get("i_monkBloodHornArmorLeg"); } }
	public static string i_monkBloodHornArmorHand { get { return i.Get("i_monkBloodHornArmorHand"); } }
	public static string i_monkBloodHornArmorChest { get { return i.Get("i_monkBloodHornArmorChest"); } }
	public static string i_monkBloodHornArmorHelmet { get { return i.Get("i_monkBloodHornArmorHelmet"); } }
	/// <summary>
	/// Same six-slot layout. The set word is the two-word PharaohGuard, kept as one token in each
	/// literal.
	/// </summary>
	public static string i_paladinPharaohGuardArmorNeck { get { return i.Get("i_paladinPharaohGuardArmorNeck"); } }
	public static string i_paladinPharaohGuardArmorWeapon { get { return i.Get("i_paladinPharaohGuardArmorWeapon"); } }
	public static string i_paladinPharaohGuardArmorLeg { get { return i.Get("i_paladinPharaohGuardArmorLeg"); } }
	public static string i_paladinPharaohGuardArmorHand { get { return i.Get("i_paladinPharaohGuardArmorHand"); } }
	public static string i_paladinPharaohGuardArmorChest { get { return i.Get("i_paladinPharaohGuardArmorChest"); } }
	public static string i_paladinPharaohGuardArmorHelmet { get { return i.Get("i_paladinPharaohGuardArmorHelmet"); } }
	
	/// <summary>
	/// Only the key is sent to i.Get. No time value is passed, so any remaining-time figure shown
	/// with this text is supplied by the caller.
	/// </summary>
	public static string Wof_FreeSpin_RemainingTime { get { return i.Get("Wof_FreeSpin_RemainingTime"); } }

	/// <summary>
	/// A standalone message key. The getter takes no flag or argument, so it returns the same
	/// lookup no matter why rewards are off.
	/// </summary>
	public static string InformationScreen_AdVideoRewardsDisabled { get { return i.Get("InformationScreen_AdVideoRewardsDisabled"); } }

	/// <summary>
	/// Read like every other getter, with no argument. Any guest-specific data shown with it is not
	/// combined here.
	/// </summary>
	public static string Eternal_GuestDescription { get { return i.Get("Eternal_GuestDescription"); } }

	/// <summary>
	/// The call sends only the key, with no rank number. Anything the returned text leaves to be
	/// filled in is not filled in by this property.
	/// </summary>
	public static string Armory_ItemComparison_ReachRankXToBuy { get { return i.Get("Armory_ItemComparison_ReachRankXToBuy"); } }

	/// <summary>
	/// A confirmation text that sits apart from the compose warnings further down. Its key is on
	/// its own, so reading it does not depend on them.
	/// </summary>
	public static string MessageCompose_MessageSent { get { return i.Get("MessageCompose_MessageSent"); } }

	/// <summary>
	/// This key and InboxItem_GuildName_LonelyWarrior further down share the InboxItem_GuildName_
	/// prefix but are placed apart. Grouping by prefix is only a naming habit, and each lookup is
	/// independent.
	/// </summary>
	public static string InboxItem_GuildName_Moderator { get { return i.Get("InboxItem_GuildName_Moderator"); } }

	/// <summary>
	/// The literal is passed exactly as written, including the capital B that the InboxItem keys
	/// nearby do not have. Renaming it to match them would change the string handed to i.Get.
	/// </summary>
	public static string InBoxItem_LTName { get { return i.Get("InBoxItem_LTName"); } }

	/// <summary>
	/// The question and its follow-up confirmation are two independent keys. Showing one never
	/// fetches the other.
	/// </summary>
	public static string ReportSender_Question { get { return i.Get("ReportSender_Question"); } }
	public static string ReportSender_SenderReported { get { return i.Get("ReportSender_SenderReported"); } }

	/// <summary>
	/// Five separate compose messages: invalid username, missing recipient, missing subject,
	/// missing message and user not found. Which one applies is decided by whatever code reads
	/// them, not here.
	/// </summary>
	public static string MessageCompose_ValidUsernameWarning { get { return i.Get("MessageCompose_ValidUsernameWarning"); } }
	public static string MessageCompose_EnterRecipientWarning { get { return i.Get("MessageCompose_EnterRecipientWarning"); } }
	public static string MessageCompose_SubjectWarning { get { return i.Get("MessageCompose_SubjectWarning"); } }
	public static string MessageCompose_MessageWarning { get { return i.Get("MessageCompose_MessageWarning"); } }
	public static string MessageCompose_UserNotFound { get { return i.Get("MessageCompose_UserNotFound"); } }

	/// <summary>
	/// Only tips 4 and 5 have getters in this class. There is no indexed lookup, so code cannot
	/// loop over tip numbers through these properties and must name each one.
	/// </summary>
	public static string EnteringScene_LoadingTip_4 { get { return i.Get("EnteringScene_LoadingTip_4"); } }
	public static string EnteringScene_LoadingTip_5 { get { return i.Get("EnteringScene_LoadingTip_5"); } }

	public static string InboxItem_GuildName_LonelyWarrior { get { return i.Get("InboxItem_GuildName_LonelyWarrior"); } }


	/// <summary>
	/// Profile statistic labels. The getters return label text only, and the statistic values
	/// themselves come from elsewhere.
	/// </summary>
	public static string Profile_ScoreTotal { get { return i.Get("Profile_ScoreTotal"); } }
	public static string Profile_EnemiesKilled { get { return i.Get("Profile_EnemiesKilled"); } }
	public static string Profile_MaxDamageDealt { get { return i.Get("Profile_MaxDamageDealt"); } }
	public static string Profile_MostUsedSkill { get { return i.Get("Profile_MostUsedSkill"); } }
	public static string Profile_GamesPlayed { get { return i.Get("Profile_GamesPlayed"); } }
	public static string Profile_WinRate { get { return i.Get("Profile_WinRate"); } }
	public static string Profile_ConsecutiveWins { get { return i.Get("Profile_ConsecutiveWins"); } }
	public static string Profile_HighestRank { get { return i.Get("Profile_HighestRank"); } }
	/// <summary>
	/// A different key from Profile_HighestRank just above, so the label and the value text are
	/// fetched by two independent calls.
	/// </summary>
	public static string Profile_HighestRank_Value { get { return i.Get("Profile_HighestRank_Value"); } }

	/// <summary>
	/// Action labels for another player's profile. Each is a plain key lookup with no player
	/// argument.
	/// </summary>
	public static string Profile_Attack { get { return i.Get("Profile_Attack"); } }
	public static string Profile_SendMessage { get { return i.Get("Profile_SendMessage"); } }
	public static string Profile_InviteToGuild { get { return i.Get("Profile_InviteToGuild"); } }

	/// <summary>
	/// Uses the Block_ prefix instead of Profile_, though it sits near the profile actions.
	/// Placement here has no effect on the lookup.
	/// </summary>
	public static string Block_User { get { return i.Get("Block_User"); } }

	/// <summary>
	/// Left slide menu entries start here and continue in the groups below. Each group is separated
	/// only by blank lines, not by any code structure.
	/// </summary>
	public static string Left_Slide_Menu_GlobalChat { get { return i.Get("Left_Slide_Menu_GlobalChat"); } }
	public static string Left_Slide_Menu_Inbox { get { return i.Get("Left_Slide_Menu_Inbox"); } }

	public static string Left_Slide_Menu_Compose { get { return i.Get("Left_Slide_Menu_Compose"); } }
	/// <summary>
	/// The key literal matches the property name letter for letter. A rename of either one that is
	/// not applied to both, and to the entry it points at, changes or breaks what is fetched.
	/// </summary>
	public static string Left_Slide_Menu_Compose_Recepient { get { return i.Get("Left_Slide_Menu_Compose_Recepient"); } }
	public static string Left_Slide_Menu_Compose_Subject { get { return i.Get("Left_Slide_Menu_Compose_Subject"); } }
	public static string Left_Slide_Menu_Compose_Message { get { return i.Get("Left_Slide_Menu_Compose_Message"); } }
	public static string Left_Slide_Menu_Compose_Check { get { return i.Get("Left_Slide_Menu_Compose_Check"); } }
	/// <summary>
	/// Sits among the Left_Slide_Menu_Compose keys but uses the Common_ prefix. Other screens can
	/// read the same property and get the same lookup.
	/// </summary>
	public static string Common_Send { get { return i.Get("Common_Send"); } }
	public static string Left_Slide_Menu_Compose_Clear { get { return i.Get("Left_Slide_Menu_Compose_Clear"); } }

	/// <summary>
	/// A single menu label, fetched on each read like the rest.
	/// </summary>
	public static string Left_Slide_Menu_Activities { get { return i.Get("Left_Slide_Menu_Activities"); } }

	/// <summary>
	/// Three gift menu actions: asking for gifts, gift requests and claiming gifts. Each is fetched
	/// independently.
	/// </summary>
	public static string Left_Slide_Menu_AskForGifts { get { return i.Get("Left_Slide_Menu_AskForGifts"); } }
	public static string Left_Slide_Menu_GiftRequests { get { return i.Get("Left_Slide_Menu_GiftRequests"); } }
	public static string Left_Slide_Menu_ClaimGifts { get { return i.Get("Left_Slide_Menu_ClaimGifts"); } }

	/// <summary>
	/// Labels for picking friends and acting on gifts. Left_Slide_Menu_AskForGift here is a
	/// different key from Left_Slide_Menu_AskForGifts above, differing only by the final s.
	/// </summary>
	public static string Left_Slide_Menu_Gift_SelectAll { get { return i.Get("Left_Slide_Menu_Gift_SelectAll"); } }
	public static string Left_Slide_Menu_SelectSingleFriend { get { return i.Get("Left_Slide_Menu_SelectSingleFriend"); } }
	public static string Left_Slide_Menu_SelectMultipleFriends { get { return i.Get("Left_Slide_Menu_SelectMultipleFriends"); } }
	public static string Left_Slide_Menu_AcceptGift { get { return i.Get("Left_Slide_Menu_AcceptGift"); } }
	public static string Left_Slide_Menu_AskForGift { get { return i.Get("Left_Slide_Menu_AskForGift"); } }

	/// <summary>
	/// The ranking title and its three column headers. No getter takes a rank or a row value.
	/// </summary>
	public static string Ranking_Title { get { return i.Get("Ranking_Title"); } }
	public static string Ranking_Header_Rank { get { return i.Get("Ranking_Header_Rank"); } }
	public static string Ranking_Header_FightsWon { get { return i.Get("Ranking_Header_FightsWon"); } }
	public static string Ranking_Header_WinRate { get { return i.Get("Ranking_Header_WinRate"); } }

	/// <summary>
	/// Four separate skill-related messages. Which one is shown is decided by the code that reads
	/// them, since these getters receive no skill state.
	/// </summary>
	public static string Skills_MaxLevelReached { get { return i.Get("Skills_MaxLevelReached"); } }
	public static string Skills_ActiveSkillQuotalReached { get { return i.Get("Skills_ActiveSkillQuotalReached"); } }
	public static string Skills_NoUnspentSkillPoints { get { return i.Get("Skills_NoUnspentSkillPoints"); } }
	public static string Skills_UpgradeNeeded { get { return i.Get("Skills_UpgradeNeeded"); } }

	/// <summary>
	/// A Common_ key with no level number. Any level figure is joined with it outside this
	/// property.
	/// </summary>
	public static string Common_Level { get { return i.Get("Common_Level"); } }

	/// <summary>
	/// Vault labels. Vault_Change_Heroes and Vault_Heroes are separate keys, not one text with a
	/// variant.
	/// </summary>
	public static string Vault_Change_Heroes { get { return i.Get("Vault_Change_Heroes"); } }
	public static string Vault_Heroes { get { return i.Get("Vault_Heroes"); } }
	public static string Vault_Arsenal { get { return i.Get("Vault_Arsenal"); } }

	/// <summary>
	/// The upper-case form is its own key, so any casing of the returned text comes from the stored
	/// entry, not from a change made here.
	/// </summary>
	public static string Armory_Pvp_UpperCase { get { return i.Get("Armory_Pvp_UpperCase"); } }
	public static string Armory_EquipAfterPurchase { get { return i.Get("Armory_EquipAfterPurchase"); } }

	/// <summary>
	/// A shared Common_ label that any screen can read through this property.
	/// </summary>
	public static string Common_Claim { get { return i.Get("Common_Claim"); } }

	/// <summary>
	/// A single settings section label.
	/// </summary>
	public static string Settings_Controls { get { return i.Get("Settings_Controls"); } }

	/// <summary>
	/// Guild activity entry texts for leaving, joining, inviting and visual changes. More guild
	/// activity keys appear further down under the same Guild_Activity_ prefix.
	/// </summary>
	public static string Guild_Activity_Leave { get { return i.Get("Guild_Activity_Leave"); } }
	public static string Guild_Activity_Join { get { return i.Get("Guild_Activity_Join"); } }
	public static string Guild_Activity_Invite { get { return i.Get("Guild_Activity_Invite"); } }
	public static string Guild_Activity_Visuals_Changed { get { return i.Get("Guild_Activity_Visuals_Changed"); } }

	/// <summary>
	/// Guild result messages. Each outcome, such as a name already taken, a guild already existing
	/// or a successful creation or join, has its own key, and the getters take no guild or player
	/// argument.
	/// </summary>
	public static string Guild_Left { get { return i.Get("Guild_Left"); } }
	public static string Guild_Join { get { return i.Get("Guild_Join"); } }
	public static string Guild_AlreadyExist_Name { get { return i.Get("Guild_AlreadyExist_Name"); } }
	public static string Guild_AlreadyExist_Guild { get { return i.Get("Guild_AlreadyExist_Guild"); } }
	public static string Guild_Create_Successful { get { return i.Get("Guild_Create_Successful"); } }
	public static string Guild_Join_Request_Send { get { return i.Get("Guild_Join_Request_Send"); } }
	public static string Guild_Join_Successful { get { return i.Get("Guild_Join_Successful"); } }
	public static string Guild_Join_Request { get { return i.Get("Guild_Join_Request"); } }
	public static string Guild_Invite_User { get { return i.Get("Guild_Invite_User"); } }
	public static string Guild_Player_Approved { get { return i.Get("Guild_Player_Approved"); } }

	/// <summary>
	/// Section titles for guild screens, each a plain lookup.
	/// </summary>
	public static string Guild_Administration_Title { get { return i.Get("Guild_Administration_Title"); } }
	public static string Guild_Chat_Title { get { return i.Get("Guild_Chat_Title"); } }
	public static string Guild_WaitingList_Title { get { return i.Get("Guild_WaitingList_Title"); } }
	public static string Guild_Create_Title { get { return i.Get("Guild_Create_Title"); } }

	/// <summary>
	/// Two more guild messages placed apart from the result messages above. Their placement does
	/// not affect the lookup.
	/// </summary>
	public static string Guild_Join_AlreadyRequestedInvitation { get { return i.Get("Guild_Join_AlreadyRequestedInvitation"); } }
	public static string Guild_Create_InsufficentFunds { get { return i.Get("Guild_Create_InsufficentFunds"); } }

	/// <summary>
	/// These continue the Guild_Activity_ keys above. Being placed apart has no effect, because
	/// each property fetches only its own literal.
	/// </summary>
	public static string Guild_Activity_KickedOut { get { return i.Get("Guild_Activity_KickedOut"); } }
	public static string Guild_Activity_AllowedIn { get { return i.Get("Guild_Activity_AllowedIn"); } }

	/// <summary>
	/// The last getter in the class, following the same one-literal lookup as every property before
	/// it.
	/// </summary>
	public static string Guild_Activity_RequestInviteDeclinedByGuildForMe { get { return i.Get("Guild_Activity_RequestInviteDeclinedByGuildForMe"); } }
}

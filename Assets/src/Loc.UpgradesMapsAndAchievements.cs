/*
 * Provides read-only static string properties whose names cover class upgrades, maps, assassin
 * armor items and achievements. Each getter passes one fixed string key to i.Get and returns that
 * call's result unchanged. In every property the key literal is spelled exactly like the
 * property's own name. This class stores nothing and has no setters, so callers need no particular
 * call order. Every read of any property makes a fresh call with the same key.
 */
using UnityEngine;

public partial class Loc
{
	/// <summary>
	/// Each getter makes a fresh i.Get call with its key on every read, because no field holds the
	/// result. A caller that reads the same property inside a loop therefore repeats the call each
	/// time. Holding the returned string in a local avoids that.
	/// </summary>
	public static string SinLord_Upgrade_8
	{
		get
		{
			// The lookup depends only on this literal, not on the property name. Renaming
			// SinLord_Upgrade_8 without editing the literal keeps the old key. Editing the literal
			// alone changes the key while callers still compile against the same name.
			return i.Get("SinLord_Upgrade_8");
		}
	}

	public static string SinLord_Upgrade_7
	{
		get
		{
			return i.Get("SinLord_Upgrade_7");
		}
	}

	public static string SinLord_Upgrade_6
	{
		get
		{
			return i.Get("SinLord_Upgrade_6");
		}
	}

	public static string SinLord_Upgrade_5
	{
		get
		{
			return i.Get("SinLord_Upgrade_5");
		}
	}

	public static string SinLord_Upgrade_4
	{
		get
		{
			return i.Get("SinLord_Upgrade_4");
		}
	}

	public static string SinLord_Upgrade_3
	{
		get
		{
			return i.Get("SinLord_Upgrade_3");
		}
	}

	/// <summary>
	/// The SinLord upgrade keys are declared from suffix 8 down to 2. The order of declaration has
	/// no effect, since each property is independent and holds no state.
	/// </summary>
	public static string SinLord_Upgrade_2
	{
		get
		{
			return i.Get("SinLord_Upgrade_2");
		}
	}

	/// <summary>
	/// The Priest upgrades follow the same pattern as the SinLord block: suffixes 8 down to 2, each
	/// key identical to its property name. Adding a suffix means copying one property and changing
	/// the name and the literal together so the two stay equal.
	/// </summary>
	public static string Priest_Upgrade_8
	{
		get
		{
			return i.Get("Priest_Upgrade_8");
		}
	}

	public static string Priest_Upgrade_7
	{
		get
		{
			return i.Get("Priest_Upgrade_7");
		}
	}

	public static string Priest_Upgrade_6
	{
		get
		{
			return i.Get("Priest_Upgrade_6");
		}
	}

	public static string Priest_Upgrade_5
	{
		get
		{
			return i.Get("Priest_Upgrade_5");
		}
	}

	public static string Priest_Upgrade_4
	{
		get
		{
			return i.Get("Priest_Upgrade_4");
		}
	}

	public static string Priest_Upgrade_3
	{
		get
		{
			return i.Get("Priest_Upgrade_3");
		}
	}

	public static string Priest_Upgrade_2
	{
		get
		{
			return i.Get("Priest_Upgrade_2");
		}
	}

	/// <summary>
	/// The Paladin upgrade getters repeat the same pattern with the Paladin_Upgrade_ prefix. A typo
	/// in the literal, such as a dropped underscore, still compiles because the key is a plain
	/// string. Such a typo only shows up in whatever i.Get returns for that key.
	/// </summary>
	public static string Paladin_Upgrade_8
	{
		get
		{
			return i.Get("Paladin_Upgrade_8");
		}
	}

	public static string Paladin_Upgrade_7
	{
		get
		{
			return i.Get("Paladin_Upgrade_7");
		}
	}

	public static string Paladin_Upgrade_6
	{
		get
		{
			return i.Get("Paladin_Upgrade_6");
		}
	}

	public static string Paladin_Upgrade_5
	{
		get
		{
			return i.Get("Paladin_Upgrade_5");
		}
	}

	public static string Paladin_Upgrade_4
	{
		get
		{
			return i.Get("Paladin_Upgrade_4");
		}
	}

	public static string Paladin_Upgrade_3
	{
		get
		{
			return i.Get("Paladin_Upgrade_3");
		}
	}

	public static string Paladin_Upgrade_2
	{
		get
		{
			return i.Get("Paladin_Upgrade_2");
		}
	}

	/// <summary>
	/// The Hunter upgrade getters again run from suffix 8 to 2. Each one returns the i.Get result
	/// directly, so any null or empty value from that call passes straight through to the caller.
	/// </summary>
	public static string Hunter_Upgrade_8
	{
		get
		{
			return i.Get("Hunter_Upgrade_8");
		}
	}

	public static string Hunter_Upgrade_7
	{
		get
		{
			return i.Get("Hunter_Upgrade_7");
		}
	}

	public static string Hunter_Upgrade_6
	{
		get
		{
			return i.Get("Hunter_Upgrade_6");
		}
	}

	public static string Hunter_Upgrade_5
	{
		get
		{
			return i.Get("Hunter_Upgrade_5");
		}
	}

	public static string Hunter_Upgrade_4
	{
		get
		{
			return i.Get("Hunter_Upgrade_4");
		}
	}

	public static string Hunter_Upgrade_3
	{
		get
		{
			return i.Get("Hunter_Upgrade_3");
		}
	}

	public static string Hunter_Upgrade_2
	{
		get
		{
			return i.Get("Hunter_Upgrade_2");
		}
	}

	/// <summary>
	/// The Gladiator upgrade getters are the last of the five class-upgrade blocks, which use the
	/// prefixes SinLord, Priest, Paladin, Hunter and Gladiator. Each block has seven properties
	/// with suffixes 8 through 2.
	/// </summary>
	public static string Gladiator_Upgrade_8
	{
		get
		{
			return i.Get("Gladiator_Upgrade_8");
		}
	}

	public static string Gladiator_Upgrade_7
	{
		get
		{
			return i.Get("Gladiator_Upgrade_7");
		}
	}

	public static string Gladiator_Upgrade_6
	{
		get
		{
			return i.Get("Gladiator_Upgrade_6");
		}
	}

	public static string Gladiator_Upgrade_5
	{
		get
		{
			return i.Get("Gladiator_Upgrade_5");
		}
	}

	public static string Gladiator_Upgrade_4
	{
		get
		{
			return i.Get("Gladiator_Upgrade_4");
		}
	}

	public static string Gladiator_Upgrade_3
	{
		get
		{
			return i.Get("Gladiator_Upgrade_3");
		}
	}

	public static string Gladiator_Upgrade_2
	{
		get
		{
			return i.Get("Gladiator_Upgrade_2");
		}
	}

	/// <summary>
	/// Map names are declared in ascending order. Map_1 through Map_5 have only a name property.
	/// Starting at Map_6, each Map_N property is followed by a matching Map_Desc_N property.
	/// </summary>
	public static string Map_1
	{
		get
		{
			return i.Get("Map_1");
		}
	}

	public static string Map_2
	{
		get
		{
			return i.Get("Map_2");
		}
	}

	public static string Map_3
	{
		get
		{
			return i.Get("Map_3");
		}
	}

	public static string Map_4
	{
		get
		{
			return i.Get("Map_4");
		}
	}

	public static string Map_5
	{
		get
		{
			return i.Get("Map_5");
		}
	}

	public static string Map_6
	{
		get
		{
			return i.Get("Map_6");
		}
	}

	/// <summary>
	/// Map_Desc_6 opens the run of name and description pairs. For every N from 6 to 25 there is a
	/// Map_N and a Map_Desc_N, and the two keys differ only by the "_Desc" infix after "Map".
	/// </summary>
	public static string Map_Desc_6
	{
		get
		{
			return i.Get("Map_Desc_6");
		}
	}

	public static string Map_7
	{
		get
		{
			return i.Get("Map_7");
		}
	}

	public static string Map_Desc_7
	{
		get
		{
			return i.Get("Map_Desc_7");
		}
	}

	public static string Map_8
	{
		get
		{
			return i.Get("Map_8");
		}
	}

	public static string Map_Desc_8
	{
		get
		{
			return i.Get("Map_Desc_8");
		}
	}

	public static string Map_9
	{
		get
		{
			return i.Get("Map_9");
		}
	}

	public static string Map_Desc_9
	{
		get
		{
			return i.Get("Map_Desc_9");
		}
	}

	/// <summary>
	/// The map keys contain the number as text. A caller that picks a map by index must use one of
	/// these fixed properties, because this file offers no method that builds a key from a number.
	/// </summary>
	public static string Map_10
	{
		get
		{
			return i.Get("Map_10");
		}
	}

	public static string Map_Desc_10
	{
		get
		{
			return i.Get("Map_Desc_10");
		}
	}

	public static string Map_11
	{
		get
		{
			return i.Get("Map_11");
		}
	}

	public static string Map_Desc_11
	{
		get
		{
			return i.Get("Map_Desc_11");
		}
	}

	public static string Map_12
	{
		get
		{
			return i.Get("Map_12");
		}
	}

	public static string Map_Desc_12
	{
		get
		{
			return i.Get("Map_Desc_12");
		}
	}

	public static string Map_13
	{
		get
		{
			return i.Get("Map_13");
		}
	}

	public static string Map_Desc_13
	{
		get
		{
			return i.Get("Map_Desc_13");
		}
	}

	public static string Map_14
	{
		get
		{
			return i.Get("Map_14");
		}
	}

	public static string Map_Desc_14
	{
		get
		{
			return i.Get("Map_Desc_14");
		}
	}

	public static string Map_15
	{
		get
		{
			return i.Get("Map_15");
		}
	}

	public static string Map_Desc_15
	{
		get
		{
			return i.Get("Map_Desc_15");
		}
	}

	public static string Map_16
	{
		get
		{
			return i.Get("Map_16");
		}
	}

	public static string Map_Desc_16
	{
		get
		{
			return i.Get("Map_Desc_16");
		}
	}

	/// <summary>
	/// Map_17 and its description repeat the pair pattern. The numeric part of the key is written
	/// in decimal with no zero padding, so the key is "Map_17" and not "Map_017".
	/// </summary>
	public static string Map_17
	{
		get
		{
			return i.Get("Map_17");
		}
	}

	public static string Map_Desc_17
	{
		get
		{
			return i.Get("Map_Desc_17");
		}
	}

	public static string Map_18
	{
		get
		{
			return i.Get("Map_18");
		}
	}

	public static string Map_Desc_18
	{
		get
		{
			return i.Get("Map_Desc_18");
		}
	}

	public static string Map_19
	{
		get
		{
			return i.Get("Map_19");
		}
	}

	public static string Map_Desc_19
	{
		get
		{
			return i.Get("Map_Desc_19");
		}
	}

	public static string Map_20
	{
		get
		{
			return i.Get("Map_20");
		}
	}

	public static string Map_Desc_20
	{
		get
		{
			return i.Get("Map_Desc_20");
		}
	}

	public static string Map_21
	{
		get
		{
			return i.Get("Map_21");
		}
	}

	public static string Map_Desc_21
	{
		get
		{
			return i.Get("Map_Desc_21");
		}
	}

	public static string Map_22
	{
		get
		{
			return i.Get("Map_22");
		}
	}

	public static string Map_Desc_22
	{
		get
		{
			return i.Get("Map_Desc_22");
		}
	}

	public static string Map_23
	{
		get
		{
			return i.Get("Map_23");
		}
	}

	public static string Map_Desc_23
	{
		get
		{
			return i.Get("Map_Desc_23");
		}
	}

	public static string Map_24
	{
		get
		{
			return i.Get("Map_24");
		}
	}

	public static string Map_Desc_24
	{
		get
		{
			return i.Get("Map_Desc_24");
		}
	}

	/// <summary>
	/// Map_25 and Map_Desc_25 are the highest-numbered map keys declared here.
	/// </summary>
	public static string Map_25
	{
		get
		{
			return i.Get("Map_25");
		}
	}

	public static string Map_Desc_25
	{
		get
		{
			return i.Get("Map_Desc_25");
		}
	}

	/// <summary>
	/// The assassin armor keys use the layout i_assassin + set name + "Armor" + slot. Each set has
	/// six slots, declared in the order Neck, Weapon, Leg, Hand, Chest, Helmet. For example, the
	/// Scream set's neck key is "i_assassinScreamArmorNeck".
	/// </summary>
	public static string i_assassinScreamArmorNeck
	{
		get
		{
			return i.Get("i_assassinScreamArmorNeck");
		}
	}

	public static string i_assassinScreamArmorWeapon
	{
		get
		{
			return i.Get("i_assassinScreamArmorWeapon");
		}
	}

	public static string i_assassinScreamArmorLeg
	{
		get
		{
			return i.Get("i_assassinScreamArmorLeg");
		}
	}

	public static string i_assassinScreamArmorHand
	{
		get
		{
			return i.Get("i_assassinScreamArmorHand");
		}
	}

	public static string i_assassinScreamArmorChest
	{
		get
		{
			return i.Get("i_assassinScreamArmorChest");
		}
	}

	public static string i_assassinScreamArmorHelmet
	{
		get
		{
			return i.Get("i_assassinScreamArmorHelmet");
		}
	}

	/// <summary>
	/// The YingYang set keeps the same six slots in the same order. Only the set name inside the
	/// key changes.
	/// </summary>
	public static string i_assassinYingYangArmorNeck
	{
		get
		{
			return i.Get("i_assassinYingYangArmorNeck");
		}
	}

	public static string i_assassinYingYangArmorWeapon
	{
		get
		{
			return i.Get("i_assassinYingYangArmorWeapon");
		}
	}

	public static string i_assassinYingYangArmorLeg
	{
		get
		{
			return i.Get("i_assassinYingYangArmorLeg");
		}
	}

	public static string i_assassinYingYangArmorHand
	{
		get
		{
			return i.Get("i_assassinYingYangArmorHand");
		}
	}

	public static string i_assassinYingYangArmorChest
	{
		get
		{
			return i.Get("i_assassinYingYangArmorChest");
		}
	}

	public static string i_assassinYingYangArmorHelmet
	{
		get
		{
			return i.Get("i_assassinYingYangArmorHelmet");
		}
	}

	/// <summary>
	/// The Star set properties follow the same six-slot layout. To add a slot to every set, add one
	/// property per set, with a literal built the same way as the others.
	/// </summary>
	public static string i_assassinStarArmorNeck
	{
		get
		{
			return i.Get("i_assassinStarArmorNeck");
		}
	}

	public static string i_assassinStarArmorWeapon
	{
		get
		{
			return i.Get("i_assassinStarArmorWeapon");
		}
	}

	public static string i_assassinStarArmorLeg
	{
		get
		{
			return i.Get("i_assassinStarArmorLeg");
		}
	}

	public static string i_assassinStarArmorHand
	{
		get
		{
			return i.Get("i_assassinStarArmorHand");
		}
	}

	public static string i_assassinStarArmorChest
	{
		get
		{
			return i.Get("i_assassinStarArmorChest");
		}
	}

	public static string i_assassinStarArmorHelmet
	{
		get
		{
			return i.Get("i_assassinStarArmorHelmet");
		}
	}

	/// <summary>
	/// The Shadow set follows the same six-slot layout. The key casing, with a lowercase
	/// "i_assassin" followed by capitalized parts, must stay exactly as written, because the
	/// literal is passed to i.Get unchanged.
	/// </summary>
	public static string i_assassinShadowArmorNeck
	{
		get
		{
			return i.Get("i_assassinShadowArmorNeck");
		}
	}

	public static string i_assassinShadowArmorWeapon
	{
		get
		{
			return i.Get("i_assassinShadowArmorWeapon");
		}
	}

	public static string i_assassinShadowArmorLeg
	{
		get
		{
			return i.Get("i_assassinShadowArmorLeg");
		}
	}

	public static string i_assassinShadowArmorHand
	{
		get
		{
			return i.Get("i_assassinShadowArmorHand");
		}
	}

	public static string i_assassinShadowArmorChest
	{
		get
		{
			return i.Get("i_assassinShadowArmorChest");
		}
	}

	public static string i_assassinShadowArmorHelmet
	{
		get
		{
			return i.Get("i_assassinShadowArmorHelmet");
		}
	}

	/// <summary>
	/// The Leo set is another six-property block with the same slot order as the sets above.
	/// </summary>
	public static string i_assassinLeoArmorNeck
	{
		get
		{
			return i.Get("i_assassinLeoArmorNeck");
		}
	}

	public static string i_assassinLeoArmorWeapon
	{
		get
		{
			return i.Get("i_assassinLeoArmorWeapon");
		}
	}

	public static string i_assassinLeoArmorLeg
	{
		get
		{
			return i.Get("i_assassinLeoArmorLeg");
		}
	}

	public static string i_assassinLeoArmorHand
	{
		get
		{
			return i.Get("i_assassinLeoArmorHand");
		}
	}

	public static string i_assassinLeoArmorChest
	{
		get
		{
			return i.Get("i_assassinLeoArmorChest");
		}
	}

	public static string i_assassinLeoArmorHelmet
	{
		get
		{
			return i.Get("i_assassinLeoArmorHelmet");
		}
	}

	/// <summary>
	/// The Owl set repeats the identical six-slot structure.
	/// </summary>
	public static string i_assassinOwlArmorNeck
	{
		get
		{
			return i.Get("i_assassinOwlArmorNeck");
		}
	}

	public static string i_assassinOwlArmorWeapon
	{
		get
		{
			return i.Get("i_assassinOwlArmorWeapon");
		}
	}

	public static string i_assassinOwlArmorLeg
	{
		get
		{
			return i.Get("i_assassinOwlArmorLeg");
		}
	}

	public static string i_assassinOwlArmorHand
	{
		get
		{
			return i.Get("i_assassinOwlArmorHand");
		}
	}

	public static string i_assassinOwlArmorChest
	{
		get
		{
			return i.Get("i_assassinOwlArmorChest");
		}
	}

	public static string i_assassinOwlArmorHelmet
	{
		get
		{
			return i.Get("i_assassinOwlArmorHelmet");
		}
	}

	/// <summary>
	/// The Lizard set repeats the six-slot structure, still in the order Neck, Weapon, Leg, Hand,
	/// Chest, Helmet.
	/// </summary>
	public static string i_assassinLizardArmorNeck
	{
		get
		{
			return i.Get("i_assassinLizardArmorNeck");
		}
	}

	public static string i_assassinLizardArmorWeapon
	{
		get
		{
			return i.Get("i_assassinLizardArmorWeapon");
		}
	}

	public static string i_assassinLizardArmorLeg
	{
		get
		{
			return i.Get("i_assassinLizardArmorLeg");
		}
	}

	public static string i_assassinLizardArmorHand
	{
		get
		{
			return i.Get("i_assassinLizardArmorHand");
		}
	}

	public static string i_assassinLizardArmorChest
	{
		get
		{
			return i.Get("i_assassinLizardArmorChest");
		}
	}

	public static string i_assassinLizardArmorHelmet
	{
		get
		{
			return i.Get("i_assassinLizardArmorHelmet");
		}
	}

	/// <summary>
	/// The Basic set is the last of the eight assassin armor sets declared here: Scream, YingYang,
	/// Star, Shadow, Leo, Owl, Lizard and Basic. That gives 48 item properties in total.
	/// </summary>
	public static string i_assassinBasicArmorNeck
	{
		get
		{
			return i.Get("i_assassinBasicArmorNeck");
		}
	}

	public static string i_assassinBasicArmorWeapon
	{
		get
		{
			return i.Get("i_assassinBasicArmorWeapon");
		}
	}

	public static string i_assassinBasicArmorLeg
	{
		get
		{
			return i.Get("i_assassinBasicArmorLeg");
		}
	}

	public static string i_assassinBasicArmorHand
	{
		get
		{
			return i.Get("i_assassinBasicArmorHand");
		}
	}

	public static string i_assassinBasicArmorChest
	{
		get
		{
			return i.Get("i_assassinBasicArmorChest");
		}
	}

	public static string i_assassinBasicArmorHelmet
	{
		get
		{
			return i.Get("i_assassinBasicArmorHelmet");
		}
	}

	/// <summary>
	/// Achievement keys start with "Achievement_" and encode a count and a target, as in
	/// "Kill15Bandit". A description key appends "Desc" to the same text, so
	/// "Achievement_Kill15Bandit" pairs with "Achievement_Kill15BanditDesc".
	/// </summary>
	public static string Achievement_Kill15Bandit
	{
		get
		{
			return i.Get("Achievement_Kill15Bandit");
		}
	}

	public static string Achievement_Kill50Bandit
	{
		get
		{
			return i.Get("Achievement_Kill50Bandit");
		}
	}

	public static string Achievement_Kill250Bandit
	{
		get
		{
			return i.Get("Achievement_Kill250Bandit");
		}
	}

	public static string Achievement_Kill5000Bandit
	{
		get
		{
			return i.Get("Achievement_Kill5000Bandit");
		}
	}

	/// <summary>
	/// The Bandit description block covers the counts 10, 15, 50, 250 and 5000. The Bandit title
	/// block above covers 15, 50, 250 and 5000. Each title and description property therefore has
	/// to be looked up by its own exact name.
	/// </summary>
	public static string Achievement_Kill10BanditDesc
	{
		get
		{
			return i.Get("Achievement_Kill10BanditDesc");
		}
	}

	public static string Achievement_Kill15BanditDesc
	{
		get
		{
			return i.Get("Achievement_Kill15BanditDesc");
		}
	}

	public static string Achievement_Kill50BanditDesc
	{
		get
		{
			return i.Get("Achievement_Kill50BanditDesc");
		}
	}

	public static string Achievement_Kill250BanditDesc
	{
		get
		{
			return i.Get("Achievement_Kill250BanditDesc");
		}
	}

	public static string Achievement_Kill5000BanditDesc
	{
		get
		{
			return i.Get("Achievement_Kill5000BanditDesc");
		}
	}

	/// <summary>
	/// Golem kill achievements use the counts 5, 15, 50, 250 and 5000. There are five title
	/// properties, followed by five description properties in the same order.
	/// </summary>
	public static string Achievement_Kill5Golem
	{
		get
		{
			return i.Get("Achievement_Kill5Golem");
		}
	}

	public static string Achievement_Kill15Golem
	{
		get
		{
			return i.Get("Achievement_Kill15Golem");
		}
	}

	public static string Achievement_Kill50Golem
	{
		get
		{
			return i.Get("Achievement_Kill50Golem");
		}
	}

	public static string Achievement_Kill250Golem
	{
		get
		{
			return i.Get("Achievement_Kill250Golem");
		}
	}

	public static string Achievement_Kill5000Golem
	{
		get
		{
			return i.Get("Achievement_Kill5000Golem");
		}
	}

	public static string Achievement_Kill5GolemDesc
	{
		get
		{
			return i.Get("Achievement_Kill5GolemDesc");
		}
	}

	public static string Achievement_Kill15GolemDesc
	{
		get
		{
			return i.Get("Achievement_Kill15GolemDesc");
		}
	}

	public static string Achievement_Kill50GolemDesc
	{
		get
		{
			return i.Get("Achievement_Kill50GolemDesc");
		}
	}

	public static string Achievement_Kill250GolemDesc
	{
		get
		{
			return i.Get("Achievement_Kill250GolemDesc");
		}
	}

	public static string Achievement_Kill5000GolemDesc
	{
		get
		{
			return i.Get("Achievement_Kill5000GolemDesc");
		}
	}

	/// <summary>
	/// Yeti kill achievements use the same five counts and the same title-then-description layout
	/// as the Golem block.
	/// </summary>
	public static string Achievement_Kill5Yeti
	{
		get
		{
			return i.Get("Achievement_Kill5Yeti");
		}
	}

	public static string Achievement_Kill15Yeti
	{
		get
		{
			return i.Get("Achievement_Kill15Yeti");
		}
	}

	public static string Achievement_Kill50Yeti
	{
		get
		{
			return i.Get("Achievement_Kill50Yeti");
		}
	}

	public static string Achievement_Kill250Yeti
	{
		get
		{
			return i.Get("Achievement_Kill250Yeti");
		}
	}

	public static string Achievement_Kill5000Yeti
	{
		get
		{
			return i.Get("Achievement_Kill5000Yeti");
		}
	}

	public static string Achievement_Kill5YetiDesc
	{
		get
		{
			return i.Get("Achievement_Kill5YetiDesc");
		}
	}

	public static string Achievement_Kill15YetiDesc
	{
		get
		{
			return i.Get("Achievement_Kill15YetiDesc");
		}
	}

	public static string Achievement_Kill50YetiDesc
	{
		get
		{
			return i.Get("Achievement_Kill50YetiDesc");
		}
	}

	public static string Achievement_Kill250YetiDesc
	{
		get
		{
			return i.Get("Achievement_Kill250YetiDesc");
		}
	}

	public static string Achievement_Kill5000YetiDesc
	{
		get
		{
			return i.Get("Achievement_Kill5000YetiDesc");
		}
	}

	/// <summary>
	/// Undead kill achievements repeat the five-count layout, with counts 5, 15, 50, 250 and 5000.
	/// </summary>
	public static string Achievement_Kill5Undead
	{
		get
		{
			return i.Get("Achievement_Kill5Undead");
		}
	}

	public static string Achievement_Kill15Undead
	{
		get
		{
			return i.Get("Achievement_Kill15Undead");
		}
	}

	public static string Achievement_Kill50Undead
	{
		get
		{
			return i.Get("Achievement_Kill50Undead");
		}
	}

	public static string Achievement_Kill250Undead
	{
		get
		{
			return i.Get("Achievement_Kill250Undead");
		}
	}

	public static string Achievement_Kill5000Undead
	{
		get
		{
			return i.Get("Achievement_Kill5000Undead");
		}
	}

	public static string Achievement_Kill5UndeadDesc
	{
		get
		{
			return i.Get("Achievement_Kill5UndeadDesc");
		}
	}

	public static string Achievement_Kill15UndeadDesc
	{
		get
		{
			return i.Get("Achievement_Kill15UndeadDesc");
		}
	}

	public static string Achievement_Kill50UndeadDesc
	{
		get
		{
			return i.Get("Achievement_Kill50UndeadDesc");
		}
	}

	public static string Achievement_Kill250UndeadDesc
	{
		get
		{
			return i.Get("Achievement_Kill250UndeadDesc");
		}
	}

	public static string Achievement_Kill5000UndeadDesc
	{
		get
		{
			return i.Get("Achievement_Kill5000UndeadDesc");
		}
	}

	/// <summary>
	/// The WereWolf keys capitalize the second W, as in "Kill5WereWolf". Because the literal is
	/// used unchanged, spelling it "Werewolf" would produce a different key.
	/// </summary>
	public static string Achievement_Kill5WereWolf
	{
		get
		{
			return i.Get("Achievement_Kill5WereWolf");
		}
	}

	public static string Achievement_Kill15WereWolf
	{
		get
		{
			return i.Get("Achievement_Kill15WereWolf");
		}
	}

	public static string Achievement_Kill50WereWolf
	{
		get
		{
			return i.Get("Achievement_Kill50WereWolf");
		}
	}

	public static string Achievement_Kill250WereWolf
	{
		get
		{
			return i.Get("Achievement_Kill250WereWolf");
		}
	}

	public static string Achievement_Kill5000WereWolf
	{
		get
		{
			return i.Get("Achievement_Kill5000WereWolf");
		}
	}

	public static string Achievement_Kill5WereWolfDesc
	{
		get
		{
			return i.Get("Achievement_Kill5WereWolfDesc");
		}
	}

	public static string Achievement_Kill15WereWolfDesc
	{
		get
		{
			return i.Get("Achievement_Kill15WereWolfDesc");
		}
	}

	public static string Achievement_Kill50WereWolfDesc
	{
		get
		{
			return i.Get("Achievement_Kill50WereWolfDesc");
		}
	}

	public static string Achievement_Kill250WereWolfDesc
	{
		get
		{
			return i.Get("Achievement_Kill250WereWolfDesc");
		}
	}

	public static string Achievement_Kill5000WereWolfDesc
	{
		get
		{
			return i.Get("Achievement_Kill5000WereWolfDesc");
		}
	}

	/// <summary>
	/// Boss kill achievements use three counts, 1, 10 and 50, for each of the same five enemy
	/// groups. Each group has three titles followed by three descriptions.
	/// </summary>
	public static string Achievement_Kill1BanditBoss
	{
		get
		{
			return i.Get("Achievement_Kill1BanditBoss");
		}
	}

	public static string Achievement_Kill10BanditBoss
	{
		get
		{
			return i.Get("Achievement_Kill10BanditBoss");
		}
	}

	public static string Achievement_Kill50BanditBoss
	{
		get
		{
			return i.Get("Achievement_Kill50BanditBoss");
		}
	}

	public static string Achievement_Kill1BanditBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill1BanditBossDesc");
		}
	}

	public static string Achievement_Kill10BanditBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill10BanditBossDesc");
		}
	}

	public static string Achievement_Kill50BanditBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill50BanditBossDesc");
		}
	}

	/// <summary>
	/// The Golem boss block follows the same three-count layout. The count is written without
	/// padding, so the key is "Kill1GolemBoss".
	/// </summary>
	public static string Achievement_Kill1GolemBoss
	{
		get
		{
			return i.Get("Achievement_Kill1GolemBoss");
		}
	}

	public static string Achievement_Kill10GolemBoss
	{
		get
		{
			return i.Get("Achievement_Kill10GolemBoss");
		}
	}

	public static string Achievement_Kill50GolemBoss
	{
		get
		{
			return i.Get("Achievement_Kill50GolemBoss");
		}
	}

	public static string Achievement_Kill1GolemBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill1GolemBossDesc");
		}
	}

	public static string Achievement_Kill10GolemBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill10GolemBossDesc");
		}
	}

	public static string Achievement_Kill50GolemBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill50GolemBossDesc");
		}
	}

	public static string Achievement_Kill1YetiBoss
	{
		get
		{
			return i.Get("Achievement_Kill1YetiBoss");
		}
	}

	public static string Achievement_Kill10YetiBoss
	{
		get
		{
			return i.Get("Achievement_Kill10YetiBoss");
		}
	}

	public static string Achievement_Kill50YetiBoss
	{
		get
		{
			return i.Get("Achievement_Kill50YetiBoss");
		}
	}

	public static string Achievement_Kill1YetiBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill1YetiBossDesc");
		}
	}

	public static string Achievement_Kill10YetiBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill10YetiBossDesc");
		}
	}

	public static string Achievement_Kill50YetiBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill50YetiBossDesc");
		}
	}

	/// <summary>
	/// The Undead boss block follows the same three-count layout.
	/// </summary>
	public static string Achievement_Kill1UndeadBoss
	{
		get
		{
			return i.Get("Achievement_Kill1UndeadBoss");
		}
	}

	public static string Achievement_Kill10UndeadBoss
	{
		get
		{
			return i.Get("Achievement_Kill10UndeadBoss");
		}
	}

	public static string Achievement_Kill50UndeadBoss
	{
		get
		{
			return i.Get("Achievement_Kill50UndeadBoss");
		}
	}

	public static string Achievement_Kill1UndeadBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill1UndeadBossDesc");
		}
	}

	public static string Achievement_Kill10UndeadBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill10UndeadBossDesc");
		}
	}

	public static string Achievement_Kill50UndeadBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill50UndeadBossDesc");
		}
	}

	/// <summary>
	/// The WereWolf boss block keeps the same capitalization as the regular WereWolf keys and uses
	/// the counts 1, 10 and 50.
	/// </summary>
	public static string Achievement_Kill1WereWolfBoss
	{
		get
		{
			return i.Get("Achievement_Kill1WereWolfBoss");
		}
	}

	public static string Achievement_Kill10WereWolfBoss
	{
		get
		{
			return i.Get("Achievement_Kill10WereWolfBoss");
		}
	}

	public static string Achievement_Kill50WereWolfBoss
	{
		get
		{
			return i.Get("Achievement_Kill50WereWolfBoss");
		}
	}

	public static string Achievement_Kill1WereWolfBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill1WereWolfBossDesc");
		}
	}

	public static string Achievement_Kill10WereWolfBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill10WereWolfBossDesc");
		}
	}

	public static string Achievement_Kill50WereWolfBossDesc
	{
		get
		{
			return i.Get("Achievement_Kill50WereWolfBossDesc");
		}
	}

	/// <summary>
	/// War-win achievements use "Win" plus a count plus "War", with counts 5, 25, 100, 500 and
	/// 1000. The five title properties come before the five description properties.
	/// </summary>
	public static string Achievement_Win5War
	{
		get
		{
			return i.Get("Achievement_Win5War");
		}
	}

	public static string Achievement_Win25War
	{
		get
		{
			return i.Get("Achievement_Win25War");
		}
	}

	public static string Achievement_Win100War
	{
		get
		{
			return i.Get("Achievement_Win100War");
		}
	}

	public static string Achievement_Win500War
	{
		get
		{
			return i.Get("Achievement_Win500War");
		}
	}

	public static string Achievement_Win1000War
	{
		get
		{
			return i.Get("Achievement_Win1000War");
		}
	}

	public static string Achievement_Win5WarDesc
	{
		get
		{
			return i.Get("Achievement_Win5WarDesc");
		}
	}

	public static string Achievement_Win25WarDesc
	{
		get
		{
			return i.Get("Achievement_Win25WarDesc");
		}
	}

	public static string Achievement_Win100WarDesc
	{
		get
		{
			return i.Get("Achievement_Win100WarDesc");
		}
	}

	public static string Achievement_Win500WarDesc
	{
		get
		{
			return i.Get("Achievement_Win500WarDesc");
		}
	}

	public static string Achievement_Win1000WarDesc
	{
		get
		{
			return i.Get("Achievement_Win1000WarDesc");
		}
	}

	/// <summary>
	/// Level achievements pair the levels 10 and 25 with a class name, as in
	/// "Achievement_Level10Gladiator". Each class has two titles followed by two descriptions.
	/// </summary>
	public static string Achievement_Level10Gladiator
	{
		get
		{
			return i.Get("Achievement_Level10Gladiator");
		}
	}

	public static string Achievement_Level25Gladiator
	{
		get
		{
			return i.Get("Achievement_Level25Gladiator");
		}
	}

	public static string Achievement_Level10GladiatorDesc
	{
		get
		{
			return i.Get("Achievement_Level10GladiatorDesc");
		}
	}

	public static string Achievement_Level25GladiatorDesc
	{
		get
		{
			return i.Get("Achievement_Level25GladiatorDesc");
		}
	}

	public static string Achievement_Level10Paladin
	{
		get
		{
			return i.Get("Achievement_Level10Paladin");
		}
	}

	public static string Achievement_Level25Paladin
	{
		get
		{
			return i.Get("Achievement_Level25Paladin");
		}
	}

	public static string Achievement_Level10PaladinDesc
	{
		get
		{
			return i.Get("Achievement_Level10PaladinDesc");
		}
	}

	public static string Achievement_Level25PaladinDesc
	{
		get
		{
			return i.Get("Achievement_Level25PaladinDesc");
		}
	}

	public static string Achievement_Level10Hunter
	{
		get
		{
			return i.Get("Achievement_Level10Hunter");
		}
	}

	public static string Achievement_Level25Hunter
	{
		get
		{
			return i.Get("Achievement_Level25Hunter");
		}
	}

	public static string Achievement_Level10HunterDesc
	{
		get
		{
			return i.Get("Achievement_Level10HunterDesc");
		}
	}

	public static string Achievement_Level25HunterDesc
	{
		get
		{
			return i.Get("Achievement_Level25HunterDesc");
		}
	}

	public static string Achievement_Level10Priest
	{
		get
		{
			return i.Get("Achievement_Level10Priest");
		}
	}

	public static string Achievement_Level25Priest
	{
		get
		{
			return i.Get("Achievement_Level25Priest");
		}
	}

	public static string Achievement_Level10PriestDesc
	{
		get
		{
			return i.Get("Achievement_Level10PriestDesc");
		}
	}

	public static string Achievement_Level25PriestDesc
	{
		get
		{
			return i.Get("Achievement_Level25PriestDesc");
		}
	}

	/// <summary>
	/// The Level blocks cover eight classes: Gladiator, Paladin, Hunter, Priest, Wizard, SinLord,
	/// Monk and Assassin. Wizard and Monk appear here in achievement keys but have no upgrade-key
	/// block in this class.
	/// </summary>
	public static string Achievement_Level10Wizard
	{
		get
		{
			return i.Get("Achievement_Level10Wizard");
		}
	}

	public static string Achievement_Level25Wizard
	{
		get
		{
			return i.Get("Achievement_Level25Wizard");
		}
	}

	public static string Achievement_Level10WizardDesc
	{
		get
		{
			return i.Get("Achievement_Level10WizardDesc");
		}
	}

	public static string Achievement_Level25WizardDesc
	{
		get
		{
			return i.Get("Achievement_Level25WizardDesc");
		}
	}

	public static string Achievement_Level10SinLord
	{
		get
		{
			return i.Get("Achievement_Level10SinLord");
		}
	}

	public static string Achievement_Level25SinLord
	{
		get
		{
			return i.Get("Achievement_Level25SinLord");
		}
	}

	public static string Achievement_Level10SinLordDesc
	{
		get
		{
			return i.Get("Achievement_Level10SinLordDesc");
		}
	}

	public static string Achievement_Level25SinLordDesc
	{
		get
		{
			return i.Get("Achievement_Level25SinLordDesc");
		}
	}

	public static string Achievement_Level10Monk
	{
		get
		{
			return i.Get("Achievement_Level10Monk");
		}
	}

	public static string Achievement_Level25Monk
	{
		get
		{
			return i.Get("Achievement_Level25Monk");
		}
	}

	public static string Achievement_Level10MonkDesc
	{
		get
		{
			return i.Get("Achievement_Level10MonkDesc");
		}
	}

	public static string Achievement_Level25MonkDesc
	{
		get
		{
			return i.Get("Achievement_Level25MonkDesc");
		}
	}

	public static string Achievement_Level10Assassin
	{
		get
		{
			return i.Get("Achievement_Level10Assassin");
		}
	}

	public static string Achievement_Level25Assassin
	{
		get
		{
			return i.Get("Achievement_Level25Assassin");
		}
	}

	public static string Achievement_Level10AssassinDesc
	{
		get
		{
			return i.Get("Achievement_Level10AssassinDesc");
		}
	}

	public static string Achievement_Level25AssassinDesc
	{
		get
		{
			return i.Get("Achievement_Level25AssassinDesc");
		}
	}

	/// <summary>
	/// Equip achievements name a class and an armor set, as in "EquipGladiatorRhinoArmor". Each
	/// class has two sets, followed by the two matching descriptions.
	/// </summary>
	public static string Achievement_EquipGladiatorRhinoArmor
	{
		get
		{
			return i.Get("Achievement_EquipGladiatorRhinoArmor");
		}
	}

	public static string Achievement_EquipGladiatorAxeArmor
	{
		get
		{
			return i.Get("Achievement_EquipGladiatorAxeArmor");
		}
	}

	public static string Achievement_EquipGladiatorRhinoArmorDesc
	{
		get
		{
			return i.Get("Achievement_EquipGladiatorRhinoArmorDesc");
		}
	}

	public static string Achievement_EquipGladiatorAxeArmorDesc
	{
		get
		{
			return i.Get("Achievement_EquipGladiatorAxeArmorDesc");
		}
	}

	/// <summary>
	/// The Hunter equip keys follow the same two-set pattern with the Eagle and Arrow sets.
	/// </summary>
	public static string Achievement_EquipHunterEagleArmor
	{
		get
		{
			return i.Get("Achievement_EquipHunterEagleArmor");
		}
	}

	public static string Achievement_EquipHunterArrowArmor
	{
		get
		{
			return i.Get("Achievement_EquipHunterArrowArmor");
		}
	}

	public static string Achievement_EquipHunterEagleArmorDesc
	{
		get
		{
			return i.Get("Achievement_EquipHunterEagleArmorDesc");
		}
	}

	public static string Achievement_EquipHunterArrowArmorDesc
	{
		get
		{
			return i.Get("Achievement_EquipHunterArrowArmorDesc");
		}
	}

	/// <summary>
	/// The Paladin equip keys, for the Wolf and Tiger sets, close the class. Like every other
	/// property here, they return the i.Get result for their own name and hold no state between
	/// reads.
	/// </summary>
	public static string Achievement_EquipPaladinWolfArmor
	{
		get
		{
			return i.Get("Achievement_EquipPaladinWolfArmor");
		}
	}

	public static string Achievement_EquipPaladinTigerArmor
	{
		get
		{
			return i.Get("Achievement_EquipPaladinTigerArmor");
		}
	}

	public static string Achievement_EquipPaladinWolfArmorDesc
	{
		get
		{
			return i.Get("Achievement_EquipPaladinWolfArmorDesc");
		}
	}

	public static string Achievement_EquipPaladinTigerArmorDesc
	{
		get
		{
			return i.Get("Achievement_EquipPaladinTigerArmorDesc");
		}
	}
}

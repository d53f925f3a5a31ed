/*
 * Exposes display text as static read-only properties of the partial class Loc. Each property
 * passes its own name, as a string literal, to i.Get and returns whatever that call gives back.
 * Nothing is stored here, so every read makes a fresh call and reflects what i.Get returns at that
 * moment. The properties are grouped into regions by armor set, by screen and by character class.
 * The key literal is the only link between a property and its text.
 */
using UnityEngine;

public partial class Loc {

    #region Generated Members
	#region i_priestRedHoodArmor
	/// <summary>
	/// The red hood set has only Weapon and Neck entries, so only those two slots can be read
	/// through Loc for it. Each set below has all six slots: Helmet, Chest, Hand, Leg, Weapon and
	/// Neck.
	/// </summary>
	public static string i_priestRedHoodArmorWeapon    { get{ return i.Get( "i_priestRedHoodArmorWeapon" ); }}
	/// <summary>
	/// Reading Loc.i_priestRedHoodArmorNeck calls i.Get("i_priestRedHoodArmorNeck") and hands back
	/// that result unchanged. The property adds no fallback, trimming or formatting of its own.
	/// </summary>
	public static string i_priestRedHoodArmorNeck      { get{ return i.Get( "i_priestRedHoodArmorNeck" ); }}
	#endregion

	#region i_sinlordBasicArmor
	/// <summary>
	/// Every armor key is built as i_, then the lowercase class, then the set, then Armor, then the
	/// slot. For example, i_sinlordBasicArmorHelmet looks up "i_sinlordBasicArmorHelmet". The
	/// compiler checks only the property name and never the literal, so a typo in either half lets
	/// the two differ silently.
	/// </summary>
	public static string i_sinlordBasicArmorHelmet     { get{ return i.Get( "i_sinlordBasicArmorHelmet" ); }}
	public static string i_sinlordBasicArmorChest      { get{ return i.Get( "i_sinlordBasicArmorChest" ); }}
	/// <summary>
	/// The slot parts of the keys are singular, Hand and Leg, in every set. A new set must follow
	/// that spelling if its names are to line up with the existing ones.
	/// </summary>
	public static string i_sinlordBasicArmorHand       { get{ return i.Get( "i_sinlordBasicArmorHand" ); }}
	public static string i_sinlordBasicArmorLeg        { get{ return i.Get( "i_sinlordBasicArmorLeg" ); }}
	public static string i_sinlordBasicArmorWeapon     { get{ return i.Get( "i_sinlordBasicArmorWeapon" ); }}
	/// <summary>
	/// Neck closes each set, and the slot order Helmet, Chest, Hand, Leg, Weapon, Neck is the same
	/// in every full set. Keeping that order makes a missing or misspelled slot easy to spot by
	/// eye.
	/// </summary>
	public static string i_sinlordBasicArmorNeck       { get{ return i.Get( "i_sinlordBasicArmorNeck" ); }}
	#endregion

	#region i_sinlordGhoulArmor
	/// <summary>
	/// Ghoul is the second of eight sinlord sets in this file: Basic, Ghoul, Zero, Trap, Demon,
	/// Diablo, Fear and Vader. At six slots each, that gives 8 × 6 = 48 sinlord armor properties.
	/// </summary>
	public static string i_sinlordGhoulArmorHelmet     { get{ return i.Get( "i_sinlordGhoulArmorHelmet" ); }}
	public static string i_sinlordGhoulArmorChest      { get{ return i.Get( "i_sinlordGhoulArmorChest" ); }}
	public static string i_sinlordGhoulArmorHand       { get{ return i.Get( "i_sinlordGhoulArmorHand" ); }}
	public static string i_sinlordGhoulArmorLeg        { get{ return i.Get( "i_sinlordGhoulArmorLeg" ); }}
	/// <summary>
	/// Each property has a getter and no setter, so text cannot be assigned through Loc. Changing
	/// what a name shows has to happen in whatever i.Get reads, not here.
	/// </summary>
	public static string i_sinlordGhoulArmorWeapon     { get{ return i.Get( "i_sinlordGhoulArmorWeapon" ); }}
	public static string i_sinlordGhoulArmorNeck       { get{ return i.Get( "i_sinlordGhoulArmorNeck" ); }}
	#endregion

	#region i_sinlordZeroArmor
	/// <summary>
	/// The set name sits between the class and Armor, as in Zero within i_sinlordZeroArmorHelmet.
	/// Renaming a set means changing all six property names and all six literals together.
	/// </summary>
	public static string i_sinlordZeroArmorHelmet      { get{ return i.Get( "i_sinlordZeroArmorHelmet" ); }}
	public static string i_sinlordZeroArmorChest       { get{ return i.Get( "i_sinlordZeroArmorChest" ); }}
	public static string i_sinlordZeroArmorHand        { get{ return i.Get( "i_sinlordZeroArmorHand" ); }}
	public static string i_sinlordZeroArmorLeg         { get{ return i.Get( "i_sinlordZeroArmorLeg" ); }}
	/// <summary>
	/// A caller that keeps the returned string in a field holds the text from that moment. Reading
	/// the property again makes a new i.Get call and can pick up a different result.
	/// </summary>
	public static string i_sinlordZeroArmorWeapon      { get{ return i.Get( "i_sinlordZeroArmorWeapon" ); }}
	public static string i_sinlordZeroArmorNeck        { get{ return i.Get( "i_sinlordZeroArmorNeck" ); }}
	#endregion

	#region i_sinlordTrapArmor
	/// <summary>
	/// The Trap set keys follow the same six-slot shape. i_sinlordTrapArmorChest, for example,
	/// passes "i_sinlordTrapArmorChest" to i.Get.
	/// </summary>
	public static string i_sinlordTrapArmorHelmet      { get{ return i.Get( "i_sinlordTrapArmorHelmet" ); }}
	public static string i_sinlordTrapArmorChest       { get{ return i.Get( "i_sinlordTrapArmorChest" ); }}
	public static string i_sinlordTrapArmorHand        { get{ return i.Get( "i_sinlordTrapArmorHand" ); }}
	public static string i_sinlordTrapArmorLeg         { get{ return i.Get( "i_sinlordTrapArmorLeg" ); }}
	/// <summary>
	/// The literal is passed as written, casing included. The key must keep the lowercase sinlord,
	/// even though the skill region further down spells the class SinLord.
	/// </summary>
	public static string i_sinlordTrapArmorWeapon      { get{ return i.Get( "i_sinlordTrapArmorWeapon" ); }}
	public static string i_sinlordTrapArmorNeck        { get{ return i.Get( "i_sinlordTrapArmorNeck" ); }}
	#endregion

	#region i_sinlordDemonArmor
	/// <summary>
	/// The Demon set keys differ from the Ghoul and Trap keys only in the set segment. A copied
	/// block therefore needs that segment changed in both the property names and the literals.
	/// </summary>
	public static string i_sinlordDemonArmorHelmet     { get{ return i.Get( "i_sinlordDemonArmorHelmet" ); }}
	public static string i_sinlordDemonArmorChest      { get{ return i.Get( "i_sinlordDemonArmorChest" ); }}
	public static string i_sinlordDemonArmorHand       { get{ return i.Get( "i_sinlordDemonArmorHand" ); }}
	public static string i_sinlordDemonArmorLeg        { get{ return i.Get( "i_sinlordDemonArmorLeg" ); }}
	/// <summary>
	/// The Weapon slot is one of the six armor slots here, with its own key such as
	/// "i_sinlordDemonArmorWeapon". It is read the same way as Helmet or Neck.
	/// </summary>
	public static string i_sinlordDemonArmorWeapon     { get{ return i.Get( "i_sinlordDemonArmorWeapon" ); }}
	public static string i_sinlordDemonArmorNeck       { get{ return i.Get( "i_sinlordDemonArmorNeck" ); }}
	#endregion

	#region i_sinlordDiabloArmor
	/// <summary>
	/// Diablo follows the same pattern. Reading Loc.i_sinlordDiabloArmorLeg calls
	/// i.Get("i_sinlordDiabloArmorLeg") on every access.
	/// </summary>
	public static string i_sinlordDiabloArmorHelmet    { get{ return i.Get( "i_sinlordDiabloArmorHelmet" ); }}
	public static string i_sinlordDiabloArmorChest     { get{ return i.Get( "i_sinlordDiabloArmorChest" ); }}
	public static string i_sinlordDiabloArmorHand      { get{ return i.Get( "i_sinlordDiabloArmorHand" ); }}
	public static string i_sinlordDiabloArmorLeg       { get{ return i.Get( "i_sinlordDiabloArmorLeg" ); }}
	public static string i_sinlordDiabloArmorWeapon    { get{ return i.Get( "i_sinlordDiabloArmorWeapon" ); }}
	public static string i_sinlordDiabloArmorNeck      { get{ return i.Get( "i_sinlordDiabloArmorNeck" ); }}
	#endregion

	#region i_sinlordFearArmor
	/// <summary>
	/// Fear keeps the standard six slots. Its Helmet key is "i_sinlordFearArmorHelmet", matching
	/// the property name exactly.
	/// </summary>
	public static string i_sinlordFearArmorHelmet      { get{ return i.Get( "i_sinlordFearArmorHelmet" ); }}
	public static string i_sinlordFearArmorChest       { get{ return i.Get( "i_sinlordFearArmorChest" ); }}
	public static string i_sinlordFearArmorHand        { get{ return i.Get( "i_sinlordFearArmorHand" ); }}
	public static string i_sinlordFearArmorLeg         { get{ return i.Get( "i_sinlordFearArmorLeg" ); }}
	public static string i_sinlordFearArmorWeapon      { get{ return i.Get( "i_sinlordFearArmorWeapon" ); }}
	public static string i_sinlordFearArmorNeck        { get{ return i.Get( "i_sinlordFearArmorNeck" ); }}
	#endregion

	#region i_sinlordVaderArmor
	/// <summary>
	/// Vader is the last sinlord set. Its six properties bring the sinlord armor count to 48, with
	/// Basic through Vader each contributing Helmet, Chest, Hand, Leg, Weapon and Neck.
	/// </summary>
	public static string i_sinlordVaderArmorHelmet     { get{ return i.Get( "i_sinlordVaderArmorHelmet" ); }}
	public static string i_sinlordVaderArmorChest      { get{ return i.Get( "i_sinlordVaderArmorChest" ); }}
	public static string i_sinlordVaderArmorHand       { get{ return i.Get( "i_sinlordVaderArmorHand" ); }}
	public static string i_sinlordVaderArmorLeg        { get{ return i.Get( "i_sinlordVaderArmorLeg" ); }}
	public static string i_sinlordVaderArmorWeapon     { get{ return i.Get( "i_sinlordVaderArmorWeapon" ); }}
	/// <summary>
	/// Each property body is a single return of the i.Get call. Any exception or special value that
	/// call produces reaches the caller directly, because nothing here catches or replaces it.
	/// </summary>
	public static string i_sinlordVaderArmorNeck       { get{ return i.Get( "i_sinlordVaderArmorNeck" ); }}
	#endregion

	#region i_wizardBasicArmor
	/// <summary>
	/// The wizard sets use the lowercase wizard segment in their keys. The eight sets are Basic,
	/// Cloud, Tree, Leaf, Grey, Sea, Dark and Oz, which gives another 8 × 6 = 48 properties.
	/// </summary>
	public static string i_wizardBasicArmorHelmet      { get{ return i.Get( "i_wizardBasicArmorHelmet" ); }}
	public static string i_wizardBasicArmorChest       { get{ return i.Get( "i_wizardBasicArmorChest" ); }}
	public static string i_wizardBasicArmorHand        { get{ return i.Get( "i_wizardBasicArmorHand" ); }}
	public static string i_wizardBasicArmorLeg         { get{ return i.Get( "i_wizardBasicArmorLeg" ); }}
	public static string i_wizardBasicArmorWeapon      { get{ return i.Get( "i_wizardBasicArmorWeapon" ); }}
	public static string i_wizardBasicArmorNeck        { get{ return i.Get( "i_wizardBasicArmorNeck" ); }}
	#endregion

	#region i_wizardCloudArmor
	/// <summary>
	/// i_wizardCloudArmorHelmet looks up "i_wizardCloudArmorHelmet". The name and literal are kept
	/// identical here, as in every other member of this class.
	/// </summary>
	public static string i_wizardCloudArmorHelmet      { get{ return i.Get( "i_wizardCloudArmorHelmet" ); }}
	public static string i_wizardCloudArmorChest       { get{ return i.Get( "i_wizardCloudArmorChest" ); }}
	public static string i_wizardCloudArmorHand        { get{ return i.Get( "i_wizardCloudArmorHand" ); }}
	public static string i_wizardCloudArmorLeg         { get{ return i.Get( "i_wizardCloudArmorLeg" ); }}
	public static string i_wizardCloudArmorWeapon      { get{ return i.Get( "i_wizardCloudArmorWeapon" ); }}
	public static string i_wizardCloudArmorNeck        { get{ return i.Get( "i_wizardCloudArmorNeck" ); }}
	#endregion

	#region i_wizardTreeArmor
	/// <summary>
	/// The Tree set has the same six slots in the same order. Its Neck key is
	/// "i_wizardTreeArmorNeck".
	/// </summary>
	public static string i_wizardTreeArmorHelmet       { get{ return i.Get( "i_wizardTreeArmorHelmet" ); }}
	public static string i_wizardTreeArmorChest        { get{ return i.Get( "i_wizardTreeArmorChest" ); }}
	public static string i_wizardTreeArmorHand         { get{ return i.Get( "i_wizardTreeArmorHand" ); }}
	public static string i_wizardTreeArmorLeg          { get{ return i.Get( "i_wizardTreeArmorLeg" ); }}
	public static string i_wizardTreeArmorWeapon       { get{ return i.Get( "i_wizardTreeArmorWeapon" ); }}
	public static string i_wizardTreeArmorNeck         { get{ return i.Get( "i_wizardTreeArmorNeck" ); }}
	#endregion

	#region i_wizardLeafArmor
	/// <summary>
	/// Leaf and Tree differ only in the set segment. A single-word change must be made in both the
	/// name and the literal of each of the six lines.
	/// </summary>
	public static string i_wizardLeafArmorHelmet       { get{ return i.Get( "i_wizardLeafArmorHelmet" ); }}
	public static string i_wizardLeafArmorChest        { get{ return i.Get( "i_wizardLeafArmorChest" ); }}
	public static string i_wizardLeafArmorHand         { get{ return i.Get( "i_wizardLeafArmorHand" ); }}
	public static string i_wizardLeafArmorLeg          { get{ return i.Get( "i_wizardLeafArmorLeg" ); }}
	public static string i_wizardLeafArmorWeapon       { get{ return i.Get( "i_wizardLeafArmorWeapon" ); }}
	public static string i_wizardLeafArmorNeck         { get{ return i.Get( "i_wizardLeafArmorNeck" ); }}
	#endregion

	#region i_wizardGreyArmor
	/// <summary>
	/// Grey is spelled with an e in both the property names and the keys. A caller looking up
	/// "Gray" would find no property on Loc.
	/// </summary>
	public static string i_wizardGreyArmorHelmet       { get{ return i.Get( "i_wizardGreyArmorHelmet" ); }}
	public static string i_wizardGreyArmorChest        { get{ return i.Get( "i_wizardGreyArmorChest" ); }}
	public static string i_wizardGreyArmorHand         { get{ return i.Get( "i_wizardGreyArmorHand" ); }}
	public static string i_wizardGreyArmorLeg          { get{ return i.Get( "i_wizardGreyArmorLeg" ); }}
	public static string i_wizardGreyArmorWeapon       { get{ return i.Get( "i_wizardGreyArmorWeapon" ); }}
	public static string i_wizardGreyArmorNeck         { get{ return i.Get( "i_wizardGreyArmorNeck" ); }}
	#endregion

	#region i_wizardSeaArmor
	/// <summary>
	/// The Sea set keys, such as "i_wizardSeaArmorHand", use the singular Hand like all the other
	/// sets.
	/// </summary>
	public static string i_wizardSeaArmorHelmet        { get{ return i.Get( "i_wizardSeaArmorHelmet" ); }}
	public static string i_wizardSeaArmorChest         { get{ return i.Get( "i_wizardSeaArmorChest" ); }}
	public static string i_wizardSeaArmorHand          { get{ return i.Get( "i_wizardSeaArmorHand" ); }}
	public static string i_wizardSeaArmorLeg           { get{ return i.Get( "i_wizardSeaArmorLeg" ); }}
	public static string i_wizardSeaArmorWeapon        { get{ return i.Get( "i_wizardSeaArmorWeapon" ); }}
	public static string i_wizardSeaArmorNeck          { get{ return i.Get( "i_wizardSeaArmorNeck" ); }}
	#endregion

	#region i_wizardDarkArmor
	/// <summary>
	/// Dark follows the same six-slot pattern. Reading i_wizardDarkArmorWeapon passes
	/// "i_wizardDarkArmorWeapon" to i.Get and returns the result.
	/// </summary>
	public static string i_wizardDarkArmorHelmet       { get{ return i.Get( "i_wizardDarkArmorHelmet" ); }}
	public static string i_wizardDarkArmorChest        { get{ return i.Get( "i_wizardDarkArmorChest" ); }}
	public static string i_wizardDarkArmorHand         { get{ return i.Get( "i_wizardDarkArmorHand" ); }}
	public static string i_wizardDarkArmorLeg          { get{ return i.Get( "i_wizardDarkArmorLeg" ); }}
	public static string i_wizardDarkArmorWeapon       { get{ return i.Get( "i_wizardDarkArmorWeapon" ); }}
	public static string i_wizardDarkArmorNeck         { get{ return i.Get( "i_wizardDarkArmorNeck" ); }}
	#endregion

	#region i_wizardOzArmor
	/// <summary>
	/// Oz is the last wizard set. The literal keeps the capital O and lowercase z exactly as in the
	/// property name.
	/// </summary>
	public static string i_wizardOzArmorHelmet         { get{ return i.Get( "i_wizardOzArmorHelmet" ); }}
	public static string i_wizardOzArmorChest          { get{ return i.Get( "i_wizardOzArmorChest" ); }}
	public static string i_wizardOzArmorHand           { get{ return i.Get( "i_wizardOzArmorHand" ); }}
	public static string i_wizardOzArmorLeg            { get{ return i.Get( "i_wizardOzArmorLeg" ); }}
	public static string i_wizardOzArmorWeapon         { get{ return i.Get( "i_wizardOzArmorWeapon" ); }}
	public static string i_wizardOzArmorNeck           { get{ return i.Get( "i_wizardOzArmorNeck" ); }}
	#endregion

	#region i_monkBasicArmor
	/// <summary>
	/// The monk sets use the lowercase monk segment. The eight sets are Basic, Bull, Crow, Hell,
	/// Ice, Nova, Samurai and Yang, which again gives 8 × 6 = 48 properties.
	/// </summary>
	public static string i_monkBasicArmorHelmet        { get{ return i.Get( "i_monkBasicArmorHelmet" ); }}
	public static string i_monkBasicArmorChest         { get{ return i.Get( "i_monkBasicArmorChest" ); }}
	public static string i_monkBasicArmorHand          { get{ return i.Get( "i_monkBasicArmorHand" ); }}
	public static string i_monkBasicArmorLeg           { get{ return i.Get( "i_monkBasicArmorLeg" ); }}
	public static string i_monkBasicArmorWeapon        { get{ return i.Get( "i_monkBasicArmorWeapon" ); }}
	public static string i_monkBasicArmorNeck          { get{ return i.Get( "i_monkBasicArmorNeck" ); }}
	#endregion

	#region i_monkBullArmor
	/// <summary>
	/// Bull keys follow the shared layout. i_monkBullArmorChest passes "i_monkBullArmorChest" to
	/// i.Get.
	/// </summary>
	public static string i_monkBullArmorHelmet         { get{ return i.Get( "i_monkBullArmorHelmet" ); }}
	public static string i_monkBullArmorChest          { get{ return i.Get( "i_monkBullArmorChest" ); }}
	public static string i_monkBullArmorHand           { get{ return i.Get( "i_monkBullArmorHand" ); }}
	public static string i_monkBullArmorLeg            { get{ return i.Get( "i_monkBullArmorLeg" ); }}
	public static string i_monkBullArmorWeapon         { get{ return i.Get( "i_monkBullArmorWeapon" ); }}
	public static string i_monkBullArmorNeck           { get{ return i.Get( "i_monkBullArmorNeck" ); }}
	#endregion

	#region i_monkCrowArmor
	/// <summary>
	/// The Crow set has the standard Helmet, Chest, Hand, Leg, Weapon and Neck members, each
	/// calling i.Get with its own name.
	/// </summary>
	public static string i_monkCrowArmorHelmet         { get{ return i.Get( "i_monkCrowArmorHelmet" ); }}
	public static string i_monkCrowArmorChest          { get{ return i.Get( "i_monkCrowArmorChest" ); }}
	public static string i_monkCrowArmorHand           { get{ return i.Get( "i_monkCrowArmorHand" ); }}
	public static string i_monkCrowArmorLeg            { get{ return i.Get( "i_monkCrowArmorLeg" ); }}
	public static string i_monkCrowArmorWeapon         { get{ return i.Get( "i_monkCrowArmorWeapon" ); }}
	public static string i_monkCrowArmorNeck           { get{ return i.Get( "i_monkCrowArmorNeck" ); }}
	#endregion

	#region i_monkHellArmor
	/// <summary>
	/// Hell is the set segment here. Its six literals must stay in step with their property names
	/// when either is edited.
	/// </summary>
	public static string i_monkHellArmorHelmet         { get{ return i.Get( "i_monkHellArmorHelmet" ); }}
	public static string i_monkHellArmorChest          { get{ return i.Get( "i_monkHellArmorChest" ); }}
	public static string i_monkHellArmorHand           { get{ return i.Get( "i_monkHellArmorHand" ); }}
	public static string i_monkHellArmorLeg            { get{ return i.Get( "i_monkHellArmorLeg" ); }}
	public static string i_monkHellArmorWeapon         { get{ return i.Get( "i_monkHellArmorWeapon" ); }}
	public static string i_monkHellArmorNeck           { get{ return i.Get( "i_monkHellArmorNeck" ); }}
	#endregion

	#region i_monkIceArmor
	/// <summary>
	/// Ice follows the same pattern. Reading i_monkIceArmorLeg makes one i.Get call with
	/// "i_monkIceArmorLeg".
	/// </summary>
	public static string i_monkIceArmorHelmet          { get{ return i.Get( "i_monkIceArmorHelmet" ); }}
	public static string i_monkIceArmorChest           { get{ return i.Get( "i_monkIceArmorChest" ); }}
	public static string i_monkIceArmorHand            { get{ return i.Get( "i_monkIceArmorHand" ); }}
	public static string i_monkIceArmorLeg             { get{ return i.Get( "i_monkIceArmorLeg" ); }}
	public static string i_monkIceArmorWeapon          { get{ return i.Get( "i_monkIceArmorWeapon" ); }}
	public static string i_monkIceArmorNeck            { get{ return i.Get( "i_monkIceArmorNeck" ); }}
	#endregion

	#region i_monkNovaArmor
	/// <summary>
	/// The Nova set keys, like the others, have no separator between the set name and Armor, as in
	/// "i_monkNovaArmorHelmet".
	/// </summary>
	public static string i_monkNovaArmorHelmet         { get{ return i.Get( "i_monkNovaArmorHelmet" ); }}
	public static string i_monkNovaArmorChest          { get{ return i.Get( "i_monkNovaArmorChest" ); }}
	public static string i_monkNovaArmorHand           { get{ return i.Get( "i_monkNovaArmorHand" ); }}
	public static string i_monkNovaArmorLeg            { get{ return i.Get( "i_monkNovaArmorLeg" ); }}
	public static string i_monkNovaArmorWeapon         { get{ return i.Get( "i_monkNovaArmorWeapon" ); }}
	public static string i_monkNovaArmorNeck           { get{ return i.Get( "i_monkNovaArmorNeck" ); }}
	#endregion

	#region i_monkSamuraiArmor
	/// <summary>
	/// Samurai is the longest set segment among the monk sets. Its lines are padded so that the
	/// getters still line up in a column.
	/// </summary>
	public static string i_monkSamuraiArmorHelmet      { get{ return i.Get( "i_monkSamuraiArmorHelmet" ); }}
	public static string i_monkSamuraiArmorChest       { get{ return i.Get( "i_monkSamuraiArmorChest" ); }}
	public static string i_monkSamuraiArmorHand        { get{ return i.Get( "i_monkSamuraiArmorHand" ); }}
	public static string i_monkSamuraiArmorLeg         { get{ return i.Get( "i_monkSamuraiArmorLeg" ); }}
	public static string i_monkSamuraiArmorWeapon      { get{ return i.Get( "i_monkSamuraiArmorWeapon" ); }}
	public static string i_monkSamuraiArmorNeck        { get{ return i.Get( "i_monkSamuraiArmorNeck" ); }}
	#endregion

	#region i_monkYangArmor
	/// <summary>
	/// Yang is the last armor set here. Counting the two red hood entries, this file has 48 × 3 + 2
	/// = 146 armor properties.
	/// </summary>
	public static string i_monkYangArmorHelmet         { get{ return i.Get( "i_monkYangArmorHelmet" ); }}
	public static string i_monkYangArmorChest          { get{ return i.Get( "i_monkYangArmorChest" ); }}
	public static string i_monkYangArmorHand           { get{ return i.Get( "i_monkYangArmorHand" ); }}
	public static string i_monkYangArmorLeg            { get{ return i.Get( "i_monkYangArmorLeg" ); }}
	public static string i_monkYangArmorWeapon         { get{ return i.Get( "i_monkYangArmorWeapon" ); }}
	public static string i_monkYangArmorNeck           { get{ return i.Get( "i_monkYangArmorNeck" ); }}
	#endregion

	#region InfoScreen
	/// <summary>
	/// The non-armor keys switch to a Region_Label form without the i_ prefix. For example,
	/// InfoScreen_Yes looks up "InfoScreen_Yes".
	/// </summary>
	public static string InfoScreen_Yes                { get{ return i.Get( "InfoScreen_Yes" ); }}
	/// <summary>
	/// Yes and No are separate keys, so each is fetched with its own i.Get call, even when both are
	/// shown together.
	/// </summary>
	public static string InfoScreen_No                 { get{ return i.Get( "InfoScreen_No" ); }}
	#endregion

	#region Skills
	/// <summary>
	/// The trailing underscore is part of the key. Dropping it from the literal would make this
	/// property look up a different key from the one it names.
	/// </summary>
	public static string Skills_Are_you_sure_to_reset_ { get{ return i.Get( "Skills_Are_you_sure_to_reset_" ); }}
	/// <summary>
	/// Skills_Requires_level_ also ends in an underscore, which must be kept in the literal. The
	/// property returns the looked-up text only and combines it with no value.
	/// </summary>
	public static string Skills_Requires_level_        { get{ return i.Get( "Skills_Requires_level_" ); }}
	#endregion

	#region Consul
	/// <summary>
	/// The Consul region holds four keys. Each one starts with Consul_ followed by its own label.
	/// </summary>
	public static string Consul_Hire                   { get{ return i.Get( "Consul_Hire" ); }}
	public static string Consul_Recruit                { get{ return i.Get( "Consul_Recruit" ); }}
	public static string Consul_Dismiss                { get{ return i.Get( "Consul_Dismiss" ); }}
	/// <summary>
	/// Consul_Level_ keeps its trailing underscore in both the property name and the key, like the
	/// other underscore-ending keys in this file.
	/// </summary>
	public static string Consul_Level_                 { get{ return i.Get( "Consul_Level_" ); }}
	#endregion

	#region OfflineVictoryScreen
	/// <summary>
	/// OfflineVictoryScreen_No_Item_ also ends in an underscore. Its long name fills the padding
	/// column, so the getter starts right after it.
	/// </summary>
	public static string OfflineVictoryScreen_No_Item_ { get{ return i.Get( "OfflineVictoryScreen_No_Item_" ); }}
	#endregion

	#region Tutorial
	/// <summary>
	/// The two tutorial keys differ only in Complete versus Continue. A swap between them compiles
	/// cleanly and only shows up as the wrong text being read.
	/// </summary>
	public static string Tutorial_Click_To_Complete_   { get{ return i.Get( "Tutorial_Click_To_Complete_" ); }}
	public static string Tutorial_Click_To_Continue_   { get{ return i.Get( "Tutorial_Click_To_Continue_" ); }}
	#endregion

	#region Achievement
	/// <summary>
	/// The key repeats Achievement, once as the region prefix and once in the label. The literal
	/// must keep both.
	/// </summary>
	public static string Achievement_Achievement_Unlocked { get{ return i.Get( "Achievement_Achievement_Unlocked" ); }}
	/// <summary>
	/// Digits inside a key, as in Kill10Bandit, are part of the exact string passed to i.Get.
	/// </summary>
	public static string Achievement_Kill10Bandit      { get{ return i.Get( "Achievement_Kill10Bandit" ); }}
	#endregion

	#region Gladiator
	/// <summary>
	/// Skills run from 1 to 11, and each name key is followed by its _Desc key, which gives 22
	/// Gladiator properties. Gladiator_Skill_1 and Gladiator_Skill_1_Desc are two separate i.Get
	/// calls.
	/// </summary>
	public static string Gladiator_Skill_1             { get{ return i.Get( "Gladiator_Skill_1" ); }}
	public static string Gladiator_Skill_1_Desc        { get{ return i.Get( "Gladiator_Skill_1_Desc" ); }}
	public static string Gladiator_Skill_2             { get{ return i.Get( "Gladiator_Skill_2" ); }}
	public static string Gladiator_Skill_2_Desc        { get{ return i.Get( "Gladiator_Skill_2_Desc" ); }}
	public static string Gladiator_Skill_3             { get{ return i.Get( "Gladiator_Skill_3" ); }}
	public static string Gladiator_Skill_3_Desc        { get{ return i.Get( "Gladiator_Skill_3_Desc" ); }}
	public static string Gladiator_Skill_4             { get{ return i.Get( "Gladiator_Skill_4" ); }}
	public static string Gladiator_Skill_4_Desc        { get{ return i.Get( "Gladiator_Skill_4_Desc" ); }}
	public static string Gladiator_Skill_5             { get{ return i.Get( "Gladiator_Skill_5" ); }}
	public static string Gladiator_Skill_5_Desc        { get{ return i.Get( "Gladiator_Skill_5_Desc" ); }}
	public static string Gladiator_Skill_6             { get{ return i.Get( "Gladiator_Skill_6" ); }}
	public static string Gladiator_Skill_6_Desc        { get{ return i.Get( "Gladiator_Skill_6_Desc" ); }}
	public static string Gladiator_Skill_7             { get{ return i.Get( "Gladiator_Skill_7" ); }}
	public static string Gladiator_Skill_7_Desc        { get{ return i.Get( "Gladiator_Skill_7_Desc" ); }}
	public static string Gladiator_Skill_8             { get{ return i.Get( "Gladiator_Skill_8" ); }}
	public static string Gladiator_Skill_8_Desc        { get{ return i.Get( "Gladiator_Skill_8_Desc" ); }}
	public static string Gladiator_Skill_9             { get{ return i.Get( "Gladiator_Skill_9" ); }}
	public static string Gladiator_Skill_9_Desc        { get{ return i.Get( "Gladiator_Skill_9_Desc" ); }}
	/// <summary>
	/// Numbers are not zero-padded. Skill_10 comes after Skill_9 in source order but before Skill_2
	/// in plain ordinal string order.
	/// </summary>
	public static string Gladiator_Skill_10            { get{ return i.Get( "Gladiator_Skill_10" ); }}
	public static string Gladiator_Skill_10_Desc       { get{ return i.Get( "Gladiator_Skill_10_Desc" ); }}
	public static string Gladiator_Skill_11            { get{ return i.Get( "Gladiator_Skill_11" ); }}
	public static string Gladiator_Skill_11_Desc       { get{ return i.Get( "Gladiator_Skill_11_Desc" ); }}
	#endregion

	#region Hunter
	/// <summary>
	/// Hunter has the same eleven name and _Desc pairs. Hunter_Skill_4_Desc, for example, looks up
	/// "Hunter_Skill_4_Desc".
	/// </summary>
	public static string Hunter_Skill_1                { get{ return i.Get( "Hunter_Skill_1" ); }}
	public static string Hunter_Skill_1_Desc           { get{ return i.Get( "Hunter_Skill_1_Desc" ); }}
	public static string Hunter_Skill_2                { get{ return i.Get( "Hunter_Skill_2" ); }}
	public static string Hunter_Skill_2_Desc           { get{ return i.Get( "Hunter_Skill_2_Desc" ); }}
	public static string Hunter_Skill_3                { get{ return i.Get( "Hunter_Skill_3" ); }}
	public static string Hunter_Skill_3_Desc           { get{ return i.Get( "Hunter_Skill_3_Desc" ); }}
	public static string Hunter_Skill_4                { get{ return i.Get( "Hunter_Skill_4" ); }}
	public static string Hunter_Skill_4_Desc           { get{ return i.Get( "Hunter_Skill_4_Desc" ); }}
	public static string Hunter_Skill_5                { get{ return i.Get( "Hunter_Skill_5" ); }}
	public static string Hunter_Skill_5_Desc           { get{ return i.Get( "Hunter_Skill_5_Desc" ); }}
	public static string Hunter_Skill_6                { get{ return i.Get( "Hunter_Skill_6" ); }}
	public static string Hunter_Skill_6_Desc           { get{ return i.Get( "Hunter_Skill_6_Desc" ); }}
	public static string Hunter_Skill_7                { get{ return i.Get( "Hunter_Skill_7" ); }}
	public static string Hunter_Skill_7_Desc           { get{ return i.Get( "Hunter_Skill_7_Desc" ); }}
	public static string Hunter_Skill_8                { get{ return i.Get( "Hunter_Skill_8" ); }}
	public static string Hunter_Skill_8_Desc           { get{ return i.Get( "Hunter_Skill_8_Desc" ); }}
	public static string Hunter_Skill_9                { get{ return i.Get( "Hunter_Skill_9" ); }}
	public static string Hunter_Skill_9_Desc           { get{ return i.Get( "Hunter_Skill_9_Desc" ); }}
	public static string Hunter_Skill_10               { get{ return i.Get( "Hunter_Skill_10" ); }}
	public static string Hunter_Skill_10_Desc          { get{ return i.Get( "Hunter_Skill_10_Desc" ); }}
	public static string Hunter_Skill_11               { get{ return i.Get( "Hunter_Skill_11" ); }}
	public static string Hunter_Skill_11_Desc          { get{ return i.Get( "Hunter_Skill_11_Desc" ); }}
	#endregion

	#region Paladin
	/// <summary>
	/// Paladin repeats the eleven-pair layout. Keeping the numbering parallel across classes means
	/// Skill_n and Skill_n_Desc always share the same n.
	/// </summary>
	public static string Paladin_Skill_1               { get{ return i.Get( "Paladin_Skill_1" ); }}
	public static string Paladin_Skill_1_Desc          { get{ return i.Get( "Paladin_Skill_1_Desc" ); }}
	public static string Paladin_Skill_2               { get{ return i.Get( "Paladin_Skill_2" ); }}
	public static string Paladin_Skill_2_Desc          { get{ return i.Get( "Paladin_Skill_2_Desc" ); }}
	public static string Paladin_Skill_3               { get{ return i.Get( "Paladin_Skill_3" ); }}
	public static string Paladin_Skill_3_Desc          { get{ return i.Get( "Paladin_Skill_3_Desc" ); }}
	public static string Paladin_Skill_4               { get{ return i.Get( "Paladin_Skill_4" ); }}
	public static string Paladin_Skill_4_Desc          { get{ return i.Get( "Paladin_Skill_4_Desc" ); }}
	public static string Paladin_Skill_5               { get{ return i.Get( "Paladin_Skill_5" ); }}
	public static string Paladin_Skill_5_Desc          { get{ return i.Get( "Paladin_Skill_5_Desc" ); }}
	public static string Paladin_Skill_6               { get{ return i.Get( "Paladin_Skill_6" ); }}
	public static string Paladin_Skill_6_Desc          { get{ return i.Get( "Paladin_Skill_6_Desc" ); }}
	public static string Paladin_Skill_7               { get{ return i.Get( "Paladin_Skill_7" ); }}
	public static string Paladin_Skill_7_Desc          { get{ return i.Get( "Paladin_Skill_7_Desc" ); }}
	public static string Paladin_Skill_8               { get{ return i.Get( "Paladin_Skill_8" ); }}
	public static string Paladin_Skill_8_Desc          { get{ return i.Get( "Paladin_Skill_8_Desc" ); }}
	public static string Paladin_Skill_9               { get{ return i.Get( "Paladin_Skill_9" ); }}
	public static string Paladin_Skill_9_Desc          { get{ return i.Get( "Paladin_Skill_9_Desc" ); }}
	public static string Paladin_Skill_10              { get{ return i.Get( "Paladin_Skill_10" ); }}
	public static string Paladin_Skill_10_Desc         { get{ return i.Get( "Paladin_Skill_10_Desc" ); }}
	public static string Paladin_Skill_11              { get{ return i.Get( "Paladin_Skill_11" ); }}
	public static string Paladin_Skill_11_Desc         { get{ return i.Get( "Paladin_Skill_11_Desc" ); }}
	#endregion

	#region Priest
	/// <summary>
	/// Priest also has eleven pairs. The class segment here is capitalized, while the armor key
	/// above uses lowercase priest.
	/// </summary>
	public static string Priest_Skill_1                { get{ return i.Get( "Priest_Skill_1" ); }}
	public static string Priest_Skill_1_Desc           { get{ return i.Get( "Priest_Skill_1_Desc" ); }}
	public static string Priest_Skill_2                { get{ return i.Get( "Priest_Skill_2" ); }}
	public static string Priest_Skill_2_Desc           { get{ return i.Get( "Priest_Skill_2_Desc" ); }}
	public static string Priest_Skill_3                { get{ return i.Get( "Priest_Skill_3" ); }}
	public static string Priest_Skill_3_Desc           { get{ return i.Get( "Priest_Skill_3_Desc" ); }}
	public static string Priest_Skill_4                { get{ return i.Get( "Priest_Skill_4" ); }}
	public static string Priest_Skill_4_Desc           { get{ return i.Get( "Priest_Skill_4_Desc" ); }}
	public static string Priest_Skill_5                { get{ return i.Get( "Priest_Skill_5" ); }}
	public static string Priest_Skill_5_Desc           { get{ return i.Get( "Priest_Skill_5_Desc" ); }}
	public static string Priest_Skill_6                { get{ return i.Get( "Priest_Skill_6" ); }}
	public static string Priest_Skill_6_Desc           { get{ return i.Get( "Priest_Skill_6_Desc" ); }}
	public static string Priest_Skill_7                { get{ return i.Get( "Priest_Skill_7" ); }}
	public static string Priest_Skill_7_Desc           { get{ return i.Get( "Priest_Skill_7_Desc" ); }}
	public static string Priest_Skill_8                { get{ return i.Get( "Priest_Skill_8" ); }}
	public static string Priest_Skill_8_Desc           { get{ return i.Get( "Priest_Skill_8_Desc" ); }}
	public static string Priest_Skill_9                { get{ return i.Get( "Priest_Skill_9" ); }}
	public static string Priest_Skill_9_Desc           { get{ return i.Get( "Priest_Skill_9_Desc" ); }}
	public static string Priest_Skill_10               { get{ return i.Get( "Priest_Skill_10" ); }}
	public static string Priest_Skill_10_Desc          { get{ return i.Get( "Priest_Skill_10_Desc" ); }}
	public static string Priest_Skill_11               { get{ return i.Get( "Priest_Skill_11" ); }}
	public static string Priest_Skill_11_Desc          { get{ return i.Get( "Priest_Skill_11_Desc" ); }}
	#endregion

	#region SinLord
	/// <summary>
	/// SinLord is capitalized in these keys, unlike sinlord in the armor keys. Skills 1 to 5 come
	/// as name and _Desc pairs.
	/// </summary>
	public static string SinLord_Skill_1               { get{ return i.Get( "SinLord_Skill_1" ); }}
	public static string SinLord_Skill_1_Desc          { get{ return i.Get( "SinLord_Skill_1_Desc" ); }}
	public static string SinLord_Skill_2               { get{ return i.Get( "SinLord_Skill_2" ); }}
	public static string SinLord_Skill_2_Desc          { get{ return i.Get( "SinLord_Skill_2_Desc" ); }}
	public static string SinLord_Skill_3               { get{ return i.Get( "SinLord_Skill_3" ); }}
	public static string SinLord_Skill_3_Desc          { get{ return i.Get( "SinLord_Skill_3_Desc" ); }}
	public static string SinLord_Skill_4               { get{ return i.Get( "SinLord_Skill_4" ); }}
	public static string SinLord_Skill_4_Desc          { get{ return i.Get( "SinLord_Skill_4_Desc" ); }}
	public static string SinLord_Skill_5               { get{ return i.Get( "SinLord_Skill_5" ); }}
	public static string SinLord_Skill_5_Desc          { get{ return i.Get( "SinLord_Skill_5_Desc" ); }}
	/// <summary>
	/// SinLord_Skill_6 has no matching _Desc member in this region, so this region holds 11
	/// properties rather than 12.
	/// </summary>
	public static string SinLord_Skill_6               { get{ return i.Get( "SinLord_Skill_6" ); }}
	#endregion
	#endregion
}

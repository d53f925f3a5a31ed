public partial class Loc {
    /// <summary>
    /// Static get-only property with no backing field: each read passes a fixed key string to i.Get
    /// and returns that result unchanged. Nothing is cached here, so reading it twice calls i.Get
    /// twice. Every property in this class follows this same one-line shape.
    /// </summary>
    public static string InformationScreen_FacebookAlreadyHaveAccount {
        get {
            // The literal is spelled exactly like the property name. It is the only link between
            // this property and what i.Get works with. Renaming the property does not rename the
            // key, and the compiler does not check the literal, so a typo builds fine and only
            // shows up at run time in whatever i.Get returns.
            return i.Get("InformationScreen_FacebookAlreadyHaveAccount");
        }
    }
    public static string InformationScreen_ContinueWithOldAccount {
        get {
            return i.Get("InformationScreen_ContinueWithOldAccount");
        }
    }
    /// <summary>
    /// There is no parameter or branch here. The caller decides which text it needs by choosing
    /// which property to read, not by passing a value in.
    /// </summary>
    public static string InformationScreen_ContinueWithNewAccount {
        get {
            return i.Get("InformationScreen_ContinueWithNewAccount");
        }
    }
    public static string InformationScreen_ContinueWithoutAnyChanges {
        get {
            return i.Get("InformationScreen_ContinueWithoutAnyChanges");
        }
    }
    /// <summary>
    /// The key has no underscore before Warning. InformationScreen_ContinueWithNewAccount_Warning
    /// further down does have one, so the two styles appear side by side and each literal has to be
    /// copied exactly as written.
    /// </summary>
    public static string InformationScreen_ContinueWithOldAccountWarning {
        get {
            return i.Get("InformationScreen_ContinueWithOldAccountWarning");
        }
    }
    /// <summary>
    /// This key and InformationScreen_ContinueWithNewAccount_Warning below differ only by one
    /// underscore. They are two different strings passed to i.Get, so swapping one property for the
    /// other changes which key is requested.
    /// </summary>
    public static string InformationScreen_ContinueWithNewAccountWarning {
        get {
            return i.Get("InformationScreen_ContinueWithNewAccountWarning");
        }
    }
    /// <summary>
    /// This starts a run of properties sharing the InformationScreen_ prefix plus a Differences
    /// segment. The prefix is plain text inside each literal, and nothing in this class groups or
    /// lists keys by prefix, so adding a sibling means writing another full property.
    /// </summary>
    public static string InformationScreen_FacebookDifferences_CrossPlatform {
        get {
            return i.Get("InformationScreen_FacebookDifferences_CrossPlatform");
        }
    }
    public static string InformationScreen_FacebookDifferences_CrossDevice {
        get {
            return i.Get("InformationScreen_FacebookDifferences_CrossDevice");
        }
    }
    /// <summary>
    /// Each entry in the Differences run is independent of the others. Their order in the file has
    /// no effect on what any of them returns.
    /// </summary>
    public static string InformationScreen_FacebookDifferences_UnlockPvp {
        get {
            return i.Get("InformationScreen_FacebookDifferences_UnlockPvp");
        }
    }
    public static string InformationScreen_FacebookDifferences_UnlockSurvival {
        get {
            return i.Get("InformationScreen_FacebookDifferences_UnlockSurvival");
        }
    }
    public static string InformationScreen_FacebookDifferences_EarnCrystal {
        get {
            return i.Get("InformationScreen_FacebookDifferences_EarnCrystal");
        }
    }
    public static string InformationScreen_FacebookDifferences_Connect {
        get {
            return i.Get("InformationScreen_FacebookDifferences_Connect");
        }
    }
    /// <summary>
    /// The key stands alone, outside the Differences run, even though it shares the
    /// InformationScreen_ start.
    /// </summary>
    public static string InformationScreen_Facebook_Convert {
        get {
            return i.Get("InformationScreen_Facebook_Convert");
        }
    }
    /// <summary>
    /// This key has no InformationScreen_ prefix yet uses the same getter shape. Key prefixes are
    /// conventions of the strings only and are never read or checked here.
    /// </summary>
    public static string Convert_Delete_Account_Are_You_Sure {
        get {
            return i.Get("Convert_Delete_Account_Are_You_Sure");
        }
    }
    /// <summary>
    /// This is the underscore form of the NewAccount warning key, distinct from the one without the
    /// underscore declared above.
    /// </summary>
    public static string InformationScreen_ContinueWithNewAccount_Warning {
        get {
            return i.Get("InformationScreen_ContinueWithNewAccount_Warning");
        }
    }
    /// <summary>
    /// The key is fixed. No account state is read in this getter, so choosing when to show this
    /// text is left to the caller.
    /// </summary>
    public static string InformationScreen_DeleteGuestAccount_Warning {
        get {
            return i.Get("InformationScreen_DeleteGuestAccount_Warning");
        }
    }
    /// <summary>
    /// The trailing number is part of the literal rather than computed. A step such as _2 needs its
    /// own property with its own key.
    /// </summary>
    public static string Tutorial_RecruitAHero_1 {
        get {
            return i.Get("Tutorial_RecruitAHero_1");
        }
    }
    /// <summary>
    /// The key is used as written and is not expanded or rebuilt from parts.
    /// </summary>
    public static string Wof_FreeSpin {
        get {
            return i.Get("Wof_FreeSpin");
        }
    }
    /// <summary>
    /// The three difficulty properties are separate keys, not built from a difficulty value. Code
    /// that holds a difficulty must map it to Legendary, Heroic or Normal itself and read the
    /// matching property.
    /// </summary>
    public static string MainMap_Complete_Legendary_Difficulty {
        get {
            return i.Get("MainMap_Complete_Legendary_Difficulty");
        }
    }
    public static string MainMap_Complete_Heroic_Difficulty {
        get {
            return i.Get("MainMap_Complete_Heroic_Difficulty");
        }
    }
    public static string MainMap_Complete_Normal_Difficulty {
        get {
            return i.Get("MainMap_Complete_Normal_Difficulty");
        }
    }
    /// <summary>
    /// This getter only returns text for the key. It performs no logout or any other action.
    /// </summary>
    public static string Settings_Logout {
        get {
            return i.Get("Settings_Logout");
        }
    }
    public static string Game_Congratulations {
        get {
            return i.Get("Game_Congratulations");
        }
    }
    /// <summary>
    /// Same pattern: the literal key is passed to i.Get and the result comes back untouched.
    /// </summary>
    public static string MainMap_Online_Arena_Warning {
        get {
            return i.Get("MainMap_Online_Arena_Warning");
        }
    }
    /// <summary>
    /// The getter takes no level, so any level figure that belongs in this text is not inserted by
    /// this property.
    /// </summary>
    public static string Consul_LevelRequired {
        get {
            return i.Get("Consul_LevelRequired");
        }
    }
    /// <summary>
    /// The paired _Desc key below is a separate string. Reading one does not fetch the other.
    /// </summary>
    public static string MainMap_Arena_Unlocked {
        get {
            return i.Get("MainMap_Arena_Unlocked");
        }
    }
    public static string MainMap_Arena_Unlocked_Desc {
        get {
            return i.Get("MainMap_Arena_Unlocked_Desc");
        }
    }
    /// <summary>
    /// Tutorial keys carry numeric suffixes as fixed text. This one ends in _0, and nothing here
    /// enforces where a numbering starts.
    /// </summary>
    public static string Tutorial_GiveBasicMapInfo_0 {
        get {
            return i.Get("Tutorial_GiveBasicMapInfo_0");
        }
    }
    /// <summary>
    /// The _2 key is declared before _1. File order carries no meaning, because each property
    /// resolves its own key on every read.
    /// </summary>
    public static string Tutorial_WinSecondWar_AutoAttack_2 {
        get {
            return i.Get("Tutorial_WinSecondWar_AutoAttack_2");
        }
    }
    public static string Tutorial_WinSecondWar_AutoAttack_1 {
        get {
            return i.Get("Tutorial_WinSecondWar_AutoAttack_1");
        }
    }
    /// <summary>
    /// This key lacks the AutoAttack segment, so it is a third, separate key and not the first of
    /// the two AutoAttack ones.
    /// </summary>
    public static string Tutorial_WinSecondWar_1 {
        get {
            return i.Get("Tutorial_WinSecondWar_1");
        }
    }
    /// <summary>
    /// The getter returns a label only. Nothing in this property reads or changes any display
    /// setting.
    /// </summary>
    public static string Game_FullScreen {
        get {
            return i.Get("Game_FullScreen");
        }
    }
    /// <summary>
    /// This is the counterpart label to Game_FullScreen, kept as its own key.
    /// </summary>
    public static string Game_Windowed {
        get {
            return i.Get("Game_Windowed");
        }
    }
    public static string Game_Controls {
        get {
            return i.Get("Game_Controls");
        }
    }
    public static string Game_Avatar_Selection {
        get {
            return i.Get("Game_Avatar_Selection");
        }
    }
    /// <summary>
    /// The Unsuccessful and Successful texts are two keys with no outcome flag here. The caller
    /// that knows how the clear went picks which property to read.
    /// </summary>
    public static string Settings_Clear_User_Progress_Unsuccessful {
        get {
            return i.Get("Settings_Clear_User_Progress_Unsuccessful");
        }
    }
    public static string Settings_Clear_User_Progress_Successful {
        get {
            return i.Get("Settings_Clear_User_Progress_Successful");
        }
    }
    /// <summary>
    /// Label keys end in _Label as part of the literal, matching the property name letter for
    /// letter.
    /// </summary>
    public static string Settings_Delete_Your_Account_Label {
        get {
            return i.Get("Settings_Delete_Your_Account_Label");
        }
    }
    public static string Settings_Clear_Your_Progress_Label {
        get {
            return i.Get("Settings_Clear_Your_Progress_Label");
        }
    }
    /// <summary>
    /// This Are_You_Sure key and the Warning key below are separate fetches. A screen that shows
    /// both reads both properties.
    /// </summary>
    public static string Settings_Clear_Facebook_Progress_Are_You_Sure {
        get {
            return i.Get("Settings_Clear_Facebook_Progress_Are_You_Sure");
        }
    }
    public static string Settings_Clear_Facebook_Progress_Warning {
        get {
            return i.Get("Settings_Clear_Facebook_Progress_Warning");
        }
    }
    /// <summary>
    /// The short key is still a full, unique literal. Keep it unchanged, because a shorter name is
    /// no more likely to be checked than a long one.
    /// </summary>
    public static string Game_Clear {
        get {
            return i.Get("Game_Clear");
        }
    }
    /// <summary>
    /// The League and Rank keys below are two different strings. The getters do not compare any
    /// item against a league or rank.
    /// </summary>
    public static string InformationScreen_ItemOutOfLeague {
        get {
            return i.Get("InformationScreen_ItemOutOfLeague");
        }
    }
    public static string InformationScreen_ItemOutOfRank {
        get {
            return i.Get("InformationScreen_ItemOutOfRank");
        }
    }
    /// <summary>
    /// From here on, properties come in blocks: a set-name key in the form Class_PvP_Set_N,
    /// followed by six piece keys of the form i_ plus a lowercase class, a set word and Armor plus
    /// a slot, in the slot order Neck, Weapon, Leg, Hand, Chest, Helmet. The set-name key and its
    /// piece keys share no text, so only placement in this file ties them together, and nothing
    /// here maps one to the other.
    /// </summary>
    public static string Assassin_PvP_Set_1 {
        get {
            return i.Get("Assassin_PvP_Set_1");
        }
    }
    /// <summary>
    /// Property names keep the lowercase i_ form so that the name and the literal stay identical,
    /// for example i_assassinBatwingArmorNeck on both sides.
    /// </summary>
    public static string i_assassinBatwingArmorNeck {
        get {
            return i.Get("i_assassinBatwingArmorNeck");
        }
    }
    public static string i_assassinBatwingArmorWeapon {
        get {
            return i.Get("i_assassinBatwingArmorWeapon");
        }
    }
    public static string i_assassinBatwingArmorLeg {
        get {
            return i.Get("i_assassinBatwingArmorLeg");
        }
    }
    public static string i_assassinBatwingArmorHand {
        get {
            return i.Get("i_assassinBatwingArmorHand");
        }
    }
    public static string i_assassinBatwingArmorChest {
        get {
            return i.Get("i_assassinBatwingArmorChest");
        }
    }
    /// <summary>
    /// Helmet closes each six-piece block. The next property begins a new set.
    /// </summary>
    public static string i_assassinBatwingArmorHelmet {
        get {
            return i.Get("i_assassinBatwingArmorHelmet");
        }
    }
    /// <summary>
    /// Second PvP set for the same class: the set word changes to Spanner, so the Hand slot, for
    /// instance, reads key i_assassinSpannerArmorHand.
    /// </summary>
    public static string Assassin_PvP_Set_2 {
        get {
            return i.Get("Assassin_PvP_Set_2");
        }
    }
    public static string i_assassinSpannerArmorNeck {
        get {
            return i.Get("i_assassinSpannerArmorNeck");
        }
    }
    public static string i_assassinSpannerArmorWeapon {
        get {
            return i.Get("i_assassinSpannerArmorWeapon");
        }
    }
    public static string i_assassinSpannerArmorLeg {
        get {
            return i.Get("i_assassinSpannerArmorLeg");
        }
    }
    public static string i_assassinSpannerArmorHand {
        get {
            return i.Get("i_assassinSpannerArmorHand");
        }
    }
    public static string i_assassinSpannerArmorChest {
        get {
            return i.Get("i_assassinSpannerArmorChest");
        }
    }
    public static string i_assassinSpannerArmorHelmet {
        get {
            return i.Get("i_assassinSpannerArmorHelmet");
        }
    }
    /// <summary>
    /// Gladiator PvP set 1 uses the set word Arena. Its six piece keys follow, in the same slot
    /// order as the Assassin blocks.
    /// </summary>
    public static string Gladiator_PvP_Set_1 {
        get {
            return i.Get("Gladiator_PvP_Set_1");
        }
    }
    public static string i_gladiatorArenaArmorNeck {
        get {
            return i.Get("i_gladiatorArenaArmorNeck");
        }
    }
    public static string i_gladiatorArenaArmorWeapon {
        get {
            return i.Get("i_gladiatorArenaArmorWeapon");
        }
    }
    public static string i_gladiatorArenaArmorLeg {
        get {
            return i.Get("i_gladiatorArenaArmorLeg");
        }
    }
    public static string i_gladiatorArenaArmorHand {
        get {
            return i.Get("i_gladiatorArenaArmorHand");
        }
    }
    public static string i_gladiatorArenaArmorChest {
        get {
            return i.Get("i_gladiatorArenaArmorChest");
        }
    }
    public static string i_gladiatorArenaArmorHelmet {
        get {
            return i.Get("i_gladiatorArenaArmorHelmet");
        }
    }
    /// <summary>
    /// Gladiator PvP set 2 uses the set word Aztec.
    /// </summary>
    public static string Gladiator_PvP_Set_2 {
        get {
            return i.Get("Gladiator_PvP_Set_2");
        }
    }
    public static string i_gladiatorAztecArmorNeck {
        get {
            return i.Get("i_gladiatorAztecArmorNeck");
        }
    }
    public static string i_gladiatorAztecArmorWeapon {
        get {
            return i.Get("i_gladiatorAztecArmorWeapon");
        }
    }
    public static string i_gladiatorAztecArmorLeg {
        get {
            return i.Get("i_gladiatorAztecArmorLeg");
        }
    }
    public static string i_gladiatorAztecArmorHand {
        get {
            return i.Get("i_gladiatorAztecArmorHand");
        }
    }
    public static string i_gladiatorAztecArmorChest {
        get {
            return i.Get("i_gladiatorAztecArmorChest");
        }
    }
    public static string i_gladiatorAztecArmorHelmet {
        get {
            return i.Get("i_gladiatorAztecArmorHelmet");
        }
    }
    /// <summary>
    /// Hunter PvP set 1 uses the set word Dustman, so the Chest piece reads key
    /// i_hunterDustmanArmorChest.
    /// </summary>
    public static string Hunter_PvP_Set_1 {
        get {
            return i.Get("Hunter_PvP_Set_1");
        }
    }
    public static string i_hunterDustmanArmorNeck {
        get {
            return i.Get("i_hunterDustmanArmorNeck");
        }
    }
    public static string i_hunterDustmanArmorWeapon {
        get {
            return i.Get("i_hunterDustmanArmorWeapon");
        }
    }
    public static string i_hunterDustmanArmorLeg {
        get {
            return i.Get("i_hunterDustmanArmorLeg");
        }
    }
    public static string i_hunterDustmanArmorHand {
        get {
            return i.Get("i_hunterDustmanArmorHand");
        }
    }
    public static string i_hunterDustmanArmorChest {
        get {
            return i.Get("i_hunterDustmanArmorChest");
        }
    }
    public static string i_hunterDustmanArmorHelmet {
        get {
            return i.Get("i_hunterDustmanArmorHelmet");
        }
    }
    /// <summary>
    /// Hunter PvP set 2 uses the set word Warlord.
    /// </summary>
    public static string Hunter_PvP_Set_2 {
        get {
            return i.Get("Hunter_PvP_Set_2");
        }
    }
    public static string i_hunterWarlordArmorNeck {
        get {
            return i.Get("i_hunterWarlordArmorNeck");
        }
    }
    public static string i_hunterWarlordArmorWeapon {
        get {
            return i.Get("i_hunterWarlordArmorWeapon");
        }
    }
    public static string i_hunterWarlordArmorLeg {
        get {
            return i.Get("i_hunterWarlordArmorLeg");
        }
    }
    public static string i_hunterWarlordArmorHand {
        get {
            return i.Get("i_hunterWarlordArmorHand");
        }
    }
    public static string i_hunterWarlordArmorChest {
        get {
            return i.Get("i_hunterWarlordArmorChest");
        }
    }
    public static string i_hunterWarlordArmorHelmet {
        get {
            return i.Get("i_hunterWarlordArmorHelmet");
        }
    }
    /// <summary>
    /// Monk PvP set 1 uses the set word Blood.
    /// </summary>
    public static string Monk_PvP_Set_1 {
        get {
            return i.Get("Monk_PvP_Set_1");
        }
    }
    public static string i_monkBloodArmorNeck {
        get {
            return i.Get("i_monkBloodArmorNeck");
        }
    }
    public static string i_monkBloodArmorWeapon {
        get {
            return i.Get("i_monkBloodArmorWeapon");
        }
    }
    public static string i_monkBloodArmorLeg {
        get {
            return i.Get("i_monkBloodArmorLeg");
        }
    }
    public static string i_monkBloodArmorHand {
        get {
            return i.Get("i_monkBloodArmorHand");
        }
    }
    public static string i_monkBloodArmorChest {
        get {
            return i.Get("i_monkBloodArmorChest");
        }
    }
    public static string i_monkBloodArmorHelmet {
        get {
            return i.Get("i_monkBloodArmorHelmet");
        }
    }
    /// <summary>
    /// Monk PvP set 2 uses the set word MacRhino. The capitals inside it are part of the key, so
    /// the literal must keep them exactly.
    /// </summary>
    public static string Monk_PvP_Set_2 {
        get {
            return i.Get("Monk_PvP_Set_2");
        }
    }
    public static string i_monkMacRhinoArmorNeck {
        get {
            return i.Get("i_monkMacRhinoArmorNeck");
        }
    }
    public static string i_monkMacRhinoArmorWeapon {
        get {
            return i.Get("i_monkMacRhinoArmorWeapon");
        }
    }
    public static string i_monkMacRhinoArmorLeg {
        get {
            return i.Get("i_monkMacRhinoArmorLeg");
        }
    }
    public static string i_monkMacRhinoArmorHand {
        get {
            return i.Get("i_monkMacRhinoArmorHand");
        }
    }
    public static string i_monkMacRhinoArmorChest {
        get {
            return i.Get("i_monkMacRhinoArmorChest");
        }
    }
    public static string i_monkMacRhinoArmorHelmet {
        get {
            return i.Get("i_monkMacRhinoArmorHelmet");
        }
    }
    /// <summary>
    /// Paladin PvP set 1 uses the set word GreenFang.
    /// </summary>
    public static string Paladin_PvP_Set_1 {
        get {
            return i.Get("Paladin_PvP_Set_1");
        }
    }
    public static string i_paladinGreenFangArmorNeck {
        get {
            return i.Get("i_paladinGreenFangArmorNeck");
        }
    }
    public static string i_paladinGreenFangArmorWeapon {
        get {
            return i.Get("i_paladinGreenFangArmorWeapon");
        }
    }
    public static string i_paladinGreenFangArmorLeg {
        get {
            return i.Get("i_paladinGreenFangArmorLeg");
        }
    }
    public static string i_paladinGreenFangArmorHand {
        get {
            return i.Get("i_paladinGreenFangArmorHand");
        }
    }
    public static string i_paladinGreenFangArmorChest {
        get {
            return i.Get("i_paladinGreenFangArmorChest");
        }
    }
    public static string i_paladinGreenFangArmorHelmet {
        get {
            return i.Get("i_paladinGreenFangArmorHelmet");
        }
    }
    /// <summary>
    /// Paladin PvP set 2 uses the set word Otobot.
    /// </summary>
    public static string Paladin_PvP_Set_2 {
        get {
            return i.Get("Paladin_PvP_Set_2");
        }
    }
    public static string i_paladinOtobotArmorNeck {
        get {
            return i.Get("i_paladinOtobotArmorNeck");
        }
    }
    public static string i_paladinOtobotArmorWeapon {
        get {
            return i.Get("i_paladinOtobotArmorWeapon");
        }
    }
    public static string i_paladinOtobotArmorLeg {
        get {
            return i.Get("i_paladinOtobotArmorLeg");
        }
    }
    public static string i_paladinOtobotArmorHand {
        get {
            return i.Get("i_paladinOtobotArmorHand");
        }
    }
    public static string i_paladinOtobotArmorChest {
        get {
            return i.Get("i_paladinOtobotArmorChest");
        }
    }
    public static string i_paladinOtobotArmorHelmet {
        get {
            return i.Get("i_paladinOtobotArmorHelmet");
        }
    }
    /// <summary>
    /// Priest PvP set 1 uses the set word Machine.
    /// </summary>
    public static string Priest_PvP_Set_1 {
        get {
            return i.Get("Priest_PvP_Set_1");
        }
    }
    public static string i_priestMachineArmorNeck {
        get {
            return i.Get("i_priestMachineArmorNeck");
        }
    }
    public static string i_priestMachineArmorWeapon {
        get {
            return i.Get("i_priestMachineArmorWeapon");
        }
    }
    public static string i_priestMachineArmorLeg {
        get {
            return i.Get("i_priestMachineArmorLeg");
        }
    }
    public static string i_priestMachineArmorHand {
        get {
            return i.Get("i_priestMachineArmorHand");
        }
    }
    public static string i_priestMachineArmorChest {
        get {
            return i.Get("i_priestMachineArmorChest");
        }
    }
    public static string i_priestMachineArmorHelmet {
        get {
            return i.Get("i_priestMachineArmorHelmet");
        }
    }
    /// <summary>
    /// Priest PvP set 2 uses the set word Monastery.
    /// </summary>
    public static string Priest_PvP_Set_2 {
        get {
            return i.Get("Priest_PvP_Set_2");
        }
    }
    public static string i_priestMonasteryArmorNeck {
        get {
            return i.Get("i_priestMonasteryArmorNeck");
        }
    }
    public static string i_priestMonasteryArmorWeapon {
        get {
            return i.Get("i_priestMonasteryArmorWeapon");
        }
    }
    public static string i_priestMonasteryArmorLeg {
        get {
            return i.Get("i_priestMonasteryArmorLeg");
        }
    }
    public static string i_priestMonasteryArmorHand {
        get {
            return i.Get("i_priestMonasteryArmorHand");
        }
    }
    public static string i_priestMonasteryArmorChest {
        get {
            return i.Get("i_priestMonasteryArmorChest");
        }
    }
    public static string i_priestMonasteryArmorHelmet {
        get {
            return i.Get("i_priestMonasteryArmorHelmet");
        }
    }
    /// <summary>
    /// Sinlord PvP set 1 uses the set word Hazard.
    /// </summary>
    public static string Sinlord_PvP_Set_1 {
        get {
            return i.Get("Sinlord_PvP_Set_1");
        }
    }
    public static string i_sinlordHazardArmorNeck {
        get {
            return i.Get("i_sinlordHazardArmorNeck");
        }
    }
    public static string i_sinlordHazardArmorWeapon {
        get {
            return i.Get("i_sinlordHazardArmorWeapon");
        }
    }
    public static string i_sinlordHazardArmorLeg {
        get {
            return i.Get("i_sinlordHazardArmorLeg");
        }
    }
    public static string i_sinlordHazardArmorHand {
        get {
            return i.Get("i_sinlordHazardArmorHand");
        }
    }
    public static string i_sinlordHazardArmorChest {
        get {
            return i.Get("i_sinlordHazardArmorChest");
        }
    }
    public static string i_sinlordHazardArmorHelmet {
        get {
            return i.Get("i_sinlordHazardArmorHelmet");
        }
    }
    /// <summary>
    /// Sinlord PvP set 2 uses the set word Toxic, so the Weapon slot reads key
    /// i_sinlordToxicArmorWeapon.
    /// </summary>
    public static string Sinlord_PvP_Set_2 {
        get {
            return i.Get("Sinlord_PvP_Set_2");
        }
    }
    public static string i_sinlordToxicArmorNeck {
        get {
            return i.Get("i_sinlordToxicArmorNeck");
        }
    }
    public static string i_sinlordToxicArmorWeapon {
        get {
            return i.Get("i_sinlordToxicArmorWeapon");
        }
    }
    public static string i_sinlordToxicArmorLeg {
        get {
            return i.Get("i_sinlordToxicArmorLeg");
        }
    }
    public static string i_sinlordToxicArmorHand {
        get {
            return i.Get("i_sinlordToxicArmorHand");
        }
    }
    public static string i_sinlordToxicArmorChest {
        get {
            return i.Get("i_sinlordToxicArmorChest");
        }
    }
    public static string i_sinlordToxicArmorHelmet {
        get {
            return i.Get("i_sinlordToxicArmorHelmet");
        }
    }
    /// <summary>
    /// Wizard PvP set 1 uses the set word Root.
    /// </summary>
    public static string Wizard_PvP_Set_1 {
        get {
            return i.Get("Wizard_PvP_Set_1");
        }
    }
    public static string i_wizardRootArmorNeck {
        get {
            return i.Get("i_wizardRootArmorNeck");
        }
    }
    public static string i_wizardRootArmorWeapon {
        get {
            return i.Get("i_wizardRootArmorWeapon");
        }
    }
    public static string i_wizardRootArmorLeg {
        get {
            return i.Get("i_wizardRootArmorLeg");
        }
    }
    public static string i_wizardRootArmorHand {
        get {
            return i.Get("i_wizardRootArmorHand");
        }
    }
    public static string i_wizardRootArmorChest {
        get {
            return i.Get("i_wizardRootArmorChest");
        }
    }
    public static string i_wizardRootArmorHelmet {
        get {
            return i.Get("i_wizardRootArmorHelmet");
        }
    }
    /// <summary>
    /// Wizard PvP set 2 uses the set word Shark. This is the last PvP block before the Survival
    /// sets.
    /// </summary>
    public static string Wizard_PvP_Set_2 {
        get {
            return i.Get("Wizard_PvP_Set_2");
        }
    }
    public static string i_wizardSharkArmorNeck {
        get {
            return i.Get("i_wizardSharkArmorNeck");
        }
    }
    public static string i_wizardSharkArmorWeapon {
        get {
            return i.Get("i_wizardSharkArmorWeapon");
        }
    }
    public static string i_wizardSharkArmorLeg {
        get {
            return i.Get("i_wizardSharkArmorLeg");
        }
    }
    public static string i_wizardSharkArmorHand {
        get {
            return i.Get("i_wizardSharkArmorHand");
        }
    }
    public static string i_wizardSharkArmorChest {
        get {
            return i.Get("i_wizardSharkArmorChest");
        }
    }
    public static string i_wizardSharkArmorHelmet {
        get {
            return i.Get("i_wizardSharkArmorHelmet");
        }
    }
    /// <summary>
    /// Survival sets begin here with the same six-slot layout. The set-name key says Survival where
    /// the earlier ones said PvP, but piece keys carry no mode word, so a piece key alone does not
    /// show which mode its set belongs to.
    /// </summary>
    public static string Assassin_Survival_Set_1 {
        get {
            return i.Get("Assassin_Survival_Set_1");
        }
    }
    /// <summary>
    /// Assassin Survival set 1 pieces use the set word Bandit.
    /// </summary>
    public static string i_assassinBanditArmorNeck {
        get {
            return i.Get("i_assassinBanditArmorNeck");
        }
    }
    public static string i_assassinBanditArmorWeapon {
        get {
            return i.Get("i_assassinBanditArmorWeapon");
        }
    }
    public static string i_assassinBanditArmorLeg {
        get {
            return i.Get("i_assassinBanditArmorLeg");
        }
    }
    public static string i_assassinBanditArmorHand {
        get {
            return i.Get("i_assassinBanditArmorHand");
        }
    }
    public static string i_assassinBanditArmorChest {
        get {
            return i.Get("i_assassinBanditArmorChest");
        }
    }
    public static string i_assassinBanditArmorHelmet {
        get {
            return i.Get("i_assassinBanditArmorHelmet");
        }
    }
    /// <summary>
    /// Assassin Survival set 2 pieces use the set word Kranos.
    /// </summary>
    public static string Assassin_Survival_Set_2 {
        get {
            return i.Get("Assassin_Survival_Set_2");
        }
    }
    public static string i_assassinKranosArmorNeck {
        get {
            return i.Get("i_assassinKranosArmorNeck");
        }
    }
    public static string i_assassinKranosArmorWeapon {
        get {
            return i.Get("i_assassinKranosArmorWeapon");
        }
    }
    public static string i_assassinKranosArmorLeg {
        get {
            return i.Get("i_assassinKranosArmorLeg");
        }
    }
    public static string i_assassinKranosArmorHand {
        get {
            return i.Get("i_assassinKranosArmorHand");
        }
    }
    public static string i_assassinKranosArmorChest {
        get {
            return i.Get("i_assassinKranosArmorChest");
        }
    }
    public static string i_assassinKranosArmorHelmet {
        get {
            return i.Get("i_assassinKranosArmorHelmet");
        }
    }
    /// <summary>
    /// Gladiator Survival set 1 pieces use the set word OgreSlayer, for example
    /// i_gladiatorOgreSlayerArmorLeg for the Leg slot.
    /// </summary>
    public static string Gladiator_Survival_Set_1 {
        get {
            return i.Get("Gladiator_Survival_Set_1");
        }
    }
    public static string i_gladiatorOgreSlayerArmorNeck {
        get {
            return i.Get("i_gladiatorOgreSlayerArmorNeck");
        }
    }
    public static string i_gladiatorOgreSlayerArmorWeapon {
        get {
            return i.Get("i_gladiatorOgreSlayerArmorWeapon");
        }
    }
    public static string i_gladiatorOgreSlayerArmorLeg {
        get {
            return i.Get("i_gladiatorOgreSlayerArmorLeg");
        }
    }
    public static string i_gladiatorOgreSlayerArmorHand {
        get {
            return i.Get("i_gladiatorOgreSlayerArmorHand");
        }
    }
    public static string i_gladiatorOgreSlayerArmorChest {
        get {
            return i.Get("i_gladiatorOgreSlayerArmorChest");
        }
    }
    public static string i_gladiatorOgreSlayerArmorHelmet {
        get {
            return i.Get("i_gladiatorOgreSlayerArmorHelmet");
        }
    }
    /// <summary>
    /// Gladiator Survival set 2 pieces use the set word Spartan.
    /// </summary>
    public static string Gladiator_Survival_Set_2 {
        get {
            return i.Get("Gladiator_Survival_Set_2");
        }
    }
    public static string i_gladiatorSpartanArmorNeck {
        get {
            return i.Get("i_gladiatorSpartanArmorNeck");
        }
    }
    public static string i_gladiatorSpartanArmorWeapon {
        get {
            return i.Get("i_gladiatorSpartanArmorWeapon");
        }
    }
    public static string i_gladiatorSpartanArmorLeg {
        get {
            return i.Get("i_gladiatorSpartanArmorLeg");
        }
    }
    public static string i_gladiatorSpartanArmorHand {
        get {
            return i.Get("i_gladiatorSpartanArmorHand");
        }
    }
    public static string i_gladiatorSpartanArmorChest {
        get {
            return i.Get("i_gladiatorSpartanArmorChest");
        }
    }
    public static string i_gladiatorSpartanArmorHelmet {
        get {
            return i.Get("i_gladiatorSpartanArmorHelmet");
        }
    }
    /// <summary>
    /// Hunter Survival set 1 pieces use the set word Apollo.
    /// </summary>
    public static string Hunter_Survival_Set_1 {
        get {
            return i.Get("Hunter_Survival_Set_1");
        }
    }
    public static string i_hunterApolloArmorNeck {
        get {
            return i.Get("i_hunterApolloArmorNeck");
        }
    }
    public static string i_hunterApolloArmorWeapon {
        get {
            return i.Get("i_hunterApolloArmorWeapon");
        }
    }
    public static string i_hunterApolloArmorLeg {
        get {
            return i.Get("i_hunterApolloArmorLeg");
        }
    }
    public static string i_hunterApolloArmorHand {
        get {
            return i.Get("i_hunterApolloArmorHand");
        }
    }
    public static string i_hunterApolloArmorChest {
        get {
            return i.Get("i_hunterApolloArmorChest");
        }
    }
    public static string i_hunterApolloArmorHelmet {
        get {
            return i.Get("i_hunterApolloArmorHelmet");
        }
    }
    /// <summary>
    /// Hunter Survival set 2 pieces use the set word Pirate.
    /// </summary>
    public static string Hunter_Survival_Set_2 {
        get {
            return i.Get("Hunter_Survival_Set_2");
        }
    }
    public static string i_hunterPirateArmorNeck {
        get {
            return i.Get("i_hunterPirateArmorNeck");
        }
    }
    public static string i_hunterPirateArmorWeapon {
        get {
            return i.Get("i_hunterPirateArmorWeapon");
        }
    }
    public static string i_hunterPirateArmorLeg {
        get {
            return i.Get("i_hunterPirateArmorLeg");
        }
    }
    public static string i_hunterPirateArmorHand {
        get {
            return i.Get("i_hunterPirateArmorHand");
        }
    }
    public static string i_hunterPirateArmorChest {
        get {
            return i.Get("i_hunterPirateArmorChest");
        }
    }
    public static string i_hunterPirateArmorHelmet {
        get {
            return i.Get("i_hunterPirateArmorHelmet");
        }
    }
    /// <summary>
    /// Monk Survival set 1 pieces use the set word Aqua.
    /// </summary>
    public static string Monk_Survival_Set_1 {
        get {
            return i.Get("Monk_Survival_Set_1");
        }
    }
    public static string i_monkAquaArmorNeck {
        get {
            return i.Get("i_monkAquaArmorNeck");
        }
    }
    public static string i_monkAquaArmorWeapon {
        get {
            return i.Get("i_monkAquaArmorWeapon");
        }
    }
    public static string i_monkAquaArmorLeg {
        get {
            return i.Get("i_monkAquaArmorLeg");
        }
    }
    public static string i_monkAquaArmorHand {
        get {
            return i.Get("i_monkAquaArmorHand");
        }
    }
    public static string i_monkAquaArmorChest {
        get {
            return i.Get("i_monkAquaArmorChest");
        }
    }
    public static string i_monkAquaArmorHelmet {
        get {
            return i.Get("i_monkAquaArmorHelmet");
        }
    }
    /// <summary>
    /// Monk Survival set 2 pieces use the set word Hephaistos, spelled exactly as in the literal.
    /// </summary>
    public static string Monk_Survival_Set_2 {
        get {
            return i.Get("Monk_Survival_Set_2");
        }
    }
    public static string i_monkHephaistosArmorNeck {
        get {
            return i.Get("i_monkHephaistosArmorNeck");
        }
    }
    public static string i_monkHephaistosArmorWeapon {
        get {
            return i.Get("i_monkHephaistosArmorWeapon");
        }
    }
    public static string i_monkHephaistosArmorLeg {
        get {
            return i.Get("i_monkHephaistosArmorLeg");
        }
    }
    public static string i_monkHephaistosArmorHand {
        get {
            return i.Get("i_monkHephaistosArmorHand");
        }
    }
    public static string i_monkHephaistosArmorChest {
        get {
            return i.Get("i_monkHephaistosArmorChest");
        }
    }
    public static string i_monkHephaistosArmorHelmet {
        get {
            return i.Get("i_monkHephaistosArmorHelmet");
        }
    }
    /// <summary>
    /// Paladin Survival set 1 pieces use the set word Athena.
    /// </summary>
    public static string Paladin_Survival_Set_1 {
        get {
            return i.Get("Paladin_Survival_Set_1");
        }
    }
    public static string i_paladinAthenaArmorNeck {
        get {
            return i.Get("i_paladinAthenaArmorNeck");
        }
    }
    public static string i_paladinAthenaArmorWeapon {
        get {
            return i.Get("i_paladinAthenaArmorWeapon");
        }
    }
    public static string i_paladinAthenaArmorLeg {
        get {
            return i.Get("i_paladinAthenaArmorLeg");
        }
    }
    public static string i_paladinAthenaArmorHand {
        get {
            return i.Get("i_paladinAthenaArmorHand");
        }
    }
    public static string i_paladinAthenaArmorChest {
        get {
            return i.Get("i_paladinAthenaArmorChest");
        }
    }
    public static string i_paladinAthenaArmorHelmet {
        get {
            return i.Get("i_paladinAthenaArmorHelmet");
        }
    }
    public static string Paladin_Survival_Set_2 {
        get {
            return i.Get("Paladin_Survival_Set_2");
        }
    }
    /// <summary>
    /// Priest Survival set 1 pieces use the set word Afrodit. The literal spelling is what i.Get
    /// receives, so it must be kept exactly as written.
    /// </summary>
    public static string Priest_Survival_Set_1 {
        get {
            return i.Get("Priest_Survival_Set_1");
        }
    }
    public static string i_priestAfroditArmorNeck {
        get {
            return i.Get("i_priestAfroditArmorNeck");
        }
    }
    public static string i_priestAfroditArmorWeapon {
        get {
            return i.Get("i_priestAfroditArmorWeapon");
        }
    }
    public static string i_priestAfroditArmorLeg {
        get {
            return i.Get("i_priestAfroditArmorLeg");
        }
    }
    public static string i_priestAfroditArmorHand {
        get {
            return i.Get("i_priestAfroditArmorHand");
        }
    }
    public static string i_priestAfroditArmorChest {
        get {
            return i.Get("i_priestAfroditArmorChest");
        }
    }
    public static string i_priestAfroditArmorHelmet {
        get {
            return i.Get("i_priestAfroditArmorHelmet");
        }
    }
    /// <summary>
    /// Priest Survival set 2 pieces use the set word Bear.
    /// </summary>
    public static string Priest_Survival_Set_2 {
        get {
            return i.Get("Priest_Survival_Set_2");
        }
    }
    public static string i_priestBearArmorNeck {
        get {
            return i.Get("i_priestBearArmorNeck");
        }
    }
    public static string i_priestBearArmorWeapon {
        get {
            return i.Get("i_priestBearArmorWeapon");
        }
    }
    public static string i_priestBearArmorLeg {
        get {
            return i.Get("i_priestBearArmorLeg");
        }
    }
    public static string i_priestBearArmorHand {
        get {
            return i.Get("i_priestBearArmorHand");
        }
    }
    public static string i_priestBearArmorChest {
        get {
            return i.Get("i_priestBearArmorChest");
        }
    }
    public static string i_priestBearArmorHelmet {
        get {
            return i.Get("i_priestBearArmorHelmet");
        }
    }
    /// <summary>
    /// Sinlord Survival set 1 pieces use the set word Hades.
    /// </summary>
    public static string Sinlord_Survival_Set_1 {
        get {
            return i.Get("Sinlord_Survival_Set_1");
        }
    }
    public static string i_sinlordHadesArmorNeck {
        get {
            return i.Get("i_sinlordHadesArmorNeck");
        }
    }
    public static string i_sinlordHadesArmorWeapon {
        get {
            return i.Get("i_sinlordHadesArmorWeapon");
        }
    }
    public static string i_sinlordHadesArmorLeg {
        get {
            return i.Get("i_sinlordHadesArmorLeg");
        }
    }
    public static string i_sinlordHadesArmorHand {
        get {
            return i.Get("i_sinlordHadesArmorHand");
        }
    }
    public static string i_sinlordHadesArmorChest {
        get {
            return i.Get("i_sinlordHadesArmorChest");
        }
    }
    /// <summary>
    /// Last property of the class. Like every other block, the Hades set ends with its Helmet key,
    /// so a new block added after it should keep the same six-slot order.
    /// </summary>
    public static string i_sinlordHadesArmorHelmet {
        get {
            return i.Get("i_sinlordHadesArmorHelmet");
        }
    }
}

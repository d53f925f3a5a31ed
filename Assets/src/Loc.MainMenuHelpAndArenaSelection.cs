/*
 * Maps fixed text keys for the tutorial, item-upgrade, ranking, main-menu help, guild, stage-task,
 * arena-selection, mail and store screens to static string properties on Loc. Every getter passes
 * its own literal to i.Get, the PanLocManager held in the static field declared in Loc.cs, and
 * returns whatever that call returns, with no caching and no arguments. The getters share only
 * that field, so each depends on it being set, and none depends on another being read first. Keys
 * fall into prefix families, so many of them can also be reached through Loc.Get with a key built
 * at run time instead of a property.
 */
using UnityEngine;
public partial class Loc
{
    /// <summary>
    /// The key literal always matches the property name exactly. Renaming a property without also
    /// changing its literal leaves the old key in use, and changing the literal alone silently
    /// points the property at a different entry. Keep both in step with the keys in the language
    /// tables.
    /// </summary>
    public static string Tutorial_RescuePriest_8 => i.Get("Tutorial_RescuePriest_8");
    /// <summary>
    /// Like every getter in this file, this one hands its literal to i.Get unchanged on each read.
    /// The step number is plain key text, so code walking through the rescue steps can reach the
    /// same entries with Loc.Get("Tutorial_RescuePriest_{0}", step): step 7 builds
    /// "Tutorial_RescuePriest_7", the exact literal used here.
    /// </summary>
    public static string Tutorial_RescuePriest_7 => i.Get("Tutorial_RescuePriest_7");
    /// <summary>
    /// Tutorial steps are looked up by the number inside the key, not by their position in this
    /// file. Entries such as the RescuePriest steps sit out of order without effect, and reordering
    /// lines changes nothing at runtime.
    /// </summary>
    public static string Tutorial_UpgradeAnItem_10 => i.Get("Tutorial_UpgradeAnItem_10");
    /// <summary>
    /// ItemUpgrade_SelectGem and ItemUpgrade_Description_SelectGem, declared a little further down,
    /// are separate keys and can hold different texts, so swapping one property for the other at a
    /// call site changes what is shown.
    /// </summary>
    public static string ItemUpgrade_SelectGem => i.Get("ItemUpgrade_SelectGem");
    /// <summary>
    /// The gem names differ only by their numeric suffix. Code that builds a key from a gem index
    /// cannot use these properties and must produce the same literal form to reach the same
    /// entries.
    /// </summary>
    public static string ItemUpgrade_GemName_1 => i.Get("ItemUpgrade_GemName_1");
    /// <summary>
    /// A key built from a gem index goes through Loc.Get("ItemUpgrade_GemName_{0}", n): n = 2 gives
    /// "ItemUpgrade_GemName_2", the same key as this property. Only n from 1 to 3 match a property
    /// here, so an index that starts at 0 has to be raised by one first, or gem 0 builds
    /// "ItemUpgrade_GemName_0".
    /// </summary>
    public static string ItemUpgrade_GemName_2 => i.Get("ItemUpgrade_GemName_2");
    public static string ItemUpgrade_GemName_3 => i.Get("ItemUpgrade_GemName_3");
    /// <summary>
    /// The short time-unit texts for hour, minute, second and day are separate keys. A duration
    /// formatter that uses them has to fetch each one, and each fetch is a separate lookup.
    /// </summary>
    public static string Game_Hour_Short => i.Get("Game_Hour_Short");
    /// <summary>
    /// The day abbreviation is not Game_Day_Short but Game_Days_Short, with an s, declared further
    /// down among the store texts. A formatter that builds the unit key as "Game_" + unit +
    /// "_Short" reaches hour, minute and second this way but needs "Days" for days.
    /// </summary>
    public static string Game_Minute_Short => i.Get("Game_Minute_Short");
    public static string Game_Second_Short => i.Get("Game_Second_Short");
    public static string ItemUpgrade_Description_SelectItem => i.Get("ItemUpgrade_Description_SelectItem");
    public static string ItemUpgrade_Description_SelectGem => i.Get("ItemUpgrade_Description_SelectGem");
    public static string Game_Change => i.Get("Game_Change");
    public static string ItemUpgrade_CancelPrepare_Question => i.Get("ItemUpgrade_CancelPrepare_Question");
    public static string Game_Gems => i.Get("Game_Gems");
    public static string ItemUpgrade_NoGem_Error => i.Get("ItemUpgrade_NoGem_Error");
    public static string Ranking_Header_TeamScore => i.Get("Ranking_Header_TeamScore");
    /// <summary>
    /// The three chance texts are plain labels with no link to a number. A caller that holds a
    /// success chance has to choose Lower, Moderate or High itself, since no threshold is set in
    /// this file.
    /// </summary>
    public static string ItemUpgrade_Gem_LowerChance => i.Get("ItemUpgrade_Gem_LowerChance");
    public static string ItemUpgrade_Gem_ModerateChance => i.Get("ItemUpgrade_Gem_ModerateChance");
    public static string ItemUpgrade_Gem_HighChance => i.Get("ItemUpgrade_Gem_HighChance");
    /// <summary>
    /// Gem_Create and Gem_Upgrade are distinct from ItemUpgrade_Upgrade just below and from
    /// Vault_Upgrade in Loc.cs; each getter reads only its own entry.
    /// </summary>
    public static string ItemUpgrade_Gem_Create => i.Get("ItemUpgrade_Gem_Create");
    public static string ItemUpgrade_Gem_Upgrade => i.Get("ItemUpgrade_Gem_Upgrade");
    public static string ItemUpgrade_Upgrade => i.Get("ItemUpgrade_Upgrade");
    public static string ItemUpgrade_ChooseItem => i.Get("ItemUpgrade_ChooseItem");
    public static string ItemUpgrade_CompleteButton => i.Get("ItemUpgrade_CompleteButton");
    /// <summary>
    /// Ranking_Title_PVP keeps PVP in capitals, while the tooltip key further down writes
    /// RankingPvpInfo, the mail keys write PvPReset and the last keys use Pvp_. A key assembled
    /// from one shared spelling of that word matches only one of these families.
    /// </summary>
    public static string Ranking_Title_Team => i.Get("Ranking_Title_Team");
    public static string Ranking_Title_PVP => i.Get("Ranking_Title_PVP");
    public static string Common_Shuffle => i.Get("Common_Shuffle");
    public static string Common_WatchAd => i.Get("Common_WatchAd");
    public static string Common_RewardScreen_Select => i.Get("Common_RewardScreen_Select");
    public static string RewardBox_PressItemToFetch => i.Get("RewardBox_PressItemToFetch");
    /// <summary>
    /// This key begins with UpgradeItem_, not ItemUpgrade_ like the upgrade-screen keys above, so a
    /// search or a key builder that uses one prefix will not find this entry.
    /// </summary>
    public static string UpgradeItem_NoWeapon => i.Get("UpgradeItem_NoWeapon");
    /// <summary>
    /// Common_RewardBox and Game_RewardBox are distinct keys and may hold different texts. Merging
    /// them into one property would change what every caller of the removed name shows.
    /// </summary>
    public static string Common_RewardBox => i.Get("Common_RewardBox");
    public static string Game_RewardBox => i.Get("Game_RewardBox");
    public static string Register_UserExist => i.Get("Register_UserExist");
    public static string Guild_Request_Declined => i.Get("Guild_Request_Declined");
    public static string Message_FailToSent => i.Get("Message_FailToSent");
    public static string Message_Reply => i.Get("Message_Reply");
    public static string Message_Report => i.Get("Message_Report");
    public static string Loading_Enemies => i.Get("Loading_Enemies");
    public static string Guild_GuildTitle => i.Get("Guild_GuildTitle");
    public static string Achievement_Claim => i.Get("Achievement_Claim");
    /// <summary>
    /// LegendaryTeam_Campaign and LegendaryTeam_Arena are separate entries from
    /// MainMenu_ToolTip_Campaign and MainMenu_ToolTip_Arena, so editing the table text under one
    /// key leaves the other unchanged.
    /// </summary>
    public static string LegendaryTeam_Campaign => i.Get("LegendaryTeam_Campaign");
    public static string LegendaryTeam_Arena => i.Get("LegendaryTeam_Arena");
    public static string Common_Level_Abrev => i.Get("Common_Level_Abrev");
    public static string Game_Find_Match => i.Get("Game_Find_Match");
    public static string DailyRewards_Claim => i.Get("DailyRewards_Claim");
    public static string Guild_DeleteAccount_AssignModerator => i.Get("Guild_DeleteAccount_AssignModerator");
    /// <summary>
    /// Wof is the prefix here and in MainMenu_WofIcon_Title, while the tooltip key spells out
    /// WheelOfFortune, so searching for either form alone misses the other keys.
    /// </summary>
    public static string Wof_SwipeToSpin => i.Get("Wof_SwipeToSpin");
    /// <summary>
    /// The small class-name keys follow one pattern per hero class. Adding a class means adding a
    /// matching property here and matching entries in every language table.
    /// </summary>
    public static string Common_Small_Priest => i.Get("Common_Small_Priest");
    public static string Common_Small_Assassin => i.Get("Common_Small_Assassin");
    public static string Common_Small_Wizard => i.Get("Common_Small_Wizard");
    /// <summary>
    /// These keys capitalize the class name, as in Common_Small_Gladiator, while the item keys in
    /// Loc.cs write it in lower case, as in i_gladiatorBasicArmorHelmet. One class-name string fed
    /// both to Loc.Get("Common_Small_{0}", name) and to an item-key pattern yields keys in
    /// different casing, and only the casing written in these literals has a property behind it.
    /// </summary>
    public static string Common_Small_Gladiator => i.Get("Common_Small_Gladiator");
    public static string Common_Small_Paladin => i.Get("Common_Small_Paladin");
    public static string Common_Small_Hunter => i.Get("Common_Small_Hunter");
    public static string Common_Small_Monk => i.Get("Common_Small_Monk");
    /// <summary>
    /// Common_Support sits next to the class names but has no Small in its key, so a loop building
    /// "Common_Small_" + name does not reach it.
    /// </summary>
    public static string Common_Support => i.Get("Common_Support");
    public static string InformationScreen_FacebookDifferences_NameYourAccount => i.Get("InformationScreen_FacebookDifferences_NameYourAccount");
    public static string Map_NextFight => i.Get("Map_NextFight");
    public static string Guild_GuildProfile_GiftLevel => i.Get("Guild_GuildProfile_GiftLevel");
    public static string Guild_GuildProfile_ToolTip => i.Get("Guild_GuildProfile_ToolTip");
    public static string MainMenu_WofIcon_Title => i.Get("MainMenu_WofIcon_Title");
    public static string MainMenu_DailyRewards_Title => i.Get("MainMenu_DailyRewards_Title");
    public static string MainMenu_SpecialOffers_Title => i.Get("MainMenu_SpecialOffers_Title");
    /// <summary>
    /// InformationScreen_ServerUnderMaintenance and Notification_ServerUnderMaintenance, two lines
    /// down, are separate keys, so a text change under one does not reach the other.
    /// </summary>
    public static string InformationScreen_ServerUnderMaintenance => i.Get("InformationScreen_ServerUnderMaintenance");
    public static string HtmlScreen_DoNotShowAgain => i.Get("HtmlScreen_DoNotShowAgain");
    public static string Notification_ServerUnderMaintenance => i.Get("Notification_ServerUnderMaintenance");
    public static string InformationScreen_GuildDoesNotExist => i.Get("InformationScreen_GuildDoesNotExist");
    /// <summary>
    /// Most HowDoI entries come in pairs, a title key and the same key with Desc appended, so the
    /// description can be read with Loc.Get(titleKey + "Desc"): "HowDoI_SurviveMore" gives
    /// "HowDoI_SurviveMoreDesc".
    /// </summary>
    public static string HowDoI_Recruit4Heroes => i.Get("HowDoI_Recruit4Heroes");
    public static string HowDoI_Recruit4HeroesDesc => i.Get("HowDoI_Recruit4HeroesDesc");
    public static string HowDoI_PlayEasierFightsAgain => i.Get("HowDoI_PlayEasierFightsAgain");
    public static string HowDoI_PlayEasierFightsAgainDesc => i.Get("HowDoI_PlayEasierFightsAgainDesc");
    public static string HowDoI_MorePowerfulHeroes => i.Get("HowDoI_MorePowerfulHeroes");
    public static string HowDoI_MorePowerfulHeroesDesc => i.Get("HowDoI_MorePowerfulHeroesDesc");
    public static string HowDoI_LearnSkills => i.Get("HowDoI_LearnSkills");
    public static string HowDoI_LearnSkillsDesc => i.Get("HowDoI_LearnSkillsDesc");
    public static string HowDoI_UpgradeItems => i.Get("HowDoI_UpgradeItems");
    public static string HowDoI_UpgradeItemsDesc => i.Get("HowDoI_UpgradeItemsDesc");
    public static string HowDoI_JoinPvPLeague => i.Get("HowDoI_JoinPvPLeague");
    public static string HowDoI_JoinPvPLeagueDesc => i.Get("HowDoI_JoinPvPLeagueDesc");
    public static string HowDoI_SurviveMore => i.Get("HowDoI_SurviveMore");
    public static string HowDoI_SurviveMoreDesc => i.Get("HowDoI_SurviveMoreDesc");
    public static string HowDoI_BuyItems => i.Get("HowDoI_BuyItems");
    public static string HowDoI_BuyItemsDesc => i.Get("HowDoI_BuyItemsDesc");
    public static string HowDoI_GetStronger => i.Get("HowDoI_GetStronger");
    /// <summary>
    /// InformationScreen_NoGameServerAvailable is an ordinary table entry like the rest. It
    /// resolves through the same i.Get path as every other text and has no special handling here.
    /// </summary>
    public static string InformationScreen_NoGameServerAvailable => i.Get("InformationScreen_NoGameServerAvailable");
    /// <summary>
    /// Survival_Unlocked_Desc puts an underscore before Desc, unlike the HowDoI and
    /// Achievement_Tutorial pairs, so appending "Desc" alone to this key builds a name no property
    /// here declares.
    /// </summary>
    public static string Banner_GoToSurvival => i.Get("Banner_GoToSurvival");
    public static string Survival_Unlocked => i.Get("Survival_Unlocked");
    public static string Survival_Unlocked_Desc => i.Get("Survival_Unlocked_Desc");
    /// <summary>
    /// GuestMessage_Title puts Title after the message key, while the mail keys put it first, as in
    /// Mail_Title_WelcomeGuest, so code pairing a title with its body has to follow each family's
    /// own pattern.
    /// </summary>
    public static string GuestMessage => i.Get("GuestMessage");
    public static string GuestMessage_Title => i.Get("GuestMessage_Title");
    /// <summary>
    /// The main menu tooltip keys all begin with MainMenu_ToolTip_ but are spread through the file
    /// rather than kept in this block. A lookup by Loc.Get("MainMenu_ToolTip_{0}", name) reaches
    /// any of them as long as name matches the suffix exactly, for example "Arena" giving
    /// "MainMenu_ToolTip_Arena".
    /// </summary>
    public static string MainMenu_ToolTip_Profile => i.Get("MainMenu_ToolTip_Profile");
    public static string MainMenu_ToolTip_Debug => i.Get("MainMenu_ToolTip_Debug");
    public static string MainMenu_ToolTip_Energy => i.Get("MainMenu_ToolTip_Energy");
    public static string MainMenu_ToolTip_Currency => i.Get("MainMenu_ToolTip_Currency");
    public static string MainMenu_ToolTip_WheelOfFortune => i.Get("MainMenu_ToolTip_WheelOfFortune");
    public static string MainMenu_ToolTip_DailyRewards => i.Get("MainMenu_ToolTip_DailyRewards");
    public static string MainMenu_ToolTip_LeftSlideMenu => i.Get("MainMenu_ToolTip_LeftSlideMenu");
    public static string MainMenu_ToolTip_Arena => i.Get("MainMenu_ToolTip_Arena");
    public static string MainMenu_ToolTip_Map => i.Get("MainMenu_ToolTip_Map");
    public static string MainMenu_ToolTip_Consul => i.Get("MainMenu_ToolTip_Consul");
    public static string MainMenu_ToolTip_Inventory => i.Get("MainMenu_ToolTip_Inventory");
    public static string MainMenu_ToolTip_Skills => i.Get("MainMenu_ToolTip_Skills");
    public static string MainMenu_ToolTip_Achievements => i.Get("MainMenu_ToolTip_Achievements");
    public static string MainMenu_ToolTip_Guild => i.Get("MainMenu_ToolTip_Guild");
    public static string MainMenu_ToolTip_UpgradeItem => i.Get("MainMenu_ToolTip_UpgradeItem");
    public static string MainMenu_ToolTip_Ranking => i.Get("MainMenu_ToolTip_Ranking");
    public static string MainMenu_ToolTip_Settings => i.Get("MainMenu_ToolTip_Settings");
    public static string MainMenu_ToolTip_Offers => i.Get("MainMenu_ToolTip_Offers");
    public static string MainMenu_ToolTip_Armory => i.Get("MainMenu_ToolTip_Armory");
    /// <summary>
    /// RankingPveInfo and RankingPvpInfo differ only in the Pve or Pvp part, and nothing here maps
    /// a ranking kind to either key, so the caller chooses.
    /// </summary>
    public static string MainMenu_ToolTip_RankingPveInfo => i.Get("MainMenu_ToolTip_RankingPveInfo");
    public static string MainMenu_ToolTip_RankingPvpInfo => i.Get("MainMenu_ToolTip_RankingPvpInfo");
    /// <summary>
    /// Only loading tips 6 to 9 are declared in this part of the partial class. Any other tip
    /// numbers must come from another part, and two parts declaring the same name will not compile.
    /// </summary>
    public static string EnteringScene_LoadingTip_6 => i.Get("EnteringScene_LoadingTip_6");
    /// <summary>
    /// A rotating tip can be read with Loc.Get("EnteringScene_LoadingTip_{0}", n); for n from 6 to
    /// 9 that builds the same key as one of these properties, and any other n builds a key these
    /// properties do not cover.
    /// </summary>
    public static string EnteringScene_LoadingTip_7 => i.Get("EnteringScene_LoadingTip_7");
    public static string EnteringScene_LoadingTip_8 => i.Get("EnteringScene_LoadingTip_8");
    public static string EnteringScene_LoadingTip_9 => i.Get("EnteringScene_LoadingTip_9");
    public static string Tutorial_TeachAvatarPanel => i.Get("Tutorial_TeachAvatarPanel");
    public static string MainMenu_ToolTip_Survival => i.Get("MainMenu_ToolTip_Survival");
    public static string MainMenu_ToolTip_NextBattle => i.Get("MainMenu_ToolTip_NextBattle");
    public static string MainMenu_ToolTip_Arsenal => i.Get("MainMenu_ToolTip_Arsenal");
    public static string MainMenu_ToolTip_Heroes => i.Get("MainMenu_ToolTip_Heroes");
    /// <summary>
    /// Inbox_Claimed, ContinentReward_Claimed and Achievement_Claim are separate keys, so changing
    /// the claimed wording on one screen's entry leaves the others as they are.
    /// </summary>
    public static string Inbox_Claimed => i.Get("Inbox_Claimed");
    public static string MainMenu_ToolTip_GuildGiftLevel => i.Get("MainMenu_ToolTip_GuildGiftLevel");
    public static string InformationScreen_GuildMemberNotAvailable => i.Get("InformationScreen_GuildMemberNotAvailable");
    public static string InformationScreen_AlreadyRegisteredInThisGuild => i.Get("InformationScreen_AlreadyRegisteredInThisGuild");
    public static string Facebook_Request_Maximum_Energy => i.Get("Facebook_Request_Maximum_Energy");
    /// <summary>
    /// The TutorialDisabledButton texts share one suffix across screens. Each screen still needs
    /// its own key, because callers pick one property per button.
    /// </summary>
    public static string Consul_TutorialDisabledButton => i.Get("Consul_TutorialDisabledButton");
    public static string Armory_TutorialDisabledButton => i.Get("Armory_TutorialDisabledButton");
    public static string Vault_TutorialDisabledButton => i.Get("Vault_TutorialDisabledButton");
    public static string Skills_TutorialDisabledButton => i.Get("Skills_TutorialDisabledButton");
    public static string Goals_TutorialDisabledButton => i.Get("Goals_TutorialDisabledButton");
    public static string Ranking_TutorialDisabledButton => i.Get("Ranking_TutorialDisabledButton");
    public static string Guild_TutorialDisabledButton => i.Get("Guild_TutorialDisabledButton");
    public static string Upgrade_TutorialDisabledButton => i.Get("Upgrade_TutorialDisabledButton");
    public static string Arena_TutorialDisabledButton => i.Get("Arena_TutorialDisabledButton");
    /// <summary>
    /// Role keys put the class between Character_ and _Role, so Loc.Get("Character_{0}_Role",
    /// "Hunter") builds "Character_Hunter_Role". Character_Role, a few lines down, is the one key
    /// in this group without a class part.
    /// </summary>
    public static string Character_Gladiator_Role => i.Get("Character_Gladiator_Role");
    public static string Character_Hunter_Role => i.Get("Character_Hunter_Role");
    public static string Character_Paladin_Role => i.Get("Character_Paladin_Role");
    public static string Character_Priest_Role => i.Get("Character_Priest_Role");
    public static string Character_Wizard_Role => i.Get("Character_Wizard_Role");
    public static string Character_Monk_Role => i.Get("Character_Monk_Role");
    public static string Character_Assassin_Role => i.Get("Character_Assassin_Role");
    public static string Character_Role => i.Get("Character_Role");
    public static string Tutorial_GiveFirstInformation_2 => i.Get("Tutorial_GiveFirstInformation_2");
    public static string Guild_JoinQuestion => i.Get("Guild_JoinQuestion");
    public static string Tutorial_GiveFirstInformation_1 => i.Get("Tutorial_GiveFirstInformation_1");
    public static string MainMenu_YangsChest => i.Get("MainMenu_YangsChest");
    public static string StageTask_FinishWar => i.Get("StageTask_FinishWar");
    /// <summary>
    /// The StageTask texts whose names contain X or Y are returned exactly as the table holds them.
    /// Inserting the counts, heroes or skills those names refer to is left to the caller.
    /// </summary>
    public static string StageTask_FinishWarInXSeconds => i.Get("StageTask_FinishWarInXSeconds");
    public static string StageTask_FinishWithXNumberOfHeroes => i.Get("StageTask_FinishWithXNumberOfHeroes");
    public static string StageTask_FinishWithXHero => i.Get("StageTask_FinishWithXHero");
    public static string StageTask_FinishWithoutXHero => i.Get("StageTask_FinishWithoutXHero");
    public static string StageTask_FinishWithoutUsingAnySkill => i.Get("StageTask_FinishWithoutUsingAnySkill");
    public static string StageTask_FinishWithoutUsingXSkill => i.Get("StageTask_FinishWithoutUsingXSkill");
    public static string StageTask_ReachWaveX => i.Get("StageTask_ReachWaveX");
    public static string StageTask_KillXEnemiesWithYHero => i.Get("StageTask_KillXEnemiesWithYHero");
    /// <summary>
    /// Map_ChooseDifficulty, Map_DifficultySelection_Title, MainMenu_ToolTip_DifficultySelection
    /// and DifficultySelection_DisabledButton all carry difficulty in their names but sit under
    /// different prefixes, so each must be found by its full key.
    /// </summary>
    public static string Map_ChooseDifficulty => i.Get("Map_ChooseDifficulty");
    public static string LevelSelection_Enemies => i.Get("LevelSelection_Enemies");
    public static string LevelSelection_Tasks => i.Get("LevelSelection_Tasks");
    public static string LevelSelection_Rewards => i.Get("LevelSelection_Rewards");
    public static string Tutorial_RescuePriest_2 => i.Get("Tutorial_RescuePriest_2");
    public static string Tutorial_RescuePriest_1 => i.Get("Tutorial_RescuePriest_1");
    public static string LevelSelection_JoinBattleTip => i.Get("LevelSelection_JoinBattleTip");
    public static string Tutorial_RescuePriest_6 => i.Get("Tutorial_RescuePriest_6");
    public static string Tutorial_RescuePriest_5 => i.Get("Tutorial_RescuePriest_5");
    public static string Tutorial_RescuePriest_4 => i.Get("Tutorial_RescuePriest_4");
    public static string Tutorial_RescuePriest_3 => i.Get("Tutorial_RescuePriest_3");
    public static string InformationScreen_InventoryFull => i.Get("InformationScreen_InventoryFull");
    public static string Map_Zoomout => i.Get("Map_Zoomout");
    /// <summary>
    /// Continent keys are ContinentTitle_ plus the continent name in the casing shown, so
    /// Loc.Get("ContinentTitle_{0}", "IceWorld") matches a property here while "Iceworld" builds a
    /// key with none behind it.
    /// </summary>
    public static string ContinentTitle_Desert => i.Get("ContinentTitle_Desert");
    public static string ContinentTitle_Temple => i.Get("ContinentTitle_Temple");
    public static string ContinentTitle_IceWorld => i.Get("ContinentTitle_IceWorld");
    public static string ContinentTitle_Graveyard => i.Get("ContinentTitle_Graveyard");
    public static string ContinentTitle_Forest => i.Get("ContinentTitle_Forest");
    /// <summary>
    /// Survival_DisabledButton and DifficultySelection_DisabledButton put the screen first like the
    /// TutorialDisabledButton keys but drop the Tutorial part, and Tutorial_DisabledButtonTooltip
    /// puts Tutorial first, so no single pattern builds all of them.
    /// </summary>
    public static string Survival_DisabledButton => i.Get("Survival_DisabledButton");
    public static string Tutorial_DisabledButtonTooltip => i.Get("Tutorial_DisabledButtonTooltip");
    /// <summary>
    /// The Achievement_Tutorial keys pair a title with the same key plus Desc, with no underscore
    /// before Desc. Tutorial_RecruitAHero_Confirmation below is a separate entry even though it
    /// shares RecruitAHero.
    /// </summary>
    public static string Achievement_Tutorial_UpgradeAnItem => i.Get("Achievement_Tutorial_UpgradeAnItem");
    public static string Achievement_Tutorial_UpgradeAnItemDesc => i.Get("Achievement_Tutorial_UpgradeAnItemDesc");
    public static string Achievement_Tutorial_LearnSkill => i.Get("Achievement_Tutorial_LearnSkill");
    public static string Achievement_Tutorial_LearnSkillDesc => i.Get("Achievement_Tutorial_LearnSkillDesc");
    public static string Achievement_Tutorial_RecruitAHero => i.Get("Achievement_Tutorial_RecruitAHero");
    public static string Achievement_Tutorial_RecruitAHeroDesc => i.Get("Achievement_Tutorial_RecruitAHeroDesc");
    public static string Tutorial_RecruitAHero_Confirmation => i.Get("Tutorial_RecruitAHero_Confirmation");
    public static string DifficultySelection_DisabledButton => i.Get("DifficultySelection_DisabledButton");
    /// <summary>
    /// The YangsChest getters take no arguments, so any reward number shown with them is joined in
    /// by the caller.
    /// </summary>
    public static string YangsChest_RewardNumber => i.Get("YangsChest_RewardNumber");
    public static string YangsChest_NextReward => i.Get("YangsChest_NextReward");
    public static string YangsChest_CurrentReward => i.Get("YangsChest_CurrentReward");
    /// <summary>
    /// The four ContinentReward keys are separate labels and this file holds no state, so the
    /// caller decides whether a reward is claimable, claimed, passive or ready and reads the
    /// matching property.
    /// </summary>
    public static string ContinentReward_Claimable => i.Get("ContinentReward_Claimable");
    public static string ContinentReward_Claimed => i.Get("ContinentReward_Claimed");
    public static string ContinentReward_Passive => i.Get("ContinentReward_Passive");
    public static string ContinentReward_ChestReady => i.Get("ContinentReward_ChestReady");
    public static string Item_Tier => i.Get("Item_Tier");
    public static string StageTask_Notification_EnemiesKilled => i.Get("StageTask_Notification_EnemiesKilled");
    public static string Common_Ready => i.Get("Common_Ready");
    /// <summary>
    /// StageTask_Completed, StageTask_Failed and StageTask_InProgress, declared further down, are
    /// three independent keys; picking one from a task's state is left to the caller.
    /// </summary>
    public static string StageTask_Completed => i.Get("StageTask_Completed");
    public static string StageTask_Failed => i.Get("StageTask_Failed");
    /// <summary>
    /// Gift_Time_Left is a different key from Armory_Time_Left in Loc.cs and from Common_ExpiresIn
    /// below, so countdowns on different screens can carry different wording.
    /// </summary>
    public static string Gift_Time_Left => i.Get("Gift_Time_Left");
    public static string Map_DifficultySelection_Title => i.Get("Map_DifficultySelection_Title");
    public static string Map_DifficultySelection_Desc => i.Get("Map_DifficultySelection_Desc");
    public static string MainMenu_ToolTip_TreasureOfLight => i.Get("MainMenu_ToolTip_TreasureOfLight");
    public static string MainMenu_ToolTip_Campaign => i.Get("MainMenu_ToolTip_Campaign");
    public static string Game_AutoAttack => i.Get("Game_AutoAttack");
    /// <summary>
    /// Common_Small_Sinlord and Common_Small_SinLord are two separate properties passing two
    /// different literals. Removing or renaming either one breaks any caller that uses that exact
    /// name, whichever form the tables hold.
    /// </summary>
    public static string Common_Small_Sinlord => i.Get("Common_Small_Sinlord");
    public static string Common_Small_SinLord => i.Get("Common_Small_SinLord");
    /// <summary>
    /// The ArenaSelection statistics getters return only labels and take no arguments, so fight
    /// counts, percentages, rank and league are added by the caller.
    /// </summary>
    public static string ArenaSelection_CareerLog => i.Get("ArenaSelection_CareerLog");
    public static string ArenaSelection_FightCountToNextLeague => i.Get("ArenaSelection_FightCountToNextLeague");
    public static string ArenaSelection_PlayedFights => i.Get("ArenaSelection_PlayedFights");
    public static string ArenaSelection_WonFights => i.Get("ArenaSelection_WonFights");
    public static string ArenaSelection_LostFights => i.Get("ArenaSelection_LostFights");
    public static string ArenaSelection_PercentageOfWonFights => i.Get("ArenaSelection_PercentageOfWonFights");
    public static string ArenaSelection_WonFightsInARow => i.Get("ArenaSelection_WonFightsInARow");
    public static string ArenaSelection_MaxReachedRankAndLeague => i.Get("ArenaSelection_MaxReachedRankAndLeague");
    public static string ArenaSelection_PercentageOfPlayer => i.Get("ArenaSelection_PercentageOfPlayer");
    public static string Common_BuyNow => i.Get("Common_BuyNow");
    /// <summary>
    /// The role key uses the SinLord spelling, matching Common_Small_SinLord and not
    /// Common_Small_Sinlord, so Loc.Get("Character_{0}_Role", "Sinlord") builds a key no property
    /// here declares.
    /// </summary>
    public static string Character_SinLord_Role => i.Get("Character_SinLord_Role");
    /// <summary>
    /// The arena and survival set tier texts are separate keys from Item_Tier. Changing one does
    /// not affect the others.
    /// </summary>
    public static string ItemSet_Arena_Tier => i.Get("ItemSet_Arena_Tier");
    public static string ItemSet_Survival_Tier => i.Get("ItemSet_Survival_Tier");
    public static string Game_Days_Short => i.Get("Game_Days_Short");
    public static string InformationScreen_PurchaseSuccessful => i.Get("InformationScreen_PurchaseSuccessful");
    /// <summary>
    /// Mail titles and bodies come in pairs under Mail_Title_ and Mail_Body_. A new mail type needs
    /// both keys, or its title and body will come from different or absent entries.
    /// </summary>
    public static string Mail_Title_Purchase => i.Get("Mail_Title_Purchase");
    public static string Mail_Body_Purchase => i.Get("Mail_Body_Purchase");
    public static string Mail_Body_PromoCode => i.Get("Mail_Body_PromoCode");
    public static string Mail_Title_PromoCode => i.Get("Mail_Title_PromoCode");
    public static string Mail_Title_WelcomeGuest => i.Get("Mail_Title_WelcomeGuest");
    public static string Mail_Body_WelcomeGuest => i.Get("Mail_Body_WelcomeGuest");
    public static string Mail_Title_PvPReset => i.Get("Mail_Title_PvPReset");
    public static string Mail_Body_PvPReset => i.Get("Mail_Body_PvPReset");
    /// <summary>
    /// Store payment success and failure are separate keys from
    /// InformationScreen_PurchaseSuccessful. Callers choose which one to show, and this file does
    /// not tie them together.
    /// </summary>
    public static string InformationScreen_Store_Payment_Success => i.Get("InformationScreen_Store_Payment_Success");
    public static string InformationScreen_Store_Payment_Fail => i.Get("InformationScreen_Store_Payment_Fail");
    /// <summary>
    /// MainMenu_RookiesDeal and MainMenu_RookiesDeal_InfiniteEnergy are separate keys; the longer
    /// one is not derived from the shorter, so each needs its own table entry.
    /// </summary>
    public static string MainMenu_RookiesDeal => i.Get("MainMenu_RookiesDeal");
    public static string MainMenu_SpecialOffer => i.Get("MainMenu_SpecialOffer");
    public static string Goblins_Spoil => i.Get("Goblins_Spoil");
    public static string ArenaSelection_ClaimReward => i.Get("ArenaSelection_ClaimReward");
    public static string MainMenu_ToolTip_ShowMap => i.Get("MainMenu_ToolTip_ShowMap");
    public static string MainMenu_ToolTip_DifficultySelection => i.Get("MainMenu_ToolTip_DifficultySelection");
    /// <summary>
    /// Common_Or here and Login_Or in Loc.cs are separate keys, so editing one entry leaves the
    /// text read through the other unchanged.
    /// </summary>
    public static string Common_JustFor => i.Get("Common_JustFor");
    public static string Common_ExpiresIn => i.Get("Common_ExpiresIn");
    public static string Common_AskFriend => i.Get("Common_AskFriend");
    public static string Common_Or => i.Get("Common_Or");
    /// <summary>
    /// InfiniteEnergy_Desc and EnergyRefill_Desc carry no screen prefix, unlike most keys here.
    /// InformationScreen_EnoughEnergyIn, two lines down, returns its text as stored, and any
    /// remaining time is joined in by the caller.
    /// </summary>
    public static string InfiniteEnergy_Desc => i.Get("InfiniteEnergy_Desc");
    public static string EnergyRefill_Desc => i.Get("EnergyRefill_Desc");
    public static string InformationScreen_EnoughEnergyIn => i.Get("InformationScreen_EnoughEnergyIn");
    public static string StageTask_InProgress => i.Get("StageTask_InProgress");
    public static string MainMenu_RookiesDeal_InfiniteEnergy => i.Get("MainMenu_RookiesDeal_InfiniteEnergy");
    public static string ArenaSelection_ResetLeague => i.Get("ArenaSelection_ResetLeague");
    /// <summary>
    /// Pvp is a third spelling of that word beside PvP and PVP in other keys of this file, and the
    /// literal must keep it to match.
    /// </summary>
    public static string Pvp_DoubleDamage => i.Get("Pvp_DoubleDamage");
    /// <summary>
    /// Pvp_TimeIsUp and Pvp_DoubleDamage are the only keys here with the Pvp_ prefix, so
    /// Loc.Get("Pvp_{0}", name) reaches a property here only for those two names.
    /// </summary>
    public static string Pvp_TimeIsUp => i.Get("Pvp_TimeIsUp");
}

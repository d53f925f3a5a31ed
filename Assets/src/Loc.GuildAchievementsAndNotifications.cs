public partial class Loc
{
	/// <summary>
	/// Exposes a fixed list of read-only static string properties, and each one passes a string
	/// literal equal to its own name to i.Get and returns that result. No value is cached or stored
	/// here, so every read makes a fresh i.Get call, and the properties share no state apart from
	/// i. Declaration order has no effect at runtime. Because Loc is declared partial, the compiler
	/// merges these members with every other declaration of Loc into one class, so a name repeated
	/// in another declaration of Loc fails to compile. The key is a separate literal from the
	/// identifier, so renaming a property leaves its key unchanged unless the literal is edited
	/// too.
	/// </summary>
	public static string Guild_Activity_RequestInviteDeclinedByGuild{get{return i.Get("Guild_Activity_RequestInviteDeclinedByGuild");}}
	public static string Guild_Activity_InvitationDeclinedByPlayer{get{return i.Get("Guild_Activity_InvitationDeclinedByPlayer");}}
	/// <summary>
	/// This group mixes the Controller_ and Settings_Controls_ prefixes. A prefix is only the start
	/// of the key string, and nothing in this class groups or filters by it, so moving a property
	/// to another place in the list changes no behaviour.
	/// </summary>
	public static string Controller_SwitchHero{get{return i.Get("Controller_SwitchHero");}}
	public static string Settings_Controls_KeyBindings{get{return i.Get("Settings_Controls_KeyBindings");}}
	public static string Controller_TapToAttack{get{return i.Get("Controller_TapToAttack");}}
	public static string Controller_HealingPad{get{return i.Get("Controller_HealingPad");}}
	public static string Controller_AvatarPanel{get{return i.Get("Controller_AvatarPanel");}}
	public static string Settings_Controls_Toggles{get{return i.Get("Settings_Controls_Toggles");}}
	/// <summary>
	/// Guild_Activity_RequestInvitation sits apart from the two Guild_Activity_ keys above it.
	/// Position is irrelevant, and each of the three is looked up under its own full key.
	/// </summary>
	public static string Guild_Activity_RequestInvitation{get{return i.Get("Guild_Activity_RequestInvitation");}}
	/// <summary>
	/// Reading Common_Bonus twice makes two i.Get calls with the key "Common_Bonus". A caller that
	/// needs one stable value for a whole operation has to hold the first result itself.
	/// </summary>
	public static string Common_Bonus{get{return i.Get("Common_Bonus");}}
	public static string Game_PauseMenu_FullScreen{get{return i.Get("Game_PauseMenu_FullScreen");}}
	public static string Game_InviteFriend{get{return i.Get("Game_InviteFriend");}}
	public static string Game_InviteFriend_Button{get{return i.Get("Game_InviteFriend_Button");}}
	public static string Game_Equip{get{return i.Get("Game_Equip");}}
	public static string Game_Sell{get{return i.Get("Game_Sell");}}
	public static string Guild_GuildList_Title{get{return i.Get("Guild_GuildList_Title");}}
	public static string Guild_GuildProfile_Title{get{return i.Get("Guild_GuildProfile_Title");}}
	public static string Guild_Profile_NoUser{get{return i.Get("Guild_Profile_NoUser");}}
	public static string Guild_WaitingList_NoUser{get{return i.Get("Guild_WaitingList_NoUser");}}
	/// <summary>
	/// The two _Question keys for kicking and approving are separate strings. This class fills no
	/// player name or placeholder into them, and it returns exactly what i.Get gives for the
	/// literal key.
	/// </summary>
	public static string Guild_KickPlayer_Question{get{return i.Get("Guild_KickPlayer_Question");}}
	public static string Guild_ApprovePlayer_Question{get{return i.Get("Guild_ApprovePlayer_Question");}}
	public static string Guild_Profile_Founder{get{return i.Get("Guild_Profile_Founder");}}
	public static string Guild_User_SendGift_Success{get{return i.Get("Guild_User_SendGift_Success");}}
	public static string Guild_SendGift_AlreadySent{get{return i.Get("Guild_SendGift_AlreadySent");}}
	/// <summary>
	/// From here, most achievements come as a name key and a key with the same stem plus Desc, for
	/// example Achievement_UnlockWof and Achievement_UnlockWofDesc. These are two independent
	/// lookups, so adding an achievement here means adding both properties with matching literals.
	/// </summary>
	public static string Achievement_UnlockWof{get{return i.Get("Achievement_UnlockWof");}}
	public static string Achievement_UnlockWofDesc{get{return i.Get("Achievement_UnlockWofDesc");}}
	public static string Achievement_UnlockArena{get{return i.Get("Achievement_UnlockArena");}}
	public static string Achievement_UnlockArenaDesc{get{return i.Get("Achievement_UnlockArenaDesc");}}
	public static string Achievement_UnlockGuild{get{return i.Get("Achievement_UnlockGuild");}}
	public static string Achievement_UnlockGuildDesc{get{return i.Get("Achievement_UnlockGuildDesc");}}
	public static string Achievement_RecruitAHero{get{return i.Get("Achievement_RecruitAHero");}}
	public static string Achievement_RecruitAHeroDesc{get{return i.Get("Achievement_RecruitAHeroDesc");}}
	public static string Achievement_UpgradeAnItem{get{return i.Get("Achievement_UpgradeAnItem");}}
	public static string Achievement_UpgradeAnItemDesc{get{return i.Get("Achievement_UpgradeAnItemDesc");}}
	public static string Achievement_SurvivalReachLevel{get{return i.Get("Achievement_SurvivalReachLevel");}}
	public static string Achievement_SurvivalReachLevelDesc{get{return i.Get("Achievement_SurvivalReachLevelDesc");}}
	/// <summary>
	/// These keys are declared from 6 down to 2. Only the numeric suffix inside the literal tells
	/// them apart, and that suffix is part of the key itself, not an index that this class computes
	/// or checks.
	/// </summary>
	public static string Tutorial_ShowItemChange_6{get{return i.Get("Tutorial_ShowItemChange_6");}}
	public static string Tutorial_ShowItemChange_5{get{return i.Get("Tutorial_ShowItemChange_5");}}
	public static string Tutorial_ShowItemChange_4{get{return i.Get("Tutorial_ShowItemChange_4");}}
	public static string Tutorial_ShowItemChange_3{get{return i.Get("Tutorial_ShowItemChange_3");}}
	public static string Tutorial_ShowItemChange_2{get{return i.Get("Tutorial_ShowItemChange_2");}}
	/// <summary>
	/// Tutorial_WinFirstWar_1 uses the same underscore-number form as the tutorial keys above it,
	/// but its stem is different, so the lookups are unrelated.
	/// </summary>
	public static string Tutorial_WinFirstWar_1{get{return i.Get("Tutorial_WinFirstWar_1");}}
	public static string Achievement_RankUpToSilver{get{return i.Get("Achievement_RankUpToSilver");}}
	public static string Achievement_RankUpToSilverDesc{get{return i.Get("Achievement_RankUpToSilverDesc");}}
	public static string Achievement_RankUpToGold{get{return i.Get("Achievement_RankUpToGold");}}
	public static string Achievement_RankUpToGoldDesc{get{return i.Get("Achievement_RankUpToGoldDesc");}}
	public static string Achievement_RankUpToLegendary{get{return i.Get("Achievement_RankUpToLegendary");}}
	public static string Achievement_RankUpToLegendaryDesc{get{return i.Get("Achievement_RankUpToLegendaryDesc");}}
	public static string Achievement_RecruitAHero_All{get{return i.Get("Achievement_RecruitAHero_All");}}
	public static string Achievement_RecruitAHero_AllDesc{get{return i.Get("Achievement_RecruitAHero_AllDesc");}}
	/// <summary>
	/// The wave achievements for 5, 10, 15, 20 and 40 share a single description key,
	/// Achievement_SurvivalReachWaveDesc, declared next. This class defines no per-threshold
	/// description, so all five achievements get the same description string, and any wave number
	/// would have to be inserted after reading it.
	/// </summary>
	public static string Achievement_SurvivalReach5Wave{get{return i.Get("Achievement_SurvivalReach5Wave");}}
	public static string Achievement_SurvivalReachWaveDesc{get{return i.Get("Achievement_SurvivalReachWaveDesc");}}
	public static string Achievement_SurvivalReach10Wave{get{return i.Get("Achievement_SurvivalReach10Wave");}}
	public static string Achievement_SurvivalReach15Wave{get{return i.Get("Achievement_SurvivalReach15Wave");}}
	public static string Achievement_SurvivalReach20Wave{get{return i.Get("Achievement_SurvivalReach20Wave");}}
	public static string Achievement_SurvivalReach40Wave{get{return i.Get("Achievement_SurvivalReach40Wave");}}
	/// <summary>
	/// The streak achievements for 5, 10 and 20 also share one description key,
	/// Achievement_LooseWarStreakDesc. As with the survival waves, the count appears only in the
	/// name keys, for example "Achievement_Loose10WarStreak".
	/// </summary>
	public static string Achievement_Loose5WarStreak{get{return i.Get("Achievement_Loose5WarStreak");}}
	public static string Achievement_LooseWarStreakDesc{get{return i.Get("Achievement_LooseWarStreakDesc");}}
	public static string Achievement_Loose10WarStreak{get{return i.Get("Achievement_Loose10WarStreak");}}
	public static string Achievement_Loose20WarStreak{get{return i.Get("Achievement_Loose20WarStreak");}}
	/// <summary>
	/// Achievement_PvP_FirstFight and its Desc key keep the usual name-and-description pairing,
	/// with the extra PvP_ segment inside the key.
	/// </summary>
	public static string Achievement_PvP_FirstFight{get{return i.Get("Achievement_PvP_FirstFight");}}
	public static string Achievement_PvP_FirstFightDesc{get{return i.Get("Achievement_PvP_FirstFightDesc");}}
	public static string InformationScreen_GuildSearch_TooShortToSearch{get{return i.Get("InformationScreen_GuildSearch_TooShortToSearch");}}
	public static string Guild_Activity_IsJoinedTo{get{return i.Get("Guild_Activity_IsJoinedTo");}}
	public static string Guild_Activity_IsKickedFrom{get{return i.Get("Guild_Activity_IsKickedFrom");}}
	public static string Guild_Activity_IsPromotedTo{get{return i.Get("Guild_Activity_IsPromotedTo");}}
	public static string Guild_Activity_IsDemotedTo{get{return i.Get("Guild_Activity_IsDemotedTo");}}
	/// <summary>
	/// Guild_Role_Moderator and the bare Moderator key further down are distinct literals. They are
	/// two separate lookups that may yield different strings, so choosing one or the other at a
	/// call site matters.
	/// </summary>
	public static string Guild_Role_Moderator{get{return i.Get("Guild_Role_Moderator");}}
	/// <summary>
	/// The maximum and minimum name warnings are plain keys. No length limits appear in this class,
	/// so any numbers shown to the user must come from the string itself or be added after the
	/// lookup.
	/// </summary>
	public static string Guild_MaxCharacterNameWarning{get{return i.Get("Guild_MaxCharacterNameWarning");}}
	public static string Guild_MinCharacterNameWarning{get{return i.Get("Guild_MinCharacterNameWarning");}}
	public static string Guild_GuildName{get{return i.Get("Guild_GuildName");}}
	public static string Guild_GuildPlayerPromoted{get{return i.Get("Guild_GuildPlayerPromoted");}}
	public static string Guild_GuildPlayerDemoted{get{return i.Get("Guild_GuildPlayerDemoted");}}
	public static string Guild_PlayerAcceptedInvitation{get{return i.Get("Guild_PlayerAcceptedInvitation");}}
	public static string Guild_PromoteQuestion{get{return i.Get("Guild_PromoteQuestion");}}
	public static string Guild_DemoteQuestion{get{return i.Get("Guild_DemoteQuestion");}}
	/// <summary>
	/// The Heroic description key is declared before the five Heroic wave keys that share it. Order
	/// does not matter, and the 5, 10, 15, 20, 40 pattern repeats the one used by the plain
	/// survival keys.
	/// </summary>
	public static string Achievement_SurvivalReachWaveHeroicDesc{get{return i.Get("Achievement_SurvivalReachWaveHeroicDesc");}}
	public static string Achievement_SurvivalReach5WaveHeroic{get{return i.Get("Achievement_SurvivalReach5WaveHeroic");}}
	public static string Achievement_SurvivalReach10WaveHeroic{get{return i.Get("Achievement_SurvivalReach10WaveHeroic");}}
	public static string Achievement_SurvivalReach15WaveHeroic{get{return i.Get("Achievement_SurvivalReach15WaveHeroic");}}
	public static string Achievement_SurvivalReach20WaveHeroic{get{return i.Get("Achievement_SurvivalReach20WaveHeroic");}}
	public static string Achievement_SurvivalReach40WaveHeroic{get{return i.Get("Achievement_SurvivalReach40WaveHeroic");}}
	/// <summary>
	/// The Legendary wave set follows the same form: one shared Desc key and five threshold keys.
	/// Each name literal ends in "WaveLegendary".
	/// </summary>
	public static string Achievement_SurvivalReachWaveLegendaryDesc{get{return i.Get("Achievement_SurvivalReachWaveLegendaryDesc");}}
	public static string Achievement_SurvivalReach5WaveLegendary{get{return i.Get("Achievement_SurvivalReach5WaveLegendary");}}
	public static string Achievement_SurvivalReach10WaveLegendary{get{return i.Get("Achievement_SurvivalReach10WaveLegendary");}}
	public static string Achievement_SurvivalReach15WaveLegendary{get{return i.Get("Achievement_SurvivalReach15WaveLegendary");}}
	public static string Achievement_SurvivalReach20WaveLegendary{get{return i.Get("Achievement_SurvivalReach20WaveLegendary");}}
	public static string Achievement_SurvivalReach40WaveLegendary{get{return i.Get("Achievement_SurvivalReach40WaveLegendary");}}
	/// <summary>
	/// The unlock keys for Survival and HeroicMode keep the name-and-Desc pairing, each with its
	/// own description key.
	/// </summary>
	public static string Achievement_UnlockSurvival{get{return i.Get("Achievement_UnlockSurvival");}}
	public static string Achievement_UnlockSurvivalDesc{get{return i.Get("Achievement_UnlockSurvivalDesc");}}
	public static string Achievement_UnlockHeroicMode{get{return i.Get("Achievement_UnlockHeroicMode");}}
	public static string Achievement_UnlockHeroicModeDesc{get{return i.Get("Achievement_UnlockHeroicModeDesc");}}
	/// <summary>
	/// Keys containing "PromeCode" and keys containing "PromoCode" are different literals.
	/// InformationScreen_EmptyPromeCode and InformationScreen_EmptyPromoCode are two properties
	/// with two keys, so which one a call site reads decides which string is requested.
	/// </summary>
	public static string Store_PromeCode_Empty{get{return i.Get("Store_PromeCode_Empty");}}
	/// <summary>
	/// UserLeague has no prefix. Its key is the bare word, like Share, LevelUp, Peon, Moderator and
	/// Admin later in the list.
	/// </summary>
	public static string UserLeague{get{return i.Get("UserLeague");}}
	public static string Guild_GuildFull{get{return i.Get("Guild_GuildFull");}}
	public static string Guild_SetModeratorWarning{get{return i.Get("Guild_SetModeratorWarning");}}
	public static string Guild_GuildPlayerPromotedToAdmin{get{return i.Get("Guild_GuildPlayerPromotedToAdmin");}}
	public static string Guild_GuildFeaturesUpdated{get{return i.Get("Guild_GuildFeaturesUpdated");}}
	public static string Guild_ThereIsNoGuild{get{return i.Get("Guild_ThereIsNoGuild");}}
	public static string InformationScreen_EmptyPromeCode{get{return i.Get("InformationScreen_EmptyPromeCode");}}
	public static string InformationScreen_EmptyPromoCode{get{return i.Get("InformationScreen_EmptyPromoCode");}}
	/// <summary>
	/// The promo-code outcomes (invalid, already used, expired, date expired) each have their own
	/// key. This class holds no status value and picks none of them, so it only returns the text
	/// for whichever property is read.
	/// </summary>
	public static string InformationScreen_InvalidPromoCode{get{return i.Get("InformationScreen_InvalidPromoCode");}}
	public static string InformationScreen_PromoCodeAlreadyUsed{get{return i.Get("InformationScreen_PromoCodeAlreadyUsed");}}
	public static string InformationScreen_PromoCodeExpired{get{return i.Get("InformationScreen_PromoCodeExpired");}}
	public static string InformationScreen_PromoCodeDateExpired{get{return i.Get("InformationScreen_PromoCodeDateExpired");}}
	public static string Store_PromeCode_SuccessfullyClaimed{get{return i.Get("Store_PromeCode_SuccessfullyClaimed");}}
	/// <summary>
	/// The key names the Facebook social network as part of the literal. It is still an ordinary
	/// i.Get lookup with no platform check here.
	/// </summary>
	public static string InformationScreen_ConvertFacebookUserAlreadyInGuild{get{return i.Get("InformationScreen_ConvertFacebookUserAlreadyInGuild");}}
	public static string Map_MapFriends_Players{get{return i.Get("Map_MapFriends_Players");}}
	/// <summary>
	/// Claim and Claimed are two separate keys rather than one string with a state. The getters
	/// take no arguments, so they cannot switch between the two.
	/// </summary>
	public static string AchievementSlider_Claim{get{return i.Get("AchievementSlider_Claim");}}
	public static string AchievementSlider_Claimed{get{return i.Get("AchievementSlider_Claimed");}}
	public static string Store_EnterPromoCode{get{return i.Get("Store_EnterPromoCode");}}
	public static string Guild_Create_CreateButton{get{return i.Get("Guild_Create_CreateButton");}}
	public static string Guild_Create_EditFlag{get{return i.Get("Guild_Create_EditFlag");}}
	public static string Guild_Create_RandomFlag{get{return i.Get("Guild_Create_RandomFlag");}}
	public static string Guild_Create_Info{get{return i.Get("Guild_Create_Info");}}
	public static string Guild_Create_Name{get{return i.Get("Guild_Create_Name");}}
	public static string Guild_Create_Description{get{return i.Get("Guild_Create_Description");}}
	public static string Guild_Create_Membership{get{return i.Get("Guild_Create_Membership");}}
	public static string Guild_Create_PublicGuild{get{return i.Get("Guild_Create_PublicGuild");}}
	public static string Guild_Create_PrivateGuild{get{return i.Get("Guild_Create_PrivateGuild");}}
	public static string Guild_Create_EnterName{get{return i.Get("Guild_Create_EnterName");}}
	public static string Guild_LeaveGuild{get{return i.Get("Guild_LeaveGuild");}}
	/// <summary>
	/// Guild_Support_Amount returns text only. No amount is formatted into it here, and the same
	/// holds for Guild_Create_Price below.
	/// </summary>
	public static string Guild_Support_Amount{get{return i.Get("Guild_Support_Amount");}}
	public static string Guild_Activity_History{get{return i.Get("Guild_Activity_History");}}
	public static string Guild_GuildPlayerList_Title{get{return i.Get("Guild_GuildPlayerList_Title");}}
	public static string Guild_Create_Price{get{return i.Get("Guild_Create_Price");}}
	public static string Guild_Profile_Members{get{return i.Get("Guild_Profile_Members");}}
	public static string Guild_GuildList_NameHeader{get{return i.Get("Guild_GuildList_NameHeader");}}
	public static string Guild_GuildList_ScoreHeader{get{return i.Get("Guild_GuildList_ScoreHeader");}}
	public static string Guild_GuildProfile_ApprovalToJoin{get{return i.Get("Guild_GuildProfile_ApprovalToJoin");}}
	public static string Guild_GuildList_SupportHeader{get{return i.Get("Guild_GuildList_SupportHeader");}}
	public static string Guild_GuildProfile_Rank{get{return i.Get("Guild_GuildProfile_Rank");}}
	public static string Common_EnemyProfile{get{return i.Get("Common_EnemyProfile");}}
	/// <summary>
	/// Tutorial_GiveBasicMapInfo_4 is declared here, while _3 and _2 are declared near the end of
	/// the list. They stay independent keys.
	/// </summary>
	public static string Tutorial_GiveBasicMapInfo_4{get{return i.Get("Tutorial_GiveBasicMapInfo_4");}}
	public static string Loading_PleaseWait{get{return i.Get("Loading_PleaseWait");}}
	public static string Achievement_Progress{get{return i.Get("Achievement_Progress");}}
	public static string Guild_NoGuild{get{return i.Get("Guild_NoGuild");}}
	/// <summary>
	/// Sound and music each have separate on and off keys. With no flag parameter, these properties
	/// cannot return the right state by themselves, so the choice between Sound_SoundOn and
	/// Sound_SoundOff is made where the value is read.
	/// </summary>
	public static string Sound_SoundOn{get{return i.Get("Sound_SoundOn");}}
	public static string Sound_SoundOff{get{return i.Get("Sound_SoundOff");}}
	public static string Music_MusicOn{get{return i.Get("Music_MusicOn");}}
	public static string Music_MusicOff{get{return i.Get("Music_MusicOff");}}
	public static string Guild_Complete{get{return i.Get("Guild_Complete");}}
	public static string MainMenu_SendFeedback{get{return i.Get("MainMenu_SendFeedback");}}
	public static string MainMenu_Feedback{get{return i.Get("MainMenu_Feedback");}}
	public static string Store_Title{get{return i.Get("Store_Title");}}
	public static string Left_Slide_Menu_AskForGiftsButton{get{return i.Get("Left_Slide_Menu_AskForGiftsButton");}}
	public static string Left_Slide_Menu_AskForGifts_More{get{return i.Get("Left_Slide_Menu_AskForGifts_More");}}
	public static string Common_NothingHereYet{get{return i.Get("Common_NothingHereYet");}}
	public static string Guild_Guild{get{return i.Get("Guild_Guild");}}
	public static string Game_Wave{get{return i.Get("Game_Wave");}}
	public static string Settings_Title{get{return i.Get("Settings_Title");}}
	/// <summary>
	/// A long multi-part key such as Game_Victory_FacebookFriends_Friend is still just one literal
	/// passed to i.Get. The underscores carry no structure that this class parses.
	/// </summary>
	public static string Game_Victory_FacebookFriends_Friend{get{return i.Get("Game_Victory_FacebookFriends_Friend");}}
	public static string InformationScreen_CancelUpgradeItemFailed{get{return i.Get("InformationScreen_CancelUpgradeItemFailed");}}
	public static string Unblock_User{get{return i.Get("Unblock_User");}}
	public static string ItemUpgrade_SlotFull{get{return i.Get("ItemUpgrade_SlotFull");}}
	public static string InformationScreen_OPEN{get{return i.Get("InformationScreen_OPEN");}}
	public static string Store_PromoCode_Enter{get{return i.Get("Store_PromoCode_Enter");}}
	public static string Store_PromoCode{get{return i.Get("Store_PromoCode");}}
	public static string Vault_ItemUpgrade_Boost_Upgrade{get{return i.Get("Vault_ItemUpgrade_Boost_Upgrade");}}
	public static string Game_Reward{get{return i.Get("Game_Reward");}}
	public static string Game_OpponentFound{get{return i.Get("Game_OpponentFound");}}
	public static string Vault_ItemUpgrade_BoostButtonExplanation{get{return i.Get("Vault_ItemUpgrade_BoostButtonExplanation");}}
	public static string Vault_ItemUpgrade_BoostDescription{get{return i.Get("Vault_ItemUpgrade_BoostDescription");}}
	public static string MainMenu_SkillPoints{get{return i.Get("MainMenu_SkillPoints");}}
	public static string Guild_ApplicationDeclined{get{return i.Get("Guild_ApplicationDeclined");}}
	/// <summary>
	/// The winning-streak and losing-streak keys are separate from the Achievement_Loose keys, and
	/// nothing links their lookups.
	/// </summary>
	public static string Pvp_WinningStreak{get{return i.Get("Pvp_WinningStreak");}}
	public static string Pvp_LosingStreak{get{return i.Get("Pvp_LosingStreak");}}
	public static string Pvp_VersusScreen_BattleInfo{get{return i.Get("Pvp_VersusScreen_BattleInfo");}}
	public static string Guild_UserInAnotherGuild{get{return i.Get("Guild_UserInAnotherGuild");}}
	public static string Vault_ItemUpgrade_SelectItem{get{return i.Get("Vault_ItemUpgrade_SelectItem");}}
	public static string Vault_ItemUpgrade_SelectItemDesc{get{return i.Get("Vault_ItemUpgrade_SelectItemDesc");}}
	public static string Guild_Join_Confirm{get{return i.Get("Guild_Join_Confirm");}}
	public static string Guild_Join_AlreadyInAnotherGuild{get{return i.Get("Guild_Join_AlreadyInAnotherGuild");}}
	public static string Guild_Invitation_AcceptedBy{get{return i.Get("Guild_Invitation_AcceptedBy");}}
	/// <summary>
	/// The four tier keys Bronze, Silver, Gold and Legendary are plain lookups. The rank-up
	/// achievement keys earlier in the list use their own literals, so changing a tier name here
	/// does not change those.
	/// </summary>
	public static string Pvp_Bronze{get{return i.Get("Pvp_Bronze");}}
	public static string Pvp_Silver{get{return i.Get("Pvp_Silver");}}
	public static string Pvp_Gold{get{return i.Get("Pvp_Gold");}}
	public static string Pvp_Legendary{get{return i.Get("Pvp_Legendary");}}
	public static string Request_AskFor{get{return i.Get("Request_AskFor");}}
	public static string Banner_GoToArena{get{return i.Get("Banner_GoToArena");}}
	public static string Wof_Fail{get{return i.Get("Wof_Fail");}}
	public static string Guild_Edit_NewDescription{get{return i.Get("Guild_Edit_NewDescription");}}
	public static string Guild_Settings_Title{get{return i.Get("Guild_Settings_Title");}}
	/// <summary>
	/// The Notification_ block gives one key per event type. The getters take no sender, guild or
	/// item arguments, so any names in the resulting text must be substituted after the lookup.
	/// </summary>
	public static string Notification_YouHaveNewActivity{get{return i.Get("Notification_YouHaveNewActivity");}}
	public static string Notification_YouAreBeingAttacked{get{return i.Get("Notification_YouAreBeingAttacked");}}
	public static string Notification_YouAreInvitedGuild{get{return i.Get("Notification_YouAreInvitedGuild");}}
	public static string Notification_YouHaveJoinedGuild{get{return i.Get("Notification_YouHaveJoinedGuild");}}
	public static string Notification_SomeoneJoinedYourGuild{get{return i.Get("Notification_SomeoneJoinedYourGuild");}}
	public static string Notification_YouLeftGuild{get{return i.Get("Notification_YouLeftGuild");}}
	public static string Notification_SomeoneLeftYourGuild{get{return i.Get("Notification_SomeoneLeftYourGuild");}}
	public static string Notification_SomeoneWantsJoinYourGuild{get{return i.Get("Notification_SomeoneWantsJoinYourGuild");}}
	public static string Notification_YouAreAllowedGuild{get{return i.Get("Notification_YouAreAllowedGuild");}}
	public static string Notification_YouAreKickedFromGuild{get{return i.Get("Notification_YouAreKickedFromGuild");}}
	public static string Notification_GuildInvitationDeclinedBy{get{return i.Get("Notification_GuildInvitationDeclinedBy");}}
	public static string Notification_GuildRequestDeclined{get{return i.Get("Notification_GuildRequestDeclined");}}
	public static string Notification_YouAcceptedToGuild{get{return i.Get("Notification_YouAcceptedToGuild");}}
	public static string Notification_GuildFeaturesChanged{get{return i.Get("Notification_GuildFeaturesChanged");}}
	public static string Notification_GuildGiftReceived{get{return i.Get("Notification_GuildGiftReceived");}}
	public static string Notification_GuildRankChanged{get{return i.Get("Notification_GuildRankChanged");}}
	public static string Left_Slide_Menu_AskForGifts_NoFriend{get{return i.Get("Left_Slide_Menu_AskForGifts_NoFriend");}}
	/// <summary>
	/// Peon, Moderator and Admin are bare keys with no Guild_ prefix. Moderator differs from
	/// Guild_Role_Moderator, so the two may return different text.
	/// </summary>
	public static string Peon{get{return i.Get("Peon");}}
	public static string Moderator{get{return i.Get("Moderator");}}
	public static string Admin{get{return i.Get("Admin");}}
	public static string Guild_Activity_Privacy_Changed{get{return i.Get("Guild_Activity_Privacy_Changed");}}
	public static string Guild_Activity_Description_Changed{get{return i.Get("Guild_Activity_Description_Changed");}}
	public static string Guild_Settings_EditSuccessful{get{return i.Get("Guild_Settings_EditSuccessful");}}
	public static string Guild_Settings_EditUnsuccessful{get{return i.Get("Guild_Settings_EditUnsuccessful");}}
	public static string Vault_ItemUpgradeInventory_Question{get{return i.Get("Vault_ItemUpgradeInventory_Question");}}
	public static string Notification_YouHaveReceivedMail{get{return i.Get("Notification_YouHaveReceivedMail");}}
	public static string Notification_SomeoneRequestedFromYou{get{return i.Get("Notification_SomeoneRequestedFromYou");}}
	public static string Notification_SomeoneSendRewardToYou{get{return i.Get("Notification_SomeoneSendRewardToYou");}}
	public static string Notification_YouHaveReceivedReward{get{return i.Get("Notification_YouHaveReceivedReward");}}
	public static string Guild_Chat_NoMessages{get{return i.Get("Guild_Chat_NoMessages");}}
	/// <summary>
	/// Singular and plural seconds are separate keys. No count is passed in, so nothing here
	/// chooses between "Game_Second" and "Game_Seconds".
	/// </summary>
	public static string Game_Second{get{return i.Get("Game_Second");}}
	public static string Game_Seconds{get{return i.Get("Game_Seconds");}}
	public static string ItemUpgrade_UpgradeFee{get{return i.Get("ItemUpgrade_UpgradeFee");}}
	public static string ItemUpgrade_UpgradeChance{get{return i.Get("ItemUpgrade_UpgradeChance");}}
	public static string ItemUpgrade_UpgradeTime{get{return i.Get("ItemUpgrade_UpgradeTime");}}
	public static string ItemUpgrade_BoostButtonTutorial{get{return i.Get("ItemUpgrade_BoostButtonTutorial");}}
	public static string ItemUpgrade_CancelButtonTutorial{get{return i.Get("ItemUpgrade_CancelButtonTutorial");}}
	public static string ItemUpgrade_MainMenu_UpgradeButtonTutorial{get{return i.Get("ItemUpgrade_MainMenu_UpgradeButtonTutorial");}}
	/// <summary>
	/// Game_TimeLeft and Game_Time_Left_ShortString are distinct keys despite similar wording. The
	/// short hour, minute and second keys after them return single unit strings, with no duration
	/// arithmetic in this class.
	/// </summary>
	public static string Game_TimeLeft{get{return i.Get("Game_TimeLeft");}}
	public static string Game_Time_Left_ShortString{get{return i.Get("Game_Time_Left_ShortString");}}
	public static string Game_Short_Hour{get{return i.Get("Game_Short_Hour");}}
	public static string Game_Short_Minute{get{return i.Get("Game_Short_Minute");}}
	public static string Game_Short_Second{get{return i.Get("Game_Short_Second");}}
	public static string ItemUpgrade_EquipCheckBox{get{return i.Get("ItemUpgrade_EquipCheckBox");}}
	public static string Game_BadConnection{get{return i.Get("Game_BadConnection");}}
	public static string Share{get{return i.Get("Share");}}
	public static string LevelUp{get{return i.Get("LevelUp");}}
	public static string Guild_Settings_Update{get{return i.Get("Guild_Settings_Update");}}
	public static string Vault_ItemUpgrade_Duration{get{return i.Get("Vault_ItemUpgrade_Duration");}}
	public static string Vault_ItemUpgrade_UpgradeChance{get{return i.Get("Vault_ItemUpgrade_UpgradeChance");}}
	/// <summary>
	/// There are eight Common_ keys from Paladin to SinLord, each a separate lookup. Adding another
	/// requires a new property and matching literal, because this class builds no keys from a list
	/// or enum.
	/// </summary>
	public static string Common_Paladin{get{return i.Get("Common_Paladin");}}
	public static string Common_Assassin{get{return i.Get("Common_Assassin");}}
	public static string Common_Wizard{get{return i.Get("Common_Wizard");}}
	public static string Common_Priest{get{return i.Get("Common_Priest");}}
	public static string Common_Hunter{get{return i.Get("Common_Hunter");}}
	public static string Common_Gladiator{get{return i.Get("Common_Gladiator");}}
	public static string Common_Monk{get{return i.Get("Common_Monk");}}
	public static string Common_SinLord{get{return i.Get("Common_SinLord");}}
	/// <summary>
	/// The three Wof_ keys for claiming and failing are independent. Wof_Fail earlier in the list
	/// is a further separate key, not a prefix that these three extend.
	/// </summary>
	public static string Wof_ClaimReward{get{return i.Get("Wof_ClaimReward");}}
	public static string Wof_Fail_Reward{get{return i.Get("Wof_Fail_Reward");}}
	public static string Wof_Fail_ClaimButton{get{return i.Get("Wof_Fail_ClaimButton");}}
	public static string Profile_PvpStats{get{return i.Get("Profile_PvpStats");}}
	/// <summary>
	/// The rarity keys are declared Common, Legendary, Rare, Epic. That order implies no ranking,
	/// because this class attaches no value to any key beyond its literal.
	/// </summary>
	public static string ItemRarity_CommonUpper{get{return i.Get("ItemRarity_CommonUpper");}}
	public static string ItemRarity_LegendaryUpper{get{return i.Get("ItemRarity_LegendaryUpper");}}
	public static string ItemRarity_RareUpper{get{return i.Get("ItemRarity_RareUpper");}}
	public static string ItemRarity_EpicUpper{get{return i.Get("ItemRarity_EpicUpper");}}
	public static string Guild_Banner_Customize{get{return i.Get("Guild_Banner_Customize");}}
	public static string ItemUpgrade_Use{get{return i.Get("ItemUpgrade_Use");}}
	public static string Game_Items{get{return i.Get("Game_Items");}}
	/// <summary>
	/// GiveBasicMapInfo_3 and _2 are declared here, apart from _4 further up. Position does not
	/// matter, and each suffix is part of its own key.
	/// </summary>
	public static string Tutorial_GiveBasicMapInfo_3{get{return i.Get("Tutorial_GiveBasicMapInfo_3");}}
	public static string Tutorial_GiveBasicMapInfo_2{get{return i.Get("Tutorial_GiveBasicMapInfo_2");}}
	/// <summary>
	/// Tutorial_RescuePriest_9 follows the same pattern as every getter here: its literal exactly
	/// matches the property name, and the result is fetched from i.Get on each read.
	/// </summary>
	public static string Tutorial_RescuePriest_9{get{return i.Get("Tutorial_RescuePriest_9");}}
}

namespace Assets.Scripts.GUI.Window
{
    /// <summary>
    /// The child windows that WindowController opens.
    /// </summary>
    public enum WindowIdentifiers
    {
        InformationScreenCommon,
        OldSellWindow,
        InformationScreenInsufficientEnergy,
        MapArenaSelection,
        ArmoryItemComparison,
        InsufficentFunds,
        ArmoryItemInformation,
        MapDifficultySelection,
        FreeGoldsOffer,
        MainMenuWheelOfFortune,
        MapChestRewardWindow,
        MainMenuYangsChest,
        VaultItemUpgrade,
        WINDOW_MAIN_MENU,
        MainMenuDailyRewards,
        MainMenuDebug,
        Ranking,
        WINDOW_SPECIAL_OFFER,
        GoblinSpoil,
        LevelSelection,
        VaultUpgradeItemInventory,
        None,
        LevelComplete,
        InLevel,
        IntroScreen,
        InLevelOptions,
        InLevelPause,
        LevelFail,
        LevelLoot,
        MainMenuOptions,
        MainMenuAlertMessage,
        MainMenuEventAlert,
        Golem,
        MainMenuShopUnityPurchasing,
        InformationScreenWelcome,
        InformationScreenLearning,
        InformationScreenLevelUp,
        InformationScreenRankUp,
        SettingsGraphic,
        SettingsMove,
        Login,
        CreateNewAccount,
        ChooseHero,
        ConvertAccountTypeStart,
        ConvertAccountTypeFill,
        ConvertAccountTypeEnd,
        Travel,
        Teleport,
        InformationScreenBuyCrystal,
        InformationScreenInsufficientCrystal,
        AuthorizationMenuRegisterWithFacebook,
        AuthorizationMenuRegisterWithFacebookWithEmail,
        AuthorizationMenuRegisterationMenu,
        GamePause,
        GameVictory,
        CommonRewardScreen,
        Inbox,
        FacebookFriends,
        VersusScreen,
        DebugChangeRank,
        LoginMenuTop,
        FlagCustomize,
        FacebookGiftMessage,
        ConnectionErrorWindow,
        Window_GuildProfile_EditSettings,
        HowDoI,
        Guild,
        Profile,
        MainMenuGeneralSettings,
        Game_WheelOfFortuneWindow,
        StageSelectionDifficulty,
        EnterFightButtonCollection,
        Controls,
        Credits,
        SettingsDeleteAccountGuest,
        SettingsClearProgressFacebook,
        ConsulCharacterInformation,
        ItemSetUnlocked,
        EndOfWaveReward,
        SellItems,
        GameInventory,
        ConvertAccountAndShowBanners,
        ConvertAccountAndShowBannersCommonBanners,
        CommonConnectWithFacebookAgain,
        CommonFilloutOldAccountInformations,
        LoadingSmall,
        GameSurrender,
        GameWaitForOpponent,
        DownloadConsole,
        HTMLScreen,
        InformationScreenOnline,
        OnlineOfflineDiffirences,
        AuthorizationMenuGuestWarning,
        TermsAndConditions,
        InformationScreenLoading,
        Nothing,
        NoWindow,
        InstantRivals,
        WindowMapFriends,
        GameDefeat,
        OthersProfile_FixedPoint,
        PromoCodeWindow,
        VaultItemComparison,
        VaultItemInfo,
        VaultUpgradeItemGems,
        ConvertAccountAndShowBannersCompleteDifficulty,
        GameComparision,
        GameShowItem,
        FetchItem,
        Window_ItemUpgrade_BoostUpgrade,
        Victory,
        LootNew,
        ChoseToSellWindow,
        InformationScreen = InformationScreenCommon,
        // The vault's windows, as the vault tag names them (the tutorial's item lesson asks whether one is open).
        Armory = VaultItemComparison,
        Hero = VaultItemInfo,
        Talent = VaultItemUpgrade,
        // The armory's item windows, as the armory tag names them (the tutorial's buying lesson asks whether one is open).
        Forge = ArmoryItemComparison,
        ColorSwap = ArmoryItemInformation,
        // The common banners' window, as the banners' controller opens it (the rest close and await it by its other name).
        ConvertToFacebook = ConvertAccountAndShowBannersCommonBanners,
        // The map's difficulty window, as its button opens it; survival opens it by its survival name (showing its survival
        // panel), and a difficulty picked closes it by both.
        DifficultySelection = StageSelectionDifficulty,
        EternalStatus = StageSelectionDifficulty,
        // The banner of a campaign's difficulty completed (the normal one's opened by this name), whose close the tutorial awaits.
        ConvertAccountAndShowBannersSurvivalBanner = ConvertAccountAndShowBannersCompleteDifficulty,
        // No child window on top, as the tutorial asks before it goes on.
        EmptyWindow = None,
        // The main menu with no child window on top, as its buttons (add energy, add currency) and heroes ask.
        MainMenu = None,
        // The item upgrade's windows as its select-item button and the tutorial's item lesson name them.
        SelectUpgrade = VaultUpgradeItemInventory,
        Upgrade_ItemUpgrade = VaultItemUpgrade,
        // The chest's window, as the main menu's chest button opens it (the tutorial and the main menu wait for it by the other name).
        YangsChestNew = MainMenuYangsChest,
        // The buy-gold window (InsufficentGold), as the consul, the skills and the vault's expansion open it and as it closes itself.
        InsufficientGold = InsufficentFunds,
        InsufficentGold = InsufficentFunds,
        WarningExpandGold = InsufficentFunds,
        InformationScreenInsufficientGold = InsufficentFunds,
        // The not-enough-crystals window (InsufficentCrystal), as the consul, the armory, the wheel, the skills' reset and the
        // vault's expansion open it.
        InsufficientCrystals = InformationScreenInsufficientCrystal,
        InfoQuickAcquireCrystal = InformationScreenInsufficientCrystal,
        CrystalWindow = InformationScreenInsufficientCrystal,
        PlayerNotEnoughResourceToDo = InformationScreenInsufficientCrystal,
        WarningExpandCrystal = InformationScreenInsufficientCrystal,
        // The item upgrade's gems window, as its select-gem button opens it.
        UpgradeResources = VaultUpgradeItemGems,
        // The gem's boost window, as its buttons open it and the tutorial's item lesson awaits it.
        UpgradeUsePoint = Window_ItemUpgrade_BoostUpgrade,
        VaultUpgradeItemBoost = Window_ItemUpgrade_BoostUpgrade,
        // The item upgrade's item picker, as the vault's open-upgrade button opens it.
        Vault_UpgradeSelection = VaultUpgradeItemInventory,
        // The rankings window, as the main menu's ranking button opens it (the rankings controller asks for it by the other name).
        PlayerList = Ranking,
        // The general settings, as the settings tag, the main menu's settings bar and the debug menu's daily rewards name them.
        SettingsSound = MainMenuGeneralSettings,
        SettingsWindow = MainMenuGeneralSettings,
        UIDailyRewards = MainMenuDailyRewards,
        // The controls window, as its close button names it and as the pause menu's controls button opens it.
        KeyboardBindingControls = Controls,
        KeyboardShortcutsWindow = Controls,
        // The registration menu, as the tutorial's sign-up step opens it.
        Registration = AuthorizationMenuRegisterationMenu,
        // The delete-account windows, as the settings close them once the user confirmed.
        SettingsDeleteAccountWindow = SettingsDeleteAccountGuest,
        SettingsClearProgressWindow = SettingsClearProgressFacebook,
        // The energy window, as the energy bar's add-more button opens it (it closes itself and is awaited by the other name).
        AddMoreEnergy = InformationScreenInsufficientEnergy,
        // The player's own profile, as a chat row and an arena friend's row open it.
        UserProfile = Profile,
        UserProfileWindow = Profile,
        // Another player's profile, as its own buttons close it and await its close.
        OthersProfile = OthersProfile_FixedPoint,
        ProfileOthers = OthersProfile_FixedPoint,
        // The guild's settings, as their save button and their answer's handler close them.
        Window_Guild_Settings = Window_GuildProfile_EditSettings,
        Guild_RequirementsToGuildSettingsWindow = Window_GuildProfile_EditSettings,
        // The victory screen with its friends, as it opens again after a Facebook connect in a fight.
        FriendsList = GameVictory,
        // The energy window, as a fight's try-again opens it when the energy is short (it awaits the window's crystal exchange).
        Store = InformationScreenInsufficientEnergy,
        // The choice of accounts when the Facebook user already has one, as the tutorial awaits its close.
        ConvertAccountAndShowBannersAlreadyConnected = ConvertAccountAndShowBanners,
        // The victory screen, as the arena's victory closes it on the tap to the reward chest.
        VictoryScreen = GameVictory,
        // The energy, buy-gold and not-enough-crystals windows, as the common close button closes them when one is open.
        EnergyStoreWindow = InformationScreenInsufficientEnergy,
        GoldStoreWindow = InsufficentFunds,
        CrystalStoreWindow = InformationScreenInsufficientCrystal
    }
}

/*
 * Numbers events in bands by purpose, with every value set explicitly so declaration order does
 * not matter. Most codes count down inside their band. The names after BeginGuildActivities add no
 * codes, only second names for battle, matchmaking, login and account events.
 */
namespace LegendaryLibrary.Photon.Events {
    /// <summary>
    /// Codes 253-255 are reserved, as the note below says; Join, Leave and PropertiesChanged use
    /// them. Game events sit in lower bands: matchmaking 222-233, battle 141-159, notifications
    /// 118-120 and account 99-104.
    /// </summary>
    public enum EventCode : int {
        //Photon reserved 253-255

        Join = 255,
        Leave = 254,
        PropertiesChanged = 253,
        /// <summary>
        /// Reconnect at 252 sits just below the reserved 253-255 block, so it is a game code and
        /// not one of the reserved three.
        /// </summary>
        Reconnect = 252,

        AIMatchFound = 233,
        MatchFound = 232,

        GameList = 230,
        GameListUpdate = 229,
        QueueState = 228,
        AppStats = 226,
        GameServerOffline = 225,

        AuthenticationSuccessful = 224,
        AuthenticationFailed = 223,
        SimultaneousLoginEvent = 222,

        BattleHeroMove = 159,
        BattleHeroDecreaseHitpoints = 158,
        BattleHeroDeath = 157,
        BattleHeroSkillUse = 156,
        BattleHeroMoveBegun = 155,
        BattleHeroAttackBegun = 154,
        BattleReady = 153,
        BattleCountdownBegun = 152,
        BattleBegun = 151,
        BattleFinished = 150,
        BattleHeroChaseBegun = 149,
        BattleHeroIncreaseHitpoints = 148,
        BattleHeroHealingBegun = 147,
        BattleHeroSkillUseBegun = 146,
        BattleHeroStanding = 145,
        BattleHeroResurrection = 144,
        BattlePaused = 143,
        BattleAborted = 142,
        BattleResumeReady = 141,

        InGameNotificationReceived = 120,
        PopupMessageReceived = 119,
        GuildUpdateEvent = 118,

        /// <summary>
        /// Account codes are not in declaration order: 99 comes first, then 100, 101 and 104.
        /// </summary>
        DeleteAccountResultEvent = 99,
        ConvertAccountToFacebookEvent = 100,
        ConvertAccountToStandAloneEvent = 101,
        DeleteAccountProgressResultEvent = 104,
        /// <summary>
        /// FindOnlineOpponent through BeginGuildActivities count down from 98 to 87, below the
        /// account codes; 89 and 88 are the PUSH_CODE names.
        /// </summary>
        FindOnlineOpponent = 98,
        GameReady = 97,
        PvPLeaveBattleResponse = 96,
        MasterClientDisconnected = 95,
        /// <summary>
        /// PvPGameReady (94) is its own code, not an alias of GameReady (97).
        /// </summary>
        PvPGameReady = 94,
        PvPBeginMovementResponse = 93,
        DeleteUserResult = 92,
        ClearUserProgress = 91,
        ConvertFacebookToAccountResult = 90,
        PUSH_CODE_ID = 89,
        PUSH_CODE_DESCRIPTION = 88,
        BeginGuildActivities = 87,
        AuthenticationError = AuthenticationFailed,
        /// <summary>
        /// Each PvP name equals a matchmaking or battle code, so PvPBattleBegun and BattleBegun are
        /// both 151 and a handler keyed by code sees one event. BattleReady, BattleHeroSkillUse and
        /// four other battle codes have no PvP name.
        /// </summary>
        PvPMatchFound = MatchFound,
        PvPAiMatchFound = AIMatchFound,
        PvPCountdownBegun = BattleCountdownBegun,
        PvPBattleBegun = BattleBegun,
        PvPBattleFinished = BattleFinished,
        PvPHeroChaseBegun = BattleHeroChaseBegun,
        PvPHeroAttackBegun = BattleHeroAttackBegun,
        PvPHeroHealingBegun = BattleHeroHealingBegun,
        PvPHeroDecreaseHealth = BattleHeroDecreaseHitpoints,
        PvPHeroIncreaseHealth = BattleHeroIncreaseHitpoints,
        PvPHeroMove = BattleHeroMove,
        PvPHeroSkillUseBegun = BattleHeroSkillUseBegun,
        PvPHeroDeath = BattleHeroDeath,
        PvPBattleAborted = BattleAborted,
        PvPBattlePaused = BattlePaused,
        /// <summary>
        /// ConvertAccountToFacebookResult is 100, the same as ConvertAccountToFacebookEvent, while
        /// ConvertFacebookToAccountResult is 90.
        /// </summary>
        ConvertAccountToFacebookResult = ConvertAccountToFacebookEvent,
        SimultaneousLogin = SimultaneousLoginEvent
    }
}

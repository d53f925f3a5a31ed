// Stand-in for the game's server: starts the master and game server stand-ins in process, at the addresses the host's settings give.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.SocialData;

namespace LegendaryServer
{
    /// <summary>
    /// The game's data files that the server reads like the client does (gamesettings, items, maps, achievements).
    /// Operations whose price or reward comes from a missing part answer MisconfiguredGameConstant.
    /// </summary>
    public sealed class GameData
    {
        public GameSettings Settings;
        public Dictionary<int, Item> Items;
        public Dictionary<int, Stage> Stages;
        /// <summary>
        /// The gold and crystals of each day of a daily log-in streak, the last repeating; the
        /// data files hold none, so the host's settings give them.
        /// </summary>
        public (int Gold, int Crystal)[] DailyRewards = new (int, int)[0];
        /// <summary>The heroes a new account starts with, the party the client ships for a new device's first fight; the host gives them.</summary>
        public Dictionary<int, LegendaryLibrary.Models.Documents.User.Hero> StartingHeroes = new Dictionary<int, LegendaryLibrary.Models.Documents.User.Hero>();
        /// <summary>The achievements data file, whose rewards a claim pays.</summary>
        public Dictionary<string, BaseAchievement> Achievements;
        /// <summary>The promo codes and each one's reward; the data files hold none, so the host gives them.</summary>
        public Dictionary<string, Gift> PromoCodes = new Dictionary<string, Gift>();
        /// <summary>The item each league's reward gives; the data files hold none, so the host gives them.</summary>
        public Dictionary<LegendaryLibrary.Models.Documents.User.Leagues, int> PvPLeagueRewards = new Dictionary<LegendaryLibrary.Models.Documents.User.Leagues, int>();
        /// <summary>How often the leagues' table resets; the data files hold none, so the host may give another than a week.</summary>
        public System.TimeSpan PvPLeaderBoardResetPeriod = System.TimeSpan.FromDays(7);
    }

    /// <summary>
    /// The entry point for the host and the tests: Start registers the master server at
    /// masterAddress and the game server at gameAddress with the Photon stand-in (the master hands
    /// gameAddress out to clients as the game server address), and opens the chat hub; given a
    /// file, the accounts kept there are read and kept there again.
    /// </summary>
    public static class ServerHost
    {
        public static UserStore Users { get; private set; }
        public static MasterServer Master { get; private set; }
        public static GameServer Game { get; private set; }
        private static string _masterAddress;
        private static string _gameAddress;

        /// <param name="accountsFile">Where the accounts are kept across starts (none: in memory only).</param>
        public static void Start(string masterAddress, string gameAddress, GameData data = null, string accountsFile = null)
        {
            Stop();
            _masterAddress = masterAddress;
            _gameAddress = gameAddress;
            Users = new UserStore(data ?? new GameData(), accountsFile);
            Master = new MasterServer(Users, gameAddress);
            Game = new GameServer(Users);
            PhotonServerRegistry.Register(masterAddress, Master);
            PhotonServerRegistry.Register(gameAddress, Game);
            ExitGames.Client.Photon.Chat.ChatServerStandIn.Open();
        }

        /// <summary>Whether a master and a game server are registered (Stop ends them).</summary>
        public static bool Running { get { return _masterAddress != null; } }

        public static void Stop()
        {
            if (_masterAddress != null) PhotonServerRegistry.Unregister(_masterAddress);
            if (_gameAddress != null) PhotonServerRegistry.Unregister(_gameAddress);
            _masterAddress = _gameAddress = null;
            ExitGames.Client.Photon.Chat.ChatServerStandIn.Close();
        }
    }
}

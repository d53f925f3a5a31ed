// Stand-in for the game's server: the users it keeps in memory, each with the UserData, heroes and map progress documents of 001.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.MapData.MapProgress;
using LegendaryLibrary.Models.General.ProfileData;

namespace LegendaryServer
{
    public sealed class ServerUser
    {
        public UserData Data;
        public Dictionary<int, Hero> Heroes = new Dictionary<int, Hero>();
        public MapProgress MapProgress;
        public string Password;
        public string Email;
        public string DeviceId;
        public string SocialAccessToken;
        public string AccessToken;
        public string Secret;
        public PeerConnection GamePeer;
        public List<Mail> Mails = new List<Mail>();
        public List<ActivityFeedItem> Activities = new List<ActivityFeedItem>();
        public List<LegendaryLibrary.Models.General.RewardData.Reward> Gifts = new List<LegendaryLibrary.Models.General.RewardData.Reward>();
        public HashSet<string> UsedPromoCodes = new HashSet<string>();
        public int WaitingItemId = -1;
        public int PlayingMapId;
        public MapModes PlayingMapMode;
        public ServerUser Opponent;
        public LegendaryLibrary.Models.General.SpecialRewardBox.SpecialRewardBox RewardBox; // the special reward box handed out, until one of its gifts is opened
        public string BattleId;
        public Dictionary<int, OperationResponse> ResponsesByKey = new Dictionary<int, OperationResponse>();

        public string Id { get { return Data.UserId; } }

        public ProfileSummary Summary()
        {
            var pvp = Data.PvpData;
            var best = Heroes.Values.OrderByDescending(h => h.Level).FirstOrDefault();
            return new ProfileSummary
            {
                PlatformUserID = Data.PlatformUserID,
                UserID = Data.UserId,
                UserName = Data.Name,
                Rank = pvp.Rank,
                League = pvp.League,
                HighestLevelHero = best == null ? default(CharacterTypes) : (CharacterTypes)(byte)best.CharacterId,
                GuildInfo = Data.GuildInfo,
                TeamScore = Data.TeamScore,
                WinLossRatio = pvp.WinCount + pvp.LossCount == 0 ? 0 : 100 * pvp.WinCount / (pvp.WinCount + pvp.LossCount),
                TotalMatchCount = pvp.WinCount + pvp.LossCount
            };
        }
    }

    /// <summary>
    /// All users by id. A new user starts with an empty UserData (built by reading an empty
    /// stream, which leaves every collection empty), full energy and one step of inventory slots
    /// when the game constants are known.
    /// </summary>
    public sealed class UserStore
    {
        public readonly Dictionary<string, ServerUser> ById = new Dictionary<string, ServerUser>();
        public readonly GameData Data;
        private int _lastId;

        public UserStore(GameData data)
        {
            Data = data;
        }

        public ServerUser Find(string userId)
        {
            ServerUser user;
            return userId != null && ById.TryGetValue(userId, out user) ? user : null;
        }

        public ServerUser FindByName(string name)
        {
            return ById.Values.FirstOrDefault(u => string.Equals(u.Data.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public ServerUser FindGuest(string deviceId)
        {
            return ById.Values.FirstOrDefault(u => u.Data.PlatformType == PlatformTypes.Guest && u.DeviceId == deviceId);
        }

        public ServerUser FindBySocialToken(string accessToken)
        {
            return ById.Values.FirstOrDefault(u => u.SocialAccessToken != null && u.SocialAccessToken == accessToken);
        }

        /// <summary>An account as a player makes one (registered or guest): a new user with the starting party (the shipped heroes on the party; the rest are recruited at the consul), its own copies.</summary>
        public ServerUser CreateAccount(string name, PlatformTypes platformType)
        {
            var user = Create(name, platformType);
            user.Heroes = Hero.DeserializeDictionary(new ByteStream(Hero.SerializeDictionary(Data.StartingHeroes.Where(hero => hero.Value.IsOnParty).ToDictionary(hero => hero.Key, hero => hero.Value))));
            return user;
        }

        public ServerUser Create(string name, PlatformTypes platformType)
        {
            var now = DateTime.UtcNow;
            var data = new UserData(new ByteStream(new byte[0]));
            var id = (++_lastId).ToString();
            data.UserId = id;
            data.Name = name ?? ("Guest" + id);
            data.PlatformUserID = "";
            data.LastLoggedOnIP = "";
            data.PlatformType = platformType;
            data.PvpData = new UserPvPData();
            data.RegisteredOn = data.LastLoggedOn = data.LastEnergyCalculationTime = now;
            data.MaxAchievedMapMode = data.LastPlayedMapMode = MapModes.Normal;
            data.GuildInfo = new UserGuildInfo();
            data.UpgradeGemSlot = new UpgradeGemSlots();
            data.YangChestSlot = new YangChestSlot();
            data.InfiniteEnergySlot = new InfiniteEnergySlot();
            if (Data.Settings != null)
            {
                data.Energy = Data.Settings.GameServerConstants.MaxEnergy;
                data.MaximumInventorySlotSize = Data.Settings.GameServerConstants.VaultInventoryUpgradeStepSize;
            }
            var emptyProgress = new ByteStream();
            emptyProgress.AddInt32(0);
            emptyProgress.AddInt32(0);
            var user = new ServerUser
            {
                Data = data,
                MapProgress = new MapProgress(new ByteStream(emptyProgress.ToArray())),
                AccessToken = Guid.NewGuid().ToString("N")
            };
            ById.Add(id, user);
            return user;
        }
    }
}

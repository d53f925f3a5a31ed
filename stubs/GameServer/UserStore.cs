// Stand-in for the game's server: the users it keeps in memory (and, given a file, across starts), each with the UserData, heroes and map progress documents of 001.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.Guild;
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
    /// All users by id. A new user starts with a blank UserData (every collection empty), full
    /// energy and one step of inventory slots when the game constants are known. Given a file, the
    /// store outlives the process as a server outlives its clients: it reads the accounts and
    /// guilds kept there and keeps them there again after each request (Save).
    /// </summary>
    public sealed class UserStore
    {
        public readonly Dictionary<string, ServerUser> ById = new Dictionary<string, ServerUser>();
        public readonly Dictionary<string, GuildProfile> Guilds = new Dictionary<string, GuildProfile>();
        public readonly GameData Data;
        private readonly string _file;
        private int _lastId;

        public UserStore(GameData data, string file = null)
        {
            Data = data;
            _file = file;
            if (file != null && File.Exists(file)) Load();
        }

        /// <summary>
        /// Keeps every account (its documents, log-in, mail, activities, gifts, used promo codes and
        /// waiting item) and every guild in the file, each document as its length and its bytes.
        /// </summary>
        public void Save()
        {
            if (_file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            using (var writer = new BinaryWriter(File.Create(_file + ".new")))
            {
                writer.Write(ById.Count);
                foreach (var user in ById.Values)
                {
                    Write(writer, user.Data.Serialize());
                    Write(writer, Hero.SerializeDictionary(user.Heroes));
                    Write(writer, user.MapProgress.Serialize());
                    foreach (var text in new[] { user.Password, user.Email, user.DeviceId, user.SocialAccessToken, user.AccessToken })
                    {
                        writer.Write(text != null);
                        if (text != null) writer.Write(text);
                    }
                    writer.Write(user.Mails.Count);
                    foreach (var mail in user.Mails) Write(writer, mail.Serialize());
                    Write(writer, ActivityFeedItem.SerializeList(user.Activities));
                    writer.Write(user.Gifts.Count);
                    foreach (var gift in user.Gifts) Write(writer, gift.Serialize());
                    Write(writer, ByteStream.SerializeStringList(user.UsedPromoCodes.ToList()));
                    writer.Write(user.WaitingItemId);
                }
                writer.Write(Guilds.Count);
                foreach (var guild in Guilds.Values) Write(writer, guild.Serialize());
            }
            File.Move(_file + ".new", _file, true);
        }

        private void Load()
        {
            using (var reader = new BinaryReader(File.OpenRead(_file)))
            {
                for (var count = reader.ReadInt32(); count > 0; count--)
                {
                    var user = new ServerUser
                    {
                        Data = new UserData(Read(reader)),
                        Heroes = Hero.DeserializeDictionary(Read(reader)),
                        MapProgress = new MapProgress(Read(reader))
                    };
                    var texts = Enumerable.Range(0, 5).Select(i => reader.ReadBoolean() ? reader.ReadString() : null).ToArray();
                    user.Password = texts[0];
                    user.Email = texts[1];
                    user.DeviceId = texts[2];
                    user.SocialAccessToken = texts[3];
                    user.AccessToken = texts[4];
                    for (var mails = reader.ReadInt32(); mails > 0; mails--) user.Mails.Add(new Mail(Read(reader)));
                    user.Activities = ActivityFeedItem.DeserializeList(Read(reader));
                    for (var gifts = reader.ReadInt32(); gifts > 0; gifts--) user.Gifts.Add(new LegendaryLibrary.Models.General.RewardData.Reward(Read(reader)));
                    user.UsedPromoCodes = new HashSet<string>(ByteStream.DeserializeStringList(Read(reader)));
                    user.WaitingItemId = reader.ReadInt32();
                    ById[user.Id] = user;
                    _lastId = Math.Max(_lastId, int.Parse(user.Id));
                }
                for (var count = reader.ReadInt32(); count > 0; count--)
                {
                    var guild = new GuildProfile(Read(reader));
                    Guilds[guild.GuildID] = guild;
                }
            }
        }

        private static void Write(BinaryWriter writer, byte[] document)
        {
            writer.Write(document.Length);
            writer.Write(document);
        }

        private static ByteStream Read(BinaryReader reader)
        {
            return new ByteStream(reader.ReadBytes(reader.ReadInt32()));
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

        /// <summary>
        /// An account as a player makes one (registered or guest): a new user with the starting party (the shipped heroes on the
        /// party; the rest are recruited at the consul), its own copies; its tutorial at the map lesson, past the first fight,
        /// which a device plays (or skips) before it has an account and whose steps the client never sends.
        /// </summary>
        public ServerUser CreateAccount(string name, PlatformTypes platformType)
        {
            var user = Create(name, platformType);
            user.Data.CurrentTutorialStep = (byte)TutorialSteps.GiveBasicMapInfo;
            user.Heroes = StartingParty();
            return user;
        }

        /// <summary>The starting party (the shipped heroes on the party), copies of their own.</summary>
        public Dictionary<int, Hero> StartingParty()
        {
            return Hero.DeserializeDictionary(new ByteStream(Hero.SerializeDictionary(Data.StartingHeroes.Where(hero => hero.Value.IsOnParty).ToDictionary(hero => hero.Key, hero => hero.Value))));
        }

        public ServerUser Create(string name, PlatformTypes platformType)
        {
            var now = DateTime.UtcNow;
            // The documents are built only from streams; a new one starts blank, its lists empty.
            var data = (UserData)RuntimeHelpers.GetUninitializedObject(typeof(UserData));
            data.UserStore = new List<int>();
            data.StageScores = new Dictionary<int, Dictionary<MapModes, int>>();
            data.CompletedStageTaskIndexes = new Dictionary<int, List<byte>>();
            data.Inventory = new Dictionary<int, UserItem>();
            data.AchievementProgress = new Dictionary<string, int>();
            data.EternalFightScores = new Dictionary<MapModes, int>();
            data.EternalFightDurations = new Dictionary<MapModes, int>();
            data.MaxAchievedEternalFightWaves = new Dictionary<MapModes, int>();
            data.BlockList = new List<string>();
            data.GameOptions = new Dictionary<UserGameOptions, bool>();
            var id = (++_lastId).ToString();
            data.UserId = id;
            data.Name = name ?? ("Guest" + id);
            data.PlatformUserID = "";
            data.LastLoggedOnIP = "";
            data.PlatformType = platformType;
            // A new player starts in the first league at its last rank (the arena window counts the rank down to 1), each
            // league's reward unclaimed.
            data.PvpData = new UserPvPData { League = Leagues.Bronze, Rank = 25, MaxAchievedLeague = Leagues.Bronze, MaxAchievedRank = 25 };
            data.PvpData.PvPLeagueRewards = Data.PvPLeagueRewards.ToDictionary(reward => reward.Key, reward =>
            {
                var status = new ByteStream();
                status.AddInt32(1);
                status.AddByte((byte)LegendaryLibrary.Models.General.SocialData.GiftTypes.Item);
                status.AddByte((byte)LegendaryLibrary.Models.General.RewardData.RewardSourceType.InGameReward);
                status.AddInt32(reward.Value);
                status.AddBoolean(false);
                return new InGameRewardStatus(new ByteStream(status.ToArray()));
            });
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

using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;
using LegendaryServer;
using Xunit;

[Collection("Engine")]
public class GameServerTests
{
    private const string MasterAddress = "localhost:5055";
    private const string GameAddress = "localhost:5056";

    /// <summary>A raw peer used the way PhotonMasterClient and PhotonGameClient use theirs.</summary>
    private sealed class Client : IPhotonPeerListener
    {
        public readonly PhotonPeer Peer;
        public readonly List<OperationResponse> Responses = new List<OperationResponse>();
        public readonly List<EventData> Events = new List<EventData>();
        public readonly List<StatusCode> Statuses = new List<StatusCode>();

        public Client(string address, string application)
        {
            Peer = new PhotonPeer(this, ConnectionProtocol.Udp);
            Peer.Connect(address, application);
            Peer.Service();
            Peer.EstablishEncryption();
            Peer.Service();
        }

        public OperationResponse Send(OperationCode code, Dictionary<byte, object> parameters)
        {
            Peer.OpCustom((byte)code, parameters, true);
            Peer.Service();
            return Responses.Last();
        }

        public void DebugReturn(DebugLevel level, string message) { }
        public void OnOperationResponse(OperationResponse operationResponse) { Responses.Add(operationResponse); }
        public void OnStatusChanged(StatusCode statusCode) { Statuses.Add(statusCode); }
        public void OnEvent(EventData eventData) { Events.Add(eventData); }
    }

    private static OperationResponse LogIn(string name, string password)
    {
        var master = new Client(MasterAddress, "MasterServer");
        var response = master.Send(OperationCode.AuthenticateWithUsernameAndPassword, new Dictionary<byte, object>
        {
            { (byte)ProtocolFields.CommunityFieldCodes.Username, name }, { (byte)ProtocolFields.CommunityFieldCodes.Password, password }
        });
        master.Peer.Disconnect();
        return response;
    }

    /// <summary>Registers through the master, finds the game server there and authenticates on it.</summary>
    private static (Client game, string userId) Register(string name)
    {
        var master = new Client(MasterAddress, "MasterServer");
        Assert.Contains(StatusCode.EncryptionEstablished, master.Statuses);
        var registered = master.Send(OperationCode.RegisterUser, new Dictionary<byte, object>
        {
            { (byte)ProtocolFields.CommunityFieldCodes.Username, name }, { (byte)ProtocolFields.CommunityFieldCodes.Password, "secret" },
            { (byte)ProtocolFields.CommunityFieldCodes.Email, name + "@example.org" }
        });
        Assert.Equal(0, registered.ReturnCode);
        var userId = (string)registered[(byte)LocalParameterCode.LoginId];
        var found = master.Send(OperationCode.FindGameServer, new Dictionary<byte, object> { { (byte)ProtocolFields.CommunityFieldCodes.UserId, userId } });
        master.Peer.Disconnect();

        var game = new Client((string)found[(byte)ProtocolFields.CommunityFieldCodes.GameServerAddress], "GameServer1");
        game.Send(OperationCode.AuthenticationRequest, new Dictionary<byte, object>
        {
            { (byte)ParameterCode.LoginId, userId }, { (byte)ParameterCode.FacebookUserId, null },
            { (byte)ParameterCode.ProfileSecret, registered[(byte)LocalParameterCode.GameServerSecretKey] }
        });
        return (game, userId);
    }

    [Fact]
    public void LogInRoundTripEndsWithTheUsersData_AndAWrongPasswordIsRefused()
    {
        ServerHost.Start(MasterAddress, GameAddress);
        var (game, userId) = Register("Aria");

        var authenticated = game.Events.Single(e => e.Code == (byte)EventCode.AuthenticationSuccessful);
        var userData = new UserData(new ByteStream((byte[])authenticated[(byte)ParameterCode.UserData]));
        Assert.Equal(userId, userData.UserId);
        Assert.Equal("Aria", userData.Name);

        Assert.Equal(userId, LogIn("Aria", "secret")[(byte)LocalParameterCode.LoginId]);
        var refused = LogIn("Aria", "wrong");
        Assert.Equal((short)ErrorCode.InvalidAuthentication, refused.ReturnCode);
        Assert.False(refused.Parameters.ContainsKey((byte)LocalParameterCode.LoginId));
        Assert.Equal((short)ErrorCode.InvalidAuthentication, LogIn("Nobody", "secret").ReturnCode);
    }

    // A league's reward, as the arena window offers it: the player's own league's after its wins (25 in bronze, 20 in the
    // others), a passed league's at once; each given once, its item in the first empty slot of its hero's inventory.
    [Fact]
    public void LeagueRewardIsGivenOnceForAPassedLeagueOrAfterItsWins()
    {
        var folder = System.IO.Path.Combine(Program.FileServerFolder, "legendary_" + Program.Environment, "1");
        System.Func<string, ByteStream> read = name => new ByteStream(System.IO.File.ReadAllBytes(System.IO.Path.Combine(folder, name + ".bytes")), true);
        var settings = new LegendaryLibrary.Models.General.GameSettings(read("gamesettings"));
        var items = LegendaryLibrary.Models.General.ItemData.Item.DeserializeDictionary(read("items"));
        var item = items.Values.First();
        ServerHost.Start(MasterAddress, GameAddress, new GameData
        {
            Settings = settings, Items = items, PvPLeagueRewards = { { Leagues.Bronze, item.ItemId }, { Leagues.Silver, item.ItemId } }
        });
        var (game, userId) = Register("Dara");
        var user = ServerHost.Users.Find(userId);
        var character = settings.Characters[(int)item.CharacterType];
        var hero = user.Heroes[character.CharacterId] = new Hero(character, character.Name);
        hero.Inventory[0] = new UserItem { ItemId = item.ItemId };
        System.Func<Leagues, short> claim = league => game.Send(OperationCode.ClaimNextPvPLeagueItem, new Dictionary<byte, object> { { (byte)ParameterCode.ActionType, (byte)league } }).ReturnCode;

        user.Data.PvpData.WinCount = 24;
        Assert.Equal((short)ErrorCode.IsNotReadyYet, claim(Leagues.Bronze));
        user.Data.PvpData.WinCount = 25;
        Assert.Equal(0, claim(Leagues.Bronze));
        Assert.Equal(item.ItemId, (int)game.Responses.Last()[(byte)ParameterCode.ItemId]);
        Assert.Equal(item.ItemId, hero.Inventory[1].ItemId);
        Assert.Equal((short)ErrorCode.IsNotReadyYet, claim(Leagues.Bronze));
        Assert.Equal((short)ErrorCode.IsNotReadyYet, claim(Leagues.Silver)); // not reached yet
        user.Data.PvpData.League = Leagues.Gold;
        user.Data.PvpData.WinCount = 0;
        Assert.Equal(0, claim(Leagues.Silver)); // passed
        Assert.Equal((short)ErrorCode.IsNotReadyYet, claim(Leagues.Gold)); // no reward given for it
    }

    [Fact]
    public void MailToAnotherUserReachesThemAsAnEvent()
    {
        ServerHost.Start(MasterAddress, GameAddress);
        var (sender, _) = Register("Brand");
        var (recipient, recipientId) = Register("Cora");
        var mail = new LegendaryLibrary.Models.General.MailboxData.UserMailContent { Subject = "Hi", Body = "Duel?", RecipientID = recipientId, RecipientName = "Cora" };

        Assert.Equal(0, sender.Send(OperationCode.ComposeMail, new Dictionary<byte, object> { { (byte)ParameterCode.UserMailContent, mail.Serialize() } }).ReturnCode);
        recipient.Peer.Service();

        var pushed = recipient.Events.Single(e => e.Code == (byte)EventCode.PUSH_CODE_ID);
        var package = new LegendaryLibrary.Models.General.Notifications.InGameNotificationPackage(new ByteStream((byte[])pushed[(byte)LocalParameterCode.NotificationMessage]));
        Assert.Equal("Hi", ((LegendaryLibrary.Models.General.MailboxData.MailSummary)package.Data).Subject);
    }
}

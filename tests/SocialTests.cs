using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using LegendaryServer;
using UnityEngine;
using Xunit;

/// <summary>Another player, logged in at the server side on a connection of their own to the game server.</summary>
sealed class OtherPlayer : IPhotonPeerListener
{
    readonly PhotonPeer _peer;
    public readonly ServerUser User;
    public OperationResponse Response;

    public OtherPlayer(string name)
    {
        User = ServerHost.Users.Create(name, PlatformTypes.StandAlone);
        User.Secret = "secret";
        User.Data.Gold = 1000;
        _peer = new PhotonPeer(this, ConnectionProtocol.Udp);
        _peer.Connect("localhost:5056", "GameServer1"); // the game server beside the master of the urladresses file
        Send(OperationCode.AuthenticationRequest, ParameterCode.LoginId, User.Id, ParameterCode.ProfileSecret, User.Secret);
    }

    public OperationResponse Send(OperationCode code, params object[] keysAndValues)
    {
        var parameters = new Dictionary<byte, object>();
        for (var i = 0; i < keysAndValues.Length; i += 2) parameters[(byte)(ParameterCode)keysAndValues[i]] = keysAndValues[i + 1];
        _peer.Service();
        _peer.OpCustom((byte)code, parameters, true);
        _peer.Service();
        return Response;
    }

    public void DebugReturn(DebugLevel level, string message) { }
    public void OnOperationResponse(OperationResponse operationResponse) { Response = operationResponse; }
    public void OnStatusChanged(StatusCode statusCode) { }
    public void OnEvent(EventData eventData) { }
}

[Collection("Engine")]
public class SocialTests
{
    static LegendaryTeam LT { get { return LegendaryTeam.Instance; } }

    /// <summary>The user opens the guild window from the main menu and makes a guild with the create window's defaults.</summary>
    static GuildController CreateGuild(string name)
    {
        Jobs.Tap<Button_MainMenu_GuildButton>();
        Jobs.Tap<Button_Guild_CreateGuildWindowOpen>();
        var create = Jobs.Find<Window_Guild_CreateGuild>();
        create.GuildNameInput.value = name;
        create.GuildDescriptionInput.value = "We ride";
        Jobs.Tap<Button_Guild_CreateGuild>();
        Assert.True(EngineHost.RunUntil(() => LT.GuildController.GuildProfile != null, 600));
        return LT.GuildController;
    }

    [Fact]
    public void GuildMadeWithTheDefaultFlagIsPublicAndAnotherPlayerJoinsIt()
    {
        Jobs.LogIn("alice", user => user.Data.Gold = 1000);
        var guild = CreateGuild("Knights");
        Assert.False(guild.GuildProfile.IsPrivate);
        Assert.Equal(GuildColors.Gold, guild.GuildProfile.Visuals.GuildFlagColor);

        var bob = new OtherPlayer("bob");
        Assert.Equal(0, bob.Send(OperationCode.JoinGuild, ParameterCode.GuildID, guild.GuildProfile.GuildID).ReturnCode);
        Assert.Equal("Knights", bob.User.Data.GuildInfo.GuildName);
    }
}

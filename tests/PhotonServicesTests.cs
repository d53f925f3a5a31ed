using System.Collections.Generic;
using ExitGames.Client.Photon;
using Facebook.Unity;
using Xunit;

// The server registry is process-wide, like the engine's state, so these run apart from the engine tests.
[Collection("Engine")]
public class PhotonServicesTests
{
    private class Listener : IPhotonPeerListener
    {
        public readonly List<StatusCode> Statuses = new List<StatusCode>();
        public readonly List<OperationResponse> Responses = new List<OperationResponse>();
        public void DebugReturn(DebugLevel level, string message) { }
        public void OnOperationResponse(OperationResponse operationResponse) { Responses.Add(operationResponse); }
        public void OnStatusChanged(StatusCode statusCode) { Statuses.Add(statusCode); }
        public void OnEvent(EventData eventData) { }
    }

    private class EchoServer : IPhotonServerStandIn
    {
        public int Requests;
        public void OnConnected(PeerConnection peer) { }
        public void OnOperationRequest(PeerConnection peer, OperationRequest request)
        {
            Requests++;
            peer.SendOperationResponse(new OperationResponse { OperationCode = request.OperationCode, Parameters = request.Parameters });
        }
        public void OnDisconnected(PeerConnection peer) { }
    }

    [Fact]
    public void PeerReachesOnlyARegisteredServerAndHearsItOnlyInService()
    {
        var strayListener = new Listener();
        var stray = new PhotonPeer(strayListener, ConnectionProtocol.Tcp);
        stray.Connect("unregistered.test:5055", "MasterServer");
        stray.Service();
        Assert.Equal(new[] { StatusCode.ExceptionOnConnect }, strayListener.Statuses);

        var server = new EchoServer();
        PhotonServerRegistry.Register("echo.test", server);
        var listener = new Listener();
        var peer = new PhotonPeer(listener, ConnectionProtocol.Tcp);
        peer.Connect("wss://echo.test:9090", "MasterServer");
        Assert.Empty(listener.Statuses);
        peer.Service();
        Assert.Equal(new[] { StatusCode.Connect }, listener.Statuses);

        Assert.True(peer.OpCustom(7, new Dictionary<byte, object> { { 1, "hi" } }, true));
        Assert.Equal(1, server.Requests);
        Assert.Empty(listener.Responses);
        peer.Service();
        Assert.Equal("hi", listener.Responses[0].Parameters[1]);
        PhotonServerRegistry.Unregister("echo.test");
    }

    [Fact]
    public void PurchasesComeBackUnpaid()
    {
        string failure = null, paidData = null;
        System.Action<string, int> failed = (error, response) => failure = error;
        System.Action<string, string> paid = (data, signature) => paidData = data;
        GoogleIABManager.purchaseFailedEvent += failed;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += paid;
        GoogleIAB.init("key");
        GoogleIAB.purchaseProduct("crystals_100");
        Assert.Null(failure); // the store answers on a later frame
        UnityEngine.EngineHost.Step();
        GoogleIABManager.purchaseFailedEvent -= failed;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= paid;
        Assert.NotNull(failure);
        Assert.Null(paidData);

        IPayResult payResult = null;
        FB.Canvas.Pay("crystals_100", callback: result => payResult = result);
        Assert.True(payResult.Cancelled);
    }
}

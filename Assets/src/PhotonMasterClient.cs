/*
 * Keeps the client's connection to a Photon master server and turns game-level calls into
 * operation requests. A coroutine started in Awake calls the peer's Service at a throttled
 * interval, which sends queued commands and dispatches the IPhotonPeerListener callbacks below. A
 * request is sent at once only when both State and the peer report Connected. Otherwise it is
 * stacked and a reconnect starts, and the stack is flushed when ConnectionEstablished fires after
 * encryption is set up. Responses and events are rebroadcast through static events and routed by
 * operation code to the game's OnlineMode handlers, and a FindGameServer reply hands control to a
 * PhotonGameClient.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using Assets.Dranolio.PanLog;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;
using LegendaryLibrary.Models.General;

public class PhotonMasterClient : MonoBehaviour, IPhotonPeerListener
{
    /// <summary>
    /// Host address passed to the peer's Connect together with ServerApplication.
    /// </summary>
    public string ServerAdress;
    public bool IsReliable = true;
    /// <summary>
    /// Added directly to Time.time after each Service call, so it sets the gap between two Service
    /// calls in the worker coroutine.
    /// </summary>
    public float SendIntervalMs = 0.05f; 
    /// <summary>
    /// Tracked separately from the peer's own state: it becomes Connected only once encryption is
    /// established, not when the socket connects.
    /// </summary>
    public ClientState State;
    public string ServerApplication = "MasterServer";

    private readonly PanLog _log = new PanLog("PhotonMasterClient", DebugLevels.Error);
    private PhotonPeer _peer;
    private float _nextSendTickCount;
    /// <summary>
    /// True from the moment a request is queued until ConnectionEstablished is handled, so the
    /// flush handler is subscribed only once per reconnect.
    /// </summary>
    private bool _waitingForReconnect;
    /// <summary>
    /// Requests waiting for a connection; being a stack, the most recently queued request is sent
    /// first on reconnect.
    /// </summary>
    private Stack<Action> _latestRequest;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one callers reach.
    /// </summary>
    public static PhotonMasterClient Instance { get; private set; }
    public static event Action ConnectionEstablished;
    public static event Action ConnectionFailed;
    /// <summary>
    /// Raised for every response except blacklist and ban replies; the bool is true only when the
    /// return code is Ok.
    /// </summary>
    public static event Action<OperationCode, OperationResponse, bool> OperationResponseReceived;
    public static event Action<EventCode, EventData> EventReceived;
    public static event Action<StatusCode> StatusChanged;
    public static event Action<OperationResponse> FeedbackResponse;


    public void Awake()
    {
        // Set before anything else so callers can reach this client as soon as Awake runs.
        Instance = this;
        var socketProtocol = ClientEnvironmentController.Instance.ClientConnectionProtocol;
          
        _peer = new PhotonPeer(this, ClientEnvironmentController.Instance.ClientConnectionProtocol);
        // Photon measures this timeout in milliseconds.
        _peer.DisconnectTimeout = 6500;
        State = ClientState.Disconnected;
        _latestRequest = new Stack<Action>();
        // The coroutine is tied to this component, so the peer is only serviced while it runs.
        StartCoroutine(PhotonWorker());
    }
    public bool Connect()
    {
        // Moving the tick just behind the current time makes the worker call Service on its next
        // frame instead of waiting out the interval.
        _nextSendTickCount = Time.time - 0.01f;
        if (_peer.PeerState == PeerStateValue.Connected || _peer.PeerState == PeerStateValue.Connecting || _peer.PeerState == PeerStateValue.Disconnecting)
        {
            //Peer is doing something we want to break connection this time
            _peer.Disconnect();
        }
        State = ClientState.Connecting;
        // Returns whether the peer accepted the connect attempt; success is reported later through
        // OnStatusChanged.
        return _peer.Connect(ServerAdress, ServerApplication);
    }
    private IEnumerator PhotonWorker()
    {
        while (true)
        {
            // Service is skipped entirely while State is Stopped.
            if (Time.time > _nextSendTickCount && (State != ClientState.Stopped))
            {
                _peer.Service();
                // With timeScale at 0, Time.time stops advancing and the tick is left behind it,
                // so Service still runs every frame while the game is paused.
                if (Time.timeScale > 0)
                {
                    _nextSendTickCount = Time.time + SendIntervalMs;
                }
            }
            yield return null;
        }
    }
    public void OnApplicationQuit()
    {
        // Stops the peer's background thread before disconnecting.
        _peer.StopThread();
        _peer.Disconnect();
    }
    #region Photon Voodoo
    /// <summary>
    /// IPhotonPeerListener callback for the peer's debug output; every level leaves the switch
    /// without further action.
    /// </summary>
    public void DebugReturn(DebugLevel level, string message)
    {
        switch (level)
        {
            case DebugLevel.ERROR:
                break;
            case DebugLevel.WARNING:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Queues a request and starts a reconnect if one is not already under way. If A and then B are
    /// queued while disconnected, B is sent before A once encryption is established.
    /// </summary>
    private void ConnectAndRequest(Action latestAction, bool forceLatestRequest = true)
    {
        if (!_waitingForReconnect)
        {
            ConnectionEstablished += ConnectAndRequest_ConnectionEstablished;
        }
        // An Action already on the stack is not pushed a second time.
        if (forceLatestRequest && !_latestRequest.Contains(latestAction))
        {
            _latestRequest.Push(latestAction);
        }
        _waitingForReconnect = true;
        // Reconnects unless an attempt is already in progress; a peer that has fallen back to
        // Disconnected while State still says Connecting is retried.
        if (State != ClientState.Connecting || _peer.PeerState == PeerStateValue.Disconnected)
        {
            State = ClientState.Connecting;
            Connect();
        }
    }
    private void ConnectAndRequest_ConnectionEstablished()
    {
        // Unsubscribes first so that a later ConnectionEstablished does not flush again unless a
        // new reconnect is requested.
        ConnectionEstablished -= ConnectAndRequest_ConnectionEstablished;
        _waitingForReconnect = false;
        // Each queued request goes out while the connection is fresh; any that requeue themselves
        // are not sent again in this loop.
        while (_latestRequest.Count > 0)
        {
            _latestRequest.Pop().Invoke();
        }
    }
    public void SendOperationRequest(OperationRequest operationRequest)
    {
        // Sent reliably on channel 0 without encryption.
        var requestAction = new Action(() => _peer.OpCustom(operationRequest, true, 0, false));
        if (Debug.isDebugBuild)
        {
            if (operationRequest.Parameters != null)
            {
                foreach (var item in operationRequest.Parameters)
                {
                }
            }
        }

        SendOperationRequest(requestAction);
    }
    public void SendOperationRequest(OperationCode operationCode, Dictionary<byte, object> parameters = null)
    {
        // Sent reliably on channel 0 with encryption, which needs the encryption set up in
        // OnStatusChanged.
        var requestAction = new Action(() => _peer.OpCustom((byte)operationCode, parameters, true, 0, true));
        if (Debug.isDebugBuild)
        {
            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                }
            }
        }
        SendOperationRequest(requestAction);
    }
    private void SendOperationRequest(Action request)
    {
        // Both checks are needed: the peer can be connected before State turns Connected on
        // encryption, and requests are held back in that window.
        if ((State == ClientState.Connected) && (_peer.PeerState == PeerStateValue.Connected))
        {
            request.Invoke();
        }
        else
        {
            ConnectAndRequest(request);
        }
    }
    public void PostLoginWithUsernamePasswordRequest(string username, string password)
    {
        SendOperationRequest(OperationCode.AuthenticateWithUsernameAndPassword,
            new Dictionary<byte, object>() { {(byte) ProtocolFields.CommunityFieldCodes.Username, username }, { (byte) ProtocolFields.CommunityFieldCodes.Password, password } });
    }
    public void PostLoginAsGuestRequest(string idva, string appId, string appVersion, PlatformTypes platformType)
    {
        SendOperationRequest(OperationCode.AuthenticateAsGuest,
            new Dictionary<byte, object>() { {(byte) ProtocolFields.CommunityFieldCodes.idva, idva }, { (byte) ProtocolFields.ValtadorFieldCodes.AppID, appId }, { (byte) ProtocolFields.ValtadorFieldCodes.AppVersion, appVersion }, { (byte) ProtocolFields.ValtadorFieldCodes.platformType, platformType } });
    }
    public void PostLoginWithFacebookRequest(string accessToken)
    {
        SendOperationRequest(OperationCode.AuthenticateWithFacebook,
            new Dictionary<byte, object>() { { (byte) ProtocolFields.CommunityFieldCodes.SocialAccessToken, accessToken } });
    }
    /// <summary>
    /// Uses the same operation code as the username and password login, so its reply is handled by
    /// ProcessAuthenticationResponse.
    /// </summary>
    public void PostLoginWithAccessTokenRequest(string userId, string accessToken)
    {
        SendOperationRequest(OperationCode.AuthenticateWithUsernameAndPassword,
            new Dictionary<byte, object>() { { (byte) ProtocolFields.CommunityFieldCodes.SessionToken, accessToken }, { (byte) ProtocolFields.CommunityFieldCodes.UserId, userId } });
    }
    public void PostConvertStandAloneToGuestRequest(string userId, string idva)
    {
        SendOperationRequest(OperationCode.ConvertStandAloneToGuest,
            new Dictionary<byte, object>() { { (byte) ProtocolFields.CommunityFieldCodes.UserId, userId }, { (byte) ProtocolFields.CommunityFieldCodes.idva, idva } });

    }
    /// <summary>
    /// Like the guest and social registrations, it adds the device type from LegendaryTeam
    /// alongside the caller's values.
    /// </summary>
    public void PostRegistrationRequest(string username, string password, string email, string adjustRefererId, string subRefererId, string idfva)
    {
        SendOperationRequest(OperationCode.RegisterUser,
            new Dictionary<byte, object>() { {(byte) ProtocolFields.CommunityFieldCodes.Username, username }, { (byte) ProtocolFields.CommunityFieldCodes.Password, password },
                {(byte) ProtocolFields.CommunityFieldCodes.Email, email }, { (byte) ProtocolFields.ValtadorFieldCodes.AdjustRefererId, adjustRefererId },
                {(byte) ProtocolFields.ValtadorFieldCodes.SubRefererId, subRefererId }, {(byte) ProtocolFields.CommunityFieldCodes.idva, idfva },
                {(byte) ProtocolFields.ValtadorFieldCodes.DeviceType, LegendaryTeam.Instance.CurrentDeviceType } });
    }
    public void PostGuestRegistrationRequest(string adjustRefererId, string subRefererId, string idfva)
    {
        SendOperationRequest(OperationCode.RegisterGuest,
            new Dictionary<byte, object>() { {(byte) ProtocolFields.ValtadorFieldCodes.AdjustRefererId, adjustRefererId },
                {(byte) ProtocolFields.ValtadorFieldCodes.SubRefererId, subRefererId }, {(byte) ProtocolFields.CommunityFieldCodes.idva, idfva }, {(byte) ProtocolFields.ValtadorFieldCodes.DeviceType, LegendaryTeam.Instance.CurrentDeviceType } });
    }
    public void PostFacebookRegistrationRequest(string username, string email, string accessToken, string adjustRefererId, string subRefererId, string idva)
    {
        SendOperationRequest(OperationCode.RegisterSocialUser,
            new Dictionary<byte, object>() { {(byte) ProtocolFields.CommunityFieldCodes.Username, username }, { (byte) ProtocolFields.CommunityFieldCodes.Email, email }, 
                                            { (byte) ProtocolFields.CommunityFieldCodes.SocialAccessToken, accessToken }, { (byte) ProtocolFields.ValtadorFieldCodes.AdjustRefererId, adjustRefererId },
                                            { (byte) ProtocolFields.ValtadorFieldCodes.SubRefererId, subRefererId }, { (byte) ProtocolFields.CommunityFieldCodes.idva, idva }, { (byte) ProtocolFields.ValtadorFieldCodes.DeviceType, LegendaryTeam.Instance.CurrentDeviceType } });
    }
    /// <summary>
    /// The reply arrives in OnOperationResponse, which reads the game server address and calls
    /// HandleGameServerFound.
    /// </summary>
    public void PostConnectGameServerRequest()                                
    {
        SendOperationRequest(OperationCode.FindGameServer, new Dictionary<byte, object>() { { (byte) ProtocolFields.CommunityFieldCodes.UserId, LegendaryTeam.Instance.LoginId } });
    }
    public void PostSendPlayerFeedbackRequest(string userId, string feedback)
    {
        SendOperationRequest(OperationCode.SendFeedbackToServer,
            new Dictionary<byte, object>() { { (byte) ProtocolFields.CommunityFieldCodes.UserId, userId }, { (byte) ProtocolFields.CommunityFieldCodes.Feedback, feedback } });
    }
    /// <summary>
    /// Leaves the master server and passes the address to a PhotonGameClient, adding one to this
    /// GameObject if none exists yet.
    /// </summary>
    private void HandleGameServerFound(string serverAddress, string userID)
    {
        // This disconnect comes back through OnStatusChanged as a plain Disconnect, so State
        // becomes Disconnected without raising ConnectionFailed.
        _peer.Disconnect();
        if (PhotonGameClient.Instance == null)
            gameObject.AddComponent<PhotonGameClient>();
        PhotonGameClient.Instance.Initialize(userID, serverAddress);
    }
    public void OnEvent(EventData eventData)
    {
        EventCode eventCode = (EventCode)eventData.Code;
        foreach (var test in eventData.Parameters)
        {
        }
        if (EventReceived != null)
            EventReceived(eventCode, eventData);
    }
    public void OnStatusChanged(StatusCode statusCode)
    {
        // Subscribers are notified before State is updated for this status.
        if (StatusChanged != null)
            StatusChanged(statusCode);
        switch (statusCode)
        {
            case StatusCode.Connect:
                // A raw connect is not treated as ready; State stays Connecting until encryption
                // is established.
                _peer.EstablishEncryption();
                break;
            //Server is connected, encrypt our peer's messages sent thereafter to the server and notify server connection watcher service
            case StatusCode.EncryptionEstablished:
                State = ClientState.Connected;
                if (ConnectionEstablished != null)
                    ConnectionEstablished();
                break;
            // A client-side disconnect leaves queued requests in place and does not raise
            // ConnectionFailed.
            case StatusCode.Disconnect:
                //We're disconnected from server
                State = ClientState.Disconnected;
                break;
            case StatusCode.TimeoutDisconnect:
            case StatusCode.DisconnectByServer:
            case StatusCode.DisconnectByServerLogic:
            case StatusCode.DisconnectByServerUserLimit:
            case StatusCode.ExceptionOnConnect:
            case StatusCode.SecurityExceptionOnConnect:
            case StatusCode.Exception:
                // For every failure status, the error name is recorded, pending requests are
                // dropped and ConnectionFailed is raised.
                State = ClientState.Disconnected;
                LegendaryTeam.Instance.Game.LatestError = ((StatusCode)statusCode).ToString();
                _latestRequest.Clear();
                if (ConnectionFailed != null)
                    ConnectionFailed();
                break;

        }
    }
    public void OnOperationResponse(OperationResponse operationResponse)
    {
        ErrorCode returnCode = (ErrorCode)operationResponse.ReturnCode;
        foreach (var test in operationResponse.Parameters)
        {
        }
        if (returnCode != ErrorCode.Ok)    //Something went wrong
            HandleOperationError(operationResponse);
        // Blacklist and ban replies end the session: the error is recorded, the peer disconnects
        // and LegendaryTeam is told, and the return skips the OperationResponseReceived event and
        // the routing below.
        if (returnCode == ErrorCode.UniqueIdInBlackList || returnCode == ErrorCode.TemporarilyBanned)
        {
            LegendaryTeam.Instance.Game.LatestError = returnCode.ToString();
            _peer.Disconnect();
            LegendaryTeam.Instance.PhotonMasterClientConnectionFailed();
            return;
        }
        if (OperationResponseReceived != null)
            OperationResponseReceived((OperationCode)operationResponse.OperationCode, operationResponse, returnCode == ErrorCode.Ok);
        // Routing happens whether or not the return code is Ok, so each handler receives failed
        // responses too.
        switch ((OperationCode)operationResponse.OperationCode)
        {

            case OperationCode.AuthenticateWithUsernameAndPassword:
            case OperationCode.AuthenticateWithFacebook:
            case OperationCode.AuthenticateAsGuest:
                    ((OnlineMode)LegendaryTeam.Instance.Game).ProcessAuthenticationResponse(operationResponse);
                break;
            case OperationCode.RegisterSocialUser:
            case OperationCode.RegisterUser:
            case OperationCode.RegisterGuest:
                ((OnlineMode)LegendaryTeam.Instance.Game).ProcessRegistrationResponse(operationResponse);
                break;
            case OperationCode.FindGameServer:
                // Only a zero return code carries a game server address; other replies are ignored
                // here.
                if (operationResponse.ReturnCode == 0)
                {
                    string address = operationResponse.Parameters[(byte)ProtocolFields.CommunityFieldCodes.GameServerAddress].ToString();
                    HandleGameServerFound(address, LegendaryTeam.Instance.LoginId);
                }
                break;
            case OperationCode.ConvertStandAloneToGuest:
                ((OnlineMode)LegendaryTeam.Instance.Game).ProcessConvertStandAloneToGuestResponse(operationResponse);
                break;
            // Feedback replies are passed only to FeedbackResponse subscribers, in addition to
            // OperationResponseReceived.
            case OperationCode.SendFeedbackToServer:
                if (FeedbackResponse != null)
                    FeedbackResponse(operationResponse);
                break;

            default:
                break;
        }
    }
    private void HandleOperationError(OperationResponse operationResponse)
    {
        var returnCode = (ErrorCode)operationResponse.ReturnCode;
    }
    #endregion
}

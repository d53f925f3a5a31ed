/*
 * Keeps one Photon connection to the game server for the Unity client: it builds operation
 * requests, sends them or holds them back until the link returns, and routes the server's
 * responses, events and status changes to the OnlineMode game and to static events. A coroutine
 * calls Peer.Service on a real-time interval, so every Photon callback arrives on Unity's main
 * thread. A request made while State is not Connected is pushed onto _latestRequest and a connect
 * starts. The transport connect sends the authentication request, and the queued requests are
 * flushed, oldest first, when the AuthenticationSuccessful event arrives. Each typed request
 * carries a TempOpRequestKey registered with ConnectionHelper, and a response carrying that key
 * removes the registration. Initialize must run before responses arrive, because the handlers call
 * into _game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Models.General.MapData.MapProgress;
using ProfileData = LegendaryLibrary.Models.General.ProfileData;
using Assets.Scripts.ConnectionHelper;
using UnityEngine;
using Assets.Dranolio.PanLog;


/// <summary>
/// Unity component that is also the Photon listener. Photon calls DebugReturn, OnOperationResponse,
/// OnEvent and OnStatusChanged from inside Peer.Service, and PhotonWorker is the only place in this
/// class that calls Peer.Service.
/// </summary>
public class PhotonGameClient : MonoBehaviour, IPhotonPeerListener
{
    /// <summary>
    /// Created in Awake with this component as its listener. Every send in the class ends in
    /// OpCustom on this peer, either at once or later through a queued action.
    /// </summary>
    public PhotonPeer Peer;
    /// <summary>
    /// Set by Initialize through an 'as' cast, so it is null when the current game is not an
    /// OnlineMode. The response and event handlers call into it without a null check.
    /// </summary>
    private OnlineMode _game;

    #region Photon Properties

    /// <summary>
    /// Endpoint passed to Peer.Connect. Initialize overwrites it before it connects or, for a live
    /// connection, before the disconnect-then-reconnect sequence.
    /// </summary>
    public string ServerAddress;
    //Connection Properties
    public bool IsReliable = true;
    /// <summary>
    /// Controls both sending and servicing. SendOperationRequest sends at once only while this is
    /// Connected, and PhotonWorker stops calling Peer.Service while it is Disconnected. Connected
    /// is set on the transport connect, before authentication completes.
    /// </summary>
    public ClientState State;
    /// <summary>
    /// Minimum gap between Peer.Service calls, read by PhotonWorker. As a public field it can be
    /// changed in the Unity Inspector without touching the code.
    /// </summary>
    public float SendIntervalMs = 0.05f;
    /// <summary>
    /// Application name on the server, passed to Peer.Connect together with ServerAddress.
    /// </summary>
    public string ServerApplication = "GameServer1";

    //Send Tick Time Management
    private float _nextSendTickCount;

    /// <summary>
    /// Receives Photon's own DebugReturn messages and the per-parameter traces of requests,
    /// responses and events.
    /// </summary>
    private readonly PanLog _log = new PanLog("PhotonGameClient", DebugLevels.Error);
    /// <summary>
    /// Raised only by the AuthenticationSuccessful case in OnEvent, not by the transport connect,
    /// so subscribers run only after the server has accepted the login.
    /// </summary>
    public static event Action ConnectionEstablished;
    /// <summary>
    /// Raised when a disconnect or a connect error sets State to Disconnected. A disconnect that
    /// Initialize requested and DisconnectByServerUserLimit do not raise it.
    /// </summary>
    public static event Action ConnectionFailed;
    /// <summary>
    /// Receives the operation code, the raw response and a flag that is true only when the return
    /// code equals ErrorCode.Null. It fires before the per-code handler and is skipped for the two
    /// return codes that end OnOperationResponse early.
    /// </summary>
    public static event Action<OperationCode, OperationResponse, bool> OperationResponseReceived;
    /// <summary>
    /// Fires for every event before the switch in OnEvent, including codes that have no case there.
    /// </summary>
    public static event Action<EventCode, EventData> EventReceived;
    /// <summary>
    /// Fires with every status code before State is updated, so a listener that reads State still
    /// sees the previous value.
    /// </summary>
    public static event Action<StatusCode> StatusChanged;

    //Ping Data
    private DateTime _lastPingRequestSentOn;

    //Connectivity
    private ConnectionHelper _connectionHelper;
    /// <summary>
    /// True from ConnectAndRequest until the queue is drained. It stops ConnectAndRequest from
    /// subscribing the drain handler a second time while an attempt is pending. A failed attempt
    /// leaves it true and the handler subscribed, so the next successful authentication still
    /// drains the queue.
    /// </summary>
    private bool _waitingForReconnect;
    /// <summary>
    /// Sends held back while not connected. Because this is a stack, the drain loop walks ToArray
    /// from its end to restore the order in which the sends were made.
    /// </summary>
    private Stack<Action> _latestRequest;
    /// <summary>
    /// Set by Initialize when it has to drop a live connection. OnStatusChanged consumes it on the
    /// next Disconnect status: it connects again instead of raising ConnectionFailed.
    /// </summary>
    private bool _connectAfterDisconnect;
    #endregion

    #region Singleton

    /// <summary>
    /// Points at the component whose Awake ran last. Other code reaches the client through this
    /// property.
    /// </summary>
    public static PhotonGameClient Instance
    {
        get;
        private set;
    }
    #endregion

    /// <summary>
    /// Builds the peer and starts servicing, but does not connect. The first connect comes from
    /// Initialize or from any send made while State is not Connected.
    /// </summary>
    public void Awake()
    {
        // Set Singleton
        Instance = this;

        //Initialize PhotonPeer with a custom listener and connection protocol
        ConnectionProtocol connectionProtocol = ClientEnvironmentController.Instance.ClientConnectionProtocol;

        // The protocol is read from ClientEnvironmentController.Instance, so that singleton must
        // already exist when this Awake runs.
        Peer = new PhotonPeer(this, connectionProtocol);
        // Photon's disconnect timeout, in milliseconds. A link that stays silent for about 6.5
        // seconds is reported as TimeoutDisconnect, which OnStatusChanged turns into Disconnected
        // plus ConnectionFailed.
        Peer.DisconnectTimeout = 6500;

        // The stack has to exist before any send, because ConnectAndRequest pushes onto it and the
        // drain handler reads it.
        _latestRequest = new Stack<Action>();

        // The worker loops for as long as the coroutine lives. It does not stop on disconnect; it
        // only skips Peer.Service while State is Disconnected.
        StartCoroutine(PhotonWorker());
    }

    /// <summary>
    /// Can be called again while an attempt is already in progress; ConnectAndRequest calls it for
    /// every held-back send.
    /// </summary>
    public void Connect()
    {
        // Resetting the tick to the current real time makes PhotonWorker service the peer on the
        // next frame, so the connect starts without waiting for a tick scheduled earlier.
        _nextSendTickCount = Time.realtimeSinceStartup;

        // State has to leave Disconnected before the connect. PhotonWorker skips Peer.Service in
        // that state, and without Service calls the connect would never progress or report its
        // status.
        State = ClientState.Connecting;
        // The outcome arrives later through OnStatusChanged. A Connect status leads to the
        // authentication request, and an error status leads to ConnectionFailed.
        Peer.Connect(ServerAddress, ServerApplication);
    }

    #region Update

    /// <summary>
    /// Services the peer from a coroutine on the main thread, so every Photon callback below
    /// (responses, events, status changes) runs on Unity's main thread. SendIntervalMs is added to
    /// Time.realtimeSinceStartup, which is in seconds, so the default 0.05 means at most one Service call every
    /// 0.05 s, about 20 per second, and never more than once per frame.
    /// </summary>
    private IEnumerator PhotonWorker()
    {
        // Runs until Unity stops the coroutine, which happens when the GameObject is deactivated
        // or the component is destroyed.
        while (true)
        {
            // The comparison is strict, so a tick equal to the current time waits one more frame.
            // Example: with SendIntervalMs at 0.05 and a Service call at 10.00 s, the next call
            // happens on the first frame after 10.05 s.
            if (Time.realtimeSinceStartup > _nextSendTickCount && State != ClientState.Disconnected)
            {
                // Service sends queued outgoing commands and dispatches incoming ones. Dispatching
                // calls OnOperationResponse, OnEvent and OnStatusChanged synchronously, within
                // this frame.
                Peer.Service();

                // While timeScale is 0 the next tick is not pushed forward. Real time keeps
                // advancing, so once the condition is true the peer is serviced
                // every frame until the game resumes.
                if (Time.timeScale > 0)
                {
                    _nextSendTickCount = Time.realtimeSinceStartup + SendIntervalMs;
                }
            }

            // Yields a single frame, so the time check runs every frame even when the interval has
            // not yet passed.
            yield return null;
        }
    }

    #endregion

    #region Quit

    /// <summary>
    /// Stops the peer's background thread, then disconnects. Requests still held in _latestRequest
    /// are not sent.
    /// </summary>
    public void OnApplicationQuit()
    {
        Peer.StopThread();
        Peer.Disconnect();
    }

    #endregion

    #region Initialization

    /// <summary>
    /// The connection is always (re)made to the new address. If a connection is live, it
    /// disconnects and lets the Disconnect status reconnect. In every other state, including
    /// Connecting, it calls Connect directly.
    /// </summary>
    public void Initialize(string userId, string serverAddress)
    {

        ServerAddress = serverAddress;
        // Responses and events are routed to this object, so it must be set before the first
        // response arrives. The cast yields null for any game that is not an OnlineMode.
        _game = LegendaryTeam.Instance.Game as OnlineMode;

        // Connect is not called in the connected case because the peer is still on the old link.
        // The reconnect happens in OnStatusChanged once the Disconnect status is reported.
        if (State == ClientState.Connected)
        {
            _connectAfterDisconnect = true;
            Peer.Disconnect();
            return;
        }

        Connect();
    }

    #endregion

    #region Photon Interface Implementation

    /// <summary>
    /// Relays Photon's own diagnostics. WARNING and ERROR keep their level; every other level, such
    /// as INFO or ALL, is logged as a debug message.
    /// </summary>
    public void DebugReturn(DebugLevel level, string message)
    {
        switch (level)
        {
            default:
                _log.Debug(message);
                break;
            case DebugLevel.WARNING:
                _log.Warning(message);
                break;
            case DebugLevel.ERROR:
                _log.Error(message);
                break;
        }
    }

    /// <summary>
    /// Calls all the request methods after establishing connection with the server.
    /// Queued actions are evaluated in the order they were sent.
    /// </summary>
    /// <param name="latestAction">The latest request necessary to be called after connection re-establishment</param>
    /// <param name="forceLatestRequest">Should the latest request be called after connection re-establishment</param>
    private void ConnectAndRequest(Action latestAction, bool forceLatestRequest = true)
    {
        // Subscribes only for the first pending attempt, because a second subscription would run
        // the drain handler twice. The handler unsubscribes itself and clears the flag together,
        // so the two stay in step.
        if (!_waitingForReconnect)
            ConnectionEstablished += ConnectAndRequest_ConnectionEstablished;

        // Contains uses delegate equality, which compares target and method. The same Action
        // instance queued twice is therefore sent once, but lambdas built by separate calls, each
        // with its own captured parameters, count as different and are all kept. When
        // forceLatestRequest is false the action is not queued at all, though a connect still
        // starts.
        if (forceLatestRequest && !_latestRequest.Contains(latestAction))
        {
            _latestRequest.Push(latestAction);
        }

        State = ClientState.Connecting;
        _waitingForReconnect = true;
        // Each call starts a new connect, even when one is already pending from an earlier
        // held-back send.
        Connect();
    }

    /// <summary>
    /// Runs once authentication succeeds: first through the ConnectionEstablished subscription,
    /// then again as a direct call from OnEvent. The second pass finds the stack empty, and
    /// unsubscribing a handler that is no longer attached does nothing.
    /// </summary>
    private void ConnectAndRequest_ConnectionEstablished()
    {
        // Unsubscribes first so that a later reconnect can subscribe again. The
        // _waitingForReconnect reset below is what lets ConnectAndRequest subscribe on the next
        // attempt.
        ConnectionEstablished -= ConnectAndRequest_ConnectionEstablished;

        _waitingForReconnect = false;

        while (_latestRequest.Count > 0)
        {
            // Each pass takes the current entries and runs them oldest first. Invoked actions may
            // push new entries, so the loop keeps going until the stack is truly empty.
            Action[] actions = _latestRequest.ToArray();
            // The stack is cleared before invoking, so anything an action pushes lands in a fresh
            // stack. The next pass of the while loop picks it up instead of it being wiped.
            _latestRequest.Clear();
            for (int i = actions.Length - 1; i >= 0; i--)
                actions[i].Invoke();
        }
    }

    /// <summary>
    /// Main send path for the typed Post methods. It traces the parameters, tags the request with a
    /// TempOpRequestKey, registers it with ConnectionHelper, picks a channel from requestType, then
    /// sends at once or queues until reconnect.
    /// </summary>
    public void SendOperationRequest(OperationCode operationCode, Dictionary<byte, object> parameters = null, RequestTypes requestType = RequestTypes.Normal)
    {
        // Tracing runs only in development builds, and only before the null check and key
        // insertion below, so the TempOpRequestKey never appears in this trace.
        if (Debug.isDebugBuild && parameters != null)
        {
            foreach (KeyValuePair<byte, object> parameterData in parameters)
            {
                // Values stored under ProfileSecret, Password and FacebookAccessToken are skipped,
                // so those three keys never reach this log line.
                if (parameterData.Key == (byte)ParameterCode.ProfileSecret || parameterData.Key == (byte)ParameterCode.Password ||
                    parameterData.Key == (byte)ParameterCode.FacebookAccessToken)
                    continue;

                _log.Notice(operationCode + " " + parameterData.Key + " " + parameterData.Value);
            }
        }

        // A null dictionary is replaced so the key can be added. Requests that have no parameters
        // therefore still carry a TempOpRequestKey.
        if (parameters == null)
        {
            parameters = new Dictionary<byte, object>();
        }

        int tempOpRequestKey;
        // A key supplied by the caller is reused as it is. It must be a boxed int, or the unboxing
        // cast below throws InvalidCastException.
        if (!parameters.ContainsKey(ParameterCode.TempOpRequestKey))
        {
            // Otherwise ConnectionHelper supplies the key, and it travels in the payload.
            // OnOperationResponse removes the registration when a response carries the same key
            // back.
            tempOpRequestKey = ConnectionHelper.ReturnCurrentOperationRequestKey();
            parameters.Add(ParameterCode.TempOpRequestKey, tempOpRequestKey);
        }
        else
        {
            tempOpRequestKey = (int)parameters[(byte)ParameterCode.TempOpRequestKey];
        }

        // The request is registered before the send, even when the send is only queued, so
        // ConnectionHelper holds it until a response with this key is processed.
        ConnectionHelper.AddOperationRequest(tempOpRequestKey, operationCode, parameters, requestType);

        // The request type's numeric value doubles as the channel number, capped at the last
        // channel. Example: with ChannelCount 2, maxChannel is 1, so a type worth 0 uses channel 0
        // and any type worth 1 or more shares channel 1.
        byte maxChannel = (byte)(Peer.ChannelCount - 1);
        byte channelID = (byte)requestType <= maxChannel ? (byte)requestType : maxChannel;

        // The closure captures this parameters dictionary, so a queued request is sent later with
        // the same key and values, including any change made to the dictionary before that send.
        // It is always sent reliable, whatever IsReliable says.
        Action operationRequest = delegate { Peer.OpCustom((byte)operationCode, parameters, true, channelID); };

        SendOperationRequest(operationRequest);
    }

    /// <summary>
    /// Sends a SaveGameCommandIDRequest with the caller's dictionary as it is: no trace, no
    /// TempOpRequestKey, no ConnectionHelper registration, and the OpCustom overload that takes no
    /// channel argument. It still waits for a reconnect when not connected.
    /// </summary>
    public void SendUnreachedOperationRequest(Dictionary<byte, object> parameters)
    {
        Action operationRequest = delegate { Peer.OpCustom((byte)OperationCode.SaveGameCommandIDRequest, parameters, true); };
        SendOperationRequest(operationRequest);
    }

    /// <summary>
    /// Connected is set on the transport connect, before authentication, so a request made in that
    /// window is sent immediately rather than queued. In any other state the action is held and a
    /// connect starts.
    /// </summary>
    public void SendOperationRequest(Action request)
    {
        if (State == ClientState.Connected)
            request.Invoke();
        else ConnectAndRequest(request);
    }

    /// <summary>
    /// Called by OnStatusChanged right after the transport connects, when State is already
    /// Connected, so it is sent at once instead of queued. OnOperationResponse has no case for this
    /// code; the outcome is handled in OnEvent's AuthenticationSuccessful and AuthenticationError
    /// cases.
    /// </summary>
    public void PostAuthenticationRequest()
    {
        // Stays null on every other platform and is sent as a null value under the FacebookUserId
        // key.
        string facebookUserId = null;

        if (LegendaryTeam.Instance.PlatformType == PlatformTypes.Facebook)
        {
            facebookUserId = LegendaryTeam.Instance.SocialControl.FacebookUserID;
        }

        // SendOperationRequest leaves the ProfileSecret value out of its debug trace; the login id
        // and platform id are traced.
        var parameters = new Dictionary<byte, object>
                                  {
                                      {ParameterCode.LoginId, LegendaryTeam.Instance.LoginId},
                                      {ParameterCode.FacebookUserId, facebookUserId},
                                      {ParameterCode.ProfileSecret, LegendaryTeam.Instance.Secret}
                                  };

        SendOperationRequest(OperationCode.AuthenticationRequest, parameters, RequestTypes.Loading);
    }

    /// <summary>
    /// Like most Post methods, it only packs its arguments under ParameterCode keys. The answer
    /// comes back through the UseSkillPointRequest case of OnOperationResponse.
    /// </summary>
    public void PostUseSkillPointRequest(int heroId, int heroSkillId)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.DataTypeHeroCharacterId, heroId},
                {ParameterCode.HeroSkillId, heroSkillId}
            };

        SendOperationRequest(OperationCode.UseSkillPointRequest,parameters);
    }

    /// <summary>
    /// Reuses DataTypeHeroCharacterId for the hero and PaymentType for how the reset is paid. The
    /// answer is handled by ProcessResetHeroSkillsResponse.
    /// </summary>
    public void PostResetSkillPointsRequest(int heroId, PaymentTypes paymentType)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.DataTypeHeroCharacterId, heroId},
                {ParameterCode.PaymentType, paymentType}
            };

        SendOperationRequest(OperationCode.ResetHeroSkillsRequest, parameters);
    }

    /// <summary>
    /// Both friend lists arrive already serialized as byte arrays and are forwarded unchanged. The
    /// request is sent as Loading, and the answer goes to ProcessGetFacebookFriendListResponse.
    /// </summary>
    public void PostGetFacebookFriendsProgressRequest(byte[] facebookFriendsList, byte[] guildFriendsList)
    {
        var operation = new Dictionary<byte, object>
            {
                { ParameterCode.FacebookFriendIdsList, facebookFriendsList },
                { ParameterCode.GuildFriendIdsList, guildFriendsList }
            };

        SendOperationRequest(OperationCode.GetFbFriendsProgressRequest, operation, RequestTypes.Loading);
    }

    /// <summary>
    /// OnOperationResponse has no case for this code, so its answer reaches only
    /// OperationResponseReceived subscribers.
    /// </summary>
    public void PostSendFacebookFriendsDataRequest(byte[] facebookFriendList, string facebookName)
    {
        var operation = new Dictionary<byte, object>
            {
                { ParameterCode.FacebookFriendIdsList, facebookFriendList },
                { ParameterCode.FacebookName, facebookName },
            };

        SendOperationRequest(OperationCode.SendFacebookFriendsDataRequest, operation);
    }

    /// <summary>
    /// isEnable is sent under the Visible key. The answer is handled by
    /// ProcessToogleNotificationsCompletedResponse.
    /// </summary>
    public void PostChangeNotificationRequest(bool isEnable, DeviceTypes deviceType, string rID, bool isLogOut)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.Visible, isEnable},
                {ParameterCode.DeviceType, deviceType},
                {ParameterCode.RegistrationId,rID},
                {ParameterCode.IsLogOut,isLogOut},
            };

        SendOperationRequest(OperationCode.ToogleNotificationRequest, parameters);
    }

    /// <summary>
    /// Join and reconnect both send only the game id, as ChargedTimeSensitive, which selects the
    /// channel in SendOperationRequest. Each answer has its own case in OnOperationResponse.
    /// </summary>
    public void PostJoinBattleRequest(string gameId)
    {
        var parameters = new Dictionary<byte, object>
                             {
                                 {ParameterCode.GameId, gameId}
                             };

        SendOperationRequest(OperationCode.PvPJoinBattleRequest, parameters, RequestTypes.ChargedTimeSensitive);

    }

    public void PostReConnectBattleRequest(string gameId)
    {
        var parameters = new Dictionary<byte, object>
                             {
                                 {ParameterCode.GameId, gameId}
                             };

        SendOperationRequest(OperationCode.PvPReconnectBattleRequest, parameters, RequestTypes.ChargedTimeSensitive);

    }

    /// <summary>
    /// Carries no parameters beyond the TempOpRequestKey that SendOperationRequest adds.
    /// </summary>
    public void PostCollectRewardRequest()
    {
        SendOperationRequest(OperationCode.CollectReward, requestType: RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// Both crystal exchanges send one amount, as ChargedTimeSensitive, and each has its own
    /// handler in OnOperationResponse.
    /// </summary>
    public void PostExhangeCrystalsForGoldRequest(int crystalAmount)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.CrystalAmount, crystalAmount }
            };

        SendOperationRequest(OperationCode.ExchangeCrystalsForGoldRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    public void PostExchangeCrystalsForEnergyRequest(int energyAmount)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.EnergyAmount, energyAmount }
            };

        SendOperationRequest(OperationCode.ExchangeCrystalsForEnergyRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// Uses the same RenewArmoryItemsRequest code as PostRenewArmoryItemsRequest but adds
    /// TimedRefresh and LoginId. Both answers go to ProcessRenewArmoryItemsResponse, so that
    /// handler cannot tell them apart by operation code.
    /// </summary>
    public void PostRefreshShopItemsRequest()
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.TimedRefresh,123123 },
                {ParameterCode.LoginId, LegendaryTeam.Instance.LoginId }
            };


        SendOperationRequest(OperationCode.RenewArmoryItemsRequest, parameters, RequestTypes.Normal);
    }

    /// <summary>
    /// All three purchase methods read AdjustReferId and AdjustSubReferId from LegendaryTeam's
    /// AdjustController at call time and send as ChargedTimeSensitive. Each verification code has
    /// its own handler.
    /// </summary>
    public void PostPurchaseCreditsAppleRequest(string receiptData, string productID, float paymentAmount, string currencyCode)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.ReceiptData, receiptData},
            {ParameterCode.ProductId, productID},
            {ParameterCode.PaymentAmount, paymentAmount},
            {ParameterCode.PaymentCurrencyCode, currencyCode},
            {ParameterCode.AdjustReferId, LegendaryTeam.Instance.AdjustController.AdjustReferId},
            {ParameterCode.AdjustSubReferId, LegendaryTeam.Instance.AdjustController.AdjustSubReferId}
        };

        SendOperationRequest(OperationCode.VerifyIosPaymentRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// Same shape as the other purchase requests, plus PaymentId, SignedRequest and Quantity.
    /// </summary>
    public void PostPurchaseCreditsCanvasRequest(string productId, string paymentId, string signedRequest, int quantity,
                                       float amount, string currencyCode)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            { ParameterCode.PaymentId, paymentId },
            {ParameterCode.ProductId, productId},
            {ParameterCode.SignedRequest, signedRequest},
            {ParameterCode.PaymentAmount, amount},
            {ParameterCode.Quantity, quantity},
            {ParameterCode.PaymentCurrencyCode, currencyCode},
            {ParameterCode.AdjustReferId, LegendaryTeam.Instance.AdjustController.AdjustReferId},
            {ParameterCode.AdjustSubReferId, LegendaryTeam.Instance.AdjustController.AdjustSubReferId}
        };

        SendOperationRequest(OperationCode.VerifyCanvasPaymentRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// Differs from the receipt-based request above only by the added Signature key.
    /// </summary>
    public void PostPurchaseCreditsAndroidRequest(string receiptData, string signature, string productID,
        float paymentAmount, string currencyCode)
    {

        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.ReceiptData, receiptData},
            {ParameterCode.Signature, signature},
            {ParameterCode.ProductId, productID},
            {ParameterCode.PaymentAmount, paymentAmount},
            {ParameterCode.PaymentCurrencyCode, currencyCode},
            {ParameterCode.AdjustReferId, LegendaryTeam.Instance.AdjustController.AdjustReferId},
            {ParameterCode.AdjustSubReferId, LegendaryTeam.Instance.AdjustController.AdjustSubReferId}
        };

        SendOperationRequest(OperationCode.VerifyAndroidPaymentRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// Add, remove and purchase send the CharacterTypes value under DataTypeCharacterType, whereas
    /// the inventory methods below send a hero id under DataTypeHeroCharacterId.
    /// </summary>
    public void PostAddHeroToPartyRequest(CharacterData.CharacterTypes characterType)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DataTypeCharacterType, characterType}
        };

        SendOperationRequest(OperationCode.AddHeroToPartyRequest, parameters);
    }

    public void PostRemoveHeroFromPartyRequest(CharacterData.CharacterTypes characterType)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DataTypeCharacterType, characterType}
        };

        SendOperationRequest(OperationCode.RemoveHeroFromPartyRequest, parameters);
    }

    public void PostPurchaseHeroRequest(CharacterData.CharacterTypes characterType)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DataTypeCharacterType, characterType}
        };

        SendOperationRequest(OperationCode.PurchaseHeroRequest, parameters);
    }

    public void PostUpgradeHeroRequest(CharacterData.CharacterTypes characterType, int upgradeId, bool isGoblinsSpoil)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DataTypeCharacterType, characterType},
            {ParameterCode.UpgradeHeroStatId, (byte)upgradeId}
        };

        // IsGoblinsSpoil is added only when it is true. When it is false, the key is absent from
        // the payload rather than sent as false.
        if (isGoblinsSpoil)
            parameters.Add(ParameterCode.IsGoblinsSpoil, true);

        SendOperationRequest(OperationCode.UpgradeHeroRequest, parameters);
    }

    /// <summary>
    /// The character is sent as an int and both positions are narrowed to byte. A position above
    /// 255 keeps only its low 8 bits, so 300 would arrive as 44.
    /// </summary>
    public void PostMoveInventoryItemRequest(CharacterData.CharacterTypes character, ItemPlace sourcePlace, int sourcePosition, ItemPlace destinationPlace,
        int destinationPosition)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DataTypeHeroCharacterId, (int)character},
            {ParameterCode.SourcePlace, sourcePlace},
            {ParameterCode.SourcePosition, (byte)sourcePosition},
            {ParameterCode.DestinationPlace, destinationPlace},
            {ParameterCode.DestinationPosition, (byte)destinationPosition}
        };

        SendOperationRequest(OperationCode.MoveInventoryItemRequest, parameters);
    }

    /// <summary>
    /// Sends only the payment type; the answer goes to ProcessExpandInventoryResponse.
    /// </summary>
    public void PostExpandInventoryRequest(PaymentTypes paymentType)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.PaymentType, paymentType}
        };

        SendOperationRequest(OperationCode.ExpandInventoryRequest, parameters);
    }

    /// <summary>
    /// Here the hero id is narrowed to byte, whereas PostMoveInventoryItemRequest sends it as an
    /// int under the same key. The slot is narrowed to byte as well.
    /// </summary>
    public void PostUpgradeItemRequest(CharacterData.CharacterTypes character, ItemPlace sourcePlace, int sourceSlotItemId, UpgradeGemTypes gemType)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DataTypeHeroCharacterId, (byte)character},
            {ParameterCode.SourcePlace, sourcePlace},
            {ParameterCode.SourcePosition, (byte)sourceSlotItemId},
            {ParameterCode.UpgradeGemType, gemType}
        };

        SendOperationRequest(OperationCode.UpgradeItemRequest, parameters);
    }

    /// <summary>
    /// The destination is sent as an int here, not narrowed to byte as in
    /// PostMoveInventoryItemRequest.
    /// </summary>
    public void PostFetchItemRequest(int destination)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DestinationPosition, destination}
        };

        SendOperationRequest(OperationCode.FetchWaitingItemRequest, parameters);
    }

    /// <summary>
    /// The waiting item is identified on the server side; only the TempOpRequestKey is sent.
    /// </summary>
    public void PostDiscardItemRequest()
    {
        SendOperationRequest(OperationCode.DiscardWaitingItemRequest);
    }

    /// <summary>
    /// Hero id, payment type and slot are sent as ints; the answer goes to
    /// ProcessBuyItemFromArmoryResponse.
    /// </summary>
    public void PostBuyItemFromArmoryRequest(int heroId, int shopItemSlotId, PaymentTypes paymentType)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DataTypeHeroCharacterId, heroId},
            {ParameterCode.PaymentType, paymentType},
            {ParameterCode.ShopItemSlot, shopItemSlotId}
        };

        SendOperationRequest(OperationCode.BuyItemFromArmoryRequest, parameters);
    }

    public void PostSellItemToArmoryRequest(int heroId, int sourceItemSlotId)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DataTypeHeroCharacterId, heroId},
            {ParameterCode.SourcePosition, sourceItemSlotId}
        };

        SendOperationRequest(OperationCode.SellItemToArmoryRequest, parameters);
    }

    /// <summary>
    /// Sends RenewArmoryItemsRequest with only the TempOpRequestKey, unlike
    /// PostRefreshShopItemsRequest.
    /// </summary>
    public void PostRenewArmoryItemsRequest()
    {
        SendOperationRequest(OperationCode.RenewArmoryItemsRequest);
    }

    /// <summary>
    /// Battle and stage starts and finishes are all sent as ChargedTimeSensitive, which picks their
    /// channel.
    /// </summary>
    public void PostStartBattleRequest()
    {
        SendOperationRequest(OperationCode.PvEStartBattleRequest, requestType: RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// mapMode is already a byte and is sent as is, next to the int map id; PostBeginStageRequest
    /// uses the same two keys.
    /// </summary>
    public void PostStartEternalFightRequest(int mapId, byte mapMode)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.DataTypeMapId, mapId},
            {ParameterCode.MapMode, mapMode}
        };

        SendOperationRequest(OperationCode.StartEternalFightRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// The wheel speed is sent as a float; the answer goes to ProcessStartSpinResponse.
    /// </summary>
    public void PostStartSpinRequest(float wheelSpeed)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.WheelSpeed, wheelSpeed },
        };

        SendOperationRequest(OperationCode.StartSpinRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    public void PostStartAiBattleRequest()
    {
        SendOperationRequest(OperationCode.PvPAiStartBattleRequest, requestType: RequestTypes.ChargedTimeSensitive);
    }
    /// <summary>
    /// The opponent's id travels under LoginId, the same key PostAuthenticationRequest uses for the
    /// player's own id.
    /// </summary>
    public void PostStartOfflineDuelBattleRequest(string userID)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.LoginId, userID }
        };

        SendOperationRequest(OperationCode.StartOfflineDuelBattleRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    public void PostBeginStageRequest(int mapId, byte mapMode)
    {
        var parameters = new Dictionary<byte, object>
        {
            {ParameterCode.DataTypeMapId, mapId},
            {ParameterCode.MapMode, mapMode}
        };

        SendOperationRequest(OperationCode.PvEBeginStageRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// livingHeroes and completedTasksIndexes are forwarded as arrays, unchanged; the answer goes
    /// to ProcessEndStageResponse.
    /// </summary>
    public void PostEndStageRequest(int score, bool isSuccessful, int[] livingHeroes, int gamePausedTime, byte[] completedTasksIndexes)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.Score, score },
            {ParameterCode.IsSuccessful, isSuccessful},
            {ParameterCode.SurvivedHeroes, livingHeroes},
            {ParameterCode.GamePausedTime, gamePausedTime},
            {ParameterCode.CompletedTaskIndexes, completedTasksIndexes},
        };

        SendOperationRequest(OperationCode.PvEEndStageRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// Sends the wave count, threat value and paused time; the answer goes to
    /// ProcessFinishEternalResponse.
    /// </summary>
    public void PostFinishEternalFightRequest(int completedWaveCount, int totalThreatValue, int gamePausedTime)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.CompletedWaves, completedWaveCount},
            {ParameterCode.GamePausedTime, gamePausedTime},
            {ParameterCode.TotalThreatValue, totalThreatValue}
        };

        SendOperationRequest(OperationCode.FinishEternalFightRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// Same keys as PostEndStageRequest, without CompletedTaskIndexes.
    /// </summary>
    public void PostFinishOfflineAiBattleRequest(int score, bool isSuccessful, int[] livingHeroes, int gamePausedTime)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.Score, score },
            {ParameterCode.IsSuccessful, isSuccessful},
            {ParameterCode.SurvivedHeroes, livingHeroes},
            {ParameterCode.GamePausedTime, gamePausedTime}
        };

        SendOperationRequest(OperationCode.PvPAiFinishBattleRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// Sends only the outcome and survivors; the answer goes to
    /// ProcessFinishOfflineDuelBattleResponse.
    /// </summary>
    public void PostFinishOfflineDuelBattleRequest(bool isSuccessful, int[] livingHeroes)
    {
        var parameters = new Dictionary<byte, object>
        {
            {ParameterCode.IsSuccessful, isSuccessful},
            {ParameterCode.SurvivedHeroes, livingHeroes}
        };

        SendOperationRequest(OperationCode.FinishOfflineDuelBattleRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// Only target.x and target.y are sent; target.z is dropped. OnOperationResponse has no case
    /// for this code.
    /// </summary>
    public void PostPvpBeginMovementRequest(int characterId, Vector3 target)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.DataTypeCharacterType, characterId },
            { ParameterCode.XCoordinate,target.x},
            {ParameterCode.YCoordinate,target.y}
        };

        SendOperationRequest(OperationCode.PvPBeginHeroMovementRequest, parameters);
    }

    /// <summary>
    /// The full request id is forwarded under GiftRequestID; the answer goes to
    /// ClaimPrivateGiftResponse.
    /// </summary>
    public void PostClaimPrivateGiftRequest(string fullRequestId)
    {
        var parameters = new Dictionary<byte, object>
        {
            {ParameterCode.GiftRequestID, fullRequestId}
        };

        SendOperationRequest(OperationCode.ClaimPrivateGiftRequest, parameters);
    }

    /// <summary>
    /// The acting hero goes under DataTypeCharacterType and the target under
    /// OpponentHeroCharacterType. PostPvpUseSkillRequest adds BattleHeroSkillID to the same pair.
    /// </summary>
    public void PostPvpBeginAttackRequest(int characterId, int targetHeroCharacterId)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.DataTypeCharacterType, characterId },
            { ParameterCode.OpponentHeroCharacterType, targetHeroCharacterId }
        };

        SendOperationRequest(OperationCode.PvPBeginHeroAttackRequest, parameters);
    }

    public void PostPvpUseSkillRequest(int characterId, int heroSkillID, int targetCharacterID)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.DataTypeCharacterType, characterId },
            { ParameterCode.BattleHeroSkillID, heroSkillID },
            { ParameterCode.OpponentHeroCharacterType, targetCharacterID }
        };

        SendOperationRequest(OperationCode.PvPUseHeroSkillRequest, parameters);
    }

    /// <summary>
    /// Finalize and leave have handlers in OnOperationResponse; pause, attack and skill use do not.
    /// </summary>
    public void PostFinalizeBattleRequest()
    {
        SendOperationRequest(OperationCode.PvPFinalizeBattleRequest);
    }

    public void PostLeaveBattleRequest()
    {
        SendOperationRequest(OperationCode.PvPLeaveBattleRequest);
    }

    public void PostBattlePauseRequest()
    {
        SendOperationRequest(OperationCode.BattlePauseRequest);
    }

    /// <summary>
    /// Also sent automatically by the AuthenticationSuccessful case in OnEvent. It is sent as
    /// Loading.
    /// </summary>
    public void GetProfileDataRequest()
    {
        SendOperationRequest(OperationCode.GetProfileDataRequest, requestType: RequestTypes.Loading);
    }

    /// <summary>
    /// The opponent's id goes under LoginId; the answer goes to
    /// ProcessGetOpponentProfileDataResponse.
    /// </summary>
    public void GetOpponentProfileDataRequest(string userId)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.LoginId, userId }
        };

        SendOperationRequest(OperationCode.GetOpponentProfileDataRequest, parameters);
    }

    /// <summary>
    /// The list is serialized by ProfileData.StatUpdate.SerializeList before sending.
    /// OnOperationResponse has no case for UpdateStatRequest.
    /// </summary>
    public void PostProfileStatUpdateRequest(List<ProfileData.StatUpdate> statList)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.Stats, ProfileData.StatUpdate.SerializeList(statList) },
        };

        SendOperationRequest(OperationCode.UpdateStatRequest, parameters);
    }

    public void PostGetActivityFeedRequest()
    {
        SendOperationRequest(OperationCode.GetActivitiesRequest, requestType: RequestTypes.Loading);
    }

    /// <summary>
    /// Both activity methods serialize the ids with ByteStream.SerializeStringList under the
    /// Activities key; only the operation code differs.
    /// </summary>
    public void PostDeleteActivitiesRequest(List<string> uniqueIds)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.Activities, ByteStream.SerializeStringList(uniqueIds)}
            };

        SendOperationRequest(OperationCode.DeleteActivitiesRequest, parameters);
    }

    public void PostMarkActivityAsReadRequest(List<string> uniqueIds)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.Activities, ByteStream.SerializeStringList(uniqueIds)}
            };

        SendOperationRequest(OperationCode.MarkActivitiesAsReadRequest, parameters);
    }

    public void PostGetTopPlayersRequest()
    {
        SendOperationRequest(OperationCode.GetTopPlayersRequest, requestType: RequestTypes.Loading);
    }

    public void PostClaimAdVideoRewardRequest(SocialData.GiftTypes giftType, int giftAmount)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.GiftType, giftType },
            { ParameterCode.GiftAmount, giftAmount }
        };

        SendOperationRequest(OperationCode.ClaimVideoAdRewardRequest, parameters);
    }

    public void PostClaimAchievementRewardsRequest(string achievementId)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.AchievementId, achievementId }
        };

        SendOperationRequest(OperationCode.ClaimAchievementRewardRequest, parameters);
    }

    /// <summary>
    /// Offline changes are serialized into one payload and sent as Loading. OnOperationResponse has
    /// no case for this code.
    /// </summary>
    public void PostSyncOfflineChangesRequest(List<OfflineChange> offlineChanges)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.OfflineChanges, OfflineChange.SerializeList(offlineChanges) },
        };

        SendOperationRequest(OperationCode.SyncOfflineChangesRequest, parameters, RequestTypes.Loading);
    }

    public void PostPvpSurrenderBattleRequest()
    {
        SendOperationRequest(OperationCode.PvPSurrenderBattleRequest);
    }

    /// <summary>
    /// The request id goes under FacebookPostRequestID; the answer goes to
    /// ProcessClaimPostFacebookRewardResponse.
    /// </summary>
    public void PostClaimFacebookEnergyRequest(string requestId)
    {
        var parameters = new Dictionary<byte, object>
        {
            {ParameterCode.FacebookPostRequestID, requestId}
        };

        SendOperationRequest(OperationCode.ClaimEnergyReceivedOnFacebookRequest, parameters);
    }

    /// <summary>
    /// The tutorial step is sent under TutorialStep as ChargedTimeSensitive. OnOperationResponse
    /// has no case for this code.
    /// </summary>
    public void PostSyncTutorialProgressRequest(TutorialSteps currentTutorialStep)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.TutorialStep, currentTutorialStep },
        };

        SendOperationRequest(OperationCode.SyncTutorialProgressRequest, parameters, RequestTypes.ChargedTimeSensitive);
    }

    /// <summary>
    /// The access token is left out of the debug trace by SendOperationRequest. The platform user
    /// id is sent under the FacebookUserId key.
    /// </summary>
    public void PostConvertAccountToPlatformRequest(string facebookAccessToken, string platformUserId)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.FacebookAccessToken, facebookAccessToken },
            { ParameterCode.FacebookUserId, platformUserId },
        };

        SendOperationRequest(OperationCode.ConvertAccountToFacebookRequest, parameters);
    }

    /// <summary>
    /// The password is left out of the debug trace. Email is optional for the caller and is sent
    /// under the Email key either way.
    /// </summary>
    public void PostConvertPlatformToAccountRequest(string password, string email = "")
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.Password, password },
            {ParameterCode.Email, email }
        };

        SendOperationRequest(OperationCode.ConvertFacebookToAccountRequest, parameters);
    }

    /// <summary>
    /// Requests one mail by id; the answer goes to ProcessGetMailResponse.
    /// </summary>
    public void PostGetMailRequest(string mailId)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.MailId, mailId}
            };

        SendOperationRequest(OperationCode.GetMailRequest, parameters);
    }

    /// <summary>
    /// Mail ids are serialized with ByteStream.SerializeStringList, the same way as the activity
    /// ids.
    /// </summary>
    public void PostDeleteMailsRequest(List<string> uniqueIds)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.MailIds, ByteStream.SerializeStringList(uniqueIds)}
            };

        SendOperationRequest(OperationCode.DeleteMailsRequest, parameters);
    }

    /// <summary>
    /// The Debug methods go through the normal send path, with key registration and reconnect. None
    /// of their codes has a case in OnOperationResponse.
    /// </summary>
    public void PostDebugAddResourcesRequest(int gold, int credits)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.Gold, gold},
                {ParameterCode.Credits, credits}
            };

        SendOperationRequest(OperationCode.DebugAddResourcesRequest, parameters);
    }

    public void PostDebugResetResourcesRequest()
    {
        SendOperationRequest(OperationCode.DebugResetResourcesRequest);
    }

    public void PostDebugRefillEnergyRequest(int amount)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.RefillAmount, amount}
            };

        SendOperationRequest(OperationCode.DebugRefillEnergyRequest, parameters);
    }

    public void PostDebugPartyLevelUpRequest(int amount)
    {
        var parameters = new Dictionary<byte, object>
            {
                {ParameterCode.Levels, amount}
            };

        SendOperationRequest(OperationCode.DebugPartyLevelUpRequest, parameters);
    }

    /// <summary>
    /// Unlike the other sends, this calls Peer.OpCustom directly: there is no State check or
    /// queueing, no TempOpRequestKey and no debug trace, and reliability comes from IsReliable. A
    /// null mail is sent as a null value.
    /// </summary>
    public void PostDebugComposeMailRequest(byte[] mail = null)
    {
        Peer.OpCustom((byte)OperationCode.DebugSendMailRequest, new Dictionary<byte, object>
                {
                    { ParameterCode.Mail, mail }
                }, IsReliable);
    }

    public void PostDebugResetHeroesRequest()
    {
        SendOperationRequest(OperationCode.DebugResetHeroesRequest);
    }

    public void PostDebugReclaimDailyRewardsRequest()
    {
        SendOperationRequest(OperationCode.DebugReclaimDailyRewardRequest);
    }

    public void PostDebugRevealMapsRequest()
    {
        SendOperationRequest(OperationCode.DebugRevealMapsRequest);
    }

    public void PostAddActivityRequest()
    {
        SendOperationRequest(OperationCode.DebugAddActivity);
    }

    public void PostClearPvpLogs()
    {
        SendOperationRequest(OperationCode.DebugClearPvpLogs);
    }

    public void PostPushTest()
    {
        SendOperationRequest(OperationCode.DebugPushTest);
    }

    public void PostDebugResetMapProgressRequest()
    {
        SendOperationRequest(OperationCode.DebugMapProgressReset);
    }

    /// <summary>
    /// The PingCloudRequest case passes _lastPingRequestSentOn, not the response, to
    /// ProcessPingResponse. Only CheckPing sets that field, so a direct call here leaves the
    /// previous timestamp in place.
    /// </summary>
    public void PostPingRequest()
    {
        SendOperationRequest(OperationCode.PingCloudRequest);
    }

    /// <summary>
    /// isToBeBlocked goes under DataTypeToBlock; the answer is handled by ProcessBlockUserResponse.
    /// </summary>
    public void PostBlockUserRequest(string userID, bool isToBeBlocked)
    {
        var parameters = new Dictionary<byte, object>
        {
            { ParameterCode.LoginId, userID },
            { ParameterCode.DataTypeToBlock, isToBeBlocked }
        };

        SendOperationRequest(OperationCode.PvPBlockUserRequest, parameters);
    }

    #region IPhotonPeerListener

    /// <summary>
    /// Handles every operation response from Peer.Service. It traces the parameters, stops early
    /// for two return codes, notifies OperationResponseReceived, clears the pending-request key,
    /// then dispatches by operation code to _game.
    /// </summary>
    public void OnOperationResponse(OperationResponse operationResponse)
    {
        // ErrorCode.Null is the success value; comparing against it produces the success flag
        // passed to OperationResponseReceived.
        var errorCode = (ErrorCode)operationResponse.ReturnCode;

        #region Log - debug

        foreach (var parameterData in operationResponse.Parameters)
        {
            _log.Notice(operationResponse.OperationCode + " == " + parameterData.Key + ":" + parameterData.Value);
        }

        #endregion

        #region Handle Errors - escape on Error

        if (errorCode != ErrorCode.Null)
        {
            HandleOperationError(operationResponse);
        }

        // A not-authenticated answer stops here, so no subscribers are told and the
        // TempOpRequestKey stays registered. Adding the empty string turns the enum into its name
        // for LatestError. The disconnect then leads to a Disconnect status, which raises
        // ConnectionFailed unless Initialize requested a reconnect.
        if ((int)errorCode == (int)ErrorCode.NotAuthenticatedError)
        {
            _game.LatestError = ErrorCode.NotAuthenticatedError + "";
            Peer.Disconnect();
            LegendaryTeam.Instance.PhotonMasterClientConnectionFailed();
            return;
        }

        // Return code 160 shows the information screen and also returns early, with the same
        // effects: no OperationResponseReceived, no key removal and no per-code handler.
        if ((int)errorCode == 160)
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerLogicError);
            return;
        }


        #endregion

        #region Callbacks

        // Fires before the key is removed and before the per-code handler, with true only for
        // ErrorCode.Null.
        if (OperationResponseReceived != null) OperationResponseReceived((OperationCode)operationResponse.OperationCode,
                                                                  operationResponse,
                                                                  errorCode == ErrorCode.Null);

        #endregion

        // A response without the key leaves ConnectionHelper untouched. Requests from
        // SendUnreachedOperationRequest and PostDebugComposeMailRequest carry no key unless the
        // caller put one in.
        if (operationResponse.Parameters.ContainsKey(ParameterCode.TempOpRequestKey))
        {
            ConnectionHelper.RemoveOperationRequest((int)operationResponse.Parameters[(byte)ParameterCode.TempOpRequestKey]);
        }

        // Dispatch keys on the request's operation code. Handlers also run for failed responses,
        // since only the OperationResponseReceived flag marks success. Codes without a case, such
        // as AuthenticationRequest or UpdateStatRequest, get nothing beyond the steps above.
        switch ((OperationCode)operationResponse.OperationCode)
        {
            // Both SaveGameCommandID codes are recognised but get no per-code handling beyond the
            // trace, the event and the key removal.
            case OperationCode.SaveGameCommandIDResponse:
                break;
            case OperationCode.SaveGameCommandIDRequest:
                break;
            case OperationCode.VerifyIosPaymentRequest:
                _game.ProcessVerifyIosPaymentResponse(operationResponse);
                break;
            case OperationCode.VerifyCanvasPaymentRequest:
                _game.ProcessVerifyCanvasPaymentResponse(operationResponse);
                break;
            case OperationCode.VerifyAndroidPaymentRequest:
                _game.ProcessVerifyAndroidPaymentResponse(operationResponse);
                break;
            case OperationCode.UseSkillPointRequest:
                _game.ProcessUseSkillPointResponse(operationResponse);
                break;
            case OperationCode.ResetHeroSkillsRequest:
                _game.ProcessResetHeroSkillsResponse(operationResponse);
                break;
            case OperationCode.PurchaseHeroRequest:
                _game.ProcessPurchaseHeroResponse(operationResponse);
                break;
            case OperationCode.AddHeroToPartyRequest:
                _game.ProcessAddHeroToPartyResponse(operationResponse);
                break;
            case OperationCode.RemoveHeroFromPartyRequest:
                _game.ProcessRemoveHeroFromPartyResponse(operationResponse);
                break;
            case OperationCode.MoveInventoryItemRequest:
                _game.ProcessMoveInventoryItemResponse(operationResponse);
                break;
            case OperationCode.UpgradeHeroRequest:
                _game.ProcessUpgradeHeroResponse(operationResponse);
                break;
            case OperationCode.BuyItemFromArmoryRequest:
                _game.ProcessBuyItemFromArmoryResponse(operationResponse);
                break;
            case OperationCode.PvPBlockUserRequest:
                _game.ProcessBlockUserResponse(operationResponse);
                break;
            case OperationCode.SellItemToArmoryRequest:
                _game.ProcessSellItemToArmoryResponse(operationResponse);
                break;
            case OperationCode.RenewArmoryItemsRequest:
                _game.ProcessRenewArmoryItemsResponse(operationResponse);
                break;
            case OperationCode.ExpandInventoryRequest:
                _game.ProcessExpandInventoryResponse(operationResponse);
                break;
            case OperationCode.UpgradeItemRequest:
                _game.ProcessUpgradeItemResponse(operationResponse);
                break;
            case OperationCode.PvEBeginStageRequest:
                _game.ProcessBeginStageResponse(operationResponse);
                break;
            case OperationCode.CollectReward:
                _game.ProcessCollectRewardsResponse(operationResponse);
                break;
            case OperationCode.PvEEndStageRequest:
                _game.ProcessEndStageResponse(operationResponse);
                break;
            case OperationCode.FinishEternalFightRequest:
                _game.ProcessFinishEternalResponse(operationResponse);
                break;
            case OperationCode.FetchWaitingItemRequest:
                _game.ProcessFetchWaitingItemResponse(operationResponse);
                break;
            case OperationCode.DiscardWaitingItemRequest:
                _game.ProcessDiscardWaitingItemResponse(operationResponse);
                break;
            // Receives the send time that CheckPing stored, rather than the response itself.
            case OperationCode.PingCloudRequest:
                _game.ProcessPingResponse(_lastPingRequestSentOn);
                break;
            case OperationCode.ExchangeCrystalsForGoldRequest:
                _game.ProcessExchangeCrystalsForGoldResponse(operationResponse);
                break;
            case OperationCode.ExchangeCrystalsForEnergyRequest:
                _game.ProcessExchangeCrystalsForEnergyResponse(operationResponse);
                break;
            case OperationCode.PvPAiStartBattleRequest:
                _game.ProcessStartOfflineAiBattleResponse(operationResponse);
                break;
            case OperationCode.StartEternalFightRequest:
                _game.ProcessStartOfflineEternalFightResponse(operationResponse);
                break;
            case OperationCode.PvPAiFinishBattleRequest:
                _game.ProcessFinishOfflineAiBattleResponse(operationResponse);
                break;
            case OperationCode.StartOfflineDuelBattleRequest:
                _game.ProcessStartOfflineDuelBattleResponse(operationResponse);
                break;
            case OperationCode.FinishOfflineDuelBattleRequest:
                _game.ProcessFinishOfflineDuelBattleResponse(operationResponse);
                break;
            case OperationCode.PvPJoinBattleRequest:
                _game.ProcessJoinBattleResponse(operationResponse);
                break;
            case OperationCode.PvPLeaveBattleRequest:
                _game.ProcessPvpLeaveBattleResponse(operationResponse);
                break;
            case OperationCode.ClaimPrivateGiftRequest:
                _game.ClaimPrivateGiftResponse(operationResponse);
                break;
            case OperationCode.PvPReconnectBattleRequest:
                _game.ProcessReconnectBattleResponse(operationResponse);
                break;
            case OperationCode.PvPFinalizeBattleRequest:
                _game.ProcessPvpFinalizeBattleResponse(operationResponse);
                break;
            case OperationCode.ClaimEnergyReceivedOnFacebookRequest:
                _game.ProcessClaimPostFacebookRewardResponse(operationResponse);
                break;
            case OperationCode.PvPSurrenderBattleRequest:
                _game.ProcessPvpSurrenderBattleResponse(operationResponse);
                break;
            case OperationCode.GetFbFriendsProgressRequest:
                _game.ProcessGetFacebookFriendListResponse(operationResponse);
                break;
            case OperationCode.ConvertAccountToFacebookRequest:
                _game.ProcessConvertStandaloneToFacebookResponse(operationResponse);
                break;
            case OperationCode.ConvertFacebookToAccountRequest:
                _game.ProcessConvertFacebookToStandaloneResponse(operationResponse);
                break;
            case OperationCode.GetMailRequest:
                _game.ProcessGetMailResponse(operationResponse);
                break;
            case OperationCode.DeleteMailsRequest:
                _game.ProcessDeleteMailsResponse(operationResponse);
                break;
            case OperationCode.ClaimVideoAdRewardRequest:
                _game.ProcessClaimAdVideoRewardResponse(operationResponse);
                break;
            case OperationCode.GetProfileDataRequest:
                _game.ProcessGetProfileDataResponse(operationResponse);
                break;
            case OperationCode.GetOpponentProfileDataRequest:
                _game.ProcessGetOpponentProfileDataResponse(operationResponse);
                break;
            case OperationCode.GetTopPlayersRequest:
                _game.ProcessGetTopPlayersResponse(operationResponse);
                break;
            case OperationCode.GetActivitiesRequest:
                _game.ProcessGetActivityFeedResponse(operationResponse);
                break;
            case OperationCode.DeleteActivitiesRequest:
                _game.ProcessDeleteActivitiesResponse(operationResponse);
                break;
            case OperationCode.MarkActivitiesAsReadRequest:
                _game.ProcesMarkActivitiesAsReadResponse(operationResponse);
                break;
            case OperationCode.StartSpinRequest:
                _game.ProcessStartSpinResponse(operationResponse);
                break;
            case OperationCode.ClaimAchievementRewardRequest:
                _game.ProcessAchievementsRewardsClaimed(operationResponse);
                break;
            case OperationCode.ToogleNotificationRequest:
                _game.ProcessToogleNotificationsCompletedResponse(operationResponse);
                break;
        }
    }

    private void HandleOperationError(OperationResponse operationResponse)
    {
        var errorCode = (ErrorCode)operationResponse.ReturnCode;
    }

    /// <summary>
    /// Handles every server event from Peer.Service. It traces the event, broadcasts EventReceived,
    /// then dispatches by code, mostly to _game.
    /// </summary>
    public void OnEvent(EventData eventData)
    {
        var eventCode = (EventCode)eventData.Code;

        #region Log - debug

        foreach (var parameterData in eventData.Parameters)
        {
            _log.Notice(eventCode + " == " + parameterData.Key + ":" + parameterData.Value);
        }

        #endregion

        #region Callbacks

        if (EventReceived != null) EventReceived(eventCode, eventData);

        #endregion

        switch ((EventCode)eventData.Code)
        {
            case EventCode.AuthenticationSuccessful:
                {
                    // The payload is applied only on a first login or when UserData is missing. On
                    // a reconnect during a running game, the local data is kept and only the queue
                    // flush and completion callbacks below run.
                    if (!LegendaryTeam.Instance.IsGameAlreadyStarted || LegendaryTeam.Instance.UserData == null)
                    {
                        // UserData, MapProgress and ServerTime must be present, because the
                        // dictionary indexer throws for a missing key. The 'as' cast yields null
                        // for a wrong type, while the MapProgress and ServerTime casts throw.
                        var userParameter = eventData.Parameters[(byte)ParameterCode.UserData] as byte[];
                        ByteStream byteStream = new ByteStream(userParameter);
                        LegendaryTeam.Instance.UserData = new UserData(byteStream);

                        var mapProgressParameter = (byte[])eventData.Parameters[(byte)ParameterCode.MapProgress];
                        ByteStream mapProgressStream = new ByteStream(mapProgressParameter);
                        MapProgress progress = new MapProgress(mapProgressStream);
                        LegendaryTeam.Instance.LevelSelectionController.MapProgress = progress;

                        // The ServerTime value is used as a tick count for the DateTime
                        // constructor.
                        LegendaryTeamUtils.ServerTimeStamp = new DateTime((long)eventData.Parameters[(byte)ParameterCode.ServerTime]);
                        // State is already Connected here, so the profile request goes out at
                        // once, ahead of the queued requests flushed below.
                        GetProfileDataRequest();
                        // The difference is positive when the server clock is ahead. Example: a
                        // server stamp of 12:00:05 and a UtcNow of 12:00:00 give +5 seconds.
                        LegendaryTeamUtils.ClientServerTimeDifference = new TimeSpan(LegendaryTeamUtils.ServerTimeStamp.Subtract(DateTime.UtcNow).Ticks);

                        // Heroes are replaced only when none are loaded, during registration, or
                        // at the RenameHeroIntro tutorial step. Otherwise the local dictionary is
                        // kept and the Heroes payload is ignored.
                        if (LegendaryTeam.Instance.Heroes == null || _game.IsRegistration || LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.RenameHeroIntro)
                        {
                            var heroParameter = eventData.Parameters[(byte)ParameterCode.Heroes] as byte[];
                            byteStream = new ByteStream(heroParameter);
                            LegendaryTeam.Instance.Heroes = Hero.DeserializeDictionary(byteStream);
                        }
                    }

                    // Subscribers, including the drain handler registered by ConnectAndRequest,
                    // run before the explicit drain below.
                    if (ConnectionEstablished != null)
                        ConnectionEstablished();

                    // The direct call flushes the queue and resets _waitingForReconnect even when
                    // nothing subscribed. After the subscribed pass, it finds the stack empty.
                    ConnectAndRequest_ConnectionEstablished();
                    // Both completion callbacks fire only after the queued requests have been
                    // sent.
                    _game.FireAuthenticationCompleted(true, LegendaryTeam.Instance.LoginId);
                    _game.FireUserDataReceived(true, LegendaryTeam.Instance.LoginId);
                    break;
                }
            // A failed login sets LatestError and reports false to both completion callbacks. The
            // connection stays open, queued requests remain on the stack, and the drain handler
            // stays subscribed.
            case EventCode.AuthenticationError:
                {
                    _game.LatestError = "AuthenticationFailed";
                    _game.FireAuthenticationCompleted(false, "0");
                    _game.FireUserDataReceived(false, string.Empty);
                    break;
                }
            // Needs no action here beyond the trace and EventReceived.
            case EventCode.PvPLeaveBattleResponse:
                {
                    break;
                }
            // When the master client disconnects, the PvP battle on this side ends through
            // PvpLeaveBattle.
            case EventCode.MasterClientDisconnected:
                {
                    _game.PvpLeaveBattle();
                    break;
                }
            case EventCode.PvPMatchFound:
                {
                    _game.ProcessMatchFoundEvent(eventData);
                    break;
                }
            case EventCode.PvPAiMatchFound:
                {
                    _game.ProcessAiMatchFoundEvent(eventData);
                    break;
                }
            case EventCode.PvPGameReady:
                {
                    _game.ProcessGameReadyEvent(eventData);
                    break;
                }
            case EventCode.PvPCountdownBegun:
                {
                    _game.ProcessBattleCountdownBegunEvent(eventData);
                    break;
                }
            case EventCode.PvPBattleBegun:
                {
                    _game.ProcessBattleBegunEvent(eventData);
                    break;
                }
            case EventCode.PvPBattleFinished:
                {
                    _game.ProcessBattleFinishedEvent(eventData);
                    break;
                }
            case EventCode.PvPBeginMovementResponse:
                {
                    _game.ProcessPvpBeginMovementResponse(eventData);
                    break;
                }
            case EventCode.PvPHeroChaseBegun:
                {
                    _game.ProcessBattleHeroChaseBegunEvent(eventData);
                    break;
                }
            case EventCode.PvPHeroAttackBegun:
                {
                    _game.ProcessBattleHeroAttackBegunEvent(eventData);
                    break;
                }
            case EventCode.PvPHeroHealingBegun:
                {
                    _game.ProcessBattleHeroHealingBegunEvent(eventData);
                    break;
                }
            case EventCode.PvPHeroDecreaseHealth:
                {
                    _game.ProcessBattleHeroDecreaseHealthEvent(eventData);
                    break;
                }
            case EventCode.PvPHeroIncreaseHealth:
                {
                    _game.ProcessBattleHeroIncreaseHealthEvent(eventData);
                    break;
                }
            case EventCode.PvPHeroMove:
                {
                    _game.ProcessBattleHeroMoveEvent(eventData);
                    break;
                }
            case EventCode.PvPHeroSkillUseBegun:
                {
                    _game.ProcessBattleHeroSkillUseBegunEvent(eventData);
                    break;
                }
            case EventCode.PvPHeroDeath:
                {
                    _game.ProcessBattleHeroDeathEvent(eventData);
                    break;
                }
            case EventCode.PvPBattleAborted:
                {
                    _game.ProcessBattleAbortedEvent(eventData);
                    break;
                }
            case EventCode.PvPBattlePaused:
                {
                    _game.ProcessBattlePausedEvent(eventData);
                    break;
                }
            case EventCode.DeleteUserResult:
                {
                    _game.ProcessDeleteUserResultEvent(eventData);
                    break;
                }
            case EventCode.ClearUserProgress:
                {
                    _game.ProcessClearUserProgressEvent(eventData);
                    break;
                }
            case EventCode.ConvertAccountToFacebookResult:
                {
                    _game.ProcessConvertAccountToFacebookResultEvent(eventData);
                    break;
                }
            case EventCode.ConvertFacebookToAccountResult:
                {
                    _game.ProcessConvertFacebookToAccountResultEvent(eventData);
                    break;
                }
            case EventCode.SimultaneousLogin:
                {
                    _game.ProcessSimultaneousLoginEvent(eventData);
                    break;
                }
            case EventCode.PUSH_CODE_ID:
                {
                    _game.ProcessLiveNotificationReceivedEvent(eventData);
                    break;
                }
            case EventCode.PUSH_CODE_DESCRIPTION:
                {
                    _game.ProcessPopupNotificationReceivedEvent(eventData);
                    break;
                }
            case EventCode.BeginGuildActivities:
                {
                    _game.ProcessGuildActivitiesReceivedEvent(eventData);
                    break;
                }
            // Any other code gets only the trace and EventReceived.
            default:
                {
                    foreach (var parameterData in eventData.Parameters)
                    {
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Handles every status change from Peer.Service. It broadcasts first, then updates State and
    /// either starts authentication or reports the failure.
    /// </summary>
    public void OnStatusChanged(StatusCode statusCode)
    {
        if (StatusChanged != null) StatusChanged(statusCode);

        switch (statusCode)
        {
            case StatusCode.Connect:
                {
                    // Connected is set before authenticating, so PostAuthenticationRequest sends
                    // immediately instead of queueing and starting another connect.
                    State = ClientState.Connected;
                    PostAuthenticationRequest();
                    break;
                }
            case StatusCode.Disconnect:
                {
                    State = ClientState.Disconnected;
                    // A disconnect requested by Initialize reconnects to the new ServerAddress and
                    // suppresses ConnectionFailed. The flag is cleared first, so a failure of the
                    // new attempt is reported normally.
                    if (_connectAfterDisconnect)
                    {
                        _connectAfterDisconnect = false;
                        Connect();
                        break;
                    }
                    if (ConnectionFailed != null) ConnectionFailed();
                    break;
                }
            // Each error status below sets Disconnected, which pauses Peer.Service in PhotonWorker
            // until the next Connect, and raises ConnectionFailed.
            case StatusCode.ExceptionOnConnect:
                {
                    State = ClientState.Disconnected;
                    if (ConnectionFailed != null) ConnectionFailed();
                    break;
                }
            case StatusCode.SecurityExceptionOnConnect:
                {
                    State = ClientState.Disconnected;
                    if (ConnectionFailed != null) ConnectionFailed();
                    break;
                }
            case StatusCode.Exception:
                {
                    State = ClientState.Disconnected;
                    if (ConnectionFailed != null) ConnectionFailed();
                    break;
                }
            case StatusCode.TimeoutDisconnect:
                {
                    State = ClientState.Disconnected;
                    if (ConnectionFailed != null) ConnectionFailed();
                    break;
                }
            case StatusCode.DisconnectByServer:
                {
                    State = ClientState.Disconnected;
                    if (ConnectionFailed != null) ConnectionFailed();
                    break;
                }
            case StatusCode.DisconnectByServerLogic:
                {
                    State = ClientState.Disconnected;
                    if (ConnectionFailed != null) ConnectionFailed();
                    break;
                }
            // A user-limit disconnect sets Disconnected without raising ConnectionFailed. Status
            // codes without a case leave State unchanged.
            case StatusCode.DisconnectByServerUserLimit:
                {
                    State = ClientState.Disconnected;
                    break;
                }
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Sends a ping every second while State stays Connected, storing the local send time before
    /// each request. The loop ends at the first check after State leaves Connected.
    /// </summary>
    private IEnumerator CheckPing()
    {
        while (State == ClientState.Connected)
        {
            _lastPingRequestSentOn = DateTime.Now;
            PostPingRequest();
            yield return new WaitForSeconds(1);
        }
    }
}

// Stand-in for the Photon client library: the client peer, which reaches a server stand-in in process instead of a network address.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    /// <summary>
    /// A client peer. Connect reaches only a server registered in PhotonServerRegistry; any other
    /// address ends in StatusCode.ExceptionOnConnect. An operation is handed to the server's
    /// OnOperationRequest at once, inside OpCustom. What the client receives (status changes,
    /// operation responses, events) waits in one ordered queue and reaches the listener only in
    /// Service / DispatchIncomingCommands, on the thread that calls them. Everything is reliable
    /// and in order, so channels and reliability flags change nothing, and no timeout fires.
    /// </summary>
    public class PhotonPeer
    {
        private readonly IPhotonPeerListener _listener;
        private readonly Queue<Action> _incoming = new Queue<Action>();
        private readonly object _lock = new object();
        private PeerConnection _connection;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            _listener = listener;
            UsedProtocol = protocolType;
            PeerState = PeerStateValue.Disconnected;
            DisconnectTimeout = 10000;
            ChannelCount = 2;
        }

        public ConnectionProtocol UsedProtocol { get; private set; }
        public PeerStateValue PeerState { get; private set; }
        public string ServerAddress { get; private set; }
        /// <summary>Milliseconds; kept as set. A server in process never goes silent, so it never fires.</summary>
        public int DisconnectTimeout { get; set; }
        public byte ChannelCount { get; set; }

        /// <summary>
        /// Starts connecting; false (with a DebugReturn) when the peer is not Disconnected. The
        /// outcome comes with the next Service: StatusCode.Connect when a server stand-in is
        /// registered for the address, otherwise StatusCode.ExceptionOnConnect.
        /// </summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            PeerConnection connection;
            lock (_lock)
            {
                if (PeerState != PeerStateValue.Disconnected)
                {
                    _listener.DebugReturn(DebugLevel.ERROR, "Connect() failed: the peer is " + PeerState + ".");
                    return false;
                }
                ServerAddress = serverAddress;
                PeerState = PeerStateValue.Connecting;
                var server = PhotonServerRegistry.Find(serverAddress);
                if (server == null)
                {
                    _incoming.Enqueue(() =>
                    {
                        PeerState = PeerStateValue.Disconnected;
                        _listener.OnStatusChanged(StatusCode.ExceptionOnConnect);
                    });
                    return true;
                }
                connection = new PeerConnection(this, server, serverAddress, applicationName);
                _connection = connection;
                _incoming.Enqueue(() =>
                {
                    PeerState = PeerStateValue.Connected;
                    _listener.OnStatusChanged(StatusCode.Connect);
                });
            }
            connection.Server.OnConnected(connection);
            return true;
        }

        /// <summary>
        /// Ends the connection: the server's OnDisconnected runs now, whatever was still waiting
        /// for the client is dropped, and StatusCode.Disconnect comes with the next Service.
        /// </summary>
        public void Disconnect()
        {
            PeerConnection connection;
            lock (_lock)
            {
                if (PeerState == PeerStateValue.Disconnected || PeerState == PeerStateValue.Disconnecting)
                    return;
                connection = _connection;
                _connection = null;
                PeerState = PeerStateValue.Disconnecting;
                _incoming.Clear();
                _incoming.Enqueue(() =>
                {
                    PeerState = PeerStateValue.Disconnected;
                    _listener.OnStatusChanged(StatusCode.Disconnect);
                });
            }
            if (connection != null)
                connection.Close();
        }

        /// <summary>There is no send/receive thread in process, so there is nothing to stop.</summary>
        public void StopThread()
        {
        }

        /// <summary>Queues StatusCode.EncryptionEstablished for the next Service; false when not connected.</summary>
        public bool EstablishEncryption()
        {
            lock (_lock)
            {
                if (PeerState != PeerStateValue.Connected)
                    return false;
                _incoming.Enqueue(() => _listener.OnStatusChanged(StatusCode.EncryptionEstablished));
                return true;
            }
        }

        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId = 0, bool encrypt = false)
        {
            return OpCustom(new OperationRequest { OperationCode = customOpCode, Parameters = customOpParameters }, sendReliable, channelId, encrypt);
        }

        /// <summary>
        /// Hands the operation to the server's OnOperationRequest before returning. The server gets
        /// its own copy of the parameter dictionary; the values are passed as given. False (with a
        /// DebugReturn) when the peer is not connected.
        /// </summary>
        public bool OpCustom(OperationRequest operationRequest, bool sendReliable, byte channelId, bool encrypt)
        {
            PeerConnection connection = _connection;
            if (PeerState != PeerStateValue.Connected || connection == null || !connection.Connected)
            {
                _listener.DebugReturn(DebugLevel.ERROR, "Cannot send operation " + operationRequest.OperationCode + ": not connected.");
                return false;
            }
            var request = new OperationRequest
            {
                OperationCode = operationRequest.OperationCode,
                Parameters = operationRequest.Parameters == null ? new Dictionary<byte, object>() : new Dictionary<byte, object>(operationRequest.Parameters)
            };
            connection.Server.OnOperationRequest(connection, request);
            return true;
        }

        /// <summary>Delivers everything that waits for the listener.</summary>
        public void Service()
        {
            while (DispatchIncomingCommands())
            {
            }
        }

        /// <summary>Delivers the oldest waiting status change, response or event; false when none waits.</summary>
        public bool DispatchIncomingCommands()
        {
            Action next;
            lock (_lock)
            {
                if (_incoming.Count == 0)
                    return false;
                next = _incoming.Dequeue();
            }
            next();
            return true;
        }

        internal void Receive(PeerConnection connection, OperationResponse operationResponse)
        {
            lock (_lock)
            {
                if (_connection == connection)
                    _incoming.Enqueue(() => _listener.OnOperationResponse(operationResponse));
            }
        }

        internal void Receive(PeerConnection connection, EventData eventData)
        {
            lock (_lock)
            {
                if (_connection == connection)
                    _incoming.Enqueue(() => _listener.OnEvent(eventData));
            }
        }

        internal void DisconnectedByServer(PeerConnection connection, StatusCode status)
        {
            lock (_lock)
            {
                if (_connection != connection)
                    return;
                _incoming.Enqueue(() =>
                {
                    lock (_lock)
                    {
                        if (_connection != connection)
                            return;
                        _connection = null;
                        PeerState = PeerStateValue.Disconnected;
                    }
                    _listener.OnStatusChanged(status);
                });
            }
        }
    }
}

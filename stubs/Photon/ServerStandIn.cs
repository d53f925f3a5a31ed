// Stand-in for the Photon server side: the in-process hook that a game server stand-in registers, in place of a network address.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>A server that client peers reach in process.</summary>
    public interface IPhotonServerStandIn
    {
        /// <summary>Runs inside the client's PhotonPeer.Connect.</summary>
        void OnConnected(PeerConnection peer);
        /// <summary>Runs inside the client's OpCustom, before it returns.</summary>
        void OnOperationRequest(PeerConnection peer, OperationRequest request);
        /// <summary>Runs once for every connection that ends, whichever side ends it.</summary>
        void OnDisconnected(PeerConnection peer);
    }

    /// <summary>The server's handle of one connected client peer.</summary>
    public sealed class PeerConnection
    {
        private readonly PhotonPeer _peer;

        internal PeerConnection(PhotonPeer peer, IPhotonServerStandIn server, string address, string applicationName)
        {
            _peer = peer;
            Server = server;
            Address = address;
            ApplicationName = applicationName;
            Connected = true;
            lock (PhotonServerRegistry.Open)
                PhotonServerRegistry.Open.Add(this);
        }

        internal IPhotonServerStandIn Server { get; private set; }
        /// <summary>The address the client connected to.</summary>
        public string Address { get; private set; }
        public string ApplicationName { get; private set; }
        /// <summary>The server's own per-connection data.</summary>
        public object State { get; set; }
        public bool Connected { get; private set; }

        /// <summary>
        /// Queued for the client; it reaches the listener only in the client's Service. The client
        /// gets a copy (null parameters arrive as an empty dictionary). Dropped once disconnected.
        /// </summary>
        public void SendOperationResponse(OperationResponse response)
        {
            if (!Connected)
                return;
            _peer.Receive(this, new OperationResponse
            {
                OperationCode = response.OperationCode,
                ReturnCode = response.ReturnCode,
                DebugMessage = response.DebugMessage,
                Parameters = response.Parameters == null ? new Dictionary<byte, object>() : new Dictionary<byte, object>(response.Parameters)
            });
        }

        /// <summary>Queued likewise.</summary>
        public void SendEvent(EventData eventData)
        {
            if (!Connected)
                return;
            _peer.Receive(this, new EventData
            {
                Code = eventData.Code,
                Parameters = eventData.Parameters == null ? new Dictionary<byte, object>() : new Dictionary<byte, object>(eventData.Parameters)
            });
        }

        /// <summary>
        /// Ends the connection from the server side: OnDisconnected runs now, and the client gets
        /// StatusCode.Disconnect with its next Service, after what was sent before.
        /// </summary>
        public void Disconnect()
        {
            Disconnect(StatusCode.Disconnect);
        }

        internal void Disconnect(StatusCode clientStatus)
        {
            if (!Connected)
                return;
            _peer.DisconnectedByServer(this, clientStatus);
            Close();
        }

        internal void Close()
        {
            if (!Connected)
                return;
            Connected = false;
            lock (PhotonServerRegistry.Open)
                PhotonServerRegistry.Open.Remove(this);
            Server.OnDisconnected(this);
        }
    }

    /// <summary>
    /// The addresses that client peers can reach. An address is matched exactly first; failing
    /// that, the scheme ("wss://"), any path and the port are dropped from both sides and the host
    /// names compared, so a server registered as "localhost" is reached by "localhost:5055" and by
    /// "wss://localhost:9090" (the first such registration wins).
    /// </summary>
    public static class PhotonServerRegistry
    {
        private static readonly List<KeyValuePair<string, IPhotonServerStandIn>> Servers = new List<KeyValuePair<string, IPhotonServerStandIn>>();
        internal static readonly List<PeerConnection> Open = new List<PeerConnection>();
        private static bool _networkDown;

        /// <summary>
        /// This machine's network, for hosts and tests that drop it as a pulled cable would: going
        /// down ends every open connection (the server's OnDisconnected runs, the client gets
        /// StatusCode.TimeoutDisconnect with its next Service), and while it is down no server is
        /// found, so Connect ends in ExceptionOnConnect.
        /// </summary>
        public static bool NetworkDown
        {
            get { return _networkDown; }
            set
            {
                _networkDown = value;
                List<PeerConnection> open;
                lock (Open)
                    open = value ? new List<PeerConnection>(Open) : new List<PeerConnection>();
                foreach (var connection in open)
                    connection.Disconnect(StatusCode.TimeoutDisconnect);
            }
        }

        public static void Register(string address, IPhotonServerStandIn server)
        {
            lock (Servers)
            {
                Servers.RemoveAll(entry => entry.Key == address);
                Servers.Add(new KeyValuePair<string, IPhotonServerStandIn>(address, server));
            }
        }

        public static void Unregister(string address)
        {
            lock (Servers)
                Servers.RemoveAll(entry => entry.Key == address);
        }

        public static void Clear()
        {
            lock (Servers)
                Servers.Clear();
        }

        internal static IPhotonServerStandIn Find(string address)
        {
            if (address == null || _networkDown)
                return null;
            lock (Servers)
            {
                foreach (var entry in Servers)
                    if (entry.Key == address)
                        return entry.Value;
                var host = Host(address);
                foreach (var entry in Servers)
                    if (Host(entry.Key) == host)
                        return entry.Value;
            }
            return null;
        }

        private static string Host(string address)
        {
            var schemeEnd = address.IndexOf("://");
            if (schemeEnd >= 0)
                address = address.Substring(schemeEnd + 3);
            var pathStart = address.IndexOf('/');
            if (pathStart >= 0)
                address = address.Substring(0, pathStart);
            var portStart = address.LastIndexOf(':');
            if (portStart >= 0)
                address = address.Substring(0, portStart);
            return address;
        }
    }
}

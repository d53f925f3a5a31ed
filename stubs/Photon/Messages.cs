// Stand-in for the Photon client library: the messages and codes that pass between a peer and its server.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>An operation as the server receives it: the client's code and parameters.</summary>
    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    /// <summary>The server's answer to one operation.</summary>
    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;

        /// <summary>The parameter under that key, or null when the response has none.</summary>
        public object this[byte parameterCode]
        {
            get
            {
                object value;
                Parameters.TryGetValue(parameterCode, out value);
                return value;
            }
            set { Parameters[parameterCode] = value; }
        }
    }

    /// <summary>A message the server pushes to a client without a request.</summary>
    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;

        /// <summary>The parameter under that key, or null when the event has none.</summary>
        public object this[byte key]
        {
            get
            {
                object value;
                Parameters.TryGetValue(key, out value);
                return value;
            }
            set { Parameters[key] = value; }
        }
    }

    public enum StatusCode
    {
        SecurityExceptionOnConnect = 1022,
        ExceptionOnConnect = 1023,
        Connect = 1024,
        Disconnect = 1025,
        Exception = 1026,
        TimeoutDisconnect = 1040,
        DisconnectByServer = 1041,
        DisconnectByServerUserLimit = 1042,
        DisconnectByServerLogic = 1043,
        EncryptionEstablished = 1048
    }

    public enum DebugLevel : byte
    {
        ERROR = 1,
        WARNING = 2
    }

    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1,
        WebSocket = 4,
        WebSocketSecure = 5
    }

    public enum PeerStateValue : byte
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 3,
        Disconnecting = 4
    }
}

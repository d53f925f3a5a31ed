// Stand-in for the Photon Chat client: chat clients meet in an in-process chat hub (ChatServerStandIn) instead of a chat server.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    /// <summary>
    /// Chat clients connect, subscribe and publish through a static in-process hub instead of a
    /// Photon Chat server. Connect joins the hub only while it is open. Hub calls queue listener
    /// callbacks on each client, and Service later runs them in order on the calling thread. The
    /// hub keeps each channel's published messages, and Close disconnects every joined client.
    /// </summary>
    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public enum ChatState
    {
        Uninitialized,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnecting,
        Disconnected
    }

    public class AuthenticationValues
    {
        public AuthenticationValues()
        {
        }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }
    }

    public class ChatChannel
    {
        public ChatChannel(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// A chat client. Every listener call (state changes, connected, subscribed, messages) waits in
    /// a queue and is made only in Service, on the thread that calls it, in the order things
    /// happened. Connecting succeeds only while ChatServerStandIn is open.
    /// </summary>
    public class ChatClient
    {
        private readonly IChatClientListener _listener;
        private readonly Queue<Action> _incoming = new Queue<Action>();

        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();

        public ChatClient(IChatClientListener listener)
        {
            _listener = listener;
            State = ChatState.Uninitialized;
        }

        public ChatState State { get; private set; }
        public string UserId { get; private set; }
        public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

        /// <summary>
        /// Starts connecting as authValues.UserId; false when already connecting or connected. The
        /// next Service reports ConnectedToFrontEnd and OnConnected when the chat hub is open,
        /// otherwise Disconnected and OnDisconnected.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            // appId and appVersion are ignored here, and no name server or authentication step
            // runs, unlike Photon Chat, which uses the app id to reach its server.
            lock (_incoming)
            {
                if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
                    return false;
                UserId = authValues == null ? null : authValues.UserId;
                State = ChatState.ConnectingToFrontEnd;
                _incoming.Enqueue(() => _listener.OnChatStateChange(ChatState.ConnectingToFrontEnd));
                if (ChatServerStandIn.Join(this))
                {
                    _incoming.Enqueue(() =>
                    {
                        State = ChatState.ConnectedToFrontEnd;
                        _listener.OnChatStateChange(ChatState.ConnectedToFrontEnd);
                        _listener.OnConnected();
                    });
                }
                else
                {
                    Deliver(Disconnected);
                }
                return true;
            }
        }

        /// <summary>Leaves the hub; what still waited is dropped, and the next Service reports Disconnected.</summary>
        public void Disconnect()
        {
            lock (_incoming)
            {
                if (State == ChatState.Uninitialized || State == ChatState.Disconnecting || State == ChatState.Disconnected)
                    return;
                ChatServerStandIn.Leave(this);
                State = ChatState.Disconnecting;
                _incoming.Clear();
                _incoming.Enqueue(() => _listener.OnChatStateChange(ChatState.Disconnecting));
                _incoming.Enqueue(Disconnected);
            }
        }

        public void Service()
        {
            while (true)
            {
                Action next;
                lock (_incoming)
                {
                    if (_incoming.Count == 0)
                        return;
                    next = _incoming.Dequeue();
                }
                next();
            }
        }

        /// <summary>Joins the channels; OnSubscribed and PublicChannels follow with the next Service. Needs CanChat (connected).</summary>
        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CanChat)
                return false;
            // messagesFromHistory is ignored and every channel reports success, unlike Photon
            // Chat, which sends up to that many earlier messages of each channel after
            // subscribing.
            ChatServerStandIn.Subscribe(this, channels);
            var results = new bool[channels.Length];
            for (var i = 0; i < results.Length; i++)
                results[i] = true;
            Deliver(() =>
            {
                foreach (var channel in channels)
                    PublicChannels[channel] = new ChatChannel(channel);
                _listener.OnSubscribed(channels, results);
            });
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CanChat)
                return false;
            ChatServerStandIn.Unsubscribe(this, channels);
            Deliver(() =>
            {
                foreach (var channel in channels)
                    PublicChannels.Remove(channel);
                _listener.OnUnsubscribed(channels);
            });
            return true;
        }

        /// <summary>Every client subscribed to the channel (this one too) gets the message as given, in OnGetMessages.</summary>
        public bool PublishMessage(string channelName, object message)
        {
            if (!CanChat)
                return false;
            ChatServerStandIn.Publish(this, channelName, message);
            return true;
        }

        /// <summary>Every connected client of the target user gets the message in OnPrivateMessage, on channel "sender:target".</summary>
        public bool SendPrivateMessage(string target, object message)
        {
            if (!CanChat)
                return false;
            ChatServerStandIn.SendPrivate(this, target, message);
            return true;
        }

        private void Disconnected()
        {
            State = ChatState.Disconnected;
            _listener.OnChatStateChange(ChatState.Disconnected);
            _listener.OnDisconnected();
        }

        internal void Deliver(Action call)
        {
            lock (_incoming)
                _incoming.Enqueue(call);
        }

        internal void DeliverMessage(string channelName, string sender, object message)
        {
            Deliver(() => _listener.OnGetMessages(channelName, new[] { sender }, new[] { message }));
        }

        internal void DeliverPrivateMessage(string sender, string target, object message)
        {
            Deliver(() => _listener.OnPrivateMessage(sender, message, sender + ":" + target));
        }

        internal void DisconnectedByServer()
        {
            lock (_incoming)
            {
                State = ChatState.Disconnecting;
                _incoming.Enqueue(Disconnected);
            }
        }
    }

    /// <summary>
    /// The in-process chat hub that ChatClient connects to in place of a chat server. It is closed
    /// until something opens it; it keeps each channel's messages; Close disconnects every client
    /// (each hears of it in its next Service) and forgets the channels.
    /// </summary>
    public static class ChatServerStandIn
    {
        private static readonly object Lock = new object();
        private static readonly List<ChatClient> Clients = new List<ChatClient>();
        private static readonly Dictionary<string, List<ChatClient>> Channels = new Dictionary<string, List<ChatClient>>();
        private static readonly Dictionary<string, List<object>> History = new Dictionary<string, List<object>>();

        public static bool IsOpen { get; private set; }

        public static void Open()
        {
            lock (Lock)
                IsOpen = true;
        }

        public static void Close()
        {
            List<ChatClient> clients;
            lock (Lock)
            {
                IsOpen = false;
                clients = new List<ChatClient>(Clients);
                Clients.Clear();
                Channels.Clear();
                History.Clear();
            }
            foreach (var client in clients)
                client.DisconnectedByServer();
        }

        internal static bool Join(ChatClient client)
        {
            lock (Lock)
            {
                if (!IsOpen)
                    return false;
                Clients.Add(client);
                return true;
            }
        }

        internal static void Leave(ChatClient client)
        {
            lock (Lock)
            {
                Clients.Remove(client);
                foreach (var subscribers in Channels.Values)
                    subscribers.Remove(client);
            }
        }

        internal static void Subscribe(ChatClient client, string[] channels)
        {
            lock (Lock)
            {
                foreach (var channel in channels)
                {
                    List<ChatClient> subscribers;
                    if (!Channels.TryGetValue(channel, out subscribers))
                        Channels[channel] = subscribers = new List<ChatClient>();
                    if (!subscribers.Contains(client))
                        subscribers.Add(client);
                }
            }
        }

        internal static void Unsubscribe(ChatClient client, string[] channels)
        {
            lock (Lock)
            {
                foreach (var channel in channels)
                {
                    List<ChatClient> subscribers;
                    if (Channels.TryGetValue(channel, out subscribers))
                        subscribers.Remove(client);
                }
            }
        }

        internal static void Publish(ChatClient sender, string channelName, object message)
        {
            List<ChatClient> subscribers;
            lock (Lock)
            {
                if (!Channels.TryGetValue(channelName, out subscribers))
                    return;
                subscribers = new List<ChatClient>(subscribers);
                if (!History.ContainsKey(channelName))
                    History[channelName] = new List<object>();
                History[channelName].Add(message);
            }
            foreach (var subscriber in subscribers)
                subscriber.DeliverMessage(channelName, sender.UserId, message);
        }

        /// <summary>The messages published on the channel since the hub opened, oldest first, as they were given.</summary>
        public static object[] Messages(string channelName)
        {
            lock (Lock)
            {
                List<object> messages;
                return History.TryGetValue(channelName, out messages) ? messages.ToArray() : new object[0];
            }
        }

        internal static void SendPrivate(ChatClient sender, string target, object message)
        {
            List<ChatClient> targets;
            lock (Lock)
                targets = Clients.FindAll(client => client.UserId == target);
            foreach (var client in targets)
                client.DeliverPrivateMessage(sender.UserId, target, message);
        }
    }
}

/*
 * Connects a Unity component to Photon Chat once the game reports loaded user data. It sends typed
 * messages both to the chat service and, as a hashed form post, to a separate chat server, and it
 * feeds received messages into the global and guild scroll views. Connection starts in
 * ChatController_UserDataReceived, which OnEnable attaches to the game's user-data event, and
 * Update must keep calling ChatClient.Service for any listener callback to run. Subscribing to a
 * channel starts a coroutine that fetches the channel's stored history from the chat server and
 * passes it through OnGetMessages, the same path live Photon messages take. The two message lists
 * are shared by these callbacks, which skip blocked users and repeated message text.
 */
using Assets.Scripts.Models;
using Assets.Dranolio.PanLog;
using ExitGames.Client.Photon.Chat;
using Newtonsoft.Json;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ChatController : MonoBehaviour, IChatClientListener
{
    /// <summary>
    /// Photon application id, passed to both Connect calls in ChatController_UserDataReceived.
    /// </summary>
    public string ChatAppId;
    /// <summary>
    /// Must hold at least one entry, because ChatController_UserDataReceived reads index 0.
    /// </summary>
    public string[] ChannelsToJoinOnConnect;
    /// <summary>
    /// OnEnable sets this to zero each time, so a value entered in the inspector does not survive
    /// enabling.
    /// </summary>
    public int HistoryLengthToFetch;
    public UIInput InputField;
    public UIInput GuildChatInputField;
    public UISprite InputFieldBackgroundSprite;
    public UILabel InputFieldMutedLabel;
    public ChatScrollView ChatScrollView;
    public GuildChatScrollView GuildChatScrollView;
    public ChatClient ChatClient;

    private LegendaryTeam _lt;
    /// <summary>
    /// Global-channel messages with the newest at index 0, also used to drop incoming messages
    /// whose text is already listed.
    /// </summary>
    private List<ChatMessage> _chatMessages;
    /// <summary>
    /// Guild-channel messages with the newest first; ReturnGuildChatList hands out this same list,
    /// not a copy.
    /// </summary>
    private List<ChatMessage> _guildChatMessages;
    private Dictionary<string, string> _profanityWords;

    /// <summary>
    /// Working copy of the outgoing text, which SendChatMessage fills, filters and then clears
    /// after publishing.
    /// </summary>
    private string _inputLine = string.Empty;
    private ChatChannel _selectedChannel;
    private string _selectedChannelName;
    private int _selectedChannelIndex;

    /// <summary>
    /// Text looked for in the STATUS response header, marking a channel that has no stored history
    /// on the chat server.
    /// </summary>
    private readonly string _noMessageError = "Channel History does not exist";
    private readonly PanLog _log = new PanLog("ChatController", DebugLevels.Error);

    /// <summary>
    /// Raised from OnConnected after both scroll views are cleared, on the first connect as well as
    /// on later ones.
    /// </summary>
    public event Action ReconnectedToChat;

    public string UserName { get; set; }

    public string UserID { get; set; }
    
    private void OnEnable()
    {
        HistoryLengthToFetch = 0;
        _lt = LegendaryTeam.Instance;
        _lt.Game.UserDataReceived += ChatController_UserDataReceived;
        // Sorts the shared profanity list in place, longest entry first, so every user of
        // ChatProfanityFilter.ProfanityList sees that order.
        ChatProfanityFilter.ProfanityList.Sort((a, b) => b.Length.CompareTo(a.Length));
        ChatScrollView.Reset();
    }

	void Awake()
	{
		// Runs once for the object's lifetime, unlike the setup in OnEnable, which repeats on
		// every enable.
		GuildChatScrollView.DraggablePanel.momentumAmount = 35f;
	}

    private void ChatController_UserDataReceived(bool isSuccessful, string userID)
    {
        // A failed load leaves ChatClient as it was (null if it was never set), so Update,
        // OnDisable and OnApplicationQuit skip their client calls.
        if (!isSuccessful)
        {
            return;
        }

        // Each successful load starts with empty lists, so messages from an earlier session are
        // not carried over.
        _profanityWords = new Dictionary<string, string>();
        _chatMessages = new List<ChatMessage>();
        _guildChatMessages = new List<ChatMessage>();

        // The scroll view is initialized only once, with the list that exists at that moment.
        if (!ChatScrollView.IsInitialized)
        {
            ChatScrollView.Initialize(_chatMessages);
        }

        UserName = _lt.UserData.Name;
        UserID = _lt.UserData.UserId;
        // The controller registers itself as the listener, so the Photon callbacks below run on
        // this object during Service.
        ChatClient = new ChatClient(this);
        _log.Write("Chat state on OnEnable: " + ChatClient.State);
        // Fallback connect: 0.6 seconds later, connect again only if the client still reports
        // Disconnected after the immediate Connect below.
        _lt.DoAfterGivenTime(0.6f, () =>
        {
            if (ChatClient.State == ChatState.Disconnected)
            {
                _log.Write("OnEnable Connecting");
                ChatClient.Connect(ChatAppId, "1.0", new AuthenticationValues(UserID));
            }
        });
        _selectedChannelName = ChannelsToJoinOnConnect[0];
        // Uses app version "1.0" and the player's user id as the Photon authentication user id.
        ChatClient.Connect(ChatAppId, "1.0", new AuthenticationValues(UserID));
    }
    private void OnDisable()
    {
        _log.Write("On Disable, disconnect");
        // Detaching the handler stops a disabled controller from creating a new client when user
        // data arrives again.
        _lt.Game.UserDataReceived -= ChatController_UserDataReceived;
        if (ChatClient != null)
        {
            ChatClient.Disconnect();
        }

        // The view reset waits until after the next fixed update, scheduled through _lt.
        _lt.DoAfterFixedUpdate(() =>
            {
                ChatScrollView.Reset();
            });
    }

    private void Update()
    {
        if (ChatClient != null)
        {
            // Service pumps the Photon connection, and the IChatClientListener callbacks in this
            // class are dispatched from inside this call.
            ChatClient.Service();
        }
    }
    public void OnApplicationQuit()
    {
        if (ChatClient != null)
        {
            ChatClient.Disconnect();
        }
    }
    /// <summary>
    /// Any name containing "GlobalChat" reads InputField and the player's guild id reads
    /// GuildChatInputField; for any other name, whatever _inputLine already holds is sent.
    /// </summary>
    public void SendChatMessage(string selectedChannelName)
    {
        if (selectedChannelName.Contains("GlobalChat"))
        {
            _inputLine = InputField.value;
        }
        else if (selectedChannelName == _lt.UserData.GuildInfo.GuildID)
        {
            _inputLine = GuildChatInputField.value;
        }
        // Profanity is filtered before backslashes are stripped, and text that ends up empty is
        // not sent, e.g. an input of only "\" returns here.
        _inputLine = ChatProfanityFilter.CheckAndReplaceProfanityWordByWord(_inputLine);
        _inputLine = _inputLine.Replace("\\", string.Empty);

        if (string.IsNullOrEmpty(_inputLine))
        {
            return;
        }

        // GuildName falls back to empty when there is no guild profile and PlatformUserID to empty
        // when null, so each form field below gets a string.
        var chatMessage = new ChatMessage()
        {
            MessageContent = _inputLine,
            ChannelName = selectedChannelName,
            GuildName = LegendaryTeam.Instance.GuildController.GuildProfile != null ? LegendaryTeam.Instance.GuildController.GuildProfile.Name : string.Empty,
            UserName = _lt.UserData.Name,
            UserId = _lt.UserData.UserId,
            PlatformUserID = _lt.UserData.PlatformUserID ?? string.Empty,
            League = _lt.UserData.PvpData.League,
            Rank = _lt.UserData.PvpData.Rank,
            SentOn = DateTime.Now
        };
        // Storing the message on the chat server runs as a coroutine that only logs failures, so
        // the Photon publish below happens whether or not that post succeeds.
        StartCoroutine("SendChatObjectToLTDatabese", chatMessage);
        ChatClient.PublishMessage(selectedChannelName, chatMessage.Serialize());
        _inputLine = string.Empty;
    }

    private IEnumerator SendChatObjectToLTDatabese(ChatMessage chatMessage)
    {
        // The request hash is SHA-256 over a fixed prefix, the channel name and the request id,
        // then Base64-encoded; the request id is the current UTC tick count as decimal text, so
        // each request gets a different hash.
        SHA256 hash = SHA256.Create();
        UTF8Encoding encoding = new UTF8Encoding();
        var requestID = DateTime.UtcNow.Ticks.ToString();
        var tobeHashed = "CHAT_HASH_SECRET" + chatMessage.ChannelName + requestID;
        var hashedSecret = Convert.ToBase64String(hash.ComputeHash(encoding.GetBytes(tobeHashed)));

        WWWForm f = new WWWForm();
        f.AddField("Hash", hashedSecret);
        f.AddField("RequestID", requestID);
        f.AddField("MessageContent", chatMessage.MessageContent);
        f.AddField("ChannelName", chatMessage.ChannelName);
        f.AddField("GuildName", chatMessage.GuildName);
        f.AddField("UserName", chatMessage.UserName);
        f.AddField("UserID", chatMessage.UserId);
        f.AddField("PlatformUserID", chatMessage.PlatformUserID);
        f.AddField("League", chatMessage.League.ToString());
        f.AddField("Rank", (int)chatMessage.Rank);
        // SentOn is converted to UTC and written with milliseconds and a literal Z suffix.
        f.AddField("SentOn", chatMessage.SentOn.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));

        // The server base URL is chosen by the current client environment, and the using block
        // disposes the WWW after the response is checked.
        using (WWW www = new WWW(LegendaryTeam.Instance.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].ChatServerUrl + Constants.ChatServerSendPath , f))
        {
            yield return www;
            // A failed post is only logged and is not retried.
            if (!String.IsNullOrEmpty(www.error))
            {
                _log.Error("Writing Message To LegendaryTeam Database Failed!");
                _log.Error(www.error);
            }
        }
    }


    /// <summary>
    /// Takes any subscribed channel name, including the global one, because OnSubscribed starts
    /// this fetch for every channel it receives.
    /// </summary>
    private IEnumerator GetChatObjectsFromLTDatabase(string guildChannel)
    {
        var chk = guildChannel;
        WWW www = null;
        string chatMessageList = string.Empty;
        // Looking up a channel that is not in PublicChannels throws; the catch leaves www null, so
        // nothing is fetched or parsed.
        try
        {
            _log.Warning("Channel name at chat controller: " + LegendaryTeam.Instance.ChatController.ChatClient.PublicChannels[chk].Name);

            www = new WWW(LegendaryTeam.Instance.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].ChatServerUrl +
                 Constants.ChatServerReceivePath + "?ChannelName=" + LegendaryTeam.Instance.ChatController.ChatClient.PublicChannels[chk].Name);
            _log.Warning("GetChatObjectsFromLTDatabase: ChannelName: " + chk, string.Empty);
        }
        catch (Exception)
        {
            _log.Warning("GetChatObjectsFromLTDatabase:" + chk + " not exist in PublicChannels.");
        }
        if(www != null)
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                _log.Error("Getting chat object from LegendaryTeam Database Failed!");
                _log.Error(www.error);
            }
        }
        // When the response has an error and its STATUS header contains _noMessageError, the
        // channel is subscribed to again, which calls OnSubscribed and starts this fetch once
        // more.
        if (www != null && !String.IsNullOrEmpty(www.error) && www.responseHeaders["STATUS"].IndexOf(_noMessageError) != -1)
        {
            if (www.error != null) _log.Error("Error on GetChatObjectsFromLTDatabase : www.error != null reason: " + www.error);
            if (www.responseHeaders["STATUS"] != null) _log.Error("Error on GetChatObjectsFromLTDatabase: www.responseHeaders[STATUS] != null" + www.responseHeaders["STATUS"]);
            _log.Error("This is a new channel! Please subscribe to the new channel.");
            SubscribeToChannel(chk);
        }
        else if (www != null)
        {
            _log.Warning("GetChatObjectsFromLTDatabase: www != null");
            // Any other response has its body read as the message list.
            chatMessageList = www.text;
            if (!string.IsNullOrEmpty(chatMessageList))
            {
                // The body is expected to be an object with a "messages" array; an empty object or
                // one without that key yields no messages.
                var chatObjects = JSONObject.Parse(chatMessageList);
                if (chatObjects == null || chatObjects.Length == 0)
                {
                    yield break;
                }

                JSONArray chatObjectArray = null;
                if ((chatObjects.TryGetValue("messages", out chatObjectArray)))
                {
                    int chatObjArrayLength = chatObjectArray.Length;
                    object[] messages = new object[chatObjArrayLength];
                    var messageArrayIndex = 0;
                    foreach (var chatObject in chatObjectArray)
                    {
                        var chatMessage = new ChatMessage();

                        JSONObject chatMessageJSONObject = chatObject.Obj;
                        // Each array item is rebuilt into a ChatMessage and serialized, so stored
                        // history reaches OnGetMessages in the same byte form as live Photon
                        // messages.
                        chatMessage.Channel = (int)chatMessageJSONObject["Channel"].Numb;
                        chatMessage.ChannelName = (string)chatMessageJSONObject["ChannelName"].Str;
                        chatMessage.Rank = (byte)(int)chatMessageJSONObject["Rank"].Numb;
                        chatMessage.League = (Leagues)(int)chatMessageJSONObject["League"].Numb;
                        chatMessage.MessageContent = (string)chatMessageJSONObject["MessageContent"].Str;
                        chatMessage.PlatformUserID = (string)chatMessageJSONObject["PlatformUserID"].Str;
                        chatMessage.GuildName = (string)chatMessageJSONObject["GuildName"].Str;
                        var timeString = (string)chatMessageJSONObject["SentOn"].Str;
                        DateTime time;
                        // If SentOn fails to parse, TryParse leaves time at DateTime.MinValue, and
                        // that value is stored.
                        var isParsed = DateTime.TryParse(timeString, out time);
                        chatMessage.SentOn = time;
                        chatMessage.UserId = (string)chatMessageJSONObject["UserID"].Str;
                        chatMessage.UserName = (string)chatMessageJSONObject["UserName"].Str;
                        messages[messageArrayIndex] = chatMessage.Serialize();
                        messageArrayIndex++;
                    }
                    _log.Warning("Get messages from channel name: " + chk);
                    // Passes null for senders, which OnGetMessages does not read.
                    OnGetMessages(chk, null, messages);
                }
            }
        }
    }

    #region IChatClientListener
    /// <summary>
    /// Photon debug output is ignored.
    /// </summary>
    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
    }

    public void OnDisconnected()
    {
        _log.Warning("Disconnected from chat");
    }

    public void OnConnected()
    {
        _log.Write("Connected to chat");

        // The global channel name is "GlobalChat" followed by the client environment value, and it
        // is subscribed to only if it is not already in PublicChannels.
        if (!ChatClient.PublicChannels.ContainsKey("GlobalChat" + ClientEnvironmentController.Instance.ClientEnvironment))
        {
            _log.Warning("Subscribing to GlobalChat" + ClientEnvironmentController.Instance.ClientEnvironment);
            SubscribeToChannel("GlobalChat" + ClientEnvironmentController.Instance.ClientEnvironment);
        }
        else
        {
            _log.Warning("Already Contains global chat");
        }

        // Both views are cleared on every connect before the subscription fetches fill them again.
        ChatScrollView.ClearData();
        GuildChatScrollView.ClearData();
        FireReconnectedToChat();
    }

    public void OnChatStateChange(ChatState state)
    {
        _log.Write("Chat state changed to: " + state);
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        // Messages that arrive before user data is loaded are dropped.
        if(_lt == null || _lt.UserData == null)
        {
            return;
        }

        _log.Write("Got message" + messages.Length);

        var tempList = new List<ChatMessage>();
        var globalList = new List<ChatMessage>();
        if (messages.Length != 0)
        {
            for (var i = 0; i < messages.Length; i++)
            {
                // Each payload must be a byte array in the form produced by ChatMessage.Serialize,
                // or the cast fails.
                var tempChatMessage = new ChatMessage(new ByteStream((byte[])messages[i]));
            
                // Messages from users in the player's block list are skipped.
                if(!_lt.UserData.BlockList.Contains(tempChatMessage.UserId))
                {
                    // A channel counts as the guild channel only when its name exactly equals the
                    // player's guild id; every other channel goes to the global list.
                    if (channelName == _lt.UserData.GuildInfo.GuildID)
                    {
                        // Repeats are detected by message text alone, so the same words from a
                        // second sender are also dropped; inserting at 0 keeps the newest first,
                        // so a batch a, b, c ends up as c, b, a at the front.
                        if (_guildChatMessages.Find(m => m.MessageContent == tempChatMessage.MessageContent) == null)
                        {
                            _guildChatMessages.Insert(0, tempChatMessage);
                            tempList.Insert(0, tempChatMessage);
                        }
                    }
                    else if (_chatMessages.Find(m => m.MessageContent == tempChatMessage.MessageContent) == null)
                    {
                        // The global channel's messages go to the main menu's chat list.
                        _chatMessages.Insert(0, tempChatMessage);
                        globalList.Insert(0, tempChatMessage);
                    }
                }
            }
        }

         // View updates wait until after the next fixed update, and they receive only this batch's
         // new messages.
         _lt.DoAfterFixedUpdate(() =>
            {
                GuildChatScrollView.UpdateData(tempList);
                ChatScrollView.UpdateData(globalList);
                ChatScrollView.Reset();
                // The guild view is reset only while the left slide box is active and the player
                // has a guild id.
                if (_lt.MainMenuLeftSlideBoxController.gameObject.activeInHierarchy && _lt.UserData.GuildInfo != null && !string.IsNullOrEmpty(_lt.UserData.GuildInfo.GuildID))
                {
                    GuildChatScrollView.Reset();
                    _log.Error("Chat Controller, GuildChatScrollView reset");
                }
            });
    }

    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        _log.Write("Private Message");
    }

    /// <summary>
    /// The results flags are ignored, and every listed channel gets a history fetch.
    /// </summary>
    public void OnSubscribed(string[] channels, bool[] results)
    {
        _log.Warning("Subscribed To: ");
        foreach (var channel in channels)
        {
            StartCoroutine("GetChatObjectsFromLTDatabase", channel);
            _log.Warning(channel);
        }
    }

    public void OnUnsubscribed(string[] channels)
    {
        _log.Warning("Unsubscribed from: ");
        foreach (var channel in channels)
        {
            _log.Warning(channel); 
        }
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        _log.Warning("Status Update");
    }
    #endregion

    /// <summary>
    /// Logs each field of a message as a separate warning line.
    /// </summary>
    private void DebugPrint(ChatMessage chatMessage)
    {
        _log.Warning("UserName: " + chatMessage.UserName);
        _log.Warning("GuildName: " + chatMessage.GuildName);
        _log.Warning("League: " + chatMessage.League);
        _log.Warning("MessageContent: " + chatMessage.MessageContent);
        _log.Warning("PlatformUserID: " + chatMessage.PlatformUserID);
        _log.Warning("SentOn: " + chatMessage.SentOn);
        _log.Warning("ChannelName: " + chatMessage.ChannelName);
        _log.Warning("Rank: " + chatMessage.Rank);
        _log.Warning("UserID: " + chatMessage.UserId);
    }

    /// <summary>
    /// Clears only the global scroll view; the message lists and the connection stay as they are.
    /// </summary>
    public void LogOut()
    {
       ChatScrollView.ClearData();
    }

    /// <summary>
    /// Subscribes with a history length of 0, so past messages come from the chat-server fetch in
    /// OnSubscribed rather than from Photon.
    /// </summary>
    public void SubscribeToChannel(string channelName)
    {
        ChatClient.Subscribe(new string[] { channelName }, 0);
    }
    public void UnsubscribeFromChannel(string channelName)
    {
        ChatClient.Unsubscribe(new string[] { channelName });
    }

    public void FireReconnectedToChat()
    {
        if (ReconnectedToChat != null)
        {
            ReconnectedToChat();
        }
    }

    /// <summary>
    /// Returns the player's IsMuted flag unchanged.
    /// </summary>
    public bool CheckIfMuted()
    {
        if(!_lt.UserData.IsMuted)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only the global InputField is disabled and dimmed to 0.6 alpha; GuildChatInputField is left
    /// as it is.
    /// </summary>
    public void MuteInputField()
    {
        InputFieldMutedLabel.text = "Your account has been muted until: " + _lt.UserData.MutedUntilDate;
        InputFieldBackgroundSprite.alpha = 0.6f;
        InputField.enabled = false;
        InputFieldMutedLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Restores full alpha, empties the label text and enables InputField again.
    /// </summary>
    public void UnmuteInputField()
    {
        InputFieldMutedLabel.text = string.Empty;
        InputFieldBackgroundSprite.alpha = 1f;
        InputField.enabled = true;
        InputFieldMutedLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Empties the list in place, so a reference taken from ReturnGuildChatList also sees it empty.
    /// </summary>
    public void ClearGuildChatList()
    {
        _guildChatMessages.Clear();
    }

    public List<ChatMessage> ReturnGuildChatList()
    {
        return _guildChatMessages;
    }
}

// The start's main level, social-guild-arena area: the guild window with its tabs and panes, chat, inbox, gifts, activity feed, profiles, arena and rankings.
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Assets.Scripts.GUI.Window;
using Assets.Scripts.Models;
using ExitGames.Client.Photon.Chat;
using LegendaryLibrary;
using Newtonsoft.Json;
using UnityEngine;

public static partial class Program
{
    static partial void BuildSocial(LegendaryTeam lt)
    {
        ServeChatHistory();
        var chat = lt.ChatController;
        chat.ChatAppId = "chat";
        chat.ChannelsToJoinOnConnect = new[] { "GlobalChat" + Environment };

        // The guild window: the guild's panes under it, one tab of its strip for each pane.
        var guild = lt.GuildController;
        var guildWindow = guild.GuildWindowsTransform;
        AddWindow(WindowIdentifiers.Guild, guildWindow);
        AddWindow(WindowIdentifiers.Window_GuildProfile_EditSettings, guild.GuildSettings.transform);
        AddWindow(WindowIdentifiers.Profile, lt.ProfileController.transform);
        AddWindow(WindowIdentifiers.OthersProfile_FixedPoint, lt.OthersProfile.transform);
        Button<Button_MainMenu_GuildButton>(lt.MainMenuController.transform);
        var panes = new Component[] { guild.GuildMainWindowController, guild.GuildListWindowController, guild.GuildChatWindow, guild.WaitingForApprovalListListWindow, guild.GuildPlayerListWindow, guild.GuildActivitiesWindow };
        foreach (var part in panes.Concat(new Component[] { guild.GuildTabController, guild.FlagCustomizationController, guild.LabelCommonGuildTitle, guild.LabelCommonNoObjectTitle }))
            part.transform.parent = guildWindow;
        foreach (var pane in panes)
        {
            var tab = Tappable<PanTabObject>(guild.GuildTabController.transform);
            tab.TabObjectTransform = pane.transform;
            guild.GuildTabController.TabObjects.Add(tab);
            pane.gameObject.SetActive(false);
        }

        var list = guild.GuildListWindowController;
        On<Button_Guild_CreateGuildWindowOpen>(list.GuildListWindow.CreateGuildButton);
        On<Button_Guild_GuildList_Search>(list.GuildListWindow.SearchButton);
        On<Button_Guild_CreateGuild>(list.CreateGuildWindow.CreateGuildButton);

        var profile = guild.GuildMainWindowController.GuildProfileWindow;
        var join = Button<Button_GuildProfile_JoinGuild>(profile.transform);
        profile.LabelJoinOrSendRequestToGuild.transform.parent = join.transform;
        On<Button_GuildProfile_LeaveGuild>(profile.LeaveGuildButton);
        foreach (var members in new[] { profile.GuildProfileScrollView.ScrollViewItemPrefab, guild.GuildPlayerListWindow.GuildPlayerListScrollView.ScrollViewItemPrefab })
        {
            var row = members.GetComponent<GuildProfilePlayerScrollViewItem>();
            On<Button_GuildProfile_KickFromGuild>(row.KickButtonTransform);
            On<Button_GuildProfile_SetAsModerator>(row.ChangePlayerGuildRankButtonTransform);
            row.SupportButtonTransform.parent = row.SupportTransform;
            On<Button_GuildProfile_SendGiftToUser>(row.SupportButtonTransform);
        }
        chat.GuildChatInputField = guild.GuildChatWindow.GuildChatInputField;
        chat.GuildChatScrollView.transform.parent = guild.GuildChatWindow.transform;
        Button<Button_GuildChat_Send_Message>(guild.GuildChatWindow.transform);
    }

    // A child window of the level, shut until opened.
    static void AddWindow(WindowIdentifiers identifier, Transform window)
    {
        var windows = Get<WindowController>();
        windows.WindowsData = windows.WindowsData.Concat(new[] { new WindowData { WindowIdentifier = identifier, WindowTransform = window, ChildLevel = 1 } }).ToArray();
    }

    // A part that takes taps (its sprite and collider), its fields filled.
    static T Tappable<T>(Transform parent) where T : Component
    {
        var node = Node(typeof(T).Name, parent);
        node.AddComponent<UISprite>();
        node.AddComponent<BoxCollider>();
        var part = node.AddComponent<T>();
        Fill(part, 1);
        return part;
    }

    // A button's script on a widget of the scene (its sprite and collider).
    static T On<T>(Component widget) where T : Component
    {
        if (widget.GetComponent<UIWidget>() == null) widget.gameObject.AddComponent<UISprite>();
        return widget.gameObject.AddComponent<T>();
    }

    static HttpListener _chatHistory;

    // The chat server that urladresses' ChatServerUrl names (http://localhost:8642, beside the file
    // server): a channel's history is the messages the chat hub holds for it, in the JSON that
    // ChatController reads; a message sent to it is already on its channel.
    static void ServeChatHistory()
    {
        if (_chatHistory != null) return;
        _chatHistory = new HttpListener();
        _chatHistory.Prefixes.Add("http://localhost:8642/message/");
        try { _chatHistory.Start(); }
        catch (HttpListenerException) { return; } // another start on this machine serves it
        Task.Run(() =>
        {
            while (true)
            {
                var context = _chatHistory.GetContext();
                var messages = ChatServerStandIn.Messages(context.Request.QueryString["ChannelName"] ?? "").Select(message => new ChatMessage(new ByteStream((byte[])message))).Select(message => new
                {
                    message.Channel, message.ChannelName, message.Rank, League = (int)message.League, message.MessageContent, message.PlatformUserID,
                    message.GuildName, SentOn = message.SentOn.ToString("o"), UserID = message.UserId, message.UserName
                });
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { messages })));
                context.Response.Close();
            }
        });
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Scripts.ConnectionHelper;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.GameData;
using LegendaryServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The part of the game's scene the social jobs reach, built as Unity loads a scene: each
/// controller on its own object, its widget fields holding widgets of their own (with a collider,
/// as NGUI buttons have), its fields of another controller pointing at the one built; nothing
/// wakes until Wake. Then a user of the server stand-in logs in through PhotonGameClient.
/// </summary>
static class SocialScene
{
    public const string Master = "localhost:5055", Game = "localhost:5056";
    static readonly Dictionary<Type, Component> Built = new Dictionary<Type, Component>();
    static GameObject Root;

    public static T Get<T>() where T : Component { return (T)Built[typeof(T)]; }
    public static LegendaryTeam LT { get { return LegendaryTeam.Instance; } }

    public static void Build(params Type[] types)
    {
        Console.SetOut(new System.IO.StreamWriter("/tmp/socialwork/log.txt") { AutoFlush = true }); // DEBUG
        EngineHost.Reset();
        Built.Clear();
        Root = new GameObject("Scene");
        Root.SetActive(false);
        var settings = (GameSettings)RuntimeHelpers.GetUninitializedObject(typeof(GameSettings));
        settings.GameServerConstants = (GameServerConstants)RuntimeHelpers.GetUninitializedObject(typeof(GameServerConstants));
        settings.GameServerConstants.GuildCreateFee = 100;
        settings.GameServerConstants.MaxNumberOfGuildMembers = 30;
        settings.GameServerConstants.MaxEnergy = 50;
        ServerHost.Start(Master, Game, new GameData { Settings = settings });
        var bundles = new GameObject("PanAssetBundle") { tag = "PanAssetBundle" };
        bundles.transform.parent = Root.transform;
        Built[typeof(Assets.Dranolio.PanAssetBundle.PanAssetBundle)] = bundles.AddComponent<Assets.Dranolio.PanAssetBundle.PanAssetBundle>();
        Wire(Built[typeof(AssetBundleController)] = bundles.AddComponent<AssetBundleController>(), 0);
        var all = new[] { typeof(LegendaryTeam), typeof(ClientEnvironmentController), typeof(PhotonGameClient), typeof(LevelSelectionController),
            typeof(CommonUIController), typeof(InformationScreenController), typeof(WindowController), typeof(ConnectionHelper), typeof(LoadingController), typeof(ProfileController) }.Concat(types).ToList();
        foreach (var type in all) Make(type, Root.transform).gameObject.SetActive(type != typeof(LevelSelectionController) && type != typeof(ProfileController));
        var camera = new GameObject("UI Root");
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        foreach (var type in all) Wire(Built[type], type == typeof(LegendaryTeam) ? 0 : 3);
        Windows();
        if (Built.ContainsKey(typeof(ChatController))) Get<ChatController>().ChannelsToJoinOnConnect = new[] { "GlobalChatLive" };
        ExitGames.Client.Photon.Chat.ChatServerStandIn.Open();
    }

    static Component Make(Type type, Transform parent, bool register = true)
    {
        var gameObject = new GameObject(type.Name);
        gameObject.SetActive(false);
        if (parent != null) gameObject.transform.parent = parent;
        var component = gameObject.AddComponent(type);
        if (register) Built[type] = component;
        return component;
    }

    /// <summary>Fills a list the scene holds (tabs, slots) with count wired objects of its own.</summary>
    public static void Fill<T>(List<T> list, int count, Component owner) where T : Component
    {
        for (var i = 0; i < count; i++)
        {
            var item = (T)Make(typeof(T), owner.transform, false);
            Wire(item, 1);
            item.gameObject.SetActive(true);
            list.Add(item);
        }
    }

    static void Wire(Component owner, int depth)
    {
        for (var type = owner.GetType(); type.Assembly == typeof(LegendaryTeam).Assembly; type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var fieldType = field.FieldType;
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.GetValue(owner) as UnityEngine.Object != null) continue;
                if (fieldType == typeof(GameObject)) field.SetValue(owner, Widget(owner, field.Name, null).gameObject);
                else if (fieldType == typeof(Transform)) field.SetValue(owner, Widget(owner, field.Name, null).transform);
                else if (!typeof(Component).IsAssignableFrom(fieldType) || fieldType.IsAbstract || fieldType.ContainsGenericParameters) continue;
                else if (fieldType.Assembly != typeof(LegendaryTeam).Assembly) field.SetValue(owner, Widget(owner, field.Name, fieldType));
                else
                {
                    var built = Built.Values.FirstOrDefault(fieldType.IsInstanceOfType);
                    if (built == null && depth > 0) Wire(built = Make(fieldType, owner.transform), depth - 1);
                    if (built != null) field.SetValue(owner, built);
                }
            }
    }

    static Component Widget(Component owner, string name, Type type)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = owner.transform;
        gameObject.AddComponent<BoxCollider>();
        return type == null ? gameObject.transform : gameObject.AddComponent(type);
    }

    /// <summary>Shows a window of the scene: it and the objects above it become active.</summary>
    public static void Open(Component window)
    {
        for (var transform = window.transform; transform != null; transform = transform.parent) transform.gameObject.SetActive(true);
    }

    /// <summary>A tap on a button of the scene that has the given handler.</summary>
    public static void Click<T>() where T : Component
    {
        UICamera.Click(new GameObject(typeof(T).Name, typeof(T)));
        EngineHost.Step();
    }

    /// <summary>Registers the windows the jobs open with WindowController, as its WindowsData list in the scene.</summary>
    public static void Windows(params (WindowIdentifiers id, Component window)[] windows)
    {
        Get<WindowController>().WindowsData = windows.Select(w => new WindowData { WindowIdentifier = w.id, WindowTransform = w.window.transform }).ToArray();
    }

    /// <summary>Wakes the scene and logs a new user of the server in, as the game does after the master server.</summary>
    public static ServerUser Wake(string name)
    {
        Root.SetActive(true);
        EngineHost.Step();
        var user = ServerHost.Users.Create(name, PlatformTypes.StandAlone);
        user.Secret = "secret";
        user.Data.Gold = 1000;
        LT.LoginId = user.Id;
        LT.Secret = user.Secret;
        PhotonGameClient.Instance.Initialize(user.Id, Game);
        Assert.True(EngineHost.RunUntil(() => LT.UserData != null, 300));
        EngineHost.Run(30);
        return user;
    }
}

[Collection("Engine")]
public class SocialTests
{
    [Fact]
    public void CreatedGuildIsFoundInTheGuildList()
    {
        SocialScene.Build(typeof(GuildController), typeof(ChatController));
        var guild = SocialScene.Get<GuildController>();
        SocialScene.Fill(guild.GuildTabController.TabObjects, 6, guild);
        SocialScene.Wake("alice");
        SocialScene.Open(guild.FlagCustomizationController.Window_EditFlag);
        var list = guild.GuildListWindowController.GuildListWindow;
        SocialScene.Open(list);
        SocialScene.Click<Button_Guild_CreateGuildWindowOpen>();
        var create = guild.GuildListWindowController.CreateGuildWindow;
        create.GuildNameInput.value = "Knights";
        create.GuildDescriptionInput.value = "We ride";
        create.TooglePublicGuild.value = true;
        SocialScene.Click<Button_Guild_CreateGuild>();
        Assert.True(EngineHost.RunUntil(() => guild.GuildProfile != null, 600));
        Assert.Equal("Knights", SocialScene.LT.UserData.GuildInfo.GuildName);
        Assert.Equal(900, SocialScene.LT.UserData.Gold);

        guild.GuildListWindowController.OpenWindow(GuildListWindows.GuildList);
        list.GuildNameInput.value = "Knig";
        SocialScene.Click<Button_Guild_GuildList_Search>();
        Assert.True(EngineHost.RunUntil(() => list.GuildSummaries.Any(g => g.Name == "Knights"), 300));
    }
}

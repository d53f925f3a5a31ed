using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Dranolio.PanAssetBundle;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GearTests
{
    private const string GameAddress = "localhost:5156";

    /// <summary>
    /// The boot scene's objects with their real components, the game's data files read as
    /// GameLoader reads them, and the client logged in on the game server stand-in as a user
    /// that the server keeps with the given set-up.
    /// </summary>
    private static LegendaryTeam Boot(System.Action<ServerUser, GameData> setUp, [CallerFilePath] string here = null)
    {
        EngineHost.Reset();
        Made.Clear();
        var log = new StreamWriter("/tmp/gear-log.txt") { AutoFlush = true }; System.Console.SetOut(log);
        var files = Path.Combine(Path.GetDirectoryName(here), "../002_Assets/FileServer/legendary_LiveServer/1/");
        var data = new GameData
        {
            Settings = new GameSettings(new ByteStream(File.ReadAllBytes(files + "gamesettings.bytes"), true)),
            Items = Item.DeserializeDictionary(new ByteStream(File.ReadAllBytes(files + "items.bytes"), true))
        };
        ServerHost.Start("localhost:5155", GameAddress, data);
        var user = ServerHost.Users.Create("Gear", PlatformTypes.Guest);
        user.Secret = "secret";
        setUp(user, data);

        var scene = new GameObject("Scene");
        scene.SetActive(false);
        var bundles = Child<PanAssetBundle>(scene).gameObject;
        bundles.tag = "PanAssetBundle";
        Fill(Made[typeof(AssetBundleController)] = bundles.AddComponent<AssetBundleController>(), true);
        Child<ClientEnvironmentController>(scene);
        var lt = Child<LegendaryTeam>(scene);
        var client = Child<PhotonGameClient>(scene);
        Child<LoadingController>(scene);
        Child<Assets.Scripts.ConnectionHelper.ConnectionHelper>(scene);
        Child<UICamera>(scene);
        Child<CommonUIController>(scene).EnergyPanelController.AddButton.gameObject.AddComponent<BoxCollider>();
        scene.SetActive(true);
        EngineHost.Step();

        lt.Items = data.Items;
        lt.GameServerConstants = data.Settings.GameServerConstants;
        lt.LoginId = user.Id;
        lt.Secret = user.Secret;
        client.Initialize(user.Id, GameAddress);
        Assert.True(EngineHost.RunUntil(() => lt.UserData != null, 100));
        return lt;
    }

    private static readonly Dictionary<System.Type, Component> Made = new Dictionary<System.Type, Component>();

    /// <summary>
    /// The scene's one object with the game's component T, active, under the parent, with its
    /// inspector fields filled as the scene fills them: each engine or NGUI field gets an object of
    /// its own (woken before its owner, as Spine and NGUI children are ready first), and each field
    /// of the game's own type gets the scene's one of that type, left inactive until it is asked for.
    /// </summary>
    private static T Child<T>(GameObject parent) where T : Component { return (T)Make(parent, typeof(T), true); }

    private static Component Make(GameObject parent, System.Type type, bool asked)
    {
        bool own = type.Assembly == typeof(LegendaryTeam).Assembly;
        Component component;
        if (!own || !Made.TryGetValue(type, out component))
        {
            var child = new GameObject(type.Name);
            child.SetActive(false);
            component = type == typeof(Transform) ? child.transform : child.AddComponent(type);
            if (own) Made[type] = component;
            Fill(component, false);
            if (!own) child.SetActive(true);
            child.transform.parent = parent.transform;
        }
        if (asked)
        {
            Fill(component, true);
            component.gameObject.SetActive(true);
        }
        return component;
    }

    private static void Fill(Component component, bool fillOwn)
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var value = field.GetValue(component);
            if ((value != null && !value.Equals(null)) || field.FieldType.IsAbstract) continue;
            if (field.FieldType == typeof(GameObject) || field.FieldType == typeof(Transform))
            {
                var made = Make(component.gameObject, typeof(Transform), false);
                if (field.Name.Contains("Button")) made.gameObject.AddComponent<BoxCollider>();
                field.SetValue(component, field.FieldType == typeof(Transform) ? (object)made : made.gameObject);
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType) && (fillOwn || field.FieldType.Assembly != typeof(LegendaryTeam).Assembly))
                field.SetValue(component, Make(component.gameObject, field.FieldType, false));
        }
    }

    [Fact]
    public void EquippingAnItemAndSwappingItBack()
    {
        var lt = Boot((user, data) => {
            foreach (var c in data.Settings.Characters) System.Console.WriteLine("char " + c.Key + " " + c.Value.Name + " price " + c.Value.Price.Gold + "/" + c.Value.Price.Credit);
            foreach (var i in data.Items) System.Console.WriteLine("item " + i.Key + " " + i.Value.Name + " " + i.Value.CharacterType + " " + i.Value.ItemType + " " + i.Value.ItemClass + " " + i.Value.Price.Gold + "/" + i.Value.Price.Credit);
            var k = data.Settings.GameServerConstants; foreach (var f in k.GetType().GetProperties()) System.Console.WriteLine("const " + f.Name + " = " + f.GetValue(k));
        });
    }
}

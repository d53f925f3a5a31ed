using System.Linq;
using System.Reflection;
using Assets.Dranolio.PanAssetBundle;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OnlineTests
{
    private const string MasterAddress = "localhost:5255";

    /// <summary>
    /// Adds T on a new object under parent, and gives each unset public field that holds an engine
    /// or NGUI object (label, input, transform...) a child object of its own, as the scene wires them.
    /// </summary>
    private static T Add<T>(Transform parent, params System.Type[] alongside) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.parent = parent;
        foreach (var type in alongside) go.AddComponent(type);
        var component = go.AddComponent<T>();
        foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)
                     .Where(f => (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && f.FieldType.Assembly != typeof(LegendaryTeam).Assembly && f.GetValue(component) == null))
        {
            var child = new GameObject(field.Name);
            child.transform.parent = component.transform;
            field.SetValue(component, field.FieldType == typeof(GameObject) ? child : field.FieldType == typeof(Transform) ? child.transform : (object)child.AddComponent(field.FieldType));
        }
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// The boot scene's objects with their real components, the master and game server stand-ins
    /// running, and the authorization menu's controller awake.
    /// </summary>
    private static LegendaryTeam Boot()
    {
        EngineHost.Reset();
        foreach (var field in typeof(LegendaryTeam).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                     .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                     .Where(f => typeof(System.Delegate).IsAssignableFrom(f.FieldType)))
            field.SetValue(null, null);
        PlayerPrefs.DeleteKey("accesstoken.json");
        PlayerPrefs.SetString("tutorial.json", "{}");
        ServerHost.Start(MasterAddress, "localhost:5256");
        var scene = new GameObject("Scene").transform;
        scene.gameObject.SetActive(false);
        var bundles = new GameObject("PanAssetBundle") { tag = "PanAssetBundle" };
        bundles.transform.parent = scene;
        var bundle = bundles.AddComponent<PanAssetBundle>();
        bundle.DownloadManager = Add<Assets.Dranolio.PanDownloadManager.PanDownloadManager>(scene);
        bundles.AddComponent<AssetBundleController>().PanAssetBundle = bundle;
        Add<Assets.Scripts.ConnectionHelper.ConnectionHelper>(scene);
        Add<ClientEnvironmentController>(scene);
        Add<UICamera>(scene);
        var lt = Add<LegendaryTeam>(scene);
        lt.InformationScreenController = Add<InformationScreenController>(scene);
        lt.CommonUIController = Add<CommonUIController>(scene);
        lt.CommonUIController.BackButton.AddComponent<BoxCollider>();
        lt.CommonUIController.ButtonEnergyAddMore = Add<Button_Energy_AddMore>(scene, typeof(UISprite), typeof(BoxCollider));
        Add<LoadingController>(scene);
        lt.AdjustController = Add<AdjustController>(scene);
        Add<WindowController>(scene).WindowsData = new[]
        {
            new WindowData { WindowIdentifier = WindowIdentifiers.InformationScreen, WindowTransform = lt.InformationScreenController.transform },
            new WindowData { WindowIdentifier = WindowIdentifiers.AuthorizationMenuGuestWarning, WindowTransform = new GameObject("GuestWarning").transform }
        };
        Add<AuthorizationMenuController>(scene);
        Add<PhotonMasterClient>(scene).ServerAdress = MasterAddress;
        scene.gameObject.SetActive(true);
        EngineHost.Step();
        PhotonMasterClient.Instance.Connect();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 100));
        return lt;
    }

    [Fact]
    public void LogInWithUserNameAndPassword()
    {
        var lt = Boot();
        var user = ServerHost.Users.Create("aria", PlatformTypes.StandAlone);
        user.Password = "secret1";
        var button = Add<Button_AuthorizationMenu_Login>(lt.transform.parent);
        EngineHost.Step();
        button.InputUserName.value = "aria";
        button.InputPassword.value = "secret1";
        UICamera.Click(button.gameObject);
        Assert.True(EngineHost.RunUntil(() => lt.UserData != null, 200));
        Assert.Equal(user.Id, lt.LoginId);
    }
}

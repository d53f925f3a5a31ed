using System.Linq;
using System.Reflection;
using Assets.Dranolio.PanAssetBundle;
using Assets.Scripts.GUI.MainMenu;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WindowsTests
{
    /// <summary>
    /// Adds T on a new object under parent, and gives each unset public field that holds an engine
    /// or NGUI object a child object of its own, as the scene wires them.
    /// </summary>
    private static T Add<T>(Transform parent) where T : Component
    {
        var component = new GameObject(typeof(T).Name).AddComponent<T>();
        component.transform.parent = parent;
        foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)
                     .Where(f => (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && f.FieldType.Assembly != typeof(LegendaryTeam).Assembly && f.GetValue(component) == null))
        {
            var child = new GameObject(field.Name);
            child.transform.parent = component.transform;
            field.SetValue(component, field.FieldType == typeof(GameObject) ? child : field.FieldType == typeof(Transform) ? child.transform : (object)child.AddComponent(field.FieldType));
        }
        return component;
    }

    /// <summary>
    /// The boot objects with their real components and a user, plus the windows that WindowController
    /// handles: each identifier gets a window object of its own.
    /// </summary>
    private static LegendaryTeam Boot(params WindowIdentifiers[] windows)
    {
        EngineHost.Reset();
        var scene = new GameObject("Scene").transform;
        scene.gameObject.SetActive(false);
        var bundles = new GameObject("PanAssetBundle") { tag = "PanAssetBundle" };
        bundles.transform.parent = scene;
        bundles.AddComponent<PanAssetBundle>();
        bundles.AddComponent<AssetBundleController>();
        Add<ClientEnvironmentController>(scene);
        var lt = Add<LegendaryTeam>(scene);
        lt.CommonUIController = Add<CommonUIController>(scene);
        lt.InformationScreenController = Add<InformationScreenController>(scene);
        var windowController = Add<WindowController>(scene);
        var blocker = new GameObject("Blocker").transform;
        blocker.parent = scene;
        windowController.FakeBackgroundSprite.parent = blocker;
        windowController.FakeBackgroundSprite.gameObject.AddComponent<UITexture>();
        windowController.WindowsData = windows.Select(id => new WindowData { WindowIdentifier = id, WindowTransform = Add<UIPanel>(scene).transform }).ToArray();
        scene.gameObject.SetActive(true);
        lt.UserData = new UserData { Gold = 500, Energy = 30, MaxAchievedMapId = 1, MaxAchievedMapMode = LegendaryLibrary.Models.General.MapData.MapModes.Normal };
        EngineHost.Step();
        return lt;
    }

    [Fact]
    public void WindowsOpenOnABackStackAndCloseToTheBarsBeneath()
    {
        var lt = Boot(WindowIdentifiers.MainMenuGeneralSettings, WindowIdentifiers.MainMenuControls);
        var windows = WindowController.Instance;
        windows.ResourceBarCurrencyTransform.gameObject.SetActive(false);
        windows.ResourceBarEnergyTransform.gameObject.SetActive(false);
        var settings = Add<Button_MainMenu_OpenChildWindow>(lt.transform.parent);
        settings.TargetWindow = WindowIdentifiers.MainMenuGeneralSettings;
        settings.VisibleResourceBars = VisibleResourceBars.Currency;
        var controls = Add<Button_MainMenu_OpenChildWindow>(lt.transform.parent);
        controls.TargetWindow = WindowIdentifiers.MainMenuControls;
        controls.VisibleResourceBars = VisibleResourceBars.CurrencyEnergy;
        var close = Add<Button_LegendaryTeam_CloseSubwindow>(lt.transform.parent);
        EngineHost.Step();

        UICamera.Click(settings.gameObject);
        EngineHost.Run(40);
        UICamera.Click(controls.gameObject);
        EngineHost.Run(40);
        Assert.Equal(WindowIdentifiers.MainMenuControls, windows.CurrentWindowIdentifier);
        Assert.True(windows.ResourceBarEnergyTransform.gameObject.activeSelf);

        UICamera.Click(close.gameObject);
        EngineHost.Run(40);
        Assert.Equal(WindowIdentifiers.MainMenuGeneralSettings, windows.CurrentWindowIdentifier);
        Assert.False(windows.GetWindowData(WindowIdentifiers.MainMenuControls).WindowTransform.gameObject.activeSelf);
        Assert.True(windows.ResourceBarCurrencyTransform.gameObject.activeSelf);
        Assert.False(windows.ResourceBarEnergyTransform.gameObject.activeSelf);

        UICamera.Click(close.gameObject);
        EngineHost.Run(40);
        Assert.Equal(WindowIdentifiers.None, windows.CurrentWindowIdentifier);
        Assert.False(windows.ResourceBarCurrencyTransform.gameObject.activeSelf);
    }
}

using System.Collections.Generic;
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

    private static Dictionary<System.Type, Component> _objects;
    private static Transform _closed;

    /// <summary>
    /// Adds T (and the alongside components) on a new object under parent, wired as the scene
    /// wires them: each unset public field gets an empty list or array, the scene's one object of
    /// its type, or a new one (the program's own under the closed holder, never awoken; engine and
    /// NGUI parts as a child).
    /// </summary>
    private static T Add<T>(Transform parent, params System.Type[] alongside) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.parent = parent;
        var components = alongside.Append(typeof(T)).Select(type => _objects[type] = go.AddComponent(type)).ToList();
        foreach (var component in components)
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(component) == null))
        {
            var type = field.FieldType;
            Component known;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                field.SetValue(component, System.Activator.CreateInstance(type));
            else if (type.IsArray)
                field.SetValue(component, System.Array.CreateInstance(type.GetElementType(), 0));
            else if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(LegendaryTeam)))
                continue;
            else if (_objects.TryGetValue(type, out known))
                field.SetValue(component, known);
            else if (type.Assembly == typeof(LegendaryTeam).Assembly)
                field.SetValue(component, typeof(OnlineTests).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type).Invoke(null, new object[] { _closed, new System.Type[0] }));
            else
            {
                var child = new GameObject(field.Name);
                child.transform.parent = go.transform;
                field.SetValue(component, type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform : (object)child.AddComponent(type));
            }
        }
        go.SetActive(true);
        return (T)components.Last();
    }

    /// <summary>
    /// The boot scene's objects with their real components, the master and game server stand-ins
    /// running, and the client at the authorization menu (a saved tutorial and no saved log-in).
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
        _objects = new Dictionary<System.Type, Component>();
        var scene = new GameObject("Scene").transform;
        scene.gameObject.SetActive(false);
        _closed = new GameObject("Closed").transform;
        _closed.parent = scene;
        _closed.gameObject.SetActive(false);
        var first = new GameObject("AwakesFirst").transform;
        first.parent = scene;
        Add<Assets.Dranolio.PanDownloadManager.PanDownloadManager>(scene);
        Add<AssetBundleController>(scene, typeof(PanAssetBundle)).gameObject.tag = "PanAssetBundle";
        Add<Assets.Scripts.ConnectionHelper.ConnectionHelper>(scene);
        Add<ClientEnvironmentController>(scene);
        Add<UICamera>(scene);
        Add<InformationScreenController>(scene).gameObject.SetActive(false);
        Add<Button_Energy_AddMore>(scene, typeof(UISprite), typeof(BoxCollider));
        Add<EnergyPanelController>(scene).AddButton.gameObject.AddComponent<BoxCollider>();
        Add<GiftController>(scene);
        var tutorial = Add<TutorialManager>(scene);
        Add<GuildController>(scene).GuildTabController.TabObjects.Add(Add<PanTabObject>(_closed));
        Add<CommonUIController>(scene).BackButton.AddComponent<BoxCollider>();
        Add<LoadingController>(scene);
        Add<AdjustController>(scene);
        Add<WindowController>(scene).WindowsData = new[]
        {
            new WindowData { WindowIdentifier = WindowIdentifiers.InformationScreen, WindowTransform = _objects[typeof(InformationScreenController)].transform },
            new WindowData { WindowIdentifier = WindowIdentifiers.AuthorizationMenuGuestWarning, WindowTransform = new GameObject("GuestWarning").transform }
        };
        Add<AuthorizationMenuController>(scene);
        Add<PhotonMasterClient>(scene).ServerAdress = MasterAddress;
        var lt = Add<LegendaryTeam>(first);
        lt.MainMenuController.CharacterPlaces = Enumerable.Range(0, 4).Select(i => new GameObject("CharacterPlace").transform).ToArray();
        scene.gameObject.SetActive(true);
        tutorial.gameObject.SetActive(false);
        EngineHost.Step();
        PhotonMasterClient.Instance.Connect();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 100));
        return lt;
    }

    /// <summary>Clicks the log-in button with the given password for a user the server keeps with "secret1".</summary>
    private static ServerUser LogIn(LegendaryTeam lt, string name, string password)
    {
        var user = ServerHost.Users.Create(name, PlatformTypes.StandAlone);
        user.Password = "secret1";
        var button = Add<Button_AuthorizationMenu_Login>(lt.transform.parent);
        button.InputUserName.value = name;
        button.InputPassword.value = password;
        UICamera.Click(button.gameObject);
        EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully || lt.Game.LatestError != null, 200);
        return user;
    }

    [Fact]
    public void LogInWithUserNameAndPassword()
    {
        var lt = Boot();
        var user = LogIn(lt, "aria", "secret1");
        Assert.True(lt.IsUserDataEventListenedSuccessfully);
        Assert.Equal(user.Id, lt.LoginId);
        Assert.Equal(user.Id, lt.UserData.UserId);
    }

    [Fact]
    public void LogOut()
    {
        var lt = Boot();
        var user = LogIn(lt, "aria", "secret1");
        WindowController.Instance.CloseAllChildWindows();
        EngineHost.Run(30);
        UICamera.Click(Add<SettingsMenu_Button_Logout>(lt.transform.parent).gameObject);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 200));
        Assert.Null(lt.UserData);
        Assert.Null(user.GamePeer);
    }

    [Fact]
    public void RegisterByEmail()
    {
        var lt = Boot();
        var button = Add<Button_AuthorizationMenu_RegisterWithEmail>(lt.transform.parent);
        button.InputUsername.value = "Bran_1";
        button.InputPassword.value = "secret1";
        button.InputEmail.value = "bran@example.org";
        UICamera.Click(button.gameObject);
        Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully, 200));
        var user = ServerHost.Users.FindByName("bran_1");
        Assert.Equal(("bran@example.org", "secret1", PlatformTypes.StandAlone), (user.Email, user.Password, user.Data.PlatformType));
        Assert.Equal(user.Id, lt.UserData.UserId);
    }

    [Fact]
    public void ContinueAsGuest()
    {
        var lt = Boot();
        var menu = Add<RegistrationMenuController>(lt.transform.parent);
        UICamera.Click(menu.ButtonContinueAsGuest);
        Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully, 200));
        Assert.Equal(PlatformTypes.Guest, ServerHost.Users.Find(lt.LoginId).Data.PlatformType);
        Assert.Equal(lt.LoginId, lt.UserData.UserId);
    }

    [Fact]
    public void ConvertGuestToStandalone()
    {
        var lt = Boot();
        UICamera.Click(Add<RegistrationMenuController>(lt.transform.parent).ButtonContinueAsGuest);
        Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully, 200));
        var form = Add<Button_Settings_ConvertToStandaloneEmail>(lt.transform.parent, typeof(UIInput));
        form.InputPassword = new GameObject("password").AddComponent<UIInput>();
        form.InputEmail = new GameObject("email").AddComponent<UIInput>();
        form.InputPassword.value = "ab..cd";
        form.InputEmail.value = "guest";
        UICamera.Click(form.gameObject);
        Assert.True(form.ErrorPassword.activeSelf && form.ErrorEmail.activeSelf);
        form.InputPassword.value = "secret1";
        form.InputEmail.value = "guest@example.org";
        UICamera.Click(form.gameObject);
        Assert.True(EngineHost.RunUntil(() => lt.PlatformType == PlatformTypes.StandAlone, 100));
        var user = ServerHost.Users.Find(lt.LoginId);
        Assert.Equal(("secret1", "guest@example.org", PlatformTypes.StandAlone), (user.Password, user.Email, user.Data.PlatformType));
    }

    [Fact]
    public void WrongPasswordAndEmptyFieldsAreRefused()
    {
        var lt = Boot();
        var register = Add<Button_AuthorizationMenu_RegisterWithEmail>(lt.transform.parent);
        UICamera.Click(register.gameObject);
        var guest = Add<RegistrationMenuController>(lt.transform.parent);
        guest.Toggle.value = false;
        UICamera.Click(guest.ButtonContinueAsGuest);
        EngineHost.Run(30);
        Assert.True(register.ErrorUsername.activeSelf && register.ErrorPassword.activeSelf && register.ErrorEmail.activeSelf);
        Assert.True(guest.ErrorTermsAndConditionsTransform.gameObject.activeSelf);
        Assert.Empty(ServerHost.Users.ById);

        LogIn(lt, "aria", "wrong1");
        Assert.Equal("AuthenticationFailed", lt.Game.LatestError);
        Assert.Equal(InformationScreenTypes.Information, lt.InformationScreenController.CurrentScreen);
        Assert.Null(lt.UserData);
    }
}

[Collection("Engine")]
public class LogInJobTests
{
    [Fact]
    public void LogInByTheForm_ReachesTheMainMenu()
    {
        var user = Jobs.LogIn("aria");
        var lt = LegendaryTeam.Instance;
        Assert.Equal(user.Id, lt.UserData.UserId);
        Assert.Equal(LegendaryTeamWindows.MainMenu, lt.CurrentWindow);
    }
}

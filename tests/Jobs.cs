// The job tests' way in: a new process of the program (a fresh data folder), booted by the start, then a user's taps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryServer;
using UnityEngine;
using Xunit;

static class Jobs
{
    static Dictionary<FieldInfo, object> _atStart;
    static FailOnLoggedException _console;

    /// <summary>
    /// What a new process starts with: the game's static fields as they were at the first call
    /// (values, texts and empty references), no static event handlers and no kept objects.
    /// </summary>
    public static void ForgetStatics()
    {
        var fields = typeof(LegendaryTeam).Assembly.GetTypes().Where(type => !type.ContainsGenericParameters)
            .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(field => !field.IsInitOnly && !field.IsLiteral).ToList();
        if (_atStart == null)
            _atStart = fields.Where(field => field.FieldType.IsValueType || field.FieldType == typeof(string) || field.GetValue(null) == null)
                .ToDictionary(field => field, field => field.GetValue(null));
        foreach (var field in fields)
            if (_atStart.ContainsKey(field)) field.SetValue(null, _atStart[field]);
            else if (typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(Component).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
    }

    /// <summary>A new device (nothing saved but the given tutorial token), as a new process of the program finds it, and a new server.</summary>
    public static void Device(string tutorialToken)
    {
        EngineHost.ResourcesFolder = Path.Combine(Program.AssetsFolder, "Resources");
        EngineHost.Reset();
        ServerHost.Stop(); // and a server of its own
        EngineHost.DataFolder = Directory.CreateTempSubdirectory("job").FullName;
        ForgetStatics();
        SkeletonAnimation.paused = false;
        Facebook.Unity.FB.StandInLogOut(); // no test's Facebook account is left logged in
        if (tutorialToken != null) PlayerPrefs.SetString("tutorial.json", tutorialToken);
        if (_console == null) Console.SetOut(_console = new FailOnLoggedException(Console.Out));
        _console.TestThread = Environment.CurrentManagedThreadId;
        // Loc meets its manager at its first look-up, once a process: here, the manager of this start.
        typeof(Loc).GetField("i", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PanLocManager.Instance);
    }

    /// <summary>A new device booted by the start to the log-in window (or, with no tutorial token, the main menu).</summary>
    public static LegendaryTeam Boot(string tutorialToken = "{\"CurrentTutorialStep\":255}")
    {
        Device(tutorialToken);
        Assert.True(Program.Boot(Program.FileServerFolder, 20000));
        return LegendaryTeam.Instance;
    }

    /// <summary>
    /// Boots, makes a user that the server stand-in keeps with the password "secret1", past the
    /// tutorial (set up as given; with a new account's party unless the set-up gives one), and
    /// logs in by the log-in form, to the main menu.
    /// </summary>
    public static ServerUser LogIn(string name, Action<ServerUser> setUp = null)
    {
        Boot();
        var user = ServerHost.Users.Create(name, PlatformTypes.StandAlone);
        user.Password = "secret1";
        user.Data.CurrentTutorialStep = (byte)TutorialSteps.Ended;
        if (setUp != null) setUp(user);
        if (!user.Heroes.Values.Any(hero => hero.IsOnParty)) // past the tutorial a player has a party (the main menu reads it): a new account's
            user.Heroes = Hero.DeserializeDictionary(new LegendaryLibrary.ByteStream(Hero.SerializeDictionary(ServerHost.Users.Data.StartingHeroes.Where(hero => hero.Value.IsOnParty).ToDictionary(hero => hero.Key, hero => hero.Value))));
        LogInByTheForm(name);
        return user;
    }

    /// <summary>From the log-in window, the log-in form filled with the name and "secret1" and sent, to the main menu.</summary>
    public static void LogInByTheForm(string name)
    {
        var lt = LegendaryTeam.Instance;
        Tap<Button_AuthorizationMenu_OpenLoginMenu>();
        var form = Find<Button_AuthorizationMenu_Login>();
        Assert.True(EngineHost.RunUntil(() => form.gameObject.activeInHierarchy, 200));
        form.InputUserName.value = name;
        form.InputPassword.value = "secret1";
        Tap(form);
        Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully && lt.MainMenuController.gameObject.activeInHierarchy && !lt.LoadingController.IsLoadingPanelOpened, 2000));
        EngineHost.Run(40);
    }

    /// <summary>The program started again on the same device (its saved settings kept), with the same server.</summary>
    public static LegendaryTeam StartAgain()
    {
        EngineHost.Reset();
        ForgetStatics();
        typeof(Loc).GetField("i", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PanLocManager.Instance);
        Assert.True(Program.Boot(Program.FileServerFolder, 20000));
        return LegendaryTeam.Instance;
    }

    /// <summary>The tutorial's next-text tap: the first completes the text being written, the next one asks for the next text.</summary>
    public static void NextText()
    {
        Tap(Find<Button_Tutorial_FinishTextWrite>());
        Tap(Find<Button_Tutorial_FinishTextWrite>(), 200);
    }

    /// <summary>The level's object with component T that is on screen (or the first one, when none is).</summary>
    public static T Find<T>() where T : Component
    {
        var all = LegendaryTeam.Instance.transform.root.GetComponentsInChildren<T>(true);
        return all.FirstOrDefault(found => found.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
    }

    /// <summary>A tap on the button of that script that is on screen, and the frames for its answer.</summary>
    public static void Tap<T>() where T : Component { Tap(Find<T>()); }

    /// <summary>A finger put down on the screen at a point and lifted, a frame each.</summary>
    public static void Touch(Vector2 position)
    {
        Input.SetTouches(new Touch { position = position, phase = TouchPhase.Began });
        EngineHost.Step();
        Input.SetTouches(new Touch { position = position, phase = TouchPhase.Ended });
        EngineHost.Step();
        Input.SetTouches();
        EngineHost.Step();
    }

    public static void Tap(Component button, int frames = 40)
    {
        UICamera.Click(button.gameObject);
        EngineHost.Run(frames);
    }
}

/// <summary>The console the game logs to: an exception logged on the job test's own thread fails that job where it is logged.</summary>
sealed class FailOnLoggedException : TextWriter
{
    readonly TextWriter _console;
    public int TestThread;

    public FailOnLoggedException(TextWriter console) { _console = console; }

    public override Encoding Encoding { get { return _console.Encoding; } }

    public override void WriteLine(string line)
    {
        _console.WriteLine(line);
        if (line != null && line.StartsWith("[" + LogType.Exception + "]") && Environment.CurrentManagedThreadId == TestThread)
            throw new Xunit.Sdk.XunitException("The game logged an exception: " + line);
    }
}

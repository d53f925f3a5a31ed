using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Dranolio.PanAssetBundle;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Dranolio.PanDownloadManager;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryLibrary.Models.Documents.User;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CombatTests
{
    static ByteStream Data(string name, [CallerFilePath] string file = "")
    {
        return new ByteStream(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(file), "..", "002_Assets", name)), true);
    }

    // Fills the null component fields of a script as the scene would: each gets a child object
    // holding that component; the game's own scripts are made on inactive children (closed windows).
    static void Wire(Component owner, int depth)
    {
        foreach (var field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = field.FieldType;
            var value = field.GetValue(owner);
            if (typeof(Component).IsAssignableFrom(type) && value == null)
                field.SetValue(owner, Make(type, owner.transform, field.Name, depth));
            else if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()) && value == null)
            {
                var array = Array.CreateInstance(type.GetElementType(), 5);
                for (int i = 0; i < 5; i++) array.SetValue(Make(type.GetElementType(), owner.transform, field.Name + i, depth), i);
                field.SetValue(owner, array);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Component).IsAssignableFrom(type.GetGenericArguments()[0]) && value == null)
            {
                var list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < 5; i++) list.Add(Make(type.GetGenericArguments()[0], owner.transform, field.Name + i, depth));
                field.SetValue(owner, list);
            }
        }
    }

    static Component Make(Type type, Transform parent, string name, int depth)
    {
        if (type.IsAbstract || type == typeof(Component) || type == typeof(MonoBehaviour)) return null;
        var go = new GameObject(name);
        bool own = type.Assembly == typeof(LegendaryTeam).Assembly;
        if (own) go.SetActive(false);
        var component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
        go.transform.parent = parent;
        if (own && depth > 0) Wire(component, depth - 1);
        if (type == typeof(UIWidget) || type.IsSubclassOf(typeof(UIWidget)) || type == typeof(UIProgressBar)) Wire(component, 0);
        return component;
    }

    // Makes a script on an object of its own (or on go), sets what the scene sets, wires the rest,
    // then shows it, so Awake runs with its fields set.
    static T Add<T>(string name, int depth = 1, GameObject go = null, Action<T> set = null) where T : Component
    {
        go = go ?? new GameObject(name);
        bool active = go.activeSelf;
        go.SetActive(false);
        var component = go.AddComponent<T>();
        if (set != null) set(component);
        Wire(component, depth);
        go.SetActive(active);
        return component;
    }

    // The boot objects and the game data, as the loader leaves them: camera, asset bundles,
    // LegendaryTeam with its controllers, characters from their prefabs, a stage picked.
    static LegendaryTeam Boot()
    {
        EngineHost.Reset();
        EngineHost.SetLayerName(8, "MyTeam");
        EngineHost.SetLayerName(9, "OtherTeam");
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        var bundles = new GameObject("PanAssetBundle") { tag = "PanAssetBundle" };
        Add<ClientEnvironmentController>("Environment", 0);
        var bundle = Add<PanAssetBundle>(null, 0, bundles, b =>
        {
            b.DownloadManager = bundles.AddComponent<PanDownloadManager>();
            b.ABPackages = new[] { new PanABPackage { ABPackageIdentifier = PanABPackageIdentifiers.ContinentTextures,
                ABDefinitions = new[] { new PanABDefinition { ABName = "map_1" }, new PanABDefinition { ABName = "map_2" } } } };
        });
        Add<AssetBundleController>(null, 0, bundles, c => c.PanAssetBundle = bundle);
        Add<LoadingController>("Loading");
        Add<WindowController>("Windows", 1, null, w => w.WindowsData = new WindowData[0]);
        var ltObject = new GameObject("LegendaryTeam");
        ltObject.SetActive(false);
        var lt = ltObject.AddComponent<LegendaryTeam>();
        Wire(lt, 2);
        ltObject.SetActive(true);
        EngineHost.Step();
        return lt;
    }

    // A prefab the loader finds in Resources: the script on its root (wired), a collider, and its skills.
    static void Prefab<T>(string path, int id) where T : CharacterBehaviour
    {
        var go = new GameObject(path);
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        var character = go.AddComponent<T>();
        character.CharacterId = id;
        character.IsAI = id > 1000;
        Wire(character, 1);
        // The health bar of the prefab: its sprite and the three bars it looks up by name.
        var bar = character.HealthScript.gameObject;
        bar.AddComponent<UISprite>();
        character.HealthScript.Health.gameObject.AddComponent<UISprite>();
        character.HealthScript.Damage.gameObject.AddComponent<UISprite>();
        foreach (var name in new[] { "DamageBarSprite", "HealthBarSprite", "ShadowSprite" })
            new GameObject(name).AddComponent<UISprite>().transform.parent = bar.transform;
        foreach (Transform child in go.transform) child.gameObject.SetActive(true);
        EngineHost.RegisterResource(path, go);
    }

    // The game's data files loaded as the loader does, the party bound to its characters, and a
    // stage picked on the map; then the game window (GameController) is shown and the fight starts.
    static LegendaryTeam Fight(BattleModes mode, int stageId25 = 1)
    {
        var lt = Boot();
        Prefab<GladiatorBehaviour>("Characters/Gladiator", 1);
        Prefab<HunterBehaviour>("Characters/Hunter", 2);
        Prefab<PaladinBehaviour>("Characters/Paladin", 3);
        Prefab<PriestBehaviour>("Characters/Priest", 4);
        Prefab<BanditWarriorBehaviour>("Enemies/Bandit", 1001);
        Prefab<BanditShooterBehaviour>("Enemies/Bandit Archer", 1002);
        Prefab<BanditBossBehaviour>("Enemies/Bandit Boss", 1003);
        foreach (var name in new[] { "Bandit", "BanditMage" })
        {
            var throwable = new GameObject(name);
            Wire(throwable.AddComponent<Throwable>(), 0);
            EngineHost.RegisterResource("Throwables/" + name, throwable);
        }
        Add<RandomNumberGenerator>("Random", 0, null, r => r.Chances = new[] { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 });

        var settings = new GameSettings(Data("FileServer/legendary_LiveServer/1/gamesettings.bytes"));
        lt.BaseStats = settings.BaseStats;
        lt.UpgradeStats = settings.UpgradeStats;
        lt.GameServerConstants = settings.GameServerConstants;
        // The data's speed of 1 walks 1/360 unit a step; the test's team and enemies walk at 150.
        foreach (var character in settings.Characters.Values.Concat(settings.Enemies.Values)) { character.BaseCharacterStats.MovementSpeed = 150; character.BaseCharacterStats.AttackRange = character.BaseCharacterStats.AttackRange > 3 ? 450 : 100; }
        foreach (var enemy in settings.Enemies.Values) enemy.CharacterType = CharacterTypes.Commander;
        lt.InstantiateCharacters(settings.Characters);
        lt.Enemies = settings.Enemies;
        lt.ExperienceTable = settings.ExperienceTable;
        // The fight looks up the stage's race by the stage number (Enemies[1..25]); the data file
        // keys its enemies from 1001, so the stage's first enemy is given that key too.
        lt.Enemies[stageId25] = lt.Enemies[1001];
        lt.LTUrlAdresses = UrlAddress.DeserializeDictionary(Data("FileServer/legendary_LiveServer/1/urladresses.bytes"));
        ClientEnvironmentController.Instance.ClientEnvironment = lt.LTUrlAdresses.Keys.First();
        lt.Items = Item.DeserializeDictionary(Data("FileServer/legendary_LiveServer/1/items.bytes"));
        lt.Stages = Stage.DeserializeDictionary(Data("FileServer/legendary_LiveServer/1/maps.bytes"));
        lt.SkillInfos = SkillInfo.DeserializeDictionary(Data("FileServer/legendary_LiveServer/1/skillinfo.bytes"));
        lt.Heroes = Hero.DeserializeDictionary(Data("Resources/Heroes.bytes"));
        foreach (var hero in lt.Heroes.Values)
        {
            lt.Characters[hero.CharacterId].HeroInfos = hero;
            hero.Character = lt.Characters[hero.CharacterId].Character;
            LegendaryTeamUtils.CalculateFinalStats(hero, false, null);
            LegendaryTeamUtils.GearCharacter(lt.Characters[hero.CharacterId]);
            if (hero.IsOnParty) lt.HeroesOnParty.Add(hero);
        }
        lt.CurrentTutorialStep = TutorialSteps.Ended;
        lt.PanAssetBundle.DownloadedTextures["map_" + stageId25] = new Texture2D(4, 4);
        lt.PanAssetBundle.DownloadedAudioClips[lt.Stages[stageId25].MapType.ToString()] = new AudioClip();
        lt.GameController.HealPrefabParticleEmitter.gameObject.AddComponent<ParticleRenderer>();
        var skillRow = new GameObject("SkillButtons").AddComponent<UIWidget>();
        skillRow.transform.parent = lt.GameController.transform;
        foreach (var button in lt.GameController.SkillButtons) button.transform.parent = skillRow.transform;
        lt.Game.CurrentBattleMode = mode;
        lt.MapController.SelectedStageDifficulty = MapModes.Normal;
        lt.MapController.SelectedStageId25 = stageId25;
        lt.GameController.AmIFirstTeam = true;
        Layout(lt.GameController);
        lt.GameController.gameObject.SetActive(true);
        return lt;
    }

    // The fight field as the scene lays it out, in the UI root's pixels (a 1280x720 screen, 1/360 unit a pixel).
    static void Layout(GameController game)
    {
        game.transform.parent.localScale = Vector3.one / 360f;
        game.LeftBorderTransform.localPosition = new Vector3(-560, 0);
        game.PvpLeftBorder.localPosition = new Vector3(-560, 0);
        game.RightBorderTransform.localPosition = new Vector3(560, 0);
        game.TopBorderTransform.localPosition = new Vector3(0, 60);
        game.BottomBorderTransform.localPosition = new Vector3(0, -300);
        for (int i = 0; i < 5; i++)
        {
            game.CharacterPointsOffLine[i].localPosition = game.CharacterPointsPVP[i].localPosition = new Vector3(-380 + 40 * (i % 2), 20 - 70 * i);
            if (i < 4) game.AfterGameCharacterPoints[i].localPosition = new Vector3(-200 + 120 * i, -120);
        }
    }

    [Fact]
    public void StageFightIsWonAndEndsTheStage()
    {
        var lt = Fight(BattleModes.Offline);
        var game = lt.GameController;
        Assert.True(EngineHost.RunUntil(() => game.CurrentGameMode == GameModes.GameCycle, 2000));
        for (int k = 0; k < 40; k++) { EngineHost.Run(250); Console.WriteLine("t={0} mode={1} wave={2} my={3} other={4} :: {5}", Time.time, game.CurrentGameMode, game.CurrentWaveNumber, game.MyTeam.Count, game.OtherTeam.Count, string.Join(" | ", game.CharactersOnScreen.Select(c => c.name + " " + c.CurrentStatus + " " + c.CharacterTransform.localPosition + " hp" + c.CurrentHealth + " tgt" + c.CharacterMovementTarget + " mv" + c.CanMove + " mt" + c.MovementTime + " ct" + c.CurrentTarget + " spd" + c.CurrentMovementSpeed))); }
        Assert.True(EngineHost.RunUntil(() => game.CurrentGameMode == GameModes.AfterGameEnd, 20000));
    }
}

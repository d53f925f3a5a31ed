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
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CombatTests
{
    private const string MasterAddress = "localhost:5355";

    static ByteStream Data(string name, [CallerFilePath] string file = "")
    {
        return new ByteStream(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(file), "..", "002_Assets", name)), true);
    }

    static ByteStream Live(string name)
    {
        return Data("FileServer/legendary_LiveServer/1/" + name + ".bytes");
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
            else if (type == typeof(GameObject) && value == null)
                field.SetValue(owner, Make(typeof(Transform), owner.transform, field.Name, depth).gameObject);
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

    // The boot objects, as the loader leaves them: camera, asset bundles, the Photon client,
    // LegendaryTeam with its controllers. Static event handlers of the last test's objects are dropped.
    static LegendaryTeam Boot()
    {
        EngineHost.Reset();
        foreach (var field in typeof(LegendaryTeam).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                     .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                     .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            field.SetValue(null, null);
        typeof(LegendaryTeam).GetField("_timeStopped", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        SkeletonAnimation.paused = false;
        EternalController.EternalEnemyDict.Clear();
        PlayerPrefs.DeleteKey("accesstoken.json");
        PlayerPrefs.SetString("tutorial.json", "{}");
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
                ABDefinitions = new[] { new PanABDefinition { ABName = "map_1" }, new PanABDefinition { ABName = "map_2" } } } }
                .Concat(Enumerable.Range(2, 4).Select(i => new PanABPackage { ABPackageIdentifier = (PanABPackageIdentifiers)Enum.Parse(typeof(PanABPackageIdentifiers), "Continent" + i), ABDefinitions = new PanABDefinition[0] })).ToArray();
        });
        Add<AssetBundleController>(null, 0, bundles, c => c.PanAssetBundle = bundle);
        Add<LoadingController>("Loading");
        Add<Assets.Scripts.ConnectionHelper.ConnectionHelper>("ConnectionHelper", 0);
        Add<PhotonMasterClient>("Photon", 0, null, p => p.ServerAdress = MasterAddress);
        Add<WindowController>("Windows", 1, null, w => w.WindowsData = new[] { WindowIdentifiers.AuthorizationMenuGuestWarning, WindowIdentifiers.GamePause, WindowIdentifiers.GameVictory, WindowIdentifiers.DownloadConsole }
            .Select(id => new WindowData { WindowIdentifier = id, WindowTransform = new GameObject(id.ToString()).transform, ChildLevel = 1 }).ToArray());
        var ltObject = new GameObject("LegendaryTeam");
        ltObject.SetActive(false);
        var lt = ltObject.AddComponent<LegendaryTeam>();
        Wire(lt, 3);
        lt.CommonUIController.EnergyPanelController.AddButton.gameObject.AddComponent<BoxCollider>();
        ltObject.SetActive(true);
        EngineHost.Step();
        return lt;
    }

    // A prefab the loader finds in Resources: the script on its root (wired), a collider, its skills.
    static void Prefab<T>(string path, int id, params (Type skill, int skillId)[] skills) where T : CharacterBehaviour
    {
        var go = new GameObject(path);
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        var character = go.AddComponent<T>();
        character.CharacterId = id;
        character.IsAI = path.StartsWith("Enemies/");
        Wire(character, 1);
        foreach (var skill in skills) ((LegendarySkill)go.AddComponent(skill.skill)).SkillId = skill.skillId;
        character.SpineAnimation.skeletonDataAsset = new SkeletonDataAsset { skeletonJSON = Skeleton() };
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

    // The characters' Spine skeleton JSON (a resource file): the gear slots, and the animations the fight plays with their lengths.
    static TextAsset Skeleton()
    {
        var folder = Path.Combine(Path.GetTempPath(), "CombatTests");
        var lengths = "Walk 0.8 Stand 1 Attack 0.6 TakeDamage 0.3 Bored 2 Die 1 Yell 1 Taunt 1 Transform 1 Attack3 0.6 Attack4 0.6 DivineShield 1".Split(' ');
        Directory.CreateDirectory(folder);
        var slots = "armorHelmet armorChest armorBootsLeft armorBootsRight armorItemLeft armorItemRight WeaponMainHand WeaponOffHand".Split(' ');
        File.WriteAllText(Path.Combine(folder, "Skeleton.json"), "{\"slots\":[" + string.Join(",", slots.Select(slot => "{\"name\":\"" + slot + "\"}")) + "],\"animations\":{" + string.Join(",", Enumerable.Range(0, lengths.Length / 2)
            .Select(i => "\"" + lengths[2 * i] + "\":{\"keys\":[{\"time\":" + lengths[2 * i + 1] + "}]}")) + "}}");
        var resources = EngineHost.ResourcesFolder;
        EngineHost.ResourcesFolder = folder;
        var json = Resources.Load<TextAsset>("Skeleton");
        EngineHost.ResourcesFolder = resources;
        return json;
    }

    // The fight field as the scene lays it out, in the UI root's pixels (a 1280x720 screen, 1/360 unit a pixel).
    static void Layout(GameController game)
    {
        game.transform.parent.localScale = Vector3.one / 360f;
        game.LeftBorderTransform.localPosition = game.PvpLeftBorder.localPosition = new Vector3(-560, 0);
        game.RightBorderTransform.localPosition = new Vector3(560, 0);
        game.TopBorderTransform.localPosition = new Vector3(0, 60);
        game.BottomBorderTransform.localPosition = new Vector3(0, -300);
        for (int i = 0; i < 5; i++)
        {
            game.CharacterPointsOffLine[i].localPosition = game.CharacterPointsPVP[i].localPosition = new Vector3(-380 + 40 * (i % 2), 20 - 70 * i);
            if (i < 4) game.AfterGameCharacterPoints[i].localPosition = new Vector3(-200 + 120 * i, -120);
        }
    }

    // The game's data files loaded as the loader does; the server stand-in running with them and a
    // user whose party is the shipped one (Resources/Heroes) signed in through it; the stage (or the
    // survival fight) begun on the server, as the map does; then the game window's controller is
    // shown and the fight starts.
    static LegendaryTeam Fight(BattleModes mode)
    {
        var lt = Boot();
        Prefab<GladiatorBehaviour>("Characters/Gladiator", 1, (typeof(GladiatorAxeString), 1));
        Prefab<HunterBehaviour>("Characters/Hunter", 2);
        Prefab<PaladinBehaviour>("Characters/Paladin", 3, (typeof(PaladinDivineShield), 3));
        Prefab<PriestBehaviour>("Characters/Priest", 4);
        Prefab<BanditWarriorBehaviour>("Enemies/Bandit", 1);
        Prefab<BanditShooterBehaviour>("Enemies/Bandit Archer", 2);
        Prefab<BanditMageBehaviour>("Enemies/Bandit Mage", 3);
        Prefab<BanditElitBehaviour>("Enemies/Bandit Elite", 4);
        Prefab<BanditBossBehaviour>("Enemies/Bandit Boss", 5);
        foreach (var name in new[] { "Throwables/Bandit", "Throwables/BanditMage", "Skills/SkillStart", "Skills/Gladiator/Axe Strike", "Skills/Paladin/DivineShield" })
        {
            var asset = new GameObject(name);
            if (name.StartsWith("Throwables"))
            {
                var throwable = asset.AddComponent<Throwable>();
                Wire(throwable, 0);
                throwable.ThrowableSpeed = 600; // the prefab's speed, in the fight field's pixels a second
            }
            new GameObject("rune10").AddComponent<NcCurveAnimation>().transform.parent = asset.transform;
            EngineHost.RegisterResource(name, asset);
        }
        Add<RandomNumberGenerator>("Random", 0, null, r => r.Chances = new[] { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 });

        var settings = new GameSettings(Live("gamesettings"));
        lt.Items = Item.DeserializeDictionary(Live("items"));
        lt.Stages = Stage.DeserializeDictionary(Live("maps"));
        ServerHost.Start(MasterAddress, "localhost:5356", new GameData { Settings = new GameSettings(Live("gamesettings")), Items = lt.Items, Stages = lt.Stages });
        var user = ServerHost.Users.Create("fighter", PlatformTypes.StandAlone);
        user.Password = "secret1";
        user.Heroes = Hero.DeserializeDictionary(Data("Resources/Heroes.bytes"));

        lt.BaseStats = settings.BaseStats;
        lt.UpgradeStats = settings.UpgradeStats;
        lt.GameServerConstants = settings.GameServerConstants;
        lt.InstantiateCharacters(settings.Characters);
        lt.Enemies = settings.Enemies;
        lt.EternalController.gameObject.SetActive(true);
        lt.ExperienceTable = settings.ExperienceTable;
        lt.LTUrlAdresses = UrlAddress.DeserializeDictionary(Live("urladresses"));
        ClientEnvironmentController.Instance.ClientEnvironment = lt.LTUrlAdresses.Keys.First();
        lt.SkillInfos = SkillInfo.DeserializeDictionary(Live("skillinfo"));
        lt.Achievements = LegendaryLibrary.Models.General.AchievementsData.BaseAchievement.DeserializeDictionary(Live("achievements"));
        PhotonMasterClient.Instance.Connect();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 100));
        lt.Game.LoginUsingUsernamePassword("fighter", "secret1");
        Assert.True(EngineHost.RunUntil(() => lt.Heroes != null, 300));
        Add<AchievementSlider>("SliderItem", 0).transform.parent = lt.CommonUIController.AchievementSlider.transform;
        Add<AchievementController>("Achievements");
        foreach (var hero in lt.Heroes.Values)
        {
            lt.Characters[hero.CharacterId].HeroInfos = hero;
            hero.Character = lt.Characters[hero.CharacterId].Character;
            LegendaryTeamUtils.CalculateFinalStats(hero, false, null);
            LegendaryTeamUtils.GearCharacter(lt.Characters[hero.CharacterId]);
            if (hero.IsOnParty) lt.HeroesOnParty.Add(hero);
        }
        lt.CurrentTutorialStep = TutorialSteps.Ended;
        lt.MapController.SelectedStageDifficulty = MapModes.Normal;
        lt.MapController.SelectedStageId25 = 1;
        if (mode == BattleModes.Eternal) lt.Game.StartEternalFight(MapModes.Normal, 1);
        else lt.Game.BeginStage(MapModes.Normal, 1);
        Assert.True(EngineHost.RunUntil(() => lt.Game.CurrentBattleMode == mode, 300));

        lt.PanAssetBundle.DownloadedTextures["map_1"] = new Texture2D(4, 4);
        lt.PanAssetBundle.DownloadedAudioClips[lt.Stages[1].MapType.ToString()] = new AudioClip();
        lt.GameController.HealPrefabParticleEmitter.gameObject.AddComponent<ParticleRenderer>();
        var skillRow = new GameObject("SkillButtons").AddComponent<UIWidget>();
        skillRow.transform.parent = lt.GameController.transform;
        foreach (var button in lt.GameController.SkillButtons) button.transform.parent = skillRow.transform;
        var victory = lt.GameController.VictoryScreenScript;
        victory.OfflineTooltipBuyItemButton.gameObject.AddComponent<UISprite>();
        victory.OfflineTooltipSellButton.gameObject.AddComponent<UISprite>();
        lt.GameController.PauseButtonTransform.gameObject.AddComponent<BoxCollider>();
        while (lt.GameController.EnemyIndicators.Count < 9) lt.GameController.EnemyIndicators.Add((UISprite)Make(typeof(UISprite), lt.GameController.transform, "EnemyIndicator", 0));
        lt.CurrentWindow = LegendaryTeamWindows.Game;
        Layout(lt.GameController);
        lt.GameController.gameObject.SetActive(true);
        Assert.True(EngineHost.RunUntil(() => lt.GameController.CurrentGameMode == GameModes.GameCycle, 2000));
        return lt;
    }

    static ServerUser Fighter { get { return ServerHost.Users.FindByName("fighter"); } }

    [Fact]
    public void StageFightIsWonAndEndsTheStage()
    {
        var lt = Fight(BattleModes.Offline);
        var game = lt.GameController;
        Assert.True(EngineHost.RunUntil(() =>
        {
            // The player's part: a hero left idle is sent at an enemy, as a drag from hero to enemy does.
            foreach (var hero in game.MyTeam.Where(h => h.CurrentTargetBehaviour == null && (h.CurrentStatus == CharacterStatus.Standing || h.CurrentStatus == CharacterStatus.Bored)))
            {
                var enemy = game.OtherTeam.FirstOrDefault(e => e.IsTargetable);
                if (enemy != null) lt.Game.BeginAttack(hero, enemy);
            }
            return WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory);
        }, 20000));
        // Both waves (five bandits, one archer) fell to the heroes; the server took the stage as won.
        Assert.Equal(new[] { 5, 1 }, new[] { game.EnemyKillCount[Enemy.AIRaces.Bandit][Enemy.AIClasses.Warrior], game.EnemyKillCount[Enemy.AIRaces.Bandit][Enemy.AIClasses.Archer] });
        Assert.True(game.StageFinalResult);
        Assert.Equal((GameModes.AfterGameEnd, 1, 1), (game.CurrentGameMode, Fighter.Data.MaxAchievedMapId, LegendaryTeam.Instance.UserData.MaxAchievedMapId));
    }

    [Fact]
    public void PartyDyingLosesTheStage()
    {
        var game = Fight(BattleModes.Offline).GameController;
        foreach (var hero in game.MyTeam) hero.CurrentHealth = 1;
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.DownloadConsole), 3000));
        Assert.False(game.StageFinalResult);
        Assert.Empty(game.MyTeam);
        Assert.Equal((0, 45), (Fighter.Data.MaxAchievedMapId, Fighter.Data.Energy));
    }

    [Fact]
    public void SurvivalWavesAreCountedToTheEnd()
    {
        var game = Fight(BattleModes.Eternal).GameController;
        // The first wave falls as it comes in; the second is fought until no hero stands.
        Assert.True(EngineHost.RunUntil(() => game.OtherTeam.All(enemy => (enemy.CurrentHealth = 0) == 0) && game.CurrentWaveNumber == 2, 1500));
        foreach (var hero in game.MyTeam) hero.CurrentHealth = 1;
        Assert.True(EngineHost.RunUntil(() => game.CurrentGameMode == GameModes.AfterGameEnd, 3000));
        EngineHost.Run(30);
        Assert.Equal(2, Fighter.Data.MaxAchievedEternalFightWaves[MapModes.Normal]);
        Assert.Equal(game.TotalThreatValue, Fighter.Data.EternalFightScores[MapModes.Normal]);
    }

    [Fact]
    public void PauseFreezesTheFightUntilResumed()
    {
        var game = Fight(BattleModes.Offline).GameController;
        Func<string> positions = () => string.Join(";", game.CharactersOnScreen.Select(c => c.CharacterTransform.localPosition));
        Assert.True(EngineHost.RunUntil(() => game.OtherTeam.Count == 3, 100));
        UICamera.Click(Add<Button_Game_Pause>("Pause").gameObject);
        var paused = positions();
        EngineHost.Run(300);
        Assert.True(game.GameIsPaused && WindowController.Instance.IsWindowOpened(WindowIdentifiers.GamePause));
        Assert.Equal(paused, positions());
        UICamera.Click(Add<Button_Game_Resume>("Resume").gameObject);
        EngineHost.Run(60);
        Assert.False(game.GameIsPaused || WindowController.Instance.IsWindowOpened(WindowIdentifiers.GamePause));
        Assert.NotEqual(paused, positions());
        Assert.InRange(game.GamePausedTime, 4.9f, 5.1f);
    }

    // The gladiator's Axe Strike (its skill 1) on the enemy it fights: one hit of its damage roll
    // raised by the skill's level modifier, then the skill waits out its cooldown.
    [Fact]
    public void SkillHitsTheTargetAndHoldsItsCooldown()
    {
        var lt = Fight(BattleModes.Offline);
        var game = lt.GameController;
        var gladiator = lt.Characters[1];
        Assert.True(EngineHost.RunUntil(() => gladiator.CurrentStatus == CharacterStatus.Attacking, 2000));
        var target = gladiator.CurrentTargetBehaviour;
        var hits = new List<float>();
        game.BeingAttacked += (character, attacker, damage) => { if (attacker == gladiator && character == target) hits.Add(damage); };
        game.SelectCharacter(gladiator);
        UICamera.Click(game.SkillButtons[0].gameObject);
        var skill = gladiator.Skills[1];
        Assert.True(EngineHost.RunUntil(() => hits.Count > 0, 200));
        var modifier = 1 + lt.SkillInfos[1].SkillEffectsPerLevel[SkillTier.One].EffectModifier1;
        Assert.InRange(hits[0], (int)gladiator.CurrentMinDamage * modifier, (int)gladiator.CurrentMaxDamage * modifier);
        Assert.False(skill.IsAvailable);
        Assert.InRange(skill.RemainingCooldown, 6f, 8f);
        Assert.True(EngineHost.RunUntil(() => skill.IsAvailable, 600));
    }

    // The second hero's key picks the paladin; the first skill key casts its Divine Shield.
    [Fact]
    public void KeyboardShortcutsSelectAHeroAndUseItsSkill()
    {
        var lt = Fight(BattleModes.Offline);
        Add<KeyboardController>("Keyboard", 0);
        Action<KeyCode> press = key => { Input.SetKey(key, true); EngineHost.Step(); Input.SetKey(key, false); EngineHost.Step(); };
        press(KeyCode.Alpha2);
        Assert.Same(lt.Characters[3], lt.GameController.SelectedCharacter);
        press(KeyCode.Q);
        Assert.False(lt.Characters[3].Skills[3].IsAvailable);
        Assert.True(EngineHost.RunUntil(() => lt.Characters[3].TakeDamageMultipler == 0, 100));
    }

    // A skill still cooling down is refused: its button does nothing until the cooldown ends.
    [Fact]
    public void SkillOnCooldownIsRefused()
    {
        var lt = Fight(BattleModes.Offline);
        var game = lt.GameController;
        game.SelectCharacter(lt.Characters[3]);
        UICamera.Click(game.SkillButtons[0].gameObject);
        EngineHost.Run(120);
        var cooldown = lt.Characters[3].Skills[3].RemainingCooldown;
        UICamera.Click(game.SkillButtons[0].gameObject);
        EngineHost.Run(120);
        Assert.Equal(1, game.UsedSkills[3]);
        Assert.True(lt.Characters[3].Skills[3].RemainingCooldown < cooldown);
    }

    // A hit rolls between the bounds, less a tenth of the target's armour (at most 70% of the roll);
    // a critical multiplies the roll first.
    [Fact]
    public void DamageIsReducedByArmourAndRaisedByCriticals()
    {
        EngineHost.Reset();
        var random = Add<RandomNumberGenerator>("Random", 0, null, r => r.Chances = new[] { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 });
        bool critical;
        Assert.Equal((40, false), (random.CalculateDamage(50, 50, 100, out critical, 0), critical));
        Assert.Equal((15, false), (random.CalculateDamage(50, 50, 400, out critical, 0), critical));
        Assert.Equal((90, true), (random.CalculateDamage(50, 50, 400, out critical, 100, 2.5f), critical));
        Assert.InRange(random.CalculateDamage(10, 20, 0, out critical), 10, 19);
    }
}

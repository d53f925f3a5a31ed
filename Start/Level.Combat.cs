// The start's main level, combat area: the fight's field, windows and buttons, and the fight's prefabs (heroes, enemies, throwables, skill effects).
using System;
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

public static partial class Program
{
    static partial void BuildCombat(LegendaryTeam lt)
    {
        var game = lt.GameController;
        Get<RandomNumberGenerator>().Chances = Enumerable.Repeat(10, 10).ToArray();
        lt.Camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>(); // blurs the fight behind its end windows
        // The fight field as the scene lays it out, in the UI root's pixels (a 1280x720 screen, 1/360 unit a pixel).
        _level.localScale = Vector3.one / 360f;
        game.LeftBorderTransform.localPosition = game.PvpLeftBorder.localPosition = new Vector3(-560, 0);
        game.RightBorderTransform.localPosition = new Vector3(560, 0);
        game.TopBorderTransform.localPosition = new Vector3(0, 60);
        game.BottomBorderTransform.localPosition = new Vector3(0, -300);
        for (int i = 0; i < 5; i++)
        {
            game.CharacterPointsOffLine.Add(Node("CharacterPointOffLine", game.transform).transform);
            game.CharacterPointsPVP.Add(Node("CharacterPointPVP", game.transform).transform);
            game.CharacterPointsOffLine[i].localPosition = game.CharacterPointsPVP[i].localPosition = new Vector3(-380 + 40 * (i % 2), 20 - 70 * i);
            if (i < 4) game.AfterGameCharacterPoints.Add(Node("AfterGameCharacterPoint", game.transform).transform);
            if (i < 4) game.AfterGameCharacterPoints[i].localPosition = new Vector3(-200 + 120 * i, -120);
        }
        for (int i = 0; i < 9; i++) game.EnemyIndicators.Add(Node("EnemyIndicator", game.transform).AddComponent<UISprite>());
        var skillRow = Node("SkillButtons", game.transform).AddComponent<UIWidget>();
        game.SkillButtons = Enumerable.Range(0, 4).Select(i => Button<Button_Game_UseSkill>(skillRow.transform)).ToArray();
        game.HealPrefabParticleEmitter.gameObject.AddComponent<ParticleRenderer>();
        game.ExperienceBars = Enumerable.Range(0, 4).Select(i => Node("ExperienceBar", game.transform).AddComponent<UIProgressBar>()).ToArray();
        foreach (var bar in game.ExperienceBars.Concat(new[] { game.CurrentWaveProgressBar })) bar.foregroundWidget = Node("Foreground", bar.transform).AddComponent<UISprite>();
        game.VsPanelController.gameObject.SetActive(false); // shown for an arena match
        Add<HUDText>(game.VsPanelController.TimeIsUp); // the match's messages: double damage, time up, knock-out
        // The priest's heal panel follows the hero it is opened on: none until then.
        UnityEngine.Object.Destroy(game.HealAvatarPanel.CurrentCharacterBehaviour.gameObject);
        game.HealAvatarPanel.CurrentCharacterBehaviour = null;
        game.HealAvatarPanel.HealAvatarTransform.gameObject.SetActive(false); // shut until a priest's drag opens it
        // The heal pad (the quick-heal option), 120 pixels beside the priest: its area on layer 26 (the priest in it), in its
        // window a portrait a party slot, each taking the finger on layer 27. The avatar panel (the avatar-panel option), shown
        // as a fight starts: a button a party slot.
        var heal = game.HealAvatarPanel;
        heal.UseAvatarPanel = true;
        heal.gameObject.layer = 26;
        heal.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(400, 400);
        heal.HealAvatarItems = Enumerable.Range(0, 4).Select(i => (PriestHealAvatarItem)Part(typeof(PriestHealAvatarItem), heal.HealAvatarTransform, 1)).ToList();
        for (var i = 0; i < 4; i++) heal.HealAvatarItems[i].transform.localPosition = new Vector3(-120 + 80 * i, 0);
        foreach (var item in heal.HealAvatarItems) item.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(70, 70);
        game.GameAvatarPanelController.gameObject.SetActive(false);
        game.GameAvatarPanelController.AvatarButtons = Enumerable.Range(0, 4).Select(i => Button<Button_Game_AvatarPanel_Avatar>(game.GameAvatarPanelController.transform)).ToArray();
        for (var i = 0; i < 4; i++) game.GameAvatarPanelController.AvatarButtons[i].Index = i;
        // Survival's enemies table is made as the fight's window first opens, past the data's loading.
        lt.EternalController.transform.parent = game.transform;
        lt.EternalController.gameObject.SetActive(true);
        Add<Button_Game_Pause>(game.PauseButtonTransform.gameObject);
        Add<Button_Game_Pause>(game.SurrenderButtonTransformOnline.gameObject); // an arena match's: it opens the online surrender window
        Add<Assets.Scripts.GUI.Game.Button_Game_AutoAttack>(game.AutoAttackButtonTransform.gameObject);
        Part<KeyboardController>();
        game.VictoryScreenScript.RewardBox.gameObject.AddComponent<BoxCollider>();
        game.VictoryScreenScript.RewardBox.gameObject.AddComponent<SkeletonAnimation>();

        // The fight's windows: pause (resume, back to the main menu, surrender, the controls, the sound, music and avatar
        // switches), victory, defeat (back to the main menu, try again, the arena's new match and opponent's profile).
        var pause = Part<Window_Game_PauseMenu>(game.transform);
        Fill(pause, 1);
        Button<Button_Game_Resume>(pause.transform);
        Button<Button_Game_BackToMenu>(pause.transform);
        Button<Button_Game_Surrender>(pause.transform);
        Button<Button_Game_Controls>(pause.transform);
        Button<Button_Game_SoundOnOff>(pause.transform).IsInPauseMenu = true;
        Button<Button_Game_MusicOnOff>(pause.transform).IsInPauseMenu = true;
        Button<Button_Game_AvatarOnOff>(pause.transform);
        // An online match's pause: surrender or resume; the wait while the opponent is away.
        var surrender = Node(WindowIdentifiers.GameSurrender.ToString(), game.transform).transform;
        Button<Button_Game_Surrender>(surrender);
        Button<Button_Game_OnlineResume>(surrender);
        var waitForOpponent = Part<Window_Game_WaitForOpponent>(game.transform);
        Fill(waitForOpponent, 1);
        var defeat = Part<Window_Game_DefeatMenu>(game.transform);
        Fill(defeat, 1);
        defeat.OnlineRankPanel.gameObject.AddComponent<UISprite>();
        Add<Button_Game_BackToMenu>(defeat.MainMenuButton.gameObject);
        Add<Button_Game_TryAgain>(defeat.TryAgainButton.gameObject);
        Add<Button_Game_FightAgain>(defeat.FindNewMatchButton.gameObject);
        Add<Button_Game_OpponentProfile>(defeat.OpponentProfileButton.gameObject);
        // The victory window: the arena's rank panel, main menu and new match buttons (in its online part); the stage's next
        // level; the earned item's icon; the friends list's row (a prefab, shut); the waiting item's fetch window (the item
        // comparison) with its fetch and discard, and the in-game inventory.
        var victory = game.VictoryScreenScript;
        victory.OnlineRankPanel.gameObject.AddComponent<UISprite>();
        victory.OnlineRankPanel.gameObject.SetActive(false); // shown by the online victory's animation
        victory.OnlineMainMenuButton.transform.parent = victory.OnlineFindNewMatchButton.transform.parent = victory.VictoryMenuOnlineTransform;
        Add<Button_Game_BackToMenu>(victory.OnlineMainMenuButton.gameObject);
        Add<Button_Game_FightAgain>(victory.OnlineFindNewMatchButton.gameObject);
        UnityEngine.Object.Destroy(victory.FacebookFriendSlot);
        victory.FacebookFriendSlot = new GameObject("Slot_FacebookFriend");
        victory.FacebookFriendSlot.SetActive(false);
        Fill(victory.FacebookFriendSlot.AddComponent<Slot_FacebookFriend>(), 1);
        Button<Button_Game_NextLevel>(victory.OfflineThirdScreen);
        Button<Button_Game_Ok>(victory.transform);
        Add<Button_VictoryMenu_ShowItemTooltip>(victory.OfflineItemIcon.gameObject);
        var inventory = game.InGameInventoryScreenScript;
        Button<Button_InGameInventory_FetchItem>(game.InGameItemComparisonScript.transform);
        Button<Button_Game_DiscardItem>(game.InGameItemComparisonScript.transform);
        // The windows' Spine animations (the defeat's, the versus screen's shield) hold their skeletons, as the scene does, before
        // the windows first open.
        foreach (var spine in new[] { defeat.SpineAnimation, lt.CommonUIController.VersusScreenController.WaitForOpponentScreen.ShieldAnimation }) spine.Reset();
        // The three task rows of the pause and victory windows.
        foreach (var window in new Component[] { pause, game.VictoryScreenScript })
            window.GetType().GetField("TaskItems").SetValue(window, Enumerable.Range(0, 3).Select(i => Part<LevelSelection_TaskItem>(window.transform)).ToArray());
        foreach (var row in pause.TaskItems.Concat(game.VictoryScreenScript.TaskItems)) Fill(row, 1);
        // The map's flags (Level.Windows.cs) with the tap effect that a fight's start switches back on; the fight menu with the
        // survival and arena buttons; survival's difficulty window: the difficulty window, showing its survival panel.
        foreach (var flag in lt.MapController.GetComponentsInChildren<Button_Map_ClickableWaypoint>(true)) flag.ClickArea.AddComponent<UIButtonScale>();
        Button<Button_Map_OpenMapContainerWindows>(lt.MapController.transform);
        var fightMenu = Node(WindowIdentifiers.EnterFightButtonCollection.ToString(), _level).transform; // a child window, opened from the map and the main menu
        Button<Button_Map_StartSurvivalFromScrollMenu>(fightMenu);
        Button<Button_Map_StartSurvivalMode>(fightMenu);
        Button<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>(fightMenu).TargetWindow = WindowIdentifiers.MapArenaSelection; // and the arena's
        Button<Button_Map_SelectDifficulty>(lt.MapController.DifficultySelectionController.EternalDifficultySelectionTransform).DifficultyMode = LegendaryLibrary.Models.General.MapData.MapModes.Normal;

        // The versus screen's second screen, as an arena match starts: a slot, head and level for each of four heroes a side.
        var versus = lt.CommonUIController.VersusScreenController.StartFightWithOpponentScreen;
        for (int i = 0; i < 4; i++)
        {
            versus.MyTeamCharacterSlots.Add(Node("MyTeamCharacterSlot", versus.transform).transform);
            versus.OtherTeamCharacterSlots.Add(Node("OtherTeamCharacterSlot", versus.transform).transform);
            versus.MyTeamAvatars.Add(Node("MyTeamAvatar", versus.MyTeamCharacterSlots[i]).AddComponent<UISprite>());
            versus.OtherTeamAvatars.Add(Node("OtherTeamAvatar", versus.OtherTeamCharacterSlots[i]).AddComponent<UISprite>());
            versus.MyTeamLevelPoints.Add(Node("MyTeamLevel", versus.MyTeamCharacterSlots[i]).AddComponent<UILabel>());
            versus.OtherTeamLevelPoints.Add(Node("OtherTeamLevel", versus.OtherTeamCharacterSlots[i]).AddComponent<UILabel>());
        }

        // The reward screen (survival's and the arena's special reward box): its chest, then up to three boxes, each with its
        // earned reward (an item's icon among them) and a collider to take the pick; beside its play again, repick and main menu
        // buttons, the next and discard-waiting-item buttons. The Spine animations hold their skeletons.
        var rewards = lt.CommonUIController.RewardBoxScreen;
        for (var i = 0; i < 3; i++)
        {
            var box = Part<RewardBox>(rewards.RewardBoxesContainer.transform);
            box.Index = i;
            box.gameObject.AddComponent<BoxCollider>();
            box.gameObject.AddComponent<SkeletonAnimation>().Reset();
            Fill(box, 1);
            var earned = Part<RewardBox_EarnedReward>(box.GridContainer.transform);
            earned.RewardBox = box;
            Fill(earned, 1);
            box.BoxEarnedRewards = new[] { earned };
            rewards.RewardBoxList.Add(box);
        }
        rewards.ChestSkeletonAnimation.Reset();
        Button<Button_RewardBox_ShuffleWithAd>(rewards.RepickButton.AdObjectsTransform);
        Button<Button_RewardBox_Next>(rewards.transform);
        Button<Button_RewardBox_DiscardWaitingItem>(rewards.transform);

        AddWindow(WindowIdentifiers.GamePause, pause.transform);
        AddWindow(WindowIdentifiers.GameVictory, game.VictoryScreenScript.transform);
        AddWindow(WindowIdentifiers.DownloadConsole, defeat.transform);
        AddWindow(WindowIdentifiers.GameSurrender, surrender);
        AddWindow(WindowIdentifiers.GameWaitForOpponent, waitForOpponent.transform);
        AddWindow(WindowIdentifiers.GameInventory, inventory.transform);
        AddWindow(WindowIdentifiers.FetchItem, game.InGameItemComparisonScript.transform);
        AddWindow(WindowIdentifiers.CommonRewardScreen, rewards.transform);
        AddWindow(WindowIdentifiers.EnterFightButtonCollection, fightMenu);
    }

    // The fight's resources: the heroes (Characters/<type>) and enemies (Enemies/<name>) with their skills, health bars and
    // Spine skeletons; the throwables, the skill effects; the layers of the two teams.
    static partial void RegisterCombatPrefabs()
    {
        EngineHost.SetLayerName(9, "MyTeam"); // the heroes the game picks (GameController: mask 512)
        EngineHost.SetLayerName(10, "OtherTeam"); // the enemies it aims at (mask 1024)
        var skeleton = new SkeletonDataAsset { skeletonJSON = Resources.Load<TextAsset>("Skeletons/Character") };
        Character<GladiatorBehaviour>("Characters/Gladiator", 1, skeleton, (typeof(GladiatorAxeString), 1), (typeof(GladiatorBattleCry), 9));
        Character<HunterBehaviour>("Characters/Hunter", 2, skeleton, (typeof(HunterPiercingArrow), 2), (typeof(HunterFocus), 10));
        Character<PaladinBehaviour>("Characters/Paladin", 3, skeleton, (typeof(PaladinDivineShield), 3), (typeof(PaladinHolyRoar), 11));
        var priest = Character<PriestBehaviour>("Characters/Priest", 4, skeleton, (typeof(PriestHealTarget), 4), (typeof(PriestGroupHeal), 12));
        priest.IsHealer = priest.IsThrower = true; // it heals the heroes (its drag aims at them) from its range
        // The five bandits again on each continent, each enemy id of the data a prefab of its own (its pool is kept by its id).
        for (var continent = 0; continent < 5; continent++)
        {
            var suffix = continent == 0 ? "" : " " + (continent + 1);
            Character<BanditWarriorBehaviour>("Enemies/Bandit" + suffix, continent * 5 + 1, skeleton);
            Character<BanditShooterBehaviour>("Enemies/Bandit Archer" + suffix, continent * 5 + 2, skeleton);
            Character<BanditMageBehaviour>("Enemies/Bandit Mage" + suffix, continent * 5 + 3, skeleton);
            Character<BanditElitBehaviour>("Enemies/Bandit Elite" + suffix, continent * 5 + 4, skeleton);
            var boss = Character<BanditBossBehaviour>("Enemies/Bandit Boss" + suffix, continent * 5 + 5, skeleton, (typeof(BanditBossQuakee), 13), (typeof(BanditBossSlam), 14));
            boss.MinSkillUseTime = boss.MinSkillUseTimeAfterTransform = 8;
            boss.MaxSkillUseTime = boss.MaxSkillUseTimeAfterTransform = 12;
        }
        foreach (var name in new[] { "Throwables/Bandit", "Throwables/BanditMage", "Throwables/ThrowArrow" })
        {
            var throwable = Root<Throwable>(name);
            throwable.ThrowableSpeed = 600; // in the fight field's pixels a second
            Wire(throwable);
            EngineHost.RegisterResource(name, throwable.gameObject);
        }
        foreach (var name in new[] { "Skills/SkillStart", "Skills/LevelUp", "Skills/Gladiator/Axe Strike", "Skills/Gladiator/BattleCry", "Skills/Hunter/PiercingArrow", "Skills/Hunter/Focus",
            "Skills/Paladin/DivineShield", "Skills/Paladin/HolyRoar", "Skills/Priest/HealTarget", "Skills/Bosses/BanditBoss/Quake", "Skills/Bosses/BanditBoss/SlamLast" })
        {
            var effect = new GameObject(name);
            Node("rune10", effect.transform).AddComponent<NcCurveAnimation>();
            EngineHost.RegisterResource(name, effect);
        }
    }

    // A character's prefab: its behaviour on the root with a body's box (its feet at the root, as a Spine skeleton's), its
    // skills, its health bar (the sprite and the three bars it looks up by name) and its Spine skeleton.
    static T Character<T>(string path, int id, SkeletonDataAsset skeleton, params (Type skill, int skillId)[] skills) where T : CharacterBehaviour
    {
        var prefab = new GameObject(path.Substring(path.IndexOf('/') + 1));
        prefab.SetActive(false);
        var body = prefab.AddComponent<BoxCollider>();
        body.size = new Vector3(80, 120, 1);
        body.center = new Vector3(0, 50, 0);
        if (path.StartsWith("Enemies/")) prefab.layer = 10; // OtherTeam
        var character = prefab.AddComponent<T>();
        character.CharacterId = id;
        character.IsAI = path.StartsWith("Enemies/");
        Fill(character, 2);
        foreach (var skill in skills) ((LegendarySkill)Wire(prefab.AddComponent(skill.skill))).SkillId = skill.skillId;
        character.SpineAnimation.skeletonDataAsset = skeleton;
        var bar = character.HealthScript;
        foreach (var sprite in new Component[] { bar, bar.Health, bar.Damage }) sprite.gameObject.AddComponent<UISprite>();
        foreach (var name in new[] { "DamageBarSprite", "HealthBarSprite", "ShadowSprite" })
            Node(name, bar.transform).AddComponent<UISprite>();
        EngineHost.RegisterResource(path, prefab);
        return character;
    }
}

// The fight's jobs, from the start: a stage taken from the map, a survival fight, an arena match and
// auto attack, each to its end screen; then the fight's rules.
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.GUI.Game;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.MapData;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CombatTests
{
    // What a new process starts without, beyond Jobs.ForgetStatics: a fight's stopped time (a boss's skill stops it) and survival's
    // made enemies.
    // The shipped heroes (Resources/Heroes): the gladiator and the paladin in the party.
    static System.Collections.Generic.Dictionary<int, Hero> ShippedHeroes()
    {
        return Hero.DeserializeDictionary(new ByteStream(File.ReadAllBytes(Path.Combine(Program.AssetsFolder, "Resources", "Heroes.bytes")), true));
    }

    // A user with the shipped heroes (set up as given), logged in to the main menu.
    static ServerUser LogIn(Action<ServerUser> setUp = null)
    {
        return Jobs.LogIn("fighter", user =>
        {
            user.Heroes = ShippedHeroes();
            if (setUp != null) setUp(user);
        });
    }

    // A party of level 5, which wins its stage and meets the bandit boss however the fight's dice fall (a level 1 party
    // falls to the boss's wave about one time in four).
    static void Seasoned(ServerUser user)
    {
        foreach (var hero in user.Heroes.Values) hero.Level = 5;
    }

    // The map from the main menu, the normal difficulty, the stage's flag, the level window's fight button.
    static GameController StageFromTheMap(int stage)
    {
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Jobs.Tap<Button_MapDifficultySelection>();
        Jobs.Tap(lt.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == MapModes.Normal));
        Jobs.Tap(lt.MapController.ClickableWaypoints[stage].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.Game && lt.GameController.CurrentGameMode == GameModes.GameCycle, 2000));
        return lt.GameController;
    }

    static bool Ended()
    {
        return WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory) || WindowController.Instance.IsWindowOpened(WindowIdentifiers.DownloadConsole);
    }

    [Fact]
    public void StageTakenFromTheMapIsWon()
    {
        var user = LogIn(Seasoned);
        var energy = user.Data.Energy;
        var game = StageFromTheMap(1);
        Assert.True(EngineHost.RunUntil(Ended, 20000));
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory));
        Assert.True(game.StageFinalResult);
        var lt = LegendaryTeam.Instance;
        Assert.Equal((1, 1), (user.Data.MaxAchievedMapId, lt.UserData.MaxAchievedMapId));
        Assert.Equal(energy - lt.GameServerConstants.HeroEnergyDeductionAmount, user.Data.Energy);
        // The stage's gold in the share its score makes (the data's coefficient is 1), paid on both sides.
        var constants = lt.GameServerConstants;
        Assert.Equal(constants.MapMaximumGoldRewardForStage * user.Data.StageScores[1][MapModes.Normal] / constants.MapMaximumAchievableScore, game.StageFinalGoldEarned);
        Assert.True(game.StageFinalGoldEarned > 0);
        Assert.Equal((game.StageFinalGoldEarned, game.StageFinalGoldEarned), (user.Data.Gold, lt.UserData.Gold));
        // The victory's next level: the map, the next stage's level window, its fight; won again, back to the main menu.
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<Button_Game_NextLevel>().gameObject.activeInHierarchy, 1000));
        Jobs.Tap<Button_Game_NextLevel>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection), 300));
        Assert.Equal(2, lt.MapController.SelectedStageId25);
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.Game && game.CurrentGameMode == GameModes.GameCycle, 2000));
        Assert.True(EngineHost.RunUntil(Ended, 20000));
        Assert.True(game.StageFinalResult);
        Assert.Equal(2, user.Data.MaxAchievedMapId);
        EngineHost.Run(300);
        if (lt.GameController.AchievementSliderScreenTransform.gameObject.activeInHierarchy)
            Jobs.Tap(Jobs.Find<Button_AchievementSliderScreen_Continue>(), 300);
        // A tap blows the victory's chest: the friends' list shows (a stand-in row a hero), and none of the arena's buttons.
        var victory = game.VictoryScreenScript;
        Assert.True(EngineHost.RunUntil(() => { Jobs.Touch(Vector2.one); return victory.FacebookFriendsController.gameObject.activeInHierarchy; }, 1000));
        Assert.Equal(lt.Characters.Count, victory.DummyFacebookFriendsList.Count(slot => slot.activeInHierarchy));
        Assert.DoesNotContain(lt.transform.root.GetComponentsInChildren<Button_Game_FightAgain>(), button => button.gameObject.activeInHierarchy);
        Jobs.Tap<Button_VictoryMenu_Left>(); // the main menu, an item being earned
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu && lt.MainMenuController.gameObject.activeInHierarchy, 300));
        // The first stage fought again: its pause menu shows the stage's tasks, a row each.
        StageFromTheMap(1);
        Jobs.Tap(Jobs.Find<Button_Game_Pause>());
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.GamePause));
        Assert.Equal(lt.StageTaskController.StageTasks.Count, Jobs.Find<Window_Game_PauseMenu>().TaskItems.Count(row => row.gameObject.activeSelf));
    }

    // Auto attack hands the party to the AI, and the stage is fought to its end.
    [Fact]
    public void AutoAttackFightsTheStageToItsEnd()
    {
        LogIn();
        var game = StageFromTheMap(1);
        Jobs.Tap<Button_Game_AutoAttack>();
        Assert.True(game.IsAutoAttackEnabled);
        Assert.True(EngineHost.RunUntil(Ended, 20000));
        Assert.True(game.StageFinalResult);
    }

    // Survival from the map's fight menu (open past stage 20): the waves come until the party falls, and the server keeps the waves reached.
    [Fact]
    public void SurvivalIsFoughtToItsEnd()
    {
        var user = LogIn(u => { u.Data.MaxAchievedMapId = 20; u.Data.LastPlayedMapMode = MapModes.Normal; });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Jobs.Tap<Button_Map_OpenMapContainerWindows>();
        Jobs.Tap<Button_Map_StartSurvivalFromScrollMenu>();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.EternalStatus));
        // Closed (and the fight menu) with no fight: a log-out and in starts none, and a stage opens its level window.
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Jobs.Tap(lt.MapController.BackButton);
        Jobs.Tap(lt.MainMenuController.GetComponentsInChildren<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>().First(button => button.TargetWindow == WindowIdentifiers.MainMenuGeneralSettings));
        Jobs.Tap(lt.MainMenuController.SettingsWindow.ButtonLogOut);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 200));
        var energy = user.Data.Energy;
        Jobs.LogInByTheForm("fighter");
        EngineHost.Run(200);
        Assert.Equal((LegendaryTeamWindows.MainMenu, energy), (lt.CurrentWindow, user.Data.Energy));
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Jobs.Tap(lt.MapController.ClickableWaypoints[21].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Jobs.Tap<Button_Map_OpenMapContainerWindows>();
        Jobs.Tap<Button_Map_StartSurvivalFromScrollMenu>();
        Jobs.Tap<Button_Map_SelectDifficulty>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.Game && lt.GameController.CurrentGameMode == GameModes.GameCycle, 2000));
        Assert.Equal(BattleModes.Eternal, lt.GameController.CurrentBattleMode);
        Assert.True(EngineHost.RunUntil(Ended, 60000));
        EngineHost.Run(60);
        Assert.Equal(lt.GameController.CurrentWaveNumber, user.Data.MaxAchievedEternalFightWaves[MapModes.Normal]);

        ClaimTheRewardBoxsGold(user);
    }

    // The special reward box (the data's gifts of survival and the arena, tier 1: gold, energy, the gladiator's worn helmet): a
    // tap blows the victory's chest and the reward screen shows a box a gift; the first box tapped opens on its gift (the gold),
    // and the next button claims it, the server paying it once and the client showing what the server gave, then goes on to the
    // main menu.
    static void ClaimTheRewardBoxsGold(ServerUser user)
    {
        var lt = LegendaryTeam.Instance;
        var screen = lt.CommonUIController.RewardBoxScreen;
        Assert.True(EngineHost.RunUntil(() => { Jobs.Touch(Vector2.one); return screen.RewardBoxScreenTransform.gameObject.activeInHierarchy; }, 1000));
        Assert.Equal(3, screen.RewardBoxList.Count(box => box.gameObject.activeInHierarchy));
        var gift = screen.SpecialRewardBox.SpecialRewards[0];
        Assert.Equal(LegendaryLibrary.Models.General.SocialData.GiftTypes.Gold, gift.GiftType);
        Assert.InRange(gift.Amount, 100, 300);
        var gold = user.Data.Gold;
        Assert.Equal(gold, lt.UserData.Gold);
        Jobs.Tap(screen.RewardBoxList[0]);
        Assert.True(EngineHost.RunUntil(() => screen.IsBoxOpenAnimationComplete, 600));
        Jobs.Tap<Button_RewardBox_Next>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu, 1000));
        Assert.Equal((gold + gift.Amount, gold + gift.Amount), (user.Data.Gold, lt.UserData.Gold));
        Assert.Null(user.RewardBox);
    }

    // A player with a rival on the server joins the arena's queue from the main menu, into the fight against the computer.
    static ServerUser IntoTheArena()
    {
        var user = LogIn(u =>
        {
            u.Data.LastPlayedMapMode = MapModes.Normal;
            ServerHost.Users.Create("rival", LegendaryLibrary.Models.General.PlatformTypes.StandAlone).Heroes = ShippedHeroes();
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.transform.root.GetComponentsInChildren<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>().First(button => button.TargetWindow == WindowIdentifiers.MapArenaSelection));
        Jobs.Tap<Button_Map_JoinArenaQueue>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.Game && lt.GameController.CurrentGameMode == GameModes.GameCycle, 3000));
        return user;
    }

    // The arena from the main menu: with nobody else waiting, the queue matches the player with the computer, which plays
    // another user's party; the match is fought to its end screen.
    [Fact]
    public void ArenaMatchIsFoughtToItsEnd()
    {
        var user = IntoTheArena();
        var lt = LegendaryTeam.Instance;
        Assert.Equal(BattleModes.Ai, lt.GameController.CurrentBattleMode);
        Assert.True(EngineHost.RunUntil(Ended, 20000));
        EngineHost.Run(100);
        // The match is counted, won or lost, on the server and the client, and its energy is spent.
        Assert.Equal((1, 1), (user.Data.PvpData.WinCount + user.Data.PvpData.LossCount, lt.UserData.PvpData.WinCount + lt.UserData.PvpData.LossCount));
        Assert.Equal(lt.GameServerConstants.MaxEnergy - lt.GameServerConstants.HeroEnergyDeductionAmount, user.Data.Energy);
        // Fight again (won or lost): by the main menu back into the arena's queue.
        Jobs.Tap(lt.transform.root.GetComponentsInChildren<Button_Game_FightAgain>().First(button => button.gameObject.activeInHierarchy), 0);
        lt.Game.CurrentBattleMode = BattleModes.Offline;
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu && lt.Game.CurrentBattleMode == BattleModes.Online, 300));
    }

    // In the arena the computer's gladiator cries its battle cry: its enemies, the player's heroes, turn on it.
    [Fact]
    public void OpposingBattleCryDrawsThePlayersHeroes()
    {
        IntoTheArena();
        var lt = LegendaryTeam.Instance;
        var game = lt.GameController;
        var gladiator = game.OtherTeam.First(character => character.Skills.ContainsKey(9));
        foreach (var hero in game.MyTeam) { hero.CurrentTargetBehaviour = null; hero.CurrentTarget = null; }
        ((GladiatorBattleCry)gladiator.Skills[9]).SkillOperations();
        Assert.All(game.MyTeam, hero => Assert.Same(gladiator, hero.CurrentTargetBehaviour));
    }

    // Two players matched in the arena: each joins the battle, the countdown waits for both players' start (the game's sent
    // after its versus screen). The player gives the first match up by the fight's surrender button and sees the defeat, both
    // sides counted, and goes back to the main menu; a second match from the main menu is fought until the other player
    // surrenders, and ends on its victory.
    [Fact]
    public void TwoMatchedPlayersFightTheirArenaMatchToItsEnd()
    {
        OtherPlayer rival = null;
        var user = LogIn(u =>
        {
            u.Data.LastPlayedMapMode = MapModes.Normal;
            rival = new OtherPlayer("rival");
            rival.User.Heroes = ShippedHeroes();
        });
        var lt = LegendaryTeam.Instance;
        Match(user, rival);
        Jobs.Tap(lt.GameController.SurrenderButtonTransformOnline.GetComponent<Button_Game_Pause>());
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameSurrender));
        Jobs.Tap<Button_Game_Surrender>();
        Assert.True(EngineHost.RunUntil(Ended, 3000));
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.DownloadConsole));
        Assert.Equal((1, 1), (user.Data.PvpData.LossCount, lt.UserData.PvpData.LossCount));
        Assert.Equal(1, rival.User.Data.PvpData.WinCount);
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<Button_Game_BackToMenu>().gameObject.activeInHierarchy, 600));
        Jobs.Tap<Button_Game_BackToMenu>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu && lt.MainMenuController.gameObject.activeInHierarchy, 300));

        Match(user, rival);
        rival.Send(LegendaryLibrary.Photon.Operations.OperationCode.PvPSurrenderBattleRequest);
        Assert.True(EngineHost.RunUntil(Ended, 3000));
        EngineHost.Run(100);
        Assert.Equal((1, 1), (user.Data.PvpData.WinCount, lt.UserData.PvpData.WinCount));
        Assert.Equal(1, rival.User.Data.PvpData.LossCount);
        // The victory's online part shows once (the match's end closes the fight once), and its chest holds the arena's box.
        var victory = lt.GameController.VictoryScreenScript;
        Assert.True(EngineHost.RunUntil(() => victory.OnlineOpenChestScreenLabel.gameObject.activeInHierarchy, 1000));
        Assert.True(victory.VictoryMenuOnlineTransform.gameObject.activeInHierarchy);
        ClaimTheRewardBoxsGold(user);
    }

    // The rival waiting in the arena's queue, the player joins it by the main menu's arena window, both join the battle and
    // start: the match is fought.
    static void Match(ServerUser user, OtherPlayer rival)
    {
        var lt = LegendaryTeam.Instance;
        rival.Send(LegendaryLibrary.Photon.Operations.OperationCode.JoinArenaQueue);
        Jobs.Tap(lt.transform.root.GetComponentsInChildren<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>().First(button => button.TargetWindow == WindowIdentifiers.MapArenaSelection));
        Jobs.Tap<Button_Map_JoinArenaQueue>();
        Assert.True(EngineHost.RunUntil(() => user.BattleId != null && user.BattleId == rival.User.BattleId, 300));
        rival.Send(LegendaryLibrary.Photon.Operations.OperationCode.PvPJoinBattleRequest, LegendaryLibrary.Photon.Operations.ParameterCode.GameId, rival.User.BattleId);
        rival.Send(LegendaryLibrary.Photon.Operations.OperationCode.PvEStartBattleRequest);
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.Game && lt.GameController.CurrentGameMode == GameModes.GameCycle, 3000));
        Assert.Equal(BattleModes.Online, lt.GameController.CurrentBattleMode);
        Assert.Equal("rival", lt.GameController.PvpEnemyName);
        EngineHost.Run(300);
    }

    // Stage 5's second wave brings the bandit boss, which uses its shipped skills in turn: the ground shakes under the heroes
    // near it, and the skill ends, the boss fighting on. A level 3 party holds the boss until its first skill (8-12 s), which a
    // seasoned one sometimes kills before.
    [Fact]
    public void BanditBossUsesItsSkills()
    {
        LogIn(u => { u.Data.MaxAchievedMapId = 4; foreach (var hero in u.Heroes.Values) hero.Level = 3; });
        var game = StageFromTheMap(5);
        var lt = LegendaryTeam.Instance;
        BossBehaviour boss = null;
        var hurt = 0;
        game.BeingAttacked += (character, attacker, damage) => { if (attacker is BossBehaviour && attacker.UsingSkill) hurt++; };
        Assert.True(EngineHost.RunUntil(() => (boss = game.OtherTeam.OfType<BossBehaviour>().FirstOrDefault()) != null && boss.UsingSkill, 6000));
        Assert.True(EngineHost.RunUntil(() => !boss.UsingSkill, 600));
        Assert.True(hurt > 0);
        Assert.False(LegendaryTeam.TimeStopped);
    }

    // The party falling loses the stage: the defeat window opens, the stage is not reached and the energy is spent.
    [Fact]
    public void PartyFallingLosesTheStage()
    {
        var user = LogIn(u =>
        {
            foreach (var hero in u.Heroes.Values) hero.IsOnParty = hero.CharacterId == 4;
            u.Data.Energy = 5; // the stage's own
            u.Data.Crystal = 20;
        });
        var game = StageFromTheMap(1);
        Assert.True(EngineHost.RunUntil(Ended, 20000));
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.DownloadConsole));
        Assert.False(game.StageFinalResult);
        Assert.Empty(game.MyTeam);
        Assert.Equal((0, 0), (user.Data.MaxAchievedMapId, user.Data.Energy));
        // Try again with no energy left: the energy window; its refill, then the stage again, for its energy; lost again,
        // back to the main menu.
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<Button_Game_TryAgain>().gameObject.activeInHierarchy, 600));
        Jobs.Tap<Button_Game_TryAgain>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.Store), 300));
        Jobs.Tap(LegendaryTeam.Instance.InsufficentEnergy.BuyInsufficentButton, 0);
        Assert.True(EngineHost.RunUntil(() => !Ended() && game.CurrentGameMode == GameModes.GameCycle, 2000));
        Assert.Equal((7, 47), (user.Data.Crystal, user.Data.Energy)); // the refill's 13 crystals for 52 energy, less the stage's 5
        Assert.True(EngineHost.RunUntil(Ended, 20000));
        Assert.False(game.StageFinalResult);
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<Button_Game_BackToMenu>().gameObject.activeInHierarchy, 600));
        Jobs.Tap<Button_Game_BackToMenu>();
        var lt = LegendaryTeam.Instance;
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu && lt.MainMenuController.gameObject.activeInHierarchy, 300));
        Assert.False(Ended() || lt.GameController.gameObject.activeInHierarchy);
    }

    [Fact]
    public void PauseFreezesTheFightUntilResumed()
    {
        LogIn();
        var game = StageFromTheMap(1);
        Func<string> positions = () => string.Join(";", game.CharactersOnScreen.Select(c => c.CharacterTransform.localPosition));
        Assert.True(EngineHost.RunUntil(() => game.OtherTeam.Count == 3, 300));
        Jobs.Tap(Jobs.Find<Button_Game_Pause>(), 0);
        var paused = positions();
        EngineHost.Run(300);
        Assert.True(game.GameIsPaused && WindowController.Instance.IsWindowOpened(WindowIdentifiers.GamePause));
        Assert.Equal(paused, positions());
        Jobs.Tap(Jobs.Find<Button_Game_Resume>(), 60);
        Assert.False(game.GameIsPaused || WindowController.Instance.IsWindowOpened(WindowIdentifiers.GamePause));
        Assert.NotEqual(paused, positions());
        Assert.InRange(game.GamePausedTime, 4.9f, 5.1f);
        // Paused again, the fight is left by the pause menu's main menu button.
        Jobs.Tap(Jobs.Find<Button_Game_Pause>(), 0);
        Jobs.Tap<Button_Game_BackToMenu>();
        var lt = LegendaryTeam.Instance;
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu && lt.MainMenuController.gameObject.activeInHierarchy, 300));
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.GamePause) || game.gameObject.activeInHierarchy);
    }

    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        EngineHost.Step();
        Input.SetKey(key, false);
        EngineHost.Step();
    }

    // With the avatar panel, the heal pad and tap-to-attack on, the panel shows a hero an avatar; a touch a few pixels off the
    // gladiator's body (its box's centre, 50 of its units above its feet) picks it, and a tap off an enemy's makes that enemy its
    // target. The priest's drag opens its heal pad, a portrait a hero, and let go on the gladiator's heals it; a touch off the
    // walking gladiator's body picks it again. Fighting, the first skill key casts its skill on the enemy it fights: one hit of
    // its damage roll raised by the skill's level modifier; then the skill waits out its cooldown, and its key does nothing
    // meanwhile. The gladiator's other skill's button neither counts down nor glows.
    [Fact]
    public void SkillHitsTheTargetAndHoldsItsCooldown()
    {
        LogIn(u => { u.Heroes[4].IsOnParty = u.Data.GameOptions[UserGameOptions.AvatarPanel] = u.Data.GameOptions[UserGameOptions.HealPad] = u.Data.GameOptions[UserGameOptions.TapToAttack] = true; u.Heroes[1].SpentSkillPoints[9] = 1; });
        var game = StageFromTheMap(1);
        var lt = LegendaryTeam.Instance;
        var gladiator = lt.Characters[1];
        Assert.Equal(3, game.GameAvatarPanelController.AvatarButtons.Count(avatar => avatar.gameObject.activeInHierarchy));
        // The enemies come onto the field; the topmost is tapped (of the boxes touched the game takes the one whose feet are
        // nearest, and the enemies may crowd).
        Func<CharacterBehaviour, Vector2> offBody = character => Camera.main.WorldToScreenPoint(character.CharacterTransform.TransformPoint(new Vector3(0, 50, 0))) + new Vector3(4, 6);
        Assert.True(EngineHost.RunUntil(() => game.OtherTeam.Count == 3 && game.OtherTeam.All(enemy => enemy.CharacterTransform.localPosition.x < 500), 600));
        Jobs.Touch(offBody(gladiator));
        var tapped = game.OtherTeam.OrderBy(enemy => enemy.CharacterTransform.localPosition.y).Last();
        Jobs.Touch(offBody(tapped));
        Assert.Same(tapped, gladiator.CurrentTargetBehaviour);
        var pad = game.HealAvatarPanel;
        var opened = 0;
        PriestHealAvatarPanel.AvatarPanelOpened += () => opened++;
        TutorialWalk.Drag(lt.Characters[4].CharacterTransform, pad.HealAvatarItems[game.MyTeam.IndexOf(gladiator)].transform);
        Assert.Equal((1, 3, false), (opened, pad.HealAvatarItems.Count(item => item.gameObject.activeSelf), pad.IsOpened));
        Assert.Same(gladiator, lt.Characters[4].CurrentTargetBehaviour);
        Assert.Equal((lt.Characters[4], CharacterStatus.Chasing), (game.SelectedCharacter, gladiator.CurrentStatus));
        Jobs.Touch(offBody(gladiator)); // walking to its enemy
        Assert.Same(gladiator, game.SelectedCharacter);
        Assert.True(EngineHost.RunUntil(() => gladiator.CurrentStatus == CharacterStatus.Attacking, 2000));
        var target = gladiator.CurrentTargetBehaviour;
        var hits = new System.Collections.Generic.List<float>();
        game.BeingAttacked += (character, attacker, damage) => { if (attacker == gladiator && character == target) hits.Add(damage); };
        var other = game.SkillButtons[1];
        Assert.Equal(9, other.SlotSkill.SkillId);
        var used = false;
        lt.Game.UseSkillCompleted += (ok, type, id) => used = true;
        Press(KeyCode.Q);
        var skill = gladiator.Skills[1];
        Assert.True(EngineHost.RunUntil(() => used, 200));
        EngineHost.Run(5);
        Assert.False(other.ShiningSprite.gameObject.activeSelf || other.CoolDownSprite.gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => hits.Count > 0, 200));
        var modifier = 1 + lt.SkillInfos[1].SkillEffectsPerLevel[LegendaryLibrary.Models.General.SkillData.SkillTier.One].EffectModifier1;
        Assert.InRange(hits[0], (int)gladiator.CurrentMinDamage * modifier, (int)gladiator.CurrentMaxDamage * modifier);
        Assert.False(skill.IsAvailable);
        var cooldown = skill.RemainingCooldown;
        Assert.InRange(cooldown, 6f, 8f);
        Press(KeyCode.Q);
        EngineHost.Run(60);
        Assert.Equal(1, game.UsedSkills[1]);
        Assert.True(skill.RemainingCooldown < cooldown);
        Assert.True(EngineHost.RunUntil(() => skill.IsAvailable, 600));
    }

    // A skill's critical raises its roll by the hero's critical multiplier, its fraction kept: 1.5 turns a roll of 100 into 150.
    [Fact]
    public void SkillCriticalKeepsAFractionalMultiplier()
    {
        LogIn();
        StageFromTheMap(1);
        var lt = LegendaryTeam.Instance;
        var gladiator = lt.Characters[1];
        gladiator.CurrentMinDamage = gladiator.CurrentMaxDamage = 100;
        gladiator.HeroInfos.FinalCharacterStats.CriticalChance = 100;
        gladiator.HeroInfos.FinalCharacterStats.CriticalMultipler = 1.5f;
        var modifier = 1 + lt.SkillInfos[1].SkillEffectsPerLevel[LegendaryLibrary.Models.General.SkillData.SkillTier.One].EffectModifier1;
        Assert.Equal(150 * modifier, gladiator.Skills[1].CalculateEffect((int)LegendaryLibrary.Models.General.SkillData.SkillTier.One));
    }

    // A hit rolls between the bounds, less a tenth of the target's armour (at most 70% of the roll); a critical multiplies the roll first.
    [Fact]
    public void DamageIsReducedByArmourAndRaisedByCriticals()
    {
        Jobs.Boot();
        var random = RandomNumberGenerator.Instance;
        bool critical;
        Assert.Equal((40, false), (random.CalculateDamage(50, 50, 100, out critical, 0), critical));
        Assert.Equal((15, false), (random.CalculateDamage(50, 50, 400, out critical, 0), critical));
        Assert.Equal((90, true), (random.CalculateDamage(50, 50, 400, out critical, 100, 2.5f), critical));
        Assert.InRange(random.CalculateDamage(10, 20, 0, out critical), 10, 19);
    }
}

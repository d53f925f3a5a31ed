/*
 * Runs a battle as a chain of coroutines. BeforeTutorial or BeforeGame walks the heroes onto their
 * start points, and OnlineSecondBeforeGame walks the opposing team in. TutorialCycle or GameCycle
 * then ticks every character each fixed update until one side is gone, and AfterTutorial or
 * AfterGame walks the survivors to their finish points and reports the result. Control mostly
 * moves forward by each coroutine starting the next one when its loop ends. In Online and Ai modes
 * it instead waits on the versus screen event. The coroutines share CurrentGameMode,
 * CharactersOnScreen, MyTeam, OtherTeam, _enemiesToSpawn and _winnerTeam with the rest of the
 * class. While time is stopped or the game is paused, each loop spins and pushes
 * CurrentStatusStartedOn forward so that status timers do not advance during the stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanAssetBundle.Models;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.Documents.User;
using UnityEngine;

/// <summary>
/// Methods of PvE mode
/// </summary>
public partial class GameController {

  /// <summary>
  /// Methods of before tutorial(first battle)
  /// Hero has to run for organizing a team
  /// </summary>
  public IEnumerator BeforeTutorial() {
    //Pause System
    HideSkillButtons();
    // The setter unsubscribes every gesture handler, so the player cannot drag or tap during the
    // scripted run-in.
    IsCursorEventsEnabled = false;
    CurrentGameMode = GameModes.BeforeGame;
    PauseButtonTransform.gameObject.SetActive(false);
    AutoAttackButtonTransform.gameObject.SetActive(false);
    SurrenderButtonTransformOnline.gameObject.SetActive(false);

    int finishedCount = 0;

    // Only the character with id 1 is walked here, and the loop ends once this single character
    // stands at start point 1.
    CharacterBehaviour character = LT.Characters[1];
    character.ResetVariables();
    character.Shadow.gameObject.SetActive(true);
    character.CurrentStatus = CharacterStatus.Moving;


    while (finishedCount < 1) {
      float targetX = CharacterStartPoints[1].position.x;
      character.ArrangeCharacterRotation(CharacterStartPoints[1].localPosition);

      // The test is one-sided because the character only moves right. It finishes as soon as its x
      // reaches or passes targetX.
      if (targetX - character.CharacterTransform.position.x <= 0.001f) {
        if (character.CurrentStatus != CharacterStatus.Standing) {
          character.CurrentStatus = CharacterStatus.Standing;
          // The Standing check makes sure an arrival is counted once, even though the loop runs
          // one more time before it exits.
          finishedCount++;
        }
      } else {
        // Each fixed update moves the character CurrentMovementSpeed * fixedDeltaTime / 360 world
        // units. For example, a speed of 360 with a 0.02 step moves it 0.02 units.
        character.CharacterTransform.position += new Vector3(character.CurrentMovementSpeed * Time.fixedDeltaTime / 360f, 0f, 0f);
      }
      yield return new WaitForFixedUpdate();
    }

    // The tutorial cycle starts only after the run-in has finished.
    StartCoroutine(TutorialCycle());
  }

  /// <summary>
  /// Methods of before game
  /// Hero has to run for battle place
  /// </summary>
  public IEnumerator BeforeGame() {
    _log.Write("BeforeGame", string.Empty);
    HideSkillButtons();
    IsCursorEventsEnabled = false;
    CurrentGameMode = GameModes.BeforeGame;
    CurrentWaveProgressBar.gameObject.SetActive(false);
    CurrentWaveLabel.gameObject.SetActive(false);
    WaveSpriteBackground.gameObject.SetActive(false);

    AutoAttackButtonTransform.gameObject.SetActive(false);

    // In Online and Ai modes the spawn list is emptied. ClearEnemies also sets CurrentWaveNumber,
    // whose setter initializes the wave indicators.
    if (CurrentBattleMode != BattleModes.Offline && CurrentBattleMode != BattleModes.Eternal) {
      ClearEnemies();
    }
    if (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal) {
      // The backing field is written directly so the property setter does not run InitializeWave
      // here. FillSpawnList advances the number later through the property.
      _currentWaveNumber = 0;
      if (CurrentBattleMode == BattleModes.Eternal) {
        _currentWaveNumber = 0;
        // Eternal starts with enemy ids 1 to 5, because the maximum of Random.Range is exclusive.
        // Packages for continents 2 to 5 start downloading now, so they are ready when later waves
        // switch creatures.
        SetCreatureRandomRangeInterval(1, 6);
        LT.AssetBundleController.DownloadMultipleABPackages(new List<PanABPackageIdentifiers> { PanABPackageIdentifiers.Continent2, PanABPackageIdentifiers.Continent3, PanABPackageIdentifiers.Continent4, PanABPackageIdentifiers.Continent5 });
      }

      PauseButtonTransform.gameObject.SetActive((int)(LT.CurrentTutorialStep) > 5);
    }

    //Reload skill cooldowns
    for (int i = SkillsOnCooldown.Count - 1; i > -1; i--) {
      SkillsOnCooldown[i].RemainingCooldown = 0;
      SkillsOnCooldown[i].IsAvailable = true;
      SkillsOnCooldown.RemoveAt(i);
    }

    //Characters running to sides
    foreach (CharacterBehaviour character in CharactersOnScreen) {
      character.CurrentStatus = CharacterStatus.Moving;
      // PreviousLevel stores the level before the battle. The victory screen uses it for the level
      // label while the experience bars animate.
      character.PreviousLevel = character.HeroInfos.Level;
    }

    int finishedCount = 0;

    while (finishedCount < CharactersOnScreen.Count) {
      // While time is stopped, status start times are shifted by each skipped step so that pauses
      // do not count toward status durations.
      while (LegendaryTeam.TimeStopped || GameIsPaused) {
        yield return new WaitForFixedUpdate();
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          character.CurrentStatusStartedOn += Time.fixedDeltaTime;
        }
      }

      int index = 0;

      foreach (CharacterBehaviour character in CharactersOnScreen) {
        // The stop point lies 0.25 units past the start point. For the second team it is mirrored
        // to negative x, and the character runs left instead.
        float targetX = CharacterStartPoints[index].position.x + 0.25f;
        if (!AmIFirstTeam) {
          targetX = -targetX;
        }

        character.ArrangeCharacterRotation(CharacterStartPoints[index].localPosition);

        // Arrival is tested in the running direction: reaching or passing the target x for the
        // first team, reaching or falling below it for the second.
        if ((AmIFirstTeam && targetX - character.CharacterTransform.position.x <= 0.001f) || (!AmIFirstTeam && character.CharacterTransform.position.x - targetX <= 0.001f)) {
          if (character.CurrentStatus != CharacterStatus.Standing) {
            character.CurrentStatus = CharacterStatus.Standing;
            finishedCount++;
          }
        } else {
          if (AmIFirstTeam) {
            character.CharacterTransform.position += new Vector3(character.CurrentMovementSpeed * Time.fixedDeltaTime / 360f, 0f, 0f);
          } else {
            character.CharacterTransform.position -= new Vector3(character.CurrentMovementSpeed * Time.fixedDeltaTime / 360f, 0f, 0f);
          }
        }

        index++;
      }
      yield return new WaitForFixedUpdate();
    }

    // Offline and Eternal go straight into the battle. Online and Ai wait for the versus
    // animation, whose handler starts OnlineSecondBeforeGame.
    if (CurrentBattleMode == BattleModes.Offline || LT.Game.CurrentBattleMode == BattleModes.Eternal) {
      StartCoroutine(GameCycle());
    } else {
      VersusScreen.VersusScreenAnimationFinished += OnVersusScreenAnimationFinished;
    }
  }

  /// <summary>
  /// Initialize online duel action modes (after enemy and my team appears in the tempWave).
  /// </summary>
  public IEnumerator OnlineSecondBeforeGame() {
    _log.Warning("-> OnlineSecondBeforeGame", string.Empty);

    CurrentGameMode = GameModes.BeforeGame;
    int index = 0;
    int finishedCount = 0;
    // Waits one fixed update before the enemies are reset and shown.
    yield return new WaitForFixedUpdate();

    //Show health bar for new arrivals
    foreach (CharacterBehaviour character in OtherTeam) {
      character.ResetVariables();
      character.ResetStats();
      character.ShowHealthBar();
      character.Shadow.alpha = 0.35f;
      character.Selection.color = Color.red;
      character.SpineAnimation.color = new Color(0.43359375f, 0.41796875f, 0.41796875f);
      character.CurrentStatus = CharacterStatus.Moving;
    }

    while (finishedCount < OtherTeam.Count) {
      while (LegendaryTeam.TimeStopped || GameIsPaused) {
        yield return new WaitForFixedUpdate();
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          character.CurrentStatusStartedOn += Time.fixedDeltaTime;
        }
      }

      //Run-in event
      foreach (CharacterBehaviour character in OtherTeam) {
        // Enemies stand on the side opposite the player's team, so their target x is negated when
        // the player is the first team.
        float targetX = CharacterStartPoints[index].position.x;
        if (AmIFirstTeam) {
          targetX = -targetX;
        }

        character.ArrangeCharacterRotation(CharacterStartPoints[index].localPosition);

        if ((!AmIFirstTeam && targetX - character.CharacterTransform.position.x <= 0.001f) || (AmIFirstTeam && character.CharacterTransform.position.x - targetX <= 0.001f)) {
          if (character.CurrentStatus != CharacterStatus.Standing) {
            character.CurrentStatus = CharacterStatus.Standing;
            finishedCount++;
          }
        } else {
          if (!AmIFirstTeam) {
            character.CharacterTransform.position += new Vector3(character.CurrentMovementSpeed * Time.fixedDeltaTime / 360f, 0f, 0f);
          } else {
            character.CharacterTransform.position -= new Vector3(character.CurrentMovementSpeed * Time.fixedDeltaTime / 360f, 0f, 0f);
          }
        }

        // The start point index wraps at the size of CharactersOnScreen, which at this point holds
        // only the player's team.
        index++;
        if (index >= CharactersOnScreen.Count) {
          index = 0;
        }
      }

      yield return new WaitForFixedUpdate();
    }

    // Enemies join CharactersOnScreen only after all of them stand, so the battle loop starts
    // ticking them only from then on.
    foreach (CharacterBehaviour character in OtherTeam) {
      CharactersOnScreen.Add(character);
    }

    // Only Ai mode starts the battle from here. Online does not start it in this method.
    if (CurrentBattleMode == BattleModes.Ai) {
      StartCoroutine(GameCycle());
    }
  }

  /// <summary>
  /// Cycle of PvE tutorial events
  /// </summary>
  private IEnumerator TutorialCycle() {
    GameAvatarPanelController.OpenCloseAvatarPanel(LegendaryTeam.Instance.IsAvatarPanelOpened);
    _log.Warning("TutorialCycle", string.Empty);
    ArrangeGlobalBorders();
    // The mode must be GameCycle before CooldownCounter starts, because that coroutine loops only
    // while this mode holds.
    CurrentGameMode = GameModes.GameCycle;
    StartCoroutine(CooldownCounter());

    // The tutorial controller moves to its next step once the tutorial fight begins.
    LT.TutorialController.ProceedToNextStep();

    while (CurrentGameMode == GameModes.GameCycle) {
      while (LegendaryTeam.TimeStopped || GameIsPaused) {
        yield return new WaitForFixedUpdate();
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          character.CurrentStatusStartedOn += Time.fixedDeltaTime;
        }
      }

      foreach (CharacterBehaviour character in CharactersOnScreen) {
        switch (character.CurrentStatus) {
        case CharacterStatus.Moving:
          character.Moving();
          break;
        case CharacterStatus.Attacking:
          character.Attacking();
          break;
        case CharacterStatus.Chasing:
          character.Chasing();
          break;
        }
      }

      // The list is walked backwards because dead entries are removed inside the loop.
      for (int i = CharactersOnScreen.Count - 1; i > -1; i--) {
        CharacterBehaviour character = CharactersOnScreen[i];

        // In the tutorial only AI characters are killed and removed here. Heroes at zero health
        // stay in the list.
        if (character.CurrentHealth <= 0 && character.IsAI) {
          character.Die();
          FireCharacterDead(character);
          CharactersOnScreen.Remove(character);
        }
      }

      yield return new WaitForFixedUpdate();
    }

    // Reached only after something else changes CurrentGameMode away from GameCycle.
    StartCoroutine(AfterTutorial());
  }

  /// <summary>
  /// Cycle of actual battle events
  /// </summary>
  public IEnumerator GameCycle() {
    // Borders are recomputed because they depend on the battle mode, and targets are clamped
    // against them during the cycle.
    ArrangeGlobalBorders();
    GameAvatarPanelController.OpenCloseAvatarPanel(LT.IsAvatarPanelOpened);

    if (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal) {
      PauseButtonTransform.gameObject.SetActive((int)(LT.CurrentTutorialStep) > 5);
      AutoAttackButtonTransform.gameObject.SetActive((int)(LT.CurrentTutorialStep) >= 5);
    } else {
      SurrenderButtonTransformOnline.gameObject.SetActive(true);
    }

    LastDiedCharactersOnScene.Clear();
    CurrentGameMode = GameModes.GameCycle;
    CharacterBehaviour myTeamPriestBehaviour = null;

    // The priest is looked up once, so the lone-priest drain further down can damage it without
    // searching each tick.
    if (MyTeam.Find(c => c.Character.CharacterType == CharacterTypes.Priest) != null) {
      myTeamPriestBehaviour = MyTeam.Find(c => c.Character.CharacterType == CharacterTypes.Priest);
    }

    if (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal) {
      if (CurrentBattleMode == BattleModes.Eternal) {
        // The Eternal wave counter and spawn queue restart for every new Eternal run.
        _waveNumber = 1;
        _enemiesToSpawn.Clear();
      }

      CurrentWaveProgressBar.gameObject.SetActive(true);
      CurrentWaveLabel.gameObject.SetActive(true);
      WaveSpriteBackground.gameObject.SetActive(true);

      if (LT.Game.CurrentBattleMode == BattleModes.Eternal) {
        // The Eternal fill runs as a coroutine because it can wait and swap asset packages between
        // waves. The Offline fill runs at once and loads the next stage wave.
        StartCoroutine(FillSpawnListForEternal());
      } else {
        FillSpawnList();
      }

      // GenerateAI spawns the entries of _enemiesToSpawn as their CreateAfter times pass.
      StartCoroutine(GenerateAI());

      IsCursorEventsEnabled = true;
    } else {
      CurrentWaveProgressBar.gameObject.SetActive(false);
      CurrentWaveLabel.gameObject.SetActive(false);
      WaveSpriteBackground.gameObject.SetActive(false);
    }

    StartCoroutine(CooldownCounter());
    FireGameCycleStarted(true, CharactersOnScreen);
    _log.Warning("Current Battle Mode : " + CurrentBattleMode, string.Empty);

    // In PvP modes, the actions queued during the countdown are replayed one per fixed update and
    // then discarded.
    if (CurrentBattleMode == BattleModes.Online || CurrentBattleMode == BattleModes.Ai) {
      if (LT.GameController.SelectedCharacter != null) {
        ShowSkillButtons();
      }

      foreach (var item in PvpCountDownActions.Values) {
        foreach (var action in item) {
          action();
          yield return new WaitForFixedUpdate();
        }
      }

      PvpCountDownActions.Clear();
    }

    while (CurrentGameMode == GameModes.GameCycle) {
      while (LegendaryTeam.TimeStopped || GameIsPaused) {
        yield return new WaitForFixedUpdate();
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          character.CurrentStatusStartedOn += Time.fixedDeltaTime;
        }
      }

      // Every branch uses continue, which moves on to the next character. Walking backwards keeps
      // indices valid if a tick removes a character.
      for (int i = CharactersOnScreen.Count - 1; i >= 0; i--) {
        switch (CharactersOnScreen[i].CurrentStatus) {
        case CharacterStatus.Standing:
          CharactersOnScreen[i].Standing();
          continue;
        case CharacterStatus.Moving:
          CharactersOnScreen[i].Moving();
          continue;
        case CharacterStatus.Attacking:
          CharactersOnScreen[i].Attacking();
          continue;
        case CharacterStatus.Chasing:
          CharactersOnScreen[i].Chasing();
          continue;
        case CharacterStatus.Bored:
          CharactersOnScreen[i].Bored();
          continue;
        default:
          continue;
        }
      }

      for (int i = CharactersOnScreen.Count - 1; i > -1; i--) {
        CharacterBehaviour character = CharactersOnScreen[i];

        // Characters at zero health are killed here only in battle modes whose enum value is at
        // least BattleModes.Online. The Dead status stops a second Die call.
        if (character.CurrentHealth <= 0 && character.CurrentStatus != CharacterStatus.Dead && LT.Game.CurrentBattleMode >= BattleModes.Online) {
          character.Die();
        }
      }

      // A wave is over when no enemy is alive and none is queued. In Eternal this starts another
      // fill, and the in-progress flag stops a second fill while the first one waits. In Offline,
      // the heroes win when FillSpawnList has no wave left.
      if (OtherTeam.Count == 0 && _enemiesToSpawn.Count == 0) {
        if (LT.Game.CurrentBattleMode == BattleModes.Eternal) {
          if (!_isFillSpawnListInProgress) {
            StartCoroutine(FillSpawnListForEternal());
          }
        } else {
          if (!FillSpawnList()) {
            _winnerTeam = Teams.Heroes;

            IsCursorEventsEnabled = false;
            CurrentGameMode = GameModes.AfterGame;
          }
        }
      } else if (MyTeam.Count == 0 && !_isFillSpawnListInProgress) {
        // The player loses when MyTeam is empty. This is not checked while an Eternal fill is
        // running.
        if (LT.Game.CurrentBattleMode == BattleModes.Eternal) {
          _winnerTeam = Teams.AI;
          IsCursorEventsEnabled = false;
          CurrentGameMode = GameModes.AfterGame;
        } else {
          _winnerTeam = Teams.AI;
          IsCursorEventsEnabled = false;
          CurrentGameMode = GameModes.AfterGame;
        }
      } else if (MyTeam.Count == 1 && MyTeam.First().Character.CharacterType == CharacterTypes.Priest &&
                 LT.Game.CurrentBattleMode >= BattleModes.Online && Time.time - _priestDamageOverTime >= 1) {
        // A priest left alone loses 15% of its maximum hit points once per second. With 1000 HP it
        // loses 150 per tick and reaches zero on the seventh tick.
        myTeamPriestBehaviour.DecreaseHealth(null, myTeamPriestBehaviour.HeroInfos.FinalCharacterStats.HitPoints * 0.15f);
        _priestDamageOverTime = Time.time;
      }

      yield return new WaitForFixedUpdate();
    }

    // AfterGame starts only after this loop has left GameCycle mode.
    StartCoroutine(AfterGame());
  }
  #region UnusedResourcesForAIFuture
  /// <summary>
  /// End of the tutorial battle: heroes walk to finish points and gain their first level.
  /// </summary>
  public IEnumerator AfterTutorial() {
    _log.Warning("AfterTutorial", string.Empty);

    HideSkillButtons();
    IsCursorEventsEnabled = false;
    LT.GameController.SelectedCharacter = null;
    List<CharacterBehaviour> finishedCharacters = new List<CharacterBehaviour>();

    //Set target finish points
    for (int i = 1; i < 3; i++) {
      CharacterBehaviour closest = CharactersOnScreen[i - 1];
      closest.HideHealthBar(0);
      closest.TargetFinishingPosition = i;
      closest.CurrentStatus = CharacterStatus.Moving;
      closest.CharacterMovementTarget = AfterGameCharacterPoints[i].localPosition;
      closest.ArrangeCharacterRotation(AfterGameCharacterPoints[i].localPosition);
      closest.CurrentStatus = CharacterStatus.Moving;

      if (LT.CurrentTutorialStep != TutorialSteps.SelectCharacters) {
        closest.CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, closest.PreviousLevel, "FEF0B8FF",
                                                        Loc.Get("Common_Small_" + closest.HeroInfos.CustomName));
      } else {
        closest.CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, "1", "FEF0B8FF",
                                                        Loc.Get("Common_Small_" + closest.HeroInfos.CustomName));
      }
    }

    //character running event
    int finishedCount = 0;

    while (finishedCount < CharactersOnScreen.Count) {
      foreach (CharacterBehaviour character in CharactersOnScreen) {
        if (finishedCharacters.Contains(character)) {
          continue;
        }

        Vector2 target = character.CharacterMovementTarget;
        Vector2 parentPos = Converter.ConvertToVector2(character.CharacterTransform.localPosition);
        float distance = Vector2.Distance(target, parentPos);

        // A character counts as arrived within 0.5 local units of its target. After that it stands
        // facing forward.
        if (distance <= 0.5f) {
          if (!finishedCharacters.Contains(character)) {
            finishedCount++;
            finishedCharacters.Add(character);
            character.CurrentStatus = CharacterStatus.Standing;
            character.SpineAnimation.transform.rotation = Quaternion.Euler(0, 0, 0);
          }
          continue;
        }

        character.Moving();
      }

      yield return new WaitForFixedUpdate();
    }

    finishedCharacters.Clear();

    //Experience bar animation operations (2 Folds)
    ExperienceBars[1].gameObject.SetActive(true);
    ExperienceBars[2].gameObject.SetActive(true);

    // Both bars fill from 0 to 1 in steps of 0.02, about 51 fixed updates.
    for (float i = 0; i < 1.01f;) {
      ExperienceBars[1].value = i;
      ExperienceBars[2].value = i;
      yield return new WaitForFixedUpdate();
      i += 0.02f;
    }

    ExperienceBars[1].gameObject.SetActive(false);
    ExperienceBars[2].gameObject.SetActive(false);

    //Level up events fold both
    Game_CharacterLevelIncreased(true, LT.Characters[1], 1);
    Game_CharacterLevelIncreased(true, LT.Characters[4], 1);

    yield return new WaitForSeconds(2);

    // The tutorial controller moves on once the level-up effects have had two seconds to play.
    LT.TutorialController.ProceedToNextStep();

    CharactersOnScreen.Clear();
  }
  #endregion

  public IEnumerator AfterGame() {
    foreach (CharacterBehaviour character in MyTeam) {
      // Colliders are turned off so the heroes can no longer be selected once the battle is over.
      character.GetComponent<Collider>().enabled = false;
      character.Selection.spriteName = "0";
    }

    GameAvatarPanelController.OpenCloseAvatarPanel(false);
    _log.Warning("AfterGame", string.Empty);
    SelectedCharacter = null;
    CurrentGameMode = GameModes.AfterGame;
    HideSkillButtons();
    PauseButtonTransform.gameObject.SetActive(false);
    AutoAttackButtonTransform.gameObject.SetActive(false);
    SurrenderButtonTransformOnline.gameObject.SetActive(false);
    LT.AudioController.FadeOutAudioClip(LT.GameController.BackgroundMusicAudioSource, 5f);

    //Turn off wave indicators
    CurrentWaveProgressBar.value = 0;
    CurrentWaveProgressBar.gameObject.SetActive(false);
    CurrentWaveLabel.gameObject.SetActive(false);
    WaveSpriteBackground.gameObject.SetActive(false); //TurnIntoBackWave
    foreach (UISprite enemyIndicator in EnemyIndicators) {
      if (enemyIndicator != null) {
        enemyIndicator.enabled = false;
      }
    }

    // The modes fought locally end their cycle here; Online's is ended by the server's finalize answer.
    if (CurrentBattleMode > BattleModes.Online) {
      RecycleAllEnemies();
      if (CurrentBattleMode == BattleModes.Eternal) {
        // Eternal battles only ever set _winnerTeam to AI, so this reports true, and the closure
        // takes its victory path with the rewards.
        FireGameCycleEnded(_winnerTeam == Teams.AI);
      } else {
        FireGameCycleEnded(_winnerTeam == Teams.Heroes);
      }
    }

    switch (_winnerTeam) {
    case Teams.Heroes:
      // The reported time is the paused time plus the time that passed before the game cycle
      // started, rounded to whole seconds.
      LT.Game.EndStage(true, CharactersOnScreen.Select(x => x.CharacterId).ToArray(), Mathf.RoundToInt(GamePausedTime + LegendaryTeam.Instance.StageTaskController.PassedTimeUntilGameCycleStarted),
                       LT.StageTaskController.GetCompletedTasksIndexesList().ToArray());
      int finishedCount = 0;
      List<CharacterBehaviour> finishedCharacters = new List<CharacterBehaviour>();
      List<CharacterBehaviour> characters = CharactersOnScreen.ToList();

      // Greedy assignment: each of the four finish points takes the nearest character not yet
      // assigned. With fewer than four characters, the later points stay empty.
      for (int i = 0; i < 4; i++) {
        CharacterBehaviour closest = null;
        float distance = 9999;

        foreach (CharacterBehaviour character in characters) {
          if (character != null && Vector2.Distance(character.CharacterTransform.position, AfterGameCharacterPoints[i].position) < distance) {
            distance = Vector2.Distance(character.CharacterTransform.position, AfterGameCharacterPoints[i].position);
            closest = character;
          }
        }

        if (closest != null) {
          characters.Remove(closest);
          closest.TargetFinishingPosition = i;
          closest.CharacterMovementTarget = AfterGameCharacterPoints[i].localPosition;
          closest.ArrangeCharacterRotation(AfterGameCharacterPoints[i].localPosition);
          closest.CurrentStatus = CharacterStatus.Moving;
        }
      }

      while (finishedCount < CharactersOnScreen.Count) {
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          if (finishedCharacters.Contains(character) && character == null) {
            continue;
          }

          Vector2 target = character.CharacterMovementTarget;
          Vector2 parentPos = Converter.ConvertToVector2(character.CharacterTransform.localPosition);
          float distance = Vector2.Distance(target, parentPos);
          Vector2 direction = (target - parentPos).normalized;
          Vector2 movement = direction * character.CurrentMovementSpeed * Time.fixedDeltaTime;
          // The movement target is set again from the assigned finish point on every step.
          character.CharacterMovementTarget = AfterGameCharacterPoints[character.TargetFinishingPosition].localPosition;

          // A character arrives when it is within 0.01 units, or when the next step would
          // overshoot the target.
          if (distance <= 0.01 || movement.sqrMagnitude > Vector2.SqrMagnitude(target - parentPos)) {
            if (!finishedCharacters.Contains(character)) {
              finishedCount++;
              finishedCharacters.Add(character);
              character.CurrentStatus = CharacterStatus.Standing;
              character.SpineAnimation.transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            continue;
          }

          character.Moving();
        }

        yield return new WaitForFixedUpdate();

        foreach (CharacterBehaviour character in characters) {
          if (LT.CurrentTutorialStep != TutorialSteps.SelectCharacters) {
            character.CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, character.PreviousLevel, "FEF0B8FF",
                                                              Loc.Get(string.Format("Common_Small_{0}", character.HeroInfos.CustomName)));
          } else {
            character.CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, "1", "FEF0B8FF",
                                                              Loc.Get(string.Format("Common_Small_{0}", character.HeroInfos.CustomName)));
          }
        }
      }
      break;
    case Teams.AI:
      // After a loss there is a two-second pause before the end request is sent.
      yield return new WaitForSeconds(2);
      if (LT.Game.CurrentBattleMode == BattleModes.Eternal) {
        // Eternal sends the reached wave and the total threat value instead of a stage result.
        LT.Game.EndEternalFight(CurrentWaveNumber, TotalThreatValue, Mathf.RoundToInt(GamePausedTime));
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          character.CurrentStatus = CharacterStatus.Standing;
        }
      } else {
        LT.Game.EndStage(false, null, 0, LT.StageTaskController.GetCompletedTasksIndexesList().ToArray());
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          character.CurrentStatus = CharacterStatus.Standing;
        }
      }
      break;
    }

    // In Offline mode, pooled AI enemies are recycled. In all other modes the online or Ai
    // opponents are also destroyed.
    RecycleAllEnemies();
    if (LT.Game.CurrentBattleMode != BattleModes.Offline) {
      DestroyAllOnlineOrAiCharacters();
    }

    // The closure starts only when this event and the matching end-stage answer have both arrived.
    // StageFinalFirstEventFired tracks which one came first.
    FireAfterGameCycleEnded();
    // AfterGameEnd makes BackToMenuPreperations skip its teardown of a running battle.
    CurrentGameMode = GameModes.AfterGameEnd;
    LT.CheckAndSyncOfflineChanges();
  }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Game;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData;
using UnityEngine;

/// <summary>
/// Methods of AI mode
/// </summary>
public partial class GameController {
  #region AI

  /// <summary>
  /// Sets the range of enemy ids used for random eternal creatures.
  /// </summary>
  /// <param name="min">Inclusive minimum enemy id</param>
  /// <param name="max">Exclusive maximum enemy id</param>
  public void SetCreatureRandomRangeInterval(int min, int max) {
    // The range is used by Random.Range, so max is exclusive: (21, 26) gives ids 21-25.
    RandomRangeMin = min;
    RandomRangeMax = max;
  }

  //******************************************* New Eternal Mode General Methods *******************************************

  /// <summary>
  /// Compare WaveEnemy by it's creation time.
  /// </summary>
  /// <param name="x">First WaveEnemy to compare.</param>
  /// <param name="y">Second WaveEnemy to compare.</param>
  /// <returns>Compare value.</returns>
  public int CompareWaveEnemyByCreationTime(WaveEnemy x, WaveEnemy y) {
    // Sort order is by ascending CreateAfter, so the spawner always takes the earliest enemy
    // first.
    if (x.CreateAfter > y.CreateAfter) {
      return 1;
    }

    return x.CreateAfter < y.CreateAfter ? -1 : 0;
  }

  /// <summary>
  /// Initialize wave values for eternal battle.
  /// </summary>
  private void InitializeWaveEternal() {
    StartCoroutine(CurrentWaveIndicatorRoutineForEternal());
    CurrentWaveLabel.text = string.Format("{0} : {1}", Loc.Game_Wave, _currentWaveNumber);
    CurrentWaveProgressBar.value = 0f;

    int indicatorCount = 0;

    // Deactivate old indicators
    foreach (var sprite in EnemyIndicators)
      sprite.enabled = false;

    // Deactivate old labels
    foreach (var label in EnemyAmountLabels)
      label.gameObject.SetActive(false);

    foreach (WaveEnemy waveEnemy in _eternalWave.Enemies) {
      // The marker is placed by spawn time against the last spawn in the list; times at or past
      // the ends are clamped to the bar edges.
      float creationTimePercentage = 1f - ((waveEnemy.CreateAfter + 1) / _enemiesToSpawn.Last().CreateAfter);
      float x;

      if (creationTimePercentage <= 0) {
        x = ProgressBarStartPosition;
      } else if (creationTimePercentage >= 1) {
        x = TotalProgressBarDistance - ProgressBarStartPosition;
      } else {
        x = TotalProgressBarDistance * creationTimePercentage;
      }

      UISprite creationIndicator = EnemyIndicators[indicatorCount];
      creationIndicator.transform.localPosition = new Vector3(x, creationIndicator.transform.localPosition.y, creationIndicator.transform.localPosition.z);
      creationIndicator.spriteName = LT.Enemies[waveEnemy.EnemyId].Name;
      creationIndicator.MakePixelPerfect();
      creationIndicator.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
      creationIndicator.enabled = true;
      indicatorCount++;
    }
  }

  /// <summary>
  /// Current wave indicator routine, while other team event registers to the scene.
  /// </summary>
  /// <returns>Finishes eternal wave indicator routine when it done.</returns>
  private IEnumerator CurrentWaveIndicatorRoutineForEternal() {
    // Fills the bar over the last spawn time. The step count uses the fixed time step and each
    // step adds fixed time over length; e.g. 10 s at 0.02 s fixed step adds 0.002 per step.
    float upperBound = _enemiesToSpawn.Last().CreateAfter / Time.fixedDeltaTime;
    float unitIncrease = Time.fixedDeltaTime / _enemiesToSpawn.Last().CreateAfter;
    for (float i = 0f; i < upperBound;) {
      // Paused or frozen frames add nothing to the bar.
      if (LegendaryTeam.TimeStopped || GameIsPaused) {
        yield return null;
      } else {
        CurrentWaveProgressBar.value += unitIncrease;
        yield return new WaitForFixedUpdate();
        i++;
      }
    }
  }

  /// <summary>
  /// Current wave indicator routine of offline battle.
  /// </summary>
  private IEnumerator CurrentWaveIndicatorRoutine() {
    float upperBound = _currentWaveInfo.WaveLength / Time.fixedDeltaTime;
    float unitIncrease = Time.fixedDeltaTime / _currentWaveInfo.WaveLength;
    for (float i = 0f; i < upperBound;) {
      if (LegendaryTeam.TimeStopped || GameIsPaused) {
        yield return null;
      } else {
        CurrentWaveProgressBar.value += unitIncrease;
        yield return new WaitForFixedUpdate();
        i++;
      }
    }
  }

  public IEnumerator GenerateAI() {
    // Only a yield here, so the spawner goes on in any mode; online modes have an empty spawn
    // list.
    if (CurrentBattleMode != BattleModes.Offline && CurrentBattleMode != BattleModes.Eternal) {
      yield return null;
    }

    while (CurrentGameMode == GameModes.GameCycle) {
      // Pauses push the wave start forward so spawn times don't pass while paused.
      while (LegendaryTeam.TimeStopped || GameIsPaused) {
        CurrentWaveStartedOn += Time.fixedDeltaTime;
        yield return new WaitForFixedUpdate();
      }

      if (_enemiesToSpawn.Count > 0) {
        WaveEnemy enemyToSpawn = _enemiesToSpawn[0];

        // The list is sorted by time, so only the first entry is checked. An enemy with Amount
        // above 1 spawns one per fixed step.
        if (Time.time - CurrentWaveStartedOn >= enemyToSpawn.CreateAfter) {
          for (int j = 0; j < enemyToSpawn.Amount; j++) {
            GetEnemy(enemyToSpawn.EnemyId, enemyToSpawn.Level);
            yield return new WaitForFixedUpdate();
          }

          _enemiesToSpawn.RemoveAt(0);
        }
      }

      yield return new WaitForFixedUpdate();
    }
  }

  /// <summary>
  /// Initialize wave values for offline battle.
  /// </summary>
  private void InitializeWave() {
    // Wave numbers start at 1; FillSpawnList raises the number before this runs.
    _currentWaveInfo = StageInfo.Waves[CurrentWaveNumber - 1];
    // The wave is lengthened by one second so markers at the last second stay on the bar.
    _currentWaveInfo.WaveLength++;
    StartCoroutine(CurrentWaveIndicatorRoutine());
    CurrentWaveLabel.text = string.Format("{0} : {1}/{2}", Loc.Game_Wave, _currentWaveNumber, StageInfo.Waves.Count);

    int indicatorCount = 0;
    CurrentWaveProgressBar.value = 0f;

    // deactivate old indicators
    foreach (UISprite indicator in EnemyIndicators) {
      indicator.enabled = false;
    }

    // deactivate old labels
    foreach (UILabel label in EnemyAmountLabels) {
      label.gameObject.SetActive(false);
    }

    foreach (WaveEnemy waveEnemy in _currentWaveInfo.Enemies) {
      // Later spawns go further left: e.g. CreateAfter 4 in a 10 s wave gives 1 - 5/10 = 0.5, the
      // middle.
      float creationTimePercentage = 1f - ((waveEnemy.CreateAfter + 1) / _currentWaveInfo.WaveLength);
      float x;
      if (creationTimePercentage <= 0) {
        x = ProgressBarStartPosition;
      } else if (creationTimePercentage >= 1) {
        x = TotalProgressBarDistance - ProgressBarStartPosition;
      } else {
        x = TotalProgressBarDistance * creationTimePercentage;
      }

      UISprite creationIndicator = EnemyIndicators[indicatorCount];
      creationIndicator.transform.localPosition = new Vector3(x, creationIndicator.transform.localPosition.y, creationIndicator.transform.localPosition.z);
      creationIndicator.spriteName = LT.Enemies[waveEnemy.EnemyId].Name;
      creationIndicator.MakePixelPerfect();
      creationIndicator.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
      creationIndicator.enabled = true;
      indicatorCount++;
    }
  }

  /// <summary>
  /// Finish game
  /// </summary>
  /// <param name="isPlayerWinner">If player is winning</param>
  public void FinishGame(bool isPlayerWinner) {
    // A win clears enemies and sets the wave to the last one; a loss takes the heroes off screen.
    if (isPlayerWinner) {
      RecycleAllEnemies();
      LT.GameController.OtherTeam.Clear();
      ClearEnemies();
    } else {
      foreach (CharacterBehaviour pair in LT.GameController.MyTeam) {
        LT.GameController.CharactersOnScreen.Remove(pair);
      }

      LT.GameController.MyTeam.Clear();
    }
  }

  /// <summary>
  /// Clear enemies
  /// </summary>
  public void ClearEnemies() {
    _enemiesToSpawn.Clear();
    // Setting the last wave makes FillSpawnList return false, which ends the stage as a win.
    CurrentWaveNumber = StageInfo.Waves.Count;
  }
  #endregion

  /// <summary>
  /// Skill cool down adder to checking while chosen skill is available [fixed update]
  /// </summary>
  private IEnumerator CooldownCounter() {
    // Cooldowns count down only while the fight runs and is not paused; a finished skill is marked
    // available and removed.
    while (CurrentGameMode == GameModes.GameCycle) {
      while (LegendaryTeam.TimeStopped || GameIsPaused) {
        yield return new WaitForFixedUpdate();
      }

      yield return new WaitForFixedUpdate();
      // Backwards because finished skills are removed during the loop.
      for (int i = SkillsOnCooldown.Count - 1; i > -1; i--) {
        SkillsOnCooldown[i].RemainingCooldown -= Time.fixedDeltaTime;
        if (SkillsOnCooldown[i].RemainingCooldown <= 0) {
          SkillsOnCooldown[i].IsAvailable = true;
          SkillsOnCooldown.RemoveAt(i);
        }
      }
    }
  }

  /// <summary>
  /// Fill spawn list when tempWave registers for AI 
  /// </summary>
  /// <returns></returns>
  public bool FillSpawnList() {
    // Online and AI fights have no waves and always return false.
    CurrentWaveStartedOn = Time.time;
    _enemiesToSpawn.Clear();

    if (LT.Game.CurrentBattleMode == BattleModes.Online || LT.Game.CurrentBattleMode == BattleModes.Ai) {
      return false;
    }

    // Wave numbers are 1-based, so the current number is the index of the next wave. False means
    // all waves are done.
    if (CurrentWaveNumber < StageInfo.Waves.Count) {
      Wave wave = StageInfo.Waves[CurrentWaveNumber++];
      foreach (WaveEnemy waveEnemy in wave.Enemies) {
        _enemiesToSpawn.Add(waveEnemy);
      }

      return true;
    }

    return false;
  }

  /// <summary>
  /// Eternal way of the fill spawn list
  /// </summary>
  /// <returns></returns>
  private IEnumerator FillSpawnListForEternal() {
    // The flag stops the game cycle from starting a second fill or ending the fight while this one
    // waits on assets.
    _isFillSpawnListInProgress = true;
    CurrentWaveStartedOn = Time.time;
    _eternalWave.Enemies = new List<WaveEnemy>();
    _eternalEnemiesDict = EternalController.EternalEnemyDict;
    _enemiesToSpawn.Clear();
    if (LT.Game.CurrentBattleMode == BattleModes.Eternal) {
      int currentEnemyId = 0;

      // Every 4 waves the creature set changes; from wave 20 on (20/4 = 5) it stays at ids 21-25.
      if (CurrentWaveNumber % _creatureChangeFrequency == 0) {
        if (CurrentWaveNumber / _creatureChangeFrequency >= 5) {
          SetCreatureRandomRangeInterval(21, 26);
        } else {
          LT.EternalController.CurrentEternalPackageBeforeTryAgain =
              (PanABPackageIdentifiers)Enum.Parse(typeof(PanABPackageIdentifiers), string.Format("Continent{0}", (CurrentWaveNumber / _creatureChangeFrequency) + 1));
          if (CurrentWaveNumber != 0) {
            yield return new WaitForSeconds(3f);
            // After 3 s the old continent is unloaded, the next one downloaded, and ids move up by
            // five: block 1 gives 6-10.
            UnloadEternalFightAssetsBeforeTheWave((PanABPackageIdentifiers)Enum.Parse(typeof(PanABPackageIdentifiers), string.Format("Continent{0}", CurrentWaveNumber / _creatureChangeFrequency), true));
            LT.AssetBundleController.PanAssetBundle.ABPackageDownloaded += PanAssetBundle_ABPackageDownloaded;
            LT.PanAssetBundle.DownloadABPackage(LT.EternalController.CurrentEternalPackageBeforeTryAgain);
            SetCreatureRandomRangeInterval((CurrentWaveNumber / _creatureChangeFrequency) * 5 + 1, ((CurrentWaveNumber / _creatureChangeFrequency) * 5) + 6);
          }
        }
      }

      // Picks random creatures until the threat budget is below the cheapest one. Each miss costs
      // a try and a success gives back all 50.
      int tryCount = 50;
      float threshThold = TotalThreatValue;

      // Needs RandomRangeMin to be a key of the eternal enemy table.
      while (threshThold > _eternalEnemiesDict[RandomRangeMin].ThreatValue) {
        if (tryCount <= 0)
          break;

        WaveEnemy we = new WaveEnemy();

        _randomCreatureNumber = UnityEngine.Random.Range(RandomRangeMin, RandomRangeMax);

        // The same creature twice in a row is skipped without using a try.
        if (currentEnemyId == _randomCreatureNumber) {
          continue;
        }

        currentEnemyId = _randomCreatureNumber;
        we.EnemyId = _randomCreatureNumber;
        // Spawn time is a random 0-10.
        we.CreateAfter = RandomNumberGenerator.Instance.ArrangedRandom(0, 10);
        we.Amount = 1;

        // Check if enemy level is bigger than his tempWave level. If it is bigger give him his enemy tempWave level...
        try {
          Enemy enemy = LT.Enemies[we.EnemyId];
          // Level comes from the first enemy of the race's stage: race order times 5, plus 25 per
          // difficulty after the first, minus 1. E.g. Elf (2) on the second difficulty: 10 + 25 -
          // 1 = 34.
          int stageId = GetOrderedCharacterType(enemy.Race) * 5 + ((int)(LT.MapController.SelectedStageDifficulty) - 1) * 25 - 1;

          we.Level = LT.Stages[stageId].Waves[0].Enemies[0].Level;
        } catch (Exception) {
          switch (LT.MapController.SelectedStageDifficulty) {
          case MapModes.Hard:
            we.Level = 6;
            break;
          case MapModes.Epic:
            we.Level = 12;
            break;
          default:
            we.Level = 1;
            break;
          }
        }

        // A wave has at most nine enemies; chance is out of 100 (1-100).
        if (LT.Enemies[_randomCreatureNumber].ThreatValue < threshThold && _eternalWave.Enemies.Count < 9) {
          _randomCreatureChance = UnityEngine.Random.Range(1, 101);

          if (_randomCreatureChance <= _eternalEnemiesDict[_randomCreatureNumber].Chance) {
            tryCount = 50;
            _eternalWave.Enemies.Add(we);
            threshThold -= _eternalEnemiesDict[_randomCreatureNumber].ThreatValue;
          }
        } else {
          tryCount--;
        }
      }

      foreach (WaveEnemy waveEnemy in _eternalWave.Enemies) {
        _enemiesToSpawn.Add(waveEnemy);
      }

      // Sorted by spawn time for GenerateAI and the wave bar.
      _enemiesToSpawn.Sort(CompareWaveEnemyByCreationTime);

      TotalThreatValue += ThreatValueIncrementFactor;
      // Setting the wave number starts the eternal wave bar, so the list must be filled first.
      CurrentWaveNumber = _waveNumber++;

      // Every fourth wave the chance window moves five places along the enemy table.
      if (CurrentWaveNumber % _creatureChangeFrequency == 0 && CurrentWaveNumber != 0) {
        _chanceStartIndex = _chanceStartIndex + 5;
        LT.EternalController.ModifyEternalEnemiesChances(_chanceStartIndex, 5, 75, 10);
      }
    }

    _isFillSpawnListInProgress = false;
    _lt.Game.FireEternalWaveBegan(CurrentWaveNumber, _enemiesToSpawn.Count);
  }

  /// <summary>
  /// Get AI order in enemy class and enemy id returns by order controller.
  /// </summary>
  /// <param name="race">Enemy - AIRaces class</param>
  /// <returns>(int)Order index of Enemy id</returns>
  private int GetOrderedCharacterType(Enemy.AIRaces race) {
    // Race order used to find the stage of a race; other races give 5.
    switch (race) {
    case Enemy.AIRaces.Demon:
      return 1;
    case Enemy.AIRaces.Elf:
      return 2;
    case Enemy.AIRaces.Human:
      return 3;
    case Enemy.AIRaces.Orc:
      return 4;
    default:
      return 5;
    }
  }

  /// <summary>
  /// Package 1 Downloaded Event
  /// Unity AP cashe system does not register loaded asset .98 package zero at first smooth loading operation. Reloading it solves problem/(It may be a problem occured by Unity version too) (UNITY 4.0.x)
  /// </summary>
  /// <param name="package">Downloaded AP class object</param>
  private void Package1Downloaded(PanABPackage package) {
    // Loads Continent1 again 0.1 s after download; the handler removes itself.
    _lt.PanAssetBundle.ABPackageDownloaded -= Package1Downloaded;
    _lt.DoAfterGivenTime(0.1f, () => {
      _panAssetBundle.LoadABPackage(PanABPackageIdentifiers.Continent1);
    });
  }

  /// <summary>
  /// Loads package file and disconnect after loads ends.
  /// </summary>
  /// <param name="panABPackage">Downloaded continent package</param>
  private void PanAssetBundle_ABPackageDownloaded(PanABPackage panABPackage) {
    // Loads a downloaded package after 0.1 s, then waits for the loaded event.
    LT.AssetBundleController.PanAssetBundle.ABPackageDownloaded -= PanAssetBundle_ABPackageDownloaded;
    LT.PanAssetBundle.ABPackageLoaded += PanAssetBundle_ABPackageLoaded;
    LT.DoAfterGivenTime(0.1f, () => {
      LT.PanAssetBundle.LoadABPackage(panABPackage.ABPackageIdentifier);
    });
  }

  #region Old Assets Load and Unload Methods

  /// <summary>
  /// Unload eternal fight assets event (Memory optimization thought)
  /// Not using unloaded package dispense because of same functional styles.
  /// </summary>
  /// <param name="packageToUnload"></param>
  public void UnloadEternalFightAssetsBeforeTheWave(PanABPackageIdentifiers packageToUnload) {
    // Only unloads; loading the next package is done on download.
    LT.AssetBundleController.PanAssetBundle.UnloadABPackage(packageToUnload);
  }

  /// <summary>
  /// Eternal assets load event (Memory optimization thought)
  /// </summary>
  /// <param name="packageToLoad"></param>
  private void PanAssetBundle_ABPackageLoaded(PanABPackageIdentifiers packageToLoad) {
    LT.PanAssetBundle.ABPackageLoaded -= PanAssetBundle_ABPackageLoaded;
    // Preloads two of each creature of the block, ids block*5 to block*5+5 with both ends
    // included.
    InstantiateEternalFightPrefabsInGame((CurrentWaveNumber / _creatureChangeFrequency) * 5, (CurrentWaveNumber / _creatureChangeFrequency) * 5 + 5, 2);
  }
  #endregion

  #region Eternal helper method

  /// <summary>
  /// Instantiates number of amountToCreate enemy after tempWave 4 to prevent lag
  /// </summary>
  /// <param name="index1">number of instantiated enemy between</param>
  /// <param name="index2">number of instantiated enemy between</param>
  /// <param name="amountToCreate">number of instantiated enemy</param>
  private void InstantiateEternalFightPrefabsInGame(int index1, int index2, int amountToCreate) {
    // Both ends included, so six enemy ids each get two objects.
    for (int i = index1; i <= index2; i++) {
      for (int j = 0; j < amountToCreate; j++) {
        LT.GameController.GetEnemy(LT.Enemies[i].CharacterId, 1, true, true, true);
      }
    }
  }
  #endregion
}

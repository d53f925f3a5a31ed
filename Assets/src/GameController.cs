using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Dranolio.PanAssetBundle;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Game;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.MapData.Tasks;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using UnityEngine;

/// <summary>
/// Game flow controller after stages are selected.
/// </summary>
public partial class GameController : MonoBehaviour {
  #region Variables

  // Epsilon for arrange borders to give more attack opportunity to heroes
  private const float EpsilonBorders = 80f;

  /// <summary>
  /// Debug Log
  /// </summary>
  public PanLog Log = new PanLog("GameController", DebugLevels.None);

  /// <summary>
  /// True when an item is sold or equipped
  /// </summary>
  private bool _isSellOrEquippedItem; //IsSellOrEquippedItem

  /// <summary>
  /// Selected enemy character behavior
  /// </summary>
  private CharacterBehaviour _selectedEnemy;

  /// <summary>
  /// Selected character behavior
  /// </summary>
  private CharacterBehaviour _selectedCharacter;

  /// <summary>
  /// Enemy attack radius range of hero
  /// </summary>
  private float _autoAttackRadius = 1f;

  /// <summary>
  /// Boolean value of enabling auto attack or not.
  /// </summary>
  private bool _isAutoAttackEnabled;

  /// <summary>
  /// Seconds for the movement line to scale between its normal and selected sizes.
  /// </summary>
  public float MovementLineScaleTime = 1f;

  /// <summary>
  /// Line scale while dragging towards empty ground; the selected scale doubles only the x axis.
  /// </summary>
  public Vector3 MovementLineScaleNormal = new Vector3(1f, 1f);
  public Vector3 MovementLineScaleSelected = new Vector3(2f, 1f);

  /// <summary>
  /// Experience bars array
  /// </summary>
  public UIProgressBar[] ExperienceBars;

  /// <summary>
  /// Skill Info Panel animation
  /// </summary>
  public LevelInfoAnimation SkillInfoPanel;

  /// <summary>
  /// Heal avatar panel; while it is open, dragging does not draw a movement line and resets the
  /// target to the hero itself.
  /// </summary>
  public PriestHealAvatarPanel HealAvatarPanel;

  /// <summary>
  /// Movement line animator component
  /// </summary>
  public Animator MovementLineAnimation;

  ///<summary>
  /// The animator of the movement circle.
  ///</summary>
  public Animator MovementCircleAnimation;

  ///<summary>
  ///The slow motion animation
  ///</summary>
  private LTDescr _slowMotionAnim;

  /// <summary>
  /// Audio source component
  /// </summary>
  public AudioSource AudioSource;

  /// <summary>
  /// Background music audio source
  /// </summary>
  public AudioSource BackgroundMusicAudioSource;

  /// <summary>
  /// Boss skill start audio clip
  /// </summary>
  public AudioClip BossSkillStartAudioClip;

  /// <summary>
  /// Skill start audio clip
  /// </summary>
  public AudioClip SkillStartAudio;

  /// <summary>
  /// On level up audio clip
  /// </summary>
  public AudioClip AudioClipLevelUp;

  /// <summary>
  /// Selecting a target audio clip
  /// </summary>
  public AudioClip AudioClipSelectTarget;

  /// <summary>
  /// Please wait for other player message transform
  /// </summary>
  public Transform PleaseWaitMessageTransform;

  /// <summary>
  /// Transform of the marker that shows where a moving hero is heading.
  /// </summary>
  public Transform MoveIndicatorTransform;

  /// <summary>
  /// Avatar selection panel; hidden every time the fight screen is enabled.
  /// </summary>
  public Transform AvatarSelectionPanelTransform;

  /// <summary>
  /// Avatar panel of the heroes; refreshed when the selected hero changes during the game cycle.
  /// </summary>
  public Game_AvatarPanelController GameAvatarPanelController;

  /// <summary>
  /// Move indicator effect animation
  /// </summary>
  public SkeletonAnimation MoveIndicatorAnimation;

  /// <summary>
  /// Click hitoexplosion on screen effect animation
  /// </summary>
  public SkeletonAnimation MouseClickAnimation;

  /// <summary>
  /// Mouse click animation transform
  /// </summary>
  public Transform MouseClickAnimationTransform;

  /// <summary>
  /// Camera transform
  /// </summary>
  public Transform ChildWindowCamera;

  /// <summary>
  /// Achievement slider screen; opened instead of the victory screen init when achievements
  /// progressed.
  /// </summary>
  public Transform AchievementSliderScreenTransform;

  /// <summary>
  /// Current wave indicator label on progress bar while the game cycle event is exist
  /// </summary>
  public UILabel CurrentWaveLabel;

  /// <summary>
  /// WavePanelBG controller - only needed for TurnIntoBackWave
  /// </summary>
  public UISprite WaveSpriteBackground;

  /// <summary>
  /// Sprite of the auto attack button.
  /// </summary>
  public UISprite AutoAttackSprite;

  /// <summary>
  /// Current wave indicator progress bar
  /// </summary>
  public UIProgressBar CurrentWaveProgressBar;

  /// <summary>
  /// Enemy indicator prefabs to determine where enemies came
  /// </summary>
  public List<UISprite> EnemyIndicators;

  /// <summary>
  /// Enemy indicator labels to determine the amount of the all enemies.
  /// </summary>
  public List<UILabel> EnemyAmountLabels;

  /// <summary>
  /// Progress bar start position for the first start.
  /// </summary>
  protected float TotalProgressBarDistance;

  /// <summary>
  /// Progress bar sprite component width for help position long size of this sprite.
  /// </summary>
  protected float ProgressBarStartPosition;

  /// <summary>
  /// Current selected skill panel in-game
  /// </summary>
  private Transform _currentSelectedSkillTransform;

  /// <summary>
  /// Borders Top Transform elements
  /// </summary>
  public Transform TopBorderTransform;

  /// <summary>
  /// Borders Left Transform elements
  /// </summary>
  public Transform LeftBorderTransform;

  /// <summary>
  /// Borders Right Transform elements
  /// </summary>
  public Transform RightBorderTransform;

  /// <summary>
  /// Borders Bottom Transform elements
  /// </summary>
  public Transform BottomBorderTransform;

  /// <summary>
  /// Left border used in duels; the right duel border is its mirror across x = 0.
  /// </summary>
  public Transform PvpLeftBorder;

  /// <summary>
  /// Extra border set shown only in AI and online duels.
  /// </summary>
  public Transform IpadBorders;

  /// <summary>
  /// Movement line sprite element
  /// </summary>
  public UISprite MovementLine;

  /// <summary>
  /// Movement target sprite element
  /// </summary>
  public UISprite MovementCircle;

  /// <summary>
  /// Background texture element for change map BG while stage progress
  /// </summary>
  public UITexture BackgroundTexture;

  /// <summary>
  /// On battle start points for players
  /// </summary>
  public List<Transform> CharacterPointsPVP;

  /// <summary>
  /// On battle start points for offline mode
  /// </summary>
  public List<Transform> CharacterPointsOffLine;

  /// <summary>
  /// On battle finish points for players
  /// </summary>
  public List<Transform> AfterGameCharacterPoints;

  /// <summary>
  /// Target information panel object start position
  /// </summary>
  private Vector3 SkillInfoStartPosition;

  /// <summary>
  /// Pause screen button UITexture
  /// </summary>
  public Transform PauseButtonTransform;

  /// <summary>
  /// Surrender screen button UITexture
  /// </summary>
  public Transform SurrenderButtonTransformOnline;

  /// <summary>
  /// AutoAttack screen button UITexture
  /// </summary>
  public Transform AutoAttackButtonTransform;

  /// <summary>
  /// Victory window script; its state is chosen from the item drop before it is initialised.
  /// </summary>
  public Window_Game_VictoryMenu VictoryScreenScript;
  public Window_Game_ItemComparison InGameItemComparisonScript;
  public Window_Game_InGameInventory InGameInventoryScreenScript;

  /// <summary>
  /// True when skill buttons can be shown
  /// </summary>
  private bool _skillButtonsEnabled;

  /// <summary>
  /// In-Game skill using buttons
  /// </summary>
  public Button_Game_UseSkill[] SkillButtons;

  /// <summary>
  /// Drifting effect of last dropped heals on screen
  /// </summary>
  public ParticleEmitter HealPrefabParticleEmitter;

  /// <summary>
  /// Timescale multiply factor
  /// </summary>
  public float TimeFactor = 0.001f;

  /// <summary>
  /// Fixed Delta Time of game on first executing
  /// </summary>
  public float InitialFixedDeltaTime;

  /// <summary>
  /// PvP countdown text
  /// </summary>
  public HUDText PvpCounter;

  /// <summary>
  /// Massive Overlay UITexture when skill is in action for blocking actions from Character Control Buttons
  /// </summary>
  public Transform SkillDark;

  /// <summary>
  /// Skill shortcut transforms.
  /// </summary>
  public Transform[] SkillShortcuts;

  /// <summary>
  /// True if skill info panel can be opened
  /// </summary>
  private bool _canOpenSkillInfoPanel;

  /// <summary>
  /// Special reward box of the finished stage
  /// </summary>
  public SpecialRewardBox RewardBox;

  /// <summary>
  /// Multiplier for the hardness of stage enemies.
  /// </summary>
  public float StageEnemyHardness = 1f;

  /// <summary>
  /// NGUI camera on the main camera; its event mask gets the MyTeam layer while the fight is shown.
  /// </summary>
  private UICamera _uicamera;
  private Camera _camera;
  /// <summary>
  /// Culling mask saved in OnEnable and restored to both cameras in OnDisable.
  /// </summary>
  private LayerMask _oldmask;
  private bool _gameIsPaused;

  private PanAssetBundle _panAssetBundle;
  private LegendaryTeam _lt;

  /// <summary>
  /// Guards against starting a second wait loop while a boss transformation delays the pause.
  /// </summary>
  private bool _isPauseRoutineWorking;

  /// <summary>
  /// Last instantiated skill effect
  /// </summary>
  private Transform _skill;

  /// <summary>
  /// Probability of an enemy coming from the left side
  /// </summary>
  public float ComingLeftProbability = 20f;

  /// <summary>
  /// Last 0-100 roll of ActivateEnemy, compared with ComingLeftProbability.
  /// </summary>
  private float randomEnemyDirection;
  /// <summary>
  /// Stays false until one enemy has entered from the right, so the first enemy never comes from
  /// the left.
  /// </summary>
  private bool _isFirstEnemyCame;
  /// <summary>
  /// Blocks two left-side entries in a row.
  /// </summary>
  private bool _isPreviousOneCameFromLeft;

  /// <summary>
  /// Time the current wave started; GenerateAI pushes it forward while the game is paused so pauses
  /// do not count.
  /// </summary>
  [HideInInspector]
  public float CurrentWaveStartedOn;

  /// <summary>
  /// Threat budget of the next eternal wave; it grows by ThreatValueIncrementFactor after each
  /// wave.
  /// </summary>
  public int TotalThreatValue;
  public int ThreatValueIncrementFactor;
  /// <summary>
  /// Set by FireGameCycleEnded and cleared by FireGameCycleStarted.
  /// </summary>
  public bool IsGameCycleEnded;

  /// <summary>
  /// Offline wave being shown; InitializeWave adds one second to its length when it loads it.
  /// </summary>
  private Wave _currentWaveInfo;

  #endregion

  #region Property

  /// <summary>
  /// True when sell or change an item, false when not.
  /// </summary>
  public bool IsSellOrEquippedItem { //IsSellOrEquippedItem
    // Plain accessor for the sold or equipped flag, reset to false in OnEnable.
    get {
      return _isSellOrEquippedItem;
    }
    set {
      _isSellOrEquippedItem = value;
    }
  }

  /// <summary>
  /// Selected target position of the movement.
  /// </summary>
  public Vector3 SelectedPosition { get; set; }

  /// <summary>
  /// Selected enemy behaviour element. Only enemies that can be selected to attack.
  /// </summary>
  public CharacterBehaviour SelectedEnemy {
    get {
      return _selectedEnemy;
    }
    // The old enemy is unmarked before the new one gets the "3" marker. A priest of my own team
    // goes back to its normal "1" marker instead of hiding, because it stays selectable.
    set {
      //We should check its not same character.
      if (_selectedEnemy != value) {
        // Null when nothing was selected before, so there is nothing to unmark.
        if (_selectedEnemy != null) {
          if (_selectedEnemy.Character.CharacterType == CharacterTypes.Priest && MyTeam.Contains(_selectedEnemy)) {
            _selectedEnemy.Selection.spriteName = "1";
          } else {
            _selectedEnemy.Selection.gameObject.SetActive(false);
          }
        }

        _selectedEnemy = value;

        if (_selectedEnemy != null) {
          _selectedEnemy.Selection.spriteName = "3";
          _selectedEnemy.Selection.gameObject.SetActive(true);
        }
      }
    }
  }

  /// <summary>
  /// Selected character Behaviour
  /// Pay attention we cannot select any enemies..
  /// </summary>
  public CharacterBehaviour SelectedCharacter {
    get {
      return _selectedCharacter;
    }
    // Assigning the same character does nothing, so the skill buttons are not rebuilt for it.
    set {
      //Input[Not same selected character]
      //We should check its not same character.
      if (_selectedCharacter != value) {
        //We should check its not same character.
        if (_selectedCharacter != null) {
          // Only the old selection is hidden here; its sprite is set again when it is next
          // selected.
          _selectedCharacter.Selection.gameObject.SetActive(false);
        }
        _selectedCharacter = value;

        //We should check its not same character.
        if (_selectedCharacter != null) {
          _selectedCharacter.Selection.spriteName = "1";
          _selectedCharacter.Selection.color = Color.white;
          _selectedCharacter.Selection.gameObject.SetActive(true);
          // Skill buttons and the avatar panel change only while the fight runs, not during the
          // run-in or the results.
          if (CurrentGameMode == GameModes.GameCycle) {
            if (GameAvatarPanelController.gameObject.activeInHierarchy) {
              GameAvatarPanelController.UpdateAvatarPanelSelected();
            }

            ShowSkillButtons();
            // A summoned SinLord cannot use skills, so the buttons shown just before are hidden
            // again.
            if (_selectedCharacter.Character.CharacterType == CharacterTypes.SinLord && ((SinLordBehaviour)_selectedCharacter).IsSummoned) {
              HideSkillButtons();
            }
          }
        } else {
          // Clearing the selection always hides the skill buttons.
          HideSkillButtons();
        }
      }
    }
  }

  /// <summary>
  /// Enemy attack radius range of hero (Watch out it set automatic)
  /// </summary>
  public float AutoAttackRadius {
    get {
      return _autoAttackRadius;
    }
    // Set from outside; this class only stores the radius.
    set {
      _autoAttackRadius = value;
    }
  }

  /// <summary>
  /// Boolean value of enabling auto attack or not.
  /// </summary>
  public bool IsAutoAttackEnabled {
    get {
      return _isAutoAttackEnabled;
    }
    // The auto attack choice is saved to player prefs on every set, so it outlasts the session.
    set {
      _isAutoAttackEnabled = value;
      PanPlayerPrefs.SetBool("IsAutoAttackEnabled", _isAutoAttackEnabled);
    }
  }

  /// <summary>
  /// Enemy User Object if player used an enemy account
  /// </summary>
  public UserPvPData EnemyUserPvpData { get; set; }

  /// <summary>
  /// Name of Enemy
  /// </summary>
  public string PvpEnemyName { get; set; }

  /// <summary>
  /// User id of enemy number as string
  /// </summary>
  public string PvpEnemyUserID { get; set; }

  /// <summary>
  /// Game Center User ID
  /// </summary>
  public string PvpEnemyPlatformUserID { get; set; }

  /// <summary>
  /// Achievement Points of Enemy
  /// </summary>
  public string PvpEnemyAchievementPoint { get; set; }

  /// <summary>
  /// Current Selected Skill Property
  /// </summary>
  public Button_Game_UseSkill CurrentSelectedSkill { get; set; }

  /// <summary>
  /// Game Paused At
  /// </summary>
  public float GamePausedTime { get; set; }

  /// <summary>
  /// Game Paused On At
  /// </summary>
  protected float GamePausedOn { get; set; }

  /// <summary>
  /// Transform of the skill slot under the finger. Setting it opens the skill info panel.
  /// </summary>
  public Transform CurrentSelectedSkillTransform {
    // Current skill slot under the finger.
    get {
      return _currentSelectedSkillTransform;
    }
    // Setting this needs a transform with a Button_Game_UseSkill, and it starts the info panel at
    // once; a null value throws.
    set {
      _currentSelectedSkillTransform = value;
      CurrentSelectedSkill = _currentSelectedSkillTransform.GetComponent<Button_Game_UseSkill>();
      StartInfoPanel();
    }
  }

  /// <summary>
  /// Selected character's levels
  /// </summary>
  private Dictionary<CharacterTypes, int> LevelValues { get; set; }

  /// <summary>
  /// Selected character's experience values
  /// </summary>
  private Dictionary<CharacterTypes, float> ExperienceValues { get; set; }

  /// <summary>
  /// Boss skill paused since time
  /// </summary>
  public float BossSkillPausedTime { get; set; }

  /// <summary>
  /// On screen character list
  /// </summary>
  public List<CharacterBehaviour> CharactersOnScreen { get; set; }

  /// <summary>
  ///[Enemy dying] Last dying creatures are in this list for blocking recycling when skill is using this enemy behaviour.
  /// </summary>
  public List<CharacterBehaviour> LastDiedCharactersOnScene { get; set; }

  /// <summary>
  /// Summonable throwables (Completely gamemechanics)
  /// </summary>
  public List<ObjectContainer> Throwables { get; set; }

  /// <summary>
  /// My team characters behaviour when game starts (With for cycle something can change when creature die etc.)
  /// </summary>
  public List<CharacterBehaviour> MyTeam { get; set; }

  /// <summary>
  /// Enemy team characters behaviour when game starts (With for cycle something can change when creature die etc.)
  /// </summary>
  public List<CharacterBehaviour> OtherTeam { get; set; }

  /// <summary>
  /// Tutorial characters on screen
  /// </summary>
  public List<CharacterBehaviour> TutorialCharacters { get; set; }

  /// <summary>
  /// Enemies that loaded earlier for while stage progress
  /// </summary>
  public Dictionary<int, Queue<CharacterBehaviour>> EnemyPool { get; set; }

  /// <summary>
  /// Throwable creatures
  /// </summary>
  private Dictionary<string, Queue<Throwable>> ThrowablePool { get; set; }

  /// <summary>
  /// PVP Mode Time Control After Wait For Hero Animation End
  /// </summary>
  public Dictionary<CharacterBehaviour, List<Action>> PvpCountDownActions { get; set; }

  public bool StageFinalFirstEventFired { get; set; }

  public bool PreviousStagePvEFinalResult { get; set; }
  public bool PreviousStagePvPFinalResult { get; set; }

  /// <summary>
  /// Stage final result
  /// </summary>
  public bool StageFinalResult {
    get {
      return _stageFinalResult;
    }
    // The prefs keep the result of the previous match. On the first set in a session the previous
    // result is read from prefs (the current field is only the fallback); on later sets the old
    // value is saved before it is replaced.
    set {
      //Is previous stage final result assigned?
      if (_isPrevStageResultAssigned) {
        // PvE and PvP keep separate previous results; AI and eternal modes store none.
        if (CurrentBattleMode == BattleModes.Offline) {
          PanPlayerPrefs.SetBool("LastPvEMatchResult", _stageFinalResult);
          PreviousStagePvEFinalResult = _stageFinalResult;
        } else if (CurrentBattleMode == BattleModes.Online) {
          PanPlayerPrefs.SetBool("LastPvPMatchResult", _stageFinalResult);
          PreviousStagePvPFinalResult = _stageFinalResult;
        }
      } else {
        if (CurrentBattleMode == BattleModes.Offline) {
          PreviousStagePvEFinalResult = PanPlayerPrefs.GetBool("LastPvEMatchResult", _stageFinalResult);
        } else if (CurrentBattleMode == BattleModes.Online) {
          PreviousStagePvPFinalResult = PanPlayerPrefs.GetBool("LastPvPMatchResult", _stageFinalResult);
        }
      }

      // The new value is assigned only after the old one was saved, so the save always holds the
      // previous match.
      _stageFinalResult = value;
      _isPrevStageResultAssigned = true;
    }
  }

  /// <summary>
  /// True if you can open active skill panel
  /// </summary>
  public bool CanOpenSkillInfoPanel {
    get {
      return _canOpenSkillInfoPanel;
    }
    set {
      _canOpenSkillInfoPanel = value;
    }
  }

  /// <summary>
  /// Result - Amount of gold earned in stage
  /// </summary>
  public int StageFinalGoldEarned { get; set; }

  /// <summary>
  /// Result - Amount of item earned by server
  /// </summary>
  public int StageFinalItemEarned { get; set; }

  /// <summary>
  /// Result - Experience earned by characters
  /// </summary>
  public Dictionary<int, int> StageFinalExperienceEarned { get; set; }

  /// <summary>
  /// Result - Score of player if stage won.
  /// </summary>
  public int StageFinalScore { get; set; }

  /// <summary>
  /// Result - True, when player get a high score at stage, else false.
  /// </summary>
  public bool StageFinalIsHighScore { get; set; }

  /// <summary>
  /// Result - Stage finish time record.
  /// </summary>
  public int StageFinalTime { get; set; }

  /// <summary>
  /// Result - When item earned variable is item exist in inventory (Max items-stage before result)
  /// </summary>
  public bool StageFinalIsItemWaiting { get; set; }

  /// <summary>
  /// Are skill buttons active?
  /// </summary>
  public bool SkillButtonsEnabled {
    get {
      return _skillButtonsEnabled;
    }
    // Setting the flag also shows or hides the buttons at once; ShowSkillButtons still needs a
    // selected character.
    set {
      _skillButtonsEnabled = value;

      if (value) {
        ShowSkillButtons();
      } else {
        HideSkillButtons();
      }
    }
  }

  /// <summary>
  /// State of active skills
  /// </summary>
  public bool IsSkillInUse { get; set; }

  /// <summary>
  /// Event variable of boss in phase transfer
  /// </summary>
  public bool IsBossInTransformation { get; set; }

  /// <summary>
  /// Check if game paused or not
  /// </summary>
  public bool GameIsPaused {
    get {
      return _gameIsPaused;
    }
    // The pause button stops taking touches while paused, so a second pause cannot stack.
    set {
      _gameIsPaused = value;
      PauseButtonTransform.GetComponent<Collider>().enabled = !_gameIsPaused;
      if (_gameIsPaused) {
        //Pause Boss Animations if he is on the screen
        // Stamped once at the start of the pause.
        BossSkillPausedTime = Time.time;
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          if (character != null && character.SpineAnimation != null)
            character.SpineAnimation.state.TimeScale = 0;
        }

        // Start of the pause; ResumeGame adds the gap to GamePausedTime.
        GamePausedOn = Time.time;
      } else {
        //Resume Boss Animations if he returns to game
        // Computed once, whatever the number of characters on screen.
        BossSkillPausedTime = Time.time - BossSkillPausedTime;
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          // While a skill freezes time, resuming leaves the Spine animations stopped; the skill
          // routine restarts them.
          if (!LegendaryTeam.TimeStopped) {
            if (character != null && character.SpineAnimation != null)
              character.SpineAnimation.state.TimeScale = 1;
          }
        }
      }
    }
  }

  /// <summary>
  /// Information component of stage
  /// </summary>
  public Stage StageInfo {
    get {
      return _stageInfo;
    }
    // The setter starts the map music and swaps the background, so the downloaded texture "map_N"
    // must exist for the stage id 1-25. Offline it also starts loading the next stage's assets.
    set {
      _stageInfo = value;
      InitializeMusicStatus(LT.MusicStatus);
      BackgroundTexture.mainTexture = _panAssetBundle.DownloadedTextures[string.Format("map_{0}", GetStageId25(_stageInfo.MapId))];

      if (CurrentBattleMode == BattleModes.Offline) {
        LT.AssetBundleController.DownloadAssetsForNextStageInBackground(GetStageId25(_stageInfo.MapId));
      }
    }
  }

  /// <summary>
  /// On battle start points for AND-OR matching.
  /// </summary>
  public List<Transform> CharacterStartPoints { get; set; }

  /// <summary>
  /// Main game instance
  /// </summary>
  public LegendaryTeam LT {
    // Resolved on first use from the LegendaryTeam singleton unless set before.
    private get {
      return _lt ?? (_lt = LegendaryTeam.Instance);
    }
    set {
      _lt = value;
    }
  }

  #endregion

  #region Event

  /// <summary>
  /// Called when skill is cleared from cast process then cooldown timer starts.
  /// </summary>
  public event Action<LegendarySkill> SkillCleared;

  /// <summary>
  /// Called when auto attack used so starts auto attack cooldown timer.
  /// </summary>
  public event Action AutoAttackUsed;

  /// <summary>
  /// Called when back to main menu flow play initiated. Game will be cleared and controller will be closed.
  /// </summary>
  public event Action BackToMainMenu;

  /// <summary>
  /// Called when game restart initialized to reset and clear.
  /// </summary>
  public event Action GameRestarted;

  /// <summary>
  /// Called when character starting to moving to any position at battlefield area.
  /// </summary>
  public event Action<bool, CharacterBehaviour, Vector3> MoveBegin;

  /// <summary>
  /// Called when character characters movements are finished without target set.
  /// </summary>
  public event Action<bool, CharacterBehaviour, Vector3> MoveCompleted;

  /// <summary>
  /// Called when attack process begins, without damage calculation.
  /// </summary>
  public event Action<CharacterBehaviour> AttackBegin;

  /// <summary>
  /// Called when attack process is finished.
  /// </summary>
  public event Action<CharacterBehaviour> AttackCompleted;

  /// <summary>
  /// Called when character died.
  /// </summary>
  public event Action<CharacterBehaviour> CharacterDead;

  /// <summary>
  /// Called when a party member died.
  /// </summary>
  public event Action<CharacterBehaviour> PartyMemberDead;

  /// <summary>
  /// Called when target character attacking selected.
  /// </summary>
  public event Action<CharacterBehaviour, CharacterBehaviour> TargetCharacterSelected;

  /// <summary>
  /// Called when any character selected by input.
  /// </summary>
  public event Action<CharacterBehaviour, Vector2> CharacterSelectedWithoutDrag;

  /// <summary>
  /// Called when any target is attacked by any character.
  /// </summary>
  public event Action<CharacterBehaviour, CharacterBehaviour, float> BeingAttacked;

  /// <summary>
  /// Called when target health decreases.
  /// </summary>
  public event Action<bool, CharacterBehaviour, float, DamageTypes> DecreaseHealthCompleted;

  /// <summary>
  /// Called when game cycle end with given result of it.
  /// </summary>
  public event Action<bool> GameCycleEnded;

  /// <summary>
  /// Called when game cycle starts.
  /// </summary>
  public event Action<bool, List<CharacterBehaviour>> GameCycleStarted;

  /// <summary>
  /// Called when after game cycle started to execute (Victory screen events)
  /// </summary>
  public event Action AfterGameCycleEnded;

  public event Action<int> EternalWaveCompleted;

  #endregion

  #region Accessors

  public bool GameIsDuel;

  /// <summary>
  /// Kill counts of killed ai types in PVE FOR ACHIEVEMENT PURPOSES
  /// </summary>
  public Dictionary<Enemy.AIRaces, Dictionary<Enemy.AIClasses, int>> EnemyKillCount { get; set; }

  /// <summary>
  /// PVP Kill Counter
  /// </summary>
  public Dictionary<CharacterTypes, int> EnemyKillCountPVP { get; set; }

  /// <summary>
  /// Used skills with usage count for each of them.
  /// </summary>
  public Dictionary<int, int> UsedSkills;

  /// <summary>
  /// Eternal Controller EternalEnemy Class Dictionary For Chance And Creature Color
  /// </summary>
  private Dictionary<int, EternalController.EternalEnemy> _eternalEnemiesDict = EternalController.EternalEnemyDict;

  private int RandomRangeMax = 6;

  private int RandomRangeMin = 1;

  private int _randomCreatureNumber;
  private int _randomCreatureChance;

  private int _waveNumber = 1;

  private readonly List<WaveEnemy> _enemiesToSpawn = new List<WaveEnemy>();

  private readonly Wave _eternalWave = new Wave();

  /// <summary>
  /// Result - Player team
  /// </summary>
  private Teams _winnerTeam;

  private float _totalThreatValueOfPreviousWave;
  private int _chanceStartIndex;
  private PanLog _log = new PanLog("GameMechanics", DebugLevels.Error);

  /// <summary>
  /// Sorted enemy's list by their threat values
  /// </summary>
  public List<Enemy> SortedEnemiesListByThreatValues;

  /// <summary>
  /// Skills on cooldown
  /// </summary>
  public List<LegendarySkill> SkillsOnCooldown = new List<LegendarySkill>();

  /// <summary>
  /// Highest damage dealt in the battle
  /// </summary>
  public float MaxDamageDealt { get; set; }

  /// <summary>
  /// Highest healing in the battle
  /// </summary>
  public float MaxHealing { get; set; }

  /// <summary>
  /// True when the player's team starts from the left side
  /// </summary>
  public bool AmIFirstTeam { get; set; }

  /// <summary>
  /// Current state of the game flow
  /// </summary>
  public GameModes CurrentGameMode { get; set; }

  /// <summary>
  /// Battle mode of the running game
  /// </summary>
  public BattleModes CurrentBattleMode {
    get {
      return LT.Game.CurrentBattleMode;
    }
  }

  #region Eternal Mode

  int _currentWaveNumber;

  /// <summary>
  /// Get current wave number or setter for current wave number.
  /// </summary>
  public int CurrentWaveNumber {
    get {
      return _currentWaveNumber;
    }
    // Setting the wave number restarts the wave timer and rebuilds the wave bar and enemy markers
    // for the current mode.
    private set {
      _currentWaveNumber = value;
      CurrentWaveStartedOn = Time.time;
      if (LT.Game.CurrentBattleMode == BattleModes.Eternal) {
        InitializeWaveEternal();
      } else {
        InitializeWave();
      }
    }
  }

  /// <summary>
  /// How many wave can happen before you fight against an another creature
  /// </summary>
  private int _creatureChangeFrequency = 4;

  #endregion

  #region AI

  /// <summary>
  /// Last time the lonely priest took damage over time
  /// </summary>
  private float _priestDamageOverTime;

  /// <summary>
  ///  While filling spawn list it is true, when filling spawn list ending it will be false.
  /// </summary>
  private bool _isFillSpawnListInProgress;

  #endregion

  #endregion

  #region Unity Methods

  /// <summary>
  /// Builds the collections once per object life; OnEnable only clears them, so the same objects
  /// are reused across fights.
  /// </summary>
  private void Awake() {
    _panAssetBundle = LT.PanAssetBundle;
    EnemyKillCount = new Dictionary<Enemy.AIRaces, Dictionary<Enemy.AIClasses, int>>();
    EnemyKillCountPVP = new Dictionary<CharacterTypes, int>();
    UsedSkills = new Dictionary<int, int>();
    _camera = Camera.main;
    _uicamera = Camera.main.gameObject.GetComponent<UICamera>();
    SkillButtonsEnabled = true;
    MyTeam = new List<CharacterBehaviour>();
    Throwables = new List<ObjectContainer>();
    OtherTeam = new List<CharacterBehaviour>();
    LevelValues = new Dictionary<CharacterTypes, int>();
    CharactersOnScreen = new List<CharacterBehaviour>();
    ExperienceValues = new Dictionary<CharacterTypes, float>();
    ThrowablePool = new Dictionary<string, Queue<Throwable>>();
    LastDiedCharactersOnScene = new List<CharacterBehaviour>();
    // Render queue 3003 draws the heal particles above the default transparent queue of 3000.
    HealPrefabParticleEmitter.GetComponent<ParticleRenderer>().material.renderQueue = 3003;
    SkillInfoStartPosition = new Vector3(150f, -160f, 0f);
    // Full bar length = foreground width plus its left margin on both sides; e.g. width 400 at x =
    // 20 gives 440.
    TotalProgressBarDistance = CurrentWaveProgressBar.foregroundWidget.localSize.x + CurrentWaveProgressBar.foregroundWidget.transform.localPosition.x * 2f;
    ProgressBarStartPosition = CurrentWaveProgressBar.foregroundWidget.transform.localPosition.x;
    PvpCountDownActions = new Dictionary<CharacterBehaviour, List<Action>>();
  }

  /// <summary>
  /// Runs at every fight start. The order matters: the stage, team and borders must be set before
  /// the run-in coroutines begin to use them.
  /// </summary>
  private void OnEnable() {
    LT.LoadingController.HideLoadingPanel();
    LT.MapController.IsContinueFight = false;
    IsSellOrEquippedItem = false;
    AvatarSelectionPanelTransform.gameObject.SetActive(false);

    //Make my team visible and touchable for the cameras
    _oldmask = _camera.cullingMask;
    // Adds the MyTeam layer to both masks so heroes are drawn and get touches; OnDisable restores
    // the saved mask.
    _camera.cullingMask = _camera.cullingMask | (1 << LayerMask.NameToLayer("MyTeam"));
    _uicamera.eventReceiverMask = _uicamera.eventReceiverMask | (1 << LayerMask.NameToLayer("MyTeam"));

    EnemyKillCount.Clear();
    EnemyKillCountPVP.Clear();
    UsedSkills.Clear();
    IsCursorEventsEnabled = true;
    MaxDamageDealt = 0f;
    _canOpenSkillInfoPanel = false;
    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    GamePausedTime = 0f;

    // Events added here are removed in OnDisable; a handler added twice would fire twice.
    WindowController.WindowOpening += GameController_WindowOpening;
    WindowController.WindowClosing += GameController_WindowClosing;
    WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
    WindowController.Instance.SetCloseButtonVisibility(false);

    LT.Game.SkillActivated += OnSkillActivated;
    LT.Game.CharacterLevelIncreased += Game_CharacterLevelIncreased;
    LT.SoundStatusChanged += SoundStatusChanged;
    LT.MusicStatusChanged += MusicStatusChanged;
    // These events belong to LT.GameController, which is meant to be this same object.
    LT.GameController.TargetCharacterSelected += GameController_TargetCharacterSelected;
    LT.GameController.AttackBegin += GameController_AttackCompleted;
    LT.GameController.CharacterDead += GameController_CharacterDead;
    LT.Game.AuthenticationCompleted += AuthenticationCompletedInBattle;
    LegendaryTeam.Instance.SoundVolumeChanged += Instance_SoundVolumeChanged;
    LegendaryTeam.Instance.MusicVolumeChanged += Instance_MusicVolumeChanged;

    LT.CommonUIController.EnergyPanelController.IsAssetsLoaded = false;
    // Setting StageInfo also starts the music and sets the map background.
    StageInfo = LT.Stages[LT.StageTaskController.GetStageId(LT.MapController.SelectedStageDifficulty, LT.MapController.SelectedStageId25)];
    PvpCountDownActions.Clear();

    // AI and online fights place the enemy team too and show the versus panel.
    if (CurrentBattleMode == BattleModes.Ai || CurrentBattleMode == BattleModes.Online) {
      CharacterStartPoints = CharacterPointsPVP;
      IpadBorders.gameObject.SetActive(true);
      ResetGameController();
      PlaceCharacters();
      ActivateEnemyCharacters();
      EnableDisableVsPanel(true);

      if (CurrentBattleMode == BattleModes.Online) {
        // Online fights use a 5000 ms Photon disconnect timeout; OnDisable sets it back to 10000.
        PhotonGameClient.Instance.Peer.DisconnectTimeout = 5000;
      }
    } else {
      CharacterStartPoints = CharacterPointsOffLine;
      IpadBorders.gameObject.SetActive(false);
      ResetGameController();
      PlaceCharacters();
      EnableDisableVsPanel(false);
    }

    StageFinalFirstEventFired = false;
    GameCycleEnded += Game_GameCycleEnded;
    ThrowablePool.Clear();
    _isFirstEnemyCame = false;
    _isPreviousOneCameFromLeft = true;

    //Preload boss and throwables of the stage
    if (CurrentBattleMode == BattleModes.Offline) {
      // Every fifth stage (5, 10, ..., 25) has a boss, which is created once and put straight back
      // into the pool to avoid a spawn stall later.
      if (GetStageId25(_stageInfo.MapId) % 5 == 0) {
        GetEnemy(GetStageId25(_stageInfo.MapId), 1, true, true, false);
      }

      // Each race throwable and its "Mage" variant are preloaded into the pool the same way.
      GetThrowable(LT.Enemies[GetStageId25(_stageInfo.MapId)].Race.ToString(), true);
      GetThrowable(LT.Enemies[GetStageId25(_stageInfo.MapId)].Race.ToString() + "Mage", true);
    }

    // Stores the starting level and bar fraction of each hero for the result bars. Add throws on a
    // repeated type, so the dictionaries must be empty here; OnDisable clears them.
    foreach (CharacterBehaviour character in MyTeam) {
      LevelValues.Add(character.Character.CharacterType, character.HeroInfos.Level);
      // Max-level (25) heroes have no experience fraction and get no bar later.
      if (character.HeroInfos.Level < 25) {
        ExperienceValues.Add(character.Character.CharacterType, (float)character.HeroInfos.Experience / LT.ExperienceTable[character.HeroInfos.Level]);
      }

      // Only these hero types throw objects, and their cast to ThrowerBehaviour depends on that.
      if (character.Character.CharacterType == CharacterTypes.SinLord || character.Character.CharacterType == CharacterTypes.Archer || character.Character.CharacterType == CharacterTypes.Mage) {
        GetThrowable(((ThrowerBehaviour)character).PrefabNameOfThrowableObject, true);
      }

      character.CharacterLevel.gameObject.SetActive(false);
    }

    InitializeSoundStatus(LT.SoundStatus);
    InitializeSoundVolume(LT.SoundVolume);
    InitializeMusicVolume(LT.MusicVolume);
    PauseButtonTransform.gameObject.SetActive(false);
    AutoAttackButtonTransform.gameObject.SetActive(false);
    HideSkillButtons();
    ArrangeGlobalBorders();
  }

  /// <summary>
  /// Undoes OnEnable: masks, event handlers, time scale and hero state are restored for the menus.
  /// </summary>
  private void OnDisable() {
    foreach (CharacterBehaviour character in MyTeam) {
      character.gameObject.GetComponent<Collider>().enabled = true;
    }

    _camera.cullingMask = _oldmask;
    // The UI camera gets the saved culling mask, not its own old event mask.
    _uicamera.eventReceiverMask = _oldmask;
    // Resumes without reopening the pause button, so paused state and frozen Spine animations do
    // not carry over.
    ResumeGame(true, false);
    RecycleAllEnemies();
    SelectedCharacter = null;
    BackgroundTexture.mainTexture = null;
    IsCursorEventsEnabled = false;
    ResetGameController();
    LevelValues.Clear();
    ExperienceValues.Clear();

    foreach (KeyValuePair<int, CharacterBehaviour> pair in LT.Characters) {
      pair.Value.HideHealthBar(0f);
      pair.Value.SpineAnimation.timeScale = 1f;
      pair.Value.SpineAnimation.state.SetAnimation(1, "Stand", true);
      if (pair.Value.BoredAnimation != null) {
        pair.Value.BoredAnimation.gameObject.SetActive(false);
      }

      // Final stats are computed again without fight effects before the heroes are used outside
      // the fight.
      LegendaryTeamUtils.CalculateFinalStats(pair.Value.HeroInfos, false, null);
    }

    WindowController.WindowOpening -= GameController_WindowOpening;
    WindowController.WindowClosing -= GameController_WindowClosing;
    LT.Game.SkillActivated -= OnSkillActivated;
    LT.Game.CharacterLevelIncreased -= Game_CharacterLevelIncreased;
    LT.SoundStatusChanged -= SoundStatusChanged;
    LT.MusicStatusChanged -= MusicStatusChanged;
    LT.GameController.TargetCharacterSelected -= GameController_TargetCharacterSelected;
    LT.GameController.AttackBegin -= GameController_AttackCompleted;
    LT.GameController.CharacterDead -= GameController_CharacterDead;
    VersusScreen.VersusScreenAnimationFinished -= OnVersusScreenAnimationFinished;
    GameCycleEnded -= Game_GameCycleEnded;
    LT.Game.AuthenticationCompleted -= AuthenticationCompletedInBattle;
    LegendaryTeam.Instance.SoundVolumeChanged -= Instance_SoundVolumeChanged;
    LegendaryTeam.Instance.MusicVolumeChanged -= Instance_MusicVolumeChanged;

    BackgroundMusicAudioSource.Stop();
    PauseButtonTransform.gameObject.SetActive(false);
    SurrenderButtonTransformOnline.gameObject.SetActive(false);

    // A duel clears its flag only after the window change animation shows the game window was
    // left.
    if (GameIsDuel) {
      PanAnimation.AnimationCompleted += GameWindowClosed;
    }

    if (CurrentBattleMode == BattleModes.Online) {
      // Puts back the normal Photon timeout lowered at the start of online fights.
      PhotonGameClient.Instance.Peer.DisconnectTimeout = 10000;
    }

    // Slow motion may have left the time scale below 1.
    Time.timeScale = 1f;
  }

  /// <summary>
  /// Sorts drawing depths of characters by their vertical position.
  /// </summary>
  private void Update() {
    // Higher characters are drawn first at lower depth, so lower characters overlap them. At equal
    // height AI characters come first. Depth starts at 4 and goes up by one per character.
    int depth = 4;
    foreach (CharacterBehaviour character in CharactersOnScreen.OrderByDescending(c => c.CharacterTransform.position.y).ThenByDescending(p => p.IsAI)) {
      character.SpineAnimation.depth = depth;
      character.HealthScript.SetDepths(depth++);
    }
  }

  /// <summary>
  /// Clears duel flag when game window is left.
  /// </summary>
  private void GameWindowClosed(GameObject go, ScreenOperationsAfterAnimate screenOperationsAfterAnimate) {
    // A null object is taken as the end of the window change, which is the only case handled.
    if (go == null) {
      PanAnimation.AnimationCompleted -= GameWindowClosed;
      if (_lt.PreviousWindow == LegendaryTeamWindows.Game && _lt.CurrentWindow != LegendaryTeamWindows.Game) {
        GameIsDuel = false;
      }
    }
  }

  #endregion

  /// <summary>
  /// Stage id inside its continent (1 - 25).
  /// </summary>
  public int GetStageId25(int stageId75) {
    // Uses the stored stage's MapId, not the argument. Continents have 25 stages: map 50 gives 25,
    // map 51 gives 1.
    int stageId25 = _stageInfo.MapId % 25 == 0 ? 25 : _stageInfo.MapId % 25;
    return stageId25;
  }

  #region Skill Info Panel

  /// <summary>
  /// Formats skill values of all tiers and bolds the tier the selected hero has.
  /// </summary>
  private string BoldControl(float value1, float value2 = -1, float value3 = -1) {
    // -1 in value2 marks a skill that is the same at all tiers, so only one value is shown.
    if (value2 != -1f) {
      // A skill with no spent points bolds tier 1.
      if (SelectedCharacter.HeroInfos.SpentSkillPoints == null || !SelectedCharacter.HeroInfos.SpentSkillPoints.ContainsKey(CurrentSelectedSkill.SlotSkill.SkillId)) {
        return string.Format("[b]{0}[/b]/{1}/{2}", value1, value2, value3);
      }

      // 3 spent points bold tier 3, 2 bold tier 2, and any other count bolds tier 1.
      if (SelectedCharacter.HeroInfos.SpentSkillPoints[CurrentSelectedSkill.SlotSkill.SkillId] == 3) {
        return string.Format("{0}/{1}/[b]{2}[/b]", value1, value2, value3);
      }

      if (SelectedCharacter.HeroInfos.SpentSkillPoints[CurrentSelectedSkill.SlotSkill.SkillId] == 2) {
        return string.Format("{0}/[b]{1}[/b]/{2}", value1, value2, value3);
      }

      return string.Format("[b]{0}[/b]/{1}/{2}", value1, value2, value3);
    }

    // A single value is bold only when the hero has points in the skill.
    if (SelectedCharacter.HeroInfos.SpentSkillPoints == null || !SelectedCharacter.HeroInfos.SpentSkillPoints.ContainsKey(CurrentSelectedSkill.SlotSkill.SkillId)) {
      return string.Format("{0}", value1);
    }

    return string.Format("[b]{0}[/b]", value1);
  }

  /// <summary>
  /// Fills the skill info panel with the description of the selected skill and opens it.
  /// </summary>
  public void StartInfoPanel() {
    // All three tiers must exist for the skill, or the lookups throw.
    Dictionary<SkillTier, SkillEffectInfo> effects = LT.SkillInfos[CurrentSelectedSkill.SlotSkill.SkillInfo.SkillId].SkillEffectsPerLevel;
    SkillEffectInfo tier1 = effects[SkillTier.Tier1];
    SkillEffectInfo tier2 = effects[SkillTier.Tier2];
    SkillEffectInfo tier3 = effects[SkillTier.Tier3];

    // Values that match across tiers within 0.001 are shown once; modifiers are shown as percents,
    // e.g. 0.25 gives 25.
    string modifier1 = Math.Abs(tier1.EffectModifier1 - tier2.EffectModifier1) < 0.001f && Math.Abs(tier1.EffectModifier1 - tier3.EffectModifier1) < 0.001f
                         ? BoldControl(tier1.EffectModifier1 * 100f)
                         : BoldControl(tier1.EffectModifier1 * 100f, tier2.EffectModifier1 * 100f, tier3.EffectModifier1 * 100f);

    string modifier2 = Math.Abs(tier1.EffectModifier2 - tier2.EffectModifier2) < 0.001f && Math.Abs(tier1.EffectModifier2 - tier3.EffectModifier2) < 0.001f
                         ? BoldControl(tier1.EffectModifier2 * 100f)
                         : BoldControl(tier1.EffectModifier2 * 100f, tier2.EffectModifier2 * 100f, tier3.EffectModifier2 * 100f);

    // Duration and period are in milliseconds and shown in seconds: 1500 gives 1.5.
    string duration = tier1.Duration == tier2.Duration && tier1.Duration == tier3.Duration
                        ? BoldControl(tier1.Duration / 1000f)
                        : BoldControl(tier1.Duration / 1000f, tier2.Duration / 1000f, tier3.Duration / 1000f);

    string period = tier1.Period == tier2.Period && tier1.Period == tier3.Period
                      ? BoldControl(tier1.Period / 1000f)
                      : BoldControl(tier1.Period / 1000f, tier2.Period / 1000f, tier3.Period / 1000f);

    // The repeat count is also divided by 1000 like the times.
    string repeatCount = tier1.RepeatCount == tier2.RepeatCount && tier1.RepeatCount == tier3.RepeatCount
                           ? BoldControl(tier1.RepeatCount / 1000f)
                           : BoldControl(tier1.RepeatCount / 1000f, tier2.RepeatCount / 1000f, tier3.RepeatCount / 1000f);

    // The localized text takes the values as {0} to {4} in this order: modifier1, modifier2,
    // duration, period, repeatCount.
    SkillInfoPanel.CharacterLevelLabel.text = string.Format(Loc.Get(CurrentSelectedSkill.SlotSkill.SkillInfo.Description), modifier1, modifier2, duration, period, repeatCount);
    StartCoroutine(InfoPanelAnimation());
  }

  /// <summary>
  /// Pop up animation of the skill info panel.
  /// </summary>
  private IEnumerator InfoPanelAnimation() {
    // The 0.3 s wait makes a quick tap not open the panel; lifting the finger or moving it 40 px
    // clears the flag first.
    yield return new WaitForSeconds(0.3f);
    if (!_canOpenSkillInfoPanel) {
      yield break;
    }

    // The panel is placed above the touched slot by moving it by the slot's x.
    SkillInfoPanel.transform.localPosition = SkillInfoStartPosition;
    SkillInfoPanel.transform.localPosition += Vector3.right * CurrentSelectedSkill.transform.localPosition.x;
    SkillInfoPanel.transform.localScale = Vector3.one * 0.4f;
    SkillInfoPanel.gameObject.SetActive(true);

    // Grows in 0.2 steps from 0.4 to about 1.4, then shrinks back to about 1.0 as a bounce.
    while (SkillInfoPanel.transform.localScale.x < 1.3f) {
      SkillInfoPanel.transform.localScale += Vector3.one * 0.2f;
      yield return new WaitForSeconds(0.01f);
    }

    while (SkillInfoPanel.transform.localScale.x > 1.1f) {
      SkillInfoPanel.transform.localScale -= Vector3.one * 0.2f;
      yield return new WaitForSeconds(0.01f);
    }
  }

  /// <summary>
  /// Closes skill info panel if it is open.
  /// </summary>
  public void SkillInfoOperations() {
    // Closes the panel only when it was allowed to open, and blocks any pending open.
    if (_canOpenSkillInfoPanel) {
      _canOpenSkillInfoPanel = false;
      SkillInfoPanel.gameObject.SetActive(false);
    }
  }

  #endregion

  #region Target Marks

  /// <summary>
  /// Hides the death mark only when the dead character's previous target is a hero of mine, in
  /// offline or eternal mode.
  /// </summary>
  private void GameController_CharacterDead(CharacterBehaviour characterBehaviour) {
    if (characterBehaviour.PreviousTargetBehaviour == null || characterBehaviour.PreviousTargetBehaviour.IsAI || (CurrentBattleMode != BattleModes.Offline && CurrentBattleMode != BattleModes.Eternal)) {
      return;
    }

    if (characterBehaviour.PreviousTargetBehaviour != null && characterBehaviour.PreviousTargetBehaviour.MarkEffect.gameObject.activeInHierarchy) {
      characterBehaviour.PreviousTargetBehaviour.MarkEffect.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Added to AttackBegin in OnEnable, so the mark on a hero target goes away as soon as an attack
  /// starts, not when it ends.
  /// </summary>
  private void GameController_AttackCompleted(CharacterBehaviour characterBehaviour) {
    if ((CurrentBattleMode != BattleModes.Offline && CurrentBattleMode != BattleModes.Eternal) || characterBehaviour.CurrentTargetBehaviour == null || characterBehaviour.CurrentTargetBehaviour.IsAI) {
      return;
    }

    if (characterBehaviour.CurrentTargetBehaviour.MarkEffect.gameObject.activeInHierarchy) {
      characterBehaviour.CurrentTargetBehaviour.MarkEffect.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Offline only: moves the target mark from the old target to the new one. It is green for a
  /// healer and red otherwise.
  /// </summary>
  private void GameController_TargetCharacterSelected(CharacterBehaviour characterBehaviour, CharacterBehaviour enemyBehaviour) {
    if (enemyBehaviour.IsAI || CurrentBattleMode != BattleModes.Offline) {
      return;
    }

    if (characterBehaviour.PreviousTargetBehaviour != null && characterBehaviour.PreviousTargetBehaviour.MarkEffect.gameObject.activeInHierarchy) {
      characterBehaviour.PreviousTargetBehaviour.MarkEffect.gameObject.SetActive(false);
    }

    if (!enemyBehaviour.MarkEffect.gameObject.activeInHierarchy) {
      if (!characterBehaviour.IsHealer) {
        enemyBehaviour.MarkEffect.color = Color.red;
        enemyBehaviour.MarkEffect.gameObject.SetActive(true);
      } else {
        enemyBehaviour.MarkEffect.color = Color.green;
        enemyBehaviour.MarkEffect.gameObject.SetActive(true);
      }
    }
  }

  #endregion

  #region Throwable Pool

  /// <summary>
  /// Puts a throwable back to its pool.
  /// </summary>
  public void RecycleThrowable(Throwable throwable) {
    // The flag stops a throwable from entering the queue twice, which would hand it out twice.
    if (throwable.IsRecycled) {
      return;
    }

    throwable.IsRecycled = true;
    throwable.gameObject.SetActive(false);
    // The pool key must already exist; GetThrowable creates it before any throwable of that name
    // is given out.
    ThrowablePool[throwable.ThrowableName].Enqueue(throwable);
  }

  /// <summary>
  /// Takes a throwable from its pool or creates a new one.
  /// </summary>
  public Throwable GetThrowable(string throwablePrefabName, bool willBeRecycleImmediately = false) {
    // Keyed by prefab name; a new name gets an empty queue and so a new object.
    if (!ThrowablePool.ContainsKey(throwablePrefabName)) {
      ThrowablePool.Add(throwablePrefabName, new Queue<Throwable>());
    }

    Throwable throwable;
    if (ThrowablePool[throwablePrefabName].Count == 0) {
      // The prefab must be under Resources/Throwables, or the cast of a null load fails.
      GameObject throwableObject = (GameObject)Instantiate(Resources.Load("Throwables/" + throwablePrefabName));
      throwable = throwableObject.GetComponent<Throwable>();
      throwable.transform.parent = transform;
      throwable.ThrowableName = throwablePrefabName;
      throwable.transform.localScale = throwable.ThrowableScale;
    } else {
      throwable = ThrowablePool[throwablePrefabName].Dequeue();
    }

    throwable.IsRecycled = false;
    throwable.gameObject.SetActive(true);

    // Preloading takes one object out and puts it straight back, so the next real use finds it
    // ready.
    if (willBeRecycleImmediately) {
      RecycleThrowable(throwable);
    }

    return throwable;
  }

  #endregion

  /// <summary>
  /// Reset for new game
  /// </summary>
  public void ResetGameController() {
    // Enemies are recycled before the lists are cleared, because recycling removes them from those
    // lists.
    RecycleAllEnemies();
    MyTeam.Clear();
    OtherTeam.Clear();
    Throwables.Clear();
    CharactersOnScreen.Clear();
    HideSkillButtons();
    CurrentWaveProgressBar.gameObject.SetActive(false);

    //Reset Animation states and Variables and Assign to On Screen Characters (for refreshing for loss plays)
    foreach (Hero hero in LT.HeroesOnParty) {
      // Party heroes are added back to the screen list so a retry after a loss starts with the
      // full team.
      CharactersOnScreen.Add(LT.Characters[hero.CharacterId]);
      LT.Characters[hero.CharacterId].GetComponent<Collider>().enabled = true;
      LT.Characters[hero.CharacterId].HealthScript.Health.GetComponent<UISprite>().spriteName = "healthBar_green";
      LT.Characters[hero.CharacterId].SpineAnimation.timeScale = 1f;
      LT.Characters[hero.CharacterId].SpineAnimation.state.SetAnimation(1, "Stand", true);
      LT.Characters[hero.CharacterId].SpineAnimation.color = Color.white;
      LT.Characters[hero.CharacterId].Shadow.color = Color.black;
      LT.Characters[hero.CharacterId].MarkEffect.gameObject.SetActive(false);
      LT.Characters[hero.CharacterId].Shadow.alpha = LT.Characters[hero.CharacterId].ShadowAlphaMultipler;
      LT.Characters[hero.CharacterId].HideHealthBar(0);
    }
  }

  /// <summary>
  /// Call a restart function on BackToBattle Screen
  /// </summary>
  public void FireGameRestartedEvent() {
    if (GameRestarted != null) {
      GameRestarted();
    }
  }

  /// <summary>
  /// Reconnects to the running online battle after a successful authentication.
  /// </summary>
  private void AuthenticationCompletedInBattle(bool isSuccessfull, string userId) {
    if (!isSuccessfull) {
      return;
    }

    if (LT.Game.CurrentBattleState == BattleState.Paused && CurrentBattleMode == BattleModes.Online) {
      PhotonGameClient.Instance.PostReConnectBattleRequest(((OnlineMode)LT.Game).PvpGameCode);
    }
  }

  #region DuringGameOperations

  /// <summary>
  /// hero team positions are set to a hero that has not play on it before provide effectiveness
  /// </summary>
  public void PlaceCharacters() {
    // In the select-characters tutorial step the first start point is skipped.
    int count = 0;
    if (LT.CurrentTutorialStep == TutorialSteps.SelectCharacters) {
      count = 1;
    }

    foreach (Hero hero in LT.HeroesOnParty) {
      CharacterBehaviour tempCharacterBehaviour = LT.Characters[hero.CharacterId];
      tempCharacterBehaviour.gameObject.SetActive(true);
      tempCharacterBehaviour.CharacterTransform.parent = transform;
      tempCharacterBehaviour.CharacterTransform.localScale = Vector3.one * 0.75f;

      // The player team stands 1 unit outside the left border, or mirrored to the right when it is
      // the second team, and then walks in.
      if (AmIFirstTeam) {
        tempCharacterBehaviour.CharacterTransform.position = new Vector3(LeftBorderTransform.transform.position.x - 1, CharacterStartPoints[count].position.y + 0.2f, CharacterStartPoints[count].position.z);
      } else {
        tempCharacterBehaviour.CharacterTransform.position = new Vector3(-(LeftBorderTransform.transform.position.x - 1), CharacterStartPoints[count].position.y + 0.2f, CharacterStartPoints[count].position.z);
      }

      tempCharacterBehaviour.ShowHealthBar();
      tempCharacterBehaviour.ResetVariables();
      tempCharacterBehaviour.ResetStats();
      tempCharacterBehaviour.gameObject.layer = LayerMask.NameToLayer("MyTeam");
      LegendaryTeamUtils.GearCharacter(tempCharacterBehaviour);
      MyTeam.Add(tempCharacterBehaviour);
      count++;
    }

    CurrentGameMode = GameModes.BeforeGame;
    // Tutorial steps from 3 on play a normal fight; earlier ones play the scripted tutorial.
    StartCoroutine(((int)(LT.CurrentTutorialStep) >= 3) ? BeforeGame() : BeforeTutorial());
  }

  /// <summary>
  /// Activate enemy characters on scene (When other team result retrieved)
  /// </summary>
  public void ActivateEnemyCharacters() {
    // One start point per enemy, so CharacterStartPoints must have as many points as there are
    // enemy characters.
    int spawnPointCount = 0;
    Log.Warning("Game Controller.cs : Activate Enemy Characters Method : Enemy Characters Count " + LT.EnemyCharacters.Count, string.Empty);
    foreach (CharacterBehaviour enemy in LT.EnemyCharacters.Values) {
      enemy.gameObject.SetActive(true);
      enemy.CharacterTransform.parent = transform;
      enemy.gameObject.layer = LayerMask.NameToLayer("OtherTeam");
      enemy.CharacterTransform.localScale = Vector3.one * 0.75f;
      enemy.HealthScript.Health.GetComponent<UISprite>().spriteName = "healthBar_yellow";
      // Enemies are tinted darker to tell them from the player's heroes.
      enemy.SpineAnimation.color = new Color(0.3359375f, 0.3203125f, 0.3203125f);

      // Against AI the enemy always starts on the right; online it takes the side opposite the
      // player.
      if (CurrentBattleMode == BattleModes.Ai) {
        enemy.CharacterTransform.position = new Vector3(-(LeftBorderTransform.transform.position.x - 1),
            CharacterStartPoints[spawnPointCount].position.y + 0.2f, CharacterStartPoints[spawnPointCount].position.z);
      } else {
        if (AmIFirstTeam) {
          enemy.CharacterTransform.position = new Vector3(-(LeftBorderTransform.transform.position.x - 1),
            CharacterStartPoints[spawnPointCount].position.y + 0.2f, CharacterStartPoints[spawnPointCount].position.z);
        } else {
          enemy.CharacterTransform.position = new Vector3(LeftBorderTransform.transform.position.x - 1,
            CharacterStartPoints[spawnPointCount].position.y + 0.2f, CharacterStartPoints[spawnPointCount].position.z);
        }
      }

      if (!OtherTeam.Contains(enemy)) {
        OtherTeam.Add(enemy);
      }

      spawnPointCount++;
    }
  }

  #region Random For Online Mode Equiped Hero Avater

  /// <summary>
  /// List of self hero ids for random generating
  /// </summary>
  public List<int> HeroIds = new List<int>();

  /// <summary>
  /// Random number generator
  /// </summary>
  private readonly System.Random _rnd = new System.Random();

  /// <summary>
  /// Generates up to four distinct random hero ids.
  /// </summary>
  public void GenerateHeroId() {
    // Picks from 1-8 and recurses until four distinct ids exist. A repeat ends the call early, so
    // one call can leave fewer than four.
    int num = _rnd.Next(1, 9);
    if (HeroIds.Contains(num) || HeroIds.Count >= 4) {
      return;
    }
    HeroIds.Add(num);
    GenerateHeroId();
  }

  #endregion

  /// <summary>
  /// Enable or disable vs. panel in the left top of the game.
  /// </summary>
  /// <param name="isEnabled">Enable or disable</param>
  private void EnableDisableVsPanel(bool isEnabled) {
    VsPanelController.gameObject.SetActive(isEnabled);
    UIWidget skillButtons = SkillButtons[0].transform.parent.GetComponent<UIWidget>();

    // With the versus panel shown, the skill button row moves 60 units lower.
    if (isEnabled) {
      skillButtons.bottomAnchor.absolute = -127;
      skillButtons.topAnchor.absolute = -27;
    } else {
      skillButtons.bottomAnchor.absolute = -67;
      skillButtons.topAnchor.absolute = 33;
    }

    skillButtons.GetComponent<UIWidget>().ResetAnchors();
  }

  /// <summary>
  /// Clear enemies to restart game etc..
  /// Remember, in this game enemies not destroyed when died. After stage progress operations they will be destroyed.
  /// </summary>
  private void RecycleAllEnemies() {
    int count = OtherTeam.Count;
    // Goes backwards because RecycleEnemy removes items from OtherTeam.
    for (int i = count - 1; i >= 0; i--) {
      if (OtherTeam[i] != null) {
        RecycleEnemy(OtherTeam[i]);
      }
    }
  }

  /// <summary>
  /// Destroy all online or ai characters after the battle.
  /// </summary>
  private void DestroyAllOnlineOrAiCharacters() {
    // Keys are copied first because RecycleEnemy removes items from LT.EnemyCharacters.
    int count = LT.EnemyCharacters.Count;
    List<int> keys = new List<int>();
    foreach (KeyValuePair<int, CharacterBehaviour> pair in LT.EnemyCharacters) {
      keys.Add(pair.Value.CharacterId);
    }

    for (int i = count - 1; i >= 0; i--) {
      RecycleEnemy(LT.EnemyCharacters[keys[i]]);
    }
  }

  /// <summary>
  /// Pause game with game pause dialog.
  /// </summary>
  /// <param name="willOnlineTimeStop">False default.</param>
  public void PauseGame(bool willOnlineTimeStop = false) {
    // A boss changing phase delays the pause; a coroutine waits and calls PauseGame again.
    if (!IsBossInTransformation) {
      // Offline and eternal fights really pause; online fights open the surrender window or the
      // wait window.
      if (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal) {
        // Pausing only happens during the run-in or the fight, never on the result screens.
        if (CurrentGameMode == GameModes.GameCycle || CurrentGameMode == GameModes.BeforeGame) {
          // Stops every Spine animation through the shared static flag.
          SkeletonAnimation.paused = true;
          GameIsPaused = true;
          IsCursorEventsEnabled = false;
          HideSkillButtons();

          WindowController.Instance.OpenChildWindow(WindowIdentifiers.GamePause, true, false, VisibleResourceBars.Current);
        }
      } else {
        // A player pause online only opens the surrender window and the fight goes on; only a stop
        // from the server freezes the game.
        if (!willOnlineTimeStop) {
          //Generate screenshot for back of pause dialog.
          WindowController.Instance.UseFakeScreenShot = false;
          WindowController.Instance.OpenChildWindow(WindowIdentifiers.GameSurrender, true, false, VisibleResourceBars.Current);
        } else {
          GameIsPaused = true;
          IsCursorEventsEnabled = false;

          SkeletonAnimation.paused = true;

          WindowController.Instance.OpenChildWindow(WindowIdentifiers.GameWaitForOpponent, true, false, VisibleResourceBars.Current);
        }
      }
    } else {
      if (!_isPauseRoutineWorking) {
        StartCoroutine(WaitForGameOperations());
      }
    }
  }

  /// <summary>
  /// Polls every frame until the boss phase change ends, then pauses. The flag makes sure only one
  /// such wait runs.
  /// </summary>
  private IEnumerator WaitForGameOperations() {
    _isPauseRoutineWorking = true;
    while (IsBossInTransformation) {
      yield return null;
    }
    _isPauseRoutineWorking = false;
    PauseGame();
  }

  /// <summary>
  /// Pausing game dialog closing.
  /// </summary>
  public void PauseWithoutScreen() {
    // Used when a pause window is already open: input stops but no window is opened.
    if (CurrentGameMode == GameModes.GameCycle) {
      //GameOperations while pause game event fired and pause screen opened.
      IsCursorEventsEnabled = false;
      GameIsPaused = true;
    }
  }

  /// <summary>
  /// Resume game. PauseGame screen should close before this event.
  /// </summary>
  /// <param name="enablePauseButton">Passing default true value to bool.</param>
  /// <param name="isOnlineTimeAlreadyStopped"></param>
  public void ResumeGame(bool enablePauseButton = true, bool isOnlineTimeAlreadyStopped = false) {
    // The Spine pause is cleared before the mode check, so even after the fight animations start
    // again.
    if (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal) {
      //Essential for player death situations
      SkeletonAnimation.paused = false;
      if (CurrentGameMode == GameModes.GameCycle || CurrentGameMode == GameModes.BeforeGame) {
        if (enablePauseButton) {
          WindowController.Instance.CloseChildWindow(WindowIdentifiers.GamePause, VisibleResourceBars.Automatic);
        }

        ShowSkillButtons();
        IsCursorEventsEnabled = true;
        GameIsPaused = false;

        // The pause length is added to the total that is later sent as stage time.
        GamePausedTime += Time.time - GamePausedOn;
      }
    } else {
      if (!isOnlineTimeAlreadyStopped) {
        if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameSurrender)) {
          // The handler turns the fake screenshot back on once the surrender window has really
          // closed.
          WindowController.WindowClosed += SurrenderMenu_WindowClosed;
          WindowController.Instance.CloseChildWindow(WindowIdentifiers.GameSurrender, VisibleResourceBars.Automatic);
        }

        // Online the surrender button is shown again; the game itself never stopped.
        SurrenderButtonTransformOnline.gameObject.SetActive(enablePauseButton);
      } else {
        // A server pause is undone like an offline one, but no pause time is counted.
        SkeletonAnimation.paused = false;
        if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameWaitForOpponent)) {
          WindowController.Instance.CloseChildWindow(WindowIdentifiers.GameWaitForOpponent, VisibleResourceBars.Automatic);
        }

        IsCursorEventsEnabled = true;
        GameIsPaused = false;
      }
    }
  }

  /// <summary>
  /// Surrender window closed.
  /// </summary>
  private void SurrenderMenu_WindowClosed(WindowData windowData) {
    // Other windows are ignored and the handler stays subscribed until the surrender window
    // closes.
    if (windowData.WindowIdentifier != WindowIdentifiers.GameSurrender) {
      return;
    }

    WindowController.WindowClosed -= SurrenderMenu_WindowClosed;

    //Allow window controller to take another screenshot 
    WindowController.Instance.UseFakeScreenShot = true;
  }

  /// <summary>
  /// Leaving mid-fight stops the game routines, resumes a paused game and destroys AI enemies.
  /// After the results only the reset runs.
  /// </summary>
  public void BackToMenuPreperations() {
    if (CurrentGameMode != GameModes.AfterGameEnd) {
      LT.Game.StopAllCoroutines();
      SkillButtonsEnabled = false;
      if (GameIsPaused) {
        ResumeGame();
      }

      foreach (CharacterBehaviour character in CharactersOnScreen) {
        if (character.IsAI) {
          OtherTeam.Remove(character);
          Destroy(character.CharacterTransform.gameObject);
        }
      }
    }

    ResetGameController();
  }

  /// <summary>
  /// Marks the match as lost so the result is saved, stops running skills and hides marks before
  /// listeners of BackToMainMenu run.
  /// </summary>
  public void BackToMenuDuringGameOperations() {
    SelectedCharacter = null;
    StageFinalResult = false;

    foreach (CharacterBehaviour character in CharactersOnScreen) {
      foreach (LegendarySkill skill in character.Skills.Values) {
        skill.StopAllSkills();
      }

      if (!character.IsAI) {
        character.MarkEffect.gameObject.SetActive(false);
      }
    }
    if (BackToMainMenu != null) {
      BackToMainMenu();
    }
  }
  #endregion

  #region Audio Methods

  /// <summary>
  /// Initialize sound status which one comes from settings.
  /// </summary>
  /// <param name="status">On/Off - No matter it is turned off.</param>
  private void InitializeSoundStatus(AudioStatus status) {
    // Other statuses leave the audio source unchanged.
    switch (status) {
    case AudioStatus.On:
      AudioSource.enabled = true;
      break;
    case AudioStatus.Off:
      AudioSource.enabled = false;
      break;
    }
  }

  /// <summary>
  /// Initialize sound volume
  /// </summary>
  /// <param name="soundVolume">Sound volume of settings</param>
  public void InitializeSoundVolume(float soundVolume) {
    if (AudioSource != null) {
      AudioSource.volume = soundVolume;
    }
  }

  /// <summary>
  /// Sound status changed.
  /// </summary>
  /// <param name="currentStatus">New status of sound.</param>
  private void SoundStatusChanged(AudioStatus currentStatus) {
    InitializeSoundStatus(currentStatus);
  }

  /// <summary>
  /// Initialize music status which one comes from settings.
  /// </summary>
  /// <param name="status">On/Off - No matter it is turned off.</param>
  private void InitializeMusicStatus(AudioStatus status) {
    // Turning music on plays the map track at 0.5 through PlayAudio; turning it off stops and
    // disables the source.
    switch (status) {
    case AudioStatus.On:
      if (BackgroundMusicAudioSource == null) {
        return;
      }

      BackgroundMusicAudioSource.enabled = true;

      LegendaryTeamUtils.PlayAudio(BackgroundMusicAudioSource, GetCurrentMapBackgroundMusic(), true, true, 0.5f);

      break;
    case AudioStatus.Off:
      if (BackgroundMusicAudioSource == null) {
        return;
      }

      BackgroundMusicAudioSource.Stop();
      BackgroundMusicAudioSource.enabled = false;
      break;
    }
  }

  /// <summary>
  /// Initialize music volume
  /// </summary>
  /// <param name="soundVolume">Music volume of settings</param>
  public void InitializeMusicVolume(float soundVolume) {
    if (BackgroundMusicAudioSource != null) {
      BackgroundMusicAudioSource.volume = soundVolume;
    }
  }

  /// <summary>
  /// Music status changed.
  /// </summary>
  /// <param name="currentStatus">New status of music.</param>
  private void MusicStatusChanged(AudioStatus currentStatus) {
    InitializeMusicStatus(currentStatus);
  }

  /// <summary>
  /// Sound volume changed.
  /// </summary>
  /// <param name="value">New value of sound volume.</param>
  private void Instance_SoundVolumeChanged(float value) {
    if (AudioSource != null) {
      AudioSource.volume = value;
    }
  }

  /// <summary>
  /// Music volume changed.
  /// </summary>
  /// <param name="value">New value music volume.</param>
  private void Instance_MusicVolumeChanged(float value) {
    if (BackgroundMusicAudioSource != null) {
      BackgroundMusicAudioSource.volume = value;
    }
  }

  /// <summary>
  /// Get current map background music. Independent of ids.
  /// _panAssetBundle.DownloadedAudioClips[] indexer included.
  /// </summary>
  /// <returns>Background Music of map</returns>
  private AudioClip GetCurrentMapBackgroundMusic() {
    // The music clip is keyed by the map type name and must be downloaded first.
    return _panAssetBundle.DownloadedAudioClips[StageInfo.MapType.ToString()];
  }
  #endregion

  /// <summary>
  /// Set PVP count down to 3, begin after enemy disappeared.
  /// </summary>
  public void OnVersusScreenAnimationFinished() {
    // Removes itself so the countdown starts only once per versus screen.
    VersusScreen.VersusScreenAnimationFinished -= OnVersusScreenAnimationFinished;

    if (CurrentBattleMode == BattleModes.Online) {
      // Online the server starts the battle; against AI the local countdown runs.
      PhotonGameClient.Instance.PostStartBattleRequest();
    } else { //AI = Offline
      StartCoroutine(PvpCountdown());
    }
    // Both modes run the enemy walk-in at once; only AI mode starts the game cycle from it.
    StartCoroutine(OnlineSecondBeforeGame());
  }

  /// <summary>
  /// Runs once both end events have arrived (see the StageFinalFirstEventFired checks). A win also
  /// records the stage as the last cleared one.
  /// </summary>
  private void GameClosure() {
    if (StageFinalResult) {
      LT.LastSuccessStageID = GetStageId25(_stageInfo.MapId);
    }
    switch (CurrentBattleMode) {
    case BattleModes.Online:
    case BattleModes.Ai:
      StartCoroutine(OnlineGameClosure());
      break;
    case BattleModes.Offline:
    case BattleModes.Eternal:
      StartCoroutine(OfflineGameClosure());
      break;
    }
  }

  /// <summary>
  /// Offline game closure (Victory screen)
  /// </summary>
  private IEnumerator OfflineGameClosure() {
    // A win shows the experience bars before the victory screen; a loss opens the download console
    // after 3 seconds.
    if (StageFinalResult) {
      List<CharacterBehaviour> experiencedCharacters = new List<CharacterBehaviour>();
      Dictionary<CharacterTypes, float> finalExperienceValues = new Dictionary<CharacterTypes, float>();
      // In stages the heroes are still on screen; eternal mode brings the party back in below.
      if (CurrentBattleMode != BattleModes.Eternal) {
        foreach (CharacterBehaviour character in CharactersOnScreen) {
          character.CharacterLevel.gameObject.SetActive(true);
          if (LT.CurrentTutorialStep != TutorialSteps.SelectCharacters) {
            character.CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, character.PreviousLevel, "FEF0B8FF",
                                                              Loc.Get(string.Format("Common_Small_{0}", character.HeroInfos.CustomName)));
          } else {
            character.CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, "1", "FEF0B8FF",
                                                              Loc.Get(string.Format("Common_Small_{0}", character.HeroInfos.CustomName)));
          }

          // Max-level heroes get no bar. The start fraction comes from OnEnable and the end
          // fraction from the new level and experience.
          if (LevelValues[character.Character.CharacterType] < 25) {
            experiencedCharacters.Add(character);
            ExperienceBars[character.TargetFinishingPosition].gameObject.SetActive(true);
            ExperienceBars[character.TargetFinishingPosition].value = ExperienceValues[character.Character.CharacterType];
            // If the level is past the table, the last entry is used so the index stays in range.
            if (character.HeroInfos.Level >= 0 && character.HeroInfos.Level < LT.ExperienceTable.Length) {
              float expValue = (float)character.HeroInfos.Experience / LT.ExperienceTable[character.HeroInfos.Level];

              //The purpose of this control is to prevent visualze bugs related to the progress bars if the caldulated value is bigger than 1
              if (expValue > 1)
                expValue = 1;

              finalExperienceValues.Add(character.Character.CharacterType, expValue);
            } else {
              float expValue = (float)character.HeroInfos.Experience / LT.ExperienceTable[character.HeroInfos.Level - 1];

              //The purpose of this control is to prevent visualze bugs related to the progress bars if the caldulated value is bigger than 1
              if (expValue > 1)
                expValue = 1;

              finalExperienceValues.Add(character.Character.CharacterType, expValue);
            }
          }
        }

        // Bars rise by 0.015 every fixed step. Each time a bar passes 1 a level up fires and it
        // starts from 0 again, until the shown level matches the new level and the bar reaches the
        // end value. E.g. start 0.5, end 0.2 with one level up: 34 steps to the level up, then
        // about 14 more.
        while (experiencedCharacters.Count > 0) {
          for (int i = experiencedCharacters.Count - 1; i > -1; i--) {
            CharacterBehaviour character = experiencedCharacters[i];

            // Heroes without a start level or with a finish slot outside the bar array are dropped
            // so they can't stall the loop or throw.
            if (!LevelValues.ContainsKey(character.Character.CharacterType) || character.TargetFinishingPosition < 0 || character.TargetFinishingPosition >= ExperienceBars.Length) {
              experiencedCharacters.RemoveAt(i);
              continue;
            }

            if (LevelValues[character.Character.CharacterType] >= 25) {
              ExperienceBars[character.TargetFinishingPosition].gameObject.SetActive(false);
            }

            ExperienceBars[character.TargetFinishingPosition].value += 0.015f;

            if (LevelValues[character.Character.CharacterType] == character.HeroInfos.Level && ExperienceBars[character.TargetFinishingPosition].value >= finalExperienceValues[character.Character.CharacterType]) {
              ExperienceBars[character.TargetFinishingPosition].value = finalExperienceValues[character.Character.CharacterType];
              experiencedCharacters.RemoveAt(i);
            } else if (ExperienceBars[character.TargetFinishingPosition].value >= 1) {
              LevelValues[character.Character.CharacterType]++;
              ExperienceBars[character.TargetFinishingPosition].value = 0;
              LT.Game.FireCharacterLevelIncreased(true, character, LevelValues[character.Character.CharacterType]);
            }
          }
          yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(1);

        foreach (CharacterBehaviour character in CharactersOnScreen) {
          ExperienceBars[character.TargetFinishingPosition].gameObject.SetActive(false);
          character.CharacterLevel.gameObject.SetActive(false);
        }
      } else {
        // Eternal mode: heroes who died are hidden, so they are put at the finish points again and
        // faded in before their bars run.
        List<CharacterBehaviour> localCharacterBehaviourList = new List<CharacterBehaviour>();

        foreach (Hero hero in LT.HeroesOnParty) {
          localCharacterBehaviourList.Add(LT.Characters[hero.CharacterId]);
        }

        // Waits 3 seconds before bringing back the heroes.
        yield return new WaitForSeconds(3);

        int count = 0;
        float targetAlpha = 0;

        foreach (CharacterBehaviour character in localCharacterBehaviourList) {
          // Only inactive (dead) heroes get the next finish slot; the others keep the slot given
          // in AfterGame.
          if (!character.CharacterTransform.gameObject.activeInHierarchy) {
            LegendaryTeamUtils.GearCharacter(character);
            character.TargetFinishingPosition = count;
            character.CharacterTransform.localPosition = AfterGameCharacterPoints[count].localPosition;
            character.SpineAnimation.transform.rotation = Quaternion.Euler(0, 0, 0);
            character.CharacterTransform.gameObject.SetActive(true);
            character.SpineAnimation.alpha = 0;
            character.CurrentStatus = CharacterStatus.Standing;
            count++;
          }
        }

        //Fadein
        while (targetAlpha < 0.52f) {
          foreach (CharacterBehaviour character in localCharacterBehaviourList) {
            character.SpineAnimation.alpha += 0.02f;
          }
          targetAlpha += 0.02f;
          yield return new WaitForFixedUpdate();
        }

        foreach (CharacterBehaviour character in localCharacterBehaviourList) {
          character.CharacterLevel.gameObject.SetActive(true);
          if (LT.CurrentTutorialStep != TutorialSteps.SelectCharacters) {
            character.CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, character.PreviousLevel, "FEF0B8FF",
                                                              Loc.Get(string.Format("Common_Small_{0}", character.HeroInfos.CustomName)));
          } else {
            character.CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, "1", "FEF0B8FF",
                                                              Loc.Get(string.Format("Common_Small_{0}", character.HeroInfos.CustomName)));
          }

          if (LevelValues[character.Character.CharacterType] < 25) {
            experiencedCharacters.Add(character);
            ExperienceBars[character.TargetFinishingPosition].gameObject.SetActive(true);
            ExperienceBars[character.TargetFinishingPosition].value = ExperienceValues[character.Character.CharacterType];
            if (character.HeroInfos.Level >= 0 && character.HeroInfos.Level < LT.ExperienceTable.Length) {
              float expValue = (float)character.HeroInfos.Experience / LT.ExperienceTable[character.HeroInfos.Level];

              //The purpose of this control is to prevent visualze bugs related to the progress bars if the caldulated value is bigger than 1
              if (expValue > 1)
                expValue = 1;

              finalExperienceValues.Add(character.Character.CharacterType, expValue);
            } else {
              float expValue = (float)character.HeroInfos.Experience / LT.ExperienceTable[character.HeroInfos.Level - 1];

              //The purpose of this control is to prevent visualze bugs related to the progress bars if the caldulated value is bigger than 1
              if (expValue > 1)
                expValue = 1;

              finalExperienceValues.Add(character.Character.CharacterType, expValue);
            }
          }
        }

        while (experiencedCharacters.Count > 0) {
          for (int i = experiencedCharacters.Count - 1; i > -1; i--) {
            CharacterBehaviour character = experiencedCharacters[i];

            if (!LevelValues.ContainsKey(character.Character.CharacterType) || character.TargetFinishingPosition < 0 || character.TargetFinishingPosition >= ExperienceBars.Length) {
              experiencedCharacters.RemoveAt(i);
              continue;
            }

            if (LevelValues[character.Character.CharacterType] >= 25) {
              ExperienceBars[character.TargetFinishingPosition].gameObject.SetActive(false);
            }

            ExperienceBars[character.TargetFinishingPosition].value += 0.015f;

            if (LevelValues[character.Character.CharacterType] == character.HeroInfos.Level && ExperienceBars[character.TargetFinishingPosition].value >= finalExperienceValues[character.Character.CharacterType]) {
              ExperienceBars[character.TargetFinishingPosition].value = finalExperienceValues[character.Character.CharacterType];
              experiencedCharacters.RemoveAt(i);
            } else if (ExperienceBars[character.TargetFinishingPosition].value >= 1) {
              LevelValues[character.Character.CharacterType]++;
              ExperienceBars[character.TargetFinishingPosition].value = 0;
              LT.Game.FireCharacterLevelIncreased(true, character, LevelValues[character.Character.CharacterType]);
            }
          }
          yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(1);

        foreach (CharacterBehaviour character in localCharacterBehaviourList) {
          ExperienceBars[character.TargetFinishingPosition].gameObject.SetActive(false);
          character.CharacterLevel.gameObject.SetActive(false);
        }
      }
      ActivateVictoryScreen();
      yield return null;
    } else {
      // On a loss, after 3 seconds the download console opens and the enemies still left are
      // recycled.
      yield return new WaitForSeconds(3);
      WindowController.Instance.OpenChildWindow(WindowIdentifiers.DownloadConsole, true, false, VisibleResourceBars.Current);
      RecycleAllEnemies();
    }
  }

  /// <summary>
  /// Online or PVP - game closure.
  /// </summary>
  private IEnumerator OnlineGameClosure() {
    Log.Warning("OnlineGameClosure", string.Empty);
    // Online closure first resumes the game without the surrender button.
    LT.GameController.ResumeGame(false);
    if (StageFinalResult) {
      ActivateVictoryScreen();
      yield return null;
    } else {
      yield return new WaitForSeconds(0.05f);
      WindowController.Instance.OpenChildWindow(WindowIdentifiers.DownloadConsole, true, false, VisibleResourceBars.Current);
      RecycleAllEnemies();
    }
  }

  /// <summary>
  /// Opens the achievement slider screen in place of the direct victory screen.
  /// </summary>
  public void ActivateAchievementsScreen() {
    AchievementSliderScreenTransform.gameObject.SetActive(true);
  }

  /// <summary>
  /// Check isInTutorial bool.
  /// </summary>
  /// <returns>Return true if player is tutorial.</returns>
  public bool CheckIfIsInTutorialSteps() {
    // A tutorial may depend on the highest cleared map, as in the hard mode step which counts only
    // after map 15.
    if (LT.CurrentTutorialStep == TutorialSteps.SelectCharacters
        || LT.CurrentTutorialStep == TutorialSteps.StartBattle
        || LT.CurrentTutorialStep == TutorialSteps.EndStageSuccess
        || LT.CurrentTutorialStep == TutorialSteps.FarmStatsDetail
        || LT.CurrentTutorialStep == TutorialSteps.UpdateAchievement
        || LT.CurrentTutorialStep == TutorialSteps.PvpDefaultDetails
        || (LT.CurrentTutorialStep == TutorialSteps.TryHardMode && LT.UserData.MaxAchievedMapId == 15)
        || (LT.CurrentTutorialStep == TutorialSteps.EpicMode && (LT.UserData.MaxAchievedMapId == 10 || LT.UserData.MaxAchievedMapId == 15))
        || (LT.CurrentTutorialStep == TutorialSteps.ActivateEquipment && LT.UserData.MaxAchievedMapId == 9)
        || (LT.CurrentTutorialStep == TutorialSteps.RestartStage && LT.UserData.MaxAchievedMapId == 20)
       ) {
      return true;
    }
    return false;
  }

  private bool _stageFinalResult;
  private bool _isPrevStageResultAssigned;
  private bool _isScreenShaking;
  private Stage _stageInfo;
  public VsPanelController VsPanelController;

  /// <summary>
  /// Opens the victory window and picks its state. An item drop in PvE shows the item pages; a
  /// waiting item shows the max-items page.
  /// </summary>
  public void ActivateVictoryScreen() {
    WindowController.Instance.OpenChildWindow(WindowIdentifiers.GameVictory, true, false, VisibleResourceBars.Current);
    if (StageFinalItemEarned > 0 && (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal)) {
      if (CheckIfIsInTutorialSteps()) {
        VictoryScreenScript.VictoryScreenState = StageFinalIsItemWaiting ? VictoryScreenStates.ItemAndMaxItem : VictoryScreenStates.FirstItem;
      } else {
        VictoryScreenScript.VictoryScreenState = StageFinalIsItemWaiting ? VictoryScreenStates.ItemAndMaxItem : VictoryScreenStates.ItemAndMaxItemNotFirst;
      }
    } else {
      VictoryScreenScript.VictoryScreenState = VictoryScreenStates.NoItem;
    }

    // After tutorial step 7, outside offline mode and with achievement progress, offline changes
    // are synced and the achievement screen opens first.
    if ((int)(LT.CurrentTutorialStep) > 7 && AchievementController.Current.AchievementsProgressedForAchievementSliderScreen.Count > 0
        && !(LT.Game is OfflineMode)) { //PVP TO PVE MINOR FIX!
      LT.CheckAndSyncOfflineChanges();
      ActivateAchievementsScreen();
    } else {
      VictoryScreenScript.InitializeVictoryScreen(true);
    }
  }

  /// <summary>
  /// Offline game stage end event content.
  /// </summary>
  /// <param name="isSuccessful">Stage complete result</param>
  /// <param name="gold">Amount of gold earned in stage</param>
  /// <param name="drop">Amount of item earned by server</param>
  /// <param name="experience">Experience earned by characters</param>
  /// <param name="score">Score of player if stage won.</param>
  /// <param name="isHighscore">True, when player get a high score at stage, else false.</param>
  /// <param name="time">Stage finish time record.</param>
  /// <param name="isItemWaiting">When item earned variable is item exist in inventory (Max items-stage before result)</param>
  /// <param name="completedTasks">List of completed tasks</param>
  /// <param name="rewardBox">Special reward box</param>
  private void EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time, bool isItemWaiting,
                                 List<StageTask> completedTasks, SpecialRewardBox rewardBox) {
    // Each end event is a single answer, so both handlers are removed at once whatever mode fired.
    Log.Warning("EndStageCompleted", string.Empty);
    LT.Game.EndStageCompleted -= EndStageCompleted;
    LT.Game.EndEternalCompleted -= EndEternalCompleted;

    StageFinalGoldEarned = gold;
    StageFinalItemEarned = drop;
    StageFinalExperienceEarned = experience;
    StageFinalScore = score;
    StageFinalIsHighScore = isHighscore;
    StageFinalTime = time;
    StageFinalIsItemWaiting = isItemWaiting;
    RewardBox = rewardBox;

    // The stage score goes to the board of its difficulty, and other modes go to the normal board.
    switch (LT.MapController.SelectedStageDifficulty) {
    case MapModes.Normal:
      LT.PanOgs.PostScoreToLeaderboard(StageFinalScore, PanLeaderboard.NormalMode);
      break;
    case MapModes.Hard:
      LT.PanOgs.PostScoreToLeaderboard(StageFinalScore, PanLeaderboard.HeroicMode);
      break;
    case MapModes.Epic:
      LT.PanOgs.PostScoreToLeaderboard(StageFinalScore, PanLeaderboard.LegendaryMode);
      break;
    default:
      LT.PanOgs.PostScoreToLeaderboard(StageFinalScore, PanLeaderboard.NormalMode);
      break;
    }

    // The player's total score is also posted every time.
    LT.PanOgs.PostScoreToLeaderboard((long)LT.UserData.Score, PanLeaderboard.TotalScore);

    // The closure waits for two events, the server result and the after-cycle animation, in any
    // order. The first sets the flag and the second runs GameClosure.
    if (StageFinalFirstEventFired) {
      GameClosure();
    } else {
      StageFinalFirstEventFired = true;
    }
  }

  /// <summary>
  /// Eternal battle stage end event content.
  /// </summary>
  /// <param name="rewardBox">Special reward box</param>
  /// <param name="experience">Experience earned by characters</param>
  /// <param name="score">Score of player if stage won.</param>
  /// <param name="isHighscore">True, when player get a high score at stage, else false.</param>
  /// <param name="time">Stage finish time record.</param>
  /// <param name="isItemWaiting">When item earned variable is item exist in inventory (Max items-stage before result)</param>
  private void EndEternalCompleted(SpecialRewardBox rewardBox, Dictionary<int, int> experience, int score, bool isHighscore, int time,
      bool isItemWaiting) {
    Log.Warning("EndEternalCompleted", string.Empty);
    LT.Game.EndStageCompleted -= EndStageCompleted;
    LT.Game.EndEternalCompleted -= EndEternalCompleted;


    StageFinalExperienceEarned = experience;
    StageFinalScore = score;
    StageFinalIsHighScore = isHighscore;
    StageFinalTime = time;
    StageFinalIsItemWaiting = isItemWaiting;
    RewardBox = rewardBox;

    if (StageFinalFirstEventFired) {
      GameClosure();
    } else {
      StageFinalFirstEventFired = true;
    }
  }

  /// <summary>
  /// Game cycle event when it ended.
  /// </summary>
  /// <param name="result">Took result for game</param>
  private void Game_GameCycleEnded(bool result) {
    // A boss fight stops its skill timer coroutine, started by name elsewhere.
    if (OtherTeam.Any(enemy => enemy.IsBoss)) {
      StopCoroutine("SkillTimer");
    }

    if (_isScreenShaking) {
      StopCoroutine("ShakeScreen2");
      ChildWindowCamera.transform.localPosition = Vector3.zero;
      StopShakeScreen();
    }

    StopSlowMotion();
    SkillInfoOperations();
    // Set first so the previous match result is saved before this one.
    StageFinalResult = result;
    Log.Warning("Clearing Other Team!", string.Empty);
    OtherTeam.Clear();
    MyTeam.Clear();

    // Thrown objects still in flight are destroyed, not pooled.
    foreach (ObjectContainer throwable in Throwables) {
      Destroy(throwable.Data.gameObject);
    }

    foreach (var item in LT.GameController.CharactersOnScreen) {
      if (item.IsAI) {
        continue;
      }

      if (item.MarkEffect.gameObject.activeInHierarchy)
        item.MarkEffect.gameObject.SetActive(false);
    }

    Throwables.Clear();

    // Listens for the end of the after-game walk, the second half of the closure handshake.
    AfterGameCycleEnded += Game_AfterGameCycleEnded;

    // Offline and eternal wait for both stage end events; online waits only for its own event.
    if (CurrentBattleMode != BattleModes.Online) {
      LT.Game.EndStageCompleted += EndStageCompleted;
      LT.Game.EndEternalCompleted += EndEternalCompleted;
    } else {
      LT.Game.OnlineEndStageCompleted += Game_OnlineEndStageCompleted;
    }
  }

  /// <summary>
  /// Online game stage end event content.
  /// </summary>
  /// <param name="isSuccessful">Stage complete result</param>
  /// <param name="rewardBox"></param>
  /// <param name="score">Score of player if stage won.</param>
  /// <param name="time">Stage finish time record.</param>
  private void Game_OnlineEndStageCompleted(bool isSuccessful, SpecialRewardBox rewardBox, float score, int time) {
    Log.Warning("GameController.cs  IsSuccessful --> " + isSuccessful + "Score --> " + score + "Time --> " + time, string.Empty);

    LT.Game.OnlineEndStageCompleted -= Game_OnlineEndStageCompleted;
    // The gold shown is the amount of the reward box the player picked.
    StageFinalGoldEarned = rewardBox.SpecialRewards[LT.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex].Amount;
    StageFinalScore = (int)score;
    StageFinalTime = time;
    RewardBox = rewardBox;
    if (StageFinalFirstEventFired) {
      GameClosure();
    } else {
      StageFinalFirstEventFired = true;
    }
  }

  /// <summary>
  /// To control stage final result via non-algorithmic execution.
  /// </summary>
  private void Game_AfterGameCycleEnded() {
    // Removes itself; this is the other half of the closure handshake.
    AfterGameCycleEnded -= Game_AfterGameCycleEnded;
    if (StageFinalFirstEventFired) {
      GameClosure();
    } else {
      StageFinalFirstEventFired = true;
    }
  }

  #region Skill

  /// <summary>
  /// Level up event of character, plays level up effect and animation.
  /// </summary>
  private void Game_CharacterLevelIncreased(bool isSuccessfull, CharacterBehaviour character, int level) {
    // Level up effect and sound. The effect is tagged LevelUp and removed after 1.5 seconds.
    character.CharacterLevel.gameObject.SetActive(true);
    _skill = ((GameObject)Instantiate(Resources.Load("Skills/LevelUp"), character.CharacterTransform.position, Quaternion.identity)).transform;
    _skill.parent = character.transform;
    _skill.localScale = Vector3.one * 50;
    _skill.localPosition = Vector3.zero;

    foreach (MeshRenderer meshRenderer in _skill.GetComponentsInChildren<MeshRenderer>()) {
      // Render queue 3020 draws the effect above the characters and heal particles.
      meshRenderer.material.renderQueue = 3020;
    }

    LegendaryTeamUtils.PlayAudio(AudioSource, AudioClipLevelUp);
    StartCoroutine(LevelUpAnimationComplete());
    StartCoroutine(character.CharacterLevelAnimation(level));
  }

  /// <summary>
  /// Destroys level up effects after their animation.
  /// </summary>
  private IEnumerator LevelUpAnimationComplete() {
    yield return new WaitForSeconds(1.5f);
    // Removes every LevelUp tagged child of this object, including the effects of other level ups
    // still running.
    foreach (Transform childTransform in transform) {
      if (childTransform.tag == "LevelUp") {
        Destroy(childTransform.gameObject);
      }
    }
  }

  /// <summary>
  /// Using skill when hero active with it's buttons. Controls buttons status
  /// </summary>
  /// <param name="slotScript">Slot script of button</param>
  public void UseSkill(Button_Game_UseSkill slotScript) {
    // Stops if the slot is empty, on cooldown, another skill is casting, no hero is selected or
    // the hero can't use skills.
    if (slotScript.SlotSkill == null || !slotScript.SlotSkill.IsAvailable || IsSkillInUse || SelectedCharacter == null || !SelectedCharacter.CanUseSkill) {
      return;
    }

    Skill skill = slotScript.SlotSkill.SkillInfo;
    // The last argument (0) is passed as given; the skill is aimed at the hero's current target.
    LT.Game.UseSkill(SelectedCharacter.Character.CharacterType, skill.SkillId, SelectedCharacter.CurrentTargetBehaviour, 0);

    // Counts uses per skill id for the results.
    if (!UsedSkills.ContainsKey(skill.SkillId)) {
      UsedSkills.Add(skill.SkillId, 1);
    } else {
      UsedSkills[skill.SkillId]++;
    }
  }

  /// <summary>
  /// Skill cast event block,while skill is used
  /// </summary>
  /// <param name="team">Hero team</param>
  /// <param name="character">Hero character behaviour</param>
  /// <param name="target">Hero target from Characters in game)</param>
  /// <param name="skillId">ID of skill used by the character</param>
  private void OnSkillActivated(int team, CharacterTypes character, CharacterTypes target, int skillId) {
    // Team 0 is the player's team; any other value searches the enemy team.
    CharacterBehaviour characterBehaviour;

    if (team == 0) {
      characterBehaviour = MyTeam.Find(p => p.CharacterId == (int)character);
    } else {
      characterBehaviour = OtherTeam.Find(p => p.CharacterId == (int)character);
    }

    // Ignores skills from characters not in the fight.
    if (characterBehaviour == null) {
      return;
    }

    // Freezes the game and darkens the screen until SkillAnimation ends.
    IsSkillInUse = true;
    LegendaryTeam.TimeStopped = true;
    SkillDark.gameObject.SetActive(true);

    CharacterBehaviour targetHero = characterBehaviour.CurrentTargetBehaviour;
    StartCoroutine(SkillAnimation(characterBehaviour, skillId, targetHero));
  }

  /// <summary>
  /// Skill cast event block,while skill is used by boss
  /// </summary>
  /// <param name="boss">Boss enemy creature</param>
  /// <param name="skillId">ID of skill used by the character</param>
  public void OnBossSkillActivated(CharacterBehaviour boss, int skillId) {
    IsSkillInUse = true;
    LegendaryTeam.TimeStopped = true;
    SkillDark.gameObject.SetActive(true);
    StartCoroutine(SkillAnimation(boss, skillId, null));
  }

  /// <summary>
  /// Routine to for active skill time counter while stage progress operation.
  /// </summary>
  /// <param name="hero">Hero character behaviour</param>
  /// <param name="skillId">ID of skill used by the character</param>
  /// <param name="targetHero">Hero target from Characters in game)</param>
  /// <returns></returns>
  private IEnumerator SkillAnimation(CharacterBehaviour hero, int skillId, CharacterBehaviour targetHero) {
    // Offline the pause button is hidden while the skill intro plays.
    if (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal) {
      PauseButtonTransform.gameObject.SetActive(false);
    }

    LegendaryTeamUtils.PlayAudio(AudioSource, hero.IsBoss ? BossSkillStartAudioClip : SkillStartAudio);

    //Skill start animation playing for thirty fixed updates
    for (int i = 0; i < 30; i++) {
      if (i == 8) {
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/SkillStart"), hero.CharacterTransform.position + new Vector3(0, 0.225f, 0.1f), Quaternion.identity)).transform;
      }
      yield return new WaitForFixedUpdate();
    }

    if (_skill != null) {
      Destroy(_skill.gameObject);
    }

    // Time starts again before the skill itself begins.
    LegendaryTeam.TimeStopped = false;
    SkillDark.gameObject.SetActive(false);

    if (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal) {
      // The pause button comes back only after tutorial step 5.
      PauseButtonTransform.gameObject.SetActive((int)(LT.CurrentTutorialStep) > 5);
    }

    IsSkillInUse = false;
    // The skill key must be in the caster's Skills, or this throws.
    hero.Skills[skillId].SkillStart(targetHero);
  }
  #endregion

  #region Skill Buttons

  /// <summary>
  /// Shows skill buttons which one taken from selected character. Action hero skills included
  /// </summary>
  public void ShowSkillButtons() {
    if (SelectedCharacter == null || !SkillButtonsEnabled) {
      return;
    }

    // All buttons are hidden first so buttons from the previous hero do not stay.
    HideSkillButtons();
    int i = 0;
    // Every skill with spent points that is not passive takes the next button in order. More
    // active skills than buttons would throw.
    foreach (KeyValuePair<int, int> pair in SelectedCharacter.HeroInfos.SpentSkillPoints) {
      if (SelectedCharacter.Character.CharacterSkills[pair.Key].IsPassive) {
        continue;
      }

      SkillButtons[i].gameObject.SetActive(true);
      SkillButtons[i].SlotSkill = SelectedCharacter.Skills[pair.Key];
      i++;
    }
  }

  /// <summary>
  /// Skill buttons hided
  /// </summary>
  public void HideSkillButtons() {
    foreach (Button_Game_UseSkill t in SkillButtons) {
      t.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Auto attack used event for auto attack cooldown initiate.
  /// </summary>
  public void FireAutoAttackUsed() {
    if (AutoAttackUsed != null) {
      AutoAttackUsed();
    }
  }

  /// <summary>
  /// Skill cleaned, skill cooldown started. Cooldown timer on button will be initialized.
  /// </summary>
  public void FireSkillCleared(LegendarySkill skill) {
    if (SkillCleared != null) {
      SkillCleared(skill);
    }
  }
  #endregion

  #region WindowChanging

  /// <summary>
  /// Window is opening, what if stage event.
  /// </summary>
  /// <param name="window">Window itself</param>
  private void GameController_WindowOpening(WindowData window) {
    // Hides the button that opened a window while the window is open.
    if (window.WindowIdentifier == WindowIdentifiers.GamePause) {
      PauseButtonTransform.gameObject.SetActive(false);
    } else if (window.WindowIdentifier == WindowIdentifiers.GameSurrender) {
      SurrenderButtonTransformOnline.gameObject.SetActive(false);
    } else if (window.WindowIdentifier == WindowIdentifiers.GameWaitForOpponent) {
      SurrenderButtonTransformOnline.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Window is closing, what if stage event.
  /// </summary>
  /// <param name="window">Window itself</param>
  private void GameController_WindowClosing(WindowData window) {
    // The pause button returns only after tutorial step 5; the surrender button always returns.
    if (window.WindowIdentifier == WindowIdentifiers.GamePause) {
      PauseButtonTransform.gameObject.SetActive((int)(LT.CurrentTutorialStep) > 5);
    } else if (window.WindowIdentifier == WindowIdentifiers.GameSurrender) {
      SurrenderButtonTransformOnline.gameObject.SetActive(true);
    } else if (window.WindowIdentifier == WindowIdentifiers.GameWaitForOpponent) {
      SurrenderButtonTransformOnline.gameObject.SetActive(true);
    }
  }
  #endregion

  #region Drag And Shoot
  private bool _isMoveOperation;

  /// <summary>
  /// True if cursor pointer and also it's events is active. False if not.
  /// </summary>
  private bool _isCursorEventsEnabled;

  private Vector3 _skillFingerStartPos;
  public bool IsCursorEventsEnabled {
    get {
      return _isCursorEventsEnabled;
    }
    // Same value does nothing, so handlers are never added twice.
    set {
      if (_isCursorEventsEnabled == value) {
        return;
      }

      _isCursorEventsEnabled = value;
      if (value) {
        // Only finger down is added here; drag and finger up handlers are added per touch when a
        // hero is picked.
        VallarixGestureManager.OnFingerDown += VallarixGestureManager_OnFingerDown;
        VallarixGestureManager.OnFingerDown += VallarixGestureManager_OnFingerDownSkill;
      } else {
        // Turning input off also hides the drag line and removes every handler that a touch may
        // have added.
        MovementLine.gameObject.SetActive(false);
        MovementCircle.gameObject.SetActive(false);
        SkillInfoOperations();

        VallarixGestureManager.OnFingerDown -= VallarixGestureManager_OnFingerDown;
        VallarixGestureManager.OnDragBegin -= VallarixGestureManager_OnDragBegin;
        VallarixGestureManager.OnDragMove -= VallarixGestureManager_OnDragMove;
        VallarixGestureManager.OnFingerUp -= VallarixGestureManager_OnFingerUp;

        VallarixGestureManager.OnFingerDown -= VallarixGestureManager_OnFingerDownSkill;
        VallarixGestureManager.OnFingerUp -= VallarixGestureManager_OnFingerUpSkill;
        VallarixGestureManager.OnDragMove -= VallarixGestureManager_OnDragMoveSkill;
      }
    }
  }

  /// <summary>
  /// Finger down: selects a character or moves the selected one.
  /// </summary>
  /// <param name="fingerPos">Position of last finger cursor position.</param>
  private void VallarixGestureManager_OnFingerDown(Vector2 fingerPos) {
    // Touching a hero starts a drag from it; touching elsewhere moves or attacks only with tap
    // mode on.
    if (SelectCharacter(fingerPos)) {
      VallarixGestureManager.OnDragBegin += VallarixGestureManager_OnDragBegin;
      VallarixGestureManager.OnDragMove += VallarixGestureManager_OnDragMove;
      VallarixGestureManager.OnFingerUp += VallarixGestureManager_OnFingerUp;
    } else {
      if (SelectedCharacter != null && LegendaryTeam.Instance.IsTapToMoveOrAttackOpened) {
        MoveOrAttackWithoutSwipe(fingerPos);
      }
    }
  }

  /// <summary>
  /// Will be called when tap to attack or move is open to move hero to specific point
  /// </summary>
  /// <param name="position">Position of last finger cursor position.</param>
  public void MoveOrAttackWithoutSwipe(Vector2 position) {
    // Taps outside the field plus the 80 unit margin, or during an avatar panel change, are
    // ignored.
    if (!IsInsideTargetableArea(transform.InverseTransformPoint(_camera.ScreenToWorldPoint((Vector3)position))) || GameAvatarPanelController.IsInTransaction) {
      return;
    }

    // A tap acts like a drag that starts and ends at once: no slow motion, the target is found,
    // then the gesture manager is pushed into a drag so the next finger up ends it.
    HandleDragBegin(position, Vector2.zero, false);
    VallarixGestureManager_OnDragMove(position, Vector2.zero);
    VallarixGestureManager.OnDragBegin += VallarixGestureManager_OnDragBegin;
    VallarixGestureManager.OnDragMove += VallarixGestureManager_OnDragMove;
    VallarixGestureManager.OnFingerUp += VallarixGestureManager_OnFingerUp;
    VallarixGestureManager.ForceToEnterDragMove((Vector2)transform.InverseTransformPoint(_camera.ScreenToWorldPoint((Vector3)position)));
  }

  /// <summary>
  /// Drag movement has started.
  /// </summary>
  /// <param name="fingerPos">Position of last finger cursor position.</param>
  /// <param name="startPos">Starting position of drag and place movement.</param>
  public void VallarixGestureManager_OnDragBegin(Vector2 fingerPos, Vector2 startPos) {
    HandleDragBegin(fingerPos, startPos);
  }

  /// <summary>
  /// OnDragBegin Event and if tap to attack or move is open event will share same event.
  /// </summary>
  /// <param name="fingerPos">Position of last finger cursor position.</param>
  private void HandleDragBegin(Vector2 fingerPos, Vector2 startPos, bool slowDown = true) {
    // Marks a real drag so finger up moves or attacks instead of only hiding the line.
    _isMoveOperation = true;
    MovementLine.height = 0;
    MovementLine.gameObject.SetActive(true);
    MovementCircle.gameObject.SetActive(true);
    MovementCircleAnimation.SetBool("IsBigger", true);
    MovementLine.transform.position = SelectedPosition;
    MovementCircle.transform.position = SelectedPosition;
    // Slow motion only for real drags, not for tap moves.
    if (slowDown) StartSlowMotion();
  }

  ///<summary>
  ///The position during the drag movement event.
  ///</summary>
  ///<param name="fingerPos">Finger position coordinates</param>
  public void VallarixGestureManager_OnDragMove(Vector2 fingerPos, Vector2 delta) {
    // Moves after input is turned off or without a selected hero are ignored.
    if (!_isCursorEventsEnabled || SelectedCharacter == null) {
      return;
    }

    // While the heal panel is open the target stays on the hero itself.
    if (HealAvatarPanel.IsOpened) {
      SelectedPosition = transform.InverseTransformPoint(SelectedCharacter.CharacterTransform.position);
      MovementLine.gameObject.SetActive(false);
      MovementCircle.gameObject.SetActive(false);
      return;
    }

    MovementLine.gameObject.SetActive(true);
    MovementCircle.gameObject.SetActive(true);
    MovementCircleAnimation.SetBool("IsBigger", true);
    Vector3 target;
    // 9999 is a start value larger than any real touch distance.
    float minimumDistance = 9999f;
    CharacterBehaviour target2 = null;
    Vector3 worldTouch = _camera.ScreenToWorldPoint((Vector3)fingerPos);
    // Healers aim at layer 9 (512, the layer picked on finger down) and others at layer 10 (1024).
    int layer = (SelectedCharacter.IsHealer) ? Constants.LayerMyTeam : Constants.LayerOtherTeam;

    // The ray goes forward along z from in front of the touch; the hit nearest the touch in x and
    // y wins.
    RaycastHit[] hits = Physics.RaycastAll(worldTouch - Constants.CursorDistance, Vector3.forward, 10, layer);
    foreach (RaycastHit hit in hits) {
      float distanceToTouch = Vector2.Distance(hit.transform.position, worldTouch);
      if (distanceToTouch < minimumDistance) {
        target2 = hit.transform.GetComponent<CharacterBehaviour>();
        minimumDistance = distanceToTouch;
      }
    }

    if (target2 != null) {
      // Healers may aim at any hit character; others only at targetable ones.
      if (target2.IsTargetable || target2.IsTargetableByTouch || (SelectedCharacter.IsHealer)) {
        if (SelectedEnemy != target2) {
          SelectedEnemy = target2;
        }

        MovementLineAnimation.SetBool("IsSelected", true);
        target = transform.InverseTransformPoint(target2.CharacterTransform.position);
      } else {
        // Otherwise the touch is clamped into the field and used as a move target.
        target = ArrangeBorders(transform.InverseTransformPoint(worldTouch));
        SelectedPosition = ArrangeBorders(target);
        MovementLine.gameObject.SetActive(true);
        MovementCircle.gameObject.SetActive(true);
        MovementLineAnimation.SetBool("IsSelected", false);
        SelectedEnemy = null;
      }
    } else {
      target = ArrangeBorders(transform.InverseTransformPoint(worldTouch));
      SelectedPosition = ArrangeBorders(target);
      MovementLine.gameObject.SetActive(true);
      MovementCircle.gameObject.SetActive(true);
      MovementLineAnimation.SetBool("IsSelected", false);
      SelectedEnemy = null;
    }

    // While paused the target is still found but the line and circle are not moved.
    if (!GameIsPaused) {
      MovementCircle.transform.position = transform.TransformPoint(target);
      float xScale = target.x - SelectedCharacter.CharacterTransform.localPosition.x;
      float yScale = target.y - SelectedCharacter.CharacterTransform.localPosition.y;
      MovementLine.transform.localPosition = SelectedCharacter.CharacterTransform.localPosition;
      // The line starts at the hero, is as long as the distance to the target, and turns to face
      // it; 90 is added because the sprite's length is along its height.
      MovementLine.height = (int)Vector2.Distance(target, SelectedCharacter.CharacterTransform.localPosition);
      MovementLine.transform.localRotation = Quaternion.Euler(0, 0, 90 + (float)(Math.Atan2(yScale, xScale) * 180 / Math.PI));
    }
  }

  /// <summary>
  /// Finishing gesture, events cleared and MoveOrTarget will be initialized.
  /// </summary>
  /// <param name="fingerPos"></param>
  public void VallarixGestureManager_OnFingerUp(Vector2 fingerPos) {
    // The drag handlers are removed before acting, so each touch moves or attacks once.
    VallarixGestureManager.OnDragBegin -= VallarixGestureManager_OnDragBegin;
    VallarixGestureManager.OnDragMove -= VallarixGestureManager_OnDragMove;
    VallarixGestureManager.OnFingerUp -= VallarixGestureManager_OnFingerUp;
    MoveOrTargetCharacter();
  }

  #region selectCharacter
  /// <summary>
  /// Select character in target position
  /// </summary>
  /// <param name="targetPos">Finger target position</param>
  /// <returns></returns>
  private bool SelectCharacter(Vector2 targetPos) {
    // Only layer 9 (512) characters can be picked; the hit nearest the touch wins.
    float minimumDistance = 9999;
    CharacterBehaviour target = null;
    Vector3 worldTouch = _camera.ScreenToWorldPoint((Vector3)targetPos);
    const int layer = Constants.LayerMyTeam;

    RaycastHit[] hits = Physics.RaycastAll(worldTouch - Constants.CursorDistance, Vector3.forward, 10, layer);
    foreach (RaycastHit hit in hits) {
      float distanceToTouch = Vector2.Distance(hit.transform.position, worldTouch);
      if (distanceToTouch < minimumDistance) {
        target = hit.transform.GetComponent<CharacterBehaviour>();
        minimumDistance = distanceToTouch;
      }
    }

    if (target != null) {
      SelectCharacter(target);
      FireCharacterSelectedWithoutDrag(target, targetPos);
      return true;
    }
    return false;
  }
  #endregion

  #region SkillInfoForClick

  /// <summary>
  /// Check if the user drag over skill otherwise show skill usage
  /// </summary>
  /// <param name="fingerPos">Position of last finger cursor position.</param>
  private void VallarixGestureManager_OnFingerDownSkill(Vector2 fingerPos) {
    Vector3 worldTouch = _camera.ScreenToWorldPoint((Vector3)fingerPos);
    _skillFingerStartPos = (Vector3)fingerPos;
    RaycastHit hit;
    // Layer 12 (4096) holds the skill button colliders; the slot is the parent of the hit
    // collider.
    if (Physics.Raycast(worldTouch - Constants.CursorDistance, Vector3.forward, out hit, 10, 4096)) {
      // The flag is set before the slot, because setting the slot starts the delayed open that
      // checks it.
      _canOpenSkillInfoPanel = true;
      CurrentSelectedSkillTransform = hit.collider.transform.parent;
      VallarixGestureManager.OnFingerUp += VallarixGestureManager_OnFingerUpSkill;
      VallarixGestureManager.OnDragMove += VallarixGestureManager_OnDragMoveSkill;
    }
  }

  /// <summary>
  /// Closes skill info when finger moves away from the skill.
  /// </summary>
  /// <param name="fingerPos">Position of last finger cursor position.</param>
  /// <param name="delta">Delta position</param>
  private void VallarixGestureManager_OnDragMoveSkill(Vector2 fingerPos, Vector2 delta) {
    // Moves under 40 px keep the panel; Abs does nothing here because a distance is never
    // negative.
    if (Mathf.Abs(Vector3.Distance(_skillFingerStartPos, (Vector3)fingerPos)) < 40) {
      return;
    }

    SkillInfoOperations();
  }

  private void VallarixGestureManager_OnFingerUpSkill(Vector2 fingerPos) {
    VallarixGestureManager.OnDragMove -= VallarixGestureManager_OnDragMoveSkill;
    VallarixGestureManager.OnFingerUp -= VallarixGestureManager_OnFingerUpSkill;
    SkillInfoOperations();
  }
  #endregion

  #region target_Selection

  /// <summary>
  /// This method is called when user back to menu then it deselecting process actives.
  /// </summary>
  /// <param name="characterBehaviour">Desired deselected character behaviour.</param>
  public void DeselectCharacter(CharacterBehaviour characterBehaviour) {
    // Clears the enemy and drag state; the selected hero is cleared only if it is the given one.
    if (characterBehaviour != null) {
      SelectedEnemy = null;
      _isMoveOperation = false;

      if (SelectedCharacter == characterBehaviour) {
        SelectedCharacter = null;
      }
    }
  }

  /// <summary>
  /// Selection process of character uses a character behaviour as in parameters.
  /// </summary>
  /// <param name="characterBehaviour">Desired to select character behaviour.</param>
  public void SelectCharacter(CharacterBehaviour characterBehaviour) {
    // The movement start point is put on the hero in this object's local space.
    if (characterBehaviour != null) {
      SelectedEnemy = null;
      _isMoveOperation = false;
      if (SelectedCharacter != characterBehaviour) {
        SelectedCharacter = characterBehaviour;
      }

      SelectedPosition = transform.InverseTransformPoint(characterBehaviour.CharacterTransform.position);
    }
  }

  /// <summary>
  /// Called when target is selected or goes to selected target.
  /// For gesture operations.
  /// </summary>
  public void MoveOrTargetCharacter() {
    // Slow motion ends on every finger up, even one that did nothing.
    StopSlowMotion();
    // With input off or no drag, only the line and circle are hidden.
    if (!_isCursorEventsEnabled || !_isMoveOperation) {
      MovementLine.transform.localScale = MovementLineScaleNormal;
      MovementLine.gameObject.SetActive(false);
      MovementCircle.gameObject.SetActive(false);

      return;
    }

    MovementLine.transform.localScale = MovementLineScaleNormal;
    MovementLine.gameObject.SetActive(false);

    // No enemy under the finger means a move to the clamped point.
    if (SelectedEnemy == null) {
      LT.Game.BeginMovement(SelectedCharacter, SelectedPosition);
      MovementCircleAnimation.SetBool("IsBigger", false);
    } else {
      MovementCircle.gameObject.SetActive(false);
      // Attacking the enemy already being attacked is not sent again.
      if (SelectedCharacter.CurrentStatus != CharacterStatus.Attacking || SelectedCharacter.CurrentTargetBehaviour != SelectedEnemy) {
        LT.Game.BeginAttack(SelectedCharacter, SelectedEnemy);

        // The target sound and event happen only during the fight.
        if (CurrentGameMode == GameModes.GameCycle) {
          LT.AudioController.PlayGuiAudio(AudioClipSelectTarget);
          FireTargetCharacterSelected(SelectedCharacter, SelectedEnemy);
        }
      }
      SelectedEnemy = null;
    }
  }
  #endregion

  #endregion

  #region Enemy Pool

  /// <summary>
  /// Takes an enemy from pool or instantiates a new one, then activates it on the battlefield.
  /// </summary>
  public CharacterBehaviour GetEnemy(int enemyId, int level = 1, bool instantiateInGame = true, bool willBeRecycleImmediately = false, bool onlyInstantiation = false) {
    // Made on first use; one queue per enemy id.
    if (EnemyPool == null) {
      EnemyPool = new Dictionary<int, Queue<CharacterBehaviour>>();
    }

    if (!EnemyPool.ContainsKey(enemyId)) {
      EnemyPool.Add(enemyId, new Queue<CharacterBehaviour>());
    }

    CharacterBehaviour enemyBehaviour;
    // onlyInstantiation always makes a new object, even if the pool has some, so preloading can
    // fill the pool.
    if (EnemyPool[enemyId].Count == 0 || onlyInstantiation) {
      Enemy enemy = LT.Enemies[enemyId];
      GameObject enemyObject = (GameObject)Instantiate(Resources.Load("Enemies/" + enemy.Name));
      enemyBehaviour = enemyObject.GetComponent<CharacterBehaviour>();
      // Enemies made outside the game are put under the parent of the LegendaryTeam object.
      enemyBehaviour.CharacterTransform.parent = instantiateInGame ? transform : LegendaryTeam.Instance.transform.parent;
      enemyBehaviour.CharacterTransform.localScale = Vector3.one * 0.75f;
    } else {
      enemyBehaviour = EnemyPool[enemyId].Dequeue();
      enemyBehaviour.CharacterTransform.parent = transform;
      enemyBehaviour.CharacterTransform.localScale = Vector3.one * 0.75f;
    }

    enemyBehaviour.Level = level;
    // New enemies can't be auto-targeted until they walk in, but can still be touched.
    enemyBehaviour.IsTargetable = false;
    enemyBehaviour.IsTargetableByTouch = true;
    enemyBehaviour.IsRecycled = false;
    ActivateEnemy(enemyBehaviour);

    // Preloading makes an object, sets it up and puts it straight into the pool.
    if (willBeRecycleImmediately) {
      RecycleEnemy(enemyBehaviour);
    }

    return enemyBehaviour;
  }

  /// <summary>
  /// Puts an AI enemy back to pool, other enemies are destroyed.
  /// </summary>
  public void RecycleEnemy(CharacterBehaviour enemy) {
    // Already pooled enemies are skipped so they are not queued twice.
    if (enemy.IsRecycled) {
      return;
    }

    // Offline and eternal AI enemies are pooled; duel enemies and others are destroyed and removed
    // from LT.EnemyCharacters.
    if (enemy.IsAI && (LT.Game.CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal)) {
      enemy.IsRecycled = true;
      if (OtherTeam != null && OtherTeam.Contains(enemy)) {
        OtherTeam.Remove(enemy);
      }

      if (CharactersOnScreen != null && CharactersOnScreen.Contains(enemy)) {
        CharactersOnScreen.Remove(enemy);
      }

      // Needs a pool for the id, made by GetEnemy.
      EnemyPool[enemy.CharacterId].Enqueue(enemy);
      enemy.gameObject.SetActive(false);
    } else {
      if (OtherTeam != null && OtherTeam.Contains(enemy)) {
        OtherTeam.Remove(enemy);
      }

      if (CharactersOnScreen != null && CharactersOnScreen.Contains(enemy)) {
        CharactersOnScreen.Remove(enemy);
      }

      LT.EnemyCharacters.Remove(enemy.CharacterId);
      Destroy(enemy.gameObject);
    }
  }

  /// <summary>
  /// Places enemy outside of the left or right border and makes it walk in.
  /// </summary>
  public void ActivateEnemy(CharacterBehaviour enemy) {
    if (enemy == null) {
      return;
    }

    enemy.ResetVariables();
    enemy.ResetStats();

    if (OtherTeam != null && !OtherTeam.Contains(enemy)) {
      OtherTeam.Add(enemy);
    }

    // The height is picked between 88 units above the bottom border and the top border.
    float y = RandomNumberGenerator.Instance.Random(BottomBorderTransform.transform.localPosition.y + 88f, TopBorderTransform.transform.localPosition.y);
    randomEnemyDirection = RandomNumberGenerator.Instance.Random(0, 100);
    // Left side only with the roll under ComingLeftProbability (20 gives about 20%), never for a
    // boss, never first, and never twice in a row.
    bool comesFromLeft = randomEnemyDirection < ComingLeftProbability && !enemy.IsBoss && _isFirstEnemyCame && !_isPreviousOneCameFromLeft;

    if (comesFromLeft) {
      // Starts 240 units outside the side border and walks to the border at the same height.
      enemy.CharacterTransform.localPosition = new Vector3(LeftBorderTransform.transform.localPosition.x - 240f, y);
    } else {
      enemy.CharacterTransform.localPosition = new Vector3(RightBorderTransform.transform.localPosition.x + 240f, y);
    }

    enemy.CharacterTransform.gameObject.SetActive(true);
    enemy.gameObject.layer = LayerMask.NameToLayer("OtherTeam");

    // The Spine skeleton is reset so a pooled enemy does not keep its last pose.
    if (enemy.SpineAnimation != null && enemy.SpineAnimation.skeleton != null) {
      enemy.SpineAnimation.skeleton.SetToSetupPose();
      enemy.SpineAnimation.Reset();
    }

    enemy.GetComponent<Collider>().enabled = true;
    enemy.IsTargetable = false;
    // Saves the normal speed so slow motion can scale it.
    enemy.MovementSpeedBeforeSlowMotion = enemy.CurrentMovementSpeed;
    enemy.ShowHealthBar();

    if (CharactersOnScreen != null && !CharactersOnScreen.Contains(enemy)) {
      CharactersOnScreen.Add(enemy);
    }

    if (comesFromLeft) {
      _isPreviousOneCameFromLeft = true;
      BeginMovement(enemy, new Vector3(LeftBorderTransform.transform.localPosition.x, y), true);
    } else {
      _isFirstEnemyCame = true;
      _isPreviousOneCameFromLeft = false;
      BeginMovement(enemy, new Vector3(RightBorderTransform.transform.localPosition.x, y), true);
    }
  }

  #endregion

  #region Slow Motion

  /// <summary>
  /// Slows the game down while dragging and speeds it up again.
  /// </summary>
  private void StartSlowMotion() {
    // Only during the fight; a running slow motion is stopped first so its speeds are not lost.
    if (CurrentGameMode != GameModes.GameCycle) {
      return;
    }

    StopSlowMotion();

    foreach (CharacterBehaviour character in CharactersOnScreen) {
      character.MovementSpeedBeforeSlowMotion = character.CurrentMovementSpeed;
    }

    // Eases from 1 to 0.2 in 0.18 s, then back to 1 in 0.09 s. Tween times follow the same time
    // scale, so the real length is longer.
    _slowMotionAnim = LeanTween.value(gameObject, new Action<float>(AdjustTimeScaleAndMovementSpeed), 1f, 0.2f, 0.18f).setEase(LeanTweenType.easeOutQuart);
    _slowMotionAnim.setOnComplete(() => {
      // On completion it forces 1 so speeds end at their saved values.
      _slowMotionAnim = LeanTween.value(gameObject, new Action<float>(AdjustTimeScaleAndMovementSpeed), 0.2f, 1f, 0.09f).setEase(LeanTweenType.easeInQuart).setOnComplete(() => {
        _slowMotionAnim = null;
        AdjustTimeScaleAndMovementSpeed(1f);
      });
    });
  }

  /// <summary>
  /// Applies the same factor to time and to walking speed from the saved speed; e.g. saved 200 at
  /// 0.2 gives 40.
  /// </summary>
  private void AdjustTimeScaleAndMovementSpeed(float targetValue) {
    Time.timeScale = targetValue;
    foreach (CharacterBehaviour character in CharactersOnScreen) {
      if (character == null) {
        continue;
      }

      character.CurrentMovementSpeed = character.MovementSpeedBeforeSlowMotion * targetValue;
    }
  }

  private void StopSlowMotion() {
    // Nothing to undo at full speed; the tween is left as it is.
    if (Time.timeScale >= 1f) {
      return;
    }

    if (_slowMotionAnim != null) {
      _slowMotionAnim.cancel();
      _slowMotionAnim = null;
    }

    AdjustTimeScaleAndMovementSpeed(1f);
  }

  #endregion

  #region Screen Shake

  /// <summary>
  /// Shakes the child window camera, not this object; the shared flag lets only one shake run.
  /// </summary>
  public void StartShakeScreen2(float hardness) {
    if (_isScreenShaking) {
      return;
    }

    _isScreenShaking = true;
    StartCoroutine("ShakeScreen2", hardness);
  }

  /// <summary>
  /// Moves between a random offset from (1, hardness) and one from (-hardness, -1) each fixed step
  /// until stopped by name.
  /// </summary>
  public IEnumerator ShakeScreen2(float hardness) {
    while (true) {
      ChildWindowCamera.transform.localPosition = new Vector3((float)RandomNumberGenerator.Instance.ArrangedRandom(1f, hardness), (float)RandomNumberGenerator.Instance.ArrangedRandom(1f, hardness), 0f);
      yield return new WaitForFixedUpdate();
      ChildWindowCamera.transform.localPosition = new Vector3((float)RandomNumberGenerator.Instance.ArrangedRandom(-hardness, -1f), (float)RandomNumberGenerator.Instance.ArrangedRandom(-hardness, -1f), 0f);
      yield return new WaitForFixedUpdate();
    }
  }

  public void StopShakeScreen2() {
    if (!_isScreenShaking) {
      return;
    }

    _isScreenShaking = false;
    StopCoroutine("ShakeScreen2");
    ChildWindowCamera.transform.localPosition = Vector3.zero;
  }

  /// <summary>
  /// Shakes this object by 1 to 20 units every 0.1 s after the delay. It must be started by name so
  /// StopShakeScreen can stop it.
  /// </summary>
  public IEnumerator ShakeScreen(float delayTime) {
    if (_isScreenShaking) {
      yield break;
    }

    _isScreenShaking = true;
    yield return new WaitForSeconds(delayTime);

    while (true) {
      transform.localPosition = new Vector3((float)RandomNumberGenerator.Instance.ArrangedRandom(1, 20), (float)RandomNumberGenerator.Instance.ArrangedRandom(1, 20), 0f);
      yield return new WaitForSeconds(0.1f);
      transform.localPosition = new Vector3((float)RandomNumberGenerator.Instance.ArrangedRandom(-20, -1), (float)RandomNumberGenerator.Instance.ArrangedRandom(-20, -1), 0f);
      yield return new WaitForSeconds(0.1f);
    }
  }

  /// <summary>
  /// Puts this object back at the origin. It does not stop ShakeScreen2, which shares the flag.
  /// </summary>
  public void StopShakeScreen() {
    if (!_isScreenShaking) {
      return;
    }

    _isScreenShaking = false;
    StopCoroutine("ShakeScreen");
    transform.localPosition = Vector3.zero;
  }

  #endregion

  #region Borders

  public float TopBorderPosition { get; set; }

  public float LeftBorderPosition { get; set; }

  public float RightBorderPosition { get; set; }

  public float BottomBorderPosition { get; set; }

  /// <summary>
  /// Calculates battlefield borders in local space.
  /// </summary>
  private void ArrangeGlobalBorders() {
    // Borders are in this object's local space, the same space as move targets.
    TopBorderPosition = transform.InverseTransformPoint(TopBorderTransform.transform.position).y;
    BottomBorderPosition = transform.InverseTransformPoint(BottomBorderTransform.transform.position).y;

    if (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal) {
      LeftBorderPosition = transform.InverseTransformPoint(LeftBorderTransform.transform.position).x;
      RightBorderPosition = transform.InverseTransformPoint(RightBorderTransform.transform.position).x;
    } else {
      // Duel fields are mirrored: the right border is the left one reflected across x = 0.
      LeftBorderPosition = transform.InverseTransformPoint(PvpLeftBorder.position).x;
      RightBorderPosition = -transform.InverseTransformPoint(PvpLeftBorder.position).x;
    }
  }

  /// <summary>
  /// Clamps a position into the battlefield borders.
  /// </summary>
  public Vector3 ArrangeBorders(Vector3 pos) {
    // Clamps x and y on their own, so a point outside a corner lands on that corner.
    if (pos.x > RightBorderPosition) {
      pos.x = RightBorderPosition;
    } else if (pos.x < LeftBorderPosition) {
      pos.x = LeftBorderPosition;
    }

    if (pos.y > TopBorderPosition) {
      pos.y = TopBorderPosition;
    } else if (pos.y < BottomBorderPosition) {
      pos.y = BottomBorderPosition;
    }

    return pos;
  }

  public bool IsInsideHorizontalBorders(Vector3 pos) {
    if (pos.x > RightBorderPosition) {
      return false;
    }

    if (pos.x < LeftBorderPosition) {
      return false;
    }

    return true;
  }

  public bool IsInsideVerticalBorders(Vector3 pos) {
    if (pos.y > TopBorderPosition) {
      return false;
    }

    if (pos.y < BottomBorderPosition) {
      return false;
    }

    return true;
  }

  public bool IsInsideTargetableArea(Vector3 pos) {
    // The targetable area is the field plus 80 units on each side, so taps just outside still
    // count.
    if (pos.x > RightBorderPosition + EpsilonBorders) {
      return false;
    }

    if (pos.x < LeftBorderPosition - EpsilonBorders) {
      return false;
    }

    if (pos.y > TopBorderPosition + EpsilonBorders) {
      return false;
    }

    if (pos.y < BottomBorderPosition - EpsilonBorders) {
      return false;
    }

    return true;
  }

  #endregion

  #region Event Fire Methods

  public void FireMoveBegin(bool isSuccessful, CharacterBehaviour character, Vector3 targetPosition) {
    if (MoveBegin != null) {
      MoveBegin(isSuccessful, character, targetPosition);
    }
  }

  public void FireMoveCompleted(bool isSuccessful, CharacterBehaviour character, Vector3 target) {
    if (MoveCompleted != null) {
      MoveCompleted(isSuccessful, character, target);
    }
  }

  public void FireBeginAttackCompleted(CharacterBehaviour attacker) {
    if (AttackBegin != null) {
      AttackBegin(attacker);
    }
  }

  public void FireAttackCompleted(CharacterBehaviour character) {
    if (AttackCompleted != null) {
      AttackCompleted(character);
    }
  }

  public void FireCharacterDead(CharacterBehaviour character) {
    if (CharacterDead != null) {
      CharacterDead(character);
    }
  }

  public void FirePartyMemberDead(CharacterBehaviour character) {
    if (PartyMemberDead != null) {
      PartyMemberDead(character);
    }
  }

  public void FireTargetCharacterSelected(CharacterBehaviour character, CharacterBehaviour targetCharacter) {
    if (TargetCharacterSelected != null) {
      TargetCharacterSelected(character, targetCharacter);
    }
  }

  public void FireBeingAttacked(CharacterBehaviour character, CharacterBehaviour attacker, float damage) {
    if (BeingAttacked != null) {
      BeingAttacked(character, attacker, damage);
    }
  }

  public void FireDecreaseHealthCompleted(bool isSuccessful, CharacterBehaviour character, float decreaseValue, DamageTypes damageType) {
    if (DecreaseHealthCompleted != null) {
      DecreaseHealthCompleted(isSuccessful, character, decreaseValue, damageType);
    }
  }

  /// <summary>
  /// Marks the cycle as ended before listeners run.
  /// </summary>
  public void FireGameCycleEnded(bool isSuccessful) {
    IsGameCycleEnded = true;
    if (GameCycleEnded != null) {
      GameCycleEnded(isSuccessful);
    }
  }

  protected void FireGameCycleStarted(bool isSuccessfull, List<CharacterBehaviour> characters) {
    IsGameCycleEnded = false;
    if (GameCycleStarted != null) {
      GameCycleStarted(isSuccessfull, characters);
    }
  }

  protected void FireAfterGameCycleEnded() {
    if (AfterGameCycleEnded != null) {
      AfterGameCycleEnded();
    }
  }

  protected void FireCharacterSelectedWithoutDrag(CharacterBehaviour character, Vector2 selectedPosiiton) {
    if (CharacterSelectedWithoutDrag != null) {
      CharacterSelectedWithoutDrag(character, selectedPosiiton);
    }
  }

  public void FireEternalWaveCompleted(int waveNumber) {
    if (EternalWaveCompleted != null) {
      EternalWaveCompleted(waveNumber);
    }
  }

  #endregion

  #region Movement And Attack

  /// <summary>
  /// Starts moving a character to the target inside the borders.
  /// </summary>
  public virtual void BeginMovement(CharacterBehaviour character, Vector3 target, bool showTargetAnimation = true) {
    if (character == null) {
      return;
    }

    character.CharacterMovementTarget = ArrangeBorders(target);
    float distance = Vector2.Distance(character.CharacterMovementTarget, character.CharacterTransform.localPosition);

    // Moves shorter than 10 units, heroes that can't move, or targets within about 2.24 units of
    // the origin (squared length under 5) are refused with a failed event.
    if (distance <= 10f || !character.CanMove || character.CharacterMovementTarget.sqrMagnitude < 5f) {
      FireMoveBegin(false, character, target);
      return;
    }

    // Moving drops the current target and keeps it as the previous one for the mark handlers.
    if (character.CurrentTarget != null) {
      character.PreviousTarget = character.CurrentTarget;
      character.PreviousTargetBehaviour = character.CurrentTargetBehaviour;
      character.CurrentTarget = null;
      character.CurrentTargetBehaviour = null;
    }

    character.CurrentStatus = CharacterStatus.Moving;
    character.CurrentAttackingPosition = AttackArea.None;
    FireMoveBegin(true, character, target);
  }

  /// <summary>
  /// Sets the attack target of a character.
  /// </summary>
  public virtual void BeginAttack(CharacterBehaviour character, CharacterBehaviour target) {
    // Same target is skipped for attackers only; healers may choose the same ally again.
    if (character.CurrentTargetBehaviour == target && !character.IsHealer) {
      return;
    }

    if (character.CurrentTarget != null) {
      character.PreviousTarget = character.CurrentTarget;
      character.PreviousTargetBehaviour = character.CurrentTargetBehaviour;
    }

    character.CurrentTargetBehaviour = target;
    character.CurrentTarget = target.CharacterTransform;
    character.CurrentAttackingPosition = AttackArea.None;
    // The target must not be null: its transform is read just above.
    character.AttackControl(false);
  }

  #endregion

  #region Pvp Countdown

  public void PvpCountdownGo() {
    LT.GameController.PvpCounter.Add(Loc.OnlineBattle_GO_, Color.red, 0f);
  }

  /// <summary>
  /// Shows 3, 2, 1 countdown before the duel.
  /// </summary>
  public IEnumerator PvpCountdown() {
    // Enables input, then shows 3, 2, 1 one second apart.
    IsCursorEventsEnabled = true;
    for (int i = 3; i >= 1; i--) {
      LT.GameController.PvpCounter.Add(i.ToString(CultureInfo.InvariantCulture), Color.red, 0f);
      yield return new WaitForSeconds(1f);
    }
  }

  #endregion
}

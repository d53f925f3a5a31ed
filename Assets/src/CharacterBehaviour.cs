/*
 * Runs one battle character, either a hero or an AI enemy, as a status machine. Assigning
 * CurrentStatus records the previous status, stamps CurrentStatusStartedOn and runs
 * CharacterStatusChanged, which picks the skeleton clip, its playback speed and the attack sound.
 * The per-status methods (Standing, Moving, Chasing, Attacking, Bored) measure elapsed time from
 * that stamp, so each call advances the status by one tick. Melee characters close in on a target
 * through six attack slots placed around it, and move to another slot when a slot is crowded.
 * Health changes go through IncreaseHealth and DecreaseHealth, and Die removes the character from
 * play and hands the visual end to coroutines. ResetVariables and ResetStats prepare a reused
 * instance and have to run before the status methods, because they set the clip names, flags,
 * MovementTime and combat stats those methods read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GamePlay;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using static LegendaryLibrary.Models.General.CharacterData.Enemy;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.MapData.Tasks;
using UnityEngine;

/// <summary>
/// Some branches cast this to BossBehaviour or MonkBehaviour, so those subclasses share this state
/// machine and extend it through the virtual methods.
/// </summary>
public class CharacterBehaviour : MonoBehaviour {
    /// <summary>
    /// Start delay in seconds for the attack sound. The Attacking case sets it by character type.
    /// It keeps its value between attacks, so a type with no case, or a boss that matches no pair,
    /// reuses the previous delay.
    /// </summary>
    private float _attackAudioDelayAmount;
    /// <summary>
    /// Unit direction of the last step taken in Moving. It is kept after arrival so the PvP crowd
    /// check can move the goal 80 units along or against the approach.
    /// </summary>
    private Vector2 _movementNormal;
    /// <summary>
    /// Backing field of UsingSkill. The property setter also shows or hides the boss pause button.
    /// </summary>
    private bool _usingSkill;

    /// <summary>
    /// Factor on the attack clip speed in the Attacking case. Doubled, it becomes the
    /// DamageDeductionTimeMultipler set in Awake.
    /// </summary>
    private const float AttackSpeedMultiplier = 1f;
    /// <summary>
    /// Reference speed. CurrentMovementSpeed is divided by it to get the walk clip time scale in
    /// the Moving and Chasing cases.
    /// </summary>
    private const float MovementSpeedMultiplier = 153.3f;

    /// <summary>
    /// Cache behind LT. Standing reads this field directly, not through the property.
    /// </summary>
    private LegendaryTeam _lt;
    private CharacterStatus _currentStatus;
    /// <summary>
    /// Length in seconds of one attack cycle. It is written only through the AttackWaitingTime
    /// property, so DamageDeductionTime stays in step with it.
    /// </summary>
    private float _attackWaitingTime;
    /// <summary>
    /// Divisor that turns the cycle length into the moment the hit lands.
    /// </summary>
    private float _damageDeductionTimeMultipler;
    private float _currentAttackSpeed;
    /// <summary>
    /// Time.time of the last hurt flash. PlayTakeDamageAnimation ignores calls that come within
    /// _takeDamageAnimEpsilon of it.
    /// </summary>
    private float _lastTakeDamageStartedOn;

    /// <summary>
    /// Key into LT.Enemies for AI characters. The attack audio table, Die and the kill counter use
    /// it to read the enemy's race and class.
    /// </summary>
    public int CharacterId;
    /// <summary>
    /// Scan radius used by CheckClosest for characters outside MyTeam. MyTeam members use the
    /// radius passed in as an argument.
    /// </summary>
    public float RadiusForAttack;
    public UISprite Shadow;
    public UISprite Selection;
    /// <summary>
    /// Main skeleton. Track 1 holds the stand, walk, attack, bored and die clips, and the hurt clip
    /// goes on track 2 or 0 so it can layer over them.
    /// </summary>
    public SkeletonAnimation SpineAnimation;
    /// <summary>
    /// Marker effect that Die hides for player characters.
    /// </summary>
    public SkeletonAnimation MarkEffect;
    /// <summary>
    /// Extra effect that CharacterStatusChanged hides on every status change and shows again only
    /// in the Bored case.
    /// </summary>
    public SkeletonAnimation BoredAnimation;
    public HealthBarScript HealthScript;
    /// <summary>
    /// Switches to enemy behaviour: base stats scaled by level, recycling on disable and after
    /// death, random hero selection when idle, and no auto-targeting scan.
    /// </summary>
    public bool IsAI;
    /// <summary>
    /// Excludes the character from the CheckClosest scan, whether or not IsAI is set.
    /// </summary>
    public bool IsAiCommanderCharacter;
    public bool IsBoss;
    public bool IsHealer;
    /// <summary>
    /// Ranged characters skip the slot system. They aim at the target's own position,
    /// FindPossibleAttackArea returns Ranged for them, and range alone decides when they attack.
    /// </summary>
    public bool IsThrower;
    /// <summary>
    /// Bone the projectile leaves from. Its local x is mirrored whenever the sprite is turned 180
    /// degrees.
    /// </summary>
    public Transform ThrowingBoneTransform;
    /// <summary>
    /// Direction the sprite faces at zero rotation. ArrangeCharacterRotation needs it to know which
    /// rotation turns the sprite toward a target.
    /// </summary>
    public CharacterStartRotation StartRotation;
    /// <summary>
    /// When set, ResetVariables skips reading the walk clip duration and resetting the skeleton
    /// color, so MovementTime keeps whatever value it had.
    /// </summary>
    public bool LoadWithoutSpine;
    /// <summary>
    /// Plays the attack sound for non-boss characters and for Stand-type characters.
    /// </summary>
    public AudioSource AudioSource;
    public AudioSource SkillAudioSource;
    /// <summary>
    /// Plays the attack sound for bosses. Awake adds one when none is assigned.
    /// </summary>
    public AudioSource AudioSource2;
    /// <summary>
    /// Default attack sound. When AttackClip2 is also set, non-boss attacks choose between the two
    /// at random.
    /// </summary>
    public AudioClip AttackClip;
    public AudioClip AttackClip2;
    public UILabel CharacterInfoLabel;
    public Transform CharacterLevel;
    public UISprite LevelSprite;
    /// <summary>
    /// Speed factor over one walk cycle, sampled by Moving at time / MovementTime. The default
    /// curve is flat at 1, which gives constant speed.
    /// </summary>
    public AnimationCurve MovementSpeed = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
    /// <summary>
    /// Extra divisor on the attack clip speed. A larger value plays the attack clip more slowly for
    /// the same attack speed.
    /// </summary>
    public float SpineAnimScale = 1.8f;

    /// <summary>
    /// Minimum gap in seconds between two hurt flashes.
    /// </summary>
    private float _takeDamageAnimEpsilon = 0.5f;
    private float _maxTakeDamageMovement = 0.06f;

    /// <summary>
    /// Raised at the end of WaitDieAnimation after the object is deactivated. It is not raised when
    /// the reincarnation skill takes over.
    /// </summary>
    public event Action<CharacterBehaviour> DieAnimationCompleted;

    /// <summary>
    /// The first read falls back to the LegendaryTeam singleton. A value assigned here replaces
    /// that value.
    /// </summary>
    public LegendaryTeam LT {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
        set { _lt = value; }
    }

    /// <summary>
    /// For AI characters, ResetStats turns the level into DifficultyConstant.
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// Set only for AI characters in ResetStats. PlayTakeDamageAnimation uses it to rebuild a
    /// Commander's maximum HP.
    /// </summary>
    public float DifficultyConstant { get; set; }
    public bool IsRecycled { get; set; }
    public bool IsTargetable { get; set; }
    public bool IsTargetableByTouch { get; set; }
    /// <summary>
    /// Scales incoming damage in DecreaseHealth before the Warlock self-damage limit is applied.
    /// ResetVariables sets it back to 1.
    /// </summary>
    public float TakeDamageMultipler { get; set; }
    /// <summary>
    /// Scales the damage rolled in CalculateDamage. ResetVariables sets it back to 1.
    /// </summary>
    public float AttackMultipler { get; set; }
    /// <summary>
    /// Scales a heal in IncreaseHealth before the heal is capped at maximum HP.
    /// </summary>
    public float TakeHealMultipler { get; set; }
    /// <summary>
    /// Transform of the target. The code sets and clears it together with CurrentTargetBehaviour,
    /// and most paths test both for null.
    /// </summary>
    public Transform CurrentTarget { get; set; }
    public Transform PreviousTarget { get; set; }
    public int TargetFinishingPosition { get; set; }
    public int CurrentPlaceOnHeroesOnParty { get; set; }
    /// <summary>
    /// Goal that Moving walks toward. Chasing overwrites it on every call with the current slot
    /// position.
    /// </summary>
    public Vector2 CharacterMovementTarget { get; set; }
    /// <summary>
    /// Slot this character uses around its target. None means ArrangeTargetVector picks one on its
    /// next call, and Die sets None on every character that was attacking the dead one.
    /// </summary>
    public AttackArea CurrentAttackingPosition { get; set; }
    public CharacterBehaviour CurrentTargetBehaviour { get; set; }
    public CharacterBehaviour PreviousTargetBehaviour { get; set; }
    public CharacterBehaviour DamageDealer { get; set; }
    /// <summary>
    /// Midpoint of the damage range, set at the end of ResetStats.
    /// </summary>
    public float AverageAttack { get; set; }

    /// <summary>
    /// Every assignment runs CharacterStatusChanged. Some cases in that handler assign a status
    /// again (a Chasing or Attacking status without a target falls back to Standing), so the
    /// handler can run nested inside itself.
    /// </summary>
    public CharacterStatus CurrentStatus {
        get { return _currentStatus; }
        set {
            // PreviousStatus is captured before the change. Assigning the same status again still
            // runs the handler and restarts CurrentStatusStartedOn.
            PreviousStatus = _currentStatus;
            _currentStatus = value;
            CharacterStatusChanged();
        }
    }

    /// <summary>
    /// Status held before the most recent assignment to CurrentStatus.
    /// </summary>
    public CharacterStatus PreviousStatus { get; set; }
    /// <summary>
    /// Time.time when the current status began. Attacking and Standing measure elapsed time from
    /// it, and Moving pushes it forward during a time stop and after each walk cycle.
    /// </summary>
    public float CurrentStatusStartedOn { get; set; }
    /// <summary>
    /// Hero record that supplies final stats and spent skill points. IncreaseHealth refuses any
    /// heal while it is null.
    /// </summary>
    public Hero HeroInfos { get; set; }
    /// <summary>
    /// Base character data: the type that selects sounds and special rules, and the base stats used
    /// for AI characters.
    /// </summary>
    public Character Character { get; set; }
    /// <summary>
    /// Transform cached in Awake and used for all position reads and writes.
    /// </summary>
    public Transform CharacterTransform { get; private set; }
    /// <summary>
    /// Skills keyed by id, created empty in Awake. SkillToBeUsed and the reincarnation check index
    /// into it directly.
    /// </summary>
    public Dictionary<int, LegendarySkill> Skills { get; set; }
    public Color OldColor { get; set; }
    /// <summary>
    /// Alpha that ResetVariables gives back to the shadow. The death fade lowers the shadow from
    /// this value.
    /// </summary>
    public float ShadowAlphaMultipler { get; set; }
    /// <summary>
    /// Unflipped local position of the throwing bone, captured in Awake. Mirrored positions are
    /// always built from this copy, so repeated flips do not accumulate.
    /// </summary>
    public Vector3 ThrowingBonePosition { get; set; }
    public int CharacterTeam { get; set; }
    public Vector3 HudTextScale { get; set; }
    public bool IsCharacterBeingAttacked { get; set; }
    public bool IsSummoned { get; set; }
    public bool IsAttackDone { get; set; }
    /// <summary>
    /// One-hit guard for the current attack cycle. The Attacking case clears it, and Attacking sets
    /// it when the hit lands.
    /// </summary>
    public bool IsDamageDeducted { get; set; }
    /// <summary>
    /// While false, DecreaseHealth and PlayTakeDamageAnimation do nothing. Die clears it, and
    /// WaitDieAnimation sets it again before deactivating.
    /// </summary>
    public bool IsTakeDamageActive { get; set; }
    public bool IsChaseOperationsWorking { get; set; }
    /// <summary>
    /// When false, Moving does nothing, and the Moving and Chasing cases set no walk clip.
    /// </summary>
    public bool CanMove { get; set; }
    /// <summary>
    /// CheckClosest requires it before it scans for targets.
    /// </summary>
    public bool CanChase { get; set; }

    /// <summary>
    /// While true, it blocks the hit in Attacking, the stand clip, the boredom timer, the
    /// auto-target scan and retaliation in DecreaseHealth.
    /// </summary>
    public bool UsingSkill {
        get { return _usingSkill; }
        set {
            _usingSkill = value;

            if (IsBoss) {
                // The pause button is hidden while a boss uses a skill. Afterwards it only
                // reappears once the tutorial is past StartBatte.
                if (_usingSkill)
                    LT.GameController.PauseButtonTransform.gameObject.SetActive(false);
                else
                    LT.GameController.PauseButtonTransform.gameObject.SetActive(
                        LT.CurrentTutorialStep > TutorialSteps.StartBatte);
            }
        }
    }

    public bool CanUseSkill { get; set; }
    /// <summary>
    /// AutomaticAttack returns at once while this is false.
    /// </summary>
    public bool CanChooseTarget { get; set; }

    /// <summary>
    /// Attacking calls OnAttackCompleted once the time spent in the status passes this value.
    /// </summary>
    public float AttackWaitingTime {
        get { return _attackWaitingTime; }
        set {
            _attackWaitingTime = value;
            // The damage moment is derived from the attack cycle. With the multiplier of 2 set in
            // Awake, an attack speed of 1.6 lands the hit at 0.8 s into the 1.6 s cycle.
            DamageDeductionTime = _attackWaitingTime/DamageDeductionTimeMultipler;
        }
    }

    /// <summary>
    /// Moment within the attack cycle at which Attacking applies damage.
    /// </summary>
    public float DamageDeductionTime { get; set; }

    /// <summary>
    /// Awake sets it before any stats are loaded. After that, CurrentAttackSpeed changes the cycle
    /// and this divisor keeps the hit at the same fraction of it.
    /// </summary>
    public float DamageDeductionTimeMultipler {
        get { return _damageDeductionTimeMultipler; }
        set {
            _damageDeductionTimeMultipler = value;
            // Assigning the property to itself reruns its setter, so DamageDeductionTime is
            // recomputed with the new divisor.
            AttackWaitingTime = AttackWaitingTime;
        }
    }

    public float Experience { get; set; }
    /// <summary>
    /// Damage of the last hit rolled by CalculateDamage. Attack passes it to the target.
    /// </summary>
    public float AttackPower { get; set; }
    /// <summary>
    /// Sent to the damage roll as an integer when this character is the target. IncreaseArmor and
    /// DecreaseArmor change it with no floor or cap.
    /// </summary>
    public float CurrentArmor { get; set; }
    public float CurrentAggro { get; set; }
    /// <summary>
    /// DecreaseHealth does not clamp it at zero or call Die, so it can go negative.
    /// </summary>
    public float CurrentHealth { get; set; }

    /// <summary>
    /// Lower bound of the damage range. Like the upper bound, it is truncated to an integer for the
    /// roll, so 10.7 counts as 10.
    /// </summary>
    public float CurrentMinDamage { get; set; }
    public float CurrentMaxDamage { get; set; }

    public float CurrentAttackRange { get; set; }

    /// <summary>
    /// Besides the cycle length, this value sets the attack clip's playback speed in the Attacking
    /// case.
    /// </summary>
    public float CurrentAttackSpeed {
        get { return _currentAttackSpeed; }
        set {
            _currentAttackSpeed = value;
            // The attack speed value is used directly as the attack cycle length in seconds.
            // Attacking compares elapsed status time against AttackWaitingTime.
            AttackWaitingTime = CurrentAttackSpeed;
        }
    }

    public int PreviousLevel { get; set; }
    /// <summary>
    /// Units per second before the speed curve factor and the fixed factor of 1.1 in Moving.
    /// </summary>
    public float CurrentMovementSpeed { get; set; }
    /// <summary>
    /// Set by CalculateDamage and sent with AttackPower to the target's DecreaseHealth.
    /// </summary>
    public DamageTypes LastDamageType { get; set; }
    public float MovementSpeedBeforeSlowMotion { get; set; }
    /// <summary>
    /// ResetVariables sets this and the other clip names to their defaults. Subclasses can change
    /// them to play other clips.
    /// </summary>
    public string WalkAnimation { get; set; }
    public string StandAnimation { get; set; }
    public string BoredAnimationString { get; set; }
    public string AttackAnimation { get; set; }
    public string TakeDamageAnimation { get; set; }
    /// <summary>
    /// Zero means no pending skill. Any other value turns the Attacking case, and in PvP the ranged
    /// Chasing case, into Skills[id].SkillStart.
    /// </summary>
    public int SkillToBeUsed { get; set; }
    /// <summary>
    /// Together with a pending skill in PvP modes, it makes the Chasing case start the skill at
    /// once, without walking.
    /// </summary>
    public bool IsSkillRequireRange { get; set; }
    /// <summary>
    /// Period of the MovementSpeed curve. ResetVariables sets it to the length of the walk clip.
    /// </summary>
    public float MovementTime { get; set; }
    public float ChaseWaitTime { get; set; }

    /// <summary>
    /// Runs before any status method. It caches the transform and sets the shadow alpha, the damage
    /// divisor and an empty skill table. The divisor assignment also recomputes DamageDeductionTime
    /// from the AttackWaitingTime held at that moment.
    /// </summary>
    protected virtual void Awake() {
        IsRecycled = false;
        CharacterTransform = transform;
        // The shadow alpha is 158/255, about 0.62.
        ShadowAlphaMultipler = 158f / 255f;
        DamageDeductionTimeMultipler = AttackSpeedMultiplier * 2;
        Skills = new Dictionary<int, LegendarySkill>();
        // Bosses play attack sounds on this source, so one is created when none is assigned.
        if (AudioSource2 == null) {
            AudioSource2 = gameObject.AddComponent<AudioSource>();
        }

        // Captures the bone's unflipped position once, as the reference that the Skill and
        // Attacking cases mirror.
        if (ThrowingBoneTransform != null) {
            ThrowingBonePosition = ThrowingBoneTransform.localPosition;
        }
    }

    protected virtual void Start() { }

    /// <summary>
    /// Applies the current sound status and volume right away as well as subscribing, because no
    /// change event may follow after the character is enabled. Only player characters listen for
    /// stage task progress.
    /// </summary>
    protected virtual void OnEnable() {
        LT.SoundStatusChanged += SoundStatusChanged;
        InitializeSoundStatus(LT.SoundStatus);
        InitializeSoundVolume(LT.SoundVolume);

        if (!IsAI) {
            StageTaskController.TaskProgressIsDone += StageTaskController_TaskProgressIsDone;
        }
    }

    /// <summary>
    /// Undoes the subscriptions made in OnEnable. For AI characters it also hands the instance to
    /// RecycleEnemy.
    /// </summary>
    protected virtual void OnDisable() {
        LT.SoundStatusChanged -= SoundStatusChanged;

        if (IsAI) {
            // Disabling an AI character hands it back to the enemy recycler.
            LT.GameController.RecycleEnemy(this);
        } else {
            StageTaskController.TaskProgressIsDone -= StageTaskController_TaskProgressIsDone;
        }
    }

    /// <summary>
    /// Shows kill-task progress above this hero when the task names this hero's character type.
    /// </summary>
    private void StageTaskController_TaskProgressIsDone(StageTaskController.TaskProgress taskProgress) {
        // Only progress for this hero's own kill task shows a message.
        if (taskProgress.Task.TaskType == TaskTypes.KillXEnemiesWithYHero &&
            ((KillXEnemiesWithYHeroTask) taskProgress.Task).Hero == Character.CharacterType) {
            // The notification is filled with the current progress and the task's target value.
            HealthScript.HudText.ShowMessage(
                string.Format(Loc.StageTask_Notification_EnemiesKilled, taskProgress.Progress,
                    taskProgress.Task.Value),
                new Color32(27, 220, 248, 255), HUDText.EntryTypes.Message);
        }
    }

    /// <summary>
    /// Applies the side effects of entering _currentStatus: timestamp, clip, playback speed,
    /// effects and sounds. Some cases assign CurrentStatus again, which re-enters this method
    /// before the outer call returns.
    /// </summary>
    private void CharacterStatusChanged() {
        CurrentStatusStartedOn = Time.time;
        // The time scale is reset on every status change because the cases below multiply it with
        // *=. Without the reset the factors would compound from one status to the next.
        SpineAnimation.timeScale = 1f;
        // The bored effect is hidden on every status change, and only the Bored case shows it
        // again.
        if (BoredAnimation != null) {
            BoredAnimation.gameObject.SetActive(false);
        }

        switch (_currentStatus) {
            case CharacterStatus.Standing:
                // An idle AI character drops a dead target and, once the tutorial is past
                // BattleStarted, picks a new random hero.
                if (IsAI && LT.GameController.MyTeam.Count > 0) {
                    // A dead target is cleared first, so the null test below can pick a new one.
                    if (CurrentTargetBehaviour != null &&
                        CurrentTargetBehaviour.CurrentStatus == CharacterStatus.Dead) {
                        CurrentTarget = null;
                        CurrentTargetBehaviour = null;
                    }

                    if (LT.CurrentTutorialStep > TutorialSteps.BattleStarted && CurrentTarget == null) {
                        AutomaticAttack();
                    }
                }
                else {
                    // Keeps the last target so that a healer can resume on it in OnMoveCompleted.
                    PreviousTarget = CurrentTarget;
                    PreviousTargetBehaviour = CurrentTargetBehaviour;
                    // AI characters also take this branch when MyTeam is empty, so they too drop
                    // their target and play the stand clip.
                    CurrentTarget = null;
                    CurrentTargetBehaviour = null;
                    // During a skill, track 1 is left as it is, so the stand clip does not replace
                    // the animation in progress.
                    if (!UsingSkill) {
                        SpineAnimation.state.SetAnimation(1, StandAnimation, true);
                    }
                }
                break;

            // With CanMove false, the status still becomes Moving, but no walk clip starts and the
            // time scale stays at 1.
            case CharacterStatus.Moving:
                if (!CanMove) {
                    return;
                }
                // Walk playback tracks movement speed. At 153.3 units/s the time scale is 1.1, and
                // at 306.6 it is 2.2.
                SpineAnimation.timeScale *= CurrentMovementSpeed / MovementSpeedMultiplier * 1.1f;
                SpineAnimation.state.SetAnimation(1, WalkAnimation, true);
                break;

            case CharacterStatus.Chasing:
                // Assigning Standing here runs the handler again for Standing. The outer call then
                // falls through to break.
                if (CurrentTargetBehaviour == null || CurrentTarget == null) {
                    CurrentStatus = CharacterStatus.Standing;
                }
                else if (SkillToBeUsed != 0 && LT.Game.CurrentBattleMode >= BattleModes.OnlinePvP &&
                         IsSkillRequireRange) {
                    // In PvP modes, a pending skill that needs range starts from the chase at
                    // once, facing the target, without walking closer.
                    ArrangeCharacterRotation(CurrentTarget.localPosition);
                    Skills[SkillToBeUsed].SkillStart(CurrentTargetBehaviour);
                }
                else {
                    // The bones go back to their setup pose before the walk clip starts, so a
                    // half-played attack or hurt pose is not carried into the walk.
                    SpineAnimation.skeleton.SetBonesToSetupPose();
                    if (!CanMove) return;
                    SpineAnimation.timeScale *= CurrentMovementSpeed/MovementSpeedMultiplier * 1.1f;
                    SpineAnimation.state.SetAnimation(1, WalkAnimation, true);
                }
                break;

            case CharacterStatus.Defending:
                break;

            // Entering the Skill status only adjusts the throwing bone to the current facing. The
            // skill itself runs elsewhere.
            case CharacterStatus.Skill:
                if (ThrowingBoneTransform != null) {
                    // A y component above 0 means the sprite is flipped by 180 degrees about Y.
                    // The throwing bone's x is mirrored to match.
                    if (SpineAnimation.transform.rotation.y > 0) {
                        ThrowingBoneTransform.localPosition = new Vector3(-ThrowingBonePosition.x,
                            ThrowingBonePosition.y, ThrowingBonePosition.z);
                    }
                    else {
                        ThrowingBoneTransform.localPosition = ThrowingBonePosition;
                    }
                }
                break;

            // FireBeginAttackCompleted is raised before the target check, so it also fires when
            // the attack falls back to Standing.
            case CharacterStatus.Attacking:
                LT.GameController.FireBeginAttackCompleted(this);

                if (CurrentTargetBehaviour == null || CurrentTarget == null) {
                    CurrentStatus = CharacterStatus.Standing;
                    return;
                }

                // Clears the one-hit guard so that Attacking applies damage once in the new cycle.
                IsDamageDeducted = false;
                ArrangeCharacterRotation(CurrentTarget.localPosition);

                // A pending skill replaces the normal attack. No attack clip, sound or throwing
                // bone change happens on this path.
                if (SkillToBeUsed != 0) {
                    Skills[SkillToBeUsed].SkillStart(CurrentTargetBehaviour);
                    return;
                }
                // The bone is mirrored after ArrangeCharacterRotation above has turned the sprite,
                // so it matches the new facing.
                if (ThrowingBoneTransform != null) {
                    if (SpineAnimation.transform.rotation.y > 0) {
                        ThrowingBoneTransform.localPosition = new Vector3(-ThrowingBonePosition.x,
                            ThrowingBonePosition.y, ThrowingBonePosition.z);
                    }
                    else {
                        ThrowingBoneTransform.localPosition = ThrowingBonePosition;
                    }
                }

                // Scales the attack clip by speed / (clip duration * SpineAnimScale). For example,
                // speed 1.2, duration 0.5 and scale 1.8 give 1.2 / 0.9, about 1.33.
                SpineAnimation.timeScale *= CurrentAttackSpeed /
                                            (SpineAnimation.skeleton.data.FindAnimation("Attack").Duration *
                                             SpineAnimScale) * AttackSpeedMultiplier;
                // Not looped. AttackControl starts each new cycle by assigning Attacking again,
                // which comes back through this case.
                SpineAnimation.state.SetAnimation(1, AttackAnimation, false);

                #region Attack Audio

                // Stand-type characters skip the delay table. They play AttackClip on AudioSource
                // further down, with no delay and different PlayAudio flags.
                if (Character.CharacterType != CharacterTypes.Stand) {
                    if (!IsBoss) {
                        // Delays are in seconds per character type. Types without a case keep the
                        // delay from the previous attack.
                        switch (Character.CharacterType) {
                            case CharacterTypes.Warrior:
                            case CharacterTypes.Darkwitch:
                                _attackAudioDelayAmount = 0f;
                                break;
                            case CharacterTypes.Hunter:
                                _attackAudioDelayAmount = 0.2f;
                                break;
                            case CharacterTypes.Priest:
                                _attackAudioDelayAmount = 0.5f;
                                break;
                            case CharacterTypes.Druid:
                                _attackAudioDelayAmount = 0.55f;
                                break;
                            case CharacterTypes.Paladin:
                                _attackAudioDelayAmount = 0.6f;
                                break;
                            // Commanders start at 0.5 s, and the enemy record's race and class can
                            // change that. A Human Archer gets 1.5 s and an Orc Warrior 0.55 s.
                            case CharacterTypes.Commander:
                                _attackAudioDelayAmount = 0.5f;
                                if (LT.Enemies[CharacterId].Race == AIRaces.Human) {
                                    switch (LT.Enemies[CharacterId].Class) {
                                        case AIClasses.Archer:
                                            _attackAudioDelayAmount = 1.5f;
                                            break;
                                        case AIClasses.Mage:
                                            _attackAudioDelayAmount = 0.6f;
                                            break;
                                        case AIClasses.Priest:
                                            _attackAudioDelayAmount = 0.55f;
                                            break;
                                    }
                                }
                                else if (LT.Enemies[CharacterId].Race == AIRaces.Orc) {
                                    if (LT.Enemies[CharacterId].Class == AIClasses.Warrior) {
                                        _attackAudioDelayAmount = 0.55f;
                                    }
                                }
                                else if (LT.Enemies[CharacterId].Race == AIRaces.Undead) {
                                    if (LT.Enemies[CharacterId].Class == AIClasses.Warrior) {
                                        _attackAudioDelayAmount = 0.55f;
                                    }
                                }
                                break;
                        }

                        // A draw of 1 picks AttackClip. Any other draw picks AttackClip2.
                        if (AttackClip2 != null) {
                            int random = RandomNumberGenerator.Instance.Random(1, 3);

                            if (random == 1) {
                                LegendaryTeamUtils.PlayAudio(AudioSource, AttackClip, true, false,
                                    _attackAudioDelayAmount);
                            }
                            else {
                                LegendaryTeamUtils.PlayAudio(AudioSource, AttackClip2, true, false,
                                    _attackAudioDelayAmount);
                            }
                        }
                        else {
                            LegendaryTeamUtils.PlayAudio(AudioSource, AttackClip, true, false, _attackAudioDelayAmount);
                        }
                    }
                    else {
                        // Bosses play on AudioSource2. Once IsBossTransformed is set, the clip
                        // changes to AttackClipAfterTransform.
                        if (!(this as BossBehaviour).IsBossTransformed) {
                            // Only the listed race and class pairs get a new delay. Any other boss
                            // keeps the delay from its previous attack.
                            if (Character.CharacterType == CharacterTypes.Commander) {
                                if (LT.Enemies[CharacterId].Race == AIRaces.Human &&
                                    LT.Enemies[CharacterId].Class == AIClasses.Commander) {
                                    _attackAudioDelayAmount = 0.5f;
                                }
                                else if (LT.Enemies[CharacterId].Race == AIRaces.Undead &&
                                         LT.Enemies[CharacterId].Class == AIClasses.Commander) {
                                    _attackAudioDelayAmount = 0.5f;
                                }
                                else if (LT.Enemies[CharacterId].Race == AIRaces.Elves &&
                                         LT.Enemies[CharacterId].Class == AIClasses.Commander) {
                                    _attackAudioDelayAmount = 0.5f;
                                }
                            }

                            LegendaryTeamUtils.PlayAudio(AudioSource2, AttackClip, true, false, _attackAudioDelayAmount);
                        }
                        else {
                            // After the transform, an Orc Commander boss gets no delay, while
                            // Human and Undead Commander bosses get 0.5 s.
                            if (Character.CharacterType == CharacterTypes.Commander) {
                                if (LT.Enemies[CharacterId].Race == AIRaces.Human &&
                                    LT.Enemies[CharacterId].Class == AIClasses.Commander) {
                                    _attackAudioDelayAmount = 0.5f;
                                }
                                else if (LT.Enemies[CharacterId].Race == AIRaces.Undead &&
                                         LT.Enemies[CharacterId].Class == AIClasses.Commander) {
                                    _attackAudioDelayAmount = 0.5f;
                                }
                                else if (LT.Enemies[CharacterId].Race == AIRaces.Orc &&
                                         LT.Enemies[CharacterId].Class == AIClasses.Commander) {
                                    _attackAudioDelayAmount = 0f;
                                }
                            }

                            LegendaryTeamUtils.PlayAudio(AudioSource2, (this as BossBehaviour).AttackClipAfterTransform,
                                true, false, _attackAudioDelayAmount);
                        }
                    }
                }

                // Stand-type characters always play AttackClip on AudioSource at once, whatever
                // their boss flag.
                if (Character.CharacterType == CharacterTypes.Stand) {
                    LegendaryTeamUtils.PlayAudio(AudioSource, AttackClip, false, false, 0f);
                }

                #endregion

                break;

            // For non-summoned characters this stops every coroutine on this behaviour. Die starts
            // its own coroutines after this status change.
            case CharacterStatus.Dead:
                // Summoned characters skip StopAllCoroutines on death.
                if (IsSummoned) return;
                StopAllCoroutines();
                break;
            // Summoned characters do not play the bored clip. The bored effect stays hidden
            // because it was switched off above.
            case CharacterStatus.Bored:
                if (IsSummoned) return;
                SpineAnimation.state.SetAnimation(1, BoredAnimationString, true);
                if (BoredAnimation != null) {
                    BoredAnimation.gameObject.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Faces the sprite toward targetPosition by rotating it 0 or 180 degrees about Y, depending on
    /// StartRotation. For a left-facing character, a target 40 units to the right gives x = 40 and
    /// a 180-degree turn. A difference of exactly zero leaves the facing as it is.
    /// </summary>
    public void ArrangeCharacterRotation(Vector2 targetPosition) {
        if (SpineAnimation == null || SpineAnimation.transform == null) return;

        // Only the horizontal offset matters, so a target straight above or below does not turn
        // the sprite.
        float x = targetPosition.x - transform.localPosition.x;

        switch (StartRotation) {
            case CharacterStartRotation.Left:
                if (x > 0) {
                    SpineAnimation.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                }
                else if (x < 0) {
                    SpineAnimation.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                break;

            case CharacterStartRotation.Right:
                if (x > 0) {
                    SpineAnimation.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else if (x < 0) {
                    SpineAnimation.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                }
                break;
        }
    }

    /// <summary>
    /// Returns the point to walk to while chasing, always passed through ArrangeBorders to keep it
    /// inside the arena. Center slots lie distance units to the side of the target. Top and bottom
    /// slots lie 0.7 × distance across and 0.35 × distance up or down. With distance 100 and the
    /// target at (0, 0), RightTop is (70, 35). Both CurrentTarget and CurrentTargetBehaviour must
    /// be set for melee characters.
    /// </summary>
    public Vector2 ArrangeTargetVector() {
        // Throwers aim straight at the target's position. Chasing stops them once the elliptical
        // distance is within their attack range.
        if (IsThrower) return LT.GameController.ArrangeBorders(CurrentTarget.localPosition);
        // A slot is picked only when none is stored. It then stays until AttackControl,
        // FindNextPossibleAttackArea or Die changes it.
        if (CurrentAttackingPosition == AttackArea.None) {
            CurrentAttackingPosition = FindPossibleAttackArea();
        }

        // The standoff distance is the target's attack range, unless the target is a thrower, in
        // which case this character's own range is used.
        float distance = CurrentTargetBehaviour.IsThrower
            ? CurrentAttackRange
            : CurrentTargetBehaviour.CurrentAttackRange;
        switch (CurrentAttackingPosition) {
            case AttackArea.RightCenter:
                return
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance,
                        CurrentTarget.localPosition.y));
            case AttackArea.RightTop:
                return
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance * .7f,
                        CurrentTarget.localPosition.y + (distance * .35f)));
            case AttackArea.RightBottom:
                return
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance * .7f,
                        CurrentTarget.localPosition.y - (distance * .35f)));
            case AttackArea.LeftCenter:
                return
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x - distance,
                        CurrentTarget.localPosition.y));
            case AttackArea.LeftTop:
                return
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x - distance * .7f,
                        CurrentTarget.localPosition.y + (distance * .35f)));
            case AttackArea.LeftBottom:
                return
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x - distance * .7f,
                        CurrentTarget.localPosition.y - (distance * .35f)));
            default:
                // Without an attack slot, this character approaches from whichever side it is
                // already on, using its own attack range.
                if (CharacterTransform.localPosition.x > CurrentTarget.localPosition.x) {
                    Vector2 newPosition =
                        new Vector2(CurrentTarget.localPosition.x + CurrentAttackRange,
                            CurrentTarget.localPosition.y);
                    newPosition = LT.GameController.ArrangeBorders(newPosition);
                    return newPosition;
                }
                return
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x - CurrentAttackRange,
                        CurrentTarget.localPosition.y));
        }
    }

    /// <summary>
    /// Picks the slot nearest to where the character stands. The sign of the x offset gives the
    /// side, and the y offset compared with AttackPositionChangeDistance gives top, center or
    /// bottom. With that distance at 20 and the character 30 above and to the left of the target,
    /// the result is LeftTop. A character level with the target in x counts as left.
    /// </summary>
    public AttackArea FindPossibleAttackArea() {
        if (IsThrower) return AttackArea.Ranged;
        if (CurrentTarget == null) return AttackArea.None;

        // Ties in x fall to the left branch below.
        if (CharacterTransform.localPosition.x > CurrentTarget.localPosition.x) {
            // Positions within AttackPositionChangeDistance vertically of the target map to the
            // center slot on that side. Positions further away map to the top or bottom slot.
            if (CharacterTransform.localPosition.y > CurrentTarget.localPosition.y + LT.GameServerConstants.AttackPositionChangeDistance)
                return AttackArea.RightTop;
            if (CharacterTransform.localPosition.y < CurrentTarget.localPosition.y - LT.GameServerConstants.AttackPositionChangeDistance)
                return AttackArea.RightBottom;
            return AttackArea.RightCenter;
        }

        if (CharacterTransform.localPosition.y > CurrentTarget.localPosition.y + LT.GameServerConstants.AttackPositionChangeDistance)
            return AttackArea.LeftTop;
        if (CharacterTransform.localPosition.y < CurrentTarget.localPosition.y - LT.GameServerConstants.AttackPositionChangeDistance)
            return AttackArea.LeftBottom;
        return AttackArea.LeftCenter;
    }

    /// <summary>
    /// Walks the slots in the cycle RightCenter, RightTop, LeftTop, LeftCenter, LeftBottom,
    /// RightBottom, testing two candidates at each step. A candidate is free when no other
    /// stationary character stands within 30 units of it. Moving and chasing characters are
    /// ignored.
    /// </summary>
    public AttackArea FindNextPossibleAttackArea(AttackArea currentArea, int step = 0) {
        // With every slot taken the walk goes round for ever until the stack overflows, which the
        // callers catch; .NET ends the process on an overflow, so once the walk has gone all the
        // way round (six steps) it throws instead.
        if (step > 6) throw new InvalidOperationException("No free attack area.");
        Vector2 newPos;
        // This standoff distance matches ArrangeTargetVector, so the points tested here are the
        // same points the character would be sent to.
        float distance = CurrentTargetBehaviour.IsThrower
            ? CurrentAttackRange
            : CurrentTargetBehaviour.CurrentAttackRange;
        switch (currentArea) {
            // Tests the point 0.7 × distance right and 0.35 × distance up, then the point 0.35 ×
            // distance down. If both are crowded, the search continues from RightTop.
            case AttackArea.RightCenter:
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance * .7f,
                        CurrentTarget.localPosition.y + (distance * .35f)));
                if (!LT.GameController.CharactersOnScreen.
                    Any(characterBehaviour =>
                        characterBehaviour != this &&
                        Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                        !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                          characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                {
                    return AttackArea.RightTop;
                }
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance * .7f,
                        CurrentTarget.localPosition.y - (distance * .35f)));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.RightBottom;
                return FindNextPossibleAttackArea(AttackArea.RightTop, step + 1);

            // Tests the point directly right of the target, then the upper point on the left side.
            // If both are crowded, the search continues from LeftTop.
            case AttackArea.RightTop:
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance,
                        CurrentTarget.localPosition.y));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.RightCenter;
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x - distance * .7f,
                        CurrentTarget.localPosition.y + (distance * .35f)));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.LeftTop;
                return FindNextPossibleAttackArea(AttackArea.LeftTop, step + 1);

            // Tests the point directly left of the target, then the upper point on the right side.
            // If both are crowded, the search continues from LeftCenter.
            case AttackArea.LeftTop:
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x - distance,
                        CurrentTarget.localPosition.y));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.LeftCenter;
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance * .7f,
                        CurrentTarget.localPosition.y + (distance * .35f)));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.RightTop;
                return FindNextPossibleAttackArea(AttackArea.LeftCenter, step + 1);

            // Tests the lower point on the left side, then the upper point on the left side. If
            // both are crowded, the search continues from LeftBottom.
            case AttackArea.LeftCenter:
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x - distance * .7f,
                        CurrentTarget.localPosition.y - (distance * .35f)));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.LeftBottom;
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x - distance * .7f,
                        CurrentTarget.localPosition.y + (distance * .35f)));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.LeftTop;
                return FindNextPossibleAttackArea(AttackArea.LeftBottom, step + 1);

            // Tests the point directly left of the target, then the lower point on the right side.
            // If both are crowded, the search continues from RightBottom.
            case AttackArea.LeftBottom:
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x - distance,
                        CurrentTarget.localPosition.y));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.LeftCenter;
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance * .7f,
                        CurrentTarget.localPosition.y - (distance * .35f)));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.RightBottom;
                return FindNextPossibleAttackArea(AttackArea.RightBottom, step + 1);

            // Tests the point directly right of the target, then the point 0.7 × distance right
            // and 0.35 × distance down. If both are crowded, the search continues from
            // RightCenter.
            case AttackArea.RightBottom:
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance,
                        CurrentTarget.localPosition.y));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.RightCenter;
                newPos =
                    LT.GameController.ArrangeBorders(new Vector2(CurrentTarget.localPosition.x + distance * .7f,
                        CurrentTarget.localPosition.y - (distance * .35f)));
                if (
                    !LT.GameController.CharactersOnScreen.
                        Any(characterBehaviour => characterBehaviour != this &&
                                                  Vector2.Distance(newPos, characterBehaviour.CharacterTransform.localPosition) < 30f &&
                                                  !(characterBehaviour.CurrentStatus == CharacterStatus.Moving ||
                                                    characterBehaviour.CurrentStatus == CharacterStatus.Chasing)))

                    return AttackArea.LeftBottom;
                return FindNextPossibleAttackArea(AttackArea.RightCenter, step + 1);

            // Ranged, None and any other value end the search with None at once.
            default:
                return AttackArea.None;
        }
    }

    /// <summary>
    /// Tints the sprite toward red for 0.15 s and back over another 0.15 s, with the strength set
    /// by the hit's share of maximum HP, then plays the hurt clip. Calls while damage intake is
    /// off, without a skeleton state, or within 0.5 s of the last flash return before anything
    /// happens, so no clip plays for them either.
    /// </summary>
    public void PlayTakeDamageAnimation(Vector3 damageDealerPosition, float damage) {
        if (!IsTakeDamageActive || SpineAnimation == null || SpineAnimation.state == null ||
            Time.time - _lastTakeDamageStartedOn < _takeDamageAnimEpsilon) {
            return;
        }

        // The 0.5 s gap is longer than the 0.3 s of the two tweens, so the previous flash has
        // finished by the time this color is captured.
        Color tempColor = SpineAnimation.color;

        float damageEffect;
        if (Character.CharacterType == CharacterTypes.Commander) {
            // Commander max HP is base HP times DifficultyConstant, matching how ResetStats builds
            // enemy health.
            damageEffect = damage / (Character.BaseCharacterStats.HitPoints * DifficultyConstant);
        }
        else {
            damageEffect = damage / HeroInfos.FinalCharacterStats.HitPoints;
        }

        // The damage fraction is clamped to [0, 0.33] and tripled to [0, 0.99] before the tangent.
        // A hit of 10% of max HP gives tan(0.3) = 0.31. Hits above about 26% give a value of 1 or
        // more, and the lerps below clamp that to full red.
        damageEffect = Mathf.Tan(Mathf.Clamp(damageEffect, 0f, 0.33f) * 3f);

        float animationDuration = 0.15f;
        // With damageEffect 0.31, the color ends the first tween 31% of the way toward red.
        LeanTween.value(gameObject, 0f, 1f, animationDuration).setOnUpdate((float value) => {
            SpineAnimation.color = Color.Lerp(tempColor, Color.red, value * damageEffect);
        }).setOnComplete((() => {
            // At value 1 this gives the same color the first tween ended on, so the return starts
            // without a jump. For damageEffect above 1, the clamped lerp holds full red until
            // value × damageEffect drops below 1.
            LeanTween.value(gameObject, 1f, 0f, animationDuration).setOnUpdate((float value) => {
                SpineAnimation.color = Color.Lerp(Color.red, tempColor, 1f - value * damageEffect);
            });
        }));

        _lastTakeDamageStartedOn = Time.time;
        // Commanders whose CharacterId is a multiple of 5 play the hurt clip on track 0. All other
        // characters play it on track 2, layered over the walk, stand and attack clips on track 1.
        SpineAnimation.state.SetAnimation(
            Character.CharacterType == CharacterTypes.Commander && Character.CharacterId % 5 == 0 ? 0 : 2,
            TakeDamageAnimation, false);
    }

    /// <summary>
    /// The bar is reset before it is shown, so it does not show a stale value.
    /// </summary>
    public void ShowHealthBar() {
        HealthScript.ResetHealthBar();
        HealthScript.gameObject.SetActive(true);
    }

    /// <summary>
    /// time is a delay in seconds. Zero or less hides the bar at once when HealthScript exists. Die
    /// passes 0.2.
    /// </summary>
    public void HideHealthBar(float time = 0) {
        if (HealthScript == null) {
            // Retries every 0.2 s until HealthScript exists. A delayed call then hides with no
            // further delay.
            LT.DoAfterGivenTime(0.2f, () => HideHealthBar());
        }
        else if (time > 0) {
            LT.DoAfterGivenTime(time, () => HideHealthBar());
        }
        else {
            HealthScript.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// AI targeting. It picks a random targetable member of MyTeam and begins attacking it unless
    /// it is already the current target. When no hero is targetable, only CurrentTarget is cleared.
    /// </summary>
    public void AutomaticAttack() {
        if (!CanChooseTarget)
            return;

        var targetableCharacters = LT.GameController.MyTeam.Where(character => character.IsTargetable).ToList();
        // The index is drawn before the count is checked, and it is used only when the list is not
        // empty.
        int index = RandomNumberGenerator.Instance.Random(0, targetableCharacters.Count);

        if (targetableCharacters.Count > 0) {
            var target = targetableCharacters[index];

            // Skipping the current target avoids restarting an attack already under way on the
            // same hero.
            if (target != null && CurrentTargetBehaviour != target) {
                LT.Game.BeginAttack(this, target);
                LT.GameController.FireTargetCharacterSelected(this, target);
            }
        }
        else {
            CurrentTarget = null;
        }
    }

    /// <summary>
    /// Rolls AttackPower for one hit. It uses the integer damage range, the target's integer armor
    /// and the critical stats, then multiplies by AttackMultipler. It also records whether the hit
    /// was critical.
    /// </summary>
    public void CalculateDamage() {
        // In Online mode no damage is rolled here, so AttackPower keeps its previous value.
        if (LT.Game.CurrentBattleMode == BattleModes.Online || CurrentTargetBehaviour == null) {
            return;
        }

        bool isCriticalAttack;

        // AI characters take critical chance and multiplier from base stats, heroes from final
        // stats.
        if (IsAI) {
            // The damage range and armor are truncated to integers before the roll.
            AttackPower = RandomNumberGenerator.Instance.CalculateDamage((int)CurrentMinDamage,
                (int)CurrentMaxDamage,
                (int)CurrentTargetBehaviour.CurrentArmor,
                out isCriticalAttack,
                (int)Character.BaseCharacterStats.CriticalChance,
                Character.BaseCharacterStats.CriticalMultipler) * AttackMultipler;
        }
        else {
            AttackPower = RandomNumberGenerator.Instance.CalculateDamage((int)CurrentMinDamage,
                (int)CurrentMaxDamage,
                (int)CurrentTargetBehaviour.CurrentArmor,
                out isCriticalAttack,
                (int)HeroInfos.FinalCharacterStats.CriticalChance,
                HeroInfos.FinalCharacterStats.CriticalMultipler) * AttackMultipler;
        }

        // Attack sends this type with AttackPower, so the HUD can show critical hits differently.
        LastDamageType = isCriticalAttack ? DamageTypes.Critical : DamageTypes.Normal;
    }

    #region Statuses

    /// <summary>
    /// Idle tick. Outside GameCycle mode it only hides a player character's bored effect. Otherwise
    /// it runs the boredom timer and scans for enemies.
    /// </summary>
    public virtual void Standing() {
        if (_lt.GameController.CurrentGameMode != GameModes.GameCycle) {
            if (BoredAnimation != null && !IsAI) {
                BoredAnimation.gameObject.SetActive(false);
            }
            return;
        }

        // A player character left standing for more than 7 s switches to Bored.
        if (Time.time - CurrentStatusStartedOn > 7 && !IsAI && !UsingSkill) {
            CurrentStatus = CharacterStatus.Bored;
        }

        // The scan runs on every call, so a standing hero starts attacking as soon as an enemy
        // enters the radius.
        CheckClosest((int)LegendaryTeam.Instance.GameController.AutoAttackRadius);
    }

    /// <summary>
    /// Moves one fixed step toward CharacterMovementTarget. The step is CurrentMovementSpeed ×
    /// fixedDeltaTime × curve factor × 1.1. With speed 100, a step of 0.02 s and factor 1, that is
    /// 2.2 units. On arrival the character snaps to the goal, and unless Chasing made the call, the
    /// move completes.
    /// </summary>
    public virtual void Moving(bool isChase = false) {
        if (!CanMove) {
            return;
        }

        // While time is stopped, the start time is pushed forward each tick so the speed curve
        // does not advance.
        if (LegendaryTeam.TimeStopped) {
            CurrentStatusStartedOn += Time.fixedDeltaTime;
        }

        float time = Time.time - CurrentStatusStartedOn;

        // Restarts the speed curve after every walk cycle, keeping time / MovementTime roughly
        // within [0, 1].
        if (time > MovementTime) {
            CurrentStatusStartedOn = Time.time;
        }

        // Sampled at the fraction of the walk cycle elapsed, so speed rises and falls in step with
        // the walk clip.
        float speedCoefficient = MovementSpeed.Evaluate(time / MovementTime);

        Vector2 localPosition = CharacterTransform.localPosition;
        Vector2 toMove = CharacterMovementTarget - localPosition;

        // A squared distance of 0.01 is a distance of 0.1 units. Anything closer snaps to the
        // goal.
        if (toMove.sqrMagnitude > 0.01f) {
            _movementNormal = toMove.normalized;
            Vector3 go = _movementNormal * (CurrentMovementSpeed * Time.fixedDeltaTime) * speedCoefficient * 1.1f;
            // Caps the step at the remaining distance so the character never overshoots the goal.
            if (go.sqrMagnitude > toMove.sqrMagnitude) {
                go = new Vector3(toMove.x, toMove.y, 0);
            }
            // The character turns toward the goal on every step, so its facing follows direction
            // changes at once.
            ArrangeCharacterRotation(CharacterMovementTarget);
            CharacterTransform.localPosition += go;
        }
        else {
            CharacterTransform.localPosition = CharacterMovementTarget;
            // Chasing checks its own completion, so arriving here during a chase does nothing
            // more.
            if (!isChase) {
                // In PvP modes, a player character that arrives within 60 units of a stationary
                // character gets a new goal 80 units back along its approach. If that spot is also
                // crowded, the goal is 80 units past the original instead. The character keeps
                // moving instead of completing.
                if (!IsAI && LT.Game.CurrentBattleMode >= BattleModes.OnlinePvP && LT.GameController.CharactersOnScreen.Any(characterBehaviour => Vector2.Distance(CharacterTransform.localPosition, characterBehaviour.CharacterTransform.localPosition) < 60f && !(characterBehaviour.CurrentStatus == CharacterStatus.Moving || characterBehaviour.CurrentStatus == CharacterStatus.Chasing))) {
                    Vector2 newTarget = CharacterMovementTarget - _movementNormal * 80f;
                    if (!LT.GameController.CharactersOnScreen.Any(characterBehaviour => Vector2.Distance(newTarget, characterBehaviour.CharacterTransform.localPosition) < 60f && !(characterBehaviour.CurrentStatus == CharacterStatus.Moving || characterBehaviour.CurrentStatus == CharacterStatus.Chasing))) {
                        CharacterMovementTarget = LT.GameController.ArrangeBorders(newTarget);
                    } else {
                        CharacterMovementTarget = LT.GameController.ArrangeBorders(CharacterMovementTarget + _movementNormal * 80f);
                    }
                } else {
                    OnMoveCompleted();
                }
            }
        }
    }

    /// <summary>
    /// One tick of the attack cycle, timed from CurrentStatusStartedOn. With attack speed 1.0 and
    /// divisor 2, the hit lands after 0.5 s and the cycle closes after 1.0 s.
    /// CurrentTargetBehaviour must be set.
    /// </summary>
    public virtual void Attacking() {
        // Drops back to Standing as soon as the target is dead.
        if (CurrentTargetBehaviour.CurrentStatus == CharacterStatus.Dead) {
            CurrentStatus = CharacterStatus.Standing;
            return;
        }
        float time = Time.time - CurrentStatusStartedOn;

        // Damage is applied once per cycle, at DamageDeductionTime, and never while a skill is in
        // use.
        if (!IsDamageDeducted && time > DamageDeductionTime && !UsingSkill) {
            IsDamageDeducted = true;
            Attack();
        }

        // OnAttackCompleted assigns the status again, which restarts the timer and the cycle.
        if (time > AttackWaitingTime) {
            OnAttackCompleted();
        }
    }

    /// <summary>
    /// Deals one hit. It rolls AttackPower and passes it, with its damage type, to the target's
    /// DecreaseHealth, where the target may also strike back.
    /// </summary>
    public virtual void Attack() {
        CalculateDamage();
        CurrentTargetBehaviour.DecreaseHealth(this, AttackPower, LastDamageType);
    }

    /// <summary>
    /// One chase tick. It refreshes the goal from the target's current position, takes a step
    /// toward it, then tests whether the chase is done.
    /// </summary>
    public virtual void Chasing() {
        if (CurrentTargetBehaviour == null || CurrentTarget == null) {
            CurrentStatus = CharacterStatus.Standing;
            return;
        }
        // Recomputed on every call, so a target that moves is followed.
        CharacterMovementTarget = ArrangeTargetVector();
        Moving(true);

        // Throwers and targets that are moving or chasing complete on range. A stationary target
        // completes once this character is within 2 units of its slot.
        if (IsThrower) {
            // Elliptical distance to the target itself, since throwers stop anywhere within range.
            var distance =
                LegendaryTeamUtils.GetElipticalDistance(CharacterTransform.localPosition, CurrentTarget.localPosition)
                    .magnitude;

            if (distance <= CurrentAttackRange) {
                OnChaseCompleted();
            }
        }
        else if (CurrentTargetBehaviour.CurrentStatus == CharacterStatus.Chasing ||
                 CurrentTargetBehaviour.CurrentStatus == CharacterStatus.Moving) {
            var distance =
                LegendaryTeamUtils.GetElipticalDistance(CharacterTransform.localPosition, CurrentTarget.localPosition)
                    .magnitude;
            if (distance <= CurrentAttackRange)
                OnChaseCompleted();
        }
        else {
            var distance =
                LegendaryTeamUtils.GetElipticalDistance(CharacterTransform.localPosition, CharacterMovementTarget)
                    .magnitude;

            if (distance <= 2f)
                OnChaseCompleted();
        }
    }

    /// <summary>
    /// Bored keeps scanning for targets like Standing, but without the boredom timer.
    /// </summary>
    public virtual void Bored() {
        CheckClosest((int)LegendaryTeam.Instance.GameController.AutoAttackRadius);
    }

    /// <summary>
    /// MyTeam members scan OtherTeam using the radius passed in, and everyone else scans MyTeam
    /// using RadiusForAttack. This scan uses world positions, while the slot and movement code uses
    /// local positions.
    /// </summary>
    private void CheckClosest(int radiusForAttack) {
        // Auto-targeting never runs for AI characters, healers, characters that cannot chase or
        // are using a skill, or AI commander characters.
        if (IsAI || IsHealer || !CanChase || UsingSkill || IsAiCommanderCharacter) return;

        if (LT.GameController.MyTeam.Contains(this)) {
            foreach (var targetCharacter in LT.GameController.OtherTeam) {
                if (IsHeroInsideTheEffectiveRadius(targetCharacter.CharacterTransform.position.x,
                    targetCharacter.CharacterTransform.position.y, CharacterTransform.position.x,
                    CharacterTransform.position.y, radiusForAttack) && targetCharacter.IsTargetable) {
                    // A boss in the middle of a skill is skipped as a target.
                    if (!targetCharacter.IsBoss || !targetCharacter.UsingSkill) {
                        // There is no break, so BeginAttack is called for every target in range,
                        // in list order.
                        LT.Game.BeginAttack(this, targetCharacter);
                        LT.GameController.FireTargetCharacterSelected(this, targetCharacter);
                    }
                }
            }
        }
        else {
            foreach (var hero in LT.GameController.MyTeam) {
                if (IsHeroInsideTheEffectiveRadius(hero.CharacterTransform.position.x, hero.CharacterTransform.position.y,
                    CharacterTransform.position.x, CharacterTransform.position.y, RadiusForAttack) && hero.IsTargetable) {
                    if (!hero.IsBoss || !hero.UsingSkill) {
                        LT.Game.BeginAttack(this, hero);
                        LT.GameController.FireTargetCharacterSelected(this, hero);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The center is the scanning character's position. A point exactly on the ellipse counts as
    /// inside.
    /// </summary>
    private bool IsHeroInsideTheEffectiveRadius(float heroX, float heroY, float eCenterX, float eCenterY, float eRadius) {
        float height = eRadius / 2;
        // Tests a point against an ellipse whose horizontal semi-axis is the radius and whose
        // vertical semi-axis is half the radius. With radius 200, an offset of (150, 60) gives
        // 0.5625 + 0.36 = 0.92, which is inside.
        return ((Math.Pow((heroX - eCenterX) / eRadius, 2.0D) + Math.Pow((heroY - eCenterY) / height, 2.0D) <= 1.0D));
    }

    /// <summary>
    /// Runs when Moving reaches its goal outside a chase. AI characters become targetable and, in
    /// Offline and Eternal modes past the BattleStarted tutorial step, pick a hero, without a
    /// status change of their own. FireMoveCompleted is raised on every path after the status
    /// logic.
    /// </summary>
    protected virtual void OnMoveCompleted() {
        if (IsAI) {
            IsTargetable = true;
            if (LT.Game.CurrentBattleMode == BattleModes.Offline ||
                LT.Game.CurrentBattleMode == BattleModes.Eternal) {
                if (LT.CurrentTutorialStep > TutorialSteps.BattleStarted) {
                    AutomaticAttack();
                }
            }
        }
        else {
            // In offline and eternal modes a healer returns to its previous target after moving.
            // Otherwise the character stands.
            if (IsHealer && PreviousTarget != null &&
                (LT.Game.CurrentBattleMode == BattleModes.Offline ||
                 LT.Game.CurrentBattleMode == BattleModes.Eternal)) {
                // Resumes on the behaviour that the Standing case saved when it cleared the
                // target.
                LT.Game.BeginAttack(this, PreviousTargetBehaviour);
            }
            else {
                CurrentStatus = CharacterStatus.Standing;
            }
        }

        LT.GameController.FireMoveCompleted(true, this, CharacterMovementTarget);
    }

    protected virtual void OnChaseCompleted() {
        // Chase completion only changes status in OnlinePvP and higher modes. In lower modes this
        // method does nothing.
        if (LT.Game.CurrentBattleMode >= BattleModes.OnlinePvP) {
            // If another stationary character stands within 30 units, the slot moves on and the
            // chase goes on toward the new slot. Attacking starts here only when no character is
            // that close, or when no free slot is found.
            if (LT.GameController.CharactersOnScreen.Any(characterBehaviour => characterBehaviour != this && Vector2.Distance(CharacterTransform.localPosition, characterBehaviour.CharacterTransform.localPosition) < 30f && !(characterBehaviour.CurrentStatus == CharacterStatus.Moving || characterBehaviour.CurrentStatus == CharacterStatus.Chasing))) {
                try {
                    CurrentAttackingPosition = FindNextPossibleAttackArea(CurrentAttackingPosition);
                }
                catch (Exception) {
                    // When no free slot can be found, the character attacks from where it stands.
                    CurrentStatus = CharacterStatus.Attacking;
                }
            } else {
                CurrentStatus = CharacterStatus.Attacking;
            }
        }
    }

    /// <summary>
    /// Closes one attack cycle by running AttackControl as an attack end. FireAttackCompleted is
    /// raised after the new status is already set.
    /// </summary>
    protected virtual void OnAttackCompleted() {
        AttackControl(true);
        LT.GameController.FireAttackCompleted(this);
    }

    /// <summary>
    /// Decides between attacking and chasing. Throwers, and AI characters at the end of an attack,
    /// compare straight-line distance with CurrentAttackRange. All others first correct their slot,
    /// may move to a free slot in PvP, and attack only within 3 units of the slot. CurrentTarget
    /// must be set.
    /// </summary>
    public virtual void AttackControl(bool isAttackEnd = false) {
        // Below OnlinePvP, and for a player character still inside its attack cycle, every call is
        // treated as the end of an attack.
        if (LT.Game.CurrentBattleMode < BattleModes.OnlinePvP ||
            (CurrentStatus == CharacterStatus.Attacking && Time.time - CurrentStatusStartedOn < AttackWaitingTime &&
             !IsAI)) {
            isAttackEnd = true;
        }

        if (IsThrower) {
            var distance = Vector2.Distance(CharacterTransform.localPosition, CurrentTarget.localPosition);
            // Throwers use straight-line distance here, whereas Chasing uses the elliptical
            // distance.
            CurrentStatus = distance <= CurrentAttackRange ? CharacterStatus.Attacking : CharacterStatus.Chasing;
        }

        else {
            // AI characters ending an attack skip the slot logic entirely and decide on range
            // alone.
            if (isAttackEnd && IsAI) {
                var distance = Vector2.Distance(CharacterTransform.localPosition, CurrentTarget.localPosition);
                CurrentStatus = distance <= CurrentAttackRange ? CharacterStatus.Attacking : CharacterStatus.Chasing;
                return;
            }

            // A stored slot on the opposite side from where the character now stands is recomputed
            // from the current position.
            if (CharacterTransform.localPosition.x > CurrentTarget.localPosition.x) {
                if (CurrentAttackingPosition == AttackArea.LeftCenter ||
                    CurrentAttackingPosition == AttackArea.LeftBottom ||
                    CurrentAttackingPosition == AttackArea.LeftTop) {
                    CurrentAttackingPosition = FindPossibleAttackArea();
                }
            }
            else if (CharacterTransform.localPosition.x < CurrentTarget.localPosition.x) {
                if (CurrentAttackingPosition == AttackArea.RightCenter ||
                    CurrentAttackingPosition == AttackArea.RightBottom ||
                    CurrentAttackingPosition == AttackArea.RightTop) {
                    CurrentAttackingPosition = FindPossibleAttackArea();
                }
            }

            if (isAttackEnd && LT.Game.CurrentBattleMode >= BattleModes.OnlinePvP) {
                if (LT.GameController.CharactersOnScreen.Any(characterBehaviour => characterBehaviour != this && Vector2.Distance(CharacterTransform.localPosition, characterBehaviour.CharacterTransform.localPosition) < 30f && !(characterBehaviour.CurrentStatus == CharacterStatus.Moving || characterBehaviour.CurrentStatus == CharacterStatus.Chasing))) {
                    try {
                        CurrentAttackingPosition = FindNextPossibleAttackArea(CurrentAttackingPosition);
                    }
                    catch (Exception) {
                        Debug.LogError("->CurrentAttackingPosition could not be found on AttackControl()");
                    }
                }
            }

            // The slot position is recomputed even when the slot did not change, because the
            // target may have moved.
            CharacterMovementTarget = ArrangeTargetVector();
            float distance2 = Vector2.Distance(CharacterTransform.localPosition, CharacterMovementTarget);
            // Attacks if already within 3 units of the slot, otherwise keeps chasing.
            CurrentStatus = distance2 < 3f ? CharacterStatus.Attacking : CharacterStatus.Chasing;
        }
    }

    #endregion

    #region Operations

    /// <summary>
    /// Returns a reused character to its defaults: multipliers at 1, movement and targeting
    /// allowed, no pending skill, default clip names, white colors and Standing without running the
    /// status handler. It also reads MovementTime from the walk clip, which Moving needs as the
    /// period of its speed curve.
    /// </summary>
    public virtual void ResetVariables() {
        TakeDamageMultipler = 1;
        AttackMultipler = 1;
        TakeHealMultipler = 1;
        CanMove = true;
        CanChase = true;
        // This goes through the property, so for a boss it also shows or hides the pause button.
        UsingSkill = false;
        CanUseSkill = true;
        CanChooseTarget = true;
        IsTakeDamageActive = true;
        IsSkillRequireRange = false;
        IsCharacterBeingAttacked = false;
        IsChaseOperationsWorking = false;
        IsTargetable = true;

        // A monk's reincarnation is available again after each reset.
        if (this is MonkBehaviour) {
            (this as MonkBehaviour).CanReancarnate = true;
        }

        if (HealthScript != null) {
            HealthScript.transform.localScale = Vector3.one;
            HealthScript.HudText.transform.localScale = Vector3.one;
        }
        SkillToBeUsed = 0;
        OldColor = Color.white;
        // Writes the backing field so that CharacterStatusChanged does not run while the character
        // is being reset.
        _currentStatus = CharacterStatus.Standing;
        WalkAnimation = "Walk";
        StandAnimation = "Stand";
        AttackAnimation = "Attack";
        BoredAnimationString = "Bored";
        TakeDamageAnimation = "TakeDamage";
        Shadow.gameObject.SetActive(true);
        Shadow.alpha = ShadowAlphaMultipler;
        Selection.color = Color.white;
        CharacterTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        // MovementTime is updated only when the walk clip exists, so without it the previous value
        // stays.
        if (!LoadWithoutSpine && SpineAnimation.skeleton != null) {
            if (SpineAnimation.skeleton.data.FindAnimation(WalkAnimation) != null) {
                // MovementTime is the length of one walk cycle, which is the period of the
                // MovementSpeed curve.
                MovementTime = SpineAnimation.skeleton.data.FindAnimation(WalkAnimation).duration;
            }

            SpineAnimation.color = Color.white;
        }

        ChaseWaitTime = 0;
        HudTextScale = Vector3.one;
    }

    /// <summary>
    /// Loads combat stats. AI characters use base stats scaled by DifficultyConstant, heroes use
    /// the final stats from CalculateFinalStats. Assigning CurrentAttackSpeed also recomputes
    /// AttackWaitingTime and DamageDeductionTime. Attack range, attack speed and movement speed are
    /// not scaled by difficulty.
    /// </summary>
    public virtual void ResetStats() {
        if (IsAI) {
            if (LT.MapController.SelectedStageDifficulty == MapModes.none) {
                LT.MapController.SelectedStageDifficulty = MapModes.Normal;
            }
            // Enemy stats scale linearly with level. Level 1 gives 1, level 3 gives 2 and level 0
            // gives 0.5.
            DifficultyConstant = (Level + 1) / 2f;
            CurrentAggro = 0;
            // For example, base armor 10 at level 3 gives 10 × 2 = 20.
            CurrentArmor = Character.BaseCharacterStats.Armor * DifficultyConstant;
            CurrentHealth = Character.BaseCharacterStats.HitPoints * DifficultyConstant;
            CurrentMinDamage = Character.BaseCharacterStats.MinDamage * DifficultyConstant;
            CurrentMaxDamage = Character.BaseCharacterStats.MaxDamage * DifficultyConstant;
            CurrentAttackRange = Character.BaseCharacterStats.AttackRange;
            CurrentAttackSpeed = Character.BaseCharacterStats.AttackSpeed;
            CurrentMovementSpeed = Character.BaseCharacterStats.MovementSpeed;
        }
        else {
            // Final stats are computed before the PvP boost below, so the boost applies to the
            // finished hit points.
            LegendaryTeamUtils.CalculateFinalStats(HeroInfos, true, this);
            if (LT.GameController.CurrentBattleMode == BattleModes.Ai) {
                // The PvP boost is written into FinalCharacterStats itself, so IncreaseHealth also
                // caps healing at the boosted maximum.
                HeroInfos.FinalCharacterStats.HitPoints *= LT.GameServerConstants.PvPHealthBoostMultiplier;
            }

            CurrentAggro = HeroInfos.FinalCharacterStats.Aggro;
            CurrentArmor = HeroInfos.FinalCharacterStats.Armor;
            CurrentHealth = HeroInfos.FinalCharacterStats.HitPoints;

            CurrentMinDamage = HeroInfos.FinalCharacterStats.MinDamage;
            CurrentMaxDamage = HeroInfos.FinalCharacterStats.MaxDamage;

            CurrentAttackRange = HeroInfos.FinalCharacterStats.AttackRange;
            CurrentAttackSpeed = HeroInfos.FinalCharacterStats.AttackSpeed;
            CurrentMovementSpeed = HeroInfos.FinalCharacterStats.MovementSpeed;
        }

        // Average of the damage range. For example, min 10 and max 20 give 15.
        AverageAttack = (CurrentMinDamage + CurrentMaxDamage) / 2;
    }

    /// <summary>
    /// Heals after applying TakeHealMultipler and caps the result at maximum HP. It returns false
    /// when the heal is refused. The arena panels refresh in Online and Ai modes. A heal of 20 with
    /// a multiplier of 1.5 becomes 30 before the cap.
    /// </summary>
    public virtual bool IncreaseHealth(float increaseValue, DamageTypes damageType = DamageTypes.Normal) {
        increaseValue *= TakeHealMultipler;
        float increaseValueOld = increaseValue;

        // Healing is refused when there is no HeroInfos, when health is already above max, or when
        // the heal is zero or negative.
        if (HeroInfos == null
            || CurrentHealth > HeroInfos.FinalCharacterStats.HitPoints
            || increaseValue <= 0) {
            // The HUD and the panels are not touched when the heal is refused.
            return false;
        }

        // Overflow is capped at max. With max 100, current 90 and a heal of 25, 10 is applied, and
        // the HUD receives both 10 and 25.
        if (increaseValue + CurrentHealth > HeroInfos.FinalCharacterStats.HitPoints) {
            // When current health already equals the maximum, this gives 0, which is still
            // applied, and the method returns true.
            increaseValue = HeroInfos.FinalCharacterStats.HitPoints - CurrentHealth;
        }

        // Tracks the largest single heal applied, measured after the cap.
        if (LT.GameController.MaxHealing <= increaseValue)
            LT.GameController.MaxHealing = increaseValue;

        CurrentHealth += increaseValue;

        HealthScript.IncreaseHealth(this, increaseValue, increaseValueOld, damageType);

        if (LT.Game.CurrentBattleMode == BattleModes.Online || LT.Game.CurrentBattleMode == BattleModes.Ai) {
            LT.GameController.VsPanelController.MyTeamArenaPanel.RefreshHealth();
            LT.GameController.VsPanelController.OpponentTeamArenaPanel.RefreshHealth();
        }

        return true;
    }

    /// <summary>
    /// Applies one hit. It scales the damage by TakeDamageMultipler, keeps a Warlock from killing
    /// itself, and updates the HUD and the largest-hit record. It then flashes, notifies and may
    /// strike back. It returns false and changes nothing for damage of zero or less, while damage
    /// intake is off, or when the object is inactive. It never calls Die.
    /// </summary>
    public virtual bool DecreaseHealth(CharacterBehaviour damageDealer, float decreaseValue,
        DamageTypes damageType = DamageTypes.Normal) {
        if (decreaseValue <= 0 || !IsTakeDamageActive || (gameObject != null && !gameObject.activeInHierarchy)) {
            return false;
        }

        if (damageDealer == null) {
            // A null dealer counts as self-damage.
            damageDealer = this;
        }

        // The multiplier is applied before the Warlock limit, so the limit works on the final
        // amount.
        decreaseValue *= TakeDamageMultipler;

        if (Character.CharacterType == CharacterTypes.Warlock) {
            // A Warlock's self-damage cannot take it below 1 HP. With 5 HP and a self-hit of 10,
            // the hit becomes 4.
            if (damageDealer == this && CurrentHealth - decreaseValue < 1)
                decreaseValue = CurrentHealth - 1;
        }

        CurrentHealth -= decreaseValue;

        HealthScript.DecreaseHealth(this, decreaseValue, damageType);

        // Records the largest single hit, measured after multipliers.
        if (LT.GameController.MaxDamageDealt <= decreaseValue)
            LT.GameController.MaxDamageDealt = decreaseValue;

        if (CurrentHealth <= 0) {
            // The bar graphic is hidden once health reaches zero or less. Death is handled
            // elsewhere.
            HealthScript.Health.alpha = 0;
        }

        // A Warlock's self-damage plays no flash, fires no being-attacked event and causes no
        // retaliation.
        if (Character.CharacterType != CharacterTypes.Warlock || damageDealer != this) {
            // The flash strength uses the damage after multipliers.
            PlayTakeDamageAnimation(damageDealer.transform.position, decreaseValue);
            LT.GameController.FireBeingAttacked(this, damageDealer, decreaseValue);
            // An idle, non-healer character that is not using a skill hits back at its attacker.
            // It does not do so against a boss in the middle of a skill or an untargetable dealer.
            if (CurrentTarget == null && !IsHealer && CurrentStatus != CharacterStatus.Moving &&
                !UsingSkill && damageDealer != null) {
                if (!damageDealer.IsBoss || !damageDealer.UsingSkill) {
                    if (damageDealer.IsTargetable) {
                        LT.Game.BeginAttack(this, damageDealer);
                        LT.GameController.FireTargetCharacterSelected(this, damageDealer);
                    }
                }
            }
        }

        if (LT.Game.CurrentBattleMode == BattleModes.Online || LT.Game.CurrentBattleMode == BattleModes.Ai) {
            LT.GameController.VsPanelController.MyTeamArenaPanel.RefreshHealth();
            LT.GameController.VsPanelController.OpponentTeamArenaPanel.RefreshHealth();
        }

        return true;
    }

    /// <summary>
    /// No cap. The value reaches the damage roll as an integer.
    /// </summary>
    public void IncreaseArmor(float increaseValue) {
        CurrentArmor += increaseValue;
    }

    /// <summary>
    /// No floor, so armor can go negative and is passed to the damage roll as it is.
    /// </summary>
    public void DecreaseArmor(float decreaseValue) {
        CurrentArmor = CurrentArmor - decreaseValue;
    }

    /// <summary>
    /// Takes the character out of play. It stops damage intake, clears targets, disables the
    /// collider and the selection, updates the UI selection, removes the character from the screen
    /// list and its team, counts AI kills and retargets its attackers. The visual end runs later in
    /// the coroutines it starts.
    /// </summary>
    public virtual void Die() {
        CurrentTarget = null;
        SpineAnimation.depth = 3;

        IsTakeDamageActive = false;

        PreviousTargetBehaviour = CurrentTargetBehaviour;

        CurrentTargetBehaviour = null;

        // The Dead status runs StopAllCoroutines. The fade and die coroutines are started further
        // down, after this point, so they are not stopped by it.
        CurrentStatus = CharacterStatus.Dead;

        CharacterTransform.GetComponent<Collider>().enabled = false;

        Selection.gameObject.SetActive(false);

        if (IsAI == false) {
            MarkEffect.gameObject.SetActive(false);
        }
        else {
            // A dead AI character is moved to the OtherTeam layer.
            gameObject.layer = LayerMask.NameToLayer("OtherTeam");
        }

        // When the dying character is selected, skill info and skill buttons are cleared and the
        // selection is dropped.
        if (LT.GameController.SelectedCharacter == this) {
            LT.GameController.SkillInfoOperations();
            LT.GameController.IsCursorEventsEnabled = false;
            LT.GameController.IsCursorEventsEnabled = true;
            LT.GameController.SelectedCharacter = null;
            LT.GameController.HideSkillButtons();
        }

        // The character is removed from CharactersOnScreen before the retarget loop below. That
        // loop then only visits the remaining characters.
        LT.GameController.CharactersOnScreen.Remove(this);

        // Team removal and the death events are skipped only for a MonkBehaviour that can still
        // reincarnate and has skill key 87 in SpentSkillPoints.
        if (!(this is MonkBehaviour) || !(this as MonkBehaviour).CanReancarnate ||
            !HeroInfos.SpentSkillPoints.ContainsKey(87)) {
            // A character not in MyTeam is taken to be in OtherTeam. Removing it from a list that
            // does not hold it has no effect.
            if (LT.GameController.MyTeam.Contains(this)) {
                LT.GameController.MyTeam.Remove(this);
                LT.GameController.LastDiedCharactersOnScene.Add(this);
                LT.GameController.FirePartyMemberDead(this);
            }
            else {
                LT.GameController.OtherTeam.Remove(this);
            }
            // Raised for both teams, after the removal from the team list.
            LT.GameController.FireCharacterDead(this);
        }

        HideHealthBar(0.2f);

        StartCoroutine("ShadowFadeOutRoutine", this);
        StartCoroutine("WaitDieAnimation");

        if (IsAI) {
            // Lazily creates the race's counter table with five classes at zero. The increment
            // below needs the enemy's class to be one of those five keys.
            if (!LT.GameController.EnemyKillCount.ContainsKey(LT.Enemies[CharacterId].Race)) {
                LT.GameController.EnemyKillCount.Add(LT.Enemies[CharacterId].Race,
                    new Dictionary<AIClasses, int> {
                        {AIClasses.Commander, 0},
                        {AIClasses.Priest, 0},
                        {AIClasses.Mage, 0},
                        {AIClasses.Archer, 0},
                        {AIClasses.Warrior, 0}
                    });
            }
            LT.GameController.EnemyKillCount[LT.Enemies[CharacterId].Race][LT.Enemies[CharacterId].Class]++;
        }

        // Every character that was targeting this one is reset to Standing and immediately looks
        // for a new target within the auto-attack radius.
        foreach (var character in LT.GameController.CharactersOnScreen) {
            // Each attacker of the dead character may call BeginAttack within this same loop
            // through CheckClosest.
            if (character.CurrentTargetBehaviour == this) {
                character.CurrentTarget = null;
                character.CurrentTargetBehaviour = null;
                character.CurrentAttackingPosition = AttackArea.None;
                character.CurrentStatus = CharacterStatus.Standing;
                character.CheckClosest((int)LegendaryTeam.Instance.GameController.AutoAttackRadius);
            }
        }
    }

    /// <summary>
    /// Plays the die clip and waits for its length. It then either starts reincarnation, or
    /// deactivates the object, recycles AI characters and raises DieAnimationCompleted.
    /// </summary>
    public IEnumerator WaitDieAnimation() {
        SpineAnimation.state.SetAnimation(1, "Die", false);

        // Waits for the length of the Die clip as reported by track 1, the track it was just set
        // on.
        yield return new WaitForSeconds(SpineAnimation.state.GetCurrent(1).Animation.Duration);

        // A Stand-type character is cast to MonkBehaviour here. When skill 87 is spent and
        // reincarnation is still available, that skill starts and the character is neither
        // deactivated nor reported.
        if (Character.CharacterType == CharacterTypes.Stand && (this as MonkBehaviour).CanReancarnate &&
            HeroInfos.SpentSkillPoints.ContainsKey(87)) {
            Skills[87].SkillStart(this);
            (this as MonkBehaviour).CanReancarnate = false;
            yield break;
        }

        // Damage intake is turned back on before deactivation so that a recycled instance accepts
        // hits again.
        IsTakeDamageActive = true;
        if (IsAI) {
            LT.GameController.RecycleEnemy(this);
        }
        // Deactivation also runs OnDisable, which for AI characters calls RecycleEnemy as well.
        CharacterTransform.gameObject.SetActive(false);
        // The skeleton returns to its setup pose so that a reused instance does not start in the
        // death pose.
        SpineAnimation.skeleton.SetToSetupPose();
        FireDieAnimationCompleted(this);
    }

    /// <summary>
    /// Raises DieAnimationCompleted only when there are subscribers.
    /// </summary>
    public void FireDieAnimationCompleted(CharacterBehaviour characterBehaviour) {
        if (DieAnimationCompleted != null) {
            DieAnimationCompleted(characterBehaviour);
        }
    }

    /// <summary>
    /// Fades the given character's shadow once per frame. With fixedDeltaTime 0.02, each frame
    /// keeps 98.6% of the alpha, so going from 0.62 down to 0.05 takes about 179 frames.
    /// </summary>
    public IEnumerator ShadowFadeOutRoutine(CharacterBehaviour character) {
        float lerpFactor = 0.7f;
        // The loop ends once the alpha is at or below 0.05.
        while (character.Shadow.alpha > 0.05f) {
            // Alpha decays exponentially until it reaches 0.05.
            character.Shadow.alpha = Mathf.Lerp(character.Shadow.alpha, 0f, Time.fixedDeltaTime * lerpFactor);
            yield return 0;
        }
        while (character.Shadow.alpha > (1f / 255f) * 0f) {
            character.Shadow.alpha -= Time.fixedDeltaTime * lerpFactor * 0.01f;
        }
    }

    /// <summary>
    /// AudioStatus.On enables all three sources that are assigned and Off disables them. Any other
    /// value leaves them as they are.
    /// </summary>
    public void InitializeSoundStatus(AudioStatus status) {
        switch (status) {
            case AudioStatus.On:
                if (AudioSource != null) {
                    AudioSource.enabled = true;
                }

                if (AudioSource2 != null) {
                    AudioSource2.enabled = true;
                }

                if (SkillAudioSource != null) {
                    SkillAudioSource.enabled = true;
                }
                break;

            case AudioStatus.Off:
                if (AudioSource != null) {
                    AudioSource.enabled = false;
                }

                if (AudioSource2 != null) {
                    AudioSource2.enabled = false;
                }

                if (SkillAudioSource != null) {
                    SkillAudioSource.enabled = false;
                }
                break;
        }
    }

    /// <summary>
    /// Only AudioSource and SkillAudioSource receive the volume.
    /// </summary>
    public void InitializeSoundVolume(float soundVolume) {
        if (AudioSource != null) {
            AudioSource.volume = soundVolume;
        }

        if (SkillAudioSource != null) {
            SkillAudioSource.volume = soundVolume;
        }
    }

    /// <summary>
    /// Sound status change handler subscribed in OnEnable. It applies the new status to the
    /// sources.
    /// </summary>
    private void SoundStatusChanged(AudioStatus currentStatus) {
        InitializeSoundStatus(currentStatus);
    }

    #endregion

    #region Main Menu Animations

    /// <summary>
    /// Main menu animations run only while the main menu window is current and the left slide box
    /// is closed.
    /// </summary>
    protected bool CheckOpenMainMenuAnimationRequirements() {
        return WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.MainMenu && !LT.MainMenuLeftSlideBoxController.IsOpened;
    }

    /// <summary>
    /// Plays the character's menu sound only once the tutorial has reached MainMenuShown.
    /// </summary>
    public virtual void MainMenuAnimation() {
        if (!CheckOpenMainMenuAnimationRequirements()) return;

        if (LT.CurrentTutorialStep >= TutorialSteps.MainMenuShown) {
            LT.AudioController.PlayCharacterAudio(Character.CharacterType);
        }
    }

    /// <summary>
    /// Pulses the level badge over 50 fixed updates and rewrites the level label at its largest
    /// point.
    /// </summary>
    public IEnumerator CharacterLevelAnimation(int currentLevel) {
        float scaleChange = 0.3f;
        // Each step is 0.3 * 0.04 / 1 = 0.012. Twenty-five steps up add 0.3, which equals
        // biggestScale. Twenty-four steps down follow, then the scale is snapped to one.
        float unitScaleChangeAmount = (scaleChange * 0.04f) / (0.5f * 2f);
        Vector3 changeVector = new Vector3(unitScaleChangeAmount, unitScaleChangeAmount, 0);
        // The peak is the starting scale plus 0.3, while the last line sets the scale to one
        // whatever the starting scale was.
        Vector3 biggestScale = LevelSprite.transform.localScale + new Vector3(scaleChange, scaleChange, 0);
        for (int i = 0; i < 50; i++) {
            if (i < 25) {
                LevelSprite.transform.localScale += changeVector;
            } else if (i == 25) {
                // The label shows the level abbreviation and number, then the localized small name
                // for HeroInfos.CustomName, each inside its own color tag.
                if (LT.CurrentTutorialStep != TutorialSteps.StartingAdventureMode) {
                    CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]",
                        "FFE373FF",
                        Loc.Common_Level_Abrev,
                        currentLevel,
                        "FEF0B8FF",
                        Loc.Get(string.Format("Common_Small_{0}", HeroInfos.CustomName)));
                }
                else {
                    CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]",
                    "FFE373FF",
                    Loc.Common_Level_Abrev,
                    2,
                    "FEF0B8FF",
                    Loc.Get(string.Format("Common_Small_{0}", HeroInfos.CustomName)));
                    // During StartingAdventureMode the label always shows level 2.
                    PreviousLevel = 2;
                }

                LevelSprite.transform.localScale = biggestScale;
            } else {
                LevelSprite.transform.localScale -= changeVector;
            }
            yield return new WaitForFixedUpdate();
        }
        LevelSprite.transform.localScale = Vector3.one;
    }

    #endregion
}

using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Class containing special behaviours for bosses
/// </summary>
public class BossBehaviour : EnemyBehaviour
{
    /// <summary>
    /// Amount of minimum skill usage times for boss
    /// </summary>
    public float MinSkillUseTime;

    /// <summary>
    /// Amount of maximum skill usage times for boss
    /// </summary>
    public float MaxSkillUseTime;

    /// <summary>
    /// Amount of minimum skill usage times for boss after transform
    /// </summary>
    public float MinSkillUseTimeAfterTransform;

    /// <summary>
    /// Amount of maximum skill usage times for boss after transform
    /// </summary>
    public float MaxSkillUseTimeAfterTransform;

    /// <summary>
    /// Transformation audio clip
    /// </summary>
    public AudioClip TransformationAudioClip;

    /// <summary>
    /// Attack audio clip after transform
    /// </summary>
    public AudioClip AttackClipAfterTransform;

    /// <summary>
    /// Entrance audio clip
    /// </summary>
    public AudioClip BossEntranceAudio;

    /// <summary>
    /// The transformation threshold is 40% of the scaled base hit points. For example, 1000 HP with
    /// a difficulty constant of 1.5 gives a threshold of 600.
    /// </summary>
    private float _healthToTransform;

    private bool _isEntrancePlayed;
    private bool _isTransformStarted;
    private float _currentTime;
    private float _lastSkillUsedOn;
    private float _skillTime;

    /// <summary>
    /// Indicates that if boss transformed already or not
    /// </summary>
    public bool IsBossTransformed { get; set; }

    /// <summary>
    /// Indicates that if boss in transformation or not
    /// </summary>
    public bool IsInTransformation
    {
        // The setter mirrors the value to GameController, so other systems can see the transform
        // state.
        get { return _isInTransformation; }
        set
        {
            _isInTransformation = value;
            LegendaryTeam.Instance.GameController.IsBossInTransformation = _isInTransformation;
        }
    }

    private bool _isInTransformation;

    /// <summary>
    /// Behaviours for each start of the game cycle
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        // Enabling the object starts a fresh fight. The flags are reset before the skill timer
        // starts so that it does not wait on a stale transformation.
        IsBossTransformed = false;
        IsInTransformation = false;
        _isTransformStarted = false;
        _isEntrancePlayed = false;
        // This starts a new timer coroutine on each enable; the timer ends once the game mode
        // leaves GameCycle.
        StartCoroutine(BossSkillTimer());
    }

    protected override void Start()
    {
        base.Start();
        // Base Start runs first and then this line overrides the value 3 that EnemyBehaviour sets.
        DamageDeductionTimeMultipler = 2f;
    }

    /// <summary>
    /// Resets stats with boss spesific operations
    /// </summary>
    public override void ResetStats()
    {
        base.ResetStats();
        IsBossTransformed = false;
        _isTransformStarted = false;
        // The threshold has to be recomputed after the base reset, since it depends on the current
        // DifficultyConstant.
        _healthToTransform = Character.BaseCharacterStats.HitPoints * DifficultyConstant * 0.4f;
    }

    /// <summary>
    /// Decreases the current health of the character with talent controls
    /// </summary>
    /// <param name="damageDealer">Character that deals damage to this character</param>
    /// <param name="decreaseValue">Value to decrease</param>
    /// <param name="damageType">TackDamage,FireDamage,ColdDamage</param>
    public override bool DecreaseHealth(CharacterBehaviour damageDealer, float decreaseValue, DamageTypes damageType = DamageTypes.TakeDamage)
    {
        bool isKilled = base.DecreaseHealth(damageDealer, decreaseValue, damageType);

        // The transform starts only once, only after the health drops below the threshold and only
        // while no skill is in use. A hit during a skill can therefore cross the threshold without
        // starting the transform until a later hit.
        if (!IsBossTransformed && !_isTransformStarted && CurrentHealth < _healthToTransform && !UsingSkill)
        {
            _isTransformStarted = true;
            StartCoroutine(BossTransformAnimation());
        }

        return isKilled;
    }

    /// <summary>
    /// Boss transform operations
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator BossTransformAnimation()
    {
        // The transform waits until time stop or pause has ended, so it does not fight over the
        // global TimeStopped flag.
        while (LegendaryTeam.TimeStopped || LegendaryTeam.Instance.GameController.GameIsPaused)
        {
            yield return new WaitForFixedUpdate();
        }

        // The transformed flag is set first, so hits that arrive during the animation do not start
        // a second transformation.
        IsBossTransformed = true;
        IsInTransformation = true;
        LegendaryTeam.TimeStopped = true;
        LegendaryTeam.Instance.GameController.SkillButtonsEnabled = false;
        LegendaryTeam.Instance.GameController.IsCursorEventsEnabled = false;

        // The animation finishes before the new animation names and stats apply, and time stays
        // stopped throughout.
        yield return StartCoroutine(BossBoneAnimationOperations());

        //Making operations about new bone animations
        WalkAnimation = "Walk2";
        StandAnimation = "Stand2";
        AttackAnimation = "Attack2";
        TakeDamageAnimation = "TakeDamage2";

        ArrangeNewStats();
        // Time and input are restored only after the new stats are in place.
        LegendaryTeam.TimeStopped = false;
        LegendaryTeam.Instance.GameController.SkillButtonsEnabled = true;
        LegendaryTeam.Instance.GameController.IsCursorEventsEnabled = true;
        IsInTransformation = false;
    }

    /// <summary>
    /// Timer for boss skill operations
    /// </summary>
    /// <returns></returns>
    private IEnumerator BossSkillTimer()
    {
        _skillTime = RandomSkillTime();

        // The timer is advanced manually and only while the game is not paused, so paused time
        // does not count toward the skill interval.
        _currentTime = Time.time;
        _lastSkillUsedOn = _currentTime;

        //Boss uses a random skill with specific rate if it is not  using skill or transforming 
        //    in last few second if the game is in the game cycle
        while (LegendaryTeam.Instance.GameController.CurrentGameMode == GameModes.GameCycle)
        {
            // The timer is frozen during a transformation, a pause or a time stop.
            while (IsInTransformation || (LegendaryTeam.Instance.GameController.GameIsPaused || LegendaryTeam.TimeStopped))
            {
                yield return new WaitForFixedUpdate();
            }

            if (_currentTime - _lastSkillUsedOn >= _skillTime)
            {
                //Boss dead while waiting
                if (LegendaryTeam.Instance.GameController.CurrentGameMode != GameModes.GameCycle)
                {
                    yield break;
                }

                // The first skill in the table is used before the transform and the second after
                // it. The Skills table must hold at least two entries.
                int skillid = !IsBossTransformed ? Skills.Values.ElementAt(0).SkillId : Skills.Values.ElementAt(1).SkillId;

                LegendaryTeam.Instance.GameController.OnBossSkillActivated(this, skillid);
                _lastSkillUsedOn = _currentTime;

                // A new interval is drawn after each use. It uses the range that matches the
                // current transform state.
                _skillTime = RandomSkillTime();
            }

            _currentTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Returns a random skill time at specific interval
    /// </summary>
    /// <returns></returns>
    private float RandomSkillTime()
    {
        // The float overload of Random.Range returns a value from Min to Max inclusive.
        float skillTime = IsBossTransformed
            ? Random.Range(MinSkillUseTimeAfterTransform, MaxSkillUseTimeAfterTransform)
            : Random.Range(MinSkillUseTime, MaxSkillUseTime);
        return skillTime;
    }

    /// <summary>
    /// Stat operations after the boss transformation
    /// </summary>
    public virtual void ArrangeNewStats()
    {
    }

    /// <summary>
    /// Bone animation operations before and after boss transformation
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator BossBoneAnimationOperations()
    {
        yield return null;
    }

    /// <summary>
    /// Moving to its target operations with entrance sound
    /// </summary>
    public override void Moving(bool isChase = false)
    {
        base.Moving(isChase);

        // The entrance sound plays on the first move after each enable.
        if (!_isEntrancePlayed)
        {
            LegendaryTeamUtils.PlayAudio(AudioSource, BossEntranceAudio);
            _isEntrancePlayed = true;
        }
    }

    /// <summary>
    /// Waits a specific amount of time and plays the clip with the audio soucrce
    /// </summary>
    /// <param name="audioSource">Audio source</param>
    /// <param name="audioClip">Audio clip</param>
    /// <param name="delay">Delay to play audio clip</param>
    public void WaitAndPlaySound(AudioSource audioSource, AudioClip audioClip, float delay = 0)
    {
        // The third argument is passed as true.
        LegendaryTeamUtils.PlayAudio(audioSource, audioClip, true, delay: delay);
    }
}

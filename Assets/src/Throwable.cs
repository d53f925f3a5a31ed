/*
 * Drives one pooled projectile from its launch point to a moving target character, then applies
 * damage, plays impact effects and hands itself back to the game controller for reuse. Fire starts
 * the Moving coroutine, which starts a new tween toward the target every fixed update and, on
 * arrival, hides the renderers, runs an optional Spine explosion and hit sound, and waits for both
 * before recycling. The explosion callback and the coroutine share the completion flag.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Throwable.
/// </summary>
public class Throwable : MonoBehaviour
{
    /// <summary> 
    /// Speed of the throwable 
    /// </summary>
    public float ThrowableSpeed;
    public TrailRenderer TrailRenderer;
    public AudioSource HitAudio;
    public AudioClip DefaultHitAudio;
    private LTDescr _throwableAnim;

    public bool IsRecycled { get; set; }

    public Vector3 ThrowableScale;
    public float DamageValue { get; set; }
    public string ThrowableName { get; set; }
    public DamageTypes DamageType { get; set; }
    public CharacterBehaviour TargetCharacter { get; set; }
    public CharacterBehaviour AttackerCharacter { get; set; }
    public SkeletonAnimation ExplosionAnimation;
    public string ExplosionAnimationName;
    public Transform ExplosionTransform;

    private Vector3 _throwingPosition;
    /// <summary>
    /// Set by the explosion callback, or at once when no explosion is configured; Moving waits on
    /// it before recycling.
    /// </summary>
    private bool _isExplosionAnimationCompleted;

    public Vector3 ThrowingPosition
    {
        get { return _throwingPosition; }
        set
        {
            _throwingPosition = value;
            // Stores the world position and converts it into the parent's local space, so the
            // throwable needs a parent before this is set.
            transform.localPosition = transform.parent.InverseTransformPoint(_throwingPosition);
        }
    }

    private void Awake()
    {
    }

    private void OnEnable()
    {
        // Setting visibility.
        if (GetComponent<Renderer>() != null)
            GetComponent<Renderer>().enabled = true;

        // Re-enables each direct child renderer, undoing the hiding that Moving does at impact so
        // that a reused throwable is visible again.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.GetComponent<Renderer>() != null)
            {
                child.GetComponent<Renderer>().enabled = true;
            }
        }

        if (HitAudio != null)
        {
            InitializeThrowableSound();
        }
    }

    private void OnDisable()
    {
        LegendaryTeam.Instance.GameController.RecycleThrowable(this);
    }

    /// <summary>
    /// Loads sound status
    /// </summary>
    private void InitializeThrowableSound()
    {
        if (LegendaryTeam.Instance.SoundStatus == AudioStatus.Off)
        {
            HitAudio.enabled = false;
        }
        else
        {
            HitAudio.enabled = true;
            HitAudio.volume = LegendaryTeam.Instance.SoundVolume;
        }
    }

    /// <summary>
    /// Moving the throwable to target location.
    /// </summary>
    /// <returns>Returns yield record</returns>
    private IEnumerator Moving()
    {
        Vector2 currentDif;
        // Each pass re-reads the target's position, aims 40 local units above it, and starts a
        // tween whose duration is distance over speed: 300 units at speed 600 gives 0.5 s. A new
        // tween starts every fixed update, so the throwable follows a target that moves.
        do
        {
            // Creating target position for class object.
            Vector2 target = TargetCharacter.CharacterTransform.localPosition + Vector3.up * 40;

            // Creating a vector that symbolizes present differance between target and current position.
            currentDif = target - (Vector2)transform.localPosition;

            var distance = Mathf.Sqrt(Mathf.Pow(target.x - transform.localPosition.x, 2) + Mathf.Pow(target.y - transform.localPosition.y, 2));
            var time = distance / ThrowableSpeed;

            //do not use speed; tween instead
            LeanTween.moveLocal(gameObject, target, time);

            // The rotation of weapon is set from here.
            SetRotation(target, transform);
            // currentDif is measured before this wait, so the loop exits once the gap seen at the
            // start of a pass is within the square root of 200, about 14.1 units.
            yield return new WaitForFixedUpdate();
        } while (currentDif.sqrMagnitude > 200);

        //decrease health of target
        if (TargetCharacter.CurrentStatus != CharacterStatus.Dead)
        {
            // Damage and the attack-completed notice are skipped when the target is already dead,
            // but the impact effects below still play.
            TargetCharacter.DecreaseHealth(AttackerCharacter, DamageValue, DamageType);
            LegendaryTeam.Instance.GameController.FireAttackCompleted(AttackerCharacter);
        }

        // Setting visibility.
        if (GetComponent<Renderer>() != null)
            GetComponent<Renderer>().enabled = false;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.GetComponent<Renderer>() != null)
            {
                child.GetComponent<Renderer>().enabled = false;
            }
        }

        if (ExplosionTransform != null && ExplosionAnimation != null && !string.IsNullOrEmpty(ExplosionAnimationName))
        {
            // Reparenting to the throwable's own parent keeps the explosion visible and in place
            // while the throwable's renderers are hidden; the completion callback moves it back
            // and deactivates it.
            ExplosionTransform.transform.SetParent(transform.parent);
            ExplosionTransform.transform.position = gameObject.transform.position;
            ExplosionTransform.gameObject.SetActive(true);
            // Plays the named animation once on track 0; its Complete event sets the flag that the
            // final wait loop polls.
            ExplosionAnimation.state.SetAnimation(0, ExplosionAnimationName, false).Complete += ExplosionAnimationCompleted;
        }
        else
        {
            _isExplosionAnimationCompleted = true;
        }

        // The hit sound plays only when sound is not off, and recycling waits for it to finish
        // before checking the explosion.
        if (LegendaryTeam.Instance.SoundStatus != AudioStatus.Off && HitAudio != null)
        {
            HitAudio.Play();
            while (HitAudio.isPlaying)
                yield return null; //waiting for hit audio
        }

        while (!_isExplosionAnimationCompleted)
            yield return null; //waiting for explosion animation

        LegendaryTeam.Instance.GameController.RecycleThrowable(this);
    }

    private void ExplosionAnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        _isExplosionAnimationCompleted = true;
        ExplosionTransform.transform.SetParent(transform);
        ExplosionTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the rotation of throwable towards target.
    /// </summary>
    /// <param name="targetPos">The target position of characetr.</param>
    /// <param name="tempTransform">Temporary transform.</param>
    private void SetRotation(Vector3 targetPos, Transform tempTransform)
    {
        // Builds a z rotation in degrees from the local-space difference by quadrant: (10, 10)
        // gives 45, (-10, 10) gives -45 + 180 = 135, (-10, -10) gives 45 + 180 = 225, and (10,
        // -10) gives 270 - (-45) = 315. If either difference is exactly zero, no branch matches
        // and the angle stays 0.
        var prmDifX = (targetPos - tempTransform.localPosition).x;
        var prmDifY = (targetPos - tempTransform.localPosition).y;

        float angle = 0;

        if (prmDifX > 0 && prmDifY > 0)
        {
            angle = Mathf.Atan(prmDifY / prmDifX) * Mathf.Rad2Deg;
        }
        else if (prmDifX < 0 && prmDifY > 0)
        {
            angle = ((Mathf.Atan(prmDifY / prmDifX)) * Mathf.Rad2Deg) + 180;
        }
        else if (prmDifX < 0 && prmDifY < 0)
        {
            angle = ((Mathf.Atan(prmDifY / prmDifX)) * Mathf.Rad2Deg) + 180;
        }
        else if (prmDifX > 0 && prmDifY < 0)
        {
            angle = 270 - ((Mathf.Atan(prmDifX / prmDifY)) * Mathf.Rad2Deg);
        }
        tempTransform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    /// <summary>
    /// Fire this throwable
    /// </summary>
    public void Fire()
    {
        StartCoroutine(Moving());
    }
}

/*
 * Base component for a character's skill, attached beside its CharacterBehaviour. Start registers
 * the component in the character's Skills dictionary under SkillId and copies its skill data and
 * cooldown; the virtual SkillStart, SkillTick, SkillClear, IsUsable and effect methods give
 * minimal defaults, with SkillTick waiting one frame and then clearing the skill through the game
 * controller. IsAvailable, RemainingCooldown and SkillInfo are what GameSkillSlot reads to draw
 * cooldowns. The other members are helpers for audio, facing, elliptical area checks, following a
 * skeleton bone, health-bar scaling, restoring the character's status and pause-aware timing.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SkillData;
using Skill = LegendaryLibrary.Models.General.SkillData.Skill;

public class LegendarySkill : MonoBehaviour
{
    public float SpeedOfThrower = 1.5f;

    #region PanLogProperties

    protected float TimeDivisionCount = 1000.0f;
    protected Assets.Dranolio.PanLog.PanLog Log = new Assets.Dranolio.PanLog.PanLog("Skill", Assets.Dranolio.PanLog.DebugLevels.Error);

    #endregion

    #region Original Properties

    #region Protected

    /// <summary>
    /// Taken from the server constants, either in Awake if they are already loaded or once the main
    /// menu finishes starting.
    /// </summary>
    protected float SkillTickFactor;
    protected Vector3 TempBonePosition;

    protected int SkillLevel { get; set; }

    #endregion

    #endregion

    #region New Properties

    public Skill SkillInfo { get; set; }

    public CharacterBehaviour Character { get; set; }

    public List<Transform> TransformsToMove { get; set; }

    public float Effect { get; set; }

    public CharacterBehaviour Target { get; set; }

    public bool CanUseSkill { get; set; }

    public bool IsAvailable { get; set; }

    public float RemainingCooldown { get; set; }

    public int SkillId;
    public float SkillTime;
    public AudioClip SkillAudio;

    protected AudioClip CharacterDefaultAttackClip;
    protected float OriginalCooldown { get; set; }

    protected bool WillBeArrangeBoneTransform { get; set; }
    protected bool SkillTickStarted { get; set; }

    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        // The team instance is fetched on first access and cached in _lt.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
        set { _lt = value; }
    }

    #endregion

    public void Awake()
    {
        IsAvailable = true;
        RemainingCooldown = 0;

        LT.Game.StartMainMenuCompleted += Game_StartMainMenuCompleted;

        if (LT.GameServerConstants != null)
            SkillTickFactor = LT.GameServerConstants.SkillTickFactor;
    }

    private void Game_StartMainMenuCompleted()
    {
        // The handler unsubscribes itself, so it runs at most once per component.
        LT.Game.StartMainMenuCompleted -= Game_StartMainMenuCompleted;
        SkillTickFactor = LT.GameServerConstants.SkillTickFactor;
    }

    public void Start()
    {
        InitializeVariables();
    }

    private void InitializeVariables()
    {
        TransformsToMove = new List<Transform>();

        Character = GetComponent<CharacterBehaviour>();
        SkillTickStarted = false;
        WillBeArrangeBoneTransform = false;

        // A skill already registered under this SkillId is not replaced.
        if (!Character.Skills.ContainsKey(SkillId))
        {
            Character.Skills.Add(SkillId, this);
        }

        // For this character type the method returns early, leaving SkillInfo, OriginalCooldown
        // and CharacterDefaultAttackClip unset.
        if (Character.Character.CharacterType == CharacterTypes.LittleGirlWTSP)
        {
            return;
        }

        SkillInfo = Character.Character.CharacterSkills[SkillId];
        // A float copy, so it keeps the starting value even if SkillInfo.CooldownTime changes
        // later.
        OriginalCooldown = SkillInfo.CooldownTime;
        CharacterDefaultAttackClip = Character.AttackClip;
    }

    public virtual void SkillStart(CharacterBehaviour target)
    {
        CanUseSkill = CanUseSkillControl(target);
        Log.Write("LegendarySkill.cs: SkillStart", String.Empty);
    }

    private bool CanUseSkillControl(CharacterBehaviour target)
    {
        // With no target, or while chasing, the skill is recorded in SkillToBeUsed with
        // IsSkillRequireRange cleared, and the check fails.
        if (target == null || Character.CurrentStatus == CharacterStatus.Chasing)
        {
            Character.SkillToBeUsed = SkillId;
            Character.IsSkillRequireRange = false;
            return false;
        }

        return true;
    }

    public virtual IEnumerator SkillTick()
    {
        Log.Write("LegendarySkill.cs: SkillTick", String.Empty);
        yield return new WaitForEndOfFrame();

        SkillClear();
    }

    public virtual void SkillClear()
    {
        Log.Write("LegendarySkill.cs: SkillClear", String.Empty);
        LT.GameController.FireSkillCleared(this);
    }

    public virtual bool IsUsable()
    {
        Log.Write("LegendarySkill.cs: IsUsable", String.Empty);
        return true;
    }

    public void PlaySkillAudio()
    {
        LegendaryTeamUtils.PlayAudio(Character.SkillAudioSource, SkillAudio, false, false, 0.0f);
    }

    public void StopSkillAudio()
    {
        LegendaryTeamUtils.StopAudio(Character.SkillAudioSource);
    }

    public void PlaySelectedSkillAudio(AudioClip selectedClip)
    {
        if (selectedClip != null)
        {
            Character.SkillAudioSource.Stop();
            Character.SkillAudioSource.clip = selectedClip;
            Character.SkillAudioSource.Play();
        }
    }

    public virtual void SetRotation(Vector3 targetPos, Transform tempTransform)
    {
        // The angle is picked per quadrant: offsets (1,1) give 45, (-1,1) give 180 - 45 = 135,
        // (-1,-1) give 180 + 45 = 225, and (1,-1) give 270 + 45 = 315; an offset of zero on either
        // axis leaves 0.
        float direction = (targetPos - tempTransform.position).x;
        float tempHeight = (targetPos - tempTransform.position).y;
        float angle = 0.0f;

        if (direction > 0 && tempHeight > 0)
            angle = Mathf.Atan(tempHeight / direction) * Mathf.Rad2Deg;
        else if (direction < 0 && tempHeight > 0)
            angle = 180 + Mathf.Atan(tempHeight / direction) * Mathf.Rad2Deg;
        else if (direction < 0 && tempHeight < 0)
            angle = 180 + Mathf.Atan(tempHeight / direction) * Mathf.Rad2Deg;
        else if (direction > 0 && tempHeight < 0)
            angle = 270 - Mathf.Atan(direction / tempHeight) * Mathf.Rad2Deg;

        tempTransform.eulerAngles = new Vector3(tempTransform.eulerAngles.x, tempTransform.eulerAngles.y, angle);
    }

    public virtual bool IsHeroInsideTheEffectiveRadius(float heroX, float heroY, float eCenterX, float eCenterY, float eRadius)
    {
        // The area is an ellipse twice as wide as tall: with radius 4 centred at the origin, a
        // hero at (0,2) gives (2/2)^2 = 1 and is inside, while (0,3) gives 2.25 and is outside.
        float semiLengthOfRadius = eRadius / 2.0f;

        return (Mathf.Pow(((heroX - eCenterX) / eRadius), 2) + Mathf.Pow(((heroY - eCenterY) / semiLengthOfRadius), 2) <= 1);
    }

    public virtual float CalculateEffect(int level)
    {
        Log.Write("LegendarySkill.cs: CalculateEffect", String.Empty);
        return 0;
    }

    public virtual void CalculatePassiveEffect()
    {
        Log.Write("LegendarySkill.cs: CalculatePassiveEffect", String.Empty);
    }

    public void StopShake()
    {
        LT.GameController.StopCoroutine("ShakeScreen");
        UICamera.mainCamera.transform.localPosition = Vector3.zero;
    }

    public void StopAllSkills()
    {
        if (SkillTickStarted)
        {
            Log.Error("SkillName : " + SkillId + "SkillInfo " + SkillLevel, String.Empty);
            // Stopping by name only stops a SkillTick started by its string name.
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    public IEnumerator ArrangeBone(string boneName, Transform parentTransform, float x = 0.0f, float y = 0.0f)
    {
        // The start position is kept so it can be put back when bone following stops.
        Vector3 tempPos = Vector3.zero;
        if (parentTransform != null)
        {
            tempPos = parentTransform.position;
        }

        while (true)
        {
            // If the parent is destroyed, the loop ends without restoring anything.
            if (parentTransform == null)
                yield break;

            if (!WillBeArrangeBoneTransform)
            {
                parentTransform.position = tempPos;
                yield break;
            }

            // Each frame the parent moves to the named bone's skeleton position plus the x and y
            // offsets, turned into world space through the spine object's transform, with z taken
            // from this component's transform.
            parentTransform.position = Character.SpineAnimation.gameObject.transform.TransformPoint(new Vector3(Character.SpineAnimation.skeleton.FindBone(boneName).worldX + x, Character.SpineAnimation.skeleton.FindBone(boneName).worldY + y, transform.position.z));
            yield return null;
        }
    }

    public void ChangeColor(int slot, float r, float g, float b, float a = 0.0f)
    {
        Character.SpineAnimation.skeleton.Slots[slot].R = r;
        Character.SpineAnimation.skeleton.Slots[slot].G = g;
        Character.SpineAnimation.skeleton.Slots[slot].B = b;
    }

    public void ArrangeHealthBar(CharacterBehaviour characterBehaviour, Vector3 scale)
    {
        // The health bar grows by the same amount the HUD text scale shrinks, e.g. adding
        // (0.5,0.5,0) to one subtracts it from the other.
        characterBehaviour.HealthScript.transform.localScale += scale;
        characterBehaviour.HudTextScale -= scale;
        characterBehaviour.HealthScript.HudText.transform.localScale = characterBehaviour.HudTextScale;
    }

    public void StatusArrangmentAfterSkill()
    {
        // With a target, the previous status comes back, but a previous Skill status becomes
        // Chasing.
        if (Character.CurrentTargetBehaviour != null)
        {
            if (Character.PreviousStatus == CharacterStatus.Skill)
                Character.PreviousStatus = CharacterStatus.Chasing;

            Character.CurrentStatus = Character.PreviousStatus;
            return;
        }

        // Without a target, the previous status comes back unless it was Attacking, which falls
        // through to Standing.
        if (Character.PreviousStatus != CharacterStatus.Attacking)
        {
            Character.CurrentStatus = Character.PreviousStatus;
            return;
        }

        Character.CurrentStatus = CharacterStatus.Standing;
    }

    public IEnumerator ProcessSkillDependentOnFixedTime(float skillDuration, float tickFactor, LegendarySkill skill)
    {
        // Only completed waits add to t, and paused time is spent in the inner loop, so a duration
        // of 1 with a tick of 0.25 needs four unpaused waits.
        float t = 0.0f;
        while (t < skillDuration)
        {
            while (LT.GameController.GameIsPaused)
            {
                yield return new WaitForFixedUpdate();
            }

            yield return new WaitForSeconds(tickFactor);
            t += tickFactor;
        }
    }

    public float GetOriginalCooldown()
    {
        return OriginalCooldown;
    }
}

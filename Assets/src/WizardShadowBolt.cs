/*
 * Casts a homing projectile from the caster's throwing bone at a target. SkillStart spawns the
 * prefab, moves its Effect child onto the weapon bone, and hides the bolt and impact parts.
 * SkillTick waits out the wind-up with damage taken turned off, steers the bolt in small steps
 * until it reaches the target, then shows the impact and applies damage. Death of the caster or
 * target, or a successful cycle end, stops the coroutine; SkillClear unhooks the events and
 * restores the caster's flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;

public class WizardShadowBolt : LegendarySkill
{
    public AudioClip HitAudio;
    public AudioClip ThrowableMovementAudio;
    private Transform _skill;
    private Transform _target;
    private Transform _weapon;
    //bone's transform
    private Transform _shadowBolt;
    private Transform _shadowEffect;

    public WizardShadowBolt()
    {
    }

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        if (!CanUseSkill) return;
        Character.SkillToBeUsed = 0;
        if (_skill != null) Destroy(_skill.gameObject);
        Log.Write("WizardShadowBolt.cs: SkillStart", string.Empty);
        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        _target = target.transform;
        Target = target;
        WillBeArrangeBoneTransform = true;
        StartCoroutine(ArrangeBone("basicWeaponMainHand", Character.ThrowingBoneTransform, 25, 130));
        _weapon = Character.ThrowingBoneTransform;
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Wizard/FireBall"), _weapon.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;
        // The prefab needs children named ShadowBolt4, Bomb Effect and Effect, because the lookups
        // below use them directly.
        _shadowBolt = _skill.FindChild("ShadowBolt4");
        _shadowEffect = _skill.FindChild("Bomb Effect");
        // Reparenting the Effect child to the weapon bone makes it follow the hand during the
        // cast.
        _skill.FindChild("Effect").parent = _weapon;
        _shadowEffect.gameObject.SetActive(false);
        _shadowBolt.gameObject.SetActive(false);
        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("WizardShadowBolt.cs: SkillTick", string.Empty);
        PlaySkillAudio();
        // Damage taken is switched off only for the wind-up and is switched back on at launch and
        // in SkillClear.
        Character.IsTakeDamageActive = false;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        PlaySelectedSkillAudio(ThrowableMovementAudio);
        Character.IsTakeDamageActive = true;
        _shadowBolt.gameObject.SetActive(true);
        // Aims 0.1 units above the target's position and re-reads it each step, so the bolt
        // follows a moving target.
        var tempPos = _target.position + Vector3.up * 0.1f;
        // Stops once the bolt is within 0.2 units of the aim point in x and y.
        while (Vector2.Distance(tempPos, _shadowBolt.position) > 0.2)
        {
            // Each step is a unit direction divided by 20 and cast to Vector2, which drops z; with
            // SpeedOfThrower 1, the bolt moves 0.05 units per step. The direction uses the aim
            // point from the previous step.
            var normalizedDist = ((Vector2)((tempPos - _shadowBolt.position).normalized / 20f));
            tempPos = _target.position + Vector3.up * 0.1f;
            SetRotation(tempPos, _shadowBolt.transform);
            _shadowBolt.position += (Vector3)normalizedDist * SpeedOfThrower;
            yield return new WaitForSeconds(0.01f);
        }
        _shadowBolt.gameObject.SetActive(false);
        _shadowEffect.transform.position = new Vector3(_target.position.x, _target.position.y + 0.1f, _target.position.z);
        _shadowEffect.gameObject.SetActive(true);
        PlaySelectedSkillAudio(HitAudio);
        // Battle modes at or above Online roll damage through CalculateEffect; lower modes use the
        // caster's AttackPower directly.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);
        }
        else
        {
            Target.DecreaseHealth(Character, Character.AttackPower, DamageTypes.Normal);
        }
        yield return new WaitForSeconds(1);
        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        if (!isSuccessfull) return;
        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // Cancels when the caster dies, or when the current target dies.
        if (characterBehaviour != Character && (Target == null || characterBehaviour != Target)) return;
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("WizardShadowBolt.cs: SkillClear", string.Empty);
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        SkillTickStarted = false;
        WillBeArrangeBoneTransform = false;
        // Restores damage taken in case the skill was cut short during the wind-up.
        Character.IsTakeDamageActive = true;
        if (_skill != null) Destroy(_skill.gameObject);
        StatusArrangmentAfterSkill();
    }

    /// <summary>
    /// Determines if the skill can be used.
    /// </summary>
    /// <returns>The usable.</returns>
    public override bool IsUsable()
    {
        Log.Write("WizardShadowBolt.cs: IsUsable", string.Empty);
        return Character.CurrentTarget != null;
    }

    /// <summary>
    /// Calculates the effect.
    /// </summary>
    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect", string.Empty);
        bool isCritical;
        float effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, 0, out isCritical, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        // A roll of 80 with modifier 0.25 gives 80 × 1.25 = 100.
        effect *= (1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1);
        return effect;
    }
}

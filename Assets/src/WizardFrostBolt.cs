/*
 * Throws a frost projectile that homes in on the target, then damages and slows it for the tier's
 * duration. SkillStart records the target and its current movement speed, moves the weapon bone,
 * and spawns the effect prefab with its bolt and impact parts hidden. SkillTick waits, steers the
 * bolt until it reaches the target, then shows the impact, tints the target, lowers its speed and
 * deals damage. It runs the timed effect and calls SkillClear, which restores the tint and the
 * saved speed. The death of either the caster or the target ends it early.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class WizardFrostBolt : LegendarySkill
{
    public AudioClip HitAudio;
    private Transform _skill;
    private Transform _target;
    private float _tempMovementSpeed;
    private Transform _weapon;
    private Transform _frostBolt;
    private Transform _frostEffect;

    public WizardFrostBolt()
    {

    }

    public override void SkillStart(CharacterBehaviour target)
    {

        base.SkillStart(target);
        if (!CanUseSkill)
            return;

        Character.SkillToBeUsed = (int) SkillData.FixedSkillIds.NormalAttack;
        if (_skill != null)
            Destroy(_skill.gameObject);

        Log.Write("WizardFrostBolt.cs: SkillStart", string.Empty);
        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = (byte) Character.HeroInfos
            .SpentSkillPoints[SkillId];
        _target = target.transform;
        Target = target;
        WillBeArrangeBoneTransform = true;
        StartCoroutine(ArrangeBone("basicWeaponMainHand", Character.ThrowingBoneTransform, 25, 130));
        _weapon = Character.ThrowingBoneTransform;
        // The speed is saved before any slow is applied; SkillClear writes this value back instead
        // of adding the slow back on.
        _tempMovementSpeed = target.CurrentMovementSpeed;        
        _skill =
            ( (GameObject)
                Instantiate(Resources.Load("Skills/Wizard/FrostBall"),
                    _weapon.position, Quaternion.identity) ).transform;

        _skill.transform.parent =
            Character.CharacterTransform;

         _frostBolt = _skill.FindChild( "FrostBolt");
         _frostEffect = _skill.FindChild("FrostEffect");

        // The "Effect" child is moved under the weapon bone, so it follows the weapon rather than
        // the spawned prefab.
        _skill.FindChild("Effect").parent = _weapon;
        _frostEffect.gameObject.SetActive(false);
        _frostBolt.gameObject.SetActive(false);
        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);
        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("WizardFrostBolt.cs: SkillTick", string.Empty);
        PlaySkillAudio();
        LT.GameController.CharacterDead +=
            GameController_CharacterDead;

        var skillInfo = LT.SkillInfos[SkillId];

        float waitingTime = skillInfo.TimeToWaitBeforeExecution/TimeDivisionCount;
        float skillDuration = skillInfo.SkillEffectsPerLevel[ (SkillData.SkillTier) SkillLevel ]
            .Duration/TimeDivisionCount;

        yield return new WaitForSeconds(waitingTime);

        _frostBolt.gameObject.SetActive(true);
        var tempPos = _target.position + Vector3.up * 0.1f;


        // The loop ends once the bolt is within 0.2 units of the target in 2D, or as soon as the
        // game is paused. Either way, the impact and damage below follow.
        while ( Vector2.Distance(tempPos, _frostBolt.position) > 0.2f
            && !LT.GameController.GameIsPaused )
        {
            // The step direction is taken from the previous target position before tempPos is
            // refreshed. Each step moves 1/23 of a unit times SpeedOfThrower every 0.01 seconds.
            var normalizedDist=(Vector2) ( ( tempPos - _frostBolt.position ).normalized/23.0f );
            tempPos = _target.position + Vector3.up * 0.1f;
            SetRotation(tempPos, _frostBolt.transform);
            _frostBolt.position += (Vector3)normalizedDist*SpeedOfThrower;
             yield return new WaitForSeconds(0.01f);
        }

        _frostBolt.gameObject.SetActive(false);
        _frostEffect.transform.position
            = new Vector3(_target.position.x, _target.position.y + 0.1f, _target.position.z);
        _frostEffect.gameObject.SetActive(true);
        Target.SpineAnimation.color = new Color(0.352f, 0.65f, 0.827f);

        // The slow is EffectModifier2 × 100. For example, a modifier of 0.3 lowers movement speed
        // by 30 until SkillClear.
        Target.CurrentMovementSpeed -=
           LT.SkillInfos[SkillId].SkillEffectsPerLevel[ ( SkillData.SkillTier ) SkillLevel ]
                .EffectModifier2*100.0f;

        Effect = CalculateEffect(SkillLevel);

        PlaySelectedSkillAudio(HitAudio);

        // In battle modes from Online upward, the rolled skill effect is dealt; in the other
        // modes, the caster's AttackPower is dealt instead.
        if ( LT.Game.CurrentBattleMode >= BattleModes.Online )
            Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);
        else
            Target.DecreaseHealth(Character, Character.AttackPower, DamageTypes.Normal);

        StatusArrangmentAfterSkill();

        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));

        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // The skill ends if either the target or the caster dies.
        if ( characterBehaviour != Target 
            && characterBehaviour != Character )
            return;

        StopCoroutine("SkillTick");
        SkillClear();
    }



    public override void SkillClear()
    {
        Log.Write("WizardFrostBolt.cs: SkillClear", string.Empty);
        LT.GameController.CharacterDead -=
            GameController_CharacterDead;
        SkillTickStarted = false;
        Target.SpineAnimation.color = new Color(1,1,1);
        Target.CurrentMovementSpeed = _tempMovementSpeed;

        if (_skill != null)
            Destroy(_skill.gameObject);
    }

    public override bool IsUsable()
    {
        Log.Write("WizardFrostBolt.cs: IsUsable", string.Empty);
        return Character.CurrentTarget != null;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect", string.Empty);
        bool isCrit;
        float effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage,0,out isCrit, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        // The rolled damage is raised by the tier's EffectModifier1. For example, a roll of 50
        // with a modifier of 0.3 gives 65.
        effect *= 1.0f + LT.SkillInfos[SkillId]
            .SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        return effect;
    }
}

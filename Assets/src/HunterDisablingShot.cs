/*
 * Shoots a projectile at a target and, on impact, slows it for a set time: its movement speed
 * drops by a fraction and its attack waiting time grows. SkillStart records the target's movement
 * speed and attack waiting time before anything changes them, spawns the effect under the target
 * and starts SkillTick by name. SkillTick waits, flies the projectile, applies the slow, then
 * waits out the duration through ProcessSkillDependentOnFixedTime and calls SkillClear.
 * SkillClear, reached from the tick or from the death and game-cycle handlers, writes the recorded
 * values back onto the target and removes the effect.
 */
using System.Collections;
using UnityEngine;

public class HunterDisablingShot : LegendarySkill
{
    public AudioClip HitAudio;
    private float _tempAttackSpeed;
    private float _tempMovementSpeed;
    private Transform _skill;
    private Transform _target;
    private Transform _weapon;

    public override void SkillStart(CharacterBehaviour target)
    {
        Log.Write("HunterDisablingShot.cs: SkillStart");

        base.SkillStart(target);

        if (!CanUseSkill)
            return;

        Character.SkillToBeUsed = 0;

        if (_skill != null)
            Destroy(_skill.gameObject);

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        _target = target.transform;

        // The flag is set before ArrangeBone starts and is cleared in SkillTick once the
        // projectile lands.
        WillBeArrangeBoneTransform = true;
        StartCoroutine(ArrangeBone("left_hand", Character.ThrowingBoneTransform, 0, 0));

        Target = target;
        _weapon = Character.ThrowingBoneTransform;
        // Recorded here, before the slow, so SkillClear can restore these exact values; that
        // restore also overwrites any other change made to them in between.
        _tempMovementSpeed = target.CurrentMovementSpeed;
        _tempAttackSpeed = target.AttackWaitingTime;
        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Hunter/DisablingShot"),
            _weapon.position, Quaternion.identity)).transform;

        // Parented to the target so the effect follows it.
        _skill.transform.parent = target.CharacterTransform;

        _skill.FindChild("DisablingShotTarget").position = _target.position;

        _skill.FindChild("DisablingShotTarget").gameObject.SetActive(false);
        _skill.FindChild("DisablingShotSelf").gameObject.SetActive(false);

        Character.SpineAnimation.state.SetAnimation(1, "DisablingShot", false);
        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("HunterDisablingShot.cs: SkillTick");

        PlaySkillAudio();

        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        var skillInfo = LT.SkillInfos[SkillId];

        // Both times come from the skill data divided by TimeDivisionCount; a
        // TimeToWaitBeforeExecution of 1 with a divisor of 2 gives a 0.5-second wait.
        var waitingTime = skillInfo.TimeToWaitBeforeExecution /TimeDivisionCount;
        var skillDuration = skillInfo.SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;

        Character.IsTakeDamageActive = false;

        yield return new WaitForSeconds(waitingTime);

        Character.IsTakeDamageActive = true;

        _skill.FindChild("DisablingShotSelf").gameObject.SetActive(true);

        var tempPos = _target.position + Vector3.up * 0.1f;

        while (Vector2.Distance(tempPos, _skill.FindChild("DisablingShotSelf").position) > 0.2)
        {
            // The homing step here is divided by 23, so each step moves at most SpeedOfThrower/23
            // units.
            Vector2 normalizedDist = (tempPos - _skill.FindChild("DisablingShotSelf").position).normalized / 23;

            tempPos = _target.position + Vector3.up * 0.1f;

            SetRotation(tempPos, _skill.FindChild("DisablingShotSelf").transform);

            _skill.FindChild("DisablingShotSelf").position += (Vector3)normalizedDist * SpeedOfThrower;

            yield return new WaitForSeconds(0.01f);
        }
        WillBeArrangeBoneTransform = false;

        PlaySelectedSkillAudio(HitAudio);
        _skill.FindChild("DisablingShotSelf").gameObject.SetActive(false);

        // Movement speed falls by the fraction EffectModifier1: 200 with a modifier of 0.3 becomes
        // 140.
        Target.CurrentMovementSpeed -= Target.CurrentMovementSpeed *
                               LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier1;

        // Attack waiting time is multiplied by one plus EffectModifier2: 1.0 with a modifier of
        // 0.5 becomes 1.5.
        Target.AttackWaitingTime *= 1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier2;
        _skill.FindChild("DisablingShotTarget").gameObject.SetActive(true);

        StatusArrangmentAfterSkill();

        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));

        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");

        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Target && characterBehaviour != Character)
            return;

        StopCoroutine("SkillTick");

        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("HunterDisablingShot.cs: SkillClear");

        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;

        Target.CurrentMovementSpeed = _tempMovementSpeed;
        Target.AttackWaitingTime = _tempAttackSpeed;
        if (_skill != null)
            Destroy(_skill.gameObject);

        StatusArrangmentAfterSkill();
    }

    public override bool IsUsable()
    {
        Log.Write("HunterDisablingShot.cs: IsUsable");

        return (Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");

        bool isCritical;

        var randomAttackDamage = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage,
            0,out isCritical ,(int)Character.HeroInfos.FinalCharacterStats.CriticalChance, 
            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        // Rolled damage times EffectModifier1 with no added one, so 100 with a modifier of 0.3
        // gives 30.
        return randomAttackDamage * (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)level].EffectModifier1);
    }
}

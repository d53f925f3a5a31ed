/*
 * Fires a homing arrow from the caster's throwing bone at one target and deals a single hit when
 * it lands. SkillStart sets up the effect object and the caster's state, then starts SkillTick by
 * name. SkillTick runs the wind-up, the flight, the damage and the rest of the animation, then
 * ends in SkillClear. The CharacterDead and GameCycleEnded handlers stop the coroutine early and
 * also call SkillClear, which turns the caster's flags and collider back on and destroys the
 * effect.
 */
using System.Collections;
using UnityEngine;

public class HunterBlisteringShot : LegendarySkill
{
    public AudioClip HitAudio;
    private Transform _skill;
    private Transform _target;
    private Transform _weapon;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);

        if (!CanUseSkill)
                return;

        Character.SkillToBeUsed = 0;

        if (_skill != null)
            Destroy(_skill.gameObject);

        Log.Write("HunterBlisteringShot.cs: SkillStart");

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        _target = target.transform;
        Target = target;
        _weapon = Character.ThrowingBoneTransform;
        Character.CurrentStatus = CharacterStatus.Skill;
        Character.UsingSkill = true;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Hunter/BlisteringArrow"),
            Character.transform.position, Quaternion.identity)).transform;

        _skill.transform.parent = Character.CharacterTransform;

        // The arrow child starts at the weapon bone and stays hidden until the wind-up in
        // SkillTick ends.
        _skill.FindChild("BlisteringArrowTarget").position = _weapon.position;
        _skill.FindChild("BlisteringArrowTarget").gameObject.SetActive(false);

        Character.SpineAnimation.state.SetAnimation(1, "BlisteringShot", false);

        // Started by name because the handlers stop it with StopCoroutine("SkillTick"), which only
        // stops coroutines started by string.
        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("HunterBlisteringShot.cs: SkillTick");

        PlaySkillAudio();

        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        // During the wind-up the caster takes no damage, cannot start another skill and has its
        // collider off; SkillClear turns all three back on.
        Character.IsTakeDamageActive = false;
        Character.CanUseSkill = false;

        Character.CharacterTransform.GetComponent<Collider>().enabled = false;

        yield return new WaitForSeconds(SkillTime);

        Character.IsTakeDamageActive = true;

        _skill.FindChild("BlisteringArrowTarget").gameObject.SetActive(true);

        // The aim point sits 0.1 units above the target's pivot and is read again each step, so
        // the arrow follows a moving target.
        var tempPos = _target.position + Vector3.up * 0.1f;

        // Vector2.Distance ignores z, so the loop ends once the arrow is within 0.2 units of the
        // aim point in x and y.
        while (Vector2.Distance(tempPos, _skill.FindChild("BlisteringArrowTarget").position) > 0.2)
        {
            // Each step is the unit direction divided by 15 and scaled by SpeedOfThrower; with
            // SpeedOfThrower 3 the arrow moves at most 0.2 units every 0.01 seconds.
            Vector2 normalizedDist = (tempPos - _skill.FindChild("BlisteringArrowTarget").position).normalized / 15;

            tempPos = _target.position + Vector3.up * 0.1f;

            SetRotation(tempPos, _skill.FindChild("BlisteringArrowTarget").transform);

            _skill.FindChild("BlisteringArrowTarget").position += (Vector3)normalizedDist * SpeedOfThrower;

            yield return new WaitForSeconds(0.01f);
        }

        _skill.FindChild("BlisteringArrowTarget").gameObject.SetActive(false);

        PlaySelectedSkillAudio(HitAudio);

        // In online modes and above the hit uses CalculateEffect's rolled damage; otherwise it
        // deals the caster's flat AttackPower.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);
        }
        else
        {
            Target.DecreaseHealth(Character, Character.AttackPower, DamageTypes.Normal);
        }

        // Waits out the rest of the track-1 animation, whose first SkillTime seconds already
        // passed during the wind-up.
        if (Character.SpineAnimation.state.GetCurrent(1) != null)
            yield return new WaitForSeconds(Character.SpineAnimation.state.GetCurrent(1).animation.duration - SkillTime);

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
        Log.Write("HunterBlisteringShot.cs: SkillClear");

        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;
        Character.UsingSkill = false;
        Character.CanUseSkill = true;

        Character.CharacterTransform.GetComponent<Collider>().enabled = true;

        if (_skill.gameObject != null)
            Destroy(_skill.gameObject);

        StatusArrangmentAfterSkill();
    }

    public override bool IsUsable()
    {
        Log.Write("HunterBlisteringShot.cs: IsUsable");

        return (Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");

        bool isCritical;

        // Rolls damage between the current min and max with the hero's critical chance and
        // multiplier, then scales it by one plus EffectModifier1 of the given tier: 100 rolled
        // with a modifier of 0.5 gives 150.
        var randomAttackDamage = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage,
            0, out isCritical, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance,
            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        return randomAttackDamage * (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)level].EffectModifier1 + 1);
    }
}

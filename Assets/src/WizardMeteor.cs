/*
 * Runs an area damage skill: SkillStart spawns a meteor prefab at the chosen target, and the
 * SkillTick coroutine waits, applies damage once and then tears down. Damage lands only in battle
 * modes at or above Online. The primary target takes the full rolled effect, and enemies within
 * the tier's radius of the meteor take a share scaled by distance. If the caster dies or the game
 * cycle ends successfully, the coroutine stops and the skill clears early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;

public class WizardMeteor : LegendarySkill
{
    private Transform _skill;
    private Transform _target;

    public WizardMeteor()
    {
    }

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        // Everything below depends on base.SkillStart having set CanUseSkill; when it is false,
        // nothing is spawned or changed.
        if (!CanUseSkill) return;
        Character.SkillToBeUsed = 0;
        // Destroys a meteor still left from an earlier cast so that the old one is not left
        // behind.
        if (_skill != null) Destroy(_skill.gameObject);
        Log.Write("WizardMeteor.cs: SkillStart", string.Empty);
        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Target = target;
        _target = target.transform;
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Wizard/Meteor"), _target.position, Quaternion.identity)).transform;
        Character.SpineAnimation.state.SetAnimation(1, "Attack2", false);
        // Started by name so that StopCoroutine("SkillTick") in the handlers can stop it.
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("WizardEntanglingRoots.cs: SkillTick", string.Empty);
        PlaySkillAudio();
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        // Damage lands 0.6 s after the cast and cleanup follows 1.5 s later, about 2.1 s in total.
        yield return new WaitForSeconds(0.6f);
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            SkillOperations();
        yield return new WaitForSeconds(1.5f);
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
        if (characterBehaviour != Character) return;
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public void SkillOperations()
    {
        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
        Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);

        // Giving damage to other characters inside radius
        foreach (var otherCharacter in LT.GameController.OtherTeam.Contains(Character) ? LT.GameController.MyTeam : LT.GameController.OtherTeam)
        {
            // The primary target is skipped because it already took the full effect above.
            if (otherCharacter == Target) continue;
            // The radius is the tier's EffectModifier2, measured from the meteor's position.
            if (IsHeroInsideTheEffectiveRadius(otherCharacter.transform.position.x, otherCharacter.transform.position.y, _skill.transform.position.x, _skill.transform.position.y, LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier2))
            {
                // Splash damage falls off with distance from the caster, not from the impact
                // point: at distance 2 an enemy takes half of Effect; within one unit the full
                // effect is dealt.
                var effect = Effect / Mathf.Max(1f, Vector2.Distance(otherCharacter.transform.position, Character.transform.position));
                otherCharacter.DecreaseHealth(Character, effect, DamageTypes.Normal);
            }
        }
    }

    public override void SkillClear()
    {
        Log.Write("WizardMeteor.cs: SkillClear", string.Empty);
        // Removing a handler that was not added does nothing, so this can run from either handler
        // or from the end of SkillTick.
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        SkillTickStarted = false;
        if (_skill != null) Destroy(_skill.gameObject);
        StatusArrangmentAfterSkill();
    }

    /// <summary>
    /// Determines if the skill can be used.
    /// </summary>
    /// <returns>The usable.</returns>
    public override bool IsUsable()
    {
        Log.Write("WizardMeteor.cs: IsUsable", string.Empty);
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
        // Scales the rolled damage by one plus the tier's modifier: a roll of 100 with modifier
        // 0.5 gives 150.
        effect *= (1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1);
        return effect;
    }
}

/*
 * Strikes a single target: SkillStart spawns the strike prefab at the target and starts SkillTick.
 * After half a second, SkillTick moves the effect onto the target's current position, applies
 * damage and clears a second later. Only the death of the caster or the target cuts it short; no
 * cycle-end event is hooked here.
 */
using UnityEngine;
using System.Collections;
using LegendaryLibrary.Models.General;

/// <summary>
/// Thunder bolt.
/// </summary>
public class WizardThunderStrike : LegendarySkill
{
    private Transform _skill;
    private Transform _target;

    public WizardThunderStrike()
    {
    }

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        if (!CanUseSkill) return;
        Character.SkillToBeUsed = 0;
        // Removes a strike effect left from an earlier cast.
        if (_skill != null) Destroy(_skill.gameObject);
        Log.Write("WizardThunderStrike.cs: SkillStart", string.Empty);
        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        _target = target.transform;
        Target = target;
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Wizard/ThunderStrike"), _target.position, Quaternion.identity)).transform;
        Character.SpineAnimation.state.SetAnimation(1, "Attack2", false);
        // Started by name so that the death handler can stop it with StopCoroutine("SkillTick").
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("WizardThunderStrike.cs: SkillTick", string.Empty);
        PlaySkillAudio();
        LT.GameController.CharacterDead += GameController_CharacterDead;
        yield return new WaitForSeconds(0.5f);
        // The target may have moved during the 0.5 s delay, so the effect is snapped to its
        // character transform before damage.
        _skill.position = Target.CharacterTransform.position;
        // Online and higher modes roll damage; lower modes deal the caster's AttackPower
        // unchanged.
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

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // Returns unless the dead character is the caster or the current target.
        if (characterBehaviour != Character && characterBehaviour != Target) return;
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("WizardThunderStrike.cs: SkillClear", string.Empty);
        // Only CharacterDead is unhooked, matching the single event that SkillTick subscribes.
        LT.GameController.CharacterDead -= GameController_CharacterDead;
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
        // For example, a roll of 120 with modifier 0.5 gives 180.
        effect *= (1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1);
        return effect;
    }
}

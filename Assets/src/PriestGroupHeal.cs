/*
 * Heals the caster's whole team in one cast. SkillStart attaches a heal effect to each member of
 * whichever team holds the caster. It then plays the attack animation and starts the SkillTick
 * coroutine by name. SkillTick waits, rolls one amount through CalculateEffect, applies it to
 * every member of that same team, and then calls SkillClear. SkillClear removes the effects by
 * name and, in online modes, returns the caster to attacking or standing.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

/// <summary>
/// Group heal: puts an effect on every member of the caster's team, waits, then heals every member
/// of the caster's team by one rolled amount.
/// </summary>
public class PriestGroupHeal : LegendarySkill
{
    #region Variable

    /// <summary>
    /// Holds only the last effect instance created. Every instance comes from the same resource, so
    /// its name is what SkillClear looks for under each hero.
    /// </summary>
    private Transform _skill;

    #endregion

    #region Method

    public override void SkillStart(CharacterBehaviour target)
    {
        // Removes the effect kept from an earlier cast before new ones are created.
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
        Character.SkillToBeUsed = 0;
        Log.Write("PriestHealTarget.cs: SkillStart");

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Character.CurrentStatus = CharacterStatus.Skill;

        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var hero in LT.GameController.MyTeam)
            {
                // Each member gets its own instance, parented to that member's character transform
                // so it follows the character; _skill ends up pointing at the last one.
                _skill =
                    ((GameObject) (Instantiate(Resources.Load("Skills/Priest/HealTarget"), hero.transform.position,
                                               Quaternion.identity))).transform;
                _skill.transform.parent = hero.CharacterTransform;
            }
        }
        else
        {
            foreach (var hero in LT.GameController.OtherTeam)
            {
                _skill =
                    ((GameObject) (Instantiate(Resources.Load("Skills/Priest/HealTarget"), hero.transform.position,
                                               Quaternion.identity))).transform;
                _skill.transform.parent = hero.CharacterTransform;
            }
        }

        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }
    public override IEnumerator SkillTick()
    {
        Log.Write("PriestHealTarget.cs: SkillTick");

        PlaySkillAudio();
        Character.IsTakeDamageActive = false;
        // The heal lands only after the skill's configured wait divided by TimeDivisionCount.
        // IsTakeDamageActive is cleared for that wait and set again afterwards.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution/TimeDivisionCount);
        Character.IsTakeDamageActive = true;

        // One roll is made for the whole cast, so every member is healed by the same amount.
        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

        // If skill 76 has points spent, its EffectModifier1 at skill 76's own tier scales the heal.
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(76))
            Effect *=
                LT.SkillInfos[76].SkillEffectsPerLevel[
                    (SkillData.SkillTier) Character.HeroInfos.SpentSkillPoints[76]].EffectModifier1;

        // Heals the caster's team, the same team the effects were placed on in SkillStart.
        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var hero in LT.GameController.MyTeam)
            {
                hero.IncreaseHealth(Effect, DamageTypes.Normal);
            }
        }
        else
        {
            foreach (var hero in LT.GameController.OtherTeam)
            {
                hero.IncreaseHealth(Effect, DamageTypes.Normal);
            }
        }
        SkillClear();
    }
    public override void SkillClear()
    {
        Log.Write("PriestHealTarget.cs: SkillClear");

        SkillTickStarted = false;
        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var hero in LT.GameController.MyTeam)
            {
                // Finds each effect by the shared name rather than by reference, because only the
                // last instance is kept in _skill.
                if (hero.CharacterTransform.FindChild(_skill.name) != null)
                    Destroy(hero.CharacterTransform.FindChild(_skill.name).gameObject);
            }
        }
        else
        {
            foreach (var hero in LT.GameController.OtherTeam)
            {
                if (hero.CharacterTransform.FindChild(_skill.name) != null)
                    Destroy(hero.CharacterTransform.FindChild(_skill.name).gameObject);
            }
        }

        // Only in battle modes ordered at or above Online is the caster's status moved off Skill
        // here.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            Character.CurrentStatus = Character.CurrentTargetBehaviour != null
                                          ? CharacterStatus.Attacking
                                          : CharacterStatus.Standing;
    }
    public override float CalculateEffect(int level)
    {
        Log.Write("PriestPointBoost.cs: CalculateEffect");

        bool I;
        float damage = RandomNumberGenerator.Instance.CalculateDamage((int) Character.CurrentMinDamage,
                                                                    (int) Character.CurrentMaxDamage, 0, out I,
                                                                    (int) Character.HeroInfos.FinalCharacterStats.CriticalChance,
                                                                    Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        // Scales the roll by EffectModifier1 at the given tier: a roll of 80 with a modifier of
        // 1.5 gives a heal of 120.
        damage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier) (byte) level].EffectModifier1;

        return damage;
    }

    #endregion
}

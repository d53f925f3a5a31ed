/*
 * Spawns a heal effect under every member of the caster's team, waits out the cast with the caster
 * unable to take damage, heals each member by one rolled amount, then removes the effects.
 * SkillStart creates the effects and starts SkillTick by name. SkillTick does the heal and calls
 * SkillClear. The _skill field is the state shared between start and clear: its name is how
 * SkillClear finds every copy.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

/// <summary>
/// Mass heal: same flow as the group heal, then holds the effects for 1.5 seconds before clearing.
/// </summary>
public class PriestMassHeal : LegendarySkill
{
    #region Variable

    /// <summary>
    /// Null before the first cast; SkillClear checks for null before using its name, so clearing
    /// before any cast touches no hero.
    /// </summary>
    private Transform _skill;

    #endregion

    #region Method

    public override void SkillStart(CharacterBehaviour target)
    {
        // Destroys only the single effect that _skill still refers to from an earlier cast, not
        // every copy.
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
        Character.SkillToBeUsed = 0;
        Log.Write("PriestMassHeal.cs: SkillStart");

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Character.CurrentStatus = CharacterStatus.Skill;

        // SkillTick and SkillClear repeat this same membership test, so all three act on the same
        // team as long as membership does not change between calls.
        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var hero in LT.GameController.MyTeam)
            {
                // _skill ends up holding the last hero's effect; SkillClear finds every copy by
                // its name.
                _skill =
                    ((GameObject) (Instantiate(Resources.Load("Skills/Priest/MassHeal"), hero.transform.position,
                                               Quaternion.identity))).transform;
                _skill.transform.parent = hero.CharacterTransform;
            }
        }
        else
        {
            foreach (var hero in LT.GameController.OtherTeam)
            {
                _skill =
                    ((GameObject) (Instantiate(Resources.Load("Skills/Priest/MassHeal"), hero.transform.position,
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
        Log.Write("PriestMassHeal.cs: SkillTick");
        PlaySkillAudio();

        Character.IsTakeDamageActive = false;
        // The configured wait is divided by TimeDivisionCount; for example, 3 seconds with a
        // divisor of 2 waits 1.5 seconds.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        Character.IsTakeDamageActive = true;

        // Uses the level stored at start rather than reading spent points again.
        Effect = CalculateEffect(SkillLevel);
        // With points spent in skill 76, the heal is scaled by that skill's EffectModifier1 at its
        // own tier; for example, a roll of 100 and a modifier of 1.2 give 120.
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(76))
            Effect *=
                LT.SkillInfos[76].SkillEffectsPerLevel[
                    (SkillData.SkillTier) Character.HeroInfos.SpentSkillPoints[76]].EffectModifier1;

        // Heals the caster's own team, the same one that received the effects.
        var healedTeam = LT.GameController.MyTeam.Contains(Character)
                             ? LT.GameController.MyTeam
                             : LT.GameController.OtherTeam;
        foreach (var hero in healedTeam)
        {
            hero.IncreaseHealth(Effect, DamageTypes.Normal);
        }

        // A fixed hold that is not divided by TimeDivisionCount, so the effects stay visible after
        // the heal lands.
        yield return new WaitForSeconds(1.5f);

        SkillClear();
    }
    public override void SkillClear()
    {
        Log.Write("PriestMassHeal.cs: SkillClear");

        SkillTickStarted = false;
        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var hero in LT.GameController.MyTeam)
            {
                if (_skill != null && hero.CharacterTransform.FindChild(_skill.name) != null)
                    Destroy(hero.CharacterTransform.FindChild(_skill.name).gameObject);
            }
        }
        else
        {
            foreach (var hero in LT.GameController.OtherTeam)
            {
                if (_skill != null && hero.CharacterTransform.FindChild(_skill.name) != null)
                    Destroy(hero.CharacterTransform.FindChild(_skill.name).gameObject);
            }
        }

        // The status is restored through the shared helper rather than the mode check used by the
        // group heal.
        StatusArrangmentAfterSkill();

    }
    public override float CalculateEffect(int level)
    {
        Log.Write("PriestPointBoost.cs: CalculateEffect");

        bool I;
        float damage = RandomNumberGenerator.Instance.CalculateDamage((int) Character.CurrentMinDamage,
                                                                    (int) Character.CurrentMaxDamage, 0, out I,
                                                                    (int) Character.HeroInfos.FinalCharacterStats.CriticalChance,
                                                                    Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        // The level is cast to byte and then to SkillTier to pick the tier entry; for example, a
        // roll of 80 with a modifier of 1.5 returns 120.
        damage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier) (byte) level].EffectModifier1;

        return damage;
    }

    #endregion
}

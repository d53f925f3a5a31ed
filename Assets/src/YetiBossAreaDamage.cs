/*
 * Runs a single-burst boss area attack. SkillStart parents the prefab to the boss, offsets it
 * toward the facing side and starts SkillTick. SkillTick waits, plays audio and, 0.1 s later,
 * shakes the screen and damages every hero within the radius of the boss once. It then holds for
 * Duration before SkillClear restores the boss's flags, stops the shake, destroys the prefab and
 * resumes auto-attack or chasing. A failed cycle end or the boss's death cuts the run short
 * through the same SkillClear.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class YetiBossAreaDamage : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        Log.Write(string.Format("YetiBossAreaDamage.cs: SkillStart"));

        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Bosses/YetiBoss/YetiBossAreaDamage"), transform.position, Quaternion.identity)).transform;
        // Parenting makes the prefab follow the boss, and the localPosition values below are
        // relative to the boss.
        _skill.transform.parent = Character.CharacterTransform;
        // rotation.y is a quaternion component; above 0 places the prefab 0.2 to the right,
        // otherwise 0.2 to the left, as for an unrotated boss where it is 0.
        if (Character.SpineAnimation.transform.rotation.y > 0f)
        {
            _skill.localPosition = Vector3.right * 0.2f;
        }
        else
        {
            _skill.localPosition = Vector3.right * -0.2f;
        }
        Character.SpineAnimation.state.SetAnimation(1, "Attack4", false);
        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write(string.Format("YetiBossAreaDamage.cs: SkillTick"));

        // Added here and removed in SkillClear on every stop path.
        LT.GameController.CharacterDead += Game_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        Character.IsTakeDamageActive = false;
        Character.CanChooseTarget = false;
        Character.UsingSkill = true;

        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        PlaySkillAudio();

        // This extra delay between the sound and the hit is not divided by TimeDivisionCount.
        yield return new WaitForSeconds(.1f);
        LT.GameController.StartCoroutine("ShakeScreen", 0f);
        // The damage is applied exactly once, not per period.
        SkillOperations();

        // Duration here only holds the boss in its skill state after the hit; the flags set above
        // stay in force until SkillClear.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].Duration / TimeDivisionCount);
        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccesfull)
    {
        // A successful cycle end leaves the skill to finish on its timer; only a failed one stops
        // it early.
        if (isSuccesfull)
        {
            return;
        }
        StopCoroutine("SkillTick");
        SkillClear();
    }

    /// <summary>
    /// Because this restores the flags and picks the boss's next action, the timer, a failed cycle
    /// and the boss's death all leave the boss in the same state.
    /// </summary>
    public override void SkillClear()
    {
        Log.Write(string.Format("YetiBossAreaDamage.cs: SkillClear"));

        LT.GameController.CharacterDead -= Game_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;
        Character.CanChooseTarget = true;
        Character.UsingSkill = false;

        LT.GameController.StopShakeScreen();

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        Character.SpineAnimation.skeleton.SetToSetupPose();
        if (Character.CurrentTargetBehaviour == null)
        {
            Character.AutomaticAttack();
        }
        else
        {
            Character.CurrentStatus = CharacterStatus.Chasing;
        }
    }

    private void Game_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // Only the boss's own death is handled.
        if (characterBehaviour != Character)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    public void SkillOperations()
    {
        // One roll is shared by every hero hit.
        Effect = CalculateEffect(1);

        for (var index = 0; index < LT.GameController.MyTeam.Count; index++)
        {
            CharacterBehaviour characterBehaviour = LT.GameController.MyTeam[index];

            // The radius is EffectModifier2 centred on the boss itself, the same point the damage
            // scaling measures from.
            if (IsHeroInsideTheEffectiveRadius(characterBehaviour.transform.position.x,
                                               characterBehaviour.transform.position.y,
                                               Character.transform.position.x,
                                               Character.transform.position.y,
                                               LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier2))
            {
                // Damage = roll / distance, with the distance floored at 1 unit so no hero takes
                // more than the roll.
                float effect = Effect / Mathf.Max(1f, Vector2.Distance(characterBehaviour.transform.position, Character.transform.position));
                characterBehaviour.DecreaseHealth(Character, effect, DamageTypes.Normal);
            }
        }
    }

// calculates skil effect
    public override float CalculateEffect(int level)
    {
        Log.Write(string.Format("YetiBossAreaDamage.cs: CalculateEffect"));

        // Rolls between the current min and max damage, then scales by tier One's EffectModifier1.
        float effect = RandomNumberGenerator.Instance.ArrangedRandom(Character.CurrentMinDamage,
                                                                     Character.CurrentMaxDamage);

        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier1;

        return effect;
    }
}

/*
 * Runs a boss rock-impact skill. SkillStart spawns the Rock prefab at the world origin, plays the
 * attack animation and starts SkillTick. After the pre-execution wait, SkillTick shakes the
 * screen, hides the "meteor" child and returns the boss to chasing or auto-attack. It then damages
 * heroes near the prefab once per period. The death and cycle-end handlers and the loop end call
 * SkillClear, which stops the shake, unsubscribes the handlers, clears UsingSkill and destroys the
 * prefab.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class WereWolfRock : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        // Removes a prefab left over from an earlier cast before a new one is spawned.
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        Log.Write(string.Format("WereWolfBossAreaDamage.cs: SkillStart"));

        Character.CurrentStatus = CharacterStatus.Skill;

        // The root sits at the world origin, and the damage radius in SkillOperations is measured
        // from this root's position.
        _skill =
            ((GameObject)
             Instantiate(Resources.Load("Skills/Bosses/WereWolfBoss/Rock"), Vector3.zero, Quaternion.identity)).transform;
        Character.SpineAnimation.state.SetAnimation(1, "Attack4", false);
        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write(string.Format("WereWolfBossAreaDamage.cs: SkillTick"));

        // SkillClear removes these subscriptions on every stop path.
        LT.GameController.CharacterDead += Game_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        Character.IsTakeDamageActive = false;
        Character.CanChooseTarget = false;
        Character.UsingSkill = true;

        PlaySkillAudio();

        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        // The shake runs as a coroutine on GameController, so it outlives this object's coroutines
        // until SkillClear calls StopShakeScreen.
        LT.GameController.StartCoroutine("ShakeScreen", 0f);
        _skill.FindChild("meteor").gameObject.SetActive(false);
        // The boss can take damage and choose targets again, but UsingSkill stays true until
        // SkillClear.
        Character.IsTakeDamageActive = true;
        Character.CanChooseTarget = true;
        Character.SpineAnimation.skeleton.SetToSetupPose();
        if (Character.CurrentTargetBehaviour == null)
        {
            Character.AutomaticAttack();
        }
        else
        {
            Character.CurrentStatus = CharacterStatus.Chasing;
        }

        int temp = 0;

        // Ticks equal Duration / Period after both are divided by TimeDivisionCount. The wait
        // comes before the damage, so Duration 4, Period 1 and TimeDivisionCount 1 hit at 1, 2, 3
        // and 4 seconds after impact. No pause check is made here.
        while (temp < LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].Duration / TimeDivisionCount / (LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].Period / TimeDivisionCount))
        {
            yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].Period / TimeDivisionCount);
            SkillOperations();
            temp++;
        }

        SkillClear();
    }

    /// <summary>
    /// Any cycle end, successful or not, stops the damage and clears the skill.
    /// </summary>
    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    /// <summary>
    /// Called at the loop's end and by both handlers; it also ends the screen shake started in
    /// SkillTick.
    /// </summary>
    public override void SkillClear()
    {
        Log.Write(string.Format("WereWolfBossAreaDamage.cs: SkillClear"));

        LT.GameController.CharacterDead -= Game_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.StopShakeScreen();
        SkillTickStarted = false;
        Character.UsingSkill = false;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
    }

    private void Game_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // Only the boss's own death stops the skill.
        if (characterBehaviour != Character)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    public void SkillOperations()
    {
        // One roll per tick is shared by all heroes inside the radius.
        Effect = CalculateEffect(1);

        for (var index = 0; index < LT.GameController.MyTeam.Count; index++)
        {
            CharacterBehaviour characterBehaviour = LT.GameController.MyTeam[index];

            // The radius is EffectModifier2 around the prefab root.
            if (IsHeroInsideTheEffectiveRadius(characterBehaviour.transform.position.x,
                                               characterBehaviour.transform.position.y,
                                               _skill.transform.position.x,
                                               _skill.transform.position.y,
                                               LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier2))
            {
                // Scaled by the inverse of the distance to the boss; the distance is floored at one
                // so the damage never exceeds the base effect.
                float effect = Effect / Mathf.Max(Vector2.Distance(characterBehaviour.transform.position, Character.transform.position), 1f);
                characterBehaviour.DecreaseHealth(Character, effect, DamageTypes.Normal);
            }
        }
    }

// calculates skil effect
    public override float CalculateEffect(int level)
    {
        Log.Write(string.Format("WereWolfBossAreaDamage.cs: CalculateEffect"));

        // Rolls between the current min and max damage, then scales the roll by tier One's
        // EffectModifier1.
        float effect = RandomNumberGenerator.Instance.ArrangedRandom(Character.CurrentMinDamage,
                                                                     Character.CurrentMaxDamage);

        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier1;

        return effect;
    }
}

/*
 * Runs a boss poison-cloud skill. SkillStart clears any earlier run, spawns the cloud prefab at
 * the boss with both of its children hidden, plays the attack animation and starts SkillTick.
 * SkillTick shows the "Posion" child, waits, then swaps it for "Toxic". It hands control back to
 * the boss and damages heroes near the Toxic child once per period until the duration runs out.
 * The death and cycle-end handlers, and the end of the loop, all finish in SkillClear, which
 * unsubscribes the handlers and destroys the prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;

public class WereWolfMagic : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        // SkillTick subscribes the handlers again, so stopping and unsubscribing first lets a new
        // cast replace a running one without double subscriptions.
        StopCoroutine("SkillTick");
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= Game_CharacterDead;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        Log.Write(string.Format("WereWolfMagic.cs: SkillStart"));

        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Bosses/WereWolfBoss/Posion"), transform.position, Quaternion.identity)).transform;
        _skill.FindChild("Posion").gameObject.SetActive(false);
        _skill.FindChild("Toxic").gameObject.SetActive(false);
        Character.SpineAnimation.state.SetAnimation(1, "Attack3", false);

        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write(string.Format("WereWolfMagic.cs: SkillTick"));

        // These subscriptions are made here rather than in SkillStart, and each stop path removes
        // them through SkillClear.
        LT.GameController.CharacterDead += Game_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        Character.IsTakeDamageActive = false;
        Character.CanChooseTarget = false;
        Character.UsingSkill = true;

        yield return new WaitForSeconds(0.65f);

        // rotation.y is a quaternion component, which reaches 1 only at a 180-degree turn about Y.
        // That facing moves the cloud 0.15 right, and any other facing moves it 0.15 left.
        _skill.FindChild("Posion").position = (Character.SpineAnimation.transform.rotation.y < 1f)
                                                  ? new Vector3(_skill.FindChild("Posion").position.x - 0.15f, _skill.FindChild("Posion").position.y, _skill.FindChild("Posion").position.z)
                                                  : new Vector3(_skill.FindChild("Posion").position.x + 0.15f, _skill.FindChild("Posion").position.y, _skill.FindChild("Posion").position.z);

        _skill.FindChild("Posion").gameObject.SetActive(true);
        PlaySkillAudio();
        // Like every wait below, this one is divided by TimeDivisionCount.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        _skill.FindChild("Toxic").gameObject.SetActive(true);
        _skill.FindChild("Posion").gameObject.SetActive(false);
        Character.IsTakeDamageActive = true;
        Character.CanChooseTarget = true;
        Character.UsingSkill = false;
        Character.SpineAnimation.skeleton.SetToSetupPose();
        // With no current target the boss picks its own attack; otherwise it goes back to chasing
        // the one it has.
        if (Character.CurrentTargetBehaviour == null)
        {
            Character.AutomaticAttack();
        }
        else
        {
            Character.CurrentStatus = CharacterStatus.Chasing;
        }

        int temp = 0;

        // The tick count is Duration / Period, each divided by TimeDivisionCount; for example,
        // Duration 6, Period 2 and TimeDivisionCount 1 give 3 ticks.
        while (temp < LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].Duration / TimeDivisionCount / (LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].Period / TimeDivisionCount))
        {
            // Waits a fixed step at a time while time is stopped or the game is paused, so paused
            // time uses no ticks.
            while (LegendaryTeam.TimeStopped || LT.GameController.GameIsPaused)
            {
                yield return new WaitForFixedUpdate();
            }

            // Damage comes before the wait, so the first tick lands as soon as the Toxic child
            // appears.
            SkillOperations();
            yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].Period / TimeDivisionCount);
            temp++;
        }
        SkillClear();
    }

    /// <summary>
    /// Any cycle end, successful or not, stops the cloud.
    /// </summary>
    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    /// <summary>
    /// Removing a handler that is not subscribed does nothing, and Unity's == treats a destroyed
    /// object as null, so a second call is harmless.
    /// </summary>
    public override void SkillClear()
    {
        Log.Write(string.Format("WereWolfMagic.cs: SkillClear"));

        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= Game_CharacterDead;
        SkillTickStarted = false;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
    }

    private void Game_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // Only the boss's own death ends the skill; hero deaths are ignored.
        if (characterBehaviour != Character)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    public void SkillOperations()
    {
        // One damage roll per tick is shared by every hero inside the radius.
        Effect = CalculateEffect(1);

        for (var index = 0; index < LT.GameController.MyTeam.Count; index++)
        {
            CharacterBehaviour characterBehaviour = LT.GameController.MyTeam[index];

            // The radius is EffectModifier2, measured from the Toxic child rather than from the
            // boss.
            if (IsHeroInsideTheEffectiveRadius(characterBehaviour.transform.position.x,
                                               characterBehaviour.transform.position.y,
                                               _skill.FindChild("Toxic").transform.position.x,
                                               _skill.FindChild("Toxic").transform.position.y,
                                               LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier2))
            {
                // Damage is divided by the hero's distance to the boss, not to the cloud, so
                // nearer heroes take more. The distance is floored at one unit, so no hero takes
                // more than the full effect.
                float effect = Effect / Mathf.Max(1f, Vector2.Distance(characterBehaviour.transform.position, Character.transform.position));
                characterBehaviour.DecreaseHealth(Character, effect, DamageTypes.Normal);
            }
        }
    }

// calculates skil effect
    public override float CalculateEffect(int level)
    {
        Log.Write(string.Format("WereWolfMagic.cs: CalculateEffect"));

        // Rolls between the current min and max damage and scales the roll by tier One's
        // EffectModifier1; a roll of 50 with 0.8 gives 40.
        float effect = RandomNumberGenerator.Instance.ArrangedRandom(Character.CurrentMinDamage,
                                                                     Character.CurrentMaxDamage);

        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier1;

        return effect;
    }
}

/*
 * Runs a boss ground quake that hits heroes of MyTeam near the boss in repeated pulses. SkillStart
 * spawns the quake effect on the boss, loops its attack animation and starts SkillTick by name.
 * SkillTick stops the boss from taking damage or choosing targets, shakes the screen and fires one
 * SkillOperations pulse per period. It then calls SkillClear, which lifts those blocks, stops the
 * shake, resets the skeleton and sends the boss back to attacking or chasing. Every value comes
 * from the Orange tier, whatever the level.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;
using System.Collections.Generic;

using lib = LegendaryLibrary.Models.General;

public class BanditBossQuakee : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        if (_skill != null)
            Destroy(_skill.gameObject);
        Character.SkillToBeUsed = 0;
        Log.Write("BanditBossQuake.cs: SkillStart");
        Character.CurrentStatus = CharacterStatus.Skill;
        _skill = ((GameObject) Instantiate(Resources.Load("Skills/Bosses/BanditBoss/Quake"),
            transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;
        Character.SpineAnimation.state.SetAnimation(1, "Attack3", true);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    private void Game_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character) return;
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("BanditBossQuake.cs: SkillTick");
        LT.GameController.CharacterDead += Game_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        Character.IsTakeDamageActive = false;
        Character.CanChooseTarget = false;
        Character.UsingSkill = true;
        yield return new WaitForSeconds(0.5f);
        // ShakeScreen runs as a coroutine on the game controller, so stopping SkillTick does not
        // end it; SkillClear stops it through StopShakeScreen.
        LT.GameController.StartCoroutine("ShakeScreen", 0.5f);

        // The pulse count is Duration over Period, since the shared divisor cancels. A duration of
        // 5 and a period of 2 give 2.5, so i runs 0, 1, 2 for three pulses.
        for(int i = 0;i< LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].Duration/TimeDivisionCount/(LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].Period/TimeDivisionCount);i++)
        {
            yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].Period / TimeDivisionCount);
            SkillOperations();
        }
        yield return new WaitForSeconds(0.5f);
        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("BanditBossQuake.cs: SkillClear");
        LT.GameController.CharacterDead -= Game_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;
        Character.CanChooseTarget = true;
        Character.UsingSkill = false;
        LT.GameController.StopShakeScreen();
        if (_skill != null)
            Destroy(_skill.gameObject);
        // This returns the skeleton to its setup pose, clearing what the looping Attack3 animation
        // left.
        Character.SpineAnimation.skeleton.SetToSetupPose();
        // With no target the boss searches through AutomaticAttack; otherwise it resumes chasing
        // the target it has.
        if (Character.CurrentTargetBehaviour == null)
            Character.AutomaticAttack();
        else
            Character.CurrentStatus = CharacterStatus.Chasing;
    }

    public void SkillOperations()
    {
        // One roll per pulse is shared by every hero hit, and CalculateEffect ignores the level
        // passed to it.
        Effect = CalculateEffect(1);
        PlaySkillAudio();
        for (int i = 0; i < LT.GameController.MyTeam.Count; i++)
        {
            CharacterBehaviour hero = LT.GameController.MyTeam[i];
            bool isInsideBossEffectiveRadius = IsHeroInsideTheEffectiveRadius(hero.transform.position.x,
                hero.transform.position.y, Character.transform.position.x, Character.transform.position.y,
                LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].EffectModifier2);
            if (!isInsideBossEffectiveRadius) continue;
            float distanceBetweenHeroAndBoss = Vector2.Distance(hero.transform.position,
                Character.transform.position);
            // Damage scales with 1 / distance: 100 at 2 units gives 50, and within one unit the
            // full 100.
            float tempEffect = Effect/Mathf.Max(1f, distanceBetweenHeroAndBoss);
            hero.DecreaseHealth(Character, tempEffect, DamageTypes.Normal);
        }
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("BanditBossQuake.cs: CalculateEffect");
        float effect = RandomNumberGenerator.Instance.ArrangedRandom(Character.CurrentMinDamage,
            Character.CurrentMaxDamage);
        // The random value between the current min and max damage is multiplied directly by
        // EffectModifier1.
        effect *=
            LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].EffectModifier1;
        return effect;
    }
}

/*
 * Marks a target and raises the caster's attack multiplier for a while, ending early after a set
 * number of the caster's attacks. SkillTick handles the 1.2-second wind-up, shows the marker, sets
 * the multiplier in online modes and waits SkillTime before SkillClear. Meanwhile the AttackBegin
 * handler moves the marker when the caster switches targets and counts attacks through
 * ArrowCountControl, which can also end the skill. SkillClear resets the multiplier to 1 and
 * destroys the marker.
 */
using System.Collections;
using UnityEngine;

public class HunterFocus : LegendarySkill
{
    private Transform _skill;
    private Transform _target;
    private int _hitCount;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);

        if (!CanUseSkill)
            return;

        Character.SkillToBeUsed = 0;
        // The attack count restarts at zero with each use.
        _hitCount = 0;
        if (_skill != null)
            Destroy(_skill.gameObject);

        Log.Write("HunterFocus.cs: SkillStart");

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        _target = target.transform;
        Target = target;
        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Hunter/Focus"),
            _target.position, Quaternion.identity)).transform;

        _skill.transform.parent = target.CharacterTransform;
        _skill.transform.localScale = Vector3.one * 0.8f;
        // The marker starts hidden at 0.8 scale under the target and appears once the wind-up
        // ends.
        _skill.gameObject.SetActive(false);

        Character.SpineAnimation.state.SetAnimation(1, "Focus", false);

        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("HunterFocus.cs: SkillTick");

        PlaySkillAudio();

        LT.GameController.CharacterDead += GameOnCharacterDead;
        LT.GameController.GameCycleEnded += Game_AfterGameCycleEnded;
        // AttackBegin is routed to GameController_AttackCompleted, so each attack the caster
        // begins counts toward the limit.
        LT.GameController.AttackBegin += GameController_AttackCompleted;

        Character.IsTakeDamageActive = false;

        yield return new WaitForSeconds(1.2f);

        _skill.gameObject.SetActive(true);

        Character.IsTakeDamageActive = true;


        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

            // Becomes one plus EffectModifier1, for example 1.4 with a modifier of 0.4; it is set
            // here, and reset in SkillClear, only in online modes and above.
            Character.AttackMultipler = Effect;
        }

        StatusArrangmentAfterSkill();

        yield return new WaitForSeconds(SkillTime);

        SkillClear();
    }


    private void GameController_AttackCompleted(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character)
            return;

        if (Character.CurrentTarget != _target)
        {
            _skill.gameObject.SetActive(true);

            _target = Character.CurrentTarget;
            Target = Character.CurrentTargetBehaviour;
            _skill.position = _target.position;
            _skill.transform.parent = Target.CharacterTransform;
        }

        ArrowCountControl();
    }


    private void Game_AfterGameCycleEnded(bool isSuccessfull)
    {
        // Only a successful end of the game cycle stops the skill.
        if (!isSuccessfull)
            return;

        StopCoroutine("SkillTick");

        SkillClear();
    }

    private void GameOnCharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == Character)
        {
            StopCoroutine("SkillTick");

            SkillClear();
        }

        else if (characterBehaviour == Character.CurrentTargetBehaviour)
        {
            // When the current target dies the marker moves back under the caster and hides until
            // an attack on a different target shows it again.
            _skill.transform.parent = Character.CharacterTransform;
            _skill.gameObject.SetActive(false);
        }
    }

    private void ArrowCountControl()
    {
        // The count is checked before it grows: with RepeatCount 3 and a divisor of 1, counts 0 to
        // 2 pass and the fourth attack ends the skill.
        if (_hitCount >= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].RepeatCount /TimeDivisionCount)
        {
            StopCoroutine("SkillTick");

            SkillClear();
        }

        _hitCount++;
    }

    public override void SkillClear()
    {
        Log.Write("HunterFocus.cs: SkillClear");

        LT.GameController.CharacterDead -= GameOnCharacterDead;
        LT.GameController.GameCycleEnded -= Game_AfterGameCycleEnded;
        LT.GameController.AttackBegin -= GameController_AttackCompleted;

        Character.IsTakeDamageActive = true;

        SkillTickStarted = false;

        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Character.AttackMultipler = 1f;
        }


        if (_skill != null)
            Destroy(_skill.gameObject);
    }

    public override bool IsUsable()
    {
        Log.Write("HunterFocus.cs: IsUsable");

        return (Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");

        var multipler = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)level].EffectModifier1 + 1;

        return multipler;
    }
}

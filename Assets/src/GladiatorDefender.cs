/*
 * Shield skill: spawns a shield effect on the caster, then a coroutine ignores incoming damage
 * during a wind-up, adds armour in Genie mode or later, and waits out the level's duration before
 * clearing. SkillStart sets up the visual and starts SkillTick by name, and SkillTick subscribes
 * to death and cycle-end events that stop it and call SkillClear early. SkillClear undoes every
 * change, including subtracting Effect from armour, so Effect must keep the value that was added.
 */
using LegendaryLibrary.Models.General;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shield skill: after a wind-up, raises armour by a share of current armour for the level's
/// duration.
/// </summary>
public class GladiatorDefender : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        // Destroys any shield left from an earlier cast before a new one is created.
        if (_skill != null)
            Destroy(_skill.gameObject);

        Character.SkillToBeUsed = 0;

        // Zeroed each cast so a clear that happens before the armour is added subtracts nothing.
        Effect = 0;

        Log.Write("GladiatorDefender.cs: SkillStart", string.Empty);

        Character.CurrentStatus = CharacterStatus.Skill;
        
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        
        _skill = ((GameObject)
            Instantiate(Resources.Load("Skills/Gladiator/Defender"), transform.position, Quaternion.identity)).transform;

        _skill.transform.parent = Character.CharacterTransform;

        // Places the shield 0.35 units above the character's origin.
        _skill.FindChild("Shield").localPosition = Vector3.up * .35f;

        Character.SpineAnimation.state.SetAnimation(1, "Yell", false);

        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override System.Collections.IEnumerator SkillTick()
    {
        Log.Write("GladiatorDefender.cs: SkillTick", string.Empty);

        PlaySkillAudio();

        LT.GameController.CharacterDead += GameController_CharacterDead;

        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        
        // Damage intake stays off only for the wind-up; it is restored after the wait and again in
        // SkillClear.
        Character.IsTakeDamageActive = false;
        
        SkillData.SkillInfo skillInfo = LT.SkillInfos[SkillId];
        
        float waitingTime = skillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        // The duration comes from the tier matching the SkillLevel read in SkillStart.
        float skillDuration = skillInfo.SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;

        yield return new WaitForSeconds(waitingTime);

        Character.IsTakeDamageActive = true;

        if (LT.Game.CurrentBattleMode >= BattleModes.Genie)
        {
            // CalculateEffect reads current armour, so the bonus is based on armour before this
            // cast adds to it.
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

            Character.IncreaseArmor(Effect);
        }

        StatusArrangmentAfterSkill();

        // Waits out the level's duration; the event handlers can end it sooner through SkillClear.
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));

        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        // Stops the coroutine only while it is still running; SkillClear runs regardless.
        if(SkillTickStarted)
            StopCoroutine("SkillTick");

        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // Only the caster's death cancels the shield, unlike skills that also stop when their
        // target dies.
        if (characterBehaviour == Character)
        {
            StopCoroutine("SkillTick");

            SkillClear();
        }
    }

    public override void SkillClear()
    {
        Log.Write("GladiatorDefender.cs: SkillClear", string.Empty);

        // Unsubscribing first keeps a later event from calling SkillClear a second time.
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        Character.IsTakeDamageActive = true;

        SkillTickStarted = false;

        // Armour is removed under the same mode check used when adding it, so normal modes never
        // lose armour.
        if (LT.Game.CurrentBattleMode >= BattleModes.Genie && Character != null)
            Character.DecreaseArmor(Effect);

        if (_skill != null)
            Destroy(_skill.gameObject);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect", string.Empty);

        float effect = Character.CurrentArmor;

        // E.g. armour 120 with modifier 0.5 adds 60 armour, and the same 60 is removed on clear.
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;

        return effect;
    }
}

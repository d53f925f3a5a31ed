/*
 * A passive bleed on hit. CalculatePassiveEffect hooks GameCycleStarted once and, in Genie mode
 * and above, rolls the per-tick damage. When a successful cycle starts that includes this
 * character, the attack, death and cycle-end handlers are hooked. Each attack the character begins
 * rolls against EffectModifier1; on success, a bleed starts on the current target. SkillTick
 * attaches the bleeding effect to the target and deals Effect once per Period. SkillClear stops
 * the tick coroutine and destroys the effect; a successful cycle end also unhooks the handlers and
 * resets the listening flag.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class GladiatorBleed : LegendarySkill
{
    private bool _isListening;
    private Transform _skill;
    private Coroutine _skillTickCoroutine;
   
    public override void CalculatePassiveEffect()
    {
        Log.Write("GladiatorBleed.cs: CalculatePassiveEffect", string.Empty);

        // If no points were spent, SkillLevel keeps its previous value.
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        if (_isListening == false)
        {
            LT.GameController.GameCycleStarted += GameOnCycleStarted;

            _isListening = true;
        }

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        // Effect is rolled once here, so every tick of every proc deals the same amount. A roll of
        // 80 with EffectModifier2 of 0.2 gives 16 per tick.
        if (LT.Game.CurrentBattleMode >= BattleModes.Genie)
        {
            bool isCritical;

            Effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, 0, out isCritical,
                                                                    (int)Character.HeroInfos.FinalCharacterStats.CriticalChance,
                                                                    Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

            Effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier2;
        }
    }

    private void GameOnCycleStarted(bool isSuccessfull, List<CharacterBehaviour> characters)
    {
        // Failed cycles, and cycles that do not include this character, hook nothing.
        if (isSuccessfull == false || characters.Contains(Character) == false)
            return;

        LT.GameController.AttackBegin += GameOnAttackBegin;

        LT.GameController.CharacterDead += GameOnCharacterDead;

        LT.GameController.GameCycleEnded += GameOnCycleEnded;
    }

    private void GameOnCycleEnded(bool isSuccessfull)
    {
        // An unsuccessful end returns without clearing, so the hooked handlers stay in place.
        if (isSuccessfull == false)
            return;

        SkillClear();

        LT.GameController.GameCycleEnded -= GameOnCycleEnded;

        LT.GameController.AttackBegin -= GameOnAttackBegin;

        LT.GameController.GameCycleStarted -= GameOnCycleStarted;

        _isListening = false;
    }

    private void GameOnCharacterDead(CharacterBehaviour character)
    {
        // The bleed is cleared when either the character or its current target dies. Only the
        // character's own death unhooks the attack and death handlers.
        if (character != Character.CurrentTargetBehaviour && character != Character)
            return;

        if (character == Character)
        {
            LT.GameController.AttackBegin -= GameOnAttackBegin;

            LT.GameController.CharacterDead -= GameOnCharacterDead;
        }
        
        SkillClear();
    }

    private void GameOnAttackBegin(CharacterBehaviour character)
    {
        if (character != Character)
            return;

        Target = Character.CurrentTargetBehaviour;

        // Random.value lies between 0 and 1, so EffectModifier1 of 0.25 procs on about a quarter
        // of attacks.
        if (Random.value < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1)
        {
            // Clearing first stops any running bleed and removes its effect, so a new proc
            // restarts the bleed instead of stacking a second one.
            SkillClear();
            // The stored handle lets SkillClear stop this particular coroutine.
            _skillTickCoroutine = StartCoroutine("SkillTick");
        }
    }

    public override System.Collections.IEnumerator SkillTick()
    {
        _skill =
            ((GameObject) Instantiate(Resources.Load("Skills/Hunter/BleedingShot"), Target.transform.position, Quaternion.identity))
                .transform;
        
        // Only the part of the shared effect that is shown on the target stays visible.
        if (_skill.FindChild("BleedingShotSelf") != null)
            _skill.FindChild("BleedingShotSelf").gameObject.SetActive(false);

        _skill.transform.parent = Target.CharacterTransform;

        // The tick count is the scaled Duration over the scaled Period. Duration 6000 and Period
        // 1500, each divided by 1500, give 4 / 1 = 4 ticks.
        for (int i = 0;
             i < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount /
             (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period / TimeDivisionCount); i++)
        {
            yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period / TimeDivisionCount);

            // The loop ends early once the target, the character or the effect object is gone.
            if (Target == null || Character == null || _skill == null || _skill.FindChild("BleedingShotTarget") == null)
                break;

            // Below Genie mode the ticks only emit particles and deal no damage.
            if (LT.Game.CurrentBattleMode >= BattleModes.Genie)
                Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);

            _skill.FindChild("BleedingShotTarget").FindChild("spark 14").GetComponent<ParticleEmitter>().Emit();
        }
        
        // On a natural finish, the effect is removed through SkillClear.
        SkillClear();
    }

    public override void SkillClear()
    {
        if (_skillTickCoroutine != null)
        {
            StopCoroutine(_skillTickCoroutine);
            _skillTickCoroutine = null;
        }

        if (_skill != null && _skill.gameObject != null)
            Destroy(_skill.gameObject);
    }
}

/*
 * A one-shot melee hit. SkillStart checks CanUseSkill, attaches the axe-strike effect to the
 * character, plays the Attack animation and starts SkillTick. SkillTick waits, hits the target
 * once and then calls SkillClear. If the game cycle ends, or the character or its target dies, the
 * handlers stop SkillTick and call SkillClear early. SkillClear unhooks both handlers, turns
 * damage intake back on and destroys the effect. Damage in Genie mode and above comes from
 * CalculateEffect; in lower modes it is the character's plain AttackPower.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;

public class GladiatorAxeString : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);

        // The base SkillStart runs first; when CanUseSkill is false afterwards, the method returns
        // before any character state is changed.
        if(CanUseSkill == false)
            return;
        
        Character.SkillToBeUsed = 0;
        
        // An effect left over from an earlier cast is destroyed, so only one effect object stays
        // attached to the character.
        if (_skill != null)
            Destroy(_skill.gameObject);

        Log.Write("GladiatorAxeString.cs: SkillStart", string.Empty);

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Target = target;

        Character.CurrentStatus = CharacterStatus.Skill;
        
        _skill = ((GameObject)
                  Instantiate(Resources.Load("Skills/Gladiator/Axe Strike"), transform.position, Quaternion.identity)).transform;

        _skill.transform.parent = Character.CharacterTransform;
        
        // A positive y component of the rotation quaternion is read as the opposite facing, so the
        // effect is turned 180 degrees to match.
        if(Character.SpineAnimation.transform.rotation.y > 0)
            _skill.transform.Rotate(0, 180, 0);

        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);
        
        StartCoroutine("SkillTick");
        
        SkillTickStarted = true;
    }

    public override System.Collections.IEnumerator SkillTick()
    {
        Log.Write("GladiatorAxeString.cs: SkillTick", string.Empty);

        // Both events hooked here are unhooked in SkillClear, which every exit path reaches:
        // normal completion and both handlers.
        LT.GameController.CharacterDead += GameController_CharacterDead;

        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        // Damage intake stays off only during the wind-up. SkillClear also turns it back on,
        // because the coroutine may be stopped mid-wait.
        Character.IsTakeDamageActive = false;

        // This class sets its own divisor. A configured wait of 3000 gives a 2-second delay.
        TimeDivisionCount = 1500;

        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

        Character.IsTakeDamageActive = true;

        PlaySkillAudio();

        yield return new WaitForSeconds(SkillTime);

        // The comparison relies on enum order: Genie and every mode declared after it use the
        // rolled skill damage.
        if ((LT.Game.CurrentBattleMode) >= BattleModes.Genie)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

            Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);
        }
        else
            Target.DecreaseHealth(Character, Character.AttackPower, DamageTypes.Normal);

        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");

        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // The hit is cancelled if either side dies, because both the attacker and the target are
        // needed to deal it.
        if (characterBehaviour == Character ||
            characterBehaviour == Target)
        {
            StopCoroutine("SkillTick");

            SkillClear();
        }
    }

    public override void SkillClear()
    {
        Log.Write("GladiatorAxeString.cs: SkillClear", string.Empty);

        LT.GameController.CharacterDead -= GameController_CharacterDead;

        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        Character.IsTakeDamageActive = true;

        SkillTickStarted = false;

        StatusArrangmentAfterSkill();

        if (_skill != null)
            Destroy(_skill.gameObject);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorAxeString.cs: CalculateEffect", string.Empty);

        bool isCritical;

        float effectFactor = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, 0, out isCritical,
                                                                            (int)Character.HeroInfos.FinalCharacterStats.CriticalChance,
                                                                            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        // The level is cast to a tier to look up its modifier. A roll of 100 with EffectModifier1
        // of 0.5 gives 100 * 1.5 = 150.
        effectFactor *= 1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        
        return effectFactor;
    }
}

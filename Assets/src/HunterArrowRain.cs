/*
 * Runs the hunter's Arrow Rain. SkillStart spawns the effect at the target, places its self part
 * on the hunter, hides its target part and starts SkillTick. SkillTick waits out the wind-up,
 * shows the target part and waits half a second more. It then damages every opponent near the
 * target and keeps the effect for the skill's duration before SkillClear. _statusPending records
 * whether cleanup has to restore the state set before the strike.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using System.Collections;

public class HunterArrowRain : LegendarySkill
{
    private Transform _skill;

    private Transform _target;

    private bool _statusPending;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        // The base SkillStart decides CanUseSkill; when it is false, nothing here changes.
        if (CanUseSkill == false)
            return;
        Character.SkillToBeUsed = 0;
        //Check clone skill
        if (_skill != null) Destroy(_skill.gameObject);

        Log.Write("HunterArrowRain.cs: SkillStart");

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Target = target;
        _target = target.transform;

        Character.CurrentStatus = CharacterStatus.Skill;
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Hunter/ArrowRain"), _target.position, Quaternion.identity)).transform;
        _skill.Find("ArrowRainSelf").position = Character.transform.position;
        // The target part stays hidden until the wind-up ends in SkillTick.
        _skill.FindChild("ArrowRainTarget").gameObject.SetActive(false);
        Character.SpineAnimation.state.SetAnimation(1, "ArrowRain", false);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }


    public override IEnumerator SkillTick()
    {
        Log.Write("HunterArrowRain.cs: SkillTick");
        PlaySkillAudio();
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        // Marks the window in which damage is off and the status is still Skill, so SkillClear can
        // undo both if the coroutine is stopped early.
        _statusPending = true;
        Character.IsTakeDamageActive = false;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        Character.IsTakeDamageActive = true;
        _skill.FindChild("ArrowRainTarget").gameObject.SetActive(true);
        // This half-second pause sits between showing the target part and dealing the damage.
        yield return new WaitForSeconds(0.5f);
        SkillOperations();
        StatusArrangmentAfterSkill();
        _statusPending = false;

        // Damage is dealt once; this wait only keeps the effect alive for the level's duration.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].Duration/TimeDivisionCount);
        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {

        if (characterBehaviour == Target || characterBehaviour == Character)
        {

            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    public override void SkillClear()
    {
        Log.Write("HunterArrowRain.cs: SkillClear");

        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        SkillTickStarted = false;
        // Restores damage-taking and status only when the strike never ran, and resets the status
        // only if it is still Skill.
        if (_statusPending)
        {
            _statusPending = false;
            Character.IsTakeDamageActive = true;
            if (Character.CurrentStatus == CharacterStatus.Skill) StatusArrangmentAfterSkill();
        }
        if (_skill != null) Destroy(_skill.gameObject);
    }

    public void SkillOperations()
    {
        // Effect is computed once, so every opponent that is hit takes the same amount.
        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
        if (LT.Game.CurrentBattleMode > BattleModes.Online) //selfoffline
        {
            // The opposing team is chosen by which team holds the caster.
            if (LT.GameController.MyTeam.Contains(Character))
            {
                foreach (var ch in LT.GameController.OtherTeam)
                {
                    // The radius is EffectModifier2 of the Level2 tier whatever SkillLevel is. It
                    // is measured in x and y from the target's position at strike time, since
                    // _target is the target's own transform.
                    if (IsHeroInsideTheEffectiveRadius(ch.transform.position.x, ch.transform.position.y, _target.position.x, _target.position.y, LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillTier.Level2].EffectModifier2))
                    {
                        ch.DecreaseHealth(Character, Effect, DamageTypes.Normal);
                    }
                }
            }
            else
            {
                foreach (var cha in LT.GameController.MyTeam)
                {
                    if (IsHeroInsideTheEffectiveRadius(cha.transform.position.x, cha.transform.position.y, _target.position.x, _target.position.y, LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillTier.Level2].EffectModifier2))
                    {
                        cha.DecreaseHealth(Character, Effect, DamageTypes.Normal);
                    }
                }
            }
        }
    }


    public override float CalculateEffect(int level)
    {
        Log.Write("Hunter Arrow Rain.cs: CalculateEffect");
        float effect = RandomNumberGenerator.Instance.ArrangedRandom(Character.CurrentMinDamage, Character.CurrentMaxDamage);
        // Adds 1 to the modifier: a roll of 50 with EffectModifier1 0.4 gives 70.
        effect *= 1f + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)level].EffectModifier1;
        return effect;
    }
}

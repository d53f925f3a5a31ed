/*
 * Runs a channelled self-heal. SkillStart spawns the effect under the character, plays the track-1
 * animation and starts SkillTick by name. SkillTick makes the character untouchable, waits the
 * wind-up, then heals a share of maximum hit points once per period for the skill's duration.
 * SkillClear undoes everything SkillTick set up. It is reached either at the end of the loop or
 * early through the death or successful cycle-end handlers, which stop the coroutine first.
 */
using System.Collections;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class MonkMeditation : LegendarySkill
{
    private Transform _skill;
    public override void SkillStart(CharacterBehaviour target)
    {
        // A previous effect instance is destroyed so that recasting never leaves two attached to
        // the character.
        if (this._skill != null)
        {
            GameObject.Destroy(this._skill.gameObject);
        }

        this.Character.SkillToBeUsed = 0;
        Log.Write("MonkMeditation.cs: SkillStart");
        this.Character.CurrentStatus = CharacterStatus.Skill;
        this.Character.UsingSkill = true;

        this.SkillLevel = this.Character.HeroInfos.SpentSkillPoints[this.SkillId];
        this._skill = ((GameObject)Instantiate(Resources.Load("Skills/Monk/Meditation"), this.transform.position, Quaternion.identity)).transform;
        this._skill.transform.parent = this.Character.CharacterTransform;
        this.Character.SpineAnimation.state.SetAnimation(1, "Meditation", false);
        this.Character.SpineAnimation.state.GetCurrent(1).TimeScale = 1.2f;
        // Started by name so the handlers can stop it with StopCoroutine("SkillTick").
        this.StartCoroutine("SkillTick");
        this.SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("MonkMeditation.cs: SkillTick");
        this.PlaySkillAudio();
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        // The collider is off and damage is disabled for the whole channel; SkillClear turns both
        // back on.
        Character.CharacterTransform.GetComponent<Collider>().enabled = false;
        Character.IsTakeDamageActive = false;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / this.TimeDivisionCount);
        // Computed once after the wind-up. For example, 1000 hit points with EffectModifier1 0.05
        // gives 50 per tick.
        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

        // The tick count is Duration divided by Period, and TimeDivisionCount cancels out. For
        // example, Duration 10 and Period 2 give five ticks whatever the divisor.
        for (int i = 0; i < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)this.SkillLevel].Duration / this.TimeDivisionCount / (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)this.SkillLevel].Period / this.TimeDivisionCount); i++)
        {
            yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)this.SkillLevel].Period / this.TimeDivisionCount);
            // Below Online battle mode the ticks still wait but heal nothing.
            if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            {
                this.Character.IncreaseHealth(this.Effect, DamageTypes.Normal);
            }
        }

        // The track may already be empty once the animation has finished, so the speed reset is
        // guarded.
        if (this.Character.SpineAnimation.state.GetCurrent(1) != null)
        {
            this.Character.SpineAnimation.state.GetCurrent(1).TimeScale = 1f;
        }
        this.SkillClear();
    }


    /// <summary>
    /// Failed cycle ends are ignored and leave the channel running.
    /// </summary>
    void GameController_GameCycleEnded(bool isSuccessfull)
    {
        if (!isSuccessfull)
        {
            return;
        }

        StopCoroutine("SkillTick");
        this.SkillClear();
    }

    void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == this.Character)
        {
            StopCoroutine("SkillTick");
            this.SkillClear();
        }
    }

    public override void SkillClear()
    {
        Log.Write("MonkMeditation.cs: SkillClear");
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        this.SkillTickStarted = false;
        Character.CharacterTransform.GetComponent<Collider>().enabled = true;
        Character.IsTakeDamageActive = true;
        this.Character.UsingSkill = false;
        if (this._skill != null)
        {
            GameObject.Destroy(this._skill.gameObject);
        }
        this.StatusArrangmentAfterSkill();
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("MonkMeditation.cs: CalculateEffect");
        float amount = this.Character.HeroInfos.FinalCharacterStats.HitPoints;
        amount *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        return amount;
    }
}

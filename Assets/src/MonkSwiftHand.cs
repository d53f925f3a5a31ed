/*
 * Temporarily changes the character's attack speed. SkillStart remembers the current attack
 * waiting time and starts SkillTick by name. SkillTick blocks damage during the wind-up, applies
 * the new speed, hands status back, waits the buff duration and calls SkillClear, which restores
 * the remembered value. Death of the character or a successful cycle end stops the coroutine and
 * clears early.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class MonkSwiftHand : LegendarySkill
{
    private Transform _skill;
    private float _tempSpeed;
    private bool _statusPending;
    public override void SkillStart(CharacterBehaviour target)
    {
        if (this._skill != null)
        {
            GameObject.Destroy(this._skill.gameObject);
        }

        this.Character.SkillToBeUsed = 0;

        Log.Write("MonkSwiftHand.cs: SkillStart");
        this.Character.CurrentStatus = CharacterStatus.Skill;
        // Captured before the buff so that SkillClear can set CurrentAttackSpeed back to it.
        this._tempSpeed = this.Character.AttackWaitingTime;
        this.SkillLevel = this.Character.HeroInfos.SpentSkillPoints[this.SkillId];
        this._skill = ((GameObject)Instantiate(Resources.Load("Skills/Monk/SwiftHand"), this.transform.position, Quaternion.identity)).transform;
        this._skill.transform.parent = Character.CharacterTransform;
        this.Character.SpineAnimation.state.SetAnimation(1, "SwiftHand", false);
        this.StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("MonkSwiftHand.cs: SkillTick");
        this.PlaySkillAudio();
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        // Marks that the post-skill status step has not run yet; SkillClear checks it when the
        // skill is interrupted during the wind-up.
        _statusPending = true;
        Character.IsTakeDamageActive = false;
        // Damage is blocked only for the wind-up and is re-enabled right after it.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / this.TimeDivisionCount);
        Character.IsTakeDamageActive = true;

        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            this.Effect = CalculateEffect(this.Character.HeroInfos.SpentSkillPoints[this.SkillId]);
            // For example, a waiting time of 1.5 with EffectModifier1 0.2 gives 1.8.
            Character.CurrentAttackSpeed = Effect;
        }

        // Status is handed back at once, so the character acts normally while the buff lasts.
        this.StatusArrangmentAfterSkill();
        _statusPending = false;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)this.SkillLevel].Duration / this.TimeDivisionCount);
        SkillClear();
    }

    void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == this.Character)
        {
            StopCoroutine("SkillTick");
            this.SkillClear();
        }
    }

    void GameController_GameCycleEnded(bool isSuccessfull)
    {
        if (!isSuccessfull)
        {
            return;
        }

        StopCoroutine("SkillTick");
        this.SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("MonkSwiftHand.cs: SkillClear");
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        this.SkillTickStarted = false;
        // Only an interruption before the wind-up ended reaches this branch. The status step runs
        // only if the character is still in Skill status, so it never runs twice.
        if (_statusPending)
        {
            _statusPending = false;
            Character.IsTakeDamageActive = true;
            if (this.Character.CurrentStatus == CharacterStatus.Skill)
            {
                this.StatusArrangmentAfterSkill();
            }
        }
        // Mirrors the Online mode check that applied the buff.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Character.CurrentAttackSpeed = this._tempSpeed;
        }
        if (this._skill != null)
        {
            GameObject.Destroy(this._skill.gameObject);
        }
    }

    public override bool IsUsable()
    {
        Log.Write("MonkSwiftHand.cs: IsUsable");

        return !(this.Character.CurrentTarget == null || this.Character.CurrentStatus != CharacterStatus.Attacking);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");

        float amount = this.Character.AttackWaitingTime;
        amount *= 1f + LT.SkillInfos[this.SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        return amount;
    }

}

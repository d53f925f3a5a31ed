/*
 * Single-target strike. SkillStart defers to the base check, spawns the effect facing the same way
 * as the character and starts SkillTick by name. After the wind-up, SkillTick damages the stored
 * target once, waits SkillTime and clears. Death of either the character or the target, or a
 * successful cycle end, stops the coroutine and runs SkillClear.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class MonkTigerPuch : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);

        // The base call decides CanUseSkill. When it is false nothing here runs, not even the
        // reset of SkillToBeUsed.
        if (!this.CanUseSkill)
        {
            return;
        }

        this.Character.SkillToBeUsed = 0;

        if (this._skill != null)
        {
            GameObject.Destroy(this._skill.gameObject);
        }

        Log.Write("MonkTigerPuch.cs: SkillStart");
        this.Character.CurrentStatus = CharacterStatus.Skill;

        this.SkillLevel = this.Character.HeroInfos.SpentSkillPoints[this.SkillId];
        // Stored for SkillTick and for the death handler, which also ends the skill when the
        // target dies.
        this.Target = target;
        this._skill = ((GameObject)Instantiate(Resources.Load("Skills/Monk/TigerPuch"), this.transform.position, Quaternion.identity)).transform;
        this._skill.transform.parent = Character.CharacterTransform;

        // A positive y component of the animation rotation turns the effect 180 degrees and moves
        // it one unit back on z.
        if (this.Character.SpineAnimation.transform.rotation.y > 0)
        {
            this._skill.transform.Rotate(0, 180, 0);
            this._skill.transform.position = new Vector3(this._skill.transform.position.x, this._skill.transform.position.y, this._skill.transform.position.z - 1);
        }

        this.Character.SpineAnimation.state.SetAnimation(1, "TigerPuch", false);
        this.StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("MonkTigerPuch.cs: SkillTick");
        this.PlaySkillAudio();
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        // Damage stays blocked through the wind-up and SkillTime until SkillClear turns it back
        // on.
        Character.IsTakeDamageActive = false;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / this.TimeDivisionCount);

        // Online or higher mode rolls damage through CalculateEffect; lower modes use the flat
        // AttackPower.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            this.Target.DecreaseHealth(this.Character, Effect, DamageTypes.Normal);
        }
        else
        {
            this.Target.DecreaseHealth(this.Character, Character.AttackPower, DamageTypes.Normal);
        }

        yield return new WaitForSeconds(this.SkillTime);
        SkillClear();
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

    void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // The strike ends early if either side of it dies.
        if (characterBehaviour == this.Character || characterBehaviour == this.Target)
        {
            StopCoroutine("SkillTick");
            this.SkillClear();
        }
    }

    public override void SkillClear()
    {
        Log.Write("MonkTigerPuch.cs: SkillClear");
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        this.SkillTickStarted = false;
        Character.IsTakeDamageActive = true;

        if (this._skill != null)
        {
            GameObject.Destroy(this._skill.gameObject);
        }

        this.StatusArrangmentAfterSkill();
    }

    public override bool IsUsable()
    {
        Log.Write("MonkTigerPuch.cs: IsUsable");

        return !(this.Character.CurrentTarget == null || this.Character.CurrentStatus != CharacterStatus.Attacking);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");
        bool isCriticalHit;
        // Min, max and critical chance are truncated to int, and the critical flag is not used
        // further.
        float value = RandomNumberGenerator.Instance.CalculateDamage((int)this.Character.CurrentMinDamage, (int)this.Character.CurrentMaxDamage, 0, out isCriticalHit, (int)Character.HeroInfos.
            FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        // For example, a roll of 100 with EffectModifier1 0.5 gives 150.
        value *= 1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        return value;
    }
}

/*
 * Combines an active self-heal with a passive cooldown cut. The active part spawns the effect and
 * sets the animation state speed to 1.1. After the wind-up, in Online or higher mode, it heals
 * full hit points and blocks damage, then clears after 2.5 seconds. The passive part resets the
 * skill cooldown and listens for the first successful use of this skill, shortening its cooldown
 * once per reset.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PaladinDivineIntervention : LegendarySkill
{
    private Transform _skill;
    private bool _isListening;
    private bool _coolDownSet;
    public override void SkillStart(CharacterBehaviour target)
    {
        if (this._skill != null)
        {
            GameObject.Destroy(this._skill.gameObject);
        }

        this.Character.SkillToBeUsed = 0;

        Log.Write("PaladinDivineIntervention.cs: SkillStart");
        this.Character.CurrentStatus = CharacterStatus.Skill;

        this._skill = ((GameObject)Instantiate(Resources.Load("Skills/Paladin/DivineIntervention"), this.transform.position, Quaternion.identity)).transform;
        this._skill.transform.parent = Character.CharacterTransform;
        // Sets the time scale of the whole animation state, not of one track entry.
        this.Character.SpineAnimation.state.TimeScale = 1.1f;
        this.Character.SpineAnimation.state.SetAnimation(1, "DivineIntervention", false);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("PaladinDivineIntervention.cs: SkillTick");
        this.PlaySkillAudio();
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        // The character cannot start other skills until SkillClear.
        Character.CanUseSkill = false;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / this.TimeDivisionCount);

        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            // Damage is blocked only in Online or higher mode, and stays off until SkillClear.
            Character.IsTakeDamageActive = false;
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            this.Character.IncreaseHealth(this.Effect, DamageTypes.Normal);
        }

        yield return new WaitForSeconds(2.5f);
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
        Log.Write("PaladinDivineIntervention.cs: SkillClear");
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        this.SkillTickStarted = false;
        Character.IsTakeDamageActive = true;
        Character.CanUseSkill = true;
        Destroy(this._skill.gameObject);
        this.StatusArrangmentAfterSkill();
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("PaladinDivineIntervention.cs: CalculateEffect");

        // The level is ignored; the heal is always the full hit points.
        float amount = this.Character.HeroInfos.FinalCharacterStats.HitPoints;
        return amount;
    }

    public override void CalculatePassiveEffect()
    {
        Log.Write("PaladinDivineIntervention.cs: CalculatePassiveEffect");
        // Reset here so that the next successful use can shorten the cooldown again.
        this._coolDownSet = false;
        // The cooldown returns to OriginalCooldown before any reduction applies.
        this.Character.Character.CharacterSkills[this.SkillId].CooldownTime = this.OriginalCooldown;

        if (!this._isListening)
        {
            LT.Game.UseSkillCompleted += UseSkillCompleted;
            this._isListening = true;
        }
    }

    void UseSkillCompleted(bool isSuccessful, CharacterData.CharacterTypes character, int skillId)
    {
        // Ignores failed uses, other character types, other skills and any use after the cut has
        // already been applied.
        if (!isSuccessful || this._coolDownSet || character != this.Character.Character.CharacterType || skillId != this.SkillId)
        {
            return;
        }

        this._coolDownSet = true;
        // Effect holds the cooldown here; SkillTick recomputes it before healing.
        this.Effect = this.Character.Character.CharacterSkills[this.SkillId].CooldownTime;
        this.SkillLevel = this.Character.HeroInfos.SpentSkillPoints[this.SkillId];
        // For example, a cooldown of 60 with EffectModifier1 0.25 gives 45. The result is written
        // to both the stored cooldown and the remaining cooldown.
        this.Effect *= 1 - LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)this.SkillLevel].EffectModifier1;
        this.Character.Character.CharacterSkills[skillId].CooldownTime = this.Effect;
        this.Character.Skills[skillId].RemainingCooldown = this.Effect;
    }
}

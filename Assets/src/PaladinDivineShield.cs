/*
 * Grants the paladin a timed damage immunity. SkillStart spawns the effect parented to the hero,
 * stretches the rune10 child's curve animation to the shield duration plus one second, plays the
 * clip and starts SkillTick by name. SkillTick subscribes to the death and cycle-end events,
 * blocks damage intake, releases the hero's status after one second, then waits on
 * ProcessSkillDependentOnFixedTime. SkillClear can be reached from the coroutine's end or from
 * either handler, and it unsubscribes and undoes the damage changes.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

/// <summary>
/// Zeroes damage taken for Duration, and SkillClear restores the multiplier to 1.
/// </summary>
public class PaladinDivineShield : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        // Destroys a leftover effect from an earlier cast, so only one effect object follows the
        // hero.
        if (this._skill != null)
        {
            GameObject.Destroy(this._skill.gameObject);
        }

        this.Character.SkillToBeUsed = 0;

        Log.Write("PaladinDivineShield.cs: SkillStart");
        this.Character.CurrentStatus = CharacterStatus.Skill;

        this.SkillLevel = this.Character.HeroInfos.SpentSkillPoints[this.SkillId];
        this._skill = ((GameObject)Instantiate(Resources.Load("Skills/Paladin/DivineShield"), this.transform.position, Quaternion.identity)).transform;
        this._skill.transform.parent = Character.CharacterTransform;
        ((NcCurveAnimation)this._skill.FindChild("rune10").GetComponent<NcCurveAnimation>()).m_fDurationTime = (LT.SkillInfos[this.SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)this.SkillLevel].Duration / this.TimeDivisionCount) + 1;
        this.Character.SpineAnimation.state.SetAnimation(1, "DivineShield", false);
        // The coroutine is started by name so that the handlers can stop it with
        // StopCoroutine("SkillTick").
        StartCoroutine("SkillTick");
        this.SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("PaladinDivineShield.cs: SkillTick");
        this.PlaySkillAudio();
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        var skillInfo = LT.SkillInfos[this.SkillId];
        // For example, a Duration of 10 with a TimeDivisionCount of 2 gives a 5 second shield.
        var skillDuration = (skillInfo.SkillEffectsPerLevel[(SkillData.SkillTier)this.SkillLevel].Duration / this.TimeDivisionCount);
        Character.IsTakeDamageActive = false;

        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            // This is set only in Online or higher modes, and SkillClear sets it back to 1 under
            // the same check.
            Character.TakeDamageMultipler = 0;
        }

        yield return new WaitForSeconds(1);

        // Releases the hero's status after 1 second while the shield continues.
        this.StatusArrangmentAfterSkill();
        // SkillClear runs only after the timed process finishes.
        yield return StartCoroutine(this.ProcessSkillDependentOnFixedTime(skillDuration, this.SkillTickFactor, this));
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
        if (characterBehaviour == this.Character)
        {
            StopCoroutine("SkillTick");
            this.SkillClear();
        }
    }

    public override void SkillClear()
    {
        Log.Write("PaladinDivineShield.cs: SkillClear");
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        this.SkillTickStarted = false;
        // Re-enables damage intake in every mode, since SkillTick disabled it without a mode
        // check.
        Character.IsTakeDamageActive = true;

        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Character.TakeDamageMultipler = 1;
        }

        if (this._skill != null)
        {
            GameObject.Destroy(this._skill.gameObject);
        }
    }

    /// <summary>
    /// This does not feed the shield itself.
    /// </summary>
    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");

        float amount = this.Character.HeroInfos.FinalCharacterStats.HitPoints;
        // For example, 1000 HP gives 200 at level 1 and 300 at level 2, and any other level,
        // including 0, falls to the default and gives 500.
        switch (level)
        {
            case 1:
                amount *= 0.2f;
                break;
            case 2:
                amount *= 0.3f;
                break;
            default:
                amount *= 0.5f;
                break;
        }

        return amount;
    }

}

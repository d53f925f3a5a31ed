/*
 * Makes a non-boss target wander randomly for a time, unable to pick targets, then restores its
 * previous target and status. SkillStart spawns the effect on the caster and moves its marker onto
 * the target. SkillTick waits a fixed 1.5 seconds, starts the wandering through
 * SkillOperations(true), waits the level's duration and calls SkillClear, which undoes it through
 * SkillOperations(false). Each successful move of the target triggers another random move, so the
 * wandering continues until clearing. The death and successful cycle-end handlers stop the
 * coroutine by name and clear early.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class SinLordFear : LegendarySkill
{
    Transform _skill;
    Transform _target;
    /// <summary>
    /// Marker that is reparented to the target, so it is no longer destroyed with _skill and needs
    /// its own Destroy in SkillClear.
    /// </summary>
    Transform _fearTarget;
    int _index;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        
        if (!CanUseSkill)
        {
            return;
        }

        Character.SkillToBeUsed = (int)Skills.Pass;

#pragma warning disable 612,618
        if (_skill != null) Destroy(_skill.gameObject);
#pragma warning restore 612,618

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Log.Write("SinLordFear.cs: SkillStart");

        Character.CurrentStatus = CharacterStatus.Skill;
        _target = target.transform;
        Target = target;

        // Bosses are not affected: the method returns before the coroutine starts, so the caster's
        // status is arranged here instead.
        if (Target.IsBoss)
        {
            StatusArrangmentAfterSkill();
            return;
        }

        // Spawned at this component's position and parented to the caster, not the target.
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/SinLord/SinLordFear"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

        // Places the marker 0.2 units above the target before reparenting it to the target so it
        // follows the target.
        _skill.FindChild("FearTarget").position = new Vector3(_target.position.x, _target.position.y + 0.2f, _target.position.z);
        _fearTarget = _skill.FindChild("FearTarget");
        _fearTarget.transform.parent = Target.CharacterTransform;

        Character.SpineAnimation.state.SetAnimation(1, "Rise", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("SinLordFear.cs: SkillTick");

        PlaySkillAudio();

        LegendaryTeam.Instance.GameController.CharacterDead += GameController_CharacterDead;
        LegendaryTeam.Instance.GameController.GameCycleEnded += GameController_GameCycleEnded;

        Character.IsTakeDamageActive = false;

        // Fixed wind-up independent of the skill data, during which the caster takes no damage.
        yield return new WaitForSeconds(1.5f);

        Character.IsTakeDamageActive = true;

        // Subscribed only after the wind-up, so moves made before the fear begins do not trigger
        // random movement.
        LegendaryTeam.Instance.GameController.MoveCompleted += GameOnMoveCompleted;
        SkillOperations(true);

        StatusArrangmentAfterSkill();
        yield return
            new WaitForSeconds(
                LegendaryTeam.Instance.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].Duration /
                TimeDivisionCount);

        SkillClear();
    }

    void GameController_GameCycleEnded(bool isSuccessfull)
    {
        // Failed cycle ends leave the fear running.
        if (!isSuccessfull)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == Character || characterBehaviour == Target)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    void GameOnMoveCompleted(bool isSuccessfull, CharacterBehaviour characterBehaviour, Vector3 targetPosition)
    {
        if (characterBehaviour == Target && isSuccessfull)
        {
            RandomMovement();
        }
    }

    /// <summary>
    /// Passing true locks the target out of choosing targets and starts it moving; passing false
    /// restores the target and status from PreviousTarget and PreviousStatus. The target's collider
    /// is toggled only when the target is not a Priest.
    /// </summary>
    public void SkillOperations(bool startOperations)
    {
        if (startOperations)
        {
            Target.CurrentTarget = null;
            Target.CurrentStatus = CharacterStatus.Standing;
            Target.CanChooseTarget = false;
            Target.UsingSkill = true;

            Target.CurrentStatus = CharacterStatus.Moving;
            RandomMovement();

            if (Target.Character.CharacterType == CharacterTypes.Priest)
            {
                return;
            }

            Target.CharacterTransform.GetComponent<Collider>().enabled = false;
        }
        else
        {
            Target.CurrentTarget = Target.PreviousTarget;
            Target.CurrentStatus = Target.PreviousStatus;
            Target.CanChooseTarget = true;
            Target.UsingSkill = false;

            if (Target.Character.CharacterType == CharacterTypes.Priest)
            {
                return;
            }

            Target.CharacterTransform.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Does nothing in Online mode, so the target gets no random moves there.
    /// </summary>
    public void RandomMovement()
    {
        if (LegendaryTeam.Instance.Game.CurrentBattleMode == BattleModes.Online)
        {
            return;
        }

        // X is drawn between the left and right borders' local x, and Y between their local y
        // values.
        var randomX = RandomNumberGenerator.Instance.Random(
            LegendaryTeam.Instance.GameController.LeftBorderTransform.transform.localPosition.x, 
            LegendaryTeam.Instance.GameController.RightBorderTransform.transform.localPosition.x);

        var randomY = RandomNumberGenerator.Instance.Random(
            LegendaryTeam.Instance.GameController.LeftBorderTransform.transform.localPosition.y, 
            LegendaryTeam.Instance.GameController.RightBorderTransform.transform.localPosition.y);

        LegendaryTeam.Instance.Game.BeginMovement(Target, new Vector3(randomX, randomY, 0), true);
    }

    public override void SkillClear()
    {
        Log.Write("SinLordFear.cs: SkillClear");

        LegendaryTeam.Instance.GameController.CharacterDead -= GameController_CharacterDead;
        LegendaryTeam.Instance.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LegendaryTeam.Instance.GameController.MoveCompleted -= GameOnMoveCompleted;

        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;

        // SkillOperations(false) runs only when a target was set.
        if (Target != null)
        {
            SkillOperations(false);
        }

#pragma warning disable 612,618
        if (_skill != null) Destroy(_skill.gameObject);
        if (_fearTarget != null) Destroy(_fearTarget.gameObject);
#pragma warning restore 612,618
    }

    public override bool IsUsable()
    {
        Log.Write("SinLordFear.cs: IsUsable");

        return Character.CurrentTarget != null;
    }

    /// <summary>
    /// Rolls damage with the crit settings and scales it by level: level 1 gives 2.5×, level 2
    /// gives 3.25× and any other level 4×, so a roll of 100 at level 2 yields 325.
    /// </summary>
    public override float CalculateEffect(int level)
    {
        Log.Write("SinLordReanimation.cs: CalculateEffect");

        bool isCriticalHit;
        float calculatedEffect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, 0, out isCriticalHit, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        switch (level)
        {
            case 1:
                calculatedEffect *= 2.5f;
                break;
            case 2:
                calculatedEffect *= 3.25f;
                break;
            default:
                calculatedEffect *= 4;
                break;
        }

        return calculatedEffect;
    }
}

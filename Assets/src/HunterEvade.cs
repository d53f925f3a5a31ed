/*
 * Lets the caster evade for a set time: after a wind-up it is offset from its spot, made
 * untargetable and immune, and enemies aiming at it are told to attack again. SkillStart refuses
 * when the caster is the last member of its team, spawns the evade effect and starts SkillTick by
 * name. SkillTick stores the caster's local position, moves it, runs SkillOperations and waits out
 * the duration before SkillClear. SkillClear puts the caster back, re-adds it to
 * CharactersOnScreen if missing and restores its flags.
 */
using System.Collections;
using UnityEngine;

public class HunterEvade : LegendarySkill
{
    private Transform _skill;
    private Transform _weapon;
    private Transform _healthObject;
    private Vector3 _previousCharacterPos;

    public override void SkillStart(CharacterBehaviour target)
    {
       
        // Does nothing when the caster is the only member of its team; no base.SkillStart call or
        // CanUseSkill check is made here.
        if ((LT.GameController.MyTeam.Contains(Character) && LT.GameController.MyTeam.Count == 1) ||
            (LT.GameController.OtherTeam.Contains(Character) && LT.GameController.OtherTeam.Count == 1))
        {
            return;
        }

        if (_skill != null)
            Destroy(_skill.gameObject);

        Character.SkillToBeUsed = 0;

        Log.Write("HunterEvade.cs: SkillStart");

        Character.CurrentStatus = CharacterStatus.Skill;

        // The effect sits at the Shadow child's x and y, 0.1 further along z than the caster, and
        // is parented to the game controller so it does not move with the caster.
        var tempPos = new Vector3(Character.CharacterTransform.FindChild("Shadow").position.x,
            Character.CharacterTransform.FindChild("Shadow").position.y,
            Character.CharacterTransform.position.z + 0.1f);

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Hunter/Evade"),
                tempPos, Quaternion.identity)).transform;

        _skill.transform.parent = LT.GameController.transform;

        Character.SpineAnimation.state.SetAnimation(1, "Evade", false);
        // The wind-up plays at 0.9 speed; SkillTick sets it back to 1 after the wait.
        Character.SpineAnimation.state.GetCurrent(1).TimeScale = 0.9f;

        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("HunterEvade.cs: SkillTick");

        PlaySkillAudio();

        Character.IsTakeDamageActive = false;

        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution /TimeDivisionCount);

        Character.CanMove = false;

        var skillInfo = LT.SkillInfos[SkillId];

        var skillDuration = skillInfo.SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;

        LT.GameController.GameCycleEnded += Game_GameCycleEnded;
        LT.GameController.CharacterDead += GameOnCharacterDead;

        // Saved so SkillClear can return the caster here; the shift below adds 60 to local y and
        // 650 to local z.
        _previousCharacterPos = Character.CharacterTransform.localPosition;

        Character.CharacterTransform.localPosition = new Vector3(Character.CharacterTransform.localPosition.x,Character.CharacterTransform.localPosition.y + 60,
            Character.CharacterTransform.localPosition.z + 650);

        // Damage is on only briefly, as SkillOperations turns it off again at once.
        Character.IsTakeDamageActive = true;

        if (Character.SpineAnimation.state.GetCurrent(1) != null)
            Character.SpineAnimation.state.GetCurrent(1).TimeScale = 1;

        SkillOperations();

        // StatusArrangmentAfterSkill runs half a second later while the skill continues;
        // SkillClear calls it again at the end.
        LT.DoAfterGivenTime(0.5f, StatusArrangmentAfterSkill);

        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));

        SkillClear();
    }

    private void Game_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");

        SkillClear();
    }


    private void GameOnCharacterDead(CharacterBehaviour character)
    {
        if (character != Character)
         return;

        StopCoroutine("SkillTick");

        SkillClear();

    }

    public void SkillOperations()
    {
        Character.IsTargetable = false;
        Character.IsTakeDamageActive = false;

        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var character in LT.GameController.OtherTeam)
            {
                // Only enemies whose current target is this caster and whose attack range is below
                // 300 are made to call AutomaticAttack.
                if (character.CurrentTarget == Character.CharacterTransform && character.CurrentAttackRange < 300)
                {
                    character.AutomaticAttack();
                }
            }
        }
        else
        {
            foreach (var character in LT.GameController.MyTeam)
            {
                if (character.CurrentTarget == Character.CharacterTransform && character.CurrentAttackRange < 300)
                {
                    character.AutomaticAttack();
                }
            }
        }
    }

    public override void SkillClear()
    {
        Log.Write("HunterEvade.cs: SkillClear");

        LT.GameController.GameCycleEnded -= Game_GameCycleEnded;
        LT.GameController.CharacterDead -= GameOnCharacterDead;

        // Added only when missing, so this call creates no duplicate entry.
        if (!LT.GameController.CharactersOnScreen.Contains(Character))
            LT.GameController.CharactersOnScreen.Add(Character);

        SkillTickStarted = false;
        Character.CanMove = true;
        Character.CanUseSkill = true;
        Character.IsTargetable = true;
        Character.IsTakeDamageActive = true;

        Character.CharacterTransform.localPosition = _previousCharacterPos;
        
        if(_skill != null)
            Destroy(_skill.gameObject);

        StatusArrangmentAfterSkill();
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");

        bool isCritical;

        float randomAttackDamage = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage,
            0,out isCritical ,(int)Character.HeroInfos.FinalCharacterStats.CriticalChance, 
            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        // Level 1 multiplies rolled damage by 2.5 and level 2 by 3.25; any other level, 0
        // included, uses 4, so 100 at level 2 gives 325.
        switch (level)
        {
            case 1:
                randomAttackDamage *= 2.5f;
                break;
            case 2:
                randomAttackDamage *= 3.25f;
                break;
            default:
                randomAttackDamage *= 4f;
                break;
        }

        return randomAttackDamage;
    }
}

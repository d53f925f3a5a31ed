/*
 * Grants a timed poison buff. SkillStart spawns the daggers effect on the character, pins its two
 * poison children to the hand bones and starts SkillTick by name. After the wind-up, SkillTick
 * subscribes to the game events, raises the attack multiplier from Online upward, returns the
 * character to normal combat and holds the buff for its duration before SkillClear undoes it.
 * While subscribed, each attack the character begins starts a SkillOperations coroutine that
 * poisons the attacked target once per period.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class AssassinVenomDaggers : LegendarySkill
{
    private Transform _skill;
    protected Transform VenomRightPoison;
    protected Transform VenomLeftPoison;

    public override void SkillStart(CharacterBehaviour target)
    {
        if (_skill != null)
            Destroy(_skill.gameObject);
        Character.SkillToBeUsed = 0;
        Log.Write("AssassinVenomDaggers.cs: SkillStart");
        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Target = target;
        WillBeArrangeBoneTransform = true;
        _skill =
            ((GameObject)
                Instantiate(Resources.Load("Skills/Assassin/VenomDaggers"),
                    transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;
        VenomRightPoison = _skill.FindChild("virticalRight").transform;
        StartCoroutine(ArrangeBone("Right_hand", VenomRightPoison, 50, 50));
        VenomLeftPoison = _skill.FindChild("virticalLeft").transform;
        StartCoroutine(ArrangeBone("Left_hand", VenomLeftPoison, -50, -50));
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("AssassinVenomDaggers.cs: SkillTick");
        PlaySkillAudio();
        Character.IsTakeDamageActive = false;

        LegendaryLibrary.Models.General.SkillData.SkillInfo skillInfo = LT.SkillInfos[SkillId];
        float waitingTime = skillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        float skillDuration = skillInfo.SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)(byte)SkillLevel].Duration / TimeDivisionCount;

        yield return new WaitForSeconds(waitingTime);
        // These handlers are subscribed only after the wind-up, so they cannot fire during the
        // wait.
        LT.GameController.GameCycleEnded += Game_AfterGameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.AttackBegin += GameController_AttackBegin;
        // The tier's EffectModifier1 is added as a fraction of the current multiplier, so a
        // multiplier of 1 with 0.3 becomes 1.3.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            Character.AttackMultipler += Character.AttackMultipler *
                                         LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier) SkillLevel].
                                             EffectModifier1;
        // Status and damage intake are restored here rather than in SkillClear, so the character
        // fights normally while the buff lasts.
        StatusArrangmentAfterSkill();
        Character.IsTakeDamageActive = true;
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));
        SkillClear();
    }

    void GameController_AttackBegin(CharacterBehaviour characterBehaviour)
    {
        // Only attacks begun by this character count. The poison is skipped when the mode is
        // exactly Online, whereas the buff check uses >=.
        if (characterBehaviour != Character || LT.Game.CurrentBattleMode == BattleModes.Online)
            return;
        // A new run starts on every attack, so several poison runs can overlap. SkillClear does
        // not stop runs that are already going.
        StartCoroutine("SkillOperations", characterBehaviour.CurrentTargetBehaviour);
    }

    private void Game_AfterGameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour character)
    {
        if (character != Character) return;
        StopCoroutine("SkillTick");
        SkillClear();
    }

    IEnumerator SkillOperations(CharacterBehaviour target)
    {
        float timerCounter = 0f;
        LegendaryLibrary.Models.General.SkillData.SkillInfo skillInfo = LT.SkillInfos[SkillId];
        LegendaryLibrary.Models.General.SkillData.SkillEffectInfo currentSkillEffectInfo =
            skillInfo.SkillEffectsPerLevel[
                (LegendaryLibrary.Models.General.SkillData.SkillTier)
                    (int)
                        (byte)
                            SkillLevel];
        // Each pass waits SkillTickFactor. While the game is paused it waits on fixed updates
        // without advancing i, so a pause lengthens the run.
        for (float i = 0;i < currentSkillEffectInfo.Duration / TimeDivisionCount; i+= SkillTickFactor)
        {
            while (LT.GameController.GameIsPaused)
                yield return new WaitForFixedUpdate();
            yield return new WaitForSeconds(SkillTickFactor);
            timerCounter += SkillTickFactor;
            // A hit lands each time the accumulated time reaches the period, and only in GameCycle
            // mode. With a scaled duration of 3, a period of 1 and a tick of 0.1, that gives about
            // three hits.
            if (!(timerCounter >= currentSkillEffectInfo.Period/TimeDivisionCount) ||
                LT.GameController.CurrentGameMode != GameModes.GameCycle) continue;
            target.DecreaseHealth(Character, CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]), DamageTypes.Normal);
            timerCounter = 0;
        }
    }

    public override void SkillClear()
    {
        Log.Write("AssassinVenomDaggers.cs: SkillClear");
        LT.GameController.GameCycleEnded -= Game_AfterGameCycleEnded;
        LT.GameController.AttackBegin -= GameController_AttackBegin;
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        SkillTickStarted = false;
        WillBeArrangeBoneTransform = false;
        // The multiplier is set back to 1 in the same modes that raised it.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            Character.AttackMultipler = 1;
        if (_skill != null)
            Destroy(_skill.gameObject);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("AssassinVenomDaggers.cs: CalculateEffect");
        bool isMiss;
        float effect = RandomNumberGenerator.Instance.CalculateDamage((int) Character.CurrentMinDamage,
            (int) Character.CurrentMaxDamage, 0, out isMiss,
            (int) Character.HeroInfos.FinalCharacterStats.CriticalChance,
            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        // This multiplies by EffectModifier2 directly rather than by one plus it, so a roll of 80
        // with 0.25 gives 20.
        effect *=
            LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier) level].
                EffectModifier2;
        return effect;
    }
}

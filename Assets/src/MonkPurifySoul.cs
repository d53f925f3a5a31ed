/*
 * Passive that raises the heal multiplier of Monk attackers aimed at this character.
 * CalculatePassiveEffect subscribes once to cycle starts and refreshes Effect. Each successful
 * cycle that contains the character adds AttackBegin and cycle-end handlers, and a successful
 * cycle end removes them again.
 */
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class MonkPurifySoul : LegendarySkill
{
    private bool _isListening;

    public override void CalculatePassiveEffect()
    {
        Log.Write("MonkPurifySoul.cs: CalculatePassiveEffect");

        if (!this._isListening && LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            LT.GameController.GameCycleStarted += GameOnCycleStarted;
            this._isListening = true;
        }

        if (this.Character.HeroInfos.SpentSkillPoints.ContainsKey(this.SkillId))
        {
            this.SkillLevel = this.Character.HeroInfos.SpentSkillPoints[this.SkillId];
        }

        // Uses a multiplier form, so EffectModifier1 0.25 gives 1.25. When no points are recorded,
        // the existing SkillLevel is used.
        this.Effect = 1f + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)this.SkillLevel].EffectModifier1;
    }

    void GameOnCycleStarted(bool isSuccessfull, List<CharacterBehaviour> characters)
    {
        if (!isSuccessfull || !characters.Contains(Character))
        {
            return;
        }

        LT.GameController.AttackBegin += GameOnAttackBegin;
        LT.GameController.GameCycleEnded += GameOnCycleEnded;
    }

    void GameOnCycleEnded(bool isSuccessfull)
    {
        if (!isSuccessfull)
        {
            return;
        }

        LT.GameController.GameCycleEnded -= GameOnCycleEnded;
        LT.GameController.AttackBegin -= GameOnAttackBegin;
    }

    void GameOnCharacterDead(CharacterBehaviour character)
    {
        if (character != this.Character)
        {
            return;
        }

        SkillClear();
    }

    void GameOnAttackBegin(CharacterBehaviour character)
    {
        // Only a Monk whose current target is this character is affected.
        if (character.Character.CharacterType != CharacterData.CharacterTypes.Monk || character.CurrentTargetBehaviour != this.Character)
        {
            return;
        }

        // Sets the multiplier on the attacker. The death handler added next removes itself through
        // SkillClear when this character dies.
        character.TakeHealMultipler = this.Effect;

        LT.GameController.CharacterDead += GameOnCharacterDead;

    }

    public override void SkillClear()
    {
        LT.GameController.CharacterDead -= GameOnCharacterDead;
    }
}

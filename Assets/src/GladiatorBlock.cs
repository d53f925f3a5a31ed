/*
 * A passive block chance, hooked only in Genie mode and above. On each AttackBegin event, the
 * handler resets the character's TakeDamageMultipler to 1. Then, unless the character is using a
 * skill, it sets the multiplier to 0 with probability Effect, the level's EffectModifier1.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;

public class GladiatorBlock : LegendarySkill
{
    private bool _isListening;

    public override void CalculatePassiveEffect()
    {
        Log.Write("GladiatorBlock.cs: CalculatePassiveEffect", string.Empty);

        if (_isListening == false && LT.Game.CurrentBattleMode >= BattleModes.Genie)
        {
            LT.GameController.AttackBegin += GameOnAttackBegin;

            _isListening = true;
        }

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Effect = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1;        
    }

    private void GameOnAttackBegin(CharacterBehaviour character)
    {
        if (Character == null)
            return;

        // The reset runs on every AttackBegin event from any character, so a block lasts only
        // until the next one.
        Character.TakeDamageMultipler = 1;

        if (Character.UsingSkill)
            return;

        // An Effect of 0.2 blocks about one attack event in five.
        if (Random.value < Effect)
            Character.TakeDamageMultipler = 0;
    }
}

/*
 * Passive skill whose passive-effect calculation does nothing.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PaladinExtraHeal : LegendarySkill
{
    private bool _isListening;

    public override void CalculatePassiveEffect()
    {
    }
}

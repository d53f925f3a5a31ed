/*
 * Declares a passive skill whose passive-effect calculation changes nothing.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class SinLordDarkness : LegendarySkill
{
    bool _isListening;

    public override void CalculatePassiveEffect()
    {
    }
}

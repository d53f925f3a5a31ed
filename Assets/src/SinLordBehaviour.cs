/*
 * Sets up the Sin Lord as a projectile thrower using the "SinLordMage" prefab, multiplier 3.8, aim
 * time 0.05 and speed 12. The main menu plays Rise, then a looping Stand. IsSummed starts false in
 * Awake; when it is true, ThrowerBehaviour.Attack falls back to the base melee attack.
 */
using LegendaryLibrary.Models.General.CharacterData;
using Assets.Dranolio.PanAssetBundle.Models;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Spine;

public class SinLordBehaviour : ThrowerBehaviour
{
    public SkeletonAnimation SpineAnimation2;

    public bool IsSummed;

    protected override void Awake()
    {
        base.Awake();

        IsSummed = false;
        DamageDeductionTimeMultipler = 3.8f;
        AimingTime = 0.05f;
        PrefabNameOfThrowableObject = "SinLordMage";
        Speed = 12f;
    }

    public override void MainMenuAnimation()
    {
        if (!CheckOpenMainMenuAnimationRequirements())
            return;

        SpineAnimation.state.SetAnimation(1, "Rise", false);
        SpineAnimation.state.AddAnimation(1, "Stand", true, 0);
        base.MainMenuAnimation();
    }
}

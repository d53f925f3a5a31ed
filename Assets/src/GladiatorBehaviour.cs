/*
 * Plays Yell once on track 1 on the main menu, then queues a looping Stand. It runs only when the
 * base requirement check passes.
 */
using Assets.Dranolio.PanAssetBundle.Models;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Spine;

public class GladiatorBehaviour : CharacterBehaviour
{
    public override void MainMenuAnimation()
    {
        if (!CheckOpenMainMenuAnimationRequirements())
            return;

        SpineAnimation.state.SetAnimation(1, "Yell", false);
        SpineAnimation.state.AddAnimation(1, "Stand", true, 0);
        base.MainMenuAnimation();
    }

}

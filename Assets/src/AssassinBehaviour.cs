/*
 * Gives the assassin a damage deduction multiplier of 2.2 at Start. On the main menu it plays
 * Attack once on track 1, then queues a looping Stand.
 */
using Assets.Dranolio.PanAssetBundle.Models;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Spine;


public class AssassinBehaviour : CharacterBehaviour
{
    protected override void Start()
	{
		DamageDeductionTimeMultipler = 2.2f;
	}
	
	public override void MainMenuAnimation()
	{
		if (!CheckOpenMainMenuAnimationRequirements())
			return;
		
		SpineAnimation.state.SetAnimation(1, "Attack", false);
		SpineAnimation.state.AddAnimation(1, "Stand", true, 0);
		base.MainMenuAnimation();
	}
}

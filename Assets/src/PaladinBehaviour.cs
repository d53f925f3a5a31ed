/*
 * Gives the paladin multiplier 2.5 in a Start that replaces the base. The main menu plays
 * ShieldBreak once on track 1, then a looping Stand.
 */
using Assets.Dranolio.PanAssetBundle.Models;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Spine;

public class PaladinBehaviour : CharacterBehaviour
{

    protected override void Start()
	{
		DamageDeductionTimeMultipler = 2.5f;
	}
	
	public override void MainMenuAnimation()
	{
		if (!CheckOpenMainMenuAnimationRequirements())
			return;
		
		SpineAnimation.state.SetAnimation(1, "ShieldBreak", false);
		SpineAnimation.state.AddAnimation(1, "Stand", true, 0);
		base.MainMenuAnimation();
	}
}

/*
 * At Start, runs the base Start, sets multiplier 3.2 and turns CanReancarnate on. The main menu
 * plays SwiftHand once on track 1, then queues a looping Stand.
 */
using Assets.Dranolio.PanAssetBundle.Models;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Spine;

public class MonkBehaviour : CharacterBehaviour
{
	protected override void Start()
	{
		base.Start();
		DamageDeductionTimeMultipler = 3.2f;
		CanReancarnate = true;
	}
	
	/// <summary>
	/// Set true at Start; nothing in this class reads it.
	/// </summary>
	public bool CanReancarnate { get; set; }
	public override void MainMenuAnimation()
	{
		if (!CheckOpenMainMenuAnimationRequirements())
			return;
		
		SpineAnimation.state.SetAnimation(1, "SwiftHand", false);
		SpineAnimation.state.AddAnimation(1, "Stand", true, 0);
		base.MainMenuAnimation();
	}
}

/*
 * Configures the wizard's "WizardMageFire" projectile, aim time and multiplier. The main menu
 * plays Bored once on track 1, then a looping Stand.
 */
using Assets.Dranolio.PanAssetBundle.Models;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Spine;

public class WizardBehaviour : ThrowerBehaviour
{
	protected override void Awake()
	{
		base.Awake();

		// These are assigned after base.Awake, so they take precedence over any values the base
		// set.
		DamageDeductionTimeMultipler = 3f;
		AimingTime = 0.1f;
		PrefabNameOfThrowableObject = "WizardMageFire";
		Speed = 12;
	}

	protected override void Start()
	{
		base.Start();
	}


	public override void MainMenuAnimation()
	{
		if (!CheckOpenMainMenuAnimationRequirements())
			return;

		SpineAnimation.state.SetAnimation(1, "Bored", false);
		SpineAnimation.state.AddAnimation(1, "Stand", true, 0);
		base.MainMenuAnimation();
	}
}

/*
 * Configures the hunter's arrow projectile. After each base attack, it renames the projectile's
 * sprite to match the equipped off-hand ranged item. The main menu plays Focus once on track 1,
 * then queues a looping Stand.
 */
using Assets.Dranolio.PanAssetBundle.Models;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Spine;

public class HunterBehaviour : ThrowerBehaviour
{
    protected override void Awake()
    {
        // These values are assigned before base.Awake runs, the reverse of the other throwers
        // shown.
        AimingTime = 0.05f;
        PrefabNameOfThrowableObject = "ThrowArrow";
        Speed = 6;

        base.Awake();
    }

	public override void Attack()
	{
		base.Attack();
	    // Skipped when there is no off-hand ranged gear, no projectile or no UISprite on it.
	    // Otherwise the sprite becomes the item's Name plus "OffHand", for example "Longbow"
	    // becomes "LongbowOffHand".
	    if (HeroInfos.Gear.ContainsKey(ItemTypes.OffHandRange) && Throwable != null && Throwable.GetComponent<UISprite>() != null)
	    {
            Throwable.GetComponent<UISprite>().spriteName = LegendaryTeam.Instance.Items[HeroInfos.Gear[ItemTypes.OffHandRange].ItemId].Name + "OffHand";
	    }

    }

    public override void MainMenuAnimation()
    {
        if (!CheckOpenMainMenuAnimationRequirements())
            return;

        SpineAnimation.state.SetAnimation(1, "Focus", false);
        SpineAnimation.state.AddAnimation(1, "Stand", true, 0);
        base.MainMenuAnimation();
    }
}

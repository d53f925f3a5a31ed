/*
 * Shows the player's avatar and name on the profile button and opens the profile window on click.
 * On enable it places the avatar from the Facebook user ID and the highest-levelled hero. One
 * second later it repeats that placement on the profile controller's textures, then fills the name
 * labels before the base OnEnable runs.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using System;
using UnityEngine;

public class Button_MainMenu_OpenProfileWindow : LegendaryTeamButton
{
    public UITexture FBProfileTexture;
    public UISprite CharacterProfileTexture;
    public UILabel ProfileName;
    public UILabel ProfileNameOnProfileButton;


    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.Profile, false, true, VisibleResourceBars.None, null);
    }

    protected override void OnEnable()
    {
        // Returning here also skips base.OnEnable.
        if(LT.UserData == null) return;

        CharacterData.CharacterTypes highestLeveledHero = LT.CommonUIController.PlayerController.FindHighestLeveledHero(true);

        LT.CommonUIController.AvatarController.PlaceAvatar(LT.SocialControl.FacebookUserID, FBProfileTexture, highestLeveledHero, CharacterProfileTexture);

        // The hero is captured before the delay, so the delayed placement uses the same hero
        // value.
        LT.DoAfterGivenTime(1f, () =>
            {
                LT.CommonUIController.AvatarController.PlaceAvatar(LT.SocialControl.FacebookUserID, LT.ProfileController.FBProfileTexture, highestLeveledHero, LT.ProfileController.CharacterProfileTexture);
            });

        ArrangeProfileInformations();
        base.OnEnable();
    }


    public void ArrangeProfileInformations()
    {
        if (LT.UserData == null) return;

        ProfileName.text = LT.UserData.Name;
        // Invariant upper-casing keeps the button text independent of the device locale.
        ProfileNameOnProfileButton.text =  LT.UserData.Name.ToUpperInvariant();
    }
}

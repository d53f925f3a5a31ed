/*
 * Scrolls the main menu scroll view right on click, without checking IsActive. It overrides how
 * the button shows being active: it either hides the object or greys it out.
 */
using UnityEngine;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;

public class Button_RightSlide : LegendaryTeamButton
{
    void OnClick()
    {
        LegendaryTeam.Instance.MainMenuController.MainMenuScrollView.MoveScrollRight();
    }

    protected override void ChangeActiveness(bool isActive)
    {
        if (isActive)
        {
            if (HideIfIsNotActive)
            {
                gameObject.SetActive(true);
            }

            if (Sprite != null)
            {
                Sprite.color = _initialColor;
            }

            if (Label != null)
            {
                // Restores full opacity while keeping the label's current RGB.
                Label.color = new Color(Label.color.r, Label.color.g, Label.color.b, 1);
            }
        }
        else
        {
            if (HideIfIsNotActive)
            {
                gameObject.SetActive(false);
                // This return skips the greying below and also the _isActive update at the end.
                return;
            }

            if (Sprite != null)
            {
                Sprite.alpha = 0.5f;
                // Greys the sprite; the active branch restores it from _initialColor.
                Sprite.color = Color.gray;
            }

            if (Label != null)
            {
                Label.color = new Color(Label.color.r, Label.color.g, Label.color.b, 0.5f);
            }
        }
        _isActive = isActive;
    }
}

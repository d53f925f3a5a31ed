/*
 * Scrolls the main menu scroll view left on click, ignoring clicks while inactive. It overrides
 * how the button shows being active: it either hides the object or greys it out.
 */
using UnityEngine;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;

public class Button_LeftSlide : LegendaryTeamButton
{
    void OnClick()
    {
        if (!IsActive)
            return;

        LegendaryTeam.Instance.MainMenuController.MainMenuScrollView.MoveScrollLeft();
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
                // Halves the label's opacity while keeping its RGB.
                Label.color = new Color(Label.color.r, Label.color.g, Label.color.b, 0.5f);
            }
        }
        _isActive = isActive;
    }
}

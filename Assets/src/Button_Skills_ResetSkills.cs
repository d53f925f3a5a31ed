/*
 * When the button is active, a click fires the shared GUI button-pressed event and then resets the
 * skills.
 */
using Assets.Scripts.GUI.Window;
using Assets.Scripts.GUI;

// ReSharper disable once CheckNamespace
public class Button_Skills_ResetSkills : LegendaryTeamButton
{
    private void OnClick()
    {
        if (!IsActive) return;

        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.SkillsController.ResetSkills();
    }
}

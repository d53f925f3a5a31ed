/*
 * Raises the shared GUI button-pressed notification, then asks SkillsController to upgrade the
 * selected skill.
 */
using Assets.Scripts.GUI;

public class Button_Skills_UpgradeSkill : LegendaryTeamButton {
    void OnClick() {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.SkillsController.UpgradeSkill();
    }
}

/*
 * Button that toggles the common avatar panel between party and off-party heroes. It is disabled
 * during the HeroView and Inventory tutorial steps, a check made both on enable and on start, and
 * OnClick repeats the check before acting. Before toggling, it swaps its own tooltip text
 * according to the panel button's current label.
 */
using Assets.Scripts.GUI;
using LegendaryLibrary.Models.General;

public class Button_AvatarPanel_ChangeAvatarIcons : LegendaryTeamButton
{
    ShowToolTip _toolTip;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.HeroView || LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.Inventory)
            IsActive = false;

        else
            IsActive = true;
    }

    protected override void Start()
    {
        base.Start();

        // The tooltip component is cached here for ArrangeToolTip.
        _toolTip = GetComponent<ShowToolTip>();

        if (LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.HeroView || LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.Inventory)
            IsActive = false;

        else
            IsActive = true;
    }

    void OnClick()
    {
        if (LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.HeroView || LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.Inventory)
            return;

        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.CloseToolTip(true);
        // Runs before ChangeAvatarIcons, so it reads the label before the panel relabels it.
        ArrangeToolTip();
        LegendaryTeam.Instance.CommonUIController.AvatarPanelController.ChangeAvatarIcons();
    }

    void ArrangeToolTip()
    {
        // An Arsenal label selects the Heroes tooltip and a Heroes label selects the Arsenal
        // tooltip; any other text leaves the tooltip unchanged.
        if (string.Equals(Label.text, Loc.Get(Loc.Vault_Arsenal)))
            _toolTip.SetTooltipText(Loc.MainMenu_ToolTip_Heroes);
        if (string.Equals(Label.text, Loc.Get(Loc.Vault_Heroes)))
            _toolTip.SetTooltipText(Loc.MainMenu_ToolTip_Arsenal);
    }
}

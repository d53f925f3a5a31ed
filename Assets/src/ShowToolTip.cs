/*
 * Shows a helper tooltip after the object has been held down for one second, and closes it when
 * the hover ends. For ordinary buttons the text comes from the localization key
 * "MainMenu_ToolTip_" plus ButtonType. For skills it is the active character's name plus "_Skill_"
 * plus SkillNo, refreshed on ActiveHeroChanged. The coroutine is started by name, so StopCoroutine
 * with the same name cancels a pending show on release or on hover exit.
 */
using System.Collections;
using Assets.Scripts.GUI;
using UnityEngine;

public class ShowToolTip : MonoBehaviour
{
    public ToolTipPositionTypes PositionType;
    public ArrowPositionTypes ArrowPositionType;
    public ToolTipButtonTypes ButtonType;
    public LegendaryTeamButton LegendaryTeamButton;
    public Vector2 ToolTipOffset;
    public bool IsSkill;
    public int SkillNo;

    private BoxCollider _referenceCollider;

    private string _toolTipText;

    void Awake()
    {
        _referenceCollider = gameObject.GetComponent<BoxCollider>();
        if (!IsSkill)
            SetTooltipText(Loc.Get("MainMenu_ToolTip_" + ButtonType));
        else
        {
            // A static event, so every skill tooltip is notified whenever the active hero changes.
            AvatarPanelController.ActiveHeroChanged += ActiveHeroChanged;
            SetTooltipText(Loc.Get(LegendaryTeam.Instance.CommonUIController.AvatarPanelController.ActiveCharacter.Character.Name + "_Skill_" + SkillNo));
        }
    }

    void ActiveHeroChanged()
    {
        SetTooltipText(Loc.Get(LegendaryTeam.Instance.CommonUIController.AvatarPanelController.ActiveCharacter.Character.Name + "_Skill_" + SkillNo));
    }

    public void SetTooltipText(string text)
    {
        _toolTipText = text;
    }

    void OnHover(bool isHover)
    {
        if (isHover)
        {
            // Hovering in never opens the tooltip; only a press does.
            if (LegendaryTeamButton != null && LegendaryTeamButton.IsActive)
                return;
        }
        else
        {
            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.CloseToolTip(true);
            StopCoroutine("ShowTooltipCoroutine");
        }
    }

    void OnPress(bool isDown)
    {
        if (isDown)
            StartCoroutine("ShowTooltipCoroutine", 1);
        else
            StopCoroutine("ShowTooltipCoroutine");
    }

    /// <summary>
    /// After waiting time seconds, hands this transform, its BoxCollider, the current text, the
    /// offset and the arrow and position types to the shared helper tooltip.
    /// </summary>
    public IEnumerator ShowTooltipCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(
            transform,
            _referenceCollider,
            _toolTipText,
            ToolTipOffset,
            ArrowPositionType,
            PositionType,
            true,
            true);
    }
}

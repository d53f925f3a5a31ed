/*
 * Fills the shared tooltip with a hero's level and localized name, and optionally the hero's
 * attack, armor and health, then opens it beside a container with the static-background placement.
 * The layout and collider switch between two fixed sizes depending on whether stats are shown, and
 * opening is refused for character IDs missing from LT.Heroes.
 */
using Assets.Scripts.GUI.CommonUI;
using LegendaryLibrary.Models.Documents.User;
using UnityEngine;

// ReSharper disable once InconsistentNaming

public class Window_Common_CharacterToolTip : Common_ToolTip
{
    /// <summary>
    /// Background and click collider sizes for the stats layout (190x200) and the name-only layout
    /// (190x70).
    /// </summary>
    private readonly Vector3 _backgroundSizeWithStats = new Vector3(190, 200);
    private readonly Vector3 _backgroundSizeWithoutStats = new Vector3(190, 70);


    /// <summary>
    /// Adds one case to the base refusal: a character ID missing from LT.Heroes also blocks the
    /// open.
    /// </summary>
    protected override bool CheckToolTipOpenRequirements(bool showImmediately, int characterID)
    {
        var condition1 = base.CheckToolTipOpenRequirements(showImmediately, characterID);
        var condition2 = !LT.Heroes.ContainsKey(characterID);

        return condition1 || condition2;
    }

    public void InitializeCharacterToolTip(Hero hero, Transform container, Vector3 toolTipOffset,
        ArrowPositionTypes arrowPositionType, bool showStats = false, bool showImmediately = false, bool useTimer = true)
    {
        if (CheckToolTipOpenRequirements(showImmediately, hero.CharacterId))
        {
            return;
        }

        CurrenToolTipType = ToolTipTypes.Character;

        // NGUI color markup: the level abbreviation and level use the first color and the name the
        // second, and each [-] ends a color. The name text comes from the localization key
        // "Common_Small_" followed by the hero's CustomName.
        LabelName.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, hero.Level,
            "FEF0B8FF", Loc.Get(string.Format("Common_Small_{0}", hero.CustomName)));
        if (showStats)
        {
            // Attack is shown as the average of the min and max damage, formatted with no
            // decimals: 10 and 14 give "12".
            LabelAttackStat.text = ((hero.FinalCharacterStats.MinDamage + hero.FinalCharacterStats.MaxDamage)/2f).ToString("f0");
            LabelArmorStat.text = (hero.FinalCharacterStats.Armor).ToString("f0");
            LabelHealthStat.text = (hero.FinalCharacterStats.HitPoints).ToString("f0");
            Background.SetDimensions((int) _backgroundSizeWithStats.x, (int) _backgroundSizeWithStats.y);
            // Resizing the collider with the background keeps the whole visible panel clickable,
            // so a click anywhere on it reaches OnClick and closes it.
            GetComponent<BoxCollider>().size = _backgroundSizeWithStats;
            StatsObjectsTransform.gameObject.SetActive(true);
        }
        else
        {
            Background.SetDimensions((int) _backgroundSizeWithoutStats.x, (int) _backgroundSizeWithoutStats.y);
            GetComponent<BoxCollider>().size = _backgroundSizeWithoutStats;
            StatsObjectsTransform.gameObject.SetActive(false);
        }

        OpenToolTipForStaticBackground(container, toolTipOffset, arrowPositionType, showImmediately, useTimer);
    }

    public void InitializeCharacterToolTip(int characterID, Transform container, Vector3 toolTipOffset,
        ArrowPositionTypes arrowPositionType, bool showStats = false, bool showImmediately = false, bool useTimer = true)
    {
        // Looks the hero up by ID before the refusal check runs.
        InitializeCharacterToolTip(LT.Heroes[characterID], container, toolTipOffset, arrowPositionType, showStats, showImmediately,
            useTimer);
    }
}

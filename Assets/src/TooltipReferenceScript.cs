/*
 * Holds inspector references to an item tooltip's background, labels, hero icon and level arrows,
 * plus a colour for upgraded item names.
 */
using UnityEngine;

public class TooltipReferenceScript : MonoBehaviour
{
    public Color32 ItemNameUpgradeColor;

    public UISprite BackgroundSprite;
    public UILabel ItemRarityLabel;
    public UILabel ItemNameLabel;
    public UISprite HeroIconSprite;
    public UILabel ItemHealthLabel;
    public UILabel ItemArmorLabel;
    public UILabel ItemAttackLabel;
    public UISprite LevelArrowSprite;
    public UISprite ReverseLevelArrowSprite;
}

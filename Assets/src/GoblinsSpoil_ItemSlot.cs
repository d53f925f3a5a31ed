/*
 * Shows one item's icon and slot backgrounds, and a click toggles the shared item tooltip for that
 * item. While the slot is active, the tooltip sits on layer ChildLevel1. On disable it is closed
 * if open and returned to ChildLevel0.
 */
using Assets.Scripts.GUI.CommonUI;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using UnityEngine;

public class GoblinsSpoil_ItemSlot : MonoBehaviour
{
    public UISprite ItemIcon;
    public UISprite BackgroundFront_Sprite;
    public UISprite BackgroundBack_Sprite;
    [HideInInspector]
    public UIAtlas Atlas;
    private Window_Common_ItemToolTip _toolTipWindow;
    private LegendaryLibrary.Models.General.ItemData.Item _currentItem;

    /// <summary>
    /// Must run before any click, because OnClick hands _currentItem to the tooltip; the item is
    /// looked up by id in the global item table.
    /// </summary>
    public void SetItemSlot(int itemId)
    {
        _currentItem = LegendaryTeam.Instance.Items[itemId];
        LegendaryTeamUtils.GetAndSetItemIcon(LegendaryTeam.Instance.Items[itemId], ref ItemIcon);
        LegendaryTeamUtils.SlotIconControl(LegendaryTeam.Instance.Items[itemId], ItemIcon, BackgroundBack_Sprite, BackgroundFront_Sprite, Atlas, 15, 13);
    }
    private void Awake()
    {
        _toolTipWindow = LegendaryTeam.Instance.CommonUIController.CommonItemToolTip;
        _toolTipWindow.gameObject.layer = LayerMask.NameToLayer("ChildLevel1");
    }

    private void OnDisable()
    {
        if (_toolTipWindow.IsToolTipOpened)
        {
            _toolTipWindow.CloseToolTip(true);
        }
        _toolTipWindow.gameObject.layer = LayerMask.NameToLayer("ChildLevel0");
    }

    private void OnClick()
    {
        if (!_toolTipWindow.IsToolTipOpened)
        {
            _toolTipWindow.InitializeItemToolTip(_currentItem, transform, SlotTypes.None, false);
        }
        else
        {
            _toolTipWindow.CloseToolTip(true);
        }
    }

    private void OnHover(bool isOver)
    {
    }
}

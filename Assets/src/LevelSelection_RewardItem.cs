/*
 * Shows one stage reward item and its tooltip. SetRewardItem stores the item and sets its icon and
 * slot backgrounds. A click opens the shared common item tooltip anchored to this slot. The
 * tooltip is closed again when this slot is disabled or when the insufficient-energy window opens.
 */
using Assets.Scripts.GUI.CommonUI;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.ItemData;
using UnityEngine;

public class LevelSelection_RewardItem : MonoBehaviour
{
    #region Public Fields

    public UISprite ItemIcon;

    public UISprite BackgroundFront_Sprite;

    public UISprite BackgroundBack_Sprite;

    [HideInInspector]
    public UIAtlas Atlas;
    #endregion

    #region Private Fields

    private Window_Common_ItemToolTip _toolTipWindow;

    private Item _currentItem;
    #endregion

    #region Public Methods
    public void SetRewardItem(int itemId)
    {
        _currentItem = LegendaryTeam.Instance.Items[itemId];
        LegendaryTeamUtils.GetAndSetItemIcon(LegendaryTeam.Instance.Items[itemId], ref this.ItemIcon);
        LegendaryTeamUtils.SlotIconControl(LegendaryTeam.Instance.Items[itemId], this.ItemIcon, this.BackgroundBack_Sprite, this.BackgroundFront_Sprite, this.Atlas, 15, 13, false);
    }
    #endregion

    #region Unity Methods

    private void Awake()
    {
        _toolTipWindow = LegendaryTeam.Instance.CommonUIController.CommonItemToolTip;
    }

    private void OnEnable()
    {
        // Subscribes each time the slot is enabled; the handler reacts only to the
        // insufficient-energy window.
        WindowController.WindowOpening += WindowController_WindowOpening;
    }

    private void WindowController_WindowOpening(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenInsufficientEnergy)
        {
            return;
        }
        _toolTipWindow.CloseToolTip(true);
    }

    private void OnDisable()
    {
        if (_toolTipWindow.IsToolTipOpened)
        {
            _toolTipWindow.CloseToolTip(true);
        }
    }

    private void OnClick()
    {
        // Any open tooltip is closed first, and a new one opens only if the tooltip then reports
        // itself closed.
        _toolTipWindow.CloseToolTip(true);
        if (!_toolTipWindow.IsToolTipOpened)
        {
            _toolTipWindow.InitializeItemToolTip(_currentItem, transform, SlotTypes.None, false);
        }
    }

    private void OnHover(bool isOver)
    {
    }
    #endregion
}

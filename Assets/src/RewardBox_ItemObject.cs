/*
 * Item slot inside a reward that shows the common item tooltip for CurrentItem. A click toggles
 * the tooltip and hovering opens or closes it, but both are ignored until the reward box screen
 * reports IsBoxOpenAnimationComplete. The tooltip window is looked up once in Awake.
 */
using LegendaryLibrary.Models.General.ItemData;
using Assets.Scripts.GUI.CommonUI;
using UnityEngine;

public class RewardBox_ItemObject : MonoBehaviour
{
    public UISprite SpriteItem;
    public UISprite BackgroundFront_Sprite;
    public UISprite BackgroundBack_Sprite;
    [HideInInspector]
    public UIAtlas Atlas;

    private Window_Common_ItemToolTip _toolTipWindow;

    /// <summary>
    /// Set by RewardBox_EarnedReward when an Item reward is displayed.
    /// </summary>
    public Item CurrentItem { get; set; }

    #region Monobehaviour

    private void Awake()
    {
        _toolTipWindow = LegendaryTeam.Instance.CommonUIController.CommonItemToolTip;
    }

    #endregion Monobehaviour

    #region Button right click event

    private void OnClick()
    {
        if (!LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.IsBoxOpenAnimationComplete)
        {
            return;
        }

        // A click closes the tooltip if one is open, whichever item opened it.
        if (!_toolTipWindow.IsToolTipOpened)
        {
            _toolTipWindow.InitializeItemToolTip(CurrentItem, transform);
        }
        else
        {
            _toolTipWindow.CloseToolTip();
        }
    }

    private void OnHover(bool isOver)
    {
        if (!LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.IsBoxOpenAnimationComplete)
        {
            return;
        }

        if (isOver)
        {
            _toolTipWindow.InitializeItemToolTip(CurrentItem, transform);
        }
        else
        {
            _toolTipWindow.CloseToolTip();
        }
    }
    #endregion Button right click event
}

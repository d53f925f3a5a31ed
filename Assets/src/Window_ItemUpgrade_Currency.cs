/*
 * Holds editor-assigned labels for an item-upgrade payment panel, and InitializePaymentWindow
 * accepts an item but sets no labels.
 */
using UnityEngine;
using LegendaryLibrary.Models.Documents.User;

public class Window_ItemUpgrade_Currency : MonoBehaviour
{
    public UILabel LabelTitle;
    public UILabel LabelAmount;
    public UILabel LabelNormalUpgradeChance;
    public UILabel LabelBlessedUpgradeChance;
    public UILabel LabelNormalUpgradeTime;
    public UILabel LabelBlessedUpgradeTime;

    public void InitializePaymentWindow(UserItem userItem)
    {
    }
}

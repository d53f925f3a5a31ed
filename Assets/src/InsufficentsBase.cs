/*
 * Base for the insufficient-resource popups: holds their label and buy button, and caches the
 * shared game and common UI controller in Awake.
 */
using UnityEngine;

public class InsufficentsBase : MonoBehaviour
{
    public UILabel InsufficentLabel;
    public Transform BuyInsufficentButton;

    protected LegendaryTeam LT;
    protected CommonUIController CommonUiController;

    private void Awake()
    {
        LT = LegendaryTeam.Instance;
        CommonUiController = LT.CommonUIController;
    }
}

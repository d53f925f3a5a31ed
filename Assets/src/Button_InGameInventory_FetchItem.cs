using UnityEngine;

// Category  : GUI Event
// Script Name : Button_InGameInventory_FetchItem
// A comparison dialog appears while playing game when character touches with a coin. Fetch item button.

public class Button_InGameInventory_FetchItem : MonoBehaviour {

    #region Event & RPC Functions
    /// <summary>
    /// Takes the item offered in the in-game comparison dialog.
    /// </summary>
    void OnClick()
    {
        LegendaryTeam.Instance.GameController.InGameItemComparisonScript.FetchItem();
    }
    #endregion
}

/*
 * Click asks the shared store controller to switch to another store.
 */
using UnityEngine;

public class Button_Store_ChangeStore : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.StoreController.ChangeStore();
    }
}

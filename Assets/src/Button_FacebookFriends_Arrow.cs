/*
 * Passes a click to the Facebook friends controller on the victory screen, using the arrow
 * direction set on this button.
 */
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_FacebookFriends_Arrow : MonoBehaviour 
{
    public ArrowDirections Direction;

    private void OnClick()
    {
        LegendaryTeam.Instance.GameController.VictoryScreenScript.FacebookFriendsController.ArrowButtonPressed(Direction);
    }
}

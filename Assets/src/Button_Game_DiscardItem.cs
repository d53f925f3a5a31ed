/*
 * Asks the game to discard the waiting item. When the completion event reports success, the
 * handler unsubscribes and sets the victory screen to HowToPlay during tutorial steps, or to
 * Victory otherwise.
 */
using LegendaryLibrary.Models.General;

public class Button_Game_DiscardItem : UnityEngine.MonoBehaviour 
{
    private void OnClick()
    {
        // The handler is attached before the request, so a completion raised during
        // DiscardWaitingItem is still caught.
        LegendaryTeam.Instance.Game.DiscardWaitingItemCompleted += Game_DiscardWaitingItemCompleted;
        LegendaryTeam.Instance.Game.DiscardWaitingItem();
    }

    private void Game_DiscardWaitingItemCompleted(bool isSuccessfull)
    {
        if (isSuccessfull)
        {
            LegendaryTeam.Instance.Game.DiscardWaitingItemCompleted -= Game_DiscardWaitingItemCompleted;
            LegendaryTeam.Instance.GameController.VictoryScreenScript.VictoryScreenState = LegendaryTeam.Instance.GameController.CheckIfIsInTutorialSteps() ? VictoryScreenStates.HowToPlay : VictoryScreenStates.Victory;
        }
    }
}

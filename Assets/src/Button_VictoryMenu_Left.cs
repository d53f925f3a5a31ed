/*
 * Styles and handles the victory screen's left button. On enable it turns green while the reward
 * box screen is open, labelled find-match outside Eternal mode and play-again in it; otherwise it
 * gets the normal colours. A click fires the enter-fight or the normal press event to match, then
 * hands control to the victory screen script. Clicks are ignored while the conversion tutorial
 * step is marking.
 */
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

// Category  : GUI Event
// Script Name : Button_VictoryMenu_Left

public class Button_VictoryMenu_Left : MonoBehaviour {

    #region Properties
    public UISprite ButtonSprite;
    public UILabel ButtonLabel;

    LegendaryTeam _lt;

    public LegendaryTeam LT
    {
        private get
        {
            // Resolves the singleton on the first read, unless a value was already set through the
            // setter.
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
        set
        {
            _lt = value;
        }
    }

    #endregion

    #region Unity Operations
    private void OnEnable()
    {
        if (LT.CommonUIController.RewardBoxScreen.IsRewardScreenOpened)
        {
            ButtonSprite.color = CommonUIController.CommonBgGreenColor;
            ButtonLabel.color = CommonUIController.CommonLabelGreenColor;
            ButtonLabel.text = LT.Game.CurrentBattleMode != BattleModes.Eternal ? Loc.Game_Find_Match : Loc.Game_Play_Again;
        }
        else
        {
            ButtonSprite.color = CommonUIController.CommonBgNormalColor;
            // This branch leaves the label text unchanged.
            ButtonLabel.color = CommonUIController.CommonLabelNormalColor;
        }
    }
    #endregion

    #region Event & RPC Functions
    void OnClick()
    {
        if (LT.TutorialController != null &&
          LT.TutorialController.CurrentTutorialStep == TutorialSteps.ConvertTutorial &&
          LT.TutorialController.IsMarking)
        {
            return;
        }

        if (LT.CommonUIController.RewardBoxScreen.IsRewardScreenOpened)
        {
            LT.CommonUIController.FireEnterFightButtonPressed();
        }
        else
        {
            LT.CommonUIController.FireGuiButtonPressed();
        }
        LT.GameController.VictoryScreenScript.LeftButtonClicked();
    }
    #endregion
}

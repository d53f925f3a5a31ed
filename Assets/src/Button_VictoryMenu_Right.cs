/*
 * Drives the victory menu's right-hand button, whose look and action depend on whether the reward
 * box screen is open and whether the victory screen reports a full inventory. It fires a button
 * event on click. In the game window it then notifies the victory screen. Elsewhere it claims the
 * reward and closes the screen from a completion callback.
 */
using LegendaryLibrary;
using UnityEngine;

public class Button_VictoryMenu_Right : MonoBehaviour
{
	public UISprite ButtonSprite;
	public UILabel ButtonLabel;

	private void Awake()
	{
		// Awake runs once, so the label switches to the main-menu text only if the reward screen
		// is already open then.
		if (LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.IsRewardScreenOpened)
		{
			ButtonLabel.text = Loc.Game_Main_Menu;
		}
	}

	private void OnEnable()
	{
		// Green only when the reward screen is closed and inventory is not full; otherwise normal
		// colors.
		if (!LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.IsRewardScreenOpened && (LegendaryTeam.Instance.GameController.VictoryScreenScript.VictoryScreenState != VictoryScreenStates.InventoryIsFull))
		{
			ButtonSprite.color = CommonUIController.CommonBgGreenColor;
			ButtonLabel.color = CommonUIController.CommonLabelGreenColor;
		}
		else
		{
			ButtonSprite.color = CommonUIController.CommonBgNormalColor;
			ButtonLabel.color = CommonUIController.CommonLabelNormalColor;
		}
	}

	private void OnClick()
	{
		if (LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.IsRewardScreenOpened)
		{
			LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
		}
		else
		{
			// Enter-fight fires only when inventory is not full and the battle mode is not
			// Offline.
			if ((LegendaryTeam.Instance.GameController.VictoryScreenScript.VictoryScreenState != VictoryScreenStates.InventoryIsFull) && (LegendaryTeam.Instance.Game.CurrentBattleMode != BattleModes.Offline))
			{
				LegendaryTeam.Instance.CommonUIController.FireEnterFightButtonPressed();
			}
			else
			{
				LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
			}
		}

		if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Game)
		{
			LegendaryTeam.Instance.GameController.VictoryScreenScript.RightButtonClicked();
		}
		else
		{
			// Subscribing before ClaimReward catches a completion raised during that call.
			LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ClaimOperationCompletedEvent += ClaimOperationCompleted;
			LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ClaimReward();
		}
	}

	private void ClaimOperationCompleted(bool isSuccessful)
	{
		// Unsubscribing first keeps the handler to one run per click, even on failure.
		LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ClaimOperationCompletedEvent -= ClaimOperationCompleted;
		if (!isSuccessful)
		{
			return;
		}

		LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.CloseRewardScreen(Assets.Scripts.GUI.Window.VisibleResourceBars.Automatic, null);
	}
}

/*
 * On click only starts the team's log-out operations.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General;

public class Button_Debug_OpenOldLogin : MonoBehaviour {
	private void OnClick () {
		LegendaryTeam.Instance.StartLogOutOperations ();
	}
}

/*
 * Raises every hero in the current party by a set number of levels, using the same cap, stat and
 * skill-point rules as the single-hero button. Afterwards it saves user data offline or sends one
 * request online.
 */
using UnityEngine;
using LegendaryLibrary.Models.Documents.User;
using System.Linq;

public class Button_Debug_PartyLevelUp : MonoBehaviour {
	public int Level;

	public void OnClick () {
		foreach (var hero in LegendaryTeam.Instance.HeroesOnParty) {
			hero.Level += Level;
			// Cap at 25, so a level-22 hero raised by 5 stops at 25.
			if (hero.Level > 25) {
				hero.Level = 25;
			}
			hero.CharacterStats = LegendaryTeamUtils.CalculateLevelStats (hero.Character.CharacterType, hero.Level);
			LegendaryTeamUtils.CalculateFinalStats (hero);
			int totalSpentPoint = hero.SpentSkillPoints.Sum (spell => spell.Value);
			// Gives 1 point at level 1 plus one per two further levels, so level 9 gives (9-1)/2+1
			// = 5.
			int totalAssignedPoint = (hero.Level - 1) / 2 + 1;
			hero.UnspentSkillPoints = totalAssignedPoint - totalSpentPoint;

			LegendaryTeam.Instance.UserData.MaxAchievedCharacterLevel = Mathf.Max (LegendaryTeam.Instance.UserData.MaxAchievedCharacterLevel, hero.Level);

		}
		if (LegendaryTeam.Instance.Game is OfflineMode) {
			((OfflineMode)LegendaryTeam.Instance.Game).SerializeUserData ();
		} else {
			// One request for the party, which the server raises as a whole.
			PhotonGameClient.Instance.PostDebugPartyLevelUpRequest (Level);
		}
	}
}

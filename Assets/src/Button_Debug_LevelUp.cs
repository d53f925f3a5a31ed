/*
 * Raises one chosen hero by a set number of levels and recomputes its stats and unspent skill
 * points. If the team lacks that hero, it is created first. Only offline mode saves the heroes
 * afterwards.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.Documents.User;
using System.Linq;

public class Button_Debug_LevelUp : MonoBehaviour {
	public int Level;
	public CharacterTypes Character;

	public void OnClick () {
		Hero hero;
		// A missing hero is built from the character table, given level-1 stats and added under
		// the character type's index.
		if (!LegendaryTeam.Instance.Heroes.TryGetValue ((int)Character, out hero)) {
			Character heroCharacter = LegendaryTeam.Instance.Characters [(int)Character].Character;
			hero = new Hero (heroCharacter, heroCharacter.Name);
			hero.Character = heroCharacter;
			hero.CharacterStats = LegendaryTeamUtils.CalculateLevelStats (hero.Character.CharacterType, 1);
			LegendaryTeam.Instance.Heroes.Add ((int)Character, hero);
		}
		hero.Level += Level;
		// Levels cap at 25, so a level-20 hero raised by 10 ends at 25.
		if (hero.Level > 25) {
			hero.Level = 25;
		}
		hero.CharacterStats = LegendaryTeamUtils.CalculateLevelStats (Character, hero.Level);
		LegendaryTeamUtils.CalculateFinalStats (hero);
		int totalSpentPoint = hero.SpentSkillPoints.Sum (spell => spell.Value);
		// One point at level 1 and one more every two levels: level 1 gives 1, level 4 gives 2 and
		// level 25 gives 13, minus the points already spent.
		int totalAssignedPoint = (hero.Level - 1) / 2 + 1;
		hero.UnspentSkillPoints = totalAssignedPoint - totalSpentPoint;
		LegendaryTeam.Instance.UserData.MaxAchievedCharacterLevel = Mathf.Max (LegendaryTeam.Instance.UserData.MaxAchievedCharacterLevel, hero.Level);
		if (LegendaryTeam.Instance.Game is OfflineMode) {
			((OfflineMode)LegendaryTeam.Instance.Game).SerializeHeroes ();
		}
	}
}

/*
 * Fills one side of the versus screen with a player's avatar and picks the portrait from that
 * side's highest-level hero. IsMyTeam chooses the source: the local team's heroes or the enemy
 * characters' hero infos, both read from the LegendaryTeam singleton. The heroes are copied into a
 * list and sorted by level in descending order. The first hero's character type then goes to the
 * avatar controller together with the platform user id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.CharacterData;
using UnityEngine;

public class Window_Game_VersusScreenPlayerInfos : MonoBehaviour
{
    public UITexture FBProfileTexture;
    public UISprite CharacterProfileTexture;
    public UISprite PlayerLeagueSprite;
    public UILabel PlayerName;
    public UILabel PlayerRank;
    public UILabel PlayerStats;

    public bool IsMyTeam;

    public void UpdateAvatar(string platformUserID)
    {
        LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(platformUserID, FBProfileTexture, FindAndReturnHighestLevelHero(), CharacterProfileTexture);
    }

    public CharacterData.CharacterTypes FindAndReturnHighestLevelHero()
    {
        List<Hero> tempHeroes = new List<Hero>();

        if (IsMyTeam)
        {
            if (LegendaryTeam.Instance.Heroes == null)
            {
                // With no hero collection yet, EmptyGame serves as the fallback character type.
                return CharacterData.CharacterTypes.EmptyGame;
            }
            tempHeroes = LegendaryTeam.Instance.Heroes.Values.ToList();
            SortHeroes(tempHeroes);
            // After the descending sort, index 0 holds a hero with the highest level.
            return tempHeroes[0].Character.CharacterType;
        }
        else
        {
            if (LegendaryTeam.Instance.EnemyCharacters == null)
            {
                return CharacterData.CharacterTypes.EmptyGame;
            }
            foreach (CharacterBehaviour charInfos in LegendaryTeam.Instance.EnemyCharacters.Values)
            {
                // Each enemy character contributes its hero infos, so both sides are sorted with
                // the same comparison.
                tempHeroes.Add(charInfos.HeroInfos);
            }
            SortHeroes(tempHeroes);
            return tempHeroes[0].Character.CharacterType;
        }
    }

    public void SortHeroes(List<Hero> tempHeroes)
    {
        tempHeroes.Sort(SortHeroesByLevel);
    }

    /// <summary>
    /// Comparison for List.Sort that puts higher levels first. For levels 5 and 3 it returns -1, so
    /// 5 comes first. Equal levels return 0, and List.Sort is not stable, so heroes with the same
    /// level keep no fixed order.
    /// </summary>
    public int SortHeroesByLevel(Hero x, Hero y)
    {
        if (x.Level > y.Level)
        {
            return -1;
        }
        if (x.Level == y.Level)
        {
            return 0;
        }
        return 1;
    }
}

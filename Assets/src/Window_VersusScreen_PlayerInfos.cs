/*
 * One side's player panel on the versus screen. UpdateAvatar hands the platform user ID, the
 * profile texture, the character sprite and that side's highest-level hero to the avatar
 * controller. IsMyTeam must be set first, because it decides whether heroes come from
 * LegendaryTeam.Instance.Heroes or from the HeroInfos of EnemyCharacters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.CharacterData;
using UnityEngine;

public class Window_VersusScreen_PlayerInfos : MonoBehaviour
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
        LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(platformUserID, FBProfileTexture, FindAndReturnHighestLevelHero(), CharacterProfileTexture, false);
    }

    /// <summary>
    /// Instead of using GameController.maxLevelHero, sorts and returns here.
    /// </summary>
    public CharacterTypes FindAndReturnHighestLevelHero()
    {
        List<Hero> tempHeroes = new List<Hero>();
        if (IsMyTeam)
        {
            // A null collection falls back to TheLeaker instead of sorting.
            if (LegendaryTeam.Instance.Heroes == null)
                return CharacterTypes.TheLeaker;

            tempHeroes = LegendaryTeam.Instance.Heroes.Values.ToList();
            SortHeroes(tempHeroes);

            // After the descending sort, index 0 holds a highest-level hero; among equal levels
            // the pick is not fixed, because List<T>.Sort is unstable.
            return tempHeroes[0].Character.CharacterType;
        }
        
        if (LegendaryTeam.Instance.EnemyCharacters == null)
            return CharacterTypes.TheLeaker;

        foreach (var characterBehaviour in LegendaryTeam.Instance.EnemyCharacters.Values)
        {
            tempHeroes.Add(characterBehaviour.HeroInfos);
        }

        SortHeroes(tempHeroes);
        return tempHeroes[0].Character.CharacterType;
    }

    /// <summary>
    /// Sorts the list. DOES NOT RETURN NEW TOP 1.
    /// </summary>
    public void SortHeroes(List<Hero> tempHeroes)
    {
        tempHeroes.Sort(SortHeroesByLevel);
    }

    /// <summary>
    /// Descending sorting comparison function
    /// </summary>
    public int SortHeroesByLevel(Hero x, Hero y)
    {
        // Example: levels 3 and 7 give x=3, y=7, which returns 1, so the level-7 hero sorts first.
        if (x.Level > y.Level)
            return -1;
        
        if (x.Level == y.Level)
            return 0;

        return 1;
    }
}

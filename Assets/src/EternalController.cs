/*
 * Builds a table of threat scores and spawn chances for every enemy in the shared catalog, then
 * pre-creates enemies behind a loading screen. Awake computes the threat values on the catalog
 * first, and FillEternalEnemyDict then copies them, so the order of those two calls matters.
 * LoadEternalEnemyAssets shows the big loading panel, subscribes to this controller's finish event
 * and calls CreateEnemies. When the loading controller raises LoadingCompleted, the finish event
 * fires, which hides the main menu and opens the game window. The enemy list, the dictionary and
 * the CreatingFinished flag are static, so every instance shares them.
 */
using Assets.Dranolio.PanAssetBundle.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class EternalController : MonoBehaviour
{
    /// <summary>
    /// Static and only ever appended to, so repeated FillEternalEnemyDict calls add every catalog
    /// enemy again.
    /// </summary>
    static readonly List<LegendaryLibrary.Models.General.CharacterData.Enemy> _sortedEnemyListByThreatValues = new List<LegendaryLibrary.Models.General.CharacterData.Enemy>();
    /// <summary>
    /// Keyed by enemy CharacterId; because of the ContainsKey check in FillEternalEnemyDict, the
    /// first entry for an id is the one kept.
    /// </summary>
    public static Dictionary<int, EternalEnemy> EternalEnemyDict = new Dictionary<int, EternalEnemy>();

    private int _loadingEnemyCreationProgressValue;
    private int _loadingAssestsCreationProgressValue;

    public PanABPackageIdentifiers CurrentEternalPackageBeforeTryAgain;

    public class EternalEnemy
    {
        public int EnemyId;
        public string Name;
        public float ThreatValue;
        /// <summary>
        /// Starting spawn chance. ModifyEternalEnemiesChances subtracts from it by distance from
        /// the favoured position, but never lets it go below its minChance floor.
        /// </summary>
        public float Chance = 75f;

    }

    public int EnemyCreateMultipler = 1;
    /// <summary>
    /// Number of GetEnemy calls for each catalog key in the range. With the defaults,
    /// CreateEnemies(1, 5) makes 10 requests.
    /// </summary>
    public int AmountToCreate = 2;

    /// <summary>
    /// Static guard: once set, a later CreateEnemies call skips the creation loop but still
    /// subscribes to LoadingCompleted and sets progress to 1.
    /// </summary>
    public static bool CreatingFinished = false;

    /// <summary>
    /// Used to notify observers that enemy creation has completed
    /// </summary>
    public event Action EnemiesCreatingIsFinished;

    private void Awake()
    {
        // Must run before FillEternalEnemyDict, which copies each enemy's ThreatValue into the
        // dictionary.
        SetEnemiesThreatValuesManually();
        FillEternalEnemyDict();

        // The divisor is the enemy count times EnemyCreateMultipler. An empty catalog or a zero
        // multiplier makes this integer division throw DivideByZeroException.
        _loadingEnemyCreationProgressValue = 0 / (this.EnemyCreateMultipler * LegendaryTeam.Instance.Enemies.Count);
        _loadingAssestsCreationProgressValue = 0;
    }

    public void LoadEternalEnemyAssets()
    {
        LegendaryTeam.Instance.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Big);

        // Subscribes before creation starts, so a finish raised during or right after
        // CreateEnemies is not missed.
        LegendaryTeam.Instance.EternalController.EnemiesCreatingIsFinished += EternalEnemiesCreatingIsFinished;
        // Requests the enemies for catalog keys 1 through 5, with instantiateInGame set to false.
        CreateEnemies(1, 5, false);
    }

    void EternalEnemiesCreatingIsFinished()
    {
        // Detaching first makes this a one-shot handler, so a later finish event does not switch
        // windows again.
        LegendaryTeam.Instance.EternalController.EnemiesCreatingIsFinished -= EternalEnemiesCreatingIsFinished;

        LegendaryTeam.Instance.MainMenuController.gameObject.SetActive(false);
        LegendaryTeam.Instance.OpenWindow(LegendaryTeamWindows.Game, false);
    }

    public void SetEnemiesThreatValuesManually()
    {
        foreach (var oneEnemy in LegendaryTeam.Instance.Enemies.Values)
        {
            // Only the first bracket is scaled by 0.1; the range, speed term is added to it.
            // Example: HitPoints 100, damage 10 to 20, AttackRange 1500, AttackSpeed 4,
            // MovementSpeed 100 gives (100 + 30*3*0.5)*0.1 = 14.5, plus Round(1.5)=2 times
            // sqrt(4)=2 times sqrt(1)=1, which is 4, for a total of 18.5. Math.Round rounds halves
            // to even, so a range of 500 gives Round(0.5)=0 and the second term vanishes.
            oneEnemy.ThreatValue = (oneEnemy.BaseCharacterStats.HitPoints + (oneEnemy.BaseCharacterStats.MaxDamage + oneEnemy.BaseCharacterStats.MinDamage) * 3 * 0.5f) * 0.1f + 1f * (float)Math.Round(oneEnemy.BaseCharacterStats.AttackRange * 0.001f) * (float)Math.Sqrt(oneEnemy.BaseCharacterStats.AttackSpeed) * (float)Math.Sqrt(oneEnemy.BaseCharacterStats.MovementSpeed * 0.01f);
        }
    }

    public void FillEternalEnemyDict()
    {
        //Generate a list of all enemies
        foreach (var oneEnemy in LegendaryTeam.Instance.Enemies.Values)
        {
            // Appends without clearing, so the list can hold duplicates; the ContainsKey check
            // below keeps the dictionary unique.
            _sortedEnemyListByThreatValues.Add(oneEnemy);
        }

        //Fill the dict with enemies and their Threat Values

        for (int i = 0; i < _sortedEnemyListByThreatValues.Count; i++)
        {
            var newEternalEnemy = new EternalEnemy();
            newEternalEnemy.EnemyId = _sortedEnemyListByThreatValues[i].CharacterId;
            newEternalEnemy.ThreatValue = _sortedEnemyListByThreatValues[i].ThreatValue;
            newEternalEnemy.Name = _sortedEnemyListByThreatValues[i].Name;

            if (!EternalEnemyDict.ContainsKey(newEternalEnemy.EnemyId))
            {
                EternalEnemyDict.Add(newEternalEnemy.EnemyId, newEternalEnemy);
            }
        }

	    //Initial Value, this is also modifiable depending on the map
	    ModifyEternalEnemiesChances(1, 5f, 75f, 10f);
    }

    public Dictionary<int, EternalEnemy> GetEternalEnemiesDict()
    {
        return EternalEnemyDict;
    }

    /// <summary>
    /// Lowers each entry's Chance by chanceDecreaseRate times its distance from the favoured
    /// position, and floors it at minChance. Position is the 1-based order in which the dictionary
    /// enumerates its entries, not the enemy id. Example with (1, 5, 75, 10): position 1 keeps 75,
    /// position 3 drops to 75-2*5=65, and position 15 would fall to 5 and is raised to 10. The
    /// subtraction starts from the current Chance, so repeated calls compound.
    /// </summary>
    public void ModifyEternalEnemiesChances(int creatureIndexToGiveMaxChance, float chanceDecreaseRate, float maxChance, float minChance)
    {
		// Clamps the favoured position into the range 1 to 25.
		if (creatureIndexToGiveMaxChance < 1)
        {
            creatureIndexToGiveMaxChance = 1;
        }
        else if (creatureIndexToGiveMaxChance > 25)
        {
            creatureIndexToGiveMaxChance = 25;
        }

        var index = 1;
        foreach (var oneEternalEnemy in EternalEnemyDict)
        {
            if (index != creatureIndexToGiveMaxChance)
            {
                oneEternalEnemy.Value.Chance -= Math.Abs(index - creatureIndexToGiveMaxChance) * chanceDecreaseRate;
                if (oneEternalEnemy.Value.Chance < minChance)
                {
                    oneEternalEnemy.Value.Chance = minChance;
                }
            }

            index++;
        }
    }

    /// <summary>
    /// Comparer for List.Sort that orders by ascending ThreatValue, returning 1, -1 or 0.
    /// </summary>
    public int SortEnemiesByThreatValues(LegendaryLibrary.Models.General.CharacterData.Enemy x,
        LegendaryLibrary.Models.General.CharacterData.Enemy y)
    {
        if (x.ThreatValue > y.ThreatValue)
        {
            return 1;
        }
        if (x.ThreatValue < y.ThreatValue)
        {
            return -1;
        }

        return 0;
    }


    /// <summary>
    /// For each catalog key from index1 to index2 inclusive, asks GameController.GetEnemy for
    /// AmountToCreate enemies. Every key in the range must exist in LegendaryTeam.Instance.Enemies.
    /// </summary>
    public void CreateEnemies(int index1, int index2, bool instantiateInGame = true)
    {
        // Subscribed on every call, before the guard, so completion is still reported when
        // creation is skipped.
        LegendaryTeam.Instance.LoadingController.LoadingCompleted += LoadingController_LoadingCompleted;
        LegendaryTeam.Instance.LoadingController.SetLoadingDescription(_loadingEnemyCreationProgressValue, Loc.Loading_Enemies);

        //Avoid double loading
        if (!CreatingFinished)
        {
            for (var i = index1; i <= index2; i++)
            {

                //Create Some Amount of Eternal enemies
                for (var j = 0; j < AmountToCreate; j++)
                {
                    LegendaryTeam.Instance.GameController.GetEnemy((LegendaryTeam.Instance.Enemies[i]).CharacterId, instantiateInGame: instantiateInGame);

                    // Adds the per-enemy step computed in Awake after each request.
                    LegendaryTeam.Instance.LoadingController.Progress += _loadingEnemyCreationProgressValue;
                }
            }
        }

        CreatingFinished = true;
        // Setting progress to 1 finishes the bar whatever the per-enemy steps added up to.
        LegendaryTeam.Instance.LoadingController.Progress = 1f;
    }

    void LoadingController_LoadingCompleted()
    {
        // Detaches itself, so each subscription forwards exactly one completion.
        LegendaryTeam.Instance.LoadingController.LoadingCompleted -= LoadingController_LoadingCompleted;

        FireEnemiesCreatingIsFinishedEvent();
    }

    /// <summary>
    /// Fires EnemiesCreatingIsFinished event
    /// </summary>
    public void FireEnemiesCreatingIsFinishedEvent()
    {
        // The null check covers the case of no subscribers.
        if (EnemiesCreatingIsFinished != null)
        {
            EnemiesCreatingIsFinished();
        }
    }
}

/*
 * Tracks player achievements by sorting every definition in LT.Achievements into to-do,
 * in-progress and completed sets, using the per-user progress map LT.UserData.AchievementProgress,
 * and then filing the in-progress ones into one dictionary per achievement type. Game events
 * subscribed in OnEnable look in the matching typed dictionary and pass increments to
 * AchievementProgressOperations. That method clamps, stores and reports the progress; on reaching
 * the target it writes -1 and calls OpenNewAchievement, which unlocks dependents and shows the
 * slider popup. Some of the same events also start Facebook Open Graph shares through the social
 * controller. Shared and claimed achievement IDs are kept per user in PlayerPrefs as JSON, and
 * InstantiateAchievements needs LT.UserData in place before it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.CharacterData;
using static LegendaryLibrary.Models.General.CharacterData.Enemy;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Single scene component whose state is rebuilt by InstantiateAchievements and cleared by LogOut;
/// the progress map it edits belongs to LT.UserData, so changes made here are visible to the rest
/// of the game.
/// </summary>
public class AchievementController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest awakened instance; Current is null until then.
    /// </summary>
    private static AchievementController _current;
    public static AchievementController Current
    {
        get
        {
            return _current;
        }
    }

    /// <summary>
    /// Raised at the end of every SortForUIOperations call, after
    /// CompletedAndOnProgressAchievementsList and the unclaimed count have been rebuilt.
    /// </summary>
    public event Action SortUIOperationsCompleted;

    /// <summary>
    /// Found under the common UI slider by child name in InstantiateVariables;
    /// OpenCommonAchievementSlider and the animation handler depend on it being set.
    /// </summary>
    public AchievementSlider AchievementSlider;
    /// <summary>
    /// Set true when a popup opens and false as soon as its close animation starts, not when that
    /// animation ends.
    /// </summary>
    public bool IsAchievementSliderWorking;

    #region Support variables to operate.

    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        get
        {
            // Lazily caches LegendaryTeam.Instance on first read, so every other member reaches
            // shared game state through this property.
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }

    /// <summary>
    /// Backing field for AchievementToBeAddedUserData, whose setter seeds a progress entry for each
    /// achievement assigned to it.
    /// </summary>
    private BaseAchievement _achievementToBeAddedUserData;

    /// <summary>
    /// Reused for each share; it is overwritten before every StartFacebookShare call rather than
    /// kept per share.
    /// </summary>
    private FacebookShareOpenGraph _facebookShareOpenGraph;
    /// <summary>
    /// Copied from LT.SocialControl in Awake before InstantiateAchievements runs, because
    /// ActionOperations reads its FacebookActions.
    /// </summary>
    private SocialController _socialControl;

    #endregion

    #region Properties

    /// <summary>
    /// Each typed dictionary maps AchievementID to an in-progress achievement of one type; event
    /// handlers only look in these, so an achievement gains progress only while it is filed here.
    /// </summary>
    public Dictionary<string, SpendMoneyAchievement> SpendMoneyAchievement = new Dictionary<string, SpendMoneyAchievement>();
    public Dictionary<string, KillAchievement> KillAchievement = new Dictionary<string, KillAchievement>();
    public Dictionary<string, HeroImprovementAchievement> HeroLevelUpAchievement = new Dictionary<string, HeroImprovementAchievement>();
    public Dictionary<string, ProgressAchievement> ProgressAchievement = new Dictionary<string, ProgressAchievement>();
    /// <summary>
    /// GearUp achievements share the HeroImprovementAchievement type with HeroLevelUp but are kept
    /// apart so the two event paths can test different fields.
    /// </summary>
    public Dictionary<string, HeroImprovementAchievement> GearAchievement = new Dictionary<string, HeroImprovementAchievement>();
    public Dictionary<string, RecruitAHeroAchievement> RecruitAHeroAchievement = new Dictionary<string, RecruitAHeroAchievement>();
    public Dictionary<string, LearnSkillAchievement> LearnSkillAchievement = new Dictionary<string, LearnSkillAchievement>();
    public Dictionary<string, UpgradeAnItemAchievement> UpgradeAnItemAchievement = new Dictionary<string, UpgradeAnItemAchievement>();
    public Dictionary<string, SurvivalAchievement> SurvivalAchievement = new Dictionary<string, SurvivalAchievement>();
    public Dictionary<string, UnlockAchievement> UnlockAchievement = new Dictionary<string, UnlockAchievement>();
    public Dictionary<string, RankUpAchievement> RankUpAchievement = new Dictionary<string, RankUpAchievement>();
    /// <summary>
    /// The three status sets partition LT.Achievements by key: AchievementsToDo waits on a
    /// RequiredAchievementID, AchievementsOnProgress can gain progress, and CompletedAchievements
    /// holds entries whose progress is -1 or -2.
    /// </summary>
    public Dictionary<string, BaseAchievement> AchievementsToDo = new Dictionary<string, BaseAchievement>();
    public Dictionary<string, BaseAchievement> AchievementsOnProgress = new Dictionary<string, BaseAchievement>();
    public Dictionary<string, BaseAchievement> CompletedAchievements = new Dictionary<string, BaseAchievement>();

    /// <summary>
    /// Facebook actions from the social controller, regrouped by action type and keyed by the same
    /// int key; ActionOperations replaces all six on each InstantiateAchievements.
    /// </summary>
    public Dictionary<int, AchievementFacebookAction> HeroLevelUpAction = new Dictionary<int, AchievementFacebookAction>();
    public Dictionary<int, AchievementFacebookAction> PurchaseHeroAction = new Dictionary<int, AchievementFacebookAction>();
    public Dictionary<int, AchievementFacebookAction> WinAWarAction = new Dictionary<int, AchievementFacebookAction>();
    public Dictionary<int, AchievementFacebookAction> EquipArmorAction = new Dictionary<int, AchievementFacebookAction>();
    public Dictionary<int, AchievementFacebookAction> KillEnemyAction = new Dictionary<int, AchievementFacebookAction>();
    public Dictionary<int, AchievementFacebookAction> UpgradeAction = new Dictionary<int, AchievementFacebookAction>();

    /// <summary>
    /// Keyed by AchievementID; an entry is added the first time an achievement gains progress,
    /// holding the value it had before that gain, and is dropped again on reset.
    /// </summary>
    public Dictionary<string, AchievementProgressedInGame> AchievementsProgressedForAchievementSliderScreen = new Dictionary<string, AchievementProgressedInGame>();
    /// <summary>
    /// Accumulator for the recursive FindProgressedAchievementsRequiringThis; it is never cleared
    /// by the search itself, so callers clear it first with ClearTempProgressedAchievementList.
    /// </summary>
    public List<AchievementProgressedInGame> TempProgressedAchievementList = new List<AchievementProgressedInGame>();
    /// <summary>
    /// Accumulator for FindAllAchievementsRequiringThis, cleared only through
    /// ClearTempAchievementList.
    /// </summary>
    public List<string> TempAchievementList = new List<string>();

    /// <summary>
    /// Preset pairs of Open Graph action and object type, exposed publicly for share calls.
    /// </summary>
    public OpenGraphObjectInfo OpenGraphObjectInfoOvertakeFriend = new OpenGraphObjectInfo { FacebookActionType = FacebookActionTypes.Overtake, FacebookAssociatedObject = FacebookAssociatedObjects.Friend };
    public OpenGraphObjectInfo OpenGraphObjectInfoBeatStage = new OpenGraphObjectInfo { FacebookActionType = FacebookActionTypes.Beat, FacebookAssociatedObject = FacebookAssociatedObjects.Stage };
    public OpenGraphObjectInfo OpenGraphObjectScoreHigherThanOpponent = new OpenGraphObjectInfo { FacebookActionType = FacebookActionTypes.Score, FacebookAssociatedObject = FacebookAssociatedObjects.PvpBattle };
    public OpenGraphObjectInfo OpenGraphObjectWinPvPBattle = new OpenGraphObjectInfo { FacebookActionType = FacebookActionTypes.Win, FacebookAssociatedObject = FacebookAssociatedObjects.League };

    /// <summary>
    /// Both lists are rebuilt from PlayerPrefs by the Read methods and appended to by the Save
    /// methods; ClaimedAchievements must be loaded before sorting or counting, since both call
    /// Contains on it.
    /// </summary>
    public List<string> SharedAchievements { get; set; }
    public List<string> ClaimedAchievements { get; set; }

    /// <summary>
    /// Rebuilt by SortForUIOperations: in-progress and completed achievements, ordered for display
    /// and filtered by CheckAchievementRequirements.
    /// </summary>
    public List<BaseAchievement> CompletedAndOnProgressAchievementsList { get; set; }

    /// <summary>
    /// Recomputed from scratch by each GetUnclaimedAchievementCount call.
    /// </summary>
    private int _unclaimedAchievementsCount;

    /// <summary>
    /// True while a slider popup is on screen; AchievementCompleted skips opening another popup
    /// while it is set, and the animation-completed handler clears it when the close tween ends.
    /// </summary>
    private bool _isInTransaction;

    #endregion

    PanLog _log = new PanLog("AchievementController", DebugLevels.Error);


    #region Accessors

    public BaseAchievement AchievementToBeAddedUserData
    {
        get { return _achievementToBeAddedUserData; }
        set
        {
            // The field is stored before the null check, so assigning null clears it without
            // touching the progress map.
            _achievementToBeAddedUserData = value;

            // When the newly added achievement data comes, if there is no progress in UserData, 
            // it means that we send for the "first time" to the server. So that, we have to add and send.
            if (_achievementToBeAddedUserData == null)
            {
                return;
            }
            // Seeding 0 here is what lets later code index AchievementProgress by ID without a
            // missing-key exception; an existing entry, including -1 or -2, is left as it is.
            if (!LT.UserData.AchievementProgress.ContainsKey(_achievementToBeAddedUserData.AchievementID))
            {
                LT.UserData.AchievementProgress.Add(_achievementToBeAddedUserData.AchievementID, 0);
                LT.Game.AchievementProgress(_achievementToBeAddedUserData.AchievementID, LT.UserData.AchievementProgress[_achievementToBeAddedUserData.AchievementID], 0);
            }
        }
    }

    #endregion

    #region MonoBehaviours

    void Awake()
    {
        // _socialControl must be set before InstantiateAchievements, because ActionOperations
        // enumerates its FacebookActions.
        _current = this;
        _socialControl = LT.SocialControl;
        // The slider is looked up before achievements are sorted, since sorting can complete an
        // achievement and open the popup.
        InstantiateVariables();
        InstantiateAchievements();
    }

    public void OnEnable()
    {
        // Every handler is detached again in OnDisable; a handler added here without a matching
        // removal there would keep firing on a disabled controller.
        LT.Game.UpgradeHeroCompleted += Game_UpgradeHeroCompleted;
        LT.Game.PurchaseHeroCompleted += Game_PurchaseHeroCompleted;
        LT.GameController.CharacterDead += Game_CharacterDead;
        LT.GameController.GameCycleEnded += Game_GameCycleEnded;
        LT.Game.OnlineEndStageCompleted += Game_OnlineEndStageCompleted;
        LT.Game.CharacterLevelIncreased += Game_CharacterLevelIncreased;
        LT.Game.SpendMoneyCompleted += Game_SpendMoneyCompleted;
        LT.Game.UpgradeItemCompleted += Game_UpgradeItemCompleted;
        LT.Game.UseSkillPointCompleted += Game_UseSkillPointCompleted;
        LT.Game.EternalWaveBegan += Game_EternalWaveBegan;
        PanAnimation.AnimationCompleted += PanAnimation_AnimationCompleted;
    }

    public void OnDisable()
    {
        // Returns before detaching anything when LT.Game is null, so none of the subscriptions are
        // removed in that case.
        if (LT.Game == null)
        {
            return;
        }
        LT.Game.UpgradeHeroCompleted -= Game_UpgradeHeroCompleted;
        LT.Game.PurchaseHeroCompleted -= Game_PurchaseHeroCompleted;
        LT.GameController.CharacterDead -= Game_CharacterDead;
        LT.GameController.GameCycleEnded -= Game_GameCycleEnded;
        LT.Game.OnlineEndStageCompleted -= Game_OnlineEndStageCompleted;
        LT.Game.CharacterLevelIncreased -= Game_CharacterLevelIncreased;
        LT.Game.SpendMoneyCompleted -= Game_SpendMoneyCompleted;
        LT.Game.UseSkillPointCompleted -= Game_UseSkillPointCompleted;
        LT.Game.UpgradeItemCompleted -= Game_UpgradeItemCompleted;
        LT.Game.EternalWaveBegan -= Game_EternalWaveBegan;
        PanAnimation.AnimationCompleted -= PanAnimation_AnimationCompleted;
    }

    #endregion

    private void InstantiateVariables()
    {
        // Transform.FindChild searches only direct children of the common slider for one named
        // "SliderItem"; a renamed child leaves this call failing on GetComponent.
        AchievementSlider = LT.CommonUIController.AchievementSlider.transform.FindChild("SliderItem").GetComponent<AchievementSlider>();
    }

    #region Achievement Operations
    /// <summary>
    /// Rebuilds all achievement state from the user's saved progress; it is public so it can be
    /// called again after login to replace the previous user's sets.
    /// </summary>
    public void InstantiateAchievements()
    {
        // Shared and claimed IDs are loaded first because SortForUIOperations, at the end of this
        // method, calls ClaimedAchievements.Contains.
        ReadShareAchievementData();
        ReadClaimedAchievementData();

        // Clearing first makes a second call rebuild the sets instead of failing on duplicate keys
        // in Add.
        AchievementsToDo.Clear();
        AchievementsOnProgress.Clear();
        CompletedAchievements.Clear();

        // Sort achievements with using UserData.AchievementProgress -> missing and still locked --> AchievementsToDo; present or unlocked --> AchievementsOnProgress; -1 or -2 --> CompletedAchievements.
        if (LT.UserData.AchievementProgress.Count == 0)
        {
            // With no saved progress at all, only requirement-free achievements start in progress;
            // an achievement with a RequiredAchievementID waits even if its requirement would be
            // met later.
            foreach (KeyValuePair<string, BaseAchievement> achievements in LT.Achievements)
            {
                if (string.IsNullOrEmpty(achievements.Value.RequiredAchievementID))
                {
                    AchievementsOnProgress.Add(achievements.Key, achievements.Value);
                }
                else
                {
                    AchievementsToDo.Add(achievements.Key, achievements.Value);
                }
                
            }
        }
        else
        {
            foreach (KeyValuePair<string, BaseAchievement> achievements in LT.Achievements)
            {
                // A stored -1 or -2 wins over every other test, so a completed achievement never
                // returns to to-do or in-progress.
                if (LT.UserData.AchievementProgress.ContainsKey(achievements.Value.AchievementID))
                {
                    if (LT.UserData.AchievementProgress[achievements.Value.AchievementID] == -1 || LT.UserData.AchievementProgress[achievements.Value.AchievementID] == -2)
                    {
                        CompletedAchievements.Add(achievements.Key, achievements.Value);
                        continue;
                    }
                }
                // Example: A requires B; if A has no entry and B is stored as 5, A goes to
                // AchievementsToDo, but if B is -1, or A already has an entry, A goes to
                // AchievementsOnProgress.
                if (!LT.UserData.AchievementProgress.ContainsKey(achievements.Value.AchievementID) &&
                    !string.IsNullOrEmpty(achievements.Value.RequiredAchievementID) &&
                    (!LT.UserData.AchievementProgress.ContainsKey(achievements.Value.RequiredAchievementID) ||
                     (LT.UserData.AchievementProgress[achievements.Value.RequiredAchievementID] != -1 &&
                      LT.UserData.AchievementProgress[achievements.Value.RequiredAchievementID] != -2)))
                {
                    AchievementsToDo.Add(achievements.Key, achievements.Value);
                }
                else
                {
                    AchievementsOnProgress.Add(achievements.Key, achievements.Value);
                }
            }
        }

        // Order matters: typed dictionaries are built first (which also seeds missing progress
        // entries), then Facebook actions, and only then the display sort, which indexes
        // AchievementProgress for every in-progress and completed ID.
        AchievementOperations();
        ActionOperations();
        SortForUIOperations();
    }


    /// <summary>
    /// Sorts the social controller's Facebook actions into six lookups by their Open Graph action
    /// type; types without a case here are dropped.
    /// </summary>
    private void ActionOperations()
    {
        // Fresh instances replace the old ones rather than clearing them, so references taken from
        // these fields before a rebuild keep the old contents.
        HeroLevelUpAction = new Dictionary<int, AchievementFacebookAction>();
        PurchaseHeroAction = new Dictionary<int, AchievementFacebookAction>();
        WinAWarAction = new Dictionary<int, AchievementFacebookAction>();
        EquipArmorAction = new Dictionary<int, AchievementFacebookAction>();
        KillEnemyAction = new Dictionary<int, AchievementFacebookAction>();
        UpgradeAction = new Dictionary<int, AchievementFacebookAction>();

        foreach (KeyValuePair<int, AchievementFacebookAction> achievementFacebookAction in _socialControl.FacebookActions)
        {
            switch (achievementFacebookAction.Value.OpenGraphObjectInfo.FacebookActionType)
            {
                case FacebookActionTypes.Level:
                    HeroLevelUpAction.Add(achievementFacebookAction.Key, achievementFacebookAction.Value);
                    break;
                case FacebookActionTypes.Purchase:
                    PurchaseHeroAction.Add(achievementFacebookAction.Key, achievementFacebookAction.Value);
                    break;
                case FacebookActionTypes.Beat:
                    WinAWarAction.Add(achievementFacebookAction.Key, achievementFacebookAction.Value);
                    break;
                case FacebookActionTypes.Equip:
                    EquipArmorAction.Add(achievementFacebookAction.Key, achievementFacebookAction.Value);
                    break;
                case FacebookActionTypes.Kill:
                    KillEnemyAction.Add(achievementFacebookAction.Key, achievementFacebookAction.Value);
                    break;
                case FacebookActionTypes.Upgrade:
                    UpgradeAction.Add(achievementFacebookAction.Key, achievementFacebookAction.Value);
                    break;
            }
        }
    }

    /// <summary>
    /// Files every in-progress achievement into its typed dictionary, which can also grant progress
    /// at once for the types AddNewAchievementToAppropriateDictionary checks.
    /// </summary>
    private void AchievementOperations()
    {
        ClearAllAchievementDictionaries();
        // Keys are copied first because filing can complete an achievement, and completion moves
        // entries between AchievementsOnProgress and the other sets, which a foreach over the
        // dictionary would not allow.
        List<string> keys = AchievementsOnProgress.Keys.ToList();
        for (int i = AchievementsOnProgress.Count - 1; i >= 0; i--)
        {
            AddNewAchievementToAppropriateDictionary(AchievementsOnProgress[keys[i]]);
        }
    }

    /// <summary>
    /// Empties the eleven typed dictionaries; the status sets and the Facebook action lookups are
    /// left alone.
    /// </summary>
    private void ClearAllAchievementDictionaries()
    {
        SpendMoneyAchievement.Clear();
        KillAchievement.Clear();
        HeroLevelUpAchievement.Clear();
        ProgressAchievement.Clear();
        GearAchievement.Clear();
        LearnSkillAchievement.Clear();
        RecruitAHeroAchievement.Clear();
        UpgradeAnItemAchievement.Clear();
        UnlockAchievement.Clear();
        SurvivalAchievement.Clear();
        RankUpAchievement.Clear();
    }

    private void AddNewAchievementToAppropriateDictionary(BaseAchievement baseAchievement)
    {
        // Assigning through the property seeds a progress entry of 0 when the ID has none, so the
        // checks below can read the stored value.
        AchievementToBeAddedUserData = baseAchievement;
        // Only HeroLevelUp, Progress, Recruit and Unlock check current game state on filing; the
        // other types wait for their events.
        switch (baseAchievement.AchievementType)
        {
            case AchievementType.SpendMoney:
                SpendMoneyAchievement sm = (SpendMoneyAchievement)baseAchievement;
                SpendMoneyAchievement.Add(sm.AchievementID, sm);
                break;
            case AchievementType.HeroLevelUp:
                HeroImprovementAchievement hli = (HeroImprovementAchievement)baseAchievement;
                HeroLevelUpAchievement.Add(hli.AchievementID, hli);
                if (LT.Heroes.ContainsKey((int)hli.CharacterType) && LT.UserData.AchievementProgress.ContainsKey(hli.AchievementID))
                {
                    // Catches up to the hero's current level: with level 7 and stored progress 4
                    // the increment is 3, and a stored value at or above the level gives a
                    // non-positive increment, which AchievementProgressOperations ignores.
                    AchievementProgressOperations(hli, (LT.Heroes[(int)hli.CharacterType].Level - LT.UserData.AchievementProgress[hli.AchievementID]));
                }
                break;
            case AchievementType.Kill:
                KillAchievement ka = (KillAchievement)baseAchievement;
                KillAchievement.Add(ka.AchievementID, ka);
                break;
            case AchievementType.Progress:
                ProgressAchievement pa = (ProgressAchievement)baseAchievement;
                ProgressAchievement.Add(pa.AchievementID, pa);
                // Map ID 25 is read as 24 so that it falls into the same five-ID group as 20 to 24
                // when the map type is derived below.
                int achievedMap = LT.UserData.MaxAchievedMapId == 25 ? 24 : LT.UserData.MaxAchievedMapId;
                // Map type is the five-ID group number plus one: ID 12 gives 12 / 5 + 1 = 3; if
                // that byte is not a defined MapTypes value, 100 is used so any map-type
                // requirement passes.
                var achievedMapType = Enum.IsDefined(typeof(MapTypes), (MapTypes)(byte)((achievedMap / 5) + 1)) ? (byte)((achievedMap / 5) + 1) : 100;
                // Catch-up applies only to CompleteMap achievements, when the max ID is not a
                // multiple of 5, the reached difficulty and map type are at least those required,
                // and the game controller object is inactive.
                if (pa.ProgressAchievementSubType == ProgressAchievementSubType.CompleteMap && LT.UserData.MaxAchievedMapId % 5 != 0 &&
                    (int)LT.UserData.MaxAchievedMapMode >= (int)pa.Difficulty && (int)achievedMapType >= (int)pa.MapType &&
                    LT.UserData.AchievementProgress.ContainsKey(pa.AchievementID) && !LT.GameController.gameObject.activeInHierarchy)
                {
                    // Progress is the position within the five-ID group: max ID 12 with stored 1
                    // gives 12 % 5 - 1 = 1, bringing progress to 2.
                    AchievementProgressOperations(pa, (LT.UserData.MaxAchievedMapId % 5) - LT.UserData.AchievementProgress[pa.AchievementID]);
                }
                break;
            case AchievementType.GearUp:
                HeroImprovementAchievement gu = (HeroImprovementAchievement)baseAchievement;
                GearAchievement.Add(gu.AchievementID, gu);
                break;
            case AchievementType.LearnSkill:
                LearnSkillAchievement lsa = (LearnSkillAchievement)baseAchievement;
                LearnSkillAchievement.Add(lsa.AchievementID, lsa);
                break;
            case AchievementType.RankUp:
                RankUpAchievement rua = (RankUpAchievement)baseAchievement;
                RankUpAchievement.Add(rua.AchievementID, rua);
                break;
            case AchievementType.Recruit:
                RecruitAHeroAchievement ra = (RecruitAHeroAchievement)baseAchievement;
                RecruitAHeroAchievement.Add(ra.AchievementID, ra);
                // && binds tighter than ||, so this reads as (all characters and owned hero count
                // at least Amount) or the named hero is owned.
                if (ra.CharacterType == CharacterTypes.AllCharacters && ra.Amount <= LT.Heroes.Count || LT.Heroes.ContainsKey((int)ra.CharacterType))
                {
                    // A Level of 0 or less means any level counts. For the AllCharacters branch,
                    // any owned hero at that level counts.
                    if (ra.Level <= 0 || (ra.CharacterType == CharacterTypes.AllCharacters
                        ? LT.Heroes.Values.Any(h => h.Level == ra.Level)
                        : ra.Level == LT.Heroes[(int)ra.CharacterType].Level))
                    {
                        AchievementProgressOperations(ra, 1);
                    }
                }
                break;
            case AchievementType.Upgrade:
                UpgradeAnItemAchievement ua = (UpgradeAnItemAchievement)baseAchievement;
                UpgradeAnItemAchievement.Add(ua.AchievementID, ua);
                break;
            case AchievementType.Survival:
                SurvivalAchievement sa = (SurvivalAchievement)baseAchievement;
                SurvivalAchievement.Add(sa.AchievementID, sa);
                break;
            case AchievementType.Unlock:
                UnlockAchievement unlock = (UnlockAchievement)baseAchievement;
                UnlockAchievement.Add(unlock.AchievementID, unlock);
                // Same catch-up as the Progress case but for Unlock achievements, without a
                // map-type test and skipping max map ID 9 as well as multiples of 5.
                if (LT.UserData.MaxAchievedMapId % 5 != 0 && LT.UserData.MaxAchievedMapId != 9 &&
                    (int)LT.UserData.MaxAchievedMapMode >= (int)unlock.Difficulty &&
                    LT.UserData.AchievementProgress.ContainsKey(unlock.AchievementID) && !LT.GameController.gameObject.activeInHierarchy)
                {
                    // Example: max ID 14 with stored 2 gives 14 % 5 - 2 = 2, so progress becomes
                    // 4.
                    AchievementProgressOperations(unlock, (LT.UserData.MaxAchievedMapId % 5) - LT.UserData.AchievementProgress[unlock.AchievementID]);
                }
                break;
        }
    }

    /// <summary>
    /// Drops an achievement from its typed dictionary so its events stop adding progress; removing
    /// a missing ID does nothing.
    /// </summary>
    private void RemoveOldAchievementFromAppropriateDictionary(BaseAchievement baseAchievement)
    {
        switch (baseAchievement.AchievementType)
        {
            case AchievementType.SpendMoney:
                SpendMoneyAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.HeroLevelUp:
                HeroLevelUpAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.Kill:
                KillAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.Progress:
                ProgressAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.GearUp:
                GearAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.LearnSkill:
                LearnSkillAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.RankUp:
                RankUpAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.Recruit:
                RecruitAHeroAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.Upgrade:
                UpgradeAnItemAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.Survival:
                SurvivalAchievement.Remove(baseAchievement.AchievementID);
                break;
            case AchievementType.Unlock:
                UnlockAchievement.Remove(baseAchievement.AchievementID);
                break;
        }
    }

    /// <summary>
    /// Builds the display list: in-progress then completed, bubble-sorted by completion ratio, then
    /// with unclaimed completed ones moved forward, then filtered.
    /// </summary>
    public void SortForUIOperations()
    {
        List<BaseAchievement> sortedAchievements = new List<BaseAchievement>();
        CompletedAndOnProgressAchievementsList = new List<BaseAchievement>();

        sortedAchievements.AddRange(AchievementsOnProgress.Values.ToList());
        sortedAchievements.AddRange(CompletedAchievements.Values.ToList());

        // First pass orders by progress / StableProgress, higher first: 5/10 = 0.5 ends ahead of
        // 3/10 = 0.3, and completed entries stored as -1 or -2 give negative ratios and sink to
        // the end; equal ratios keep their order.
        for (int i = 1; i < sortedAchievements.Count; ++i)
        {
            for (int j = 0; j < sortedAchievements.Count - i; ++j)
            {
                if ((float)LT.UserData.AchievementProgress[sortedAchievements[j].AchievementID] / sortedAchievements[j].StableProgress > (float)LT.UserData.AchievementProgress[sortedAchievements[j + 1].AchievementID] / sortedAchievements[j + 1].StableProgress)
                {
                    continue;
                }
                if ((float)LT.UserData.AchievementProgress[sortedAchievements[j].AchievementID] / sortedAchievements[j].StableProgress < (float)LT.UserData.AchievementProgress[sortedAchievements[j + 1].AchievementID] / sortedAchievements[j + 1].StableProgress)
                {
                    BaseAchievement temp = sortedAchievements[j + 1];
                    sortedAchievements[j + 1] = sortedAchievements[j];
                    sortedAchievements[j] = temp;
                }
            }
        }

        // Second pass bubbles each completed, unclaimed entry (stored -1 and ID not in
        // ClaimedAchievements) toward the front by swapping it with its left neighbour; other
        // entries are only moved when such an entry passes them.
        for (int i = 1; i < sortedAchievements.Count; ++i)
        {
            for (int j = 0; j < sortedAchievements.Count - i; ++j)
            {
                if (LT.UserData.AchievementProgress[sortedAchievements[j + 1].AchievementID] != -1 && ClaimedAchievements.Contains(sortedAchievements[j + 1].AchievementID))
                {
                    continue;
                }
                if (LT.UserData.AchievementProgress[sortedAchievements[j + 1].AchievementID] == -1 && !ClaimedAchievements.Contains(sortedAchievements[j + 1].AchievementID))
                {
                    BaseAchievement temp = sortedAchievements[j + 1];
                    sortedAchievements[j + 1] = sortedAchievements[j];
                    sortedAchievements[j] = temp;
                }
            }
        }

        // The filter is applied after sorting, so hidden entries still took part in the ordering
        // but are left out of the list the UI reads.
        CompletedAndOnProgressAchievementsList.AddRange(sortedAchievements.FindAll(CheckAchievementRequirements));

        // Run before raising the event so listeners that read the unclaimed count see the value
        // matching the new list.
        GetUnclaimedAchievementCount();
        if (SortUIOperationsCompleted != null)
        {
            SortUIOperationsCompleted();
        }
    }

    /// <summary>
    /// Decides whether an achievement is shown: hero-bound types need that hero in LT.Heroes,
    /// Survival needs the PC platform, and every other type passes.
    /// </summary>
    private bool CheckAchievementRequirements(BaseAchievement achievement)
    {
        switch (achievement.AchievementType)
        {
            case AchievementType.HeroLevelUp:
            case AchievementType.GearUp:
                HeroImprovementAchievement a = (HeroImprovementAchievement)achievement;
                if (!LT.Heroes.ContainsKey((int)a.CharacterType))
                {
                    return false;
                }
                break;
            case AchievementType.LearnSkill:
                LearnSkillAchievement b = (LearnSkillAchievement)achievement;
                if (!LT.Heroes.ContainsKey((int)b.CharacterType))
                {
                    return false;
                }
                break;
            case AchievementType.Survival:
                SurvivalAchievement c = (SurvivalAchievement)achievement;
                if (LT.PlatformType != PlatformTypes.PC)
                {
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Counts completed achievements stored as exactly -1 whose ID is not in ClaimedAchievements;
    /// -2 entries are never counted.
    /// </summary>
    public int GetUnclaimedAchievementCount()
    {
        _unclaimedAchievementsCount = 0;

        foreach (BaseAchievement achievement in CompletedAchievements.Values)
        {
            if (LT.UserData.AchievementProgress[achievement.AchievementID] == -1 && !ClaimedAchievements.Contains(achievement.AchievementID))
            {
                _unclaimedAchievementsCount++;
            }
        }

        return _unclaimedAchievementsCount;
    }

    /// <summary>
    /// Resets per-user state on logout: the count, the temporary list, the slider progress
    /// snapshots and the three status sets; the main menu is then told to reload its unclaimed
    /// count.
    /// </summary>
    public void LogOut()
    {
        _unclaimedAchievementsCount = 0;
        ClearTempProgressedAchievementList();
        AchievementsProgressedForAchievementSliderScreen.Clear();

        AchievementsToDo.Clear();
        AchievementsOnProgress.Clear();
        CompletedAchievements.Clear();
        LT.MainMenuController.ReloadUnclaimedAchievementCount();
    }

    /// <summary>
    /// Sorts the given list in place with the comparer below, so callers see their own list
    /// reordered.
    /// </summary>
    public void SortAchievements(List<BaseAchievement> completedAchievements)
    {
        completedAchievements.Sort(SortAchievements);
    }

    /// <summary>
    /// Orders by stored progress, highest first: progress 5 against 2 returns -1, putting x first,
    /// and completed entries at -1 or -2 fall after any positive progress.
    /// </summary>
    public int SortAchievements(BaseAchievement x, BaseAchievement y)
    {
        if (LT.UserData.AchievementProgress[x.AchievementID] > LT.UserData.AchievementProgress[y.AchievementID])
        {
            return -1;
        }
        else if (LT.UserData.AchievementProgress[x.AchievementID] == LT.UserData.AchievementProgress[y.AchievementID])
        {
            return 0;
        }

        return 1;
    }
    #endregion

    #region Event Listeners


    /// <summary>
    /// Counts survival waves: an achievement gains 1 for each wave past its WaveNumber that starts
    /// at its difficulty with a matching enemy count.
    /// </summary>
    private void Game_EternalWaveBegan(int waveNumber, int enemyCount)
    {
        // Every event handler returns early when LT.Game is an OfflineMode instance, so nothing
        // progresses in that mode.
        if (LT.Game is OfflineMode)
        {
            return;
        }

        var keys = SurvivalAchievement.Keys.ToList();
        for (int i = SurvivalAchievement.Count - 1; i >= 0; i--)
        {
            // A KillAmount of 0 or less accepts any enemy count; otherwise the wave's enemy count
            // must match exactly.
            if (SurvivalAchievement[keys[i]].KillAmount <= 0 || SurvivalAchievement[keys[i]].KillAmount == enemyCount)
            {
                if (LT.MapController.SelectedStageDifficulty == SurvivalAchievement[keys[i]].Difficulty && waveNumber > SurvivalAchievement[keys[i]].WaveNumber)
                {
                    AchievementProgressOperations(SurvivalAchievement[keys[i]], 1);
                }
            }
        }
    }

    /// <summary>
    /// Only successful results count; a rank-up achievement gains 1 each time the stored league
    /// equals its League and the stored rank is at least its Rank, so repeated matching results
    /// keep adding until its StableProgress.
    /// </summary>
    private void Game_OnlineEndStageCompleted(bool isSuccessful, SpecialRewardBox rewardBox, float rank, int time)
    {
        if (LT.Game is OfflineMode || !isSuccessful)
        {
            return;
        }

        var keys = RankUpAchievement.Keys.ToList();
        for (int i = RankUpAchievement.Count - 1; i >= 0; i--)
        {
            if (LT.UserData.PvpData.League == RankUpAchievement[keys[i]].League && LT.UserData.PvpData.Rank >= RankUpAchievement[keys[i]].Rank)
            {
                AchievementProgressOperations(RankUpAchievement[keys[i]], 1);
            }
        }
    }

    private void Game_UseSkillPointCompleted(bool isSuccessfull, CharacterTypes characterType, int skillID)
    {
        if (LT.Game is OfflineMode || !isSuccessfull)
        {
            return;
        }

        var keys = LearnSkillAchievement.Keys.ToList();
        for (int i = LearnSkillAchievement.Count - 1; i >= 0; i--)
        {
            // During the learn-skill tutorial step every learn-skill achievement gains 1 whatever
            // hero or skill was used.
            if (LT.CurrentTutorialStep == TutorialSteps.LearnSkillTutorialStep)
            {
                AchievementProgressOperations(LearnSkillAchievement[keys[i]], 1);
            }
            else if (LearnSkillAchievement[keys[i]].CharacterType == characterType ||
                    LearnSkillAchievement[keys[i]].CharacterType == CharacterTypes.AllCharacters)
            {
                // A skill counts only when it is absent from the hero's SpentSkillPoints or has
                // exactly one point, so further points in the same skill do not add progress; the
                // hero must be in LT.Heroes for this lookup.
                if (!LT.Heroes[(int)characterType].SpentSkillPoints.ContainsKey(skillID) ||
                    LT.Heroes[(int)characterType].SpentSkillPoints[skillID] == 1)
                {
                    // A SkillID of 0 or less accepts any skill.
                    if (LearnSkillAchievement[keys[i]].SkillID <= 0 || LearnSkillAchievement[keys[i]].SkillID == skillID)
                    {
                        AchievementProgressOperations(LearnSkillAchievement[keys[i]], 1);
                    }
                }
            }
        }
    }

    private void Game_UpgradeItemCompleted(bool isSuccessfull, UserItem userItem)
    {
        if (LT.Game is OfflineMode || !isSuccessfull)
        {
            return;
        }

        // The item definition is looked up by the user item's ItemId once, for both the share and
        // the matching below.
        Item item = LT.Items[userItem.ItemId];
        var itemName = LegendaryTeamUtils.GetLocalizedItemName(item, 0);
        // Share on FB.
        foreach (KeyValuePair<int, AchievementFacebookAction> upgradeAction in UpgradeAction)
        {
            _facebookShareOpenGraph = new OpenGraphObjectUpgrade(LT.Items[userItem.ItemId].CharacterType.ToString(), itemName, upgradeAction.Value.OpenGraphObjectInfo, "1");
            _socialControl.StartFacebookShare(_facebookShareOpenGraph);
        }


        var keys = UpgradeAnItemAchievement.Keys.ToList();
        for (int i = UpgradeAnItemAchievement.Count - 1; i >= 0; i--)
        {
            // In the upgrade-item tutorial step with max map ID 15, every upgrade achievement
            // gains 1 with no item or hero check.
            if (LT.CurrentTutorialStep == TutorialSteps.UpgradeItemTutorialStep &&
                LT.UserData.MaxAchievedMapId == 15)
            {
                AchievementProgressOperations(UpgradeAnItemAchievement[keys[i]], 1);
            }
            else if (UpgradeAnItemAchievement[keys[i]].CharacterType == LT.Items[userItem.ItemId].CharacterType || UpgradeAnItemAchievement[keys[i]].CharacterType == CharacterTypes.AllCharacters)
            {
                // An ItemID of 0 or less accepts any item.
                if (UpgradeAnItemAchievement[keys[i]].ItemID <= 0 || UpgradeAnItemAchievement[keys[i]].ItemID == item.ItemId)
                {
                    AchievementProgressOperations(UpgradeAnItemAchievement[keys[i]], 1);
                }
            }
        }
    }

    /// <summary>
    /// Adds the gold spent to each gold-type spend achievement; crystal spending is not counted by
    /// this handler.
    /// </summary>
    private void Game_SpendMoneyCompleted(int gold, int crystal)
    {
        if (LT.Game is OfflineMode)
        {
            return;
        }

        var keys = SpendMoneyAchievement.Keys.ToList();
        for (int i = SpendMoneyAchievement.Count - 1; i >= 0; i--)
        {
            PaymentTypes paymentType = SpendMoneyAchievement[keys[i]].PaymentType;
            if (paymentType != PaymentTypes.Gold)
            {
                continue;
            }
            // The full gold amount is passed, and AchievementProgressOperations trims it to what
            // is left: 250 gold at 900 of 1000 adds 100; 0 gold is ignored.
            AchievementProgressOperations(SpendMoneyAchievement[keys[i]], gold);
            continue;
        }
    }

    /// <summary>
    /// Handles the end of a battle; Ai and Eternal battle modes are skipped along with offline game
    /// mode, so only Offline and Online battles reach the achievement logic.
    /// </summary>
    private void Game_GameCycleEnded(bool isSuccessfull)
    {
        if (LT.Game is OfflineMode || LT.GameController.CurrentBattleMode == BattleModes.Ai || LT.GameController.CurrentBattleMode == BattleModes.Eternal)
        {
            return;
        }

        if (isSuccessfull)
        {
            // Facebook win shares and unlock progress come only from successful Offline battles;
            // progress achievements below are checked for any battle mode that reached this point.
            if (LT.GameController.CurrentBattleMode == BattleModes.Offline)
            {
                // Achievement Share
                foreach (KeyValuePair<int, AchievementFacebookAction> winAWarAction in WinAWarAction)
                {
                    _facebookShareOpenGraph = new OpenGraphObjectBeat(winAWarAction.Value.OpenGraphObjectInfo, string.Empty, LT.MapController.SelectedStageId25.ToString(), LT.MapController.SelectedStageDifficulty.ToString(), LT.Stages[LT.MapController.SelectedStageId25].MapType.ToString(), string.Empty, false);
                    _socialControl.StartFacebookShare(_facebookShareOpenGraph);
                }

                var keys = UnlockAchievement.Keys.ToList();

                for (int i = UnlockAchievement.Count - 1; i >= 0; i--)
                {
                    // Nightmare is rewritten to Normal on the achievement object itself, so the
                    // change lasts for later comparisons and a Nightmare requirement matches
                    // Normal stages from here on.
                    if (UnlockAchievement[keys[i]].Difficulty == MapModes.Nightmare)
                    {
                        UnlockAchievement[keys[i]].Difficulty = MapModes.Normal;
                    }
                    switch (UnlockAchievement[keys[i]].UnlockAchievementSubType)
                    {
                        case UnlockAchievementSubType.CombatUnlocked:
                        case UnlockAchievementSubType.MarketUnlocked:
                        case UnlockAchievementSubType.MineUnlocked:
                        case UnlockAchievementSubType.ResearchUnlocked:
                        case UnlockAchievementSubType.TrainingCenterUnlocked:
                        case UnlockAchievementSubType.TreasuryUnlocked:
                        case UnlockAchievementSubType.FoundryUnlocked:
                            // Counts only when the stage difficulty matches and the stage ID is
                            // beyond the stored max ID, meaning the beaten stage was one not
                            // reached before.
                            if (LT.MapController.SelectedStageDifficulty == UnlockAchievement[keys[i]].Difficulty &&
                                LT.UserData.MaxAchievedMapId < LT.MapController.SelectedStageId25)
                            {
                                // Example: max ID 12, stored progress 2 and a new stage 13 give 12
                                // % 5 - 2 + 1 = 1, taking progress to 3.
                                AchievementProgressOperations(UnlockAchievement[keys[i]], (LT.UserData.MaxAchievedMapId % 5) - LT.UserData.AchievementProgress[keys[i]] + 1);
                            }
                            break;
                    }
                }
            }

            // Runs for each successful Offline or Online battle; each subtype below then tests the
            // battle mode itself where it needs one.
            var keysProgress = ProgressAchievement.Keys.ToList();
            for (int i = ProgressAchievement.Count - 1; i >= 0; i--)
            {
                if (ProgressAchievement[keysProgress[i]].Difficulty == MapModes.Nightmare)
                {
                    ProgressAchievement[keysProgress[i]].Difficulty = MapModes.Normal;
                }
                switch (ProgressAchievement[keysProgress[i]].ProgressAchievementSubType)
                {
                    // WithDifficultiesChange entries act as streaks: on a win they grow only if
                    // the previous PvE result was also a win and otherwise restart from 0.
                    case ProgressAchievementSubType.WinOrLooseAWarWOTutorial:
                        if (LT.GameController.CurrentBattleMode == BattleModes.Offline)
                        {
                            switch (ProgressAchievement[keysProgress[i]].StageResultType)
                            {
                                case StageResultType.WinOrLoose:
                                    AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                    break;
                                case StageResultType.Win:
                                    switch (ProgressAchievement[keysProgress[i]].StageResultSubType)
                                    {
                                        case StageResultSubType.WithoutDifficultiesChange:
                                            AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                            break;
                                        case StageResultSubType.WithDifficultiesChange:
                                            if (LT.GameController.PreviousStagePvEFinalResult)
                                            {
                                                AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                            }
                                            else
                                            {
                                                ResetAchievementProgressOperations(ProgressAchievement[keysProgress[i]]);
                                            }
                                            break;
                                    }
                                    break;
                                // On a win, a loss-counting streak is restarted while a plain loss
                                // counter is left untouched.
                                case StageResultType.Loose:
                                    switch (ProgressAchievement[keysProgress[i]].StageResultSubType)
                                    {
                                        case StageResultSubType.WithoutDifficultiesChange:
                                            break;
                                        case StageResultSubType.WithDifficultiesChange:
                                            ResetAchievementProgressOperations(ProgressAchievement[keysProgress[i]]);
                                            break;
                                    }
                                    break;
                            }
                        }
                        break;
                    // PvP counters mirror the PvE ones but read PreviousStagePvPFinalResult, and
                    // any Loose-type entry is reset on a win.
                    case ProgressAchievementSubType.WinOrLosePvPFight:
                        if (LT.GameController.CurrentBattleMode == BattleModes.Online)
                        {
                            switch (ProgressAchievement[keysProgress[i]].StageResultType)
                            {
                                case StageResultType.WinOrLoose:
                                    AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                    break;
                                case StageResultType.Win:
                                    switch (ProgressAchievement[keysProgress[i]].StageResultSubType)
                                    {
                                        case StageResultSubType.WithoutDifficultiesChange:
                                            AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                            break;
                                        case StageResultSubType.WithDifficultiesChange:
                                            if (LT.GameController.PreviousStagePvPFinalResult)
                                            {
                                                AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                            }
                                            else
                                            {
                                                ResetAchievementProgressOperations(ProgressAchievement[keysProgress[i]]);
                                            }
                                            break;
                                    }
                                    break;
                                case StageResultType.Loose:
                                    ResetAchievementProgressOperations(ProgressAchievement[keysProgress[i]]);
                                    break;
                            }
                        }
                        break;
                    // Needs an Offline battle on the achievement's map type and difficulty at a
                    // stage beyond the stored max ID; the increment uses the same formula as the
                    // unlock branch.
                    case ProgressAchievementSubType.CompleteMap:
                        if (LT.GameController.CurrentBattleMode == BattleModes.Offline && LT.Stages[LT.MapController.SelectedStageId25].MapType == ProgressAchievement[keysProgress[i]].MapType &&
                            LT.MapController.SelectedStageDifficulty == ProgressAchievement[keysProgress[i]].Difficulty &&
                            LT.UserData.MaxAchievedMapId < LT.MapController.SelectedStageId25)
                        {
                            AchievementProgressOperations(ProgressAchievement[keysProgress[i]], (LT.UserData.MaxAchievedMapId % 5) - LT.UserData.AchievementProgress[keysProgress[i]] + 1);
                        }
                        break;
                    case ProgressAchievementSubType.WinAWarWithPriestOnly:
                        // Succeeds only when the team has exactly one member whose character type
                        // is the one the achievement names.
                        if (LT.GameController.MyTeam.Count == 1 && LT.GameController.MyTeam[0].Character.CharacterType == ProgressAchievement[keysProgress[i]].CharacterType)
                        {
                            AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                        }
                        break;
                }
            }
        }
        else
        {
            // Failure branch mirrors the success branch for the two win/loss subtypes; CompleteMap
            // and single-character wins cannot progress on a loss, and Nightmare difficulty is not
            // rewritten here.
            var keysProgress = ProgressAchievement.Keys.ToList();
            for (int i = ProgressAchievement.Count - 1; i >= 0; i--)
            {
                switch (ProgressAchievement[keysProgress[i]].ProgressAchievementSubType)
                {
                    case ProgressAchievementSubType.WinOrLooseAWarWOTutorial:
                        if (LT.GameController.CurrentBattleMode == BattleModes.Offline)
                        {
                            switch (ProgressAchievement[keysProgress[i]].StageResultType)
                            {
                                case StageResultType.WinOrLoose:
                                    AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                    break;
                                // After a loss, a win streak restarts from 0 while a plain win
                                // counter is left as it is.
                                case StageResultType.Win:
                                    switch (ProgressAchievement[keysProgress[i]].StageResultSubType)
                                    {
                                        case StageResultSubType.WithoutDifficultiesChange:
                                            break;
                                        case StageResultSubType.WithDifficultiesChange:
                                            ResetAchievementProgressOperations(ProgressAchievement[keysProgress[i]]);
                                            break;
                                    }
                                    break;
                                // A loss streak grows only if the previous PvE result was also a
                                // loss; otherwise it restarts from 0.
                                case StageResultType.Loose:
                                    switch (ProgressAchievement[keysProgress[i]].StageResultSubType)
                                    {
                                        case StageResultSubType.WithoutDifficultiesChange:
                                            AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                            break;
                                        case StageResultSubType.WithDifficultiesChange:
                                            if (!LT.GameController.PreviousStagePvEFinalResult)
                                            {
                                                AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                            }
                                            else
                                            {
                                                ResetAchievementProgressOperations(ProgressAchievement[keysProgress[i]]);
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                        break;
                    case ProgressAchievementSubType.WinOrLosePvPFight:
                        if (LT.GameController.CurrentBattleMode == BattleModes.Online)
                        {
                            switch (ProgressAchievement[keysProgress[i]].StageResultType)
                            {
                                case StageResultType.WinOrLoose:
                                    AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                    break;
                                // A PvP win counter of any subtype restarts from 0 after a lost
                                // PvP fight.
                                case StageResultType.Win:
                                    ResetAchievementProgressOperations(ProgressAchievement[keysProgress[i]]);
                                    break;
                                case StageResultType.Loose:
                                    switch (ProgressAchievement[keysProgress[i]].StageResultSubType)
                                    {
                                        case StageResultSubType.WithoutDifficultiesChange:
                                            AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                            break;
                                        case StageResultSubType.WithDifficultiesChange:
                                            if (!LT.GameController.PreviousStagePvPFinalResult)
                                            {
                                                AchievementProgressOperations(ProgressAchievement[keysProgress[i]], 1);
                                            }
                                            else
                                            {
                                                ResetAchievementProgressOperations(ProgressAchievement[keysProgress[i]]);
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Handles the death of AI characters only: it shares matching kills and counts kill
    /// achievements by enemy race and boss flag.
    /// </summary>
    private void Game_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (!characterBehaviour.IsAI || LT.Game is OfflineMode)
        {
            return;
        }

        foreach (KeyValuePair<int, AchievementFacebookAction> killEnemyAction in KillEnemyAction)
        {
            // Race comes from the enemy definition looked up by the dying character's CharacterId,
            // so that ID must be a key in Enemies.
            AIRaces raceName = LegendaryTeam.Instance.Enemies[characterBehaviour.CharacterId].Race;
            int bossState = characterBehaviour.IsBoss ? 1 : 0;
            if (bossState == (int)killEnemyAction.Value.EnemyKillType && raceName == killEnemyAction.Value.EnemyRace)
            {
                _facebookShareOpenGraph = new OpenGraphObjectKill(LT.MapController.SelectedStageId25.ToString(), LT.MapController.SelectedStageDifficulty.ToString(), LT.Stages[LT.MapController.SelectedStageId25].MapType.ToString(), ((int)raceName).ToString(), bossState.ToString(), killEnemyAction.Value.OpenGraphObjectInfo, string.Empty);
                _socialControl.StartFacebookShare(_facebookShareOpenGraph);
            }
        }

        var keys = KillAchievement.Keys.ToList();
        for (int i = KillAchievement.Count - 1; i >= 0; i--)
        {
            AIRaces raceName = LegendaryTeam.Instance.Enemies[characterBehaviour.CharacterId].Race;
            int bossState = characterBehaviour.IsBoss ? 1 : 0;
            // IsBoss on the achievement is compared as an int against 1 for a boss and 0
            // otherwise, so boss and non-boss kills of one race count toward different
            // achievements.
            if (bossState == (int)KillAchievement[keys[i]].IsBoss && raceName == KillAchievement[keys[i]].Race)
            {
                AchievementProgressOperations(KillAchievement[keys[i]], 1);
            }
        }
    }

    /// <summary>
    /// Handles a successful hero upgrade: shares an equip action, then counts gear and level
    /// achievements for the upgraded hero.
    /// </summary>
    private void Game_UpgradeHeroCompleted(bool isSuccessfull, CharacterTypes character, PaymentTypes paymentType, int setIndex)
    {
        if (!isSuccessfull || LT.Game is OfflineMode)
        {
            return;
        }
        // Share on FB and achievement operations
        foreach (KeyValuePair<int, AchievementFacebookAction> equipArmorAction in EquipArmorAction)
        {
            _facebookShareOpenGraph = new OpenGraphObjectEquip(character.ToString(), LT.Heroes[(int)character].Level.ToString(), character + "_Upgrade_" + setIndex, equipArmorAction.Value.OpenGraphObjectInfo);
            _socialControl.StartFacebookShare(_facebookShareOpenGraph);
        }



        // A gear achievement counts when the upgrade's set index equals its ArmorIndex, for the
        // named hero or for any hero when it targets AllCharacters.
        var gearKeys = GearAchievement.Keys.ToList();
        for (int i = GearAchievement.Count - 1; i >= 0; i--)
        {
            if (GearAchievement[gearKeys[i]].CharacterType == CharacterTypes.AllCharacters)
            {
                if (setIndex == GearAchievement[gearKeys[i]].ArmorIndex)
                {
                    AchievementProgressOperations(GearAchievement[gearKeys[i]], 1);
                }
            }
            else if (character == GearAchievement[gearKeys[i]].CharacterType &&
                setIndex == GearAchievement[gearKeys[i]].ArmorIndex)
            {
                AchievementProgressOperations(GearAchievement[gearKeys[i]], 1);
            }
        }
        // Level achievements catch up to the upgraded hero's level: level 9 against stored 6 adds
        // 3; AllCharacters entries also use this hero's level.
        var levelKeys = HeroLevelUpAchievement.Keys.ToList();
        for (int i = HeroLevelUpAchievement.Count - 1; i >= 0; i--)
        {
            if (HeroLevelUpAchievement[levelKeys[i]].CharacterType == CharacterTypes.AllCharacters)
            {
                AchievementProgressOperations(HeroLevelUpAchievement[levelKeys[i]], (LT.Heroes[(int)character].Level - LT.UserData.AchievementProgress[levelKeys[i]]));
            }
            else if (character == HeroLevelUpAchievement[levelKeys[i]].CharacterType)
            {
                AchievementProgressOperations(HeroLevelUpAchievement[levelKeys[i]], (LT.Heroes[(int)character].Level - LT.UserData.AchievementProgress[levelKeys[i]]));
            }
        }
    }

    /// <summary>
    /// Handles a successful hero purchase, sharing a hire action only for actions whose
    /// CharacterType matches the bought hero.
    /// </summary>
    private void Game_PurchaseHeroCompleted(bool isSuccessfull, int characterId)
    {
        if (!isSuccessfull || LT.Game is OfflineMode)
        {
            return;
        }

        // Share on FB.
        foreach (KeyValuePair<int, AchievementFacebookAction> purchaseHeroAction in PurchaseHeroAction)
        {
            if (purchaseHeroAction.Value.CharacterType != LT.Characters[characterId].Character.CharacterType)
            {
                continue;
            }
            _facebookShareOpenGraph = new OpenGraphObjectHire(purchaseHeroAction.Value.CharacterType.ToString(), LT.Heroes[characterId].Level.ToString(), purchaseHeroAction.Value.OpenGraphObjectInfo);
            _socialControl.StartFacebookShare(_facebookShareOpenGraph);
        }


        var keys = RecruitAHeroAchievement.Keys.ToList();
        for (int i = RecruitAHeroAchievement.Count - 1; i >= 0; i--)
        {
            // AllCharacters entries need the owned hero count to equal Amount exactly at this
            // purchase; otherwise the bought hero's type must match.
            if ((RecruitAHeroAchievement[keys[i]].CharacterType == CharacterTypes.AllCharacters && RecruitAHeroAchievement[keys[i]].Amount == LT.Heroes.Count) ||
            LT.Characters[characterId].Character.CharacterType == RecruitAHeroAchievement[keys[i]].CharacterType)
            {
                // A Level of 0 or less accepts any level; otherwise the new hero's level must
                // match exactly.
                if (RecruitAHeroAchievement[keys[i]].Level <= 0 || RecruitAHeroAchievement[keys[i]].Level == LT.Heroes[characterId].Level)
                {
                    AchievementProgressOperations(RecruitAHeroAchievement[keys[i]], 1);
                }
            }
        }
    }

    /// <summary>
    /// Handles a level-up, sharing only actions whose character type and CharacterLevel both match
    /// the new level.
    /// </summary>
    private void Game_CharacterLevelIncreased(bool isSuccessfull, CharacterBehaviour character, int level)
    {
        if (!isSuccessfull || LT.Game is OfflineMode)
        {
            return;
        }

        // Share on FB
        foreach (KeyValuePair<int, AchievementFacebookAction> heroLevelUpAction in HeroLevelUpAction)
        {
            if (heroLevelUpAction.Value.CharacterType != character.Character.CharacterType ||
                heroLevelUpAction.Value.CharacterLevel != level)
            {
                continue;
            }

            _facebookShareOpenGraph = new OpenGraphObjectReach(character.Character.CharacterType.ToString(), level.ToString(), heroLevelUpAction.Value.OpenGraphObjectInfo);
            _socialControl.StartFacebookShare(_facebookShareOpenGraph);
        }

        var keys = HeroLevelUpAchievement.Keys.ToList();
        for (int i = HeroLevelUpAchievement.Count - 1; i >= 0; i--)
        {
            // Progress catches up to the character's HeroInfos level rather than to the level
            // argument: level 10 against stored 8 adds 2.
            if (HeroLevelUpAchievement[keys[i]].CharacterType == CharacterTypes.AllCharacters)
            {
                AchievementProgressOperations(HeroLevelUpAchievement[keys[i]], (character.HeroInfos.Level - LT.UserData.AchievementProgress[keys[i]]));
            }
            else if (character.Character.CharacterType == HeroLevelUpAchievement[keys[i]].CharacterType)
            {
                AchievementProgressOperations(HeroLevelUpAchievement[keys[i]], (character.HeroInfos.Level - LT.UserData.AchievementProgress[keys[i]]));
            }
        }
    }
    #endregion

    #region Temp List Operations for Achievement Splitter
    /// <summary>
    /// Depth-first search of the progressed-achievement snapshots for entries whose requirement
    /// chain leads back to the given ID, collected into TempProgressedAchievementList.
    /// </summary>
    public List<AchievementProgressedInGame> FindProgressedAchievementsRequiringThis(string achievementID)
    {
        foreach (KeyValuePair<string, AchievementProgressedInGame> achievementProgressedInGame in AchievementsProgressedForAchievementSliderScreen)
        {
            if (achievementProgressedInGame.Value.AchievementID == achievementID)
            {
                continue;
            }
            // Each snapshot ID must also exist in LegendaryTeam.Instance.Achievements for this
            // lookup.
            if (LegendaryTeam.Instance.Achievements[achievementProgressedInGame.Value.AchievementID].RequiredAchievementID != achievementID)
            {
                continue;
            }
            if (!TempProgressedAchievementList.Contains(achievementProgressedInGame.Value))
            {
                TempProgressedAchievementList.Add(achievementProgressedInGame.Value);
            }
            // Recursing on each match collects the whole chain: with C requiring B and B requiring
            // A, a call with A adds B, then the recursive call with B adds C.
            FindProgressedAchievementsRequiringThis(achievementProgressedInGame.Value.AchievementID);
        }


        return TempProgressedAchievementList;
    }

    /// <summary>
    /// Same depth-first search over all achievement definitions, collecting IDs into
    /// TempAchievementList; clear that list first with ClearTempAchievementList to get results for
    /// one call only.
    /// </summary>
    public List<string> FindAllAchievementsRequiringThis(string achievementID)
    {
        foreach (KeyValuePair<string, BaseAchievement> achievement in LT.Achievements)
        {
            if (achievement.Value.AchievementID == achievementID)
            {
                continue;
            }
            if (LegendaryTeam.Instance.Achievements[achievement.Value.AchievementID].RequiredAchievementID != achievementID)
            {
                continue;
            }
            if (!TempAchievementList.Contains(achievement.Value.AchievementID))
            {
                TempAchievementList.Add(achievement.Value.AchievementID);
            }
            FindAllAchievementsRequiringThis(achievement.Value.AchievementID);
        }

        return TempAchievementList;
    }

    /// <summary>
    /// One-level version: returns a new list of the IDs whose RequiredAchievementID equals the
    /// given one, without recursing or touching shared lists.
    /// </summary>
    public List<string> FindAchievementsDirectlyRequiringThis(string achievementID)
    {
        List<string> returnValues = new List<string>();
        foreach (KeyValuePair<string, BaseAchievement> achievement in LT.Achievements)
        {
            if (achievement.Value.AchievementID == achievementID)
            {
                continue;
            }
            if (LegendaryTeam.Instance.Achievements[achievement.Value.AchievementID].RequiredAchievementID != achievementID)
            {
                continue;
            }
            if (!returnValues.Contains(achievement.Value.AchievementID))
            {
                returnValues.Add(achievement.Value.AchievementID);
            }
        }

        return returnValues;
    }

    public void ClearTempProgressedAchievementList()
    {
        TempProgressedAchievementList.Clear();
    }

    public void ClearTempAchievementList()
    {
        TempAchievementList.Clear();
    }

    #endregion

    /// <summary>
    /// Central progress step that every handler uses: it validates, snapshots, clamps, stores and
    /// reports progress, and on reaching StableProgress marks completion and opens dependents.
    /// </summary>
    private void AchievementProgressOperations(BaseAchievement achievement, int incrementValue)
    {
        // Nothing happens for increments of 0 or less, without user data, without a progress
        // entry, or for an achievement already stored as -1 or -2.
        if (incrementValue <= 0 || LT.UserData == null ||
            !LT.UserData.AchievementProgress.ContainsKey(achievement.AchievementID) ||
            LT.UserData.AchievementProgress[achievement.AchievementID] == -1 ||
            LT.UserData.AchievementProgress[achievement.AchievementID] == -2)
        {
            return;
        }

        // The snapshot is taken only on the first gain since it was last cleared, so ProgressValue
        // keeps the value from before this session's progress.
        if (!AchievementsProgressedForAchievementSliderScreen.ContainsKey(achievement.AchievementID))
        {
            AchievementProgressedInGame newUserData = new AchievementProgressedInGame();
            newUserData.AchievementID = achievement.AchievementID;
            newUserData.ProgressValue = LT.UserData.AchievementProgress[achievement.AchievementID];
            newUserData.Order = LT.Achievements[achievement.AchievementID].Order;

            AchievementsProgressedForAchievementSliderScreen.Add(achievement.AchievementID, newUserData);
        }

        // Clamps so progress never passes the target: StableProgress 10, stored 8 and increment 5
        // give 13 > 10, so the increment becomes 2 and progress lands on 10.
        if (achievement.StableProgress < Mathf.Abs(LT.UserData.AchievementProgress[achievement.AchievementID] + incrementValue))
        {
            incrementValue = Mathf.Abs(achievement.StableProgress - LT.UserData.AchievementProgress[achievement.AchievementID]);
        }

        LT.UserData.AchievementProgress[achievement.AchievementID] += incrementValue;

        // The online post happens after the new value is stored, so PostAchievementProgress
        // receives the updated progress.
        if (achievement.IsOGSIntegrated)
        {
            PostAchievementsOnline(achievement);
        }

        // The new value is reported first with 0 points; on completion a second report sends -1
        // with the achievement's points.
        LT.Game.AchievementProgress(achievement.AchievementID, LT.UserData.AchievementProgress[achievement.AchievementID], 0);
        if (LT.UserData.AchievementProgress[achievement.AchievementID] < achievement.StableProgress)
        {
            return;
        }
        // -1 marks completed and unclaimed; the guard above and the sort and count methods all
        // rely on that value.
        LT.UserData.AchievementProgress[achievement.AchievementID] = -1;
        LT.Game.AchievementProgress(achievement.AchievementID, -1, achievement.AchievementPoint);

        OpenNewAchievement(achievement);
    }

    /// <summary>
    /// Restarts a streak achievement at 0, drops its slider snapshot and reports the reset.
    /// </summary>
    private void ResetAchievementProgressOperations(BaseAchievement achievement)
    {
        if (AchievementsProgressedForAchievementSliderScreen.ContainsKey(achievement.AchievementID))
        {
            AchievementsProgressedForAchievementSliderScreen.Remove(achievement.AchievementID);
        }

        LT.UserData.AchievementProgress[achievement.AchievementID] = 0;
        LT.Game.AchievementProgress(achievement.AchievementID, 0, 0);
    }

    /// <summary>
    /// Moves a completed achievement into CompletedAchievements, awards it, and brings every to-do
    /// achievement that requires it into play.
    /// </summary>
    public void OpenNewAchievement(BaseAchievement achievement)
    {
        if (!CompletedAchievements.ContainsKey(achievement.AchievementID))
        {
            CompletedAchievements.Add(achievement.AchievementID, achievement);
        }
        // Removed from the in-progress set whether or not any dependents exist.
        AchievementsOnProgress.Remove(achievement.AchievementID);

        AchievementCompleted(achievement);

        // Keys are copied because matching entries are removed from AchievementsToDo inside the
        // loop, and filing a dependent can complete it and call back into this method.
        var keys = AchievementsToDo.Keys.ToList();
        for (int j = AchievementsToDo.Count - 1; j >= 0; j--)
        {
            if (achievement.AchievementID != AchievementsToDo[keys[j]].RequiredAchievementID)
            {
                continue;
            }
            // Order: the dependent is made in-progress, the completed one leaves its typed
            // dictionary, and the dependent is filed, which seeds its progress entry and may
            // complete it at once, before PanOgs is told and the to-do entry removed.
            AchievementsOnProgress.Add(AchievementsToDo[keys[j]].AchievementID, AchievementsToDo[keys[j]]);
            // The completed achievement leaves its typed dictionary only here, so one with no
            // dependents stays filed there.
            RemoveOldAchievementFromAppropriateDictionary(achievement);
            AddNewAchievementToAppropriateDictionary(AchievementsToDo[keys[j]]);
            LT.PanOgs.OpenNewAchievement(AchievementsToDo[keys[j]].AchievementID);
            AchievementsToDo.Remove(keys[j]);
        }
    }

    /// <summary>
    /// Awards points on every completion, but opens the popup only if none is already showing; a
    /// completion during a popup is counted without a popup of its own.
    /// </summary>
    public void AchievementCompleted(BaseAchievement achievement)
    {
        _log.Warning(achievement.AchievementName + "-------->" + achievement.AchievementID);
        LT.UserData.AchievementPoints += achievement.AchievementPoint;

        if (_isInTransaction)
        {
            return;
        }
        _isInTransaction = true;
        OpenCommonAchievementSlider(achievement);
    }

    /// <summary>
    /// Fills the slider with icon, reward and localized text, then starts the show-and-hide
    /// coroutine.
    /// </summary>
    private void OpenCommonAchievementSlider(BaseAchievement achievement)
    {
        IsAchievementSliderWorking = true;
        // Resets the slider item's starting position before each show.
        AchievementSlider.transform.localPosition = new Vector3(0, -60f, -600f);

        AchievementSlider.AchievementTypeIcon.spriteName = FindAndReturnPictureName(achievement);
        AchievementSlider.AchievementTypeIcon.SetDimensions(130, 121);

        // Reward types without a case keep the icon left by the previous popup.
        AchievementSlider.RightIconText.text = string.Format("+{0}", achievement.RewardAmount);
        switch (achievement.RewardType)
        {
            case GiftTypes.Energy:
                AchievementSlider.AchievementRewardTypeIcon.spriteName = "EnergyBar_Icon";
                AchievementSlider.AchievementRewardTypeIcon.SetDimensions(100, 110);
                break;
            case GiftTypes.Crystal:
                AchievementSlider.AchievementRewardTypeIcon.spriteName = "Crystals-2";
                AchievementSlider.AchievementRewardTypeIcon.SetDimensions(142, 140);
                break;
            case GiftTypes.Gold:
                AchievementSlider.AchievementRewardTypeIcon.spriteName = "Golds-2";
                AchievementSlider.AchievementRewardTypeIcon.SetDimensions(142, 140);
                break;
        }

        AchievementSlider.AchievementName.text = string.Format("{0}", Loc.Get(achievement.AchievementName));
        // The localized description is a format string whose {0} gets WaveNumber for survival
        // achievements and StableProgress for every other type.
        AchievementSlider.AchievementDesc.text = string.Format("{0}", string.Format(Loc.Get(achievement.AchievementDesc),
                achievement.AchievementType == AchievementType.Survival ? ((SurvivalAchievement)achievement).WaveNumber : achievement.StableProgress));

        // Started by name so that AchievementSliderCloseOperations can stop it by the same name.
        StartCoroutine("AchievementSliderOperations");
    }

    /// <summary>
    /// Builds the icon sprite name from the achievement's type and fields: a gold spend achievement
    /// with StableProgress 1000 gives "achievementSpend1000Gold".
    /// </summary>
    public string FindAndReturnPictureName(BaseAchievement achievement)
    {
        switch (achievement.AchievementType)
        {
            case AchievementType.Kill:
                return string.Format("achievement{0}{1}{2}", achievement.AchievementType, ((KillAchievement)achievement).Race, ((KillAchievement)achievement).IsBoss);
            case AchievementType.Progress:
                switch (((ProgressAchievement)achievement).ProgressAchievementSubType)
                {
                    case ProgressAchievementSubType.WinOrLooseAWarWOTutorial:
                        if (((ProgressAchievement)achievement).StageResultType == StageResultType.Win)
                        {
                            return string.Format("achievementWin{0}PvEWar", achievement.StableProgress);
                        }
                        else if (((ProgressAchievement)achievement).StageResultType == StageResultType.Loose)
                        {
                            return string.Format("achievementLoose{0}PvEWar", achievement.StableProgress);
                        }
                        return string.Format("achievementWinOrLoose{0}PvEWar", achievement.StableProgress);
                    case ProgressAchievementSubType.WinOrLosePvPFight:
                        if (((ProgressAchievement)achievement).StageResultType == StageResultType.Win)
                        {
                            return string.Format("achievementWin{0}PvPWar", achievement.StableProgress);
                        }
                        else if (((ProgressAchievement)achievement).StageResultType == StageResultType.Loose)
                        {
                            return string.Format("achievementLoose{0}PvPWar", achievement.StableProgress);
                        }
                        return string.Format("achievementWinOrLoose{0}PvPWar", achievement.StableProgress);
                    case ProgressAchievementSubType.CompleteMap:
                        return string.Format("achievementComplete{0}", ((ProgressAchievement)achievement).MapType);
                    case ProgressAchievementSubType.WinAWarWithPriestOnly:
                        return string.Format("achievementLastStandingPriest");
                }
                // A Progress subtype without a case gets an empty name, as does any type not
                // listed below.
                return string.Empty;
            case AchievementType.SpendMoney:
                return string.Format("achievementSpend{0}{1}", achievement.StableProgress, ((SpendMoneyAchievement)achievement).PaymentType);
            case AchievementType.HeroLevelUp:
                return string.Format("achievementReach{0}Level", ((HeroImprovementAchievement)achievement).CharacterLevel);
            case AchievementType.GearUp:
                return string.Format("achievementEquip{0}{1}Armor", ((HeroImprovementAchievement)achievement).CharacterType, ((HeroImprovementAchievement)achievement).ArmorIndex);
            case AchievementType.LearnSkill:
                return string.Format("achievement{0}", achievement.AchievementType);
            case AchievementType.RankUp:
                return string.Format("achievement{0}{1}", achievement.AchievementType, ((RankUpAchievement)achievement).League);
            case AchievementType.Recruit:
                return string.Format("achievementRecruitAll");
            case AchievementType.Survival:
                return string.Format("achievement{0}", achievement.AchievementType);
            case AchievementType.Unlock:
                return string.Format("achievement{0}{1}", achievement.AchievementType, ((UnlockAchievement)achievement).UnlockAchievementSubType);
            case AchievementType.Upgrade:
                return string.Format("achievement{0}", achievement.AchievementType);
        }
        return string.Empty;
    }

    #region Coroutines

    /// <summary>
    /// Shows the slider, then closes it after three seconds unless it was already hidden or the
    /// coroutine was stopped.
    /// </summary>
    private IEnumerator AchievementSliderOperations()
    {
        LT.CommonUIController.AchievementSlider.transform.localPosition = Vector3.down * 450;
        LT.CommonUIController.AchievementSlider.gameObject.SetActive(true);
        PanAnimation.MoveLocal(AchievementSlider.gameObject, Vector3.zero, Vector3.up * 260f, 2f, 0.3f, LeanTweenType.easeOutCubic, 0f, ScreenOperationsAfterAnimate.Open);
        LT.AudioController.PlayGuiAudio(LT.CommonUIController.AudioClipAchievementEnter, LT.CommonUIController.AchievementSliderAudioSource);

        // The close is skipped if the slider object is no longer active in the hierarchy when the
        // wait ends.
        yield return new WaitForSeconds(3f);

        if (AchievementSlider.gameObject.activeInHierarchy)
        {
            CloseAchievementSliderOperations();
        }
    }

    /// <summary>
    /// Manual close: stopping the coroutine first keeps its timed close from running a second time.
    /// </summary>
    public void AchievementSliderCloseOperations()
    {
        StopCoroutine("AchievementSliderOperations");
        CloseAchievementSliderOperations();
    }

    /// <summary>
    /// Clears IsAchievementSliderWorking at once; _isInTransaction stays set until the close
    /// animation reports completion.
    /// </summary>
    private void CloseAchievementSliderOperations()
    {
        IsAchievementSliderWorking = false;
        PanAnimation.MoveLocal(AchievementSlider.gameObject, Vector3.up * 260f, Vector3.zero, 2f, 0.5f, LeanTweenType.easeOutBack, 0f, ScreenOperationsAfterAnimate.Close);
        LT.AudioController.PlayGuiAudio(LT.CommonUIController.AudioClipAchievementExit, LT.CommonUIController.AchievementSliderAudioSource);
    }

    /// <summary>
    /// Only the common achievement slider's own close animation frees the popup slot; other objects
    /// and slider types are ignored.
    /// </summary>
    private void PanAnimation_AnimationCompleted(GameObject animateGameObject, ScreenOperationsAfterAnimate screenOperationsAfterAnimate)
    {
        if (animateGameObject != AchievementSlider.gameObject)
        {
            return;
        }
        if (animateGameObject.GetComponent<AchievementSlider>().SliderType != PopupWindowTypes.Common)
        {
            return;
        }

        if (screenOperationsAfterAnimate == ScreenOperationsAfterAnimate.Close)
        {
            _isInTransaction = false;
        }
    }
    #endregion

    /// <summary>
    /// Pushes current and target progress to PanOgs for achievements mapped to a play-services ID;
    /// any exception is logged and dropped so local progress handling carries on.
    /// </summary>
    public void PostAchievementsOnline(BaseAchievement achievement)
    {
        try
        {
            LT.PanOgs.PostAchievementProgress(achievement.GooglePlayGameServiceID,
                achievement.StableProgress, LT.UserData.AchievementProgress[achievement.AchievementID]);
        }
        catch (Exception ex)
        {
            _log.Write(ex.ToString());
        }
    }

    /// <summary>
    /// Appends an ID to the user's shared list, creating an empty JSON record under the per-user
    /// PlayerPrefs key first if it is missing.
    /// </summary>
    public void SaveShareAchievementData(string achievementId)
    {
        if (LT.UserData == null)
        {
            return;
        }

        if (!PlayerPrefs.HasKey(string.Format("{0}_sharedAchievements.json", LT.UserData.UserId)))
        {
            JSONObject obj = new JSONObject();
            JSONArray array = new JSONArray();

            obj.Add("sharedAchievements", array);

            PlayerPrefs.SetString(string.Format("{0}_sharedAchievements.json", LT.UserData.UserId), obj.ToString());
        }

        JSONObject achievements = JSONObject.Parse(PlayerPrefs.GetString(string.Format("{0}_sharedAchievements.json", LT.UserData.UserId)));
        JSONArray array2 = achievements.GetArray("sharedAchievements");
        // The stored JSON array is appended to without a duplicate check; only the in-memory list
        // below skips repeats.
        array2.Add(new JSONValue(achievementId));

        if (!SharedAchievements.Contains(achievementId))
        {
            SharedAchievements.Add(achievementId);
        }
        PlayerPrefs.SetString(string.Format("{0}_sharedAchievements.json", LT.UserData.UserId), achievements.ToString());
    }

    /// <summary>
    /// Rebuilds SharedAchievements from PlayerPrefs, first writing an empty record for a user who
    /// has none, and skipping repeated IDs.
    /// </summary>
    public void ReadShareAchievementData()
    {
        if (LT.UserData == null)
        {
            return;
        }

        if (!PlayerPrefs.HasKey(string.Format("{0}_sharedAchievements.json", LT.UserData.UserId)))
        {
            JSONObject obj = new JSONObject();
            JSONArray array = new JSONArray();

            obj.Add("sharedAchievements", array);

            PlayerPrefs.SetString(string.Format("{0}_sharedAchievements.json", LT.UserData.UserId), obj.ToString());
        }

        // A new list replaces the old one only once user data exists; with no user data the method
        // returns earlier and the previous list stays.
        SharedAchievements = new List<string>();

        JSONObject achievements = JSONObject.Parse(PlayerPrefs.GetString(string.Format("{0}_sharedAchievements.json", LT.UserData.UserId)));
        JSONArray array2 = achievements.GetArray("sharedAchievements");
        foreach (JSONValue array in array2)
        {
            if (!SharedAchievements.Contains(array.Str))
            {
                SharedAchievements.Add(array.Str);
            }
        }
    }

    /// <summary>
    /// Same per-user JSON pattern as the shared list, stored under the claimed key; claimed IDs
    /// exclude completed achievements from the unclaimed count and sort.
    /// </summary>
    public void SaveClaimedAchievementData(string achievementId)
    {
        if (LT.UserData == null)
        {
            return;
        }

        if (!PlayerPrefs.HasKey(string.Format("{0}_claimedAchievements.json", LT.UserData.UserId)))
        {
            JSONObject obj = new JSONObject();
            JSONArray array = new JSONArray();

            obj.Add("claimedAchievements", array);

            PlayerPrefs.SetString(string.Format("{0}_claimedAchievements.json", LT.UserData.UserId), obj.ToString());
        }

        JSONObject achievements = JSONObject.Parse(PlayerPrefs.GetString(string.Format("{0}_claimedAchievements.json", LT.UserData.UserId)));
        JSONArray array2 = achievements.GetArray("claimedAchievements");
        array2.Add(new JSONValue(achievementId));

        if (!ClaimedAchievements.Contains(achievementId))
        {
            ClaimedAchievements.Add(achievementId);
        }
        PlayerPrefs.SetString(string.Format("{0}_claimedAchievements.json", LT.UserData.UserId), achievements.ToString());
    }

    /// <summary>
    /// Loads ClaimedAchievements, which must be set before SortForUIOperations or
    /// GetUnclaimedAchievementCount runs, since both call Contains on it.
    /// </summary>
    public void ReadClaimedAchievementData()
    {
        if (LT.UserData == null)
        {
            return;
        }

        if (!PlayerPrefs.HasKey(string.Format("{0}_claimedAchievements.json", LT.UserData.UserId)))
        {
            JSONObject obj = new JSONObject();
            JSONArray array = new JSONArray();

            obj.Add("claimedAchievements", array);

            PlayerPrefs.SetString(string.Format("{0}_claimedAchievements.json", LT.UserData.UserId), obj.ToString());
        }

        ClaimedAchievements = new List<string>();

        JSONObject achievements = JSONObject.Parse(PlayerPrefs.GetString(string.Format("{0}_claimedAchievements.json", LT.UserData.UserId)));
        JSONArray array2 = achievements.GetArray("claimedAchievements");
        foreach (JSONValue array in array2)
        {
            if (!ClaimedAchievements.Contains(array.Str))
            {
                ClaimedAchievements.Add(array.Str);
            }
        }
    }
}

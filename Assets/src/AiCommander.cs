/*
 * Drives the enemy team in AI battles: when a game cycle starts it attaches an AI behaviour to
 * each enemy character, gives them opening targets at random, then on a timed loop works through
 * queued requests. Help requests or the lowest-health ally make the healer act, FindTarget
 * requests re-rank the player's heroes and hand out targets by attack type, and UseSkill requests
 * fire skills by chance. Difficulty sets both the delay between ticks and the odds of each attack
 * type. The party lists, the request queue and the priority dictionary are shared across the loop,
 * the death handler and the target helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Dranolio.PanLog;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SkillData;


/// <summary>
/// Manages Ai behaviours and decides the team moves
/// </summary>
public class AiCommander : MonoBehaviour
{
    /// <summary>
    /// Raw difficulty, meant to lie between 0 and 1; set it through Difficulty so that the decision
    /// delay is recalculated.
    /// </summary>
    [HideInInspector, SerializeField, Range(0,1)]
    private float _difficulty;

    /// <summary>
    /// Per-class weight applied to a character's average damage in the priority score; the indexer
    /// throws for any type that is not listed in Awake.
    /// </summary>
    public Dictionary<CharacterTypes, float> CharacterClassesPoints;

    /// <summary>
    /// The AI behaviour of the 人类 character, which acts as the team's healer; it is null when there
    /// is none or after that character dies.
    /// </summary>
    private CharacterAiBehaviour _healerAi;
    private readonly float _maxDecisionTime = 4;
    private readonly float _minDecisionTime = .3f;
    /// <summary>
    /// Seconds between decision ticks, and between opening target assignments; it is derived only
    /// in the Difficulty setter.
    /// </summary>
    private float _decisionTime;
    /// <summary>
    /// Player heroes mapped to their target score for a single attack tick; it is filled with Add
    /// and cleared at the end of the tick, so each tick starts empty.
    /// </summary>
    public Dictionary<CharacterBehaviour, float> UserHeroesPriorityPoints = new Dictionary<CharacterBehaviour, float>();
    private readonly System.Random _rnd = new System.Random();

    /// <summary>
    /// Percentages for the three attack types at the current difficulty, rebuilt by
    /// InitializeAttackTypePercentages; they are read when attack types are drawn.
    /// </summary>
    private Dictionary<AttackTypes, float> _currentAttackTypePercentages; 
    private List<CharacterBehaviour> _userHeroesOnParty = new List<CharacterBehaviour>();
    private List<CharacterAiBehaviour> _aiHeroesOnParty = new List<CharacterAiBehaviour>();

    /// <summary>
    /// Points per skill type, filled in Awake.
    /// </summary>
    public Dictionary<Skill.SkillTypes, int> SkillTypePoints = new Dictionary<Skill.SkillTypes, int>();

    /// <summary>
    /// Attack-type percentages for the Easy, Medium and Hard points; each row adds up to 100, and
    /// the current percentages are interpolated between the rows.
    /// </summary>
    private readonly Dictionary<DifficultyPoints, Dictionary<AttackTypes, float>> _initialAttackTypePercentages = new Dictionary<DifficultyPoints, Dictionary<AttackTypes, float>>();

    private PanLog _log = new PanLog("AiCommander", DebugLevels.Log);

    /// <summary>
    /// Setting this maps difficulty to the decision delay: 0 or less gives 4s, 1 or more gives
    /// 0.3s, and values in between give 4 - 4 × difficulty, so 0.5 gives 2s and 0.9 gives 0.4s.
    /// </summary>
    public float Difficulty
    {
        get { return _difficulty; }
        set
        {
            _difficulty = value;
            if (_difficulty <= 0)
                _decisionTime = _maxDecisionTime;
            else if (_difficulty > 0 && _difficulty < 1)
                _decisionTime = _maxDecisionTime - (_maxDecisionTime * _difficulty);
            else
                _decisionTime = _minDecisionTime;

            _log.Warning("Decision Time : " + _decisionTime);
        }
    }

    /// <summary>
    /// Queue of requests sent by AI characters through SendRequest; DecisionCycle drains it by type
    /// on each tick.
    /// </summary>
    public List<AiRequest> AiRequests
    {
        get;
        set;
    }

    /// <summary>
    /// Attack pattern chosen for the latest target assignment; it decides how many AI attackers
    /// share one target.
    /// </summary>
    public AttackTypes CurrentAttackType
    {
        get;
        set;
    }

    /// <summary>
    /// Numerator of the health term in the priority score, so lower current health gives a larger
    /// score.
    /// </summary>
    public float PriorityHealthMultiplier
    {
        get;
        set;
    }

    public float PriorityAttackMultiplier
    {
        get;
        set;
    }

    #region Unity Functions
    /// <summary>
    /// Builds every lookup table before OnEnable reads them; InitializeAttackTypePercentages needs
    /// the attack-type rows added here.
    /// </summary>
    private void Awake()
    {
        _log.Warning("AI Commander Awake");
        AiRequests = new List<AiRequest>();

        PriorityHealthMultiplier = 500;
        PriorityAttackMultiplier = .05f;

        // Every class listed here starts with the same weight of 2.
        CharacterClassesPoints = new Dictionary<CharacterTypes, float>
        {
            { CharacterTypes.动物 , 2 },
            { CharacterTypes.人类, 2 },
            { CharacterTypes.器官, 2 },
            { CharacterTypes.摄影机, 2 },
            { CharacterTypes.肖像, 2 },
            { CharacterTypes.职业 , 2 },
            { CharacterTypes.联系人, 2 },
            { CharacterTypes.日常用品, 2 }
        };

        SkillTypePoints = new Dictionary<Skill.SkillTypes, int>
        {
            {Skill.SkillTypes.AOE, 4},
            {Skill.SkillTypes.LifeGain, 5},
            {Skill.SkillTypes.Boost, 3},
            {Skill.SkillTypes.Steal, 2},
        };

        // The keys are added first with null values, then each one is replaced by its percentage
        // row.
        _initialAttackTypePercentages.Add(DifficultyPoints.Easy, null);
        _initialAttackTypePercentages.Add(DifficultyPoints.Medium, null);
        _initialAttackTypePercentages.Add(DifficultyPoints.Hard, null);

        _initialAttackTypePercentages[DifficultyPoints.Easy] = new Dictionary<AttackTypes, float>
               {
                   {AttackTypes.OneCharacterToOne, 30},
                   {AttackTypes.TwoCharactersToOne, 60},
                   {AttackTypes.ThreeCharactersToOne, 10}
               };
        _initialAttackTypePercentages[DifficultyPoints.Medium] = new Dictionary<AttackTypes, float>
               {
                   {AttackTypes.OneCharacterToOne, 10},
                   {AttackTypes.TwoCharactersToOne, 50},
                   {AttackTypes.ThreeCharactersToOne, 40},
               };
        _initialAttackTypePercentages[DifficultyPoints.Hard] = new Dictionary<AttackTypes, float>
               {
                   {AttackTypes.OneCharacterToOne, 0},
                   {AttackTypes.TwoCharactersToOne, 30},
                   {AttackTypes.ThreeCharactersToOne, 70},
               };
    }

    /// <summary>
    /// Only hooks into the game controller during AI battles; the same mode check in OnDisable
    /// decides whether to unhook.
    /// </summary>
    private void OnEnable()
    {
        if (LegendaryTeam.Instance.Game.CurrentBattleMode != BattleModes.Ai) return;
        LegendaryTeam.Instance.GameController.CharacterDead += CharacterDead;
        LegendaryTeam.Instance.GameController.GameCycleStarted += GameControllerGameCycleStarted;
        // Uses the Difficulty value in effect right now, so difficulty should be set before the
        // component is enabled, or the percentages rebuilt afterwards.
        InitializeAttackTypePercentages();
    }

    /// <summary>
    /// The party lists are emptied before anything else, so a later DecisionCycle starts from fresh
    /// lists.
    /// </summary>
    private void OnDisable()
    {
        _aiHeroesOnParty.Clear();
        _userHeroesOnParty.Clear();

        if (LegendaryTeam.Instance.Game.CurrentBattleMode != BattleModes.Ai) return;
        LegendaryTeam.Instance.GameController.CharacterDead -= CharacterDead;
        LegendaryTeam.Instance.GameController.GameCycleStarted -= GameControllerGameCycleStarted;

        foreach (var characterAiBehaviour in _aiHeroesOnParty)
        {
            Destroy(characterAiBehaviour.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// Runs once per game cycle, started by the GameCycleStarted event, and keeps looping while the
    /// controller stays in GameCycle mode, one tick every _decisionTime seconds.
    /// </summary>
    IEnumerator DecisionCycle()
    {
        _log.Write("Ai Commander : Decision Cycle Started");

        var usingHealRequests = new List<AiRequest>();
        var usingAttackRequests = new List<AiRequest>();
        var usingSkillRequests = new List<AiRequest>();

        // Each enemy character gets an AI component whose type is found by name, the character
        // type followed by "AiBehaviour"; the 人类 character's component becomes the healer.
        foreach (CharacterBehaviour behaviour in LegendaryTeam.Instance.GameController.OtherTeam)
        {
            var characterAiBehaviour = behaviour.CharacterTransform.gameObject.AddComponent(Type.GetType(behaviour.Character.CharacterType + "AiBehaviour")) as CharacterAiBehaviour;
            _aiHeroesOnParty.Add(characterAiBehaviour);

            gameObject.AddComponent<CharacterBehaviour>();
            if (behaviour.Character.CharacterType == CharacterTypes.人类)
                _healerAi = characterAiBehaviour;
        }

        // Holds the controller's own MyTeam list, not a copy.
        _userHeroesOnParty = LegendaryTeam.Instance.GameController.MyTeam;

        // Opening targets are handed out at random on a separate coroutine, staggered by the
        // decision delay.
        StartCoroutine(AssignRandomTargetToAiCharacters());

        yield return new WaitForSeconds(_decisionTime);

        while (LegendaryTeam.Instance.GameController.CurrentGameMode == GameModes.GameCycle)
        {
            // Sorts pending requests into per-type working lists; the requests stay in AiRequests
            // until their type is handled below.
            foreach (AiRequest request in AiRequests)
            {
                switch (request.RequestType)
                {
                    case AiRequestTypes.Help:
                        if (!usingHealRequests.Contains(request))
                        {
                            usingHealRequests.Add(request);
                        }
                        else
                        {
                            // A Help request that is already held adds its RequestData to the held
                            // entry from the same sender, so repeated calls for help build up
                            // urgency.
                            usingHealRequests.Find(r => r.RequestSender == request.RequestSender).RequestData += request.RequestData;
                        }
                        break;
                    case AiRequestTypes.FindTarget:
                        if (!usingAttackRequests.Contains(request))
                        {
                            usingAttackRequests.Add(request);
                        }
                        break;
                    case AiRequestTypes.UseSkill:
                        if (!usingSkillRequests.Contains(request))
                        {
                            usingSkillRequests.Add(request);
                        }
                        break;
                }
            }

            if (usingHealRequests.Count > 0)
            {
                // The best score starts at 0, so only senders whose RequestData ×
                // HealPriorityPoint is positive can be picked.
                float prior = 0;
                CharacterAiBehaviour healingCharacter = null;
                foreach (AiRequest request in usingHealRequests)
                {
                    float requestPriority = request.RequestData * request.RequestSender.HealPriorityPoint;
                    if (requestPriority > prior)
                    {
                        prior = requestPriority;
                        healingCharacter = request.RequestSender;
                    }
                }

                // Healing goes through BeginAttack with the healer as attacker and the ally as
                // target; the healer may heal itself only while other AI heroes are alive.
                if (_healerAi != null && healingCharacter != null && healingCharacter.CharacterBehaviour.CurrentStatus != CharacterStatus.Dead)
                {
                    if (!healingCharacter.CharacterBehaviour.IsHealer || _aiHeroesOnParty.Count > 1)
                    {
                        if (_healerAi.CharacterBehaviour.BoredAnimation != null && _healerAi.CharacterBehaviour.BoredAnimation.gameObject.activeInHierarchy)
                            _healerAi.CharacterBehaviour.BoredAnimation.gameObject.SetActive(false);

                        // Hides the healer's idle animation if it is showing and marks the healer
                        // as attacking before the heal starts.
                        _healerAi.CharacterBehaviour.CurrentStatus = CharacterStatus.Attacking;
                        LegendaryTeam.Instance.GameController.BeginAttack(_healerAi.CharacterBehaviour, healingCharacter.CharacterBehaviour);
                    }
                }

                // Walks backwards so that removing entries does not skip the next item; only Help
                // requests are removed.
                for (int i = AiRequests.Count - 1; i >= 0; i--)
                {
                    var request = AiRequests[i];
                    if (request.RequestType == AiRequestTypes.Help)
                    {
                        AiRequests.Remove(request);
                    }
                }
                usingHealRequests.Clear();
            }
            else if (_healerAi!=null)
            {
                // With no help requests, the healer picks the ally with the highest recomputed
                // heal score and heals it only if it is below its maximum hit points.
                float prior = 0;
                CharacterAiBehaviour healingCharacter = null;
                for (int i = _aiHeroesOnParty.Count - 1; i >= 0; i--)
                {
                    var aiBehaviour = _aiHeroesOnParty[i];
                    CalculateHealPriorityPoint(aiBehaviour);
                    if (aiBehaviour.HealPriorityPoint > prior)
                    {
                        prior = aiBehaviour.HealPriorityPoint;
                        healingCharacter = aiBehaviour;
                    }
                }
                if (healingCharacter != null && healingCharacter.CharacterBehaviour.CurrentHealth < healingCharacter.CharacterBehaviour.HeroInfos.FinalCharacterStats.HitPoints)
                {
                    if (!healingCharacter.CharacterBehaviour.IsHealer || _aiHeroesOnParty.Count > 1)
                    {
                        LegendaryTeam.Instance.GameController.BeginAttack(_healerAi.CharacterBehaviour, healingCharacter.CharacterBehaviour);
                    }
                }
            }

            // A target change ranks the player's heroes by score, refreshes every AI hero's heal
            // score, which sets their attack order, and then reassigns targets.
            if (usingAttackRequests.Count > 0)
            {
                for (int i = _userHeroesOnParty.Count - 1; i >= 0; i--)
                {
                    CharacterBehaviour behaviour = _userHeroesOnParty[i];
                    // The same score is used to rank targets: weak heroes that deal a lot of
                    // damage rank highest.
                    UserHeroesPriorityPoints.Add(behaviour, CalculateHealPriorityPoint(behaviour));
                }

                for (int i = _aiHeroesOnParty.Count - 1; i >= 0; i--)
                {
                    var aiBehaviour = _aiHeroesOnParty[i];
                    CalculateHealPriorityPoint(aiBehaviour);
                }

                AssignTargetToAiCharacters();

                // Only FindTarget requests are removed from the queue; Help requests were handled
                // above, and UseSkill requests are handled below.
                for (int i = AiRequests.Count - 1; i >= 0; i--)
                {
                    var request = AiRequests[i];
                    if (request.RequestType == AiRequestTypes.FindTarget)
                        AiRequests.Remove(request);
                }
                UserHeroesPriorityPoints.Clear();
                usingAttackRequests.Clear();
            }

            if (usingSkillRequests.Count > 0)
            {
                for (int i = usingSkillRequests.Count - 1; i >= 0; i--)
                {
                    var request = usingSkillRequests[i];
                    // The chance to use the skill is 1 minus RequestData, so a RequestData of 0.3
                    // gives a 70% chance; the request is removed whether or not the skill fires.
                    if (WillUseSkill(1 - request.RequestData))
                        LegendaryTeam.Instance.Game.UseSkill(request.RequestSender.CharacterType, request.RequestSender.SkillToBeUsed.SkillId, request.RequestSender.CharacterBehaviour, 1);

                    AiRequests.Remove(request);
                }
                usingSkillRequests.Clear();
            }

            yield return new WaitForSeconds(_decisionTime);
        }
    }

    /// <summary>
    /// Queues a request for the next decision tick; nothing is checked here for duplicates.
    /// </summary>
    public void SendRequest(AiRequest request)
    {
        AiRequests.Add(request);
    }

    /// <summary>
    /// Decide team's specific attack targets by calculating the insension of the player and random generator to use on the battle.
    /// </summary>
    private void AssignTargetToAiCharacters()
    {
        // A single player hero left means every attacker goes to it, so no random draw is needed.
        if (_userHeroesOnParty.Count == 1)
        {
            CurrentAttackType = AttackTypes.ThreeCharactersToOne;
        }
        else
        {
            // Draws a number from 0 to 100 and maps it onto the percentages sorted from smallest
            // to largest: at Easy difficulty 0 (Three 10, One 30, Two 60), a draw of 35 is above
            // 10 and not above 40, so OneCharacterToOne is chosen.
            var randomAttackType = (float)_rnd.NextDouble() * 100;

            var sortedList = _currentAttackTypePercentages.ToList();
            sortedList.Sort((pair, valuePair) =>
            {
                if (pair.Value > valuePair.Value)
                    return 1;
                if (Math.Abs(pair.Value - valuePair.Value) < Mathf.Epsilon)
                    return 0;
                return -1;
            }
            );


            if (randomAttackType <= sortedList[0].Value)
            {
                CurrentAttackType = sortedList[0].Key;
            }
            else if (sortedList[0].Value < randomAttackType && randomAttackType <= sortedList[0].Value + sortedList[1].Value)
            {
                CurrentAttackType = sortedList[1].Key;
            }
            else
            {
                CurrentAttackType = sortedList[2].Key;
            }
        }

        // Player heroes sorted by score from highest to lowest; helpers take targets from the
        // front of this list.
        var sortedAiList = UserHeroesPriorityPoints.ToList();
        sortedAiList.Sort((pair, valuePair) =>
        {
            if (pair.Value > valuePair.Value)
                return -1;
            if (Math.Abs(pair.Value - valuePair.Value) < Mathf.Epsilon)
                return 0;
            return 1;
        });

        var sortedAiList2 = UserHeroesPriorityPoints.ToList();
        sortedAiList2.Sort((pair, valuePair) =>
        {
            if (pair.Value < valuePair.Value)
                return 1;
            if (Math.Abs(pair.Value - valuePair.Value) < Mathf.Epsilon)
                return 0;
            return -1;
        });

        float index = 0;
        // AI heroes sorted by heal score from lowest to highest and walked from the end, so the
        // hero with the highest heal score is given a target first.
        _aiHeroesOnParty.Sort((behaviour, aiBehaviour) =>
        {
            if (behaviour.HealPriorityPoint > aiBehaviour.HealPriorityPoint)
                return 1;
            if (Math.Abs(behaviour.HealPriorityPoint - aiBehaviour.HealPriorityPoint) < Mathf.Epsilon)
                return 0;
            return -1;
        }
        );
        // The highest-ranked player hero is the shared target for ThreeCharactersToOne.
        CharacterBehaviour tempCharacterBehaviour = sortedAiList.First().Key;
        for (int i = _aiHeroesOnParty.Count - 1; i >= 0; i--)
        {
            var aiBehaviour = _aiHeroesOnParty[i];
            // The 人类 healer never receives an attack target.
            if (aiBehaviour.CharacterType == CharacterTypes.人类) continue;

            switch (CurrentAttackType)
            {
                case AttackTypes.ThreeCharactersToOne:
                    LegendaryTeam.Instance.Game.BeginAttack(aiBehaviour.CharacterBehaviour, tempCharacterBehaviour);
                    break;
                case AttackTypes.TwoCharactersToOne:
                    // TwoCharactersToOne alternates between two helpers: the first attacker joins
                    // a hero that has fewer than two attackers, the next one takes an untargeted
                    // hero, and then the pattern repeats.
                    if (index >= 1)
                    {
                        tempCharacterBehaviour = AssignOneByOneCharacters(sortedAiList);
                        if (tempCharacterBehaviour != null)
                            LegendaryTeam.Instance.Game.BeginAttack(aiBehaviour.CharacterBehaviour, tempCharacterBehaviour);
                        index = 0;
                    }
                    else
                    {
                        tempCharacterBehaviour = AssignTwoToOneCharacters(sortedAiList);
                        if (tempCharacterBehaviour != null)
                            LegendaryTeam.Instance.Game.BeginAttack(aiBehaviour.CharacterBehaviour, tempCharacterBehaviour);
                        index++;
                    }
                    break;
                case AttackTypes.OneCharacterToOne:
                    tempCharacterBehaviour = AssignOneByOneCharacters(sortedAiList);
                    if (tempCharacterBehaviour != null)
                        LegendaryTeam.Instance.Game.BeginAttack(aiBehaviour.CharacterBehaviour, tempCharacterBehaviour);
                    index = 0;
                    break;
            }


        }
    }

    /// <summary>
    /// Opening assignment with no scores available: draws the attack type the same way, picks a
    /// random player hero as the shared target, and waits _decisionTime after each non-healer
    /// attacker.
    /// </summary>
    IEnumerator AssignRandomTargetToAiCharacters()
    {
        var randomAttackType = (float)_rnd.NextDouble() * 100;

        var sortedList = _currentAttackTypePercentages.ToList();
        sortedList.Sort((pair, valuePair) =>
        {
            if (pair.Value > valuePair.Value)
                return 1;
            if (Math.Abs(pair.Value - valuePair.Value) < Mathf.Epsilon)
                return 0;
            return -1;
        }
        );


        if (randomAttackType <= sortedList[0].Value)
        {
            CurrentAttackType = sortedList[0].Key;
        }
        else if (sortedList[0].Value < randomAttackType && randomAttackType <= sortedList[0].Value + sortedList[1].Value)
        {
            CurrentAttackType = sortedList[1].Key;
        }
        else
        {
            CurrentAttackType = sortedList[2].Key;
        }

        float index = 0;
        // Random.Next with an upper bound of Count returns an index from 0 to Count - 1.
        var randomUserHero = _rnd.Next(0, _userHeroesOnParty.Count);
        var targetBehaviour = _userHeroesOnParty[randomUserHero];

        // Same ordering as in AssignTargetToAiCharacters, so AI heroes with higher heal scores
        // attack first.
        _aiHeroesOnParty.Sort((behaviour, aiBehaviour) =>
        {
            if (behaviour.HealPriorityPoint > aiBehaviour.HealPriorityPoint)
                return 1;
            if (Math.Abs(behaviour.HealPriorityPoint - aiBehaviour.HealPriorityPoint) < Mathf.Epsilon)
                return 0;
            return -1;
        }
        );

        for (int i = _aiHeroesOnParty.Count - 1; i >= 0; i--)
        {
            var aiBehaviour = _aiHeroesOnParty[i];
            if (aiBehaviour.CharacterType == CharacterTypes.人类) continue;
            switch (CurrentAttackType)
            {
                case AttackTypes.ThreeCharactersToOne:
                    LegendaryTeam.Instance.Game.BeginAttack(aiBehaviour.CharacterBehaviour, targetBehaviour);
                    break;
                case AttackTypes.TwoCharactersToOne:
                    if (index >= 1)
                    {
                        targetBehaviour = AssignRandomOneByOneCharacters();
                        LegendaryTeam.Instance.Game.BeginAttack(aiBehaviour.CharacterBehaviour, targetBehaviour);
                        index = 0;
                    }
                    else
                    {
                        LegendaryTeam.Instance.Game.BeginAttack(aiBehaviour.CharacterBehaviour, targetBehaviour);
                        index++;
                    }
                    break;
                case AttackTypes.OneCharacterToOne:
                    targetBehaviour = AssignRandomOneByOneCharacters();
                    LegendaryTeam.Instance.Game.BeginAttack(aiBehaviour.CharacterBehaviour, targetBehaviour);
                    break;
            }

            // The healer is skipped by continue before this wait, so only attackers add delay.
            yield return new WaitForSeconds(_decisionTime);
        }
    }

    private CharacterBehaviour AssignRandomOneByOneCharacters()
    {
        // Unlike the ranked helpers below, this checks CurrentTargetBehaviour on the AI behaviour
        // itself.
        var randomUserHero = _rnd.Next(0, _userHeroesOnParty.Count);
        var targetBehaviour = _userHeroesOnParty[randomUserHero];
        // When the random pick is already someone's target, a random untargeted hero is chosen
        // instead; if every hero is targeted, the original pick is kept.
        if (_aiHeroesOnParty.Find(h => h.CurrentTargetBehaviour == targetBehaviour) != null)
        {
            var freeHeroes = _userHeroesOnParty.FindAll(u => _aiHeroesOnParty.Find(h => h.CurrentTargetBehaviour == u) == null);
            return freeHeroes.Count > 0 ? freeHeroes[_rnd.Next(0, freeHeroes.Count)] : targetBehaviour;
        }
        
        return targetBehaviour;
    }

    /// <summary>
    /// Returns the highest-ranked player hero that no AI hero's CharacterBehaviour is targeting, or
    /// null when all of them are taken.
    /// </summary>
    private CharacterBehaviour AssignOneByOneCharacters(List<KeyValuePair<CharacterBehaviour, float>> sortedList)
    {
        for (int j = 0; j < sortedList.Count; j++)
        {
            var targetBehavior = sortedList[j].Key;
            if (_aiHeroesOnParty.Find(h => h.CharacterBehaviour.CurrentTargetBehaviour == targetBehavior) == null)
            {
                return targetBehavior;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first ranked hero that has fewer than two AI attackers, or null if none does;
    /// the bound of Count - 1 means the lowest-ranked hero is never chosen here.
    /// </summary>
    private CharacterBehaviour AssignTwoToOneCharacters(List<KeyValuePair<CharacterBehaviour, float>> sortedList)
    {
        for (int j = 0; j < sortedList.Count - 1; j++)
        {
            var targetBehavior = sortedList[j].Key;
            var count = _aiHeroesOnParty.FindAll(h => h.CharacterBehaviour.CurrentTargetBehaviour == targetBehavior).Count;
            if (count < 2)
                return targetBehavior;
        }
        return null;
    }


	/**
	 * @function CharacterDead
	 * @brief Makes character removing from team which one dies and if it keeps target value empty to choose another target
	 */
	private void CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // A player hero is removed from the roster and from the current scores; any other
        // character is treated as an AI hero, and its AI behaviour is removed.
        if (_userHeroesOnParty.Contains(characterBehaviour))
        {
			
            _userHeroesOnParty.Remove(characterBehaviour);
            if (UserHeroesPriorityPoints.ContainsKey(characterBehaviour))
            {
                UserHeroesPriorityPoints.Remove(characterBehaviour);				
            }
        }
        else
        {
            _aiHeroesOnParty.Remove(_aiHeroesOnParty.Find(h => h.CharacterBehaviour == characterBehaviour));
            if (characterBehaviour.Character.CharacterType == CharacterTypes.人类)
                _healerAi = null;
        }
        // Every surviving non-healer AI hero that has no target, or was targeting the dead
        // character, asks for a new target, unless it already has any pending request.
        foreach (CharacterAiBehaviour characterAiBehaviour in _aiHeroesOnParty) {
			if (characterAiBehaviour.CharacterBehaviour.CurrentTargetBehaviour == null || characterAiBehaviour.CharacterBehaviour.CurrentTargetBehaviour == characterBehaviour)
            {
                if (AiRequests.Find(r => r.RequestSender == characterAiBehaviour) == null)
                {
                    if (characterAiBehaviour.CharacterType != CharacterTypes.人类)
                        SendRequest(new AiRequest
                        {
                            RequestType = AiRequestTypes.FindTarget,
                            RequestData = 0,
                            RequestSender = characterAiBehaviour
                        });
                }
            }
        }
		
    }

    /// <summary>
    /// The event arguments are ignored; each game cycle start launches a new decision loop.
    /// </summary>
    private void GameControllerGameCycleStarted(bool arg1, List<CharacterBehaviour> arg2)
    {
        StartCoroutine(DecisionCycle());
    }

    #region Calculation Functions

    /// <summary>
    /// Calculation that using for deciding which hero needs more heal on the team.
    /// </summary>
    /// <param name="characterBehaviour">Character behaviour who is going to be calculated</param>
    public float CalculateHealPriorityPoint(CharacterBehaviour characterBehaviour)
    {
        // Score = multiplier / current health + average damage × attack multiplier × class weight;
        // with the defaults, 100 health, damage 10–20 and weight 2 give 5 + 15 × 0.05 × 2 = 6.5.
        // Zero health gives positive infinity.
        return (PriorityHealthMultiplier / characterBehaviour.CurrentHealth)
            + ((characterBehaviour.CurrentMinDamage + characterBehaviour.CurrentMaxDamage) / 2 * PriorityAttackMultiplier
            * CharacterClassesPoints[characterBehaviour.Character.CharacterType]);
    }

    /// <summary>
    /// Calculation that using for deciding which hero needs more heal on the team.
    /// </summary>
    /// <param name="characterAiBehaviour">Character ai behaviour who is going to be calculated</param>
    public void CalculateHealPriorityPoint(CharacterAiBehaviour characterAiBehaviour)
    {
        // Same formula as the overload above, but it stores the result on the AI behaviour and
        // takes the class weight from the behaviour's own CharacterType.
        characterAiBehaviour.HealPriorityPoint =
            PriorityHealthMultiplier / characterAiBehaviour.CharacterBehaviour.CurrentHealth
                               + ((characterAiBehaviour.CharacterBehaviour.CurrentMinDamage +
                                   characterAiBehaviour.CharacterBehaviour.CurrentMaxDamage) / 2 *
                                  PriorityAttackMultiplier
                                  *
                                  CharacterClassesPoints[characterAiBehaviour.CharacterType]);
    }

    #endregion

    #region Setup Functions

    /// <summary>
    /// Initialize attack types that computer will be using between 0 and 100.
    /// </summary>
    public void InitializeAttackTypePercentages()
    {
        // Below 0.5 the percentages move from the Easy row to the Medium row, and from 0.5 upwards
        // from Medium to Hard; both are linear, so the three values still add up to 100.
        var isDifficultyEasy = Difficulty < .5f;
        _currentAttackTypePercentages = new Dictionary<AttackTypes, float>
               {
                   {AttackTypes.OneCharacterToOne, 0},
                   {AttackTypes.TwoCharactersToOne, 0},
                   {AttackTypes.ThreeCharactersToOne, 0}
               };

        var keyList = _currentAttackTypePercentages.Keys.ToList();
        foreach (var key in keyList)
        {
            if (isDifficultyEasy)
            {
                var minValue = _initialAttackTypePercentages[DifficultyPoints.Easy][key];

                // At difficulty 0.25: OneCharacterToOne is 30 - 20 × 0.5 = 20, TwoCharactersToOne
                // is 60 - 10 × 0.5 = 55, and ThreeCharactersToOne is 10 + 30 × 0.5 = 25.
                var rate = (minValue - _initialAttackTypePercentages[DifficultyPoints.Medium][key]) * Difficulty / .5f;
                var result = minValue - rate;
                _currentAttackTypePercentages[key] = result;
            }
            else
            {
                // Progress from Medium towards Hard: difficulty 0.5 gives the Medium row and 1
                // gives the Hard row, so a ThreeCharactersToOne value goes from 40 to 70.
                var rate = (Difficulty - .5f);

                var minValue = _initialAttackTypePercentages[DifficultyPoints.Medium][key];
                var square = (minValue - _initialAttackTypePercentages[DifficultyPoints.Hard][key]) * rate / .5f;
                var result = minValue - square;
                _currentAttackTypePercentages[key] = result;
            }
        }
    }
    #endregion

    /// <summary>
    /// Generate random number between 0 and 1 and return true or false if chance higher than random number.
    /// </summary>
    /// <param name="chance">Chance to be true</param>
    private bool WillUseSkill(float chance)
    {
        // NextDouble returns a value from 0 up to but not including 1, so a chance of 1 always
        // passes and a chance of 0 passes only on an exact 0.
        var number = (float)_rnd.NextDouble();
        return (number <= chance);
    }

    /// <summary>
    /// Set ai difficulty
    /// </summary>
    public void ArrangeAiDifficulty(float difficulty)
    {
        // Going through the property also updates the decision delay; the attack percentages are
        // only rebuilt when InitializeAttackTypePercentages runs.
        Difficulty = difficulty;
    }
}

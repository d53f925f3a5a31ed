/*
 * Drives the computer-controlled side of a battle. When a game cycle starts and the controller is
 * active, it attaches one AI component to each character it controls. It then blends the
 * attack-type odds from the difficulty and runs a coroutine that wakes once per decision interval.
 * Characters queue requests through SendRequest; each pass sorts them into find-target and skill
 * lists, aims attackers at the enemies with the highest priority scores, sends the priest to heal
 * the most hurt ally, and rolls for skill use. A character death re-queues target searches; the
 * end of a cycle or a window change tears everything down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Random = System.Random;

namespace Assets.Scripts.AI
{
	public class AIController : MonoBehaviour
	{
		#region PublicClassVariables

		/// <summary>
		/// Filled during a find-target pass with each targetable enemy's score and cleared right
		/// after, because Dictionary.Add throws on a key that is already present.
		/// </summary>
		public Dictionary<CharacterBehaviour, float> EnemyHeroesPriorityPoints = new Dictionary<CharacterBehaviour, float>();
		/// <summary>
		/// Weight per character type that multiplies the missing-health ratio. Both score methods
		/// index it directly, so a character type missing here throws KeyNotFoundException.
		/// </summary>
		public Dictionary<CharacterTypes, float> CharacterClassesPoints;
		public Dictionary<Skill.SkillTypes, int> SkillTypePoints = new Dictionary<Skill.SkillTypes, int>();

		/// <summary>
		/// Gate checked when a game cycle starts; initialization only happens while this is true.
		/// </summary>
		[HideInInspector]
		public bool IsAIControllerActive;

		/// <summary>
		/// 0 is the easiest setting and 1 the hardest; it drives both the decision interval and the
		/// attack-type odds.
		/// </summary>
		[HideInInspector]
		[Range(0f, 1f)]
		[SerializeField]
		private float _difficulty;
		#endregion

		#region PrivateClassVariables

		/// <summary>
		/// Interval bounds in seconds; the Difficulty setter derives _decisionTime from them.
		/// </summary>
		private float _maxDecisionTime = 4f;
		private float _minDecisionTime = 0.3f;
		private LegendaryTeam _lt;
		/// <summary>
		/// Seconds between AI decisions. It is assigned only by the Difficulty setter, so it stays
		/// 0 until Difficulty is set.
		/// </summary>
		private float _decisionTime;
		private AIControlModes _currentAiControlMode;
		/// <summary>
		/// Characters of the opposing team. DecisionCycle rebuilds this list on every pass, and the
		/// death handler removes entries from it.
		/// </summary>
		private List<CharacterBehaviour> _otherTeamBehaviours = new List<CharacterBehaviour>();
		/// <summary>
		/// One component per controlled character, added in InitializeAIController and destroyed in
		/// ClearVariables.
		/// </summary>
		private List<CharacterAiBehaviour> _aiBehaviours = new List<CharacterAiBehaviour>();
		/// <summary>
		/// Anchor odds for the low, medium and high difficulty settings; each row sums to 100.
		/// </summary>
		private Dictionary<DifficultyPoints, Dictionary<AttackTypes, float>> _initialAttackTypePercentages = new Dictionary<DifficultyPoints, Dictionary<AttackTypes, float>>();
		private readonly Random _rnd = new Random();
		private readonly PanLog _log = new PanLog("AiController", DebugLevels.Error);
		private Coroutine _currentDecisionCycleCoroutine;
		/// <summary>
		/// The priest among the controlled characters, cleared when that priest dies. With several
		/// priests, the last one found is kept.
		/// </summary>
		private CharacterAiBehaviour _healerAIBehaviour;
		/// <summary>
		/// Odds blended from the anchor rows for the current difficulty; both target-assignment
		/// routines roll against these.
		/// </summary>
		private Dictionary<AttackTypes, float> _currentAttackTypePercentages;
		#endregion

		#region PublicClassProperties
		
		public float PriorityHealthMultiplier { get; set; }

		public float PriorityAttackMultiplier { get; set; }

		/// <summary>
		/// Pending requests, shared by SendRequest, DecisionCycle and AssignTargetToAiCharacters.
		/// Entries stay here until they are served.
		/// </summary>
		public List<AiRequest> AIRequests { get; set; }

		public float Difficulty
		{
			get
			{
				return _difficulty;
			}
			// For values strictly between 0 and 1 the interval scales linearly from the maximum,
			// e.g. 0.25 gives 4 - 1 = 3 s and 0.5 gives 2 s; 0 or below uses 4 s and 1 or above
			// uses 0.3 s.
			set
			{
				_difficulty = value;
				if (_difficulty <= 0f)
				{
					_decisionTime = _maxDecisionTime;
				}
				else if (_difficulty > 0f && _difficulty < 1f)
				{
					_decisionTime = _maxDecisionTime - _maxDecisionTime * _difficulty;
				}
				else
				{
					_decisionTime = _minDecisionTime;
				}
			}
		}

		/// <summary>
		/// Caches the singleton on first access.
		/// </summary>
		public LegendaryTeam LT => _lt ?? (_lt = LegendaryTeam.Instance);

		/// <summary>
		/// Written by both assignment routines before they give out targets.
		/// </summary>
		public AttackTypes CurrentAttackType { get; set; }

		//Difficulty 1 , hardest mode , ...., Difficulty 0 , easiest mode
		#endregion
		
		#region PublicInitializations

		void Awake()
		{
			_log.Warning($"AI Commander Awake", string.Empty);
			// Runs in Awake so the tables exist before Start subscribes and before any cycle calls
			// InitializeAIController.
			InitializeVariables();
		}

		void Start()
		{
			// This subscription is not removed by UnregisterEvents, so while active the controller
			// re-initializes at each new game cycle.
			LT.GameController.GameCycleStarted += AIController_GameCycleStarted;
		}

		private void InitializeVariables()
		{
			AIRequests = new List<AiRequest>();

			PriorityHealthMultiplier = 500f;
			PriorityAttackMultiplier = 0.05f;

			// Every class currently has the same weight, so a score is simply twice the
			// missing-health ratio.
			CharacterClassesPoints = new Dictionary<CharacterTypes, float>()
			{
				{CharacterTypes.Gladiator,2},
				{CharacterTypes.Hunter,2},
				{CharacterTypes.Paladin,2},
				{CharacterTypes.Priest,2},
				{CharacterTypes.Commander,2}
			};

			SkillTypePoints = new Dictionary<Skill.SkillTypes, int>()
			{
				{Skill.SkillTypes.DamageAllEnemies,4},
				{Skill.SkillTypes.HealAlly,5},
				{Skill.SkillTypes.DamageSingleEnemy,3},
				{Skill.SkillTypes.AttackBuff,2}
			};

			// Add throws if these keys already exist, so this setup can run only once per
			// instance.
			_initialAttackTypePercentages.Add(DifficultyPoints.Low, null);
			_initialAttackTypePercentages.Add(DifficultyPoints.Medium, null);
			_initialAttackTypePercentages.Add(DifficultyPoints.High, null);
			_initialAttackTypePercentages[DifficultyPoints.Low] = new Dictionary<AttackTypes, float>()
			{
				{AttackTypes.ThreeCharactersToOne,30f},  // %  30/60/10
				{AttackTypes.TwoCharactersToOne,60f},
				{AttackTypes.OneCharacterToOne,10f}
			};
			_initialAttackTypePercentages[DifficultyPoints.Medium] = new Dictionary<AttackTypes, float>()
			{
				{AttackTypes.ThreeCharactersToOne,10f},  // %  10/50/40
				{AttackTypes.TwoCharactersToOne,50f},
				{AttackTypes.OneCharacterToOne,40f}
			};
			_initialAttackTypePercentages[DifficultyPoints.High] = new Dictionary<AttackTypes, float>()
			{
				{AttackTypes.ThreeCharactersToOne,0f},  // %   0/30/70
				{AttackTypes.TwoCharactersToOne,30f},
				{AttackTypes.OneCharacterToOne,70f}
			};


		}
		#endregion

		#region ClassPublicFunctions

		/// <summary>
		/// Blends the two neighbouring anchor rows linearly. At difficulty 0.25 the three-on-one
		/// odds are 30 - (30 - 10) * 0.25 / 0.5 = 20, two-on-one 55 and one-on-one 25. At
		/// difficulty 0.75 they are 5, 40 and 55. Since every anchor row sums to 100, so does the
		/// blend for difficulties from 0 to 1.
		/// </summary>
		public void InitializeAttackTypePercentages()
		{
			//Difficulty < 0.5 ; Linear transition between low difficulty and medium difficulty
			//Difficulty >= 0.5 ; Linear transition between medium difficulty and high difficulty
			var transitionToLow = Difficulty < 0.5f;

			_currentAttackTypePercentages = new Dictionary<AttackTypes, float>()
			{
				{AttackTypes.ThreeCharactersToOne,0f},
				{AttackTypes.TwoCharactersToOne,0f},
				{AttackTypes.OneCharacterToOne,0f}
			};

			// Iterates over a copy of the keys so the indexer writes below do not disturb the
			// enumeration.
			foreach (var attackTypePair in _currentAttackTypePercentages.Keys.ToList())
			{
				if (transitionToLow)
				{
					var baseHeight = _initialAttackTypePercentages[DifficultyPoints.Low][attackTypePair];//Initial Height Low Difficulty
					var totalHeightDifference = (baseHeight - _initialAttackTypePercentages[DifficultyPoints.Medium][attackTypePair]) * Difficulty / 0.5f;//Total Height Difference between Low and Medium related to difficulty setting
					var differenceBetweenBaseHeight = baseHeight - totalHeightDifference;
					_currentAttackTypePercentages[attackTypePair] = differenceBetweenBaseHeight;
				}
				else
				{
					var difficultyNumberMaxMinusZero = Difficulty - 0.5f;
					var baseHeight = _initialAttackTypePercentages[DifficultyPoints.Medium][attackTypePair];//Initial Height Medium Difficulty
					var totalHeightDifference = (baseHeight - _initialAttackTypePercentages[DifficultyPoints.High][attackTypePair]) * difficultyNumberMaxMinusZero / 0.5f;//Total Height Difference between Medium and high related to difficulty setting
					var differenceBetweenBaseHeight = baseHeight - totalHeightDifference; 
					_currentAttackTypePercentages[attackTypePair] = differenceBetweenBaseHeight;
				}
			}
		}

		public void InitializeAIController(AIControlModes aiControlMode)
		{
			_currentAiControlMode = aiControlMode;

			List<CharacterBehaviour> alies, others;

			// ControlEnemyCharacters drives OtherTeam against MyTeam; every other mode drives
			// MyTeam against OtherTeam.
			switch (aiControlMode)
			{
				case AIControlModes.ControlEnemyCharacters:
					alies = LT.GameController.OtherTeam.ToList();
					others = LT.GameController.MyTeam.ToList();
					break;
				case AIControlModes.ControlAlyCharacters:
					alies = LT.GameController.MyTeam.ToList();
					others = LT.GameController.OtherTeam.ToList();
					break;
				default:
					alies = LT.GameController.MyTeam.ToList();
					others = LT.GameController.OtherTeam.ToList();
					break;
			}

			foreach (var alyCharBehaviour in alies)
			{
				// An existing component is reused, so a second initialization does not stack
				// components.
				var oldBehaviourIfExists = alyCharBehaviour.CharacterTransform.gameObject.GetComponent<CharacterAiBehaviour>();
				if (oldBehaviourIfExists == null)
				{
					// The component type is resolved by a name built from the character type, so
					// each character type needs a class named in that pattern.
					oldBehaviourIfExists = alyCharBehaviour.CharacterTransform.gameObject.AddComponent(Type.GetType($"{alyCharBehaviour.Character.CharacterType}AiBehaviour")) as CharacterAiBehaviour;
				}

				if (!_aiBehaviours.Contains(oldBehaviourIfExists))
				{
					_aiBehaviours.Add(oldBehaviourIfExists);
				}

				if (alyCharBehaviour.Character.CharacterType == CharacterTypes.Priest)
				{
					_healerAIBehaviour = oldBehaviourIfExists;
				}
			}

			_otherTeamBehaviours = others;

			RegisterEvents();

			// Odds must be computed before the cycle starts, because its first step rolls against
			// them.
			InitializeAttackTypePercentages();

			IsAIControllerActive = true;
			_currentDecisionCycleCoroutine = StartCoroutine(DecisionCycle());
		}

		public void StopAIController()
		{
			// Clears everything before dropping the flag, so the next GameCycleStarted will not
			// re-initialize.
			ClearVariables();
			IsAIControllerActive = false;
		}

		#endregion

		#region ClassPrivateFunctions

		#region AICoroutines

		private IEnumerator DecisionCycle()
		{
			_log.Write("Ai Commander : Decision Cycle Started", string.Empty);

			// These lists live across loop passes. The Contains checks below keep a request that
			// is already collected from being added twice.
			var findTargetRequests = new List<AiRequest>();
			var useSkillRequests = new List<AiRequest>();

			//Start to random Attack All of Player Characters
			StartCoroutine(AssignRandomTargetToAiCharacters());

			//Rotine makes AI characters decisions in decision time intervals
			//Game mode has to be GameCycle so AI always knows where he is .
			yield return new WaitForSeconds(_decisionTime);//Wait for decision time
			// The loop ends once the game leaves GameCycle mode, or when ClearVariables stops all
			// coroutines.
			while (LT.GameController.CurrentGameMode == GameModes.GameCycle)
			{
				// Rebuilt from the team every pass, which overwrites the death handler's removals;
				// the IsTargetable check below decides who can be chosen.
				switch (_currentAiControlMode)
				{
					case AIControlModes.ControlEnemyCharacters:
						_otherTeamBehaviours = LT.GameController.MyTeam.ToList();
						break;
					case AIControlModes.ControlAlyCharacters:
						_otherTeamBehaviours = LT.GameController.OtherTeam.ToList();
						break;
					default:
						_otherTeamBehaviours = LT.GameController.MyTeam.ToList();
						break;
				}

				//check AI Requests if any
				foreach (var aiRequest in AIRequests)
				{
					//add them to related request lists
					switch (aiRequest.RequestType)
					{
						case AiRequestTypes.FindTarget:
							if (!findTargetRequests.Contains(aiRequest))
							{
								findTargetRequests.Add(aiRequest);
							}
							break;
						case AiRequestTypes.UseSkill:
							if (!useSkillRequests.Contains(aiRequest))
							{
								useSkillRequests.Add(aiRequest);
							}
							break;
						default:
							break;
					}
				}

				//Focus healing opportunity every game cycle
				if (_healerAIBehaviour != null && _healerAIBehaviour.CharacterBehaviour.CurrentStatus != CharacterStatus.Dead)
				{
					//Calculate every game cycle who needs to be healed most.
					var maxPoint = 0f;
					// Scores every controlled character and also stores each score in
					// HealPriorityPoint, which the sort in the assignment routines reads. Only a
					// score above 0 can win, so a character at full health (ratio 1, score 0) is
					// never picked. A character at 40% health scores 0.6 * 2 = 1.2.
					CharacterAiBehaviour maxHealPriorityCharacter = null;
					foreach (var aiBehaviour in _aiBehaviours)
					{
						var point = CalculateHealPriorityPoint(aiBehaviour);
						if (point > maxPoint)
						{
							maxPoint = point;
							maxHealPriorityCharacter = aiBehaviour;
						}
					}

					// Skips the heal if the healer already targets that character, the healer is
					// using a skill, or the patient is dead.
					if (maxHealPriorityCharacter != null && _healerAIBehaviour.CharacterBehaviour.CurrentTargetBehaviour != maxHealPriorityCharacter.CharacterBehaviour//if its not focused yet on same target 
					&& _healerAIBehaviour.CharacterBehaviour.CurrentStatus != CharacterStatus.Skill && maxHealPriorityCharacter.CharacterBehaviour.CurrentStatus != CharacterStatus.Dead)//If healer didnt use his skill 
					{
						// A healer may be chosen as the patient only while more than one
						// controlled character remains, so a lone priest does not target itself.
						if (!maxHealPriorityCharacter.CharacterBehaviour.IsHealer || _aiBehaviours.Count > 1)//Last healer cannot heal himself ;) 
						{

							if (_healerAIBehaviour.CharacterBehaviour.BoredAnimation != null && _healerAIBehaviour.CharacterBehaviour.BoredAnimation.gameObject.activeInHierarchy)
							{
								_healerAIBehaviour.CharacterBehaviour.BoredAnimation.gameObject.SetActive(false);
							}

							// The status is set before BeginAttack so that, on the next pass, the
							// Skill check above sees the healer's current state.
							_healerAIBehaviour.CharacterBehaviour.CurrentStatus = CharacterStatus.Attacking;
							LT.GameController.BeginAttack(_healerAIBehaviour.CharacterBehaviour, maxHealPriorityCharacter.CharacterBehaviour);
						}
					}

				}


				if (findTargetRequests.Count > 0)
				{
					// Walks backwards with a bounds guard in case the list shrinks while it runs.
					for (var i = _otherTeamBehaviours.Count - 1; i >= 0; i--)
					{
						if (_otherTeamBehaviours.Count <= i || i<0)
						{
							continue;
						}
						var otherBehaviour = _otherTeamBehaviours[i];

						//If behaviour can be targetable and its not dead yet
						if (otherBehaviour.IsTargetable)
						{
							// Enemies are scored on missing health times class weight, so the most
							// damaged enemy ranks first.
							EnemyHeroesPriorityPoints.Add(otherBehaviour, CalculateHealPriorityPoint(otherBehaviour));
						}
					}
					if (EnemyHeroesPriorityPoints.Count > 0)//There is an available enemy target
					{
						// Serves at most one requester per pass. Unserved requests stay in
						// AIRequests and are collected again next pass after the clear below.
						AssignTargetToAiCharacters();
					}
					EnemyHeroesPriorityPoints.Clear();
					findTargetRequests.Clear();
				}

				if (useSkillRequests.Count > 0)//AI Skill USE REQUEST
				{
					for (var i = useSkillRequests.Count - 1; i >= 0; i--)
					{
						var useSkillRequest = useSkillRequests[i];
						// The chance of using the skill is 1 minus RequestData; RequestData 0.3
						// gives a 70% chance. The skill aims at the sender's current target, and
						// the last argument is 1 only when driving the enemy team.
						if (WillUseSkill(useSkillRequest.RequestSender.CharacterBehaviour, useSkillRequest.RequestSender.SkillToBeUsed.SkillId, 1f - useSkillRequest.RequestData))
						{
							LT.Game.UseSkill(useSkillRequest.RequestSender.CharacterType,
								useSkillRequest.RequestSender.SkillToBeUsed.SkillId,
								useSkillRequest.RequestSender.CharacterBehaviour.CurrentTargetBehaviour,
								_currentAiControlMode == AIControlModes.ControlEnemyCharacters
									? 1 : 0);



						}
						// Removed whether or not the roll succeeded, so a failed skill attempt
						// needs a new request.
						AIRequests.Remove(useSkillRequest);
					}
					useSkillRequests.Clear();
				}
				//Wait for given seconds in here
				yield return new WaitForSeconds(_decisionTime);
				//Continue Cycling while the game cycle lasts
			}
		}


		#endregion

		#region AIEvents

		private void RegisterEvents()
		{
			// These three subscriptions are removed in ClearVariables; GameCycleStarted is handled
			// separately.
			LT.GameController.CharacterDead += AIController_CharacterDead;
			LT.GameController.GameCycleEnded += AIController_GameCycleEnded;
			LT.MainWindowChanged += AIController_MainWindowChanged;
		}

		private void UnregisterEvents()
		{
			LT.GameController.CharacterDead -= AIController_CharacterDead;
			LT.GameController.GameCycleEnded -= AIController_GameCycleEnded;
			LT.MainWindowChanged -= AIController_MainWindowChanged;
		}

		/// <summary>
		/// Battle mode Ai means the controller plays the enemy team; any other mode means it plays
		/// the player's own team. The event arguments are not used.
		/// </summary>
		private void AIController_GameCycleStarted(bool isSuccessful, List<CharacterBehaviour> alyCharacterBehaviours)
		{
			//if Ai Controller is active
			if (IsAIControllerActive)
			{
				if (LT.GameController.CurrentBattleMode == BattleModes.Ai)
				{
					InitializeAIController(AIControlModes.ControlEnemyCharacters);
				}
				else
				{
					InitializeAIController(AIControlModes.ControlAlyCharacters);
				}
			}
		}

		private void AIController_CharacterDead(CharacterBehaviour characterBehaviour)
		{
			//If this character type died , remove it from the list and stop checking him
			if (_otherTeamBehaviours.Contains(characterBehaviour))
			{
				// A dead opponent leaves both the target list and the score table.
				_otherTeamBehaviours.Remove(characterBehaviour);
				if (EnemyHeroesPriorityPoints.ContainsKey(characterBehaviour))
				{
					EnemyHeroesPriorityPoints.Remove(characterBehaviour);
				}
			}
			else
			{
				// A dead controlled character leaves the component list; if none matches, Find
				// returns null and Remove does nothing.
				_aiBehaviours.Remove(_aiBehaviours.Find(h => h.CharacterBehaviour == characterBehaviour));
				// The healer slot is cleared only for a priest that belongs to this controller.
				if (characterBehaviour.Character.CharacterType == CharacterTypes.Priest && characterBehaviour.IsAiCommanderCharacter)
				{
					_healerAIBehaviour = null;
				}
			}

			foreach (var characterAiBehaviour in _aiBehaviours)
			{
				//Reset the characters currenttargetBehaviour
				if (characterAiBehaviour.CharacterBehaviour.CurrentTargetBehaviour == null ||
					characterAiBehaviour.CharacterBehaviour.CurrentTargetBehaviour == characterBehaviour)
				{
					// Any non-priest whose target died or who has no target queues one find-target
					// request, unless one is already pending.
					if (AIRequests.Find(r => r.RequestSender == characterAiBehaviour && r.RequestType == AiRequestTypes.FindTarget) == null)
					{
						//each AI character sends request to controller to request new target
						//to prevent the the bug that the AI character doesnt attack, to fix it
						if (characterAiBehaviour.CharacterType != CharacterTypes.Priest)
						{
							SendRequest(new AiRequest
							{
								RequestType = AiRequestTypes.FindTarget,
								RequestData = 0, RequestSender = characterAiBehaviour
							});
						}
					}
				}
			}
		}

		private void AIController_MainWindowChanged(LegendaryTeamWindows currentWindow)
		{
			// Switching windows tears down the AI the same way as the end of a cycle.
			ClearVariables();
		}

		private void AIController_GameCycleEnded(bool isSuccessful)
		{
			ClearVariables();
		}

		/// <summary>
		/// Unregisters events, stops both coroutines and destroys the attached components. The
		/// GameCycleStarted subscription stays, so a later cycle can re-initialize.
		/// </summary>
		private void ClearVariables()
		{
			UnregisterEvents();
			StopAllCoroutines();
			foreach (var characterAiBehaviour in _aiBehaviours)
			{
				Destroy(characterAiBehaviour);
			}
			_aiBehaviours.Clear();
			_otherTeamBehaviours.Clear();
		}

		#endregion

		/// <summary>
		/// Keeps at most one pending find-target request per sender by replacing the older one.
		/// Skill requests are simply appended.
		/// </summary>
		public void SendRequest(AiRequest request)
		{
			if (request.RequestType == AiRequestTypes.FindTarget)
			{
				AiRequest r = null;
				foreach (var airequest in AIRequests)
				{
					if (airequest.RequestSender == request.RequestSender && airequest.RequestType == AiRequestTypes.FindTarget)
					{
						r = airequest;
					}
				}
				if (r != null)
				{
					AIRequests.Remove(r);
				}
			}
			AIRequests.Add(request);
		}

		private void AssignTargetToAiCharacters()
		{
			// Against a single opponent, everyone piles onto it.
			if (_otherTeamBehaviours.Count == 1)
			{
				CurrentAttackType = AttackTypes.ThreeCharactersToOne;
			}
			else
			{
				// Rolls from 0 to 100 against the odds sorted in ascending order and added up.
				// With 20/55/25 the sorted order is 20 (three-on-one), 25 (one-on-one), 55
				// (two-on-one): a roll of 30 falls in 20 to 45 and picks one-on-one, and 50 picks
				// two-on-one.
				var randomAttackType = (float)_rnd.NextDouble() * 100f;
				var sortedList = _currentAttackTypePercentages.ToList();
				sortedList.Sort((pair, valuePair) =>
				{
					if (pair.Value > valuePair.Value)
					{
						return 1;
					}
					return Math.Abs(pair.Value - valuePair.Value) < Mathf.Epsilon ? 0 : -1;
				});

				if (randomAttackType <= sortedList[0].Value)
				{
					CurrentAttackType = sortedList[0].Key;
				}
				else if (sortedList[0].Value < randomAttackType && randomAttackType <= (sortedList[0].Value + sortedList[1].Value))
				{
					CurrentAttackType = sortedList[1].Key;
				}
				else
				{
					CurrentAttackType = sortedList[2].Key;
				}
			}
			//Sort dictionary based on heal point. most needed is in the beginning
			var sortedEnemyHeroesPriorityList = EnemyHeroesPriorityPoints.ToList();
			// Sorted by score in descending order, so the most damaged enemy comes first.
			sortedEnemyHeroesPriorityList.Sort((pair, valuePair) =>
			{
				if (pair.Value > valuePair.Value)
				{
					return -1;
				}
				return Math.Abs(pair.Value - valuePair.Value) < Mathf.Epsilon ? 0 : 1;
			});

			//Sort dictionary highest to lowest
			var sortedEnemyHeroesPriorityListReverse = EnemyHeroesPriorityPoints.ToList();
			sortedEnemyHeroesPriorityListReverse.Sort((pair, valuePair) =>
			{
				if (pair.Value < valuePair.Value)
				{
					return 1;
				}
				return Math.Abs(pair.Value - valuePair.Value) < Mathf.Epsilon ? 0 : -1;
			});

			// Controlled characters are sorted by ascending HealPriorityPoint, using the scores
			// stored by the last healer pass.
			_aiBehaviours.Sort((behaviour, aiBehaviour) =>
			{
				if (behaviour.HealPriorityPoint > aiBehaviour.HealPriorityPoint)
				{
					return 1;
				}
				if (Math.Abs(behaviour.HealPriorityPoint - aiBehaviour.HealPriorityPoint) < Mathf.Epsilon)
				{
					return 0;
				}
				return -1;
			});

			//Ally Behaviours sorted by low priority to high priority

			if (sortedEnemyHeroesPriorityList.Count == 0)
			{
				return;// There is no available target to attack
			}

			// The default target is the top-scored enemy; the two-on-one and one-on-one cases
			// replace it.
			var targetBehaviour = sortedEnemyHeroesPriorityList[0].Key;
			foreach (var characterAiBehaviour in _aiBehaviours)
			{
				AiRequest aiRequest = null;
				foreach (var airequest in AIRequests)
				{
					if (airequest.RequestSender == characterAiBehaviour && airequest.RequestType == AiRequestTypes.FindTarget)
					{
						aiRequest = airequest;
						break;
					}
				}
				//If aiRequest is null, no request found from this ai character, continue foreach cycle
				if (aiRequest == null)
				{
					continue;
				}
				// The request is consumed before the priest check, so a priest's find-target
				// request is dropped without an attack.
				AIRequests.Remove(aiRequest);
				//Healer doesnt attack
				if (characterAiBehaviour.CharacterType == CharacterTypes.Priest)
				{
					continue;
				}

				var lowChance = 0;
				switch (CurrentAttackType)
				{
					case AttackTypes.ThreeCharactersToOne:
						LT.Game.BeginAttack(characterAiBehaviour.CharacterBehaviour, targetBehaviour, false);
						break;
					case AttackTypes.TwoCharactersToOne:
						if (lowChance >= 1)
						{
							targetBehaviour = AssignOneByOneCharacters(sortedEnemyHeroesPriorityList);
							if (targetBehaviour != null)
							{
								LT.Game.BeginAttack(characterAiBehaviour.CharacterBehaviour, targetBehaviour, false);
							}
							lowChance = 0;
						}
						else
						{
							targetBehaviour = AssignTwoToOneCharacters(sortedEnemyHeroesPriorityList);
							if (targetBehaviour != null)
							{
								LT.Game.BeginAttack(characterAiBehaviour.CharacterBehaviour, targetBehaviour, false);
							}
							lowChance = lowChance + 1;
						}
						break;
					case AttackTypes.OneCharacterToOne:
						targetBehaviour = AssignOneByOneCharacters(sortedEnemyHeroesPriorityList);
						if (targetBehaviour != null)
						{
							LT.Game.BeginAttack(characterAiBehaviour.CharacterBehaviour, targetBehaviour, false);
						}
						lowChance = 0;
						break;
					default:
						break;
				}
				// Only the first character with a pending request gets a target on each pass.
				break;//Break loop, only one characters finds target every cycle
			}
		}

		/// <summary>
		/// Opening volley. It waits until opponents exist, rolls an attack type the same way as
		/// above, and picks a random first target. Attackers run from the highest HealPriorityPoint
		/// down, with one decision interval between them. In two-on-one, lowChance alternates: one
		/// attacker stays on the current target, the next switches to a new random target and
		/// resets the count, and the one after joins that target.
		/// </summary>
		private IEnumerator AssignRandomTargetToAiCharacters()
		{
			while(_otherTeamBehaviours == null || _otherTeamBehaviours.Count == 0)
			{
				yield return new WaitForSeconds(_decisionTime);//Wait for decision time
			}
			var randomAttackType = (float)_rnd.NextDouble() * 100f;
			var sortedList = _currentAttackTypePercentages.ToList();
			sortedList.Sort((pair, valuePair) =>
			{
				if (pair.Value > valuePair.Value)
				{
					return 1;
				}
				return Math.Abs(pair.Value - valuePair.Value) < Mathf.Epsilon ? 0 : -1;
			});

			if (randomAttackType <= sortedList[0].Value)
			{
				CurrentAttackType = sortedList[0].Key;
			}
			else if (sortedList[0].Value < randomAttackType && randomAttackType <= (sortedList[0].Value + sortedList[1].Value))
			{
				CurrentAttackType = sortedList[1].Key;
			}
			else
			{
				CurrentAttackType = sortedList[2].Key;
			}

			var lowChance = 0f;

			//Set first character to Attack Random
			var randomUserHero = _rnd.Next(0, _otherTeamBehaviours.Count);
			var targetBehaviour = _otherTeamBehaviours[randomUserHero];

			//Sort AiBehaviours based on healers imformation
			_aiBehaviours.Sort((behaviour, aiBehaviour) =>
			{
				if (behaviour.HealPriorityPoint > aiBehaviour.HealPriorityPoint)
				{
					return 1;
				}
				if (Math.Abs(behaviour.HealPriorityPoint - aiBehaviour.HealPriorityPoint) < Mathf.Epsilon)
				{
					return 0;
				}
				return -1;
			});

			for (var i = _aiBehaviours.Count - 1; i >= 0; i--)
			{
				if (_aiBehaviours.Count <= i || i<0)
				{
					continue;
				}
				var aiBehaviour = _aiBehaviours[i];
				//Healer doesnt attack
				if (aiBehaviour.CharacterType == CharacterTypes.Priest)
				{
					continue;
				}

				//Random Attack to target behaviour by Ai
				switch (CurrentAttackType)
				{
					case AttackTypes.ThreeCharactersToOne:
						LT.Game.BeginAttack(aiBehaviour.CharacterBehaviour, targetBehaviour, false);
						break;
					case AttackTypes.TwoCharactersToOne:
						if (lowChance >= 1)
						{
							targetBehaviour = AssignRandomOneByOneCharacters();
							if (targetBehaviour != null)
							{
								LT.Game.BeginAttack(aiBehaviour.CharacterBehaviour, targetBehaviour, false);
								lowChance = 0;
							}
						}
						else
						{
							if (targetBehaviour != null)
							{
								LT.Game.BeginAttack(aiBehaviour.CharacterBehaviour, targetBehaviour, false);
								lowChance++;
							}
						}
						break;
					case AttackTypes.OneCharacterToOne:
						targetBehaviour = AssignRandomOneByOneCharacters();
						if (targetBehaviour != null)
						{
							LT.Game.BeginAttack(aiBehaviour.CharacterBehaviour, targetBehaviour, false);
						}

						break;
					default:
						break;
				}
				yield return new WaitForSeconds(_decisionTime);//Wait for decision time
			}
		}

		/// <summary>
		/// Picks a random opponent and retries recursively if a controlled character already
		/// targets it. It returns null once every opponent is taken. With an empty list, Next(0, 0)
		/// returns 0 and the guard returns null.
		/// </summary>
		private CharacterBehaviour AssignRandomOneByOneCharacters()
		{
			//choose random other team member to use as target
			var randomUserHero = _rnd.Next(0, _otherTeamBehaviours.Count);
			if (_otherTeamBehaviours.Count <= randomUserHero || randomUserHero<0)
			{
				return null;
			}
			var targetBehaviour = _otherTeamBehaviours[randomUserHero];

			//Check if other ally characters target same character
			if (_aiBehaviours.Find(h => h.CurrentTargetBehaviour == targetBehaviour) != null)
			{
				if (_otherTeamBehaviours.All(o => _aiBehaviours.Find(h => h.CurrentTargetBehaviour == o) != null))
				{
					return null;
				}
				return AssignRandomOneByOneCharacters();
			}
			return targetBehaviour;
		}

		/// <summary>
		/// Returns the highest-scored enemy that no controlled character targets yet, or null if
		/// all are taken.
		/// </summary>
		private CharacterBehaviour AssignOneByOneCharacters(List<KeyValuePair<CharacterBehaviour, float>> sortedList)
		{
			for (var i = 0; i < sortedList.Count; i++)
			{
				var targetBehavior = sortedList[i].Key;
				//Check if other ally characters target same character
				if (_aiBehaviours.Find(h => h.CharacterBehaviour.CurrentTargetBehaviour == targetBehavior) == null)
				{
					return targetBehavior;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the highest-scored enemy that has fewer than two controlled attackers.
		/// </summary>
		private CharacterBehaviour AssignTwoToOneCharacters(List<KeyValuePair<CharacterBehaviour, float>> sortedList)
		{
			for (var i = 0; i < sortedList.Count - 1; i++)
			{
				var targetBehavior = sortedList[i].Key;
				//Check if other ally characters target same character twice. if no error is occured , assign it to his target
				if (_aiBehaviours.FindAll(h => h.CharacterBehaviour.CurrentTargetBehaviour == targetBehavior).Count < 2)
				{
					return targetBehavior;
				}
			}
			return null;
		}

		/// <summary>
		/// Scores an enemy without storing the result: at 25% health, (1 - 0.25) * 2 = 1.5.
		/// </summary>
		private float CalculateHealPriorityPoint(CharacterBehaviour characterBehaviour)
		{
			var localPoint = (1f - characterBehaviour.HealthScript.GetCharacterHealthRatio()) * (CharacterClassesPoints[characterBehaviour.Character.CharacterType]);
			return localPoint;
		}

		/// <summary>
		/// Same formula as the overload above, but it also stores the score on the component for
		/// the later sorts.
		/// </summary>
		public float CalculateHealPriorityPoint(CharacterAiBehaviour characterAiBehaviour)
		{
			characterAiBehaviour.HealPriorityPoint = (1f - characterAiBehaviour.CharacterBehaviour.HealthScript.GetCharacterHealthRatio()) * (CharacterClassesPoints[characterAiBehaviour.CharacterType]);
			return characterAiBehaviour.HealPriorityPoint;
		}

		private bool WillUseSkill(CharacterBehaviour characterBehaviour, int skillId, float chance)
		{
			// Skills is indexed by skillId. An unavailable skill is never used, whatever the
			// chance.
			var skill = characterBehaviour.Skills[skillId];
			if (!skill.IsAvailable)
			{
				return false;
			}
			// NextDouble lies in [0, 1), so a chance of 1 always succeeds and a chance of 0
			// succeeds only on an exact 0.
			var number = (float)_rnd.NextDouble();
			return number <= chance;
		}

		#endregion
	}
}

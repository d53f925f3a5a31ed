/*
 * Tracks the optional tasks of a stage during offline stage battles and eternal runs, judges each
 * one as completed or failed, and saves the indexes of completed tasks into user data. Awake and
 * Start subscribe to game events. On a successful offline stage begin, StageTasks is built from
 * the stage's task pool, and skill or death listeners are attached for each task type found in the
 * pool. During the battle those listeners and a per-second timer coroutine can fail or advance
 * tasks, and when the game cycle ends the remaining tasks are judged and the listeners are
 * detached. UpdateTaskProgress is where every status change is written and where
 * TaskProgressIsDone and TaskCompleted are raised. The same class also builds localized task text
 * and requests map progress over Photon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.MapData.MapProgress;
using LegendaryLibrary.Models.General.MapData.Tasks;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

namespace Assets.Scripts.GamePlay
{
    public class StageTaskController : MonoBehaviour
    {
        #region Fields
        private readonly PanLog _log = new PanLog("StageTaskController", DebugLevels.Error);
        /// <summary>
        /// Filled on first read of LT.
        /// </summary>
        private LegendaryTeam _lt;

        /// <summary>
        /// Holds the StageTask references, not the TaskProgress wrappers, that reached Completed.
        /// UpdateTaskProgress checks this list to refuse further changes to those tasks. It is
        /// replaced by a new list at each offline stage begin and eternal start, and it is null
        /// before the first one, which CurrentStarCount and GetCompletedTasksIndexesList both
        /// handle.
        /// </summary>
        public List<StageTask> CompletedTasks;
        /// <summary>
        /// One TaskProgress per task, in pool order, sometimes with an extra FinishWar in front.
        /// The positions in this list are what GetCompletedTasksIndexesList saves as bytes, so the
        /// order must stay stable for the whole battle.
        /// </summary>
        public List<TaskProgress> StageTasks;

        public UILabel TaskTimerLabel;
        public Transform TaskTimerTransform;
        /// <summary>
        /// These two values are read but never set here. GameController_GameCycleStarted starts the
        /// timer only when the flag is true, and the timer label counts down from TaskTime.
        /// </summary>
        public bool IsStageHasTimeTask;
        public int TaskTime;

        /// <summary>
        /// The timer panel slides from the closed position to the opened position once the cycle
        /// starts. Every code path that hides the panel also puts it back at the closed position.
        /// </summary>
        private Vector3 _taskTimerClosedPosition = new Vector3(-105, -220);
        private Vector3 _taskTimerOpenedPosition = new Vector3(-105, -265);

        /// <summary>
        /// The skill listeners set these flags after failing their task. At cycle end the
        /// without-skill tasks complete only while their flag is still false, and both flags are
        /// cleared at each offline stage begin.
        /// </summary>
        private bool _isAnySkillUsed;
        private bool _isXSkillUsed;

        // Passed time until battle is actually started starts from the Offline/Online Battle menu is opened
        // It will stop actually when battle has begun
        // This is what the matter of this passed time concept: since OnlineSearching
        // menu takes place between Battle menu and actuall battle, it needs to counted
        public int PassedTimeUntilGameCycleStarted;
        /// <summary>
        /// Keeps a second CalculatePassedTime from starting. It is also that coroutine's loop
        /// condition, so clearing it ends the loop after the current one-second wait.
        /// </summary>
        private bool _isPassedTimeCoroutineWorking;

        /// <summary>
        /// Set only when a kill is counted for a KillXEnemiesWithYHero task.
        /// GameController_CharacterDead uses it to drop a repeated death event for the same
        /// behaviour.
        /// </summary>
        private CharacterBehaviour lastDiedCharacterBehaviour = null;

        /// <summary>
        /// Unpaused seconds counted by CalculateBattleTimeCoroutine, reset to 0 at each offline
        /// stage begin. GetBattleTime reads it.
        /// </summary>
        private int _battleTime;
        private bool _isTimeCoroutineWorking;
        /// <summary>
        /// Makes the time task fail only once per battle, even though the timer keeps ticking after
        /// the limit.
        /// </summary>
        private bool _isTaskFailed;

        #endregion

        #region PublicProperties

        public LegendaryTeam LT
        {
            get { return _lt ?? (_lt = LegendaryTeam.Instance); }
        }

        /// <summary>
        /// Each completed task counts as one star, so the count is 0 before any battle has started.
        /// </summary>
        public int CurrentStarCount
        {
            get
            {
                if (CompletedTasks == null)
                    return 0;
                return CompletedTasks.Count;
            }
        }

        #endregion

        #region PublicMethods

        /// <summary>
        /// Whenever the main menu start completes, the selected difficulty is restored from the
        /// last played map mode.
        /// </summary>
        private void Awake()
        {
            LT.Game.StartMainMenuCompleted += StageTask_GameOnStartMainMenuCompleted;
        }

        private void Start()
        {
            LT.Game.BeginStageCompleted += Game_BeginStageCompleted;
            LT.Game.EndStageCompleted += Game_EndStageCompleted;
            LT.GameController.GameCycleEnded += Game_GameCycleEnded;
            LT.GameController.BackToMainMenu += Game_BackToMainMenu;
            LT.MapController.SelectedStageIdSetted += SelectedStageIdSetted;

            LT.Game.StartEternalFightCompleted += Game_StartEternalFightCompleted;
            LT.Game.EndEternalCompleted += Game_EndEternalCompleted;
        }

        /// <summary>
        /// Removes the per-battle listeners that Game_BeginStageCompleted may have attached.
        /// Removing a handler that is not attached has no effect, so this works whatever the
        /// stage's task types were.
        /// </summary>
        public void ClearStageTaskListeners()
        {
            LT.Game.UseSkillCompleted -= SkillCheckForFinishWithoutUsingAnySkill;
            LT.Game.UseSkillCompleted -= SkillCheckForFinishWithoutUsingXSkill;
            LT.GameController.CharacterDead -= GameController_CharacterDead;
            LT.GameController.CharacterDead -= HeroCheckForFinishWithXHero;
            LT.GameController.CharacterDead -= HeroCheckForFinishWithXNumberOfHeroes;
        }

        private void StageTask_GameOnStartMainMenuCompleted()
        {
            LT.MapController.SelectedStageDifficulty = LT.UserData.LastPlayedMapMode;
        }

        /// <summary>
        /// Makes sure the pool for the chosen stage starts with a FinishWar task. Outside offline
        /// mode the eternal id built from the difficulty is used and selectedStageId is ignored.
        /// The insert happens only when no FinishWar exists, so repeated selections add no
        /// duplicates. This changes the shared Stages data, which the later StageTasks build then
        /// reads.
        /// </summary>
        private void SelectedStageIdSetted(int selectedStageId)
        {
            if (LT.GameController.CurrentBattleMode != BattleModes.Offline)
            {
                var stageID = GetEternalStageId();
                if (LegendaryTeam.Instance.Stages[stageID].Tasks.Find(t => t.TaskType == TaskTypes.FinishWar) == null) // Only in eternal challange , there is not starCount task
                {
                    var starTask = new StageTask() { TaskType = TaskTypes.FinishWar }; // Add the starCount task to begining of the task pools!
                    LegendaryTeam.Instance.Stages[stageID].Tasks.Insert(0, starTask);
                }
            }
            else
            {
                // Only in stage mode eternal it will be false.
                if (LegendaryTeam.Instance.Stages[GetStageId(LT.MapController.SelectedStageDifficulty, selectedStageId)].Tasks.Find(t => t.TaskType == TaskTypes.FinishWar) == null)
                {
                    var starTask = new StageTask() { TaskType = TaskTypes.FinishWar }; // Add the starCount task to begining of the task pools!
                    LegendaryTeam.Instance.Stages[GetStageId(LT.MapController.SelectedStageDifficulty, selectedStageId)].Tasks.Insert(0, starTask);
                }
            }
        }

        /// <summary>
        /// Inside this method the CompletedTasks parameter hides the field, but it is not read
        /// here. The saved list comes from the field through GetCompletedTasksIndexesList. Only a
        /// successful offline end is saved.
        /// </summary>
        private void Game_EndStageCompleted(bool isSuccessful, int gold, int drop, Dictionary<int, int> experience, int score, bool isHighscore, int time,
                bool isItemWaiting, List<StageTask> CompletedTasks, SpecialRewardBox rewardBox)
        {
            if (!isSuccessful || LT.GameController.CurrentBattleMode != BattleModes.Offline)
                return;

            // Stops the time task timer so _battleTime stops growing once the stage has ended.
            if (_isTimeCoroutineWorking)
            {
                StopCoroutine("CalculateBattleTimeCoroutine");
                _isTimeCoroutineWorking = false;
            }

            var stageId = GetStageId(LT.MapController.SelectedStageDifficulty, LT.MapController.SelectedStageId25);

            // GetCompletedTasksIndexesList already merges the indexes saved earlier, so replacing
            // an existing entry keeps the old indexes.
            if (!LT.UserData.CompletedStageTaskIndexes.ContainsKey(stageId))
            {
                LT.UserData.CompletedStageTaskIndexes.Add(stageId, GetCompletedTasksIndexesList());
            }
            else
                LT.UserData.CompletedStageTaskIndexes[stageId] = GetCompletedTasksIndexesList().ToList();          
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised only for Completed and Failed, never for InProgress, and after the status has
        /// been written.
        /// </summary>
        public static event Action<StageTask, TaskStatus> TaskCompleted;

        /// <summary>
        /// Raised on every update that UpdateTaskProgress accepts, including InProgress kill
        /// counts.
        /// </summary>
        public static event Action<TaskProgress> TaskProgressIsDone;

        #endregion

        #region PrivateMethods

        private void OnDestroy()
        {
            LT.Game.BeginStageCompleted -= Game_BeginStageCompleted;
            LT.GameController.GameCycleEnded -= Game_GameCycleEnded;
            LT.GameController.BackToMainMenu -= Game_BackToMainMenu;
            LT.Game.StartEternalFightCompleted -= Game_StartEternalFightCompleted;
            LT.Game.EndEternalCompleted -= Game_EndEternalCompleted;
        }

        #region EventHandlers

        /// <summary>
        /// Builds StageTasks for an eternal run from the eternal pool, adding FinishWar at the
        /// front if the pool lacks it. No skill or death listeners are attached here, so only
        /// judgements made at cycle end or run end apply. The stageId parameter is not used; the
        /// pool id comes from the selected difficulty.
        /// </summary>
        private void Game_StartEternalFightCompleted(bool isSuccessful, MapModes difficulty, int stageId)
        {
            if (LT.GameController.CurrentBattleMode != BattleModes.Eternal)
                return;

            StageTasks = new List<TaskProgress>();
            _log.Error("Game_StartEternalFightCompleted");
            var starTask = new StageTask();
            if (LegendaryTeam.Instance.Stages[GetEternalStageId()].Tasks.Find(t => t.TaskType == TaskTypes.FinishWar) == null) // Only in eternal challange , there is not starCount task
            {
                starTask.TaskType = TaskTypes.FinishWar; // Add the starCount task to begining of the task pools!
                LegendaryTeam.Instance.Stages[GetEternalStageId()].Tasks.Insert(0, starTask);
            }
            foreach (StageTask stageTask in LegendaryTeam.Instance.Stages[GetEternalStageId()].Tasks)
            {
                StageTasks.Add(new TaskProgress(stageTask));
            }

            CompletedTasks = new List<StageTask>();
        }

        /// <summary>
        /// Judges the eternal tasks when the run ends. FinishWar is always completed. ReachWaveX
        /// compares its Value with the current wave: with Value 10, wave 12 completes the task and
        /// wave 9 fails it. Tasks already completed at cycle end are left unchanged by the guard in
        /// UpdateTaskProgress.
        /// </summary>
        private void Game_EndEternalCompleted(SpecialRewardBox rewardBox, Dictionary<int, int> experience, int score,
            bool isHighscore, int time, bool isItemWaiting)
        {
            if (LT.GameController.CurrentBattleMode != BattleModes.Eternal)
                return;

            foreach (TaskProgress taskProgress in StageTasks)
            {
                switch (taskProgress.Task.TaskType)
                {
                    case TaskTypes.FinishWar:
                        {
                            UpdateTaskProgress(taskProgress, TaskStatus.Completed);
                            break;
                        }
                    case TaskTypes.ReachWaveX:
                        {
                            UpdateTaskProgress(taskProgress,
                                               taskProgress.Task.Value <= LT.GameController.CurrentWaveNumber ? TaskStatus.Completed : TaskStatus.Failed);
                            break;
                        }
                }
            }
            // In Eternal mode the merged index list is saved after every run.
            if (!LT.UserData.CompletedStageTaskIndexes.ContainsKey(GetEternalStageId()))
            {
                LT.UserData.CompletedStageTaskIndexes.Add(GetEternalStageId(), GetCompletedTasksIndexesList());
            }
            else
                LT.UserData.CompletedStageTaskIndexes[GetEternalStageId()] = GetCompletedTasksIndexesList().ToList();
        }

        /// <summary>
        /// Resets all per-battle state for an offline stage and builds StageTasks from the pool for
        /// this difficulty and stage. Listeners are attached only for the task types found in the
        /// pool.
        /// </summary>
        private void Game_BeginStageCompleted(bool isSuccessful, MapModes difficulty, int stageId)
        {
            if (LT.GameController.CurrentBattleMode != BattleModes.Offline)
                return;

            if (isSuccessful)
            {
                // Counting of the time before the battle starts begins here.
                // GameController_GameCycleStarted stops it.
                PassedTimeUntilGameCycleStarted = 0;
                if (!_isPassedTimeCoroutineWorking)
                {
                    _isPassedTimeCoroutineWorking = true;
                    StartCoroutine("CalculatePassedTime");
                }

                // Stops a timer that may still be running from an earlier battle before the
                // counters are reset.
                if (_isTimeCoroutineWorking)
                {
                    _isTimeCoroutineWorking = false;
                    StopCoroutine("CalculateBattleTimeCoroutine");
                }

                TaskTimerTransform.gameObject.SetActive(false);
                TaskTimerTransform.localPosition = _taskTimerClosedPosition;

                _battleTime = 0;
                _isAnySkillUsed = false;
                _isXSkillUsed = false;
                _isTaskFailed = false;

                // A one-shot subscription: the handler removes itself the first time it runs.
                LT.GameController.GameCycleStarted += GameController_GameCycleStarted;
                StageTasks = new List<TaskProgress>();

                // Index 0 of a saved stage list is the FinishWar task inserted at the front of the
                // pool. If it was never earned and the pool has no FinishWar, an extra FinishWar
                // entry goes in ahead of the pool's own tasks, which shifts every later index in
                // StageTasks by one.
                if (LT.UserData.CompletedStageTaskIndexes.ContainsKey(GetStageId(difficulty, stageId)) && !LT.UserData.CompletedStageTaskIndexes[GetStageId(difficulty, stageId)].Contains(0)
                    && LegendaryTeam.Instance.Stages[GetStageId(difficulty, stageId)].Tasks.Find(t => t.TaskType == TaskTypes.FinishWar) == null)
                    StageTasks.Add(new TaskProgress(new StageTask()
                    { TaskType = TaskTypes.FinishWar })); // If there is no successful starTask , then add it
                byte index = 0;

                // The pool is found through GetStageId(difficulty, stageId), and the saved-index
                // check above uses the same id.
                foreach (StageTask stageTask in LegendaryTeam.Instance.Stages[GetStageId(difficulty, stageId)].Tasks)
                {
                    StageTasks.Add(new TaskProgress(stageTask));
                    // Each listener added here is removed at cycle end by the case for the same
                    // task type, or by ClearStageTaskListeners when returning to the main menu.
                    switch (stageTask.TaskType)
                    {

                        case TaskTypes.FinishWithoutUsingAnySkill:
                            {
                                LT.Game.UseSkillCompleted += SkillCheckForFinishWithoutUsingAnySkill;
                                break;
                            }
                        case TaskTypes.FinishWithoutUsingXSkill:
                            {
                                LT.Game.UseSkillCompleted += SkillCheckForFinishWithoutUsingXSkill;
                                break;
                            }
                        case TaskTypes.KillXEnemiesWithYHero:
                            {
                                LT.GameController.CharacterDead += GameController_CharacterDead;
                                break;
                            }
                        case TaskTypes.FinishWithXHero:
                            {
                                LT.GameController.CharacterDead += HeroCheckForFinishWithXHero;
                                break;
                            }
                        case TaskTypes.FinishWithXNumberOfHeroes:
                            {
                                LT.GameController.CharacterDead += HeroCheckForFinishWithXNumberOfHeroes;
                                break;
                            }
                    }
                    index++;
                }

                // Cleared only after StageTasks has been rebuilt, so stars from the previous
                // battle cannot match the new list.
                CompletedTasks = new List<StageTask>();
               
            }
        }

        /// <summary>
        /// Runs once when the battle actually starts. It stops the pre-battle counter, shows and
        /// starts the timer if the stage has a time task, and fails party tasks that the chosen
        /// party can never meet.
        /// </summary>
        private void GameController_GameCycleStarted(bool isSuccess, List<CharacterBehaviour> arg2)
        {
            LT.GameController.GameCycleStarted -= GameController_GameCycleStarted;
            if (isSuccess)
            {
                // StopCoroutine with a string stops only coroutines started with the same string,
                // which is why CalculatePassedTime is started by name.
                StopCoroutine("CalculatePassedTime");
                _isPassedTimeCoroutineWorking = false;
                if (IsStageHasTimeTask)
                {
                    TaskTimerLabel.color = Color.black;
                    TaskTimerTransform.gameObject.SetActive(true);
                    // The panel is made visible at once, and it slides open after half a second.
                    LT.DoAfterGivenTime(0.5f, () =>
                    {
                        PanAnimation.MoveLocal(TaskTimerTransform.gameObject, TaskTimerTransform.localPosition, _taskTimerOpenedPosition, 2f, 0.5f,
                                               LeanTweenType.easeOutExpo, 0f, ScreenOperationsAfterAnimate.Open);
                    });
                    _isTimeCoroutineWorking = true;
                    StartCoroutine("CalculateBattleTimeCoroutine");
                }

                // Find returns only the first task of each type, so only that one is checked here.
                var finishWithXheroTask = StageTasks.Find(t => t.Task.TaskType == TaskTypes.FinishWithXHero);
                var finishWithXnumberOfHeroes = StageTasks.Find(t => t.Task.TaskType == TaskTypes.FinishWithXNumberOfHeroes);
                var killXenemiesWithYheroTask = StageTasks.Find(t => t.Task.TaskType == TaskTypes.KillXEnemiesWithYHero);

                if (finishWithXheroTask != null)
                {
                    // Here Value is an index into LT.Characters. The task fails if no hero in the
                    // party has that character's CharacterId.
                    if(LT.HeroesOnParty.Find(h => h.CharacterId == LT.Characters[finishWithXheroTask.Task.Value].CharacterId) == null)
                        UpdateTaskProgress(finishWithXheroTask, TaskStatus.Failed);
                }

                if(finishWithXnumberOfHeroes != null)
                {
                    // With Value 4 and a party of 3, the task fails as the battle starts.
                    if (LT.HeroesOnParty.Count < finishWithXnumberOfHeroes.Task.Value)
                        UpdateTaskProgress(finishWithXnumberOfHeroes, TaskStatus.Failed);
                }

                if (killXenemiesWithYheroTask != null)
                {
                    // The cast requires the pool entry to be a KillXEnemiesWithYHeroTask. The task
                    // fails if no party hero has the task's Hero type.
                    var killXenemiesWithYheroTaskToKillXEnemiesWithYHeroTask = (KillXEnemiesWithYHeroTask)killXenemiesWithYheroTask.Task;
                    if (LT.HeroesOnParty.Find(h => h.Character.CharacterType == killXenemiesWithYheroTaskToKillXEnemiesWithYHeroTask.Hero) == null)
                        UpdateTaskProgress(killXenemiesWithYheroTask, TaskStatus.Failed);
                }
            }
        }

        /// <summary>
        /// Adds one to PassedTimeUntilGameCycleStarted each second until the flag is cleared. The
        /// count is not paused.
        /// </summary>
        public IEnumerator CalculatePassedTime()
        {
            while (_isPassedTimeCoroutineWorking)
            {
                yield return new WaitForSeconds(1);
                PassedTimeUntilGameCycleStarted++;
            }
            
        }

        private void GameController_CharacterDead(CharacterBehaviour currentDiedCharacterBehaviour)
        {
            // the reason the event handler can come twice is about death event.
            if (currentDiedCharacterBehaviour == null || (lastDiedCharacterBehaviour != null && lastDiedCharacterBehaviour == currentDiedCharacterBehaviour)) // If same char died twichce in row by chance , ignore 2 one
                return;

            // Each KillXEnemiesWithYHero task in the list is handled separately for the same
            // death.
            foreach (TaskProgress taskProgress in StageTasks)
            {
                if (taskProgress.Task.TaskType != TaskTypes.KillXEnemiesWithYHero)
                    continue;
                var task = (KillXEnemiesWithYHeroTask) taskProgress.Task;
                CharacterBehaviour heroInStage = null;
                // The death of the task's own hero fails the task. Only Completed tasks are
                // locked, though, so a later counted kill can write a new status.
                if (currentDiedCharacterBehaviour.Character.CharacterType == task.Hero)
                {
                    UpdateTaskProgress(taskProgress, TaskStatus.Failed);
                }

                // If several behaviours on screen have the hero's type, the last one found is
                // used.
                foreach (CharacterBehaviour characterBehaviour in LT.GameController.CharactersOnScreen)
                {
                    if (characterBehaviour.Character.CharacterType == task.Hero)
                    {
                        heroInStage = characterBehaviour;
                    }
                }
                if (heroInStage == null)
                    continue;
                // A kill counts only when the dead character's DamageDealer is that hero's
                // behaviour.
                if (heroInStage != currentDiedCharacterBehaviour.DamageDealer)
                    continue;
                lastDiedCharacterBehaviour = currentDiedCharacterBehaviour;
                // With Value 5 and Progress 4, the new progress is 5 and the task completes. With
                // Progress 2, the new progress is 3 and the task stays InProgress.
                UpdateTaskProgress(taskProgress,
                                   (taskProgress.Task.Value <= taskProgress.Progress + 1 ? TaskStatus.Completed : TaskStatus.InProgress), taskProgress.Progress + 1);
            }
        }

        /// <summary>
        /// Fails the hero-count task as soon as the number of characters on screen equals Value
        /// minus one. For example, with Value 3 the task fails when the count is 2. Deaths of
        /// CharacterTypes 9 are not checked.
        /// </summary>
        private void HeroCheckForFinishWithXNumberOfHeroes(CharacterBehaviour diedCharacter)
        {
            if (diedCharacter.Character.CharacterType == (CharacterTypes)9)
                return;

            TaskProgress taskProgress = GetTaskProgress(TaskTypes.FinishWithXNumberOfHeroes);
            if(LT.GameController.CharactersOnScreen.Count == taskProgress.Task.Value - 1)
                UpdateTaskProgress(taskProgress, TaskStatus.Failed);
        }

        /// <summary>
        /// Here Value is read as a CharacterTypes number through a byte cast. The task fails as
        /// soon as a character of that type dies.
        /// </summary>
        private void HeroCheckForFinishWithXHero(CharacterBehaviour diedCharacter)
        {
            TaskProgress taskProgress = GetTaskProgress(TaskTypes.FinishWithXHero);
            if ((int)diedCharacter.Character.CharacterType == (byte)taskProgress.Task.Value)
            {
                UpdateTaskProgress(taskProgress, TaskStatus.Failed);
            }
        }

        /// <summary>
        /// Any successful skill use fails the task. The handler then sets the flag and detaches
        /// itself, so it acts only once per battle.
        /// </summary>
        private void SkillCheckForFinishWithoutUsingAnySkill(bool isSuccessful, CharacterTypes character, int skillId)
        {
            if (!isSuccessful)
                return;

            TaskProgress targetTaskProgress = GetTaskProgress(TaskTypes.FinishWithoutUsingAnySkill);
            UpdateTaskProgress(targetTaskProgress, TaskStatus.Failed);
            _isAnySkillUsed = true;
            LT.Game.UseSkillCompleted -= SkillCheckForFinishWithoutUsingAnySkill;
        }

        /// <summary>
        /// Only a skill whose id equals a task's Value is matched. Other skills return early and
        /// leave the listener attached.
        /// </summary>
        private void SkillCheckForFinishWithoutUsingXSkill(bool isSuccessful, CharacterTypes character, int skillId)
        {
            if (!isSuccessful)
                return;

            TaskProgress targetTaskProgress = GetTaskProgress(TaskTypes.FinishWithoutUsingXSkill, skillId);
            if (targetTaskProgress == null)
                return;
            UpdateTaskProgress(targetTaskProgress, TaskStatus.Failed);
            _isXSkillUsed = true;
            LT.Game.UseSkillCompleted -= SkillCheckForFinishWithoutUsingXSkill;
        }

        /// <summary>
        /// Judges the tasks that are decided when the battle ends, and detaches the per-task
        /// listeners. It hides the timer panel in both offline and eternal mode.
        /// </summary>
        private void Game_GameCycleEnded(bool isVictory)
        {
            if (LT.GameController.CurrentBattleMode != BattleModes.Offline && LT.GameController.CurrentBattleMode != BattleModes.Eternal)
                return;

            TaskTimerTransform.gameObject.SetActive(false);
            TaskTimerTransform.localPosition = _taskTimerClosedPosition;

            foreach (TaskProgress taskProgress in StageTasks)
            {
                switch (taskProgress.Task.TaskType)
                {
                    case TaskTypes.FinishWar:
                        {
                            // In Eternal mode FinishWar completes whether or not the cycle was a
                            // victory.
                            if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
                            {
                                UpdateTaskProgress(taskProgress, TaskStatus.Completed);
                                break;
                            }
                            UpdateTaskProgress(taskProgress, isVictory ? TaskStatus.Completed : TaskStatus.Failed);
                            break;
                        }

                    case TaskTypes.FinishWarInXSeconds:
                        {
                            // Reaching the limit counts as failing. With Value 60, a battle time
                            // of 45 completes the task with progress 45, and a battle time of 60
                            // fails it.
                            UpdateTaskProgress(taskProgress, taskProgress.Task.Value <= GetBattleTime() ? TaskStatus.Failed : TaskStatus.Completed, GetBattleTime());
                            break;
                        }

                    case TaskTypes.FinishWithXHero:
                        {
                            LT.GameController.CharacterDead -= HeroCheckForFinishWithXHero;
                            bool isHeroOnStage = false;
                            // Completes when any character on screen at the end has the type
                            // stored in Value.
                            foreach (var item in LT.GameController.CharactersOnScreen)
                            {
                                if ((int)item.Character.CharacterType == (byte)taskProgress.Task.Value)
                                {
                                    isHeroOnStage = true;
                                    break;
                                }
                            }
                            UpdateTaskProgress(taskProgress, isHeroOnStage ? TaskStatus.Completed : TaskStatus.Failed);
                            break;
                        }

                    case TaskTypes.FinishWithXNumberOfHeroes:
                        {
                            LT.GameController.CharacterDead -= HeroCheckForFinishWithXNumberOfHeroes;
                            // With Value 3 and 4 characters on screen, the task completes with
                            // progress 4.
                            UpdateTaskProgress(taskProgress,
                                               taskProgress.Task.Value <= Mathf.RoundToInt(LT.GameController.CharactersOnScreen.Count)
                                                    ? TaskStatus.Completed
                                                    : TaskStatus.Failed, Mathf.RoundToInt(LT.GameController.CharactersOnScreen.Count));
                            break;
                        }

                    case TaskTypes.FinishWithoutXHero:
                        {
                            // The reverse check: completes only when no character on screen has
                            // the type in Value.
                            bool isHeroOnStage = true;
                            foreach (var item in LT.GameController.CharactersOnScreen)
                            {
                                if ((int)item.Character.CharacterType == (byte)taskProgress.Task.Value)
                                {
                                    isHeroOnStage = false;
                                    break;
                                }
                            }
                            UpdateTaskProgress(taskProgress, isHeroOnStage ? TaskStatus.Completed : TaskStatus.Failed);
                            break;
                        }

                    case TaskTypes.ReachWaveX:
                        {
                            // Offline stages do not judge ReachWaveX here.
                            if (LT.GameController.CurrentBattleMode != BattleModes.Eternal)
                                break;
                            UpdateTaskProgress(taskProgress, taskProgress.Task.Value <= LT.GameController.CurrentWaveNumber ? TaskStatus.Completed : TaskStatus.Failed);
                            break;
                        }

                    // Kill tasks are completed during the battle by GameController_CharacterDead,
                    // so only the listener is removed here.
                    case TaskTypes.KillXEnemiesWithYHero:
                        {
                            LT.GameController.CharacterDead -= GameController_CharacterDead;
                            break;
                        }

                    // A used skill has already failed the task through its listener, so completion
                    // is written only while the flag is false.
                    case TaskTypes.FinishWithoutUsingXSkill:
                        {
                            LT.Game.UseSkillCompleted -= SkillCheckForFinishWithoutUsingXSkill;
                            if (!_isXSkillUsed)
                                UpdateTaskProgress(taskProgress, TaskStatus.Completed);
                            break;
                        }

                    case TaskTypes.FinishWithoutUsingAnySkill:
                        {
                            LT.Game.UseSkillCompleted -= SkillCheckForFinishWithoutUsingAnySkill;
                            if (!_isAnySkillUsed)
                                UpdateTaskProgress(taskProgress, TaskStatus.Completed);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Clearing both flags first ends the coroutine loops, and the StopCoroutine calls end them
        /// at once. The per-battle listeners are also removed here.
        /// </summary>
        private void Game_BackToMainMenu()
        {
            _isTimeCoroutineWorking = false;
            _isPassedTimeCoroutineWorking = false;
            TaskTimerTransform.localPosition = _taskTimerClosedPosition;
            TaskTimerTransform.gameObject.SetActive(false);
            StopCoroutine("CalculateBattleTimeCoroutine");
            StopCoroutine("CalculatePassedTime");
            PassedTimeUntilGameCycleStarted = 0;
            ClearStageTaskListeners();
        }

        /// <summary>
        /// Does the same resets as Game_BackToMainMenu except that the per-battle listeners are
        /// kept.
        /// </summary>
        public void Game_GameRestarted()
        {
            _isTimeCoroutineWorking = false;
            _isPassedTimeCoroutineWorking = false;
            TaskTimerTransform.localPosition = _taskTimerClosedPosition;
            TaskTimerTransform.gameObject.SetActive(false);
            StopCoroutine("CalculateBattleTimeCoroutine");
            StopCoroutine("CalculatePassedTime");
            PassedTimeUntilGameCycleStarted = 0;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns the first task of the given type, or null if there is none. A value of -1
        /// matches any Value. Otherwise only a task whose Value equals value matches; for example,
        /// skill id 7 matches only a FinishWithoutUsingXSkill task whose Value is 7.
        /// </summary>
        private TaskProgress GetTaskProgress(TaskTypes taskType, int value = -1)
        {
            TaskProgress taskProgress = null;
            foreach (TaskProgress item in StageTasks)
            {
                if (item.Task.TaskType == taskType)
                {
                    if (value != -1 && item.Task.Value != value)
                        continue;
                    taskProgress = item;
                    break;
                }
            }
            return taskProgress;
        }

        /// <summary>
        /// Matches the StageTask by reference. It logs an error and returns null when the task is
        /// missing.
        /// </summary>
        private TaskProgress GetTaskProgress(StageTask task)
        {
            TaskProgress taskProgress = null;
            foreach (TaskProgress item in StageTasks)
            {
                if (item.Task == task)
                {
                    taskProgress = item;
                    break;
                }
            }
            if (taskProgress == null)
                _log.Error("Task could NOT be found. Task: " + task.TaskType);
            return taskProgress;
        }

        /// <summary>
        /// Calls that leave out progressValue reset Progress to 0.
        /// </summary>
        private void UpdateTaskProgress(TaskProgress taskProgress, TaskStatus status, int progressValue = 0)
        {
            // Only tasks that were completed are locked; a Failed task can still be overwritten by
            // a later call.
            if (CompletedTasks.Contains(taskProgress.Task))
            {
                _log.Write("Task is already completed. Task: " + taskProgress.Task.TaskType);
                return;
            }

            taskProgress.Status = status;
            taskProgress.Progress = progressValue;

            if (TaskProgressIsDone != null)
                TaskProgressIsDone(taskProgress);

            _log.Write("Task Progress \tTask Type: " + taskProgress.Task.TaskType + ", Value: " + taskProgress.Progress + "/" + taskProgress.Task.Value +
                       ", Status: " + taskProgress.Status);

            // The task is added to CompletedTasks before TaskCompleted fires, so handlers that
            // read CurrentStarCount already see the new star.
            if (status == TaskStatus.Completed)
            {
                CompletedTasks.Add(taskProgress.Task);
                if (TaskCompleted != null)
                    TaskCompleted(taskProgress.Task, TaskStatus.Completed);
                _log.Write("COMPLETED Task Progress \tTask Type: " + taskProgress.Task.TaskType + ", Value: " + taskProgress.Progress + "/" + taskProgress.Task.Value + ", Status: " + taskProgress.Status);
            }
            else if (status == TaskStatus.Failed)
            {
                if (TaskCompleted != null)
                    TaskCompleted(taskProgress.Task, TaskStatus.Failed);
            }
        }


        #endregion

        /// <summary>
        /// Turns a difficulty and a stage position into a Stages key. For example, difficulty 2 and
        /// stage 3 give 2*25-25+3 = 28, and difficulty 1 and stage 1 give 1.
        /// </summary>
        public int GetStageId(MapModes difficulty , int stageId)
        {
            return (int)difficulty * 25 - 25 + stageId;
        }

        /// <summary>
        /// The eternal key depends only on the selected difficulty: difficulty 1 gives 100 and
        /// difficulty 2 gives 101.
        /// </summary>
        public int GetEternalStageId()
        {
            return 100 + ((int) LT.MapController.SelectedStageDifficulty - 1);
        }

        /// <summary>
        /// Takes the StageTasks position of each completed task as a byte, then appends the saved
        /// indexes for the same stage that are not already present. For example, new positions [0,
        /// 2] and saved [0, 1] give [0, 2, 1]. The key is chosen by battle mode so that it matches
        /// the key the callers save under.
        /// </summary>
        public List<byte> GetCompletedTasksIndexesList()
        {
            var result = new List<byte>();
            if(CompletedTasks == null)
                return result;

            foreach (var completedTask in CompletedTasks)
            {
                result.Add((byte) StageTasks.IndexOf(StageTasks.Find(task => task.Task == completedTask)));
            }
            int stageId = 0;
            if (LT.Game.CurrentBattleMode != BattleModes.Eternal)
                stageId = GetStageId(LT.MapController.SelectedStageDifficulty,LT.MapController.SelectedStageId25);
            else
                stageId = GetEternalStageId();

            if (LT.UserData.CompletedStageTaskIndexes.ContainsKey(stageId))
            {
                var tempIndexes = LT.UserData.CompletedStageTaskIndexes[stageId].ToList();
                foreach (var tempIndex in tempIndexes)
                {
                    if(!result.Contains(tempIndex))
                        result.Add(tempIndex);
                }
            }
            return result;
        }

        /// <summary>
        /// Outside Eternal mode stageID is a position within the selected difficulty. In Eternal
        /// mode it is used directly as a Stages key, such as one from GetEternalStageId.
        /// </summary>
        public List<StageTask> GetStageTasks(int stageID)
        {
            if (LT.GameController.CurrentBattleMode != BattleModes.Eternal)
                return LegendaryTeam.Instance.Stages[GetStageId(LT.MapController.SelectedStageDifficulty, stageID)].Tasks;
            return LegendaryTeam.Instance.Stages[stageID].Tasks;
        }

        /// <summary>
        /// Does nothing once MapProgress is loaded. Otherwise it sends a GetMapRewardsList request
        /// whose reply comes back through GetMapRewardsResponse.
        /// </summary>
        public void GetMapRewardsRequest()
        {
            if (LT.LevelSelectionController.MapProgress != null)
                return;
            PhotonGameClient.OperationResponseReceived += GetMapRewardsResponse;
            PhotonGameClient.Instance.SendOperationRequest(OperationCode.GetMapRewardsList, null);
        }

        /// <summary>
        /// The handler receives every operation response, so it filters on the operation code
        /// first.
        /// </summary>
        private void GetMapRewardsResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
        {
            if (operationCode != OperationCode.GetMapRewardsList)
                return;
            _log.Error("GetMapRewardsResponse -> OperationResponse: " + (ErrorCode)operationResponse.ReturnCode);
            if (isSuccess)
            {
                // On success the MapProgress parameter bytes are read through a ByteStream into a
                // MapProgress, which is stored on the level selection controller.
                var mapProgressBytes = (byte[])operationResponse.Parameters[(byte)ParameterCode.MapProgress];
                ByteStream mapProgressStream = new ByteStream(mapProgressBytes);
                MapProgress mapProgress = new MapProgress(mapProgressStream);
                LT.LevelSelectionController.MapProgress = mapProgress;
            }
        }

        /// <summary>
        /// The label counts down from TaskTime while _battleTime counts up. Seconds that end during
        /// a pause are skipped for both. For example, with TaskTime 30 the 31st unpaused second
        /// fails the time task once and turns the label red. The loop keeps counting until it is
        /// stopped, so GetBattleTime covers the whole battle.
        /// </summary>
        private IEnumerator CalculateBattleTimeCoroutine()
        {
            int tempTime = TaskTime;
            TaskTimerLabel.text = LegendaryTeamUtils.GetTimeString(tempTime);
            while (_isTimeCoroutineWorking)
            {
                yield return new WaitForSeconds(1);
                if (LT.GameController.GameIsPaused)
                    continue;
                _battleTime++;
                tempTime--;
                TaskTimerLabel.text = LegendaryTeamUtils.GetTimeString(tempTime);
                if (_battleTime <= TaskTime)
                    continue;
                if (_isTaskFailed)
                    continue;
                _isTaskFailed = true;
                var targetTaskProgress = GetTaskProgress(TaskTypes.FinishWarInXSeconds);
                UpdateTaskProgress(targetTaskProgress, TaskStatus.Failed);
                TaskTimerLabel.color = Color.red;
            }
        }

        private int GetBattleTime()
        {
            // Paused ticks were already skipped above, so the counted time is returned as it is.
            return _battleTime;
        }

        /// <summary>
        /// The meaning of Value depends on the type: seconds, a hero count, an index into
        /// Characters, a key into SkillInfos, a wave number, or a kill count. Unspecified and
        /// unknown types give an empty string.
        /// </summary>
        public string GetTaskText(StageTask stageTask)
        {
            var taskTypeValue = stageTask.Value;

            switch (stageTask.TaskType)
            {
                case TaskTypes.Unspecified:
                    return string.Empty;
                case TaskTypes.FinishWar:
                    return string.Format(Loc.StageTask_FinishWar);
                case TaskTypes.FinishWarInXSeconds:
                    return string.Format(Loc.StageTask_FinishWarInXSeconds, LegendaryTeamUtils.GetShortTimeWithShortString(TimeSpan.FromSeconds(taskTypeValue)));
                case TaskTypes.FinishWithXNumberOfHeroes:
                    return string.Format(Loc.StageTask_FinishWithXNumberOfHeroes, taskTypeValue);
                case TaskTypes.FinishWithXHero:
                    return string.Format(Loc.StageTask_FinishWithXHero, Loc.Get(String.Format("Common_{0}", LegendaryTeam.Instance.Characters[taskTypeValue].Character.Name)));
                case TaskTypes.FinishWithoutXHero:
                    return string.Format(Loc.StageTask_FinishWithoutXHero, Loc.Get(String.Format("Common_{0}", LegendaryTeam.Instance.Characters[taskTypeValue].Character.Name)));
                case TaskTypes.FinishWithoutUsingAnySkill:
                    return string.Format(Loc.StageTask_FinishWithoutUsingAnySkill);
                case TaskTypes.FinishWithoutUsingXSkill:
                    {
                        SkillInfo skillInfo = LegendaryTeam.Instance.SkillInfos[taskTypeValue];
                        return string.Format(Loc.StageTask_FinishWithoutUsingXSkill, Loc.Get(skillInfo.SkillName));
                    }
                case TaskTypes.ReachWaveX:
                    return string.Format(Loc.StageTask_ReachWaveX, taskTypeValue);
                case TaskTypes.KillXEnemiesWithYHero:
                    {
                        // The hero name key is built from the task's Hero value, not from Value.
                        KillXEnemiesWithYHeroTask killXEnemiesWithYHeroTask = (KillXEnemiesWithYHeroTask)stageTask;
                        return string.Format(Loc.StageTask_KillXEnemiesWithYHero, taskTypeValue, Loc.Get(String.Format("Common_{0}", killXEnemiesWithYHeroTask.Hero)));
                    }
                default:
                    return string.Empty;
            }
        }

        #endregion

        #region Classes

        /// <summary>
        /// Per-battle state wrapped around a StageTask from the shared pool. The task is compared
        /// by reference in GetTaskProgress(StageTask) and in CompletedTasks.
        /// </summary>
        public class TaskProgress
        {
            public StageTask Task;
            public TaskStatus Status;
            public int Progress;

            public TaskProgress(StageTask task)
            {
                Task = task;
                Status = TaskStatus.InProgress;
                Progress = 0;
            }


        }

        public enum TaskStatus
        {
            Completed,
            Failed,
            InProgress
        }

        #endregion
    }
}

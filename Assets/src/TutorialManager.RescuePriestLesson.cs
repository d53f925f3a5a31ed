/*
 * Runs the rescue-a-priest tutorial lesson as a sequence of numbered step points.
 * ProcessTutorial_RescuePriest switches on CurrentTutorialStepPoint and sets up each step's
 * instructions, battle state, drag hints and event subscriptions. The event handlers below react
 * to game, window, purchase and account events. Most of them unsubscribe themselves and call
 * ProceedToNextStep, so each step waits for exactly the event it armed. Fields such as _enemy,
 * _rescuePriestTargetVector, centeredCharacterType and _isHeroRecruitCompleted carry state from
 * the step that sets them to the handlers and later steps that read them.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using UnityEngine;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData;

/// <summary>
/// TutorialManager Class
/// </summary>
public partial class TutorialManager : MonoBehaviour
{
    #region Rescue A Priest

    #region Events

    /// <summary>
    /// Acts only when the consul character information window closes; any other window leaves this
    /// handler subscribed. If the recruit purchase has not succeeded yet, it marks the centered
    /// consul item again, re-enables scrolling, drops the purchase listener and waits for the child
    /// window to open again.
    /// </summary>
    private void RecruitAHero_ChildWindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
            return;

        WindowController.WindowClosed -= RecruitAHero_ChildWindowClosed;

        if (!_isHeroRecruitCompleted)
        {
            StopMarking();
            MarkToClickObject(LT.ConsulController.CenteredItem.transform, MarkerPosition.TopToBottom, Vector3.up * 0.2f, 0.2f, 0.4f);
            LT.ConsulController.ScrollView.enabled = true;
            // The purchase listener is removed so it stays detached while the information window
            // is closed.
            LT.Game.PurchaseHeroCompleted -= PurchaseHeroRecruitCompleted;
            WindowController.WindowOpened += RecruitAHero_ChildWindowOpened;
        }
    }

    /// <summary>
    /// Ignores notifications whose centered character type equals the one already recorded, so only
    /// a real change of character advances. On a change it unsubscribes, stores the new type in
    /// centeredCharacterType and advances once.
    /// </summary>
    private void RecruitAHero_CenteredSliderMenuItemChanged(Transform item)
    {
        if (centeredCharacterType == item.GetComponentInChildren<CharacterBehaviour>().Character.CharacterType)
            return;

        LT.ConsulController.CenteredMenuItemHasChanged -= RecruitAHero_CenteredSliderMenuItemChanged;
        centeredCharacterType = item.GetComponentInChildren<CharacterBehaviour>().Character.CharacterType;
        ProceedToNextStep();
    }

    /// <summary>
    /// StopMarking runs on every main window change, including ones that do not go to the Consul
    /// window. Only reaching Consul unsubscribes this handler and advances.
    /// </summary>
    private void RecruitAHero_MainWindowChanged(LegendaryTeamWindows window)
    {
        StopMarking();

        if (window != LegendaryTeamWindows.Consul)
            return;

        LT.MainWindowChanged -= RecruitAHero_MainWindowChanged;
        ProceedToNextStep();
    }

    /// <summary>
    /// A failed purchase keeps this handler subscribed so another attempt still counts. A success
    /// sets _isHeroRecruitCompleted, which stops RecruitAHero_ChildWindowClosed from arming the
    /// window flow again.
    /// </summary>
    private void PurchaseHeroRecruitCompleted(bool isSuccessful, int heroId)
    {
        if (isSuccessful)
        {
            LT.Game.PurchaseHeroCompleted -= PurchaseHeroRecruitCompleted;
            _isHeroRecruitCompleted = true;
            ProceedToNextStep();
        }
    }

    #endregion

    /// <summary>
    /// Processes Tutorial Steps
    /// </summary>
    private void ProcessTutorial_RescuePriest()
    {
        // Each case prepares one step point, and a point outside 0 to 21 does nothing. Cases that
        // wait on the player or the game subscribe a handler that later calls ProceedToNextStep.
        // Cases that only show an instruction subscribe nothing here.
        switch (CurrentTutorialStepPoint)
        {
            case 0:
                {
                    // The skip button is shown during the two opening instruction steps and is
                    // hidden from step 2 onward.
                    SkipButtonTransform.gameObject.SetActive(true);
                    TutorialInstructions.Initialize(Loc.Tutorial_GiveFirstInformation_2, TutorialInstructionInstructors.OldMan);
                    break;
                }
            case 1:
                {
                    SkipButtonTransform.gameObject.SetActive(true);
                    TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_1, TutorialInstructionInstructors.OldMan);
                    break;
                }
            case 2:
                {
                    TutorialInstructions.DisableTutorialText();
                    SkipButtonTransform.gameObject.SetActive(false);
                    EnteringFightTransform.gameObject.SetActive(true);
                    // ForcedWindow stays Disabled while the entering-fight panel is shown. Step 3
                    // sets it back to None before loading the stage.
                    LT.ForcedWindow = LegendaryTeamWindows.Disabled;
                    break;
                }
            case 3:
                {
                    TutorialInstructions.RemoveFromScene();
                    TutorialInstructions.EnableTutorialText();
                    SkipButtonTransform.gameObject.SetActive(false);
                    EnteringFightTransform.gameObject.SetActive(false);
                    // Sets up an offline battle on stage 1 in the first difficulty mode, with the
                    // player as the first team, before loading that stage's asset packages.
                    LT.Game.CurrentBattleMode = BattleModes.Offline;

                    LT.MapController.SelectedStageDifficulty = MapModes.Mode1;
                    // Stage id 1 is also used as the index into LT.Stages, and steps 7 and 15 pass
                    // it to GetEnemy.
                    LT.MapController.SelectedStageId25 = 1;

                    LT.GameController.AmIFirstTeam = true;
                    LT.ForcedWindow = LegendaryTeamWindows.None;
                    LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small);

                    // The handler is subscribed before the load starts, so a completion raised
                    // during LoadRequiredStagePackages is still caught. The handler then opens the
                    // game window.
                    LT.AssetBundleController.AssetsAreLoaded += AssetBundleController_AssetsAreLoaded;
                    LT.AssetBundleController.LoadRequiredStagePackages(LT.Stages[LT.MapController.SelectedStageId25]);
                    break;
                }
            case 4:
                {
                    // Cursor input and skill buttons stay off while this instruction is shown.
                    // Step 5 turns cursor input back on.
                    LT.GameController.IsCursorEventsEnabled = false;
                    LT.GameController.SkillButtonsEnabled = false;

                    TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_2, TutorialInstructionInstructors.OldMan);

                    // The null check means RescuePriestStarted is raised only when something has
                    // subscribed to it.
                    if (RescuePriestStarted != null)
                    {
                        RescuePriestStarted();
                    }

                    break;
                }
            case 5:
                {
                    TutorialInstructions.RemoveFromScene();
                    LT.GameController.IsCursorEventsEnabled = true;
                    LT.GameController.MoveBegin += RescuePriest_MoveBegin;
                    Vector3 characterPosition = LT.Characters[1].CharacterTransform.position;
                    var leftEdgeLocation = LT.GameController.LeftBorderTransform.transform.position.x;
                    var distX = leftEdgeLocation + 1f;
                    // The target sits one unit right of the left border and 0.1 below character 1,
                    // at z -1.4. For example, a left border at x -5 and a character at (2, -1)
                    // give a target of (-4, -1.1, -1.4). RescuePriest_MoveCompleted accepts a move
                    // that ends within 0.2 of this point.
                    _rescuePriestTargetVector = new Vector3(distX, characterPosition.y - 0.1f, -1.4f);
                    TargetLocationAnimationTransform.position = _rescuePriestTargetVector;

                    TargetLocationAnimationTransform.gameObject.SetActive(true);
                    // Loops the "target" animation on Spine track 1.
                    TargetLocationAnimation.state.SetAnimation(1, "target", true);

                    // The drag hint runs from just above and right of character 1 to just above
                    // and right of the target marker.
                    StartDragAnimation(new Vector3(characterPosition.x + 0.08f, characterPosition.y + 0.1f, -1.4f),
                                       new Vector3(_rescuePriestTargetVector.x + 0.05f, _rescuePriestTargetVector.y + 0.12f, 0f), false);
                    break;
                }
            case 6:
                {
                    TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_3, TutorialInstructionInstructors.OldMan);
                    break;
                }
            case 7:
                {
                    SetCursorToDefaultIcon();
                    TutorialInstructions.RemoveFromScene();
                    LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(true);

                    // The enemy for stage 1 is lined up with character 1's height. Its health and
                    // base hit points are divided by 2.5 and its damage is multiplied by 1.8. For
                    // example, 100 health becomes 40, and a damage range of 10 to 20 becomes 18 to
                    // 36.
                    _enemy = LT.GameController.GetEnemy(LT.MapController.SelectedStageId25);
                    _enemy.transform.position = new Vector3(_enemy.transform.position.x, LT.CharacterTransforms[1].position.y, _enemy.transform.position.z);
                    _enemy.CurrentHealth /= 2.5f;
                    _enemy.CurrentMinDamage *= 1.8f;
                    _enemy.CurrentMaxDamage *= 1.8f;
                    _enemy.Character.BaseCharacterStats.HitPoints /= 2.5f;

                    // MoveBeginAttack guides the player's move and attack. CharacterDead advances
                    // after a death. AttackBegin ends the guidance once a Gladiator attacks. The
                    // MoveCompleted handler takes the first completed move, which is expected to
                    // be the enemy's walk-in started below.
                    LT.GameController.MoveBegin += RescuePriest_MoveBeginAttack;
                    LT.GameController.CharacterDead += RescuePriest_CharacterDied;
                    LT.GameController.MoveCompleted += RescuePriest_EnemyMoveCompleted;
                    LT.GameController.AttackBegin += RescuePriest_AttackCommandReceived;

                    // The enemy walks to 250 past the right border at y -120 and keeps its own z.
                    LT.GameController.BeginMovement(_enemy, new Vector3(LT.GameController.RightBorderTransform.transform.position.x + 250, -120, _enemy.transform.position.z));
                    break;
                }
            case 8:
                {
                    TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_4, TutorialInstructionInstructors.OldMan);
                    // The wait message stays on and cursor input stays off while this instruction
                    // is shown.
                    LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(true);
                    LT.GameController.IsCursorEventsEnabled = false;
                    break;
                }
            case 9:
                {
                    TutorialInstructions.RemoveFromScene();
                    LT.GameController.SkillButtonsEnabled = false;
                    LT.GameController.MoveCompleted += RescuePriest_PriestMovementCompleted;
                    // Builds a level 1 Hero record for the priest and adds it to the party list
                    // and the hero dictionary only when it is not already there.
                    CharacterBehaviour priest = LT.Characters[(byte)CharacterData.CharacterTypes.Priest];
                    var heroInfos = new Hero(priest.Character, priest.Character.Name)
                                    {
                                        Character = priest.Character,
                                        IsOnParty = true
                                    };
                    // Level 1 stats must be assigned before CalculateFinalStats reads them.
                    heroInfos.CharacterStats = LegendaryTeamUtils.CalculateLevelStats(heroInfos.Character.CharacterType, 1);

                    LegendaryTeamUtils.CalculateFinalStats(heroInfos);

                    if (!LT.HeroesOnParty.Contains(heroInfos))
                        LT.HeroesOnParty.Add(heroInfos);

                    // The key check keeps Dictionary.Add from throwing when this CharacterId is
                    // already stored.
                    if (!LT.Heroes.ContainsKey(heroInfos.CharacterId))
                        LT.Heroes.Add(heroInfos.CharacterId, heroInfos);

                    // The behaviour gets the stored dictionary entry. That is the earlier Hero if
                    // one already existed, not the object built above.
                    LT.Characters[heroInfos.CharacterId].HeroInfos = LT.Heroes[heroInfos.CharacterId];
                    // The priest is reset and then placed under GameController at scale 0.75. It
                    // starts at the right border's x and the first start point's y, and is made
                    // visible with its shadow and health bar before its damage is computed.
                    priest.ResetVariables();
                    priest.ResetStats();
                    priest.CharacterTransform.parent = LT.GameController.transform;
                    priest.CharacterTransform.localScale = Vector3.one * 0.75f;
                    priest.CharacterTransform.position = new Vector3(LT.GameController.RightBorderTransform.transform.position.x,
                                                                     LT.GameController.CharacterStartPoints[0].position.y);
                    priest.CharacterTransform.gameObject.SetActive(true);
                    priest.Shadow.gameObject.SetActive(true);
                    priest.ShowHealthBar();
                    priest.CalculateDamage();

                    // The membership checks keep the priest from being added twice to MyTeam or
                    // CharactersOnScreen.
                    if (!LT.GameController.MyTeam.Contains(priest))
                        LT.GameController.MyTeam.Add(priest);

                    if (!LT.GameController.CharactersOnScreen.Contains(priest))
                        LT.GameController.CharactersOnScreen.Add(priest);

                    // The priest walks to character 1's local position offset by (170, 130).
                    // RescuePriest_PriestMovementCompleted takes the next completed move and
                    // advances.
                    LT.GameController.BeginMovement(priest, LT.CharacterTransforms[1].localPosition + new Vector3(170, 130));

                    break;
                }
            case 10:
                {
                    // The priest cannot move during its dialogue. Step 18 sets CanMove back to
                    // true on Characters[4].
                    LT.Characters[(byte)CharacterData.CharacterTypes.Priest].CanMove = false;
                    TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_5, TutorialInstructionInstructors.Priest);
                    break;
                }
            case 11:
                {
                    TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_6, TutorialInstructionInstructors.Priest);
                    break;
                }
            case 12:
                {
                    TutorialInstructions.RemoveFromScene();
                    LT.GameController.IsCursorEventsEnabled = true;
                    // Reuses the move-then-act guidance for a heal. The priest's AttackBegin stops
                    // the guidance, and the priest's AttackCompleted advances the tutorial.
                    LT.GameController.MoveBegin += RescuePriest_MoveBeginAttack;
                    LT.GameController.AttackBegin += RescuePriest_HealTargetSelected;
                    LT.GameController.AttackCompleted += RescuePriest_HealTargetCompleted;
                    // The hint ends at character 1's x and half of its y. For example, y -2 gives
                    // an end y of -1.
                    StartDragAnimation(LT.CharacterTransforms[(byte)CharacterData.CharacterTypes.Priest].position,
                                       new Vector3(LT.CharacterTransforms[1].position.x, LT.CharacterTransforms[1].position.y * 0.5f), false);
                    break;
                }
            case 13:
                {
                    // The game stays paused behind this instruction until step 14 resumes it.
                    LT.GameController.PauseWithoutScreen();
                    TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_7, TutorialInstructionInstructors.Priest);
                    break;
                }
            case 14:
                {
                    TutorialInstructions.RemoveFromScene();
                    LT.GameController.ResumeGame();
                    LT.GameController.SkillButtonsEnabled = true;
                    // UseSkillCompleted turns cursor input back on and removes the skill marker.
                    // RescuePriest_SkillCleared advances and orders the priest to act on character
                    // 1.
                    LT.Game.UseSkillCompleted += UseSkillCompleted;
                    // Characters[4] is set standing, aimed at character 1 and looping "Stand".
                    // Cursor input is off, so the marked first skill button is the expected input.
                    LT.Characters[4].CurrentStatus = CharacterStatus.Standing;

                    LT.GameController.SkillCleared += RescuePriest_SkillCleared;
                    LT.Characters[4].CurrentTargetBehaviour = LT.Characters[1];
                    LT.Characters[4].CurrentTarget = LT.CharacterTransforms[1];
                    LT.Characters[4].SpineAnimation.state.SetAnimation(1, "Stand", true);
                    LT.GameController.IsCursorEventsEnabled = false;

                    MarkToClickObject(LT.GameController.SkillButtons[0].transform, MarkerPosition.RightToLeft, Vector2.right * 0.2f, 0.2f, 0.4f);
                    break;
                }
            case 15:
                {
                    LT.Characters[4].CurrentStatus = CharacterStatus.Standing;
                    // PriestHasTakenDamage waits for a successful hit on a healer, then sets
                    // PauseTutorial and advances.
                    LT.GameController.DecreaseHealthCompleted += PriestHasTakenDamage;
                    LT.GameController.IsCursorEventsEnabled = false;
                    // A new enemy is fetched, and the old _enemy is moved 240 past the right
                    // border before _enemy is replaced. The new enemy attacks Characters[4]. The
                    // completion handler acts only on a Commander attacker.
                    var newEnemy = LT.GameController.GetEnemy(LT.MapController.SelectedStageId25);
                    _enemy.CharacterTransform.localPosition = new Vector3(LT.GameController.RightBorderTransform.transform.localPosition.x + 240, 0);
                    _enemy = newEnemy;
                    LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(true);
                    LT.GameController.BeginAttack(newEnemy, LT.Characters[4]);
                    LT.GameController.AttackCompleted += RescuePriest_EnemyAttackPriestCompleted;
                    break;
                }
            case 16:
                {
                    LT.GameController.PauseWithoutScreen();
                    TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_8, TutorialInstructionInstructors.Priest);
                    break;
                }
            case 17:
                {
                    TutorialInstructions.RemoveFromScene();
                    LT.GameController.ResumeGame();
                    // The first opposing character becomes targetable and character 1 is selected.
                    // Characters[4]'s collider is switched off until step 18 enables it again.
                    LT.GameController.OtherTeam[0].IsTargetable = true;
                    LT.GameController.SelectedCharacter = LT.Characters[1];
                    LT.Characters[4].gameObject.GetComponent<Collider>().enabled = false;
                    LT.GameController.CharacterDead += RescuePriest_CharacterDied;
                    LT.GameController.AttackBegin += RescuePriest_AttackCommandReceived;
                    StartDragAnimation(LT.CharacterTransforms[1].position,
                                       new Vector3(LT.GameController.OtherTeam[0].CharacterTransform.position.x, LT.GameController.OtherTeam[0].CharacterTransform.position.y * 5f), false);
                    break;
                }
            case 18:
                {
                    LT.Characters[4].CanMove = true;
                    LT.Characters[4].gameObject.GetComponent<Collider>().enabled = true;
                    // Records the stage as won and switches to after-game mode.
                    LT.GameController.StageFinalResult = true;
                    LT.GameController.CurrentGameMode = GameModes.AfterGame;
                    break;
                }
            case 19:
                {
                    TutorialInstructions.Initialize(Loc.Tutorial_RescuePriest_9, TutorialInstructionInstructors.Priest);
                    break;
                }
            case 20:
                {
                    TutorialInstructions.RemoveFromScene();

                    // Both registration and authentication are watched, and whichever succeeds
                    // first unsubscribes both handlers. The registration window is opened after
                    // the next fixed update rather than inside this step.
                    LT.Game.RegistrationCompleted += RescuePriestRegistrationCompleted;
                    LT.Game.AuthenticationCompleted += RescuePriestAuthenticationCompleted;

                    LT.DoAfterFixedUpdate(() => WindowController.Instance.OpenChildWindow(WindowIdentifiers.Registration));

                    break;
                }
            case 21:
                {
                    SetCursorToDefaultIcon();
                    // Forces a jump past the remaining steps of this section; the next step starts at its
                    // first point when the main menu opens after the registration starts the tutorial again.
                    IncreaseTutorialStep(0);
                    break;
                }
        }
    }

    /// <summary>
    /// Unsubscribes first, so later asset loads do not open the game window again.
    /// </summary>
    private void AssetBundleController_AssetsAreLoaded()
    {
        LT.AssetBundleController.AssetsAreLoaded -= AssetBundleController_AssetsAreLoaded;
        LT.OpenWindow(LegendaryTeamWindows.Game);
    }

    #endregion Rescue A Priest

    #region Events

    private void OnCharacterSelectedWithoutDrag(CharacterBehaviour characterBehaviour, Vector2 selectedPosition)
    {

    }

    #endregion

    #region Utils

    /// <summary>
    /// Unsubscribes whatever the result. A failed login reopens the registration window, and a
    /// successful one logs in to the game with the access token's string.
    /// </summary>
    private static void PanFB_LoggedInCompleted(bool isSuccessfull)
    {
        LT.SocialControl.PanFB.LoggedInCompleted -= PanFB_LoggedInCompleted;

        if (!isSuccessfull)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.Registration);
            return;
        }

        LT.Game.LoginUsingFacebook(LT.SocialControl.AccessToken.TokenString);
    }

    /// <summary>
    /// Failures keep both account listeners in place. On success, the Gladiator enemy's base hit
    /// points are multiplied by 1.5 (for example, 200 becomes 300) and the level labels are hidden.
    /// Each handler removes both subscriptions, so one success in step 20 applies the
    /// multiplication once.
    /// </summary>
    private void RescuePriestAuthenticationCompleted(bool isSuccessfull, string userId)
    {
        if (!isSuccessfull)
            return;

        LT.Game.RegistrationCompleted -= RescuePriestRegistrationCompleted;
        LT.Game.AuthenticationCompleted -= RescuePriestAuthenticationCompleted;

        LT.Enemies[(byte) CharacterData.CharacterTypes.Gladiator].BaseCharacterStats.HitPoints *= 1.5f;

        LT.Characters[(byte)CharacterData.CharacterTypes.Gladiator].CharacterLevel.gameObject.SetActive(false);
        LT.Characters[(byte)CharacterData.CharacterTypes.Priest].CharacterLevel.gameObject.SetActive(false);

        ProceedToNextStep();
    }

    /// <summary>
    /// Mirrors RescuePriestAuthenticationCompleted for a successful registration.
    /// </summary>
    private void RescuePriestRegistrationCompleted(bool isSuccessfull, string userId)
    {
        if(!isSuccessfull)
            return;

        LT.Game.RegistrationCompleted -= RescuePriestRegistrationCompleted;
        LT.Game.AuthenticationCompleted -= RescuePriestAuthenticationCompleted;

        LT.Enemies[(byte)CharacterData.CharacterTypes.Gladiator].BaseCharacterStats.HitPoints *= 1.5f;

        LT.Characters[(byte)CharacterData.CharacterTypes.Gladiator].CharacterLevel.gameObject.SetActive(false);
        LT.Characters[(byte)CharacterData.CharacterTypes.Priest].CharacterLevel.gameObject.SetActive(false);

        ProceedToNextStep();
    }

    /// <summary>
    /// Ignores moves that have not started and moves by AI characters. On the player's move it
    /// stops the drag hint and switches to waiting for that move to complete.
    /// </summary>
    private void RescuePriest_MoveBeginAttack(bool isStarted, CharacterBehaviour arg2, Vector3 arg3)
    {
        if(!isStarted || arg2.IsAI)
            return;

        StopDragAnimation();

        LT.GameController.MoveBegin -= RescuePriest_MoveBeginAttack;
        LT.GameController.MoveCompleted += RescuePriest_MoveCompletedBeginAttack;
    }

    private void OnTargetCharacterSelected(CharacterBehaviour characterBehaviour, CharacterBehaviour behaviour)
    {
        StopDragAnimation();
    }

    /// <summary>
    /// After the player's move ends, this re-arms the move listener, listens for target selection
    /// and turns the cursor on. It redraws a hint chosen by step point: at 7 from the mover to
    /// _enemy, at 12 from Characters[4] to character 1, and at 17 from character 1 to _enemy. Any
    /// other point draws nothing.
    /// </summary>
    private void RescuePriest_MoveCompletedBeginAttack(bool arg1, CharacterBehaviour arg2, Vector3 arg3)
    {
        if(!arg1 || arg2.IsAI)
            return;

        LT.GameController.MoveCompleted -= RescuePriest_MoveCompletedBeginAttack;
        LT.GameController.IsCursorEventsEnabled = true;
        LT.GameController.MoveBegin += RescuePriest_MoveBeginAttack;
        LT.GameController.TargetCharacterSelected += OnTargetCharacterSelected;

        if(CurrentTutorialStepPoint == 7)
        {
            StartDragAnimation(new Vector3(arg2.CharacterTransform.position.x + 0.08f, arg2.CharacterTransform.position.y + 0.1f, -1.4f), 
                               new Vector3(_enemy.CharacterTransform.position.x, _enemy.CharacterTransform.position.y * 0.5f), false);
        }
        else if(CurrentTutorialStepPoint == 12)
        {
            StartDragAnimation(new Vector3(LT.Characters[4].CharacterTransform.position.x + 0.08f, LT.Characters[4].CharacterTransform.position.y + 0.1f, -1.4f), 
                               new Vector3(LT.Characters[1].CharacterTransform.position.x, LT.Characters[1].CharacterTransform.position.y * 0.5f), false);
        }
        else if(CurrentTutorialStepPoint == 17)
        {
            StartDragAnimation(new Vector3(LT.Characters[1].CharacterTransform.position.x + 0.08f, LT.Characters[1].CharacterTransform.position.y + 0.1f, -1.4f), 
                               new Vector3(_enemy.CharacterTransform.position.x, _enemy.CharacterTransform.position.y), false);
        }
    }

    /// <summary>
    /// The first started move in step 5 stops the hint, locks cursor input and waits for that move
    /// to complete.
    /// </summary>
    private void RescuePriest_MoveBegin(bool isStarted, CharacterBehaviour arg2, Vector3 arg3)
    {
        if(!isStarted)
            return;

        StopDragAnimation();

        LT.GameController.IsCursorEventsEnabled = false;
        LT.GameController.MoveBegin -= RescuePriest_MoveBegin;
        LT.GameController.MoveCompleted += RescuePriest_MoveCompleted;
    }

    /// <summary>
    /// arg3 is converted from GameController local space to world space. Vector2.Distance compares
    /// only x and y. With a target of (-4, -1.1), an end at (-3.9, -1.0) is about 0.14 away and
    /// advances. An end at (-3.7, -1.1) is 0.3 away, so the hint and listeners are armed again.
    /// </summary>
    private void RescuePriest_MoveCompleted(bool arg1, CharacterBehaviour arg2, Vector3 arg3)
    {
        LT.GameController.MoveCompleted -= RescuePriest_MoveCompleted;

        var distance = Vector2.Distance(_rescuePriestTargetVector, LT.GameController.transform.TransformPoint(arg3));

        if(distance < 0.2f)
        {
            TargetLocationAnimationTransform.gameObject.SetActive(false);
            ProceedToNextStep();
        }
        else
        {
            LT.GameController.IsCursorEventsEnabled = true;
            LT.GameController.MoveBegin += RescuePriest_MoveBegin;
            StartDragAnimation(new Vector3(arg2.CharacterTransform.position.x + 0.08f, arg2.CharacterTransform.position.y + 0.1f, -1.4f),
                               new Vector3(_rescuePriestTargetVector.x, _rescuePriestTargetVector.y * 0.5f), false);
        }
    }

    /// <summary>
    /// Takes the first completed move after step 7. It hides the wait message, enables the cursor,
    /// plays the mover's Stand animation and hints a drag from character 1, raised by Offset, to
    /// the mover.
    /// </summary>
    private void RescuePriest_EnemyMoveCompleted(bool arg1, CharacterBehaviour characterBehaviour, Vector3 arg3)
    {
        LT.GameController.MoveCompleted -= RescuePriest_EnemyMoveCompleted;
        LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(false);

        LT.GameController.IsCursorEventsEnabled = true;
        LT.GameController.AttackBegin += RescuePriest_AttackCommandReceived;
        characterBehaviour.SpineAnimation.state.SetAnimation(1, "Stand", true);

        StartDragAnimation(new Vector3(LT.CharacterTransforms[1].position.x, LT.CharacterTransforms[1].position.y + Offset),
                           new Vector3(characterBehaviour.CharacterTransform.position.x, characterBehaviour.CharacterTransform.position.y * 0.5f), false);
    }

    /// <summary>
    /// Only an attack begun by a Gladiator ends the guidance; other attackers leave every listener
    /// in place.
    /// </summary>
    private void RescuePriest_AttackCommandReceived(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour.Character.CharacterType != CharacterData.CharacterTypes.Gladiator)
            return;

        LT.GameController.MoveBegin -= RescuePriest_MoveBeginAttack;
        LT.GameController.AttackBegin -= RescuePriest_AttackCommandReceived;
        LT.GameController.IsCursorEventsEnabled = false;

        StopDragAnimation();
    }

    /// <summary>
    /// Any death counts, because the dead character is not checked. The move guidance is torn down,
    /// and the tutorial advances after 0.75 seconds.
    /// </summary>
    private void RescuePriest_CharacterDied(CharacterBehaviour obj)
    {
        LT.GameController.CharacterDead -= RescuePriest_CharacterDied;
        LT.GameController.MoveCompleted -= RescuePriest_MoveCompletedBeginAttack;
        LT.GameController.MoveBegin -= RescuePriest_MoveBeginAttack;

        LT.DoAfterGivenTime(0.75f, () => ProceedToNextStep());
    }

    /// <summary>
    /// Advances on the next completed move, whoever made it, and hides the wait message.
    /// </summary>
    private void RescuePriest_PriestMovementCompleted(bool arg1, CharacterBehaviour characterBehaviour, Vector3 arg3)
    {
        LT.GameController.MoveCompleted -= RescuePriest_PriestMovementCompleted;
        LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(false);
        ProceedToNextStep();
    }

    /// <summary>
    /// Only the priest's action ends the heal guidance. The completion handler below likewise
    /// advances only for the priest.
    /// </summary>
    private void RescuePriest_HealTargetSelected(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour.Character.CharacterType != CharacterData.CharacterTypes.Priest)
            return;

        LT.GameController.MoveCompleted -= RescuePriest_MoveCompletedBeginAttack;
        LT.GameController.AttackBegin -= RescuePriest_HealTargetSelected;
        LT.GameController.IsCursorEventsEnabled = false;

        StopDragAnimation();
    }

    private void RescuePriest_HealTargetCompleted(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour.Character.CharacterType != CharacterData.CharacterTypes.Priest)
            return;

        LT.GameController.AttackCompleted -= RescuePriest_HealTargetCompleted;
        ProceedToNextStep();
    }

    /// <summary>
    /// Advances only when a health decrease succeeds on a healer, and sets PauseTutorial before
    /// advancing.
    /// </summary>
    private void PriestHasTakenDamage(bool isSuccessfull, CharacterBehaviour characterBehaviour, float arg3, DamageTypes damageType)
    {
        if(isSuccessfull && characterBehaviour.IsHealer)
        {
            LT.GameController.DecreaseHealthCompleted -= PriestHasTakenDamage;
            LT.Game.PauseTutorial = true;
            ProceedToNextStep();
        }
    }

    /// <summary>
    /// Runs on the first skill completion whatever its result, turning cursor input back on and
    /// removing the skill-button marker.
    /// </summary>
    private void UseSkillCompleted(bool b, CharacterData.CharacterTypes characterTypes, int arg3)
    {
        LT.Game.UseSkillCompleted -= UseSkillCompleted;

        LT.GameController.IsCursorEventsEnabled = true;
        StopMarking();
    }

    /// <summary>
    /// ProceedToNextStep is called before the priest is ordered to act on character 1.
    /// </summary>
    private void RescuePriest_SkillCleared(LegendarySkill obj)
    {
        LT.GameController.SkillCleared -= RescuePriest_SkillCleared;
        ProceedToNextStep();
        LT.Game.BeginAttack(LT.Characters[(byte) CharacterData.CharacterTypes.Priest],
                            LT.Characters[1], false);
    }

    /// <summary>
    /// Only a completed attack by a Commander hides the wait message and advances.
    /// </summary>
    private void RescuePriest_EnemyAttackPriestCompleted(CharacterBehaviour obj)
    {
        if(obj.Character.CharacterType != CharacterData.CharacterTypes.Commander)
            return;

        LT.GameController.AttackCompleted -= RescuePriest_EnemyAttackPriestCompleted;

        LT.GameController.PleaseWaitMessageTransform.gameObject.SetActive(false);
        ProceedToNextStep();
    }

    private void SetCursorToDefaultIcon()
    {
    }

    /// <summary>
    /// This overload moves the click animation to the given position. The one below leaves it where
    /// it is. Both loop "click_Left" or "click_Right" on track 1.
    /// </summary>
    private void ShowMouseClickAnimation(Vector3 position, bool isLeftClick)
    {
        LT.GameController.MouseClickAnimationTransform.gameObject.SetActive(true);
        LT.GameController.MouseClickAnimationTransform.position = position;

        if (isLeftClick)
        {
            LT.GameController.MouseClickAnimation.state.SetAnimation(1, "click_Left", true);
        }
        else
        {
            LT.GameController.MouseClickAnimation.state.SetAnimation(1, "click_Right", true);
        }
    }

    private void ShowMouseClickAnimation(bool isLeftClick)
    {
        LT.GameController.MouseClickAnimationTransform.gameObject.SetActive(true);

        if (isLeftClick)
        {
            LT.GameController.MouseClickAnimation.state.SetAnimation(1, "click_Left", true);
        }
        else
        {
            LT.GameController.MouseClickAnimation.state.SetAnimation(1, "click_Right", true);
        }
    }

    /// <summary>
    /// Hiding deactivates the animation object, and either ShowMouseClickAnimation overload
    /// activates it again.
    /// </summary>
    private void HideMouseClickAnimation()
    {
        LT.GameController.MouseClickAnimationTransform.gameObject.SetActive(false);
    }

    #endregion Utils
}

/*
 * Handles the in-game auto-attack toggle button. The enabled flag is stored on the game
 * controller, and its start value is read from saved preferences in Awake. When the flag is on,
 * the shared AI controller drives the allied characters. OnEnable re-applies a stored "on" state
 * and subscribes to the game cycle start. At each cycle start, and right after the player turns
 * auto-attack on, the single Clergy character on screen is sent to a fixed point. Clicking flips
 * the state, restarts or stops the AI, and recolours the button sprite.
 */
using System.Linq;
using Assets.Scripts.AI;
using LegendaryLibrary.Models.General;

namespace Assets.Scripts.GUI.Game
{
    public class Button_Game_AutoAttack : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Cached in OnEnable before any call to EnableAutoAttack or DisableAutoAttack, which both
        /// use it.
        /// </summary>
        private AIController _aiController;
        private readonly UnityEngine.Color _greyColor = new UnityEngine.Color(0.5f, 0.5f, 0.5f);
        private CharacterBehaviour _priestBehaviour;
        /// <summary>
        /// Holds no state of its own: reads and writes go straight to the game controller, so other
        /// components see the same flag.
        /// </summary>
        public bool IsAutoAttackEnabled
        {
            get { return LegendaryTeam.Instance.GameController.IsAutoAttackEnabled; }
            set { LegendaryTeam.Instance.GameController.IsAutoAttackEnabled = value; }
        }

        private void Awake()
        {
            IsAutoAttackEnabled = PanPlayerPrefs.GetBool("IsAutoAttackEnabled", false);
        }
        private void OnEnable()
        {
            _aiController = LegendaryTeam.Instance.AIController;
            // The button colour is set from the stored flag before the AI is started, so it is
            // right even if the AI start fails.
            ArrangeButtonVisual(IsAutoAttackEnabled);
            LegendaryTeam.Instance.GameController.GameCycleStarted += GameController_GameCycleStarted;
            // Forced because the flag is already true here, and EnableAutoAttack would otherwise
            // return early without starting the AI.
            if (IsAutoAttackEnabled) EnableAutoAttack(true);
        }

        private void OnDisable()
        {
            LegendaryTeam.Instance.GameController.GameCycleStarted -= GameController_GameCycleStarted;
        }

        public void OnClick()
        {
            if (IsAutoAttackEnabled)
            {
                DisableAutoAttack();
            }
            else
            {
                EnableAutoAttack();
                // Runs the cycle-start handler at once, so the priest moves now instead of at the
                // next cycle.
                GameController_GameCycleStarted(true,null);
                if (LegendaryTeam.Instance.TutorialController != null && LegendaryTeam.Instance.TutorialController.CurrentTutorialStep == TutorialSteps.AutoAttackStart)
                {
                    LegendaryTeam.Instance.GameController.FireAutoAttackUsed();
                }
            }
            ArrangeButtonVisual(IsAutoAttackEnabled);
        }

        private void EnableAutoAttack(bool forceToEnable = false)
        {
            // Without force, a second enable while already on does nothing, so the AI is not
            // initialised twice.
            if (IsAutoAttackEnabled && !forceToEnable) return;
            IsAutoAttackEnabled = true;
            _aiController.Difficulty = 0.5f;
            _aiController.InitializeAIController(Assets.Scripts.AI.AIControlModes.ControlAlyCharacters);
        }

        private void GameController_GameCycleStarted(bool arg1, System.Collections.Generic.List<CharacterBehaviour> arg2)
        {
            if (!IsAutoAttackEnabled) return;
            // SingleOrDefault gives null when no Clergy is on screen and throws if there are two
            // or more.
            _priestBehaviour = LegendaryTeam.Instance.GameController.CharactersOnScreen.SingleOrDefault(p => p.Character.CharacterType == LegendaryLibrary.Models.General.CharacterData.CharacterTypes.Clergy);
            if (_priestBehaviour != null)
                LegendaryTeam.Instance.Game.BeginMovement(_priestBehaviour, new UnityEngine.Vector3(-150, 145));
        }

        private void DisableAutoAttack()
        {
            // Disabling while already off returns without touching the AI controller.
            if (!IsAutoAttackEnabled) return;
            IsAutoAttackEnabled = false;
            _aiController.StopAIController();
        }

        public void ArrangeButtonVisual(bool isEnabled)
        {
            if (isEnabled)
            {
                // White means on; the 0.5 grey in _greyColor means off.
                LegendaryTeam.Instance.GameController.AutoAttackSprite.color = UnityEngine.Color.white;
            }
            else
            {
                LegendaryTeam.Instance.GameController.AutoAttackSprite.color = _greyColor;
            }
        }
    }
}

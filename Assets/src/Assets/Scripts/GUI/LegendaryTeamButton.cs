/*
 * Drives a UI button that becomes usable only once the player has reached a tutorial step and
 * either a stage or a map mode above Normal. Awake caches the shared game instance and the
 * sprite's starting color. It also subscribes to main-menu completion and, if asked, to tutorial
 * step changes. Each of those events, plus OnEnable and Start, reruns CheckRequirements, which
 * restyles or hides the button through ChangeActiveness. Subclasses can override these virtual
 * steps and add work in ResetUIElements, which only the IsActive setter calls.
 */
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using UnityEngine;

namespace Assets.Scripts.GUI
{
    public class LegendaryTeamButton : MonoBehaviour
    {
        #region Public Fields
        public TutorialSteps RequiredTutorialStep;

        public int RequiredStage;

        public bool HideIfIsNotActive;

        public bool ShouldListenTutorialChangeEvent;

        /// <summary>
        /// Backing flag for IsActive; ChangeActiveness writes it, except on the path that hides the
        /// game object.
        /// </summary>
        public bool _isActive { get; set; }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                // Setting the same value does nothing, so ChangeActiveness and ResetUIElements run
                // only on a real change.
                if (_isActive == value)
                {
                    return;
                }

                ChangeActiveness(value);
                ResetUIElements();
            }
        }

        [HideInInspector]
        public bool DisabledFromTutorialManager = false;

        public UISprite Sprite;

        public UILabel Label;

        public Transform NotificationTransform;
        #endregion

        #region Protected Fields

        protected LegendaryTeam LT;

        /// <summary>
        /// Captured from the sprite in Awake so the active look can be restored after the gray
        /// disabled tint; stays white when no sprite is assigned.
        /// </summary>
        public Color _initialColor = Color.white;
        #endregion

        #region Unity Methods
        protected virtual void Awake()
        {
            if (Sprite != null)
            {
                _initialColor = Sprite.color;
            }

            LT = LegendaryTeam.Instance;
            // Removed again in OnDestroy, which also removes the tutorial handler even when it was
            // never added; C# event removal of an absent handler does nothing.
            LT.Game.StartMainMenuCompleted += LegendaryButton_GameOnStartMainMenuCompleted;

            if (ShouldListenTutorialChangeEvent)
            {
                LT.TutorialStepChanged += TutorialStepChanged;
            }
        }

        protected virtual void OnEnable()
        {
            CheckRequirements();
        }

        protected virtual void Start()
        {
            CheckRequirements();
        }

        protected virtual void OnDestroy()
        {
            if (LT == null)
            {
                return;
            }

            LT.Game.StartMainMenuCompleted -= LegendaryButton_GameOnStartMainMenuCompleted;
            LT.TutorialStepChanged -= TutorialStepChanged;
        }
        #endregion

        #region Public Methods

        public virtual bool CheckRequirements(bool changeActivenessDueToResult = true)
        {
            // Passes when the game instance and user data exist, the tutorial has reached
            // RequiredTutorialStep, and either the highest map id reaches RequiredStage or a mode
            // above Normal has been reached. Example: RequiredStage 5 with MaxAchievedMapId 3
            // fails in Normal mode but passes once a higher mode is recorded.
            bool isAcceptable = LT != null && LT.UserData != null && LT.CurrentTutorialStep >= RequiredTutorialStep && (LT.UserData.MaxAchievedMapId >= RequiredStage || LT.UserData.MaxAchievedMapMode > MapModes.Normal);
            // Passing false only queries the result and leaves the button's look unchanged.
            if (changeActivenessDueToResult)
            {
                ChangeActiveness(isAcceptable);
            }

            return isAcceptable;
        }

        #endregion

        #region Protected Methods

        protected virtual void ChangeActiveness(bool isActive)
        {
            if (isActive)
            {
                if (HideIfIsNotActive)
                {
                    gameObject.SetActive(true);
                }

                if (Sprite != null)
                {
                    Sprite.color = _initialColor;
                }

                if (Label != null)
                {
                    Label.color = new Color(Label.color.r, Label.color.g, Label.color.b, 1f);
                }
            }
            else
            {
                if (HideIfIsNotActive)
                {
                    gameObject.SetActive(false);
                    // Returns before _isActive is written, so after hiding, the stored flag keeps
                    // its previous value.
                    return;
                }

                if (Sprite != null)
                {
                    // The disabled look is half alpha plus a gray tint; the active branch restores
                    // the cached color in full, alpha included.
                    Sprite.alpha = 0.5f;
                    Sprite.color = Color.gray;
                }

                if (Label != null)
                {
                    Label.color = new Color(Label.color.r, Label.color.g, Label.color.b, 0.5f);
                }
            }

            _isActive = isActive;
        }

        protected virtual void ResetUIElements()
        {
        }

        #endregion

        #region Private Methods

        private void LegendaryButton_GameOnStartMainMenuCompleted()
        {
            CheckRequirements();
        }

        private void TutorialStepChanged(TutorialSteps tutorialSteps)
        {
            CheckRequirements();
        }

        #endregion
    }
}

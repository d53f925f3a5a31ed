/*
 * Button that opens its assigned LegendaryTeam window when active and, when inactive, shows a
 * helper tooltip explaining why it cannot be used. Awake caches the collider and a localized
 * disabled-button text. OnClick branches on the inherited IsActive flag. The ChangeActiveness
 * override runs the base logic first. On activation it asks the main menu to refresh exclamation
 * markers for some windows; on deactivation it hides the notification marker.
 */
using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;
using UnityEngine;

namespace Assets.Scripts.GUI
{
    public class ButtonLegendaryTeamOpenWindow : LegendaryScrollViewButton
    {
        public LegendaryTeamWindows TargetWindow;
        public Texture2D MouseCursorTexture2D;
        public UIAtlas mouseAtlas;
        BoxCollider _boxCollider;
        string _localizationText;
        bool _checkOver;

        protected override void Awake()
        {
            base.Awake();
            _boxCollider = GetComponent<BoxCollider>();
            // The key is built from the enum name, e.g. TargetWindow Skills gives
            // "Skills_TutorialDisabledButton". It is read only once, so TargetWindow must already
            // be set when Awake runs; changing it later leaves the old text.
            _localizationText = Loc.Get(string.Format("{0}_TutorialDisabledButton", TargetWindow));
        }

        void OnClick()
        {
            if (IsActive)
            {
                // Profile raises a different pressed event than every other target window.
                if (TargetWindow == LegendaryTeamWindows.Profile)
                {
                    LT.CommonUIController.FireOtherGuiButtonPressed();
                }
                else
                {
                    LT.CommonUIController.FireGuiButtonPressed();
                }

                LT.OpenWindow(TargetWindow, false);
            }

            else
            {
                // Tooltip placement depends on the target: Consul goes Left, Map goes Right, and
                // every other window is Center.
                ToolTipPositionTypes toolTipPositionTypes = ToolTipPositionTypes.Center;
                if (TargetWindow == LegendaryTeamWindows.Consul)
                {
                    toolTipPositionTypes = ToolTipPositionTypes.Left;
                }
                else if (TargetWindow == LegendaryTeamWindows.Map)
                {
                    toolTipPositionTypes = ToolTipPositionTypes.Right;
                }

                // The window-specific text is used unless DisabledFromTutorialManager is true, in
                // which case the generic tutorial tooltip is shown. The tooltip is anchored to
                // this button's transform and collider with its arrow at the bottom.
                LT.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(transform, _boxCollider, DisabledFromTutorialManager == false ? _localizationText : Loc.Get("Tutorial_DisabledButtonTooltip"), Vector3.zero, ArrowPositionTypes.Bottom, toolTipPositionTypes, true, true);
            }
        }

        void OnHover()
        {
        }

        public bool CheckOver
        {
            get
            {
                return _checkOver;
            }
            set
            {
                _checkOver = value;
            }
        }

        protected override void ChangeActiveness(bool isActive)
        {
            base.ChangeActiveness(isActive);

            // Only Consul, Armory, Skills and Goals trigger an exclamation re-check; other windows
            // need nothing extra on activation.
            if (isActive)
            {
                switch (TargetWindow)
                {
                    case LegendaryTeamWindows.Consul:
                        LT.MainMenuController.CheckForNewItemSetExclamations();
                        break;

                    case LegendaryTeamWindows.Armory:
                        LT.MainMenuController.CheckForFreeRenewExclamations();
                        break;

                    case LegendaryTeamWindows.Skills:
                        LT.MainMenuController.CheckForUnspentSkillExclamations();
                        break;

                    case LegendaryTeamWindows.Goals:
                        LT.MainMenuController.CheckForUnclaimedAchievementExclamations();
                        break;
                }
            }

            else if (NotificationTransform != null)
                NotificationTransform.gameObject.SetActive(false);
        }
    }
}

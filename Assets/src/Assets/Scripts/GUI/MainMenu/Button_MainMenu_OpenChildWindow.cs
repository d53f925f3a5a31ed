/*
 * Opens the configured child window from a scroll view button, passing the configured resource
 * bars. A debug-window button hides itself in the master-release client environment. An inactive
 * Ranking button shows a tooltip with localized disabled text instead, anchored on its collider.
 * Other inactive buttons ignore clicks.
 */
using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using UnityEngine;

namespace Assets.Scripts.GUI.MainMenu
{
    public class Button_MainMenu_OpenChildWindow : LegendaryScrollViewButton
    {
        public VisibleResourceBars VisibleResourceBars;
        private BoxCollider _boxCollider;
        private string _localizationText;

        public WindowIdentifiers TargetWindow;

        protected override void Awake()
        {
            base.Awake();
            _boxCollider = gameObject.GetComponent<BoxCollider>();
            // Fetched once in Awake and reused for every tooltip shown by this button.
            _localizationText = Loc.Get("Ranking_TutorialDisabledButton");
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Only the debug target is checked against the client environment; other targets keep
            // their active state.
            if (TargetWindow != WindowIdentifiers.MainMenuDebug)
                return;

            gameObject.SetActive(ClientEnvironmentController.Instance.ClientEnvironment != LegendaryLibrary.Models.General.ClientEnvironment.MasterRelease);
        }

        void OnClick()
        {
            // This check comes before the general IsActive check, so an inactive Ranking button
            // explains itself instead of doing nothing.
            if (TargetWindow == WindowIdentifiers.Ranking && !(IsActive))
            {
                LT.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(transform, _boxCollider, _localizationText, Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true, true);
                return;
            }

            if (!IsActive)
                return;

            LT.CommonUIController.FireGuiButtonPressed();
            WindowController.Instance.OpenChildWindow(TargetWindow, false, true, VisibleResourceBars, null);


        }
    }
}

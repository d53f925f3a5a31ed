/*
 * Defers a reset of the button's layout until after the next fixed update: the optional grid is
 * repositioned and the optional scroll view is returned to its start.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions
{
    public class LegendaryScrollViewButton : LegendaryTeamButton
    {
        public UIScrollView ScrollView;
        public UIGrid ContainerGrid;

        protected override void ResetUIElements()
        {
            LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
            {
                if (ContainerGrid != null)
                {
                    ContainerGrid.Reposition();
                    // Runs the method named Start on each UIWidget under the grid once the grid
                    // has been repositioned.
                    NGUITools.ExecuteAll<UIWidget>(ContainerGrid.gameObject, "Start");
                }
                if (ScrollView != null)
                {
                    ScrollView.ResetPosition();
                }
            });
        }
    }
}

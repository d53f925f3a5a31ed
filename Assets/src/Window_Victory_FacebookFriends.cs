/*
 * Each arrow press nudges the friends list by setting the scroll view's momentum.
 */
using LegendaryLibrary;
using UnityEngine;

public class Window_Victory_FacebookFriends : MonoBehaviour
{
    public UIGrid Grid;
    public UIScrollView ScrollView;

    private const float SlideAmount = 0.15f;

    public SpringPanel ScrollViewSpringPanel { get; set; }

    public void ArrowButtonPressed(ArrowDirections direction)
    {
        // Caches the SpringPanel, adding one to the scroll view first if none exists.
        if (ScrollViewSpringPanel == null)
        {
            if (ScrollView.GetComponent<SpringPanel>() == null)
            {
                ScrollView.gameObject.AddComponent<SpringPanel>();
            }
            ScrollViewSpringPanel = ScrollView.transform.GetComponent<SpringPanel>();
        }

        // Disabling the spring stops it moving the view, so the new momentum takes effect.
        ScrollViewSpringPanel.enabled = false;
        ScrollView.currentMomentum = Vector2.up * (int) direction * SlideAmount;
    }
}

/*
 * Wraps an NGUI scroll view and grid. It repositions the grid and resets the scroll position on
 * enable and after each resolution change. Side arrows are shown only when the view can move and
 * the grid has at least five children. CommonScrollViewPositionChanged is raised whenever the
 * horizontal position moves more than 20 units. Resolution events from LT are attached in OnEnable
 * and removed in OnDisable, and the arrows are hidden when a resolution change starts.
 */
using System;
using UnityEngine;

public class ScrollView_Common : MonoBehaviour 
{
    /// <summary>
    /// Static, so one cached LegendaryTeam reference is shared by every instance.
    /// </summary>
    private static LegendaryTeam _lt;

    public UIPanel Panel;
    public UIScrollView ScrollView;
    public UIGrid Grid;
    public Transform ArrowObjectsTransform;
    public Button_LeftSlide LeftSlideArrowButton;
    public Button_RightSlide RightSlideArrowButton;
    public Transform ScrollLeft;
    public Transform ScrollCenter;
    public Transform ScrollRight;

    [HideInInspector]
    public bool ScrollViewPreviousStatus;

    [SerializeField]
    private bool _useArrows = true;
    [SerializeField]
    private float _scrollPanelVerticalPositionWithArrow = 90;
    [SerializeField]
    private float _scrollPanelVerticalPositionWithoutArrow = 35;
    [SerializeField]
    private float _scrollPanelHorizontalPosition = 21f;

    /// <summary>
    /// Passed to ScrollView.Scroll, positive for right and negated for left.
    /// </summary>
    [SerializeField]
    private float _scrollAmount = 2.5f;

    public static LegendaryTeam LT
    {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    public event Action<float> CommonScrollViewPositionChanged;

    /// <summary>
    /// The x position at which the event last fired, used as the baseline for the 20-unit
    /// threshold.
    /// </summary>
    private float _previousScrollLocationX;

    void Start()
    {
        ArrangeScrollArrowButtonsStatus();
    }

    void OnEnable()
    {
        LT.ResolutionChangingStarted += LT_ResolutionChangingStarted;
        LT.ResolutionChanged += LT_ResolutionChanged;
        // Records the current x before the deferred ResetGrid runs and updates it again.
        _previousScrollLocationX = ScrollView.transform.localPosition.x;
        ResetGrid();
    }

    void OnDisable()
    {
        LT.ResolutionChangingStarted -= LT_ResolutionChangingStarted;
        LT.ResolutionChanged -= LT_ResolutionChanged;
    }

    void LT_ResolutionChanged()
    {
        Grid.Reposition();
        // Runs Start on every UIWidget under the grid so each one sets itself up again after the
        // resolution change.
        NGUITools.ExecuteAll<UIWidget>(Grid.gameObject, "Start");
        ScrollView.ResetPosition();

        if (!ArrowObjectsTransform.gameObject.activeInHierarchy)
        {
            // Arrows hidden when the change started come back 0.5 seconds later, but only if they
            // still qualify.
            if (ShouldScrollArrowsOpen())
                LT.DoAfterGivenTime(0.5f, () => ArrowObjectsTransform.gameObject.SetActive(true));
        }
    }

    void LT_ResolutionChangingStarted()
    {
        if (ArrowObjectsTransform.gameObject.activeInHierarchy)
        {
            ArrowObjectsTransform.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Small moves are ignored. From a baseline of 0, a move to 15 does nothing, while a move
        // to 25 fires the event with 25, makes 25 the new baseline and closes any open helper
        // tooltip.
        if (_previousScrollLocationX != ScrollView.transform.localPosition.x)
        {
            if (Mathf.Abs(_previousScrollLocationX - ScrollView.transform.localPosition.x) > 20f)
            {
                _previousScrollLocationX = ScrollView.transform.localPosition.x;

                FireCommonScrollViewPositionChanged(_previousScrollLocationX);

                if (LT.CommonUIController.HelperItemToolTip.IsToolTipOpened)
                    LT.CommonUIController.HelperItemToolTip.CloseToolTip(true);
            }
        }
    }

    public void ArrangeScrollArrowButtonsStatus()
    {
        if (!_useArrows)
        {
            ArrowObjectsTransform.gameObject.SetActive(false);
            return;
        }

        // Waits 0.3 seconds before checking. The WithArrow or WithoutArrow value is applied on the
        // x axis and _scrollPanelHorizontalPosition on the y axis, so with arrows the panel sits
        // at (90, 21) by default and without them at (35, 21).
        LT.DoAfterGivenTime(0.3f, () =>
        {
            ArrowObjectsTransform.gameObject.SetActive(ShouldScrollArrowsOpen());            
            transform.localPosition = Vector3.right * (ShouldScrollArrowsOpen() ? _scrollPanelVerticalPositionWithArrow : _scrollPanelVerticalPositionWithoutArrow) + Vector3.up * _scrollPanelHorizontalPosition;
        });
    }

    private bool ShouldScrollArrowsOpen()
    {
        // Four or fewer grid children never show arrows, even when the view can move.
        return ScrollView.shouldMove && !(GetChildCount() < 5);
    }

    public void EnableDisableScroll(bool enable)
    {
        ScrollViewPreviousStatus = ScrollView.enabled;
        ScrollView.enabled = enable;
    }

    public void ResetScrollViewVariables()
    {
        // Stops both the spring animation and any remaining drag momentum.
        ScrollView.DisableSpring();
        ScrollView.currentMomentum = Vector3.zero;
    }

    public int GetChildCount()
    {
        return Grid.GetChildList().Count;
    }

    public void ResetGrid()
    {
        // Deferred until after a fixed update. It then repositions, re-runs widget Start, resets
        // the scroll, and fires the event with the new x so listeners start in sync.
        LT.DoAfterFixedUpdate(()=>
        {
            Grid.Reposition();
            NGUITools.ExecuteAll<UIWidget>(Grid.gameObject, "Start");
            ScrollView.ResetPosition();
            _previousScrollLocationX = ScrollView.transform.localPosition.x;
            FireCommonScrollViewPositionChanged(_previousScrollLocationX);
        });
    }

    public void MoveScrollRight()
    {
        ScrollView.Scroll(_scrollAmount);
    }

    public void MoveScrollLeft()
    {
        ScrollView.Scroll(-_scrollAmount);
    }

    private void FireCommonScrollViewPositionChanged(float positionX)
    {
        // The check avoids a null reference when nothing is subscribed.
        if(CommonScrollViewPositionChanged!=null)
        {
            CommonScrollViewPositionChanged(positionX);
        }
    }
}

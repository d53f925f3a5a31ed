/*
 * Shows a small NGUI tooltip panel with an arrow pointing at a target, and hides it again after a
 * timer, on click or on request. Subclasses fill in the labels and then call one of two placement
 * routines. One puts the tooltip at a world position next to a container and takes the arrow
 * position from the background's size. The other lays out the arrow and the background against a
 * BoxCollider's bounds. Both end in DecideTypeAndOpenToolTip, which scales the tooltip in or shows
 * it at once and can start the auto-close coroutine. The opening, closing and opened flags are
 * shared by the open, close and timer paths, and they decide which requests get ignored.
 */
using System.Collections;
using Assets.Scripts.GUI.Window;
using UnityEngine;

namespace Assets.Scripts.GUI.CommonUI
{
    // ReSharper disable once InconsistentNaming
    public class Common_ToolTip : MonoBehaviour
    {
        [HideInInspector] public ToolTipTypes CurrenToolTipType;

        public UILabel LabelName;
        public UILabel LabelDesc;
        public UILabel LabelAttackStat;
        public UILabel LabelArmorStat;
        public UILabel LabelHealthStat;
        public UISprite SpriteHero;
        public UISprite SpriteArrow;
        public Transform StatsObjectsTransform;

        public UISprite Background;

        /// <summary>
        /// Gap in UI units between the edge of the background or collider and the arrow sprite,
        /// used in every arrow and background offset below.
        /// </summary>
        private readonly int ToolTipArrowOffset = 13;
        /// <summary>
        /// Horizontal shift used with the corner pivots, so the arrow sits 30 units in from the
        /// background's left or right edge instead of on its corner.
        /// </summary>
        private readonly int ToolTipPositionOffsetForPivotPlacement = 30;
        /// <summary>
        /// Stored at open time and read again by CloseToolTip, so a tooltip opened without
        /// animation also closes without one.
        /// </summary>
        private bool _doOpenCloseOperationsWithoutAnim;
        private bool _isInClosingTransaction;

        private bool _isInOpeningTransaction;
        private bool _isOpened;
        /// <summary>
        /// Set while WaitAndCloseToolTip is waiting, so a reopen knows it has to stop the pending
        /// close.
        /// </summary>
        private bool _isTooltipCoroutineRunning;
        private LegendaryTeam _lt;

        private bool _showImmediately;
        /// <summary>
        /// Seconds WaitAndCloseToolTip waits before closing; reset to 3 when a pending timer is
        /// cancelled.
        /// </summary>
        private int _toolTipDuration = 3;

        /// <summary>
        /// Caches LegendaryTeam.Instance on first read; the setter lets a different instance be
        /// supplied.
        /// </summary>
        public LegendaryTeam LT
        {
            get { return _lt ?? (_lt = LegendaryTeam.Instance); }
            set { _lt = value; }
        }

        public bool IsToolTipOpened
        {
            get { return _isOpened; }
        }

        /// <summary>
        /// NGUI sends OnClick when this object's collider is clicked; the tooltip closes the same
        /// way it was opened, at once if it was shown immediately.
        /// </summary>
        private void OnClick()
        {
            CloseToolTip(_showImmediately);
        }

        /// <summary>
        /// Returns true when the open must be refused: while the tooltip is opening, closing or
        /// already open, unless showImmediately forces it through. The base ignores ID; subclasses
        /// add their own checks on it.
        /// </summary>
        protected virtual bool CheckToolTipOpenRequirements(bool showImmediately, int ID)
        {
            if ((_isInOpeningTransaction || _isInClosingTransaction || _isOpened) && !showImmediately)
            {
                return true;
            }
            return false;
        }

        protected void OpenToolTipForStaticBackground(Transform container, Vector3 toolTipOffset,
            ArrowPositionTypes arrowPositionType, bool showImmediately, bool useTimer,
            bool doOpenCloseOperationsWithoutAnim = false)
        {
            // Kept in a field because the close path needs it later; the animated open path below
            // gets it passed as an argument.
            _doOpenCloseOperationsWithoutAnim = doOpenCloseOperationsWithoutAnim;
            _isInOpeningTransaction = true;
            _isOpened = true;
            _showImmediately = showImmediately;

            // Placement is in world space: the tooltip's origin goes to the container's position
            // plus the offset, and the arrow is then laid out in local space relative to
            // Background.
            transform.position = container.position + toolTipOffset;

            // Defaults are only used when no case below replaces them, as for None, where the
            // arrow is hidden anyway.
            var x = Background.width/2f;
            var y = Background.height/2f + ToolTipArrowOffset;
            var arrowPosition = new Vector3(x, y);
            var arrowRotation = Quaternion.Euler(0, 0, 90);
            switch (arrowPositionType)
            {
                case ArrowPositionTypes.None:
                    SpriteArrow.gameObject.SetActive(false);
                    break;
                // With a 190x70 background at local (0,0), Left gives x = 0 + 95 + 13 = 108 and y
                // = -35, so the arrow sits at (-108, -35), rotated 180 degrees.
                case ArrowPositionTypes.Left:
                    SpriteArrow.gameObject.SetActive(true);
                    x = Background.transform.localPosition.x + Background.width/2f + ToolTipArrowOffset;
                    y = Background.transform.localPosition.y - Background.height/2f;
                    arrowPosition = new Vector3(-x, y);
                    arrowRotation = Quaternion.Euler(0, 0, 180);
                    break;
                case ArrowPositionTypes.Right:
                    SpriteArrow.gameObject.SetActive(true);
                    x = Background.transform.localPosition.x + Background.width/2f + ToolTipArrowOffset;
                    y = Background.transform.localPosition.y - Background.height/2f;
                    arrowPosition = new Vector3(x, y);
                    arrowRotation = Quaternion.Euler(0, 0, 0);
                    break;
                case ArrowPositionTypes.Top:
                    SpriteArrow.gameObject.SetActive(true);
                    x = Background.transform.localPosition.x;
                    y = 0;
                    arrowPosition = new Vector3(x, y);
                    arrowRotation = Quaternion.Euler(0, 0, 90);
                    break;
                // Same 190x70 background at (0,0): y = 0 + 13 + 70 = 83, so the arrow sits at (0,
                // -83) below the background, rotated 270 degrees.
                case ArrowPositionTypes.Bottom:
                    SpriteArrow.gameObject.SetActive(true);
                    x = Background.transform.localPosition.x;
                    y = Mathf.Abs(Background.transform.localPosition.y) + ToolTipArrowOffset + Background.height;
                    arrowPosition = new Vector3(x, -y);
                    arrowRotation = Quaternion.Euler(0, 0, 270);
                    break;
            }
            SpriteArrow.transform.localPosition = arrowPosition;
            SpriteArrow.transform.rotation = arrowRotation;
            DecideTypeAndOpenToolTip(showImmediately, useTimer, _doOpenCloseOperationsWithoutAnim);
        }

        /// <summary>
        /// Lays the tooltip out in the reference collider's local space, then moves it under the
        /// shared tooltip container. The caller must already have sized Background and LabelDesc,
        /// because the pivot placement below reads their width and height.
        /// </summary>
        protected void OpenToolTipForGenericBackground(BoxCollider referenceCollider, Vector3 toolTipOffset,
            ArrowPositionTypes arrowPositionType, ToolTipPositionTypes toolTipPositionType, bool showImmediately,
            bool useTimer)
        {
            _isInOpeningTransaction = true;
            _isOpened = true;
            _showImmediately = showImmediately;

            // Parenting to the collider and zeroing the local position makes the collider's pivot
            // the origin, so size and center can be used directly as offsets.
            transform.parent = referenceCollider.transform;

            var x = referenceCollider.size.x/2;
            var y = referenceCollider.size.y/2 + ToolTipArrowOffset;
            var arrowPosition = new Vector3(x, y);
            var arrowRotation = Quaternion.Euler(0, 0, 90);


            transform.localPosition = Vector3.zero;
            switch (arrowPositionType)
            {
                case ArrowPositionTypes.None:
                    SpriteArrow.gameObject.SetActive(false);
                    break;
                case ArrowPositionTypes.Left:
                    SpriteArrow.gameObject.SetActive(true);
                    // For a collider of size 200x80 with center (0,0), Left puts the arrow at
                    // (113, 0), Right at (-113, 0), Top at (0, -53) and Bottom at (0, 53).
                    x = referenceCollider.size.x/2 + referenceCollider.center.x + ToolTipArrowOffset;
                    y = 0;
                    arrowPosition = new Vector3(x, y);
                    arrowRotation = Quaternion.Euler(0, 0, 180);
                    break;
                case ArrowPositionTypes.Right:
                    SpriteArrow.gameObject.SetActive(true);
                    x = -referenceCollider.size.x/2 - referenceCollider.center.x - ToolTipArrowOffset;
                    y = 0;
                    arrowPosition = new Vector3(x, y);
                    arrowRotation = Quaternion.Euler(0, 0, 0);
                    break;
                case ArrowPositionTypes.Top:
                    SpriteArrow.gameObject.SetActive(true);
                    x = 0;
                    y = -referenceCollider.size.y/2 - referenceCollider.center.y - ToolTipArrowOffset;
                    arrowPosition = new Vector3(x, y);
                    arrowRotation = Quaternion.Euler(0, 0, 90);
                    break;
                case ArrowPositionTypes.Bottom:
                    SpriteArrow.gameObject.SetActive(true);
                    x = 0;
                    y = referenceCollider.size.y/2 + referenceCollider.center.y + ToolTipArrowOffset;
                    arrowPosition = new Vector3(x, y);
                    arrowRotation = Quaternion.Euler(0, 0, 270);
                    break;
            }
            // The caller's offset shifts only the arrow; the background is then placed relative to
            // the arrow, so it follows it.
            SpriteArrow.transform.localPosition = arrowPosition + toolTipOffset;
            SpriteArrow.transform.rotation = arrowRotation;

            // Chooses Background's pivot so that the panel grows away from the arrow, then puts
            // LabelDesc at the panel's center. Combinations without a branch, such as Left with a
            // Right arrow, keep the pivot and positions the caller set.
            switch (toolTipPositionType)
            {
                case ToolTipPositionTypes.Left:
                    if (arrowPositionType == ArrowPositionTypes.Bottom)
                    {
                        // BottomLeft pivot placed 30 left of and 13 above the arrow: the panel
                        // extends up and to the right, and the label goes to its center at
                        // (width/2, height/2).
                        Background.pivot = UIWidget.Pivot.BottomLeft;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(-ToolTipPositionOffsetForPivotPlacement,
                                                                 ToolTipArrowOffset);
                        LabelDesc.transform.localPosition = new Vector3(Background.width/2, Background.height/2);
                    }
                    else if (arrowPositionType == ArrowPositionTypes.Left)
                    {
                        Background.pivot = UIWidget.Pivot.Left;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(ToolTipArrowOffset, 0);
                        LabelDesc.transform.localPosition = new Vector3(Background.width/2, 0);
                    }
                    else if (arrowPositionType == ArrowPositionTypes.Top)
                    {
                        Background.pivot = UIWidget.Pivot.TopLeft;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(-ToolTipPositionOffsetForPivotPlacement,
                                                                 -ToolTipArrowOffset);
                        LabelDesc.transform.localPosition = new Vector3(Background.width/2, -Background.height/2);
                    }
                    break;
                case ToolTipPositionTypes.Center:
                    if (arrowPositionType == ArrowPositionTypes.Bottom)
                    {
                        Background.pivot = UIWidget.Pivot.Bottom;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(0, ToolTipArrowOffset);
                        LabelDesc.transform.localPosition = new Vector3(0, Background.height/2);
                    }
                    else if (arrowPositionType == ArrowPositionTypes.Left)
                    {
                        Background.pivot = UIWidget.Pivot.Left;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(ToolTipArrowOffset, 0);
                        LabelDesc.transform.localPosition = new Vector3(Background.width/2, 0);
                    }
                    else if (arrowPositionType == ArrowPositionTypes.Top)
                    {
                        Background.pivot = UIWidget.Pivot.Top;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(0, -ToolTipArrowOffset);
                        LabelDesc.transform.localPosition = new Vector3(0, -Background.height/2);
                    }
                    else if (arrowPositionType == ArrowPositionTypes.Right)
                    {
                        Background.pivot = UIWidget.Pivot.Right;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(-ToolTipArrowOffset, 0);
                        LabelDesc.transform.localPosition = new Vector3(-Background.width/2, 0);
                    }
                    break;
                case ToolTipPositionTypes.Right:
                    if (arrowPositionType == ArrowPositionTypes.Bottom)
                    {
                        // Mirror of the Left/Bottom case: the BottomRight pivot sits 30 to the
                        // right of the arrow, so the panel extends up and to the left.
                        Background.pivot = UIWidget.Pivot.BottomRight;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(ToolTipPositionOffsetForPivotPlacement,
                                                                 ToolTipArrowOffset);
                        LabelDesc.transform.localPosition = new Vector3(-Background.width/2, Background.height/2);
                    }
                    else if (arrowPositionType == ArrowPositionTypes.Right)
                    {
                        Background.pivot = UIWidget.Pivot.Right;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(-ToolTipArrowOffset, 0);
                        LabelDesc.transform.localPosition = new Vector3(-Background.width/2, 0);
                    }
                    else if (arrowPositionType == ArrowPositionTypes.Top)
                    {
                        Background.pivot = UIWidget.Pivot.TopRight;
                        Background.transform.localPosition = SpriteArrow.transform.localPosition +
                                                             new Vector3(ToolTipPositionOffsetForPivotPlacement,
                                                                 -ToolTipArrowOffset);
                        LabelDesc.transform.localPosition = new Vector3(-Background.width/2, -Background.height/2);
                    }
                    break;
            }

            // Unity's parent setter keeps the world position, so the layout worked out near the
            // collider stays in place after the move into the tooltip container.
            transform.parent = LT.CommonUIController.ToolTipsTransform.transform;
            DecideTypeAndOpenToolTip(showImmediately, useTimer);
        }

        /// <summary>
        /// Shared final step of both placement routines. It cancels a pending auto-close and then
        /// takes one of three paths: no animation, scale-in animation, or immediate show. The
        /// opening flag is cleared only once the tooltip is fully shown, and the timer starts only
        /// after that.
        /// </summary>
        private void DecideTypeAndOpenToolTip(bool showImmediately, bool useTimer,
            bool doOpenCloseOperationsWithoutAnim = false)
        {
            if (_isTooltipCoroutineRunning)
            {
                // The coroutine is started by name, which is what allows this by-name
                // StopCoroutine to stop it; reopening therefore restarts the countdown instead of
                // closing early.
                StopCoroutine("WaitAndCloseToolTip");
                _isTooltipCoroutineRunning = false;
                _toolTipDuration = 3;
            }

            if (doOpenCloseOperationsWithoutAnim)
            {
                transform.localScale = Vector3.one;
                gameObject.SetActive(true);
                _isInOpeningTransaction = false;
                if (useTimer)
                {
                    StartCoroutine("WaitAndCloseToolTip");
                }
                return;
            }

            if (!showImmediately)
                PanAnimation.Scale(gameObject, Vector3.one*0.8f, transform.localScale, 0.4f, LeanTweenType.easeOutBack, 0f,
                    ScreenOperationsAfterAnimate.Open, delegate
                    {
                        _isInOpeningTransaction = false;
                        if (useTimer)
                        {
                            StartCoroutine("WaitAndCloseToolTip");
                        }
                    });
            else
            {
                transform.localScale = Vector3.one;
                gameObject.SetActive(true);
                _isInOpeningTransaction = false;
                if (useTimer)
                {
                    StartCoroutine("WaitAndCloseToolTip");
                }
            }
        }

        /// <summary>
        /// Closes with the mode recorded at open time, and only if the tooltip is still open when
        /// the wait ends, because it may have been closed by a click or an event meanwhile.
        /// </summary>
        private IEnumerator WaitAndCloseToolTip()
        {
            _isTooltipCoroutineRunning = true;
            yield return new WaitForSeconds(_toolTipDuration);

            _isTooltipCoroutineRunning = false;
            if (_isOpened)
            {
                CloseToolTip(_showImmediately);
            }
        }

        /// <summary>
        /// A close that isn't immediate is ignored while an open or close animation is running; an
        /// immediate close always goes through for an open tooltip. The opened flag is cleared
        /// before the animation, so a new open is not blocked by it, though the closing flag still
        /// blocks one that isn't immediate until the animation ends.
        /// </summary>
        public void CloseToolTip(bool closeImmediately = false)
        {
            if ((_isInOpeningTransaction || _isInClosingTransaction) && !closeImmediately)
                return;

            if (!_isOpened)
            {
                return;
            }

            _isInClosingTransaction = true;
            _isOpened = false;
            if (!closeImmediately && !_doOpenCloseOperationsWithoutAnim)
            {
                // Shrinks to 0.4 of full size over 0.4 seconds; the closing flag is cleared in the
                // callback, so requests that aren't immediate wait for the animation to finish.
                PanAnimation.Scale(gameObject, transform.localScale, Vector3.one*0.4f, 0.4f,
                    LeanTweenType.easeInOutBack, 0f,
                    ScreenOperationsAfterAnimate.Close, delegate
                    {
                        _isInClosingTransaction = false;
                    });
            }
            else
            {
                gameObject.SetActive(false);
                _isInClosingTransaction = false;
            }
        }
    }
}

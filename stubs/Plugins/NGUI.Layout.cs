// Stand-in for NGUI: layout and scrolling (UIGrid, UITable, UIScrollView, UIDragScrollView, UICenterOnChild, SpringPanel, UIDragDropContainer).
using System;
using System.Collections.Generic;
using UnityEngine;

// Places its children in cells: row after row (Horizontal) or column after column (Vertical), from the grid's origin to the right and down.
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;
    public Comparison<Transform> onCustomSort;

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow) Reposition();
    }

    // The children that take a cell, in layout order.
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        }
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (onCustomSort != null && (sorting == Sorting.Custom || sorting == Sorting.None)) StableSort(list, onCustomSort);
        return list;
    }

    static void StableSort(List<Transform> list, Comparison<Transform> comparison)
    {
        var order = new Dictionary<Transform, int>();
        for (int i = 0; i < list.Count; i++) order[list[i]] = i;
        list.Sort((a, b) => { int result = comparison(a, b); return result != 0 ? result : order[a].CompareTo(order[b]); });
    }

    public Transform GetChild(int index)
    {
        var list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }

    public void Reposition()
    {
        repositionNow = false;
        var list = GetChildList();
        int x = 0, y = 0;
        foreach (var child in list)
        {
            float depth = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

public class UITable : MonoBehaviour
{
}

public class UIDragDropContainer : MonoBehaviour
{
}

// Moves the content of a clipped UIPanel (on the same object): the object moves and the clip offset moves back, so the window stays still.
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Vertical;
    public float momentumAmount = 35f;
    public float scrollWheelFactor = 0.25f;
    public bool restrictWithinPanel = true;
    // World-space distance still to travel; Update spends it over the following frames.
    public Vector3 currentMomentum = Vector3.zero;
    public OnDragNotification onDragStarted;

    UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    // Left, bottom, right, top of the child widgets, in the scroll view's own space.
    internal Vector4 bounds
    {
        get
        {
            float left = float.MaxValue, bottom = float.MaxValue, right = float.MinValue, top = float.MinValue;
            foreach (var widget in GetComponentsInChildren<UIWidget>())
            {
                if (!widget.enabled) continue;
                var rect = widget.localRect;
                var low = transform.InverseTransformPoint(widget.transform.TransformPoint(new Vector3(rect.x, rect.y, 0f)));
                var high = transform.InverseTransformPoint(widget.transform.TransformPoint(new Vector3(rect.z, rect.w, 0f)));
                left = Mathf.Min(left, Mathf.Min(low.x, high.x)); right = Mathf.Max(right, Mathf.Max(low.x, high.x));
                bottom = Mathf.Min(bottom, Mathf.Min(low.y, high.y)); top = Mathf.Max(top, Mathf.Max(low.y, high.y));
            }
            return left > right ? Vector4.zero : new Vector4(left, bottom, right, top);
        }
    }

    // The visible window: left, bottom, right, top in the scroll view's own space.
    Vector4 window
    {
        get
        {
            var clip = panel != null ? panel.finalClipRegion : Vector4.zero;
            return new Vector4(clip.x - clip.z * 0.5f, clip.y - clip.w * 0.5f, clip.x + clip.z * 0.5f, clip.y + clip.w * 0.5f);
        }
    }

    // True when the content is larger than the window along a direction it may move in.
    public bool shouldMove
    {
        get
        {
            var content = bounds;
            var view = window;
            bool wider = content.z - content.x > view.z - view.x + 0.5f;
            bool taller = content.w - content.y > view.w - view.y + 0.5f;
            if (movement == Movement.Horizontal) return wider;
            if (movement == Movement.Vertical) return taller;
            return wider || taller;
        }
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null) panel.clipOffset = panel.clipOffset - new Vector2(relative.x, relative.y);
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
    }

    // x 0 .. 1 from the left end to the right end of the content, y 0 .. 1 from its top to its bottom.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        DisableSpring();
        var content = bounds;
        var view = window;
        var offset = Vector3.zero;
        if (movement != Movement.Vertical && content.z - content.x > view.z - view.x)
            offset.x = view.x - Mathf.Lerp(content.x, content.z - (view.z - view.x), x);
        else if (movement != Movement.Vertical) offset.x = view.x - content.x;
        if (movement != Movement.Horizontal && content.w - content.y > view.w - view.y)
            offset.y = view.w - Mathf.Lerp(content.w, content.y + (view.w - view.y), y);
        else if (movement != Movement.Horizontal) offset.y = view.w - content.w;
        MoveRelative(offset);
    }

    // Back to the start: the top-left end of the content in the window.
    public void ResetPosition()
    {
        currentMomentum = Vector3.zero;
        SetDragAmount(0f, 0f, false);
    }

    // Keeps the content covering the window where it can.
    public void UpdatePosition()
    {
        if (restrictWithinPanel) RestrictWithinBounds();
    }

    public void UpdateScrollbars() { }

    public void RestrictWithinBounds()
    {
        var content = bounds;
        var view = window;
        var offset = Vector3.zero;
        if (movement != Movement.Vertical)
        {
            if (content.z - content.x <= view.z - view.x) offset.x = view.x - content.x;
            else if (content.x > view.x) offset.x = view.x - content.x;
            else if (content.z < view.z) offset.x = view.z - content.z;
        }
        if (movement != Movement.Horizontal)
        {
            if (content.w - content.y <= view.w - view.y) offset.y = view.w - content.w;
            else if (content.w < view.w) offset.y = view.w - content.w;
            else if (content.y > view.y) offset.y = view.y - content.y;
        }
        if (offset != Vector3.zero) MoveRelative(offset);
    }

    public void DisableSpring()
    {
        var spring = GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
    }

    // The mouse wheel or an arrow button: a positive delta brings the content further right or down into view.
    public void Scroll(float delta)
    {
        if (!enabled || !shouldMove) return;
        var direction = movement == Movement.Horizontal ? Vector3.left : Vector3.up;
        currentMomentum += transform.TransformVector(direction * delta * scrollWheelFactor * (movement == Movement.Horizontal ? window.z - window.x : window.w - window.y));
    }

    void LateUpdate()
    {
        if (currentMomentum.sqrMagnitude < 1e-8f) return;
        var step = currentMomentum * Mathf.Min(1f, RealTime.deltaTime * 9f);
        if (currentMomentum.sqrMagnitude < 1e-6f) step = currentMomentum;
        currentMomentum -= step;
        MoveAbsolute(step);
        if (currentMomentum.sqrMagnitude < 1e-8f)
        {
            currentMomentum = Vector3.zero;
            if (restrictWithinPanel) RestrictWithinBounds();
        }
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

// Pulls the object's local position to `target` over the frames, moving the panel's clip offset back as it goes.
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        var before = transform.localPosition;
        var after = Vector3.Lerp(before, target, Mathf.Min(1f, RealTime.deltaTime * strength));
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        var scrollView = GetComponent<UIScrollView>();
        if (scrollView != null) scrollView.MoveRelative(after - before);
        else transform.localPosition = after;
        if (done) enabled = false;
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var spring = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        spring.target = pos;
        spring.strength = strength;
        spring.enabled = true;
        return spring;
    }
}

// Centres its object in the scroll view when clicked, through the UICenterOnChild above it.
public class UICenterOnClick : MonoBehaviour
{
    public void OnClick()
    {
        var center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        if (center != null && center.enabled) center.CenterOn(transform);
    }
}

// Brings a child of the scroll view's content to the middle of the window.
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public OnCenterCallback onCenter;

    public void CenterOn(Transform target)
    {
        var scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scrollView == null || target == null) return;
        var clip = scrollView.panel != null ? scrollView.panel.finalClipRegion : Vector4.zero;
        var where = scrollView.transform.InverseTransformPoint(target.position);
        var offset = new Vector3(clip.x - where.x, clip.y - where.y, 0f);
        if (scrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
        if (scrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
        scrollView.currentMomentum = Vector3.zero;
        SpringPanel.Begin(scrollView.gameObject, scrollView.transform.localPosition + offset, springStrength);
        if (onCenter != null) onCenter(target.gameObject);
    }
}

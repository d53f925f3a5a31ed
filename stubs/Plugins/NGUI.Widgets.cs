// Stand-in for NGUI: UIRect, UIWidget and the drawn widgets (UILabel, UISprite, UITexture), UIAtlas, UIPanel, UIRoot, UIStretch; they keep what they are given, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    // One side's anchor: the side lies at `relative` (0 left/bottom .. 1 right/top) of the target's rectangle, plus `absolute` pixels.
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    internal bool isAnchored { get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; } }

    // The anchors' targets are read afresh at each update, so there is nothing cached to reset.
    public void ResetAnchors() { }

    public virtual void UpdateAnchors() { }

    public void ResetAndUpdateAnchors()
    {
        ResetAnchors();
        UpdateAnchors();
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(0, value); } }
    public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(0, value); } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    // Where the widget's own position lies inside its rectangle: (0,0) bottom-left .. (1,1) top-right.
    internal Vector2 pivotOffset
    {
        get
        {
            int index = (int)mPivot;
            return new Vector2((index % 3) * 0.5f, 1f - (index / 3) * 0.5f);
        }
    }

    // The rectangle's left, bottom, right, top in the widget's own space.
    internal Vector4 localRect
    {
        get
        {
            var offset = pivotOffset;
            float left = -offset.x * mWidth, bottom = -offset.y * mHeight;
            return new Vector4(left, bottom, left + mWidth, bottom + mHeight);
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public virtual void MakePixelPerfect()
    {
        var position = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), Mathf.Round(position.z));
    }

    public virtual void MarkAsChanged() { }

    // The widget is told it moved under another parent; nothing is drawn, so there is no panel to move it to.
    public void ParentHasChanged() { }

    // Each frame (and when called to refresh at once): an anchored widget follows its anchors.
    public virtual void Update()
    {
        if (isAnchored) UpdateAnchors();
    }

    // Moves the sides that have an anchor target onto that target's rectangle, in the parent's space.
    public override void UpdateAnchors()
    {
        var rect = localRect;
        var position = transform.localPosition;
        float left = position.x + rect.x, bottom = position.y + rect.y, right = position.x + rect.z, top = position.y + rect.w;
        bool horizontal = false, vertical = false;
        if (leftAnchor.target) { left = Side(leftAnchor, true); horizontal = true; }
        if (rightAnchor.target) { right = Side(rightAnchor, true); horizontal = true; }
        if (bottomAnchor.target) { bottom = Side(bottomAnchor, false); vertical = true; }
        if (topAnchor.target) { top = Side(topAnchor, false); vertical = true; }
        if (!horizontal && !vertical) return;
        if (leftAnchor.target && !rightAnchor.target) right = left + mWidth;
        if (!leftAnchor.target && rightAnchor.target) left = right - mWidth;
        if (bottomAnchor.target && !topAnchor.target) top = bottom + mHeight;
        if (!bottomAnchor.target && topAnchor.target) bottom = top - mHeight;
        mWidth = Mathf.Max(0, Mathf.RoundToInt(right - left));
        mHeight = Mathf.Max(0, Mathf.RoundToInt(top - bottom));
        var offset = pivotOffset;
        transform.localPosition = new Vector3(left + offset.x * mWidth, bottom + offset.y * mHeight, position.z);
    }

    float Side(AnchorPoint anchor, bool horizontal)
    {
        var target = anchor.target;
        var widget = target.GetComponent<UIWidget>();
        var rect = (object)widget != null ? widget.localRect : Vector4.zero;
        var low = target.TransformPoint(new Vector3(rect.x, rect.y, 0f));
        var high = target.TransformPoint(new Vector3(rect.z, rect.w, 0f));
        var parent = transform.parent;
        if ((object)parent != null) { low = parent.InverseTransformPoint(low); high = parent.InverseTransformPoint(high); }
        return horizontal ? Mathf.Lerp(low.x, high.x, anchor.relative) + anchor.absolute : Mathf.Lerp(low.y, high.y, anchor.relative) + anchor.absolute;
    }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ResizeFreely, ResizeHeight }
    public enum Effect { None, Outline }

    [SerializeField] string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize = 16;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

    // The widget takes the size of its texture.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mTexture != null) SetDimensions(mTexture.width, mTexture.height);
    }
}

public class UIAtlas : MonoBehaviour
{
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    // Centre x, y and size x (z), y (w) of the clipped area, before the clip offset.
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
    public Vector4 finalClipRegion { get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); } }
    public float width { get { return mClipRange.z; } }
}

public class UIRoot : MonoBehaviour
{
    // Screen pixels per UI pixel; the stand-in draws nothing, so one.
    public float pixelSizeAdjustment { get { return 1f; } }
}

public class UIStretch : MonoBehaviour
{
}

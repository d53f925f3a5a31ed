// Stand-in for NGUI: the controls (UIButton, UIButtonScale, UIToggle, UIInput, UIPopupList, UIProgressBar, UISlider, UIScrollBar); they keep their value and run their delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

// Grows the target while it is pressed.
public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

    Vector3 mScale;
    bool mStarted;

    void Start()
    {
        if (tweenTarget == null) tweenTarget = transform;
        mScale = tweenTarget.localScale;
        mStarted = true;
    }

    void OnPress(bool isPressed)
    {
        if (!enabled || !mStarted) return;
        tweenTarget.localScale = isPressed ? Vector3.Scale(mScale, pressed) : mScale;
    }

    void OnDisable()
    {
        if (mStarted && tweenTarget != null) tweenTarget.localScale = mScale;
    }
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> list = new List<UIToggle>();

    public static UIToggle current;

    // Toggles sharing a group number other than 0 are radio buttons: turning one on turns the others off.
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value) return;
            mIsActive = value;
            if (value && group != 0)
                foreach (var toggle in list.ToArray())
                    if (toggle != this && toggle.group == group) toggle.value = false;
            var previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    // A click flips the toggle; a radio button that is on stays on.
    void OnClick()
    {
        if (enabled && !(group != 0 && mIsActive)) value = !value;
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public int characterLimit;
    public Color activeTextColor = Color.white;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText = "";
    bool mDoInit = true;

    // Shown by the label while the value is empty.
    public string defaultText
    {
        get { return mDefaultText; }
        set { Init(); mDefaultText = value ?? ""; UpdateLabel(); }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            Init();
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    // Selecting the input gives it the keyboard focus (UICamera.selectedObject) and sends OnSelect.
    public bool isSelected
    {
        get { return UICamera.selectedObject == gameObject; }
        set
        {
            if (value == isSelected) return;
            if (value)
            {
                if (UICamera.selectedObject != null) UICamera.Notify(UICamera.selectedObject, "OnSelect", false);
                UICamera.selectedObject = gameObject;
                UICamera.Notify(gameObject, "OnSelect", true);
            }
            else
            {
                UICamera.selectedObject = null;
                UICamera.Notify(gameObject, "OnSelect", false);
            }
        }
    }

    void Start() { Init(); UpdateLabel(); }

    // At its first use the input takes its label's text (as the scene or a script left it) as its default text.
    void Init()
    {
        if (!mDoInit || label == null) return;
        mDoInit = false;
        mDefaultText = label.text;
    }

    void UpdateLabel()
    {
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}

public class UIPopupList : MonoBehaviour
{
    public string value;
}

public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;

    [SerializeField] float mValue = 1f;

    // 0 .. 1.
    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }

    // The alpha of the bar's widgets.
    public float alpha
    {
        get { var widget = GetComponent<UIWidget>() ?? foregroundWidget; return widget != null ? widget.alpha : 1f; }
        set
        {
            foreach (var widget in GetComponentsInChildren<UIWidget>(true)) widget.alpha = value;
        }
    }
}

public class UISlider : UIProgressBar
{
    public delegate void OnDragFinished();

    public OnDragFinished onDragFinished;

    // The player lets go of the thumb.
    void OnPress(bool isPressed)
    {
        if (!isPressed && onDragFinished != null) onDragFinished();
    }
}

public class UIScrollBar : UISlider
{
}

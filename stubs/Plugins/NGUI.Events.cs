// Stand-in for NGUI: UICamera (delivers OnPress/OnClick/OnHover/OnSelect/OnSubmit to GameObjects by SendMessage), UIEventListener, EventDelegate, NGUITools, RealTime.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // One touch or mouse button and what it is doing.
    public class MouseOrTouch
    {
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
    }

    static readonly List<UICamera> list = new List<UICamera>();

    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -100;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;
    public static GameObject fallThrough;

    public bool useMouse = true;
    public LayerMask eventReceiverMask = -1;

    // The first enabled UI camera.
    public static UICamera eventHandler { get { return list.Count > 0 ? list[0] : null; } }

    public static Camera mainCamera { get { var handler = eventHandler; return (object)handler != null ? handler.GetComponent<Camera>() : null; } }

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }

    // Sends a message to a live object, or to fallThrough when there is none; missing receivers are fine.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null) go = fallThrough;
        if (go == null || !go.activeInHierarchy) return;
        if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // Host/test entry: a left-button click on the object, as a player's tap would give it:
    // OnPress(true), selection (OnSelect), OnPress(false), OnClick. As NGUI's ray, it reaches only
    // an active object with an enabled collider.
    public static void Click(GameObject target)
    {
        var collider = target != null && target.activeInHierarchy ? target.GetComponent<Collider>() : null;
        if (collider == null || !collider.enabled) return;
        var touch = new MouseOrTouch { current = target, pressed = target };
        currentTouch = touch;
        currentTouchID = -1;
        hoveredObject = target;
        Notify(target, "OnPress", true);
        if (selectedObject != target)
        {
            if (selectedObject != null) Notify(selectedObject, "OnSelect", false);
            selectedObject = target;
            Notify(target, "OnSelect", true);
        }
        Notify(target, "OnPress", false);
        Notify(target, "OnClick", null);
        currentTouch = null;
    }

    // Host/test entry: the pointer enters (true) or leaves (false) the object.
    public static void Hover(GameObject target, bool isOver)
    {
        hoveredObject = isOver ? target : null;
        Notify(target, "OnHover", isOver);
    }

    // Host/test entry: the submit key (Enter) on the object, or on the selected object when null.
    public static void Submit(GameObject target)
    {
        Notify(target ?? selectedObject, "OnSubmit", null);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onHover;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }

    // The object's listener, added when it has none.
    public static UIEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

// A call kept in a list (onClick, onChange...): a delegate, or a behaviour and the name of its method.
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    MonoBehaviour mTarget;
    string mMethodName;

    public EventDelegate(Callback call) { mCallback = call; }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        var method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (method == null) return false;
        method.Invoke(mTarget, null);
        return true;
    }

    public override bool Equals(object obj)
    {
        var callback = obj as Callback;
        if (callback != null) return mCallback != null && mCallback.Equals(callback);
        var other = obj as EventDelegate;
        if (other == null) return false;
        if (mCallback != null || other.mCallback != null) return mCallback != null && mCallback.Equals(other.mCallback);
        return (object)mTarget == (object)other.mTarget && mMethodName == other.mMethodName;
    }

    public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode(); }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var call in list.ToArray())
            if (call != null) call.Execute();
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (var existing in list)
            if (existing.Equals(callback)) return existing;
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        for (int i = 0; i < list.Count; i++)
            if (list[i].Equals(callback)) { list.RemoveAt(i); return true; }
        return false;
    }
}

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : go.GetComponentInParent<T>();
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans == null ? null : trans.gameObject.GetComponentInParent<T>();
    }

    // Calls the named method (public or not, without arguments) on every T in the object and its children.
    public static void ExecuteAll<T>(GameObject root, string funcName) where T : Component
    {
        foreach (var component in root.GetComponentsInChildren<T>(true))
        {
            var method = component.GetType().GetMethod(funcName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null) method.Invoke(component, null);
        }
    }

    // A copy of the prefab under the parent, with an identity local transform and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            var t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // Takes a GameObject out of its parent at once, then destroys it.
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        var go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }
}

// Real (unscaled) time, which NGUI uses so that a paused game still animates its interface.
public static class RealTime
{
    public static float time { get { return Time.realtimeSinceStartup; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

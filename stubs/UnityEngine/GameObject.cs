// Stand-in for the Unity engine: GameObject, its component list, active state, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        readonly Transform transformComponent;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            isAsset = asAsset;
            transformComponent = new Transform();
            transformComponent.gameObject = this;
            components.Add(transformComponent);
            Engine.Register(this);
        }

        public Transform transform { get { return transformComponent; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted in this stub, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept in this stub; Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var current = transformComponent; (object)current != null; current = current.parentTransform)
                    if (!current.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Engine.RefreshTree(transformComponent);
        }

        /// <summary>
        /// Only compares strings in this stub; Unity logs an error when the tag is not defined in
        /// the project.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (required != null && GetComponent(required) == null) AddComponent(required);
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var component in components)
                if (type.IsInstanceOfType(component)) return component;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var component in components)
                if (component.GetType().Name == type) return component;
            return null;
        }

        public T[] GetComponents<T>() { return ComponentSearch.Convert<T>(GetComponents(typeof(T))); }

        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component[] GetComponents(Type type) { return components.FindAll(type.IsInstanceOfType).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var found = ComponentSearch.InChildren(transformComponent, type, includeInactive, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return ComponentSearch.Convert<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return ComponentSearch.InChildren(transformComponent, type, includeInactive, false).ToArray(); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            var found = ComponentSearch.InParent(transformComponent, type, false, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive) { return ComponentSearch.Convert<T>(GetComponentsInParent(typeof(T), includeInactive)); }

        public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }

        public Component[] GetComponentsInParent(Type type, bool includeInactive) { return ComponentSearch.InParent(transformComponent, type, includeInactive, false).ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(new[] { this }, methodName, value, options); }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            var targets = new List<GameObject>();
            for (var current = transformComponent; (object)current != null; current = current.parentTransform) targets.Add(current.gameObject);
            Messages.Send(targets, methodName, value, options);
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            var targets = new List<GameObject>();
            foreach (var transform in ComponentSearch.Tree(transformComponent))
                if (transform.gameObject.activeInHierarchy) targets.Add(transform.gameObject);
            Messages.Send(targets, methodName, parameter, options);
        }

        public static GameObject Find(string name)
        {
            var path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (var gameObject in Engine.SceneObjects())
            {
                if (!gameObject.activeInHierarchy) continue;
                if (slash < 0)
                {
                    if (gameObject.name == path && (!name.StartsWith("/") || (object)gameObject.transform.parentTransform == null)) return gameObject;
                }
                else if ((!name.StartsWith("/") || (object)gameObject.transform.parentTransform == null) && gameObject.name == path.Substring(0, slash))
                {
                    var child = gameObject.transform.Find(path.Substring(slash + 1));
                    if (child != null && child.gameObject.activeInHierarchy) return child.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var gameObject in Engine.SceneObjects())
                if (gameObject.activeInHierarchy && gameObject.tag == tag) return gameObject;
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    static class ComponentSearch
    {
        internal static T[] Convert<T>(Component[] found)
        {
            var result = new T[found.Length];
            for (int i = 0; i < found.Length; i++) result[i] = (T)(object)found[i];
            return result;
        }

        internal static List<Transform> Tree(Transform root)
        {
            var result = new List<Transform> { root };
            for (int i = 0; i < result.Count; i++)
            {
                // depth first: insert the children right after their parent
                result.InsertRange(i + 1, result[i].children);
            }
            return result;
        }

        internal static List<Component> InChildren(Transform root, Type type, bool includeInactive, bool firstOnly)
        {
            var result = new List<Component>();
            foreach (var transform in Tree(root))
            {
                if (!includeInactive && !transform.gameObject.activeInHierarchy) continue;
                foreach (var component in transform.gameObject.components)
                {
                    if (!type.IsInstanceOfType(component)) continue;
                    result.Add(component);
                    if (firstOnly) return result;
                }
            }
            return result;
        }

        internal static List<Component> InParent(Transform start, Type type, bool includeInactive, bool firstOnly)
        {
            var result = new List<Component>();
            for (var transform = start; (object)transform != null; transform = transform.parentTransform)
            {
                if (!includeInactive && !transform.gameObject.activeInHierarchy) continue;
                foreach (var component in transform.gameObject.components)
                {
                    if (!type.IsInstanceOfType(component)) continue;
                    result.Add(component);
                    if (firstOnly) return result;
                }
            }
            return result;
        }
    }
}

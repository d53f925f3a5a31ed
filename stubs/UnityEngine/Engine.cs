// Stand-in for the Unity engine: the frame loop behind the scripts (lifecycle calls, coroutines, Invoke, Destroy, messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Engine
    {
        enum Phase { Update, Fixed, EndOfFrame, Waiting }

        sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time, repeatRate;
            public bool cancelled;
        }

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> sceneLoads = new List<Action>();
        static float fixedTimeLeft;

        internal static void QueueSceneLoad(Action load) { sceneLoads.Add(load); }

        internal static List<GameObject> SceneObjects() { return sceneObjects; }

        internal static void Register(GameObject gameObject)
        {
            if (!gameObject.isAsset) sceneObjects.Add(gameObject);
        }

        internal static void Added(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if ((object)behaviour == null || component.owner.isAsset) return;
            behaviours.Add(behaviour);
            Refresh(behaviour);
        }

        // Calls Awake, OnEnable or OnDisable as the behaviour's enabled and active state now asks.
        internal static void Refresh(MonoBehaviour behaviour)
        {
            var gameObject = behaviour.owner;
            if (behaviour.isDestroyed || gameObject.isAsset) return;
            bool active = gameObject.activeInHierarchy && !behaviour.dying;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Messages.Call(behaviour, "Awake");
                if (behaviour.isDestroyed) return;
                active = gameObject.activeInHierarchy && !behaviour.dying;
            }
            bool shouldLive = active && behaviour.enabled;
            if (shouldLive && !behaviour.live) { behaviour.live = true; Messages.Call(behaviour, "OnEnable"); }
            else if (!shouldLive && behaviour.live) { behaviour.live = false; Messages.Call(behaviour, "OnDisable"); }
            if (!active) StopCoroutines(behaviour, coroutine => true);
        }

        internal static void RefreshTree(Transform root)
        {
            if (root.owner.isAsset) return;
            foreach (var transform in ComponentSearch.Tree(root))
                foreach (var component in transform.owner.components.ToArray())
                    if (component is MonoBehaviour) Refresh((MonoBehaviour)component);
        }

        // Puts a tree built out of the scene (a clone) into the scene, then wakes it.
        internal static void BringIntoScene(Transform root)
        {
            foreach (var transform in ComponentSearch.Tree(root))
            {
                transform.owner.isAsset = false;
                sceneObjects.Add(transform.owner);
                foreach (var component in transform.owner.components)
                    if (component is MonoBehaviour) behaviours.Add((MonoBehaviour)component);
            }
            RefreshTree(root);
        }

        // Takes a tree out of the scene, to serve as an asset (a prefab) that Instantiate copies.
        internal static void TakeOutOfScene(Transform root)
        {
            if ((object)root.parentTransform != null) { root.parentTransform.children.Remove(root); root.parentTransform = null; }
            foreach (var transform in ComponentSearch.Tree(root))
            {
                transform.owner.isAsset = true;
                sceneObjects.Remove(transform.owner);
                foreach (var component in transform.owner.components)
                    if (component is MonoBehaviour) { behaviours.Remove((MonoBehaviour)component); StopCoroutines((MonoBehaviour)component, coroutine => true); }
            }
            root.owner.activeSelfValue = true;
        }

        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            var found = new List<Object>();
            foreach (var gameObject in sceneObjects)
            {
                if (!gameObject.activeInHierarchy) continue;
                if (type.IsInstanceOfType(gameObject)) found.Add(gameObject);
                else foreach (var component in gameObject.components)
                        if (type.IsInstanceOfType(component)) found.Add(component);
                if (firstOnly && found.Count > 0) break;
            }
            return found;
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var gameObject = obj as GameObject;
            var component = obj as Component;
            if ((object)gameObject != null) DestroyGameObject(gameObject);
            else if ((object)component == null) obj.isDestroyed = true;
            else if (component is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else
            {
                var behaviour = component as MonoBehaviour;
                if ((object)behaviour != null) Dispose(behaviour);
                component.owner.components.Remove(component);
                component.isDestroyed = true;
            }
        }

        static void DestroyGameObject(GameObject gameObject)
        {
            var tree = ComponentSearch.Tree(gameObject.transform);
            foreach (var transform in tree)
                foreach (var component in transform.owner.components.ToArray())
                    if (component is MonoBehaviour) Dispose((MonoBehaviour)component);
            var parent = gameObject.transform.parentTransform;
            if ((object)parent != null) parent.children.Remove(gameObject.transform);
            foreach (var transform in tree)
            {
                foreach (var component in transform.owner.components) component.isDestroyed = true;
                transform.owner.isDestroyed = true;
                sceneObjects.Remove(transform.owner);
            }
        }

        static void Dispose(MonoBehaviour behaviour)
        {
            if (behaviour.dying) return;
            behaviour.dying = true;
            Refresh(behaviour);
            if (behaviour.awoken) Messages.Call(behaviour, "OnDestroy");
            behaviours.Remove(behaviour);
            StopCoroutines(behaviour, coroutine => true);
            CancelInvokes(behaviour, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy || owner.dying || owner.owner.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                var top = coroutine.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception exception) { Debug.LogException(exception); coroutine.done = true; return; }
                if (coroutine.done) return;
                if (!more)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count > 0) continue;
                    coroutine.done = true;
                    foreach (var waiter in coroutine.waiters.ToArray()) Advance(waiter);
                    return;
                }
                var yielded = top.Current;
                var nested = yielded as IEnumerator;
                if (nested != null) { coroutine.stack.Push(nested); continue; }
                Wait(coroutine, yielded);
                return;
            }
        }

        static void Wait(Coroutine coroutine, object yielded)
        {
            coroutine.phase = (int)Phase.Update;
            coroutine.yieldFrame = Time.frameCount;
            coroutine.ready = null;
            var seconds = yielded as WaitForSeconds;
            var other = yielded as Coroutine;
            var operation = yielded as AsyncOperation;
            var download = yielded as WWW;
            if (seconds != null) { float until = Time.time + seconds.seconds; coroutine.ready = () => Time.time >= until; }
            else if (yielded is WaitForEndOfFrame) coroutine.phase = (int)Phase.EndOfFrame;
            else if (yielded is WaitForFixedUpdate) coroutine.phase = (int)Phase.Fixed;
            else if (other != null && !other.done) { coroutine.phase = (int)Phase.Waiting; other.waiters.Add(coroutine); }
            else if (operation != null) coroutine.ready = () => operation.isDone;
            else if (download != null) coroutine.ready = () => download.isDone;
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.done || coroutine.phase != (int)phase) continue;
                if (phase != Phase.EndOfFrame && Time.frameCount <= coroutine.yieldFrame) continue;
                bool ready;
                try { ready = coroutine.ready == null || coroutine.ready(); }
                catch (Exception exception) { Debug.LogException(exception); coroutine.done = true; continue; }
                if (ready) Advance(coroutine);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var coroutine in coroutines)
                if ((object)coroutine.owner == owner && !coroutine.done && match(coroutine)) coroutine.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            if (Messages.FindMethod(owner.GetType(), methodName, null) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new PendingInvoke { owner = owner, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (var pending in invokes)
                if ((object)pending.owner == owner && (methodName == null || pending.methodName == methodName)) pending.cancelled = true;
            invokes.RemoveAll(pending => pending.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return invokes.Exists(pending => !pending.cancelled && (object)pending.owner == owner && (methodName == null || pending.methodName == methodName));
        }

        static void RunInvokes()
        {
            foreach (var pending in invokes.ToArray())
            {
                if (pending.cancelled || pending.time > Time.time) continue;
                if (pending.owner.isDestroyed) { pending.cancelled = true; continue; }
                if (pending.repeatRate < 0f) pending.cancelled = true;
                else pending.time += Math.Max(pending.repeatRate, 0.0001f);
                Messages.Call(pending.owner, pending.methodName);
            }
            invokes.RemoveAll(pending => pending.cancelled);
        }

        static void CallOnLive(string methodName)
        {
            foreach (var behaviour in behaviours.ToArray())
                if (behaviour.live && behaviour.started && !behaviour.isDestroyed) Messages.Call(behaviour, methodName);
        }

        static void RunOnGUI()
        {
            List<MonoBehaviour> drawing = null;
            foreach (var behaviour in behaviours)
                if (Messages.FindMethod(behaviour.GetType(), "OnGUI", null) != null) (drawing = drawing ?? new List<MonoBehaviour>()).Add(behaviour);
            if (drawing == null) return;
            // OnGUI gets only the key, mouse and Repaint events here; Unity also sends a Layout
            // event ahead of each event, so code that relies on Layout never sees one in this
            // stub.
            foreach (var guiEvent in Event.FrameEvents())
            {
                Event.current = guiEvent;
                foreach (var behaviour in drawing)
                    if (behaviour.live && behaviour.started && !behaviour.isDestroyed) Messages.Call(behaviour, "OnGUI");
            }
            Event.current = null;
        }

        static void RunStarts()
        {
            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (var behaviour in behaviours.ToArray())
                {
                    if (!behaviour.live || behaviour.started || behaviour.isDestroyed) continue;
                    behaviour.started = true;
                    startedAny = true;
                    var routine = Messages.Call(behaviour, "Start") as IEnumerator;
                    if (routine != null && behaviour.live) StartCoroutine(behaviour, routine, "Start");
                }
            }
        }

        internal static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            RunStarts();
            fixedTimeLeft += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedTimeLeft >= Time.fixedDeltaTime)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                CallOnLive("FixedUpdate");
                RunCoroutines(Phase.Fixed);
                Time.EndFixedStep();
            }
            CallOnLive("Update");
            RunInvokes();
            RunCoroutines(Phase.Update);
            CallOnLive("LateUpdate");
            RunOnGUI();
            RunCoroutines(Phase.EndOfFrame);
            coroutines.RemoveAll(coroutine => coroutine.done);
            foreach (var pending in destroyQueue.ToArray())
            {
                if (pending.Value > Time.time) continue;
                destroyQueue.Remove(pending);
                DestroyNow(pending.Key);
            }
            while (sceneLoads.Count > 0)
            {
                var load = sceneLoads[0];
                sceneLoads.RemoveAt(0);
                load();
            }
            Input.EndFrame();
        }

        // Sends a message (OnApplicationQuit, OnApplicationPause, OnLevelWasLoaded...) to every behaviour in the scene.
        internal static void SendToAll(string methodName, object value)
        {
            foreach (var behaviour in behaviours.ToArray())
                if (!behaviour.isDestroyed && Messages.FindMethod(behaviour.GetType(), methodName, value) != null) Messages.Call(behaviour, methodName, value);
        }

        // Destroys the scene's objects, all of them or those not kept by DontDestroyOnLoad.
        internal static void ClearScene(bool keepDontDestroyOnLoad)
        {
            foreach (var gameObject in sceneObjects.ToArray())
                if ((object)gameObject.transform.parentTransform == null && !(keepDontDestroyOnLoad && gameObject.dontDestroyOnLoad)) DestroyNow(gameObject);
        }

        internal static void Reset()
        {
            ClearScene(false);
            sceneObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            sceneLoads.Clear();
            fixedTimeLeft = 0f;
            Time.Reset();
            Input.Reset();
        }
    }

    // Finds and calls script methods by name, as Unity does for its messages.
    static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        static MethodInfo[] Candidates(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (cache.TryGetValue(key, out found)) return found;
            var list = new List<MethodInfo>();
            for (var current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
                foreach (var method in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.Name == name && method.GetParameters().Length <= 1 && !method.ContainsGenericParameters) list.Add(method);
            return cache[key] = list.ToArray();
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo withoutArgument = null;
            foreach (var method in Candidates(type, name))
            {
                var parameters = method.GetParameters();
                if (parameters.Length == 0) { if (value == null) return method; withoutArgument = withoutArgument ?? method; }
                else if (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)) { if (value != null) return method; withoutArgument = withoutArgument ?? method; }
            }
            return withoutArgument;
        }

        internal static object Call(object target, string name) { return Call(target, name, null); }

        internal static object Call(object target, string name, object value)
        {
            var method = FindMethod(target.GetType(), name, value);
            if (method == null) return null;
            return Invoke(target, method, value);
        }

        static object Invoke(object target, MethodInfo method, object value)
        {
            try { return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException exception) { Debug.LogException(exception.InnerException ?? exception); return null; }
        }

        internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var gameObject in targets)
                foreach (var component in gameObject.activeInHierarchy ? gameObject.components.ToArray() : new Component[0])
                {
                    if (!(component is MonoBehaviour) || component.isDestroyed) continue;
                    var method = FindMethod(component.GetType(), name, value);
                    if (method == null) continue;
                    received = true;
                    Invoke(component, method, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}

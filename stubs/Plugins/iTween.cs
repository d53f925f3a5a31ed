// Stand-in for iTween (Pixelplacement): MoveBy, ScaleBy, ScaleFrom as components that run over the engine's frames, with Hash arguments, Stop and the tracked tween list.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.Pixelplacement.iTween
{
    public class iTween : MonoBehaviour
    {
        public enum EaseType { linear, easeInOutQuad, easeOutBack, easeInOutBack }
        public enum LoopType { none, loop, pingPong }

        enum Kind { MoveBy, ScaleBy, ScaleFrom }

        // The arguments of every running tween; a tween whose entry is gone stops.
        public static List<Hashtable> tweens = new List<Hashtable>();

        Hashtable args;
        Kind kind;
        Vector3 start, end;
        float time, delay, passed;
        /// <summary>
        /// This stub defaults to linear, whereas iTween's default ease type is easeOutExpo.
        /// </summary>
        EaseType easeType = EaseType.linear;
        LoopType loopType = LoopType.none;
        bool started, forward = true;

        // Arguments given as name, value, name, value...
        public static Hashtable Hash(params object[] args)
        {
            var table = new Hashtable(args.Length / 2);
            // An odd trailing argument is dropped silently, whereas iTween logs an error and
            // returns null for an odd count.
            for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
            return table;
        }

        public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
        public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleBy); }
        public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleFrom); }

        // Ends the object's tweens where they are.
        public static void Stop(GameObject target)
        {
            foreach (var tween in target.GetComponents<iTween>())
            {
                tweens.Remove(tween.args);
                Destroy(tween);
            }
        }

        static void Launch(GameObject target, Hashtable given, Kind kind)
        {
            var args = new Hashtable();
            foreach (DictionaryEntry entry in given) args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
            tweens.Add(args);
            var tween = target.AddComponent<iTween>();
            tween.args = args;
            tween.kind = kind;
            if (args.Contains("delay")) tween.delay = Convert.ToSingle(args["delay"]);
            if (args.Contains("easetype")) tween.easeType = args["easetype"] is EaseType ? (EaseType)args["easetype"] : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true);
            if (args.Contains("looptype")) tween.loopType = args["looptype"] is LoopType ? (LoopType)args["looptype"] : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
            if (kind == Kind.ScaleFrom)
            {
                // Starts from the given scale and grows (or shrinks) back to the current one.
                tween.end = target.transform.localScale;
                target.transform.localScale = tween.start = (Vector3)args["scale"];
                tween.Measure();
            }
        }

        void Measure()
        {
            float distance = (end - start).magnitude;
            if (args.Contains("speed")) time = distance / Convert.ToSingle(args["speed"]);
            else time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        }

        void Begin()
        {
            started = true;
            if (kind == Kind.MoveBy)
            {
                start = transform.position;
                end = start + transform.TransformDirection((Vector3)args["amount"]);
            }
            else if (kind == Kind.ScaleBy)
            {
                start = transform.localScale;
                end = Vector3.Scale(start, (Vector3)args["amount"]);
            }
            if (kind != Kind.ScaleFrom) Measure();
        }

        void Update()
        {
            if (!tweens.Contains(args)) { Destroy(this); return; }
            float deltaTime = Time.deltaTime;
            if (delay > 0f) { delay -= deltaTime; if (delay > 0f) return; deltaTime = -delay; delay = 0f; }
            if (!started) Begin();
            passed += forward ? deltaTime : -deltaTime;
            float ratio = time > 0f ? Mathf.Clamp01(passed / time) : (forward ? 1f : 0f);
            Apply(ratio);
            if (loopType == LoopType.loop && ratio >= 1f) { passed = 0f; Apply(0f); }
            else if (loopType == LoopType.pingPong && (forward ? ratio >= 1f : ratio <= 0f)) forward = !forward;
            else if (loopType == LoopType.none && ratio >= 1f) Complete();
        }

        void Apply(float ratio)
        {
            var value = start + (end - start) * (ratio >= 1f ? 1f : TweenEasing.Apply(Curve(easeType), ratio));
            if (kind == Kind.MoveBy) transform.position = value;
            else transform.localScale = value;
        }

        // Removes the tween, then sends "oncomplete" (with "oncompleteparams") to "oncompletetarget", or to the tweened object.
        void Complete()
        {
            tweens.Remove(args);
            Destroy(this);
            // Only oncomplete is sent. Arguments such as onstart and onupdate are ignored here,
            // unlike in iTween.
            if (!args.Contains("oncomplete")) return;
            var target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            if (args.Contains("oncompleteparams")) target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
            else target.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
        }

        static TweenEasing.Curve Curve(EaseType type)
        {
            switch (type)
            {
                case EaseType.easeInOutQuad: return TweenEasing.Curve.InOutQuad;
                case EaseType.easeOutBack: return TweenEasing.Curve.OutBack;
                case EaseType.easeInOutBack: return TweenEasing.Curve.InOutBack;
                default: return TweenEasing.Curve.Linear;
            }
        }
    }
}

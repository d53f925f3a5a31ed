// Stand-in for the Unity engine: Coroutine and the yield instructions that the frame loop waits on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal int phase, yieldFrame;
        internal Func<bool> ready;
        internal bool done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // A scene load or other background work; the host that starts it marks it done (stand-in addition: the public constructor and Finish).
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        float progressValue;
        internal AsyncOperation following;

        public AsyncOperation() { }

        public AsyncOperation(bool isDone) { if (isDone) Finish(); }

        public bool isDone { get { return done || (following != null && following.isDone); } }
        public float progress { get { return isDone ? 1f : following != null ? following.progress : progressValue; } set { progressValue = value; } }

        public void Finish() { done = true; progressValue = 1f; }
    }
}

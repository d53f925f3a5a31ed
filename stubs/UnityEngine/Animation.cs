// Stand-in for the Unity engine: Animator (keeps its parameters, animates nothing) and AnimationCurve (evaluated as Unity does).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public bool isInitialized { get { return true; } }

        /// <summary>
        /// Any name is stored and read back here. Unity logs a warning for a parameter that the
        /// controller does not define, and ignores the call.
        /// </summary>
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { bool value; return parameters.TryGetValue(name, out value) && value; }

        /// <summary>
        /// This is always empty here, because no clip ever plays. Unity lists the clips playing on
        /// the given layer.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; set; }
        public float weight { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AnimationCurve
    {
        /// <summary>
        /// This is a public field holding the same array that was given to the constructor. In
        /// Unity, keys is a property whose getter returns a copy, so editing the elements of that
        /// copy leaves the curve unchanged.
        /// </summary>
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public int length { get { return keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        // Cubic Hermite between neighbouring keys; before the first and after the last key the end value holds.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                var from = keys[i - 1];
                var to = keys[i];
                if (time > to.time) continue;
                float span = to.time - from.time;
                if (span <= 0f || float.IsInfinity(from.outTangent) || float.IsInfinity(to.inTangent)) return from.value;
                float s = (time - from.time) / span, s2 = s * s, s3 = s2 * s;
                return (2f * s3 - 3f * s2 + 1f) * from.value + (s3 - 2f * s2 + s) * from.outTangent * span + (-2f * s3 + 3f * s2) * to.value + (s3 - s2) * to.inTangent * span;
            }
            return keys[keys.Length - 1].value;
        }
    }
}

// Stand-in for the Unity engine: Time, advanced by the host's frames.
namespace UnityEngine
{
    public static class Time
    {
        static float frameTime, frameDeltaTime;
        static bool inFixedStep;

        // Inside FixedUpdate, time and deltaTime are the fixed step's, as in Unity.
        public static float time { get { return inFixedStep ? fixedTime : frameTime; } private set { frameTime = value; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; } private set { frameDeltaTime = value; } }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Only the host's steps advance this value, so it never follows the wall clock as Unity's
        /// does.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }


        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            realtimeSinceStartup += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void BeginFixedStep() { fixedTime += fixedDeltaTime; inFixedStep = true; }

        internal static void EndFixedStep() { inFixedStep = false; }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}

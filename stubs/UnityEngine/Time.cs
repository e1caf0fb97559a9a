// Stand-in for the Unity engine (UnityEngine.Time): not the engine; enough for the game's scripts to run.
namespace UnityEngine
{
    // Follows PlayerLoop: every frame lasts PlayerLoop.FrameTime of unscaled time, one fixed step each
    // at time scale 1.
    public static class Time
    {
        static float scale = 1f;
        internal static bool inFixedStep;
        internal static int frameCount;
        internal static double timeAsDouble;

        public static float time { get { return (float)timeAsDouble; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : PlayerLoop.FrameTime * scale; } }
        public static float unscaledDeltaTime { get { return PlayerLoop.FrameTime; } }
        public static float realtimeSinceStartup { get { return frameCount * PlayerLoop.FrameTime; } }
        public static float fixedDeltaTime { get { return PlayerLoop.FrameTime; } }
        public static float timeScale { get { return scale; } set { scale = System.Math.Max(0f, value); } }

        internal static void BeginFrame()
        {
            frameCount++;
            timeAsDouble += PlayerLoop.FrameTime * scale;
        }

        internal static void Reset()
        {
            frameCount = 0; timeAsDouble = 0; scale = 1f; inFixedStep = false;
        }
    }
}

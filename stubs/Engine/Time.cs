// Stand-in for Unity's engine: Time, stepped by Engine (never the wall clock).
namespace UnityEngine
{
    /// <summary>
    /// Game clock: one frame is 1/60 s of unscaled time; scaled time follows timeScale.
    /// Inside FixedUpdate, time and deltaTime give the fixed step's values, as in Unity.
    /// </summary>
    public static class Time
    {
        internal const double frameLength = 1.0 / 60.0;
        internal static double timeD, unscaledD, fixedD;
        internal static int frames;
        internal static bool inFixed;
        static float delta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float time
        {
            get { return (float)(inFixed ? fixedD : timeD); }
        }

        public static float deltaTime
        {
            get { return inFixed ? fixedDeltaTime : delta; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)unscaledD; }
        }

        internal static void Reset()
        {
            timeD = unscaledD = fixedD = 0;
            frames = 0;
            inFixed = false;
            delta = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }

        internal static void BeginFrame()
        {
            frames++;
            unscaledD += frameLength;
            delta = (float)(frameLength * timeScale);
            timeD += frameLength * timeScale;
        }

        /// <summary>True (and the fixed clock advanced) while a fixed step is due.</summary>
        internal static bool NextFixedStep()
        {
            if (fixedD + fixedDeltaTime > timeD + 1e-9) return false;
            fixedD += fixedDeltaTime;
            return true;
        }
    }
}

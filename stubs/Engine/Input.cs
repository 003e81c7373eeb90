// Stand-in for Unity's engine: Input (one finger, fed by Engine.Press / Engine.Release).
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Touch and mouse state of the current frame. A press shows one frame of Began, then
    /// Stationary while held; a release shows one frame of Ended, then no touch.
    /// </summary>
    public static class Input
    {
        internal static bool pendingPress, pendingRelease;
        // How far the finger moved before lifting (a swipe); the Ended touch shows it.
        internal static Vector2 releaseMove;
        static bool touching;
        static TouchPhase phase;

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount
        {
            get { return touching ? 1 : 0; }
        }

        public static Touch GetTouch(int _index)
        {
            if (!touching || _index != 0) throw new System.ArgumentException("Index out of bounds.");
            Vector2 move = phase == TouchPhase.Ended ? releaseMove : Vector2.zero;
            return new Touch { position = new Vector2(Screen.width / 2f + move.x, Screen.height / 2f + move.y), phase = phase };
        }

        public static Touch[] touches
        {
            get { return touching ? new[] { GetTouch(0) } : new Touch[0]; }
        }

        public static bool GetMouseButtonDown(int _button)
        {
            return _button == 0 && touching && phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int _button)
        {
            return _button == 0 && touching && phase == TouchPhase.Ended;
        }

        internal static void Reset()
        {
            pendingPress = pendingRelease = touching = false;
            multiTouchEnabled = true;
        }

        internal static void BeginFrame()
        {
            if (touching && phase == TouchPhase.Ended) touching = false;
            if (touching)
            {
                phase = pendingRelease ? TouchPhase.Ended : TouchPhase.Stationary;
                pendingRelease = false;
            }
            else if (pendingPress)
            {
                touching = true;
                phase = TouchPhase.Began;
                pendingPress = false;
            }
            else
            {
                pendingRelease = false;
            }
        }
    }
}

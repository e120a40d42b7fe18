// Stand-in for UnityEngine.Time: frame time advanced by EngineLoop.Frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float time { get; internal set; }
        /// <summary>
        /// Unlike Unity, where both are public, these two stay internal here.
        /// </summary>
        internal static float realtimeSinceStartup;
        internal static int frameCount;

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}

// Stand-ins for UnityEngine.Application, Screen, Input and Resources: values a host sets through
// EngineLoop.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// isPlaying is always true here, where Unity reports false outside play mode, and an axis
    /// never set reads 0 where Unity throws.
    /// </summary>
    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static bool isPlaying => true;

        public static string dataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "GameData");

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;

        public static int height { get; internal set; } = 1080;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;
    }
}

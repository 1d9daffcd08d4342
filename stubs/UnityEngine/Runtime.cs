// Stand-in for the engine (UnityEngine): its log, clock, application, input, saved preferences
// and inspector attributes. The host (the example, or a test) advances the clock.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float fixedTime;
        public static float time;
    }

    public static class Application
    {
        // The example and tests run as the engine's play mode; the editor's drawing is not.
        public static bool isPlaying = true;

        public static void OpenURL(string url)
        {
            System.Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Input
    {
        // No input device here, so there is nothing to reset.
        public static void ResetInputAxes()
        {
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void Save()
        {
        }
    }

    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class HideInInspector : System.Attribute
    {
    }
}

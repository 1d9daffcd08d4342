/*
 * Runs EngineSoundTestCrossfade at the throttle in the first argument for the seconds in the
 * second. Every 25 fixed steps it prints the test's rpm and load, and each AudioSource's volume,
 * pitch and playing state.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// crossfade &lt;throttle&gt; &lt;seconds&gt;: the two-sound engine test at that throttle.
/// </summary>
public static class CrossfadeJob
{
    public static void Run(string[] input)
    {
        GameObject engine = new GameObject("Engine sound test");
        EngineSoundTestCrossfade test = engine.AddComponent<EngineSoundTestCrossfade>();
        // The load and coast sources sit on their own GameObjects, so Host's Start and FixedUpdate
        // messages reach only the test's object.
        test.loadAudio = new GameObject("Load").AddComponent<AudioSource>();
        test.coastAudio = new GameObject("Coast").AddComponent<AudioSource>();
        test.throttle = float.Parse(input[0], CultureInfo.InvariantCulture);
        float seconds = float.Parse(input[1], CultureInfo.InvariantCulture);

        Host.Start(engine);
        Host.Run(seconds, 25, t =>
        {
            System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "{0:0.00}s rpm {1,5:0} load {2:0.00} | load sound vol {3:0.00} pitch {4:0.00} {5} | coast sound vol {6:0.00} pitch {7:0.00} {8}",
                t, test.rpm, test.load, test.loadAudio.volume, test.loadAudio.pitch, test.loadAudio.isPlaying ? "playing" : "stopped",
                test.coastAudio.volume, test.coastAudio.pitch, test.coastAudio.isPlaying ? "playing" : "stopped"));
        }, engine);
    }
}

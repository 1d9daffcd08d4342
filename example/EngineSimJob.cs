/*
 * Builds an EngineSoundCrossfade with six samples placed on a normalised rpm/load grid, clamped to
 * their outline and faded within 0.6 of the engine point. It adds an EngineSim driving it, then
 * runs the fixed clock. After Start the pedal is set to the parsed throttle, or to 0 in auto mode.
 * Every 25 steps it prints the sim's rpm and load, the clamped engine point, and each sample's
 * mix, volume and pitch, then draws the gizmos.
 */
using System.Globalization;
using Dismount.Vehicular;
using UnityEngine;

/// <summary>
/// enginesim &lt;throttle|auto&gt; &lt;seconds&gt; [drawing.svg]: manual controls driving an
/// EngineSoundCrossfade, then its graph drawn.
/// </summary>
public static class EngineSimJob
{
    public static GameObject Scene(out EngineSim sim)
    {
        EngineSoundCrossfade engine = new GameObject("Crossfade engine").AddComponent<EngineSoundCrossfade>();
        engine.clamping = EngineSoundCrossfade.ClampMode.SampleEdges;
        engine.globalMaxDistance = 0.6f;
        // each sample at (rpm, load), rpm as 0..1 of minRpm..maxRpm
        float[] points = { 0, 0, 0, 0.8f, 0.4f, 0.1f, 0.5f, 1, 1, 0.2f, 0.9f, 0.9f };
        engine.samples = new EngineSample[points.Length / 2];
        for (int i = 0; i < engine.samples.Length; i++)
        {
            GameObject o = new GameObject("Sample " + points[i * 2] + "/" + points[i * 2 + 1]);
            o.transform.parent = engine.transform;
            // The volume must be set before EngineSample is added: its Awake, run as it is added,
            // copies this 0.8 into originalVolume, which UpdateSound multiplies by the mix.
            o.AddComponent<AudioSource>().volume = 0.8f;
            engine.samples[i] = o.AddComponent<EngineSample>();
            engine.samples[i].rpmLoad = new Vector2(points[i * 2], points[i * 2 + 1]);
        }

        sim = new GameObject("Engine sim").AddComponent<EngineSim>();
        sim.engine = engine;
        sim.rpmLimiter = 7500;
        return sim.gameObject;
    }

    public static void Run(string[] input)
    {
        EngineSim sim;
        GameObject host = Scene(out sim);
        sim.autoThrottle = input[0] == "auto";
        float seconds = float.Parse(input[1], CultureInfo.InvariantCulture);

        Host.Start(host);
        // The pedal is pressed once the engine has started: a new engine sets it back to 0.
        sim.throttle = sim.autoThrottle ? 0 : float.Parse(input[0], CultureInfo.InvariantCulture);
        Host.Run(seconds, 25, t =>
        {
            // engine.rpmLoad is the point after clamping, so it can differ from the sim's rpm and
            // load when these fall outside the samples' outline.
            System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:0.00}s rpm {1:0} load {2:0.00} engine point {3:0.00}/{4:0.00}",
                t, sim.rpm, sim.load, sim.engine.rpmLoad.x, sim.engine.rpmLoad.y));
            foreach (EngineSample sample in sim.engine.samples)
            {
                AudioSource source = sample.GetComponent<AudioSource>();
                System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "    {0,-14} mix {1:0.00} volume {2:0.00} pitch {3:0.00}", sample.name, sample.mix, source.volume, source.pitch));
            }
        }, host);

        // Clears what was recorded earlier so the drawing holds only this object's gizmos.
        Drawing.primitives.Clear();
        host.SendMessage("OnDrawGizmos");
        Host.ShowDrawing(input.Length > 2 ? input[2] : null);
    }
}

/*
 * Tests cover the EngineSim example scene, built and started by the constructor, and
 * EngineSoundCrossfade on its own, built by Engine from (rpm, load) pairs. UpdateSound takes load
 * then rpm, and the expected points fit x = (rpm - 1000) / 7000 with y = load; for example 2400
 * rpm at load 0.2 gives (0.2, 0.2).
 */
using System;
using System.Linq;
using Dismount.Vehicular;
using UnityEngine;
using Xunit;

public class EngineSimTests
{
    private readonly EngineSim sim;
    private readonly GameObject host;

    public EngineSimTests()
    {
        Time.fixedDeltaTime = 0.02f;
        host = EngineSimJob.Scene(out sim);
        Host.Start(host);
    }

    private void Run(float seconds)
    {
        Host.Run(seconds, 1, t => { }, host);
    }

    /// <summary>
    /// Pairs of values become sample points, so Engine(0, 0, 1, 1) makes two samples; Play is
    /// called before the crossfade is returned.
    /// </summary>
    private static EngineSoundCrossfade Engine(params float[] points)
    {
        EngineSoundCrossfade engine = new GameObject("Engine").AddComponent<EngineSoundCrossfade>();
        engine.samples = new EngineSample[points.Length / 2];
        for (int i = 0; i < engine.samples.Length; i++)
        {
            GameObject o = new GameObject("Sample");
            o.AddComponent<AudioSource>();
            engine.samples[i] = o.AddComponent<EngineSample>();
            engine.samples[i].rpmLoad = new Vector2(points[i * 2], points[i * 2 + 1]);
        }
        engine.Play();
        return engine;
    }

    [Fact]
    public void ThrottleRaisesRpmAndMovesTheMixToHighRpmSamples()
    {
        Run(1);
        EngineSample low = sim.engine.samples[0];
        EngineSample high = sim.engine.samples[5];
        Assert.True(low.mix > high.mix);
        sim.throttle = 1;
        Run(3);
        Assert.True(sim.rpm > 5000);
        Assert.True(high.mix > low.mix);
        AudioSource source = high.GetComponent<AudioSource>();
        // Volume is 0.8 of the mix, and the expected pitch divides rpm by 1000 + 0.9 × 7000 =
        // 7300, the rpm the mapping places at x 0.9.
        Assert.Equal(0.8f * high.mix, source.volume, 4);
        Assert.Equal(sim.rpm / (1000 + 0.9f * 7000), source.pitch, 4);

        Drawing.primitives.Clear();
        host.SendMessage("OnDrawGizmos");
        // a mix ring for each sample, and the outline's five edges from sample to sample
        Assert.Equal(6 * 36, Drawing.primitives.Count(p => p.color.Equals(new Color(0.2f, 0.6f, 1f, 1f))));
        Vector3[] points = Array.ConvertAll(sim.engine.samples, s => new Vector3(s.rpmLoad.x, s.rpmLoad.y, 0));
        Assert.Equal(5, Drawing.primitives.Count(p => p.points.Length == 2 && !p.points[0].Equals(p.points[1]) && p.points.All(v => points.Contains(v))));
    }

    [Fact]
    public void RpmIsHeldBetweenMinRpmAndTheLimiter()
    {
        Run(1);
        // The engine holds exactly at minRpm 1000 when idle and exactly at the 7500 limiter after
        // 20 s at full throttle.
        Assert.Equal(1000, sim.rpm);
        sim.throttle = 1;
        Run(20);
        Assert.Equal(7500, sim.rpm);
    }

    [Fact]
    public void ClampingKeepsThePointInsideTheSamples()
    {
        // a square with a sample inside it
        EngineSoundCrossfade engine = Engine(0.2f, 0.2f, 0.8f, 0.2f, 0.5f, 0.5f, 0.8f, 0.8f, 0.2f, 0.8f);
        // The four corners are the edge samples in order; the centre sample 2 is not one.
        Assert.Equal(new[] { 0, 1, 3, 4 }, Array.ConvertAll(engine.edgeSamples, s => Array.IndexOf(engine.samples, s)));
        engine.clamping = EngineSoundCrossfade.ClampMode.SampleRect;
        // rpm 1000 and load 1 give (0, 1), which SampleRect clamps into the samples' box, 0.2 to
        // 0.8 on each axis, giving (0.2, 0.8).
        engine.UpdateSound(0, 1, 1000);
        Assert.Equal(new Vector2(0.2f, 0.8f), engine.rpmLoad);
        engine.clamping = EngineSoundCrossfade.ClampMode.SampleEdges;
        engine.samples[1].rpmLoad = new Vector2(0.8f, 0.8f);
        engine.samples[3].rpmLoad = new Vector2(0.8f, 0.2f);
        engine.CalculateSampleEdges();
        // a triangle now: a point above its slope is moved onto it, one inside stays
        engine.samples[4].enabled = false;
        engine.Play();
        // 3800 rpm at load 0.6 is (0.4, 0.6), above the triangle's y = x edge; its nearest point
        // on that edge is (0.5, 0.5). 5900 rpm at load 0.4 is (0.7, 0.4), inside, so it stays.
        engine.UpdateSound(0, 0.6f, 3800);
        Assert.Equal(0, (engine.rpmLoad - new Vector2(0.5f, 0.5f)).sqrMagnitude, 6);
        engine.UpdateSound(0, 0.4f, 5900);
        Assert.Equal(0, (engine.rpmLoad - new Vector2(0.7f, 0.4f)).sqrMagnitude, 6);
    }

    [Fact]
    public void MixesSumToOneAndFadeAtTheGlobalMaxDistance()
    {
        EngineSoundCrossfade engine = Engine(0, 0, 1, 0, 0, 1);
        engine.UpdateSound(0, 0.2f, 2400);
        // At (0.2, 0.2) the mixes add up to 1 and the nearest sample, at the origin, leads.
        Assert.Equal(1, engine.samples[0].mix + engine.samples[1].mix + engine.samples[2].mix, 4);
        Assert.True(engine.samples[0].mix > engine.samples[1].mix && engine.samples[1].mix > 0);
        // With a reach of 0.5, only the origin, about 0.28 away, counts and takes the whole mix;
        // at (0.5, 0.5) every sample is about 0.71 away, so all mixes are zero.
        engine.globalMaxDistance = 0.5f;
        engine.UpdateSound(0, 0.2f, 2400);
        Assert.Equal(1, engine.samples[0].mix, 4);
        engine.UpdateSound(0, 0.5f, 4500);
        Assert.Equal(new[] { 0f, 0f, 0f }, Array.ConvertAll(engine.samples, s => s.mix));
    }

    [Fact]
    public void ASwapStopsTheOldEngineAndStartsTheNewOneFromZero()
    {
        sim.throttle = 1;
        Run(2);
        EngineSoundCrossfade old = sim.engine;
        EngineSoundCrossfade engine = Engine(0, 0, 1, 1);
        engine.minRpm = 800;
        // The new engine is stopped before the swap so the test can see the sim start it.
        engine.Stop();
        sim.engine = engine;
        // One step after the swap: old sources stop, new ones play, throttle is back to 0 and rpm
        // starts at the new engine's minRpm of 800.
        Host.FixedStep(host);
        Assert.All(old.samples, s => Assert.False(s.GetComponent<AudioSource>().isPlaying));
        Assert.All(engine.samples, s => Assert.True(s.GetComponent<AudioSource>().isPlaying));
        Assert.Equal(0, sim.throttle);
        Assert.Equal(800, sim.rpm);
    }
}

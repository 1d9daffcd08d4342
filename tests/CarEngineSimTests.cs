/*
 * Tests run the example car scene through Host in 0.02 s fixed steps and read the engine through
 * its sound field: the node's x is rpm and y is load, and each sample has a mix and an
 * AudioSource. Every test gets a fresh scene from the constructor, which also keeps the start-up
 * log for the idle and max rpm line.
 */
using System;
using Dismount.Vehicular;
using UnityEngine;
using Xunit;

public class CarEngineSimTests
{
    private readonly CarEngineSim sim;
    private readonly GameObject engine;
    private readonly string log;

    // The example's car: idle and max rpm settle where friction meets the throttled torque curve.
    public CarEngineSimTests()
    {
        // fixedDeltaTime is static and shared by all tests, so it is set before the scene starts.
        Time.fixedDeltaTime = 0.02f;
        engine = CarJob.Scene(out sim);
        log = TestConsole.Output(() => Host.Start(engine));
    }

    private SoundField Field
    {
        get { return sim.engineSound.field; }
    }

    private void Run(float seconds)
    {
        Host.Run(seconds, 1, t => { }, engine);
    }

    /// <summary>
    /// Matches the exact rpm and load of a sample point; Array.Find returns null when no sample
    /// sits there.
    /// </summary>
    private static SoundFieldSample Sample(SoundFieldLayer layer, float x, float y)
    {
        return Array.Find(layer.samples, s => s.x == x && s.y == y);
    }

    [Fact]
    public void FullThrottleClimbsTowardMaxRpmAndTheMixFollows()
    {
        Run(0.5f);
        SoundFieldLayer layer = Field.layers[0];
        // At idle the 1000 rpm sample outweighs the 6500 rpm one; after three seconds at full
        // throttle the node passes 5000 rpm with load above 0.5 and the 6500 sample leads.
        Assert.True(Sample(layer, 1000, 1).mix > Sample(layer, 6500, 1).mix);
        sim.throttle = 1;
        Run(3);
        Assert.InRange(Field.node.x, 5000, 6230);
        Assert.True(Field.node.y > 0.5f);
        Assert.True(Sample(layer, 6500, 1).mix > 0.5f);
        AudioSource source = Sample(layer, 6500, 1).GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        // Pitch is node rpm over the sample's own 6500 rpm, so at 6000 rpm the source plays at
        // about 0.923.
        Assert.Equal(Field.node.x / 6500, source.pitch, 4);
    }

    [Fact]
    public void EngineSettlesAtIdleAndMaxRpmAndTheLimiterCutsThrottle()
    {
        Assert.Contains("Hatchback idle: 850rpm, max: 6230rpm", log);
        Run(2);
        // Idle settles near the logged 850 rpm, and full throttle stays below the logged 6230 max.
        Assert.InRange(Field.node.x, 830, 870);
        sim.throttle = 1;
        Run(10);
        Assert.InRange(Field.node.x, 6000, 6150);
        // With limiterRpm at -1 the test expects the engine to reach the logged max of 6230,
        // between 6200 and 6240.
        sim.car.limiterRpm = -1;
        Run(10);
        Assert.InRange(Field.node.x, 6200, 6240);
    }

    [Fact]
    public void StallAssistOverrideAndMute()
    {
        // While overridden, the node takes the given rpm and load exactly.
        sim.overrideEngineSimulation = true;
        sim.overrideRpm = 200;
        sim.overrideLoad = -0.5f;
        Run(0.1f);
        Assert.Equal(new Vector2(200, -0.5f), Field.node);
        // below muteStartRpm, half the stall rpm, the engine is silent
        Assert.All(Field.layers[0].samples, s => Assert.Equal(0, s.GetComponent<AudioSource>().volume));

        // A stalled engine is held at stallRpm unless it can stall; the assist brings it back.
        sim.overrideEngineSimulation = false;
        Host.FixedStep(engine);
        // Expects at least 500 rpm after one free step from 200 rpm while canStall is false.
        Assert.True(Field.node.x >= 500);
        // The same 0.02 s override at 200 rpm and -0.5 load, then 0.2 s free, is run without
        // assist and again with full assist; the assisted run must end more than 100 rpm higher.
        sim.car.canStall = true;
        sim.car.antiStallAssist = 0;
        sim.overrideEngineSimulation = true;
        Run(0.02f);
        sim.overrideEngineSimulation = false;
        Run(0.2f);
        float unassisted = Field.node.x;
        sim.car.antiStallAssist = 1;
        sim.overrideEngineSimulation = true;
        Run(0.02f);
        sim.overrideEngineSimulation = false;
        Run(0.2f);
        Assert.True(Field.node.x > unassisted + 100);
    }

    [Fact]
    public void LayerMixesSumToOneAndABoxHoldingTheNodeTakesItAll()
    {
        sim.overrideEngineSimulation = true;
        // inside the intake's box, with its other sample in reach
        sim.overrideRpm = 2700;
        sim.overrideLoad = 0.7f;
        Run(0.02f);
        // The intake layer gives all of its mix to its first sample, and the main layer's mixes
        // add up to 1 to four places.
        Assert.Equal(new[] { 1f, 0f }, Array.ConvertAll(Field.layers[1].samples, s => s.mix));
        float sum = 0;
        Array.ForEach(Field.layers[0].samples, s => sum += s.mix);
        Assert.Equal(1, sum, 4);
        // out of the intake layer's reach
        sim.overrideRpm = 8000;
        sim.overrideLoad = -1;
        Run(0.02f);
        Assert.Equal(new[] { 0f, 0f }, Array.ConvertAll(Field.layers[1].samples, s => s.mix));
    }

    [Fact]
    public void NewCarOrSoundSwapsTheEngine()
    {
        // The second scene's car and sound are moved into the first sim; after one fixed step the
        // Van's idle and max are logged anew with a different max, the old sound's sources stop
        // and the new ones play.
        EngineSoundField old = sim.engineSound;
        GameObject other;
        CarEngineSim otherSim;
        other = CarJob.Scene(out otherSim);
        sim.car = otherSim.car;
        sim.car.name = "Van";
        sim.car.engineFrictionCoefficient = 2;
        sim.engineSound = otherSim.engineSound;
        string swap = TestConsole.Output(() => Host.FixedStep(engine));
        Assert.Contains("Van idle: ", swap);
        Assert.DoesNotContain("max: 6230rpm", swap);
        Assert.All(old.field.layers[0].samples, s => Assert.False(s.GetComponent<AudioSource>().isPlaying));
        Assert.All(sim.engineSound.field.layers[0].samples, s => Assert.True(s.GetComponent<AudioSource>().isPlaying));
    }
}

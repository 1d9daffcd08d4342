/*
 * Drives the crossfade test at full throttle with a load source and a coast source. Volume is
 * expected to move from coast to load as rpm rises past 6000, with load pitch at rpm / 3000 and
 * both sources playing.
 */
using UnityEngine;
using Xunit;

public class EngineSoundTestCrossfadeTests
{
    [Fact]
    public void FullThrottleRaisesRpmAndMovesTheVolumeFromCoastToLoad()
    {
        GameObject engine = new GameObject("Engine sound test");
        EngineSoundTestCrossfade test = engine.AddComponent<EngineSoundTestCrossfade>();
        test.loadAudio = new GameObject("Load").AddComponent<AudioSource>();
        test.coastAudio = new GameObject("Coast").AddComponent<AudioSource>();
        test.throttle = 1;
        Host.FixedStep(engine);
        // After a single step the coast source still has full volume, even at full throttle.
        Assert.Equal(1, test.coastAudio.volume);
        Assert.Equal(0, test.loadAudio.volume);
        for (int i = 0; i < 100; i++)
        {
            Host.FixedStep(engine);
        }
        Assert.True(test.rpm > 6000);
        Assert.Equal(0, test.coastAudio.volume);
        Assert.Equal(1, test.loadAudio.volume);
        Assert.Equal(test.rpm / 3000, test.loadAudio.pitch, 4);
        Assert.True(test.loadAudio.isPlaying && test.coastAudio.isPlaying);
    }
}

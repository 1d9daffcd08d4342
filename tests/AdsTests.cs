/*
 * Tests drive both ad players through the shared AdPlayer members: build a player, hook its
 * callbacks with Listen, call ShowAd or Update, then compare the collected flags and adsShown.
 * Each new player has one ad ready, so the first ShowAd completes and a second finds nothing. For
 * Vungle, playAd removes the placement from the ready set and reports IsCompletedView as whether
 * it was there, and isAdvertAvailable reads the same set.
 */
using System.Collections.Generic;
using Xunit;

// The ad stand-ins keep static state: each new player's Configure or init readies a fresh ad.
public class AdsTests
{
    /// <summary>
    /// Finished flags go into the returned list and availability flags into the caller's list, so
    /// one test can check both; the zone argument is dropped.
    /// </summary>
    static List<bool> Listen(AdPlayer player, List<bool> availability)
    {
        List<bool> finished = new List<bool>();
        player.OnVideoFinished = shown => finished.Add(shown);
        player.OnVideoAvailabilityChanged = (available, zone) => availability.Add(available);
        return finished;
    }

    [Fact]
    public void AdColonyShownAdCountsAndReportsFinished()
    {
        AdPlayer player = new AdColonyAdPlayer(1, 1, "1.0", "app-id", new[] { "zone-1" });
        Assert.True(player.adAvailable);
        List<bool> availability = new List<bool>();
        List<bool> finished = Listen(player, availability);
        player.ShowAd();
        Assert.Equal(new[] { true }, finished);
        // Showing the only ad is expected to report availability going false exactly once.
        Assert.Equal(new[] { false }, availability);
        Assert.Equal(1, player.adsShown);
    }

    [Fact]
    public void VungleShownAdCountsAndReportsFinished()
    {
        AdPlayer player = new VungleAdPlayer(1, 1, "app-id", "ios-app-id");
        Assert.True(player.adAvailable);
        List<bool> finished = Listen(player, new List<bool>());
        player.ShowAd();
        Assert.Equal(new[] { true }, finished);
        Assert.Equal(1, player.adsShown);
    }

    [Fact]
    public void FailedOrIncompleteVideoReachesListenerButIsNotCounted()
    {
        AdPlayer[] players =
        {
            new AdColonyAdPlayer(1, 1, "1.0", "app-id", new[] { "zone-1" }),
            new VungleAdPlayer(1, 1, "app-id", "ios-app-id"),
        };
        // For each kind, the second ShowAd finds no ready ad, so it reaches the listener as false
        // and adsShown stays at 1.
        foreach (AdPlayer player in players)
        {
            List<bool> finished = Listen(player, new List<bool>());
            player.ShowAd();
            player.ShowAd();
            Assert.Equal(new[] { true, false }, finished);
            Assert.Equal(1, player.adsShown);
        }
    }

    [Fact]
    public void VunglePollReportsOnlyOnThe21stUpdateAndOnlyAChange()
    {
        AdPlayer player = new VungleAdPlayer(1, 1, "app-id", "ios-app-id");
        List<bool> availability = new List<bool>();
        Listen(player, availability);
        // The ad is still ready, so even the 21st poll reports nothing: only a change is reported.
        for (int i = 0; i < 21; i++)
        {
            player.Update();
        }
        Assert.Empty(availability);
        player.ShowAd();
        // Twenty updates after the ad is used: adAvailable still reads true and nothing has been
        // reported yet.
        for (int i = 0; i < 20; i++)
        {
            player.Update();
        }
        Assert.True(player.adAvailable);
        Assert.Empty(availability);
        // The 21st update polls the service and reports the change to unavailable.
        player.Update();
        Assert.Equal(new[] { false }, availability);
        // Two more 21-update periods leave availability false, so nothing new is reported.
        for (int i = 0; i < 42; i++)
        {
            player.Update();
        }
        Assert.Equal(new[] { false }, availability);
    }
}

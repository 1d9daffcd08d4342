/*
 * Tests drive the GPGS wrapper through PlayGameServices' static fields: LogIn signs out, clears
 * auto-login, sets the player and an optional failure code, then signs in and adds "success
 * autoLogIn" to results. Screen runs OnGUI with an optional button click and returns what it
 * printed. State lasts across tests, so each test uses its own players, leaderboard ids and
 * achievement ids.
 */
using System;
using System.Collections.Generic;
using Dismount;
using Prime31;
using UnityEngine;
using Xunit;

public class GpgsTests
{
    // One game object for all tests, made before the first: each GPGS added subscribes its
    // handlers to the service again.
    private static readonly GameObject game = new GameObject("Game");

    static GpgsTests()
    {
        game.AddComponent<UIManager>();
        game.AddComponent<DismountGame>();
        game.AddComponent<GPGS>();
    }

    private readonly List<string> results = new List<string>();

    // Signs out, leaves auto-login undefined, then signs in as player (failing with failure).
    private void LogIn(string player, string failure = null)
    {
        GPGS.LogOut();
        Prefs.SetInt("GPGS autologin", -1);
        PlayGameServices.failureMessage = failure;
        PlayGameServices.localPlayer = player;
        GPGS.LogIn((success, autoLogIn) => results.Add(success + " " + autoLogIn));
    }

    private static string Screen(string click = null)
    {
        GUILayout.click = click;
        return TestConsole.Output(() => game.SendMessage("OnGUI"));
    }

    [Fact]
    public void LogInSetsAutoLogInOnTheFirstResultAndLogsOut()
    {
        // The first sign-in defines auto-login and reports "True True"; after SetAutoLogIn(false)
        // the next sign-in reports "True False".
        LogIn("ann");
        Assert.True(GPGS.IsLoggedIn());
        Assert.True(GPGS.IsAutoLogInDefined());

        // A later result keeps what the player chose.
        GPGS.SetAutoLogIn(false);
        GPGS.LogOut();
        Assert.False(GPGS.IsLoggedIn());
        GPGS.LogIn((success, autoLogIn) => results.Add(success + " " + autoLogIn));
        Assert.Equal(new[] { "True True", "True False" }, results);
    }

    [Fact]
    public void FetchShowsTheLeaderboardWithThePlayersRow()
    {
        LogIn("ann");
        GPGS.Submit("fetch", 500);
        LogIn("bob");
        // Scores are submitted as ann then as bob, and the fetch runs while bob is signed in, so
        // his row comes first and is marked as the player's.
        GPGS.Submit("fetch", 700);
        GPGS.Fetch("fetch", false);

        string screen = Screen();
        // Line endings are normalised so the check holds where the console writes CRLF.
        Assert.Contains("| 1. bob 700  <- you\n| 2. ann 500\n", screen.Replace("\r", ""));
    }

    [Fact]
    public void GetPlayerScoreGivesThePlayersOwnScore()
    {
        LogIn("cat");
        GPGS.Submit("own", 42);
        LogIn("dan");
        GPGS.Submit("own", 99);
        LogIn("cat");
        GPGS.GetPlayerScore("own", (id, score) => results.Add(id + " " + score));
        // Scores are kept per player, so cat gets 42, not dan's 99; only the last entry is checked
        // because each LogIn also adds one.
        Assert.Equal("own 42", results[results.Count - 1]);
    }

    [Fact]
    public void AchievementsMadeBeforeSignInReachTheServiceAfterIt()
    {
        GPGS.LogOut();
        GPGS.UnlockAchievement("first-jump");
        GPGS.IncrementAchievement("flips", 2);
        GPGS.IncrementAchievement("flips", 3);
        GPGS.FetchAchievementMetadata();
        // While signed out, progress reads -1; after eve signs in, the two increments total 5.
        Assert.Equal(-1, GPGS.GetAchievementProgress("flips"));

        LogIn("eve");
        GPGS.FetchAchievementMetadata();
        Assert.Equal(5, GPGS.GetAchievementProgress("flips"));
        string shown = TestConsole.Output(GPGS.ShowAchievements);
        Assert.Contains("gpgs-first-jump unlocked", shown);
        Assert.Contains("gpgs-flips 5 steps", shown);
    }

    [Fact]
    public void UpdateRequiredShowsADialogWhoseOkOpensTheStoreAndCancelReportsTheFailure()
    {
        // A row named hidden lets the test check that the dialog replaces the leaderboard and that
        // it comes back after either button.
        DismountGame.uiManager.PopulateLeaderboard(new List<Leaderboards.LeaderboardEntry> { new Leaderboards.LeaderboardEntry { name = "hidden" } }, -1);
        foreach (string button in new[] { "OK", "Cancel" })
        {
            LogIn("fay", "SERVICE_VERSION_UPDATE_REQUIRED");
            string dialog = Screen();
            Assert.Contains("Update required!", dialog);
            Assert.DoesNotContain("hidden", dialog);
            // Only OK opens the store page; OpenURL prints the address. Each run reports "False
            // False".
            Assert.Equal(button == "OK", Screen(button).Contains("OpenURL: market://details?id=com.google.android.play.games"));
            Assert.Contains("hidden", Screen());
        }
        Assert.Equal(new[] { "False False", "False False" }, results);
    }

    [Fact]
    public void GooglePlayConnectedIsAskedOfTheDevice()
    {
        Assert.True(GPGS.IsGooglePlayConnected());
        AndroidJavaObject.googlePlayConnected = false;
        Assert.False(GPGS.IsGooglePlayConnected());
        // Reset because the flag is static and other tests expect a connected device.
        AndroidJavaObject.googlePlayConnected = true;
    }

    [Fact]
    public void AnyOtherFailedSignInIsReportedAtOnce()
    {
        // Any failure code other than the update one is reported at once, with no dialog.
        LogIn("gus", "NETWORK_ERROR");
        Assert.Equal(new[] { "False False" }, results);
        Assert.False(GPGS.IsLoggedIn());
        Assert.DoesNotContain("Update required!", Screen());
    }
}

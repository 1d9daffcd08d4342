/*
 * Sets up the game's object with UIManager, DismountGame and GPGS, then runs each argument as an
 * action. Each argument is split at ':' into a name and its parameters, echoed, and dispatched to
 * GPGS or to the Play Games and Android test state. A final OnGUI pass prints the screen.
 */
using System;
using System.Globalization;
using Dismount;
using Prime31;
using UnityEngine;

/// <summary>
/// gpgs &lt;action&gt;...: the game's object with its UI and Play Games, each action done in order,
/// then one frame of OnGUI so that the screen prints.
/// </summary>
public static class GpgsJob
{
    public static void Run(string[] input)
    {
        GameObject game = new GameObject("Game");
        // UIManager has to be added before DismountGame, whose Awake, run as it is added, looks it
        // up with GetComponent and stores it as the static uiManager.
        game.AddComponent<UIManager>();
        game.AddComponent<DismountGame>();
        game.AddComponent<GPGS>();

        foreach (string action in input)
        {
            // For example "submit:board:120" gives {"submit", "board", "120"}. An action given
            // without the parts its case reads throws IndexOutOfRangeException.
            string[] a = action.Split(':');
            Console.WriteLine("> " + action);
            switch (a[0])
            {
                case "player": PlayGameServices.localPlayer = a[1]; break;
                case "fail": PlayGameServices.failureMessage = a[1]; break;
                case "login": GPGS.LogIn((success, autoLogIn) => Console.WriteLine("login: success " + success + ", auto-login " + autoLogIn)); break;
                case "logout": GPGS.LogOut(); break;
                case "connected": GPGS.IsGooglePlayConnected(); break;
                // From here on GPGS sees the Android side as not connected, until nothing sets it
                // back.
                case "offline": AndroidJavaObject.googlePlayConnected = false; break;
                case "submit": GPGS.Submit(a[1], int.Parse(a[2], CultureInfo.InvariantCulture)); break;
                case "fetch": GPGS.Fetch(a[1], false); break;
                case "score": GPGS.GetPlayerScore(a[1], (id, score) => Console.WriteLine("score on " + id + ": " + score)); break;
                case "unlock": GPGS.UnlockAchievement(a[1]); break;
                case "increment": GPGS.IncrementAchievement(a[1], int.Parse(a[2], CultureInfo.InvariantCulture)); break;
                case "progress":
                    GPGS.FetchAchievementMetadata();
                    Console.WriteLine("progress of " + a[1] + ": " + GPGS.GetAchievementProgress(a[1]));
                    break;
                case "achievements": GPGS.ShowAchievements(); break;
                case "leaderboard": GPGS.ShowLeaderboard(a[1]); break;
                case "click":
                    // The button text to press is set before the OnGUI pass, so that pass reads
                    // it.
                    GUILayout.click = a[1];
                    game.SendMessage("OnGUI");
                    break;
                // An unknown name is reported and skipped, and the remaining actions still run.
                default: Console.WriteLine("unknown action: " + action); break;
            }
        }
        Console.WriteLine("> screen");
        game.SendMessage("OnGUI");
    }
}

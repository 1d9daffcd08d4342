using System;
using System.Globalization;

/// <summary>
/// ads adcolony|vungle &lt;ads to show&gt;: creates the player as the game does, then shows that
/// many ads with 25 frames of Update after each, and prints what the player reports.
/// </summary>
public static class AdsJob
{
    public static void Run(string[] input)
    {
        int count = int.Parse(input[1], CultureInfo.InvariantCulture);
        AdPlayer player = input[0] == "vungle"
            ? new VungleAdPlayer(1, 1, "app-id", "ios-app-id")
            : new AdColonyAdPlayer(1, 1, "1.0", "app-id", new[] { "zone-1" });
        player.OnVideoAvailabilityChanged = (available, zone) => Console.WriteLine("availability changed: " + available + (zone != null ? " (" + zone + ")" : ""));
        player.OnVideoFinished = shown => Console.WriteLine("video finished: " + (shown ? "shown" : "not shown"));
        for (int i = 1; i <= count; i++)
        {
            Console.WriteLine("show ad " + i + " (available: " + player.adAvailable + ")");
            player.ShowAd();
            for (int frame = 0; frame < 25; frame++)
            {
                player.Update();
            }
        }
        Console.WriteLine("adsShown: " + player.adsShown);
    }
}

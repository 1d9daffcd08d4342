// Stand-in for the Vungle video ad service: init readies one ad for each placement, and playing
// an ad uses it up without an event (isAdvertAvailable tells).
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs
{
    public bool IsCompletedView;
}

public static class Vungle
{
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string, bool> adPlayableEvent;

    static readonly HashSet<string> ready = new HashSet<string>();

    public static void init(string appId, string[] placements)
    {
        foreach (string placement in placements)
        {
            ready.Add(placement);
            adPlayableEvent?.Invoke(placement, true);
        }
    }

    public static void playAd(string placement)
    {
        AdFinishedEventArgs args = new AdFinishedEventArgs { IsCompletedView = ready.Remove(placement) };
        onAdFinishedEvent?.Invoke(placement, args);
    }

    public static bool isAdvertAvailable(string placement)
    {
        return ready.Contains(placement);
    }
}

// Stand-in for the AdColony video ad service: Configure readies one ad for each zone, and showing
// an ad uses it up.
using System;
using System.Collections.Generic;

public static class AdColony
{
    public static Action<bool> OnVideoFinished;
    public static Action<bool, string> OnAdAvailabilityChange;

    static readonly HashSet<string> ready = new HashSet<string>();

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        foreach (string zone in zoneIds)
        {
            ready.Add(zone);
            OnAdAvailabilityChange?.Invoke(true, zone);
        }
    }

    public static void ShowVideoAd(string zoneId)
    {
        if (!ready.Remove(zoneId))
        {
            OnVideoFinished?.Invoke(false);
            return;
        }
        OnVideoFinished?.Invoke(true);
        OnAdAvailabilityChange?.Invoke(false, zoneId);
    }
}

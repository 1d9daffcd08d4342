using System;
using UnityEngine;
using System.Collections.Generic;

public class VungleAdPlayer : AdPlayer
{
	private string placement;

	public VungleAdPlayer(int priority, int prioritizedAdCount, string androidAppId, string iosAppId) : base(priority, prioritizedAdCount)
	{
		Debug.Log("Initializing VungleAdPlayer");
		
		// Add a delegate to Vungle to call when the ad is complete
		Vungle.onAdFinishedEvent += AdFinishedEvent;
        Vungle.adPlayableEvent += CachedAdAvailableEvent;
        placement = "DEFAULT99643";

        Dictionary<string, bool> placementsDic = new Dictionary<string, bool>() { { placement, false } };

        // Vungle.init takes the placement IDs as an array, so the dictionary keys are copied into
        // one.
        string[] dicKeys = new string[placementsDic.Keys.Count];
        placementsDic.Keys.CopyTo(dicKeys, 0);
        #if UNITY_IOS
        string appId = iosAppId;
        #else
        string appId = androidAppId;
        #endif
        Vungle.init(appId, dicKeys);
    }

    public override void ShowAd()
    {
        Vungle.playAd(placement);
    }

    private void AdFinishedEvent(string placementID, AdFinishedEventArgs args)
    {
        // Only a completed view counts toward adsShown; listeners are still told about incomplete
        // views, with false.
        if(args.IsCompletedView)
        {
            adsShown++;
        }

            if (OnVideoFinished != null)
        {
            OnVideoFinished(args.IsCompletedView);
        }
    }

    private void CachedAdAvailableEvent(string placementID, bool available)
    {
        adAvailable = available;

		Debug.Log("VungleAdPlayer available = " + adAvailable +", placement = " + placementID);

		if (OnVideoAvailabilityChanged != null)
		{
			OnVideoAvailabilityChanged(available, null);
		}
    }

	private int updateTicker;

	public override void Update()
	{
		// Availability is polled every 21st Update call, and listeners are notified only when the
		// value changes, so they are not called again with the same result.
		if (++updateTicker > 20)
		{
			updateTicker = 0;

			var available = Vungle.isAdvertAvailable(placement);
			if (adAvailable != available)
			{
				adAvailable = available;
				
				Debug.Log("VungleAdPlayer available = " + adAvailable);

				if (OnVideoAvailabilityChanged != null)
				{
					OnVideoAvailabilityChanged(adAvailable, null);
				}
			}
		}
	}
}

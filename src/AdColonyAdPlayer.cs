/*
 * Wraps the AdColony SDK as an AdPlayer: the constructor hooks AdColony's finish and availability
 * callbacks before configuring it, and those callbacks update the inherited counters and
 * availability flag, then forward to the player's own events.
 */
using UnityEngine;

public class AdColonyAdPlayer : AdPlayer
{
	string[] zones;
    public AdColonyAdPlayer(int priority, int prioritizedAdCount, string appVersion, string id, string[] zones) : base(priority, prioritizedAdCount){
        Debug.Log ("Initializing AdColonyAdPlayer");
        this.zones = zones;
		AdColony.OnVideoFinished = VideoFinished;
		AdColony.OnAdAvailabilityChange = VideoAvailabilityChange;
        AdColony.Configure (appVersion, id, zones);
    }
    public override void ShowAd(){
		// Always plays the first zone; the other zones are only passed to Configure.
		AdColony.ShowVideoAd (zones[0]);
    }
	private void VideoFinished(bool shown){
		if(shown)
            adsShown++;
		if (OnVideoFinished != null)
			OnVideoFinished.Invoke (shown);
	}

	private void VideoAvailabilityChange(bool available, string zone){
		adAvailable = available;
        Debug.Log("AdColonyAdPlayer available = " + adAvailable);
		if (OnVideoAvailabilityChanged != null)
			OnVideoAvailabilityChanged.Invoke (available, zone);
	}
}

using System;

// The base of the video ad players: the priority and ad count that the code ordering its players
// reads, the shown count and availability that a player keeps, and the callbacks a caller sets.
public abstract class AdPlayer
{
	public int priority;
	public int prioritizedAdCount;
	public int adsShown;
	public bool adAvailable;
	public Action<bool> OnVideoFinished;
	public Action<bool, string> OnVideoAvailabilityChanged;

	public AdPlayer(int priority, int prioritizedAdCount){
		this.priority = priority;
		this.prioritizedAdCount = prioritizedAdCount;
	}

	public abstract void ShowAd();

	// Called once a frame; a player that must poll its service overrides it.
	public virtual void Update(){
	}
}

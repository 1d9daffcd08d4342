using UnityEngine;

namespace Dismount.Vehicular
{
	/*
		One recorded engine sound of an EngineSoundCrossfade, on a GameObject with its AudioSource.
	*/
	public class EngineSample : MonoBehaviour
	{
		// rpm as 0..1 of the engine's minRpm..maxRpm, load 0..1
		public Vector2			rpmLoad					= Vector2.zero;
		[HideInInspector]
		public float			originalVolume			= 1.0f;
		[HideInInspector]
		public float			mix						= 0.0f;

		// The scene's volume is kept when the sample wakes, since the engine overwrites it.
		private void Awake()
		{
			originalVolume	= GetComponent<AudioSource>().volume;
		}
	}
}

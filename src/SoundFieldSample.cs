using UnityEngine;

namespace Dismount.Vehicular
{
	/**
	* A recorded engine sound at a point, or over a box, of its SoundField
	*/
	public class SoundFieldSample : MonoBehaviour
	{
		// the rpm the clip was recorded at
		public float x;
		// load
		public float y;
		// box in field units; 0 = a point
		public float width;
		public float height;

		// box in drawing units
		[HideInInspector]
		public float scaledWidth;
		[HideInInspector]
		public float scaledHeight;

		// the AudioSource's volume as the scene set it
		[HideInInspector]
		public float originalVolume;
		// share of its layer's blend
		[HideInInspector]
		public float mix;

		// Kept when the sample wakes, since the engine sound overwrites the source's volume.
		private void Awake()
		{
			originalVolume = GetComponent<AudioSource>().volume;
		}
	}
}

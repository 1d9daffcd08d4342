using UnityEngine;

namespace Dismount.Vehicular
{
	/**
	* One layer of a SoundField: its samples are mixed with each other
	*/
	public class SoundFieldLayer : MonoBehaviour
	{
		public SoundFieldSample[] samples;
		public float volumeMultiplier = 1f;

		// in drawing units; 0 = no fade
		public float maxDistance = 0f;

		/// <summary>
		/// Scales each sample's box into drawing units by the field on this object or a parent.
		/// </summary>
		public void UpdateSampleScale()
		{
			SoundField field = GetComponentInParent<SoundField>();
			foreach (SoundFieldSample sample in samples)
			{
				sample.scaledWidth = sample.width / field.xScale;
				sample.scaledHeight = sample.height / field.yScale;
			}
		}
	}
}

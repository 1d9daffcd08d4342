using UnityEngine;

namespace Dismount.Vehicular
{
	/**
	* An engine's sound from a SoundField of samples over rpm and load
	*/
	public class EngineSoundField : MonoBehaviour
	{
		public SoundField field;

		// negative means unset
		public float maxVolumeRpm = -1f;
		public float muteStartRpm = 0f;
		public float muteEndRpm = 0f;

		public void Play()
		{
			foreach (SoundFieldLayer layer in field.layers)
			{
				foreach (SoundFieldSample sample in layer.samples)
				{
					sample.GetComponent<AudioSource>().Play();
				}
			}
		}

		public void Stop()
		{
			foreach (SoundFieldLayer layer in field.layers)
			{
				foreach (SoundFieldSample sample in layer.samples)
				{
					sample.GetComponent<AudioSource>().Stop();
				}
			}
		}

		/// <summary>
		/// Mixes the field at this rpm and load (-1..1, negative is coasting) and sets each
		/// sample's volume and pitch.
		/// </summary>
		public void UpdateSound(float throttle, float rpm, float load)
		{
			field.node = new Vector2(rpm, load);
			field.UpdateMix();

			// Silent at muteStartRpm and below, so a stalled engine is quiet; from half at
			// muteEndRpm to full at maxVolumeRpm.
			float volume = Mathf.InverseLerp(muteStartRpm, muteEndRpm, rpm);
			volume *= Mathf.Lerp(0.5f, 1f, Mathf.InverseLerp(muteEndRpm, maxVolumeRpm, rpm));
			volume *= 0.6f + throttle * 0.4f;

			foreach (SoundFieldLayer layer in field.layers)
			{
				foreach (SoundFieldSample sample in layer.samples)
				{
					AudioSource source = sample.GetComponent<AudioSource>();
					source.volume = sample.originalVolume * sample.mix * layer.volumeMultiplier * volume;
					// Pitch 1 plays the clip at the rpm it was recorded at.
					source.pitch = rpm / sample.x;
				}
			}
		}
	}
}

using UnityEngine;

namespace Dismount.Vehicular
{
	/**
	* A field of sound samples over rpm (x) and load (y), mixed by their distance from a node
	*/
	public class SoundField : MonoBehaviour
	{
		public SoundFieldLayer[] layers;

		// field bounds
		public float minX = 1000f;
		public float maxX = 8000f;
		public float minY = -1f;
		public float maxY = 1f;

		// field units to one drawing unit: a field from 1000 to 7000 with xScale 6000 is one unit wide
		public float xScale = 7000f;
		public float yScale = 2f;

		// the current rpm and load
		[HideInInspector]
		public Vector2 node;

		/// <summary>
		/// Mixes each layer's samples by their distance, in drawing units, from the node held
		/// inside the field's bounds to the sample's box.
		/// </summary>
		public void UpdateMix()
		{
			float nodeX = (Mathf.Clamp(node.x, minX, maxX) - minX) / xScale;
			float nodeY = (Mathf.Clamp(node.y, minY, maxY) - minY) / yScale;

			foreach (SoundFieldLayer layer in layers)
			{
				layer.UpdateSampleScale();
				SoundFieldSample[] samples = layer.samples;
				float[] distances = new float[samples.Length];
				for (int i = 0; i < samples.Length; ++i)
				{
					SoundFieldSample sample = samples[i];
					// 0 inside the box; an inactive sample is out of reach.
					float dx = Mathf.Max(Mathf.Abs(nodeX - (sample.x - minX) / xScale) - sample.scaledWidth * 0.5f, 0f);
					float dy = Mathf.Max(Mathf.Abs(nodeY - (sample.y - minY) / yScale) - sample.scaledHeight * 0.5f, 0f);
					distances[i] = sample.isActiveAndEnabled ? Mathf.Sqrt(dx * dx + dy * dy) : float.PositiveInfinity;
				}

				float[] mixes = MixByDistance(distances, layer.maxDistance);
				for (int i = 0; i < samples.Length; ++i)
				{
					samples[i].mix = mixes[i];
				}
			}
		}

		/// <summary>
		/// Shares a mix of 1 by inverse square distance, each weight fading to 0 at maxDistance
		/// where that is above 0. A distance of 0 takes the whole mix (shared where several
		/// have it); where nothing is in reach every mix is 0.
		/// </summary>
		public static float[] MixByDistance(float[] distances, float maxDistance)
		{
			bool touching = System.Array.IndexOf(distances, 0f) >= 0;
			float[] mixes = new float[distances.Length];
			float sum = 0f;
			for (int i = 0; i < distances.Length; ++i)
			{
				float d = distances[i];
				if (touching)
				{
					mixes[i] = d == 0f ? 1f : 0f;
				}
				else
				{
					mixes[i] = 1f / (d * d) * (maxDistance > 0f ? Mathf.Clamp01(1f - d / maxDistance) : 1f);
				}
				sum += mixes[i];
			}
			for (int i = 0; i < mixes.Length; ++i)
			{
				mixes[i] = sum > 0f ? mixes[i] / sum : 0f;
			}
			return mixes;
		}
	}
}

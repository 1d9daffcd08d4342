using System.Collections.Generic;
using UnityEngine;

namespace Dismount.Vehicular
{
	/*
		Crossfades engine samples placed over normalised rpm and load by their distance from the
		engine's current point.
	*/
	public class EngineSoundCrossfade : MonoBehaviour
	{
		public enum ClampMode { None, SampleRect, SampleEdges }

		public int				minRpm					= 1000;
		public int				maxRpm					= 8000;
		public EngineSample[]	samples					= new EngineSample[0];
		public float			volumeMul				= 1.0f;
		// 0 = no fade
		public float			globalMaxDistance		= 0.0f;
		public ClampMode		clamping				= ClampMode.None;

		[HideInInspector]
		public EngineSample[]	edgeSamples				= new EngineSample[0];
		[HideInInspector]
		public Vector2			sampleRectMin			= Vector2.zero;
		[HideInInspector]
		public Vector2			sampleRectMax			= Vector2.zero;
		// the engine's current point after clamping
		[HideInInspector]
		public Vector2			rpmLoad					= Vector2.zero;

		private EngineSample[] ActiveSamples()
		{
			return System.Array.FindAll( samples, s => s.isActiveAndEnabled );
		}

		// Bounding box of the active samples.
		public void CalculateSampleRect()
		{
			EngineSample[]	active	= ActiveSamples();

			// With no active samples, the rect is the single point (0,0).
			sampleRectMin	= sampleRectMax	= active.Length > 0 ? active[0].rpmLoad : Vector2.zero;

			foreach ( EngineSample s in active )
			{
				sampleRectMin	= new Vector2( Mathf.Min( sampleRectMin.x, s.rpmLoad.x ), Mathf.Min( sampleRectMin.y, s.rpmLoad.y ) );
				sampleRectMax	= new Vector2( Mathf.Max( sampleRectMax.x, s.rpmLoad.x ), Mathf.Max( sampleRectMax.y, s.rpmLoad.y ) );
			}
		}

		private static float Cross( Vector2 o, Vector2 a, Vector2 b )
		{
			return ( a.x - o.x ) * ( b.y - o.y ) - ( a.y - o.y ) * ( b.x - o.x );
		}

		// The active samples on the convex outline, counter-clockwise (monotone chain).
		public void CalculateSampleEdges()
		{
			EngineSample[]		sorted	= ActiveSamples();
			List<EngineSample>	hull	= new List<EngineSample>();

			System.Array.Sort( sorted, ( a, b ) => a.rpmLoad.x != b.rpmLoad.x ? a.rpmLoad.x.CompareTo( b.rpmLoad.x ) : a.rpmLoad.y.CompareTo( b.rpmLoad.y ) );

			// lower chain left to right, then upper chain back
			for ( int pass = 0; pass < 2; pass++ )
			{
				int			start	= hull.Count;

				for ( int i = 0; i < sorted.Length; i++ )
				{
					EngineSample	s	= sorted[pass == 0 ? i : sorted.Length - 1 - i];

					// A zero or clockwise turn drops the middle point, so samples lying on an
					// edge, and duplicates, are left out.
					while ( hull.Count >= start + 2 && Cross( hull[hull.Count - 2].rpmLoad, hull[hull.Count - 1].rpmLoad, s.rpmLoad ) <= 0 )
						hull.RemoveAt( hull.Count - 1 );

					hull.Add( s );
				}
				// each chain's last point starts the other
				hull.RemoveAt( hull.Count - 1 );
			}

			// One active sample gives no edges; two give both samples in order, which is a
			// segment.
			edgeSamples		= hull.ToArray();
		}

		public void Play()
		{
			// The rect and outline cover the samples active now; later changes need these called
			// again.
			CalculateSampleRect();
			CalculateSampleEdges();

			foreach ( EngineSample s in samples )
				s.GetComponent<AudioSource>().Play();
		}

		public void Stop()
		{
			foreach ( EngineSample s in samples )
				s.GetComponent<AudioSource>().Stop();
		}

		// Moves a point outside the outline to its nearest point on it.
		private Vector2 ClampToEdges( Vector2 p )
		{
			// Fewer than three edge samples enclose nothing, so the point goes onto the segment;
			// with none, it stays where it is.
			bool		inside	= edgeSamples.Length > 2;
			Vector2		nearest	= p;
			float		best	= float.MaxValue;

			for ( int i = 0; i < edgeSamples.Length; i++ )
			{
				Vector2		a		= edgeSamples[i].rpmLoad;
				Vector2		b		= edgeSamples[(i + 1) % edgeSamples.Length].rpmLoad;
				Vector2		ab		= b - a;
				float		t		= ab.sqrMagnitude > 0 ? Mathf.Clamp01( Vector2.Dot( p - a, ab ) / ab.sqrMagnitude ) : 0;
				Vector2		onEdge	= a + ab * t;

				// Counter-clockwise order puts inside points to the left of every edge; a point on
				// an edge counts as inside.
				inside		&= Cross( a, b, p ) >= 0;

				if ( ( p - onEdge ).sqrMagnitude < best )
				{
					best		= ( p - onEdge ).sqrMagnitude;
					nearest		= onEdge;
				}
			}

			return inside || edgeSamples.Length == 0 ? p : nearest;
		}

		/// <summary>
		/// Places the engine's point, mixes the active samples by their distance from it and sets
		/// each sample's volume and pitch.
		/// </summary>
		public void UpdateSound( float throttle, float load, float rpm )
		{
			float		rpmRange	= maxRpm - minRpm;

			// With the defaults, 4500 rpm gives x = (4500 - 1000) / 7000 = 0.5.
			rpmLoad			= new Vector2( ( rpm - minRpm ) / rpmRange, load );

			if ( clamping == ClampMode.SampleRect )
				rpmLoad		= new Vector2( Mathf.Clamp( rpmLoad.x, sampleRectMin.x, sampleRectMax.x ), Mathf.Clamp( rpmLoad.y, sampleRectMin.y, sampleRectMax.y ) );
			else if ( clamping == ClampMode.SampleEdges )
				rpmLoad		= ClampToEdges( rpmLoad );

			float[]		distances	= new float[samples.Length];

			for ( int i = 0; i < samples.Length; i++ )
				distances[i]	= samples[i].isActiveAndEnabled ? Mathf.Sqrt( ( samples[i].rpmLoad - rpmLoad ).sqrMagnitude ) : float.PositiveInfinity;

			float[]		mixes		= SoundField.MixByDistance( distances, globalMaxDistance );

			// With 1000..8000 rpm, a sample at x 0.5 was recorded at 4500 rpm, so at 6750 rpm it
			// plays at pitch 1.5.
			for ( int i = 0; i < samples.Length; i++ )
			{
				EngineSample	s		= samples[i];
				AudioSource		source	= s.GetComponent<AudioSource>();

				s.mix			= mixes[i];
				source.volume	= s.originalVolume * s.mix * volumeMul;
				// Pitch 1 plays the clip at the rpm it was recorded at.
				source.pitch	= rpm / ( minRpm + s.rpmLoad.x * rpmRange );
			}
		}
	}
}

/*
 * Drives an EngineSoundCrossfade from a simulated throttle, rpm and load, and draws its samples as
 * editor gizmos. Each FixedUpdate turns the throttle into a target rpm and a load, eases rpm and
 * load toward those targets, and passes throttle, load and rpm to UpdateSound. The throttle comes
 * from the inspector, or from a waveform when autoThrottle is on. Whenever the engine field no
 * longer matches currEngine, FixedUpdate and OnDrawGizmos both swap engines through ChangeEngine.
 * That call stops the old engine, resets the sim state and copies the new engine's rpm range.
 * OnDrawGizmos plots the state on a unit square, with rpm fraction across and load up.
 */
using Dismount.Vehicular;
using UnityEngine;

/*
	Manual controls for an EngineSoundCrossfade setup.
*/

public class EngineSim : MonoBehaviour
{
	public EngineSoundCrossfade	engine						= null;
	/// <summary>
	/// The engine actually playing; comparing it with engine each tick is how inspector swaps are
	/// detected.
	/// </summary>
	private EngineSoundCrossfade currEngine					= null;
	/// <summary>
	/// Both limits are overwritten with the engine's own range whenever ChangeEngine gets a
	/// non-null engine.
	/// </summary>
	public float			minRpm							= 1000;
	public float			maxRpm							= 8000;
	public bool				autoThrottle					= false;
	[Range( 0.0f, 1.0f )]
	public float			throttle						= 0.0f;
	/// <summary>
	/// Throttle actually fed to the sim and sound; it differs from throttle only while autoThrottle
	/// is smoothing a generated value.
	/// </summary>
	private float			currThrottle					= 0.0f;
	[Range( 0.0f, 20.0f )]
	public float			rpmRateUp						= 8.0f;
	[Range( 0.0f, 20.0f )]
	public float			rpmRateDown						= 4.0f;
	/// <summary>
	/// Zero or negative disables the limiter; a positive value caps rpm in place of maxRpm.
	/// </summary>
	public float			rpmLimiter						= -1.0f;
	public float			rpm								= 0.0f;
	[Range( 0.1f, 2.0f )]
	public float			loadResponseWidth				= 0.5f;
	public float			loadResponseAmount				= 1.0f;
	public float			load							= 0.0f;

	// editor display stuff
	//
	public Transform		gizmo							= null;

	////////////////////////////////////////

	private void ChangeEngine( EngineSoundCrossfade newEngine )
	{
		if ( currEngine )
			currEngine.Stop();

		// A null engine only stops the old one and clears currEngine.
		currEngine	= newEngine;
		if ( newEngine )
		{
			// Rpm starts at 0 but is lifted to minRpm by the clamp at the end of the next
			// FixedUpdate.
			currThrottle	= throttle	= 0.0f;
			rpm				= load		= 0.0f;
			minRpm		= currEngine.minRpm;
			maxRpm		= currEngine.maxRpm;
			currEngine.Play();
		}
	}

	void Start()
	{
		ChangeEngine( engine );
	}

	private float sin( float t ) {	return Mathf.Sin(t);	}
	/// <summary>
	/// Maps t linearly onto [-1, 1) over each period of PI, e.g. t = PI/2 gives 0.
	/// </summary>
	private float saw( float t ) {	return -1.0f + 2.0f * ( Mathf.Repeat( t, Mathf.PI ) / Mathf.PI );	}
	private float triangle( float t ) {	return -1.0f + 2.0f * Mathf.Abs( saw( t ) );	}
	/// <summary>
	/// Mathf.Sign returns 1 for 0, so this is +1 for the first half of each PI period and -1 for
	/// the second.
	/// </summary>
	private float square( float t ) {	return Mathf.Sign( saw( t ) );	}

	////////////////////////////////////////
	// tick
	////////////////////////////////////////

	void FixedUpdate()
	{
		if ( engine != currEngine )	ChangeEngine( engine );

		float			newThr;

		newThr			= throttle;

		if ( autoThrottle )
		{
			float		wave1, wave2, wave3;

			// wave1 swings between 0.2 and 1.0, and wave2 between 1.5 and 2.5, shifting the
			// square's phase so the on/off rhythm drifts; wave3 is 0 or 1, so the target is 0 or
			// 0.2 to 1.
			wave1		= .6f + sin( Time.fixedTime * 1.2f ) * 0.4f;
			wave2 		= 2.0f + sin( Time.fixedTime * 0.7f ) * 0.5f;
			wave3 		= .5f + square( Time.fixedTime + wave2 * 3 ) * 0.5f;

			newThr		= wave3 * wave1;
			
			// Moves 10% of the way per fixed step, so on/off jumps ramp instead of stepping.
			newThr		= Mathf.Lerp( currThrottle, newThr, 0.1f );
		}

		currThrottle	= newThr;

		// where rpm is going to go after interpolation
		//
		float rpmWanted		= Mathf.Lerp( minRpm * 0.5f, maxRpm, newThr );

		// what load range this throttle position would indicate
		//
		float wantedMinLoad	= Mathf.Lerp( minRpm, maxRpm, newThr ) * 1.25f;
		// Baseline load, reached when rpm equals wantedMinLoad; note wantedMinLoad is an rpm
		// value.
		float wantedMaxLoad	= 0.5f;

		// loading
		//
		float wantLoad	= wantedMaxLoad;

		// delta between what the engine should be spinning at and what it actually is, attempt to increase
		// or decrease the load based on rpm's and difference between them
		//
		float loadResponseMaxRpmDistance	= maxRpm * loadResponseWidth;

		// With 1000/8000 rpm and throttle 0.5, wantedMinLoad is 4500 * 1.25 = 5625 while rpm
		// settles near rpmWanted 4250, so the response is 1375 / 4000 ≈ 0.34.
		float loadResponse					= ( wantedMinLoad - rpm ) / loadResponseMaxRpmDistance;
		loadResponse						= Mathf.Clamp( loadResponse, -1.0f, 1.0f );
		// Squaring while keeping the sign softens small gaps: 0.34 becomes about 0.12, so load
		// settles near 0.62 with loadResponseAmount 1.
		loadResponse						= loadResponse * loadResponse * Mathf.Sign( loadResponse );

		float loadNext						= Mathf.Clamp01( wantLoad + loadResponse * loadResponseAmount );

		// Load eases 10% toward its target each step.
		load						= Mathf.Lerp( load, loadNext, 0.1f );

		// tach's up and down rates
		//
		float t								= 0.0f;

		// The step is the gap times a fraction proportional to the gap, so approach slows sharply
		// near the target: a 4000 rpm gap at rate 8 gives t = 0.032, a 128 rpm step.
		if ( rpmWanted > rpm )
			t			= Mathf.Clamp01( Mathf.Abs( rpmWanted - rpm ) * 1e-6f * rpmRateUp );
		else
			t			= Mathf.Clamp01( Mathf.Abs( rpmWanted - rpm ) * 1e-6f * rpmRateDown );

		rpm							= Mathf.Lerp( rpm, rpmWanted, t );

		// Clamping after the lerp keeps rpm at or above minRpm even though rpmWanted bottoms out
		// at half of minRpm.
		if ( rpmLimiter > 0 )
		{
			rpm						= Mathf.Clamp( rpm, minRpm, rpmLimiter );
		}
		else
		{
			rpm						= Mathf.Clamp( rpm, minRpm, maxRpm );
		}

		// With no engine assigned the sim still runs, with nothing to sound.
		if ( currEngine )
			currEngine.UpdateSound( currThrottle, load, rpm );
	}

	////////////////////////////////////////
	// Debug
	////////////////////////////////////////

	private void OnDrawGizmos()
	{
		// Drawing also performs the engine swap, so an inspector change is applied here as well as
		// in FixedUpdate.
		if ( engine != currEngine )	ChangeEngine( engine );
		if ( !currEngine )			return;

		EngineSample[]		samples		= currEngine.samples;
		EngineSample[]		edges		= currEngine.edgeSamples;
	
		// Everything below is drawn in the gizmo transform's space if one is set, else in this
		// object's.
		if ( gizmo )	Gizmos.matrix	= gizmo.localToWorldMatrix;
		else			Gizmos.matrix	= transform.localToWorldMatrix;

		Vector3				up			= Vector3.up;
		Vector3				across		= Vector3.right;
		Vector3				forward		= Vector3.forward;
		Vector3				pos			= Vector3.zero;

		Vector3				bg			= (Vector3.zero - across*0.15f);
		Vector3				gh			= across*0.015f;
		Vector3				hl			= up*0.025f;
		Vector3				h			= across*0.02f;
		Vector3				h2			= up*(-0.03f);

		Color				clrBg		= new Color( 0.125f, 0.125f, 0.125f, 1 );
		Color				clrW		= new Color( 1,1,1, 0.150f );
		Color				clrW2		= new Color( 1,1,1, 0.300f );
		Color				clrW3		= new Color( 1,1,1, 0.75f );	
		Color				clrR		= new Color( 1.0f, 0.4f, 0.2f, 1 );
		Color				clrR2		= new Color( 1.0f, 0.4f, 0.2f, 0.400f );
		Color				clrR3		= new Color( 1.0f, 1.0f, 1.0f, 0.10f );
		Color				clrS		= new Color( 0.2f, 0.6f, 1.0f, 1 );
		Color				clrS2		= new Color( 0.2f, 0.6f, 1.0f, 0.40f );
		Color				clrS3		= new Color( 0.2f, 0.6f, 1.0f, 0.15f );
		Color				clrS4		= new Color( 1.0f, 0.4f, 0.2f, 0.40f );
		Color				clrS5		= new Color( 1.0f, 0.4f, 0.2f, 0.15f );

		// crappy semi-UI backing
		//
		Gizmos.color		= clrBg;
		// Pushed slightly back so the lines drawn afterwards show in front of it.
		Gizmos.DrawCube( pos + across * 0.4f + up * 0.5f + forward * -0.0005f, new Vector3( 1.4f, 1.2f, 0.001f ) );

		// some boundary stuff
		//
		Gizmos.color		= clrW3;
		GizmoUtils.DrawLineString( currEngine.name.ToUpper(), (pos + across * 0.5f + up * 1.05f), gh, hl, h, 5 );

		var r					= (bg - up * 0.05f);
		GizmoUtils.DrawLineString( "THROTTLE", r, gh, hl, h, 5 );

		r						= (pos + across * 0.5f - up * 0.05f);
		GizmoUtils.DrawLineString( "RPM", r, gh, hl, h, 5 );

		r						= (pos + across + across * 0.05f + up * 0.5f);
		GizmoUtils.DrawLineString( "LOAD", r, gh, hl, h2, 5 );

		// throttle ticks and major line
		//
		Gizmos.color		= clrW2;
		Gizmos.DrawLine( bg, bg + up );

		float				c		= 1.0f;

		// The half-step margin keeps 1.0 in the loop even when float steps accumulate slightly
		// above or below it, as ten steps of 0.1 do.
		for ( float i = 0; i < 1.0f + c*0.5f; i += c )
			Gizmos.DrawLine( bg + i*up - across*0.05f, bg  +i*up + across*0.05f );

		// throttle minor ticks
		//
		Gizmos.color		= clrW;

		c					= 0.5f;

		for ( float i = 0; i < 1.0f + c*0.5f; i += c )
			Gizmos.DrawLine( bg + i*up - across*0.05f, bg + i*up + across*0.05f );

		// throttle minorminor ticks
		//
		c					= 0.1f;

		for ( float i = 0; i < 1.0f + c*0.5f; i += c )
			Gizmos.DrawLine( bg + i*up - across*0.05f, bg + i*up + across*0.05f );

		// be-lines if you want to get all technical
		//
		Gizmos.color		= clrW2;
		c					= 1.0f;

		for ( float i = 0; i < 1.0f + c*0.5f; i += c )
		{
			Gizmos.DrawLine( pos + across*i, pos + across*i + up );
			Gizmos.DrawLine( pos + up*i, pos + up*i + across );
		}

		// 0.5 line
		//
		Gizmos.color		= clrW;
		c					= 0.5f;

		for ( float i = 0; i < 1.0f + c*0.5f; i += c )
		{
			Gizmos.DrawLine( pos + across*i, pos + across*i + up );
			Gizmos.DrawLine( pos + up*i, pos + up*i + across );
		}

		// 10% line
		//
		c					= 0.1f;

		for ( float i = 0; i < 1.0f + c*0.5f; i += c )
		{
			Gizmos.DrawLine( pos + across*i, pos + across*i + up );
			Gizmos.DrawLine( pos + up*i, pos + up*i + across );
		}

		// clamping box limits
		//
		Gizmos.color		= clrS4;

		// The rect is recalculated before reading its corners.
		if ( currEngine.clamping == EngineSoundCrossfade.ClampMode.SampleRect )
		{
			currEngine.CalculateSampleRect();

			Vector2			min = currEngine.sampleRectMin;
			Vector2			max = currEngine.sampleRectMax;

			Gizmos.DrawLine( pos + min.x * across + min.y * up, pos + min.x * across + max.y * up );
			Gizmos.DrawLine( pos + min.x * across + min.y * up, pos + max.x * across + min.y * up );
			Gizmos.DrawLine( pos + max.x * across + min.y * up, pos + max.x * across + max.y * up );
			Gizmos.DrawLine( pos + min.x * across + max.y * up, pos + max.x * across + max.y * up );
		}
		else if ( currEngine.clamping == EngineSoundCrossfade.ClampMode.SampleEdges )
		{
			if ( edges != null && edges.Length > 1 )
			{
				currEngine.CalculateSampleEdges();

				for ( int i = 0; i < edges.Length; i++ )
				{
					Vector2		p0, p1;

					p0			= edges[i].rpmLoad;
					// The modulo wraps the last edge back to the first, closing the outline.
					p1			= edges[(i + 1) % edges.Length].rpmLoad;

					Gizmos.DrawLine( pos + p0.x*across + p0.y*up, pos + p1.x*across + p1.y*up );
				}
			}
		}

		// rpm limiter ref
		//
		if ( rpmLimiter > 0 )
		{
			// InverseLerp clamps to 0..1, so a limiter above maxRpm is drawn at the right edge.
			float			p		= Mathf.InverseLerp( minRpm, maxRpm, rpmLimiter );

			Gizmos.DrawLine( pos + p*across, pos + p*across + up );
		}

		// throttle
		//
		Gizmos.color		= clrR;
		// The cube is centred at half the throttle height, so the bar grows upward from the
		// throttle axis base.
		Gizmos.DrawCube( bg + currThrottle*up*0.5f, new Vector3( 0.02f, currThrottle, 0.001f ) );

		// draw each sample
		//
		for ( int i = 0; i < samples.Length; i++ )
		{
			EngineSample	sample	= samples[i];
			Vector3			p		= new Vector3( sample.rpmLoad.x, sample.rpmLoad.y, 0 );

			// Inactive samples get a faint ring sized by original volume alone, without volumeMul.
			bool			inactive	= !sample.isActiveAndEnabled;

			if ( inactive )
			{
				Gizmos.color	= clrR3;
				GizmoUtils.DrawEllipse( pos + p, up, across, sample.originalVolume * 0.1f, 36, false );
				continue;
			}
			else
			{
				Color			clr		= clrR2;

				// Mix above 0.025 is full colour; below it the colour blends, e.g. mix 0.0125 is
				// halfway between clrS3 and clrS2.
				if ( sample.mix > 0.025f )
					clr			= clrS2;
				else if ( sample.mix > 0.0f )
					clr			= Color.Lerp( clrS3, clrS2, Mathf.InverseLerp( 0.0f, 0.025f, sample.mix ) );
				else
					clr			= clrS3;

				Gizmos.color		= clr;
				GizmoUtils.DrawEllipse( pos + p, up, across, currEngine.volumeMul * sample.originalVolume*0.1f, 36, false );

				Gizmos.color	= clrS;
				// The inner ring's radius scales with mix, so it shows how much of the sample's
				// volume is heard.
				GizmoUtils.DrawEllipse( pos + p, up, across, currEngine.volumeMul * sample.mix*sample.originalVolume*0.1f, 36, false );
			}
		}

		// global fade region
		//
		if ( currEngine.globalMaxDistance > 0 )
		{
			Gizmos.color		= clrS5;
			// Drawn around the engine's current rpm/load point, with four times the segments for a
			// smoother ring.
			GizmoUtils.DrawEllipse( pos + new Vector3( currEngine.rpmLoad.x, currEngine.rpmLoad.y, 0 ), up, across, currEngine.globalMaxDistance, 36*4, true );
		}

		// display engine's current position
		//
		Gizmos.color	= clrR;
		Gizmos.DrawSphere( pos + new Vector3( currEngine.rpmLoad.x, currEngine.rpmLoad.y, 0 ), 0.01f );

		// display user settings position
		//
		float			rpmPercent		= (rpm - currEngine.minRpm) / (currEngine.maxRpm - currEngine.minRpm);

		Gizmos.color	= clrR2;
		// rpmPercent normalises rpm against the engine's range, e.g. 4500 in 1000 to 8000 gives
		// 0.5.
		GizmoUtils.DrawEllipse( pos + new Vector3( rpmPercent, load, 0 ), up, across, 0.015f, 18, false );
		
		// Shrinks the glyph vectors so value labels are smaller than the axis titles.
		gh				*= 0.4f;
		hl				*= 0.4f;
		h				*= 0.4f;
		h2				*= 0.4f;

		string			s0		= rpm.ToString("0");
		string			s1		= load.ToString("0.00");

		// The rpm value sits just below the chart at its x position; the load value sits just
		// right of it at its height.
		GizmoUtils.DrawLineString( s0, pos + rpmPercent*across - 0.02f*up, gh, hl, h, 5 );
		GizmoUtils.DrawLineString( s1, pos + 1.02f*across + load*up, gh, hl, h, 5 );
	}
}

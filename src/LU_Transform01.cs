/*
 * Moves a Transform between a start and stop position, rotation or both over a fixed duration,
 * with progress reshaped by an LU_CurveBase, which is a linear curve when none is given.
 * Construction snaps the transform to the start pose; StartForward or StartBackward stamps the
 * start time, and DoFrame, called each frame, writes the interpolated pose and returns the clamped
 * time fraction. When a run reaches its end the direction flags clear and atBeginning or atEnd is
 * set, so later DoFrame calls leave the transform alone.
 */
using UnityEngine;


public class LU_Transform01
{
	// constructors

	public LU_Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, float _duration)
	{
		_LU_Transform01(_transform, _startVector3, _stopVector3, _duration, new LU_Curve_Linear());
	}
	
	public LU_Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, float _duration, LU_CurveBase _curve)
	{
		_LU_Transform01(_transform, _startVector3, _stopVector3, _duration, _curve);
	}


	public LU_Transform01(Transform _transform, Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration)
	{
		_LU_Transform01(_transform, _startQuaternion, _stopQuaternion, _duration, new LU_Curve_Linear());
	}
	
	public LU_Transform01(Transform _transform, Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration, LU_CurveBase _curve)
	{
		_LU_Transform01(_transform, _startQuaternion, _stopQuaternion, _duration, _curve);
	}


	public LU_Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration)
	{
		_LU_Transform01(_transform, _startVector3, _stopVector3, _startQuaternion, _stopQuaternion, _duration, new LU_Curve_Linear());
	}
	
	public LU_Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration, LU_CurveBase _curve)
	{
		_LU_Transform01(_transform, _startVector3, _stopVector3, _startQuaternion, _stopQuaternion, _duration, _curve);
	}




	// variables

	public Transform transform;
	
	public Vector3 startVector3;
	public Vector3 stopVector3;
	protected Quaternion startQuaternion;
	protected Quaternion stopQuaternion;
	
	/// <summary>
	/// Seconds for one full run in either direction.
	/// </summary>
	protected float duration;


	// interpolation parameters
	protected LU_CurveBase curve;
	/// <summary>
	/// Set by whichever constructor ran: position only, rotation only, or both.
	/// </summary>
	protected bool doTranslation;
	protected bool doRotation;
	
	// runtime state parameters
	
	// when StartForward or StartBackward is called, this starts being the time of that moment
	protected float startTime;
	
	// move flags, for convienence
	protected bool atBeginning;
	/// <summary>
	/// atBeginning and atEnd describe the resting pose, while goingForward and goingBackward are
	/// true only during a run; at most one of each pair is true.
	/// </summary>
	protected bool atEnd;
	protected bool goingForward;
	protected bool goingBackward;

	
	

	// CODE



	public void StartForward()
	{
		_StartForward();
	}

	public void StartBackward()
	{
		_StartBackward();
	}

	public bool IsAtBeginning()
	{
		return atBeginning;
	}

	public bool IsAtEnd()
	{
		return atEnd;
	}

	public float DoFrame()
	{
		return _DoFrame();
	}
	

	
	protected void _LU_Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, float _duration, LU_CurveBase _curve)
	{
		transform = _transform;
		startVector3 = _startVector3;
		stopVector3 = _stopVector3;
		duration = _duration;
		
		curve = _curve;
		
		doTranslation = true;
		doRotation = false;


		transform.position = startVector3;
		
		atBeginning = true;
		atEnd = false;
		goingForward = false;
		goingBackward = false;
		
		return;
	}
	
	protected void _LU_Transform01(Transform _transform, Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration, LU_CurveBase _curve)
	{
		transform = _transform;
		startQuaternion = _startQuaternion;
		stopQuaternion = _stopQuaternion;
		duration = _duration;
		
		curve = _curve;
		
		doTranslation = false;
		doRotation = true;
		
		
		transform.rotation = startQuaternion;
		
		atBeginning = true;
		atEnd = false;
		goingForward = false;
		goingBackward = false;
		
		return;
	}
	
	protected void _LU_Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration, LU_CurveBase _curve)
	{
		transform = _transform;
		startVector3 = _startVector3;
		stopVector3 = _stopVector3;
		startQuaternion = _startQuaternion;
		stopQuaternion = _stopQuaternion;
		duration = _duration;

		curve = _curve;
		
		doTranslation = true;
		doRotation = true;

		
		transform.position = startVector3;
		transform.rotation = startQuaternion;

		atBeginning = true;
		atEnd = false;
		goingForward = false;
		goingBackward = false;
		
		return;
	}
	
	
	
	
	
	protected void _StartForward()
	{
		startTime = Time.time;
		
		goingForward = true;
		goingBackward = false;
	}
	
	protected void _StartBackward()
	{
		// Restarting resets the clock, so reversing mid-run makes the next DoFrame jump to the
		// stop pose and then play back over the whole duration.
		startTime = Time.time;
		
		goingForward = false;
		goingBackward = true;
	}
	
	protected float _DoFrame()
	{
		// local time variable in [0 .. 1]
		float t;
		
		// Example: duration 2, started at 10 s, now 11.5 s gives t = 0.75; the clamps below keep t
		// in [0, 1].
		t = ((Time.time - startTime) / duration);

		if (t < 0)
		{
			t = 0;
		}
		if (t > 1)
		{
			t = 1;
		}
		
		
		// move the virtual transforms
		if (goingForward == true)
		{
			if (doTranslation == true)
			{
				// Lerp and Slerp clamp their third argument to [0, 1], so curve values outside
				// that range hold at the end poses.
				transform.position = Vector3.Lerp(startVector3, stopVector3, curve.Sample(t));
			}
			
			if (doRotation == true)
			{
				transform.rotation = Quaternion.Slerp(startQuaternion, stopQuaternion, curve.Sample(t));
			}
			
			// Exact equality works because t is clamped to exactly 1 once the duration has
			// elapsed.
			if (t == 1)
			{
				goingForward = false;
				goingBackward = false;

				atBeginning = false;
				atEnd = true;
			}
		}

		// Not an else: if the forward branch just finished, both flags are already false, so this
		// block is skipped.
		if (goingBackward == true)
		{
			if (doTranslation == true)
			{
				// Backward runs swap the endpoints but keep the same curve, so an easing that
				// starts slowly also starts slowly when leaving the stop pose.
				transform.position = Vector3.Lerp(stopVector3, startVector3, curve.Sample(t));
			}
			
			if (doRotation == true)
			{
				transform.rotation = Quaternion.Slerp(stopQuaternion, startQuaternion, curve.Sample(t));
			}
			
			if (t == 1)
			{
				goingForward = false;
				goingBackward = false;
				
				atBeginning = true;
				atEnd = false;
			}
		}
		
		return t;
	}
}

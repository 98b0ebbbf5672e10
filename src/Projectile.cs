/*
 * Precomputes 1000 samples of a 2D flight under gravity and linear drag over 4 seconds, with a
 * launch chosen by how high stop is above start. idxOfLastY marks where the path falls below a
 * cutoff height. SampleCurve maps a normalized time onto that path, scaled to fit between start
 * and stop. Its currIdx cursor only moves forward, so calls need non-decreasing t. MotionCurve
 * separately looks up a normalized height for a normalized horizontal distance along a 40-unit
 * side.
 */
using UnityEngine;

public class Projectile
{
	protected Vector3 start;
	protected Vector3 stop;
	protected Vector2[] samples;
	protected int idxOfMaxY;
	protected int idxOfLastY;
	protected float maxY;
	protected int currIdx;
	protected float sampleDuration;
	protected float deltaTime;
	
	public Projectile (Vector3 _start, Vector3 _stop)
	{
		_Projectile (_start, _stop);
	}

	public Vector3 SampleCurve (float t)
	{
		return _SampleCurve (t);
	}
	
	public float MotionCurve (float x)
	{
		return _MotionCurve (x);
	}
	
	
	
	protected void _Projectile (Vector3 _start, Vector3 _stop)
	{
		start = _start;
		stop = _stop;
		currIdx = 0;

		Vector2 p_init;
		Vector2 v_init;
		Vector2 grav_accel;
		
		float yCutoff;
		
		// Some random integer greater than 0 and less than samples.Length
		int minSampleBeforeStop;
		
		// Three launches: stop at least 3 units higher uses a steep shot, stop level or slightly
		// higher a flatter one, and a lower stop starts 20 units up with a small upward speed.
		if (stop.y >= start.y + 3) {	// Shoot normally
			p_init = new Vector2 (0, 0);
			v_init = new Vector2 (20, 20);	// For 40 side
			grav_accel = new Vector2 (0, -9.81f);
			yCutoff = 11;
			minSampleBeforeStop = 357;
		} else if (stop.y >= start.y) {	// They're about the same height
			p_init = new Vector2 (0, 0);
			v_init = new Vector2 (20, 10);	// For 40 side
			grav_accel = new Vector2 (0, -9.81f);
			yCutoff = 3;
			minSampleBeforeStop = 208;
		} else {	// They're way higher
			p_init = new Vector2 (0, 20);
			v_init = new Vector2 (20, 5);	// For 40 side
			grav_accel = new Vector2 (0, -9.81f);
			yCutoff = 17;
			minSampleBeforeStop = 114;
		}
		
		samples = new Vector2[1000];
		sampleDuration = 4f;
		// 4 seconds over 1000 samples gives a step of 0.004 seconds.
		deltaTime = sampleDuration / samples.Length;
		idxOfMaxY = 0;
		idxOfLastY = 0;
		maxY = 0;
		for (int i = 0; i < samples.Length; i++) {
			samples [i] = p_init;
			p_init += v_init * deltaTime;
			v_init += grav_accel * deltaTime;
			
			// Drag proportional to v
			v_init += -v_init * 6 * Mathf.PI * 0.25f * 0.1f * deltaTime;
			
			if (p_init.y > maxY) {
				maxY = p_init.y;
				idxOfMaxY = i;
			}
			
			// Only the first sample past minSampleBeforeStop that is below yCutoff is kept, so a
			// path that starts below the cutoff is not cut on its way up.
			if (i > minSampleBeforeStop && idxOfLastY == 0 && p_init.y < yCutoff) {
				idxOfLastY = i;
			}
		}
	}
	
	protected Vector3 _SampleCurve (float t)
	{
		float endTime = idxOfLastY * deltaTime;
		while (true) {
			// time is the fraction of the flight up to idxOfLastY that currIdx has reached.
			float time = currIdx * deltaTime / endTime;
			
			// No plus 1, because idxOfLastY will always be before the jank
			
			if (time > t) {
				float interpWeight = (deltaTime - (time - t)) / (deltaTime);
				
				// The value is lerped from the previous sample to the current one; at currIdx 0
				// both ends are sample 0.
				float sampleY = samples [currIdx].y;
				float sampleNextY = samples [currIdx].y;
				
				float sampleX = samples [currIdx].x;
				float sampleNextX = samples [currIdx].x;
				
				if (currIdx > 0) {
					sampleY = samples [currIdx - 1].y;
				}
				
				if (currIdx > 0) {
					sampleX = samples [currIdx - 1].x;
				}
			
				float yValue = Mathf.Lerp (sampleY, sampleNextY, interpWeight);
				
				float xValue = Mathf.Lerp (sampleX, sampleNextX, interpWeight);
				
				// The sampled x, as a fraction of the x at idxOfLastY, scales the whole
				// start-to-stop vector: half of that x places the point at the midpoint. y is then
				// replaced by its own vertical fraction.
				Vector3 retVal = start + (stop - start) * (xValue / samples [idxOfLastY].x);
				retVal.y = start.y + (stop - start).y * (yValue / samples [idxOfLastY].y);
				return retVal;
			}
			
			// currIdx is never reset, so a later call with a smaller t resumes from where the last
			// call stopped.
			currIdx++;
			if (currIdx >= idxOfLastY) {
				break;
			}
		}
		
		// Once the cursor reaches idxOfLastY, every call returns stop.
		return stop;
	}
	
	// This is a simple lookup table that averages down and up using the sample that
	// fit the time epsilon
	protected float _MotionCurve (float x)
	{
		// Disconcertingly enough, this was an integer
		float curveSide = 40;
		int idxOfNext = samples.Length - 1;
		// Linear search for the first sample at or past x; if none is found, the last sample is
		// used.
		for(int i = 0; i < samples.Length; i++){
			float currSampleX = samples [i].x / curveSide;
			
			// Need equals sign for x being 0.0
			if (currSampleX >= x) {
				idxOfNext = i;
				break;
			}
		}
		
		float sampleY = samples [idxOfNext].y;
		float sampleNextY = samples [idxOfNext].y;
		
		float sampleX = samples [idxOfNext].x / curveSide;
		float sampleNextX = samples [idxOfNext].x / curveSide;
		
		if(idxOfNext > 0){
			sampleY = samples [idxOfNext - 1].y;
		}
		
		if(idxOfNext > 0){
			sampleX = samples [idxOfNext - 1].x / curveSide;
		}
		
		// The height is lerped between the previous sample and the found one by where x falls
		// between their positions. For x = 0 both are sample 0, so the result is samples[0].y /
		// 40.
		float yValue = Mathf.Lerp (sampleY, sampleNextY, Mathf.InverseLerp (sampleX, sampleNextX, x));
		
		// Now normalize
		return yValue / curveSide;
	}
}

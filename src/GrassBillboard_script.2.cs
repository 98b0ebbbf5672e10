/*
 * Turns scenery and card objects to suit the view and builds the layout of a multiplication fact
 * card. GrassBillboard_script and GrassFace both keep objects facing the main camera and turn them
 * only about the vertical axis. HorizontalFact copies a card prefab and shifts its digit objects
 * sideways by how many digits each operand and the product have. Hover_script makes child objects
 * whose names start with "Hover" spin and bob from Start onward. After Off() is called, it eases
 * them back to their start positions over one second.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class GrassBillboard_script : MonoBehaviour
{

	public GrassBillboard_script()
	{
	}

	public void  Init() {
	}

	/// <summary>
	/// Setting y to zero leaves only a horizontal direction, so the billboard turns about the
	/// vertical axis and stays upright. Camera.main is looked up every frame, so a camera tagged
	/// MainCamera must exist.
	/// </summary>
	private void  Update() {
		Vector3 lookVector = Camera.main.transform.position - transform.position;
		lookVector.y = 0;
		transform.localRotation = Quaternion.LookRotation(lookVector);
	}
}

public class GrassFace_script
{

	public GrassFace_script()
	{
	}
}

public class GrassFace
{
		
	/// <summary>
	/// Indexed by i; a slot stays null when its object is not found, and Update skips null slots.
	/// </summary>
	protected Transform[] grass;
	protected Transform camera;
		
	public GrassFace()
	{
		grass = new Transform[104];
		for (int i = 0; i < 104; i++)
		{
			// With no zero padding this gives "GrassA_001" for i = 0, "GrassA_0010" for i = 9 and
			// "GrassA_00100" for i = 99.
			string name = "GrassA_00" + (i + 1);
			GameObject go = GameObject.Find(name);
			if (go == null)
			{
				Debug.Log("Grass: " + name + " not found");
				continue;
			}
			grass[i] = go.transform;
			go.layer = 11;
		}
		// The camera is cached once here, so Camera.main must already exist when a GrassFace is
		// constructed.
		camera = Camera.main.transform;
	}
		
	public void  Update()
	{
		Vector3 lookAtMe = camera.position;
		for (int i = 0; i < 104; i++)
		{
			if (grass[i] == null)
				continue;
			// Giving the look point the blade's own height keeps LookAt from tilting it toward a
			// camera that sits higher or lower.
			lookAtMe.y = grass[i].position.y;
			grass[i].LookAt(lookAtMe);
		}
	}
}

public class HorizontalFact_script
{
	
	public HorizontalFact_script()
	{
	}
}

public class HorizontalFact:FactBase
{
	/// <summary>
	/// timeser, timesee, horizontal, cardGameObject and the digit objects are inherited from
	/// FactBase, and the base constructor runs first.
	/// </summary>
	public HorizontalFact(int _timeser, int _timesee, GameObject cardGameObject):base(_timeser, _timesee)
	{
		_HorizontalFact(cardGameObject);
	}
	
	public void  SetTransform(Transform transform)
	{
		_SetTransform(transform);
	}
	
	public void  Destroy()
	{
		_Destroy();
	}
	
	public override int  DoFrame()
	{
		return _DoFrame_FactCard();
	}
	
	public override void  Reset()
	{
		_Reset_FactCard();
	}
	
	/// <summary>
	/// horizontal is set before the card is built, and Reset runs only once the card's child
	/// objects have been found.
	/// </summary>
	protected void  _HorizontalFact(GameObject _cardGameObject)
	{
		horizontal = true;
		ConstructCard(timeser, timesee, _cardGameObject);
		Reset();
	}
	
	protected void  _Reset_FactCard()
	{
		base.Reset();
	}
	
	protected int _DoFrame_FactCard()
	{
		int retVal = base.DoFrame(); // 0 is nothing, 1 is correct, -1 is incorrect
		
		return retVal;
	}

	protected void _SetTransform(Transform transform)
	{
	    // The source transform's world position and rotation become the card's local values, so
	    // the result depends on the card's parent.
	    cardGameObject.transform.localPosition = transform.position;
	    cardGameObject.transform.localRotation = transform.rotation;
	    cardGameObject.transform.localScale = transform.localScale;
	}
	
	protected void _Destroy()
	{
		// Unity's bool conversion is false for a null or already destroyed object, so calling this
		// twice does no harm.
		if (cardGameObject)
		{
			UnityEngine.Object.Destroy(cardGameObject);
		}
	}
	
	protected void ConstructCard(int timeser, int timesee, GameObject _cardGameObject)
	{
		// Each card is a fresh copy of the prefab, so the offsets below start from the prefab
		// layout and do not add up across cards.
		cardGameObject = (GameObject) UnityEngine.Object.Instantiate(_cardGameObject);
		timesee1s = cardGameObject.transform.FindChild("Timesee1 (top)").gameObject;
		timesee10s = cardGameObject.transform.FindChild("Timesee2 (top)").gameObject;
		timeser1s = cardGameObject.transform.FindChild("Timeser1 (bottom)").gameObject;
		timeser10s = cardGameObject.transform.FindChild("Timeser2 (bottom)").gameObject;
		digit1s = cardGameObject.transform.FindChild("Answer1").gameObject;
		digit10s = cardGameObject.transform.FindChild("Answer2").gameObject;
		digit100s = cardGameObject.transform.FindChild("Answer3").gameObject;
		timesSymbol = cardGameObject.transform.FindChild("Times Symbol").gameObject;
		GameObject equalsSymbol = cardGameObject.transform.FindChild("Equals Symbol").gameObject;
				
		const float spacing = 1.5f;
		// Whichever operand GB.horizontalTimeserOnRight selects, if it has one digit, the timeser
		// ones digit, equals sign and answer digits move 1.5 units to the right.
		if ((GB.horizontalTimeserOnRight && (timeser < 10)) || ((!GB.horizontalTimeserOnRight) && (timesee < 10)))
		{
			Vector3 vector3 = timeser1s.transform.localPosition;
		    vector3.x += spacing;
		    timeser1s.transform.localPosition = vector3;

			vector3 = equalsSymbol.transform.localPosition;
			vector3.x += spacing;
			equalsSymbol.transform.localPosition = vector3;
			
			vector3 = digit1s.transform.localPosition;
			vector3.x += spacing;
			digit1s.transform.localPosition = vector3;

			vector3 = digit10s.transform.localPosition;
			vector3.x += spacing;
			digit10s.transform.localPosition = vector3;

			vector3 = digit100s.transform.localPosition;
			vector3.x += spacing;
			digit100s.transform.localPosition = vector3;
		}
		// When only the other operand has one digit, every part of the card moves half of 1.5
		// units. Example: with the flag false, timeser 4 and timesee 12, every part moves 0.75.
		if ( ( GB.horizontalTimeserOnRight && timesee < 10  && timeser >= 10 ) || 
			 (!GB.horizontalTimeserOnRight && timeser < 10  &&  timesee >= 10 ) )
		{
			float halfSpacing = spacing / 2;
			Vector3 vector3 = timeser1s.transform.localPosition;
		    vector3.x += halfSpacing;
		    timeser1s.transform.localPosition = vector3;

			vector3 = timeser10s.transform.localPosition;
			vector3.x += halfSpacing;
			timeser10s.transform.localPosition = vector3;

			vector3 = timesee1s.transform.localPosition;
			vector3.x += halfSpacing;
			timesee1s.transform.localPosition = vector3;

			vector3 = timesee10s.transform.localPosition;
			vector3.x += halfSpacing;
			timesee10s.transform.localPosition = vector3;

			vector3 = equalsSymbol.transform.localPosition;
			vector3.x += halfSpacing;
			equalsSymbol.transform.localPosition = vector3;

			vector3 = timesSymbol.transform.localPosition;
			vector3.x += halfSpacing;
			timesSymbol.transform.localPosition = vector3;

			vector3 = digit1s.transform.localPosition;
			vector3.x += halfSpacing;
			digit1s.transform.localPosition = vector3;

			vector3 = digit10s.transform.localPosition;
			vector3.x += halfSpacing;
			digit10s.transform.localPosition = vector3;

			vector3 = digit100s.transform.localPosition;
			vector3.x += halfSpacing;
			digit100s.transform.localPosition = vector3;
		}
		// Example: with the flag true, timeser 7 and timesee 8, the first block moves digit1s 1.5.
		// The product 56 takes the else branch here and adds 1.5 more, so digit1s ends up 3 units
		// right.
		if (timesee * timeser < 10)
		{
			Vector3 vector3 = digit1s.transform.localPosition;
			vector3.x += spacing*2;
			digit1s.transform.localPosition = vector3;
		}
		else if (timesee * timeser < 100)
		{
			Vector3 vector3 = digit1s.transform.localPosition;
			vector3.x += spacing;
			digit1s.transform.localPosition = vector3;

			vector3 = digit10s.transform.localPosition;
			vector3.x += spacing;
			digit10s.transform.localPosition = vector3;
		}
	}
}

public class Hover_script : MonoBehaviour
{
	// RUNTIME FIELDS
	protected bool on;
	protected float stopTime;

	/// <summary>
	/// These parallel arrays share their index with spheres, so their order must match spheres.
	/// </summary>
	protected ArrayList  spheres;
	protected Vector3[]  locs;
	protected Vector3[]  endLocs;
	protected float[]    degs;
	protected float[]    durations;
	protected float[]    mags;
	protected bool       finishedMoving;

	private float startTime;

	// COMPONENT METHODS
	private void  Start()
	{
		spheres = new ArrayList();
		on = true;

		foreach (Transform tr in transform)
		{
			string name = tr.gameObject.name;
			// The length check keeps Substring(0, 5) from throwing on names shorter than five
			// characters.
			if (name.Length >= 5)
			{
				if (name.Substring(0, 5).Equals("Hover"))
					spheres.Add(tr);
			}
		}

		locs      = new Vector3[spheres.Count];
		endLocs   = new Vector3[spheres.Count];
		durations = new float  [spheres.Count];
		degs      = new float  [spheres.Count];
		mags      = new float  [spheres.Count];
		for (int i = 0 ; i < spheres.Count ; i++)
		{
			locs[i] = ((Transform)spheres[i]).transform.position;
			// Each sphere has its own bob period of 2.5 to 3.5 seconds, so the spheres drift out
			// of phase.
			durations[i] = 2.5f + Random.value;

			// The spin speed is 25 to 35 degrees per second, and its direction is chosen at
			// random.
			degs[i] = 25f + Random.value * 10f;
			if (Random.value >= 0.5f)
				degs[i] = -degs[i];
			// The bob amplitude scales with the sphere's size. Example: with extents magnitude 2,
			// y swings by up to 0.2 around the start height.
			mags[i] = ((Transform)spheres[i]).gameObject.renderer.bounds.extents.magnitude;
		}
		startTime = Time.time;
		finishedMoving = false;
	}
    
	private void  Update()
	{
	    if (!on)
	    {
	        if (!finishedMoving)
	        {
	            float deltaTime = Time.time - stopTime;
	            // This is the fraction of the one-second return. It is clamped so the equality
	            // test below becomes exactly true.
	            if (deltaTime > 1)
	                deltaTime = 1;
	            for (int i = 0; i < spheres.Count; i++)
	            {
	                ((Transform)spheres[i]).transform.position = Vector3.Lerp(endLocs[i], locs[i], deltaTime);
	            }
	            if (deltaTime == 1)
	                finishedMoving = true;
	        }
	    }
	    else
		{
			float deltaTime = Time.time - startTime;
			for (int i = 0 ; i < spheres.Count ; i++)
			{
				// frame counts whole bob cycles since Start; sin(2π·frame) repeats every
				// durations[i] seconds.
				float frame = deltaTime / durations[i];

				// sin() takes in radians (0 to 2Pi) and returns -1 to 1
				float deltaIn = Mathf.Sin (Mathf.PI*2 * frame) * 0.1f;
				deltaIn *= mags[i];

				Transform tr = (Transform)spheres[i];
				tr.Rotate(0, degs[i] * Time.deltaTime, 0);
				Vector3 location = locs[i];
				// The bob is applied to the saved start position rather than the current one, so
				// errors do not build up from frame to frame.
				location.y -= deltaIn;
				tr.position = location;
			}
		}
	}

	// RUNTIME METHODS
	public void Off()
	{
	    on = false;
		stopTime = Time.time;
		finishedMoving = false;
		// The current, mid-bob positions become the starting points that Update lerps from, back
		// to locs.
		for (int i = 0; i < endLocs.Length; i++)
		{
		    endLocs[i] = ((Transform) spheres[i]).transform.position;
		}
	}
}

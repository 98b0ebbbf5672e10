/*
 * Moves an object in a straight line and sets WalkScratch_script's blast flag when it arrives.
 * Fire stores the start, the unit direction and the distance, then shows the object. Update
 * advances it 50 units per second, so a 25-unit shot takes 0.5 s, then hides it.
 */
using UnityEngine;

public class Goo_script : MonoBehaviour {

	static public bool gooActive;

	static public Vector3 start;
	static public Vector3 dirNormalized;
	static public float len;

	static public float rate = 50;

	static public float currDist;

	static public GameObject gooObj;

	public void Awake()
	{
		gooObj = GameObject.Find("Goo").gameObject;
		if ( gooObj==null )
			GB.SDebug("gooObj null");
		gooObj.active = false;
		gooActive = false;
	}

	static public void Fire ( Vector3 _start, Vector3 _stop )
	{
		start = _start;
		Vector3 dir = _stop - start;
		len = dir.magnitude;
		dirNormalized = dir.normalized;

		currDist = 0.0f;
		gooObj.active = true;
		gooActive = true;
		gooObj.transform.position = start;

	}

	public void Update()
	{
		if ( gooActive == false )
			return;

		currDist += Time.deltaTime*rate;

		transform.position = start + (dirNormalized*currDist);

		if ( currDist >= len )
		{
			gooActive = false;
			gameObject.active = false;
			WalkScratch_script.blasted = true;
			WalkScratch_script.hitVec = dirNormalized;
			// The y component is zeroed so the blast direction stays horizontal.
			WalkScratch_script.hitVec.y = 0;
		}
	}
}

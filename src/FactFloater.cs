/*
 * Shows a number as a three-digit billboard that rises at floatRate units per second and turns to
 * face the camera around the vertical axis. The constructor clones the billboard prefab and resets
 * its digit children. DoFrame is then called once per frame: it holds full opacity for 1.25
 * seconds, fades at 4 per second (about 0.25 seconds from full), then destroys the clone and
 * returns 1.
 */
using UnityEngine;
public class FactFloater
{
	protected int mode;
	protected GameObject parent;
	protected GameObject digit1;
	protected GameObject digit2;
	protected GameObject digit3;
	protected float floatRate;
	protected int number;
	protected float startTime;
	
	public FactFloater(int _number, GameObject _numberBillboard, Vector3 _position, float _floatRate)
	{
		_FactFloater(_number, _numberBillboard, _position, _floatRate);
	}
	
	public int DoFrame()
	{
		return _DoFrame();
	}
	
	
	protected void _FactFloater(int _number, GameObject _numberBillboard, Vector3 _position, float _floatRate)
	{
		mode = 0;
		number = _number;
		parent = (GameObject)Object.Instantiate(_numberBillboard);
		parent.transform.localPosition = _position;
		floatRate = _floatRate;
		
		// The children are found by name and must exist in the prefab; digit2 takes Digit3 and
		// digit3 takes Digit2, and they are then spaced 0.9 apart along local x, each 0.01 higher.
		digit1 = parent.transform.FindChild("Digit1").gameObject;
		digit2 = parent.transform.FindChild("Digit3").gameObject;
		digit3 = parent.transform.FindChild("Digit2").gameObject;
		
		digit1.transform.localPosition = Vector3.zero;
		digit2.transform.localPosition = Vector3.zero + new Vector3(0.9f, 0.01f, 0.0f);
		digit3.transform.localPosition = Vector3.zero + new Vector3(1.8f, 0.02f, 0.0f);
		
		digit1.transform.localRotation = Quaternion.identity;
		digit2.transform.localRotation = Quaternion.identity;
		digit3.transform.localRotation = Quaternion.identity;
		
		digit1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		digit2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		digit3.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		// The alpha of _Darkening starts at 1 and is the channel that fades in mode 1.
		digit1.renderer.material.SetColor("_Darkening", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		digit2.renderer.material.SetColor("_Darkening", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		digit3.renderer.material.SetColor("_Darkening", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		
		startTime = Time.time;
	}
	
	protected int _DoFrame()
	{
		
		Vector3 vec = parent.transform.position;
		vec.y += Time.deltaTime * floatRate;
		parent.transform.position = vec;	
		
		// Zeroing x and z leaves only the height difference, so the LookAt target is the camera's
		// position brought down to the billboard's height, which turns it only about the vertical
		// axis.
		Vector3 temp = Camera.mainCamera.transform.position - parent.transform.position;
		temp.x = 0.0f;
		temp.z = 0.0f;
		
		parent.transform.LookAt(Camera.mainCamera.transform.position - temp);
		// LookAt replaces the whole rotation, so the 90-degree turn about local X must be applied
		// again every frame.
		parent.transform.Rotate(90.0f, 0.0f, 0.0f);
		
		AnswerInput_script.PlaceDigits(number, digit1, digit2, digit3);
		
		// mode 0 holds at full opacity, mode 1 fades, and mode 2 means the clone has been
		// destroyed.
		if (mode == 0)
		{
			if (Time.time - startTime > 1.25f)
			{
				startTime = Time.time;
				mode = 1;
			}
		}
		else if (mode == 1)
		{
			Color alphaTemp = digit1.renderer.material.GetColor("_Darkening");
			
			alphaTemp.a -= Time.deltaTime * 4.0f;
			if (alphaTemp.a <= 0.0f)
			{
				alphaTemp.a = 0.0f;
				mode = 2;
				Object.Destroy(parent);
			}
			digit1.renderer.material.SetColor("_Darkening", alphaTemp);
			digit2.renderer.material.SetColor("_Darkening", alphaTemp);
			digit3.renderer.material.SetColor("_Darkening", alphaTemp);
		}
		
		// Returns 0 while the billboard exists and 1 once it is destroyed; callers should stop
		// calling after 1, since parent no longer exists.
		if (mode < 2)
			return 0;
		return 1;
	}
}

using UnityEngine;

/// <summary>
/// The constructor half of MiniBossRT: one Rock Tower mini boss, the clone obj, number idNum of
/// the basket's three; a repeat run builds the ones already beaten as done.
/// </summary>
public partial class MiniBossRT
{
	public MiniBossRT(GameObject _obj, int _idNum, bool repeat)
	{
		obj = _obj;
		idNum = _idNum;
		done = repeat;
		state = 0;
		compInitialized = false;
		miniInitialized = false;
		height = obj.transform.position.y;
		originalRotation = obj.transform.rotation;
	}
}

//////////////////////////////////////////////////////////////////////////////////
//	TargetHolder.cs
//	Interface Script
//
//	Implements an interface to expose an easy way for nematodes to find targets
//	
//	After posting target count, just call item in a for loop to get a transform
//  for each target.  Call registerhit to let the target holder know that a
//  transform was targeted.
//////////////////////////////////////////////////////////////////////////////////

using UnityEngine;

public interface TargetHolder{

	int Count();
	/// <summary>
	/// index should run from 0 to Count() - 1, as the loop described above implies.
	/// </summary>
	Transform Item(int index);
	void RegisterHit(Transform target);

}

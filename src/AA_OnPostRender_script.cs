/*
 * Post-render callback that returns when GB.debugBuild is false and does nothing else.
 */
using UnityEngine;

public class AA_OnPostRender_script : MonoBehaviour {	
	public void OnPostRender() {
		if (GB.debugBuild == false) {
			return;
		}
	}
}

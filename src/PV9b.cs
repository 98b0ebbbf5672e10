using UnityEngine;

public class PV9b : MonoBehaviour {
	public	GameObject	Pointer;
	public	GameObject	Domino;
	
	public PV9b () {
	}

 	// Use this for initialization
 	void Start () {
 		
 	}
 	
 	// Update is called once per frame
 	void Update () {
		if (Input.GetButtonDown ("Fire1")) {
			// Only the camera's yaw is kept, so dominoes always stand upright whatever the camera
			// pitch.
			Quaternion	q = Quaternion.AngleAxis (Camera.main.transform.rotation.eulerAngles.y, Vector3.up);
			// Turns the domino a quarter turn so its face points across the view direction.
			q *= Quaternion.AngleAxis(90, Vector3.up);
			Instantiate(Domino, Pointer.transform.position, q);
		}
	}
}

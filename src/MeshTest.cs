using UnityEngine;

public class MeshTest : MonoBehaviour {

    public GameObject joined;
    public GameObject notJoined;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // j and n toggle each object and all its children between active and inactive.
        if ( Input.GetKeyDown( "j" ) )
        {
            joined.SetActiveRecursively( !joined.active );
        }
        if ( Input.GetKeyDown( "n" ) )
        {
            notJoined.SetActiveRecursively( !notJoined.active );
        }
	}
}

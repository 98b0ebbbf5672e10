/*
 * Tilts the maze from arrow key input, turning about the world X and Z axes at RotationSpeed
 * degrees per second, and loads scene 0 on Escape.
 */
using UnityEngine;

/*
 * Controls rotation of the maze.
 * */
public class MazeScript : MonoBehaviour {
	
	
	public	GameObject	Maze;
	public	float		angleX;
	public	float		angleZ;
	
	public	float	RotationSpeed = 5.0f;

	public MazeScript () {
	}
	
	void Start () {
		float q = 1.0f;
		angleZ = q;
		angleX = q;
	}
	
	void Update () {
		if(Input.GetKey("up"))
			angleX += RotationSpeed * Time.deltaTime;
		if(Input.GetKey("down"))
			angleX -= RotationSpeed * Time.deltaTime;
		if(Input.GetKey("left"))
			angleZ += RotationSpeed * Time.deltaTime;
		if(Input.GetKey("right"))
			angleZ -= RotationSpeed * Time.deltaTime;
		if(Input.GetKey(KeyCode.Escape))
			Application.LoadLevel(0);
		// The rotation is rebuilt each frame from the two running angles, not added to, so holding
		// up for 2 s at speed 5 gives 10 degrees beyond the starting 1.
		Maze.transform.rotation = Quaternion.AngleAxis(angleX, Vector3.right) * Quaternion.AngleAxis(angleZ, Vector3.forward);
	}
}

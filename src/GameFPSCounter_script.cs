using UnityEngine;

public class GameFPSCounter_script: MonoBehaviour {
	
	protected static GameObject gameFPSCounter;

	// Awake()
	// Called after all objects are initialized
	public void Awake()
	{
		gameFPSCounter = GameObject.Find("GameFPSCounter");
		// Requires a scene object named GameFPSCounter; it starts hidden until ToggleFPSDisplay
		// flips it.
		gameFPSCounter.active = false;
		DontDestroyOnLoad(this.gameObject);
	}

	// Update is called once per frame
	public void Update ()
	{
		// Crude frame rate counter
		float fps = 1.0f/Time.smoothDeltaTime;
		gameFPSCounter.guiText.text = ((int)fps).ToString();
	}
	
	public static void ToggleFPSDisplay()
	{
		gameFPSCounter.active = ! gameFPSCounter.active;	// Toggle visibility
	}
}

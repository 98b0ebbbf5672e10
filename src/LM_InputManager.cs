using UnityEngine;

/// <summary>
/// Input for the game logic. DoUpdateFrame samples the engine's Input in Update, and the logic,
/// which runs later in the frame from OnPostRender, reads what was sampled. Mouse positions are
/// in pixels from the top left of the screen, as the HUD draws.
/// </summary>
internal class LM_InputManager
{
	public enum KeysEnum { GEINPUT_LSHIFT };

	protected static bool anyKeyDown;
	protected static bool leftShift;
	protected static float axisMouseX;
	protected static float axisHorizontal;
	protected static float axisVertical;
	protected static Vector2 guiMousePosition;
	protected static bool[] mouseButtons = new bool[3];
	protected static string inputString = "";

	public static void Restart()
	{
		anyKeyDown = false;
		leftShift = false;
		axisMouseX = 0;
		axisHorizontal = 0;
		axisVertical = 0;
		guiMousePosition = new Vector2(0, 0);
		mouseButtons = new bool[3];
		inputString = "";
	}

	public static void DoUpdateFrame()
	{
		anyKeyDown = Input.anyKeyDown;
		leftShift = Input.GetKey("left shift");
		axisMouseX = Input.GetAxis("Mouse X");
		axisHorizontal = Input.GetAxis("Horizontal");
		axisVertical = Input.GetAxis("Vertical");
		Vector3 mouse = Input.mousePosition;
		guiMousePosition = new Vector2(mouse.x, Screen.height - mouse.y);
		for (int i = 0; i < mouseButtons.Length; i++)
		{
			mouseButtons[i] = Input.GetMouseButton(i);
		}
		// Typed characters; a backspace comes through as the character 8.
		inputString = Input.inputString;
	}

	public static bool GetAnyKeyDown()
	{
		return anyKeyDown;
	}

	/// <summary>
	/// Whether a key is held, by the engine's key name. The engine's names are lower case
	/// ("right", "left"), so a name such as "Right" is looked up as "right".
	/// </summary>
	public static bool GetKey(string name)
	{
		return Input.GetKey(name.ToLower());
	}

	// Whether a key went down this frame, by the engine's key name ("1", "[1]", "backspace").
	public static bool GetKeyDown(string name)
	{
		return Input.GetKeyDown(name);
	}

	public static bool GetMouseButtonDown(int button)
	{
		return Input.GetMouseButtonDown(button);
	}

	public static bool GetKey(KeysEnum key)
	{
		return key == KeysEnum.GEINPUT_LSHIFT && leftShift;
	}

	public static float GetAxis_MouseX()
	{
		return axisMouseX;
	}

	public static float GetAxis_Horizontal()
	{
		return axisHorizontal;
	}

	public static float GetAxis_Vertical()
	{
		return axisVertical;
	}

	public static Vector2 GetGUIMousePosition()
	{
		return guiMousePosition;
	}

	public static bool GetMouseButton(int button)
	{
		return mouseButtons[button];
	}

	public static string GetInputString()
	{
		return inputString;
	}
}

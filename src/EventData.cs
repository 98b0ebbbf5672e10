using UnityEngine;

/// <summary>
/// What the window manager hands each window once a frame: the mouse position in screen pixels
/// and whether the left button went down this frame.
/// </summary>
public class EventData
{
	public Vector2 pos;
	public bool mouseDown;

	public EventData(Vector2 _pos, bool _mouseDown)
	{
		pos = _pos;
		mouseDown = _mouseDown;
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// One node of the TA window tree. X and Y are relative to the parent, wX and wY are screen
/// pixels (origin bottom left, as GUITexture insets and the mouse use). Each window owns a
/// GameObject that is a child of its parent's, so a window and its children go with one Destroy.
/// </summary>
public class Window
{
	public GameObject obj;
	public Window parent;
	public int X, Y, W, H;
	public int wX, wY;

	protected ArrayList children = new ArrayList();
	protected bool disabled;
	protected bool mouseInside;

	public Window(int x, int y, int w, int h, string name, float z)
	{
		X = x;
		Y = y;
		W = w;
		H = h;
		wX = x;
		wY = y;
		obj = new GameObject(name);
		obj.transform.position = new Vector3(0, 0, z);
	}

	public void AddChild(Window child)
	{
		child.parent = this;
		child.obj.transform.parent = obj.transform;
		child.obj.transform.localPosition = new Vector3(0, 0, 1);
		child.Move();
		children.Add(child);
	}

	// Raises (positive) or lowers the window against its siblings.
	public void AddZ(float z)
	{
		obj.transform.localPosition += new Vector3(0, 0, z);
	}

	public void Disable(bool disable)
	{
		disabled = disable;
		obj.SetActiveRecursively(!disable);
	}

	// Recomputes the screen position from the parent's, for this window and its children.
	protected virtual void Move()
	{
		wX = X + (parent != null ? parent.wX : 0);
		wY = Y + (parent != null ? parent.wY : 0);
		foreach (Window child in children) child.Move();
	}

	/// <summary>
	/// One frame of this window and its children: mouse enter, exit and down for the window under
	/// the mouse, then HandleDraw. Children are copied first, as handlers may add windows.
	/// </summary>
	public void DoFrame(EventData eventData)
	{
		if (disabled) return;

		bool inside = eventData.pos.x >= wX && eventData.pos.x < wX + W && eventData.pos.y >= wY && eventData.pos.y < wY + H;
		if (inside && !mouseInside) HandleMouseEnter(eventData);
		if (!inside && mouseInside) HandleMouseExit(eventData);
		mouseInside = inside;
		if (inside && eventData.mouseDown) HandleMouseDown(eventData);

		HandleDraw(eventData);

		foreach (Window child in children.ToArray()) child.DoFrame(eventData);
	}

	protected virtual bool HandleDraw(EventData eventData) { return false; }
	protected virtual bool HandleMouseEnter(EventData eventData) { return false; }
	protected virtual bool HandleMouseExit(EventData eventData) { return false; }
	protected virtual bool HandleMouseDown(EventData eventData) { return false; }
}

using UnityEngine;

/// <summary>
/// A line of GUIText placed in its parent window. SetPos with x = -1 centres it across the parent.
/// </summary>
public class TextWindow : Window
{
	public enum TAWindowAnchorPoint { CENTER };
	public enum TAWindowFontType { TA_FULLSIZE, TA_HALFSIZE, TAWHITE_FULLSIZE };

	public GUIText guiText;

	public TextWindow(string name) : base(0, 0, 0, 0, name, 0)
	{
		guiText = (GUIText)obj.AddComponent(typeof(GUIText));
	}

	public void SetPos(int x, int y, TAWindowAnchorPoint anchor)
	{
		X = (x == -1 && parent != null) ? parent.W / 2 : x;
		Y = y;
		guiText.anchor = TextAnchor.MiddleCenter;
		Move();
	}

	/// <summary>
	/// The font comes from the prototype of that name under TAWinPrototypes, when the scene has one.
	/// </summary>
	public void SetText(string text, TAWindowFontType fontType)
	{
		guiText.text = text;
		GameObject proto = GameObject.Find("TAWinPrototypes/" + fontType);
		if (proto != null && proto.guiText != null) guiText.font = proto.guiText.font;
	}

	protected override void Move()
	{
		base.Move();
		guiText.pixelOffset = new Vector2(wX, wY);
	}
}

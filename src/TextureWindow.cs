using UnityEngine;

/// <summary>
/// A window drawn as one GUITexture covering its rectangle.
/// </summary>
public class TextureWindow : Window
{
	public GUITexture guiTexture;

	public TextureWindow(int x, int y, int w, int h, string name) : this(x, y, w, h, name, 0)
	{
	}

	public TextureWindow(int x, int y, int w, int h, string name, float z) : base(x, y, w, h, name, z)
	{
		guiTexture = (GUITexture)obj.AddComponent(typeof(GUITexture));
		guiTexture.pixelInset = new Rect(wX, wY, W, H);
	}

	protected override void Move()
	{
		base.Move();
		guiTexture.pixelInset = new Rect(wX, wY, W, H);
	}
}

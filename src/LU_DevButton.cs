using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Immediate-mode debug button that is drawn and polled in the same DoFrame call.
/// </summary>
internal class LU_DevButton
{
	// x, y, w, h in absolute pixels
	public int x;
	public int y;
	public int w;
	public int h;
	
	// button state:
	// 0 = idle
	// 1 = hover
	// 2 = hover + clicking
	// 3 = releasing
	
	// colors: normal
	// hover: 0.15 lighter
	// hover + clicking: 0.15 darker
	
	public Color color;
	public string name;
	public int state;
	
	public LU_DevButton(int _x, int _y, Color _color, string _name)
	{
		name = _name;
		// Auto width is the text width at size 24 plus 20 pixels of padding.
		w = (int)LM_FontManager.GetTextLengthInPixels(name, 24) + 20;
		h = 30;

		x = _x;
		y = _y;
		
		color = _color;
		
		state = 0;
	}
	
	// Grey buttons of the auto width; the one without x is centred across the screen.
	public LU_DevButton(int _y, string _name) : this(0, _y, Color.gray, _name) { x = (Screen.width - w) / 2; }
	public LU_DevButton(int _x, int _y, string _name) : this(_x, _y, Color.gray, _name) { }
	
	public LU_DevButton(int _x, int _y, int _w, int _h, Color _color, string _name)
	{
		x = _x;
		y = _y;
		w = _w;
		h = _h;

		color = _color;

		name = _name;
		state = 0;
	}
	
	
	// returns true if this button was clicked this frame (momentary button)
	public bool DoFrame()
	{
		bool hover = false;
		
		Vector2 mousePos = LM_InputManager.GetGUIMousePosition();
		
		if (mousePos.x >= x && mousePos.x < x + w)
		{
			if (mousePos.y >= y && mousePos.y < y + h)
			{
				hover = true;
			}
		}
		
		if (hover)
		{
			if (state == 0)
			{
				state = 1;
			}
			// The released state lasts one frame and then falls back to hover.
			if (state == 3)
			{
				state = 1;
			}
			
			if (LM_InputManager.GetMouseButton(0))
			{
				// Pressing anywhere while hovering counts, even if the press began outside the
				// button.
				state = 2;
			}
			else if (state == 2)
			{
				state = 3;
			}
		}
		else
		{
			// Moving off the button cancels a press, so no click is reported.
			state = 0;
		}
		
		Color c = color;
		float delta = 0.15f;
		if (state == 1)
		{
			// Channels can go past 0..1 here; the alpha channel becomes 1.
			c = new Color(color.r + delta, color.g + delta, color.b + delta);
		}
		else if (state == 2)
		{
			c = new Color(color.r - delta, color.g - delta, color.b - delta);
		}
		
		LM_HUDManager.DoSolidColor(x - 1, y - 1, w + 2, h + 2, Color.black);
		LM_HUDManager.DoSolidColor(x, y, w, h, c);
		
		// The y value is shifted 15 pixels down from the middle, apparently because DrawText
		// places its y at the baseline.
		LM_FontManager.DrawText(name, x + w / 2, y + h / 2 + 15, 24, LM_FontManager.SFFamousCartoons, Color.black);
		
		return (state == 3);
	}
}

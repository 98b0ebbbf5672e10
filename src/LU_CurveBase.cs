using System;
using System.Collections;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Base for curves that map an input range minX..maxX onto an output range minY..maxY; subclasses
/// override Sample.
/// </summary>
public class LU_CurveBase
{
	// there is a Unity class named "AnimationCurve" that does something similar to this, but with many more features
	// (multiple, removable keys, etc.). You may want to migrate to that, but it may or may not work for your purposes
	
	
	// variables
	
	public float minX;      // lowest X coordinate - default value 0
	public float maxX;      // highest X coordinate - default value 1
	public float minY;      // lowest Y coordinate - default value 0
	public float maxY;      // highest Y coordinate - default value 1
	protected ArrayList keys;
	
	
	protected Texture2D texture;
	
	
	
	public LU_CurveBase()
	{
		_LU_CurveBase();
	}
	
	
	public void DrawGraph()
	{
		_DrawGraph(512, false);
	}
	
	public void DrawGraph(int size)
	{
		_DrawGraph(size, false);
	}
	
	public void DrawGraph(bool refresh)
	{
		_DrawGraph(512, refresh);
	}
	
	public void DrawGraph(int size, bool refresh)
	{
		_DrawGraph(size, refresh);
	}
	
	
	// VIRTUAL
	public virtual float Sample(float x)
	{
		return 0;
	}


	public void AddKey(float x)
	{
		_AddKey(x);
	}


	
	protected void _LU_CurveBase()
	{
		minX = 0;
		minY = 0;
		maxX = 1;
		maxY = 1;
		keys = new ArrayList();
	}
	
	/// <summary>
	/// Keys stay sorted ascending after every insertion.
	/// </summary>
	protected void _AddKey(float x)
	{
		keys.Add(x);
		keys.Sort();
	}
	

	/// <summary>
	/// Clamps into minX..maxX and normalizes to 0..1; for example, with 0..2, x=1.5 gives 0.75.
	/// Equal minX and maxX divide by zero.
	/// </summary>
	protected float MapX(float x)
	{
		if (x < minX)
		{
			x = minX;
		}
		
		if (x > maxX)
		{
			x = maxX;
		}
		
		return (x - minX) / (maxX - minX);
	}

	/// <summary>
	/// Clamps to 0..1 and then scales, so every Sample result lies within minY..maxY.
	/// </summary>
	protected float MapY(float y)
	{
		if (y < 0)
		{
			y = 0;
		}
		
		if (y > 1)
		{
			y = 1;
		}
		
		return (y * (maxY - minY) + minY);
	}

	
	/// <summary>
	/// The texture is built only once at its first size; a later refresh redraws it but does not
	/// resize it, so a different size argument is ignored after the first call.
	/// </summary>
	protected void _DrawGraph(int size, bool refresh)
	{
		if (texture == null || refresh)
		{
			// mini-texture
			if (texture == null)
			{
				texture = new Texture2D(size, size);
			}
			
			for (int y = 0; y < size; ++y)
			{
				for (int x = 0; x < size; ++x)
				{
					texture.SetPixel(x, y, Color.white);
				}
			}
			
			// inner border
			// now, draws gray
			
			int minI, maxI, rangeI;
			
			minI = 20;
			// Leaves a 20 pixel margin on each side; size 512 gives a plot area of 472.
			rangeI = size - minI * 2;
			maxI = minI + rangeI;
			
			Color axisColor = Color.gray;
			Color lineColor = Color.black;
			
			
			// gray border
			for (int x = 0; x < size; ++x)
			{
				texture.SetPixel(x, 0, axisColor);
				texture.SetPixel(x, size - 1, axisColor);

				texture.SetPixel(0, x, axisColor);
				texture.SetPixel(size - 1, x, axisColor);
			}
			
			// black axes
			for (int i = 0; i < rangeI; ++i)
			{
				texture.SetPixel(i + minI, minI, lineColor);
				texture.SetPixel(minI, i + minI, lineColor);
			}
			
			for (int i = 0; i < rangeI; ++i)
			{
				float s, ms;
				int x, y;
				
				s = (float)i / (float)rangeI;
				ms = s * (maxX - minX) + minX;
				
				// Normalizes the sample back to 0..1 so it fits the plot height.
				float x1 = (Sample(ms) - minY) / (maxY - minY);
				
				x = i + minI;
				y = (int)(x1 * rangeI) + minI;
				
				// line
				texture.SetPixel(x, y, lineColor);
			}
			
			texture.Apply();
		}
		
		
		int xOffset = (Screen.width - texture.width) / 2;
		int yOffset = (Screen.height - texture.height) / 2;

		LM_HUDManager.DoTexture(xOffset, yOffset, texture);

		return;
	}
}

/*
 * Draws a non-negative integer of up to three digits as glyphs cut from one of three number
 * textures. Callers set the public fields and then call DoPostRenderFrame once per frame. Each
 * call binds the texture chosen by colorIdx as a global shader texture. It then splits number into
 * glyph indices, with an optional trailing space or cursor glyph, and draws them. The two
 * materials are static and are shared by all instances.
 */
using UnityEngine;

public class DrawDigits_script
{
	public DrawDigits_script()
	{
	}
}

// Renders numbers from a character texture

public partial class DrawDigits
{
	public int number;
	public Vector3 position;
	public Vector3 forward;
	public Vector3 up;
	public float height;
	public int colorIdx;
	public bool drawCursor;
	public bool drawSpace;
	public float alpha;
	public int alignment; // -1 = left, 0 = center, 1 = right
	public bool zTest;

	protected Texture2D redNumbers;
	protected Texture2D greenNumbers;
	protected Texture2D blueNumbers;
	protected int numDigits;
	protected int[] digits;

	/// <summary>
	/// Offset in twelfths for glyph index i. Digit 0 maps to 9/12 and digit 1 to 0/12, so the cells
	/// run 1–9 then 0, followed by the space glyph (index 10) at 10/12 and the cursor glyph (index
	/// 11) at 11/12.
	/// </summary>
	protected float[] offsetPercentage = {
		3.0f/4.0f,
		0.0f/12.0f, 
		1.0f/12.0f, 
		2.0f/12.0f, 
		3.0f/12.0f, 
		4.0f/12.0f, 
		5.0f/12.0f, 
		6.0f/12.0f, 
		7.0f/12.0f, 
		8.0f/12.0f, 
		10.0f/12.0f,
		11.0f/12.0f
	};

	static protected Material DrawDigitsMaterial_ZTestTrue;
	static protected Material DrawDigitsMaterial_ZTestFalse;
	
	// Public interface
	
	public DrawDigits(Texture2D _redNumbers, Texture2D _greenNumbers, Texture2D _blueNumbers)
	{
		_DrawDigits(_redNumbers, _greenNumbers, _blueNumbers);
	}

	public void DoPostRenderFrame()
	{
		_DoPostRenderFrame();
	}

	// Implementation
	
	protected void _DrawDigits(Texture2D _redNumbers, Texture2D _greenNumbers, Texture2D _blueNumbers)
	{
		redNumbers = _redNumbers; 
		greenNumbers = _greenNumbers; 
		blueNumbers = _blueNumbers; 
		number = 0;
		drawCursor = false;
		drawSpace = false;
		position = Vector3.zero;
		forward = Vector3.forward;
		up = Vector3.up;
		height = 1.0f;
		colorIdx = 2;
		alpha = 1.0f;
		alignment = 1;
		zTest = true;

		// Only the z-test material is checked, because BuildMaterials creates both together on the
		// first construction.
		if(DrawDigitsMaterial_ZTestTrue == null)
			BuildMaterials();
	}
	
	/// <summary>
	/// A colorIdx outside 0–2 leaves whatever global texture was bound last.
	/// </summary>
	protected void _DoPostRenderFrame()
	{ 
		// select correct texture
		if(colorIdx == 0)
			Shader.SetGlobalTexture("_DrawDigitsMaterialTexture", redNumbers);
		if(colorIdx == 1)
			Shader.SetGlobalTexture("_DrawDigitsMaterialTexture", greenNumbers);	
		if(colorIdx == 2)
			Shader.SetGlobalTexture("_DrawDigitsMaterialTexture", blueNumbers);	

		// decompose int number into digits
		ComputeDigits();
		
		ComputeAndDrawTriangles();
	}
	
	protected void ComputeDigits()
	{
		// determine number of triangles needed
		if(number == 0)
		{
			numDigits = 0;
			// This writes the public field, so once a zero has been drawn, drawSpace stays true
			// for later numbers until the caller clears it.
			if(!drawSpace && !drawCursor)
				drawSpace = true;
		}
		else if(number <= 9)
			numDigits = 1;
		else if(number <= 99)
			numDigits = 2;
		else
			numDigits = 3;
		
		if(drawCursor || drawSpace)
			numDigits++;
		
		// decompose number into digits
		digits = new int[numDigits];
		int idx = 0;
		if(number > 0)
		{
			int tmp = number;
			if(tmp >= 100)
			{
				digits[idx++] = tmp/100;
				tmp %= 100;
			}
			// The number >= 100 test keeps an inner zero. For 105, tmp becomes 5 after the
			// hundreds step, yet a tens digit 0 is still written, giving {1,0,5}.
			if(tmp >= 10 || number >= 100)
			{
				digits[idx++] = tmp/10;
				tmp %= 10;
			}
			digits[idx++] = tmp;
		}
		
		// append cursor as if it were a number, just so i can keep using texture coordinate lookup table
		if(drawSpace)
			digits[idx++] = 10;
		else if(drawCursor)
			digits[idx++] = 11;
	}
	
	/// <summary>
	/// The two shaders differ only in ZTest Always. Both alpha-blend, skip depth writes and
	/// culling, and sample the global texture set in _DoPostRenderFrame.
	/// </summary>
	protected void BuildMaterials()
	{
		// z test TRUE
		DrawDigitsMaterial_ZTestTrue = new Material(
			"Shader \"Hidden/DrawDigitsMaterial\" {" +
			"SubShader {" +
			"    Pass {" +
			"        Blend SrcAlpha OneMinusSrcAlpha" +
			"        ZWrite Off" +
			"\t\t Cull Off" +
			"\t\t Lighting Off" +
			"        SetTexture [_DrawDigitsMaterialTexture] { combine texture }" +
			"    }" +
			"}}");

		// z test FALSE
		DrawDigitsMaterial_ZTestFalse = new Material(
			"Shader \"Hidden/DrawDigitsMaterial\" {" +
			"SubShader {" +
			"    Pass {" +
			"        Blend SrcAlpha OneMinusSrcAlpha" +
			"        ZTest Always" +
			"        ZWrite Off" +
			"\t\t Cull Off" +
			"\t\t Lighting Off" +
			"        SetTexture [_DrawDigitsMaterialTexture] { combine texture }" +
			"    }" +
			"}}");
	}
}

using UnityEngine;

/// <summary>
/// The drawing half of DrawDigits: the alignment values of its alignment field, and the quads of
/// the digits, one glyph of the number texture each, height high and as wide, laid along the
/// plane facing forward.
/// </summary>
public partial class DrawDigits
{
	public enum Alignment { LEFT = -1, CENTER = 0, RIGHT = 1 };

	protected void ComputeAndDrawTriangles()
	{
		// Screen right as seen from where forward points, and the start of the row by alignment.
		Vector3 right = Vector3.Cross(forward, up).normalized;
		float glyphWidth = height;
		float rowWidth = glyphWidth * numDigits;
		Vector3 start = position;
		if (alignment == (int)Alignment.CENTER)
			start -= right * (rowWidth / 2.0f);
		else if (alignment == (int)Alignment.RIGHT)
			start -= right * rowWidth;

		Material material = zTest ? DrawDigitsMaterial_ZTestTrue : DrawDigitsMaterial_ZTestFalse;
		if (!material.SetPass(0))
			return;
		GL.PushMatrix();
		for (int i = 0; i < numDigits; i++)
		{
			float s1 = offsetPercentage[digits[i]];
			float s2 = s1 + 1.0f / 12.0f;
			Vector3 botLeft = start + right * (glyphWidth * i);
			Vector3 botRight = botLeft + right * glyphWidth;
			GL.Begin(GL.TRIANGLE_STRIP);
			GL.Color(new Color(1.0f, 1.0f, 1.0f, alpha));
			GL.TexCoord2(s1, 1.0f); GL.Vertex(botLeft + up * height);
			GL.TexCoord2(s2, 1.0f); GL.Vertex(botRight + up * height);
			GL.TexCoord2(s1, 0.0f); GL.Vertex(botLeft);
			GL.TexCoord2(s2, 0.0f); GL.Vertex(botRight);
			GL.End();
		}
		GL.PopMatrix();
	}
}

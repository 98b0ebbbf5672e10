using UnityEngine;

/// <summary>
/// Immediate-mode 2-D drawing for the HUD, called from OnPostRender. Positions are in pixels from
/// the top left of the screen. Texture coordinates have their origin at the bottom left, so the
/// bottom edge of a quad gets v0 and the top edge v1.
/// </summary>
internal class LM_HUDManager
{
	protected static Material textureMaterial;
	protected static Material colorMaterial;

	public static void Restart()
	{
		textureMaterial = new Material("Shader \"Hidden/LM_HUDTexture\" {" +
			" Properties { _MainTex (\"Base\", 2D) = \"white\" {} }" +
			" SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha ZTest Always ZWrite Off Cull Off Lighting Off" +
			" BindChannels { Bind \"Vertex\", vertex Bind \"TexCoord\", texcoord Bind \"Color\", color }" +
			" SetTexture [_MainTex] { combine texture * primary } } } }");
		colorMaterial = new Material("Shader \"Hidden/LM_HUDColor\" {" +
			" SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha ZTest Always ZWrite Off Cull Off Lighting Off" +
			" BindChannels { Bind \"Vertex\", vertex Bind \"Color\", color } } } }");
	}

	public static void DoSolidScreen(Color color)
	{
		DoSolidColor(0, 0, Screen.width, Screen.height, color);
	}

	public static void DoSolidColor(int x, int y, int w, int h, Color color)
	{
		colorMaterial.SetPass(0);
		DrawQuad(x, y, w, h, 0, 0, 0, 0, color);
	}

	/// <summary>
	/// Draws the part u0..u1, v0..v1 of the texture into the rectangle, with its colours
	/// multiplied by tint and its opacity by alpha.
	/// </summary>
	public static void DoTexture(float x, float y, float w, float h, float u0, float v0, float u1, float v1, Texture2D texture, float alpha, Color tint)
	{
		textureMaterial.mainTexture = texture;
		textureMaterial.SetPass(0);
		DrawQuad(x, y, w, h, u0, v0, u1, v1, new Color(tint.r, tint.g, tint.b, tint.a * alpha));
	}

	/// <summary>
	/// Draws the whole texture at its own size, its top left corner at x, y.
	/// </summary>
	public static void DoTexture(int x, int y, Texture2D texture)
	{
		DoTexture(x, y, texture.width, texture.height, 0, 0, 1, 1, texture, 1.0f, Color.white);
	}

	protected static void DrawQuad(float x, float y, float w, float h, float u0, float v0, float u1, float v1, Color color)
	{
		// The pixel matrix has its origin at the bottom left.
		float top = Screen.height - y;
		float bottom = top - h;

		GL.PushMatrix();
		GL.LoadPixelMatrix();
		GL.Begin(GL.TRIANGLE_STRIP);
		GL.Color(color);
		GL.TexCoord2(u0, v0); GL.Vertex3(x, bottom, 0);
		GL.TexCoord2(u0, v1); GL.Vertex3(x, top, 0);
		GL.TexCoord2(u1, v0); GL.Vertex3(x + w, bottom, 0);
		GL.TexCoord2(u1, v1); GL.Vertex3(x + w, top, 0);
		GL.End();
		GL.PopMatrix();
	}
}

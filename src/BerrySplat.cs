/*
 * Draws a short splat animation at a world point as an upright quad turned toward the camera,
 * stepping through 12 cells of a 4x4 texture atlas in 0.4 s. The caller invokes DoPostRenderFrame
 * after each render until it returns 1. One material is shared by all instances and built on first
 * construction.
 */
using UnityEngine;

public class BerrySplat {
	protected	Texture2D				berrySplatTexture;
	protected	Vector3					location;
	protected	float					startTime;
	protected	Vector3					up;
	protected	Vector3					right;
	protected	Vector3					middle;

	/// <summary>
	/// Shared by every splat and built once.
	/// </summary>
	protected static Material			berrySplatMaterial = null;
	protected						float duration = .4f;
	/// <summary>
	/// Side length of the quad in world units.
	/// </summary>
	protected						float len = 5f;
	
	public				BerrySplat		(Vector3 _location)
	{
		_BerrySplat(_location);
	}
	
	public		int						DoPostRenderFrame		(
										)
	{
		return _DoPostRenderFrame();
	}
	
	protected	void					_BerrySplat	(
							Vector3		_location
	)
	{
		startTime = Time.time;
		location = _location;
		
		berrySplatTexture = (Texture2D) Resources.Load("Textures/BerrySplat_images");
		
		Vector3 direction = (Camera.main.transform.position - location);
		direction = direction.normalized;
		
		up = Vector3.up;
		// right is horizontal and across the view direction, so the quad faces the camera about
		// the vertical axis.
		right = Vector3.Cross(up, direction).normalized;
		middle = location;
		
		if (berrySplatMaterial == null) {
			BuildMaterials();
		}
	}
	
	protected	int					_DoPostRenderFrame(
	)
	{
		Shader.SetGlobalTexture("_berrySplatMaterialTexture", berrySplatTexture);
		
		if (berrySplatMaterial.SetPass(0)) {
			GL.PushMatrix();
			GL.Begin(GL.TRIANGLE_STRIP);
			
			Vector3 bl = middle + right * len / 2f - up * len / 2f;
			Vector3 tl = bl + up * len;
			Vector3 tr = tl - right * len;
			Vector3 br = tr - up * len;
			
			float p = Mathf.Clamp01((Time.time - startTime) / duration);
			// At 0.2 s p is .5, index 6, which is column 2, row 1, UV origin (.5, .5).
			int index = (int) (p * 12);
			
			if (index > 11) {
				index = 11;
			}
			
			int col = index % 4;
			int row = index / 4;
			float x1 = col * 0.25f;
			float y1 = (3 - row) * 0.25f;
			float x2 = 0.25f;
			float y2 = 0.25f;
			
			Vector2 tl2 = new Vector2(x1, y1);
			Vector2 bl2 = new Vector2(x1, y1 + y2);
			Vector2 br2 = new Vector2(x1 + x2, y1 + y2);
			Vector2 tr2 = new Vector2(x1 + x2, y1);
			
			GL.TexCoord2(bl2.x, bl2.y);
			GL.Vertex(tl);
			GL.TexCoord2(br2.x, br2.y);
			GL.Vertex(tr);
			GL.TexCoord2(tl2.x, tl2.y);
			GL.Vertex(bl);
			GL.TexCoord2(tr2.x, tr2.y);
			GL.Vertex(br);
			
			GL.End();
			GL.PopMatrix();
		}
		
		// Cell 11 is shown from p 11/12 and held until duration ends.
		if (Time.time - startTime >= duration) {
			return 1;
		}
		
		return 0;
	}
	
	protected	void					BuildMaterials		(
										)
	{
		// Alpha-blended with no depth test, depth write or culling; the texture comes from the
		// global set at each draw.
		berrySplatMaterial = new Material(
		"Shader \"Hidden/BerrySplatMaterial\" {" +
			"SubShader {" +
			"    Pass {" +
			"        Blend SrcAlpha OneMinusSrcAlpha" +
			"        ZWrite Off" +
			"        ZTest Always" +
			"		 Cull Off" +
			"		 Lighting Off" +
			"		 BindChannels" +
			"		 {" +
			"			 Bind \"Vertex\", vertex" +
			"			 Bind \"TexCoord\", texcoord" +
			"			 Bind \"Color\", color" +
			"		 }" +
			"        SetTexture [_berrySplatMaterialTexture] { combine texture }" +
			"    }" +
			"}" +
			"}");
	}
}

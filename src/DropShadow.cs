/*
 * Draws a soft blob shadow under a point as a square grid of vertices draped onto the surfaces
 * below it. The constructor stores the sizes, builds a 64x64 radial falloff texture and allocates
 * the vertex, UV and per-vertex alpha grids. Each DoPostRenderFrame call then casts a ray down
 * from every grid vertex, moves the vertex onto the surface it hits, fades the vertex alpha toward
 * maxAlpha or toward zero, and draws the grid with immediate-mode GL triangle strips. The alpha
 * grid keeps its values between calls, so shadow edges fade in and out over several frames instead
 * of popping.
 */
using UnityEngine;
public class DropShadow
{
	/// <summary>
	/// When true, the texture is solid blue and the grid edges are drawn as lines; the constructor
	/// sets it to false.
	/// </summary>
	protected bool drawTesselations;
    /// <summary>
    /// At draw time only the length of this array is read: hits are matched by GameObject name
    /// through colliderNames, and a length of zero accepts any collider.
    /// </summary>
    protected MeshCollider[] colliders;
    protected string[] colliderNames;
    protected Texture2D shadow;
    protected int tesselations;
    protected float len;
    protected float upOffset;
    protected float alphaZero = 0.0f;
    protected float maxAlpha;
    protected float maxHgt;
    /// <summary>
    /// The grids are (tesselations + 1) on each side and indexed [x, z]; vv holds world-space
    /// vertices rebuilt every frame, uv holds fixed texture coordinates, and shadowAlphas holds
    /// per-vertex opacity that carries over between frames.
    /// </summary>
    protected Vector3[,] vv;
    protected Vector2[,] uv;
    protected float[,] shadowAlphas = null;
    /// <summary>
    /// Alpha-blended with depth writes and culling off, and the texture multiplied by the vertex
    /// color, so each vertex alpha scales the falloff texture.
    /// </summary>
    protected Material dropShadowMaterial = new Material("Shader \"Hidden/DropShadowMaterial\" {" +
"SubShader {" +
"    Pass {" +
"        Blend SrcAlpha OneMinusSrcAlpha" +
"        ZWrite Off" +
"\t\t Cull Off" +
"\t\t Lighting Off" +
"\t\t BindChannels" +
"\t\t {" +
"\t\t\t Bind \"Vertex\", vertex" +
"\t\t\t Bind \"TexCoord\", texcoord" +
"\t\t\t Bind \"Color\", color" +
"\t\t }" +
"        SetTexture [_DropShadowMaterialTexture] { combine texture * primary }" +
"    }" +
"}" +
"}");
    /// <summary>
    /// Uses the same blending but shows only the vertex color; it is used for the debug grid lines.
    /// </summary>
    protected Material dropShadowTesselationMaterial = new Material("Shader \"Hidden/DropShadowTesselationMaterial\" {" +
"SubShader {" +
"    Pass {" +
"        Blend SrcAlpha OneMinusSrcAlpha" +
"        ZWrite Off" +
"\t\t Cull Off" +
"\t\t Lighting Off" +
"\t\t BindChannels" +
"\t\t {" +
"\t\t\t Bind \"Vertex\", vertex" +
"\t\t\t Bind \"TexCoord\", texcoord" +
"\t\t\t Bind \"Color\", color" +
"\t\t }" +
"        SetTexture [_Dummy] { combine primary }" +
"    }" +
"}" +
"}");
	
	public DropShadow(GameObject[] colliderObjs, int numTesselations, float _len, float _upOffset, float _maxAlpha, float _maxHgt)
	{
		_DropShadow(colliderObjs, numTesselations, _len, _upOffset, _maxAlpha, _maxHgt);
	}
	
	public void DoPostRenderFrame(Vector3 position)
	{
		_DoPostRenderFrame(position);
	}
	
	/// <summary>
	/// The new value applies from the next frame: higher values are reached at the fade rate, while
	/// lower ones clamp every vertex alpha at once.
	/// </summary>
	public void UpdateAlpha(float _newAlpha)
	{
		maxAlpha = _newAlpha;
	}
	
	protected void BuildShadowTexure()
	{
		shadow = new Texture2D(64, 64, TextureFormat.ARGB32, false);
		
		int width = 64;
		int heighth = 64;
		int radiusX = width / 2;
		int radiusY = heighth / 2;

		Color blue = new Color(0.0f,0.0f,1.0f,1.0f);
		Color black = new Color(0.0f,0.0f,0.0f,1.0f);
		
		for (int yy = 0; yy < heighth; yy++)
		{
			for (int xx = 0; xx < width; xx++)
			{
				float xDist = (float)xx - (float)radiusX;
				float yDist = (float)yy - (float)radiusY;
				
				float dist = Mathf.Sqrt(xDist * xDist + yDist * yDist);
				
				
				// distRat is 1 at the centre and 0 at radius 32 and beyond, then it is squared and
				// eased by 1 - cos(d * PI / 2). At distance 16 it is 0.5, squared 0.25, giving an
				// alpha of about 0.076, so the shadow is dark only near its centre and the corners
				// are fully transparent.
				float distRat = 1.0f - (dist/(float)(radiusX));
				if (distRat < 0.0f)
					distRat = 0.0f;
				if (distRat > 1.0f)
					distRat = 1.0f;
				
				distRat *= distRat;
				distRat = 1.0f - Mathf.Cos(distRat * Mathf.PI / 2.0f);
	
				
				if (drawTesselations)
				{
					shadow.SetPixel(xx, yy, blue);	
				}
				else
				{
					black.a = distRat;
					shadow.SetPixel(xx, yy, black);
				}
			}
		}
	    // Uploads the SetPixel changes so they are used when the texture is drawn.
	    shadow.Apply(false);
	}	
	
	/// <summary>
	/// The GL calls here draw straight away, so the shadow shows only while a camera is rendering,
	/// for example from OnPostRender.
	/// </summary>
	protected void _DoPostRenderFrame(Vector3 position)
	{
 		// With fadeRate 10 at 60 frames per second, each vertex alpha moves about 0.17 per frame,
 		// so going from 0 to a maxAlpha of 0.5 takes three frames.
 		float fadeRate = 10.0f;

		
		Vector3 _down = Vector3.down;
		Vector3 _forward = Vector3.forward;
		Vector3 _right = Vector3.right;
		float dt = Time.deltaTime;
		
		float hgt = position.y;
		
		float tesselationLen = len / (float)tesselations;
		 
		// Subtracting half of len along x and z centres the grid on position, and subtracting
		// _down raises it one unit, so each vertex ray starts above the ground it looks for.
		Vector3 starting = position - _forward * (len / 2.0f) - _right * (len / 2.0f) - _down;
		 

		
		RaycastHit hit;
		// hgt is the reference height: the surface straight below position plus upOffset, if the
		// collider hit is accepted; otherwise it stays position.y.
		if (Physics.Raycast(position, _down, out hit))
		{
	 		string objectName = hit.collider.name;
			if (colliders.Length == 0)
				hgt = hit.point.y + upOffset;
			else
			{
				for (int ii = 0; ii < colliders.Length; ii++)
				{
					if (objectName == colliderNames[ii])
						hgt = hit.point.y + upOffset;
				}
			}
		}
		
		float alphaTemp = maxAlpha;
		 
		 
		 for (int yy = 0; yy < tesselations + 1; yy++)
		 {
			 
			 for (int xx = 0; xx < tesselations + 1; xx++)
			 {
				vv[xx, yy] = starting + _right * (tesselationLen * xx) + _forward * (tesselationLen * yy);
				
				// vecTemp keeps the raised start point for the ray, while the stored vertex is
				// first set to hgt, which stays its height if no accepted surface is found.
				Vector3 vecTemp = vv[xx, yy];

				
				vv[xx, yy].y = hgt;
			 	// A vertex fades in only when an accepted surface lies within maxHgt below it and
			 	// within upOffset + 0.3 of hgt, so parts of the shadow that hang over ledges or
			 	// steps fade out.
			 	if (Physics.Raycast(vecTemp, _down, out hit, maxHgt))
				{
			 		string objectName = hit.collider.name;
					
					if (colliders.Length == 0)
					{
						float distY = hit.point.y + upOffset;	 
				 		vv[xx, yy].y = distY;
				 		if (Mathf.Abs(distY - hgt) < upOffset + 0.3f)
				 		{
							shadowAlphas[xx, yy] += dt * fadeRate;
				 		}
				 		else
				 		{
							shadowAlphas[xx, yy] -= dt * fadeRate;
				 		}
					}
					else
					{
						bool foundObject = false;
						// If several entries share the name that was hit, the alpha is changed
						// once for each matching entry in the same frame.
						for (int ii = colliders.Length - 1; ii > -1; ii--)
						{
							if (objectName == colliderNames[ii])
							{
								foundObject = true;
								float distY = hit.point.y + upOffset;	 
								vv[xx, yy].y = distY;
								if (Mathf.Abs(distY - hgt) < upOffset + 0.3f)
								{
									shadowAlphas[xx, yy] += dt * fadeRate;
								}
								else
								{
									shadowAlphas[xx, yy] -= dt * fadeRate;
								}
							}
						}
						if (foundObject == false)
							shadowAlphas[xx, yy] -= dt * fadeRate;
					}
				}
				else
				{
					shadowAlphas[xx, yy] -= dt * fadeRate;
				}
				
				// Clamping to the range 0 to maxAlpha bounds the fade, so a fully visible vertex
				// always takes the same short time to disappear.
				if (shadowAlphas[xx, yy] < 0.0f)
					shadowAlphas[xx, yy] = 0.0f;
				if (shadowAlphas[xx, yy] > alphaTemp)
					shadowAlphas[xx, yy] = alphaTemp;
			 }
		 }
		  
		  // Each row yy is one strip that alternates vertices of rows yy and yy + 1: 2 *
		  // (tesselations + 1) vertices and 2 * tesselations triangles per row.
		  for (int yy = 0; yy < tesselations; yy++)
		  {
			  Shader.SetGlobalTexture("_DropShadowMaterialTexture", shadow);
			  
			  if (dropShadowMaterial.SetPass(0))
			  {
				  GL.PushMatrix();
				  GL.Begin(GL.TRIANGLE_STRIP);
				  for (int xx = 0; xx < tesselations + 1; xx++)
				  {
					  Color lineColor1 = new Color(1.0f, 1.0f, 1.0f, shadowAlphas[xx, yy+0]);
					  GL.Color(lineColor1);
					  GL.TexCoord2(uv[xx, yy + 0].x, uv[xx, yy + 0].y);
					  GL.Vertex(vv[xx, yy + 0]);

					  Color lineColor2 = new Color(1.0f, 1.0f, 1.0f, shadowAlphas[xx, yy+1]);
					  GL.Color(lineColor2);
					  GL.TexCoord2(uv[xx, yy + 1].x, uv[xx, yy + 1].y);
					  GL.Vertex(vv[xx, yy + 1]);
				  }
				  GL.End();
				  GL.PopMatrix();
			  }
		  }
		  
		  // For each cell, the debug overlay draws its four edges and one diagonal as separate
		  // line segments.
		  if (drawTesselations)
		  {
			  if (dropShadowTesselationMaterial.SetPass(0))
			  {
				  GL.PushMatrix();
				  Color lineColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				  GL.Color(lineColor);
				  for (int yy = 0; yy < tesselations; yy++)
				  {
					  for (int xx = 0; xx < tesselations; xx++)
					  {
						  GL.Begin(GL.LINES);
						  GL.Vertex(vv[xx, yy]);
						  GL.Vertex(vv[xx + 1, yy]);

						  GL.Vertex(vv[xx + 1, yy]);
						  GL.Vertex(vv[xx + 1, yy + 1]);

						  GL.Vertex(vv[xx + 1, yy + 1]);
						  GL.Vertex(vv[xx, yy + 1]);

						  GL.Vertex(vv[xx, yy + 1]);
						  GL.Vertex(vv[xx, yy]);

						  GL.Vertex(vv[xx + 1, yy]);
						  GL.Vertex(vv[xx, yy + 1]);

						  GL.End();
					  }
				  }
				  GL.PopMatrix();
			  }
		  }
	}
	
	/// <summary>
	/// colliderObjs must not be null; the name of each entry is recorded for matching hits.
	/// </summary>
	protected void _DropShadow(GameObject[] colliderObjs, int numTesselations, float _len, float _upOffset, float _maxAlpha, float _maxHgt)
	{
		drawTesselations = false;
		
		maxAlpha = _maxAlpha;
		maxHgt = _maxHgt;
		tesselations = numTesselations;
		len = _len;
		upOffset = _upOffset;
		
		colliders = new MeshCollider[colliderObjs.Length];
		colliderNames = new string[colliderObjs.Length];
		
		for (int ii = 0; ii < colliderObjs.Length; ii++)
		{
			colliders[ii] = colliderObjs[ii].GetComponent<MeshCollider>();
			colliderNames[ii] = colliderObjs[ii].name;
		}
		
		BuildShadowTexure();
		 
		vv = new Vector3[tesselations + 1,tesselations + 1];
		uv = new Vector2[tesselations + 1,tesselations + 1];
		// Alphas start at alphaZero, so a new shadow fades in over its first frames.
		shadowAlphas = new float[tesselations + 1,tesselations + 1];
		 
		 //first build all UVs for triangle strips for each row
		 for (int yy = 0; yy < tesselations + 1; yy++)
		 {
			 
			 for (int xx = 0; xx < tesselations + 1; xx++)
			 {
				 // UVs run from 0 to 1 across the grid; with 4 tesselations, vertex [2,2] gets
				 // (0.5, 0.5), the texture centre, which sits directly below position.
				 uv[xx, yy] = new Vector2((float)xx/(float)(tesselations), (float)yy/(float)(tesselations));
				 shadowAlphas[xx, yy] = alphaZero;
			 }
		 }
	}
}

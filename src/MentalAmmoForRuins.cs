/*
 * Flies an answer object from where it is to a target point and leaves a fading trail behind it.
 * The constructor records the start position and scale and starts the clock. It also copies the
 * world-space corners and texture coordinates of the three answer quads into a
 * MATextureDataForRuins. Each frame, DoFrame eases the object toward the target and returns true
 * on arrival. DoLateUpdateFrame then redraws the quads with immediate-mode GL as translucent
 * copies strung between the current position and the start.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;
using Random=UnityEngine.Random;

public class MentalAmmoForRuins
{
    // Mental Ammo is shooting a Timeser number at a Timesee number somewhere off in the distance.
	// The current code is that the same Timesee will be represented over and over, but that can
	// change.  The Timeser number can vary but right now I neglect that.

    // currAnswerRoot will move from its currect position to the target specified
    // over the duration specified.
	
	protected GameObject currAnswerRoot;
	/// <summary>
	/// These are the start position and scale, captured once at construction, that each frame
	/// interpolates from.
	/// </summary>
	protected Vector3 origAnswerRoot;
	protected Vector3 origAnswerScale;
	protected Vector3 target;
	protected Vector3 targetScale;
	protected float duration;
	protected float startTime;
	protected MATextureDataForRuins matd;
	
	/// <summary>
	/// This shader does alpha blending with no depth test, no culling and no depth writes, and
	/// multiplies _MentalAmmoTex by the vertex colour. The trail therefore draws over everything.
	/// </summary>
	protected Material MentalAmmoMaterial   = new Material("Shader \"Hidden/MentalAmmo\" {SubShader {    Pass {        Blend SrcAlpha OneMinusSrcAlpha        ZTest Always Cull Off ZWrite Off        BindChannels        {            Bind \"Vertex\", vertex            Bind \"TexCoord\", texcoord            Bind \"Color\", color        }        SetTexture [_MentalAmmoTex] { combine texture * primary }    }}}");

	public MentalAmmoForRuins(
		GameObject  _answerRoot,
		Vector3     _target,
		float       _duration) {_MentalAmmunition(_answerRoot, _target, _duration);}
		
	public bool  DoFrame(){return _DoFrame();}
	
	public void  DoLateUpdateFrame(){_DoLateUpdateFrame();}
		
	protected void _MentalAmmunition(
		GameObject  _answerRoot,
		Vector3     _target,
		float       _duration)
	{
		currAnswerRoot  = _answerRoot;
		origAnswerRoot  = currAnswerRoot.transform.position;
		origAnswerScale = currAnswerRoot.transform.localScale;
		target          = _target;
		targetScale     = origAnswerScale;
		duration        = _duration;
		startTime       = Time.time;
		
		
		// The answer object must have children named Answer1, Answer2 and Answer3, or .gameObject
		// throws.
		GameObject[] answerFaces   = new GameObject[3];
		answerFaces[0] = currAnswerRoot.transform.FindChild("Answer1").gameObject;
		answerFaces[1] = currAnswerRoot.transform.FindChild("Answer2").gameObject;
		answerFaces[2] = currAnswerRoot.transform.FindChild("Answer3").gameObject;
		
		
		matd             = new MATextureDataForRuins();
		matd.startCenter = currAnswerRoot.transform.position;
		matd.currCenter  = currAnswerRoot.transform.position;
		matd.startAlpha  = 0.25f;
		matd.endAlpha    = 0.00f;
		matd.lifespan    = 1.0f;
		
		for (int i = 0; i < 3; i++)
		{
	   	 	MeshFilter mf = (MeshFilter) answerFaces[i].GetComponent(typeof(MeshFilter));
	    		
		    if (mf != null)
		    {
		        Transform t = (Transform) answerFaces[i].transform;
		        // Mesh vertices 2, 3, 0 and 1 are taken as the upper-left, upper-right, lower-left
		        // and lower-right corners, in world space at this moment. Each mesh needs at least
		        // four vertices.
		        matd.vul[i] = t.TransformPoint(mf.mesh.vertices[2]);
		        matd.vur[i] = t.TransformPoint(mf.mesh.vertices[3]);
		        matd.vll[i] = t.TransformPoint(mf.mesh.vertices[0]);
		        matd.vlr[i] = t.TransformPoint(mf.mesh.vertices[1]);

		        Renderer rend = (Renderer) answerFaces[i].GetComponent(typeof(Renderer));
		        // There is one shared texture slot, so the last face that has a MeshFilter sets
		        // the texture for all three.
		        matd.texture    = rend.material.mainTexture;
		        Vector2 offset  = rend.material.mainTextureOffset;
		        Vector2 scale   = rend.material.mainTextureScale;
		        
		        // The texture coordinates span the material's tiling rectangle. Example: offset
		        // (0.5, 0) with scale (0.5, 1) gives upper-left (0.5, 1) and lower-right (1, 0).
		        matd.tul[i] = new Vector2(0,     scale.y) + offset;
		        matd.tur[i] = new Vector2(scale.x, scale.y) + offset;
		        matd.tll[i] = new Vector2(0,     0)       + offset;
		        matd.tlr[i] = new Vector2(scale.x, 0)       + offset;
		    }
		}
	}
	
	protected bool  _DoFrame()
	{
		// Progress is clamped to 0..1. The position uses (0.75t + 0.25)^5, which is about 0.001 at
		// t = 0, 0.095 at t = 0.5 and 1 at t = 1, so the flight starts slowly and speeds up.
		float deltaTime = (Time.time - startTime)/duration;
		if (deltaTime < 0)
			deltaTime = 0;
		if (deltaTime > 1)
			deltaTime = 1;
		
		// translation
		currAnswerRoot.transform.position = Vector3.Lerp(origAnswerRoot, target, 
			Mathf.Pow( (deltaTime * 0.75f + 0.25f), 5) );

		// scaling
		currAnswerRoot.transform.localScale = Vector3.Lerp(origAnswerScale, targetScale, deltaTime);
			
		// The clamp makes deltaTime exactly 1 once the duration has passed, so this equality test
		// is reliable.
		if (deltaTime == 1)
			return true;
    				
		return false;
	}
	
	protected void  _DoLateUpdateFrame()
	{
	    // Each call draws limit × 3 = 300 quads.
	    int limit = 100;
	    if (currAnswerRoot != null)
	    {
	        for (int jj = 0; jj < limit; jj++)
	        {
	            Vector3 diffCenter = matd.startCenter - currAnswerRoot.transform.position;
	            // jj/limit walks from the current position back toward the start. Example: jj = 50
	            // places the copy halfway between the current position and startCenter.
	            matd.currCenter = currAnswerRoot.transform.position + diffCenter*(jj / (float) limit);
	            // ppp refers to the same object as matd, not a copy, so currCenter set above is
	            // what the inner loop reads.
	            MATextureDataForRuins ppp = matd;
	            for (int ii = 0; ii < 3; ii++)
	            {
	                Vector3 diff = ppp.currCenter - ppp.startCenter;
	                Shader.SetGlobalTexture("_MentalAmmoTex", ppp.texture);
	                // The material pass is set for every quad, after the global texture it
	                // samples.
	                if (MentalAmmoMaterial.SetPass(0))
	                {
	                    GL.Begin(GL.TRIANGLE_STRIP);
	                    // Each copy is white at 5% alpha, so many overlapping copies build up into
	                    // a denser trail.
	                    Color qqq  = new Color(1.0f, 1.0f, 1.0f, 0.05f);
	                    GL.Color(qqq);

	                    Vector3 g = ppp.vul[ii] + diff;
	                    Vector3 h = ppp.vur[ii] + diff;
	                    Vector3 i = ppp.vll[ii] + diff;
	                    Vector3 k = ppp.vlr[ii] + diff;
	                    float kk = Mathf.Lerp(1f, 0.5f, jj/(float) limit);
	                    kk = 1f;
	                    g = (g - ppp.startCenter)*kk + ppp.startCenter;
	                    h = (h - ppp.startCenter)*kk + ppp.startCenter;
	                    i = (i - ppp.startCenter)*kk + ppp.startCenter;
	                    k = (k - ppp.startCenter)*kk + ppp.startCenter;
	                    // The triangle strip order UL, UR, LL, LR forms two triangles that cover
	                    // the quad.
	                    GL.TexCoord2(ppp.tul[ii].x, ppp.tul[ii].y); GL.Vertex3(g.x, g.y, g.z);
	                    GL.TexCoord2(ppp.tur[ii].x, ppp.tur[ii].y); GL.Vertex3(h.x, h.y, h.z);
	                    GL.TexCoord2(ppp.tll[ii].x, ppp.tll[ii].y); GL.Vertex3(i.x, i.y, i.z);
	                    GL.TexCoord2(ppp.tlr[ii].x, ppp.tlr[ii].y); GL.Vertex3(k.x, k.y, k.z);
	                    GL.End();
	                }
	            }
	        }
	    }
	}
}

/// <summary>
/// Holds the world corners and texture coordinates of up to three quads, plus a lifespan clock that
/// starts at construction.
/// </summary>
public class MATextureDataForRuins
{
	public Vector3   startCenter;
	public Vector3   currCenter;
	public Texture   texture;
	public Vector3[] vul;
	public Vector3[] vur;
	public Vector3[] vll;
	public Vector3[] vlr;
	public Vector2[] tul;
	public Vector2[] tur;
	public Vector2[] tll;
	public Vector2[] tlr;
	public float     startAlpha;
	public float     endAlpha;
	public float     lifespan;
	
	protected float startTime;
	
	public MATextureDataForRuins(){_MATextureData();}
	/// <summary>
	/// This copy constructor makes new arrays and copies each element, so changing a copy's corners
	/// does not touch the source.
	/// </summary>
	public MATextureDataForRuins(MATextureDataForRuins data){_MATextureData(data);}
	
	public bool  DoFrame(){return _DoFrame();}
	public float GetPercentageFinished(){return _GetPercentageFinished();}
	
	protected void _MATextureData()
	{
		vul       = new Vector3[3];
		vur       = new Vector3[3];
		vll       = new Vector3[3];
		vlr       = new Vector3[3];
		tul       = new Vector2[3];
		tur       = new Vector2[3];
		tll       = new Vector2[3];
		tlr       = new Vector2[3];
		startTime = Time.time;
	}
	
	protected void _MATextureData(MATextureDataForRuins data)
	{
		_MATextureData();
		this.startCenter = data.startCenter;
		this.currCenter = data.currCenter;
		this.texture = data.texture;
		for (int i = 0; i < 3; i++)
		{
			this.vul[i] = data.vul[i];	
			this.vur[i] = data.vur[i];	
			this.vll[i] = data.vll[i];	
			this.vlr[i] = data.vlr[i];	
			this.tul[i] = data.tul[i];	
			this.tur[i] = data.tur[i];	
			this.tll[i] = data.tll[i];	
			this.tlr[i] = data.tlr[i];	
		}
		this.startAlpha = data.startAlpha;
		this.endAlpha   = data.endAlpha;
		this.lifespan   = data.lifespan;
	}
	
	protected float _GetPercentageFinished()
	{
	    // Example: with lifespan 1 and 0.4 seconds since construction, this returns 0.4; the
	    // result is clamped to 0..1.
	    float deltaTime = (Time.time - startTime) / lifespan;
		if (deltaTime < 0)
			deltaTime = 0;
		if (deltaTime > 1)
			deltaTime = 1;
		
		return deltaTime;
	}
	
	protected bool  _DoFrame()
	{
		float deltaTime = GetPercentageFinished();
		// It returns true only once the full lifespan has passed, which the clamp makes exact.
		if (deltaTime == 1)
			return true;
    				
		return false;
	}
}

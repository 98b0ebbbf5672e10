/*
 * Draws a world-space lock-on reticle with immediate-mode GL, meant to be called once per rendered
 * frame through DoPostRenderFrame. Its position eases between a rest point ahead of the camera and
 * the target set by UpdateTarget, and LockOn or LockOff pick which one it eases toward. An edge
 * quad, a ring turning with the camera, and four centre pieces that close in and glow when locked
 * are drawn. Opacity is the product of a per-frame fade-in and a facing fade taken from
 * GB.scratchWrapper.
 */
using UnityEngine;


public class SnakeReticle
{
	/// <summary>
	/// The maximum is only the starting value. Every frame that reaches the distance step sets the
	/// distance to the minimum.
	/// </summary>
	protected float centerReticleDistanceMax = 1.25f;     //max and min radius on screen, of the central reticle
	protected float centerReticleDistanceMin = 0.5f;
	
	/// <summary>
	/// Inline shader: alpha blended, ignoring and not writing depth, unculled, unlit, with the
	/// texture multiplied by vertex colour. The texture comes from the global
	/// _snakeReticleMaterialTexture.
	/// </summary>
	protected Material snakeReticleMaterial = new Material( "Shader \"Hidden/SnakeReticleMaterial\" {"
						+ "SubShader {" +
						"    Pass {"+
						"        Blend SrcAlpha OneMinusSrcAlpha"+
						"        ZWrite Off"+ 
						"        ZTest Always"+
						"		 Cull Off"+  
						"		 Lighting Off"+
						"		 BindChannels"+
						"		 {"+
						"			 Bind \"Vertex\", vertex"+
						"			 Bind \"TexCoord\", texcoord"+
						"			 Bind \"Color\", color"+
						"		 }"+
        				"        SetTexture [_snakeReticleMaterialTexture] { combine texture * primary }"+
    					"    }"+
						"}"+
						"}" );
	
	protected Texture2D reticleCenterTexture;
	protected Texture2D reticleCenterGlowTexture;
	protected Texture2D reticleEdgeTexture;
	protected Texture2D reticleMidTexture;
	
	protected bool locked;
	/// <summary>
	/// Makes the reticleOn sound play once per appearance. It is re-armed when the reticle hides or
	/// fades below 0.1.
	/// </summary>
	protected bool playedSound;
	
	protected Vector3 snakeTarget;
	
	protected Vector3 goal;
	protected Vector3 current;
	/// <summary>
	/// Scales Time.deltaTime in the Lerp toward goal. Larger values close the gap faster.
	/// </summary>
	protected float interpFactor;
	
	protected float reticleAlpha;
	
	protected float midReticleAngle;
	
	protected float centerReticleAngle;
	protected float centerReticleDistance;
	
	/// <summary>
	/// Fade-in multiplier. It is 0 while nothing is out and rises 0.05 per drawn frame, so full
	/// strength takes 20 frames.
	/// </summary>
	protected float initAlpha;
	
	protected GameObject leftSide,rightSide,bottomSide,topSide;
	
	
	
	public SnakeReticle (Vector3 _target) 
	{
		_SnakeReticle(_target);
	}
	
	/// <summary>
	/// Ignored while the reticle is fully hidden. The lock sound plays only on the change from
	/// unlocked to locked.
	/// </summary>
	public void LockOn()
	{
		if(initAlpha == 0.0f)
			return;
		
		if(!locked)
		{
			AudioSource.PlayClipAtPoint(SndR.R.reticleLock,snakeTarget);
		}
		locked = true;
	}
	
	public void LockOff()
	{
		locked = false;
	}
	
	public Vector3 GetReticleRestLocation()
	{
		return GetRestLocation();;
	}
	
	public void DoPostRenderFrame ()
	{
		 _DoPostRenderFrame();
	}
			
	public void UpdateTarget(Vector3 _pos)
	{
		_UpdateTarget(_pos);
	}
	
	protected void _SnakeReticle (Vector3 _target)
	{
		snakeTarget = _target;
		
		reticleCenterTexture = (Texture2D)Resources.Load("Textures/ReticleCenter");
		reticleCenterGlowTexture = (Texture2D)Resources.Load("Textures/ReticleCenterGlow");
		reticleEdgeTexture = (Texture2D)Resources.Load("Textures/ReticleEdges");
		reticleMidTexture = (Texture2D)Resources.Load("Textures/ReticleMid");
		
		locked = false;
		
		Vector3 loc = GetRestLocation();
		goal = loc;
		current = loc;
		interpFactor = 5.0f;
		reticleAlpha = 1.0f;
		
		midReticleAngle = 0.0f;
		centerReticleAngle = 0.0f;
		centerReticleDistance = centerReticleDistanceMax;
		initAlpha = 0.0f;
		playedSound = false;
		
		leftSide = GameObject.Find("Cubes/Left");
		rightSide = GameObject.Find("Cubes/Right");
		bottomSide = GameObject.Find("Cubes/Bottom");
		topSide = GameObject.Find("Cubes/Top");
	}
	
	/// <summary>
	/// Point 10 units along the ray through viewport (0.5, 0.65): centred across the screen and 65%
	/// of the way up.
	/// </summary>
	protected Vector3 GetRestLocation()
	{
		Camera cam = Camera.main;

		Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.65f, 0));

		return ray.GetPoint (10);
	}
	
	/// <summary>
	/// Unit vector from the point toward the camera, used as each quad's facing direction.
	/// </summary>
	protected Vector3 GetToCamera(Vector3 point)
	{
		Vector3 dir = Camera.main.transform.position - point;
		
		dir.Normalize();
		
		return dir;
		
	}
	
	protected void _UpdateTarget(Vector3 pos)
	{
		snakeTarget = pos;
	}
			
			
	protected void _DoPostRenderFrame ()
	{
		// Locking resets the rate to 5. While unlocked the rate grows by 30 per second, so the
		// return to rest speeds up. At 60 fps the Lerp step reaches 1 and snaps once the rate hits
		// 60, about 1.8 s after unlocking.
		if(locked)
		{
			goal = snakeTarget;
			interpFactor = 5.0f;
		}
		else
		{
			goal = GetRestLocation();
			interpFactor += Time.deltaTime * 30.0f;
		}
		
		current = Vector3.Lerp(current,goal,Time.deltaTime*interpFactor);
		
		
		Vector3 dir = current - snakeTarget;
		// Gives 0 at the rest point and 1 at the target, clamped. Halfway gives 0.5, which turns
		// the centre pieces 180 degrees.
		float crossAmt = dir.magnitude / (GetRestLocation() - snakeTarget).magnitude;
		
		crossAmt = 1.0f - crossAmt;
		
		if(crossAmt < 0.0f)
			crossAmt = 0.0f;
		if(crossAmt > 1.0f)
			crossAmt = 1.0f;
		
		centerReticleAngle = crossAmt * 360.0f;
		centerReticleDistance = centerReticleDistanceMin;
		
			
		// The middle ring turns at twice the camera's yaw.
		midReticleAngle = Camera.main.transform.rotation.eulerAngles.y * 2.0f;
		
		// Movement above is still updated when nothing is out, but drawing stops and the fade and
		// sound are reset.
		int numScratchSnakedOut = GameHUD_Pickups.numPickedUp - GameHUD_Pickups.numThrown;
		
		if(numScratchSnakedOut <= 0)
		{
			initAlpha = 0.0f;
			playedSound = false;
			return;
		}
		
		initAlpha += 0.05f;
		if(initAlpha > 1.0f)
			initAlpha = 1.0f;

		
		// The quads face the camera, and their up stays world up.
		Vector3 forward = GetToCamera(current);
		Vector3 up = Vector3.up;
		Vector3 right = Vector3.Cross(up,forward);
		right.Normalize();
	
		//new fade in/out algorithm

		Vector3 relativeScratch = snakeTarget - GB.scratchWrapper.transform.position;
		relativeScratch.Normalize();
		Vector3 forwardScratch = GB.scratchWrapper.transform.TransformDirection(Vector3.right);
		float dotProd = Vector3.Dot(forwardScratch,relativeScratch);
		
		if(dotProd >= 0)
		{
			reticleAlpha = 1.0f;
		}
		else
		{
			reticleAlpha = 1.0f - Mathf.Clamp01( Map01(0f,-0.5f,dotProd));
		}
		
		// The sound fires when opacity first passes 0.1, and it is re-armed once opacity drops
		// below 0.1.
		if(!playedSound && reticleAlpha > 0.1f)
		{
			AudioSource.PlayClipAtPoint(SndR.R.reticleOn,goal);
			playedSound = true;
		}
		else if(reticleAlpha < 0.1f)
		{
			playedSound = false;
		}
		
		Vector3 c = current;
		float wid = 5.0f;
		float hgt = 3.3300781f;
		DrawReticleQuad(c, wid, hgt, reticleEdgeTexture, forward, up, right);
		c = current;
		wid = 9.0f/2.0f;
		hgt = 1.9423828f;
		Vector3 midUp = Quaternion.AngleAxis(midReticleAngle,forward) * up;
		Vector3 midRight = Quaternion.AngleAxis(midReticleAngle,forward) * right;
		DrawReticleQuad(c, wid, hgt, reticleMidTexture, forward, midUp, midRight);
		
		float scale = 0.75f;
		c = current;
		wid = scale;
		hgt = scale*53.0f/114.0f;
		Quaternion rot = Quaternion.AngleAxis(centerReticleAngle,forward);
		Texture2D centerT = reticleCenterTexture;
		if(locked)
			centerT = reticleCenterGlowTexture;
		
		Vector3 rotUp = rot * up;
		Vector3 rotR = rot * right;
		
		// The four centre pieces sit 0.5 out along the rotated up, down, right and left
		// directions. Each one's up points outward, so together they form a turning cross.
		Vector3 loc = c + rotUp * centerReticleDistance;
		
		DrawReticleQuad(loc,wid,hgt,
			centerT,
			forward,
			rotUp,
			rotR);
		
		//down
		rotUp = rot * -up;
		rotR = rot * -right;
		
		loc = c + rotUp * centerReticleDistance;
		
		DrawReticleQuad(loc,wid,hgt,
			centerT,
			forward,
			rotUp,
			rotR);
		
		//right
		rotUp = rot * right;
		rotR = rot * -up;
		
		loc = c + rotUp * centerReticleDistance;
		
		DrawReticleQuad(loc,wid,hgt,
			centerT,
			forward,
			rotUp,
			rotR);
		
		//left
		rotUp = rot * -right;
		rotR = rot * up;
		
		loc = c + rotUp * centerReticleDistance;
		
		DrawReticleQuad(loc,wid,hgt,
			centerT,
			forward,
			rotUp,
			rotR);
	}
	
	/// <summary>
	/// The corners start at middle plus half width along right and minus half height along up, then
	/// step up, across and down. The strip order lr, ur, ll, ul makes two triangles that cover the
	/// rectangle. Vertex alpha is reticleAlpha times initAlpha. The green debug rays outline the
	/// quad in the scene view.
	/// </summary>
	protected void DrawReticleQuad(Vector3 middle, float wid, float hgt, Texture2D texture,
	  Vector3 forward, Vector3 up, Vector3 right)
	{
		Shader.SetGlobalTexture("_snakeReticleMaterialTexture",texture);
		if(snakeReticleMaterial.SetPass(0))
		{
			GL.PushMatrix();
		
			GL.Begin(GL.TRIANGLE_STRIP);
			
			Vector3 ll = middle + (right * wid/2f) - (up * hgt/2f);
			Vector3 lr = ll + up * hgt;
			Vector3 ur = lr - right * wid;
			Vector3 ul = ur - up * hgt;
			
			Color col = new Color(1.0f,1.0f,1.0f,reticleAlpha*initAlpha);
			
			GL.Color(col);
			GL.TexCoord2(0,1);
			GL.Vertex(lr);
			GL.TexCoord2(1,1);
			GL.Vertex(ur);
			GL.TexCoord2(0,0);
			GL.Vertex(ll);
			GL.TexCoord2(1,0);
			GL.Vertex(ul);
			
			GL.End();
			GL.PopMatrix();
			Debug.DrawRay(ll, lr-ll, Color.green);
			Debug.DrawRay(lr, ur-lr, Color.green);
			Debug.DrawRay(ur, ul-ur, Color.green);
			Debug.DrawRay(ul, ll-ul, Color.green);
		}
		else
		{
			GB.Debug("Error with ReticleQuad Material",1);
		}
	}

	/// <summary>
	/// Draws the same quad as DrawReticleQuad. It also logs the current GL modelview and the camera
	/// matrix through GB.Debug, and moves leftSide and rightSide to the midpoints of the quad's two
	/// side edges.
	/// </summary>
	protected void DrawReticleQuad2(Vector3 middle, float wid, float hgt, Texture2D texture,
	  Vector3 forward, Vector3 up, Vector3 right)
	{
		Shader.SetGlobalTexture("_snakeReticleMaterialTexture",texture);
		if(snakeReticleMaterial.SetPass(0))
		{
			GL.PushMatrix();

			GL.Begin(GL.TRIANGLE_STRIP);
			GB.Debug("Current Matrix: ",0);
			Matrix4x4 current = GL.modelview;
			GB.Debug(current.ToString(),1);
			
			Vector3 ll = middle + (right * wid/2f) - (up * hgt/2f);
			Vector3 lr = ll + up * hgt;
			Vector3 ur = lr - right * wid;
			Vector3 ul = ur - up * hgt;
			
			Color col = new Color(1.0f,1.0f,1.0f,reticleAlpha*initAlpha);
			
			GL.Color(col);
			GL.TexCoord2(0,1);
			GL.Vertex(lr);
			GL.TexCoord2(1,1);
			GL.Vertex(ur);
			GL.TexCoord2(0,0);
			GL.Vertex(ll);
			GL.TexCoord2(1,0);
			GL.Vertex(ul);
			
			GL.End();
			GL.PopMatrix();
			leftSide.transform.position = middle - right * wid/2;
			rightSide.transform.position = middle + right * wid/2;
			
			Debug.DrawRay(ll, lr-ll, Color.green);
			Debug.DrawRay(lr, ur-lr, Color.green);
			Debug.DrawRay(ur, ul-ur, Color.green);
			Debug.DrawRay(ul, ll-ul, Color.green);
			GB.Debug("Original Camera Matrix: ",9);
			GB.Debug(Camera.main.worldToCameraMatrix.ToString(),10);
		}
		else
		{
			GB.Debug("Error with ReticleQuad Material",1);
		}
	}
	
	/// <summary>
	/// Maps t from [min, max] onto [0, 1] without clamping, and returns 0 when the range is
	/// narrower than 0.001. For example, Map01(0, -0.5, -0.25) is 0.5.
	/// </summary>
	protected float Map01(float min, float max, float t)
	{
		if(Mathf.Abs(max - min) < 0.001f)
			return 0.0f;
		return (t - min) / (max - min);
	}
	
}

/*
 * Sets up a thought cloud that launches a ball toward a target near a boss. The constructor stops
 * and deactivates the ball and clears its hit flag. It creates a separate audio object for the
 * looping cloud sound, chooses digit and lightning textures from the ruins component for the
 * current basket, and plays a fade-in clip. Throw only records a target and a start time and
 * raises startThrow, which other code acts on. CleanUp destroys the audio object that the
 * constructor created.
 */
using UnityEngine;

public class DrawThoughtCloud_PS_script
{
	public DrawThoughtCloud_PS_script()
	{
	}
}

// Thought cloud with digits and a thrown ball
public partial class DrawThoughtCloud_PS
{
	// Public params
	
	public Vector3 position; // coordinates of mid-bottom of transition circle
	public float width;  // width of whole cloud (rect) along X/Z world axes
	public float height; // height of whole cloud (rect) along Y world axis
	public float alpha; // transparency level - 1 = opaque (default), 0 = hidden
	public bool drawNumber; // if true, the rest of the number stuff (number field & color) takes effect
	public int number; // number to display in cloud
	public int colorIdx; // color 0=red, 1=green, 2=blue
	public bool drawCursor;
	public bool drawSpace;

	// ball offset from boss top
	 
	public float upFactor, sideFactor;
	 
	/// <summary>
	/// Static, so every construction resets it to 0 for all instances.
	/// </summary>
	public static float thoughtCloudAlpha;
	
	// Protected params
	
	protected Texture2D[] lightning; // lightning thought cloud textures
	protected Texture2D thoughtMask;
	
	protected Texture2D redNumbers;
	protected Texture2D greenNumbers;
	protected Texture2D blueNumbers;
	
	protected ThoughtParticleSystem particleSystem;
	
	protected float startTime;
	
	protected DrawDigits drawDigits;
	
	protected int priorLightningIdx;
	 
	protected GameObject ball;
	protected float scale;
	private BallControl_script bcont;
	protected bool throwing, shooting, startThrow;
	protected float throwStartTime;
	protected Vector3 bossLoc;
	
	protected Texture2D smoke;
	
	protected float cloudAlpha;
	protected GameObject cloudOn;
	 
	protected static Material DrawThoughtPushZMaterial;
	protected static Material DrawThoughtCloudMaterial;
	protected static Material DrawThoughtCloudMaskMaterial;
	
	// Public interface
	
	public DrawThoughtCloud_PS(GameObject ball)
	{
		_DrawThoughtCloud(ball);
	}

	public void DoPostRenderFrame()
	{
		_DoPostRenderFrame();
	}
	
	// Implementation
	
	 
	protected void _DrawThoughtCloud(GameObject b)
	{
		// The cloud starts fully transparent.
		cloudAlpha = 0.0f;
		thoughtCloudAlpha = cloudAlpha;
		scale = 1.0f;
	 	
		ball = b;	
		ball.rigidbody.velocity = Vector3.zero;
		// The ball and its children stay inactive until a throw activates them.
		ball.SetActiveRecursively(false);
		
		bcont = (BallControl_script)ball.GetComponent(typeof(BallControl_script));
		bcont.hit = false;
		
		// These are the default target offsets that Throw applies: 5.5 units up and 0.5 units
		// along the given direction.
		sideFactor = 0.5f;
		upFactor = 5.5f;
		
		smoke = (Texture2D)Resources.Load("smoke");
		
		// Setting playOnAwake to false means the looping clip is configured here but not started.
		cloudOn = new GameObject("Thought Cloud Audio");
		cloudOn.AddComponent(typeof(AudioSource));
		cloudOn.audio.clip = SndR.R.thoughtCloudOn;
		cloudOn.audio.loop = true;
		cloudOn.audio.playOnAwake = false;
		
		// A ball that already has an AudioSource keeps it and its existing clip and settings.
		if(ball.audio == null)
		{
			ball.AddComponent(typeof(AudioSource));
			ball.audio.loop = true;
			ball.audio.playOnAwake = false;
			ball.audio.clip = SndR.R.ammoFlight;
		}

		// Basket 3 reads from GB_RuinsC_script, basket 4 from GB_RuinsD_script, baskets 1 and 2
		// from GB_Ruins_script, and any other value from GB_RuinsE_script. Every branch looks up
		// the object named GB_Ruins.
		if(LevelControl_script.currentBasket == 3)
		{
			GB_RuinsC_script ruinsScript = (GB_RuinsC_script)GameObject.Find("GB_Ruins").GetComponent(typeof(GB_RuinsC_script));
			lightning = ruinsScript.getAmmo();
			redNumbers = ruinsScript.getRed();
			greenNumbers = ruinsScript.getGreen();
			blueNumbers = ruinsScript.getBlue();
		}
		else if(LevelControl_script.currentBasket == 4)
		{
			GB_RuinsD_script ruinsScriptD = (GB_RuinsD_script)GameObject.Find("GB_Ruins").GetComponent(typeof(GB_RuinsD_script));
			lightning = ruinsScriptD.getAmmo();
			redNumbers = ruinsScriptD.getRed();
			greenNumbers = ruinsScriptD.getGreen();
			blueNumbers = ruinsScriptD.getBlue();
		}
		else if(LevelControl_script.currentBasket == 1 
			||	LevelControl_script.currentBasket == 2)
		{
			GB_Ruins_script ruinsScript = (GB_Ruins_script)GameObject.Find("GB_Ruins").GetComponent(typeof(GB_Ruins_script));
			lightning = ruinsScript.getAmmo();
			redNumbers = ruinsScript.getRed();
			greenNumbers = ruinsScript.getGreen();
			blueNumbers = ruinsScript.getBlue();
		}
		else
		{
			GB_RuinsE_script ruinsScriptE = (GB_RuinsE_script)GameObject.Find("GB_Ruins").GetComponent(typeof(GB_RuinsE_script));
			lightning = ruinsScriptE.getAmmo();
			redNumbers = ruinsScriptE.getRed();
			greenNumbers = ruinsScriptE.getGreen();
			blueNumbers = ruinsScriptE.getBlue();
		}
		drawDigits = new DrawDigits(redNumbers, greenNumbers, blueNumbers);
		
		thoughtMask = (Texture2D)Resources.Load("LightningMask");
		
		particleSystem = null;
		
		position = Vector3.zero;
		width = 2.0f;
		height = 0.75f;
		alpha = 1.0f;
		drawNumber = false;
		number = 0;
		colorIdx = 2;
		drawCursor = false;
		drawSpace = false;
		
		throwing = false;
		shooting = false;
		startThrow = false;
		
		startTime = Time.time;
		 
		AudioSource.PlayClipAtPoint(SndR.R.thoughtCloudFadeIn, Vector3.zero);
		
		// Materials are static and are built once, by the first instance.
		if(DrawThoughtPushZMaterial == null)
			BuildMaterials();
	}
		
		
	/// <summary>
	/// For example, with p = (0,0,0), dir = (1,0,0) and the default factors, bossLoc becomes (0.5,
	/// 5.5, 0). dir is not normalized, so its length scales the side offset.
	/// </summary>
	public void Throw(Vector3 p, Vector3 dir)
	{
		// adjust target position relative to positions and (orientation/direction) of boss here
		Vector3 tmpBossLoc = p;
		
		tmpBossLoc.y = tmpBossLoc.y+upFactor;
		
		tmpBossLoc = tmpBossLoc+(dir*sideFactor);
		
		bossLoc = tmpBossLoc;
		
		throwStartTime = Time.time;
		startThrow = true;
		// The hit flag is cleared again so that a hit from an earlier throw does not carry over.
		bcont.hit = false;
	}
	
	/// <summary>
	/// PushZ writes depth only (ColorMask 0, ZTest Always). The cloud material alpha-blends without
	/// writing depth. Both scale texture alpha by _ThoughtCloud in their first subshader, with a
	/// plain-texture subshader as fallback. The mask material writes depth only where the mask
	/// texture's alpha exceeds 0.95.
	/// </summary>
	protected void BuildMaterials()
	{
		DrawThoughtPushZMaterial = new Material(
			"Shader \"Hidden/DrawThoughtPushZMaterial\" {" +
			"SubShader {" +
			"    Pass {" +
			"        ZWrite On" +
			"        ZTest Always" +
			"\t\t ColorMask 0" +
			"\t\t Cull Off" +
			"\t\t Lighting Off" +
			"        SetTexture [_DrawThoughtCloudMaterialTexture] {" +
			"\t\t \tconstantColor (1, 1, 1, [_ThoughtCloud])" +
			"\t\t \tcombine texture * constant" +
			"\t\t }" +
			"    }" +
			"}" +
			
			"SubShader {" +
			"    Pass {" +
			"        ZWrite On" +
			"        ZTest Always" +
			"\t\t ColorMask 0" +
			"\t\t Cull Off" +
			"\t\t Lighting Off" +
			"        SetTexture [_DrawThoughtCloudMaterialTexture] { combine texture }" +
			"    }" +
			"}}");
		
		// Animates
		DrawThoughtCloudMaterial = new Material(
			"Shader \"Hidden/DrawThoughtCloudMaterial\" {" +
			"SubShader {" +
			"    Pass {" +
			"        Blend SrcAlpha OneMinusSrcAlpha" +
			"        ZWrite Off" +
			"        ZTest Always" +
			"\t\t Cull Off" +
			"\t\t Lighting Off" +
			"        SetTexture [_DrawThoughtCloudMaterialTexture] {" +
			"\t\t \tconstantColor (1, 1, 1, [_ThoughtCloud])" +
			"\t\t \tcombine texture * constant" +
			"\t\t }" +
			"\t\t SetTexture [_Dummy] { combine previous }" +
			"    }" +
			"}" +
			
			"SubShader {" +
			"    Pass {" +
			"        Blend SrcAlpha OneMinusSrcAlpha" +
			"        ZWrite Off" +
			"        ZTest Always" +
			"\t\t Cull Off" +
			"\t\t Lighting Off" +
			"        SetTexture [_DrawThoughtCloudMaterialTexture] { combine texture }" +
			"    }" +
			"}}");
		
		// adds texture alpha as z mask
		DrawThoughtCloudMaskMaterial = new Material(
			"Shader \"Hidden/DrawThoughtCloudMaskMaterial\" {" +
			"SubShader {" +
			"    Pass {" +
			"        ZWrite On" +
			"\t\t AlphaTest Greater .95" +
			"\t\t ColorMask 0" +
			"\t\t Cull Off" +
			"\t\t Lighting Off" +
			"        SetTexture [_DrawThoughtCloudMaterialMaskTexture] { combine texture }" +
			"    }" +
			"}}");
	}
	
	public void CleanUp()
	{
		// The null check lets CleanUp run even when cloudOn is already gone.
		if(cloudOn != null)
			Object.Destroy(cloudOn);
	}
}

using UnityEngine;

public partial class DrawThoughtCloudRT	{
    /// <summary>
    /// Fields read from outside; the static alpha below is mirrored into DrawThoughtCloud_PS so
    /// both cloud types fade from the same value.
    /// </summary>
    public Vector3 position;
    public float width;
    public float height;
    public float alpha;
    public bool drawNumber;
    public int number;
    public int colorIdx;
    public bool drawCursor;
    public bool drawSpace;
	public float upFactor;
	public float sideFactor;
    // alpha of fade in the maze.
	// 0 = dark, 1 = bright, in between = foggy
	public static float thoughtCloudAlpha;

	protected Texture2D [] lightning;
	protected Texture2D thoughtMask;
	protected Texture2D redNumbers;
	protected Texture2D greenNumbers;
	protected Texture2D blueNumbers;
	protected ThoughtParticleSystem particleSystem;
	protected float startTime;
	protected DrawDigits drawDigits;
	protected int priorLightningIdx;
    protected GameObject ball;
	protected float scale = 1f; // make bigger for BigLoop
	BallControl_script bcont;
	protected bool throwing;
	protected bool shooting;
	protected bool startThrow;
	protected float throwStartTime;
	protected Vector3 bossLoc;
	protected Texture2D smoke;
	protected float cloudAlpha;

	protected GameObject cloudOn;

    protected static Material DrawThoughtPushZMaterial;
    protected static Material DrawThoughtCloudMaterial;
    protected static Material DrawThoughtCloudMaskMaterial;

    /**
     * Constructor
     * 
     * This method instantiates and initailzes the ThoughtCloud 
     */        
    public DrawThoughtCloudRT(GameObject ball) {
        _DrawThoughtCloudRT(ball);
    }

    public void DoPostRenderFrame() {
        _DoPostRenderFrame();        
    }

    /**
     * Constructor
     * 
     * This method instansiates and initailzes the ThoughtCloud 
     */        
    protected void _DrawThoughtCloudRT(GameObject b) {
        cloudAlpha = 0f;
        // Every new cloud starts fully dark and sets both statics back to 0, so one built while
        // another is fading cuts that fade off.
        thoughtCloudAlpha = cloudAlpha;
		DrawThoughtCloud_PS.thoughtCloudAlpha = thoughtCloudAlpha;
		// set scale = 2 for BigGB
		scale = 1f;

		ball = b;
		// GB_scratchBoss_script.drawThoughtCloud looks at ball.rigidbody.velocity, 
		// and it is enabled for 1 frame after throwing, so make this final
		//     so that it will stay a non-zero value for a little while.
		// Also, this must be set before ball.SetActiveRecursively(false);  
		//     otherwish throwing the ball creates a ball that has 
		//     infinte force, and will keep bouncing until destroyed.
		ball.rigidbody.velocity = Vector3.zero;
        ball.SetActiveRecursively(false);
        bcont = (BallControl_script) ball.GetComponent(typeof(BallControl_script));
        bcont.hit = false;

		sideFactor = 1.5f;
		upFactor = 5.5f;
		smoke = (Texture2D) Resources.Load ("smoke");

		// Looping hum source, one per cloud. Only CleanUp destroys it, so each cloud needs a
		// CleanUp call.
		cloudOn = new GameObject ("Thought Cloud Audio");
		cloudOn.AddComponent (typeof(AudioSource));
		cloudOn.audio.clip = SndR.R.thoughtCloudOn;
		cloudOn.audio.loop = true;
		cloudOn.audio.playOnAwake = false;

        // The ball source is added only once, so building a cloud again for the same ball does not
        // stack AudioSources.
        if (ball.audio == null) {
            ball.AddComponent(typeof(AudioSource));
            ball.audio.loop = true;
            ball.audio.playOnAwake = false;
            ball.audio.clip = SndR.R.ammoFlight;
        }

		// There must be an object named "GB_RockTower" that has a GB_RockTower_script, or this
		// line throws.
		GB_RockTower_script go = (GB_RockTower_script)GameObject.Find("GB_RockTower").GetComponent<GB_RockTower_script>();
		// Load in the textures and set the fields of the class with them
		// 10 textures are for the 10 different pictures for using for pushing Z
		lightning = go.getAmmo();
	            
		redNumbers = go.getRed();
    	greenNumbers = go.getGreen();
        blueNumbers = go.getBlue();
        drawDigits = new DrawDigits(redNumbers, greenNumbers, blueNumbers);
        thoughtMask = (Texture2D) Resources.Load("LightningMask");
                    
        particleSystem = null;
        position = Vector3.zero;
        width = 2.0f;
        height = 0.75f;
        alpha = 1.0f;
        drawNumber = false;
        number = 0;
        colorIdx = 2; //default green
        drawCursor = false;
        drawSpace = false;
		throwing=false;
		shooting=false;
		startThrow=false;
		
        startTime = Time.time;

        AudioSource.PlayClipAtPoint(SndR.R.thoughtCloudFadeIn, Vector3.zero);
        
        // The materials are static and built once, then shared by every cloud.
        if (DrawThoughtPushZMaterial == null) {
            BuildMaterials();
        }
    }
    	/**
	 * Public
	 * 
	 * This method starts to throw an Attack object at the TA. 
	 */
	public void Throw(Vector3 b, Vector3 dir){
		// The aim point is raised by upFactor and pushed along dir by sideFactor. For example,
		// b=(0,0,0), dir=(1,0,0) with the defaults gives bossLoc=(1.5,5.5,0).
		Vector3 newPos = b;
		newPos.y+=upFactor;
		newPos += dir*sideFactor;
		bossLoc=newPos;
		throwStartTime=Time.time;
		startThrow=true;
		// Clears the hit flag so a hit from an earlier throw does not count for this one.
		bcont.hit = false;
	}
	
	

    /**
     * Protected
     * 
     * This method sets the visiable values for our textures, meshes
     * and delegates to the method to create the shaders
     */            
    protected void BuildMaterials() {
        // The second SubShader is a fallback with no constant-alpha combine, so on that path the
        // _ThoughtCloud fade does not apply.
        DrawThoughtPushZMaterial = new Material(@"
 Shader ""Hidden/DrawThoughtPushZMaterial"" {
   SubShader {
    Pass {
        ZWrite On
        ZTest Always
		 ColorMask 0
		 Cull Off
		 Lighting Off
        SetTexture [_DrawThoughtCloudMaterialTexture] {
		 	constantColor (1, 1, 1, [_ThoughtCloud])
		 	combine texture * constant
		 }
    }
   }

   // Line shader
   SubShader {
    Pass {
        ZWrite On
        ZTest Always
		 ColorMask 0
		 Cull Off
		 Lighting Off
        SetTexture [_DrawThoughtCloudMaterialTexture] { combine texture }
    }
   }
 }
");

        DrawThoughtCloudMaterial =
            new Material(
@" 
 Shader ""Hidden/DrawThoughtCloudMaterial"" {
   SubShader {
    Pass {
        Blend SrcAlpha OneMinusSrcAlpha
        ZWrite Off
        ZTest Always
		 Cull Off
		 Lighting Off
        SetTexture [_DrawThoughtCloudMaterialTexture] {
		 	constantColor (1, 1, 1, [_ThoughtCloud])
		 	combine texture * constant
		 }
		 SetTexture [_Dummy] { combine previous }
    }
   }

   // Line shader
   SubShader {
    Pass {
        Blend SrcAlpha OneMinusSrcAlpha
        ZWrite Off
        ZTest Always
		 Cull Off
		 Lighting Off
        SetTexture [_DrawThoughtCloudMaterialTexture] { combine texture }
    }
   }
 }
"
            );
        // Writes depth only where the mask alpha is above 0.95 and writes no colour, so softer
        // mask edges do not block later draws.
        DrawThoughtCloudMaskMaterial = 
            new Material(
@" 
 Shader ""Hidden/DrawThoughtCloudMaskMaterial"" {
   SubShader {
    Pass {
		 ZWrite On
		 AlphaTest Greater .95
		 ColorMask 0
		 Cull Off
		 Lighting Off
        SetTexture [_DrawThoughtCloudMaterialMaskTexture] { combine texture }
    }
   }
 }
"
            );
    }
    
	public void CleanUp() {
		if (cloudOn!=null){
			GameObject.Destroy(cloudOn);
		}
	}
}

using UnityEngine;

public class DrawThoughtCloud_NPS_script
{
	public DrawThoughtCloud_NPS_script()
	{
	}
}

// Thought cloud with lightning and digit displayed
public class DrawThoughtCloud_NPS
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
	
	// Protected params
	
	protected Texture2D[] lightning; // lightning thought cloud textures
	protected Texture2D[] thoughtClouds; // transition images
	
	protected Texture2D redNumbers;
	protected Texture2D greenNumbers;
	protected Texture2D blueNumbers;
	
	protected float startTime;
	
	protected DrawDigits drawDigits;
	
	protected int priorLightningIdx;
	
	/// <summary>
	/// Each instance builds its own materials, unlike DrawDigits.
	/// </summary>
	protected Material DrawThoughtLightningMaterial = new Material(
		"Shader \"Hidden/DrawThoughtLightningMaterial\" {" +
		"SubShader {" +
		"    Pass {" +
		"        Blend SrcAlpha OneMinusSrcAlpha" +
		"        ZWrite Off" +
		"        ZTest Always" +
		"\t\t Cull Off" +
		"\t\t Lighting Off" +
		"        SetTexture [_DrawThoughtLightningMaterialTexture] { combine texture }" +
		"    }" +
		"}}");
	
	// Animated thought cloud
	protected Material DrawThoughtCloudMaterial = new Material(
		"Shader \"Hidden/DrawThoughtCloudMaterial\" {" +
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
	
	// Public interface
	
	public DrawThoughtCloud_NPS()
	{
		_DrawThoughtCloud();
	}

	public void DoPostRenderFrame()
	{
		_DoPostRenderFrame();
	}
	
	// Implementation
	
	protected void _DrawThoughtCloud()
	{
		redNumbers = (Texture2D)Resources.Load("AquaNumbers64_Red");
		greenNumbers = (Texture2D)Resources.Load("AquaNumbers64_Green");
		blueNumbers = (Texture2D)Resources.Load("AquaNumbers64_Blue");
		
		drawDigits = new DrawDigits(redNumbers, greenNumbers, blueNumbers);


		// Load lightning flashes

		lightning = new Texture2D[10];

		lightning[0] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts01");
		lightning[1] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts02");
		lightning[2] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts03");
		lightning[3] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts04");
		lightning[4] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts05");
		lightning[5] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts06");
		lightning[6] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts07");
		lightning[7] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts08");
		lightning[8] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts09");
		lightning[9] = (Texture2D)Resources.Load("Textures/MentalAmmunition/Thoughts10");

		thoughtClouds = new Texture2D[29];
		
		// Files 1 to 9 have a leading zero in their names, for example thoughtCloud_01; files 10
		// to 29 have none.
		for(int i = 0 ; i < 9 ; i++)
		{
			thoughtClouds[i] = (Texture2D)Resources.Load("Textures/MentalAmmunition/thoughtCloud_0" + (i+1));
		}
		for(int i = 9 ; i < 29 ; i++)
		{
			thoughtClouds[i] = (Texture2D)Resources.Load("Textures/MentalAmmunition/thoughtCloud_" + (i+1));
		}
		
		position = Vector3.zero;
		width = 3.0f;
		height = 1.0f;
		alpha = 1.0f;
		drawNumber = false;
		number = 0;
		colorIdx = 2;
		drawCursor = false;
		drawSpace = false;
		startTime = Time.time;
	}
	
	protected void _DoPostRenderFrame()
	{
		// construct appropriate vectors
		// right     = horizontal, perpendicular to forward
		// up        = world up
		// forward   = from cloud position towards camera, flattened to the ground plane
		
		Vector3 camPos = Camera.main.transform.position;
		// The cloud faces the camera only around the vertical axis, so it stays upright.
		Vector3 forward = camPos - position;
		forward.y = 0.0f;
		forward.Normalize();
		// Normalize gives a zero vector when the camera is straight above or below, which this
		// check catches.
		if(forward.sqrMagnitude < 0.001f)
		{
			// camera is in cloud position - can't render, get out
			return;
		}
		
		Vector3 up = Vector3.up; // Must be up.
		Vector3 right = Vector3.Cross(up,forward).normalized;

		// Thought Cloud
		float artWidth = width / 0.80078125f;
		float artHeight = height / 0.535f;

		// The lightning quad extends 0.34 of its height below position.
		float heightOfLighting0 = 0.34f * artHeight;
		float heightOfLighting = artHeight;
		float widthOfLighting = artWidth;
		
		float widthOfTail = width * 1.07f;
		// For example, width 3 gives a tail width of 3.21 and a tail height of about 1.60.
		float tailStart = (widthOfTail * 257f/468f) / 1.1f;
		float heightOfTail0 = tailStart;

		// Vertex slots are ordered so the triangle strip goes topLeft, topRight, botLeft,
		// botRight.
		int botLeft = 2, botRight = 3, topLeft = 1, topRight = 0;

		// Lightning
		Vector3[] fullQuad = new Vector3[4];
		fullQuad[botLeft] = position + -up * heightOfLighting0 + right * widthOfLighting / 2f;
		fullQuad[topLeft] = fullQuad[botLeft] + up * heightOfLighting;
		// Moving along -right makes topRight lie left of topLeft as seen by the camera, which
		// mirrors the texture coordinates.
		fullQuad[topRight] = fullQuad[topLeft] + -right * widthOfLighting;
		fullQuad[botRight] = fullQuad[topRight] + -up * heightOfLighting;
		
		// Cloud part
		Vector3[] bit = new Vector3[4];
		bit[botLeft] = position + -up * 0.1f + right * widthOfTail / 2f;
		bit[topLeft] = bit[botLeft] + up * heightOfTail0;
		bit[topRight] = bit[topLeft] + -right * widthOfTail;
		bit[botRight] = bit[topRight] + -up * heightOfTail0;

		//render thought cloud
		
		float s1 = 0.0390625f; // left texture coordinate
		float s2 = 0.953125f; // right texture coordinate
		
		float t1 = 0.265f; // bottom texture coordinate
		float t2 = 0.9075f; // top texture coordinate
		
		// Plays 29 frames per second, so the loop lasts 1 second and all clouds share the same
		// phase.
		int frame = (int)(Time.time * 29f) % 29;
		
		Shader.SetGlobalTexture("_DrawThoughtCloudMaterialTexture", thoughtClouds[frame]);
		if(DrawThoughtCloudMaterial.SetPass(0))
		{
			GL.PushMatrix();
			GL.Begin(GL.TRIANGLE_STRIP);
			GL.TexCoord2(s1, t2); GL.Vertex(bit[topLeft]);
			GL.TexCoord2(s2, t2); GL.Vertex(bit[topRight]);
			GL.TexCoord2(s1, t1); GL.Vertex(bit[botLeft]);
			GL.TexCoord2(s2, t1); GL.Vertex(bit[botRight]);
			GL.End();
			GL.PopMatrix();
		}


		// Lightning:

		// change lightning flash again
		if(Time.time - startTime >=  0.1f)
		{
			int newLightningIdx = 0;
			// Loops until it gets a different index; with 10 choices it ends quickly.
			while(true)
			{
				newLightningIdx = Random.Range(0, 10);
				if(newLightningIdx != priorLightningIdx)
				{
					priorLightningIdx = newLightningIdx;
					break;
				}
			}
			
			// This global texture stays set between changes, so the first 0.1 seconds may use a
			// texture left by something else.
			Shader.SetGlobalTexture("_DrawThoughtLightningMaterialTexture", lightning[newLightningIdx]);
			startTime = Time.time;
		}


		// lightning flash
		if(DrawThoughtLightningMaterial.SetPass(0))
		{
			GL.PushMatrix();
			
			GL.Begin(GL.TRIANGLE_STRIP);
			
			GL.TexCoord2(0.0f,1.0f); GL.Vertex(fullQuad[topLeft]);
			GL.TexCoord2(1.0f,1.0f); GL.Vertex(fullQuad[topRight]);
			GL.TexCoord2(0.0f,0.0f); GL.Vertex(fullQuad[botLeft]);
			GL.TexCoord2(1.0f,0.0f); GL.Vertex(fullQuad[botRight]);
			
			GL.End();
			
			GL.PopMatrix();
		}
		
		// Number

		if(!drawNumber)
			return;

		float letterSize = 0.5f;

		// Raised so the 0.5-unit letters sit centred in the cloud height, and moved 0.1 toward the
		// camera so they draw in front of the cloud.
		drawDigits.position = position + Vector3.up * (height / 2f - letterSize / 2f) + forward*0.1f;

		drawDigits.forward = forward;
		drawDigits.up = up;
		drawDigits.height = letterSize;
		drawDigits.number = number;
		drawDigits.colorIdx = colorIdx;
		drawDigits.drawCursor = drawCursor;
		drawDigits.drawSpace = drawSpace;
		drawDigits.alpha = alpha;
		drawDigits.alignment = 0;
		// Z test is off so the number always draws over the cloud, which also ignores depth.
		drawDigits.zTest = false;
		drawDigits.DoPostRenderFrame();
	}
	
}

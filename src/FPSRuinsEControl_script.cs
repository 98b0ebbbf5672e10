/*
 * Steps rendering quality for the final ruins room by one notch per call. Raising first widens the
 * far clip plane in steps of 10 up to 500, then restores the high water shader and the inner
 * falls, then asks the water particle and tree LOD systems to step up, and finally turns the
 * plants back on. Lowering runs in nearly the reverse order: plants, trees, water particles, water
 * shader, then the clip plane down to 40. Counters limit how often each feature can come back.
 */
using UnityEngine;


public class FPSRuinsEControl_script : FPSBasketControl_script
 {
	protected Shader highLODShader;
	protected Shader highInnerLODShader;
	protected Shader lowLODShader;
	protected int minParticles;
	protected int maxParticles;
	protected GameObject plantRoot;
	protected GameObject river;
	protected GameObject falls;
	protected GameObject innerFalls;
	protected bool high;
	protected float lastModifyTime;
	protected bool setPhysics;
	
	protected int bananaOff;
	protected int shaderOff;
	protected int treesOff;
	protected int particlesOff;
	
	protected float farClipPlaneMin;
	protected float farClipPlaneMax;
	
	public static float totalFarClipPlane = 0f;
	public static float totalModifyCounts = 1f;

 	public void Awake()
	{
		
		farClipPlaneMin = 40f;
		farClipPlaneMax = 500f;
		
		totalFarClipPlane = 0f;
		totalModifyCounts = 1f;
		
		FPSControl_script.basketSpecificFPSControlScript = this;
		
		FPSControl_script.delayInSecondsForNextPossibleLevelChange = 0f;
		Camera.main.farClipPlane = farClipPlaneMax;
		
		CharacterShadow.shadowDistanceCutoff = 0.9f;
		
		// Awake finds these objects by path and reads their renderers, so they must exist in the
		// scene when it runs.
		plantRoot = GameObject.Find("RuinsRmE/Plants");
		
		FPSControl_script.lowerLimit = 20.0f;
		FPSControl_script.upperLimit = 35.0f;
		
		river = GameObject.Find("RuinsRmE_Water/River 1");
		
		falls  = GameObject.Find("RuinsRmE_Water/UpperFalls");
		
 		innerFalls = GameObject.Find("RuinsRmE_Water/InnerFalls");
		
		// The river's current shader is kept as the high-quality one so that it can be put back
		// after a switch to lowLODShader.
		highLODShader = river.renderer.material.shader;
		highInnerLODShader = innerFalls.renderer.material.shader;
		lowLODShader = Shader.Find("My Shaders/ConstantTextureAlphaWater"); 
		high = true;
		lastModifyTime = 0f;
		setPhysics = false;
		
		bananaOff = 0;
		shaderOff = 0;
		treesOff = 0;
		particlesOff = 0;
	}
	
	public override bool ModifyFPSStrategyLevel(bool increase)
	{
		bool ret = true;
		
		if (Time.time - lastModifyTime < 0.5f)
			return false;
		
		if (increase == true)
		{
			if (Camera.main.farClipPlane < farClipPlaneMax)
			{
				Camera.main.farClipPlane += 10.0f;
			}
			else if (shaderOff < 2 && high == false)
			{
				// shaderOff counts restorations here, so the high shader comes back at most twice.
				high = true;
				
				river.renderer.material.shader = highLODShader;
				falls.renderer.material.shader = highLODShader;
				
				innerFalls.active = true;
				
				++shaderOff;
			}
			else if (particlesOff < 20 && WaterControl_script.changeLOD(increase))
			{
				// particlesOff and treesOff count successful raises, with limits of 20 and 2.
				++particlesOff;
			}
			else if (treesOff < 2 && Trees.changeLOD(increase))
			{
				++treesOff;
			}
			else if (plantRoot.active == false && bananaOff < 3)
			{
				plantRoot.SetActiveRecursively(true);
			}
			else
			{
				ret = false;
			}
		}
		else
		{
			// Each branch takes one step. The Trees and WaterControl_script branches do their work
			// inside the condition, so their empty bodies still count as a successful step.
			if (plantRoot.active == true)
			{
				plantRoot.SetActiveRecursively(false);
				// bananaOff counts plant shutdowns; after three of them, raising no longer brings
				// the plants back.
				++bananaOff;
			}
			else if (Trees.changeLOD(increase) == true)
			{
			}
			else if (WaterControl_script.changeLOD(increase) == true)
			{
			}
			else if (high == true)
			{
				high = false;
				
				river.renderer.material.shader = lowLODShader;
				falls.renderer.material.shader = lowLODShader;
				
				// The low shader's _WaterAlpha is set on each switch: half for the river and full
				// for the falls.
				river.renderer.material.SetFloat("_WaterAlpha", 0.5f);
				falls.renderer.material.SetFloat("_WaterAlpha", 1.0f);
				innerFalls.active = false;
			}
			else if (Camera.main.farClipPlane > farClipPlaneMin)
			{
				Camera.main.farClipPlane -= 10.0f;
			}
			else
			{
				ret = false;
			}
			
			// These boss-room checks run after every lowering call that passes the time gate,
			// whether or not a step was taken; physicsOff is set only once.
			if (GB_RuinsE_script.doneWaiting == true)
				Destroy(GameObject.Find("BossLight"));
			
			if (GB_RuinsE_script.atTop == true && setPhysics == false)
			{
				GB_RuinsE_script.physicsOff = true;
				setPhysics = true;
			}
		}
		
		// The totals grow on every call past the time gate, but only a successful step restarts
		// it.
		++totalModifyCounts;
		totalFarClipPlane += Camera.main.farClipPlane;
		
		if (ret == true)
			lastModifyTime = Time.time;
		
		return ret;
	}
}

/*
 * Steps rendering quality for the ruins levels up or down by one notch per call to hold a target
 * frame rate. Lowering turns off shadow darkening first, then drops the water shader, then pulls
 * the far clip plane in by 10 at a time down to 40. Raising first pushes the clip plane back out
 * to 500, then restores the water shader and then the shadows. The shadowOff and waterOff counters
 * stop a feature from coming back once it has been turned off three times.
 */
using UnityEngine;


public class FPSRuinsControl_script : FPSBasketControl_script
{
	protected int minParticles;
	protected int maxParticles;
	protected bool high;
	protected float lastModifyTime;
	protected bool shadowsOn;
	protected RuinsWater water;
	protected int currLevel;
	protected int shadowOff;
	protected int waterOff;
	protected Camera mainCamera;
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
		
		FPSControl_script.lowerLimit = 20.0f;
		FPSControl_script.upperLimit = 35.0f;
		
		high = true;
		lastModifyTime = 0f;
		
		shadowsOn = true;
		
		// currLevel chooses which level script supplies the water and the darken flag: below 3 the
		// base ruins script, while 3 and 4 each have their own script; any other value leaves
		// water unset.
		currLevel = LevelControl_script.currentBasket;
		GetWater();
		
		shadowOff = 0;
		waterOff = 0;
		
		mainCamera = Camera.main;
	}
	
	public override bool ModifyFPSStrategyLevel(bool increase)
	{
		bool ret = true;
		
		// A call within half a second of the last successful change is refused and leaves the
		// totals unchanged.
		if (Time.time - lastModifyTime < 0.5f)
			return false;
		
		if (water == null)
			GetWater();

		if (mainCamera == null)
			mainCamera = Camera.main;
		
		if (increase == true)
		{
			if ((mainCamera != null) && (mainCamera.farClipPlane < farClipPlaneMax))
			{
				mainCamera.farClipPlane += 10.0f;
			}
			else if (high == false && waterOff < 3)
			{
				high = true;
				water.SetShader(true);
			}
			else if (shadowsOn == false && shadowOff < 3)
			{
				shadowsOn = true;
				SetShadows(true);
			}
			else
			{
				ret = false;
			}
		}
		else
		{
			if (shadowsOn == true)
			{
				shadowsOn = false;
				SetShadows(false);
				shadowOff++;
			}
			else if (high == true)
			{
				high = false;
				water.SetShader(false);
				waterOff++;
			}
			else if ((mainCamera != null) && (mainCamera.farClipPlane > farClipPlaneMin))
			{
				mainCamera.farClipPlane -= 10.0f;
			}
			else
			{
				ret = false;
			}
		}

		// The totals grow on every call that passes the time gate, even when nothing changed.
		++totalModifyCounts;

		if (mainCamera != null)
			totalFarClipPlane += mainCamera.farClipPlane;

		// Only a successful change restarts the half-second gate, so a refused step can be retried
		// on the very next call.
		if (ret == true)
			lastModifyTime = Time.time;
		
		return ret;
	}
	
	protected void GetWater()
	{
		if (currLevel < 3)
			water = GB_Ruins_script.s_ruinsWater;
		else if (currLevel == 3)
			water = GB_RuinsC_script.s_ruinsWater;
		else if (currLevel == 4)
			water = GB_RuinsD_script.s_ruinsWater;
	}
	
	protected void SetShadows(bool on)
	{
		if (currLevel < 3)
			GB_Ruins_script.s_darken = on;
		else if (currLevel == 3)
			GB_RuinsC_script.s_darken = on;
		else if (currLevel == 4)
			GB_RuinsD_script.s_darken = on;
	}
}
